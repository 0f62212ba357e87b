/*
 * Imports order-level sales exports into sale and credit-note DataTables, then turns them into
 * voucher, ledger and inventory tables through the base class. The input is an array of CSV lines
 * whose first element is the header. Each importer maps header names to internal column names,
 * appends fixed bookkeeping columns, and copies each data line into the sale or the note table by
 * field position. The rows then go through the base-class steps in a fixed order: fill vouchers,
 * drop invalid entries, bulk insert into tempdb tables, and look up duplicates, each of which is
 * logged as an error against its source line. The second importer also tracks cancelled orders and
 * writes cancellation and summary tables as XML under the web application's log folder, and both
 * return tblError.
 */
using EvraNia;
using EvraNia.Function;
using Gst_XLimport;
using ImportExportLibrary;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Timers;

namespace XLimportEcom
{
    /// <summary>
    /// Fields set by the caller before an import are stamped onto every imported row. The
    /// DataTables below are instance state that one import call builds up and then hands to the
    /// base-class voucher, validation and duplicate steps.
    /// </summary>
    public class EcomImport : ClsXLimport
    {
        /// <summary>
        /// Written into Client_Id of every row. Also used to look up the client's GSTIN and to name
        /// the XML log files, so files for different clients do not overwrite each other.
        /// </summary>
        public string Codeno = "";
        /// <summary>
        /// Written into each row's Period column. It must parse as an integer, because
        /// getendstartdate receives Convert.ToInt32(Period), which throws FormatException on
        /// anything else.
        /// </summary>
        public string Period = "";
        /// <summary>
        /// Copied into the GSTINecom column of every imported row; ecomname fills NameOfecom in the
        /// same way.
        /// </summary>
        public string ecomtin = "";
        public string ecomname = "";
        /// <summary>
        /// Used as a string on every row and passed to getcorrectPos, GetDatabaseString and the
        /// voucher and duplicate steps, so it must be set before an import runs.
        /// </summary>
        public short FinYear = ((short)(0));
        /// <summary>
        /// Reset at the start of each import and then reused for table creation, bulk insert and
        /// the duplicate lookup within that call.
        /// </summary>
        string consString = "";
        /// <summary>
        /// With "out", sales use the Sales voucher type and the Outward Supply sheet, and
        /// duplicates match on invoice number alone. Any other value gives Purchase and Inward
        /// Supply, and duplicates match on invoice number and GSTIN together.
        /// </summary>
        public string supplyType = "out";


        /// <summary>
        /// Gets no columns here; each import method builds its schema from the CSV header. The same
        /// holds for the note and cancel tables declared below.
        /// </summary>
        DataTable dtsale = new DataTable();
        // B2B invoice 

        DataTable dtcr = new DataTable();
        // Credit note

        DataTable dtcancel = new DataTable();
        // Cancel  invoice and note

        DataTable dtCanSale = new DataTable();
        // Cancel invoice

        DataTable dtCanNote = new DataTable();
        // Cancel note

        DataTable dtSummary = new DataTable();
        // Summary


        DataTable dtsale_cmn = new DataTable();
        /// <summary>
        /// This table and dtsale_cmn are the defaults that the shorter importer overloads pass on.
        /// In multi mode each kept row is recorded in them through common.fillincommon_table,
        /// together with its number, GSTIN, sheet name and row index.
        /// </summary>
        DataTable dtcr_cmn = new DataTable();



        /// <summary>
        /// When true, the second importer fills the public *_multi tables and returns right after
        /// removing invalid entries. It then skips its own table creation, bulk insert and
        /// duplicate lookup.
        /// </summary>
        public bool isAmazonEcom_Multi = false;
        /// <summary>
        /// Set once the credit-note header is found. It decides which header names become NoteNo
        /// and NoteDate in the note table and, in the CSV importer, which rows count as notes. The
        /// code shown only ever sets it to true.
        /// </summary>
        private bool _isCrNoteColExist = false;
        /// <summary>
        /// Position of the credit-note column in the header, and so also in each split data line.
        /// </summary>
        private int CrNoteCol_no = 0;

        /// <summary>
        /// Helper for the steps shared by the importers: place-of-supply correction, shipping
        /// amounts and the common tables.
        /// </summary>
        ecom_common common = new ecom_common();

        /// <summary>
        /// Filled only in multi mode. createVoucherLedgerInventoryTable is not called on these
        /// three tables here, unlike the local tables in the normal path.
        /// </summary>
        public DataTable tblvoucher_multi = new DataTable();
        public DataTable tblledger_multi = new DataTable();
        public DataTable tblinventory_multi = new DataTable();
        /// <summary>
        /// Sets up the tables whose columns are fixed. The sale, note and dtcancel columns depend
        /// on the CSV header, so they are added during import.
        /// </summary>
        public EcomImport()
        {

            // Holds one row per cancelled line that has an invoice number. Fnd stays "N" with zero
            // amounts until matching sale rows are found; it then becomes "Y" and takes their
            // summed amounts.
            dtCanSale.Columns.AddRange(new DataColumn[] {new DataColumn("OrderId"), new DataColumn("Invno"), new DataColumn("InvDate"), new DataColumn("InvTaxValue", typeof(decimal)), new DataColumn("InvValue", typeof(decimal)), new DataColumn("CGST_Rate", typeof(decimal)), new DataColumn("SGST_Rate", typeof(decimal)) ,new DataColumn("IGST_Rate", typeof(decimal)), new DataColumn("CGST_Amt", typeof(decimal)), new DataColumn("SGST_Amt", typeof(decimal)) , new DataColumn("IGST_Amt", typeof(decimal)), new DataColumn("Cess_Amt" , typeof(decimal)),new DataColumn("Fnd")});
            dtCanNote.Columns.AddRange(new DataColumn[] {new DataColumn("OrderId"), new DataColumn("NoteNo"), new DataColumn("NoteDate"),new DataColumn("InvTaxValue", typeof(decimal)), new DataColumn("InvValue", typeof(decimal)), new DataColumn("DiffValue", typeof(decimal)), new DataColumn("CGST_Rate", typeof(decimal)), new DataColumn("SGST_Rate", typeof(decimal)) ,new DataColumn("IGST_Rate", typeof(decimal)), new DataColumn("CGST_Amt", typeof(decimal)), new DataColumn("SGST_Amt", typeof(decimal)) , new DataColumn("IGST_Amt", typeof(decimal)), new DataColumn("Cess_Amt", typeof(decimal)), new DataColumn("NoteType"), new DataColumn("Fnd") });
            // A single row in use, in three groups: the gross totals, the _Can totals of cancelled
            // orders whose sales were found, and the _Net totals, which are gross minus _Can.
            dtSummary.Columns.AddRange(new DataColumn[] { new DataColumn("InvValue", typeof(decimal)), new DataColumn("InvTaxValue", typeof(decimal)), new DataColumn("CGST_Amt", typeof(decimal)) , new DataColumn("SGST_Amt", typeof(decimal)) , new DataColumn("IGST_Amt", typeof(decimal)), new DataColumn("Cess_Amt", typeof(decimal)), new DataColumn("InvValue_Can", typeof(decimal)), new DataColumn("InvTaxValue_Can", typeof(decimal)), new DataColumn("CGST_Amt_Can", typeof(decimal)), new DataColumn("SGST_Amt_Can", typeof(decimal)), new DataColumn("IGST_Amt_Can", typeof(decimal)), new DataColumn("Cess_Amt_Can", typeof(decimal)), new DataColumn("InvValue_Net", typeof(decimal)), new DataColumn("InvTaxValue_Net", typeof(decimal)),new DataColumn("CGST_Amt_Net", typeof(decimal)), new DataColumn("SGST_Amt_Net", typeof(decimal)), new DataColumn("IGST_Amt_Net", typeof(decimal)), new DataColumn("Cess_Amt_Net" , typeof(decimal)) });
            // Columns that fillincommon_table fills for each kept sale row; the next line does the
            // same for note rows.
            dtsale_cmn.Columns.AddRange(new DataColumn[] { new DataColumn("InvNo"), new DataColumn("GSTIN"), new DataColumn("sheetName"),new DataColumn("Rowindex", typeof(int)) });
            dtcr_cmn.Columns.AddRange(new DataColumn[] { new DataColumn("NoteNo"), new DataColumn("GSTIN"), new DataColumn("sheetName"),new DataColumn("Rowindex", typeof(int)) });
        }



        // Import Paytm CSV
        public DataTable importPaytmdataCSV(string[] arr)
        {
            // Becomes true only when a ship-to or customer GSTIN header exists. While it is false,
            // every imported row gets RecName "URD".
            bool hasgstin = false;

            // Chosen from GSTExtLib.DB.ID and the financial year. Everything below that touches
            // the database uses it.
            consString = new Function().GetDatabaseString(GSTExtLib.DB.ID, FinYear);

            // The header is arr[0], so an empty array fails here with IndexOutOfRangeException.
            int totalRows = arr.Length;

            // Header cells are split on plain commas and keep their quote characters. Each
            // comparison below strips the quotes first.
            string[] mony = arr[0].Split(',');
            // String.Split always returns at least one element, so this block runs for any header
            // line, even an empty one.
            if (mony.Length > 0)
            {

                // First pass: locate the credit-note column before any mapping, because the
                // note-table names below depend on whether it exists. This comparison is
                // case-sensitive, unlike the mapping pass.
                for (int i = 0; i < mony.Length; i++)
                {
                    if (mony[i].Replace("\"", "") == "item_credit_note")
                    {
                        _isCrNoteColExist = true;
                        CrNoteCol_no = i;
                        break;
                    }
                }

                // Second pass: each header gets exactly one column in dtsale and one in dtcr, at
                // the same position. That alignment is what lets row values be copied later by
                // index. When several tests match, the last one wins.
                for (int i = 0; i < mony.Length; i++)
                {
                    // Starts as the raw header text, quotes included, so an unmatched header
                    // becomes a column named after its own text with spaces removed.
                    string hd = mony[i];

                    if (mony[i].Replace("\"", "").ToLower() == "Invoice Number".ToLower())
                        hd = "InvNo";
                    if (mony[i].Replace("\"", "").ToLower() == "Invoice Date".ToLower())
                        hd = "InvDate";
                    // Several source names map to one internal name (InvDate, Qty, HSN, Pos,
                    // InvValue, the rates and amounts). A header that contains two of them yields
                    // the same column name twice, and DataColumnCollection.Add throws
                    // DuplicateNameException.
                    if (mony[i].Replace("\"", "").ToLower() == "Invoice Generation Date".ToLower())
                        hd = "InvDate";                    
                    if (mony[i].Replace("\"", "").ToLower() == "Quantity".ToLower())
                        hd = "Qty";
                    if (mony[i].Replace("\"", "").ToLower() == "Product Qty".ToLower())
                        hd = "Qty";
                    if (mony[i].Replace("\"", "").ToLower() == "Item Description".ToLower())
                        hd = "HSNServ_Name";
                    if (mony[i].Replace("\"", "").ToLower() == "Product Name".ToLower())
                        hd = "HSNServ_Name";
                    if (mony[i].Replace("\"", "").ToLower() == "Hsn/sac".ToLower())
                        hd = "HSN";
                    if (mony[i].Replace("\"", "").ToLower() == "Hsn".ToLower())
                        hd = "HSN";

                    // Both state headers feed Pos, which is later passed through
                    // common.getcorrectPos for each row.
                    if (mony[i].Replace("\"", "").ToLower() == "Ship To State".ToLower())
                        hd = "Pos";

                    if (mony[i].Replace("\"", "").ToLower() == "item_destination_state".ToLower())
                        hd = "Pos";

                    if (mony[i].Replace("\"", "").ToLower() == "Invoice Amount".ToLower())
                        hd = "InvValue";
                    if (mony[i].Replace("\"", "").ToLower() == "Product Price".ToLower())
                        hd = "InvValue";
                    if (mony[i].Replace("\"", "").ToLower() == "Tax Exclusive Gross".ToLower())
                        hd = "InvTaxValue";
                    if (mony[i].Replace("\"", "").ToLower() == "item_taxable_value".ToLower())
                        hd = "InvTaxValue";

                    if (mony[i].Replace("\"", "").ToLower() == "Cgst Rate".ToLower())
                        hd = "CGST_Rate";
                    if (mony[i].Replace("\"", "").ToLower() == "Sgst Rate".ToLower())
                        hd = "SGST_Rate";
                    if (mony[i].Replace("\"", "").ToLower() == "Igst Rate".ToLower())
                        hd = "IGST_Rate";
                    if (mony[i].Replace("\"", "").ToLower() == "item_cgst".ToLower())
                        hd = "CGST_Rate";
                    if (mony[i].Replace("\"", "").ToLower() == "item_sgst".ToLower())
                        hd = "SGST_Rate";
                    if (mony[i].Replace("\"", "").ToLower() == "item_igst".ToLower())
                        hd = "IGST_Rate";


                    if (mony[i].Replace("\"", "").ToLower() == "Cgst Tax".ToLower())
                        hd = "CGST_Amt";
                    if (mony[i].Replace("\"", "").ToLower() == "Sgst Tax".ToLower())
                        hd = "SGST_Amt";
                    if (mony[i].Replace("\"", "").ToLower() == "Igst Tax".ToLower())
                        hd = "IGST_Amt";
                    if (mony[i].Replace("\"", "").ToLower() == "item_cgst_amount".ToLower())
                        hd = "CGST_Amt";
                    if (mony[i].Replace("\"", "").ToLower() == "item_sgst_amount".ToLower())
                        hd = "SGST_Amt";
                    if (mony[i].Replace("\"", "").ToLower() == "item_igst_amount".ToLower())
                        hd = "IGST_Amt";
                    if (mony[i].Replace("\"", "").ToLower() == "item_cess_amount".ToLower())
                        hd = "Cess_Amt";

                    if (mony[i].Replace("\"", "").ToLower() == "Order Id".ToLower())
                        hd = "OrderId";
                    // The ship-to GSTIN becomes GSTIN and the bill-to GSTIN becomes GSTIN1. GSTIN1
                    // serves as a fallback when a row's GSTIN cell is empty.
                    if (mony[i].Replace("\"", "").ToLower() == "Customer Ship To Gstid".ToLower())
                        hd = "GSTIN";
                    if (mony[i].Replace("\"", "").ToLower() == "Customer Bill To Gstid".ToLower())
                        hd = "GSTIN1";
                    if (mony[i].Replace("\"", "").ToLower() == "Customer GSTIN".ToLower())
                        hd = "GSTIN";
                    if (mony[i].Replace("\"", "").ToLower() == "Buyer Name".ToLower())
                        hd = "RecName";
                    if (mony[i].Replace("\"", "").ToLower() == "customer_company_name".ToLower())
                        hd = "RecName";

                    // These tests lower-case before stripping quotes, which gives the same result
                    // as the order used above. The shp* columns are later combined by
                    // common.setShpAmout.
                    if (mony[i].ToLower().Replace("\"", "") == "Shipping Amount".ToLower())
                        hd = "shpAmount";
                    if (mony[i].ToLower().Replace("\"", "") == "item_shipping_taxable_value".ToLower())
                        hd = "shpAmount";

                    if (mony[i].ToLower().Replace("\"", "") == "Shipping Cgst Tax".ToLower())
                        hd = "shpCGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "Shipping Sgst Tax".ToLower())
                        hd = "shpSGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "Shipping Igst Tax".ToLower())
                        hd = "shpIGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "Shipping Cess Tax".ToLower())
                        hd = "shpCess_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "Shipping Cess Tax Amount".ToLower())
                        hd = "shpCess_Amt";

                    if (mony[i].ToLower().Replace("\"", "") == "item_shipping_cgst_amount".ToLower())
                        hd = "shpCGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "item_shipping_sgst_amount".ToLower())
                        hd = "shpSGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "item_shipping_igst_amount".ToLower())
                        hd = "shpIGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "item_shipping_cess_amount".ToLower())
                        hd = "shpCess_Amt";


                    // Return_Date is needed by the step after the row loop, which drops returned
                    // sales that have no credit note.
                    if (mony[i].ToLower().Replace("\"", "") == "Return Date".ToLower())
                        hd = "Return_Date";





                    // Spaces are removed only from the sale-table name. The amount columns are
                    // then typed decimal, so non-numeric text assigned to them fails at assignment
                    // time.
                    hd = hd.Replace(" ", "");

                    // total value columns as decimal
                    if (hd == "CGST_Amt" || hd == "SGST_Amt" || hd == "IGST_Amt" || hd == "DiffValue" || hd == "InvValue" || hd == "InvTaxValue")
                        dtsale.Columns.Add(hd, typeof(decimal));
                    else
                        dtsale.Columns.Add(hd);

                    // The note table starts from the sale name and remaps a few headers. With the
                    // credit-note column present, its number and date become NoteNo and NoteDate.
                    // Without it, the invoice number and date are used instead. In both cases the
                    // taxable value is InvTaxValue in dtsale but DiffValue in dtcr.
                    if (_isCrNoteColExist)
                    {


                        if (mony[i].Replace("\"", "").ToLower() == "Credit Note No".ToLower())
                            hd = "NoteNo";
                        if (mony[i].Replace("\"", "").ToLower() == "item_credit_note".ToLower())
                            hd = "NoteNo";
                        if (mony[i].Replace("\"", "").ToLower() == "Credit Note Date".ToLower())
                            hd = "NoteDate";
                        if (mony[i].Replace("\"", "").ToLower() == "item_credit_note_date".ToLower())
                            hd = "NoteDate";
                        if (mony[i].Replace("\"", "").ToLower() == "Transaction Type".ToLower())
                            hd = "NoteType";
                        if (mony[i].Replace("\"", "").ToLower() == "Tax Exclusive Gross".ToLower())
                            hd = "DiffValue";
                        if (mony[i].Replace("\"", "").ToLower() == "item_taxable_value".ToLower())
                            hd = "DiffValue";

                    }
                    else
                    {
                        if (mony[i].Replace("\"", "").ToLower() == "Invoice Number".ToLower())
                            hd = "NoteNo";
                        if (mony[i].Replace("\"", "").ToLower() == "Invoice Date".ToLower())
                            hd = "NoteDate";
                        if (mony[i].Replace("\"", "").ToLower() == "Transaction Type".ToLower())
                            hd = "NoteType";
                        if (mony[i].Replace("\"", "").ToLower() == "Tax Exclusive Gross".ToLower())
                            hd = "DiffValue";

                    }


                    // A GSTIN header is what sets hasgstin, and it forces the note column name
                    // back to GSTIN.
                    if (mony[i].Replace("\"", "").ToLower() == "Customer Ship To Gstid".ToLower() || mony[i].Replace("\"", "").ToLower() == "Customer GSTIN".ToLower())
                    {
                        hasgstin = true;
                        hd = "GSTIN";
                    }


                    if (mony[i].Replace("\"", "").ToLower() == "Buyer Name".ToLower())
                        hd = "RecName";
                    if (mony[i].Replace("\"", "").ToLower() == "customer_company_name".ToLower())
                        hd = "RecName";

                    // total value columns as decimal
                    if (hd == "CGST_Amt" || hd == "SGST_Amt" || hd == "IGST_Amt" || hd == "DiffValue" || hd == "InvValue" || hd == "InvTaxValue")
                        dtcr.Columns.Add(hd, typeof(decimal));
                    else
                        dtcr.Columns.Add(hd);

                }

                // These fixed columns are appended after all header columns, in the same order in
                // both tables, so header columns keep indexes 0 to n-1.
                dtsale.Columns.AddRange(new DataColumn[] {
                        new DataColumn("Client_Id"),
                        new DataColumn("FinYear"),
                        new DataColumn("Period"),
                        new DataColumn("supplytype"),
                        new DataColumn("isNotValid"),
                        new DataColumn("Error")
                        });
                dtcr.Columns.AddRange(new DataColumn[] {
                        new DataColumn("Client_Id"),
                        new DataColumn("FinYear"),
                        new DataColumn("Period"),
                        new DataColumn("supplytype"),
                        new DataColumn("isNotValid"),
                        new DataColumn("Error")
                        });
                dtsale.Columns.AddRange(new DataColumn[] {
                        new DataColumn("StateName"),
                        new DataColumn("GSTINecom"),
                        new DataColumn("NameOfecom")
                        });
                dtcr.Columns.AddRange(new DataColumn[] {
                        new DataColumn("StateName"),
                        new DataColumn("GSTINecom"),
                        new DataColumn("NameOfecom")
                        });

                // Whether Cess_Amt, GSTIN or RecName is missing is judged from dtsale alone, and
                // the column is then added to both tables. Each optional column shifts every later
                // fixed column by one.
                if (!dtsale.Columns.Contains("Cess_Amt"))
                {
                    dtsale.Columns.AddRange(new DataColumn[] {
                        new DataColumn("Cess_Amt" ,typeof(decimal))
                        });
                    dtcr.Columns.AddRange(new DataColumn[] {
                        new DataColumn("Cess_Amt" ,typeof(decimal))
                        });
                }

                if (!dtsale.Columns.Contains("GSTIN"))
                {
                    dtsale.Columns.AddRange(new DataColumn[] {
                        new DataColumn("GSTIN")
                        });
                    dtcr.Columns.AddRange(new DataColumn[] {
                        new DataColumn("GSTIN")
                        });
                }
                if (!dtsale.Columns.Contains("RecName"))
                {
                    dtsale.Columns.AddRange(new DataColumn[] {
                        new DataColumn("RecName")
                        });
                    dtcr.Columns.AddRange(new DataColumn[] {
                        new DataColumn("RecName")
                        });
                }
                // NoteType is needed on the note table only, since credit rows set it to "Cr"
                // below.
                if (!dtcr.Columns.Contains("NoteType"))
                {
                    dtcr.Columns.AddRange(new DataColumn[] {
                        new DataColumn("NoteType")
                        });
                }

                // dtcancel gets no rows in this method; its columns are added on every call to the
                // method.
                dtcancel.Columns.Add(new DataColumn("OrderId"));
                dtcancel.Columns.Add(new DataColumn("invno"));
                dtcancel.Columns.Add(new DataColumn("NoteNo"));

                // RowIndex is the last column. It holds the line's index in arr and is later
                // turned into the spreadsheet row of an error.
                dtsale.Columns.Add(new DataColumn("RowIndex",typeof(int)));
                dtcr.Columns.Add(new DataColumn("RowIndex" ,typeof(int)));

                // Starts at 1 to skip the header line.
                for (int i = 1; i < arr.Length; i++)
                {

                    // Quote-comma pairs and bare commas all become the split marker. For example,
                    // "A","B",3 becomes "A~"B~3, which splits into "A, "B and 3. The quote
                    // characters left over are removed as each value is copied.
                    string[] cel = arr[i].Replace("\",", "~").Replace(",\"", "~").Replace(",", "~").Split('~');

                    DataRow dr = null;

                    // CrNoteCol_no stays 0 when no "item_credit_note" header exists. In that case
                    // every row is treated as a sale.
                    if (_isCrNoteColExist && cel[CrNoteCol_no] != "")
                        dr = dtcr.NewRow();
                    else
                        dr = dtsale.NewRow();

                    // Every row carries the client, period, supply type, source line and operator
                    // details, whichever table it goes to.
                    dr["Client_Id"] = Codeno;
                    dr["FinYear"] = FinYear.ToString();
                    dr["Period"] = Period;
                    dr["supplytype"] = supplyType;
                    dr["RowIndex"] = i;
                    dr["GSTINecom"] = ecomtin;
                    dr["NameOfecom"] = ecomname;

                    // Only the header columns are copied by position. How many fixed columns
                    // follow them depends on which of Cess_Amt, GSTIN, RecName and NoteType the
                    // header lacks.
                    for (int j = 0; j < mony.Length; j++)
                    {
                        // Column names come from the row's own table, so note rows see dtcr's
                        // remapped names. Rates go through Convert.ToDecimal, so a non-numeric
                        // rate throws FormatException, while a blank rate becomes 0.
                        if (dr.Table.Columns[j].ColumnName == "IGST_Rate" || dr.Table.Columns[j].ColumnName == "CGST_Rate" || dr.Table.Columns[j].ColumnName == "SGST_Rate")
                        {
                            if (cel[j] != "")
                                dr[j] = Convert.ToDecimal(cel[j].Replace("\"", ""));
                            else
                                dr[j] = 0;
                        }
                        else if (dr.Table.Columns[j].ColumnName == "Pos")
                        {
                            // The state text from the file is not stored as is;
                            // common.getcorrectPos converts it using the financial year.
                            dr[j] = common.getcorrectPos(cel[j].ToString().Replace("\"", ""), FinYear.ToString());


                        }
                        else if (dr.Table.Columns[j].ColumnName == "GSTIN")
                        {
                            // GSTIN1 holds a value only if its column comes earlier in the header
                            // than GSTIN. Otherwise it is still empty at this point and the
                            // fallback copies an empty string.
                            if (cel[j].ToString().Replace("\"", "") == "" && dr.Table.Columns.Contains("GSTIN1"))
                            {
                                dr[j] = dr["GSTIN1"].ToString();
                            }
                            else
                            {
                                dr[j] = cel[j].Replace("\"", "");
                            }
                        }
                        else if (j < cel.Length)
                        {
                            // The length check guards short lines: columns past the end of cel
                            // stay unset. The rate, Pos and GSTIN branches above index cel[j]
                            // without this check.
                            dr[j] = cel[j].Replace("\"", "");
                        }


                    }

                    // Without a GSTIN header every row is unregistered (URD). With one, only rows
                    // that have neither a name nor a GSTIN get URD.
                    if (!hasgstin)
                        dr["RecName"] = "URD";
                    else if (dr.Table.Columns.Contains("RecName") && dr["RecName"].ToString() == "" && dr["gstin"].ToString() == "")
                        dr["RecName"] = "URD";


                    // Note rows are marked "Cr" and have minus signs removed from their gross and
                    // tax amounts, so -118 is stored as 118. InvTaxValue keeps its sign.
                    if (_isCrNoteColExist && cel[CrNoteCol_no] != "")
                    {
                        dr["NoteType"] = "Cr";
                        dr["InvValue"] = dr["InvValue"].ToString().Replace("-", "");
                        dr["DiffValue"] = dr["DiffValue"].ToString().Replace("-", "");
                        dr["IGST_Amt"] = dr["IGST_Amt"].ToString().Replace("-", "");
                        dr["CGST_Amt"] = dr["CGST_Amt"].ToString().Replace("-", "");
                        dr["SGST_Amt"] = dr["SGST_Amt"].ToString().Replace("-", "");

                        dtcr.Rows.Add(dr);
                    }
                    else
                        dtsale.Rows.Add(dr);
                }

                // Shipping amounts in the shp* columns are handled by common.setShpAmout for both
                // tables before any totals or vouchers are built.
                common.setShpAmout(ref dtsale );
                common.setShpAmout(ref dtcr);

                        // A sale with a Return_Date is kept only if its order id also has a note
                        // row. Order ids are collected first and deleted afterwards, because
                        // deleting rows would shift the live filtered view being indexed.
                        DataView dv1 = dtsale.DefaultView;
                        // The filter expression needs a Return_Date column in dtsale; without one,
                        // the DataView throws EvaluateException. The filter stays on DefaultView
                        // until the duplicate step replaces it.
                        dv1.RowFilter = "Return_Date<>''";
                        int cnt1 = dv1.Count;
                        string ord1 = "";

                        for (int i1 = 0; i1 < cnt1; i1++)
                        {
                            DataView dv1_1 = dtcr.DefaultView;
                            dv1_1.RowFilter = "orderid='" + dv1[i1]["orderid"] + "'";
                            if (dv1_1.Count == 0)
                            {
                                if (ord1 == "")
                                    ord1 = dv1[i1]["orderid"].ToString();
                                else
                                    ord1 += "," + dv1[i1]["orderid"].ToString();
                            }
                        }
                        // Delete marks rows as deleted rather than removing them, so they drop out
                        // of DefaultView and later views of dtsale.
                        if (ord1.Length > 0)
                        {
                            string[] arr1 = ord1.Split(',');
                            for (int i1 = 0; i1 < arr1.Length; i1++)
                            {
                                foreach (DataRow dr1 in dtsale.Select("orderid='" + arr1[i1] + "'"))
                                {
                                    dr1.Delete();
                                }
                            }
                        }




                // The table names match the tempdb targets used by the bulk insert below.
                DataTable tblvoucher = new DataTable("tbl_gst_tally_vouchers");
                DataTable tblledger = new DataTable("tbl_gst_tally_ledgers");
                DataTable tblinventory = new DataTable("tbl_gst_tally_inventory");

                // Gives the three tables their columns before they are filled.
                createVoucherLedgerInventoryTable(ref tblvoucher, ref tblledger, ref tblinventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, ExecutionSource.Software, consString, false);



                // The client's own GSTIN is read from the first client detail row and passed on to
                // voucher filling.
                String _ClientGSTIN = new Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();
                // Sets the period's start and end dates from the numeric Period and the financial
                // year before any voucher is filled.
                getendstartdate(Convert.ToInt32(Period), FinYear);

                // Sales fill vouchers as Sales or Purchase under b2b, and notes fill them as
                // Credit Note under cdnr, all into the same three tables.
                fillinvoucher_ledger_inv(dtsale, tblvoucher, tblledger, tblinventory, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, _ClientGSTIN, false, true);
                fillinvoucher_ledger_inv(dtcr, tblvoucher, tblledger, tblinventory, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, _ClientGSTIN, false, true);


                // Runs after voucher filling and reports invalid rows under the Outward Supply and
                // CRDRNOTE sheet names.
                remveinvalidenteries(ref dtsale, "Outward Supply", supplyType, Codeno, Period, FinYear.ToString());
                remveinvalidenteries(ref dtcr, "CRDRNOTE", supplyType, Codeno, Period, FinYear.ToString());


                // Loads the three tables into tempdb, which the duplicate lookup below then
                // queries through consString.
                bulkinsertdatainvoucherledgerinv(consString, tblvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(consString, tblledger, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(consString, tblinventory, "tempdb.dbo.tbl_gst_tally_inventory");

                DataSet dtduplicateInv = new DataSet();
                // The result has up to three tables: duplicate invoices, duplicate notes, and
                // notes whose GSTIN differs from the invoice on record. Each is handled by its own
                // branch below.
                dtduplicateInv = findduplicateinvoice(FinYear.ToString(), Codeno, Period, supplyType, ExecutionSource.Software, consString);
                DataView dtInvoice = null;
                DataView dtNote = null;
                // The views reuse DefaultView, so setting RowFilter below replaces any earlier
                // filter on the same table.
                if (dtsale != null)
                {
                    dtInvoice = dtsale.DefaultView;
                }
                if (dtcr != null)
                {
                    dtNote = dtcr.DefaultView;
                }
                for (int i1 = 0; i1 < dtduplicateInv.Tables.Count; i1++)
                {
                    long lRowIndex = 0;
                    for (int j = 0; j < dtduplicateInv.Tables[i1].Rows.Count; j++)
                    {
                        string Msg = "";
                        string sheetName = "";
                        lRowIndex = 0;
                        // Sends a space to the client and flushes, so the response keeps producing
                        // output during long loops.
                        HttpContext.Current.Response.Write(" ");
                        HttpContext.Current.Response.Flush();
                        // Table 0: each duplicate invoice is traced back to the first sale row
                        // with that number, or with that number and GSTIN for inward supply. The
                        // error cites that row.
                        if (i1 == 0)
                        {
                            if (supplyType == "out")
                            {
                                sheetName = "Outward Supply";
                                Msg = "Invoice no. (" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dtduplicateInv.Tables[i1].Rows[j]["PERIOD"].ToString() + "/ " + dtduplicateInv.Tables[i1].Rows[j]["Yr"].ToString() + ") with invoice date " + dtduplicateInv.Tables[i1].Rows[j]["DATE"].ToString();
                                dtInvoice.RowFilter = "InvNo='" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + "'";
                            }
                            else
                            {
                                sheetName = "Inward Supply";
                                Msg = "Invoice no. (" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + dtduplicateInv.Tables[i1].Rows[j]["GSTIN"].ToString() + ") already exist in Period (" + dtduplicateInv.Tables[i1].Rows[j]["PERIOD"].ToString() + "/ " + dtduplicateInv.Tables[i1].Rows[j]["Yr"].ToString() + ") with invoice date " + dtduplicateInv.Tables[i1].Rows[j]["DATE"].ToString();
                                dtInvoice.RowFilter = "InvNo='" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + "' and GSTIN='" + dtduplicateInv.Tables[i1].Rows[j]["GSTIN"].ToString() + "'";
                            }
                            if (dtInvoice.Count > 0)
                            {
                                lRowIndex = Convert.ToInt64(dtInvoice[0]["Rowindex"].ToString());
                                inserterror(sheetName, Msg, "invoice no.", lRowIndex + 1, dtInvoice[0].Row);
                            }
                        }
                        else if (i1 == 1)
                        {
                            // Table 1 works like table 0 but searches note rows by NoteNo, and its
                            // errors go to the CRDRNOTE sheet.
                            if (supplyType == "out")
                            {
                                Msg = "Note no. (" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dtduplicateInv.Tables[i1].Rows[j]["PERIOD"].ToString() + "/ " + dtduplicateInv.Tables[i1].Rows[j]["Yr"].ToString() + ") with note date " + dtduplicateInv.Tables[i1].Rows[j]["DATE"].ToString();
                                dtNote.RowFilter = "NoteNo='" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + "'";

                            }
                            else
                            {
                                Msg = "Note no. (" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + dtduplicateInv.Tables[i1].Rows[j]["GSTIN"].ToString() + ") already exist in Period (" + dtduplicateInv.Tables[i1].Rows[j]["PERIOD"].ToString() + "/ " + dtduplicateInv.Tables[i1].Rows[j]["Yr"].ToString() + ") with note date " + dtduplicateInv.Tables[i1].Rows[j]["DATE"].ToString();
                                dtNote.RowFilter = "NoteNo='" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + "' and GSTIN='" + dtduplicateInv.Tables[i1].Rows[j]["GSTIN"].ToString() + "'";
                            }
                            if (dtNote.Count > 0)
                            {
                                lRowIndex = Convert.ToInt64(dtNote[0]["Rowindex"].ToString());
                                inserterror("CRDRNOTE", Msg, "invoice no.", lRowIndex + 1, dtNote[0].Row);
                            }
                        }
                        else if (i1 == 2)
                        {
                                // Table 2: isnull turns a missing note number into an empty
                                // string, so a blank NoteNo in the result matches note rows that
                                // have none.
                                dtNote.RowFilter = "isnull(noteno,'')='" + dtduplicateInv.Tables[i1].Rows[j]["NoteNo"].ToString() + "'";
                                if (dtNote.Count > 0)
                                {
                                    lRowIndex = Convert.ToInt64(dtNote[0]["Rowindex"].ToString());
                                    inserterror("CRDRNOTE", "GSTIN no. is wrong. As per our database for invoice no. (" + dtduplicateInv.Tables[i1].Rows[j]["InvoiceNo"].ToString() + ") GSTIN should be (" + dtduplicateInv.Tables[i1].Rows[j]["GSTIN_inv"].ToString() + ")   in Period (" + dtduplicateInv.Tables[i1].Rows[j]["Month_Name"].ToString() + "/ " + dtduplicateInv.Tables[i1].Rows[j]["Yr"].ToString() + ").", "GSTIN", lRowIndex + 1, dtNote[0].Row);
                                }
                        }
                    }
                }

                

            }
            // Only tblError is returned; the imported rows stay in the instance tables.
            return tblError;
        }




        /// <summary>
        /// Imports into the instance tables dtsale and dtcr.
        /// </summary>
        public DataTable importAmazondata(string[] arr)
        {
            return importAmazondata(arr, ref dtsale, ref dtcr);
        }


        /// <summary>
        /// Adds the instance common tables as the place where multi mode records rows.
        /// </summary>
        public DataTable importAmazondata(string[] arr, ref DataTable dtsale, ref DataTable dtcr)
        {
            return importAmazondata(arr, ref dtsale, ref dtcr, ref dtsale_cmn, ref dtcr_cmn);
        }


        /// <summary>
        /// Inside this overload, dtsale and dtcr refer to the parameters, not the fields. Cancel,
        /// summary and log handling still use the instance tables.
        /// </summary>
        public DataTable importAmazondata(string[] arr, ref DataTable dtsale, ref DataTable dtcr, ref DataTable dtsale_common, ref DataTable dtcr_common)
        {
            bool hasgstin = false;

            consString = new Function().GetDatabaseString(GSTExtLib.DB.ID, FinYear);

            int totalRows = arr.Length;

            string[] mony = arr[0].Split(',');
            if (mony.Length > 0)
            {


                // The credit-note header must match exactly, quotes removed, with case and spaces
                // significant.
                for (int i = 0; i < mony.Length; i++)
                {
                    if (mony[i].Replace("\"", "") == "Credit Note No")
                    {
                        _isCrNoteColExist = true;
                        CrNoteCol_no = i;
                        break;
                    }
                }

                // hd starts empty, so a header that matches nothing is added with an empty name.
                // DataColumnCollection then names it Column1, Column2 and so on, which keeps the
                // later columns at their header positions.
                for (int i = 0; i < mony.Length; i++)
                {
                    string hd = "";


                    // These tests are case-sensitive and need the exact text. The shipping, promo
                    // and gift tests below ignore case.
                    if (mony[i].Replace("\"", "") == "Invoice Number")
                        hd = "InvNo";
                    if (mony[i].Replace("\"", "") == "Invoice Date")
                        hd = "InvDate";
                    if (mony[i].Replace("\"", "") == "Quantity")
                        hd = "Qty";
                    if (mony[i].Replace("\"", "") == "Item Description")
                        hd = "HSNServ_Name";
                    if (mony[i].Replace("\"", "") == "Hsn/sac")
                        hd = "HSN";

                    if (mony[i].Replace("\"", "") == "Ship To State")
                        hd = "Pos";

                    if (mony[i].Replace("\"", "") == "Invoice Amount")
                        hd = "InvValue";
                    // The taxable value comes from the principal basis, and the Cess column comes
                    // from the compensatory cess header.
                    if (mony[i].Replace("\"", "") == "Principal Amount Basis")
                        hd = "InvTaxValue";

                    if (mony[i].Replace("\"", "") == "Cgst Rate")
                        hd = "CGST_Rate";
                    if (mony[i].Replace("\"", "") == "Sgst Rate")
                        hd = "SGST_Rate";
                    if (mony[i].Replace("\"", "") == "Igst Rate")
                        hd = "IGST_Rate";


                    if (mony[i].Replace("\"", "") == "Cgst Tax")
                        hd = "CGST_Amt";
                    if (mony[i].Replace("\"", "") == "Sgst Tax")
                        hd = "SGST_Amt";
                    if (mony[i].Replace("\"", "") == "Igst Tax")
                        hd = "IGST_Amt";
                    if (mony[i].Replace("\"", "") == "Igst Tax")
                        hd = "IGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "Compensatory Cess Tax".ToLower())
                        hd = "Cess_Amt";

                    if (mony[i].Replace("\"", "") == "Order Id")
                        hd = "OrderId";
                    if (mony[i].Replace("\"", "") == "Customer Ship To Gstid")
                        hd = "GSTIN";
                    if (mony[i].Replace("\"", "") == "Customer Bill To Gstid")
                        hd = "GSTIN1";
                    if (mony[i].Replace("\"", "") == "Buyer Name")
                        hd = "RecName";


                    if (mony[i].ToLower().Replace("\"", "") == "Shipping Amount Basis".ToLower())
                        hd = "shpAmount";
                    if (mony[i].ToLower().Replace("\"", "") == "Shipping Cgst Tax".ToLower())
                        hd = "shpCGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "Shipping Sgst Tax".ToLower())
                        hd = "shpSGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "Shipping Igst Tax".ToLower())
                        hd = "shpIGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "Shipping Cess Tax".ToLower())
                        hd = "shpCess_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "Shipping Cess Tax Amount".ToLower())
                        hd = "shpCess_Amt";
                    // The promo headers are compared with every space removed, so "Item Promo Tax"
                    // and "ItemPromoTax" both match.
                    if (mony[i].ToLower().Replace("\"", "").Replace(" ", "") == "Shipping Promo Discount Basis".ToLower().Replace(" ", ""))
                        hd = "shpAmount_pr";
                    if (mony[i].ToLower().Replace("\"", "").Replace(" ", "") == "Shipping Promo Tax".ToLower().Replace(" ", ""))
                        hd = "shptax_pr";
                    if (mony[i].ToLower().Replace("\"", "").Replace(" ", "") == "Item Promo Discount Basis".ToLower().Replace(" ", ""))
                        hd = "itmAmount_pr";
                    if (mony[i].ToLower().Replace("\"", "").Replace(" ", "") == "Item Promo Tax".ToLower().Replace(" ", ""))
                        hd = "itmtax_pr";

                    // The gift-wrap names are set after space removal, but they contain no spaces,
                    // so the result is the same.
                    hd = hd.Replace(" ", "");

                    if (mony[i].ToLower().Replace("\"", "") == "Gift Wrap Amount Basis".ToLower())
                        hd = "giftAmt";
                    if (mony[i].ToLower().Replace("\"", "") == "Gift Wrap Cgst Tax".ToLower())
                        hd = "giftCGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "Gift Wrap Sgst Tax".ToLower())
                        hd = "giftSGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "Gift Wrap Igst Tax".ToLower())
                        hd = "giftIGST_Amt";
                    if (mony[i].ToLower().Replace("\"", "") == "Gift Wrap Compensatory Cess Tax".ToLower())
                        hd = "giftCess_Amt";

                   
                    // Here Cess_Amt is typed decimal as well, together with the other amount
                    // columns.
                    if (hd == "CGST_Amt" || hd == "SGST_Amt" || hd == "IGST_Amt" || hd == "DiffValue" || hd == "InvValue" || hd == "InvTaxValue" || hd == "Cess_Amt")
                        dtsale.Columns.Add(hd, typeof(decimal));
                    else
                        dtsale.Columns.Add(hd);

                  


                    // Remaps header names for the note table in the same way as the CSV importer,
                    // with trimmed, case-insensitive comparisons.
                    if (_isCrNoteColExist)
                    {

                        if (mony[i].Replace("\"", "").ToLower().Trim() == "Credit Note No".ToLower())
                            hd = "NoteNo";
                        if (mony[i].Replace("\"", "").ToLower().Trim() == "Credit Note Date".ToLower())
                            hd = "NoteDate";
                        if (mony[i].Replace("\"", "").ToLower().Trim() == "Transaction Type".ToLower())
                            hd = "NoteType";
                        if (mony[i].Replace("\"", "").ToLower().Trim() == "Tax Exclusive Gross".ToLower())
                            hd = "DiffValue";
                    }
                    else
                    {
                        if (mony[i].Replace("\"", "").ToLower().Trim() == "Invoice Number".ToLower())
                            hd = "NoteNo";
                        if (mony[i].Replace("\"", "").ToLower().Trim() == "Invoice Date".ToLower())
                            hd = "NoteDate";
                        if (mony[i].Replace("\"", "").ToLower().Trim() == "Transaction Type".ToLower())
                            hd = "NoteType";
                        if (mony[i].Replace("\"", "").ToLower().Trim() == "Tax Exclusive Gross".ToLower())
                            hd = "DiffValue";
                    }

                    // Only the ship-to GSTIN header sets hasgstin here.
                    if (mony[i].Replace("\"", "").ToLower().Trim() == "Customer Ship To Gstid".ToLower())
                    {
                        hasgstin = true;
                        hd = "GSTIN";
                    }


                    if (mony[i].Replace("\"", "").ToLower().Trim() == "Buyer Name".ToLower())
                        hd = "RecName";

                    if (hd == "CGST_Amt" || hd == "SGST_Amt" || hd == "IGST_Amt" || hd == "DiffValue" || hd == "InvValue" || hd == "InvTaxValue" || hd == "Cess_Amt")
                        dtcr.Columns.Add(hd, typeof(decimal));
                    else
                        dtcr.Columns.Add(hd);
                }

                dtsale.Columns.AddRange(new DataColumn[] {
                        new DataColumn("Client_Id"),
                        new DataColumn("FinYear"),
                        new DataColumn("Period"),
                        new DataColumn("supplytype"),
                        new DataColumn("isNotValid"),
                        new DataColumn("Error")
                        });
                dtcr.Columns.AddRange(new DataColumn[] {
                        new DataColumn("Client_Id"),
                        new DataColumn("FinYear"),
                        new DataColumn("Period"),
                        new DataColumn("supplytype"),
                        new DataColumn("isNotValid"),
                        new DataColumn("Error")
                        });
                dtsale.Columns.AddRange(new DataColumn[] {
                        new DataColumn("StateName"),
                        new DataColumn("GSTINecom"),
                        new DataColumn("NameOfecom")
                        });
                dtcr.Columns.AddRange(new DataColumn[] {
                        new DataColumn("StateName"),
                        new DataColumn("GSTINecom"),
                        new DataColumn("NameOfecom")
                        });

                // Cess_Amt is checked separately for each table, because a remapped note header
                // can leave the two tables with different columns.
                if (!dtsale.Columns.Contains("Cess_Amt"))
                {
                    dtsale.Columns.AddRange(new DataColumn[] {
                        new DataColumn("Cess_Amt" ,typeof(decimal))
                        });
                }
                if (!dtcr.Columns.Contains("Cess_Amt"))
                {
                    dtcr.Columns.AddRange(new DataColumn[] {
                        new DataColumn("Cess_Amt" ,typeof(decimal))
                        });
                }
                
                if (!dtsale.Columns.Contains("GSTIN"))
                {
                    dtsale.Columns.AddRange(new DataColumn[] {
                        new DataColumn("GSTIN")
                        });
                    dtcr.Columns.AddRange(new DataColumn[] {
                        new DataColumn("GSTIN")
                        });
                }
                if (!dtsale.Columns.Contains("RecName"))
                {
                    dtsale.Columns.AddRange(new DataColumn[] {
                        new DataColumn("RecName")
                        });
                    dtcr.Columns.AddRange(new DataColumn[] {
                        new DataColumn("RecName")
                        });
                }
                if (!dtcr.Columns.Contains("NoteType"))
                {
                    dtcr.Columns.AddRange(new DataColumn[] {
                        new DataColumn("NoteType")
                        });
                }

                dtcancel.Columns.Add(new DataColumn("OrderId"));
                dtcancel.Columns.Add(new DataColumn("invno"));
                dtcancel.Columns.Add(new DataColumn("NoteNo"));

                dtsale.Columns.Add(new DataColumn("RowIndex" ,typeof(int)));
                dtcr.Columns.Add(new DataColumn("RowIndex",typeof(int)));

                // Each data line is one row, a cancellation, or a refund, depending on its fourth
                // field.
                for (long i = 1; i < arr.Length; i++)
                {
                    // Flushes a space once per line to keep the response producing output during
                    // large files.
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                    string celstr = "";
                    // A line without quotes splits on every comma. A quoted line first splits only
                    // at quote-comma pairs, so commas inside a quoted field are kept.
                    if (!(arr[i].Contains("\"")))
                    {
                        celstr = arr[i].Replace(",", "~");
                    }
                    else
                    {
                        celstr = arr[i].Replace("\",", "~");
                    }

                    string[] cel = celstr.Split('~');

                    if (cel.Length < 3)
                    {
                        celstr = arr[i].Replace("\",", "~").Replace(",\"", "~").Replace(",", "~");
                        cel = celstr.Split('~');
                    }
                    // Any split with 20 or fewer fields is redone with full splitting, so the
                    // quote-only split survives only when it gives more than 20 fields. A quoted
                    // 25-field line split at quote-commas keeps its embedded commas.
                    if (cel.Length <= 20)
                    {
                        celstr = arr[i].Replace("\",", "~").Replace(",\"", "~").Replace(",", "~");
                        cel = celstr.Split('~');
                    }

                    // The fourth field is read as the transaction type. "Cancel" lines, compared
                    // case-insensitively, go to cancel tracking below, and every other line
                    // becomes a sale or note row.
                    if (cel[3].Replace("\"", "").ToLower() != "Cancel".ToLower())
                    {
                        if (cel[3].Replace("\"", "").ToLower() != "Cancel".ToLower())
                        {

                            DataRow dr = null;
                            // Refund lines become note rows; all other non-cancel lines become
                            // sale rows.
                            if (cel[3].Replace("\"", "").ToLower() == "Refund".ToLower())
                                dr = dtcr.NewRow();
                            else
                                dr = dtsale.NewRow();

                            dr["Client_Id"] = Codeno;
                            dr["FinYear"] = FinYear.ToString();
                            dr["Period"] = Period;
                            dr["supplytype"] = supplyType;
                            // The line's index in arr, as in the CSV importer, so errors point to
                            // row RowIndex + 1.
                            dr["RowIndex"] = i;
                            dr["GSTINecom"] = ecomtin;
                            dr["NameOfecom"] = ecomname;

                            // The bound takes 11 off the column count. The nine fixed columns and
                            // RowIndex make ten, so the bound equals the header count when exactly
                            // one optional column was added. For example, with 30 headers and one
                            // optional column, Count is 41 and j runs from 0 to 29.
                            for (int j = 0; j < dr.Table.Columns.Count - 11; j++)
                            {
                                // Rates arrive as fractions and are stored as percentages: 0.09
                                // becomes 9.00, and a blank rate becomes 0.
                                if (dr.Table.Columns[j].ColumnName == "IGST_Rate" || dr.Table.Columns[j].ColumnName == "CGST_Rate" || dr.Table.Columns[j].ColumnName == "SGST_Rate")
                                {
                                    if (cel[j].Replace("\"", "") != "")
                                        dr[j] = Convert.ToDecimal(cel[j].Replace("\"", "")) * 100;
                                        
                                    else
                                        dr[j] = 0;
                                }
                                else if (dr.Table.Columns[j].ColumnName.ToLower() == "InvValue".ToLower() || dr.Table.Columns[j].ColumnName.ToLower() == "InvTaxValue".ToLower() ||
                                      dr.Table.Columns[j].ColumnName.ToLower() == "IGST_Amt".ToLower() || dr.Table.Columns[j].ColumnName.ToLower() == "CGST_Amt".ToLower() ||
                                     dr.Table.Columns[j].ColumnName.ToLower() == "SGST_Amt".ToLower() || dr.Table.Columns[j].ColumnName.ToLower() == "Cess_Amt".ToLower())
                                {
                                    // Amounts are parsed leniently: a blank or unparsable value
                                    // stays 0 rather than throwing. It is stored as text and
                                    // converted by the decimal column.
                                    decimal lTemp = 0;
                                    
                                    if (cel[j].Replace("\"", "") != "")
                                    {
                                        decimal.TryParse(cel[j].Replace("\"", ""), out lTemp);
                                    }

                                 
                                    dr[j] = lTemp.ToString();
                                }
                                else if (dr.Table.Columns[j].ColumnName == "Pos")
                                {
                                    dr[j] = common.getcorrectPos(cel[j].ToString().Replace("\"", ""), FinYear.ToString());


                                }
                                else if (dr.Table.Columns[j].ColumnName == "GSTIN")
                                {
                                    // The same fallback as in the CSV importer: GSTIN1 is used
                                    // only if that column was copied earlier in this loop.
                                    if (cel[j].ToString().Replace("\"", "") == "" && dr.Table.Columns.Contains("GSTIN1"))
                                    {
                                        dr[j] = dr["GSTIN1"].ToString();
                                    }
                                    else
                                    {
                                        dr[j] = cel[j].Replace("\"", "");
                                    }
                                }
                                else if (j < cel.Length)
                                {
                                    dr[j] = cel[j].Replace("\"", "");
                                }
                            }

                            // With a GSTIN header present, a row's GSTIN also overrides the place
                            // of supply computed above.
                            if (!hasgstin)
                            {
                                dr["RecName"] = "URD";
                            }
                            else
                            {
                                if (dr.Table.Columns.Contains("gstin"))
                                {
                                    if (dr["gstin"].ToString().Length > 2)
                                    {
                                        // The first two characters of a GSTIN are the state code,
                                        // so a GSTIN starting with "27" sets Pos to "27".
                                        dr["Pos"] = dr["gstin"].ToString().Substring(0, 2);
                                    }
                                    // A GSTIN of "0" is cleared so that the URD test below treats
                                    // the buyer as unregistered.
                                    if (dr["gstin"].ToString() == "0")
                                    {
                                        dr["gstin"] = "";
                                    }
                                }
                                if (dr.Table.Columns.Contains("RecName") && dr["RecName"].ToString() == "" && dr["gstin"].ToString() == "")
                                    dr["RecName"] = "URD";
                            }

                            // The refund branch marks the row "Cr" and removes minus signs from
                            // the gross and tax amounts, Cess included, before adding it to the
                            // note table.
                            if (cel[3].Replace("\"", "") == "Refund")
                            {
                                dr["NoteType"] = "Cr";
                                dr["InvValue"] = dr["InvValue"].ToString().Replace("-", "");
                                dr["DiffValue"] = dr["DiffValue"].ToString().Replace("-", "");
                                dr["IGST_Amt"] = dr["IGST_Amt"].ToString().Replace("-", "");
                                dr["CGST_Amt"] = dr["CGST_Amt"].ToString().Replace("-", "");
                                dr["SGST_Amt"] = dr["SGST_Amt"].ToString().Replace("-", "");
                                dr["Cess_Amt"] = dr["Cess_Amt"].ToString().Replace("-", "");

                                dtcr.Rows.Add(dr);

                                // In multi mode every added row is also recorded in the common
                                // tables as a note or a sale.
                                if (isAmazonEcom_Multi)
                                    common.fillincommon_table("note", "Amazon", dr, ref dtsale_common, ref dtcr_common);
                            }
                            else
                            {
                                dtsale.Rows.Add(dr);

                                if (isAmazonEcom_Multi)
                                    common.fillincommon_table("sale", "Amazon", dr, ref dtsale_common, ref dtcr_common);
                            }
                        }
                    }
                    else
                    {
                        // A cancelled line is not imported. Its order id, invoice number and date
                        // are read from fields 4, 1 and 2, and its note number from the
                        // credit-note column when that column exists.
                        DataRow dr = null;
                        dr = dtcancel.NewRow();
                        dr["OrderId"] = cel[4].Replace("\"", "");
                        dr["invno"] = cel[1].Replace("\"", "");
                        if (_isCrNoteColExist)
                            dr["NoteNo"] = cel[CrNoteCol_no].Replace("\"", "");
                        dtcancel.Rows.Add(dr);

                        DataRow drCan = null;
                        // Only cancellations with an invoice number are tracked for totals. They
                        // start with zero amounts and Fnd "N".
                        if (dr["invno"].ToString() != "")
                        {
                            drCan = dtCanSale.NewRow();
                            drCan["OrderId"] = cel[4].Replace("\"", "");
                            drCan["invno"] = cel[1].Replace("\"", "");
                            drCan["InvDate"] = cel[2].Replace("\"", "");
                            drCan["Fnd"] = "N";
                            drCan["InvValue"] = drCan["InvTaxValue"] = drCan["IGST_Amt"] = drCan["CGST_Amt"] = drCan["SGST_Amt"] = drCan["Cess_Amt"] = "0";
                            dtCanSale.Rows.Add(drCan);
                        }
                    }
                }

                // Shipping amounts are folded in before the totals below are summed.
                common.setShpAmout(ref dtsale);
                common.setShpAmout(ref dtcr);

                // The summary row is created with zero gross values; its _Can and _Net columns are
                // filled further down.
                DataRow drSummary = null;
                drSummary = dtSummary.NewRow();
                drSummary["InvValue"] = drSummary["InvTaxValue"] = drSummary["IGST_Amt"] = drSummary["CGST_Amt"] = drSummary["SGST_Amt"] = drSummary["Cess_Amt"] = "0";
                dtSummary.Rows.Add(drSummary);

                decimal decsale1 = 0, decsale2 = 0, decsale3 = 0, decsale4 = 0, decsale5 = 0, decsale6 = 0;
                decimal deccr1 = 0, deccr2 = 0, deccr3 = 0, deccr4 = 0, deccr5 = 0, deccr6 = 0;

                // Compute returns DBNull on an empty table, which becomes empty text, so TryParse
                // leaves the total at 0.
                decimal.TryParse(dtsale.Compute("sum(InvValue)", "").ToString(), out decsale1);
                decimal.TryParse(dtsale.Compute("sum(InvTaxValue)", "").ToString(), out decsale2);
                decimal.TryParse(dtsale.Compute("sum(IGST_Amt)", "").ToString(), out decsale3);
                decimal.TryParse(dtsale.Compute("sum(CGST_Amt)", "").ToString(), out decsale4);
                decimal.TryParse(dtsale.Compute("sum(SGST_Amt)", "").ToString(), out decsale5);
                decimal.TryParse(dtsale.Compute("sum(Cess_Amt)", "").ToString(), out decsale6);

                decimal.TryParse(dtcr.Compute("sum(InvValue)", "").ToString(), out deccr1);
                decimal.TryParse(dtcr.Compute("sum(InvTaxValue)", "").ToString(), out deccr2);
                decimal.TryParse(dtcr.Compute("sum(IGST_Amt)", "").ToString(), out deccr3);
                decimal.TryParse(dtcr.Compute("sum(CGST_Amt)", "").ToString(), out deccr4);
                decimal.TryParse(dtcr.Compute("sum(SGST_Amt)", "").ToString(), out deccr5);
                decimal.TryParse(dtcr.Compute("sum(Cess_Amt)", "").ToString(), out deccr6);

                // The summary gross takes the credit-note amounts off the sale amounts. The refund
                // rows above are stored unsigned, so a 590 sale and a 118 refund give 472; only
                // their taxable value keeps its sign, so it is added, 500 and -100 giving 400.
                decsale1 = decsale1 - deccr1;
                decsale2 = decsale2 + deccr2;
                decsale3 = decsale3 - deccr3;
                decsale4 = decsale4 - deccr4;
                decsale5 = decsale5 - deccr5;
                decsale6 = decsale6 - deccr6;

                // The gross totals are taken before cancelled sales are removed, so they still
                // include those sales.
                drSummary = dtSummary.Rows[0];
                drSummary["InvValue"] = decsale1.ToString();
                drSummary["InvTaxValue"] = decsale2.ToString();
                drSummary["IGST_Amt"] = decsale3.ToString();
                drSummary["CGST_Amt"] = decsale4.ToString();
                drSummary["SGST_Amt"] = decsale5.ToString();
                drSummary["Cess_Amt"] = decsale6.ToString();

                // Each cancellation is matched to its sale rows by order id and invoice number.
                if (dtcancel.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtcancel.Rows)
                    {
                        string ordid = dr[0].ToString();
                        string invno = dr[1].ToString();

                        DataRow[] arrSale = dtsale.Select("orderid='" + ordid + "' and invno='" + invno + "'");
                        if (arrSale.Length > 0)
                        {
                            DataView dtCan = dtCanSale.DefaultView;
                            dtCan.RowFilter = "orderid='" + ordid + "' and invno='" + invno + "'";
                            // Only cancellations with a dtCanSale row, that is, those with an
                            // invoice number, receive the summed amounts and Fnd "Y".
                            if (dtCan.Count > 0)
                            {
                                decsale6 = decsale1 = decsale2 = decsale3 = decsale4 = decsale5 = 0;
                                for (long i = 0; i < arrSale.Length; i++)
                                {
                                    decimal dectemp = 0;
                                    decimal.TryParse(arrSale[i]["InvValue"].ToString(), out dectemp);
                                    decsale1 += dectemp;
                                    decimal.TryParse(arrSale[i]["InvTaxValue"].ToString(), out dectemp);
                                    decsale2 += dectemp;
                                    decimal.TryParse(arrSale[i]["IGST_Amt"].ToString(), out dectemp);
                                    decsale3 += dectemp;
                                    decimal.TryParse(arrSale[i]["CGST_Amt"].ToString(), out dectemp);
                                    decsale4 += dectemp;
                                    decimal.TryParse(arrSale[i]["SGST_Amt"].ToString(), out dectemp);
                                    decsale5 += dectemp;
                                    decimal.TryParse(arrSale[i]["Cess_Amt"].ToString(), out dectemp);
                                    decsale6 += dectemp;
                                }
                                // If the same order id and invoice number were cancelled more than
                                // once, only the first tracking row is updated.
                                dtCan[0]["Fnd"] = "Y";
                                dtCan[0]["InvValue"] = decsale1.ToString();
                                dtCan[0]["InvTaxValue"] = decsale2.ToString();
                                dtCan[0]["IGST_Amt"] = decsale3.ToString();
                                dtCan[0]["CGST_Amt"] = decsale4.ToString();
                                dtCan[0]["SGST_Amt"] = decsale5.ToString();
                                dtCan[0]["Cess_Amt"] = decsale6.ToString();
                            }
                            // Matched sale rows are removed outright, whether or not a tracking
                            // row was found, so no vouchers are built for cancelled sales.
                            for (int i = 0; i < arrSale.Length; i++)
                            {
                                dtsale.Rows.Remove(arrSale[i]);
                            }
                        }
                    }
                }





                // The log folder sits under the web application root and is created on first use.
                string path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                // Stale files from an earlier run are deleted first. When the session flag equals
                // "1", path ends as the suffixed file name, and that file is the one deleted here
                // and written later.
                path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/CancelWhichFound_" + Codeno + ".xml");
                if (System.IO.File.Exists(path))
                    System.IO.File.Delete(path);
                if (HttpContext.Current.Session["ShowCancelSum_Multi_Amazon"] != null && HttpContext.Current.Session["ShowCancelSum_Multi_Amazon"].ToString() == "1")
                {
                    path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/CancelWhichFound_" + Codeno + "_amazon.xml");
                    if (System.IO.File.Exists(path))
                        System.IO.File.Delete(path);
                }

                // Found cancellations are summed into the summary's _Can columns and written as
                // the cancelfnd XML.
                DataView dv = dtCanSale.DefaultView;
                dv.RowFilter = "Fnd='Y'";
                if (dv.Count > 0)
                {
                    DataTable dt = new DataTable();
                    dt = dv.ToTable();
                    dt.TableName = "cancelfnd";
                    
                    decsale6 = decsale1 = decsale2 = decsale3 = decsale4 = decsale5 = 0;

                    decimal.TryParse(dt.Compute("sum(InvValue)", "").ToString(), out decsale1);
                    decimal.TryParse(dt.Compute("sum(InvTaxValue)", "").ToString(), out decsale2);
                    decimal.TryParse(dt.Compute("sum(IGST_Amt)", "").ToString(), out decsale3);
                    decimal.TryParse(dt.Compute("sum(CGST_Amt)", "").ToString(), out decsale4);
                    decimal.TryParse(dt.Compute("sum(SGST_Amt)", "").ToString(), out decsale5);
                    decimal.TryParse(dt.Compute("sum(Cess_Amt)", "").ToString(), out decsale6);

                    drSummary = dtSummary.Rows[0];
                    drSummary["InvValue_Can"] = decsale1.ToString();
                    drSummary["InvTaxValue_Can"] = decsale2.ToString();
                    drSummary["IGST_Amt_Can"] = decsale3.ToString();
                    drSummary["CGST_Amt_Can"] = decsale4.ToString();
                    drSummary["SGST_Amt_Can"] = decsale5.ToString();
                    drSummary["Cess_Amt_Can"] = decsale6.ToString();

                    // Net equals the gross total less the cancelled-found total. For example, with
                    // a gross InvValue of 1000 and 200 cancelled, InvValue_Net is 800. The gross
                    // figure already has the credit-note sums taken off.
                    drSummary["InvValue_Net"] = (Convert.ToDecimal(drSummary["InvValue"].ToString()) - decsale1).ToString();
                    drSummary["InvTaxValue_Net"] = (Convert.ToDecimal(drSummary["InvTaxValue"].ToString()) - decsale2).ToString();
                    drSummary["IGST_Amt_Net"] = (Convert.ToDecimal(drSummary["IGST_Amt"].ToString()) - decsale3).ToString();
                    drSummary["CGST_Amt_Net"] = (Convert.ToDecimal(drSummary["CGST_Amt"].ToString()) - decsale4).ToString();
                    drSummary["SGST_Amt_Net"] = (Convert.ToDecimal(drSummary["SGST_Amt"].ToString()) - decsale5).ToString();
                    drSummary["Cess_Amt_Net"] = (Convert.ToDecimal(drSummary["Cess_Amt"].ToString()) - decsale6).ToString();

                    dt.WriteXml(path);
                }
                else
                {
                    // When no cancellation matched a sale, the _Can columns are zero and each net
                    // total equals its gross total.
                    drSummary = dtSummary.Rows[0];
                    drSummary["InvValue_Can"] = drSummary["InvTaxValue_Can"] = drSummary["IGST_Amt_Can"] = drSummary["CGST_Amt_Can"] = drSummary["SGST_Amt_Can"] = drSummary["Cess_Amt_Can"] = "0";

                    drSummary["InvValue_Net"] = drSummary["InvValue"].ToString();
                    drSummary["InvTaxValue_Net"] = drSummary["InvTaxValue"].ToString();
                    drSummary["IGST_Amt_Net"] = drSummary["IGST_Amt"].ToString();
                    drSummary["CGST_Amt_Net"] = drSummary["CGST_Amt"].ToString();
                    drSummary["SGST_Amt_Net"] = drSummary["SGST_Amt"].ToString();
                    drSummary["Cess_Amt_Net"] = drSummary["Cess_Amt"].ToString();
                }

                path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/CancelWhichNotFound_" + Codeno + ".xml");
                if (System.IO.File.Exists(path))
                    System.IO.File.Delete(path);
                if (HttpContext.Current.Session["ShowCancelSum_Multi_Amazon"] != null && HttpContext.Current.Session["ShowCancelSum_Multi_Amazon"].ToString() == "1")
                {
                    path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/CancelWhichNotFound_" + Codeno + "_amazon.xml");
                    if (System.IO.File.Exists(path))
                        System.IO.File.Delete(path);
                }

                // Cancellations whose sales were never found are written separately as the
                // cancelNofnd table.
                dv = dtCanSale.DefaultView;
                dv.RowFilter = "Fnd='N'";
                if (dv.Count > 0)
                {
                    DataTable dt = new DataTable();
                    dt = dv.ToTable();
                    dt.TableName = "cancelNofnd";
                    dt.WriteXml(path);
                }

                path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/EcomCanSummary_" + Codeno + ".xml");
                if (System.IO.File.Exists(path))
                    System.IO.File.Delete(path);
                if (HttpContext.Current.Session["ShowCancelSum_Multi_Amazon"] != null && HttpContext.Current.Session["ShowCancelSum_Multi_Amazon"].ToString() == "1")
                {
                    path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/EcomCanSummary_" + Codeno + "_amazon.xml");
                    if (System.IO.File.Exists(path))
                        System.IO.File.Delete(path);
                }

                dtSummary.TableName = "EcomCanSummary";
                // The summary is written on every run, even when there are no cancellations.
                dtSummary.WriteXml(path);

                DataTable tblvoucher = new DataTable("tbl_gst_tally_vouchers");
                DataTable tblledger = new DataTable("tbl_gst_tally_ledgers");
                DataTable tblinventory = new DataTable("tbl_gst_tally_inventory");

                
                string _ClientGSTIN = new Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();
                getendstartdate(Convert.ToInt32(Period), FinYear);

                // Multi mode fills the caller-owned *_multi tables and reports invalid entries
                // under suffixed sheet names. It then returns before the bulk insert and the
                // duplicate lookup.
                if (isAmazonEcom_Multi)
                {
                    EcomSheetName = "Amazon";
                    fillinvoucher_ledger_inv(dtsale, tblvoucher_multi, tblledger_multi, tblinventory_multi, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, _ClientGSTIN, false, true);
                    EcomSheetName = "Amazon";
                    fillinvoucher_ledger_inv(dtcr, tblvoucher_multi, tblledger_multi, tblinventory_multi, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, _ClientGSTIN, false, true);
                    
                    remveinvalidenteries(ref dtsale, "Outward Supply_Amazon", supplyType, Codeno, Period, FinYear.ToString());
                    remveinvalidenteries(ref dtcr, "CRDRNOTE_Amazon", supplyType, Codeno, Period, FinYear.ToString());
                    return tblError;
                }

                // The normal path creates and fills local tables, drops invalid entries, bulk
                // inserts into tempdb and reports duplicates, in the same order as the CSV
                // importer.
                createVoucherLedgerInventoryTable(ref tblvoucher, ref tblledger, ref tblinventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, ExecutionSource.Software, consString, false);

                fillinvoucher_ledger_inv(dtsale, tblvoucher, tblledger, tblinventory, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, _ClientGSTIN, false, true);
                fillinvoucher_ledger_inv(dtcr, tblvoucher, tblledger, tblinventory, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, _ClientGSTIN, false, true);

                

                remveinvalidenteries(ref dtsale, "Outward Supply", supplyType, Codeno, Period, FinYear.ToString());
                remveinvalidenteries(ref dtcr, "CRDRNOTE", supplyType, Codeno, Period, FinYear.ToString());

                

                bulkinsertdatainvoucherledgerinv(consString, tblvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(consString, tblledger, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(consString, tblinventory, "tempdb.dbo.tbl_gst_tally_inventory");

                DataSet dtduplicateInv = new DataSet();
                // The same three duplicate tables and handling as in the CSV importer, mapped back
                // to sale and note rows that survived cancellation removal.
                dtduplicateInv = findduplicateinvoice(FinYear.ToString(), Codeno, Period, supplyType, ExecutionSource.Software,  consString);
                DataView dtInvoice = null;
                DataView dtNote = null;
                if (dtsale != null)
                {
                    dtInvoice = dtsale.DefaultView;
                }
                if (dtcr != null)
                {
                    dtNote = dtcr.DefaultView;
                }
                for (int i1 = 0; i1 < dtduplicateInv.Tables.Count; i1++)
                {
                    long lRowIndex = 0;
                    for (int j = 0; j < dtduplicateInv.Tables[i1].Rows.Count; j++)
                    {
                        string Msg = "";
                        string sheetName = "";
                        lRowIndex = 0;
                        // Keeps the response producing output while each duplicate row is
                        // processed.
                        HttpContext.Current.Response.Write(" ");
                        HttpContext.Current.Response.Flush();
                        if (i1 == 0)
                        {
                            if (supplyType == "out")
                            {
                                sheetName = "Outward Supply";
                                Msg = "Invoice no. (" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dtduplicateInv.Tables[i1].Rows[j]["PERIOD"].ToString() + "/ " + dtduplicateInv.Tables[i1].Rows[j]["Yr"].ToString() + ") with invoice date " + dtduplicateInv.Tables[i1].Rows[j]["DATE"].ToString();
                                dtInvoice.RowFilter = "InvNo='" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + "'";
                            }
                            else
                            {
                                sheetName = "Inward Supply";
                                Msg = "Invoice no. (" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + dtduplicateInv.Tables[i1].Rows[j]["GSTIN"].ToString() + ") already exist in Period (" + dtduplicateInv.Tables[i1].Rows[j]["PERIOD"].ToString() + "/ " + dtduplicateInv.Tables[i1].Rows[j]["Yr"].ToString() + ") with invoice date " + dtduplicateInv.Tables[i1].Rows[j]["DATE"].ToString();
                                dtInvoice.RowFilter = "InvNo='" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + "' and GSTIN='" + dtduplicateInv.Tables[i1].Rows[j]["GSTIN"].ToString() + "'";
                            }
                            if (dtInvoice.Count > 0)
                            {
                                lRowIndex = Convert.ToInt64(dtInvoice[0]["Rowindex"].ToString());
                                inserterror(sheetName, Msg, "invoice no.", lRowIndex + 1, dtInvoice[0].Row);
                            }
                        }
                        else if (i1 == 1)
                        {
                            if (supplyType == "out")
                            {
                                Msg = "Note no. (" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dtduplicateInv.Tables[i1].Rows[j]["PERIOD"].ToString() + "/ " + dtduplicateInv.Tables[i1].Rows[j]["Yr"].ToString() + ") with note date " + dtduplicateInv.Tables[i1].Rows[j]["DATE"].ToString();
                                dtNote.RowFilter = "NoteNo='" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + "'";

                            }
                            else
                            {
                                Msg = "Note no. (" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + dtduplicateInv.Tables[i1].Rows[j]["GSTIN"].ToString() + ") already exist in Period (" + dtduplicateInv.Tables[i1].Rows[j]["PERIOD"].ToString() + "/ " + dtduplicateInv.Tables[i1].Rows[j]["Yr"].ToString() + ") with note date " + dtduplicateInv.Tables[i1].Rows[j]["DATE"].ToString();
                                dtNote.RowFilter = "NoteNo='" + dtduplicateInv.Tables[i1].Rows[j]["VOUCHERNUMBER"].ToString() + "' and GSTIN='" + dtduplicateInv.Tables[i1].Rows[j]["GSTIN"].ToString() + "'";
                            }
                            if (dtNote.Count > 0)
                            {
                                lRowIndex = Convert.ToInt64(dtNote[0]["Rowindex"].ToString());
                                inserterror("CRDRNOTE", Msg, "invoice no.", lRowIndex + 1, dtNote[0].Row);
                            }
                        }
                        else if (i1 == 2)
                        {
                                // As in the CSV importer, a blank note number in the result
                                // matches note rows that have none.
                                dtNote.RowFilter = "isnull(noteno,'')='" + dtduplicateInv.Tables[i1].Rows[j]["NoteNo"].ToString() + "'";
                                if (dtNote.Count > 0)
                                {
                                    lRowIndex = Convert.ToInt64(dtNote[0]["Rowindex"].ToString());
                                    inserterror("CRDRNOTE", "GSTIN no. is wrong. As per our database for invoice no. (" + dtduplicateInv.Tables[i1].Rows[j]["InvoiceNo"].ToString() + ") GSTIN should be (" + dtduplicateInv.Tables[i1].Rows[j]["GSTIN_inv"].ToString() + ")   in Period (" + dtduplicateInv.Tables[i1].Rows[j]["Month_Name"].ToString() + "/ " + dtduplicateInv.Tables[i1].Rows[j]["Yr"].ToString() + ").", "GSTIN", lRowIndex + 1, dtNote[0].Row);
                                }
                        }
                    }
                }



            }
            // Errors logged by the validation and duplicate steps are returned to the caller.
            return tblError;
        }


    }

}
