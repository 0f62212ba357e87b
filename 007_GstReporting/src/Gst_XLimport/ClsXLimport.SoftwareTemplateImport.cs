/*
 * Imports a GST return workbook, already loaded into the resultSet DataSet, into SQL staging
 * tables, and returns the table of row errors found along the way. ImportXL picks the sheets for
 * the outward or inward direction and probes the header rows for optional columns. It then strips
 * header and blank rows and renames columns to fixed lists. Advance and TCS sheets are validated
 * row by row, pruned of rejected rows and bulk copied to tempdb tables, while the invoice, note,
 * exempt and b2cs sheets are turned into voucher, ledger and inventory tables for the same tempdb
 * staging. Amendments go to their own voucher and invoice tables, invoices already stored are
 * flagged, and HSN and document-issue data are written only when no error was recorded. The method
 * works through instance fields such as resultSet and tblError, and sets resultSet to null at the
 * end, so every call needs a freshly loaded resultSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GSTExtLib;
using System.Data;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.Web;
using Excel;
using NativeExcel;
using EvraNia.CommFunctions;
namespace Gst_XLimport
{
    public partial class ClsXLimport
    {

        /// <summary>
        /// Period and year arrive as strings but are parsed as numbers at several points, so both
        /// must hold numeric text. SupplyType is compared exactly with "out" and "in".
        /// ispprocessoledb changes how many header rows are stripped, isimpHSN, isimpB2cs and
        /// isimpExemp switch on the HSN, b2cs and exempt imports, and isOldinum adds an oldinum
        /// column to the outward layouts. isAmmend true skips the duplicate check. The return value
        /// is the tblError table holding every error recorded during the call.
        /// </summary>
        public DataTable ImportXL(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool ispprocessoledb, bool isimpHSN, bool isimpB2cs, bool isAmmend, string AmdYear, bool isOldinum, bool isimpExemp, string amdPeriod)
        {
            // The arguments are copied into instance fields before the delegation check below, so
            // they hold this call's values on both paths. Because this state lives on the
            // instance, two imports running at once on one instance would share it.
            _Period = Period;
            _CodeNo = codeNo;
            _SupplyType = SupplyType;
            _Year = year;
            _AmdYear = AmdYear;
            _isAmmend = isAmmend;
            _AmdPeriod = amdPeriod;
            _isImpHSN = isimpHSN;
            string headingList = "";
            // When resultSet holds a sheet named RCMSEZIMP, the whole import is handed to
            // ImportXL_New with the same arguments and its result is returned. Nothing below runs
            // on that path: no log file is cleared and no table here is touched.
            if (resultSet.Tables.Contains("RCMSEZIMP"))
            {
                return ImportXL_New(codeNo, year, Period, fileExt, SupplyType, src, ispprocessoledb, isimpHSN, isimpB2cs, isAmmend, AmdYear, isOldinum, isimpExemp, amdPeriod);
            }

            // _isNotAutoHSN is read by every unit check in the advance-sheet loops below. A
            // non-blank Unit is looked up and replaced only when this value equals 0.
            _isNotAutoHSN = isNotAutoHSN(src);

            // The log folder under the application root is created if it is missing. The three
            // deletions that follow clear files from earlier runs. The first file is keyed by
            // client, period and year, but the HSN and document-issue files are keyed by codeNo
            // alone, so an import for any period of the client removes them.
            string getlogfile = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");

            if (!System.IO.Directory.Exists(getlogfile))
            {
                System.IO.Directory.CreateDirectory(getlogfile);
            }

            string delCSVPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/log_" + codeNo + "_" + Period + "_" + year + ".txt");
            if (System.IO.File.Exists(delCSVPath))
            {
                System.IO.File.Delete(delCSVPath);
            }
            string delCSVPath1 = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/HSN_" + codeNo + ".txt");
            if (System.IO.File.Exists(delCSVPath1))
            {
                System.IO.File.Delete(delCSVPath1);
            }

            delCSVPath1 = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/docissue_" + codeNo + ".txt");
            if (System.IO.File.Exists(delCSVPath1))
            {
                System.IO.File.Delete(delCSVPath1);
            }
            bool isDocIssue = false;
            bool isexp = false;

            // Every table starts as an empty DataTable with no columns. A table later assigned
            // from resultSet becomes null when its sheet is missing, which is why many steps below
            // test for null. Tables that are not assigned keep the empty instance, and the
            // Columns.Count tests near the GSTR4 inserts rely on that.
            DataTable tbl_inward, tbl_amend, tbl_crdr, tbl_crdr_amend, tbl_tcscredit, tbl_riwtinvoice, tbl_advanceissuedpending, tbl_advanceissued, tbl_DocIssue, tbl_hsn, tbl_amd_proporionate, tbl_exemp, tbl_tax_pa_sales;
            string sheetName_withInvoice = "";
            string sheetName_withoutInvoice = "";
            // getServer is the connection string from GetDatabaseString for DB.ID and the numeric
            // year. Convert.ToInt32 throws for a non-numeric year. Every tempdb bulk copy, the HSN
            // insert and the duplicate lookup use this string.
            string getServer = new EvraNia.Function.Function().GetDatabaseString(DB.ID, Convert.ToInt32(year));
            tbl_inward = new DataTable();
            tbl_amend = new DataTable();
            tbl_crdr = new DataTable();
            tbl_crdr_amend = new DataTable();
            tbl_tcscredit = new DataTable();
            tbl_riwtinvoice = new DataTable();
            tbl_advanceissuedpending = new DataTable();
            tbl_advanceissued = new DataTable();
            tbl_DocIssue = new DataTable();
            tbl_hsn = new DataTable();
            tbl_amd_proporionate = new DataTable();
            tbl_exemp = new DataTable();
            tbl_tax_pa_sales = new DataTable();
            // Convert.ToInt16 throws a FormatException when Period is not numeric. From period 21,
            // or whenever _isGSTR4 is 1, the Outward_Supply and "Amendment outward supply" sheets
            // are moved out of resultSet into the two GSTR4 tables. Because of that removal, the
            // outward lookup of "Amendment outward supply" a few lines down returns null, and the
            // amendment heading and filter steps, which test for null, skip it.
            if (Convert.ToInt16(Period) >= 21 || _isGSTR4 == 1)
            {
                if (resultSet.Tables["Outward_Supply"] != null)
                {
                    tbl_tax_pa_sales = resultSet.Tables["Outward_Supply"];
                    resultSet.Tables.Remove("Outward_Supply");
                }
                if (resultSet.Tables["Amendment outward supply"] != null)
                {
                    tbl_amd_proporionate = resultSet.Tables["Amendment outward supply"];
                    resultSet.Tables.Remove("Amendment outward supply");
                }
            }

            // MapPath with a path that has no leading ~ or / resolves against the folder of the
            // current request. This log therefore lands beside the calling page, not in the folder
            // prepared above. The numbered steps of the import are written to it with timestamps.
            string logfile = HttpContext.Current.Server.MapPath("log/logImp_" + codeNo + ".txt");
            this.writeinlog(logfile, "step :1 Start " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);
            // The outward layout is read only when _isGSTR4 is 0. DataSet.Tables[name] returns
            // null for an absent sheet, so any of these may be null. tbl_inward and tbl_crdr are
            // used later without null tests, so those two sheets must exist.
            if (SupplyType == "out" && _isGSTR4 == 0)
            {
                tbl_inward = resultSet.Tables["Outward Supply"];
                tbl_amend = resultSet.Tables["Amendment outward supply"];
                tbl_crdr_amend = resultSet.Tables["Amendment_CRDRNOTES"];
                tbl_crdr = resultSet.Tables["CRDRNOTE"];
                // Two template versions name the advance sheets differently. The name that matched
                // is kept in sheetName_withInvoice and sheetName_withoutInvoice. Whichever name
                // matched, errors are logged and rejected rows pruned under the second name of each.
                sheetName_withInvoice = "Advance payment invoice pending";
                tbl_advanceissuedpending = resultSet.Tables[sheetName_withInvoice];
                if (tbl_advanceissuedpending == null)
                {
                    sheetName_withInvoice = "Advance Received InvoicePending";
                    tbl_advanceissuedpending = resultSet.Tables[sheetName_withInvoice];
                }
                // The amended advance sheet is tried under a second name that differs only by a
                // trailing space. A trailing space makes a different name to the table lookup.
                tbl_riwtinvoice = resultSet.Tables["Amendment_Advance payment"];
                if (tbl_riwtinvoice == null)
                {
                    tbl_riwtinvoice = resultSet.Tables["Amendment_Advance payment "];
                }
                sheetName_withoutInvoice = "Advance payment invoice Issued";
                tbl_advanceissued = resultSet.Tables[sheetName_withoutInvoice];
                if (tbl_advanceissued == null)
                {
                    sheetName_withoutInvoice = "Earlier Advance Invoice Issued";
                    tbl_advanceissued = resultSet.Tables[sheetName_withoutInvoice];
                }
                // isDocIssue and isexp record whether the DocumentIssued and hsn sheets exist.
                // They gate those sheets' headings, blank-row filters, document filling and the
                // HSN and document inserts. Both are set only on this outward path, so on the
                // inward path the HSN and document-issue tables stay empty and their
                // sheet-specific steps are skipped.
                if (resultSet.Tables["DocumentIssued"] != null)
                {
                    tbl_DocIssue = resultSet.Tables["DocumentIssued"];
                    isDocIssue = true;
                }
                if (resultSet.Tables["hsn"] != null)
                {
                    tbl_hsn = resultSet.Tables["hsn"];
                    isexp = true;
                }
                // The same isimpExemp flag gates the exempt heading, filter and filling below, so
                // the flag and this sheet are used together.
                if (isimpExemp)
                {
                    tbl_exemp = resultSet.Tables["exemp"];
                }
            }
            else if (SupplyType == "in")
            {
                // The inward sheets are loaded into the same variables as the outward advance
                // sheets. The later steps for tbl_riwtinvoice, tbl_advanceissued and
                // tbl_advanceissuedpending therefore handle different sheets in each direction.
                // Each of those three has two accepted sheet names, and the second is used only
                // when the first is absent.
                tbl_inward = resultSet.Tables["Inward_Supply"];
                tbl_amend = resultSet.Tables["Amendment_Inward_supply"];
                tbl_crdr_amend = resultSet.Tables["CRDR_Amendment"];
                tbl_crdr = resultSet.Tables["CRDRNOTE"];
                tbl_tcscredit = resultSet.Tables["TCS_Credit"];
                tbl_riwtinvoice = resultSet.Tables["ReverseCharge_withoutInvoice"];
                if (tbl_riwtinvoice == null)
                {
                    tbl_riwtinvoice = resultSet.Tables["AdvancePaid_withoutInvoice"];
                }
                tbl_advanceissued = resultSet.Tables["Amend_RCharge_withoutInvoice"];
                if (tbl_advanceissued == null)
                {
                    tbl_advanceissued = resultSet.Tables["Amend_AdvPaid_withoutInvoice"];
                }
                tbl_advanceissuedpending = resultSet.Tables["TaxPaid_ReverseCharge"];
                if (tbl_advanceissuedpending == null)
                {
                    tbl_advanceissuedpending = resultSet.Tables["Advance_Adjusted"];
                }
            }

            // headerRowCount is the number of leading rows treated as header. It is 3 by default
            // and 4 for .xlsx or .xlsm, and it goes back to 3 whenever ispprocessoledb is true,
            // whatever the extension. For example, a .xlsx file read with ispprocessoledb true
            // gives 3. The same count drives the voucher-date probe and the header-row removal
            // below.
            int headerRowCount = 3;

            if (fileExt == ".xlsx")
                headerRowCount = 4;

            if (fileExt == ".xlsm")
                headerRowCount = 4;
            if (ispprocessoledb == true)
                headerRowCount = 3;

            bool isPropinv = false;
            bool isVchData = false;
            bool isRateColumn = false, isExpectedDateColumn = false;

            // On the inward path, each column of the main sheet is checked in rows
            // headerRowCount-1 down to 0, skipping negative indexes, for a cell equal to "voucher
            // date" in any case. The first hit stops the scan. With headerRowCount 3 the rows
            // checked are 2, 1 and 0; with 4 they are 3 to 0. The first index is not
            // range-checked, so the sheet must have at least headerRowCount rows. isVchData
            // selects the inward layouts that carry vchDate.
            if (SupplyType == "in")
            {
                for (int iRow = 0; iRow < tbl_inward.Columns.Count; iRow++)
                {

                    if (tbl_inward.Rows[headerRowCount - 1][iRow].ToString().ToLower() == "Voucher date".ToLower())
                    {
                        isVchData = true;
                    }
                    if (isVchData == true) break;
                    if ((headerRowCount - 2) >= 0)
                    {
                        if (tbl_inward.Rows[headerRowCount - 2][iRow].ToString().ToLower() == "Voucher date".ToLower())
                        {
                            isVchData = true;
                        }
                    }
                    if (isVchData == true) break;
                    if ((headerRowCount - 3) >= 0)
                    {
                        if (tbl_inward.Rows[headerRowCount - 3][iRow].ToString().ToLower() == "Voucher date".ToLower())
                        {
                            isVchData = true;
                        }
                    }
                    if (isVchData == true) break;
                    if ((headerRowCount - 4) >= 0)
                    {
                        if (tbl_inward.Rows[headerRowCount - 4][iRow].ToString().ToLower() == "Voucher date".ToLower())
                        {
                            isVchData = true;
                        }
                    }
                    if (isVchData == true) break;

                }
            }

            // isPropinv is set when one of the first four rows holds a cell containing either
            // "shown in invoice" phrase, compared in lower case. Only columns from index 10 onward
            // are searched, so the phrase in an earlier column is ignored. The flag selects
            // layouts that name the four extra tax columns, and it later selects the
            // setPropionatevalues step. The probes run before header removal because they read the
            // header rows.
            isPropinv = false;
            for (int iRow = 10; iRow < tbl_inward.Columns.Count; iRow++)
            {
                if (tbl_inward.Rows.Count > 0)
                {
                    if (tbl_inward.Rows[0][iRow].ToString().ToLower().Contains("ITC shown in  Invoice".ToLower()) || tbl_inward.Rows[0][iRow].ToString().ToLower().Contains("Tax shown in invoice".ToLower()))
                    {
                        isPropinv = true;
                    }
                }
                if (isPropinv == true) break;
                if (tbl_inward.Rows.Count > 1)
                {
                    if (tbl_inward.Rows[1][iRow].ToString().ToLower().Contains("ITC shown in  Invoice".ToLower()) || tbl_inward.Rows[1][iRow].ToString().ToLower().Contains("Tax shown in invoice".ToLower()))
                    {
                        isPropinv = true;
                    }
                }

                if (isPropinv == true) break;
                if (tbl_inward.Rows.Count > 2)
                {
                    if (tbl_inward.Rows[2][iRow].ToString().ToLower().Contains("ITC shown in  Invoice".ToLower()) || tbl_inward.Rows[2][iRow].ToString().ToLower().Contains("Tax shown in invoice".ToLower()))
                    {
                        isPropinv = true;
                    }
                }

                if (isPropinv == true) break;
                if (tbl_inward.Rows.Count > 3)
                {
                    if (tbl_inward.Rows[3][iRow].ToString().ToLower().Contains("ITC shown in  Invoice".ToLower()) || tbl_inward.Rows[3][iRow].ToString().ToLower().Contains("Tax shown in invoice".ToLower()))
                    {
                        isPropinv = true;
                    }
                }

                if (isPropinv == true) break;
            }
            // isRateColumn looks only at row 0 of the note sheet, from column 10, for the
            // recipient-category caption. When it is found, the outward note heading lists include
            // a Reccat column. The inward note lists do not use this flag.
            isRateColumn = false;
            for (int iRow = 10; iRow < tbl_crdr.Columns.Count; iRow++)
            {
                if (tbl_crdr.Rows.Count > 0)
                {
                    if (tbl_crdr.Rows[0][iRow].ToString().ToLower().Contains("Select Receipient Category if different".ToLower()))
                    {
                        isRateColumn = true;
                    }
                }
                if (isRateColumn == true) break;
            }
            // isRateColumn1 checks rows 0 to 10 and columns 0 to 9 of the HSN sheet for a cell
            // that is exactly "rate" after trimming and lowering. The inner break leaves only the
            // column loop, and the test after it leaves the row loop. An empty HSN table, as on
            // the inward path, is never indexed because of the row-count test.
            bool isRateColumn1 = false;
            if (tbl_hsn != null)
            {
                for (int nn = 0; nn <= 10; nn++)
                {
                    if (tbl_hsn.Rows.Count > nn)
                    {
                        for (int mm = 0; mm < 10; mm++)
                        {
                            if (tbl_hsn.Rows[nn][mm].ToString().ToLower().Trim() == "Rate".ToLower())
                            {
                                isRateColumn1 = true;
                                break;
                            }
                        }
                    }
                    if (isRateColumn1 == true) break;
                }
            }

            // isExpectedDateColumn is set when one of the first four rows of the main sheet
            // contains the "Whether Covered u/s 9(5)" caption from column 10 on. On the outward
            // path it renames the main sheet's TaxPA column to Section9_5. In the non-proportional
            // note layout it also appends Section9_5, NameOfecom and GSTINecom to the heading.
            isExpectedDateColumn = false;
            for (int iRow = 10; iRow < tbl_inward.Columns.Count; iRow++)
            {
                if (tbl_inward.Rows.Count > 0)
                {
                    if (tbl_inward.Rows[0][iRow].ToString().ToLower().Contains("Whether Covered u/s 9(5)".ToLower()))
                    {
                        isExpectedDateColumn = true;
                    }
                }
                if (isExpectedDateColumn == true) break;
                if (tbl_inward.Rows.Count > 1)
                {
                    if (tbl_inward.Rows[1][iRow].ToString().ToLower().Contains("Whether Covered u/s 9(5)".ToLower()))
                    {
                        isExpectedDateColumn = true;
                    }
                }
                if (isExpectedDateColumn == true) break;
                if (tbl_inward.Rows.Count > 2)
                {
                    if (tbl_inward.Rows[2][iRow].ToString().ToLower().Contains("Whether Covered u/s 9(5)".ToLower()))
                    {
                        isExpectedDateColumn = true;
                    }
                }
                if (isExpectedDateColumn == true) break;
                if (tbl_inward.Rows.Count > 3)
                {
                    if (tbl_inward.Rows[3][iRow].ToString().ToLower().Contains("Whether Covered u/s 9(5)".ToLower()))
                    {
                        isExpectedDateColumn = true;
                    }
                }
                if (isExpectedDateColumn == true) break;
            }

            // Header rows are removed one at a time from the top of every table, headerRowCount
            // passes in all, after all the probes have read them. Each removal is guarded by a row
            // count, and most also by a null test; tbl_inward, tbl_crdr and tbl_hsn are not
            // null-tested. Example: with headerRowCount 4, a note sheet of 10 rows keeps 6.
            for (int ii = 1; ii <= headerRowCount; ii++)
            {
                if (tbl_inward.Rows.Count > 0)
                    tbl_inward.Rows.RemoveAt(0);

                if (tbl_amend != null && tbl_amend.Rows.Count > 0)
                    tbl_amend.Rows.RemoveAt(0);

                if (tbl_crdr.Rows.Count > 0)
                    tbl_crdr.Rows.RemoveAt(0);

                if (tbl_crdr_amend != null && tbl_crdr_amend.Rows.Count > 0)
                    tbl_crdr_amend.Rows.RemoveAt(0);

                if (tbl_tcscredit != null && tbl_tcscredit.Rows.Count > 0)
                    tbl_tcscredit.Rows.RemoveAt(0);

                if (tbl_advanceissuedpending != null && tbl_advanceissuedpending.Rows.Count > 0)
                    tbl_advanceissuedpending.Rows.RemoveAt(0);

                if (tbl_riwtinvoice != null && tbl_riwtinvoice.Rows.Count > 0)
                    tbl_riwtinvoice.Rows.RemoveAt(0);

                if (tbl_advanceissued != null && tbl_advanceissued.Rows.Count > 0)
                    tbl_advanceissued.Rows.RemoveAt(0);

                if (tbl_DocIssue != null && tbl_DocIssue.Rows.Count > 0)
                    tbl_DocIssue.Rows.RemoveAt(0);

                // The HSN sheet, like the exempt sheet below, loses one row fewer than the others,
                // only headerRowCount-1 rows. With headerRowCount 3 that is 2 rows, so one more of
                // its leading rows stays as data than in the other sheets.
                if (ii < headerRowCount && tbl_hsn.Rows.Count > 0)
                    tbl_hsn.Rows.RemoveAt(0);

                // The two GSTR4 tables lose their first headerRowCount-1 rows unconditionally. On
                // the last pass their top row is removed only if its first four cells read 1, 2, 3
                // and 4, a row numbering the columns; otherwise that row is kept as data. With
                // headerRowCount 4, rows one to three always go and the fourth goes only if it is
                // such a numbering row.
                if (tbl_tax_pa_sales.Rows.Count > 0)
                {
                    if (ii == headerRowCount)
                    {
                        if (tbl_tax_pa_sales.Rows[0][0].ToString() == "1" && tbl_tax_pa_sales.Rows[0][1].ToString() == "2" && tbl_tax_pa_sales.Rows[0][2].ToString() == "3" && tbl_tax_pa_sales.Rows[0][3].ToString() == "4")
                            tbl_tax_pa_sales.Rows.RemoveAt(0);
                    }
                    else
                        tbl_tax_pa_sales.Rows.RemoveAt(0);

                }
                if (tbl_amd_proporionate.Rows.Count > 0)
                {
                    if (ii == headerRowCount)
                    {
                        if (tbl_amd_proporionate.Rows[0][0].ToString() == "1" && tbl_amd_proporionate.Rows[0][1].ToString() == "2" && tbl_amd_proporionate.Rows[0][2].ToString() == "3" && tbl_amd_proporionate.Rows[0][3].ToString() == "4")
                            tbl_amd_proporionate.Rows.RemoveAt(0);
                    }
                    else
                        tbl_amd_proporionate.Rows.RemoveAt(0);
                }

                if (isimpExemp && tbl_exemp.Rows.Count > 0 && ii < headerRowCount)
                    tbl_exemp.Rows.RemoveAt(0);
            }

            this.writeinlog(logfile, "step :2 remove header rows " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));

            #region "change colun name"

            // Each heading list is passed to funSetTblHeading, and every later step reads cells by
            // the names in these lists. A name changed or dropped here breaks the validation
            // loops, row filters and bulk-copy mappings that use it. The layouts differ only by
            // optional columns, chosen from the flags the probes found.
            if (SupplyType == "out")
            {
                headingList = "";
                if (isPropinv == true)
                {
                    // In the proportional outward invoice layout, isOldinum puts oldInum where
                    // blnk would be, ahead of the four extra tax columns.
                    if (isOldinum == false)
                        headingList = "RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,TaxPA,PANo,PADate,NameOfecom,GSTINecom,BillDes,BillNo,BillDate,PortCode,Reccat,ItemType,blnk,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally";
                    else
                        headingList = "RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,TaxPA,PANo,PADate,NameOfecom,GSTINecom,BillDes,BillNo,BillDate,PortCode,Reccat,ItemType,oldInum,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally";
                    // When the codelist field is "1", every heading list gets a trailing
                    // codeno_lst name. None of the bulk-copy mappings in this method name that
                    // column.
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_inward, true);
                }
                else
                {
                    if (isOldinum == false)
                        headingList = "RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,TaxPA,PANo,PADate,NameOfecom,GSTINecom,BillDes,BillNo,BillDate,PortCode,Reccat,ItemType";
                    else
                        headingList = "RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,TaxPA,PANo,PADate,NameOfecom,GSTINecom,BillDes,BillNo,BillDate,PortCode,Reccat,ItemType,oldInum";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_inward, true);
                    // The non-proportional list stops at ItemType or oldInum, so the four extra
                    // tax columns are added here. Both outward layouts end with the same extra
                    // column names: after codeno_lst in this case and before it in the
                    // proportional one.
                    tbl_inward.Columns.Add("IGST_Tally");
                    tbl_inward.Columns.Add("CGST_Tally");
                    tbl_inward.Columns.Add("SGST_Tally");
                    tbl_inward.Columns.Add("Cess_Tally");

                }
                // The rename searches from column 10 onward for the first column called TaxPA in
                // any case, and renames only that one to Section9_5.
                if (isExpectedDateColumn == true)
                {
                    for (int jj = 10; jj < tbl_inward.Columns.Count; jj++)
                    {
                        if (tbl_inward.Columns[jj].ColumnName.ToString().ToLower() == "TaxPA".ToLower())
                        {
                            tbl_inward.Columns[jj].ColumnName = "Section9_5";
                            isExpectedDateColumn = true;
                            break;
                        }
                    }
                }
                // Amended invoices and amended notes have one fixed layout each, with no optional
                // column apart from codeno_lst. They are headed only when their sheets were found.
                if (tbl_amend != null)
                {
                    headingList = "";

                    headingList = "RecName,GSTIN,StateName,Pos,OrgInvNo,OrgInvDate,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,TaxPA,PANo,PADate,NameOfecom,GSTINecom,BillDes,BillNo,BillDate,PortCode,Reccat,ItemType";

                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_amend, true);
                }
                if (tbl_crdr_amend != null)
                {
                    headingList = "";
                    headingList = "RecName,GSTIN,StateName,Pos,NoteType,org_nt_num,org_nt_dt,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInum,Orgidt,InvTaxValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_crdr_amend, true);
                }
                // Outward note layouts combine three choices. isPropinv decides whether the four
                // extra tax columns are listed, isRateColumn adds Reccat, and isOldinum adds
                // oldinum before the extra tax columns. The lists must match the sheet's actual
                // column order for the names to fall on the right cells.
                if (isPropinv == true)
                {
                    headingList = "";
                    if (isRateColumn)
                    {
                        if (isOldinum == true)
                        {
                            headingList = "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,Reccat,oldinum,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally";
                        }
                        else
                        {
                            headingList = "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,Reccat,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally";
                        }
                    }
                    else
                    {
                        if (isOldinum == true)
                            headingList = "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,oldinum,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally";
                        else
                            headingList = "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally";
                    }


                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_crdr, true);
                    headingList = "";
                    // In the proportional outward layout, the pending and issued advance sheets
                    // name the four extra tax columns in their lists. The amended advance sheet,
                    // tbl_riwtinvoice, gets them in neither outward layout.
                    headingList = "RecName,GSTIN,StateName,Pos,DocNo,DocDate,HSN,HSNServ_Name,Qty,Unit,AdvAmt,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_advanceissuedpending, true);
                    headingList = "";
                    headingList = "RecName,GSTIN,StateName,Pos,OrgDocNo,OrgDocDate,DocNo,DocDate,HSN,HSNServ_Name,Qty,Unit,AdvAmt,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    if (tbl_riwtinvoice != null)
                    {
                        funSetTblHeading(headingList, ref tbl_riwtinvoice, true);
                    }
                    headingList = "";
                    headingList = "RecName,GSTIN,StateName,Pos,InvNo,InvDate,DocNo,DocDate,HSN,HSNServ_Name,AdvAmt,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_advanceissued, true);
                }
                else
                {
                    headingList = "";

                    if (isRateColumn == true)
                    {
                        if (isOldinum == true)
                        {
                            headingList = "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,Reccat,oldinum";
                        }
                        else
                        {
                            headingList = "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,Reccat";
                        }
                    }
                    else
                    {
                        // Without the recipient-category column, Reccat is still listed when
                        // isOldinum and the CSV flag field tested here are both true. With
                        // isOldinum alone, the list goes from PreGST straight to oldinum.
                        if (isOldinum == true && isClearTaxCSV)
                            headingList = "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,Reccat,oldinum";

                        else if (isOldinum == true)
                            headingList = "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,oldinum";

                        else
                            headingList = "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST";
                    }

                    // The three names are appended after the last note column (PreGST, Reccat or
                    // oldinum) and before codeno_lst. This happens only in the non-proportional
                    // outward note layout.
                    if (isExpectedDateColumn)
                    {
                        headingList = headingList + ",Section9_5,NameOfecom,GSTINecom";
                    }
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_crdr, true);
                    headingList = "";
                    headingList = "RecName,GSTIN,StateName,Pos,DocNo,DocDate,HSN,HSNServ_Name,Qty,Unit,AdvAmt,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_advanceissuedpending, true);
                    headingList = "";
                    headingList = "RecName,GSTIN,StateName,Pos,OrgDocNo,OrgDocDate,DocNo,DocDate,HSN,HSNServ_Name,Qty,Unit,AdvAmt,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    if (tbl_riwtinvoice != null)
                    {
                        funSetTblHeading(headingList, ref tbl_riwtinvoice, true);
                    }
                    headingList = "";
                    headingList = "RecName,GSTIN,StateName,Pos,InvNo,InvDate,DocNo,DocDate,HSN,HSNServ_Name,AdvAmt,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_advanceissued, true);

                    // These Columns.Add calls give the non-proportional layout the same four extra
                    // columns that the proportional lists name, for the note sheet and both
                    // advance sheets. tbl_advanceissuedpending and tbl_advanceissued are not
                    // null-tested here, so one of each pair of sheet names must have been found.
                    tbl_crdr.Columns.Add("IGST_Tally");
                    tbl_crdr.Columns.Add("CGST_Tally");
                    tbl_crdr.Columns.Add("SGST_Tally");
                    tbl_crdr.Columns.Add("Cess_Tally");

                    tbl_advanceissuedpending.Columns.Add("IGST_Tally");
                    tbl_advanceissuedpending.Columns.Add("CGST_Tally");
                    tbl_advanceissuedpending.Columns.Add("SGST_Tally");
                    tbl_advanceissuedpending.Columns.Add("Cess_Tally");

                    tbl_advanceissued.Columns.Add("IGST_Tally");
                    tbl_advanceissued.Columns.Add("CGST_Tally");
                    tbl_advanceissued.Columns.Add("SGST_Tally");
                    tbl_advanceissued.Columns.Add("Cess_Tally");
                }
                // The document-issue sheet gets six names ending with netissued. The expression
                // filter for non-xlsx files tests only the first five, so a row filled only in
                // netissued does not satisfy that expression.
                if (isDocIssue)
                {
                    headingList = "";
                    headingList = "naturofdocNM,srfrom,srto,totno,cancelled,netissued";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_DocIssue, true);
                }
                // With a rate header found in the HSN sheet the list has eleven names; otherwise
                // it has ten. The xlsx blank-row list further down names the ten shared columns
                // and not rate.
                if (isexp)
                {
                    headingList = "";
                    if (isRateColumn1 == true)
                    {
                        headingList = "hsn_sc,desc,ItemUnit,qty,val,rate,txval,iamt,camt,samt,CessAmt";
                    }
                    else
                    {
                        headingList = "hsn_sc,desc,ItemUnit,qty,val,txval,iamt,camt,samt,CessAmt";
                    }

                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_hsn, true);
                }
                if (isimpExemp)
                {
                    headingList = "";
                    // The exempt sheet has four columns. Its blank-row tests use only the three
                    // amount columns, so a row holding just a description does not count for them.
                    headingList = "Desc,nilrate,exmpt,nongst";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_exemp, true);
                }

                // Blank rows are filtered in one of two ways by file type. For .xlsx and .xlsm,
                // funSetRowFilter_Index_Mandatory1 gets the key column names as a plain list. For
                // every other extension, funSetRowFilter_Index_Mandatory2 gets a filter expression
                // over mostly the same columns. Both run after the headings are set because they
                // use the new names.
                if (fileExt == ".xlsx" || fileExt == ".xlsm")
                {
                    funSetRowFilter_Index_Mandatory1(ref tbl_inward, "RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,InvTaxValue");
                    if (tbl_amend != null)
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_amend, "RecName,GSTIN,StateName,Pos,OrgInvNo,OrgInvDate,InvNo,InvDate,InvValue,HSN,InvTaxValue");
                    }
                    funSetRowFilter_Index_Mandatory1(ref tbl_crdr, "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN");
                    if (tbl_crdr_amend != null)
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_crdr_amend, "RecName,GSTIN,StateName,Pos,NoteType,org_nt_num,org_nt_dt,NoteNo,NoteDate,ReasonNote,HSN");
                    }
                    funSetRowFilter_Index_Mandatory1(ref tbl_advanceissuedpending, "RecName,GSTIN,StateName,Pos,DocNo,DocDate,Qty,HSN,AdvAmt");
                    if (tbl_riwtinvoice != null)
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_riwtinvoice, "RecName,GSTIN,StateName,Pos,OrgDocNo,OrgDocDate,DocNo,DocDate,Qty,HSN,AdvAmt");
                    }
                    funSetRowFilter_Index_Mandatory1(ref tbl_advanceissued, "RecName,GSTIN,StateName,Pos,InvNo,InvDate,DocNo,DocDate,HSN,AdvAmt");
                    if (isDocIssue)
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_DocIssue, "naturofdocNM,srfrom,srto,totno,cancelled,netissued");
                    }
                    if (isexp)
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_hsn, "hsn_sc,desc,ItemUnit,qty,val,txval,iamt,camt,samt,CessAmt");
                    }
                    if (isimpExemp)
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_exemp, "nilrate,exmpt,nongst");
                    }
                }
                else
                {
                    // Each expression is an OR of tests of the form column <> '', so it is true
                    // for a row where at least one named column holds a non-empty string. It is
                    // false only when every one of those columns is empty.
                    funSetRowFilter_Index_Mandatory2(ref tbl_inward, "RecName <>'' or GSTIN<>'' or StateName<>'' or Pos<>'' or InvNo<>'' or  InvDate<>'' or InvValue<>'' or HSN <>'' or InvTaxValue <> ''");
                    if (tbl_amend != null)
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl_amend, "RecName <>'' or GSTIN<>'' or StateName<>'' or Pos<>'' or OrgInvNo<>'' or  OrgInvDate<>'' or InvNo<>'' or  InvDate<>'' or InvValue<>'' or HSN<>'' or InvTaxValue <> ''");
                    }
                    funSetRowFilter_Index_Mandatory2(ref tbl_crdr, "RecName <>'' or GSTIN<>'' or StateName<>'' or NoteType<>'' or NoteNo<>'' or  NoteDate<>'' or ReasonNote<>'' or HSN<>''");
                    if (tbl_crdr_amend != null)
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl_crdr_amend, "RecName <>'' or GSTIN<>'' or StateName<>'' or NoteType<>'' or org_nt_num<>'' or  org_nt_dt<>'' or NoteNo<>'' or  NoteDate<>'' or ReasonNote<>'' or HSN<>''");
                    }
                    funSetRowFilter_Index_Mandatory2(ref tbl_advanceissuedpending, "RecName <>'' or GSTIN<>'' or StateName<>'' or DocNo<>'' or  DocDate<>'' or Qty<>'' or HSN<>'' or AdvAmt <> ''");
                    if (tbl_riwtinvoice != null)
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl_riwtinvoice, "RecName <>'' or GSTIN<>'' or StateName<>'' or OrgDocNo<>'' or  OrgDocDate<>'' or DocNo<>'' or  DocDate<>'' or Qty<>'' or HSN<>'' or AdvAmt <> ''");
                    }
                    funSetRowFilter_Index_Mandatory2(ref tbl_advanceissued, "RecName <>'' or GSTIN <>'' or StateName <>'' or InvNo <>'' or InvDate <>'' or DocNo <>'' or DocDate <>'' or HSN <>'' or AdvAmt <> ''");
                    if (isDocIssue)
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl_DocIssue, "naturofdocNM <>'' or srfrom <>'' or srto <>'' or totno <>'' or cancelled <>''");
                    }
                    if (isexp)
                    {
                        // desc is written in brackets because DESC is a reserved word in the
                        // DataColumn expression syntax; without the brackets the expression would
                        // not parse.
                        funSetRowFilter_Index_Mandatory2(ref tbl_hsn, "hsn_sc <>'' or [desc] <>'' or ItemUnit <>'' or qty <>'' or val <>'' or txval <>'' or iamt <>'' or camt <>'' or samt <>'' or CessAmt <>''");
                    }
                    if (isimpExemp)
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl_exemp, "nilrate <>'' or exmpt <>'' or nongst <>''");
                    }
                }

            }
            else if (SupplyType == "in")
            {
                // For inward imports from period 21 on, isPropinv is forced to false. The inward
                // lists without the extra tax columns are then used, and setPropionatevalues is
                // not called for inward data later. The outward path keeps the flag as probed.
                if (Convert.ToInt16(Period) >= 21)
                {
                    isPropinv = false;
                }
                headingList = "";
                if (isPropinv == true)
                {
                    // Inward invoice layouts differ by isPropinv and isVchData. When the
                    // voucher-date header was found, vchDate is appended after ItemType. Only the
                    // non-proportional lists end with BillNo and BillDate.
                    if (isVchData == false)
                        headingList = "RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,eligibilitytype,igstavbl,cgstavbl,sgstavbl,cessavbl,PortCode,Reccat,ItemType,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally";
                    else
                        headingList = "RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,eligibilitytype,igstavbl,cgstavbl,sgstavbl,cessavbl,PortCode,Reccat,ItemType,vchDate";

                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_inward, true);
                }
                else
                {
                    if (isVchData == false)
                        headingList = "RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,eligibilitytype,igstavbl,cgstavbl,sgstavbl,cessavbl,PortCode,Reccat,ItemType,BillNo,BillDate";
                    else
                        headingList = "RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,eligibilitytype,igstavbl,cgstavbl,sgstavbl,cessavbl,PortCode,Reccat,ItemType,vchDate,BillNo,BillDate";

                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_inward, true);
                    tbl_inward.Columns.Add("IGST_Tally");
                    tbl_inward.Columns.Add("CGST_Tally");
                    tbl_inward.Columns.Add("SGST_Tally");
                    tbl_inward.Columns.Add("Cess_Tally");
                }
                if (tbl_amend != null)
                {
                    headingList = "";

                    headingList = "RecName,GSTIN,StateName,Pos,OrgInvNo,OrgInvDate,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,eligibilitytype,igstavbl,cgstavbl,sgstavbl,cessavbl,PortCode,Reccat,ItemType";

                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_amend, true);
                }

                // These checks make BillNo and BillDate exist in every inward layout. The
                // proportional lists do not name them, so there they are added at the end here.
                if (tbl_inward.Columns.Contains("BillNo") == false)
                {
                    tbl_inward.Columns.Add("BillNo");
                }
                if (tbl_inward.Columns.Contains("BillDate") == false)
                {
                    tbl_inward.Columns.Add("BillDate");
                }

                if (isPropinv == true)
                {
                    headingList = "";
                    headingList = "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally";


                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_crdr, true);
                    headingList = "";
                    headingList = "RecName,GSTIN,MerchantId,InvValue,InvTaxValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_tcscredit, true);
                    headingList = "";
                    headingList = "RecName,GSTIN,StateName,Pos,DocNo,DocDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    if (tbl_riwtinvoice != null)
                    {
                        funSetTblHeading(headingList, ref tbl_riwtinvoice, true);
                    }
                }
                else
                {
                    headingList = "";
                    headingList = "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST";

                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_crdr, true);
                    headingList = "";
                    headingList = "RecName,GSTIN,MerchantId,InvValue,InvTaxValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    funSetTblHeading(headingList, ref tbl_tcscredit, true);
                    headingList = "";
                    headingList = "RecName,GSTIN,StateName,Pos,DocNo,DocDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt";
                    if (codelist == "1")
                    {
                        headingList = headingList + ",codeno_lst";
                    }
                    if (tbl_riwtinvoice != null)
                    {
                        funSetTblHeading(headingList, ref tbl_riwtinvoice, true);
                    }

                    tbl_crdr.Columns.Add("IGST_Tally");
                    tbl_crdr.Columns.Add("CGST_Tally");
                    tbl_crdr.Columns.Add("SGST_Tally");
                    tbl_crdr.Columns.Add("Cess_Tally");

                    tbl_tcscredit.Columns.Add("IGST_Tally");
                    tbl_tcscredit.Columns.Add("CGST_Tally");
                    tbl_tcscredit.Columns.Add("SGST_Tally");
                    tbl_tcscredit.Columns.Add("Cess_Tally");
                    if (tbl_riwtinvoice != null)
                    {
                        tbl_riwtinvoice.Columns.Add("IGST_Tally");
                        tbl_riwtinvoice.Columns.Add("CGST_Tally");
                        tbl_riwtinvoice.Columns.Add("SGST_Tally");
                        tbl_riwtinvoice.Columns.Add("Cess_Tally");
                    }

                }

                // The inward amended-note, amended advance and pending advance sheets have one
                // layout each. Apart from the amended-note sheet, these lists get neither
                // codeno_lst nor the extra tax columns. tbl_advanceissued and
                // tbl_advanceissuedpending are used without a null test, so one name of each pair
                // must be present in the workbook.
                if (tbl_crdr_amend != null)
                {
                    funSetTblHeading("RecName,GSTIN,StateName,Pos,NoteType,org_nt_num,org_nt_dt,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInum,Orgidt,InvTaxValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST", ref tbl_crdr_amend, true);
                }
                funSetTblHeading("RecName,GSTIN,StateName,Pos,OrgDocNo,OrgDocDate,DocNo,DocDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt", ref tbl_advanceissued, true);

                funSetTblHeading("RecName,GSTIN,StateName,Pos,InvNo,InvDate,DocNo,DocDate,HSN,HSNServ_Name,AdvAmt,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt", ref tbl_advanceissuedpending, true);

                // The GSTR4 tables are renamed only here, on the inward path, and only when rows
                // remain after header removal. Their blank-row filters below use the same
                // row-count test.
                if (tbl_tax_pa_sales.Rows.Count > 0)
                {
                    funSetTblHeading("rate,InvTaxValue,CGST_Amt,SGST_Amt", ref tbl_tax_pa_sales, true);
                }
                if (tbl_amd_proporionate.Rows.Count > 0)
                {
                    funSetTblHeading("amdYear,Quarter,rate,OriginalTurnover,RevisedTurnover,CGST_Amt,CGST_RevAmt,SGST_Amt,SGST_RevAmt", ref tbl_amd_proporionate, true);
                }
                if (fileExt == ".xlsx" || fileExt == ".xlsm")
                {
                    funSetRowFilter_Index_Mandatory1(ref tbl_inward, "RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,InvTaxValue");
                    if (tbl_amend != null)
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_amend, "RecName,GSTIN,StateName,Pos,OrgInvNo,OrgInvDate,InvNo,InvDate,InvValue,HSN,InvTaxValue");
                    }
                    funSetRowFilter_Index_Mandatory1(ref tbl_crdr, "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN");
                    if (tbl_crdr_amend != null)
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_crdr_amend, "RecName,GSTIN,StateName,Pos,NoteType,org_nt_num,org_nt_dt,NoteNo,NoteDate,ReasonNote,HSN");
                    }
                    funSetRowFilter_Index_Mandatory1(ref tbl_tcscredit, "GSTIN,MerchantId,InvValue,InvTaxValue");
                    if (tbl_riwtinvoice != null)
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_riwtinvoice, "RecName,GSTIN,StateName,DocNo,DocDate,Qty,HSN,InvTaxValue");
                    }
                    funSetRowFilter_Index_Mandatory1(ref tbl_advanceissued, "RecName,GSTIN,StateName,OrgDocNo,OrgDocDate,DocNo,DocDate,Qty,HSN,InvTaxValue");
                    funSetRowFilter_Index_Mandatory1(ref tbl_advanceissuedpending, "RecName,GSTIN,StateName,InvNo,InvDate,DocNo,DocDate,HSN,AdvAmt");
                    if (tbl_tax_pa_sales.Rows.Count > 0)
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_tax_pa_sales, "rate,InvTaxValue,CGST_Amt,SGST_Amt");
                    }
                    if (tbl_amd_proporionate.Rows.Count > 0)
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_amd_proporionate, "amdYear,Quarter");
                    }
                }
                else
                {
                    funSetRowFilter_Index_Mandatory2(ref tbl_inward, "RecName <>'' or GSTIN<>'' or StateName<>'' or Pos<>'' or InvNo<>'' or  InvDate<>'' or InvValue<>'' or HSN <>'' or InvTaxValue <> ''");
                    if (tbl_amend != null)
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl_amend, "RecName <>'' or GSTIN<>'' or StateName<>'' or Pos<>'' or OrgInvNo<>'' or  OrgInvDate<>'' or InvNo<>'' or  InvDate<>'' or InvValue<>'' or HSN<>'' or InvTaxValue <> ''");
                    }
                    funSetRowFilter_Index_Mandatory2(ref tbl_crdr, "RecName <>'' or GSTIN<>'' or StateName<>'' or NoteType<>'' or NoteNo<>'' or  NoteDate<>'' or ReasonNote<>'' or HSN<>''");
                    if (tbl_crdr_amend != null)
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl_crdr_amend, "RecName <>'' or GSTIN<>'' or StateName<>'' or NoteType<>'' or org_nt_num<>'' or  org_nt_dt<>'' or NoteNo<>'' or  NoteDate<>'' or ReasonNote<>'' or HSN<>''");
                    }
                    funSetRowFilter_Index_Mandatory2(ref tbl_tcscredit, "GSTIN <>'' or MerchantId <>'' or InvValue <>'' or InvTaxValue <>''");
                    if (tbl_riwtinvoice != null)
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl_riwtinvoice, "RecName <>'' or GSTIN<>'' or StateName<>'' or DocNo<>'' or  DocDate<>'' or Qty<>'' or HSN<>'' or InvTaxValue <> ''");
                    }
                    funSetRowFilter_Index_Mandatory2(ref tbl_advanceissued, "RecName <>'' or GSTIN<>'' or StateName<>'' or OrgDocNo<>'' or  OrgDocDate<>'' or DocNo<>'' or  DocDate<>'' or Qty<>'' or HSN<>'' or InvTaxValue <> ''");
                    funSetRowFilter_Index_Mandatory2(ref tbl_advanceissuedpending, "RecName <>'' or GSTIN <>'' or StateName <>'' or InvNo <>'' or InvDate <>'' or DocNo <>'' or DocDate <>'' or HSN <>'' or AdvAmt <> ''");
                    if (tbl_tax_pa_sales.Rows.Count > 0)
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl_tax_pa_sales, "rate <>'' or InvTaxValue <>'' or CGST_Amt <>'' or SGST_Amt <>''");
                    }
                    if (tbl_amd_proporionate.Rows.Count > 0)
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl_amd_proporionate, "amdYear <>'' or Quarter <>''");
                    }
                }
            }


            this.writeinlog(logfile, "step :3 remove blank rows " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));

            #endregion


            // A BranchId column is added to six tables, and each row loop below fills it from
            // _BranchId. The advance and TCS bulk-copy mappings do not include BranchId, so it
            // does not reach those tempdb tables.
            if (tbl_riwtinvoice != null)
                tbl_riwtinvoice.Columns.Add("BranchId");
            if (tbl_tcscredit != null)
                tbl_tcscredit.Columns.Add("BranchId");
            if (tbl_advanceissuedpending != null)
                tbl_advanceissuedpending.Columns.Add("BranchId");
            if (tbl_advanceissued != null)
                tbl_advanceissued.Columns.Add("BranchId");
            if (tbl_DocIssue != null)
                tbl_DocIssue.Columns.Add("BranchId");
            if (tbl_hsn != null)
                tbl_hsn.Columns.Add("BranchId");

            System.Data.DataView dv_getrows = new DataView();
            string clientStateCode = "", clientGst_StateName = "";
            // Despite its name, clientStateCode holds the client's full GSTIN as returned by
            // GetClientDetailDro. Only its first two characters are turned into a state name, and
            // only when it is longer than two characters; otherwise clientGst_StateName stays
            // empty. The full value is later passed to the filling methods and written as the
            // first line of the error header.
            clientStateCode = new EvraNia.Coffice().GetClientDetailDro("Name", codeNo, 0)["GSTIN"].ToString();
            clientGst_StateName = "";
            if (clientStateCode.Length > 2)
            {
                clientGst_StateName = getgststatenamebycode(clientStateCode.ToString().Substring(0, 2), year);
            }
            #region "tcs,riwt"
            // rowindxadd numbers rows for error messages. It starts at 5 for the first data row of
            // each sheet and is reset to 5 before each loop. The duplicate check later turns a
            // zero-based table index into the same numbering by adding 5, so index 0 is reported
            // as row 5.
            long rowindxadd = 5;
            if (SupplyType == "in")
            {
                // Each TCS credit row is stamped with client, year, period, row number and
                // direction. Its two values and six GST rate and amount cells are replaced by
                // checkDec's results, and only its GSTIN is validated. This layout has no Cess
                // columns.
                foreach (DataRow dr in tbl_tcscredit.Rows)
                {
                    dr["Client_Id"] = codeNo;
                    dr["FinYear"] = year;
                    dr["Period"] = Period;
                    dr["RowIndex"] = rowindxadd.ToString();
                    dr["supplytype"] = SupplyType;

                    dr["InvValue"] = checkDec(dr["InvValue"].ToString());
                    dr["InvTaxValue"] = checkDec(dr["InvTaxValue"].ToString());

                    if (!isvalidGSTIN(dr["GSTIN"].ToString().Trim()))
                    {
                        inserterror("Advance Adjusted", strGstinMsg, "GSTIN", rowindxadd, dr);
                    }

                    dr["IGST_Rate"] = checkDec(dr["IGST_Rate"].ToString());
                    dr["IGST_Amt"] = checkDec(dr["IGST_Amt"].ToString());
                    dr["CGST_Rate"] = checkDec(dr["CGST_Rate"].ToString());
                    dr["CGST_Amt"] = checkDec(dr["CGST_Amt"].ToString());
                    dr["SGST_Rate"] = checkDec(dr["SGST_Rate"].ToString());
                    dr["SGST_Amt"] = checkDec(dr["SGST_Amt"].ToString());
                    dr["BranchId"] = _BranchId;
                    rowindxadd++;
                    // Writing a single space and flushing after every row sends output through the
                    // HTTP response while the import runs. Like the MapPath calls above, this
                    // needs a live HttpContext.
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                }
                // AcceptChanges commits the edits made in the loop, so every row is in the
                // Unchanged state when the table is later pruned and bulk copied.
                tbl_tcscredit.AcceptChanges();
                rowindxadd = 5;
                if (tbl_riwtinvoice != null)
                {
                    foreach (DataRow dr in tbl_riwtinvoice.Rows)
                    {
                        dr["Client_Id"] = codeNo;
                        dr["FinYear"] = year;
                        dr["Period"] = Period;
                        dr["RowIndex"] = rowindxadd.ToString();
                        dr["supplytype"] = SupplyType;
                        dr["DocDate"] = checkDate(dr["DocDate"].ToString());
                        // The DataRow indexer yields DBNull for an empty cell, and
                        // DBNull.ToString() is an empty string. These lines therefore turn such
                        // cells into empty strings, which the Trim tests below depend on.
                        dr["Unit"] = dr["Unit"]?.ToString() + "";
                        dr["HSN"] = dr["HSN"]?.ToString() + "";

                        // When _isNotAutoHSN is 0, a non-blank Unit is replaced by what
                        // GetUnitValueByText finds for it in unt_xl. The result is written back
                        // before it is tested, so an unknown unit both records an error and leaves
                        // the cell empty.
                        if (_isNotAutoHSN == 0)
                        {
                            if (dr["Unit"].ToString().Trim() != "")
                            {
                                string isunitFound = GetUnitValueByText(unt_xl, dr["Unit"]?.ToString() ?? "");
                                dr["Unit"] = isunitFound.Trim();
                                if (isunitFound == "")
                                {
                                    inserterror("AdvancePaid_withoutInvoice", "Please enter correct Unit", "Unit", rowindxadd, dr);
                                }

                            }
                        }
                        dr["StateName"] = dr["StateName"]?.ToString() ?? "";

                        // On the inward path, a blank StateName is filled from the state for the
                        // first two characters of the row's GSTIN. A blank Pos is filled from the
                        // client's own state. These defaults are applied before the lookups below,
                        // so they pass through the same validation as typed values.
                        if (SupplyType == "in")
                        {
                            if (dr["StateName"].ToString().Trim() == "" && dr["GSTIN"].ToString().Length > 2)
                            {
                                dr["StateName"] = getgststatenamebycode(dr["GSTIN"].ToString().Substring(0, 2), year);
                            }
                            if (dr["Pos"].ToString().Trim() == "")
                            {
                                dr["Pos"] = clientGst_StateName;
                            }
                        }
                        // An empty result from getgststatebyName counts as not found: it records
                        // an error and leaves the cell as typed. Otherwise the cell becomes the
                        // text before the first tilde. For a result "A~B" the cell becomes "A",
                        // and a result without a tilde is kept whole.
                        if (dr["StateName"].ToString().Trim() != "")
                        {
                            string isStatefound = getgststatebyName(dr["StateName"].ToString(), year);
                            if (isStatefound == "")
                            {
                                inserterror("AdvancePaid_withoutInvoice", "Please enter correct State", "State", rowindxadd, dr);
                            }
                            else
                            {
                                dr["StateName"] = isStatefound.Split(new char[] { '~' })[0];
                            }
                        }
                        dr["Pos"] = dr["Pos"]?.ToString() ?? "";
                        if (dr["Pos"].ToString().Trim() != "")
                        {
                            string isPosfound = getgststatebyName(dr["Pos"].ToString(), year);
                            if (isPosfound == "")
                            {
                                inserterror("AdvancePaid_withoutInvoice", "Please enter correct Pos", "Pos", rowindxadd, dr);
                            }
                            else
                            {
                                dr["Pos"] = isPosfound.Split(new char[] { '~' })[0];
                            }
                        }
                        // After the lookups, a Pos that is still blank takes the StateName value,
                        // which is already normalised if its lookup succeeded. The "Please enter
                        // Pos" error is recorded only when both are blank. On the inward path this
                        // fallback matters only when the client's state was empty, because Pos was
                        // filled from it above.
                        if (dr["Pos"].ToString().Trim() == "")
                        {
                            dr["Pos"] = dr["StateName"];
                        }

                        if (dr["Pos"].ToString().Trim() == "")
                        {
                            inserterror("AdvancePaid_withoutInvoice", "Please enter Pos", "Pos", rowindxadd, dr);
                        }
                        // HSN values G and S, in any case, are kept as typed. Any other non-blank
                        // value has every match of the regexAmount pattern removed.
                        if (dr["HSN"].ToString().Trim() != "" && dr["HSN"].ToString().Trim().ToUpper() != "G" && dr["HSN"].ToString().Trim().ToUpper() != "S")
                        {
                            dr["HSN"] = System.Text.RegularExpressions.Regex.Replace(dr["HSN"]?.ToString() ?? "", regexAmount, "");
                        }
                        if (!isvalidGSTIN(dr["GSTIN"].ToString().Trim()))
                        {
                            inserterror("AdvancePaid_withoutInvoice", strGstinMsg, "GSTIN", rowindxadd, dr);
                        }

                        // Numeric cells are overwritten with checkDec's result. The checks below
                        // call checkDec again on that stored result, not on the original text.
                        dr["Qty"] = checkDec(dr["Qty"].ToString());
                        dr["IGST_Rate"] = checkDec(dr["IGST_Rate"].ToString());
                        dr["IGST_Amt"] = checkDec(dr["IGST_Amt"].ToString());
                        dr["CGST_Rate"] = checkDec(dr["CGST_Rate"].ToString());
                        dr["CGST_Amt"] = checkDec(dr["CGST_Amt"].ToString());
                        dr["SGST_Rate"] = checkDec(dr["SGST_Rate"].ToString());
                        dr["SGST_Amt"] = checkDec(dr["SGST_Amt"].ToString());
                        dr["Cess_Rate"] = checkDec(dr["Cess_Rate"].ToString());
                        dr["Cess_Amt"] = checkDec(dr["Cess_Amt"].ToString());
                        dr["InvValue"] = checkDec(dr["InvValue"].ToString());
                        dr["InvTaxValue"] = checkDec(dr["InvTaxValue"].ToString());

                        // On this inward sheet the "Amount of advance" error tests InvTaxValue,
                        // because the layout has no AdvAmt column. A value of zero or below is
                        // rejected.
                        if (checkDec(dr["InvTaxValue"].ToString()) <= 0)
                        {
                            inserterror("AdvancePaid_withoutInvoice", "Please enter Amount of advance", "Amount of advance", rowindxadd, dr);
                        }

                        // IGST rates are passed to isRateFound with 1 as the second argument, CGST
                        // and SGST rates with 0. Each failed check records its own error, so one
                        // row can produce several errors in the same pass.
                        if (!isRateFound(checkDec(dr["IGST_Rate"].ToString()), 1))
                        {
                            inserterror("AdvancePaid_withoutInvoice", "Please enter correct IGST Rate", "IGST Rate", rowindxadd, dr);
                        }

                        if (!isRateFound(checkDec(dr["CGST_Rate"].ToString()), 0))
                        {
                            inserterror("AdvancePaid_withoutInvoice", "Please enter correct CGST Rate", "CGST Rate", rowindxadd, dr);
                        }

                        if (!isRateFound(checkDec(dr["SGST_Rate"].ToString()), 0))
                        {
                            inserterror("AdvancePaid_withoutInvoice", "Please enter correct SGST Rate", "SGST Rate", rowindxadd, dr);
                        }
                        dr["BranchId"] = _BranchId;
                        rowindxadd++;
                        HttpContext.Current.Response.Write(" ");
                        HttpContext.Current.Response.Flush();
                    }
                    tbl_riwtinvoice.AcceptChanges();
                }
                rowindxadd = 5;
                // The inward amended advance sheet converts DocDate and OrgDocDate through
                // checkDate and gets the same unit, state, Pos, HSN and GSTIN handling as above.
                // Here a blank StateName is also an error. Its amounts and rates are normalised by
                // checkDec without amount or rate checks.
                foreach (DataRow dr in tbl_advanceissued.Rows)
                {
                    dr["Client_Id"] = codeNo;
                    dr["FinYear"] = year;
                    dr["Period"] = Period;
                    dr["RowIndex"] = rowindxadd.ToString();
                    dr["supplytype"] = SupplyType;
                    dr["DocDate"] = checkDate(dr["DocDate"].ToString());
                    dr["OrgDocDate"] = checkDate(dr["OrgDocDate"].ToString());
                    dr["Unit"] = dr["Unit"]?.ToString() + "";
                    dr["HSN"] = dr["HSN"]?.ToString() + "";
                    if (_isNotAutoHSN == 0)
                    {
                        if (dr["Unit"].ToString().Trim() != "")
                        {
                            string isunitFound = GetUnitValueByText(unt_xl, dr["Unit"]?.ToString() ?? "");
                            dr["Unit"] = isunitFound;
                            if (isunitFound == "")
                            {
                                inserterror("Amend_RCharge_withoutInvoice", "Please enter correct Unit", "Unit", rowindxadd, dr);
                            }

                        }
                    }

                    dr["StateName"] = dr["StateName"]?.ToString() ?? "";


                    if (SupplyType == "in")
                    {
                        if (dr["StateName"].ToString().Trim() == "" && dr["GSTIN"].ToString().Length > 2)
                        {
                            dr["StateName"] = getgststatenamebycode(dr["GSTIN"].ToString().Substring(0, 2), year);
                        }
                        if (dr["Pos"].ToString().Trim() == "")
                        {
                            dr["Pos"] = clientGst_StateName;
                        }
                    }
                    if (dr["StateName"].ToString().Trim() != "")
                    {
                        string isStatefound = getgststatebyName(dr["StateName"].ToString(), year);
                        if (isStatefound == "")
                        {
                            inserterror("Amend_RCharge_withoutInvoice", "Please enter correct State", "State", rowindxadd, dr);
                        }
                        else
                        {
                            dr["StateName"] = isStatefound.Split(new char[] { '~' })[0];
                        }
                    }

                    dr["Pos"] = dr["Pos"]?.ToString() ?? "";

                    if (dr["Pos"].ToString().Trim() != "")
                    {
                        string isPosfound = getgststatebyName(dr["Pos"].ToString(), year);
                        if (isPosfound == "")
                        {
                            inserterror("Amend_RCharge_withoutInvoice", "Please enter correct Pos", "Pos", rowindxadd, dr);
                        }
                        else
                        {
                            dr["Pos"] = isPosfound.Split(new char[] { '~' })[0];
                        }
                    }
                    if (dr["Pos"].ToString().Trim() == "")
                    {
                        dr["Pos"] = dr["StateName"];
                    }

                    if (dr["Pos"].ToString().Trim() == "")
                    {
                        inserterror("Amend_RCharge_withoutInvoice", "Please enter Pos", "Pos", rowindxadd, dr);
                    }
                    if (dr["StateName"].ToString().Trim() == "")
                    {
                        inserterror("Amend_RCharge_withoutInvoice", "Please enter State", "State", rowindxadd, dr);
                    }

                    if (dr["HSN"].ToString().Trim() != "" && dr["HSN"].ToString().Trim().ToUpper() != "G" && dr["HSN"].ToString().Trim().ToUpper() != "S")
                    {
                        dr["HSN"] = System.Text.RegularExpressions.Regex.Replace(dr["HSN"]?.ToString() ?? "", regexAmount, "");
                    }
                    if (!isvalidGSTIN(dr["GSTIN"].ToString().Trim()))
                    {
                        inserterror("Amend_RCharge_withoutInvoice", strGstinMsg, "GSTIN", rowindxadd, dr);
                    }

                    dr["IGST_Rate"] = checkDec(dr["IGST_Rate"].ToString());
                    dr["IGST_Amt"] = checkDec(dr["IGST_Amt"].ToString());
                    dr["CGST_Rate"] = checkDec(dr["CGST_Rate"].ToString());
                    dr["CGST_Amt"] = checkDec(dr["CGST_Amt"].ToString());
                    dr["SGST_Rate"] = checkDec(dr["SGST_Rate"].ToString());
                    dr["SGST_Amt"] = checkDec(dr["SGST_Amt"].ToString());
                    dr["Cess_Rate"] = checkDec(dr["Cess_Rate"].ToString());
                    dr["Cess_Amt"] = checkDec(dr["Cess_Amt"].ToString());
                    dr["InvValue"] = checkDec(dr["InvValue"].ToString());
                    dr["InvTaxValue"] = checkDec(dr["InvTaxValue"].ToString());
                    dr["BranchId"] = _BranchId;

                    rowindxadd++;
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                }
                tbl_advanceissued.AcceptChanges();

                rowindxadd = 5;

                // The inward pending advance layout has no Unit or Qty column, so no unit lookup
                // runs. InvDate and DocDate go through checkDate and AdvAmt through checkDec
                // before the state checks. A zero or negative AdvAmt, or a rate that isRateFound
                // rejects, records an error.
                foreach (DataRow dr in tbl_advanceissuedpending.Rows)
                {
                    dr["Client_Id"] = codeNo;
                    dr["FinYear"] = year;
                    dr["Period"] = Period;
                    dr["RowIndex"] = rowindxadd.ToString();
                    dr["supplytype"] = SupplyType;

                    dr["InvDate"] = checkDate(dr["InvDate"].ToString());
                    dr["AdvAmt"] = checkDec(dr["AdvAmt"].ToString());
                    dr["DocDate"] = checkDate(dr["DocDate"].ToString());

                    dr["StateName"] = dr["StateName"]?.ToString() ?? "";


                    if (SupplyType == "in")
                    {
                        if (dr["StateName"].ToString().Trim() == "" && dr["GSTIN"].ToString().Length > 2)
                        {
                            dr["StateName"] = getgststatenamebycode(dr["GSTIN"].ToString().Substring(0, 2), year);
                        }
                        if (dr["Pos"].ToString().Trim() == "")
                        {
                            dr["Pos"] = clientGst_StateName;
                        }
                    }
                    if (dr["StateName"].ToString().Trim() != "")
                    {
                        string isStatefound = getgststatebyName(dr["StateName"].ToString(), year);
                        if (isStatefound == "")
                        {
                            inserterror("Advance_Adjusted", "Please enter correct State", "State", rowindxadd, dr);
                        }
                        else
                        {
                            dr["StateName"] = isStatefound.Split(new char[] { '~' })[0];
                        }
                    }

                    dr["Pos"] = dr["Pos"]?.ToString() ?? "";

                    if (dr["Pos"].ToString().Trim() != "")
                    {
                        string isPosfound = getgststatebyName(dr["Pos"].ToString(), year);
                        if (isPosfound == "")
                        {
                            inserterror("Advance_Adjusted", "Please enter correct Pos", "Pos", rowindxadd, dr);
                        }
                        else
                        {
                            dr["Pos"] = isPosfound.Split(new char[] { '~' })[0];
                        }
                    }
                    if (dr["Pos"].ToString().Trim() == "")
                    {
                        dr["Pos"] = dr["StateName"];
                    }
                    if (dr["Pos"].ToString().Trim() == "")
                    {
                        inserterror("Advance_Adjusted", "Please enter Pos", "Pos", rowindxadd, dr);
                    }

                    dr["HSN"] = dr["HSN"]?.ToString() + "";

                    if (dr["HSN"].ToString().Trim() != "" && dr["HSN"].ToString().Trim().ToUpper() != "G" && dr["HSN"].ToString().Trim().ToUpper() != "S")
                    {
                        dr["HSN"] = System.Text.RegularExpressions.Regex.Replace(dr["HSN"]?.ToString() ?? "", regexAmount, "");
                    }
                    if (!isvalidGSTIN(dr["GSTIN"].ToString().Trim()))
                    {
                        inserterror("Advance_Adjusted", strGstinMsg, "GSTIN", rowindxadd, dr);
                    }

                    dr["IGST_Rate"] = checkDec(dr["IGST_Rate"].ToString());
                    dr["IGST_Amt"] = checkDec(dr["IGST_Amt"].ToString());
                    dr["CGST_Rate"] = checkDec(dr["CGST_Rate"].ToString());
                    dr["CGST_Amt"] = checkDec(dr["CGST_Amt"].ToString());
                    dr["SGST_Rate"] = checkDec(dr["SGST_Rate"].ToString());
                    dr["SGST_Amt"] = checkDec(dr["SGST_Amt"].ToString());
                    dr["Cess_Rate"] = checkDec(dr["Cess_Rate"].ToString());
                    dr["Cess_Amt"] = checkDec(dr["Cess_Amt"].ToString());



                    if (checkDec(dr["AdvAmt"].ToString()) <= 0)
                    {
                        inserterror("Advance_Adjusted", "Please enter Amount of advance", "Amount of advance", rowindxadd, dr);
                    }

                    if (!isRateFound(checkDec(dr["IGST_Rate"].ToString()), 1))
                    {
                        inserterror("Advance_Adjusted", "Please enter correct IGST Rate", "IGST Rate", rowindxadd, dr);
                    }

                    if (!isRateFound(checkDec(dr["CGST_Rate"].ToString()), 0))
                    {
                        inserterror("Advance_Adjusted", "Please enter correct CGST Rate", "CGST Rate", rowindxadd, dr);
                    }

                    if (!isRateFound(checkDec(dr["SGST_Rate"].ToString()), 0))
                    {
                        inserterror("Advance_Adjusted", "Please enter correct SGST Rate", "SGST Rate", rowindxadd, dr);
                    }
                    dr["BranchId"] = _BranchId;
                    rowindxadd++;
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                }
                tbl_advanceissuedpending.AcceptChanges();
            }
            else if (SupplyType == "out")
            {
                // On the outward path rowindxadd still holds its starting 5, because the inward
                // branch that resets it did not run. The outward pending sheet gets no GSTIN-based
                // or client-based defaults: a blank StateName stays blank, and a blank Pos falls
                // back only to StateName.
                foreach (DataRow dr in tbl_advanceissuedpending.Rows)
                {
                    dr["Client_Id"] = codeNo;
                    dr["FinYear"] = year;
                    dr["Period"] = Period;
                    dr["RowIndex"] = rowindxadd.ToString();
                    dr["supplytype"] = SupplyType;

                    dr["DocDate"] = checkDate(dr["DocDate"].ToString());

                    dr["Unit"] = dr["Unit"]?.ToString() + "";
                    dr["HSN"] = dr["HSN"]?.ToString() + "";

                    if (_isNotAutoHSN == 0)
                    {
                        if (dr["Unit"].ToString().Trim() != "")
                        {
                            string isunitFound = GetUnitValueByText(unt_xl, dr["Unit"]?.ToString() ?? "");
                            dr["Unit"] = isunitFound;
                            if (isunitFound == "")
                            {
                                inserterror("Advance Received InvoicePending", "Please enter correct Unit", "Unit", rowindxadd, dr);
                            }

                        }
                    }

                    dr["StateName"] = dr["StateName"]?.ToString() ?? "";

                    if (dr["StateName"].ToString().Trim() != "")
                    {
                        string isStatefound = getgststatebyName(dr["StateName"].ToString(), year);
                        if (isStatefound == "")
                        {
                            inserterror("Advance Received InvoicePending", "Please enter correct State", "State", rowindxadd, dr);
                        }
                        else
                        {
                            dr["StateName"] = isStatefound.Split(new char[] { '~' })[0];
                        }
                    }

                    dr["Pos"] = dr["Pos"]?.ToString() ?? "";

                    if (dr["Pos"].ToString().Trim() != "")
                    {
                        string isPosfound = getgststatebyName(dr["Pos"].ToString(), year);
                        if (isPosfound == "")
                        {
                            inserterror("Advance Received InvoicePending", "Please enter correct Pos", "Pos", rowindxadd, dr);
                        }
                        else
                        {
                            dr["Pos"] = isPosfound.Split(new char[] { '~' })[0];
                        }
                    }
                    if (dr["Pos"].ToString().Trim() == "")
                    {
                        dr["Pos"] = dr["StateName"];
                    }

                    if (dr["Pos"].ToString().Trim() == "")
                    {
                        inserterror("Advance Received InvoicePending", "Please enter Pos", "Pos", rowindxadd, dr);
                    }

                    if (dr["HSN"].ToString().Trim() != "" && dr["HSN"].ToString().Trim().ToUpper() != "G" && dr["HSN"].ToString().Trim().ToUpper() != "S")
                    {
                        dr["HSN"] = System.Text.RegularExpressions.Regex.Replace(dr["HSN"]?.ToString() ?? "", regexAmount, "");
                    }
                    if (!isvalidGSTIN(dr["GSTIN"].ToString().Trim()))
                    {
                        inserterror("Advance Received InvoicePending", strGstinMsg, "GSTIN", rowindxadd, dr);
                    }



                    dr["AdvAmt"] = checkDec(dr["AdvAmt"].ToString());
                    dr["Qty"] = checkDec(dr["Qty"].ToString());
                    dr["IGST_Rate"] = checkDec(dr["IGST_Rate"].ToString());
                    dr["IGST_Amt"] = checkDec(dr["IGST_Amt"].ToString());
                    dr["CGST_Rate"] = checkDec(dr["CGST_Rate"].ToString());
                    dr["CGST_Amt"] = checkDec(dr["CGST_Amt"].ToString());
                    dr["SGST_Rate"] = checkDec(dr["SGST_Rate"].ToString());
                    dr["SGST_Amt"] = checkDec(dr["SGST_Amt"].ToString());
                    dr["Cess_Rate"] = checkDec(dr["Cess_Rate"].ToString());
                    dr["Cess_Amt"] = checkDec(dr["Cess_Amt"].ToString());



                    if (checkDec(dr["AdvAmt"].ToString()) <= 0)
                    {
                        inserterror("Advance Received InvoicePending", "Please enter Amount of advance", "Amount of advance", rowindxadd, dr);
                    }
                    if (!isRateFound(checkDec(dr["IGST_Rate"].ToString()), 1))
                    {
                        inserterror("Advance Received InvoicePending", "Please enter correct IGST Rate", "IGST Rate", rowindxadd, dr);
                    }
                    if (!isRateFound(checkDec(dr["CGST_Rate"].ToString()), 0))
                    {
                        inserterror("Advance Received InvoicePending", "Please enter correct CGST Rate", "CGST Rate", rowindxadd, dr);
                    }
                    if (!isRateFound(checkDec(dr["SGST_Rate"].ToString()), 0))
                    {
                        inserterror("Advance Received InvoicePending", "Please enter correct SGST Rate", "SGST Rate", rowindxadd, dr);
                    }
                    dr["BranchId"] = _BranchId;
                    rowindxadd++;
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                }
                tbl_advanceissuedpending.AcceptChanges();
                rowindxadd = 5;
                if (tbl_riwtinvoice != null)
                {
                    // The outward amended advance sheet converts OrgDocDate, AdvAmt and DocDate
                    // and looks up Unit, StateName and Pos. A blank Pos or StateName left after
                    // the lookups records an error.
                    foreach (DataRow dr in tbl_riwtinvoice.Rows)
                    {
                        dr["Client_Id"] = codeNo;
                        dr["FinYear"] = year;
                        dr["Period"] = Period;
                        dr["RowIndex"] = rowindxadd.ToString();
                        dr["supplytype"] = SupplyType;


                        if (SupplyType == "out")
                        {
                            dr["OrgDocDate"] = checkDate(dr["OrgDocDate"].ToString());
                            dr["AdvAmt"] = checkDec((dr["AdvAmt"].ToString()));
                        }

                        dr["DocDate"] = checkDate(dr["DocDate"].ToString());

                        dr["Unit"] = dr["Unit"]?.ToString() + "";
                        dr["HSN"] = dr["HSN"]?.ToString() + "";

                        if (_isNotAutoHSN == 0)
                        {
                            if (dr["Unit"].ToString().Trim() != "")
                            {
                                string isunitFound = GetUnitValueByText(unt_xl, dr["Unit"]?.ToString() ?? "");
                                dr["Unit"] = isunitFound;
                                if (isunitFound == "")
                                {
                                    inserterror("Amendment_Advance payment ", "Please enter correct Unit", "Unit", rowindxadd);
                                }

                            }
                        }

                        dr["StateName"] = dr["StateName"]?.ToString() ?? "";

                        if (dr["StateName"].ToString().Trim() != "")
                        {
                            string isStatefound = getgststatebyName(dr["StateName"].ToString(), year);
                            if (isStatefound == "")
                            {
                                inserterror("Amendment_Advance payment", "Please enter correct State", "State", rowindxadd);
                            }
                            else
                            {
                                dr["StateName"] = isStatefound.Split(new char[] { '~' })[0];
                            }
                        }

                        dr["Pos"] = dr["Pos"]?.ToString() ?? "";

                        if (dr["Pos"].ToString().Trim() != "")
                        {
                            string isPosfound = getgststatebyName(dr["Pos"].ToString(), year);
                            if (isPosfound == "")
                            {
                                inserterror("Amendment_Advance payment", "Please enter correct Pos", "Pos", rowindxadd);
                            }
                            else
                            {
                                dr["Pos"] = isPosfound.Split(new char[] { '~' })[0];
                            }
                        }
                        if (dr["Pos"].ToString().Trim() == "")
                        {
                            dr["Pos"] = dr["StateName"];
                        }

                        if (dr["Pos"].ToString().Trim() == "")
                        {
                            inserterror("Amendment_Advance", "Please enter Pos", "Pos", rowindxadd, dr);
                        }
                        if (dr["StateName"].ToString().Trim() == "")
                        {
                            inserterror("Amendment_Advance", "Please enter State", "State", rowindxadd, dr);
                        }

                        if (dr["HSN"].ToString().Trim() != "" && dr["HSN"].ToString().Trim().ToUpper() != "G" && dr["HSN"].ToString().Trim().ToUpper() != "S")
                        {
                            dr["HSN"] = System.Text.RegularExpressions.Regex.Replace(dr["HSN"]?.ToString() ?? "", regexAmount, "");
                        }




                        dr["Qty"] = checkDec(dr["Qty"].ToString());
                        dr["IGST_Rate"] = checkDec(dr["IGST_Rate"].ToString());
                        dr["IGST_Amt"] = checkDec(dr["IGST_Amt"].ToString());
                        dr["CGST_Rate"] = checkDec(dr["CGST_Rate"].ToString());
                        dr["CGST_Amt"] = checkDec(dr["CGST_Amt"].ToString());
                        dr["SGST_Rate"] = checkDec(dr["SGST_Rate"].ToString());
                        dr["SGST_Amt"] = checkDec(dr["SGST_Amt"].ToString());
                        dr["Cess_Rate"] = checkDec(dr["Cess_Rate"].ToString());
                        dr["Cess_Amt"] = checkDec(dr["Cess_Amt"].ToString());
                        if (SupplyType == "in")
                        {
                            dr["InvValue"] = checkDec(dr["InvValue"].ToString());
                            dr["InvTaxValue"] = checkDec(dr["InvTaxValue"].ToString());
                        }
                        dr["BranchId"] = _BranchId;
                        rowindxadd++;
                        HttpContext.Current.Response.Write(" ");
                        HttpContext.Current.Response.Flush();
                    }
                    tbl_riwtinvoice.AcceptChanges();
                }
                rowindxadd = 5;

                // On the outward path the issued advance sheet converts InvDate and AdvAmt first.
                // Its HSN is cleaned before the state checks, and both an invoice number and an
                // invoice date are required.
                foreach (DataRow dr in tbl_advanceissued.Rows)
                {
                    dr["Client_Id"] = codeNo;
                    dr["FinYear"] = year;
                    dr["Period"] = Period;
                    dr["RowIndex"] = rowindxadd.ToString();
                    dr["supplytype"] = SupplyType;
                    if (SupplyType == "out")
                    {
                        dr["InvDate"] = checkDate(dr["InvDate"].ToString());
                        dr["AdvAmt"] = checkDec(dr["AdvAmt"].ToString());
                    }
                    if (SupplyType == "in")
                    {
                        dr["OrgDocDate"] = checkDate(dr["OrgDocDate"].ToString());
                    }


                    dr["HSN"] = dr["HSN"]?.ToString() + "";

                    if (dr["HSN"].ToString().Trim() != "" && dr["HSN"].ToString().Trim().ToUpper() != "G" && dr["HSN"].ToString().Trim().ToUpper() != "S")
                    {
                        dr["HSN"] = System.Text.RegularExpressions.Regex.Replace(dr["HSN"]?.ToString() ?? "", regexAmount, "");
                    }

                    dr["StateName"] = dr["StateName"]?.ToString() ?? "";
                    // Convert.ToString turns a DBNull cell into an empty string, so the blank test
                    // below works for empty cells.
                    dr["InvNo"] = Convert.ToString(dr["InvNo"]);
                    if (Convert.ToString(dr["InvNo"]).Trim() == "")
                    {
                        inserterror("Earlier Advance Invoice Issued", "Please enter invoice no.", "invoice no.", rowindxadd);
                    }
                    // InvDate is tested after checkDate rewrote it, so this test sees checkDate's
                    // output rather than the typed text.
                    if (dr["InvDate"].ToString().Trim() == "")
                    {
                        inserterror("Earlier Advance Invoice Issued", "Please enter invoice Date", "invoice Date", rowindxadd);
                    }
                    if (dr["StateName"].ToString().Trim() != "")
                    {
                        string isStatefound = getgststatebyName(dr["StateName"].ToString(), year);
                        if (isStatefound == "")
                        {
                            inserterror("Earlier Advance Invoice Issued", "Please enter correct State", "State", rowindxadd);
                        }
                        else
                        {
                            dr["StateName"] = isStatefound.Split(new char[] { '~' })[0];
                        }
                    }

                    dr["Pos"] = dr["Pos"]?.ToString() ?? "";

                    if (dr["Pos"].ToString().Trim() != "")
                    {
                        string isPosfound = getgststatebyName(dr["Pos"].ToString(), year);
                        if (isPosfound == "")
                        {
                            inserterror("Earlier Advance Invoice Issued", "Please enter correct Pos", "Pos", rowindxadd);
                        }
                        else
                        {
                            dr["Pos"] = isPosfound.Split(new char[] { '~' })[0];
                        }
                    }
                    if (dr["Pos"].ToString().Trim() == "")
                    {
                        dr["Pos"] = dr["StateName"];
                    }

                    if (dr["Pos"].ToString().Trim() == "")
                    {
                        inserterror("Earlier Advance Invoice Issued", "Please enter Pos", "Pos", rowindxadd, dr);
                    }

                    if (!isvalidGSTIN(dr["GSTIN"].ToString().Trim()))
                    {
                        inserterror("Earlier Advance Invoice Issued", strGstinMsg, "GSTIN", rowindxadd, dr);
                    }

                    dr["IGST_Rate"] = checkDec(dr["IGST_Rate"].ToString());
                    dr["IGST_Amt"] = checkDec(dr["IGST_Amt"].ToString());
                    dr["CGST_Rate"] = checkDec(dr["CGST_Rate"].ToString());
                    dr["CGST_Amt"] = checkDec(dr["CGST_Amt"].ToString());
                    dr["SGST_Rate"] = checkDec(dr["SGST_Rate"].ToString());
                    dr["SGST_Amt"] = checkDec(dr["SGST_Amt"].ToString());
                    dr["Cess_Rate"] = checkDec(dr["Cess_Rate"].ToString());
                    dr["Cess_Amt"] = checkDec(dr["Cess_Amt"].ToString());
                    if (SupplyType == "in")
                    {
                        dr["InvValue"] = checkDec(dr["InvValue"].ToString());
                        dr["InvTaxValue"] = checkDec(dr["InvTaxValue"].ToString());
                    }

                    // The amount test reads AdvAmt as converted at the top of the loop. Zero or a
                    // negative value records the error.
                    if (checkDec(dr["AdvAmt"].ToString()) <= 0)
                    {
                        inserterror("Earlier Advance Invoice Issued", "Please enter Amount of advance", "Amount of advance", rowindxadd, dr);
                    }

                    if (!isRateFound(checkDec(dr["IGST_Rate"].ToString()), 1))
                    {
                        inserterror("Earlier Advance Invoice Issued", "Please enter correct IGST Rate", "IGST Rate", rowindxadd, dr);
                    }

                    if (!isRateFound(checkDec(dr["CGST_Rate"].ToString()), 0))
                    {
                        inserterror("Earlier Advance Invoice Issued", "Please enter correct CGST Rate", "CGST Rate", rowindxadd, dr);
                    }

                    if (!isRateFound(checkDec(dr["SGST_Rate"].ToString()), 0))
                    {
                        inserterror("Earlier Advance Invoice Issued", "Please enter correct SGST Rate", "SGST Rate", rowindxadd, dr);
                    }
                    // DocDate is converted last and DocNo is reduced to its string form. Neither
                    // is required on this sheet.
                    dr["DocDate"] = checkDate(dr["DocDate"].ToString());
                    dr["DocNo"] = dr["DocNo"].ToString();
                    dr["BranchId"] = _BranchId;
                    rowindxadd++;
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                }
                tbl_advanceissued.AcceptChanges();

                // When the document-issue sheet exists, filldocissuetemptabl builds a table from
                // it, and that result replaces tbl_DocIssue. The later bulkinsertDocissue call
                // therefore sends the returned table, not the sheet as read.
                if (isDocIssue == true)
                {
                    rowindxadd = 5;
                    tbl_DocIssue = filldocissuetemptabl(tbl_DocIssue, codeNo, Period, year, SupplyType);
                }
            }

            #endregion

            #region "create tables for import data in sql by bulk copy"

            // createVoucherLedgerInventoryTable builds the three empty voucher, ledger and
            // inventory tables. It receives the direction, the isDocIssue and isexp flags and the
            // connection string. The main, exempt, note and b2cs sheets are later filled into
            // these same three tables.
            DataTable tbl_vouchers = new DataTable("tbl_gst_tally_vouchers");
            DataTable tbl_ledgers = new DataTable("tbl_gst_tally_ledgers");
            DataTable tbl_inv = new DataTable("tbl_gst_tally_inventory");

            createVoucherLedgerInventoryTable(ref tbl_vouchers, ref tbl_ledgers, ref tbl_inv, year, codeNo, Period, SupplyType, isDocIssue, isexp, src, getServer, false);
            #endregion

            // getendstartdate receives the period and year as numbers, and Convert.ToInt32 throws
            // for non-numeric text. Both this call and createInvalidXLFile come after every
            // advance-sheet check and before the pruning below.
            getendstartdate(Convert.ToInt32(Period), Convert.ToInt32(year));
            createInvalidXLFile(SupplyType, codeNo, Period, year);

            // The advance sheets are pruned of rows with errors before they are bulk copied, so
            // rejected rows never reach staging. Each call uses the sheet name that its errors
            // were logged under.
            if (tblError.Rows.Count > 0)
            {
                if (SupplyType == "out")
                {
                    remveinvalidenteries(ref tbl_advanceissuedpending, "Advance Received InvoicePending", SupplyType, codeNo, Period, year);
                    remveinvalidenteries(ref tbl_advanceissued, "Earlier Advance Invoice Issued", SupplyType, codeNo, Period, year);
                    if (tbl_riwtinvoice != null)
                    {
                        remveinvalidenteries(ref tbl_riwtinvoice, "Amendment_Advance payment", SupplyType, codeNo, Period, year);
                    }
                }
                else if (SupplyType == "in")
                {
                    if (tbl_riwtinvoice != null)
                        remveinvalidenteries(ref tbl_riwtinvoice, "AdvancePaid_withoutInvoice", SupplyType, codeNo, Period, year);


                    remveinvalidenteries(ref tbl_advanceissuedpending, "Advance_Adjusted", SupplyType, codeNo, Period, year);
                }
            }


            #region "BULK INSERT in tbl_gst_XL"

            // The advance and TCS tables are copied with explicit column mappings, so only the
            // mapped columns are sent. BranchId, codeno_lst and the four extra tax columns stay
            // behind. Every mapped name must exist in both the DataTable and the destination
            // table, or WriteToServer throws. Each table is copied only when rows remain after
            // pruning.
            if (SupplyType == "in")
            {
                if (tbl_tcscredit.Rows.Count > 0)
                {

                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(getServer))
                    {
                        bulkCopy.ColumnMappings.Add("Client_Id", "Client_Id");
                        bulkCopy.ColumnMappings.Add("FinYear", "FinYear");
                        bulkCopy.ColumnMappings.Add("Period", "Period");
                        bulkCopy.ColumnMappings.Add("RowIndex", "RowIndex");
                        bulkCopy.ColumnMappings.Add("RecName", "RecName");
                        bulkCopy.ColumnMappings.Add("GSTIN", "GSTIN");
                        bulkCopy.ColumnMappings.Add("MerchantId", "MerchantId");
                        bulkCopy.ColumnMappings.Add("InvValue", "InvValue");
                        bulkCopy.ColumnMappings.Add("InvTaxValue", "InvTaxValue");

                        bulkCopy.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        bulkCopy.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                        bulkCopy.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                        bulkCopy.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        bulkCopy.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                        bulkCopy.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        // The three-part name sends the rows to the tempdb database, whatever
                        // database the connection opens. BulkCopyTimeout is in seconds, so each
                        // copy may run for up to 1000 seconds.
                        bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_TCSCredit";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(tbl_tcscredit);
                        bulkCopy.Close();
                    }
                }

                // On the inward path tbl_riwtinvoice goes to tbl_gst_XL_AdvPay, tbl_advanceissued
                // to tbl_gst_XL_AdvPay_Amd and tbl_advanceissuedpending to
                // tbl_gst_XL_AdvPayInvoice. The outward branch sends pending to AdvPay and issued
                // to AdvPayInvoice, so each staging table receives a different variable depending
                // on direction.
                if (tbl_riwtinvoice != null && tbl_riwtinvoice.Rows.Count > 0)
                {
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(getServer))
                    {
                        bulkCopy.ColumnMappings.Add("Client_Id", "Client_Id");
                        bulkCopy.ColumnMappings.Add("FinYear", "FinYear");
                        bulkCopy.ColumnMappings.Add("Period", "Period");
                        bulkCopy.ColumnMappings.Add("RowIndex", "RowIndex");
                        bulkCopy.ColumnMappings.Add("supplytype", "supplytype");
                        bulkCopy.ColumnMappings.Add("RecName", "RecName");
                        bulkCopy.ColumnMappings.Add("GSTIN", "GSTIN");
                        bulkCopy.ColumnMappings.Add("StateName", "StateName");
                        bulkCopy.ColumnMappings.Add("Pos", "Pos");
                        bulkCopy.ColumnMappings.Add("DocNo", "DocNo");
                        bulkCopy.ColumnMappings.Add("DocDate", "DocDate");
                        bulkCopy.ColumnMappings.Add("HSN", "HSN");
                        bulkCopy.ColumnMappings.Add("Qty", "Qty");
                        bulkCopy.ColumnMappings.Add("Unit", "Unit");
                        bulkCopy.ColumnMappings.Add("InvValue", "InvValue");
                        bulkCopy.ColumnMappings.Add("InvTaxValue", "InvTaxValue");
                        bulkCopy.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        bulkCopy.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                        bulkCopy.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                        bulkCopy.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        bulkCopy.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                        bulkCopy.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        bulkCopy.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                        bulkCopy.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                        // Setting DestinationTableName before the last mapping is added has no
                        // effect on the copy, because both are read only when WriteToServer runs.
                        bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_AdvPay";
                        bulkCopy.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(tbl_riwtinvoice);
                        bulkCopy.Close();
                    }
                }


                if (tbl_advanceissued.Rows.Count > 0)
                {
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(getServer))
                    {
                        bulkCopy.ColumnMappings.Add("Client_Id", "Client_Id");
                        bulkCopy.ColumnMappings.Add("FinYear", "FinYear");
                        bulkCopy.ColumnMappings.Add("Period", "Period");
                        bulkCopy.ColumnMappings.Add("RowIndex", "RowIndex");
                        bulkCopy.ColumnMappings.Add("supplytype", "supplytype");
                        bulkCopy.ColumnMappings.Add("RecName", "RecName");
                        bulkCopy.ColumnMappings.Add("GSTIN", "GSTIN");
                        bulkCopy.ColumnMappings.Add("StateName", "StateName");
                        bulkCopy.ColumnMappings.Add("Pos", "Pos");
                        bulkCopy.ColumnMappings.Add("OrgDocNo", "OrgDocNo");
                        bulkCopy.ColumnMappings.Add("OrgDocDate", "OrgDocDate");
                        bulkCopy.ColumnMappings.Add("DocNo", "DocNo");
                        bulkCopy.ColumnMappings.Add("DocDate", "DocDate");
                        bulkCopy.ColumnMappings.Add("HSN", "HSN");
                        bulkCopy.ColumnMappings.Add("Qty", "Qty");
                        bulkCopy.ColumnMappings.Add("Unit", "Unit");
                        bulkCopy.ColumnMappings.Add("InvValue", "InvValue");
                        bulkCopy.ColumnMappings.Add("InvTaxValue", "InvTaxValue");

                        bulkCopy.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        bulkCopy.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                        bulkCopy.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                        bulkCopy.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        bulkCopy.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                        bulkCopy.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        bulkCopy.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                        bulkCopy.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                        bulkCopy.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                        bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_AdvPay_Amd";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(tbl_advanceissued);
                        bulkCopy.Close();
                    }
                }

                // These mappings include InvNo, InvDate and AdvAmt but no Qty or Unit, matching
                // the inward pending advance heading.
                if (tbl_advanceissuedpending.Rows.Count > 0)
                {
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(getServer))
                    {
                        bulkCopy.ColumnMappings.Add("Client_Id", "Client_Id");
                        bulkCopy.ColumnMappings.Add("FinYear", "FinYear");
                        bulkCopy.ColumnMappings.Add("Period", "Period");
                        bulkCopy.ColumnMappings.Add("RowIndex", "RowIndex");
                        bulkCopy.ColumnMappings.Add("supplytype", "supplytype");
                        bulkCopy.ColumnMappings.Add("RecName", "RecName");
                        bulkCopy.ColumnMappings.Add("GSTIN", "GSTIN");
                        bulkCopy.ColumnMappings.Add("StateName", "StateName");
                        bulkCopy.ColumnMappings.Add("Pos", "Pos");
                        bulkCopy.ColumnMappings.Add("InvNo", "InvNo");
                        bulkCopy.ColumnMappings.Add("InvDate", "InvDate");
                        bulkCopy.ColumnMappings.Add("DocNo", "DocNo");
                        bulkCopy.ColumnMappings.Add("DocDate", "DocDate");
                        bulkCopy.ColumnMappings.Add("HSN", "HSN");
                        bulkCopy.ColumnMappings.Add("AdvAmt", "AdvAmt");
                        bulkCopy.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        bulkCopy.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                        bulkCopy.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                        bulkCopy.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        bulkCopy.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                        bulkCopy.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        bulkCopy.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                        bulkCopy.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                        bulkCopy.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                        bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_AdvPayInvoice";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(tbl_advanceissuedpending);
                        bulkCopy.Close();
                    }
                }
            }
            else
            {
                // The outward mappings follow the outward headings. Pending and amended advances
                // carry Qty and Unit, and the issued sheet carries InvNo and InvDate instead. None
                // of the three maps InvValue or InvTaxValue.
                if (tbl_advanceissuedpending.Rows.Count > 0)
                {

                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(getServer))
                    {
                        bulkCopy.ColumnMappings.Add("Client_Id", "Client_Id");
                        bulkCopy.ColumnMappings.Add("FinYear", "FinYear");
                        bulkCopy.ColumnMappings.Add("Period", "Period");
                        bulkCopy.ColumnMappings.Add("RowIndex", "RowIndex");
                        bulkCopy.ColumnMappings.Add("supplytype", "supplytype");
                        bulkCopy.ColumnMappings.Add("RecName", "RecName");
                        bulkCopy.ColumnMappings.Add("GSTIN", "GSTIN");
                        bulkCopy.ColumnMappings.Add("Pos", "Pos");
                        bulkCopy.ColumnMappings.Add("StateName", "StateName");
                        bulkCopy.ColumnMappings.Add("DocNo", "DocNo");
                        bulkCopy.ColumnMappings.Add("DocDate", "DocDate");
                        bulkCopy.ColumnMappings.Add("HSN", "HSN");
                        bulkCopy.ColumnMappings.Add("Qty", "Qty");
                        bulkCopy.ColumnMappings.Add("Unit", "Unit");
                        bulkCopy.ColumnMappings.Add("AdvAmt", "AdvAmt");
                        bulkCopy.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        bulkCopy.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                        bulkCopy.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                        bulkCopy.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        bulkCopy.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                        bulkCopy.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        bulkCopy.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                        bulkCopy.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                        bulkCopy.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                        bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_AdvPay";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(tbl_advanceissuedpending);
                        bulkCopy.Close();
                    }
                }

                if (tbl_riwtinvoice != null && tbl_riwtinvoice.Rows.Count > 0)
                {
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(getServer))
                    {
                        bulkCopy.ColumnMappings.Add("Client_Id", "Client_Id");
                        bulkCopy.ColumnMappings.Add("FinYear", "FinYear");
                        bulkCopy.ColumnMappings.Add("Period", "Period");
                        bulkCopy.ColumnMappings.Add("RowIndex", "RowIndex");
                        bulkCopy.ColumnMappings.Add("supplytype", "supplytype");
                        bulkCopy.ColumnMappings.Add("RecName", "RecName");
                        bulkCopy.ColumnMappings.Add("GSTIN", "GSTIN");
                        bulkCopy.ColumnMappings.Add("StateName", "StateName");
                        bulkCopy.ColumnMappings.Add("Pos", "Pos");
                        bulkCopy.ColumnMappings.Add("OrgDocNo", "OrgDocNo");
                        bulkCopy.ColumnMappings.Add("OrgDocDate", "OrgDocDate");
                        bulkCopy.ColumnMappings.Add("DocNo", "DocNo");
                        bulkCopy.ColumnMappings.Add("DocDate", "DocDate");
                        bulkCopy.ColumnMappings.Add("HSN", "HSN");
                        bulkCopy.ColumnMappings.Add("Qty", "Qty");
                        bulkCopy.ColumnMappings.Add("Unit", "Unit");
                        bulkCopy.ColumnMappings.Add("AdvAmt", "AdvAmt");
                        bulkCopy.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        bulkCopy.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                        bulkCopy.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                        bulkCopy.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        bulkCopy.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                        bulkCopy.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        bulkCopy.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                        bulkCopy.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                        bulkCopy.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                        bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_AdvPay_Amd";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(tbl_riwtinvoice);
                        bulkCopy.Close();
                    }
                }


                if (tbl_advanceissued.Rows.Count > 0)
                {
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(getServer))
                    {
                        bulkCopy.ColumnMappings.Add("Client_Id", "Client_Id");
                        bulkCopy.ColumnMappings.Add("FinYear", "FinYear");
                        bulkCopy.ColumnMappings.Add("Period", "Period");
                        bulkCopy.ColumnMappings.Add("RowIndex", "RowIndex");
                        bulkCopy.ColumnMappings.Add("supplytype", "supplytype");
                        bulkCopy.ColumnMappings.Add("RecName", "RecName");
                        bulkCopy.ColumnMappings.Add("GSTIN", "GSTIN");
                        bulkCopy.ColumnMappings.Add("StateName", "StateName");
                        bulkCopy.ColumnMappings.Add("Pos", "Pos");
                        bulkCopy.ColumnMappings.Add("InvNo", "InvNo");
                        bulkCopy.ColumnMappings.Add("InvDate", "InvDate");
                        bulkCopy.ColumnMappings.Add("DocNo", "DocNo");
                        bulkCopy.ColumnMappings.Add("DocDate", "DocDate");
                        bulkCopy.ColumnMappings.Add("HSN", "HSN");
                        bulkCopy.ColumnMappings.Add("AdvAmt", "AdvAmt");
                        bulkCopy.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        bulkCopy.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                        bulkCopy.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                        bulkCopy.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        bulkCopy.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                        bulkCopy.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        bulkCopy.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                        bulkCopy.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                        bulkCopy.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                        bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_AdvPayInvoice";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(tbl_advanceissued);
                        bulkCopy.Close();
                    }
                }
            }

            #endregion
            HttpContext.Current.Response.Write(" ");
            HttpContext.Current.Response.Flush();
            #region "hsn"
            // The HSN summary is prepared only when HSN import was requested and an hsn sheet
            // exists. The table is passed by ref, so insertHSNwisesummary may replace it before
            // the HSN bulk insert near the end.
            if (isimpHSN == true)
            {
                if (isexp)
                {
                    insertHSNwisesummary(2, ref tbl_hsn, codeNo, Period, SupplyType, year);
                }
            }
            #endregion
            this.writeinlog(logfile, "step :4 hsn summary inserted " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));
            // Each GSTR4 table starts with no columns and gets them only when it is taken from
            // resultSet, so Columns.Count > 0 means the sheet was found. Rows are not tested: a
            // sheet emptied by header removal still goes through the insert.
            if (Convert.ToInt16(Period) >= 21 && tbl_tax_pa_sales.Columns.Count > 0)
            {
                insertouwardetailsofgstr4(year, codeNo, Period, tbl_tax_pa_sales, src);
            }

            if (Convert.ToInt16(Period) >= 21 && tbl_amd_proporionate.Columns.Count > 0)
            {
                insertgstr4Sales_amd(year, codeNo, Period, tbl_amd_proporionate, src);
            }
            // With _isGSTR4 on, each table goes through its insert when it has columns. Before
            // period 21 this is the only path to these inserts. From period 21 it runs in
            // addition to the inserts above.
            if (_isGSTR4 == 1)
            {
                if (tbl_tax_pa_sales.Columns.Count > 0)
                {
                    insertouwardetailsofgstr4(year, codeNo, Period, tbl_tax_pa_sales, src);
                }
                if (tbl_amd_proporionate.Columns.Count > 0)
                {
                    insertgstr4Sales_amd(year, codeNo, Period, tbl_amd_proporionate, src);
                }
            }

            this.writeinlog(logfile, "step :5 now fill data in temp. tables " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));
            #region "filling data in tables"

            // The main sheet is filled first, as Sales for outward and Purchase for inward, under
            // the b2b type. Each later step tests _is1000Error again. Once it is set, the
            // remaining fills, pruning, tempdb voucher inserts and duplicate check do not run, but
            // the amendment block still does.
            fillinvoucher_ledger_inv(tbl_inward, tbl_vouchers, tbl_ledgers, tbl_inv, SupplyType == "out" ? "Sales" : "Purchase", "b2b", codeNo, year, Period, SupplyType, clientStateCode, false, true);

            if (isimpExemp && _is1000Error == false)
            {
                fillinvoucher_ledger_inv(tbl_exemp, tbl_vouchers, tbl_ledgers, tbl_inv, SupplyType == "out" ? "Sales" : "Purchase", "exemp", codeNo, year, Period, SupplyType, clientStateCode, false, false);

            }
            if (_is1000Error == false)
                fillinvoucher_ledger_inv(tbl_crdr, tbl_vouchers, tbl_ledgers, tbl_inv, "Credit Note", "cdnr", codeNo, year, Period, SupplyType, clientStateCode, false, true);

            // setinvoicevaluesofZero runs on the shared tables after the main and note fills and
            // before their invalid entries are pruned.
            if (_is1000Error == false)
                setinvoicevaluesofZero(tbl_vouchers, tbl_inv);



            if (_is1000Error == false)
            {
                if (SupplyType == "out")
                {
                    // Pruning of the filled tables goes by sheet name: Outward Supply or
                    // Inward_Supply for the main sheet, and CRDRNOTE for notes in both directions.
                    // Each call receives the sheet table and the three filled tables together.
                    remveinvalidenteries(tbl_inward, tbl_vouchers, tbl_ledgers, tbl_inv, "Outward Supply", SupplyType, codeNo, Period, year);
                }
                if (SupplyType == "in")
                {
                    remveinvalidenteries(tbl_inward, tbl_vouchers, tbl_ledgers, tbl_inv, "Inward_Supply", SupplyType, codeNo, Period, year);
                }
                remveinvalidenteries(tbl_crdr, tbl_vouchers, tbl_ledgers, tbl_inv, "CRDRNOTE", SupplyType, codeNo, Period, year);
            }

            // The amendment tables are built and inserted separately, through the connection
            // string from GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0), into
            // tbl_GST_XLVoucher and tbl_GST_XLInvoice, not the tempdb tables.
            if (tbl_amend != null || tbl_crdr_amend != null)
            {
                DataTable tbl_gst_tally_amdvchs = new DataTable("tbl_GST_XLVoucher");
                DataTable tbl_gst_tally_amdinv = new DataTable("tbl_GST_XLInvoice");
                createAmmedmendTable(ref tbl_gst_tally_amdvchs, ref tbl_gst_tally_amdinv);
                string sheetname = "";
                string ipaddress = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                // The amendment sheet is filled as Sales under b2b and the amended notes as credit
                // under cdnr, each under its direction's sheet name. Each is pruned right after it
                // is filled. Both share one voucher table and one invoice table, and these are
                // inserted once after both.
                if (tbl_amend.Rows.Count > 0)
                {
                    sheetname = "Amendment outward supply";
                    if (SupplyType == "in")
                        sheetname = "Amendment_Inward_supply";
                    fillvoucher_inv_amd(tbl_amend, tbl_gst_tally_amdvchs, tbl_gst_tally_amdinv, "Sales", "b2b", codeNo, year, Period, SupplyType, clientStateCode, true, sheetname);
                    remveinvalidenteries_amd(tbl_amend, tbl_gst_tally_amdvchs, tbl_gst_tally_amdinv, sheetname, SupplyType, codeNo, Period, year);
                }
                if (tbl_crdr_amend.Rows.Count > 0)
                {
                    if (SupplyType == "out")
                        sheetname = "Amendment_CRDRNOTES";
                    else
                        sheetname = "CRDR_Amendment";
                    fillvoucher_inv_amd(tbl_crdr_amend, tbl_gst_tally_amdvchs, tbl_gst_tally_amdinv, "credit", "cdnr", codeNo, year, Period, SupplyType, clientStateCode, true, sheetname);
                    remveinvalidenteries_amd(tbl_crdr_amend, tbl_gst_tally_amdvchs, tbl_gst_tally_amdinv, sheetname, SupplyType, codeNo, Period, year);
                }
                bulkinsertdatainvoucherledgerinv(ipaddress, tbl_gst_tally_amdvchs, "tbl_GST_XLVoucher");
                bulkinsertdatainvoucherledgerinv(ipaddress, tbl_gst_tally_amdinv, "tbl_GST_XLInvoice");
            }

            if (_is1000Error == false)
            {
                // The exempt rows are finished by setinvoicevalues and removezerovalueexminvoice,
                // both called with the exemp type on the shared tables.
                if (isimpExemp)
                {
                    setinvoicevalues(tbl_vouchers, tbl_inv, "exemp");
                    removezerovalueexminvoice(tbl_vouchers, tbl_inv, tbl_ledgers, "exemp");
                }
                if (isPropinv == true)
                {
                    if (SupplyType.ToLower() == "in")
                        setPropionatevalues(tbl_inv, tbl_vouchers);
                    // Period is compared as text here, so the outward proportional step runs only
                    // for exactly "13". A value such as "013" passes the numeric checks above but
                    // not this one. Inward data gets the step whenever isPropinv survived the
                    // period test.
                    if (SupplyType.ToLower() == "out" && Period == "13")
                        setPropionatevalues(tbl_inv, tbl_vouchers);
                }
                this.writeinlog(logfile, "Step 6 : now bulk insert data on sql temp tables " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));

                // The main tables go to tempdb only after the exempt and proportional steps have
                // run on them, so the staged rows reflect those steps.
                bulkinsertdatainvoucherledgerinv(getServer, tbl_vouchers, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(getServer, tbl_ledgers, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(getServer, tbl_inv, "tempdb.dbo.tbl_gst_tally_inventory");
                this.writeinlog(logfile, "Step 6 : bulk insert data completed " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));

                if (isimpB2cs)
                {
                    this.writeinlog(logfile, "Step b2cs : now import b2cs sheet data " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));
                    // Clear removes the rows already sent but keeps the columns. The b2cs pass
                    // reuses the same schemas, and its bulk insert sends only b2cs rows.
                    tbl_vouchers.Clear();
                    tbl_ledgers.Clear();
                    tbl_inv.Clear();
                    DataTable tbl_b2cs = new DataTable();
                    tbl_b2cs = resultSet.Tables["b2cs"];

                    // The b2cs sheet is renamed first. It then loses 2 header rows, or 3 for .xlsx
                    // and .xlsm, and ispprocessoledb is not considered here. If the next row's
                    // second cell then reads "Place Of Supply", that row is removed as well, so a
                    // .xlsx sheet can lose four rows in all.
                    funSetTblHeading("Type,Pos,rate,InvTaxValue,Cess_Amt,GSTINecom", ref tbl_b2cs, true);
                    headerRowCount = 2;

                    if (fileExt == ".xlsm" || fileExt == ".xlsx")
                        headerRowCount = 3;


                    for (int k = 0; k < headerRowCount; k++)
                    {
                        if (tbl_b2cs.Rows.Count > 0)
                            tbl_b2cs.Rows.RemoveAt(0);

                    }
                    if (tbl_b2cs.Rows.Count > 0 && tbl_b2cs.Rows[0][1].ToString().ToLower().Trim() == "Place Of Supply".ToLower())
                        tbl_b2cs.Rows.RemoveAt(0);

                    // This test checks for .xls, while the main sheets were checked for .xlsx or
                    // .xlsm. The two agree for those three extensions, but any other extension
                    // gets the list-based filter here and the expression-based one above.
                    if (fileExt == ".xls")
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl_b2cs, "Type <>'' or Pos <>'' or rate <>'' or InvTaxValue <>'' or Cess_Amt <>'' or GSTINecom <>''");
                    }
                    else
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_b2cs, "Type,Pos,rate,InvTaxValue,Cess_Amt,GSTINecom");
                    }

                    if (tbl_b2cs.Rows.Count > 0)
                    {
                        fillinvoucher_ledger_inv(tbl_b2cs, tbl_vouchers, tbl_ledgers, tbl_inv, "Sales", "b2cs", codeNo, year, Period, SupplyType, clientStateCode, true, true);
                        // tblError holds errors from every sheet so far, so the b2cs pruning runs
                        // whenever any error exists, not only when b2cs rows failed.
                        if (tblError.Rows.Count > 0)
                        {
                            remveinvalidenteries(tbl_b2cs, tbl_vouchers, tbl_ledgers, tbl_inv, "b2cs", SupplyType, codeNo, Period, year);
                        }
                        setinvoicevalues(tbl_vouchers, tbl_inv, "b2cs");

                        bulkinsertdatainvoucherledgerinv(getServer, tbl_vouchers, "tempdb.dbo.tbl_gst_tally_vouchers");
                        bulkinsertdatainvoucherledgerinv(getServer, tbl_ledgers, "tempdb.dbo.tbl_gst_tally_ledgers");
                        bulkinsertdatainvoucherledgerinv(getServer, tbl_inv, "tempdb.dbo.tbl_gst_tally_inventory");
                    }
                    this.writeinlog(logfile, "Step b2cs completed " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));
                }
            }

            #endregion
            // For period "13", isAmmend is forced true, which skips the duplicate check. The check
            // is also skipped when the caller passed isAmmend as true.
            if (Period == "13")
            {
                isAmmend = true;
            }
            if (_is1000Error == false && isAmmend == false)
            {
                #region "check duplicate and import summary"
                this.writeinlog(logfile, "Step 7 : now check duplicate data " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));
                DataSet ds_duppos = new DataSet();
                // The loop reads the tables that findduplicateinvoice returns by position. Table 0
                // holds invoice numbers already stored, table 1 holds note numbers, and table 2
                // holds notes whose GSTIN differs from the one stored for their invoice. Each
                // result row is looked up in the current sheet and reported against its first
                // matching row.
                ds_duppos = findduplicateinvoice(year, codeNo, Period, SupplyType, src, getServer);
                this.writeinlog(logfile, "Step 8 : duplicate data getted from sql " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));
                DataView dv_invtbl = null;
                DataView dv_invtblCRDR = null;

                if (tbl_inward != null)
                {
                    dv_invtbl = tbl_inward.DefaultView;
                }
                if (tbl_crdr != null)
                {
                    dv_invtblCRDR = tbl_crdr.DefaultView;
                }

                for (int k1 = 0; k1 < ds_duppos.Tables.Count; k1++)
                {
                    int rowindxx = 0;
                    for (int j = 0; j < ds_duppos.Tables[k1].Rows.Count; j++)
                    {
                        string errormsg = "";
                        string sheetname = "";
                        rowindxx = 0;
                        System.Web.HttpContext.Current.Response.Write(" ");
                        System.Web.HttpContext.Current.Response.Flush();

                        if (k1 == 0)
                        {
                            if (SupplyType == "out")
                            {
                                sheetname = "Outward Supply";
                                errormsg = "Invoice no. (" + ds_duppos.Tables[k1].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + ds_duppos.Tables[k1].Rows[j]["PERIOD"].ToString() + "/ " + ds_duppos.Tables[k1].Rows[j]["Yr"].ToString() + ") with invoice date " + ds_duppos.Tables[k1].Rows[j]["DATE"].ToString();
                                // Outward invoice duplicates are matched on invoice number alone.
                                // Inward ones are matched on number and GSTIN together. The note
                                // check in table 1 follows the same rule.
                                dv_invtbl.RowFilter = "InvNo='" + ds_duppos.Tables[k1].Rows[j]["VOUCHERNUMBER"].ToString() + "'";
                            }
                            else
                            {
                                sheetname = "Inward Supply";
                                errormsg = "Invoice no. (" + ds_duppos.Tables[k1].Rows[j]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + ds_duppos.Tables[k1].Rows[j]["GSTIN"].ToString() + ") already exist in Period (" + ds_duppos.Tables[k1].Rows[j]["PERIOD"].ToString() + "/ " + ds_duppos.Tables[k1].Rows[j]["Yr"].ToString() + ") with invoice date " + ds_duppos.Tables[k1].Rows[j]["DATE"].ToString();
                                dv_invtbl.RowFilter = "InvNo='" + ds_duppos.Tables[k1].Rows[j]["VOUCHERNUMBER"].ToString() + "' and GSTIN='" + ds_duppos.Tables[k1].Rows[j]["GSTIN"].ToString() + "'";
                            }

                            if (dv_invtbl.Count > 0)
                            {
                                // Rows.IndexOf gives the zero-based position in tbl_inward after
                                // header removal. Adding 5 matches the numbering used by the
                                // validation loops. Example: the third data row has index 2 and is
                                // reported as row 7.
                                rowindxx = tbl_inward.Rows.IndexOf(dv_invtbl[0].Row);
                                this.inserterror(sheetname, errormsg, "invoice no.", rowindxx + 5, dv_invtbl[0].Row);
                            }
                        }
                        else if (k1 == 1)
                        {
                            if (SupplyType == "out")
                            {
                                errormsg = "Note no. (" + ds_duppos.Tables[k1].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + ds_duppos.Tables[k1].Rows[j]["PERIOD"].ToString() + "/ " + ds_duppos.Tables[k1].Rows[j]["Yr"].ToString() + ") with note date " + ds_duppos.Tables[k1].Rows[j]["DATE"].ToString();
                                dv_invtblCRDR.RowFilter = "NoteNo='" + ds_duppos.Tables[k1].Rows[j]["VOUCHERNUMBER"].ToString() + "'";
                            }
                            else
                            {
                                errormsg = "Note no. (" + ds_duppos.Tables[k1].Rows[j]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + ds_duppos.Tables[k1].Rows[j]["GSTIN"].ToString() + ") already exist in Period (" + ds_duppos.Tables[k1].Rows[j]["PERIOD"].ToString() + "/ " + ds_duppos.Tables[k1].Rows[j]["Yr"].ToString() + ") with note date " + ds_duppos.Tables[k1].Rows[j]["DATE"].ToString();
                                dv_invtblCRDR.RowFilter = "NoteNo='" + ds_duppos.Tables[k1].Rows[j]["VOUCHERNUMBER"].ToString() + "' and GSTIN='" + ds_duppos.Tables[k1].Rows[j]["GSTIN"].ToString() + "'";
                            }

                            if (dv_invtblCRDR.Count > 0)
                            {
                                rowindxx = tbl_crdr.Rows.IndexOf(dv_invtblCRDR[0].Row);
                                this.inserterror("CRDRNOTE", errormsg, "invoice no.", rowindxx + 5, dv_invtblCRDR[0].Row);
                            }
                        }
                        else if (k1 == 2)
                        {
                            // Table 2 is matched on note number alone through isnull. A note cell
                            // holding DBNull is compared as an empty string, so it matches a
                            // result row whose NoteNo is empty. The error names the invoice and
                            // the GSTIN expected for it.
                            dv_invtblCRDR.RowFilter = "isnull(noteno,'')='" + ds_duppos.Tables[k1].Rows[j]["NoteNo"].ToString() + "'";
                            if (dv_invtblCRDR.Count > 0)
                            {
                                rowindxx = tbl_crdr.Rows.IndexOf(dv_invtblCRDR[0].Row);
                                this.inserterror("CRDRNOTE", "GSTIN no. is wrong. As per our database for invoice no. (" + ds_duppos.Tables[k1].Rows[j]["InvoiceNo"].ToString() + ") GSTIN should be (" + ds_duppos.Tables[k1].Rows[j]["GSTIN_inv"].ToString() + ")   in Period (" + ds_duppos.Tables[k1].Rows[j]["Month_Name"].ToString() + "/ " + ds_duppos.Tables[k1].Rows[j]["Yr"].ToString() + ").", "GSTIN", rowindxx + 5, dv_invtblCRDR[0].Row);
                            }
                        }
                        // Once _is1000Error is set, both loops stop, and no further duplicates are
                        // reported.
                        if (_is1000Error == true)
                            break;
                    }
                    if (_is1000Error == true)
                        break;
                }
                // fillduplicaterecordinxl_gstemp receives both sheets after the loop. The last
                // RowFilter set above is still active on each sheet's DefaultView at this call.
                fillduplicaterecordinxl_gstemp(codeNo, Period, year, tbl_inward, tbl_crdr);
                #endregion
            }

            // With any error recorded, a one-column header table is built with the client's GSTIN,
            // getmontFY's text for the year and getmontName's text for the period, in that order.
            // It is passed to filldatainexcel, and the HSN and document-issue data are then not
            // stored.
            if (tblError.Rows.Count > 0)
            {
                DataTable tbl_clientdetail = new DataTable();
                tbl_clientdetail.Columns.Add("Particular");
                tbl_clientdetail.Rows.Add(new object[] { clientStateCode });
                tbl_clientdetail.Rows.Add(new object[] { getmontFY(year) });
                tbl_clientdetail.Rows.Add(new object[] { getmontName(Convert.ToInt32(Period)) });
                System.Data.DataView dv_headerinfo = tbl_clientdetail.DefaultView;
                filldatainexcel("GSTIN", dv_headerinfo, SupplyType, codeNo, Period, year);
            }
            else
            {
                #region "hsn and doc issue"
                // Only an import with no recorded error reaches this branch. deleteHSNDocData runs
                // when HSN import was requested or a document sheet exists. It therefore runs even
                // when the HSN insert below is skipped because no hsn sheet was found.
                if (isimpHSN || isDocIssue)
                    deleteHSNDocData(src);
                #endregion

                #region "hsn issue"
                if (isimpHSN == true)
                {
                    if (isexp)
                    {
                        // The HSN rows go to tbl_gst_hsnwissumry, a name without the tempdb prefix
                        // the staging tables use, and validatehsnsummary runs right after the
                        // insert.
                        bulkinsertdatainvoucherledgerinv(getServer, tbl_hsn, "tbl_gst_hsnwissumry");
                        validatehsnsummary(codeNo, Period, year, SupplyType, getServer, src);
                    }
                }

                #endregion

                #region "Documents issue import"
                if (isDocIssue)
                {
                    bulkinsertDocissue(getServer, tbl_DocIssue, codeNo, Period, src);
                }
                #endregion

            }

            this.writeinlog(logfile, "Step 9 : all xl data transfered in temp tables " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));

            #region "clear the memory objects"

            tbl_exemp = null;
            tbl_tax_pa_sales = null;
            tbl_hsn = null;
            tbl_DocIssue = null;
            tbl_advanceissued = null;
            tbl_advanceissuedpending = null;
            tbl_riwtinvoice = null;
            tbl_crdr_amend = null;
            tbl_amend = null;
            tbl_inward = null;
            tbl_crdr = null;

            // resultSet is set to null. Another call on this instance throws at its first
            // resultSet access unless the workbook has been loaded again. GC.Collect then forces a
            // full collection.
            resultSet = null;

            GC.Collect();
            #endregion

            // tblError is returned still holding every error recorded during the call. An empty
            // table means the import recorded no error.
            return tblError;

        }
    }

}
