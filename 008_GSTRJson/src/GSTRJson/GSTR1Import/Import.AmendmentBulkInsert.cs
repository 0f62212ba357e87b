/*
 * Copies amended voucher headers and their line-item details from two in-memory DataTables into
 * two SQL Server tables, stamping each row with the class's baranchId field before writing. The
 * header table is written first and the detail table second, each only when it holds rows and each
 * through its own SqlBulkCopy on the same connection string. After a successful write the
 * DataTable is emptied so the caller can refill it, while its columns stay in place.
 */
using System.Data;
using ICSharpCode.SharpZipLib.Zip;
using Excel = Microsoft.Office.Interop.Excel;
using System.Data.SqlClient;

namespace GSTRJson.GSTR1Import
{
    public partial class Import : Import_comman
    {
        #region PRIVATE METHODS  
        /// <summary>
        /// Either table may be empty; an empty table is skipped without opening a connection, so
        /// passing two empty tables does nothing.
        /// </summary>
        private void bulkinert_amd(string constr, DataTable b2ba, DataTable b2baDet)
        {
            if (b2ba.Rows.Count > 0)
            {
                using (SqlBulkCopy b2bSc = new SqlBulkCopy(constr))
                {
                    // Quoting baranchId makes the expression a string literal, so every row gets
                    // the same computed value, e.g. baranchId "7" yields "'7'" and each row reads
                    // "7"; the table must already have a BranchId column or this line throws.
                    b2ba.Columns["BranchId"].Expression = "'" + baranchId + "'";
                    b2ba.AcceptChanges();
                    // Mappings go by column name, so a source column missing from the DataTable
                    // makes WriteToServer fail, and columns not listed here are not sent.
                    b2bSc.ColumnMappings.Add("codeno", "codeno");
                    b2bSc.ColumnMappings.Add("finyear", "finyear");
                    b2bSc.ColumnMappings.Add("VoucherType", "VoucherType");
                    b2bSc.ColumnMappings.Add("period", "period");
                    b2bSc.ColumnMappings.Add("GSTIN", "GSTIN");
                    b2bSc.ColumnMappings.Add("StateCode", "StateCode");
                    b2bSc.ColumnMappings.Add("RecName", "RecName");
                    b2bSc.ColumnMappings.Add("VOUCHER_Id", "VOUCHER_Id");
                    b2bSc.ColumnMappings.Add("type", "type");
                    b2bSc.ColumnMappings.Add("Pos_code", "Pos_code");
                    b2bSc.ColumnMappings.Add("supplytype", "supplytype");
                    b2bSc.ColumnMappings.Add("InvValue", "InvValue");
                    b2bSc.ColumnMappings.Add("IndRevCharge", "IndRevCharge");
                    b2bSc.ColumnMappings.Add("inum", "inum");
                    b2bSc.ColumnMappings.Add("idt", "idt");
                    b2bSc.ColumnMappings.Add("OrgInum", "OrgInum");
                    b2bSc.ColumnMappings.Add("Orgidt", "Orgidt");
                    b2bSc.ColumnMappings.Add("Nature", "Nature");
                    b2bSc.ColumnMappings.Add("nt_num", "nt_num");
                    b2bSc.ColumnMappings.Add("nt_dt", "nt_dt");
                    b2bSc.ColumnMappings.Add("org_nt_num", "org_nt_num");
                    b2bSc.ColumnMappings.Add("org_nt_dt", "org_nt_dt");
                    b2bSc.ColumnMappings.Add("ntty", "ntty");
                    b2bSc.ColumnMappings.Add("invNature", "invNature");
                    b2bSc.ColumnMappings.Add("rsn", "rsn");
                    b2bSc.ColumnMappings.Add("Reccat", "Reccat");
                    b2bSc.ColumnMappings.Add("ExportType", "ExportType");
                    b2bSc.ColumnMappings.Add("PortCode", "PortCode");
                    b2bSc.ColumnMappings.Add("BillNo", "BillNo");
                    b2bSc.ColumnMappings.Add("BillDate", "BillDate");
                    b2bSc.ColumnMappings.Add("BranchId", "BranchId");
                    // The three-part name pins the database, so the target does not depend on the
                    // connection string's default catalog.
                    b2bSc.DestinationTableName = "ralvinia.dbo.tbl_GST_XLVoucher";
                    // The timeout is in seconds, so a large batch may run for up to 1000 s (about
                    // 16.7 minutes) before the copy is aborted.
                    b2bSc.BulkCopyTimeout = 1000;
                    b2bSc.WriteToServer(b2ba);
                    b2bSc.Close();
                }
                // This line is reached only after WriteToServer returns; if it throws, the rows
                // stay in the table and the detail copy below never runs.
                b2ba.Clear();
            }
            // This check does not depend on the header count, so details are written even when
            // there were no header rows.
            if (b2baDet.Rows.Count > 0)
            {
                using (SqlBulkCopy b2bSc = new SqlBulkCopy(constr))
                {
                    // Details get the same branch value as the headers, so both tables hold
                    // matching BranchId values.
                    b2baDet.Columns["BranchId"].Expression = "'" + baranchId + "'";
                    b2baDet.AcceptChanges();
                    // VOUCHER_Id, inum and idt are mapped here as well as in the header copy,
                    // which gives detail rows the same keys as their header rows.
                    b2bSc.ColumnMappings.Add("VOUCHER_Id", "VOUCHER_Id");
                    b2bSc.ColumnMappings.Add("codeno", "codeno");
                    b2bSc.ColumnMappings.Add("finyear", "finyear");
                    b2bSc.ColumnMappings.Add("period", "period");
                    b2bSc.ColumnMappings.Add("hsn_sc", "hsn_sc");
                    b2bSc.ColumnMappings.Add("desc", "desc");
                    b2bSc.ColumnMappings.Add("txval", "txval");
                    b2bSc.ColumnMappings.Add("inum", "inum");
                    b2bSc.ColumnMappings.Add("idt", "idt");
                    b2bSc.ColumnMappings.Add("qty", "qty");
                    b2bSc.ColumnMappings.Add("irt", "irt");
                    b2bSc.ColumnMappings.Add("iamt", "iamt");
                    b2bSc.ColumnMappings.Add("crt", "crt");
                    b2bSc.ColumnMappings.Add("camt", "camt");
                    b2bSc.ColumnMappings.Add("srt", "srt");
                    b2bSc.ColumnMappings.Add("samt", "samt");
                    b2bSc.ColumnMappings.Add("CessRate", "CessRate");
                    b2bSc.ColumnMappings.Add("CessAmt", "CessAmt");
                    b2bSc.ColumnMappings.Add("igstavbl", "igstavbl");
                    b2bSc.ColumnMappings.Add("cgstavbl", "cgstavbl");
                    b2bSc.ColumnMappings.Add("sgstavbl", "sgstavbl");
                    b2bSc.ColumnMappings.Add("cessavbl", "cessavbl");
                    b2bSc.ColumnMappings.Add("txtype", "txtype");
                    b2bSc.ColumnMappings.Add("supplytype", "supplytype");
                    b2bSc.ColumnMappings.Add("type", "type");
                    b2bSc.ColumnMappings.Add("VoucherType", "VoucherType");
                    b2bSc.ColumnMappings.Add("BranchId", "BranchId");
                    b2bSc.DestinationTableName = "ralvinia.dbo.tbl_GST_XLInvoice";
                    b2bSc.BulkCopyTimeout = 1000;
                    b2bSc.WriteToServer(b2baDet);
                    b2bSc.Close();

                }
                // Clearing keeps the column set and the BranchId expression, so a later call can
                // reuse the table.
                b2baDet.Clear();
            }

        }
        
       
        #endregion
    }
}
