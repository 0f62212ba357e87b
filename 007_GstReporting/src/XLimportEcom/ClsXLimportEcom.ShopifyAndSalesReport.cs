/*
 * Turns two kinds of uploaded sales spreadsheet into GST voucher, ledger and inventory rows.
 * importShopifyXLData maps the report's columns into a working table and rewrites each row's rates
 * and amounts. It splits the rows into sales and notes by their type, then either adds them to the
 * shared tables held by common or builds its own tables and bulk inserts them into tempdb.
 * importsalesReportXLData does the same for a simpler sales-only report, where the tax rates are
 * worked out from the tax amounts. Both methods read and overwrite instance state such as dtsale,
 * consString and EcomSheetName, and both return the instance's tblError table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using GSTExtLib;
using Excel;
using EvraNia;
using System.Data.Common;
using System.Data.OleDb;
using ImportExportLibrary;

namespace XLimportEcom
{
    public partial class ClsXLimportEcom : Gst_XLimport.ClsXLimport
    {
        public DataTable importShopifyXLData(DataSet dst, int headingrow, int startdatarow)
        {
            dtsale = new DataTable();
            dtcr = new DataTable();
            // Each comma-separated pair joins a report heading to a working column name with ^,
            // and the code below reads the rows by the right-hand names.
            string rptcol = @"invoice_number^InvNo,invoice_issue_datetime^InvDate,credit_note_number^NoteNo,credit_note_issue_datetime^NoteDate,buyer_billing_address_state^pos,type^type,sub_type^sub_type,order_sn^OrderId";
            rptcol += @",hs_code^HSN,item_name^HSNServ_Name,taxable_r^InvTaxValue,final_invoice_amount_r^InvValue";
            rptcol += @",igst^IGST_Rate,sgst^SGST_Rate,cgst^CGST_Rate,cess_amount_r^Cess_Amt,igst_amount_r^IGST_Amt,sgst_amount_r^SGST_Amt,cgst_amount_r^CGST_Amt";
            DataTable dtgs1 = new DataTable();
            // Sheet1 arrives with its heading row as the column names (GetDataTable(true, ...)),
            // so the headings are read from those and the data from row 0.
            createTblstru_FillData(dst.Tables[0], rptcol, ref dtgs1);
            // The mapping does not supply NoteType, so it is added here before the loop writes it
            // on every row.
            if (dtgs1.Columns.Contains("NoteType") == false)
            {
                dtgs1.Columns.AddRange(new DataColumn[] { new DataColumn("NoteType") });
            }

            decimal igstper = 0, cgstper = 0, sgstper = 0;
            decimal invtaxval = 0, invval = 0;
            decimal igstamt = 0, sgstamt = 0, cgstamt = 0, cessamt = 0;
            foreach (DataRow dr in dtgs1.Rows)
            {
                // Writes and flushes a space to the current HTTP response once per row, so output
                // reaches the client while a long sheet is processed.
                System.Web.HttpContext.Current.Response.Write(" ");
                System.Web.HttpContext.Current.Response.Flush();
                cessamt = igstper = 0; cgstper = sgstper = decimal.Zero; invtaxval = invval = igstamt = sgstamt = cgstamt = decimal.Zero;
                // TryParse yields zero for blank or non-numeric cells, so such cells are written
                // back as "0".
                decimal.TryParse(dr["IGST_Rate"].ToString(), out igstper);
                decimal.TryParse(dr["CGST_Rate"].ToString(), out cgstper);
                decimal.TryParse(dr["SGST_Rate"].ToString(), out sgstper);
                decimal.TryParse(dr["InvTaxValue"].ToString(), out invtaxval);
                decimal.TryParse(dr["InvValue"].ToString(), out invval);

                decimal.TryParse(dr["IGST_Amt"].ToString(), out igstamt);
                decimal.TryParse(dr["SGST_Amt"].ToString(), out sgstamt);
                decimal.TryParse(dr["CGST_Amt"].ToString(), out cgstamt);

                decimal.TryParse(dr["Cess_Amt"].ToString(), out cessamt);

                // Positive rates are taken as fractions and scaled to percentages, for example
                // 0.18 becomes 18; zero or negative rates are left unchanged.
                if (igstper > 0)
                {
                    igstper = igstper * 100;
                }
                if (cgstper > 0)
                {
                    cgstper = cgstper * 100;
                }
                if (sgstper > 0)
                {
                    sgstper = sgstper * 100;
                }

                dr["IGST_Rate"] = igstper.ToString();
                dr["CGST_Rate"] = cgstper.ToString();
                dr["SGST_Rate"] = sgstper.ToString();

                // Amounts are stored without sign, so a negative value survives only through
                // NoteType below. For example, InvValue -1180 is stored as "1180" with NoteType
                // "Cr".
                dr["InvTaxValue"] = Math.Abs(invtaxval).ToString();
                dr["InvValue"] = Math.Abs(invval).ToString();

                dr["IGST_Amt"] = Math.Abs(igstamt).ToString();
                dr["SGST_Amt"] = Math.Abs(sgstamt).ToString();
                dr["CGST_Amt"] = Math.Abs(cgstamt).ToString();
                dr["Cess_Amt"] = Math.Abs(cessamt).ToString();

                // The test uses invval as parsed, before Math.Abs, so its sign is still known
                // here.
                if (invval < decimal.Zero)
                {
                    dr["NoteType"] = "Cr";
                }
                else
                {
                    dr["NoteType"] = "Dr";
                }

                if (dr["RecName"].ToString() == "")
                {
                    dr["RecName"] = "URD";
                }

                // In multi mode each row is also copied into the shared tables, matching type
                // without regard to case; a row whose type is in neither list goes to neither
                // table.
                if (isAmazonEcom_Multi == true)
                {
                    if (dr["type"].ToString().ToLower() == "Invoice".ToLower() || dr["type"].ToString().ToLower() == "Sale".ToLower())
                    {
                        common.fillincommon_table("sale", "Shopify", dr, ref dtsale_common, ref dtcr_common);
                    }
                    if (dr["type"].ToString().ToLower() == "Credit note".ToLower() || dr["type"].ToString().ToLower() == "Return".ToLower() || dr["type"].ToString().ToLower() == "Cancel".ToLower())
                    {
                        common.fillincommon_table("note", "Shopify", dr, ref dtsale_common, ref dtcr_common);
                    }
                }

            }

            // Setting RowFilter a second time on the same DefaultView replaces the first filter,
            // and ToTable copies the matching rows, so dtsale is unaffected by the second filter.
            // Rows of any other type land in neither table.
            DataView dv2 = dtgs1.DefaultView;
            dv2.RowFilter = "type in ('Invoice','Sale')";
            dtsale = dv2.ToTable();
            dv2 = dtgs1.DefaultView;
            dv2.RowFilter = "type in ('Credit note','Return','Cancel')";
            dtcr = dv2.ToTable();

            DataTable tblvoucher = new DataTable("tbl_gst_tally_vouchers");
            DataTable tblledger = new DataTable("tbl_gst_tally_ledgers");
            DataTable tblinventory = new DataTable("tbl_gst_tally_inventory");

            // The owner's GSTIN comes from the client detail row found by Codeno and is passed to
            // every fill call below.
            string ownergstno = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();

            // Called with the period and financial year before any voucher is filled.
            getendstartdate(Convert.ToInt32(Period), FinYear);

            if (isAmazonEcom_Multi == true)
            {
                // EcomSheetName is set only in this branch; the other branch uses whatever value
                // it already holds.
                EcomSheetName = "Shopify";
                // Sales rows become Sales vouchers, or Purchase when supplyType is not "out",
                // under b2b; note rows become Credit Note vouchers under cdnr. In this branch they
                // go into the shared tables, and nothing is inserted into the database here.
                fillinvoucher_ledger_inv(dtsale, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, ownergstno);
                fillinvoucher_ledger_inv(dtcr, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, ownergstno);

                remveinvalidenteries(ref dtsale, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
            }
            else
            {
                
                // The three tables get their structure first, because both fill calls below write
                // into them. This call uses consString as it stands before the reassignment below.
                createVoucherLedgerInventoryTable(ref tblvoucher, ref tblledger, ref tblinventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, Gst_XLimport.ClsXLimport.ExecutionSource.Software, consString);
                fillinvoucher_ledger_inv(dtsale, tblvoucher, tblledger, tblinventory, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, ownergstno);
                fillinvoucher_ledger_inv(dtcr, tblvoucher, tblledger, tblinventory, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, ownergstno);


                remveinvalidenteries(ref dtsale, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());

                // consString is replaced with the database string for DB.ID and FinYear before the
                // three tables are bulk inserted into their tempdb tables.
                consString = new EvraNia.Function.Function().GetDatabaseString(DB.ID, FinYear);
                bulkinsertdatainvoucherledgerinv(consString, tblvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(consString, tblledger, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(consString, tblinventory, "tempdb.dbo.tbl_gst_tally_inventory");

                getdupdataofecom();
            }
            // Returns the instance field tblError, not any of the tables built in this method.
            return tblError;

        }

        /// <summary>
        /// Reads a sales-only report that has tax amounts but no rates. Unlike the Shopify import,
        /// it passes headingrow and startdatarow to the column mapping.
        /// </summary>
        public DataTable importsalesReportXLData(DataSet dst, int headingrow, int startdatarow)
        {
            string rptcol = @"Invoice Number^InvNo,Invoice Date^InvDate,State^pos,Customer Name^recname";
            rptcol += @",Product Name^HSNServ_Name,Taxable Value^InvTaxValue";
            rptcol += @",Igst^IGST_Amt,Scgst^SGST_Amt,Cgst^CGST_Amt";
            DataTable dtgs1 = new DataTable();
            createTblstru_FillData(dst.Tables[0], rptcol, ref dtgs1, headingrow, startdatarow);
            decimal igstper = 0, cgstper = 0, sgstper = 0, invtaxval = decimal.Zero;
            decimal igstamt = 0, sgstamt = 0, cgstamt = 0;
            // With no data rows, dtsale is not reassigned here and keeps whatever it held before.
            if (dtgs1.Rows.Count > 0)
            {
                DataView dv1 = dtgs1.DefaultView;
                // ToTable copies the rows, so the rates written below change dtsale and leave
                // dtgs1 unchanged.
                dtsale = dv1.ToTable();
                foreach (DataRow dr in dtsale.Rows)
                {
                    igstper = cgstper = sgstper = decimal.Zero;
                    decimal.TryParse(dr["InvTaxValue"].ToString(), out invtaxval);
                    decimal.TryParse(dr["CGST_Amt"].ToString(), out cgstamt);
                    decimal.TryParse(dr["IGST_Amt"].ToString(), out igstamt);

                    // The CGST rate is the CGST amount as a percentage of the taxable value,
                    // rounded to two places, and SGST takes the same rate. For example, taxable
                    // 1000 with Cgst 90 gives 9.00 for each.
                    if (cgstamt > 0 && invtaxval != 0)
                    {
                        cgstper = Math.Round((cgstamt / invtaxval) * 100, 2);
                        sgstper = cgstper;
                    }
                    // The IGST rate is derived the same way; for example, taxable 1000 with Igst
                    // 180 gives 18.00. A rate stays zero when its amount is not positive or the
                    // taxable value is zero.
                    if (igstamt > 0 && invtaxval != 0)
                    {
                        igstper = Math.Round((igstamt / invtaxval) * 100, 2);
                    }
                    dr["IGST_Rate"] = igstper.ToString();
                    dr["CGST_Rate"] = cgstper.ToString();
                    dr["SGST_Rate"] = sgstper.ToString();

                }
            }

            DataTable tblvoucher = new DataTable("tbl_gst_tally_vouchers");
            DataTable tblledger = new DataTable("tbl_gst_tally_ledgers");
            DataTable tblinventory = new DataTable("tbl_gst_tally_inventory");

            // The same Sales or Purchase b2b path as the Shopify import is used, but only sales
            // are filled and no credit note table is built.
            createVoucherLedgerInventoryTable(ref tblvoucher, ref tblledger, ref tblinventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, Gst_XLimport.ClsXLimport.ExecutionSource.Software, consString);
            string ownergstno = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();
            getendstartdate(Convert.ToInt32(Period), FinYear);

            fillinvoucher_ledger_inv(dtsale, tblvoucher, tblledger, tblinventory, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, ownergstno);
            // Runs only in this method, after the vouchers and inventory rows have been filled and
            // before the invalid entries are removed.
            setinvoicevalues(tblvoucher, tblinventory);
            remveinvalidenteries(ref dtsale, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
            // As in the Shopify import, the connection string is refreshed for DB.ID and FinYear
            // just before the bulk inserts.
            consString = new EvraNia.Function.Function().GetDatabaseString(DB.ID, FinYear);
            bulkinsertdatainvoucherledgerinv(consString, tblvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
            bulkinsertdatainvoucherledgerinv(consString, tblledger, "tempdb.dbo.tbl_gst_tally_ledgers");
            bulkinsertdatainvoucherledgerinv(consString, tblinventory, "tempdb.dbo.tbl_gst_tally_inventory");

            getdupdataofecom();

            return tblError;

        }

    }
}
