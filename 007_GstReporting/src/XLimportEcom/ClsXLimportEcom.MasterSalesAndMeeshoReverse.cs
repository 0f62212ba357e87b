/*
 * Converts two kinds of sales spreadsheet into GST voucher, ledger and inventory rows: a master
 * sales report and an order report whose rows carry separate product and shipping tax. Each method
 * maps sheet headers onto fixed column names. It splits the rows into a sales table and a
 * credit-note table by status or number prefix, then fills in state codes and CGST/SGST or IGST
 * rates and amounts for each row. Both tables then go to fillinvoucher_ledger_inv, sales first and
 * notes second, followed by setinvoicevalues and remveinvalidenteries. When isAmazonEcom_Multi is
 * set, the output is added to the shared common tables; otherwise it is built in local tables and
 * bulk inserted into tempdb tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using EvraNia.CommFunctions;
using EvraNia;
using System.Data;



using Gst_XLimport;

namespace XLimportEcom
{
    public partial class ClsXLimportEcom : ClsXLimport
    {

        #region Data_More_Method_Common_4_all

        /// <summary>
        /// Reads the first table of dst and keeps Delivered rows as sales and SR-numbered rows as
        /// credit notes. When the client GSTIN yields a state code, each kept row is treated as
        /// intra-state, so tax is split into CGST and SGST halves and the IGST rate stays 0.
        /// Returns the class field tblError; the converted rows leave only through the voucher,
        /// ledger and inventory tables.
        /// </summary>
        public DataTable importMasterSalesXLData(DataSet dst, int headingrow, int startdatarow)
        {
            
            // dtsale and dtcr are class fields, reset up front so that a sheet with no rows leaves
            // them empty rather than holding the previous import's rows.
            dtsale = new DataTable();
            dtcr = new DataTable();
            // Only the first table of the data set is read; a set with no tables throws here.
            System.Data.DataTable tbl = dst.Tables[0];

            // Each entry pairs a sheet header with the column name used below, as Header^Column,
            // with entries separated by commas; Net Amount lands in InvTaxValue1 and MRP lands in
            // Unit.
            string tempColHdrLst;
            tempColHdrLst = "Delivery Status / Return Status^Type";
            tempColHdrLst += ",Bill Number / Sales Return Number^InvNo,Bill Date / Return Date^InvDate,Retailer Name^recname";
            tempColHdrLst += ",Taxable Value^InvTaxValue,Net Amount^InvTaxValue1";
            tempColHdrLst += ",Product Description^HSNServ_Name,Tax %^Rate,Tax Amount^GST_Amt,Total Qty in EA^Qty,MRP^Unit";

            System.Data.DataTable tbl1 = new System.Data.DataTable();
            System.Data.DataTable tbl1New = new System.Data.DataTable();
            System.Data.DataTable tbl1New_Cr = new System.Data.DataTable();

            createTblstru_FillData(tbl, tempColHdrLst, ref tbl1, headingrow, startdatarow);

            decimal newRate3, GSTAmt3, SGSTAmt3, ssv3, GSTRate, IGSTRate, CGSTRate, SGSTRate;
            GSTRate = IGSTRate = CGSTRate = ssv3 = GSTAmt3 = SGSTAmt3 = newRate3 = default(decimal);

            EvraNia.Pridedor pridedorFun = new EvraNia.Pridedor();
            // The client's GSTIN is read from the record found by Codeno, and its first two
            // characters become the state code, so a GSTIN starting "12" gives clientstate "12". A
            // GSTIN of two characters or fewer leaves clientstate empty, which turns off all state
            // and tax filling below.
            string Gstinno = pridedorFun.GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();
            string clientstate = "";
            if (Gstinno.Length > 2)
            {
                clientstate = ((string)Gstinno.ToString().Substring(0, 2));
            }

            if (tbl1.Rows.Count > 0)
            {
                DataView dv1 = tbl1.DefaultView;
                // Sales are rows whose type is Delivered and whose number does not start with SR;
                // isnull lets a row with a null number pass the NOT LIKE test. A row with any
                // other status and no SR number reaches neither table.
                dv1.RowFilter = ("type in ('Delivered') and isnull(InvNo,'') not like 'SR%'");
                dtsale = dv1.ToTable();

                // DefaultView is the same view object as above, but dtsale was already copied out
                // by ToTable, so changing the filter now does not affect it.
                dv1 = tbl1.DefaultView;
                // A row whose number begins with SR goes only to the credit table, whatever its
                // status.
                dv1.RowFilter = ("InvNo like 'SR%'");
                dtcr = dv1.ToTable();

                // The note columns are added before the Clone below so that tbl1New_Cr carries
                // them.
                dtcr.Columns.Add("NoteType");
                dtcr.Columns.Add("NoteNo");
                dtcr.Columns.Add("NoteDate");


                // Clone copies only the schema; each row is added with ImportRow after it has been
                // rewritten.
                tbl1New = dtsale.Clone();
                tbl1New_Cr = dtcr.Clone();

                foreach (System.Data.DataRow rw in dtsale.Rows)
                {
                    // A space is written and flushed to the current HTTP response for every row,
                    // so the method needs a live request: with no HttpContext, Current is null and
                    // this line throws.
                    System.Web.HttpContext.Current.Response.Write(" ");
                    System.Web.HttpContext.Current.Response.Flush();
                    newRate3 = GSTAmt3 = SGSTAmt3 = ssv3 = newRate3 = default(decimal);

                    // TryParse sets its output to 0 on failure, so a blank or non-numeric cell
                    // becomes 0 and is written back as 0 in InvTaxValue.
                    decimal.TryParse(rw["InvTaxValue"].ToString(), out ssv3);

                    decimal.TryParse(rw["InvTaxValue1"].ToString(), out newRate3);
                    decimal.TryParse(rw["GST_Amt"].ToString(), out GSTAmt3);
                    // GSTRate is not reset at the top of the loop, but TryParse always overwrites
                    // it, with 0 when Rate does not parse.
                    decimal.TryParse(rw["Rate"].ToString(), out GSTRate);
                    // Both StateName and pos take the client's own state, which is what makes
                    // every sale in this report intra-state.
                    if (clientstate.Trim().Length > 0)
                    {
                        rw["StateName"] = clientstate;
                        rw["pos"] = clientstate;
                    }
                                     
                    IGSTRate = IGSTRate = CGSTRate = SGSTRate = 0;

                    if (clientstate.Trim().Length > 0)
                    {
                        // Worked example: Rate 18 and Tax Amount 36 give CGST and SGST rates of 9
                        // and amounts of 18 each, and Rate 5 gives rates of 2.5. Rates are rounded
                        // to two places but amounts are not, so a tax of 35.37 is stored as 17.685
                        // twice.
                        CGSTRate = SGSTRate = Math.Round(GSTRate / 2, 2);

                        rw["CGST_Amt"] = GSTAmt3 / 2;
                        rw["SGST_Amt"] = GSTAmt3 / 2;
                    }

                    // Unit held the MRP from the sheet and is replaced with PCS for every sale;
                    // the credit loop below never sets Unit, so credit rows keep the mapped value.
                    rw["Unit"] = "PCS";
                    rw["InvTaxValue"] = ssv3;

                    rw["IGST_Rate"] = IGSTRate.ToString();
                    rw["CGST_Rate"] = CGSTRate.ToString();
                    rw["SGST_Rate"] = SGSTRate.ToString();

                    // An empty retailer name becomes URD; a null cell also counts as empty,
                    // because DBNull.ToString() returns an empty string.
                    if (rw["recname"].ToString() == "")
                    {
                        rw["recname"] = "URD";
                    }
                    tbl1New.ImportRow(rw);

                    // In multi mode, the same rewritten row is also handed to the common tables
                    // under the sale kind and the MasterSalesReport label.
                    if (isAmazonEcom_Multi)
                    {
                        common.fillincommon_table("sale", "MasterSalesReport", rw, ref dtsale_common, ref dtcr_common);
                    }

                }

                // Credit rows follow the sales rules with two differences: the note number and
                // date come from the invoice columns, and amounts are made positive before the
                // split.
                foreach (System.Data.DataRow rw in dtcr.Rows)
                {
                    System.Web.HttpContext.Current.Response.Write(" ");
                    System.Web.HttpContext.Current.Response.Flush();
                    newRate3 = GSTAmt3 = SGSTAmt3 = ssv3 = default(decimal);
                    rw["NoteType"] = "Cr";
                    // Copied here because InvNo and InvDate are removed from tbl1New_Cr after the
                    // loop, so NoteNo and NoteDate are where the note keeps its number and date.
                    rw["NoteNo"] = rw["InvNo"];
                    rw["NoteDate"] = rw["InvDate"];
                    newRate3 = GSTAmt3 = SGSTAmt3 = ssv3 = newRate3 = default(decimal);

                    decimal.TryParse(rw["InvTaxValue"].ToString(), out ssv3);
                    decimal.TryParse(rw["InvTaxValue1"].ToString(), out newRate3);
                    decimal.TryParse(rw["GST_Amt"].ToString(), out GSTAmt3);
                    decimal.TryParse(rw["Rate"].ToString(), out GSTRate);

                    if (clientstate.Trim().Length > 0)
                    {
                        rw["StateName"] = clientstate;
                        rw["pos"] = clientstate;
                    }

                    IGSTRate = IGSTRate = CGSTRate = SGSTRate = 0;
                    // A sheet value of -100 taxable and -18 tax becomes 100 and 18 here, so each
                    // stored tax half is 9; positive values pass through unchanged.
                    ssv3 = Math.Abs(ssv3);
                    newRate3 = Math.Abs(newRate3);
                    GSTAmt3 = Math.Abs(GSTAmt3);
                    SGSTAmt3 = Math.Abs(SGSTAmt3);
                    if (clientstate.Trim().Length > 0)
                    {
                        CGSTRate = SGSTRate = Math.Round(GSTRate / 2, 2);
                        rw["CGST_Amt"] = GSTAmt3 / 2;
                        rw["SGST_Amt"] = GSTAmt3 / 2;
                    }
                    rw["InvTaxValue"] = ssv3;

                    rw["IGST_Rate"] = IGSTRate.ToString();
                    rw["CGST_Rate"] = CGSTRate.ToString();
                    rw["SGST_Rate"] = SGSTRate.ToString();




                    rw["IGST_Rate"] = IGSTRate.ToString();
                    rw["CGST_Rate"] = CGSTRate.ToString();
                    rw["SGST_Rate"] = SGSTRate.ToString();

                    if (rw["recname"].ToString() == "")
                    {
                        rw["recname"] = "URD";
                    }
                    tbl1New_Cr.ImportRow(rw);

                    if (isAmazonEcom_Multi)
                    {
                        common.fillincommon_table("note", "MasterSalesReport", rw, ref dtsale_common, ref dtcr_common);
                    }
                }


            }
            // Removed only after every row has been imported, so the note number and date survive
            // in NoteNo and NoteDate.
            if (tbl1New_Cr.Columns.Contains("InvNo")) tbl1New_Cr.Columns.Remove("InvNo");
            if (tbl1New_Cr.Columns.Contains("InvDate")) tbl1New_Cr.Columns.Remove("InvDate");
            // These named local tables are filled only by the non-multi branch; in multi mode they
            // stay empty and the common tables are filled instead.
            System.Data.DataTable tbl1New1 = new System.Data.DataTable("tbl_gst_tally_vouchers");
            System.Data.DataTable tbl1New2 = new System.Data.DataTable("tbl_gst_tally_ledgers");
            System.Data.DataTable tbl1New3 = new System.Data.DataTable("tbl_gst_tally_inventory");

            // Runs before either branch; Period must convert to an int here, or the call throws
            // before any output is built.
            getendstartdate(Convert.ToInt32(Period), FinYear);
            // Multi mode adds to the shared common tables and makes no bulk insert; the tempdb
            // write happens only in the other branch.
            if (isAmazonEcom_Multi)
            {
                // EcomSheetName, startMxRow, notcaltax, isAmazonEcom and isRowindex are class
                // fields, so they are set before the fill calls and stay set after this method
                // returns.
                EcomSheetName = "MasterSalesReport";
                startMxRow = startMxRowMasterSales_Multi;
                notcaltax = 1;
                isAmazonEcom = false;

                isRowindex = true;

                // Sales go in first, as Sales when supplyType is out and as Purchase otherwise,
                // under b2cs; notes follow as Credit Note under cdnur, and setinvoicevalues runs
                // only after both have been added.
                fillinvoucher_ledger_inv(tbl1New, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, (supplyType == "out" ? "Sales" : "Purchase"), "b2cs", Codeno, FinYear.ToString(), Period, supplyType, Gstinno, false, true);

                fillinvoucher_ledger_inv(tbl1New_Cr, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, "Credit Note", "cdnur", Codeno, FinYear.ToString(), Period, supplyType, Gstinno, false, true);

                setinvoicevalues(common.tblvoucher_multi, common.tblinventory_multi, "");

                // Only the sales table is passed here, not the credit-note table.
                remveinvalidenteries(ref tbl1New, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
            }
            else
            {
                  
                // Builds the three local tables from the year, client, period and supply type; it
                // receives consString as the field stands now, and the field is replaced only
                // afterwards, for the bulk inserts.
                createVoucherLedgerInventoryTable(ref tbl1New1, ref tbl1New2, ref tbl1New3, FinYear.ToString(), Codeno, Period, supplyType, false, true, ClsXLimport.ExecutionSource.Software, consString, false);

                // Non-multi output starts at 1, whereas multi mode continues from the stored start
                // row for this sheet kind.
                startMxRow = 1;
                notcaltax = 1;

                fillinvoucher_ledger_inv(tbl1New, tbl1New1, tbl1New2, tbl1New3, (supplyType == "out" ? "Sales" : "Purchase"), "b2cs", Codeno, FinYear.ToString(), Period, supplyType, Gstinno, false, true);

                fillinvoucher_ledger_inv(tbl1New_Cr, tbl1New1, tbl1New2, tbl1New3, "Credit Note", "cdnur", Codeno, FinYear.ToString(), Period, supplyType, Gstinno, false, true);

                setinvoicevalues(tbl1New1, tbl1New3, "");

                remveinvalidenteries(ref tbl1New, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());

                // The connection string is fetched for FinYear just before the three bulk inserts,
                // which write vouchers, ledgers and inventory in that order; getdupdataofecom runs
                // after all three.
                consString = (new EvraNia.Function.Function()).GetDatabaseString(GSTExtLib.DB.ID, FinYear);
                bulkinsertdatainvoucherledgerinv(consString, tbl1New1, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(consString, tbl1New2, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(consString, tbl1New3, "tempdb.dbo.tbl_gst_tally_inventory");
               getdupdataofecom();
            }
            // tblError is a class field that this method never assigns directly, so callers get
            // whatever it holds after the calls above.
            return tblError;
        }


        #endregion Amazon

        #region Meesho


        /// <summary>
        /// Reads the first table of dst as an order report in which each line carries a product
        /// part and a shipping part, each with its own tax. Sales are rows of three listed
        /// statuses, and notes are Cancelled, rto or Return rows. Each row gets state codes looked
        /// up by name, and pos compared with the client state decides between an intra-state and an
        /// inter-state split. Unless the setup flag read below is set, each order yields two output
        /// rows: product first, then shipping.
        /// </summary>
        public DataTable importMeeshoXLData_Reverse(DataSet dst, int headingrow, int startdatarow)
        {
            // As in the master sales import, the shared dtsale and dtcr are reset before any row
            // is read.
            dtsale = new DataTable();
            dtcr = new DataTable();
            System.Data.DataTable tbl = dst.Tables[0];

            // Shipping values get their own target columns: taxable_shipping lands in InvTaxValue1
            // and shipping_gst_18_percent lands in GST_Amt1, alongside the product values in
            // InvTaxValue and GST_Amt. The customer state is mapped twice, into StateName and into
            // pos.
            string tempColHdrLst;
            tempColHdrLst = "order_status^Type";
            tempColHdrLst += ",order_num^InvNo,order_date^InvDate,end_customer_state^StateName,end_customer_state_new^pos";
            tempColHdrLst += ",hsn_code^HSN,quantity^Qty,tcs_taxable_amount^InvTaxValue,taxable_shipping^InvTaxValue1";
            tempColHdrLst += ",gst_rate^Rate,gst_amount^GST_Amt,shipping_gst_18_percent^GST_Amt1";

            System.Data.DataTable tbl1 = new System.Data.DataTable();
            System.Data.DataTable tbl1New = new System.Data.DataTable();
            System.Data.DataTable tbl1New_Cr = new System.Data.DataTable();

            createTblstru_FillData(tbl, tempColHdrLst, ref tbl1, headingrow, startdatarow);

            decimal ssv2, newRate2, GSTAmt2, gstAmtShipping_18, newRate3, IGSTRate1, IGSTRate, CGSTRate, SGSTRate,
                SameStatetAmt, GST_18Rate, SameStategst18_Amt;

            ssv2 = newRate2 = GSTAmt2 = gstAmtShipping_18 = newRate3 = IGSTRate1 = IGSTRate = CGSTRate = SGSTRate = 
                SameStatetAmt = GST_18Rate = SameStategst18_Amt = 0;

            EvraNia.Pridedor pridedorFun = new EvraNia.Pridedor();
            string Gstinno = pridedorFun.GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();
            string clientstate = "";
            if (Gstinno.Length > 2)
            {
                clientstate = ((string)Gstinno.ToString().Substring(0, 2));
            }

            EvraNia.CommFunctions.dataConnSQL DB = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            // The flag comes from the first row of tbl_gst_MasterSetup; isnull turns a null into
            // 0, and a table with no rows leaves the flag false. When false, shipping is taxed and
            // written as a separate row.
            string sql = "select isnull(CheckMeeshoShipping,0) as CheckMeeshoShipping from tbl_gst_MasterSetup";
            bool CheckMeeshoShipping = false;
            System.Data.DataTable dt = DB.FillDataset(sql, CommandType.Text).Tables[0];
            if(dt.Rows.Count > 0)
            {
                CheckMeeshoShipping = Convert.ToBoolean(dt.Rows[0][0].ToString());
            }
         
            if (tbl1.Rows.Count > 0)
            {
                DataView dv1 = tbl1.DefaultView;
                // Rows whose type is one of these three statuses become sales; a status outside
                // both lists is dropped.
                dv1.RowFilter = ("type in ('Testuser_Ordered','Testuser_Shipped','Testuser_Delivered')");
                dtsale = dv1.ToTable();

                dv1 = tbl1.DefaultView;
                dv1.RowFilter = ("type in ('Cancelled','rto','Return')");
                dtcr = dv1.ToTable();

                dtcr.Columns.Add("NoteType");
                dtcr.Columns.Add("NoteNo");
                dtcr.Columns.Add("NoteDate");

                // The *1 columns hold the shipping part's tax until it is moved into its own row;
                // they are added to both tables before Clone so that the output schemas include
                // them.
                dtsale.Columns.Add("CGST_Amt1");
                dtsale.Columns.Add("SGST_Amt1");
                dtsale.Columns.Add("IGST_Amt1");
                dtsale.Columns.Add("IGST_Rate1");
                dtsale.Columns.Add("CGST_Rate1");
                dtsale.Columns.Add("SGST_Rate1");

                dtcr.Columns.Add("CGST_Amt1");
                dtcr.Columns.Add("SGST_Amt1");
                dtcr.Columns.Add("IGST_Amt1");
                dtcr.Columns.Add("IGST_Rate1");
                dtcr.Columns.Add("CGST_Rate1");
                dtcr.Columns.Add("SGST_Rate1");

                tbl1New = dtsale.Clone();
                tbl1New_Cr = dtcr.Clone();

                foreach (System.Data.DataRow rw in dtsale.Rows)
                {
                    System.Web.HttpContext.Current.Response.Write(" ");
                    System.Web.HttpContext.Current.Response.Flush();
                    // Every accumulator is zeroed for each row, so a shipping rate from one order
                    // cannot carry into the next; this matters for newRate3 and IGSTRate1, which
                    // only some branches assign.
                    ssv2 = newRate2 = GSTAmt2 = gstAmtShipping_18 = newRate3 = IGSTRate1 = IGSTRate = CGSTRate = SGSTRate =
                SameStatetAmt = GST_18Rate = SameStategst18_Amt = 0;

                    decimal.TryParse(rw["InvTaxValue"].ToString(), out ssv2);
                    decimal.TryParse(rw["InvTaxValue1"].ToString(), out newRate2);
                    decimal.TryParse(rw["GST_Amt"].ToString(), out GSTAmt2);
                    decimal.TryParse(rw["GST_Amt1"].ToString(), out gstAmtShipping_18);
                    // GST_18Rate takes the row's gst_rate, the product rate; the shipping rates
                    // set below are fixed at 9 and 9, or at 18, and do not use it.
                    decimal.TryParse(rw["Rate"].ToString(), out GST_18Rate);

                    string stateresult = "";
                    // The lookup result is split on '~' and its second field replaces the state
                    // name, so any non-empty result must contain a '~'; an empty result leaves the
                    // name as read.
                    stateresult = getgststatebyName(rw["StateName"].ToString(), FinYear.ToString());
                    if (stateresult.Trim().Length > 0)
                    {
                        rw["StateName"] = (stateresult.Split('~'))[1];
                    }

                    stateresult = "";
                    // stateresult is reused, so from here on it holds the pos lookup, and the tax
                    // split below depends only on pos, not on StateName.
                    stateresult = getgststatebyName(rw["pos"].ToString(), FinYear.ToString());
                    if (stateresult.Trim().Length > 0)
                    {
                        rw["pos"] = (stateresult.Split('~'))[1];
                    }
                    
                    IGSTRate = CGSTRate = SGSTRate = 0;

                    // If pos did not resolve, neither branch runs: all rates stay 0, no tax
                    // amounts are written, and the shipping CGST and SGST rate columns get 0.
                    if (stateresult.Trim().Length > 0 )
                    {
                        // Same state as the client. Worked example with gst_rate 18, gst_amount
                        // 35.37 and shipping tax 9: CGST and SGST rates of 9 with amounts of
                        // 17.685 each, and shipping amounts of 4.5 each at rate 9.
                        if (stateresult.Split('~')[1] == clientstate)
                        {
                            SGSTRate = CGSTRate = Math.Round(GST_18Rate / 2, 2);

                            rw["CGST_Amt"] = GSTAmt2 / 2;
                            rw["SGST_Amt"] = GSTAmt2 / 2;

                            if (!CheckMeeshoShipping)
                            {
                                rw["CGST_Amt1"] = gstAmtShipping_18 / 2;
                                rw["SGST_Amt1"] = gstAmtShipping_18 / 2;

                                newRate3 = 9;
                            }
                            
                        }
                        else
                        {

                            // Different state: the whole product tax goes to IGST at the row's
                            // rate, and with the flag off the whole shipping tax goes to IGST_Amt1
                            // at 18, so gst_amount 35.37 and shipping tax 9 stay 35.37 and 9.
                            IGSTRate = GST_18Rate;
                            SGSTRate = CGSTRate = 0;

                            rw["IGST_Amt"] = GSTAmt2;

                            if (!CheckMeeshoShipping)
                            {
                                rw["IGST_Amt1"] = gstAmtShipping_18;
                                IGSTRate1 = 18;
                            }
                           

                        }
                    }
                    // Values are written back as parsed, so unparseable cells become 0; unlike
                    // credit rows, sale amounts keep their sign.
                    rw["InvTaxValue"] = ssv2;
                    rw["InvTaxValue1"] = newRate2;
                    // IGSTRate1 is non-zero only on the inter-state path, so it picks the shipping
                    // rate columns: IGST_Rate1 gets 18, or else CGST_Rate1 and SGST_Rate1 get
                    // newRate3, which is 9 on the same-state path and 0 when pos did not resolve.
                    if (!CheckMeeshoShipping)
                    {
                        if (IGSTRate1 > 0)
                        {
                            rw["IGST_Rate1"] = IGSTRate1.ToString();
                        }
                        else
                        {

                            rw["CGST_Rate1"] = newRate3.ToString();
                            rw["SGST_Rate1"] = newRate3.ToString();
                        }
                    }
                    rw["IGST_Rate"] = IGSTRate.ToString();
                    rw["CGST_Rate"] = CGSTRate.ToString();
                    rw["SGST_Rate"] = SGSTRate.ToString();

                    if (rw["recname"].ToString() == "")
                    {
                        rw["recname"] = "URD";
                    }


                    // The first import is the product row; it still carries the shipping taxable
                    // value in InvTaxValue1 and the shipping tax in the *1 columns.
                    tbl1New.ImportRow(rw);

                    // In multi mode the row goes to the common tables here, before the shipping
                    // rewrite below changes it.
                    if (isAmazonEcom_Multi)
                    {
                        common.fillincommon_table( "sale", "Meesho Reverse", rw, ref dtsale_common, ref dtcr_common);
                    }
                    // With the flag off, the same DataRow is rewritten as the shipping line and
                    // imported a second time. The shipping values move into the main columns and
                    // the *1 columns go to 0, while order number, date, HSN and quantity stay as
                    // they were. An inter-state order with shipping 50 and shipping tax 9 thus
                    // adds a second row of 50 taxable with IGST 9 at 18.
                    if (!CheckMeeshoShipping)
                    {
                        rw["InvTaxValue"] = rw["InvTaxValue1"];
                        rw["IGST_Rate"] = rw["IGST_Rate1"];
                        rw["CGST_Rate"] = rw["CGST_Rate1"];
                        rw["SGST_Rate"] = rw["SGST_Rate1"];

                        rw["IGST_Amt"] = rw["IGST_Amt1"];
                        rw["CGST_Amt"] = rw["CGST_Amt1"];
                        rw["SGST_Amt"] = rw["SGST_Amt1"];

                        rw["IGST_Rate1"] = 0;
                        rw["CGST_Rate1"] = 0;
                        rw["SGST_Rate1"] = 0;

                        rw["IGST_Amt1"] = 0;
                        rw["CGST_Amt1"] = 0;
                        rw["SGST_Amt1"] = 0;
                        rw["InvTaxValue1"] = 0;

                        tbl1New.ImportRow(rw);
                    }
                }

                // Credit rows go through the same state lookup and split as sales, with NoteType
                // Cr, the note number and date copied from the order, and every amount made
                // positive before the split.
                foreach (System.Data.DataRow rw in dtcr.Rows)
                {
                    System.Web.HttpContext.Current.Response.Write(" ");
                    System.Web.HttpContext.Current.Response.Flush();
                    IGSTRate = CGSTRate = SGSTRate = 0;
                    rw["NoteType"] = "Cr";
                    // Copied before InvNo and InvDate are dropped from tbl1New_Cr after the loop.
                    rw["NoteNo"] = rw["InvNo"];
                    rw["NoteDate"] = rw["InvDate"];
                    ssv2 = newRate2 = GSTAmt2 = gstAmtShipping_18 = newRate3 = IGSTRate1 = IGSTRate = CGSTRate = SGSTRate =
                 SameStatetAmt = GST_18Rate = SameStategst18_Amt = 0;

                    decimal.TryParse(rw["InvTaxValue"].ToString(), out ssv2);
                    decimal.TryParse(rw["InvTaxValue1"].ToString(), out newRate2);
                    decimal.TryParse(rw["GST_Amt"].ToString(), out GSTAmt2);
                    decimal.TryParse(rw["GST_Amt1"].ToString(), out gstAmtShipping_18);
                    decimal.TryParse(rw["Rate"].ToString(), out GST_18Rate);

                    string stateresult = "";
                    stateresult = getgststatebyName(rw["StateName"].ToString(), FinYear.ToString());
                    if (stateresult.Trim().Length > 0)
                    {
                        rw["StateName"] = (stateresult.Split('~'))[1];
                    }

                    stateresult = "";
                    stateresult = getgststatebyName(rw["pos"].ToString(), FinYear.ToString());
                    if (stateresult.Trim().Length > 0)
                    {
                        rw["pos"] = (stateresult.Split('~'))[1];
                    }

                    IGSTRate = CGSTRate = SGSTRate = 0;



                    //Taxable Value          Integrated Tax Amount  Central Tax Amount     State/UT Tax Amount
                    //196.53                  35.37                 0                   0                       in single row FOR IGST
                    //196.53                  0                    17.69                 17.69                   in single row For CGST/SGST

                    // Integrated Tax Amount not calculated for for Same State

                    ssv2 = Math.Abs(ssv2);
                    // Abs runs before the split, so a same-state return with gst_amount -35.37
                    // stores 17.685 in both CGST and SGST.
                    newRate2 = Math.Abs(newRate2);
                    GSTAmt2 = Math.Abs(GSTAmt2);
                    gstAmtShipping_18 = Math.Abs(gstAmtShipping_18);
                    SameStategst18_Amt = Math.Abs(SameStategst18_Amt);
                    SameStatetAmt = Math.Abs(SameStatetAmt);
                    // As in the sales loop, the split depends on the pos lookup alone; an
                    // unresolved pos leaves every tax amount unset and every rate 0.
                    if (stateresult.Trim().Length > 0)
                    {
                        if (stateresult.Split('~')[1] == clientstate)
                        {
                            SGSTRate = CGSTRate = Math.Round(GST_18Rate / 2, 2);
                            rw["CGST_Amt"] = GSTAmt2 / 2;
                            rw["SGST_Amt"] = GSTAmt2 / 2;

                            if (!CheckMeeshoShipping)
                            {
                                rw["CGST_Amt1"] = gstAmtShipping_18 / 2;
                                rw["SGST_Amt1"] = gstAmtShipping_18 / 2;

                                newRate3 = 9;
                            }
                        }
                        else
                        {

                            IGSTRate = GST_18Rate;
                            SGSTRate = CGSTRate = 0;
                            rw["IGST_Amt"] = GSTAmt2;

                            if (!CheckMeeshoShipping)
                            {
                                rw["IGST_Amt1"] = gstAmtShipping_18;
                                IGSTRate1 = 18;
                            }
                        }
                    }
                    if (!CheckMeeshoShipping)
                    {
                        if (IGSTRate1 > 0)
                        {
                            rw["IGST_Rate1"] = IGSTRate1.ToString();
                        }
                        else
                        {

                            rw["CGST_Rate1"] = newRate3.ToString();
                            rw["SGST_Rate1"] = newRate3.ToString();
                        }
                    }
                    // Positive values are written back, so both the product note row and the
                    // shipping note row carry positive amounts.
                    rw["InvTaxValue"] = ssv2;
                    rw["InvTaxValue1"] = newRate2;
                    rw["IGST_Rate"] = IGSTRate.ToString();
                    rw["CGST_Rate"] = CGSTRate.ToString();
                    rw["SGST_Rate"] = SGSTRate.ToString();

                    rw["IGST_Rate"] = IGSTRate.ToString();
                    rw["CGST_Rate"] = CGSTRate.ToString();
                    rw["SGST_Rate"] = SGSTRate.ToString();

                    if (rw["recname"].ToString() == "")
                    {
                        rw["recname"] = "URD";
                    }
                    // The product note row goes in first; with the flag off, the shipping note row
                    // follows, built the same way as for sales.
                    tbl1New_Cr.ImportRow(rw);

                    if (isAmazonEcom_Multi)
                    {
                        // Called before the shipping rewrite, so the common tables receive the row
                        // while it still holds the product values.
                        common.fillincommon_table( "note", "Meesho Reverse", rw, ref dtsale_common, ref dtcr_common);
                    }

                    if (!CheckMeeshoShipping)
                    {
                        rw["InvTaxValue"] = rw["InvTaxValue1"];
                        rw["IGST_Rate"] = rw["IGST_Rate1"];
                        rw["CGST_Rate"] = rw["CGST_Rate1"];
                        rw["SGST_Rate"] = rw["SGST_Rate1"];

                        rw["IGST_Amt"] = rw["IGST_Amt1"];
                        rw["CGST_Amt"] = rw["CGST_Amt1"];
                        rw["SGST_Amt"] = rw["SGST_Amt1"];

                        rw["IGST_Rate1"] = 0;
                        rw["CGST_Rate1"] = 0;
                        rw["SGST_Rate1"] = 0;

                        rw["IGST_Amt1"] = 0;
                        rw["CGST_Amt1"] = 0;
                        rw["SGST_Amt1"] = 0;
                        rw["InvTaxValue1"] = 0;


                        tbl1New_Cr.ImportRow(rw);
                    }
                }
            }
            // After removal, NoteNo and NoteDate are the only columns holding the note's number
            // and date, and both rows of a split order share them.
            if (tbl1New_Cr.Columns.Contains("InvNo")) tbl1New_Cr.Columns.Remove("InvNo");
            if (tbl1New_Cr.Columns.Contains("InvDate")) tbl1New_Cr.Columns.Remove("InvDate");
            System.Data.DataTable tbl1New1 = new System.Data.DataTable("tbl_gst_tally_vouchers");
            System.Data.DataTable tbl1New2 = new System.Data.DataTable("tbl_gst_tally_ledgers");
            System.Data.DataTable tbl1New3 = new System.Data.DataTable("tbl_gst_tally_inventory");

            getendstartdate(Convert.ToInt32(Period), FinYear);
            // Same output path as the master sales import, under this sheet's label and its own
            // stored start row in multi mode.
            if (isAmazonEcom_Multi)
            {
                EcomSheetName = "Meesho Reverse";
                startMxRow = startMxRowMeeshoNew_Multi;
                notcaltax = 1;
                isAmazonEcom = false;

                isRowindex = true;
                fillinvoucher_ledger_inv(tbl1New, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, (supplyType == "out" ? "Sales" : "Purchase"), "b2cs", Codeno, FinYear.ToString(), Period, supplyType, Gstinno, false, true);
                fillinvoucher_ledger_inv(tbl1New_Cr, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, "Credit Note", "cdnur", Codeno, FinYear.ToString(), Period, supplyType, Gstinno, false, true);

           
                setinvoicevalues(common.tblvoucher_multi, common.tblinventory_multi, "");
                remveinvalidenteries(ref tbl1New, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
            }
            else
            {

                // Builds the local tables as in the master sales import; the connection string is
                // replaced only afterwards, for the three tempdb inserts.
                createVoucherLedgerInventoryTable(ref tbl1New1, ref tbl1New2, ref tbl1New3, FinYear.ToString(), Codeno, Period, supplyType, false, true, ClsXLimport.ExecutionSource.Software, consString, false);


                startMxRow = 1;
                notcaltax = 1;


                // Product and shipping rows share one order number, so the voucher fill receives
                // two rows per order when the flag is off.
                fillinvoucher_ledger_inv(tbl1New, tbl1New1, tbl1New2, tbl1New3, (supplyType == "out" ? "Sales" : "Purchase"), "b2cs", Codeno, FinYear.ToString(), Period, supplyType, Gstinno, false, true);
                fillinvoucher_ledger_inv(tbl1New_Cr, tbl1New1, tbl1New2, tbl1New3, "Credit Note", "cdnur", Codeno, FinYear.ToString(), Period, supplyType, Gstinno, false, true);

                setinvoicevalues(tbl1New1, tbl1New3, "");
                remveinvalidenteries(ref tbl1New, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());

    
                consString = (new EvraNia.Function.Function()).GetDatabaseString(GSTExtLib.DB.ID, FinYear);
                bulkinsertdatainvoucherledgerinv(consString, tbl1New1, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(consString, tbl1New2, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(consString, tbl1New3, "tempdb.dbo.tbl_gst_tally_inventory");
               getdupdataofecom();
            }
            // Returns the class field tblError, as the master sales import does.
            return tblError;
        }

        #endregion Meesho   
    }
}
