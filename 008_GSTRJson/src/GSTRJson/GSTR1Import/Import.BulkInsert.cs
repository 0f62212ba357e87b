/*
 * Writes imported return rows from in-memory DataTables into SQL Server with SqlBulkCopy, and
 * starts an annual mismatch build through a stored procedure. BulkInsert and BulkInsertAnnual each
 * take a header table and an item table. They set every row's BranchId to the instance's
 * baranchId, copy the headers into dbo.tbl_gst_ListOfInvoice and then the items into
 * dbo.tbl_gst_ListOfInvoiceItem, and clear both tables so the caller can refill them for the next
 * chunk. BulkInsert_common does the same for a single table, using a column map that getcolmap can
 * build. createmismatchcall uses the instance fields dicParam, strParm, lpi and dcngst and
 * replaces their contents on every call.
 */
using EvraNia.CommFunctions;
using Excel;
using GSTRJson.GSTR1Import.JSClass;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Xml.Serialization;

namespace GSTRJson.GSTR1Import
{
   public partial class Import : Import_comman
    {
        private void createmismatchcall(string type, string statecode, string _period)
        {
            DataSet ds = new DataSet();
            // A fresh dictionary is assigned to the instance field, so parameters from an earlier
            // call never carry over; every value is stored as a string.
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@purpose", "createXLMismatch");
            dicParam.Add("@codeno", codeno.ToString());
            dicParam.Add("@finyear", Year.ToString());
            dicParam.Add("@period", 13.ToString());
            dicParam.Add("@supplytype", "out");
            dicParam.Add("@type", type.ToString());
            dicParam.Add("@gstStateCode", statecode.ToString());
            dicParam.Add("@BranchId", 0.ToString());
            dicParam.Add("@AmdYear", Year.ToString());
            dicParam.Add("@isDeleteOldData", 0.ToString());
            dicParam.Add("@annPeriod", _period.ToString());
            dicParam.Add("@isNilToB2cs", isNilToB2cs.ToString());
            // strParm must be reset here because the loop below appends to it; without this, names
            // from an earlier call would stay at the front of the list.
            strParm = "";
            
            object[] _strParmValue= new object[dicParam.Count];
            lpi = 0;
            // Names and values are gathered in one pass, so position lpi in _strParmValue matches
            // the lpi-th name in strParm. After the first two entries, strParm is
            // "@purpose~@codeno" and the array holds "createXLMismatch" and the text of codeno.
            foreach (KeyValuePair<string, string> item in dicParam)
            {
                if (strParm == "")
                {
                    strParm = item.Key.ToString();
                }
                else
                {
                    strParm = strParm + "~" + item.Key.ToString();
                }
                _strParmValue[lpi] = item.Value;
                lpi++;
            }
             // A new connection object is built on every call from Import_comman.DBID and Year;
             // Year must convert to an int or Convert.ToInt32 throws before the procedure runs.
             dcngst = new dataConnSQL(Import_comman.DBID, Convert.ToInt32(Year));
            dcngst.FillDataset("usp_gst_XL_AnnualMismatch", strParm, _strParmValue);
        }

        /// <summary>
        /// Builds an identity column map for BulkInsert_common: each source column maps to a
        /// destination column of the same name, written as "name,name". For a table with columns
        /// codeno and period and arrsize 2, it returns {"codeno,codeno", "period,period"}. arrsize
        /// must be at least tb.Columns.Count or the loop throws IndexOutOfRangeException, and any
        /// slots past the column count stay null.
        /// </summary>
        public string[] getcolmap(DataTable tb, int arrsize)
        {
            string[] colmap = new string[arrsize];
            for (int i = 0; i < tb.Columns.Count; i++)
            {
                colmap[i] = tb.Columns[i].ColumnName + "," + tb.Columns[i].ColumnName;
            }
            return colmap;
        }
        /// <summary>
        /// Copies every row of b2b into DestinationTableName using the mappings in oo, where each
        /// entry is "source,destination". An entry with no comma makes oi[1] throw, and a null
        /// entry throws at Split, so oo must hold only filled pairs. The table is cleared and the
        /// thread pauses 500 ms even when b2b has no rows, so an empty call still costs the delay.
        /// </summary>
        public void BulkInsert_common(string constr, DataTable b2b, string[] oo, string DestinationTableName)
        {
            if (b2b.Rows.Count > 0)
            {
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    foreach (string k in oo)
                    {
                        string[] oi = k.Split(',');
                        objbulk.ColumnMappings.Add(oi[0].ToString(), oi[1].ToString());
                    }
                    objbulk.DestinationTableName = DestinationTableName;
                    // BulkCopyTimeout is in seconds. BatchSize 100 sends rows in groups of 100, so
                    // 250 rows go as 100, 100 and 50.
                    objbulk.BulkCopyTimeout = 10000;
                    objbulk.BatchSize = 100;
                    objbulk.WriteToServer(b2b);
                    objbulk.Close();
                }
            }
            // Clearing lets the caller reuse the same DataTable for the next chunk. This step is
            // not reached if WriteToServer throws, so in that case the rows remain in the table.
            b2b.Clear();
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Writes one chunk of headers (b2b) and their item lines (b2bDet) for a regular period:
        /// headers first, then items, each only when its table has rows. Both tables must contain
        /// every source column named in the mappings, or WriteToServer throws. The two writes are
        /// independent, so if the item write throws, headers already sent stay in
        /// dbo.tbl_gst_ListOfInvoice and neither table is cleared.
        /// </summary>
        public void BulkInsert(string constr, DataTable b2b, DataTable b2bDet)
        {
            
            if (b2b.Rows.Count > 0)
            {
                // Setting an Expression turns BranchId into a computed column that yields the same
                // value for every row. The quotes make baranchId a string literal in the
                // expression, so a value of 5 becomes '5'.
                b2b.Columns["BranchId"].Expression = "'" + this.baranchId.ToString() + "'";
                b2b.AcceptChanges();
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    objbulk.ColumnMappings.Add("codeno", "codeno");
                    objbulk.ColumnMappings.Add("period", "period");
                    // invid is mapped twice, so the same source value fills both the invid and the
                    // VOUCHER_Id destination columns.
                    objbulk.ColumnMappings.Add("invid", "invid");
                    objbulk.ColumnMappings.Add("invid", "VOUCHER_Id");
                    objbulk.ColumnMappings.Add("ctin", "ctin");
                    objbulk.ColumnMappings.Add("cname", "cname");
                    objbulk.ColumnMappings.Add("etin", "etin");
                    objbulk.ColumnMappings.Add("chksum", "chksum");
                    objbulk.ColumnMappings.Add("inum", "inum");
                    objbulk.ColumnMappings.Add("idt", "idt");
                    objbulk.ColumnMappings.Add("val", "val");
                    objbulk.ColumnMappings.Add("pos", "pos");
                    objbulk.ColumnMappings.Add("rchrg", "rchrg");
                    objbulk.ColumnMappings.Add("state_cd", "state_cd");
                    objbulk.ColumnMappings.Add("nature", "nature");
                    objbulk.ColumnMappings.Add("type", "type");
                    objbulk.ColumnMappings.Add("supply_type", "supply_type");
                    objbulk.ColumnMappings.Add("inv_src", "inv_src");
                    objbulk.ColumnMappings.Add("trans", "trans");
                    objbulk.ColumnMappings.Add("PreGST", "PreGST");
                    objbulk.ColumnMappings.Add("sbnum", "sbnum");
                    objbulk.ColumnMappings.Add("sbdt", "sbdt");
                    objbulk.ColumnMappings.Add("ex_tp", "ex_tp");
                    objbulk.ColumnMappings.Add("PartyType", "PartyType");
                    objbulk.ColumnMappings.Add("DN_invNo", "DN_invNo");
                    objbulk.ColumnMappings.Add("DN_invDate", "DN_invDate");
                    objbulk.ColumnMappings.Add("portcd", "portcd");
                    objbulk.ColumnMappings.Add("rsn", "rsn");
                    objbulk.ColumnMappings.Add("BranchId", "BranchId");
                    objbulk.ColumnMappings.Add("DN_OrgInvNature", "DN_OrgInvNature");
                    objbulk.DestinationTableName = "dbo.tbl_gst_ListOfInvoice";
                    objbulk.BatchSize = 100;
                    objbulk.BulkCopyTimeout = 10000;
                    objbulk.WriteToServer(b2b);
                    objbulk.Close();
                }
                // The pause follows each successful header write and is skipped when the header
                // table is empty.
                System.Threading.Thread.Sleep(500);
            }

            if (b2bDet.Rows.Count > 0)
            {
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    // The item table gets the same branch value as the headers, so rows written to
                    // both tables carry one baranchId.
                    b2bDet.Columns["BranchId"].Expression = "'" + this.baranchId.ToString() + "'";
                    b2bDet.AcceptChanges();

                    objbulk.ColumnMappings.Add("codeno", "codeno");
                    objbulk.ColumnMappings.Add("period", "period");
                    objbulk.ColumnMappings.Add("invid", "invid");
                    objbulk.ColumnMappings.Add("invid", "VOUCHER_Id");
                    objbulk.ColumnMappings.Add("num", "num");
                    objbulk.ColumnMappings.Add("txval", "txval");
                    objbulk.ColumnMappings.Add("irt", "irt");
                    objbulk.ColumnMappings.Add("iamt", "iamt");
                    objbulk.ColumnMappings.Add("crt", "crt");
                    objbulk.ColumnMappings.Add("camt", "camt");
                    objbulk.ColumnMappings.Add("srt", "srt");
                    objbulk.ColumnMappings.Add("samt", "samt");
                    objbulk.ColumnMappings.Add("qty", "qty");
                    objbulk.ColumnMappings.Add("csrt", "csrt");
                    objbulk.ColumnMappings.Add("csamt", "csamt");
                    objbulk.ColumnMappings.Add("supply_type", "supply_type");
                    objbulk.ColumnMappings.Add("type", "type");
                    objbulk.ColumnMappings.Add("inv_type", "inv_type");
                    objbulk.ColumnMappings.Add("itemtype", "itemtype");
                    objbulk.ColumnMappings.Add("hsn_sc", "hsn_sc");
                    objbulk.ColumnMappings.Add("BranchId", "BranchId");
                    // desc is copied only in this method; the item mapping in BulkInsertAnnual
                    // leaves it out.
                    objbulk.ColumnMappings.Add("desc", "desc");
                    objbulk.DestinationTableName = "dbo.tbl_gst_ListOfInvoiceItem";
                    objbulk.BatchSize = 100;
                    objbulk.BulkCopyTimeout = 10000;
                    objbulk.WriteToServer(b2bDet);
                    objbulk.Close();
                }
                System.Threading.Thread.Sleep(500);
            }

            // Both tables are emptied even when neither had rows, ready for the caller's next
            // batch.
            b2b.Clear();
            b2bDet.Clear();
        }

        /// <summary>
        /// Performs the same header-then-items copy as BulkInsert into the same two tables, but
        /// adds annPeriod to both mappings and drops desc from the items. Both source tables must
        /// therefore have an annPeriod column. The rules for failures, pauses and clearing match
        /// BulkInsert.
        /// </summary>
        public void BulkInsertAnnual(string constr, DataTable b2b, DataTable b2bDet)
        {
            if (b2b.Rows.Count > 0)
            {
                b2b.Columns["BranchId"].Expression = "'" + this.baranchId.ToString() + "'";
                b2b.AcceptChanges();
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    objbulk.ColumnMappings.Add("codeno", "codeno");
                    objbulk.ColumnMappings.Add("period", "period");
                    objbulk.ColumnMappings.Add("annPeriod", "annPeriod");
                    objbulk.ColumnMappings.Add("invid", "invid");
                    objbulk.ColumnMappings.Add("invid", "VOUCHER_Id");
                    objbulk.ColumnMappings.Add("ctin", "ctin");
                    objbulk.ColumnMappings.Add("cname", "cname");
                    objbulk.ColumnMappings.Add("etin", "etin");
                    objbulk.ColumnMappings.Add("chksum", "chksum");
                    objbulk.ColumnMappings.Add("inum", "inum");
                    objbulk.ColumnMappings.Add("idt", "idt");
                    objbulk.ColumnMappings.Add("val", "val");
                    objbulk.ColumnMappings.Add("pos", "pos");
                    objbulk.ColumnMappings.Add("rchrg", "rchrg");
                    objbulk.ColumnMappings.Add("state_cd", "state_cd");
                    objbulk.ColumnMappings.Add("nature", "nature");
                    objbulk.ColumnMappings.Add("type", "type");
                    objbulk.ColumnMappings.Add("supply_type", "supply_type");
                    objbulk.ColumnMappings.Add("inv_src", "inv_src");
                    objbulk.ColumnMappings.Add("trans", "trans");
                    objbulk.ColumnMappings.Add("PreGST", "PreGST");
                    objbulk.ColumnMappings.Add("sbnum", "sbnum");
                    objbulk.ColumnMappings.Add("sbdt", "sbdt");
                    objbulk.ColumnMappings.Add("ex_tp", "ex_tp");
                    objbulk.ColumnMappings.Add("PartyType", "PartyType");
                    objbulk.ColumnMappings.Add("DN_invNo", "DN_invNo");
                    objbulk.ColumnMappings.Add("DN_invDate", "DN_invDate");
                    objbulk.ColumnMappings.Add("portcd", "portcd");
                    objbulk.ColumnMappings.Add("rsn", "rsn");
                    objbulk.ColumnMappings.Add("BranchId", "BranchId");
                    objbulk.ColumnMappings.Add("DN_OrgInvNature", "DN_OrgInvNature");
                    objbulk.DestinationTableName = "dbo.tbl_gst_ListOfInvoice";
                    objbulk.BatchSize = 100;
                    objbulk.BulkCopyTimeout = 10000;
                    objbulk.WriteToServer(b2b);
                    objbulk.Close();
                }
                System.Threading.Thread.Sleep(500);
            }

            if (b2bDet.Rows.Count > 0)
            {

                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    b2bDet.Columns["BranchId"].Expression = "'" + this.baranchId.ToString() + "'";
                    b2bDet.AcceptChanges();
                    objbulk.ColumnMappings.Add("codeno", "codeno");
                    objbulk.ColumnMappings.Add("period", "period");
                    // As in the header mapping, annPeriod must exist in the item table, or the
                    // whole item write throws.
                    objbulk.ColumnMappings.Add("annPeriod", "annPeriod");
                    objbulk.ColumnMappings.Add("invid", "invid");
                    objbulk.ColumnMappings.Add("invid", "VOUCHER_Id");
                    objbulk.ColumnMappings.Add("num", "num");
                    objbulk.ColumnMappings.Add("txval", "txval");
                    objbulk.ColumnMappings.Add("irt", "irt");
                    objbulk.ColumnMappings.Add("iamt", "iamt");
                    objbulk.ColumnMappings.Add("crt", "crt");
                    objbulk.ColumnMappings.Add("camt", "camt");
                    objbulk.ColumnMappings.Add("srt", "srt");
                    objbulk.ColumnMappings.Add("samt", "samt");
                    objbulk.ColumnMappings.Add("qty", "qty");
                    objbulk.ColumnMappings.Add("csrt", "csrt");
                    objbulk.ColumnMappings.Add("csamt", "csamt");
                    objbulk.ColumnMappings.Add("supply_type", "supply_type");
                    objbulk.ColumnMappings.Add("type", "type");
                    objbulk.ColumnMappings.Add("inv_type", "inv_type");
                    objbulk.ColumnMappings.Add("itemtype", "itemtype");
                    objbulk.ColumnMappings.Add("hsn_sc", "hsn_sc");
                    objbulk.ColumnMappings.Add("BranchId", "BranchId");
                    objbulk.DestinationTableName = "dbo.tbl_gst_ListOfInvoiceItem";
                    objbulk.BatchSize = 100;
                    objbulk.BulkCopyTimeout = 10000;
                    objbulk.WriteToServer(b2bDet);
                    objbulk.Close();
                }
                System.Threading.Thread.Sleep(500);

            }

            b2b.Clear();
            b2bDet.Clear();
        }


    }
}
