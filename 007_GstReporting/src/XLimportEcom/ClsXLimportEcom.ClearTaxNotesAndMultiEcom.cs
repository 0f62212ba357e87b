/*
 * Imports credit and debit notes from a ClearTax-style spreadsheet and runs the multi-marketplace
 * import, then reports voucher and note numbers that the database already holds.
 * importClearTax_CrDr_XLdata finds the heading row, maps known header captions to internal column
 * names in dtcr, and adds one row per data line with a computed invoice value. Unless
 * ClrTax_NotSingle is 1, it turns dtcr into voucher, ledger and inventory tables, bulk-copies them
 * into tempdb, and runs the duplicate check. import_multi_ecom runs each selected source's
 * importer against shared "multi" tables and bulk-inserts them once at the end. The duplicate
 * routines match rows from findduplicateinvoice back to spreadsheet rows and log each match
 * through inserterror.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using GstReporting;
using EvraNia;
using GSTExtLib;
using System.Data.SqlClient;


namespace XLimportEcom
{
    public partial class ClsXLimportEcom : Gst_XLimport.ClsXLimport
    {
        /// <summary>
        /// Returns tblError, or dtcr when ClrTax_NotSingle is 1. Rows are appended to the dtcr
        /// field, and column mapping is done twice: once to create dtcr's columns and again per
        /// data row. Both passes must use the same caption-to-name table, or a row would write to a
        /// column that was never added.
        /// </summary>
        public DataTable importClearTax_CrDr_XLdata(DataTable dtTbl)
        {
            // Connection string for the client's database for this financial year; the later bulk
            // inserts and the duplicate lookup use it.
            consString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, (int)this.FinYear);

            #region Variable Declaration
            int i, j, n, m;
            m = dtTbl.Rows.Count;//For counting the rows
            n = dtTbl.Columns.Count;//For counting the colums
            // Caps the scanned width. With 120 sheet columns only indices 0 to 59 are mapped; with
            // 80 columns all 80 are scanned, because the cap applies only above 100.
            if (n > 100)
            {
                n = 60;
            }
            #endregion

            #region finding Heading Row
            // An empty sheet returns tblError at once and leaves dtcr unchanged.
            if (m == 0)
            {
                return tblError;
            }
            // Stays -1 unless a note-number caption is found in the search window below.
            int HeadingRow = -1;

            // Looks for the heading only in rows 0 to 5 and columns 0 to 4, so the caption must
            // sit near the top-left of the sheet.
            for (int count = 0; count <= 5; count++)
            {
                for (int count1 = 0; count1 < 5; count1++)
                {
                    // Both sides are lowercased and the cell is trimmed, so "credit/debit note
                    // number *" with any letter case matches, with or without the asterisk.
                    if (dtTbl.Rows[count][count1].ToString().ToLower().Trim() == "Credit/Debit Note Number *".ToLower() || dtTbl.Rows[count][count1].ToString().ToLower().Trim() == "Credit/Debit Note Number".ToLower())
                    {
                        HeadingRow = count;
                        break;
                    }
                }
                if (HeadingRow > -1)
                {
                    break;
                }
            }
            #endregion

            #region Adding Columns

            // First pass: each recognised heading caption adds one named column to dtcr.
            // Unrecognised captions are skipped, so extra sheet columns do no harm.
            for (j = 0; j < n; j++)
            {
                string dtColumnName = "";

                // Lowercased and trimmed heading text; every comparison below lowercases its
                // literal as well, so matching ignores case.
                string aa = dtTbl.Rows[HeadingRow][j].ToString().ToLower().Trim();

                if (aa == "Customer Billing Name".ToLower())
                {
                    dtColumnName = "RecName";
                }

                if (aa == "Customer Billing GSTIN".ToLower())
                {
                    dtColumnName = "GSTIN";
                }
                if (aa == "Invoice Number *".ToLower() || aa == "Invoice Number".ToLower())
                {
                    dtColumnName = "InvNo";
                }
                if (aa == "Invoice Date *".ToLower() || aa == "Invoice Date".ToLower())
                {
                    dtColumnName = "InvDate";
                }
                if (aa == "Is the item a GOOD (G) or SERVICE (S)".ToLower())
                {
                    dtColumnName = "GoodOrService";
                }
                if (aa == "Item Unit of Measurement".ToLower())
                {
                    dtColumnName = "Unit";
                }
                if (aa == "Item Description".ToLower())
                {
                    dtColumnName = "HSNServ_Name";
                }
                if (aa == "Item Quantity".ToLower())
                {
                    dtColumnName = "Qty";
                }
                if (aa == "HSN or SAC code".ToLower())
                {
                    dtColumnName = "HSN";
                }
                if (aa == "State Place of Supply *".ToLower() || aa == "State Place of Supply".ToLower())
                {
                    dtColumnName = "Pos";
                }
                if (aa == "Customer's Billing State".ToLower() || aa == "Customer Billing State".ToLower())
                {
                    dtColumnName = "StateName";
                }
                if (aa == "Item Taxable Value *".ToLower() || aa == "Item Taxable Value".ToLower())
                {
                    dtColumnName = "InvTaxValue";
                }
                if (aa == "Is Reverse Charge Applicable?".ToLower())
                {
                    dtColumnName = "IndRevCharge";
                }
                if (aa == "Is this a Nil Rated/Exempt/NonGST item?".ToLower())
                {
                    dtColumnName = "ItemType";
                }
                if (aa == "Type of Export".ToLower())
                {
                    dtColumnName = "BillDes";
                }
                if (aa == "Shipping Port Code - Export".ToLower())
                {
                    dtColumnName = "PortCode";
                }
                if (aa == "Shipping Bill Number - Export".ToLower())
                {
                    dtColumnName = "BillNo";
                }
                if (aa == "Shipping Bill Date - Export".ToLower())
                {
                    dtColumnName = "BillDate";
                }
                if (aa == "CGST Rate".ToLower())
                {
                    dtColumnName = "CGST_Rate";
                }
                if (aa == "SGST Rate".ToLower())
                {
                    dtColumnName = "SGST_Rate";
                }
                if (aa == "IGST Rate".ToLower())
                {
                    dtColumnName = "IGST_Rate";
                }
                if (aa == "CGST Amount".ToLower())
                {
                    dtColumnName = "CGST_Amt";
                }
                if (aa == "SGST Amount".ToLower())
                {
                    dtColumnName = "SGST_Amt";
                }
                if (aa == "IGST Amount".ToLower())
                {
                    dtColumnName = "IGST_Amt";
                }
                if (aa == "CESS Amount".ToLower())
                {
                    dtColumnName = "Cess_Amt";
                }
                if (aa == "Is this note for a Pre-GST Invoice?".ToLower())
                {
                    dtColumnName = "PreGST";
                }
                if (aa == "Reason for issuing CDN".ToLower())
                {
                    dtColumnName = "ReasonNote";
                }
                // Several captions accept both a plain form and a form ending in " *", so
                // templates that mark mandatory fields with an asterisk map to the same column.
                if (aa == "Credit/Debit Note Number".ToLower() || aa == "Credit/Debit Note Number *".ToLower())
                {
                    dtColumnName = "NoteNo";
                }
                if (aa == "Credit/Debit Note Date".ToLower() || aa == "Credit/Debit Note Date *".ToLower())
                {
                    dtColumnName = "NoteDate";
                }
                if (aa == "Credit(C)/Debit(D) Note Type".ToLower() || aa == "Credit(C)/Debit(D) Note Type *".ToLower())
                {
                    dtColumnName = "NoteType";
                }

                if (aa == "Original Credit/Debit Note Date (In case of amendment)".ToLower())
                {
                    dtColumnName = "org_nt_dt";
                }

                if (aa == "Original Credit/Debit Note Number (In case of amendment)".ToLower())
                {
                    dtColumnName = "org_nt_num";
                }

                if (aa == "Return Filing Month".ToLower())
                {
                    dtColumnName = "OrgMonth";
                }

                // Removing spaces has no effect on the fixed names above. An empty name means the
                // caption was not recognised.
                dtColumnName = dtColumnName.Replace(" ", "");
                if (dtColumnName != "")
                {
                    // A caption that appears twice in the heading row would add the same column
                    // name twice, which DataColumnCollection rejects with an exception.
                    dtcr.Columns.Add(dtColumnName);
                }

            }

            #region ADD COMPULSARY COLUMNS
            // Columns every row needs whether or not the sheet has them; most of these are filled
            // from instance fields rather than from the sheet.
            dtcr.Columns.AddRange(new DataColumn[] {
                                        new DataColumn("Client_Id"),
                                        new DataColumn("FinYear"),
                                        new DataColumn("Period"),
                                        new DataColumn("supplytype"),
                                        new DataColumn("isNotValid"),
                                        new DataColumn("Error"),
                                         new DataColumn("OrgFyear")
                                        });
            // Marketplace GSTIN and name, and InvValue, the computed total written for each row
            // further down.
            dtcr.Columns.AddRange(new DataColumn[] { new DataColumn("GSTINecom"), new DataColumn("NameOfecom"), new DataColumn("InvValue") });
            // Typed int so the duplicate check can turn it back into a sheet position.
            dtcr.Columns.Add(new System.Data.DataColumn("RowIndex", typeof(int)));
            #endregion

            #endregion

            #region Rows Inserting
            // Data rows start immediately below the heading row and run to the end of the sheet.
            for (i = HeadingRow + 1; i < m; i++)
            {
                // A line whose second cell (index 1) is blank after trimming is treated as empty
                // and skipped, whatever the other cells hold.
                if (dtTbl.Rows[i][1].ToString().Trim().ToLower() != "")
                {
                    DataRow dr = null;

                    #region Initialized Row
                    dr = dtcr.NewRow();
                    dr["Client_Id"] = Codeno;
                    dr["FinYear"] = FinYear.ToString();
                    dr["Period"] = Period;
                    dr["supplytype"] = supplyType;
                    // Stores the zero-based source row index; the duplicate report shows it as
                    // rowindex + 1.
                    dr["RowIndex"] = i;
                    #endregion


                    #region ADD COMPULSARY COLUMNS
                    // ecomtin and ecomname are instance fields, so each row carries whichever
                    // marketplace values were set before this call.
                    dr["GSTINecom"] = ecomtin;
                    dr["NameOfecom"] = ecomname;
                    #endregion

                    #region ADD COLUMNS FROM EXCEL
                    // Second pass over the same heading cells: each recognised caption copies the
                    // cell in row i into the matching dtcr column.
                    for (j = 0; j < n; j++)
                    {
                        string dtColumnName = "";

                        string cc = dtTbl.Rows[HeadingRow][j].ToString().Trim().ToLower();


                        if (cc == "Customer Billing Name".ToLower())
                        {
                            dtColumnName = "RecName";
                        }

                        if (cc == "Customer Billing GSTIN".ToLower())
                        {
                            dtColumnName = "GSTIN";
                        }
                        if (cc == "Invoice Number *".ToLower() || cc == "Invoice Number".ToLower())
                        {
                            dtColumnName = "InvNo";
                        }
                        if (cc == "Invoice Date *".ToLower() || cc == "Invoice Date".ToLower())
                        {
                            dtColumnName = "InvDate";
                        }
                        if (cc == "Is the item a GOOD (G) or SERVICE (S)".ToLower())
                        {
                            dtColumnName = "GoodOrService";
                        }
                        if (cc == "Item Unit of Measurement".ToLower())
                        {
                            dtColumnName = "Unit";
                        }
                        if (cc == "Item Description".ToLower())
                        {
                            dtColumnName = "HSNServ_Name";
                        }
                        if (cc == "Item Quantity".ToLower())
                        {
                            dtColumnName = "Qty";
                        }
                        if (cc == "HSN or SAC code".ToLower())
                        {
                            dtColumnName = "HSN";
                        }
                        if (cc == "State Place of Supply *".ToLower() || cc == "State Place of Supply".ToLower())
                        {
                            dtColumnName = "Pos";
                        }
                        if (cc == "Customer's Billing State".ToLower() || cc == "Customer Billing State".ToLower())
                        {
                            dtColumnName = "StateName";
                        }
                        if (cc == "Item Taxable Value *".ToLower() || cc == "Item Taxable Value".ToLower())
                        {
                            dtColumnName = "InvTaxValue";
                        }
                        if (cc == "Is Reverse Charge Applicable?".ToLower())
                        {
                            dtColumnName = "IndRevCharge";
                        }
                        if (cc == "Is this a Nil Rated/Exempt/NonGST item?".ToLower())
                        {
                            dtColumnName = "ItemType";
                        }
                        if (cc == "Type of Export".ToLower())
                        {
                            dtColumnName = "BillDes";
                        }
                        if (cc == "Shipping Port Code - Export".ToLower())
                        {
                            dtColumnName = "PortCode";
                        }
                        if (cc == "Shipping Bill Number - Export".ToLower())
                        {
                            dtColumnName = "BillNo";
                        }
                        if (cc == "Shipping Bill Date - Export".ToLower())
                        {
                            dtColumnName = "BillDate";
                        }
                        if (cc == "CGST Rate".ToLower())
                        {
                            dtColumnName = "CGST_Rate";
                        }
                        if (cc == "SGST Rate".ToLower())
                        {
                            dtColumnName = "SGST_Rate";
                        }
                        if (cc == "IGST Rate".ToLower())
                        {
                            dtColumnName = "IGST_Rate";
                        }
                        if (cc == "CGST Amount".ToLower())
                        {
                            dtColumnName = "CGST_Amt";
                        }
                        if (cc == "SGST Amount".ToLower())
                        {
                            dtColumnName = "SGST_Amt";
                        }
                        if (cc == "IGST Amount".ToLower())
                        {
                            dtColumnName = "IGST_Amt";
                        }
                        if (cc == "CESS Amount".ToLower())
                        {
                            dtColumnName = "Cess_Amt";
                        }
                        if (cc == "Is this note for a Pre-GST Invoice?".ToLower())
                        {
                            dtColumnName = "PreGST";
                        }
                        if (cc == "Reason for issuing CDN".ToLower())
                        {
                            dtColumnName = "ReasonNote";
                        }
                        if (cc == "Credit/Debit Note Number".ToLower() || cc == "Credit/Debit Note Number *".ToLower())
                        {
                            dtColumnName = "NoteNo";
                        }
                        if (cc == "Credit/Debit Note Date".ToLower() || cc == "Credit/Debit Note Date *".ToLower())
                        {
                            dtColumnName = "NoteDate";
                        }
                        if (cc == "Credit(C)/Debit(D) Note Type".ToLower() || cc == "Credit(C)/Debit(D) Note Type *".ToLower())
                        {
                            dtColumnName = "NoteType";
                        }

                        if (cc == "Original Credit/Debit Note Date (In case of amendment)".ToLower())
                        {
                            dtColumnName = "org_nt_dt";
                        }

                        if (cc == "Original Credit/Debit Note Number (In case of amendment)".ToLower())
                        {
                            dtColumnName = "org_nt_num";
                        }

                        if (cc == "Return Filing Month".ToLower())
                        {
                            dtColumnName = "OrgMonth";
                        }
                        dtColumnName = dtColumnName.Replace(" ", "");

                        // Cell text is stored as a string; no type conversion happens here.
                        string value = dtTbl.Rows[i][j].ToString().Trim();
                        // Removes every pair of adjacent double quotes, so a cell holding a""b
                        // becomes ab.
                        value = value.Replace("\"\"", "").Replace("\"\"", "");
                        // Cells under unrecognised captions are dropped.
                        if (dtColumnName != "")
                        {
                            dr[dtColumnName] = value;
                        }

                    }
                    #endregion

                    #region Find Value Stock

                    // The taxable value and the four tax amounts are summed into InvValue.
                    decimal ItemTaxableValue, CGST_Amt, SGST_Amt, IGST_Amt, Cess_Amt;

                    ItemTaxableValue = 0;
                    CGST_Amt = 0;
                    SGST_Amt = 0;
                    IGST_Amt = 0;
                    Cess_Amt = 0;
                    decimal ValueoFStock = 0;

                    // When a column is missing, or its text is not a valid decimal, TryParse
                    // yields 0, so that part adds nothing to the sum.
                    decimal.TryParse(dtcr.Columns.Contains("InvTaxValue") ? dr["InvTaxValue"].ToString() : "", out ItemTaxableValue);
                    decimal.TryParse(dtcr.Columns.Contains("CGST_Amt") ? dr["CGST_Amt"].ToString() : "", out CGST_Amt);
                    decimal.TryParse(dtcr.Columns.Contains("SGST_Amt") ? dr["SGST_Amt"].ToString() : "", out SGST_Amt);
                    decimal.TryParse(dtcr.Columns.Contains("IGST_Amt") ? dr["IGST_Amt"].ToString() : "", out IGST_Amt);
                    decimal.TryParse(dtcr.Columns.Contains("Cess_Amt") ? dr["Cess_Amt"].ToString() : "", out Cess_Amt);

                    // Example: taxable 1000, CGST 90, SGST 90, IGST and cess empty gives 1000 + 90
                    // + 90 + 0 + 0 = 1180.
                    ValueoFStock = ItemTaxableValue + CGST_Amt + SGST_Amt + IGST_Amt + Cess_Amt;
                    dr["InvValue"] = ValueoFStock.ToString();
                    #endregion

                    // The row joins dtcr only after every field, InvValue included, has been set.
                    dtcr.Rows.Add(dr);

                }
            }
            #endregion

            // With ClrTax_NotSingle equal to 1 the caller gets the raw note table, and no voucher
            // tables, database insert or duplicate check happen here.
            if (ClrTax_NotSingle == 1)
            {
                return dtcr;
            }

            #region dt/table

            // Every data row may have been skipped by the blank second-cell test, which leaves
            // nothing to post; this raises an exception instead of returning tblError.
            if (dtcr.Rows.Count <= 0)
            {
                throw new Exception("No data found in Excel sheet");
            }

            // The table names match the tempdb target tables used by the bulk inserts below.
            DataTable tblvoucher = new DataTable("tbl_gst_tally_vouchers");
            DataTable tblledger = new DataTable("tbl_gst_tally_ledgers");
            DataTable tblinventory = new DataTable("tbl_gst_tally_inventory");

            // Prepares the three tables (passed by ref) for this client, year, period and supply
            // type before fillinvoucher_ledger_inv writes to them.
            createVoucherLedgerInventoryTable(ref tblvoucher, ref tblledger, ref tblinventory, this.FinYear.ToString(), Codeno, Period, supplyType, false, true, ExecutionSource.Software, consString, false);

            string compgstn = "";
            // Reads the client's own GSTIN; fillinvoucher_ledger_inv receives it as compgstn.
            var dt = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0);
            compgstn = dt["GSTIN"].ToString();

            // Sets the period's date range from the numeric Period and FinYear before any rows are
            // built.
            getendstartdate(System.Convert.ToInt32(Period), this.FinYear);

            // Turns the dtcr rows into credit note vouchers with the cdnr code, filling all three
            // tables.
            fillinvoucher_ledger_inv(dtcr, tblvoucher, tblledger, tblinventory, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, compgstn, false, true);

            // Runs after the voucher tables are filled and before the bulk inserts, with the
            // CRDRNOTE sheet name.
            remveinvalidenteries(ref dtcr, "CRDRNOTE", supplyType, Codeno, Period, FinYear.ToString());
            // Each of the three tables is copied into its own tempdb table over the same
            // connection string.
            bulkinsertdatainvoucherledgerinv(consString, tblvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
            bulkinsertdatainvoucherledgerinv(consString, tblledger, "tempdb.dbo.tbl_gst_tally_ledgers");
            bulkinsertdatainvoucherledgerinv(consString, tblinventory, "tempdb.dbo.tbl_gst_tally_inventory");

            #endregion

            // Checks for duplicates using the dtsale and dtcr fields, which by now hold the
            // imported notes.
            getdupdataofecom();

            // Errors collected along the way, including those from the duplicate check, reach the
            // caller through tblError.
            return tblError;
        }

        /// <summary>
        /// Runs every source whose file field (xlf1 to xlf12) is not empty, in a fixed order. All
        /// importers write into the shared common.*_multi tables, which are bulk-inserted only
        /// once, after the last source. The return value is tblError as left by the last branch
        /// that ran; each branch overwrites it.
        /// </summary>
        public DataTable import_multi_ecom()
        {
            // The shared tables are prepared once, before any source runs, so every importer
            // appends to the same voucher, ledger and inventory tables.
            createVoucherLedgerInventoryTable(ref common.tblvoucher_multi, ref common.tblledger_multi, ref common.tblinventory_multi, this.FinYear.ToString(), Codeno, Period, supplyType, false, true, ExecutionSource.Software, consString, false);

            string compgstn = "";
            var dt = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0);
            compgstn = dt["GSTIN"].ToString();

            getendstartdate(System.Convert.ToInt32(Period), this.FinYear);


            #region amazon ecom
            // Cleared before the Amazon branch, so when no later branch sets them the marketplace
            // fields are empty.
            ecomtin = "";
            ecomname = "";
            // The Amazon importer gets the shared tables and its own marketplace GSTIN and name,
            // and fills dtsale, dtcr and their _common versions by ref.
            if (xlf1 != "")
            {
                EcomImport objE = new EcomImport();
                objE.Codeno = Codeno;
                objE.Period = Period;
                objE.FinYear = FinYear;
                objE.tblvoucher_multi = common.tblvoucher_multi;
                objE.tblledger_multi = common.tblledger_multi;
                objE.tblinventory_multi = common.tblinventory_multi;
                objE.isAmazonEcom_Multi = isAmazonEcom_Multi;

                objE.isAmazonEcom = true;
                objE.ecomname = ecomname_Amazon;
                objE.ecomtin = ecomtin_Amazon;


                tblError = objE.importAmazondata(arrAmazon, ref dtsale, ref dtcr, ref dtsale_common, ref dtcr_common);
            }
            #endregion

            #region flipkart ecom
            // Each marketplace branch below first sets ecomtin and ecomname, because the row
            // builders copy those fields into every row they add.
            if (xlf2 != "")
            {
                ecomtin = ecomtin_Flipkart;
                ecomname = ecomname_Flipkart;

                // The Flipkart importer is picked by the layout of the "sales Report" table: an
                // "Event Sub Type" column selects importFlipKartXLdata, otherwise the generic
                // sales report reader is used.
                if (dsFlipkart.Tables["sales Report"].Columns.Contains("Event Sub Type"))
                {
                    tblError = importFlipKartXLdata(dsFlipkart);
                }
                else
                {
                    tblError = importsalesReportXLData(dsFlipkart, -1, 0);
                }
            }
            #endregion

            #region flipkart ecom(consolidated)
            if (xlf3 != "")
            {
                ecomtin = ecomtin_Flipkartconso;
                ecomname = ecomname_Flipkartconso;

                tblError = importConsoFlipKartXLdata(dsFlipkartConso);
            }
            #endregion

            #region meesho ecom
            if (xlf4 != "")
            {
                ecomtin = ecomtin_Meesho;
                ecomname = ecomname_Meesho;

                // The Meesho data start is passed as two rows below headingrow_Multi.
                tblError = importMeeshoXLData(dsMeesho, headingrow_Multi, headingrow_Multi + 2);
            }
            #endregion

            #region shopify ecom
            if (xlf5 != "")
            {
                ecomtin = ecomtin_Shopify;
                ecomname = ecomname_Shopify;

                // Shopify sheets are read with heading row 0 and data from row 1.
                tblError = importShopifyXLData(dsShopify, 0, 1);
            }
            #endregion

            #region meesho ecom new
            if (xlf6 != "")
            {
                ecomtin = ecomtin_MeeshoNew;
                ecomname = ecomname_MeeshoNew;

                tblError = importMeeshoXLData_New(dsMeesho_New, headingrow_Multi, startDataRowMeeshoNew_Multi);
            }
            #endregion

            #region gstr-1 template
            if (xlf7 != "")
            {
                // The GSTR-1 template is handled by a separate ClsXLimport over dsGSTIN that
                // shares the multi tables and common sale and note tables, so its rows join the
                // single bulk insert below.
                Gst_XLimport.ClsXLimport objXL1 = new Gst_XLimport.ClsXLimport(dsGSTIN);

                objXL1.chkmerge = false;
                objXL1.isMultiImp = true;
                objXL1.tblvoucher_multi = common.tblvoucher_multi;
                objXL1.tblledger_multi = common.tblledger_multi;
                objXL1.tblinventory_multi = common.tblinventory_multi;
                objXL1.dtsale_common = dtsale_common;
                objXL1.dtcr_common = dtcr_common;
                // With isMultiImp_insert set, rows from this importer go into the shared multi
                // tables used by the final bulk insert.
                objXL1.isMultiImp_insert = true;

                tblError = objXL1.ImportXL_fromGovttemp(Codeno, FinYear.ToString(), Period, fileext_f7, supplyType);
            }
            #endregion

            #region MasterSales
            if (xlf8 != "")
            {
                ecomtin = ecomtin_MasterSales;
                ecomname = ecomname_MasterSales;

                tblError = importMasterSalesXLData(dsMasterSales, headingrow_Multi, startDataRowMasterSales_Multi);
            }
            #endregion

            #region amazon ecom(new)
            if (xlf9 != "")
            {
                // The newer Amazon format uses the same template importer as the GSTR-1 branch,
                // with ExtraParm set to "AmazonNew".
                Gst_XLimport.ClsXLimport objXL1 = new Gst_XLimport.ClsXLimport(dsAmazonNew);

                objXL1.chkmerge = false;
                objXL1.isMultiImp = true;
                objXL1.tblvoucher_multi = common.tblvoucher_multi;
                objXL1.tblledger_multi = common.tblledger_multi;
                objXL1.tblinventory_multi = common.tblinventory_multi;
                objXL1.dtsale_common = dtsale_common;
                objXL1.dtcr_common = dtcr_common;
                objXL1.ExtraParm = "AmazonNew";
                objXL1.isMultiImp_insert = true;

                tblError = objXL1.ImportXL_fromGovttemp(Codeno, FinYear.ToString(), Period, fileext_f9, supplyType);
            }
            #endregion

            #region meesho ecom(new) - reverse file
            // The Meesho reverse file uses its own heading and start row values and a separate
            // importer.
            if (xlf10 != "")
            {
                ecomtin = ecomtin_MeeshoNew_rev;
                ecomname = ecomname_MeeshoNew_rev;

                tblError = importMeeshoXLData_Reverse(dsMeesho_New_rev, headingrow_Multi, startDataRowMeeshoNew_rev_Multi);
            }
            #endregion

            #region jiomart ecom
            if (xlf11 != "")
            {
                ecomtin = ecomtin_JIOMART;
                ecomname = ecomname_JIOMART;

                tblError = importJioMartdata(arrJIOMART);
            }
            #endregion

            #region SAP ecom
            if (xlf12 != "")
            {
                ecomtin = ecomtin_SAP;
                ecomname = ecomname_SAP;

                tblError = importSAPdata(arrSAP);
            }
            #endregion

            // The connection string is fetched again right before the only database writes in this
            // method.
            consString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, (int)this.FinYear);
            bulkinsertdatainvoucherledgerinv(consString, common.tblvoucher_multi, "tempdb.dbo.tbl_gst_tally_vouchers");
            bulkinsertdatainvoucherledgerinv(consString, common.tblledger_multi, "tempdb.dbo.tbl_gst_tally_ledgers");
            bulkinsertdatainvoucherledgerinv(consString, common.tblinventory_multi, "tempdb.dbo.tbl_gst_tally_inventory");

            // Runs once for the whole combined import rather than once per source.
            getdupdataofecom();
            return tblError;
        }
        /// <summary>
        /// Forwards the instance dtsale and dtcr fields to the overload below.
        /// </summary>
        public void getdupdataofecom()
        {
            getdupdataofecom(dtsale, dtcr);
        }
        /// <summary>
        /// findduplicateinvoice returns a DataSet that this loop reads as: table 0 for invoice
        /// numbers already present, table 1 for note numbers already present, and table 2 for notes
        /// whose GSTIN differs from that of the linked invoice. Each hit is traced back to a
        /// spreadsheet row through a RowFilter and logged with inserterror.
        /// </summary>
        public void getdupdataofecom(DataTable dtsale, DataTable dtcr)
        {
            var ds = new DataSet();
            // The lookup is scoped by year, client, period and supply type; the connection string
            // is the consString field.
            ds = findduplicateinvoice(FinYear.ToString(), Codeno, Period, supplyType, ExecutionSource.Software, consString);

            var dv1 = default(DataView);
            var dv2 = default(DataView);

            // In multi-marketplace mode the views come from the combined _common tables, which
            // carry a sheetName column per row. The parameters are then only checked for null.
            if (isAmazonEcom_Multi)
            {
                if (dtsale != null)
                {
                    dv1 = dtsale_common.DefaultView;
                }

                if (dtcr != null)
                {
                    dv2 = dtcr_common.DefaultView;
                }
            }
            else
            {
                if (dtsale != null)
                {
                    dv1 = dtsale.DefaultView;
                }

                if (dtcr != null)
                {
                    dv2 = dtcr.DefaultView;
                }
            }


            // Each RowFilter assignment changes the table's DefaultView, so after this loop that
            // view is still filtered by the last filter set.
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                int rowindex = 0;
                for (int j = 0; j < ds.Tables[i].Rows.Count; j++)
                {
                    string desc = "", m_sheetname = "";
                    rowindex = 0;
                    // Sends a single space and flushes the current HTTP response once for each
                    // result row.
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();

                    #region InvoiceRows
                    // Table 0 holds invoice hits.
                    if (i == 0)
                    {
                        // Outward supplies match on the invoice number alone. Example:
                        // VOUCHERNUMBER INV12 gives the filter InvNo='INV12'.
                        if (supplyType == "out")
                        {
                            m_sheetname = "Outward Supply";
                            desc = "Invoice no. (" + ds.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + ds.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + ds.Tables[i].Rows[j]["Yr"].ToString() + ") with invoice date " + ds.Tables[i].Rows[j]["DATE"].ToString();

                            if (dv1.Table.Columns.Contains("InvNo"))
                            {
                                dv1.RowFilter = "InvNo='" + ds.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + "'";
                            }
                        }
                        else
                        {
                            // Inward supplies match on the invoice number and the supplier GSTIN
                            // together.
                            m_sheetname = "Inward Supply";
                            desc = "Invoice no. (" + ds.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + ds.Tables[i].Rows[j]["GSTIN"].ToString() + ") already exist in Period (" + ds.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + ds.Tables[i].Rows[j]["Yr"].ToString() + ") with invoice date " + ds.Tables[i].Rows[j]["DATE"].ToString();
                            if (dv1.Table.Columns.Contains("InvNo"))
                            {
                                dv1.RowFilter = "InvNo='" + ds.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + "' and GSTIN='" + ds.Tables[i].Rows[j]["GSTIN"].ToString() + "'";
                            }
                        }
                        // Without an InvNo column the hit cannot be tied to a sheet row, so the
                        // error is logged with row -1.
                        if (dv1.Table.Columns.Contains("InvNo"))
                        {
                            // Only the first matching row is reported; rowindex + 1 turns the
                            // stored zero-based index into a one-based row number.
                            if (dv1.Count > 0)
                            {
                                if (isAmazonEcom_Multi)
                                {
                                    m_sheetname = dv1[0]["sheetName"].ToString();
                                }
                                // The stored row index is read back as an int.
                                rowindex = Convert.ToInt32(dv1[0]["Rowindex"].ToString());
                                inserterror(m_sheetname, desc, "invoice no.", rowindex + 1, dv1[0].Row);
                            }
                        }
                        else
                        {
                            inserterror(m_sheetname, desc, "invoice no.", -1);
                        }
                    }
                    #endregion
                    #region NoteRows
                    else if (i == 1)
                    {
                        // Table 1 holds note hits; the same rules as for invoices apply, matching
                        // on NoteNo and, for inward supplies, on GSTIN as well.
                        if (supplyType == "out")
                        {
                            desc = "Note no. (" + ds.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + ds.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + ds.Tables[i].Rows[j]["Yr"].ToString() + ") with note date " + ds.Tables[i].Rows[j]["DATE"].ToString();
                            if (dv2.Table.Columns.Contains("NoteNo"))
                            {
                                dv2.RowFilter = "NoteNo='" + ds.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + "'";
                            }
                        }
                        else
                        {
                            desc = "Note no. (" + ds.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + ds.Tables[i].Rows[j]["GSTIN"].ToString() + ") already exist in Period (" + ds.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + ds.Tables[i].Rows[j]["Yr"].ToString() + ") with note date " + ds.Tables[i].Rows[j]["DATE"].ToString();

                            if (dv2.Table.Columns.Contains("NoteNo"))
                            {
                                dv2.RowFilter = "NoteNo='" + ds.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + "' and GSTIN='" + ds.Tables[i].Rows[j]["GSTIN"].ToString() + "'";
                            }
                        }
                        if (dv2.Table.Columns.Contains("NoteNo"))
                        {
                            if (dv2.Count > 0)
                            {
                                if (isAmazonEcom_Multi)
                                {
                                    m_sheetname = dv2[0]["sheetName"].ToString();
                                }
                                rowindex = Convert.ToInt32(dv2[0]["Rowindex"].ToString());
                                // Note errors are always logged under the CRDRNOTE sheet name.
                                inserterror("CRDRNOTE", desc, "Note no.", rowindex + 1, dv2[0].Row);
                            }
                        }
                        else
                        {
                            // With no NoteNo column the error is logged with row -1.
                            inserterror("CRDRNOTE", desc, "Note no.", -1);
                        }
                    }

                    #endregion
                    #region GSTIN
                    else if (i == 2)
                    {
                        // Table 2 holds GSTIN mismatches; the message names the invoice, the GSTIN
                        // the database expects, and that invoice's period.
                        if (dv2.Table.Columns.Contains("NoteNo"))
                        {
                            // isnull maps a missing note number to an empty string, so a returned
                            // empty NoteNo matches sheet rows whose note number is null or empty.
                            dv2.RowFilter = "isnull(noteno,'')='" + ds.Tables[i].Rows[j]["NoteNo"].ToString() + "'";
                            if (dv2.Count > 0)
                            {
                                if (isAmazonEcom_Multi)
                                {
                                    m_sheetname = dv2[0]["sheetName"].ToString();
                                }
                                rowindex = Convert.ToInt32(dv2[0]["Rowindex"].ToString());
                                inserterror("CRDRNOTE", "GSTIN no. is wrong. As per our database for invoice no. (" + ds.Tables[i].Rows[j]["InvoiceNo"].ToString() + ") GSTIN should be (" + ds.Tables[i].Rows[j]["GSTIN_inv"].ToString() + ")   in Period (" + ds.Tables[i].Rows[j]["Month_Name"].ToString() + "/ " + ds.Tables[i].Rows[j]["Yr"].ToString() + ")."
                                    , "GSTIN", rowindex + 1, dv2[0].Row);
                            }
                        }
                        else
                        {
                            // Without a NoteNo column the mismatch is logged with row -1.
                            inserterror("CRDRNOTE", "GSTIN no. is wrong. As per our database for invoice no. (" + ds.Tables[i].Rows[j]["InvoiceNo"].ToString() + ") GSTIN should be (" + ds.Tables[i].Rows[j]["GSTIN_inv"].ToString() + ")   in Period (" + ds.Tables[i].Rows[j]["Month_Name"].ToString() + "/ " + ds.Tables[i].Rows[j]["Yr"].ToString() + ")."
                                , "GSTIN", -1);
                        }
                    }
                    #endregion
                }
            }
        }
        /// <summary>
        /// Flipkart consolidated version of the duplicate check, working on one sales table.
        /// </summary>
        public void getdupdata_of_FlipkartConso(DataTable tblsale)
        {
            var ds = new DataSet();
            // The same duplicate lookup as above, matched against a single table.
            ds = findduplicateinvoice(FinYear.ToString(), Codeno, Period, supplyType, ExecutionSource.Software, consString);

            var dv1 = default(DataView);

            if (tblsale != null)
            {
                dv1 = tblsale.DefaultView;
            }

            // Only table 0 is acted on, and a filter is set only for outward supply; other result
            // tables are looped over without logging.
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                int rowindex = 0;
                for (int j = 0; j < ds.Tables[i].Rows.Count; j++)
                {
                    string desc = "", m_sheetname = "";
                    rowindex = 0;
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();

                    #region InvoiceRows
                    if (i == 0)
                    {
                        if (supplyType == "out")
                        {
                            m_sheetname = "Outward Supply";
                            desc = "Invoice no. (" + ds.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + ds.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + ds.Tables[i].Rows[j]["Yr"].ToString() + ") with invoice date " + ds.Tables[i].Rows[j]["DATE"].ToString();
                            // Matches on invoice number alone, as in the outward branch of
                            // getdupdataofecom.
                            dv1.RowFilter = "InvNo='" + ds.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + "'";
                        }
                        // The first matching row is reported with its one-based sheet row number.
                        if (dv1.Count > 0)
                        {
                            rowindex = Convert.ToInt32(dv1[0]["Rowindex"].ToString());
                            inserterror(m_sheetname, desc, "invoice no.", rowindex + 1, dv1[0].Row);
                        }
                    }
                    #endregion
                }
            }
        }

    }

}
