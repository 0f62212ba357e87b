/*
 * Turns the lines of an invoice CSV, and an optional second CSV of credit and debit notes, into
 * rows of dtsale and dtcr. It then turns those rows into voucher, ledger and inventory tables that
 * are bulk-copied into tempdb. Header texts are mapped to the internal column names the rest of
 * the import reads, and each data line is split into fields that line up with those columns by
 * position. Instance values set beforehand (Codeno, FinYear, Period, supplyType, ecomtin,
 * ecomname) are stamped on every row and drive the later steps. Period "13" takes a path with
 * temporary tables and a mismatch check, while other periods search for numbers already stored;
 * both paths report into tblError, which is returned.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
namespace XLimportEcom
{
public partial class ClsXLimportEcom:Gst_XLimport.ClsXLimport
{
/// <summary>
/// arr holds the invoice file one line per element, header first, and arrNote holds the note file
/// the same way. arrNote must not be null, but an array of one line or fewer skips notes entirely.
/// The method adds columns to the fields dtsale, dtcr and dtcancel, so these must not already hold
/// any of the names; a second call on the same instance makes Columns.Add throw a
/// DuplicateNameException.
/// </summary>
public DataTable importClearTax_CSV(string[] arr,string[] arrNote)
{
        // The connection string is chosen by the database id and the financial year as an int. It
        // is kept in consString and reused by the table set-up, the bulk inserts, the duplicate
        // search and the document-issue step below.
        consString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(FinYear));
        // lenNote starts as the invoice line count, but it is only read after it is reset to the
        // note line count further down.
        int lenNote = arr.Length;
string[] rowvalue;
        // Headers are split on the quote-comma pair, as the data rows are below, so a quoted
        // header that contains commas stays one column and lines up with its data fields.
        rowvalue = arr[0].Replace("\",", "~").Split('~');
// The flag is set before the header is examined and again inside the only branch, so any call
// leaves it true.
isClearTaxCSV=true;
// The switch has only a default case, so every header width, even a single column, runs the same
// body.
switch (rowvalue.Length)
        {
        default:
            {
                isClearTaxCSV = true;

                // Each header becomes one column of dtsale, in header order, so column j of the
                // table matches field j of a split data line. Matching ignores case, quotes and
                // outer spaces: both " Invoice Date * " and "invoice date" become InvDate. The
                // tests are separate ifs rather than else-ifs, so the last one that matches
                // decides the name.
                foreach (string strarr in rowvalue)
                {
                    string colname = strarr.Replace("\"", "");
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Customer Billing Name".ToLower())
                    {
                        colname = "RecName";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Customer Billing GSTIN".ToLower())
                    {
                        colname = "GSTIN";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Invoice Number *".ToLower())
                    {
                        colname = "InvNo";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Invoice Date *".ToLower())
                    {
                        colname = "InvDate";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Invoice Number".ToLower())
                    {
                        colname = "InvNo";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Invoice Date".ToLower())
                    {
                        colname = "InvDate";

                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Is the item a GOOD (G) or SERVICE (S)".ToLower())
                    {
                        colname = "GoodOrService";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Item Unit of Measurement".ToLower())
                    {
                        colname = "Unit";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Item Description".ToLower())
                    {
                        colname = "HSNServ_Name";
                    }
                    // quantity
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Item Quantity".ToLower())
                    {
                        colname = "Qty";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "HSN or SAC code".ToLower())
                    {
                        colname = "HSN";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "State Place of Supply *".ToLower())
                    {
                        colname = "Pos";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "State Place of Supply".ToLower())
                    {
                        colname = "Pos";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Quantity".ToLower())
                    {
                        colname = "Qty";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Item Description".ToLower())
                    {
                        colname = "HSNServ_Name";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Hsn/sac".ToLower())
                    {
                        colname = "HSN";
                    }
                    // Both the starred and the plain heading map to InvTaxValue. This column has
                    // to exist, because the total further down reads it by name.
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Item Taxable Value *".ToLower() || strarr.ToLower().Trim().Replace("\"", "") == "Item Taxable Value".ToLower())
                    {
                        colname = "InvTaxValue";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Is Reverse Charge Applicable?".ToLower())
                    {
                        colname = "IndRevCharge";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Is this a Nil Rated/Exempt/NonGST item?".ToLower())
                    {
                        colname = "ItemType";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Type of Export".ToLower())
                    {
                        colname = "BillDes";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Shipping Port Code - Export".ToLower())
                    {
                        colname = "PortCode";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Shipping Bill Number - Export".ToLower())
                    {
                        colname = "BillNo";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Shipping Bill Date - Export".ToLower())
                    {
                        colname = "BillDate";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "CGST Rate".ToLower())
                    {
                        colname = "CGST_Rate";
                    }

                    if (strarr.ToLower().Trim().Replace("\"", "") == "SGST Rate".ToLower())
                    {
                        colname = "SGST_Rate";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "IGST Rate".ToLower())
                    {
                        colname = "IGST_Rate";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "CGST Amount".ToLower())
                    {
                        colname = "CGST_Amt";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "SGST Amount".ToLower())
                    {
                        colname = "SGST_Amt";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "IGST Amount".ToLower())
                    {
                        colname = "IGST_Amt";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "CESS Amount".ToLower())
                    {
                        colname = "Cess_Amt";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Original Invoice Date (In case of amendment)".ToLower())
                    {
                        colname = "Orgidt";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Original Invoice Number (In case of amendment)".ToLower())
                    {
                        colname = "OrgInum";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Return Filing Month".ToLower())
                    {
                        colname = "OrgMonth";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Original Invoice Date (In case of amendment)".ToLower())
                    {
                        colname = "Orgidt";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Original Invoice Number (In case of amendment)".ToLower())
                    {
                        colname = "OrgInum";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Return Filing Month".ToLower())
                    {
                        colname = "OrgMonth";
                    }
                    // Supplier headings map to the same RecName and GSTIN columns as customer
                    // headings, and Supplier State maps to StateName, so inward and outward files
                    // produce the same column names.
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Supplier Name".ToLower())
                    {
                        colname = "RecName";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Supplier GSTIN".ToLower())
                    {
                        colname = "GSTIN";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Supplier State".ToLower())
                    {
                        colname = "StateName";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "ITC Claim Type".ToLower())
                    {
                        colname = "eligibilitytype";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "IGST ITC Claim Amount".ToLower())
                    {
                        colname = "igstavbl";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "CGST ITC Claim Amount".ToLower())
                    {
                        colname = "cgstavbl";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "SGST ITC Claim Amount".ToLower())
                    {
                        colname = "sgstavbl";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "CESS ITC Claim Amount".ToLower())
                    {
                        colname = "cessavbl";
                    }

                    // Import headings reuse the BillDes, PortCode, BillNo and BillDate names that
                    // the export headings above also map to.
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Type of Import (Goods, Services, SEZ)".ToLower())
                    {
                        colname = "BillDes";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Type of Import".ToLower())
                    {
                        colname = "BillDes";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Bill of Entry Port Code".ToLower())
                    {
                        colname = "PortCode";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Bill of Entry Number".ToLower())
                    {
                        colname = "BillNo";
                    }
                    if (strarr.ToLower().Trim().Replace("\"", "") == "Bill of Entry Date".ToLower())
                    {
                        colname = "BillDate";
                    }
                    if (strarr.ToLower().Trim() == "Invoice Amount")
                    {
                        colname = "InvValue";
                    }
                    // A header that matched nothing above keeps its own text with quotes and every
                    // space removed, so "Place Of Supply Code" becomes PlaceOfSupplyCode. If two
                    // headers end with the same name, such as "Supplier Name" and "Customer
                    // Billing Name", Columns.Add throws a DuplicateNameException.
                    colname = colname.Replace(" ", "");
                    dtsale.Columns.Add(colname);
                }
                // These columns come after every header column, so they do not shift the
                // positional match between header index and field index.
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("Client_Id"), new DataColumn("FinYear"), new DataColumn("Period"), new DataColumn("supplytype"), new DataColumn("isNotValid"), new DataColumn("Error") });
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("GSTINecom"), new DataColumn("NameOfecom") });
                // The next four columns are added only when no header produced them, so every row
                // has InvValue, StateName, GSTIN and RecName. InvValue is written for every row
                // below, so it must exist.
                if (!(dtsale.Columns.Contains("InvValue")))
                {
                    dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("InvValue") });
                }
                if (!(dtsale.Columns.Contains("StateName")))
                {
                    dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("StateName") });
                }
                if (!(dtsale.Columns.Contains("GSTIN")))
                {
                    dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("GSTIN") });
                }
                if (!(dtsale.Columns.Contains("RecName")))
                {
                    dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("RecName") });
                }

                dtcancel.Columns.Add(new DataColumn("OrderId"));
                dtcancel.Columns.Add(new DataColumn("invno"));
                dtcancel.Columns.Add(new DataColumn("NoteNo"));
                // RowIndex holds the index of the line in arr, so the first data line is 1. The
                // duplicate reports below use it to point back at the CSV line.
                dtsale.Columns.Add(new DataColumn("RowIndex", typeof(int)));

                // Index 0 is the header, so data starts at 1. A line is split like the header, so
                // "A","B,C",D gives the fields A, B,C and D once the quotes are removed.
                for (int i = 1; i < arr.Length; i++)
                {
                    string[] strarr = arr[i].Replace("\",", "~").Split('~');
                    // A line whose first field is empty, such as a trailing blank line, is skipped
                    // with no row and no error. The lines after it keep their own indexes.
                    if (strarr[0] != "")
                    {
                        DataRow dr = null;
                        dr = dtsale.NewRow();
                        // Every row is stamped with the instance's client code, year, period,
                        // supply type, ecomtin and ecomname. The voucher building and the
                        // duplicate checks read these back.
                        dr["Client_Id"] = Codeno;
                        dr["FinYear"] = FinYear;
                        dr["Period"] = Period;
                        dr["supplytype"] = supplyType;
                        dr["RowIndex"] = i;
                        dr["GSTINecom"] = ecomtin;
                        dr["NameOfecom"] = ecomname;
                        // The loop index j is both the column index and the field index. That only
                        // lines up because the header columns were added to dtsale before any
                        // other column.
                        for (int j = 0; j < dr.Table.Columns.Count - 10; j++)
                        {

                            if (dr.Table.Columns[j].ColumnName == "IGST_Rate" || dr.Table.Columns[j].ColumnName == "CGST_Rate" || dr.Table.Columns[j].ColumnName == "SGST_Rate")
                            {
                                // An empty rate, quoted or not, or one that a row shorter than
                                // the header leaves out, becomes 0, which the branches below then
                                // leave alone.
                                if (j >= strarr.Length || strarr[j].Replace("\"", "") == "")
                                {
                                    dr[j] = 0;
                                    continue;
                                }
                            }
                            // Invoice numbers lose apostrophes as well as double quotes, so a
                            // field written as '00123 is stored as 00123.
                            if (j < strarr.Length && dr.Table.Columns[j].ColumnName == "InvNo")
                            {
                                dr[j] = strarr[j].Replace("'", "").Replace("\"", "");
                            }
                            else if (j < strarr.Length && dr.Table.Columns[j].ColumnName == "Pos")
                            {
                                // The place-of-supply value is normalised by financial year
                                // through getcorrectPos. Like every branch here, it reads only a
                                // field that the row has, so a short row leaves the rest empty.
                                dr[j] = common.getcorrectPos(strarr[j].ToString().Replace("\"", ""), FinYear.ToString());
                            }
                            else if (j < strarr.Length)
                            {
                                // Any other field is stored as text with every double quote
                                // removed; no type or format check happens here.
                                dr[j] = strarr[j].Replace("\"", "");
                            }

                        }
                        // The invoice value is rebuilt as taxable value plus CGST, SGST, IGST and
                        // cess, replacing any value the file gave. TryParse leaves 0 for an empty
                        // or non-numeric field: taxable 1000, CGST 90, SGST 90 and blank IGST and
                        // cess give 1180. All five amount columns must exist, because reading a
                        // missing column by name throws.
                        decimal InvValue = 0, cgst = 0, sgst = 0, igst = 0, cess = 0, totaltax = 0;
                        decimal.TryParse(dr["InvTaxValue"].ToString(), out totaltax);
                        decimal.TryParse(dr["CGST_Amt"].ToString(), out cgst);
                        decimal.TryParse(dr["SGST_Amt"].ToString(), out sgst);
                        decimal.TryParse(dr["IGST_Amt"].ToString(), out igst);
                        decimal.TryParse(dr["Cess_Amt"].ToString(), out cess);
                        InvValue = totaltax + cgst + sgst + igst + cess;
                        dr["InvValue"] = InvValue;

                        // A row is added only after its total is set, so every row in dtsale
                        // carries a computed InvValue.
                        dtsale.Rows.Add(dr);
                    }
                }
                // The note file is optional. With one line or fewer, rowvalueNotehd stays null and
                // dtcr gets no columns, and the voucher and removal steps further down are guarded
                // by the same length test.
                lenNote = arrNote.Length;
                string[] rowvalueNotehd = null;
                if (lenNote > 1)
                {
                    // The note header is split with the same quote-comma rule as the invoice
                    // header.
                    rowvalueNotehd = arrNote[0].Replace("\",", "~").Split('~');
                }
                if (lenNote > 1)
                {
                    // Note headers go through the same mappings as invoice headers, plus the
                    // note-only headings further down. They become dtcr's columns in header order,
                    // which keeps column j aligned with field j.
                    foreach (string strarr in rowvalueNotehd)
                    {
                        string colname = strarr.Replace("\"", "");
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Customer Billing Name".ToLower())
                        {
                            colname = "RecName";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Customer Billing GSTIN".ToLower())
                        {
                            colname = "GSTIN";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Invoice Number *".ToLower())
                        {
                            colname = "InvNo";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Invoice Date *".ToLower())
                        {
                            colname = "InvDate";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Invoice Number".ToLower())
                        {
                            colname = "InvNo";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Invoice Date".ToLower())
                        {
                            colname = "InvDate";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Is the item a GOOD (G) or SERVICE (S)".ToLower())
                        {
                            colname = "GoodOrService";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Item Unit of Measurement".ToLower())
                        {
                            colname = "Unit";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Item Description".ToLower())
                        {
                            colname = "HSNServ_Name";
                        }
                        // quantity
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Item Quantity".ToLower())
                        {
                            colname = "Qty";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "HSN or SAC code".ToLower())
                        {
                            colname = "HSN";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "State Place of Supply *".ToLower())
                        {
                            colname = "Pos";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "State Place of Supply".ToLower())
                        {
                            colname = "Pos";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Quantity".ToLower())
                        {
                            colname = "Qty";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Item Description".ToLower())
                        {
                            colname = "HSNServ_Name";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Hsn/sac".ToLower())
                        {
                            colname = "HSN";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Item Taxable Value *".ToLower() || strarr.ToLower().Trim().Replace("\"", "") == "Item Taxable Value".ToLower())
                        {
                            colname = "InvTaxValue";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Is Reverse Charge Applicable?".ToLower())
                        {
                            colname = "IndRevCharge";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Is this a Nil Rated/Exempt/NonGST item?".ToLower())
                        {
                            colname = "ItemType";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Type of Export".ToLower())
                        {
                            colname = "BillDes";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Shipping Port Code - Export".ToLower())
                        {
                            colname = "PortCode";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Shipping Bill Number - Export".ToLower())
                        {
                            colname = "BillNo";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Shipping Bill Date - Export".ToLower())
                        {
                            colname = "BillDate";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "CGST Rate".ToLower())
                        {
                            colname = "CGST_Rate";
                        }

                        if (strarr.ToLower().Trim().Replace("\"", "") == "SGST Rate".ToLower())
                        {
                            colname = "SGST_Rate";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "IGST Rate".ToLower())
                        {
                            colname = "IGST_Rate";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "CGST Amount".ToLower())
                        {
                            colname = "CGST_Amt";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "SGST Amount".ToLower())
                        {
                            colname = "SGST_Amt";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "IGST Amount".ToLower())
                        {
                            colname = "IGST_Amt";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "CESS Amount".ToLower())
                        {
                            colname = "Cess_Amt";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Original Invoice Date (In case of amendment)".ToLower())
                        {
                            colname = "Orgidt";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Original Invoice Number (In case of amendment)".ToLower())
                        {
                            colname = "OrgInum";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Return Filing Month".ToLower())
                        {
                            colname = "OrgMonth";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Original Invoice Date (In case of amendment)".ToLower())
                        {
                            colname = "Orgidt";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Original Invoice Number (In case of amendment)".ToLower())
                        {
                            colname = "OrgInum";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Return Filing Month".ToLower())
                        {
                            colname = "OrgMonth";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Supplier Name".ToLower())
                        {
                            colname = "RecName";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Supplier GSTIN".ToLower())
                        {
                            colname = "GSTIN";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Supplier State".ToLower())
                        {
                            colname = "StateName";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "ITC Claim Type".ToLower())
                        {
                            colname = "eligibilitytype";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "IGST ITC Claim Amount".ToLower())
                        {
                            colname = "igstavbl";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "CGST ITC Claim Amount".ToLower())
                        {
                            colname = "cgstavbl";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "SGST ITC Claim Amount".ToLower())
                        {
                            colname = "sgstavbl";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "CESS ITC Claim Amount".ToLower())
                        {
                            colname = "cessavbl";
                        }

                        if (strarr.ToLower().Trim().Replace("\"", "") == "Type of Import (Goods, Services, SEZ)".ToLower())
                        {
                            colname = "BillDes";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Type of Import".ToLower())
                        {
                            colname = "BillDes";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Bill of Entry Port Code".ToLower())
                        {
                            colname = "PortCode";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Bill of Entry Number".ToLower())
                        {
                            colname = "BillNo";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Bill of Entry Date".ToLower())
                        {
                            colname = "BillDate";
                        }
                        // The headings from here on appear only in the note file: the pre-GST
                        // flag, the reason, the note number, date and type, and the original note
                        // number and date for amendments.
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Is this note for a Pre-GST Invoice?".ToLower())
                        {
                            colname = "PreGST";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Reason for issuing CDN".ToLower())
                        {
                            colname = "ReasonNote";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Credit/Debit Note Number".ToLower() || strarr.ToLower().Trim().Replace("\"", "") == "Credit/Debit Note Number *".ToLower())
                        {
                            colname = "NoteNo";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Credit/Debit Note Date".ToLower()|| strarr.ToLower().Trim().Replace("\"", "") == "Credit/Debit Note Date *".ToLower())
                        {
                            colname = "NoteDate";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Credit(C)/Debit(D) Note Type".ToLower()|| strarr.ToLower().Trim().Replace("\"", "") == "Credit(C)/Debit(D) Note Type *".ToLower())
                        {
                            colname = "NoteType";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Original Credit/Debit Note Date (In case of amendment)".ToLower())
                        {
                            colname = "org_nt_dt";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Original Credit/Debit Note Number (In case of amendment)".ToLower())
                        {
                            colname = "org_nt_num";
                        }
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Return Filing Month".ToLower())
                        {
                            colname = "OrgMonth";
                        }
                        
                        // The heading is compared after lower-casing, so the literal is
                        // lower-cased too.
                        if (strarr.ToLower().Trim().Replace("\"", "") == "Invoice Amount".ToLower())
                        {
                            colname = "InvValue";
                        }
                        // As with invoices, an unmatched heading keeps its text without spaces,
                        // and a repeated name makes Columns.Add throw.
                        colname = colname.Replace(" ", "");
                        dtcr.Columns.Add(colname);
                    }
                    // Notes get no StateName fallback, unlike invoices.
                    dtcr.Columns.AddRange(new DataColumn[] { new DataColumn("Client_Id"), new DataColumn("FinYear"), new DataColumn("Period"), new DataColumn("supplytype"), new DataColumn("isNotValid"), new DataColumn("Error") });
                    dtcr.Columns.AddRange(new DataColumn[] { new DataColumn("GSTINecom"), new DataColumn("NameOfecom") });
                    if (!(dtcr.Columns.Contains("GSTIN")))
                    {
                        dtcr.Columns.AddRange(new DataColumn[] { new DataColumn("GSTIN") });
                    }
                    if (!(dtcr.Columns.Contains("RecName")))
                    {
                        dtcr.Columns.AddRange(new DataColumn[] { new DataColumn("RecName") });
                    }
                    if (!(dtcr.Columns.Contains("InvValue")))
                    {
                        dtcr.Columns.AddRange(new DataColumn[] { new DataColumn("InvValue") });
                    }

                    // As in dtsale, RowIndex is the line's index in arrNote and starts at 1 for
                    // the first note.
                    dtcr.Columns.Add(new DataColumn("RowIndex", typeof(int)));
                    for (int i = 1; i < arrNote.Length; i++)
                    {
                        // Note lines are split, and skipped on an empty first field, exactly as
                        // invoice lines are.
                        string[] strarr = arrNote[i].Replace("\",", "~").Split('~');
                        if (strarr[0] != "")
                        {
                            DataRow dr = null;
                            dr = dtcr.NewRow();
                            dr["Client_Id"] = Codeno;
                            dr["FinYear"] = FinYear;
                            dr["Period"] = Period;
                            dr["supplytype"] = supplyType;
                            dr["RowIndex"] = i;
                            dr["GSTINecom"] = ecomtin;
                            dr["NameOfecom"] = ecomname;
                            // Here the bound is the note header count. Fields past the last header
                            // are ignored, and the columns added after the headers are never
                            // written by position.
                            for (int j = 0; j < rowvalueNotehd.Length; j++)
                            {

                                if (dr.Table.Columns[j].ColumnName == "IGST_Rate" || dr.Table.Columns[j].ColumnName == "CGST_Rate" || dr.Table.Columns[j].ColumnName == "SGST_Rate")
                                {
                                    // An empty note rate becomes 0, as in invoice rows, and the
                                    // continue skips the branches below.
                                    if (j >= strarr.Length || strarr[j].Replace("\"", "") == "")
                                    {
                                        dr[j] = 0;
                                        continue;
                                    }
                                }
                                // Note numbers get the same apostrophe stripping as invoice
                                // numbers. The duplicate check below filters dtcr on NoteNo.
                                if (j < strarr.Length && (dr.Table.Columns[j].ColumnName == "InvNo"
                                    || dr.Table.Columns[j].ColumnName == "NoteNo"))
                                {
                                    dr[j] = strarr[j].Replace("'", "").Replace("\"", "");
                                }
                                else if (j < strarr.Length && dr.Table.Columns[j].ColumnName == "Pos")
                                {
                                    // Place of supply in notes is normalised by financial year, as
                                    // it is for invoices.
                                    dr[j] = common.getcorrectPos(strarr[j].ToString().Replace("\"", ""), FinYear.ToString());
                                }
                                else if (j < strarr.Length)
                                {
                                    dr[j] = strarr[j].Replace("\"", "");
                                }

                            }
                            // Each note's value is totalled the same way as an invoice, with
                            // unreadable amounts counted as 0, so the five amount columns must
                            // exist in the note header too.
                            decimal InvValue = 0, cgst = 0, sgst = 0, igst = 0, cess = 0, totaltax = 0;
                            decimal.TryParse(dr["InvTaxValue"].ToString(), out totaltax);
                            decimal.TryParse(dr["CGST_Amt"].ToString(), out cgst);
                            decimal.TryParse(dr["SGST_Amt"].ToString(), out sgst);
                            decimal.TryParse(dr["IGST_Amt"].ToString(), out igst);
                            decimal.TryParse(dr["Cess_Amt"].ToString(), out cess);
                            InvValue = totaltax + cgst + sgst + igst + cess;
                            dr["InvValue"] = InvValue;

                            dtcr.Rows.Add(dr);
                        }
                    }

                }
                // Period "13" prepares temporary tables before the voucher tables are built. The
                // same value later picks the mismatch and duplicate path instead of the per-period
                // duplicate search.
                if (Period == "13")
                {
                    createtemptables();
                }
                // The three tables are named after the tempdb tables they are bulk-copied into,
                // and they are passed by ref so createVoucherLedgerInventoryTable can set them up
                // or replace them.
                DataTable dtvoucher = new DataTable("tbl_gst_tally_vouchers");
                DataTable dtLed = new DataTable("tbl_gst_tally_ledgers");
                DataTable dtInv = new DataTable("tbl_gst_tally_inventory");
                createVoucherLedgerInventoryTable(ref dtvoucher, ref dtLed, ref dtInv, FinYear.ToString(), Codeno, Period, supplyType, false, true, Gst_XLimport.ClsXLimport.ExecutionSource.Software, consString, false);
                // The client's own GSTIN is read from the client record and passed to voucher
                // building.
                string selfgst = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();
                // Period is converted with Convert.ToInt32 here, so it must be numeric text, or a
                // FormatException is thrown before any voucher is built.
                getendstartdate(Convert.ToInt32(Period), FinYear);
                // Invoices become Sales vouchers when supplyType is "out" and Purchase vouchers
                // otherwise, under section b2b. All three output tables are shared, so the notes
                // filled next land in the same tables.
                fillinvoucher_ledger_inv(dtsale, dtvoucher, dtLed, dtInv, (supplyType == "out" ? "Sales" : "Purchase"), "b2b", Codeno, FinYear.ToString(), Period, supplyType, selfgst, false, true);
                if (arrNote.Length > 1)
                {
                    // Notes are filled only when the note file had data lines, as Credit Note
                    // vouchers under section cdnr.
                    fillinvoucher_ledger_inv(dtcr, dtvoucher, dtLed, dtInv, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, selfgst, false, true);
                }
                // The sheet names passed here, "Outward Supply" and "CRDRNOTE", are the same ones
                // the duplicate errors below are reported under.
                remveinvalidenteries(ref dtsale, "Outward Supply", supplyType, Codeno, Period, FinYear.ToString());
                if (arrNote.Length > 1)
                {
                    remveinvalidenteries(ref dtcr, "CRDRNOTE", supplyType, Codeno, Period, FinYear.ToString());
                }

                // All three tables are copied into their tempdb tables through the year's
                // connection string before any duplicate check runs.
                bulkinsertdatainvoucherledgerinv(consString, dtvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(consString, dtLed, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(consString, dtInv, "tempdb.dbo.tbl_gst_tally_inventory");
                // This branch runs only for period 13, and only when tblError has no rows so far,
                // so tblError must already be non-null here.
                if (Period == "13" && tblError.Rows.Count == 0)
                {
                    // The client record is read again here, and its GSTIN supplies the state code.
                    string selfGST = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();
                    string state = "";
                    // The state code is the first two characters of the client's GSTIN. When the
                    // GSTIN read at the start is two characters or fewer, the code stays empty.
                    if (selfgst.Length > 2)
                    {
                        state = selfGST.Substring(0, 2);
                    }
                    // The mismatch step runs once for purchases and once for credit notes, and
                    // both get the same state code.
                    createmismatchcall("purchase", state);
                    createmismatchcall("Credit Note", state);
                    DataSet dsdup = checkDuplicate_Invoice();
                    // Each duplicate row from checkDuplicate_Invoice becomes one error. A
                    // non-empty Nature marks an invoice and names the sheet; otherwise the row is
                    // a note and its type names the sheet.
                    for (int i = 0; i < dsdup.Tables[0].Rows.Count; i++)
                    {
                        string message = "";
                        string sheetname = "";
                        sheetname = "b2b";
                        if (dsdup.Tables[0].Rows[i]["Nature"].ToString() != "")
                        {
                            sheetname = dsdup.Tables[0].Rows[i]["Nature"].ToString();
                            message = "Invoice no. (" + dsdup.Tables[0].Rows[i]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dsdup.Tables[0].Rows[i]["PrdName"].ToString() + ")";

                        }
                        else
                        {
                            sheetname = dsdup.Tables[0].Rows[i]["type"].ToString();
                            message = "Note no. (" + dsdup.Tables[0].Rows[i]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dsdup.Tables[0].Rows[i]["PrdName"].ToString() + ")";
                        }
                        // The error table gets its four columns only if it has none yet, so an
                        // existing table keeps its columns and rows.
                        if (tblError.Columns.Count == 0)
                        {
                            tblError = new DataTable();
                            tblError.TableName = "XlError";
                            tblError.Columns.Add(new DataColumn("Error_Sheet"));
                            tblError.Columns.Add(new DataColumn("Error"));
                            tblError.Columns.Add(new DataColumn("Error_Column"));
                            tblError.Columns.Add(new DataColumn("Error_Row"));
                        }
                        DataRow drr = tblError.NewRow();
                        drr["Error_Sheet"] = sheetname;
                        drr["Error"] = message;
                        if (dsdup.Tables[0].Rows[i]["Nature"].ToString() != "")
                        {
                            drr["Error_Column"] = "Invoice No.";
                        }
                        else
                        {
                            drr["Error_Column"] = "Note No.";
                        }
                        // These duplicates come from stored data rather than a CSV line, so no row
                        // number is given.
                        drr["Error_Row"] = "";
                        tblError.Rows.Add(drr);
                    }
                }
                // Every period other than 13 searches for invoice and note numbers already stored.
                // The index tests below read the first result table as invoice duplicates, the
                // second as note duplicates and the third as notes whose GSTIN disagrees with the
                // stored invoice.
                if (Period != "13")
                {
                    DataSet dsd = new DataSet();
                    dsd = findduplicateinvoice(FinYear.ToString(), Codeno, Period, supplyType, Gst_XLimport.ClsXLimport.ExecutionSource.Software, consString);
                    DataView dv = null;
                    DataView dvcr = null;
                    // Filtering is done on each table's DefaultView. The RowFilter is replaced for
                    // every duplicate row, and the last filter stays on the view after the method
                    // returns.
                    if (dtsale != null)
                    {
                        dv = dtsale.DefaultView;
                    }
                    if (dtcr != null)
                    {
                        dvcr = dtcr.DefaultView;
                    }
                    for (int i = 0; i < dsd.Tables.Count; i++)
                    {
                        int Rowindex = 0;
                        for (int j = 0; j < dsd.Tables[i].Rows.Count; j++)
                        {
                            string message = "";
                            string sheetname = "";
                            Rowindex = 0;
                            // A space is written and flushed to the current HTTP response for each
                            // duplicate row, so output reaches the client while the loop runs.
                            // Outside a web request HttpContext.Current is null and this throws.
                            HttpContext.Current.Response.Write(" ");
                            HttpContext.Current.Response.Flush();
                            if (i == 0)
                            {
                                // Outward invoices are matched on the number alone, and inward
                                // ones on number and GSTIN, so the same number from two suppliers
                                // is flagged only for the supplier in the stored row.
                                if (supplyType == "out")
                                {
                                    sheetname = "Outward Supply";
                                    message = "Invoice no. (" + dsd.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dsd.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + dsd.Tables[i].Rows[j]["Yr"].ToString() + ") with invoice date " + dsd.Tables[i].Rows[j]["DATE"].ToString();
                                    dv.RowFilter = "InvNo='" + dsd.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + "'";
                                }
                                else
                                {
                                    sheetname = "Inward Supply";
                                    message = "Invoice no. (" + dsd.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + dsd.Tables[i].Rows[j]["GSTIN"].ToString() + ") already exist in Period (" + dsd.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + dsd.Tables[i].Rows[j]["Yr"].ToString() + ") with invoice date " + dsd.Tables[i].Rows[j]["DATE"].ToString();
                                    dv.RowFilter = "InvNo='" + dsd.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + "' and GSTIN='" + dsd.Tables[i].Rows[j]["GSTIN"].ToString() + "'";
                                }
                                // When no CSV row passes the filter, the stored duplicate produces
                                // no error at all.
                                if (dv.Count > 0)
                                {

                                    // Only the first matching CSV row is reported. The +1
                                    // accounts for the header line.
                                    Rowindex = Convert.ToInt32(dv[0]["Rowindex"].ToString());
                                    inserterror(sheetname, message, "invoice no.", Rowindex + 1, dv[0].Row);
                                }
                            }
                            else if (i == 1)
                            {

                                // Note duplicates follow the same rule as invoices, number alone
                                // for outward and number plus GSTIN for inward, and are reported
                                // on the CRDRNOTE sheet.
                                if (supplyType == "out")
                                {
                                    message = "Note no. (" + dsd.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dsd.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + dsd.Tables[i].Rows[j]["Yr"].ToString() + ") with note date " + dsd.Tables[i].Rows[j]["DATE"].ToString();
                                    dvcr.RowFilter = "NoteNo='" + dsd.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + "'";
                                }
                                else
                                {
                                    message = "Note no. (" + dsd.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + dsd.Tables[i].Rows[j]["GSTIN"].ToString() + ") already exist in Period (" + dsd.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + dsd.Tables[i].Rows[j]["Yr"].ToString() + ") with note date " + dsd.Tables[i].Rows[j]["DATE"].ToString();
                                    dvcr.RowFilter = "NoteNo='" + dsd.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + "' and GSTIN='" + dsd.Tables[i].Rows[j]["GSTIN"].ToString() + "'";
                                }
                                if (dvcr.Count > 0)
                                {
                                    Rowindex = Convert.ToInt32(dvcr[0]["Rowindex"].ToString());
                                    inserterror("CRDRNOTE", message, "invoice no.", (Rowindex + 1), dvcr[0].Row);
                                }

                            }
                            else if (i == 2)
                            {
                                // The third table lists notes whose GSTIN differs from the stored
                                // invoice. isnull turns a missing NoteNo into an empty string, so
                                // a stored NoteNo of "" also matches CSV notes left without a
                                // number.
                                dvcr.RowFilter = "isnull(noteno,'')='" + dsd.Tables[i].Rows[j]["NoteNo"].ToString() + "'";
                                if (dvcr.Count > 0)
                                {
                                    Rowindex = Convert.ToInt32(dvcr[0]["Rowindex"].ToString());
                                    // The message names the GSTIN that the stored invoice carries,
                                    // and the Rowindex + 1 points at the CSV line, as for the
                                    // other duplicates.
                                    inserterror("CRDRNOTE", "GSTIN no. is wrong. As per our database for invoice no. (" + dsd.Tables[i].Rows[j]["InvoiceNo"].ToString() + ") GSTIN should be (" + dsd.Tables[i].Rows[j]["GSTIN_inv"].ToString() + ")   in Period (" + dsd.Tables[i].Rows[j]["Month_Name"].ToString() + "/ " + dsd.Tables[i].Rows[j]["Yr"].ToString() + ").", "GSTIN", (Rowindex + 1), dvcr[0].Row);
                                }
                            }
                        }

                    }
                    // Document-issue details are set only on this non-13 path, after every
                    // duplicate and GSTIN error has been recorded.
                    set_docissue_details_auto(FinYear.ToString(), Codeno, Period, supplyType, Gst_XLimport.ClsXLimport.ExecutionSource.Software, consString);
                }
            }
            break;
        
    }
    // tblError is returned on every path, holding the duplicate errors that the branches above
    // added.
    return tblError;
}
    }
}
