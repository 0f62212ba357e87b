/*
 * Imports a filled-in government GST return workbook, already loaded into the class-level
 * resultSet, into temporary voucher, ledger and inventory tables, then reports duplicate invoice
 * numbers. The sheets are taken from resultSet by name, stripped of their leading rows, and given
 * fixed column names. Rows are then filtered in one of two ways depending on the file extension.
 * For outward supplies each sheet is turned into voucher, ledger and inventory rows, invalid
 * entries are dropped when tblError already holds errors, and the three tables are bulk-inserted
 * into tempdb. Duplicates found afterwards are written to tblError, which the method returns,
 * stopping early once _is1000Error is set.
 */
using System;
using System.Data;
using System.Web;
using GSTExtLib;
using EvraNia;
using System.Data.SqlClient;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Gst_XLimport
{
    public partial class ClsXLimport
    {
        /// <summary>
        /// For an outward import ("out"), reads ten named sheets from resultSet; any other
        /// SupplyType is treated as inward, using the "Purchase Register" sheet for header
        /// trimming. Errors gathered along the way go into the shared tblError table, which is also
        /// the return value. The amendment and annual parameters (isAmmend, AmdYear, AmdPeriod,
        /// AnnPeriod) are accepted but not read in this body. HttpContext.Current must be
        /// available, because the duplicate loop writes to the response.
        /// </summary>
        public DataTable ImportXL_fromGovttemp_New(string codeNo, string year, string Period, string fileExt, string SupplyType, ClsXLimport.ExecutionSource src, bool isAmmend, string AmdYear, string AmdPeriod, int AnnPeriod)
        {
            // These empty tables are placeholders; every one except tbl_PurchaseRegister is
            // replaced by a resultSet sheet just below. On an outward import, tbl_PurchaseRegister
            // keeps this empty instance.
            DataTable tbl_B2B = new DataTable();
            DataTable tbl_B2C = new DataTable();
            DataTable tbl_EXP = new DataTable();
            DataTable tbl_IMPS = new DataTable();
            DataTable tbl_IMPG = new DataTable();
            DataTable tbl_IMPGSEZ = new DataTable();
            DataTable tbl_ECOM = new DataTable();
            DataTable tbl_SEZ = new DataTable();
            DataTable tbl_DE = new DataTable();
            DataTable tbl_REV = new DataTable();
            DataTable tbl_PurchaseRegister = new DataTable();

            // DataSet.Tables[name] returns null when no sheet has that name. The header loop reads
            // Rows.Count on each outward table without a null check, so every one of these sheets
            // must exist in resultSet for an "out" import.
            tbl_B2B = resultSet.Tables["B2B"];
            tbl_B2C = resultSet.Tables["B2C"];
            tbl_EXP = resultSet.Tables["EXP"];
            tbl_IMPS = resultSet.Tables["IMPS"];
            tbl_IMPG = resultSet.Tables["IMPG"];
            tbl_IMPGSEZ = resultSet.Tables["IMPGSEZ"];
            tbl_ECOM = resultSet.Tables["ECOM"];
            tbl_SEZ = resultSet.Tables["SEZ"];
            tbl_DE = resultSet.Tables["DE"];
            tbl_REV = resultSet.Tables["REV"];

            // The outward branch assigns the same sheets again. Only the inward branch changes
            // anything, by picking up the purchase register sheet.
            if (SupplyType == "out")
            {
                tbl_B2B = resultSet.Tables["B2B"];
                tbl_B2C = resultSet.Tables["B2C"];
                tbl_EXP = resultSet.Tables["EXP"];
                tbl_IMPS = resultSet.Tables["IMPS"];
                tbl_IMPG = resultSet.Tables["IMPG"];
                tbl_IMPGSEZ = resultSet.Tables["IMPGSEZ"];
                tbl_ECOM = resultSet.Tables["ECOM"];
                tbl_SEZ = resultSet.Tables["SEZ"];
                tbl_DE = resultSet.Tables["DE"];
                tbl_REV = resultSet.Tables["REV"];
            }
            else
            {
                tbl_PurchaseRegister = resultSet.Tables["Purchase Register"];
            }

            #region Remove Header Row

            // The initial value of 3 is always overwritten: "out" trims 2 leading rows and any
            // other supply type trims 5.
            int headerRows = 3;
            if (SupplyType == "out")
            {
                headerRows = 2;
            }
            else
            {
                headerRows = 5;
            }

            // Each pass removes row 0, so after N passes the first N rows are gone. The Count
            // guards make a short sheet simply end up empty. For example, an inward register with
            // 3 rows and headerRows = 5 is empty after pass 3, and passes 4 and 5 do nothing.
            for (int headerRow = 1; headerRow <= headerRows; headerRow++)
            {
                if (SupplyType == "out")
                {
                    if (tbl_B2B.Rows.Count > 0)
                    {
                        tbl_B2B.Rows.RemoveAt(0);
                    }

                    if (tbl_B2C.Rows.Count > 0)
                    {
                        tbl_B2C.Rows.RemoveAt(0);
                    }

                    if (tbl_EXP.Rows.Count > 0)
                    {
                        tbl_EXP.Rows.RemoveAt(0);
                    }

                    if (tbl_IMPS.Rows.Count > 0)
                    {
                        tbl_IMPS.Rows.RemoveAt(0);
                    }

                    if (tbl_IMPG.Rows.Count > 0)
                    {
                        tbl_IMPG.Rows.RemoveAt(0);
                    }

                    if (tbl_IMPGSEZ.Rows.Count > 0)
                    {
                        tbl_IMPGSEZ.Rows.RemoveAt(0);
                    }

                    if (tbl_ECOM.Rows.Count > 0)
                    {
                        tbl_ECOM.Rows.RemoveAt(0);
                    }

                    if (tbl_SEZ.Rows.Count > 0)
                    {
                        tbl_SEZ.Rows.RemoveAt(0);
                    }

                    if (tbl_DE.Rows.Count > 0)
                    {
                        tbl_DE.Rows.RemoveAt(0);
                    }

                    if (tbl_REV.Rows.Count > 0)
                    {
                        tbl_REV.Rows.RemoveAt(0);
                    }
                }
                else if (tbl_PurchaseRegister.Rows.Count > 0)
                {
                    tbl_PurchaseRegister.Rows.RemoveAt(0);
                }
            }

            #endregion

            #region SEtHeading

            // Later code looks up columns by name, including InvNo, doctyp, GSTIN, invdate and
            // Error. The lists passed here must therefore use those exact names. Each list must
            // also match, column for column, the list passed to the matching filter call below.
            if (SupplyType == "out")
            {
                funSetTblHeading("Pos,diffprcnt,sec7act,rate,InvTaxValue,IGST_Amt,CGST_Amt,SGST_Amt,Cess_Amt", ref tbl_B2C, true);
                funSetTblHeading("GSTIN,recname,doctyp,InvNo,InvDate,InvValue,Pos,diffprcnt,sec7act,hsn,rate,InvTaxValue,IGST_Amt,CGST_Amt,SGST_Amt,Cess_Amt", ref tbl_B2B, true);
                funSetTblHeading("doctyp,InvNo,InvDate,InvValue,ExpType,PortCode,shpbillno,shpdate,hsn,rate,InvTaxValue,IGST_Amt,Cess_Amt", ref tbl_EXP, true);
                funSetTblHeading("GSTIN,recname,doctyp,InvNo,InvDate,InvValue,Pos,ExpType,diffprcnt,clmrfnd,hsn,rate,InvTaxValue,IGST_Amt,Cess_Amt", ref tbl_SEZ, true);
                funSetTblHeading("GSTIN,recname,doctyp,InvNo,InvDate,InvValue,Pos,diffprcnt,sec7act,clmrfnd,hsn,rate,InvTaxValue,IGST_Amt,CGST_Amt,SGST_Amt,Cess_Amt", ref tbl_DE, true);
                funSetTblHeading("GSTIN,recname,Pos,diffprcnt,sec7act,supply_type,hsn,rate,InvTaxValue,IGST_Amt,CGST_Amt,SGST_Amt,Cess_Amt", ref tbl_REV, true);
                funSetTblHeading("Pos,hsn,rate,InvTaxValue,IGST_amt,Cess_Amt", ref tbl_IMPS, true);
                funSetTblHeading("doctyp,PortCode,shpbillno,shpdate,InvValue,Pos,hsn,rate,InvTaxValue,IGST_Amt,Cess_Amt", ref tbl_IMPG, true);
                funSetTblHeading("GSTIN,recname,doctyp,PortCode,shpbillno,shpdate,InvValue,Pos,hsn,rate,InvTaxValue,IGST_Amt,Cess_Amt", ref tbl_IMPGSEZ, true);
                funSetTblHeading("GSTIN,recname,InvValue,InvValueRet,InvValueNet,IGST_amt,CGST_Amt,SGST_Amt,Cess_Amt", ref tbl_ECOM, true);

                //Check if EXCEL file contain blank rows
                if (fileExt == ".xlsx")
                {
                    // The .xlsx path passes only the plain comma list of the sheet's columns, the
                    // same list used for its heading.
                    funSetRowFilter_Index_Mandatory1(ref tbl_B2C, "Pos,diffprcnt,sec7act,rate,InvTaxValue,IGST_Amt,CGST_Amt,SGST_Amt,Cess_Amt");
                    funSetRowFilter_Index_Mandatory1(ref tbl_B2B, "GSTIN,recname,doctyp,InvNo,InvDate,InvValue,Pos,diffprcnt,sec7act,hsn,rate,InvTaxValue,IGST_Amt,CGST_Amt,SGST_Amt,Cess_Amt");
                    funSetRowFilter_Index_Mandatory1(ref tbl_EXP, "doctyp,InvNo,InvDate,InvValue,ExpType,PortCode,shpbillno,shpdate,hsn,rate,InvTaxValue,IGST_Amt,Cess_Amt");
                    funSetRowFilter_Index_Mandatory1(ref tbl_SEZ, "GSTIN,recname,doctyp,InvNo,InvDate,InvValue,Pos,ExpType,diffprcnt,clmrfnd,hsn,rate,InvTaxValue,IGST_Amt,Cess_Amt");
                    funSetRowFilter_Index_Mandatory1(ref tbl_DE, "GSTIN,recname,doctyp,InvNo,InvDate,InvValue,Pos,diffprcnt,sec7act,clmrfnd,hsn,rate,InvTaxValue,IGST_Amt,CGST_Amt,SGST_Amt,Cess_Amt");
                    funSetRowFilter_Index_Mandatory1(ref tbl_REV, "GSTIN,recname,Pos,diffprcnt,sec7act,supply_type,hsn,rate,InvTaxValue,IGST_Amt,CGST_Amt,SGST_Amt,Cess_Amt");
                    funSetRowFilter_Index_Mandatory1(ref tbl_IMPS, "Pos,hsn,rate,InvTaxValue,IGST_amt,Cess_Amt");
                    funSetRowFilter_Index_Mandatory1(ref tbl_IMPG, "doctyp,PortCode,shpbillno,shpdate,InvValue,Pos,hsn,rate,InvTaxValue,IGST_Amt,Cess_Amt");
                    funSetRowFilter_Index_Mandatory1(ref tbl_IMPGSEZ, "GSTIN,recname,doctyp,PortCode,shpbillno,shpdate,InvValue,Pos,hsn,rate,InvTaxValue,IGST_Amt,Cess_Amt");
                    funSetRowFilter_Index_Mandatory1(ref tbl_ECOM, "GSTIN,recname,InvValue,InvValueRet,InvValueNet,IGST_amt,CGST_Amt,SGST_Amt,Cess_Amt");
                }
                else
                {
                    // Other extensions pass a filter string in DataView RowFilter syntax that
                    // joins the columns with "or", with each term a "<>''" test. It is built from
                    // the same column order as the heading list above.
                    funSetRowFilter_Index_Mandatory2(ref tbl_B2C, "Pos <>'' or diffprcnt <>'' or sec7act <>'' or rate <>'' or InvTaxValue <>'' or IGST_Amt <>'' or CGST_Amt <>'' or SGST_Amt <>'' or Cess_Amt");
                    funSetRowFilter_Index_Mandatory2(ref tbl_B2B, "GSTIN <>'' or recname <>'' or doctyp <>'' or InvNo <>'' or InvDate <>'' or InvValue <>'' or Pos <>'' or diffprcnt <>'' or sec7act <>'' or hsn <>'' or rate <>'' or InvTaxValue <>'' or IGST_Amt <>'' or CGST_Amt <>'' or SGST_Amt <>'' or Cess_Amt");
                    funSetRowFilter_Index_Mandatory2(ref tbl_EXP, "doctyp <>'' or InvNo <>'' or InvDate <>'' or InvValue <>'' or ExpType <>'' or PortCode <>'' or shpbillno <>'' or shpdate <>'' or hsn <>'' or rate <>'' or InvTaxValue <>'' or IGST_Amt <>'' or Cess_Amt");
                    funSetRowFilter_Index_Mandatory2(ref tbl_SEZ, "GSTIN <>'' or recname <>'' or doctyp <>'' or InvNo <>'' or InvDate <>'' or InvValue <>'' or Pos <>'' or ExpType <>'' or diffprcnt <>'' or clmrfnd <>'' or hsn <>'' or rate <>'' or InvTaxValue <>'' or IGST_Amt <>'' or Cess_Amt");
                    funSetRowFilter_Index_Mandatory2(ref tbl_DE, "GSTIN <>'' or recname <>'' or doctyp <>'' or InvNo <>'' or InvDate <>'' or InvValue <>'' or Pos <>'' or diffprcnt <>'' or sec7act <>'' or clmrfnd <>'' or hsn <>'' or rate <>'' or InvTaxValue <>'' or IGST_Amt <>'' or CGST_Amt <>'' or SGST_Amt <>'' or Cess_Amt");
                    funSetRowFilter_Index_Mandatory2(ref tbl_REV, "GSTIN <>'' or recname <>'' or Pos <>'' or diffprcnt <>'' or sec7act <>'' or supply_type <>'' or hsn <>'' or rate <>'' or InvTaxValue <>'' or IGST_Amt <>'' or CGST_Amt <>'' or SGST_Amt <>'' or Cess_Amt");
                    funSetRowFilter_Index_Mandatory2(ref tbl_IMPS, "Pos <>'' or hsn <>'' or rate <>'' or InvTaxValue <>'' or IGST_amt <>'' or Cess_Amt");
                    funSetRowFilter_Index_Mandatory2(ref tbl_IMPG, "doctyp <>'' or PortCode <>'' or shpbillno <>'' or shpdate <>'' or InvValue <>'' or Pos <>'' or hsn <>'' or rate <>'' or InvTaxValue <>'' or IGST_Amt <>'' or Cess_Amt");
                    funSetRowFilter_Index_Mandatory2(ref tbl_IMPGSEZ, "GSTIN <>'' or recname <>'' or doctyp <>'' or PortCode <>'' or shpbillno <>'' or shpdate <>'' or InvValue <>'' or Pos <>'' or hsn <>'' or rate <>'' or InvTaxValue <>'' or IGST_Amt <>'' or Cess_Amt");
                    funSetRowFilter_Index_Mandatory2(ref tbl_ECOM, "GSTIN <>'' or recname <>'' or InvValue <>'' or InvValueRet <>'' or InvValueNet <>'' or IGST_amt <>'' or CGST_Amt <>'' or SGST_Amt <>'' or Cess_Amt");
                }
            }
            else
            {
                // Inward imports apply a twelve-column layout, which includes "nature", to
                // tbl_B2B. That table still holds the resultSet "B2B" sheet loaded at the top, not
                // the purchase register.
                funSetTblHeading("GSTIN,recname,nature,doctyp,InvNo,InvDate,InvValue,InvTaxValue,IGST_Amt,CGST_Amt,SGST_Amt,Cess_Amt", ref tbl_B2B, true);

                //Check if EXCEL file contain blank rows
                if (fileExt == ".xlsx")
                {
                    funSetRowFilter_Index_Mandatory1(ref tbl_B2B, "GSTIN,recname,nature,doctyp,InvNo,InvDate,InvValue,InvTaxValue,IGST_Amt,CGST_Amt,SGST_Amt,Cess_Amt");
                }
                else
                {
                    funSetRowFilter_Index_Mandatory2(ref tbl_B2B, "GSTIN <>'' or recname <>'' or nature <>'' or doctyp <>'' or InvNo <>'' or InvDate <>'' or InvValue <>'' or InvTaxValue <>'' or IGST_Amt <>'' or CGST_Amt <>'' or SGST_Amt <>'' or Cess_Amt");
                }
            }

            #endregion

            // The connection string depends on GSTExtLib.DB.ID and the year. Convert.ToInt32
            // throws FormatException if year is not numeric, and the same applies to Period in
            // getendstartdate below.
            string ConnectionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));

            // ################ CREATE DATASET ################

            DataTable tbl_tally_vouchers = new DataTable("tbl_gst_tally_vouchers");
            DataTable tbl_tally_ledgers = new DataTable("tbl_gst_tally_ledgers");
            DataTable tbl_tally_inventory = new DataTable("tbl_gst_tally_inventory");

            // The three working tables are passed by ref, so this call can set up their columns,
            // or replace them, before any rows are added.
            createVoucherLedgerInventoryTable(ref tbl_tally_vouchers, ref tbl_tally_ledgers, ref tbl_tally_inventory, year, codeNo, Period, SupplyType, false, true, src, ConnectionString, false);

            // The client's own GSTIN is read from the detail record for codeNo and passed to every
            // fill call.
            string executingGSTIN = new EvraNia.Coffice().GetClientDetailDro("Name", codeNo, 0)["GSTIN"].ToString();
            // Any return value is discarded, so this call matters only through its side effects
            // before the fill calls run.
            getendstartdate(Convert.ToInt32(Period), Convert.ToInt32(year));

            #region Add into dataset
            // ADD IN TALLY DATASET
            if (SupplyType == "out")
            {
                // The outward sales sheets use the caller's SupplyType. The reverse-charge and
                // import sheets are filled as "Purchase" with supply type "in". Every fill call
                // writes into the same three tables, so their rows build up in call order. The
                // inward path adds no rows here.
                fillinvoucher_ledger_inv_New(tbl_B2C, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "Sales", "b2c", codeNo, year, Period, SupplyType, executingGSTIN, false, false);
                fillinvoucher_ledger_inv_New(tbl_B2B, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "Sales", "b2b", codeNo, year, Period, SupplyType, executingGSTIN, false, false);
                fillinvoucher_ledger_inv_New(tbl_EXP, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "Sales", "exp", codeNo, year, Period, SupplyType, executingGSTIN, false, false);
                fillinvoucher_ledger_inv_New(tbl_SEZ, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "Sales", "sez", codeNo, year, Period, SupplyType, executingGSTIN, false, false);
                fillinvoucher_ledger_inv_New(tbl_DE, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "Sales", "de", codeNo, year, Period, SupplyType, executingGSTIN, false, false);
                fillinvoucher_ledger_inv_New(tbl_REV, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "Purchase", "rev", codeNo, year, Period, "in", executingGSTIN, false, false);
                fillinvoucher_ledger_inv_New(tbl_IMPS, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "Purchase", "imps", codeNo, year, Period, "in", executingGSTIN, false, false);
                fillinvoucher_ledger_inv_New(tbl_IMPG, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "Purchase", "impg", codeNo, year, Period, "in", executingGSTIN, false, false);
                fillinvoucher_ledger_inv_New(tbl_IMPGSEZ, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "Purchase", "impgsez", codeNo, year, Period, "in", executingGSTIN, false, false);

                // Only the b2c, rev and imps voucher groups go through this extra value step, and
                // it runs after all sheets have been added.
                setinvoicevalues_new(tbl_tally_vouchers, tbl_tally_inventory, "b2c");
                setinvoicevalues_new(tbl_tally_vouchers, tbl_tally_inventory, "rev");
                setinvoicevalues_new(tbl_tally_vouchers, tbl_tally_inventory, "imps");
            }
            #endregion

            #region Final Table Remove invalid vouvhers

            // This step runs only for outward imports, and only when earlier steps have already
            // put rows into tblError.
            if (tblError.Rows.Count > 0 && SupplyType == "out")
            {
                remveinvalidenteries(tbl_B2B, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "b2b", SupplyType, codeNo, Period, year, true);
                remveinvalidenteries(tbl_B2C, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "b2cs", SupplyType, codeNo, Period, year, true);
                remveinvalidenteries(tbl_EXP, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "exp", SupplyType, codeNo, Period, year, true);
                remveinvalidenteries(tbl_SEZ, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "sez", SupplyType, codeNo, Period, year, true);
                remveinvalidenteries(tbl_DE, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "de", SupplyType, codeNo, Period, year, true);
                remveinvalidenteries(tbl_REV, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "rev", "in", codeNo, Period, year, true);
                remveinvalidenteries(tbl_IMPS, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "imps", "in", codeNo, Period, year, true);
                remveinvalidenteries(tbl_IMPG, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "impg", "in", codeNo, Period, year, true);
                remveinvalidenteries(tbl_IMPGSEZ, tbl_tally_vouchers, tbl_tally_ledgers, tbl_tally_inventory, "impgsez", "in", codeNo, Period, year, true);
            }

            #endregion

            #region Table insert data
            // Vouchers, ledgers and inventory are each copied into their matching tempdb table, in
            // that order.
            bulkinsertdatainvoucherledgerinv(ConnectionString, tbl_tally_vouchers, "tempdb.dbo.tbl_gst_tally_vouchers");
            bulkinsertdatainvoucherledgerinv(ConnectionString, tbl_tally_ledgers, "tempdb.dbo.tbl_gst_tally_ledgers");
            bulkinsertdatainvoucherledgerinv(ConnectionString, tbl_tally_inventory, "tempdb.dbo.tbl_gst_tally_inventory");
            #endregion

            // This local is fixed at "out", so the duplicate check below always uses the outward
            // messages and search order, whatever SupplyType the caller passed.
            string supplytype = "out";

            DataSet DS_FindduplicateInvoice = new DataSet();

            // The DataSet is read by table position. Table 0 holds duplicate invoices and table 1
            // holds duplicate credit or debit notes; any further tables fall into the empty else
            // branch. Rows are read through their VOUCHERNUMBER, PERIOD, Yr and GSTIN columns.
            DS_FindduplicateInvoice = findduplicateinvoice(year, codeNo, Period, supplytype, src, ConnectionString, true);

            #region find duplicate Enteries Show Error

            // The outer loop walks each result table and the inner loop walks its rows. Both stop
            // as soon as _is1000Error becomes true.
            for (int i = 0; i < DS_FindduplicateInvoice.Tables.Count; i++)
            {
                int rowIndex = 0;
                for (int DV_Dt = 0; DV_Dt < DS_FindduplicateInvoice.Tables[i].Rows.Count; DV_Dt++)
                {
                    // A single space is written and flushed for each duplicate row. This needs a
                    // live HttpContext; outside a web request HttpContext.Current is null.
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                    string spErrorMsg = string.Empty;

                    string tableName = string.Empty;
                    string where = string.Empty;
                    rowIndex = 0;
                    // Only the first two result tables produce messages and searches. rowIndex is
                    // reset for each duplicate so an earlier match cannot carry over.
                    if (i <= 1)
                    {
                        tableName = "b2b";
                        if (supplytype == "out")
                        {
                            if (i == 0)
                            {
                                // The message ends in "with invoice date " so the matching sheet
                                // row's date can be appended later. The filter compares InvNo as a
                                // string with the trimmed voucher number. For example, " INV-7 "
                                // gives "...='INV-7' and doctyp in ('Invoice')".
                                spErrorMsg = "Invoice no. (" + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["PERIOD"].ToString() + "/ " + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["Yr"].ToString() + ") with invoice date ";
                                where = "Convert(isnull(InvNo,''),'System.String')='" + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["VOUCHERNUMBER"].ToString().Trim() + "' and doctyp in ('Invoice')";
                            }
                            else if (i == 1)
                            {
                                // Notes use the same InvNo comparison as invoices, but match only
                                // rows whose doctyp is 'Credit Note' or 'Debit Note'.
                                spErrorMsg = "Note no. (" + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["PERIOD"].ToString() + "/ " + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["Yr"].ToString() + ") with Note date ";
                                where = "Convert(isnull(InvNo,''),'System.String')='" + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["VOUCHERNUMBER"].ToString().Trim() + "' and doctyp in ('Credit Note','Debit Note')";
                            }
                        }
                        else
                        {
                            // This branch also matches on GSTIN, so the same number under a
                            // different party is not treated as a duplicate.
                            spErrorMsg = "Invoice no. (" + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["GSTIN"].ToString() + ") already exist in Period (" + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["PERIOD"].ToString() + "/ " + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["Yr"].ToString() + ") with invoice date ";
                            where = "Convert(isnull(InvNo,''),'System.String')='" + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["VOUCHERNUMBER"].ToString().Trim() + "' and Convert(isnull(GSTIN,''),'System.String')='" + DS_FindduplicateInvoice.Tables[i].Rows[DV_Dt]["GSTIN"].ToString().Trim() + "'";
                        }

                        // Setting RowFilter on a DefaultView changes that table's default view,
                        // and the filter stays in place after this method returns. Sheets are
                        // searched in order and the first one with a match wins, with tableName
                        // tracking which one it was. For example, with no match in b2b or sez but
                        // one in exp, tableName ends as "exp".
                        DataView DV_Invoice = new DataView();

                        if (supplytype == "out")
                        {
                            DV_Invoice = tbl_B2B.DefaultView;
                            DV_Invoice.RowFilter = where;

                            if (DV_Invoice.Count == 0)
                            {
                                tableName = "sez";
                                DV_Invoice = tbl_SEZ.DefaultView;
                                DV_Invoice.RowFilter = where;
                            }
                            if (DV_Invoice.Count == 0)
                            {
                                tableName = "exp";
                                DV_Invoice = tbl_EXP.DefaultView;
                                DV_Invoice.RowFilter = where;
                            }
                            if (DV_Invoice.Count == 0)
                            {
                                tableName = "de";
                                DV_Invoice = tbl_DE.DefaultView;
                                DV_Invoice.RowFilter = where;
                            }
                        }
                        else
                        {
                            // The inward search order is rev, imps (tagged "imp"), impg and
                            // impgsez, stopping at the first sheet with a match.
                            DV_Invoice = tbl_REV.DefaultView;
                            DV_Invoice.RowFilter = where;
                            if (DV_Invoice.Count == 0)
                            {
                                tableName = "imp";
                                DV_Invoice = tbl_IMPS.DefaultView;
                                DV_Invoice.RowFilter = where;
                            }
                            if (DV_Invoice.Count == 0)
                            {
                                tableName = "impg";
                                DV_Invoice = tbl_IMPG.DefaultView;
                                DV_Invoice.RowFilter = where;
                            }
                            if (DV_Invoice.Count == 0)
                            {
                                tableName = "impgsez";
                                DV_Invoice = tbl_IMPGSEZ.DefaultView;
                                DV_Invoice.RowFilter = where;
                            }
                        }

                        if (DV_Invoice.Count > 0)
                        {
                            // Each matched view row is mapped back to its position in the
                            // underlying table. Only the b2b, sez, exp and de tags set rowIndex;
                            // for any other tag it stays 0.
                            for (int row = 0; row < DV_Invoice.Count; row++)
                            {
                                if (tableName == "b2b")
                                {
                                    rowIndex = tbl_B2B.Rows.IndexOf(DV_Invoice[row].Row);
                                }
                                if (tableName == "sez")
                                {
                                    rowIndex = tbl_SEZ.Rows.IndexOf(DV_Invoice[row].Row);
                                }
                                if (tableName == "exp")
                                {
                                    rowIndex = tbl_EXP.Rows.IndexOf(DV_Invoice[row].Row);
                                }
                                if (tableName == "de")
                                {
                                    rowIndex = tbl_DE.Rows.IndexOf(DV_Invoice[row].Row);
                                }

                                // An error is added only when the row's Error column does not
                                // already hold "Error: " plus this message plus the raw invdate
                                // text, compared without regard to case. This needs an Error
                                // column on every searched sheet.
                                if (DV_Invoice[row].Row["Error"].ToString().ToLower() != ("Error: " + spErrorMsg + DV_Invoice[row].Row["invdate"].ToString()).ToLower())
                                {
                                    // The date is reformatted as dd-MMM-yyyy, and
                                    // Convert.ToDateTime throws if invdate cannot be parsed. The
                                    // table position plus 5 is passed, so index 0 becomes 5 and
                                    // index 12 becomes 17.
                                    inserterror(tableName, spErrorMsg + Convert.ToDateTime(DV_Invoice[row].Row["invdate"].ToString()).ToString("dd-MMM-yyyy"), "invoice no.", rowIndex + 5, DV_Invoice[row].Row);
                                }
                            }
                        }
                    }
                    else
                    {

                    }

                    // _is1000Error is checked after every duplicate row. When it is set, this
                    // break ends the row loop and the check below ends the table loop.
                    if (_is1000Error == true)
                        break;
                }

                if (_is1000Error == true)
                    break;
            }

            #endregion

            // The returned table is the same tblError that decided, earlier in this method,
            // whether invalid entries were removed.
            return tblError;
        }
    }
}
