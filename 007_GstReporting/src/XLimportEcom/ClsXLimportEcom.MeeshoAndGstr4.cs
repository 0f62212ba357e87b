/*
 * Turns rows of an uploaded workbook (two Meesho sale report layouts and a GSTR-4 purchase sheet)
 * into voucher, ledger and inventory rows for GST reporting. Each import maps sheet headings to
 * internal column names with createTblstru_FillData and splits rows into sales and credit notes.
 * The Meesho imports also derive a CGST/SGST or IGST split by comparing a looked-up state code
 * with the first two characters of the company GSTIN. Rows then pass through
 * fillinvoucher_ledger_inv, either into the shared multi-sheet tables on common or into local
 * tables that are bulk inserted into tempdb and followed by getdupdataofecom. Class fields such as
 * dtsale, dtcr, startMxRow, notcaltax and EcomSheetName hold state between these steps, so they
 * are set before the fill calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using EvraNia.CommFunctions;

namespace XLimportEcom
{
    public partial class ClsXLimportEcom : Gst_XLimport.ClsXLimport
    {

        #region new meesho import
        /// <summary>
        /// Imports the newer Meesho layout from the first sheet of dst, where headingrow and
        /// startdatarow tell createTblstru_FillData where the headings and the data begin. Unless
        /// the CheckMeeshoShipping setting is on, each sale and credit row yields two output rows:
        /// one with the product values and one with the shipping values at a fixed 9 plus 9 or 18
        /// rate. Returns tblError, the class's error table.
        /// </summary>
        public DataTable importMeeshoXLData_New(DataSet dst, int headingrow, int startdatarow)
        {


            // Both tables are class fields and are replaced on each call, so rows from an earlier
            // import are dropped here.
            dtsale = new DataTable();
            dtcr = new DataTable();

            // Each pair is sheet heading^internal column. Product figures map to the plain names,
            // and shipping figures map to the same names ending in 1, which later become a row of
            // their own.
            string tblstr = "order_status^Type,order_num^InvNo,order_date^InvDate,end_customer_state^StateName,end_customer_state_new^pos";
            tblstr += ",hsn_code^HSN,quantity^Qty,tcs_taxable_amount^InvTaxValue,taxable_shipping^InvTaxValue1";
            tblstr += ",gst_rate^Rate,gst_amount^GST_Amt,shipping_gst_18_percent^GST_Amt1";
            DataTable dt = new DataTable();
            DataTable dtsaleTmp = new DataTable();
            DataTable dtcrTmp = new DataTable();
            createTblstru_FillData(dst.Tables[0], tblstr, ref dt, headingrow, startdatarow);
            decimal igst = 0, cgst = 0, sgst = 0, sgstnew = 0, cgstnew = 0, igstnew = 0, InvTaxValue = 0, InvTaxValue1 = 0, gstamt = 0, gstamtnew = 0, rate = 0, gstrate = 0, gstrate_sgstold = 0, gstrate_sgstnew = 0;
            // CompState is the first two characters of the company GSTIN. With a GSTIN of two
            // characters or fewer it stays empty, so only an empty looked-up state code matches
            // it, and any other row takes the IGST branch.
            string CompStateGSTIN = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString(), CompState = "";
            if (CompStateGSTIN.Length > 2) { CompState = CompStateGSTIN.ToString().Substring(0, 2); }

            EvraNia.CommFunctions.dataConnSQL Acc = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            // isnull makes a missing value read as 0, i.e. false. If tbl_gst_MasterSetup has no
            // row, the flag also stays false and shipping rows are produced.
            string str3 = "select isnull(CheckMeeshoShipping,0) as CheckMeeshoShipping from tbl_gst_MasterSetup";
            bool CheckMeeshoShipping = false;
            DataTable dat = Acc.FillDataset(str3, CommandType.Text).Tables[0];
            if (dat.Rows.Count > 0)
            {
                CheckMeeshoShipping = Convert.ToBoolean(dat.Rows[0][0].ToString());
            }


            if (dt.Rows.Count > 0)
            {
                DataView dv1 = dt.DefaultView;
                // dtsale is taken before any RowFilter is set, so it holds every mapped row and
                // not only sale rows.
                dtsale = dv1.ToTable();
                // DefaultView returns the same view object, so this filter is set on dt's own
                // default view. Only rows whose type is one of the three listed values go into
                // dtcr.
                dv1 = dt.DefaultView;
                dv1.RowFilter = "type in ('Cancelled Kiran','rto Kiran','Return Kiran')";
                dtcr = dv1.ToTable();
                // NoteType, NoteNo and NoteDate are filled from each credit row's invoice fields
                // in the second loop.
                dtcr.Columns.Add("NoteType");
                dtcr.Columns.Add("NoteNo");
                dtcr.Columns.Add("NoteDate");

                // The columns ending in 1 hold the shipping tax split. They are added to both
                // tables before cloning so that dtsaleTmp and dtcrTmp get the same schema.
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
                // Clone copies only the schema. The loops fill these copies through ImportRow, and
                // these copies, not dtsale and dtcr, are what the fill calls receive.
                dtsaleTmp = dtsale.Clone();
                dtcrTmp = dtcr.Clone();
                foreach (DataRow dr in dtsale.Rows)
                {
                    // A single space is written and flushed for each row, which sends output to
                    // the client while a long sheet is being processed.
                    System.Web.HttpContext.Current.Response.Write(" ");
                    System.Web.HttpContext.Current.Response.Flush();
                    // All accumulators are reset for each row. TryParse leaves 0 for a blank or
                    // non-numeric cell, so such cells count as zero.
                    igst = 0; cgst = 0; sgst = 0; sgstnew = 0; cgstnew = 0; igstnew = 0; InvTaxValue1 = 0;
                    gstamt = 0; gstamtnew = 0; InvTaxValue = 0; rate = 0; gstrate_sgstnew = 0; gstrate = 0; gstrate_sgstold = 0;
                    decimal.TryParse(dr["InvTaxValue"].ToString(), out InvTaxValue);
                    decimal.TryParse(dr["InvTaxValue1"].ToString(), out InvTaxValue1);
                    decimal.TryParse(dr["GST_Amt"].ToString(), out gstamt);
                    decimal.TryParse(dr["GST_Amt1"].ToString(), out gstamtnew);
                    decimal.TryParse(dr["Rate"].ToString(), out rate);

                    // getgststatebyName returns a '~'-separated string whose second part is used
                    // as the state code. A blank result leaves the sheet text in place, and a
                    // non-blank result must contain '~' or the [1] index throws.
                    string gststate = getgststatebyName(dr["StateName"].ToString(), FinYear.ToString());
                    if (gststate.Trim().Length > 0)
                    {
                        dr["StateName"] = gststate.Split('~')[1];
                    }
                    gststate = "";
                    // gststate is overwritten with the pos lookup, so the intra-state or
                    // inter-state choice below depends only on pos and not on StateName.
                    gststate = getgststatebyName(dr["pos"].ToString(), FinYear.ToString());
                    if (gststate.Trim().Length > 0)
                    {
                        dr["pos"] = gststate.Split('~')[1];
                    }

                    gstrate_sgstnew = 0;
                    gstrate = gstrate_sgstold = 0;
                    // When pos does not resolve, no tax amounts are written and every rate stays
                    // 0. In the company's state, rate 18 with GST_Amt 90 gives CGST_Rate =
                    // SGST_Rate = 9 and CGST_Amt = SGST_Amt = 45, and Round(5 / 2, 2) gives 2.5.
                    // In another state the same row gets IGST_Rate 18 and IGST_Amt 90.
                    if (gststate.Trim().Length > 0)
                    {
                        if (gststate.Split('~')[1] == CompState)
                        {
                            gstrate_sgstold = System.Math.Round(rate / 2, 2);
                            gstrate_sgstnew = gstrate_sgstold;
                            dr["CGST_Amt"] = gstamt / 2;
                            dr["SGST_Amt"] = gstamt / 2;
                            // The shipping rate does not come from the sheet: it is set to 9 plus
                            // 9 here, or to 18 in the IGST branch, and the shipping GST amount is
                            // halved the same way as the product amount.
                            if (!CheckMeeshoShipping)
                            {
                                dr["CGST_Amt1"] = gstamtnew / 2;
                                dr["SGST_Amt1"] = gstamtnew / 2;
                                sgstnew = cgstnew = 9;
                            }
                        }
                        else
                        {
                            gstrate = rate;
                            gstrate_sgstold = gstrate_sgstnew = 0;
                            dr["IGST_Amt"] = gstamt;
                            if (!CheckMeeshoShipping)
                            {
                                dr["IGST_Amt1"] = gstamtnew;
                                igstnew = 18;
                            }
                        }
                    }
                    // The parsed values are written back, so a non-numeric cell becomes 0 in the
                    // output.
                    dr["InvTaxValue"] = InvTaxValue;
                    dr["InvTaxValue1"] = InvTaxValue1;
                    if (!CheckMeeshoShipping)
                    {
                        // igstnew stays 0 when pos did not resolve, so in that case "0" is written
                        // into both CGST_Rate1 and SGST_Rate1.
                        if (igstnew > 0)
                        {
                            dr["IGST_Rate1"] = igstnew.ToString();
                        }
                        else
                        {
                            dr["CGST_Rate1"] = cgstnew.ToString();
                            dr["SGST_Rate1"] = sgstnew.ToString();
                        }
                    }
                    dr["IGST_Rate"] = gstrate.ToString();
                    dr["CGST_Rate"] = gstrate_sgstold.ToString();
                    dr["SGST_Rate"] = gstrate_sgstold.ToString();
                    // A blank recname is stored as URD.
                    if (dr["recname"].ToString() == "") { dr["recname"] = "URD"; }
                    // ImportRow copies the row's current values, so this first copy keeps the
                    // product figures even though dr is overwritten below.
                    dtsaleTmp.ImportRow(dr);
                    // In multi-sheet mode the row is also copied to the shared sale table while it
                    // still carries the product values.
                    if (isAmazonEcom_Multi)
                    {
                        common.fillincommon_table("sale", "NewMeesho", dr, ref dtsale_common, ref dtcr_common);
                    }

                    // The second output row carries shipping. Shipping values move into the main
                    // columns and the columns ending in 1 are zeroed, so that row has no separate
                    // shipping part. For example, product taxable 500 and shipping 40 give one row
                    // with InvTaxValue 500 and another with InvTaxValue 40.
                    if (!CheckMeeshoShipping)
                    {
                        dr["InvTaxValue"] = dr["InvTaxValue1"];
                        dr["IGST_Rate"] = dr["IGST_Rate1"];
                        dr["CGST_Rate"] = dr["CGST_Rate1"];
                        dr["SGST_Rate"] = dr["SGST_Rate1"];
                        dr["IGST_Amt"] = dr["IGST_Amt1"];
                        dr["CGST_Amt"] = dr["CGST_Amt1"];
                        dr["SGST_Amt"] = dr["SGST_Amt1"];
                        dr["IGST_Rate1"] = 0;
                        dr["CGST_Rate1"] = 0;
                        dr["SGST_Rate1"] = 0;
                        dr["IGST_Amt1"] = 0;
                        dr["CGST_Amt1"] = 0;
                        dr["SGST_Amt1"] = 0;
                        dr["InvTaxValue1"] = 0;
                        dtsaleTmp.ImportRow(dr);
                    }
                }

                // Credit rows get the same steps as sales, except that their invoice number and
                // date are reused as the note number and date, and all amounts are made positive.
                foreach (DataRow dr in dtcr.Rows)
                {
                    System.Web.HttpContext.Current.Response.Write(" ");
                    System.Web.HttpContext.Current.Response.Flush();
                    gstrate_sgstnew = 0;
                    gstrate = gstrate_sgstold = 0;
                    // Each row here is marked as a Cr note, whichever of the three filter values
                    // selected it.
                    dr["NoteType"] = "Cr";
                    dr["NoteNo"] = dr["InvNo"];
                    dr["NoteDate"] = dr["InvDate"];

                    igst = 0; cgst = 0; sgst = 0; sgstnew = 0; cgstnew = 0; igstnew = 0; InvTaxValue1 = 0;
                    gstamt = 0; gstamtnew = 0; InvTaxValue = 0; rate = 0; gstrate_sgstnew = 0; gstrate = 0; gstrate_sgstold = 0;
                    decimal.TryParse(dr["InvTaxValue"].ToString(), out InvTaxValue);
                    decimal.TryParse(dr["InvTaxValue1"].ToString(), out InvTaxValue1);
                    decimal.TryParse(dr["GST_Amt"].ToString(), out gstamt);
                    decimal.TryParse(dr["GST_Amt1"].ToString(), out gstamtnew);
                    decimal.TryParse(dr["Rate"].ToString(), out rate);

                    string gststate = getgststatebyName(dr["StateName"].ToString(), FinYear.ToString());
                    if (gststate.Trim().Length > 0)
                    {
                        dr["StateName"] = gststate.Split('~')[1];
                    }
                    gststate = getgststatebyName(dr["pos"].ToString(), FinYear.ToString());
                    if (gststate.Trim().Length > 0)
                    {
                        dr["pos"] = gststate.Split('~')[1];
                    }

                    gstrate_sgstnew = 0;
                    gstrate = gstrate_sgstold = 0;
                    // Abs makes return figures positive before the split. For example, GST_Amt -90
                    // with rate 18 in the company's state gives CGST_Amt = SGST_Amt = 45.
                    InvTaxValue = System.Math.Abs(InvTaxValue);
                    InvTaxValue1 = System.Math.Abs(InvTaxValue1);
                    gstamt = System.Math.Abs(gstamt);
                    gstamtnew = System.Math.Abs(gstamtnew);
                    cgst = System.Math.Abs(cgst);
                    igst = System.Math.Abs(igst);

                    if (gststate.Trim().Length > 0)
                    {
                        if (gststate.Split('~')[1] == CompState)
                        {
                            gstrate_sgstold = System.Math.Round(rate / 2, 2);
                            gstrate_sgstnew = gstrate_sgstold;
                            dr["CGST_Amt"] = gstamt / 2;
                            dr["SGST_Amt"] = gstamt / 2;
                            if (!CheckMeeshoShipping)
                            {
                                dr["CGST_Amt1"] = gstamtnew / 2;
                                dr["SGST_Amt1"] = gstamtnew / 2;
                                sgstnew = cgstnew = 9;
                            }
                        }
                        else
                        {
                            gstrate = rate;
                            gstrate_sgstold = gstrate_sgstnew = 0;
                            dr["IGST_Amt"] = gstamt;
                            if (!CheckMeeshoShipping)
                            {
                                dr["IGST_Amt1"] = gstamtnew;
                                igstnew = 18;
                            }
                        }
                    }
                    if (!CheckMeeshoShipping)
                    {
                        if (igstnew > 0)
                        {
                            dr["IGST_Rate1"] = igstnew.ToString();
                        }
                        else
                        {
                            dr["CGST_Rate1"] = cgstnew.ToString();
                            dr["SGST_Rate1"] = sgstnew.ToString();
                        }
                    }
                    dr["InvTaxValue"] = InvTaxValue;
                    dr["InvTaxValue1"] = InvTaxValue1;
                    dr["IGST_Rate"] = gstrate.ToString();
                    dr["CGST_Rate"] = gstrate_sgstold.ToString();
                    dr["SGST_Rate"] = gstrate_sgstold.ToString();
                    dr["IGST_Rate"] = gstrate.ToString();
                    dr["CGST_Rate"] = gstrate_sgstold.ToString();
                    dr["SGST_Rate"] = gstrate_sgstold.ToString();
                    if (dr["recname"].ToString() == "") { dr["recname"] = "URD"; }
                    // As in the sale loop, this copy keeps the product values, and the shipping
                    // copy follows it.
                    dtcrTmp.ImportRow(dr);
                    if (isAmazonEcom_Multi)
                    {
                        common.fillincommon_table("note", "NewMeesho", dr, ref dtsale_common, ref dtcr_common);
                    }

                    if (!CheckMeeshoShipping)
                    {
                        dr["InvTaxValue"] = dr["InvTaxValue1"];
                        dr["IGST_Rate"] = dr["IGST_Rate1"];
                        dr["CGST_Rate"] = dr["CGST_Rate1"];
                        dr["SGST_Rate"] = dr["SGST_Rate1"];
                        dr["IGST_Amt"] = dr["IGST_Amt1"];
                        dr["CGST_Amt"] = dr["CGST_Amt1"];
                        dr["SGST_Amt"] = dr["SGST_Amt1"];
                        dr["IGST_Rate1"] = 0;
                        dr["CGST_Rate1"] = 0;
                        dr["SGST_Rate1"] = 0;
                        dr["IGST_Amt1"] = 0;
                        dr["CGST_Amt1"] = 0;
                        dr["SGST_Amt1"] = 0;
                        dr["InvTaxValue1"] = 0;
                        dtcrTmp.ImportRow(dr);
                    }
                }
            }

            // InvNo and InvDate are dropped from the credit output because NoteNo and NoteDate now
            // carry those values. dtsaleTmp keeps both columns.
            if (dtcrTmp.Columns.Contains("InvNo")) dtcrTmp.Columns.Remove("InvNo");
            if (dtcrTmp.Columns.Contains("InvDate")) dtcrTmp.Columns.Remove("InvDate");

            DataTable tblvoucher = new DataTable("tbl_gst_tally_vouchers");
            DataTable tblledger = new DataTable("tbl_gst_tally_ledgers");
            DataTable tblinventory = new DataTable("tbl_gst_tally_inventory");
            // In this method getendstartdate runs with the period and year before either branch
            // makes its fill calls.
            getendstartdate(Convert.ToInt32(Period), FinYear);

            // Multi-sheet mode appends to the shared tables on common and does no bulk insert
            // here. Single mode builds its own tables and inserts them before returning.
            if (isAmazonEcom_Multi)
            {
                // These class fields are set before the fill calls and keep their values after the
                // method returns. isAmazonEcom is switched off and isRowindex switched on.
                EcomSheetName = "NewMeesho";
                startMxRow = startMxRowMeeshoNew_Multi;
                notcaltax = 1;
                isAmazonEcom = false;
                isRowindex = true;
                // Sale rows use voucher type Sales for outward supply and Purchase otherwise,
                // under b2cs. Credit rows use Credit Note under cdnur.
                fillinvoucher_ledger_inv(dtsaleTmp, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, supplyType == "out" ? "Sales" : "Purchase", "b2cs",
                    Codeno, FinYear.ToString(), Period, supplyType, CompStateGSTIN, false, true);

                fillinvoucher_ledger_inv(dtcrTmp, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, "Credit Note", "cdnur",
                    Codeno, FinYear.ToString(), Period, supplyType, CompStateGSTIN, false, true);
                setinvoicevalues(common.tblvoucher_multi, common.tblinventory_multi, "");
                // Only dtsaleTmp is passed to remveinvalidenteries. The credit table is not
                // passed.
                remveinvalidenteries(ref dtsaleTmp, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
            }
            else
            {
                // createVoucherLedgerInventoryTable receives the current consString. That string
                // is replaced afterwards with the year's database string, which the bulk inserts
                // then use.
                createVoucherLedgerInventoryTable(ref tblvoucher, ref tblledger, ref tblinventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, Gst_XLimport.ClsXLimport.ExecutionSource.Software, consString, false);
                startMxRow = 1;
                notcaltax = 1;
                fillinvoucher_ledger_inv(dtsaleTmp, tblvoucher, tblledger, tblinventory, supplyType == "out" ? "Sales" : "Purchase", "b2cs",
                    Codeno, FinYear.ToString(), Period, supplyType, CompStateGSTIN, false, true);

                fillinvoucher_ledger_inv(dtcrTmp, tblvoucher, tblledger, tblinventory, "Credit Note", "cdnur",
                    Codeno, FinYear.ToString(), Period, supplyType, CompStateGSTIN, false, true);
                setinvoicevalues(tblvoucher, tblinventory, "");
                remveinvalidenteries(ref dtsaleTmp, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());

                consString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, FinYear);

                // The three tables go to tempdb tables of the same names, and getdupdataofecom is
                // called only after all three inserts.
                bulkinsertdatainvoucherledgerinv(consString, tblvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(consString, tblledger, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(consString, tblinventory, "tempdb.dbo.tbl_gst_tally_inventory");
                getdupdataofecom();
            }
            // Nothing in this method writes to tblError; it only returns that class field.
            return tblError;
        }
        #endregion importMeeshoXLData

        #region Meesho Import data
        /// <summary>
        /// Imports the older Meesho layout, where each row holds both product and delivery figures.
        /// Delivery is added into the same row instead of becoming a second row, and dtsale and
        /// dtcr are passed directly to the fill calls. Rows of type Invoice become sales, rows of
        /// type Credit Invoice become credit notes, and rows of any other type are dropped.
        /// </summary>
        public DataTable importMeeshoXLData(DataSet dst, int headingrow, int startdatarow)
        {


            dtsale = new DataTable();
            dtcr = new DataTable();

            // Delivery columns map to names ending in 1, and the loops below add them into the
            // product columns.
            string tblstr = "Type^Type,Reason for Credit Entry^subtype,Sub Order No^InvNo,Order Date^InvDate,Reseller State^pos,Cust Name^recname";
            tblstr += ",Product Name^HSNServ_Name,Quantity^Qty,Net Sales Amount(Incl GST + Commision)^InvValue,Delivery Revenue (Incl. of GST)^InvValue1,Product Taxable Value^InvTaxValue,Delivery Taxable Value^InvTaxValue1";
            tblstr += ",GST% on Product Price and Delivery^Rate,GST Payable on Product^GST_Amt,GST Payable on Delivery^GST_Amt1";
            DataTable dt = new DataTable();
            createTblstru_FillData(dst.Tables[0], tblstr, ref dt, headingrow, startdatarow);
            decimal igst = 0, cgst = 0, sgst = 0, InvValue = 0, InvValue1 = 0, gstamt = 0, gstamt1 = 0, InvTaxValue = 0, InvTaxValue1 = 0, rate = 0;
            string CompStateGSTIN = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString(), CompState = "";
            if (CompStateGSTIN.Length > 2) { CompState = CompStateGSTIN.ToString().Substring(0, 2); }

            if (dt.Rows.Count > 0)
            {
                DataView dv1 = dt.DefaultView;
                // The filter is set on dt's default view before each ToTable, so dtsale holds only
                // Invoice rows and dtcr holds only Credit Invoice rows.
                dv1.RowFilter = "type='Invoice'";
                dtsale = dv1.ToTable();
                dv1 = dt.DefaultView;
                dv1.RowFilter = "type='Credit Invoice'";
                dtcr = dv1.ToTable();
                dtcr.Columns.Add("NoteType");
                dtcr.Columns.Add("NoteNo");
                dtcr.Columns.Add("NoteDate");

                foreach (DataRow dr in dtsale.Rows)
                {
                    System.Web.HttpContext.Current.Response.Write(" ");
                    System.Web.HttpContext.Current.Response.Flush();
                    // InvTaxValue and InvTaxValue1 are not reset in this line, but TryParse sets
                    // them to 0 when a cell does not parse.
                    igst = 0; cgst = 0; sgst = 0; InvValue = 0; InvValue1 = 0; gstamt = 0; gstamt1 = 0; rate = 0;
                    decimal.TryParse(dr["InvTaxValue"].ToString(), out InvTaxValue);
                    decimal.TryParse(dr["InvTaxValue1"].ToString(), out InvTaxValue1);
                    decimal.TryParse(dr["InvValue"].ToString(), out InvValue);
                    decimal.TryParse(dr["InvValue1"].ToString(), out InvValue1);
                    decimal.TryParse(dr["GST_Amt"].ToString(), out gstamt);
                    decimal.TryParse(dr["GST_Amt1"].ToString(), out gstamt1);
                    decimal.TryParse(dr["Rate"].ToString(), out rate);

                    // Only pos is looked up, since this layout maps no StateName column.
                    string gststate = getgststatebyName(dr["pos"].ToString(), FinYear.ToString());

                    sgst = igst = 0;
                    cgst = 0;
                    if (gststate.Trim().Length > 0)
                    {
                        // Product and delivery tax are combined. For example, GST_Amt 36 and
                        // GST_Amt1 6 at rate 12 in the company's state give CGST_Rate = SGST_Rate
                        // = 6 and CGST_Amt = SGST_Amt = 21. In another state the same row gets
                        // IGST_Amt 42.
                        if (gststate.Split('~')[1] == CompState)
                        {
                            cgst = System.Math.Round(rate / 2, 2);
                            sgst = cgst;
                            dr["CGST_Amt"] = (gstamt + gstamt1) / 2;
                            dr["SGST_Amt"] = (gstamt + gstamt1) / 2;
                        }
                        else
                        {
                            igst = rate;
                            sgst = cgst = 0;
                            dr["IGST_Amt"] = gstamt + gstamt1;
                        }
                    }
                    // For example, product taxable 300 and delivery 50 store InvTaxValue 350.
                    // InvValue likewise adds the delivery revenue to the net sales amount.
                    dr["InvTaxValue"] = InvTaxValue + InvTaxValue1;
                    dr["InvValue"] = InvValue + InvValue1;
                    dr["IGST_Rate"] = igst.ToString();
                    dr["CGST_Rate"] = cgst.ToString();
                    dr["SGST_Rate"] = sgst.ToString();
                    // In multi-sheet mode each updated row is copied to the shared sale table
                    // under the sheet name Sheet1 Meesho.
                    if (isAmazonEcom_Multi)
                    {
                        common.fillincommon_table("sale", "Sheet1 Meesho", dr, ref dtsale_common, ref dtcr_common);
                    }
                }

                foreach (DataRow dr in dtcr.Rows)
                {
                    System.Web.HttpContext.Current.Response.Write(" ");
                    System.Web.HttpContext.Current.Response.Flush();
                    sgst = igst = 0;
                    cgst = 0;
                    // Each credit row is marked Cr and reuses its invoice number and date.
                    dr["NoteType"] = "Cr";
                    dr["NoteNo"] = dr["InvNo"];
                    dr["NoteDate"] = dr["InvDate"];
                    igst = 0; cgst = 0; sgst = 0; InvValue = 0; InvValue1 = 0; gstamt = 0; gstamt1 = 0; rate = 0;
                    decimal.TryParse(dr["InvTaxValue"].ToString(), out InvTaxValue);
                    decimal.TryParse(dr["InvTaxValue1"].ToString(), out InvTaxValue1);
                    decimal.TryParse(dr["InvValue"].ToString(), out InvValue);
                    decimal.TryParse(dr["InvValue1"].ToString(), out InvValue1);
                    decimal.TryParse(dr["GST_Amt"].ToString(), out gstamt);
                    decimal.TryParse(dr["GST_Amt1"].ToString(), out gstamt1);
                    decimal.TryParse(dr["Rate"].ToString(), out rate);

                    string gststate = getgststatebyName(dr["pos"].ToString(), FinYear.ToString());

                    sgst = igst = 0;
                    cgst = 0;
                    // Absolute values turn negative credit figures positive before they are added
                    // together. For example, -300 and -50 give InvTaxValue 350.
                    InvTaxValue = System.Math.Abs(InvTaxValue);
                    InvTaxValue1 = System.Math.Abs(InvTaxValue1);
                    gstamt = System.Math.Abs(gstamt);
                    gstamt1 = System.Math.Abs(gstamt1);
                    InvValue = System.Math.Abs(InvValue);
                    InvValue1 = System.Math.Abs(InvValue1);

                    if (gststate.Trim().Length > 0)
                    {
                        if (gststate.Split('~')[1] == CompState)
                        {
                            cgst = System.Math.Round(rate / 2, 2);
                            sgst = cgst;
                            dr["CGST_Amt"] = (gstamt + gstamt1) / 2;
                            dr["SGST_Amt"] = (gstamt + gstamt1) / 2;
                        }
                        else
                        {
                            igst = rate;
                            sgst = cgst = 0;
                            dr["IGST_Amt"] = gstamt + gstamt1;
                        }
                    }
                    dr["InvTaxValue"] = InvTaxValue + InvTaxValue1;
                    dr["InvValue"] = InvValue + InvValue1;
                    dr["IGST_Rate"] = igst.ToString();
                    dr["CGST_Rate"] = cgst.ToString();
                    dr["SGST_Rate"] = sgst.ToString();
                    dr["IGST_Rate"] = igst.ToString();
                    dr["CGST_Rate"] = cgst.ToString();
                    dr["SGST_Rate"] = sgst.ToString();

                    if (isAmazonEcom_Multi)
                    {
                        common.fillincommon_table("note", "Sheet1 Meesho", dr, ref dtsale_common, ref dtcr_common);
                    }
                }
            }
            // These columns are removed after both loops and before the fill calls. The credit
            // table keeps NoteType and NoteDate.
            if (dtsale.Columns.Contains("InvNo")) dtsale.Columns.Remove("InvNo");
            if (dtcr.Columns.Contains("NoteNo")) dtcr.Columns.Remove("NoteNo");
            if (dtcr.Columns.Contains("InvNo")) dtcr.Columns.Remove("InvNo");
            if (dtcr.Columns.Contains("InvDate")) dtcr.Columns.Remove("InvDate");

            DataTable tblvoucher = new DataTable("tbl_gst_tally_vouchers");
            DataTable tblledger = new DataTable("tbl_gst_tally_ledgers");
            DataTable tblinventory = new DataTable("tbl_gst_tally_inventory");
            getendstartdate(Convert.ToInt32(Period), FinYear);
            // Multi-sheet mode fills the shared common tables starting from startMxRow_Multi.
            // Single mode builds local tables, sets startMxRow to 2 and bulk inserts them. Unlike
            // the newer import, neither branch calls setinvoicevalues.
            if (isAmazonEcom_Multi)
            {
                EcomSheetName = "Sheet1 Meesho";
                startMxRow = startMxRow_Multi;
                notcaltax = 1;
                fillinvoucher_ledger_inv(dtsale, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, supplyType == "out" ? "Sales" : "Purchase", "b2cs",
                    Codeno, FinYear.ToString(), Period, supplyType, CompStateGSTIN, false, true);

                fillinvoucher_ledger_inv(dtcr, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, "Credit Note", "cdnur",
                    Codeno, FinYear.ToString(), Period, supplyType, CompStateGSTIN, false, true);
                remveinvalidenteries(ref dtsale, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
            }
            else
            {
                createVoucherLedgerInventoryTable(ref tblvoucher, ref tblledger, ref tblinventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, Gst_XLimport.ClsXLimport.ExecutionSource.Software, consString, false);
                startMxRow = 2;
                notcaltax = 1;
                fillinvoucher_ledger_inv(dtsale, tblvoucher, tblledger, tblinventory, supplyType == "out" ? "Sales" : "Purchase", "b2cs",
                    Codeno, FinYear.ToString(), Period, supplyType, CompStateGSTIN, false, true);

                fillinvoucher_ledger_inv(dtcr, tblvoucher, tblledger, tblinventory, "Credit Note", "cdnur",
                    Codeno, FinYear.ToString(), Period, supplyType, CompStateGSTIN, false, true);
                remveinvalidenteries(ref dtsale, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());

                consString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, FinYear);

                bulkinsertdatainvoucherledgerinv(consString, tblvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(consString, tblledger, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(consString, tblinventory, "tempdb.dbo.tbl_gst_tally_inventory");
                getdupdataofecom();
            }
            return tblError;
        }
        #endregion importMeeshoXLData

        #region GSTR-4 Import data
        /// <summary>
        /// GSTR-4 data import
        /// </summary>
        /// <param name="dst"></param>
        /// <returns></returns>
        public DataTable importGSTR4XLData(DataSet dst)
        {
            // The sheet columns map directly to tax amounts, so no rate split is computed here.
            // The mapped rows go to dtsale and are filled as Purchase vouchers under b2b.
            string tblstr = "GSTIN^GSTIN,Supplier's Name^RecName,Invoice No.^InvNo,Invoice Date^InvDate,POS (State)^pos,Total Invoice Value^InvValue";
            tblstr += ",Rate^rate,Taxable Value^InvTaxValue,IGST^IGST_Amt,CGST^CGST_Amt,SGST^SGST_Amt,Cess^Cess_Amt,Reverse Charge^IndRevCharge";
            // This overload takes no heading or start row and fills the class field dtsale
            // directly.
            createTblstru_FillData(dst.Tables[0], tblstr, ref dtsale);
            DataTable tblvoucher = new DataTable("tbl_gst_tally_vouchers");
            DataTable tblledger = new DataTable("tbl_gst_tally_ledgers");
            DataTable tblinventory = new DataTable("tbl_gst_tally_inventory");
            // The tables are created with the current consString. That string is replaced after
            // the fill with the year's database string, which the inserts then use.
            createVoucherLedgerInventoryTable(ref tblvoucher, ref tblledger, ref tblinventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, Gst_XLimport.ClsXLimport.ExecutionSource.Software, consString, false);
            string CompStateGSTIN = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();

            getendstartdate(Convert.ToInt32(Period), FinYear);
            EcomSheetName = "Purchase invoice";
            // _isGSTR4 is set to 1 before the fill call, and this method does not reset it
            // afterwards.
            _isGSTR4 = 1;
            // The last argument is false here, while both Meesho imports pass true.
            fillinvoucher_ledger_inv(dtsale, tblvoucher, tblledger, tblinventory, "Purchase", "b2b",
                Codeno, FinYear.ToString(), Period, supplyType, CompStateGSTIN, false, false);
            remveinvalidenteries(ref dtsale, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
            consString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, FinYear);

            bulkinsertdatainvoucherledgerinv(consString, tblvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
            bulkinsertdatainvoucherledgerinv(consString, tblledger, "tempdb.dbo.tbl_gst_tally_ledgers");
            bulkinsertdatainvoucherledgerinv(consString, tblinventory, "tempdb.dbo.tbl_gst_tally_inventory");
            getdupdataofecom();
            return tblError;
        }
        #endregion GSTR-4 Import data

        #region SAP Import
        /// <summary>
        /// SAP data import
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        public DataTable importSAPdata(string[] arr)
        {
            // The one-argument overload passes "out", so it always treats the data as outward
            // supply.
            return importSAPdata(arr, "out");
        }
        #endregion
    }
}
