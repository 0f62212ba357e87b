using System;
using System.Linq;
using System.Data;
using System.Web.Script.Serialization;

namespace Gst_XLimport
{
    public partial class ClsXLimport
    {
        #region clsXLimport

        #region Properational GST Calculation
        /// <summary>
        /// Set the properation Calulation as per the inventory total. Base on Voucherid and Supply type
        /// </summary>
        /// <param name="tblinventory"></param>
        /// <param name="tblvoucher"></param>
        private void setPropionatevalues_new(DataTable tblinventory, DataTable tblvoucher)
        {
            // Create a DataView to filter records in the inventory table
            DataView dvSelectVoucher = tblinventory.DefaultView;

            // Apply a filter based on the supply type
            if (_SupplyType == "in")
            {
                // Only vouchers whose line tax sum differs from the booked total are reworked. The
                // column set depends on the supply direction: available credit for inward, tax
                // amounts for outward.
                dvSelectVoucher.RowFilter = "isnull(IGSTAvbl,0)+isnull(CGSTAvbl,0)+isnull(SGSTAvbl,0)+isnull(CessAvbl,0)<>isnull(IGST_Tally,0)+isnull(CGST_Tally,0)+isnull(SGST_Tally,0)+isnull(Cess_Tally,0)";
            }
            else
            {
                dvSelectVoucher.RowFilter = "isnull(IGST_Amt,0)+isnull(CGST_Amt,0)+isnull(SGST_Amt,0)+isnull(Cess_Amt,0)<>isnull(IGST_Tally,0)+isnull(CGST_Tally,0)+isnull(SGST_Tally,0)+isnull(Cess_Tally,0)";
            }

            // If there are matching records
            if (dvSelectVoucher.Count > 0)
            {
                // Build a comma-separated string of voucher IDs
                string getvoucherid = "";
                // A voucher with several lines appears once per line, so its id repeats here.
                for (int i = 0; i < dvSelectVoucher.Count; i++)
                {
                    if (i == 0)
                        getvoucherid = dvSelectVoucher[i]["Voucher_Id"].ToString();
                    else
                        getvoucherid = getvoucherid + "," + dvSelectVoucher[i]["Voucher_Id"].ToString();
                }

                // Split the voucher IDs
                string[] arrgetvoucherid = getvoucherid.Split(',');
                string oldvocher = "";

                // For each voucher ID
                for (int i = 0; i < arrgetvoucherid.Length; i++)
                {
                    string voucherid = arrgetvoucherid[i].ToString();
                    // Repeats are skipped only when they are next to each other, which depends on
                    // the view order keeping a voucher's lines together.
                    if (oldvocher != voucherid)
                    {
                        // If the supply type = in
                        if (_SupplyType == "in")
                        {
                            // Create a filtered DataView (DataView) for vouchers with the same Voucher_Id, IndRevCharge == "Y", and Supply_Type == "in".
                            DataView dvcount = tblvoucher.DefaultView;
                            // Inward vouchers under reverse charge keep their line values and are
                            // not made proportional.
                            dvcount.RowFilter = "VOUCHER_Id=" + voucherid + " and IndRevCharge='Y' and Supply_Type='in'";

                            // If there are no matching vouchers (dvcount.Count == 0):
                            if (dvcount.Count == 0)
                            {
                                // The last id is recorded only when processed, so a skipped
                                // reverse-charge voucher is checked again on its next line.
                                oldvocher = voucherid;
                                ProptionateByVoucherid(voucherid, tblinventory);
                            }
                        }
                        // If the supply type = out
                        else
                        {
                            oldvocher = voucherid;
                            ProptionateByVoucherid(voucherid, tblinventory);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Function to Proptionate Value according to Voucher Id
        /// </summary>
        /// <param name="VOUCHER_Id">Voucher Number</param>
        /// <param name="tblinventory">Invetory Details</param>
        private void ProptionateByVoucherid(string VOUCHER_Id, DataTable tblinventory)
        {
            // Voucher-level totals
            decimal tIGST = 0;
            decimal tCGST = 0;
            decimal tSGST = 0;
            decimal tCess = 0;

            // Tally GST amounts present in the “tblinventory” rows
            decimal inventoryIGST_Tally = 0;
            decimal inventoryCGST_Tally = 0;
            decimal inventorySGST_Tally = 0;
            decimal inventoryCESS_Tally = 0;

            // Calculate total GST amounts based on the supply type (in or out)
            if (_SupplyType == "in")
            {
                tIGST = checkDec(tblinventory.Compute("sum(IGSTAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
                tCGST = checkDec(tblinventory.Compute("sum(CGSTAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
                tSGST = checkDec(tblinventory.Compute("sum(SGSTAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
                tCess = checkDec(tblinventory.Compute("sum(CESSAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
            }
            else
            {
                tIGST = checkDec(tblinventory.Compute("sum(IGST_Amt)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
                tCGST = checkDec(tblinventory.Compute("sum(CGST_Amt)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
                tSGST = checkDec(tblinventory.Compute("sum(SGST_Amt)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
                tCess = checkDec(tblinventory.Compute("sum(Cess_Amt)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
            }

            // If CGST is positive and SGST is zero
            if (tCGST > 0 && tSGST == 0)
            {
                tSGST = tCGST;
            }

            DataRow[] drinvent = tblinventory.Select("voucher_id=" + VOUCHER_Id.ToString());

            // If there are matching rows
            if (drinvent.Length != 0)
            {
                // Get inventory GST amounts
                inventoryIGST_Tally = checkDec(drinvent[0]["IGST_Tally"].ToString());
                inventoryCGST_Tally = checkDec(drinvent[0]["CGST_Tally"].ToString());
                inventorySGST_Tally = checkDec(drinvent[0]["SGST_Tally"].ToString());
                inventoryCESS_Tally = checkDec(drinvent[0]["Cess_Tally"].ToString());

                // If CGST is positive and SGST is zero
                if (inventoryCGST_Tally > 0 && inventorySGST_Tally == 0)
                    inventorySGST_Tally = inventoryCGST_Tally;
            }

            // for each matching row
            for (int j = 0; j < drinvent.Length; j++)
            {
                decimal gstamt = 0;
                decimal tgstamt = 0;

                tgstamt = 0;
                if (_SupplyType == "in")
                    gstamt = checkDec(drinvent[j]["IGSTAvbl"].ToString());
                if (_SupplyType == "out")
                    gstamt = checkDec(drinvent[j]["IGST_Amt"].ToString());
                // Each line gets its share of the booked total in proportion to its own computed
                // amount, e.g. lines of 30 and 70 with a booked 101 get 30.30 and 70.70. The
                // divisor is guarded by the check, so a zero total never divides.
                if (tIGST > 0)
                    tgstamt = ((gstamt / tIGST) * inventoryIGST_Tally);
                else
                {
                    if (j == 0 && inventoryIGST_Tally > 0)
                    {
                        tgstamt = inventoryIGST_Tally;
                        drinvent[0]["IGST_Rate"] = "0.1";
                        drinvent[0]["txtype"] = "Taxable";
                    }
                    else
                        tgstamt = 0;
                }
                if (_SupplyType == "in")
                    drinvent[j]["IGSTAvbl"] = tgstamt.ToString("0.00");
                else
                    drinvent[j]["IGST_Amt"] = tgstamt.ToString("0.00");

                //For CGST
                tgstamt = 0;
                if (_SupplyType == "in")
                    gstamt = checkDec(drinvent[j]["CGSTAvbl"].ToString());
                if (_SupplyType == "out")
                    gstamt = checkDec(drinvent[j]["CGST_Amt"].ToString());
                if (tCGST > 0)
                    tgstamt = ((gstamt / tCGST) * inventoryCGST_Tally);
                else
                {
                    if (j == 0 && inventoryCGST_Tally > 0)
                    {
                        tgstamt = inventoryCGST_Tally;
                        drinvent[0]["CGST_Rate"] = "0.05";
                        drinvent[0]["txtype"] = "Taxable";
                    }
                    else
                        tgstamt = 0;
                }
                if (_SupplyType == "in")
                    drinvent[j]["CGSTAvbl"] = tgstamt.ToString("0.00");
                else
                    drinvent[j]["CGST_Amt"] = tgstamt.ToString("0.00");

                //For SGST
                decimal cgst = gstamt;
                tgstamt = 0;
                if (_SupplyType == "in")
                    gstamt = checkDec(drinvent[j]["SGSTAvbl"].ToString());
                if (_SupplyType == "out")
                    gstamt = checkDec(drinvent[j]["SGST_Amt"].ToString());
                // A line with CGST but no SGST is given an SGST base equal to its CGST amount,
                // matching the voucher-level rule that copies CGST into an empty SGST.
                if (cgst > 0 && gstamt == 0)
                    gstamt = cgst;
                if (tSGST > 0)
                    tgstamt = ((gstamt / tSGST) * inventorySGST_Tally);
                else
                {
                    if (j == 0 && inventorySGST_Tally > 0)
                    {
                        tgstamt = inventorySGST_Tally;
                        drinvent[0]["SGST_Rate"] = "0.05";
                        drinvent[0]["txtype"] = "Taxable";
                    }
                    else
                        tgstamt = 0;
                }
                if (_SupplyType == "in")
                    drinvent[j]["SGSTAvbl"] = tgstamt.ToString("0.00");
                else
                    drinvent[j]["SGST_Amt"] = tgstamt.ToString("0.00");

                //For Cess
                tgstamt = 0;
                if (_SupplyType == "in")
                    gstamt = checkDec(drinvent[j]["CESSAvbl"].ToString());
                if (_SupplyType == "out")
                    gstamt = checkDec(drinvent[j]["Cess_Amt"].ToString());
                if (tCess > 0)
                    tgstamt = ((gstamt / tCess) * inventoryCESS_Tally);
                else
                {
                    // Unlike the other taxes, cess on the first row takes the booked amount even
                    // when it is zero, and no rate or tax type is set here.
                    if (j == 0)
                        tgstamt = inventoryCESS_Tally;
                    else
                        tgstamt = 0;
                }
                if (_SupplyType == "in")
                    drinvent[j]["CESSAvbl"] = tgstamt.ToString("0.00");
                else
                    drinvent[j]["Cess_Amt"] = tgstamt.ToString("0.00");
            }
            // The rows are selected again so the top-up sees the values just written.
            drinvent = tblinventory.Select("voucher_id=" + VOUCHER_Id.ToString());

            // Recalculate total GST amounts
            if (_SupplyType == "in")
                tIGST = checkDec(tblinventory.Compute("sum(IGSTAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
            else
                tIGST = checkDec(tblinventory.Compute("sum(IGST_Amt)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
            // Rounding each share to two decimals can leave the sum short of the booked total,
            // e.g. three lines of 33.33 against 100.00. Only a positive shortfall is added to the
            // first row; an excess from rounding up is left as it is.
            if ((inventoryIGST_Tally - tIGST) > 0)
            {
                if (drinvent.Length != 0)
                {
                    if (_SupplyType == "in")
                        drinvent[0]["IGSTAvbl"] = checkDec(drinvent[0]["IGSTAvbl"].ToString()) + (inventoryIGST_Tally - tIGST);
                    if (_SupplyType == "out")
                        drinvent[0]["IGST_Amt"] = checkDec(drinvent[0]["IGST_Amt"].ToString()) + (inventoryIGST_Tally - tIGST);
                }
            }

            if (_SupplyType == "in")
                tCGST = checkDec(tblinventory.Compute("sum(CGSTAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
            else
                tCGST = checkDec(tblinventory.Compute("sum(CGST_Amt)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
            if ((inventoryCGST_Tally - tCGST) > 0)
            {
                if (drinvent.Length != 0)
                {
                    if (_SupplyType == "in")
                        drinvent[0]["CGSTAvbl"] = checkDec(drinvent[0]["CGSTAvbl"].ToString()) + (inventoryCGST_Tally - tCGST);
                    if (_SupplyType == "out")
                        drinvent[0]["CGST_Amt"] = checkDec(drinvent[0]["CGST_Amt"].ToString()) + (inventoryCGST_Tally - tCGST);
                }
            }

            if (_SupplyType == "in")
                tSGST = checkDec(tblinventory.Compute("sum(SGSTAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
            else
                tSGST = checkDec(tblinventory.Compute("sum(SGST_Amt)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
            if ((inventorySGST_Tally - tSGST) > 0)
            {
                if (drinvent.Length != 0)
                {
                    if (_SupplyType == "in")
                        drinvent[0]["SGSTAvbl"] = checkDec(drinvent[0]["SGSTAvbl"].ToString()) + (inventorySGST_Tally - tSGST);
                    if (_SupplyType == "out")
                        drinvent[0]["SGST_Amt"] = checkDec(drinvent[0]["SGST_Amt"].ToString()) + (inventorySGST_Tally - tSGST);
                }
            }

            if (_SupplyType == "in")
            {
                tCess = checkDec(tblinventory.Compute("sum(CESSAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
                if ((inventoryCESS_Tally - tCess) > 0)
                {
                    if (drinvent.Length != 0)
                        drinvent[0]["CESSAvbl"] = checkDec(drinvent[0]["CESSAvbl"].ToString()) + (inventoryCESS_Tally - tCess);
                }
            }
            else
            {
                tCess = checkDec(tblinventory.Compute("sum(Cess_Amt)", "Voucher_Id=" + VOUCHER_Id.ToString()) + "");
                if ((inventoryCESS_Tally - tCess) > 0)
                {
                    if (drinvent.Length != 0)
                        drinvent[0]["Cess_Amt"] = checkDec(drinvent[0]["Cess_Amt"].ToString()) + (inventoryCESS_Tally - tCess);
                }
            }

            // If the suppy type = in
            if (_SupplyType == "in")
            {
                // For inward supply the settled available amounts become the line tax amounts, so
                // the tax-type check below sees them.
                drinvent = tblinventory.Select("voucher_id=" + VOUCHER_Id.ToString());
                for (int j = 0; j < drinvent.Length; j++)
                {
                    drinvent[j]["IGST_Amt"] = drinvent[j]["IGSTAvbl"];
                    drinvent[j]["CGST_Amt"] = drinvent[j]["CGSTAvbl"];
                    drinvent[j]["SGST_Amt"] = drinvent[j]["SGSTAvbl"];
                    drinvent[j]["Cess_Amt"] = drinvent[j]["CESSAvbl"];
                }
            }

            drinvent = tblinventory.Select("voucher_id=" + VOUCHER_Id.ToString());
            for (int i = 0; i < drinvent.Length; i++)
            {
                decimal Cess_Amt = 0;
                decimal SGST_Amt = 0;
                decimal CGST_Amt = 0;
                decimal IGST_Amt = 0;


                // Rows already labelled with a known tax type keep it. Only blank or unknown
                // labels are derived from the amounts.
                if (drinvent[i]["txtype"].ToString().ToLower().Trim() != ("Taxable").ToLower()
                    && drinvent[i]["txtype"].ToString().ToLower().Trim() != ("Nil Rated").ToLower()
                    && drinvent[i]["txtype"].ToString().ToLower().Trim() != ("Non-Gst").ToLower()
                    && drinvent[i]["txtype"].ToString().ToLower().Trim() != ("Exempted").ToLower())
                {
                    decimal.TryParse(drinvent[i]["IGST_Amt"].ToString(), out IGST_Amt);
                    decimal.TryParse(drinvent[i]["CGST_Amt"].ToString(), out CGST_Amt);
                    decimal.TryParse(drinvent[i]["SGST_Amt"].ToString(), out SGST_Amt);
                    decimal.TryParse(drinvent[i]["Cess_Amt"].ToString(), out Cess_Amt);
                    if ((IGST_Amt + CGST_Amt + SGST_Amt + Cess_Amt) > 0)
                        drinvent[i]["txtype"] = "Taxable";
                    else
                    {
                        // A zero-tax line in a voucher that has tax elsewhere is Nil Rated; if the
                        // whole voucher has none it is Exempted. The cess total has been
                        // recomputed after top-up, but IGST, CGST and SGST totals come from the
                        // same pass.
                        if (tIGST + tCGST + tSGST + tCess > 0)
                            drinvent[i]["txtype"] = "Nil Rated";
                        else
                            drinvent[i]["txtype"] = "Exempted";
                    }
                }
            }
        }

        /// <summary>
        /// Proptionate GST Setup
        /// </summary>
        /// <param name="tblinventory"></param>
        private void setPropionatevalues(DataTable tblinventory, DataTable tblvoucher)
        {
            // Call the “setPropionatevalues_new” function
            setPropionatevalues_new(tblinventory, tblvoucher);
        }

        /// <summary>
        /// Set The Sezwithoutpayment
        /// </summary>
        /// <param name="tblvoucher"></param>
        /// <param name="tblinventory"></param>
        private void setsezwithoutpayment(DataTable tblvoucher, DataTable tblinventory)
        {
            DataView dvinvoice = tblvoucher.DefaultView;
            // SEZ supplies with this bill code are treated as made without payment, so IGST, CGST
            // and SGST on their lines are cleared. Cess is left untouched.
            dvinvoice.RowFilter = "PARTYTYPE='sez' and BillDes='02' ";
            if (dvinvoice.Count > 0)
            {
                for (int i = 0; i < dvinvoice.Count; i++)
                {
                    DataRow[] drp1 = tblinventory.Select("voucher_id=" + dvinvoice[i]["VOUCHER_Id"].ToString());
                    for (int k = 0; k < drp1.Length; k++)
                    {
                        drp1[k]["IGST_Amt"] = "0";
                        drp1[k]["CGST_Amt"] = "0";
                        drp1[k]["SGST_Amt"] = "0";
                    }
                }
            }
        }

        /// <summary>
        /// Set the invoice value zero
        /// </summary>
        /// <param name="tblvoucher">Voucher Table</param>
        /// <param name="tblinventory">Inventory Table</param>
        private void setinvoicevaluesofZero(DataTable tblvoucher, DataTable tblinventory)
        {
            decimal val = 0;
            // Create a DefaultView on the tblvoucher data table.
            DataView dvinvoice = tblvoucher.DefaultView;
            // Apply a filter to the view. In this case, rows where the "VAL" column has a value of 0 will be shown.
            dvinvoice.RowFilter = "isnull(VAL,0)=0";
            if (dvinvoice.Count > 0)
            {
                // Create an array of strings to hold the Voucher_Ids of the filtered rows.
                string[] arrvch = new string[dvinvoice.Count];
                // Iterate through the filtered rows and store their Voucher_Ids in the array.
                for (int i = 0; i < arrvch.Length; i++)
                {
                    arrvch[i] = dvinvoice[i]["VOUCHER_Id"].ToString();
                }
                // For each Voucher_Id in the array:
                for (int i = 0; i < arrvch.Length; i++)
                {
                    // Calculate the total value of IGST_Amt, CGST_Amt, SGST_Amt, Amount, and Cess_Amt in tblinventory for the current Voucher_Id.
                    val = checkDec(tblinventory.Compute("sum(IGST_Amt)+sum(CGST_Amt)+sum(SGST_Amt)+sum(Amount)+sum(Cess_Amt)", "Voucher_Id=" + arrvch[i]) + "");
                    
                    DataRow[] drp = tblvoucher.Select("voucher_id=" + arrvch[i]);
                    if (drp.Length != 0)
                        drp[0]["VAL"] = val.ToString("0.00");
                }
            }
        }

        #region GetSatePOS
        /// <summary>
        /// Bind the state code and state name of logged-in company in case user does not mention bill-from state code and state name
        /// </summary>
        /// <param name="row">Imported row</param>
        /// <param name="strgstin">GSTN Number</param>
        /// <returns>Returns state code and state name in concatenated string</returns>
        private string getsatePos(string tbltype, DataRow row, string SupplyType, string MainParty_StateCode, bool softTemp, bool onlyImpb2cs, string year, string MainParty_StateName, string strgstin)
        {
            // Initialize strings
            string[] splitpos = null;
            string Billfrom_State_Name = "";
            string Billfrom_State_Code = "";
            string Bill_fromstcd = "";

            // Check if the strgstin string has a length greater than 2
            if (strgstin.Length > 2)
            {
                // Getting State Code by GSTN Number
                Bill_fromstcd = getgststatenamebycode(strgstin.ToString().Substring(0, 2), year);
                // Bill-from state code
                Billfrom_State_Code = strgstin.ToString().Substring(0, 2);
                // Bill-from state name
                Billfrom_State_Name = Bill_fromstcd;
            }

            // If tblsales contains the POS column
            if (row.Table.Columns.Contains("Pos"))
            {
                // If the type of MasterImportData is not excel file format
                // eg: json
                if (softTemp == true)
                {
                    // If POS value is empty and type is sales invoice
                    if (row["Pos"].ToString().Trim() == "" && SupplyType == "out")
                    {
                        // If tblsales contains the StateName
                        if (row.Table.Columns.Contains("StateName"))
                        {
                            // Place of Supply = StateName
                            // Bind the StateName as a POS field since pos field is not present in the tblsales
                            // This can be if there are 2 states named as job work, in this case statename field is used to bind the pos
                            row["Pos"] = row["StateName"] + "";
                        }
                    }
                    // If POS value is empty and type is purchase invoice
                    else if (row["Pos"].ToString().Trim() == "" && SupplyType == "in")
                    {
                        // Place of Supply = current company's state name
                        row["Pos"] = MainParty_StateName;
                    }
                    // If the imported type is other than b2cs, then return empty string
                    // Other types include, b2b and cdn in case of outward supply while imps, impg in case of inward supply
                    if (onlyImpb2cs == false)
                        return "~~~";
                    // If the imported type is b2cs then check if the POS value conatins "-"
                    // Final string returned can have Place of supply and bill from code and name
                    if (onlyImpb2cs == true)
                    {
                        // If the POS value conatins "-" then
                        if (row["Pos"].ToString().Contains("-"))
                        {
                            // splitpos array will contain the values split separated by "-"
                            splitpos = row["Pos"].ToString().Split('-');
                        }
                        else
                        {
                            // Otherwise use the function getgststatebyName to parse the state name from the POS value
                            // This concatenates the returned state code and name (eg: "state_name~state_code").
                            string getppos = getgststatebyName(row["Pos"].ToString(), year);

                            // If the length of the (getppos) string (which presumably stores state names) is greater than 0
                            if (getppos.Trim().Length > 0)
                            {
                                // Using GSTIN parse the state code and name of the bill-from state
                                // returned string will be eg: in this case "getppos" is the
                                // place of supply returned from getgststatebyname and Bill_fromstcd is the bill-from state
                                // "state_name~state_code~bill_from_state_name~bill_from_state_code"
                                if (strgstin != "")
                                    return getppos.Split('~')[1] + "~" + getppos.Split('~')[0] + "~" + Billfrom_State_Code + "~" + Billfrom_State_Name;
                                // If the GSTIN is empty (strgstin == "") then interpret the StateCode and state name based on
                                // current company's state code
                                // eg: "state_name~state_code~current_state_name~current_state_code"
                                else
                                    return getppos.Split('~')[1] + "~" + getppos.Split('~')[0] + "~" + getppos.Split('~')[1] + "~" + getppos.Split('~')[0];
                            }
                            // Otherwise return empty string
                            else
                                return "~~~";
                        }
                    }
                }

                // Convert the POS value to a string
                row["Pos"] = row["Pos"] + "";

                // If the type of MasterImportData is excel file format
                if (softTemp == false)
                {
                    // Initilize other variables
                    string statename = "";
                    int statecode = 0;

                    // If the Pos column contaions "-"
                    if (row["Pos"].ToString().Contains("-"))
                    {
                        // Split the Pos value into array of strings(splitpos), separated by "-"
                        splitpos = row["Pos"].ToString().Split('-');
                    }
                    // Else, try to parse the POS value to an integer variable
                    else
                    {
                        // Check if the value is successfully stored in the variable statecode
                        int.TryParse(row["Pos"].ToString(), out statecode);

                        // If statecode is more than 0
                        if (statecode > 0)
                        {
                            // Get the statename by state code POS value as the state code
                            statename = getgststatenamebycode(row["Pos"].ToString().Trim(), year);
                            if (statename.Trim().Length > 0)
                                statename = statename.Trim() + "~" + row["Pos"].ToString().Trim();
                        }
                        // Otherwise use POS value as statenamed
                        else
                        {
                            statename = getgststatebyName(row["Pos"].ToString(), year);
                        }

                        // Return the state name and state code in string format such as
                        // BillToState_Name,BillToState_Code,BillFromStateName,BillFromStateCode
                        if (statename.Trim().Length > 0)
                        {
                            if (strgstin != "")
                                return statename.Split('~')[1] + "~" + statename.Split('~')[0] + "~" + Billfrom_State_Code + "~" + Billfrom_State_Name;
                            else
                                return statename.Split('~')[1] + "~" + statename.Split('~')[0] + "~" + statename.Split('~')[1] + "~" + statename.Split('~')[0];
                        }
                        else
                            return "~~~";
                    }
                }
            }
            // If tblsales contains the OrgPos column
            else if (row.Table.Columns.Contains("OrgPos"))
            {
                if (row["OrgPos"].ToString().Contains("-"))
                {
                    // Split the Pos value into array of strings(splitpos), separated by "-"
                    splitpos = row["OrgPos"].ToString().Split('-');
                }
                else
                    splitpos = "~~~".Split('~');
            }
            else
                splitpos = "~~~".Split('~');
            // If splitpos second field (state name) is not empty
            // AND tblsales contains POS and has "-" character in it
            if (splitpos[1].ToString() != "" && row.Table.Columns.Contains("Pos") && row["Pos"].ToString().Contains("-"))
            {
                // Place of Supply = Get State Name by code for splitpos[0] which is state code
                splitpos[1] = getgststatenamebycode(splitpos[0].ToString(), year);

                decimal statecode = 0;
                // Convert the state code from string to decimal
                decimal.TryParse(splitpos[0].ToString(), out statecode);
                // If statecode is 0(not an number)
                if (statecode == 0)
                {
                    // Split the value to get state name from the state code
                    string[] posvalue = getgststatebyName(splitpos[1].ToString(), year).Split('~');
                    // If the splitted string has a length greater than 1
                    if (posvalue.Length > 1)
                    {
                        // Store state name in first field
                        splitpos[1] = posvalue[0];
                        // Store state code in the second field
                        splitpos[0] = posvalue[1];
                    }
                }
            }
            // If the supply type is Sales Invoice
            if (SupplyType == "out")
            {
                // If the type of import is b2b or cdn
                if (tbltype == "b2b" || tbltype == "cdnr")
                {
                    // This means that the customer has GSTN details case of GST Report
                    // Set the Billfrom_State_Name(Place of Supply) to String state name
                    if (strgstin.Length > 2)
                    {
                        Billfrom_State_Name = Bill_fromstcd;
                        Billfrom_State_Code = strgstin.ToString().Substring(0, 2);
                    }
                    else
                    {
                        Billfrom_State_Name = splitpos[1].ToString();
                        Billfrom_State_Code = splitpos[0].ToString();
                    }
                }
                else
                {
                    Billfrom_State_Name = splitpos[1].ToString();
                    Billfrom_State_Code = splitpos[0].ToString();
                }

                // If suppy_type is a column in tblsales
                if (row.Table.Columns.Contains("supply_type"))
                {
                    // Get the supply and return as string as stateCode~StateName
                    string[] BillFrom = getSatePosBySupplytype(row, Billfrom_State_Code, Billfrom_State_Name, MainParty_StateCode, MainParty_StateName).Split('~');
                    splitpos[0] = BillFrom[0];
                    splitpos[1] = BillFrom[1];
                }
            }
            // If the type is export
            if (tbltype == "exp")
            {
                splitpos[1] = "Overseas";
                splitpos[0] = "99";
                Billfrom_State_Code = splitpos[0];
                Billfrom_State_Name = splitpos[1];
            }
            // If the type is either exempted or exempted with payment
            // Wher splitpos[0] indiactes the place of supply(user provided) in the format:
            // stateCode~StateName
            else if (tbltype == "exemp" || tbltype == "exempcmp")
            {
                // If the tblsales table contains the Desc column
                if (row.Table.Columns.Contains("Desc"))
                {
                    // Convert the Desc column data to string
                    row["Desc"] = row["Desc"] + "";
                    // If Desc as lower case contains the word "inter-state"
                    if (row["Desc"].ToString().ToLower().Contains("inter-state"))
                    {
                        // If the current company state code is not Rajasthan
                        if (MainParty_StateCode != "08")
                        {
                            // Set splitpos as Rajasthan as state code and state name
                            splitpos[0] = "08";
                            splitpos[1] = "Rajasthan";
                        }
                        else
                        {
                            // Otherwise set splitpos as Delhi as state code and state name
                            splitpos[0] = "07";
                            splitpos[1] = "Delhi";
                        }
                    }
                    // Last option inside else if is current company state
                    else if (MainParty_StateCode != "")
                    {
                        // If the current company state code is valid set the splitpos as:
                        // current company state code and state name
                        splitpos[0] = MainParty_StateCode;
                        splitpos[1] = MainParty_StateName;
                    }
                    // Store the state code and state name
                    Billfrom_State_Code = splitpos[0];
                    Billfrom_State_Name = splitpos[1];
                }
            }

            // If the supply type is a purchase invoice
            if (SupplyType == "in")
            {
                // If Bill-from customer has a gstin number
                if (strgstin.Length > 2)
                {
                    // Then set bill from (place of supply) to be the customer
                    // in this case billed from customer is the POS
                    // and place of supply is the current company.
                    Billfrom_State_Code = strgstin.ToString().Substring(0, 2);
                    Billfrom_State_Name = Bill_fromstcd;
                }
                else
                {
                    // Otherwise set the place of supply to be the bill-from company
                    // in this case since there is no gstin both place of supply and POS are same
                    Billfrom_State_Code = MainParty_StateCode;
                    Billfrom_State_Name = MainParty_StateName;
                }

                // However if the type is imps or impg then
                if (tbltype == "imps" || tbltype == "impg")
                {
                    // That means we are importing from overseas 
                    // So set place of supply to be overseas
                    if (strgstin == "")
                    {
                        Billfrom_State_Code = "99";
                        Billfrom_State_Name = "Overseas";
                    }
                }

                // If place of supply "splitpos[1]" is empty then 
                if (splitpos[1] == "")
                {
                    // Set the place of supply to the current company code and name
                    splitpos[0] = MainParty_StateCode;
                    splitpos[1] = MainParty_StateName;
                }

                // If GSTIN is empty strgstin = "" then -> place of supply == POS
                if (strgstin.Length == 0)
                {
                    // If tblsales column contains the supply_type
                    if (row.Table.Columns.Contains("supply_type"))
                    {
                        // and if it's an interstate supply
                        if (row["supply_type"].ToString().ToLower() == "Inter State".ToLower())
                        {
                            // If the place of supply state code is not Rajasthan
                            if (splitpos[0] != "08")
                            {
                                // Set supplyto as Rajasthan as state code and state name
                                Billfrom_State_Code = "08";
                                Billfrom_State_Name = "Rajasthan";
                            }
                            // Otherwise set supplyto as Delhi  as state code and state name
                            else
                            {
                                Billfrom_State_Code = "07";
                                Billfrom_State_Name = "Delhi";
                            }
                        }
                        // If the supply type is not interstate
                        else
                        {
                            // Set supply to as bus from (since place of supply same as POS)
                            Billfrom_State_Code = splitpos[0];
                            Billfrom_State_Name = splitpos[1];
                        }
                    }
                }
                else
                {
                    // If the table contains supply_type column (eg: Inter State or Intrastate)
                    if (row.Table.Columns.Contains("supply_type"))
                    {
                        // Based on the supply type (Inter State or Intrastate)
                        // set the place to supply to state code and state name concatenated string
                        // based on the returned string interstate or intrastate supply,
                        // the place to supply and pos are set
                        string[] BillFrom = getSatePosBySupplytype(row, Billfrom_State_Code, Billfrom_State_Name, MainParty_StateCode, MainParty_StateName).Split('~');
                        splitpos[0] = BillFrom[0];
                        splitpos[1] = BillFrom[1];
                    }
                }
                // Return place of supply and POS
                return splitpos[0] + "~" + splitpos[1] + "~" + Billfrom_State_Code + "~" + Billfrom_State_Name;
            }

            // The split gives two empty parts so the indexing below has fields to read.
            if (splitpos == null)
                splitpos = "~".Split('~');

            if (Billfrom_State_Code == "")
            {
                Billfrom_State_Code = splitpos[0];
                Billfrom_State_Name = splitpos[1];
            }

            // For outward credit notes with a supply type, the place of supply is set equal to the
            // bill-from state.
            if (tbltype == "cdnr" && SupplyType == "out" && row.Table.Columns.Contains("supply_type"))
            {
                // set supply to as bill from since place of supply and pos are same
                splitpos[0] = Billfrom_State_Code;
                splitpos[1] = Billfrom_State_Name;
            }

            return splitpos[0] + "~" + splitpos[1] + "~" + Billfrom_State_Code + "~" + Billfrom_State_Name;
        }

        /// <summary>
        /// Based on the supply type (Inter State or Intrastate) set the place of supply
        /// </summary>
        /// <param name="row"></param>
        /// <param name="stateCode">State code</param>
        /// <param name="stateName">State name</param>
        /// <param name="MainPartyPos">main party place of supply state code</param>
        /// <param name="MainPartyPos_Name">main party place of supply state name</param>
        /// <returns>State code and State name in concatenated string</returns>
        private string getSatePosBySupplytype(DataRow row, string stateCode, string stateName, string MainPartyPos, string MainPartyPos_Name)
        {
            string Billfrom_State_StateCode = "";
            // If table contains the supply_type field
            if (row.Table.Columns.Contains("supply_type"))
            {
                Billfrom_State_StateCode = "";
                // If the supply type is interstate
                if (row["supply_type"].ToString().ToLower() == "Inter State".ToLower())
                {
                    // If the bill-from state and main party state (main party may be current company) 
                    // are different then
                    if (stateCode != MainPartyPos)
                    {
                        // set the place of supply to main party state code and name
                        Billfrom_State_StateCode = MainPartyPos + "~" + MainPartyPos_Name;
                    }
                    else
                    {
                        // Bind the place of supply to rajasthan if
                        // the current company state code maintained in the tally is not rajasthan
                        if (MainPartyPos != "08")
                            Billfrom_State_StateCode = "08" + "~" + "Rajasthan";
                        // Otherwise bind the place of supply to delhi if
                        // the current company state code maintained in the tally is rajasthan
                        else
                            Billfrom_State_StateCode = "07" + "~" + "Delhi";
                    }
                }
                else
                {
                    // If the state code is not empty i.e., "" then return
                    // state code and state name concatenated string
                    if (stateCode != "")
                        Billfrom_State_StateCode = stateCode + "~" + stateName;
                    // The last item in the if statement is the current company state code and state name
                    else
                        Billfrom_State_StateCode = MainPartyPos + "~" + MainPartyPos_Name;
                }
            }
            // When the row has no supply_type column this is empty, and callers that split it and
            // read two parts would find only one.
            return Billfrom_State_StateCode;
        }
        #endregion

        /// <summary>
        /// Check the validation to Get Org Invoice Details
        /// </summary>
        /// <param name="year"></param>
        /// <param name="Period"></param>
        /// <returns></returns>
        private bool isCheckValidationOrgInvoice(string year, string Period)
        {
            bool isCheckValidationOrgInvoice = false;
            // Only the GSTR6 flag decides the result. The year and period are not used.
            if (isGSTR6 == true)
                isCheckValidationOrgInvoice = true;
            return isCheckValidationOrgInvoice;
        }
        #endregion
    }
}
