/*
 * Loads GSTR-4 outward data and HSN summary rows that arrive as DataTables into SQL Server, and
 * checks them on the way. Most import methods first delete the rows already stored for the same
 * client, period and, where used, financial year. They then stamp each row with those keys, keep
 * only rows whose rate is 0, 1, 2 or 5, and bulk-copy the result, so running an import again
 * replaces the earlier data. Other members run stored procedures that match outward data or return
 * voucher, ledger and inventory tables, define the columns of the amendment tables, and split B2CS
 * rows. The HSN methods report problems through inserterror, and the duplicate check reads
 * tblError. The class fields dcngst, dicParam, strParm and lpi are overwritten by each method that
 * uses them, and _Year, _Period, _BranchId, _SupplyType and ExtraParm are read as shared settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Data.OleDb;
using Microsoft.Practices.EnterpriseLibrary.Data;
using HtmlAgilityPack;
using System.Web;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GSTExtLib;
using EvraNia.CommFunctions;



namespace Gst_XLimport
{
    public partial class ClsXLimport
    {

        /// <summary>
        /// Runs Usp_Gst_XL_MatchMisMatch with action UpdateGstr4Outward for one client, year and
        /// period, with supply type "out" and type "GSTR4Sale"; it returns nothing and only writes
        /// on the database side.
        /// </summary>
        public void importgstr4outward(string year, string codeNo, string Period)
        {
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action_type", "UpdateGstr4Outward");
            dicParam.Add("@client_Id", codeNo.ToString());
            dicParam.Add("@finyear", year.ToString());
            dicParam.Add("@period", Period.ToString());
            dicParam.Add("@supplytype", "out");
            dicParam.Add("@type", "GSTR4Sale");
            // The procedure call takes all parameter names as one "~"-joined string plus a
            // separate value array, so names and values are built in a single pass over the
            // dictionary to keep them paired by position; for the first two pairs this gives
            // "@action_type~@client_Id" with values UpdateGstr4Outward and codeNo.
            strParm = "";
            string[] paramvals = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> pair in dicParam)
            {
                // The first key is written without a leading separator, so the string never starts
                // with "~".
                if (strParm == "")
                {
                    strParm = pair.Key.ToString();
                }
                else
                {
                    strParm = strParm + "~" + pair.Key.ToString();
                }
                paramvals[lpi] = pair.Value;
                lpi++;
            }

            // The connection is chosen per financial year by converting year to an integer; a
            // non-numeric year throws here before anything runs.
            dcngst = new dataConnSQL(DB.ID, Convert.ToInt32(year));
            dcngst.ExecNonQry("Usp_Gst_XL_MatchMisMatch", strParm, paramvals);
        }
        /// <summary>
        /// Replaces the GSTR-4 outward amendment rows for one client and period in
        /// tbl_gst_GSTR4_Outward_Amend, using the per-year database; dt is changed in place,
        /// gaining two columns and rewritten key values.
        /// </summary>
        private void insertgstr4Sales_amd(string year, string codeNo, string Period, DataTable dt, ExecutionSource src)
        {
            dcngst = new dataConnSQL(DB.ID, Convert.ToInt32(year));
            string constring = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt16(year));
            // The delete runs before any row is checked, so if no row passes the filter further
            // down, the client and period are left with no amendment rows at all.
            string strquery = "delete from tbl_gst_GSTR4_Outward_Amend where codeno=@codeno  and Period=@period";
            using (SqlConnection con = new SqlConnection(constring))
            using (SqlCommand cmd = new SqlCommand(strquery, con))
            {
                cmd.Parameters.AddWithValue("@codeno", codeNo ?? "");
                cmd.Parameters.AddWithValue("@period", Period);
                con.Open();
                cmd.ExecuteNonQuery();
            }
            // valid marks rows to keep and Nature_of_supplies is set to the same fixed text on
            // every row; both columns are added to dt itself, so a table passed in twice would
            // throw on the duplicate column names.
            dt.Columns.Add("valid");
            dt.Columns.Add("Nature_of_supplies");
            dt.AcceptChanges();
            foreach (DataRow row in dt.Rows)
            {
                row["Client_Id"] = codeNo;
                row["period"] = Period;
                row["finyear"] = year;
                row["supplytype"] = _SupplyType;
                row["Nature_of_supplies"] = "Intra-state supplies";
                row["valid"] = "Y";
                // A row with an empty Quarter or amdYear stays in dt but is marked "N", and the
                // row filter then drops it from the bulk copy.
                if (row["Quarter"].ToString() == "")
                {
                    row["valid"] = "N";
                }
                if (row["amdYear"].ToString() == "")
                {
                    row["valid"] = "N";
                }
                if (row["amdYear"].ToString() != "")
                {
                    // Keeps only the first four characters of amdYear, so a value such as
                    // "2019-20" becomes "2019"; a non-empty value shorter than four characters
                    // throws here.
                    row["amdYear"] = row["amdYear"].ToString().Substring(0, 4);
                }
                if (row["Quarter"].ToString() != "")
                {
                    // Quarter is replaced by what getmonthid returns for it, and that value is
                    // what gets stored.
                    row["Quarter"] = getmonthid(row["Quarter"].ToString());
                }
            }
            DataView dv = dt.DefaultView;
            // Keeps rows whose rate is 0, 1, 2 or 5 (null counts as 0) and that are still marked
            // valid; a row with rate 12 or valid "N" is not copied.
            dv.RowFilter = "isnull(rate,0) in (0,1,2,5,0.00,1.00,2.00,5.00) and valid='Y' ";
            DataTable dtnew = dv.ToTable();
            // The bulk copy only runs when at least one row survives the filter.
            if (dtnew != null && dtnew.Rows.Count > 0)
            {
                using (SqlBulkCopy sqlBulk = new SqlBulkCopy(constring))
                {
                    // Only the mapped columns are sent; client, period, rate and the CGST/SGST
                    // amounts are renamed to the destination's column names, and every other
                    // column in dt is ignored.
                    sqlBulk.ColumnMappings.Add("Client_Id", "CodeNo");
                    sqlBulk.ColumnMappings.Add("period", "Period");
                    sqlBulk.ColumnMappings.Add("amdYear", "amdYear");
                    sqlBulk.ColumnMappings.Add("Quarter", "Quarter");
                    sqlBulk.ColumnMappings.Add("Nature_of_supplies", "Nature_of_supplies");
                    sqlBulk.ColumnMappings.Add("rate", "GSTRate");
                    sqlBulk.ColumnMappings.Add("OriginalTurnover", "OriginalTurnover");
                    sqlBulk.ColumnMappings.Add("RevisedTurnover", "RevisedTurnover");
                    sqlBulk.ColumnMappings.Add("CGST_Amt", "CGSTAmount");
                    sqlBulk.ColumnMappings.Add("CGST_RevAmt", "CGSTRevAmount");
                    sqlBulk.ColumnMappings.Add("SGST_Amt", "SGSTAmount");
                    sqlBulk.ColumnMappings.Add("SGST_RevAmt", "SGSTRevAmount");
                    sqlBulk.DestinationTableName = "tbl_gst_GSTR4_Outward_Amend";
                    sqlBulk.BulkCopyTimeout = 1000;
                    sqlBulk.WriteToServer(dtnew);
                    sqlBulk.Close();
                }
            }
        }
        /// <summary>
        /// Replaces the GSTR-4 amendment detail rows of type GSTR4Sale_amd in tbl_GST_XL_Detail for
        /// one client, period and financial year; unlike the amendment summary, this uses the QSYS
        /// database opened with year 0.
        /// </summary>
        private void insertouwardetailsofgstr4_amd(string year, string codeNo, string Period, DataTable dt, ExecutionSource src)
        {
            dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            string constring = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            // The delete is limited to supplytype 'out' and type 'GSTR4Sale_amd', so GSTR4Sale
            // rows and rows of other types for the same client and period are kept.
            string strquery = "delete from tbl_GST_XL_Detail where codeno=@codeno  and Period=@period and finyear=@finyear and supplytype='out' and [type]='GSTR4Sale_amd'";
            using (SqlConnection con = new SqlConnection(constring))
            using (SqlCommand cmd = new SqlCommand(strquery, con))
            {
                cmd.Parameters.AddWithValue("@codeno", codeNo ?? "");
                cmd.Parameters.AddWithValue("@period", Period);
                cmd.Parameters.AddWithValue("@finyear", year);
                con.Open();
                cmd.ExecuteNonQuery();
            }
            // rowindex is given out before the rate and validity filter, so the stored invid
            // values can have gaps: of five rows where row 3 has rate 12, rows 1, 2, 4 and 5 are
            // stored with invid 1, 2, 4 and 5.
            int rowindex = 1;
            dt.Columns.Add("type");
            dt.Columns.Add("valid");
            foreach (DataRow row in dt.Rows)
            {
                row["Client_Id"] = codeNo;
                row["period"] = Period;
                row["finyear"] = year;
                row["supplytype"] = "out";
                // Rate and amounts are passed through checkDec, so the filter and the bulk copy
                // both see the converted values.
                row["rate"] = checkDec(row["rate"].ToString());
                row["InvTaxValue"] = checkDec(row["InvTaxValue"].ToString());
                row["CGST_Amt"] = checkDec(row["CGST_Amt"].ToString());
                row["SGST_Amt"] = checkDec(row["SGST_Amt"].ToString());
                row["type"] = "GSTR4Sale_amd";
                row["valid"] = "Y";
                // Rows with no original month or no original financial year are marked "N" and
                // left out by the filter.
                if (row["OrgMonth"].ToString() == "")
                {
                    row["valid"] = "N";
                }
                if (row["OrgFyear"].ToString() == "")
                {
                    row["valid"] = "N";
                }
                // OrgMonth is converted through getmonthid for every row, including rows already
                // marked "N"; it ends up in the eligibilitytype column.
                row["OrgMonth"] = getmonthid(row["OrgMonth"].ToString());
                row["rowindex"] = rowindex;
                rowindex++;
            }
            DataView dv = dt.DefaultView;
            dv.RowFilter = "isnull(rate,0) in (0,1,2,5,0.00,1.00,2.00,5.00) and valid='Y' ";
            DataTable dtnew = dv.ToTable();
            if (dtnew != null && dtnew.Rows.Count > 0)
            {
                using (SqlBulkCopy sqlBulk = new SqlBulkCopy(constring))
                {
                    sqlBulk.ColumnMappings.Add("Client_Id", "codeno");
                    sqlBulk.ColumnMappings.Add("period", "period");
                    sqlBulk.ColumnMappings.Add("finyear", "finyear");
                    sqlBulk.ColumnMappings.Add("supplytype", "supplytype");
                    sqlBulk.ColumnMappings.Add("rate", "IGST_Rate");
                    sqlBulk.ColumnMappings.Add("InvTaxValue", "val");
                    sqlBulk.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                    sqlBulk.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                    sqlBulk.ColumnMappings.Add("rowindex", "invid");
                    sqlBulk.ColumnMappings.Add("type", "type");
                    // The original month and original financial year are stored in the
                    // eligibilitytype and ItemType columns of the shared detail table.
                    sqlBulk.ColumnMappings.Add("OrgMonth", "eligibilitytype");
                    sqlBulk.ColumnMappings.Add("OrgFyear", "ItemType");
                    sqlBulk.DestinationTableName = "tbl_GST_XL_Detail";
                    sqlBulk.BulkCopyTimeout = 1000;
                    sqlBulk.WriteToServer(dtnew);
                    sqlBulk.Close();
                }
            }

        }
        /// <summary>
        /// Replaces the GSTR4Sale detail rows in tbl_GST_XL_Detail for one client, period and
        /// financial year, following the same path as the amendment detail import but without the
        /// validity check.
        /// </summary>
        private void insertouwardetailsofgstr4(string year, string codeNo, string Period, DataTable dt, ExecutionSource src)
        {
            dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            string constring = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            string strquery = "delete from tbl_GST_XL_Detail where codeno=@codeno  and Period=@period and finyear=@finyear and supplytype='out' and [type]='GSTR4Sale'";
            using (SqlConnection con = new SqlConnection(constring))
            using (SqlCommand cmd = new SqlCommand(strquery, con))
            {
                cmd.Parameters.AddWithValue("@codeno", codeNo ?? "");
                cmd.Parameters.AddWithValue("@period", Period);
                cmd.Parameters.AddWithValue("@finyear", year);
                con.Open();
                cmd.ExecuteNonQuery();
            }
            // Numbering starts at 1 for every import and runs over all rows before filtering, so
            // invid values skip any rows dropped by the rate filter.
            int rowindex = 1;
            dt.Columns.Add("type");
            foreach (DataRow row in dt.Rows)
            {
                row["Client_Id"] = codeNo;
                row["period"] = Period;
                row["finyear"] = year;
                row["supplytype"] = "out";
                row["rate"] = checkDec(row["rate"].ToString());
                row["InvTaxValue"] = checkDec(row["InvTaxValue"].ToString());
                row["CGST_Amt"] = checkDec(row["CGST_Amt"].ToString());
                row["SGST_Amt"] = checkDec(row["SGST_Amt"].ToString());
                row["type"] = "GSTR4Sale";
                row["rowindex"] = rowindex;
                rowindex++;
            }
            DataView dv = dt.DefaultView;
            // Only the rate decides which rows are kept here; no fields are checked for emptiness
            // in this path.
            dv.RowFilter = "isnull(rate,0) in (0,1,2,5,0.00,1.00,2.00,5.00) ";
            DataTable dtnew = dv.ToTable();
            // The bulk copy runs even when no row passes the filter, and then nothing is written
            // beyond the earlier delete.
            using (SqlBulkCopy sqlBulk = new SqlBulkCopy(constring))
            {
                sqlBulk.ColumnMappings.Add("Client_Id", "codeno");
                sqlBulk.ColumnMappings.Add("period", "period");
                sqlBulk.ColumnMappings.Add("finyear", "finyear");
                sqlBulk.ColumnMappings.Add("supplytype", "supplytype");
                sqlBulk.ColumnMappings.Add("rate", "IGST_Rate");
                sqlBulk.ColumnMappings.Add("InvTaxValue", "val");
                sqlBulk.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                sqlBulk.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                sqlBulk.ColumnMappings.Add("rowindex", "invid");
                sqlBulk.ColumnMappings.Add("type", "type");
                sqlBulk.DestinationTableName = "tbl_GST_XL_Detail";
                sqlBulk.BulkCopyTimeout = 1000;
                sqlBulk.WriteToServer(dtnew);
                sqlBulk.Close();
            }

        }
        /// <summary>
        /// Convenience overload that forwards every argument and passes true for _isDelDocHsn.
        /// </summary>
        public void createVoucherLedgerInventoryTable(ref DataTable tblvoucher, ref DataTable tblledger, ref DataTable tblinventory, string year, string codeNo, string Period, string SupplyType, bool isDocissueExists, bool isgovTemp, ExecutionSource src, string consString)
        {
            createVoucherLedgerInventoryTable(ref tblvoucher, ref tblledger, ref tblinventory, year, codeNo, Period, SupplyType, isDocissueExists, isgovTemp, src, consString, true);
        }

        /// <summary>
        /// Fills the three ref tables with voucher, ledger and inventory data returned by
        /// Usp_Gst_XL_Import with action id 16 for one client, year and period.
        /// </summary>
        public void createVoucherLedgerInventoryTable(ref DataTable tblvoucher, ref DataTable tblledger, ref DataTable tblinventory, string year, string codeNo, string Period, string SupplyType, bool isDocissueExists, bool isgovTemp, ExecutionSource src, string consString, bool _isDelDocHsn)
        {
            // For any period other than "13", createcon_andcreatetemptable runs first, with the
            // same arguments, before the procedure is called; for "13" that step is skipped.
            if (Period != "13")
            {
                createcon_andcreatetemptable(year, codeNo, Period, SupplyType, isDocissueExists, isgovTemp, src, consString, _isDelDocHsn);
            }

            DataSet ds = new DataSet();
            dcngst = new dataConnSQL(DB.ID, Convert.ToInt32(year));
            // The parameter names are joined with "~" and the values follow in the same order.
            ds = dcngst.FillDataset("Usp_Gst_XL_Import", "@action_id~@client_Id~@finyear~@period", "16", codeNo, year, Period);
            // When no dataset or no table comes back, the ref tables keep whatever the caller
            // passed in.
            if (ds != null && ds.Tables.Count > 0)
            {
                // The procedure must return at least three result sets in the order vouchers,
                // ledgers, inventory; with fewer, the indexer throws.
                ds.Tables[0].TableName = "tbl_gst_tally_vouchers";
                ds.Tables[1].TableName = "tbl_gst_tally_ledgers";
                ds.Tables[2].TableName = "tbl_gst_tally_inventory";
                
                tblvoucher = ds.Tables[0];
                tblledger = ds.Tables[1];
                tblinventory = ds.Tables[2];
                // Four decimal tax columns are appended to the inventory table and start as null
                // on every row.
                tblinventory.Columns.Add(new DataColumn("IGST_Tally", typeof(decimal)));
                tblinventory.Columns.Add(new DataColumn("CGST_Tally", typeof(decimal)));
                tblinventory.Columns.Add(new DataColumn("SGST_Tally", typeof(decimal)));
                tblinventory.Columns.Add(new DataColumn("Cess_Tally", typeof(decimal)));

            }

        }
        /// <summary>
        /// Adds the column schema for amendment data to two caller-supplied tables: one row per
        /// voucher in tblXLVoucher and one row per line item in tblXLInvoice.
        /// </summary>
        public void createAmmedmendTable(ref DataTable tblXLVoucher, ref DataTable tblXLInvoice)
        {
            // AddRange throws if either table already has a column with one of these names, so
            // each table can only be prepared once.
            tblXLVoucher.Columns.AddRange(new DataColumn[] { new DataColumn("codeno", typeof(String)),
                                              new DataColumn("finyear", typeof(int)),
                                              new DataColumn("period", typeof(int)),
                                              new DataColumn("VoucherType",typeof(string)),
                                              new DataColumn("type",typeof(string)),
                                              new DataColumn("supplytype",typeof(string)),
                                              new DataColumn("inum",typeof(string)),
                                              new DataColumn("idt",typeof(DateTime)),
                                              new DataColumn("OrgInum",typeof(string)),
                                              new DataColumn("Orgidt",typeof(DateTime)),
                                              new DataColumn("VOUCHER_Id",typeof(int)),
                                              new DataColumn("DocNo",typeof(string)),
                                              new DataColumn("DocDate",typeof(DateTime)),
                                              new DataColumn("GSTIN",typeof(string)),
                                              new DataColumn("StateName",typeof(string)),
                                              new DataColumn("StateCode", typeof(string)),
                                              new DataColumn("Pos",typeof(string)),
                                              new DataColumn("Pos_code", typeof(string)),
                                              new DataColumn("RecName",typeof(string)),
                                              new DataColumn("OrgDocNo",typeof(string)),
                                              new DataColumn("OrgDocDate",typeof(DateTime)),
                                              new DataColumn("InvValue",typeof(decimal)),
                                              new DataColumn("TaxPA",typeof(String)),
                                              new DataColumn("PANo",typeof(String)),
                                              new DataColumn("PADate",typeof(DateTime)),
                                              new DataColumn("NameOfecom",typeof(string)),
                                              new DataColumn("GSTINecom",typeof(string)),
                                              new DataColumn("MerchantId",typeof(string)),
                                              new DataColumn("ExportType",typeof(string)),
                                              new DataColumn("BillNo",typeof(string)),
                                              new DataColumn("BillDate",typeof(DateTime)),
                                              new DataColumn("BranchId",typeof(int)),
                                              new DataColumn("PreGST",typeof(string)),
                                              new DataColumn("Reccat",typeof(string)),
                                              new DataColumn("PortCode", typeof(string)),
                                              new DataColumn("IndRevCharge", typeof(string)),
                                              new DataColumn("Nature",typeof(string)),
                                              new DataColumn("OrgFyear", typeof(string)),
                                              new DataColumn("OrgMonth", typeof(string)),
                                              new DataColumn("OrgPos", typeof(string)),
                                              new DataColumn("nt_num", typeof(String)),
                                              new DataColumn("nt_dt", typeof(DateTime)),
                                              new DataColumn("org_nt_num", typeof(String)),
                                              new DataColumn("org_nt_dt", typeof(DateTime)),
                                              new DataColumn("ntty", typeof(string)),
                                              new DataColumn("rsn", typeof(string)),
                                              new DataColumn("invNature",typeof(String)) });

            // Both tables carry codeno, finyear, period, VOUCHER_Id, VoucherType, inum, idt,
            // DocNo, DocDate, type and supplytype, with the same types for each name.
            tblXLInvoice.Columns.AddRange(new DataColumn[] { new DataColumn("codeno", typeof(String)),
                                              new DataColumn("finyear", typeof(int)),
                                              new DataColumn("period", typeof(int)),
                                              new DataColumn("VOUCHER_Id", typeof(int)),
                                              new DataColumn("VoucherType",typeof(string)),
                                              new DataColumn("inum", typeof(String)),
                                              new DataColumn("idt", typeof(DateTime)),
                                              new DataColumn("hsn_sc", typeof(String)),
                                              new DataColumn("desc", typeof(String)),
                                              new DataColumn("irt",typeof(decimal)),
                                              new DataColumn("iamt",typeof(decimal)),
                                              new DataColumn("crt",typeof(decimal)),
                                              new DataColumn("camt",typeof(decimal)),
                                              new DataColumn("srt",typeof(decimal)),
                                              new DataColumn("samt",typeof(decimal)),
                                              new DataColumn("CessRate",typeof(decimal)),
                                              new DataColumn("CessAmt",typeof(decimal)),
                                              new DataColumn("qty",typeof(decimal)),
                                              new DataColumn("txval",typeof(decimal)),
                                              new DataColumn("ItemUnit",typeof(string)),
                                              new DataColumn("DocNo",typeof(string)),
                                              new DataColumn("DocDate", typeof(DateTime)),
                                              new DataColumn("type",typeof(string)),
                                              new DataColumn("document_no",typeof(string)),
                                              new DataColumn("document_date",typeof(string)),
                                              new DataColumn("supplytype",typeof(string)),
                                              new DataColumn("ItemType", typeof(string)),
                                              new DataColumn("eligibilitytype",typeof(String)),
                                              new DataColumn("igstavbl",typeof(decimal)),
                                              new DataColumn("cgstavbl",typeof(decimal)),
                                              new DataColumn("sgstavbl",typeof(decimal)),
                                              new DataColumn("cessavbl",typeof(decimal)),
                                              new DataColumn("igstused",typeof(decimal)),
                                              new DataColumn("cgstused",typeof(decimal)),
                                              new DataColumn("sgstused",typeof(decimal)),
                                              new DataColumn("cessused",typeof(decimal)),
                                              new DataColumn("GoodOrService",typeof(string)),
                                              new DataColumn("txtype",typeof(string)) });
        } 
        /// <summary>
        /// Rebuilds tblb2cs so that rows for a different state, and over 107000 in taxable value or
        /// over 70000 in cess, are split into several rows whose values add up to the original; the
        /// ref table is replaced by a new copy.
        /// </summary>
        private void setb2csentries(ref DataTable tblb2cs, string partygstin)
        {
            // The state code is the first two characters of partygstin; a GSTIN of two characters
            // or fewer leaves it empty.
            string stCd = "";
            if (partygstin.Length > 2)
            {
                stCd = partygstin.ToString().Substring(0, 2);
            }
            DataTable dtTemp = tblb2cs.Clone();
            foreach (DataRow row in tblb2cs.Rows)
            {
                // posCD[0] holds the text before the first "-" in Pos; when Pos has no "-" or the
                // column is missing, splitting "~" gives two empty strings, so posCD[0] is "".
                String[] posCD = null;
                if (row.Table.Columns.Contains("Pos"))
                {
                    row["Pos"] = row["Pos"]?.ToString() ?? "";
                    if (row["Pos"].ToString().Contains("-"))
                    {
                        posCD = row["Pos"].ToString().Split("-".ToCharArray());
                    }
                    else
                    {
                        posCD = "~".Split("~".ToCharArray());
                    }
                }
                else
                {
                    posCD = "~".Split("~".ToCharArray());
                }


                decimal taxVal = 0;
                decimal cessVal = 0;
                taxVal = checkDec((row["InvTaxValue"]?.ToString() ?? "") + "");
                cessVal = checkDec((row["Cess_Amt"]?.ToString() ?? "") + "");
                // With an empty state code and an empty Pos code the two match and the row is
                // never split. A row is split only when the codes differ and one of the two limits
                // is exceeded.
                if (posCD[0].Trim() != stCd.Trim() && ((taxVal > 107000) || (cessVal > 70000)))
                {
                    // Worked example: taxVal 250000 and cessVal 0 give three rows with 107000,
                    // 107000 and 36000, each with cess 0, after which both counters reach 0 and
                    // the loop ends.
                    while (taxVal + cessVal > 0)
                    {
                        DataRow newrow = dtTemp.NewRow();
                        // Each split row starts as a full copy of the source row, so only
                        // InvTaxValue and Cess_Amt differ between the pieces.
                        foreach (DataColumn col in dtTemp.Columns)

                        {
                            newrow[col.ColumnName] = row[col.ColumnName];
                        }
                        if (taxVal > 107000)
                        {
                            newrow["InvTaxValue"] = "107000";
                            taxVal = taxVal - 107000;
                        }
                        else if (taxVal > 0)
                        {
                            newrow["InvTaxValue"] = taxVal;
                            taxVal = 0;
                        }
                        else
                        {
                            newrow["InvTaxValue"] = taxVal;
                        }

                        if (cessVal > 70000)
                        {
                            newrow["Cess_Amt"] = "70000";
                            cessVal = cessVal - 70000;
                        }
                        else if (cessVal > 0)
                        {
                            newrow["Cess_Amt"] = cessVal;
                            cessVal = 0;
                        }
                        else
                        {
                            newrow["Cess_Amt"] = cessVal;
                        }
                        dtTemp.Rows.Add(newrow);
                    }

                    // The unsplit copy further down is skipped for a row that has already been
                    // split.
                    continue;

                }


                {
                    // Rows that are not split are copied through unchanged.
                    DataRow newrow = dtTemp.NewRow();
                    foreach (DataColumn col in dtTemp.Columns)

                    {
                        newrow[col.ColumnName] = row[col.ColumnName];
                    }
                    dtTemp.Rows.Add(newrow);
                }
            }
            // The original table is emptied, then the ref parameter is pointed to a copy of the
            // rebuilt table, so the caller's variable receives the new table object.
            tblb2cs.Clear();
            tblb2cs = dtTemp.Copy();
        }

        



        /// <summary>
        /// Normalises and validates HSN summary rows in tbl10hsn in place, recording problems
        /// through inserterror, then writes the table to an XML log file named after the client.
        /// </summary>
        public void insertHSNwisesummary(int xlsrc, ref DataTable tbl10hsn, string codeNo, string Period, string SupplyType, string assyear)
        {
            int srno;
            // isgstr1new is true when _Year is 2021 or later, except for _Year 2021 with _Period
            // 4; it turns on the "NA" unit rule for HSN codes starting with "99".
            bool isgstr1new=false;
            if (Convert.ToInt32(_Year) >= 2021)
            {
                if (Convert.ToInt32(_Year) == 2021 && Convert.ToInt32(_Period) == 4)
                {
                    isgstr1new = false;
                }
                else { isgstr1new = true; }
            }
            RootObject mRoot = new RootObject();
            // units.json is read from the web application's path, so this method needs a current
            // HttpContext; the deserialised root is used when converting unit text for xlsrc 2.
            StreamReader r = new StreamReader(HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
            if (r != null)
            {
                mRoot = JsonConvert.DeserializeObject<RootObject>(r.ReadToEnd());
            }

            // Renames incoming columns so the later code can find them: Client_Id to codeno,
            // RowIndex to sno, Period to period, FinYear to entry_status and supplytype to
            // supply_type; the comparison ignores case.
            foreach (DataColumn col in tbl10hsn.Columns)
            {
                if (col.ColumnName.ToLower() == "Client_Id".ToLower())
                {
                    col.ColumnName = "codeno";
                }
                if (col.ColumnName.ToLower() == "RowIndex".ToLower())
                {
                    col.ColumnName = "sno";
                }
                if (col.ColumnName.ToLower() == "Period".ToLower())
                {
                    col.ColumnName = "period";
                }
                if (col.ColumnName.ToLower() == "FinYear".ToLower())
                {
                    col.ColumnName = "entry_status";
                }
                if (col.ColumnName.ToLower() == "supplytype".ToLower())
                {
                    col.ColumnName = "supply_type";
                }
            }
            srno = 1;
            // xlrowindex is the offset added to the 1-based row number to give the row number
            // shown in error messages: 3 by default, 4 when xlsrc is 1, and 1 for ExtraParm
            // "FlipkartConso". With xlsrc 1, the second row is reported as row 6.
            int xlrowindex = 3;
            if (xlsrc == 1)
            {
                xlrowindex = 4;
            }
            if (ExtraParm == "FlipkartConso")
            {
                xlrowindex = 1;
            }

            foreach (DataRow row in tbl10hsn.Rows)
            {
                row["codeno"] = codeNo;
                row["Period"] = Period;
                // entry_status, which was the FinYear column, is overwritten with "O" on every
                // row.
                row["entry_status"] = "O";
                row["supply_type"] = SupplyType;
                row["sno"] = srno.ToString();
                row["BranchId"] = _BranchId.ToString();
                row["ItemUnit"] = row["ItemUnit"]?.ToString() ?? "";
                row["ItemUnit"] = row["ItemUnit"].ToString().Trim();
                if (row["ItemUnit"].ToString() != "")
                {
                    // With xlsrc 1, a unit such as "NOS-NUMBERS" is cut to the text before the
                    // first "-". A unit without "-" must be a known value for GetUnitTextByValue;
                    // otherwise an error is recorded and the unit is cleared.
                    if (xlsrc == 1)
                    {
                        if (row["ItemUnit"].ToString().Contains("-"))
                        {
                            row["ItemUnit"] = row["ItemUnit"].ToString().Split('-')[0];
                        }
                        else if (GetUnitTextByValue(row["ItemUnit"].ToString()) == "")
                        {
                            inserterror("hsn", "Enter correct item unit", "UQC", (xlrowindex + srno), row);
                            row["ItemUnit"] = "";
                        }

                    }
                    else if (xlsrc == 2)
                    {
                        // With xlsrc 2, the unit text is swapped for its value from units.json,
                        // and an empty result records an error; an empty unit is left as it is for
                        // both sources.
                        row["ItemUnit"] = GetUnitValueByText(mRoot, row["ItemUnit"].ToString());
                        if (row["ItemUnit"].ToString() == "")
                        {
                            inserterror("hsn", "Enter correct item unit", "UQC", (xlrowindex + srno), row);

                        }
                    }
                }
                // Amounts and quantity are passed through checkDec.
                row["txval"] = checkDec(row["txval"]?.ToString() ?? "");
                row["qty"] = checkDec(row["qty"]?.ToString() ?? "");
                row["val"] = checkDec(row["val"]?.ToString() ?? "");
                row["iamt"] = checkDec(row["iamt"]?.ToString() ?? "");
                row["camt"] = checkDec(row["camt"]?.ToString() ?? "");
                row["samt"] = checkDec(row["samt"]?.ToString() ?? "");
                row["CessAmt"] = checkDec(row["CessAmt"]?.ToString() ?? "");
                row["hsn_sc"] = row["hsn_sc"]?.ToString() ?? "";

                row["hsn_sc"] = row["hsn_sc"].ToString().Trim();
                // HSN codes longer than eight characters are rejected and cleared before the
                // lookup; shorter codes must also pass ishsncodevalid for the assessment year.
                if (row["hsn_sc"].ToString().Length > 8)
                {
                    inserterror("hsn", "Enter correct HSN. Only 4,6 and 8 digit HSN are allowed", "HSN", (xlrowindex + srno));
                    row["hsn_sc"] = "";
                }
                if (row["hsn_sc"].ToString() != "")
                {
                    if (ishsncodevalid(assyear, row["hsn_sc"].ToString()) == "")
                    {
                        inserterror("hsn", "Enter correct HSN. Only 4,6 and 8 digit HSN are allowed", "HSN", (xlrowindex + srno));
                        row["hsn_sc"] = "";
                    }
                    
                }
                if (isgstr1new)
                {
                    // For codes starting with "99", the unit is forced to "NA" whenever isgstr1new
                    // is set, overriding any unit given in the sheet.
                    if (row["hsn_sc"].ToString().Length > 2)
                    {
                        if (row["hsn_sc"].ToString().Substring(0, 2) == "99")
                        {
                            row["ItemUnit"] = "NA";
                        }
                    }
                }
                row["desc"] = row["desc"]?.ToString() ?? "";
                row["Branchid"]= _BranchId.ToString();
                // A description over 30 characters records an error and clears hsn_sc; the
                // description itself is kept.
                if (row["desc"].ToString().Length > 30)
                {
                    inserterror("hsn", "Enter less data in item description (maximum 30 characters allowed)", "Description", (xlrowindex + srno));
                    row["hsn_sc"] = "";
                }
                // The rate check only runs when the table has a rate column, and a rate not
                // accepted by isRateFound records an error without clearing the rate.
                if (row.Table.Columns.Contains("rate"))
                {
                    row["rate"] = checkDec(row["rate"]?.ToString() ?? "");
                    if (!isRateFound(checkDec(row["rate"].ToString()), 1))
                    {
                        inserterror("hsn", "Please enter correct Rate", "Rate", (xlrowindex + srno));
                    }
                }
                srno++;
                // A single space is written and flushed to the HTTP response for each row, so
                // output reaches the client while the rows are still being processed.
                HttpContext.Current.Response.Write(" ");
                HttpContext.Current.Response.Flush();

            }
            string sLogpth = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");
            if (!Directory.Exists(sLogpth))
            {
                Directory.CreateDirectory(sLogpth);
            }

            // Any earlier log for this client is deleted first, and a new one is written only when
            // rows exist, so an empty table leaves no file behind.
            string sXmlpth = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/HSN_" + codeNo + ".txt");
            if (File.Exists(sXmlpth))
            {
                File.Delete(sXmlpth);
            }
            if (tbl10hsn.Rows.Count > 0)
            {
                tbl10hsn.WriteXml(sXmlpth);

            }

        }

        /// <summary>
        /// Reports every group of rows that share the same trimmed hsn_sc, rate and ItemUnit,
        /// recording the first row and each later match of the group as errors.
        /// </summary>
        private void checkduprecords_hsn(ref DataTable dtConvrtdHsn, int xlsrc)
        {
            // sno is the 1-based number of the outer row and trn2 its 0-based index; both go up
            // once per outer row.
            int sno = 1;
            int xlrowindex = 3;
            if (xlsrc == 1)
            {
                xlrowindex = 4;
            }
            if (ExtraParm == "FlipkartConso")
            {
                xlrowindex = 1;
            }
            int trn2 = 0;
            string err = "";
            foreach (DataRow row1Data in dtConvrtdHsn.Rows)
            {
                bool flagnew = false;
                string Hsn_S = (Convert.ToString(row1Data["hsn_sc"])).Trim();
                string Rate_S = (Convert.ToString(row1Data["rate"])).Trim();
                string UQC_S = (Convert.ToString(row1Data["ItemUnit"])).Trim();
                DataView filteredRow = tblError.DefaultView;
                err = "HSN=" + Hsn_S + ", UQC=" + UQC_S + " and Rate =" + Rate_S + " can not be Duplicate.";
                // If tblError already holds this exact duplicate message, the combination was
                // reported from an earlier row and its scan is skipped, so each group is reported
                // only once.
                filteredRow.RowFilter = "Error='" + err + "'";
                if (filteredRow.Count == 0)
                {
                    // Only rows after the current one are compared, so each pair is checked once;
                    // the scan takes time in proportion to the square of the row count.
                    for (int trn1 = (trn2 + 1); trn1 < dtConvrtdHsn.Rows.Count; trn1++)
                    {
                        DataRow row2Data = dtConvrtdHsn.Rows[trn1];
                        string Hsn_SNxt = (Convert.ToString(row2Data["hsn_sc"])).Trim();
                        string Rate_SNxt = (Convert.ToString(row2Data["rate"])).Trim();
                        string UQC_SNxt = (Convert.ToString(row2Data["ItemUnit"])).Trim();

                        if (Hsn_SNxt == Hsn_S && Rate_SNxt == Rate_S && UQC_SNxt == UQC_S)
                        {
                            // flagnew makes sure the outer row is recorded just once, however many
                            // later rows match it.
                            if (flagnew == false)
                            {
                                inserterror("hsn_sc", "HSN=" + Hsn_S + ", UQC=" + UQC_S + " and Rate =" + Rate_S + " can not be Duplicate.", "hsn_sc", (sno + xlrowindex), row1Data);
                                flagnew = true;
                            }
                            // trn1 is 0-based, so adding xlrowindex and 1 gives the same sheet row
                            // number as sno + xlrowindex does for the outer row; with xlsrc 1,
                            // matches at indexes 0 and 2 are reported as rows 5 and 7.
                            inserterror("hsn_sc", "HSN=" + Hsn_S + ", UQC=" + UQC_S + " and Rate =" + Rate_S + " can not be Duplicate.", "hsn_sc", (trn1 + xlrowindex + 1), row2Data);
                        }
                    }
                }
                sno = sno + 1;
                trn2 = trn2 + 1;
            }
        }
    }
}
