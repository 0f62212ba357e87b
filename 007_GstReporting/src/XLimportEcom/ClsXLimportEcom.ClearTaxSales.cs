/*
 * Converts ClearTax-format Excel sheets of sales, purchases and credit notes into voucher, ledger
 * and inventory rows and bulk-inserts them into tempdb tables. Credit notes that cite an original
 * note go instead to separate XL voucher and invoice tables. importClearTax_Sales_XLdata finds the
 * header row, maps known header texts to internal column names on the shared dtsale table, copies
 * each data row and derives InvValue. When ClrTax_NotSingle is 1 it returns that table, and
 * otherwise it fills and saves the rows itself. importClearTaxXL combines the parsed sales and
 * credit note tables, fills and saves them, then calls getdupdataofecom. The three private helpers
 * each make one stored procedure call keyed on Codeno, FinYear and Period.
 */
using System;
using System.Data;
using EvraNia.Function;
using EvraNia.CommFunctions;
using EvraNia;
using GSTExtLib;

namespace XLimportEcom
{
    public partial class ClsXLimportEcom : Gst_XLimport.ClsXLimport
    {
        #region"function to findduplicate number of inoivce..............."
        /// <summary>
        /// Runs the FindDuplicate action of the duplicate-invoice procedure for the current client
        /// and period and returns its result sets. Period is passed both as the period and as the
        /// annual period.
        /// </summary>
        DataSet checkDuplicate_Invoice()
        {
            DataSet ds = new DataSet();
            // The parameter names are one string split on '~' and matched by position to the value
            // array, so both must keep the same count and order: five names here, five values.
            ds = new dataConnSQL(DB.ID, Convert.ToInt32(FinYear)).FillDataset("usp_gst_XL_CheckDuplicate_Invoice_Annual",
                "@action_type~@codeno~@year~@period~@AnnPeriod",
                new object[] { "FindDuplicate", Codeno, FinYear, Period, Period });

            return ds;
        }
        #endregion

        #region"createmismatchcall.................."
        /// <summary>
        /// Asks the annual mismatch procedure to build the XL mismatch data for one supply type and
        /// state code. Branch is fixed at 0, FinYear doubles as the amendment year, and the
        /// delete-old-data and nil-to-B2CS flags are both true. The returned DataSet is not read.
        /// </summary>
        void createmismatchcall(string type, string statecode)
        {
            DataSet ds = new DataSet();

            ds = new dataConnSQL(DB.ID, Convert.ToInt32(FinYear)).FillDataset("usp_gst_XL_AnnualMismatch", "@purpose~@codeno~@finyear~@period~@supplytype~@type~@gstStateCode~@BranchId~@AmdYear~@isDeleteOldData~@annPeriod~@isNilToB2cs~@isGSTR4",
                        new object[] { "createXLMismatch", Codeno, FinYear, Period, supplyType, type, statecode, 0, FinYear, true, Period, true, _isGSTR4 });

        }
        #endregion

        #region"createtemptables.................."
        /// <summary>
        /// Executes action 6 of the XL import procedure with caller "annual" and the document-issue
        /// flag set. Like the other helpers it opens a connection for the current FinYear.
        /// </summary>
        void createtemptables()
        {
            dataConnSQL dc = new dataConnSQL(DB.ID, Convert.ToInt32(FinYear));
            dc.ExecNonQry("Usp_Gst_XL_Import", "@action_id~@client_Id~@finyear~@period~@AnnPeriod~@supplytype~@isDocissueExists~@caller",
               new object[] { 6, Codeno, FinYear, Period, Period, supplyType, true, "annual" });
        }
        #endregion

        /// <summary>
        /// Entry point for a combined ClearTax import. It parses the sales sheet and the credit
        /// note sheet, fills one set of voucher, ledger and inventory tables from both, routes
        /// credit notes that cite an original note to the amendment tables, and bulk-inserts
        /// everything. It returns tblError, not the imported rows.
        /// </summary>
        public DataTable importClearTaxXL(DataTable dtTblSale, DataTable dtTblCr)
        {
            // Both tables start empty so that a sheet with no columns simply contributes zero rows
            // to the check below.
            DataTable TblSale = new DataTable();
            DataTable TblCrDr = new DataTable();

            if (dtTblSale.Columns.Count > 0)
            {
                TblSale = importClearTax_Sales_XLdata(dtTblSale);
            }
            if (dtTblCr.Columns.Count > 0)
            {
                TblCrDr = importClearTax_CrDr_XLdata(dtTblCr);
            }
            // Throws only when both sheets yield no rows. One empty sheet is allowed.
            if (TblSale.Rows.Count <= 0 && TblCrDr.Rows.Count <= 0)
            {
                throw new System.Exception("No data found in Excel sheet");
            }
            DataTable dt = new DataTable("tbl_gst_tally_vouchers");
            DataTable dt1 = new DataTable("tbl_gst_tally_ledgers");
            DataTable dt2 = new DataTable("tbl_gst_tally_inventory");
            // Builds the three empty destination tables that the fill calls below append to.
            createVoucherLedgerInventoryTable(ref dt, ref dt1, ref dt2, FinYear.ToString(), Codeno, Period, supplyType, false, true, ExecutionSource.Software, consString, false);

            // The client's GSTIN is looked up by Codeno and passed to every fill call.
            string strGSTNO = new Pridedor().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();
            // Run before any fill, in the same order importClearTax_Sales_XLdata uses.
            getendstartdate(Convert.ToInt32(Period), FinYear);

            DataTable dtAmd = new DataTable();
            DataTable dtAmd_Crdr = new DataTable();
            DataTable dtSale = new DataTable();
            DataTable dtCrdr = new DataTable();

            if (dtTblSale.Columns.Count > 0)
            {
                // DefaultView.ToTable gives a separate copy, so the fill works on dtSale while
                // TblSale is what the invalid-entry pass receives.
                dtSale = TblSale.DefaultView.ToTable();
                // Supply type "out" fills the rows as Sales. Any other value fills them as
                // Purchase.
                fillinvoucher_ledger_inv(dtSale, dt, dt1, dt2, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, strGSTNO, false, true);
                // TblSale is passed by ref, so this call may replace the table the variable points
                // to. It runs after the fill.
                remveinvalidenteries(ref TblSale, "Outward Supply", supplyType, Codeno, Period, FinYear.ToString());
            }
            if (dtTblCr.Columns.Count > 0)
            {
                // Credit notes with an empty or null org_nt_num are filled as vouchers, and those
                // with one go to the amendment table. isnull treats DBNull the same as an empty
                // string.
                DataView dv = TblCrDr.DefaultView;
                dv.RowFilter = "isnull(org_nt_num,'') <>''";
                dtAmd_Crdr = dv.ToTable();
                dv.RowFilter = "isnull(org_nt_num,'') =''";
                dtCrdr = dv.ToTable();
                fillinvoucher_ledger_inv(dtCrdr, dt, dt1, dt2, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, strGSTNO, false, true);
                // The whole TblCrDr is passed here, including the rows that went to dtAmd_Crdr,
                // while the fill above received only dtCrdr.
                remveinvalidenteries(ref TblCrDr, "CRDRNOTE", supplyType, Codeno, Period, FinYear.ToString());
            }
            // The amendment tables are created, filled and inserted only when there is at least
            // one amendment row.
            if (dtAmd.Rows.Count > 0 || dtAmd_Crdr.Rows.Count > 0)
            {
                // ExtraParm is set before the amendment fills run.
                ExtraParm = "ClearTax";
                DataTable dtxlVoucher = new DataTable("tbl_GST_XLVoucher");
                DataTable dtxlInvoice = new DataTable("tbl_GST_XLInvoice");
                createAmmedmendTable(ref dtxlVoucher, ref dtxlInvoice);

                string voucher = "Sales";
                // Amendment rows are written through a connection string obtained for a fixed
                // software id, not through consString.
                string sqlConnAmd = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                if (dtAmd.Rows.Count > 0)
                {
                    fillvoucher_inv_amd(dtAmd, dtxlVoucher, dtxlInvoice, "Sales", "b2b", Codeno, FinYear.ToString(), Period, supplyType, strGSTNO, true, voucher);

                    remveinvalidenteries_amd(dtAmd, dtxlVoucher, dtxlInvoice, voucher, supplyType, Codeno, Period, FinYear.ToString());
                }
                // The voucher label changes from "Sales" to "cdnr" before the credit note
                // amendment pass.
                voucher = "cdnr";
                if (dtAmd_Crdr.Rows.Count > 0)
                {
                    fillvoucher_inv_amd(dtAmd_Crdr, dtxlVoucher, dtxlInvoice, "credit", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, strGSTNO, true, voucher);
                    remveinvalidenteries_amd(dtAmd_Crdr, dtxlVoucher, dtxlInvoice, voucher, supplyType, Codeno, Period, FinYear.ToString());
                }
                // Voucher rows are inserted before invoice rows.
                bulkinsertdatainvoucherledgerinv(sqlConnAmd, dtxlVoucher, "tbl_GST_XLVoucher");
                bulkinsertdatainvoucherledgerinv(sqlConnAmd, dtxlInvoice, "tbl_GST_XLInvoice");
            }
            // The main tables go to tempdb through consString, in the order vouchers, ledgers,
            // inventory.
            bulkinsertdatainvoucherledgerinv(consString, dt, "tempdb.dbo.tbl_gst_tally_vouchers");
            bulkinsertdatainvoucherledgerinv(consString, dt1, "tempdb.dbo.tbl_gst_tally_ledgers");
            bulkinsertdatainvoucherledgerinv(consString, dt2, "tempdb.dbo.tbl_gst_tally_inventory");

            // Called only after all bulk inserts have finished.
            getdupdataofecom();
            return tblError;
        }
        /// <summary>
        /// Reads a raw ClearTax sheet into the shared dtsale table. It works with any table whose
        /// header row sits within the first six rows and whose "Invoice Date" heading sits within
        /// the first five columns. Each data row gets client, period and e-commerce fields plus a
        /// computed InvValue. With ClrTax_NotSingle equal to 1 it returns dtsale. Otherwise it runs
        /// the same fill, clean and insert sequence as importClearTaxXL and returns tblError.
        /// </summary>
        public DataTable importClearTax_Sales_XLdata(DataTable dtTbl)
        {
            // consString is set here and is also used later by importClearTaxXL for its tempdb
            // inserts.
            this.consString = new EvraNia.Function.Function().GetDatabaseString(DB.ID, (int)this.FinYear);
            int ik = dtTbl.Rows.Count;
            int jk = dtTbl.Columns.Count;

            // Sheets with more than 100 columns are read only up to column 60. For example, a
            // 120-column export has headers mapped only in its first 60 columns.
            if (jk > 100)
            {
                jk = 60;
            }
            if (ik == 0)
            {
                // An empty sheet returns tblError straight away, before any header search.
                return this.tblError;
            }

            int num = -1;
            // Scans rows 0 to 5 and columns 0 to 4 for an "Invoice Date" heading, with or without
            // the asterisk and case-insensitive, and keeps the first matching row as the header
            // row. If none matches, num stays -1.
            for (int rk = 0; rk <= 5; rk++)
            {
                for (int lk = 0; lk < 5; lk++)
                {
                    if (dtTbl.Rows[rk][lk].ToString().ToLower().Trim() == "Invoice Date *".ToLower() || dtTbl.Rows[rk][lk].ToString().ToLower().Trim() == "Invoice Date".ToLower())
                    {
                        num = rk;
                        break;
                    }
                }
                if (num > -1)
                {
                    break;
                }
            }

            #region "for 2001 Pre filled GSTR2 Excel" "for 3501 GSTR2A Excel"
            // Each header cell that matches a known ClearTax heading adds a column with the
            // internal name to dtsale. Cells that match nothing are ignored. Both sides of each
            // comparison are lowercased, but inner spacing must match exactly.
            for (int rk = 0; rk < jk; rk++)
            {
                string name = "";
                string str = dtTbl.Rows[num][rk].ToString().ToLower().Trim();

                if (str == "Customer Billing Name".ToLower())
                {
                    name = "RecName";
                }
                if (str == "Customer Billing GSTIN".ToLower())
                {
                    name = "GSTIN";
                }

                //2001 cols
                if (str == "Invoice Number *".ToLower() || str == "Invoice Number".ToLower())
                {
                    name = "InvNo";
                }
                if (str == "Invoice Date *".ToLower() || str == "Invoice Date".ToLower()) 
                {
                    name = "InvDate";
                }                  
                if (str == "Is the item a GOOD (G) or SERVICE (S)".ToLower())
                {
                    name = "GoodOrService";
                }               
                if (str == "Item Unit of Measurement".ToLower()) 
                {
                    name = "Unit";
                }
                if (str == "Item Description".ToLower()) 
                {
                    name = "HSNServ_Name";
                }
                if (str == "Item Quantity".ToLower()) 
                {
                    name = "Qty";
                }
                if (str == "HSN or SAC code".ToLower())
                {
                    name = "HSN";
                }              
                if (str == "State Place of Supply *".ToLower() || str == "State Place of Supply".ToLower()) 
                {
                    name = "Pos";
                }
                if (str == "Customer's Billing State".ToLower() || str=="Customer Billing State".ToLower() ) 
                {
                    name = "StateName";
                }
                if (str == "Item Taxable Value *".ToLower() || str == "Item Taxable Value".ToLower()) 
                {
                    name = "InvTaxValue";
                }               
                if (str == "Is Reverse Charge Applicable?".ToLower()) 
                {
                    name = "IndRevCharge";
                }
                if (str == "Is this a Nil Rated/Exempt/NonGST item?".ToLower())
                {
                    name = "ItemType";
                }
                
                //export                
                if (str == "Type of Export".ToLower())
                {
                    // Export and import headings share the names BillDes, PortCode, BillNo and
                    // BillDate, so a sales sheet and a purchase sheet land in the same columns.
                    name = "BillDes";
                }
                if (str == "Shipping Port Code - Export".ToLower())
                {
                    name = "PortCode";
                }
                if (str == "Shipping Bill Number - Export".ToLower())
                {
                    name = "BillNo";
                }
                if (str == "Shipping Bill Date - Export".ToLower())
                {
                    name = "BillDate";
                }
                
                if (str == "CGST Rate".ToLower())
                {
                    name = "CGST_Rate";
                }
                if (str == "SGST Rate".ToLower())
                {
                    name = "SGST_Rate";
                }
                if (str == "IGST Rate".ToLower())
                {
                    name = "IGST_Rate";
                }
                if (str == "CGST Amount".ToLower())
                {
                    name = "CGST_Amt";
                }
                if (str == "SGST Amount".ToLower())
                {
                    name = "SGST_Amt";
                }
                if (str == "IGST Amount".ToLower())
                {
                    name = "IGST_Amt";
                }
                if (str == "CESS Amount".ToLower())
                {
                    name = "Cess_Amt";
                }
                if (str == "Original Invoice Date (In case of amendment)".ToLower()) 
                {
                    name = "Orgidt";
                }
                if (str == "Original Invoice Number (In case of amendment)".ToLower())
                {
                    name = "OrgInum";
                }
                if (str == "Return Filing Month".ToLower())
                {
                    name = "OrgMonth";
                }

                if (str == "Original Invoice Date (In case of amendment)".ToLower())
                {
                    name = "Orgidt";
                }
                if (str == "Original Invoice Number (In case of amendment)".ToLower())
                {
                    name = "OrgInum";
                }
                if (str == "Return Filing Month".ToLower())
                {
                    name = "OrgMonth";
                }               

                #region "for 3501 GSTR2A Excel"
                //3501 cols
                if (str == "Supplier Name".ToLower()) 
                {
                    // Supplier-side headings map onto the same names as customer-side ones
                    // (RecName, GSTIN, StateName). A sheet must not carry both kinds, because
                    // adding a column name that already exists makes DataColumnCollection.Add
                    // throw.
                    name = "RecName";
                }
                if (str == "Supplier GSTIN".ToLower())
                {
                    name = "GSTIN";
                }               
                if (str == "Supplier State".ToLower())
                {
                    name = "StateName";
                }
                if (str == "ITC Claim Type".ToLower()) 
                {
                    name = "eligibilitytype";
                }
                if (str == "IGST ITC Claim Amount".ToLower())
                {
                    name = "igstavbl";
                }
                if (str == "CGST ITC Claim Amount".ToLower())
                {
                    name = "cgstavbl";
                }
                if (str == "SGST ITC Claim Amount".ToLower()) 
                {
                    name = "sgstavbl";
                }
                if (str == "CESS ITC Claim Amount".ToLower())
                {
                    name = "cessavbl";
                }

                //3501 Import cols
                if (str == "Type of Import (Goods, Services, SEZ)".ToLower())
                {
                    name = "BillDes";
                }
                if (str == "Bill of Entry Port Code".ToLower())
                {
                    name = "PortCode";
                }
                if (str == "Bill of Entry Number".ToLower())
                {
                    name = "BillNo";
                }
                if (str == "Bill of Entry Date".ToLower())
                {
                    name = "BillDate";
                }
                #endregion 

                name = name.Replace(" ", "");
                if (name != "") this.dtsale.Columns.Add(name);
            }

            // Fixed columns filled by code rather than from the sheet. Their names must not clash
            // with any mapped header name.
            dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn( "Client_Id" ),
                new DataColumn( "FinYear" ),
                new DataColumn( "Period" ),
                new DataColumn( "supplytype" ),
                new DataColumn( "isNotValid" ),
                new DataColumn( "Error" ),
                new DataColumn( "OrgFyear" ),
                
            });
            
            dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn( "GSTINecom"),
                new DataColumn( "NameOfecom"),
                new DataColumn( "InvValue")
                
            });

            // RowIndex is the only typed column. All the others default to string, which is why
            // numbers below are stored as text.
            dtsale.Columns.Add(new DataColumn("RowIndex", typeof(System.Int32)));
            #endregion

            // Data rows start right after the header row. For example, with the header found at
            // row 2, the first data row read is i = 3, and that value is stored as its RowIndex.
            for (int i = num + 1; i < ik; i++)
            {
                // A row is taken only if its second column is non-blank, which skips trailing
                // empty lines.
                if (dtTbl.Rows[i][1].ToString().Trim().ToLower() != "")
                {
                    DataRow drsale = null;
                    drsale = dtsale.NewRow();
                    drsale["Client_Id"] = Codeno;
                    drsale["FinYear"] = FinYear.ToString();
                    drsale["Period"] = Period;
                    drsale["supplytype"] = supplyType;
                    drsale["RowIndex"] = i;

                    // The e-commerce GSTIN and name come from instance fields and are the same for
                    // every row of the sheet.
                    drsale["GSTINecom"] = ecomtin;
                    drsale["NameOfecom"] = ecomname;

                    // The header mapping is repeated for every cell. Every name this loop can
                    // produce must already have been added as a column by the mapping loop above,
                    // or the assignment to drsale[name] throws.
                    for (int j = 0; j < jk; j++)
                    {
                        string name = "";
                        string str = dtTbl.Rows[num][j].ToString().Trim().ToLower();

                        if (str == "Customer Billing Name".ToLower())
                        {
                            name = "RecName";
                        }
                        if (str == "Customer Billing GSTIN".ToLower())
                        {
                            name = "GSTIN";
                        }

                        if (str == "Supplier Name".ToLower())
                        {
                            name = "RecName";
                        }
                        if (str == "Supplier GSTIN".ToLower())
                        {
                            name = "GSTIN";
                        }

                        //2001 cols
                        if (str == "Invoice Number *".ToLower() || str == "Invoice Number".ToLower())
                        {
                            name = "InvNo";
                        }
                        if (str == "Invoice Date *".ToLower() || str == "Invoice Date".ToLower())
                        {
                            name = "InvDate";
                        }
                        if (str == "Is the item a GOOD (G) or SERVICE (S)".ToLower())
                        {
                            name = "GoodOrService";
                        }
                        if (str == "Item Unit of Measurement".ToLower())
                        {
                            name = "Unit";
                        }
                        if (str == "Item Description".ToLower())
                        {
                            name = "HSNServ_Name";
                        }
                        if (str == "Item Quantity".ToLower())
                        {
                            name = "Qty";
                        }
                        if (str == "HSN or SAC code".ToLower())
                        {
                            name = "HSN";
                        }
                        if (str == "State Place of Supply *".ToLower() || str == "State Place of Supply".ToLower())
                        {
                            name = "Pos";
                        }
                        if (str == "Customer's Billing State".ToLower() || str == "Customer Billing State".ToLower())
                        {
                            name = "StateName";
                        }
                        if (str == "Supplier State".ToLower())
                        {
                            name = "StateName";
                        }
                        if (str == "Item Taxable Value *".ToLower() || str == "Item Taxable Value".ToLower())
                        {
                            name = "InvTaxValue";
                        }
                        if (str == "Is Reverse Charge Applicable?".ToLower())
                        {
                            name = "IndRevCharge";
                        }
                        if (str == "Is this a Nil Rated/Exempt/NonGST item?".ToLower())
                        {
                            name = "ItemType";
                        }

                        //export
                        if (str == "Type of Export".ToLower())
                        {
                            name = "BillDes";
                        }
                        if (str == "Type of Import (Goods, Services, SEZ)".ToLower())
                        {
                            name = "BillDes";
                        }
                        if (str == "Shipping Port Code - Export".ToLower())
                        {
                            name = "PortCode";
                        }
                        if (str == "Shipping Bill Number - Export".ToLower())
                        {
                            name = "BillNo";
                        }
                        if (str == "Shipping Bill Date - Export".ToLower())
                        {
                            name = "BillDate";
                        }
                        if (str == "Bill of Entry Port Code".ToLower())
                        {
                            name = "PortCode";
                        }
                        if (str == "Bill of Entry Number".ToLower())
                        {
                            name = "BillNo";
                        }
                        if (str == "Bill of Entry Date".ToLower())
                        {
                            name = "BillDate";
                        }

                        if (str == "CGST Rate".ToLower())
                        {
                            name = "CGST_Rate";
                        }
                        if (str == "SGST Rate".ToLower())
                        {
                            name = "SGST_Rate";
                        }
                        if (str == "IGST Rate".ToLower())
                        {
                            name = "IGST_Rate";
                        }
                        if (str == "CGST Amount".ToLower())
                        {
                            name = "CGST_Amt";
                        }
                        if (str == "SGST Amount".ToLower())
                        {
                            name = "SGST_Amt";
                        }
                        if (str == "IGST Amount".ToLower())
                        {
                            name = "IGST_Amt";
                        }
                        if (str == "CESS Amount".ToLower())
                        {
                            name = "Cess_Amt";
                        }
                        if (str == "Original Invoice Date (In case of amendment)".ToLower())
                        {
                            name = "Orgidt";
                        }
                        if (str == "Original Invoice Number (In case of amendment)".ToLower())
                        {
                            name = "OrgInum";
                        }
                        if (str == "Return Filing Month".ToLower())
                        {
                            name = "OrgMonth";
                        }

                        //3501 cols
                        if (str == "ITC Claim Type".ToLower())
                        {
                            name = "eligibilitytype";
                        }
                        if (str == "IGST ITC Claim Amount".ToLower())
                        {
                            name = "igstavbl";
                        }
                        if (str == "CGST ITC Claim Amount".ToLower())
                        {
                            name = "cgstavbl";
                        }
                        if (str == "SGST ITC Claim Amount".ToLower())
                        {
                            name = "sgstavbl";
                        }
                        if (str == "CESS ITC Claim Amount".ToLower())
                        {
                            name = "cessavbl";
                        }

                        name = name.Replace(" ", "");
                        string strVal = dtTbl.Rows[i][j].ToString().Trim();
                        // Removes each pair of consecutive double-quote characters from the
                        // trimmed cell text.
                        strVal = strVal.Replace("\"\"", "").Replace("\"\"", "");
						
                        if (name != "") drsale[name] = strVal;
                    }
                    decimal invValue = 0;
                    decimal igst_amt = 0;
                    decimal cgst_amt = 0;
                    decimal sgst_amt = 0;
                    decimal cess_amt = 0;
                    decimal inv_value = 0;
                    
                    // Each of these five columns must exist in dtsale, so the sheet needs all five
                    // headings. An unparsable or blank value leaves its amount at 0.
                    decimal.TryParse(drsale["InvTaxValue"].ToString(), out inv_value);
                    decimal.TryParse(drsale["CGST_Amt"].ToString(), out cgst_amt);
                    decimal.TryParse(drsale["SGST_Amt"].ToString(), out sgst_amt);
                    decimal.TryParse(drsale["IGST_Amt"].ToString(), out igst_amt);
                    decimal.TryParse(drsale["Cess_Amt"].ToString(), out cess_amt);
                    // InvValue is the taxable value plus all tax amounts. For example, taxable
                    // 1000 with CGST 90, SGST 90, IGST 0 and cess 0 gives 1180.
                    invValue = inv_value + cgst_amt + sgst_amt + igst_amt + cess_amt;
                    drsale["InvValue"] = invValue.ToString();
                    dtsale.Rows.Add(drsale);
                }
            }
            // With the flag set to 1, the parsed rows are returned without being filled or saved.
            // importClearTaxXL treats the returned table as parsed rows.
            if(ClrTax_NotSingle ==1)
            {
                return dtsale;
            }

            // Reached only when the flag is not 1. A sheet with headers but no usable data row
            // throws here.
            if (dtsale.Rows.Count <= 0)
            {
                throw new System.Exception("No data found in Excel sheet");
            }
            DataTable dt = new DataTable("tbl_gst_tally_vouchers");
            DataTable dt1 = new DataTable("tbl_gst_tally_ledgers");
            DataTable dt2 = new DataTable("tbl_gst_tally_inventory");
            // Same destination setup, GSTIN lookup and date step as in importClearTaxXL, in the
            // same order.
            createVoucherLedgerInventoryTable(ref dt, ref dt1, ref dt2, FinYear.ToString(), Codeno, Period, supplyType, false, true, ExecutionSource.Software, consString, false);

            string strGSTNO = new Pridedor().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();
            getendstartdate(Convert.ToInt32(Period), FinYear);

            fillinvoucher_ledger_inv(dtsale, dt, dt1, dt2, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, strGSTNO, false, true);

            // The label passed to the invalid-entry pass follows the supply type: "Outward Supply"
            // for "out" and "inward Supply" for anything else.
            if (supplyType == "out")
            {
                remveinvalidenteries(ref dtsale, "Outward Supply", supplyType, Codeno, Period, FinYear.ToString());
            }
            else
            {
                remveinvalidenteries(ref dtsale, "inward Supply", supplyType, Codeno, Period, FinYear.ToString());
            }

            // The inserts run in the same order as in importClearTaxXL, and getdupdataofecom runs
            // after them.
            bulkinsertdatainvoucherledgerinv(consString, dt, "tempdb.dbo.tbl_gst_tally_vouchers");
            bulkinsertdatainvoucherledgerinv(consString, dt1, "tempdb.dbo.tbl_gst_tally_ledgers");
            bulkinsertdatainvoucherledgerinv(consString, dt2, "tempdb.dbo.tbl_gst_tally_inventory");

            getdupdataofecom();

            return this.tblError;
        }
    }
}
