/*
 * Computes and saves GST cash and input tax credit utilization worksheets for one code number,
 * financial year and period. Each setup method loads a worksheet table through a stored procedure
 * called with Action "stru". It writes computed IGST, CGST, SGST and CESS amounts into rows found
 * by HeadName, then sends the changed rows back through a data adapter update keyed on RowId.
 * Profile flags switch on manual mode, in which the chosen and utilized rows keep their stored
 * values. The public BalLiability fields are shared: setupITCUtilization sets them, and
 * setupCashUtilization reads them when the ITC data has no BalLiability row.
 */
using EvraNia.Function;
using GSTExtLib;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using EvraNia.CommFunctions;

/// <summary>
/// Holds one code number, year and period for all its methods. Each method opens and closes its own
/// connections, so an instance keeps no open connection between calls.
/// </summary>
public class Utilization
{
    string _codeNo = null;
    int _finyear = 0;
    /// <summary>
    /// The period number is the calendar month. Periods 1 to 3 fall in the year after the financial
    /// year, and when the previous period is needed, period 1 maps back to 12.
    /// </summary>
    int _period = 0;
    public string CallId;
    /// <summary>
    /// The four BalLiability fields hold the outward liability still owing for each tax.
    /// setupITCUtilization writes them on Form3. setupCashUtilization overwrites them from the ITC
    /// data's BalLiability row when that row exists; otherwise it uses what they already hold,
    /// which is 0 on a new instance.
    /// </summary>
    public decimal BalLiabilityIGST = 0;
    public decimal BalLiabilityCGST = 0;
    public decimal BalLiabilitySGST = 0;
    public decimal BalLiabilityCESS = 0;
    

    /// <summary>
    /// Only stores the values. No database work happens until a method is called.
    /// </summary>
    public Utilization(string CodeNo, int FinYear, int Period)
    {
        _codeNo = CodeNo;
        _finyear = FinYear;
        _period = Period;
    }

    /// <summary>
    /// Returns the worksheet rows for this instance's period and the given form. The ITC procedure
    /// is used when UtilizationType is "itc" in any case and with any surrounding spaces; the cash
    /// procedure is used for any other text. setupCashUtilization calls this with "itc" to read the
    /// BalLiability row.
    /// </summary>
    public DataTable GetUtilizationData(string UtilizationType, string FormNo)
    {
        DataTable dt = new DataTable();
            Function fn = new Function();
            string dbStr = fn.GetDatabaseString(DB.ID, _finyear);

            using (SqlConnection conn = new SqlConnection(dbStr))
            {
                conn.Open();
                SqlCommand cmd = null;

                // A null UtilizationType throws here, after the connection has opened. The using
                // block still disposes the connection.
                if (UtilizationType.ToLower().Trim() == "itc")
                {
                    cmd = new SqlCommand("usp_gst_ITCUtilization", conn);
                }
                else
                {
                    cmd = new SqlCommand("usp_gst_CashUtilization", conn);
                }
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@Action", "stru"));
                cmd.Parameters.Add(new SqlParameter("@CodeNo", _codeNo));
                cmd.Parameters.Add(new SqlParameter("@Finyear", _finyear));
                cmd.Parameters.Add(new SqlParameter("@Period", _period));
                cmd.Parameters.Add(new SqlParameter("@FormNo", FormNo));
                cmd.Parameters.Add(new SqlParameter("@CallId", CallId));
                // The fill goes through dataConnSQLGST and not through an adapter on conn. dt is
                // returned whether or not rows were added to it.
                dataConnSQLGST dc = new dataConnSQLGST();
                dc.Fill(cmd, dt);
                conn.Close();
            }
            
        return dt;
    }

    /// <summary>
    /// Loads the other-cash worksheet rows for this period and form and passes them to the
    /// adapter's Update, which writes only rows marked as modified.
    /// </summary>
    public void setupCashUtilizationOther(string FormNo)
    {
        bool ManualEntryForCashUtilization = false;

        string dbStr = new Function().GetDatabaseString(DB.ID, _finyear);

        using (SqlConnection conn = new SqlConnection(dbStr))
        {
            conn.Open();
            // The column name is a fixed constant, so @CodeNo is the only part of the query that
            // varies.
            string colName = "utilizationCashOtherManual3B";

            string cmdStr = "SELECT ISNULL(" + colName + ", 0) FROM dbo.syn_cd_tbl_gst_pinfo WHERE Codeno=@CodeNo";
            SqlCommand Fcmd = new SqlCommand(cmdStr, conn);
            Fcmd.CommandType = CommandType.Text;
            Fcmd.CommandTimeout = 120;
            Fcmd.Parameters.Add(new SqlParameter("@CodeNo", _codeNo));
            // ExecuteScalar returns null when no profile row matches. null + "" gives an empty
            // string, TryParse fails and the flag stays false. The flag is true only when the
            // value's text reads True, in any case.
            bool.TryParse(Fcmd.ExecuteScalar() + "", out ManualEntryForCashUtilization);

            conn.Close();
        }

        // A second connection is opened for the worksheet, because the first was closed after the
        // flag lookup.
        dbStr = new Function().GetDatabaseString(DB.ID, _finyear);
        using (SqlConnection conn = new SqlConnection(dbStr))
        {
            conn.Open();
            try
            {
                SqlCommand cmd = new SqlCommand("usp_gst_CashUtilizationOther", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 120;
                cmd.Parameters.Add(new SqlParameter("@Action", "stru"));
                cmd.Parameters.Add(new SqlParameter("@CodeNo", _codeNo));
                cmd.Parameters.Add(new SqlParameter("@Finyear", _finyear));
                cmd.Parameters.Add(new SqlParameter("@Period", _period));
                cmd.Parameters.Add(new SqlParameter("@FormNo", FormNo));
                cmd.Parameters.Add(new SqlParameter("@CallId", CallId));

                SqlDataAdapter dt = new SqlDataAdapter(cmd);
                // Each tax parameter takes the same-named column of each modified row, and the row
                // is located by RowId.
                dt.UpdateCommand = new SqlCommand("UPDATE tbl_gst_CashUtilizationOther SET IGST = @IGST, CGST = @CGST, SGST = @SGST, CESS = @CESS WHERE RowId=@RowId", conn);
                SqlParameter param1;
                param1 = dt.UpdateCommand.Parameters.Add("@IGST", SqlDbType.Decimal, 20, "IGST");
                param1 = dt.UpdateCommand.Parameters.Add("@CGST", SqlDbType.Decimal, 20, "CGST");
                param1 = dt.UpdateCommand.Parameters.Add("@SGST", SqlDbType.Decimal, 20, "SGST");
                param1 = dt.UpdateCommand.Parameters.Add("@CESS", SqlDbType.Decimal, 20, "CESS");
                param1 = dt.UpdateCommand.Parameters.Add("@RowId", SqlDbType.BigInt, int.MaxValue, "RowId");
                // At this point param1 holds the RowId parameter, so only RowId reads the row's
                // original version. The row is matched by the key it was loaded with, even if
                // RowId changes in memory.
                param1.SourceVersion = DataRowVersion.Original;

                DataTable CashUtilization = new DataTable();
                dt.Fill(CashUtilization);

                // Update needs only UpdateCommand here because no rows are added or deleted.
                dt.Update(CashUtilization);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The finally closes the connection whether Update succeeds or throws. The using
                // block then disposes it as well.
                conn.Close();
            }
        }
    }

    /// <summary>
    /// For Form3, builds the cash worksheet in this order: opening balance carried from the
    /// previous period, PMT-6 deposits for this month, reverse charge and outward liability paid
    /// from cash, and the closing balance. It then saves the changed rows. For other forms the rows
    /// are loaded but none are changed.
    /// </summary>
    public void setupCashUtilization(string FormNo)
    {
        // Loaded first, for the current period, so that its BalLiability row can set the outward
        // liability further down.
        DataTable dtGstnData = GetUtilizationData("itc", FormNo);
        DataTable dtAU = new DataTable();
        DataTable dtPMT6 = new DataTable();
        bool ManualEntryForCashUtilization = false;

        Dictionary<string, decimal> liabDic = null;
        DataTable dtOut3 = null, dtOut3b2 = null, dtOut3b3plus = null;
        string origin = null;
        // Only the liability dictionary from the account summary is used, and only inside the
        // later Form3 branch. For other forms it stays null and is never read.
        if (FormNo == "Form3")
        {
            AccountSummary acs = new AccountSummary(_codeNo, _finyear, _period);
            acs.PopulateAccountSummary3(out dtOut3, out dtOut3b2, out dtOut3b3plus, out liabDic, out origin);
        }

        string dbStr = new Function().GetDatabaseString(DB.ID, _finyear);
        using (SqlConnection conn = new SqlConnection(dbStr))
        {
            conn.Open();

            // This call fills dtAU for the previous period only as a source; none of its rows are
            // updated.
            SqlCommand cmd = new SqlCommand("usp_gst_CashUtilization", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 120;
            cmd.Parameters.Add(new SqlParameter("@Action", "stru"));
            cmd.Parameters.Add(new SqlParameter("@CodeNo", _codeNo));
            cmd.Parameters.Add(new SqlParameter("@Finyear", _finyear));
            // Previous period within the same financial year: period 1 gives 12, otherwise the
            // number drops by one, so 5 gives 4. That period's CashBal_af_utilize row becomes this
            // period's software opening balance.
            cmd.Parameters.Add(new SqlParameter("@Period", (_period == 1) ? 12 : _period - 1));
            cmd.Parameters.Add(new SqlParameter("@FormNo", FormNo));
            cmd.Parameters.Add(new SqlParameter("@CallId", CallId));
            SqlDataAdapter dtp = new SqlDataAdapter(cmd);
            dtp.Fill(dtAU);

            // Form3 and other forms each have their own manual flag. The same TryParse rule as in
            // setupCashUtilizationOther turns a missing or non-boolean value into false.
            string colName = FormNo == "Form3" ? "utilizationCashManual" : "utilizationCashManual3B";

            string cmdStr = "SELECT ISNULL(" + colName + ", 0) FROM dbo.syn_cd_tbl_gst_pinfo WHERE Codeno=@CodeNo";
            SqlCommand Fcmd = new SqlCommand(cmdStr, conn);
            Fcmd.CommandType = CommandType.Text;
            Fcmd.Parameters.Add(new SqlParameter("@CodeNo", _codeNo));
            bool.TryParse(Fcmd.ExecuteScalar() + "", out ManualEntryForCashUtilization);

            conn.Close();
        }

        // The challan register is read from the office database, chosen with year 0, not from the
        // financial year's database that holds the worksheets.
        dbStr = new Function().GetDatabaseString(sSoftwares.OfficeDB, 0);
        using (SqlConnection conn = new SqlConnection(dbStr))
        {
            conn.Open();

            // SUM with no GROUP BY always returns exactly one row. When no challan matches, each
            // total is 0 through ISNULL. The challan columns map in order to IGST, CGST, SGST and
            // CESS. Only undeleted PMT-6 challans that have a CPIN and are dated in this period's
            // month are counted; earlier deposits are already in the opening balance. Periods 1
            // to 3 fall in the year after FinYear.
            string cmdStr4 = "SELECT ISNULL(SUM(AmountOfTax),0) AS IGST, ISNULL(SUM(EduCess),0) AS CGST, ISNULL(SUM(HEduCess),0) AS SGST,ISNULL(SUM(SBCess),0) AS Cess FROM dbo.tbl_cr_ChallanRegister WHERE deductorcode=@CodeNo AND FormNo='PMT-6' AND ISNULL(isDeleted, 0) = 0 AND ISNULL( CPIN,'') <> '' AND ChallanDate >= @FromDate AND ChallanDate < @UptoDate";
            SqlCommand cmd4 = new SqlCommand(cmdStr4, conn);
            cmd4.CommandType = CommandType.Text;
            cmd4.CommandTimeout = 120;
            cmd4.Parameters.Add(new SqlParameter("@CodeNo", _codeNo));
            // A period outside 1 to 12 makes this constructor throw. UptoDate is the first day of
            // the next month and the query compares with <, so times on the month's last day are
            // still counted.
            DateTime periodStart = new DateTime(_period < 4 ? _finyear + 1 : _finyear, _period, 1);
            cmd4.Parameters.Add(new SqlParameter("@FromDate", periodStart));
            cmd4.Parameters.Add(new SqlParameter("@UptoDate", periodStart.AddMonths(1)));

            SqlDataAdapter dt4 = new SqlDataAdapter(cmd4);
            dt4.Fill(dtPMT6);
            conn.Close();
        }

        dbStr = new Function().GetDatabaseString(DB.ID, _finyear);
        using (SqlConnection conn = new SqlConnection(dbStr))
        {
            conn.Open();
            try
            {
                // The current period's worksheet is filled fresh so that its rows can be edited
                // and written back.
                SqlCommand cmd = new SqlCommand("usp_gst_CashUtilization", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 120;
                cmd.Parameters.Add(new SqlParameter("@Action", "stru"));
                cmd.Parameters.Add(new SqlParameter("@CodeNo", _codeNo));
                cmd.Parameters.Add(new SqlParameter("@Finyear", _finyear));
                cmd.Parameters.Add(new SqlParameter("@Period", _period));
                cmd.Parameters.Add(new SqlParameter("@FormNo", FormNo));
                cmd.Parameters.Add(new SqlParameter("@CallId", CallId));

                SqlDataAdapter dt = new SqlDataAdapter(cmd);
                // Same update mapping as in setupCashUtilizationOther, applied to the main cash
                // worksheet table.
                dt.UpdateCommand = new SqlCommand("UPDATE tbl_gst_CashUtilization SET IGST = @IGST, CGST = @CGST, SGST = @SGST, CESS = @CESS WHERE RowId=@RowId", conn);
                SqlParameter param1;
                param1 = dt.UpdateCommand.Parameters.Add("@IGST", SqlDbType.Decimal, 20, "IGST");
                param1 = dt.UpdateCommand.Parameters.Add("@CGST", SqlDbType.Decimal, 20, "CGST");
                param1 = dt.UpdateCommand.Parameters.Add("@SGST", SqlDbType.Decimal, 20, "SGST");
                param1 = dt.UpdateCommand.Parameters.Add("@CESS", SqlDbType.Decimal, 20, "CESS");
                param1 = dt.UpdateCommand.Parameters.Add("@RowId", SqlDbType.BigInt, int.MaxValue, "RowId");
                param1.SourceVersion = DataRowVersion.Original;

                DataTable CashUtilization = new DataTable();
                dt.Fill(CashUtilization);

                // Running totals for each tax. dummy receives each parse, so a value that does not
                // parse, such as the empty text of a DBNull, counts as 0.
                decimal igstTot = 0, cgstTot = 0, sgstTot = 0, cessTot = 0, dummy = 0;
                DataRow drOpBalGstn = null, drOpBalSoft = null, drOpBalAvbl = null, drDepoGstn = null, drDepoSoft = null, drDepoUsed = null, drBalCash = null, drRCLiability = null, drRCUtilized = null, drRCBalForUtil = null, drOTLiability = null, drOTUtilized = null, drOTBalForUtil = null;
                if (FormNo == "Form3")
                {
                    // Each Select(...)[0] expects the head to exist; a missing head throws
                    // IndexOutOfRangeException. The previous period's CashBal_af_utilize, written
                    // at the end of its own run, becomes this period's OpBal_SOFT.
                    DataRow drCashBalBeforeUtil = dtAU.Select("HeadName = 'CashBal_af_utilize'")[0];
                    drOpBalSoft = CashUtilization.Select("HeadName = 'OpBal_SOFT'")[0];
                    drOpBalSoft["IGST"] = drCashBalBeforeUtil["IGST"];
                    drOpBalSoft["CGST"] = drCashBalBeforeUtil["CGST"];
                    drOpBalSoft["SGST"] = drCashBalBeforeUtil["SGST"];
                    drOpBalSoft["CESS"] = drCashBalBeforeUtil["CESS"];

                    // Automatic mode copies the GSTN figures into OpBal_USED when their Total is
                    // above 0, and the software figures otherwise. For example, a GSTN Total of 0
                    // with SOFT at 500 copies SOFT. Manual mode leaves OpBal_USED as stored.
                    if (!ManualEntryForCashUtilization)
                    {
                        drOpBalGstn = CashUtilization.Select("HeadName = 'OpBal_GSTN'")[0];
                        decimal gstnTot = 0, softTot = 0;
                        decimal.TryParse(drOpBalGstn["Total"] + "", out gstnTot);

                        drOpBalSoft = CashUtilization.Select("HeadName = 'OpBal_SOFT'")[0];
                        decimal.TryParse(drOpBalSoft["Total"] + "", out softTot);

                        DataRow drToPick = (gstnTot > 0) ? drOpBalGstn : drOpBalSoft;

                        drOpBalAvbl = CashUtilization.Select("HeadName = 'OpBal_USED'")[0];
                        drOpBalAvbl["IGST"] = drToPick["IGST"];
                        drOpBalAvbl["CGST"] = drToPick["CGST"];
                        drOpBalAvbl["SGST"] = drToPick["SGST"];
                        drOpBalAvbl["CESS"] = drToPick["CESS"];
                    }

                    // The SUM query always returns one row, so this check passes whenever the
                    // query ran. Its Cess column is read as CESS because DataTable column lookup
                    // ignores case when only one column matches.
                    if (dtPMT6 != null && dtPMT6.Rows.Count == 1)
                    {
                        DataRow drPMT6 = dtPMT6.Rows[0];
                        drDepoSoft = CashUtilization.Select("HeadName = 'Depo_SOFT'")[0];
                        drDepoSoft["IGST"] = drPMT6["IGST"];
                        drDepoSoft["CGST"] = drPMT6["CGST"];
                        drDepoSoft["SGST"] = drPMT6["SGST"];
                        drDepoSoft["CESS"] = drPMT6["CESS"];
                    }

                    // Same GSTN-or-software choice for deposits, made after Depo_SOFT has just
                    // been refreshed from the challans.
                    if (!ManualEntryForCashUtilization)
                    {
                        drDepoGstn = CashUtilization.Select("HeadName = 'Depo_GSTN'")[0];
                        decimal gstnTot = 0, softTot = 0;
                        decimal.TryParse(drDepoGstn["Total"] + "", out gstnTot);

                        drDepoSoft = CashUtilization.Select("HeadName = 'Depo_SOFT'")[0];
                        decimal.TryParse(drDepoSoft["Total"] + "", out softTot);

                        DataRow drToPick = (gstnTot > 0) ? drDepoGstn : drDepoSoft;

                        drDepoUsed = CashUtilization.Select("HeadName = 'Depo_USED'")[0];
                        drDepoUsed["IGST"] = drToPick["IGST"];
                        drDepoUsed["CGST"] = drToPick["CGST"];
                        drDepoUsed["SGST"] = drToPick["SGST"];
                        drDepoUsed["CESS"] = drToPick["CESS"];
                    }

                    // Available cash is opening plus deposit for each tax, taken from the USED
                    // rows whether they were set just now or kept in manual mode. For example, 200
                    // opening IGST and 300 deposited give 500.
                    drOpBalAvbl = CashUtilization.Select("HeadName = 'OpBal_USED'")[0];
                    igstTot = (decimal.TryParse(drOpBalAvbl["IGST"] + "", out dummy)) ? dummy : 0;
                    cgstTot = (decimal.TryParse(drOpBalAvbl["CGST"] + "", out dummy)) ? dummy : 0;
                    sgstTot = (decimal.TryParse(drOpBalAvbl["SGST"] + "", out dummy)) ? dummy : 0;
                    cessTot = (decimal.TryParse(drOpBalAvbl["CESS"] + "", out dummy)) ? dummy : 0;
                    drDepoUsed = CashUtilization.Select("HeadName = 'Depo_USED'")[0];
                    igstTot += (decimal.TryParse(drDepoUsed["IGST"] + "", out dummy)) ? dummy : 0;
                    cgstTot += (decimal.TryParse(drDepoUsed["CGST"] + "", out dummy)) ? dummy : 0;
                    sgstTot += (decimal.TryParse(drDepoUsed["SGST"] + "", out dummy)) ? dummy : 0;
                    cessTot += (decimal.TryParse(drDepoUsed["CESS"] + "", out dummy)) ? dummy : 0;

                    DataRow drCashAvbl = CashUtilization.Select("HeadName = 'Cash_AVBL'")[0];
                    drCashAvbl["IGST"] = igstTot;
                    drCashAvbl["CGST"] = cgstTot;
                    drCashAvbl["SGST"] = sgstTot;
                    drCashAvbl["CESS"] = cessTot;

                    // The balance before utilization starts equal to available cash. Reverse
                    // charge is paid from it first, then outward liability.
                    drBalCash = CashUtilization.Select("HeadName = 'CashBal_bf_utilize'")[0];
                    drBalCash["IGST"] = igstTot;
                    drBalCash["CGST"] = cgstTot;
                    drBalCash["SGST"] = sgstTot;
                    drBalCash["CESS"] = cessTot;

                    drRCLiability = CashUtilization.Select("HeadName = 'RCLiability'")[0];
                    // liabDic comes from the current period's account summary. A missing tloi key
                    // throws KeyNotFoundException.
                    drRCLiability["IGST"] = liabDic["tloi_igst"];
                    drRCLiability["CGST"] = liabDic["tloi_cgst"];
                    drRCLiability["SGST"] = liabDic["tloi_sgst"];
                    drRCLiability["CESS"] = liabDic["tloi_cess"];

                    decimal cbCashIGST = 0, //"Available Cash Balance",
                            cbCashCGST = 0,
                            cbCashSGST = 0,
                            cbCashCESS = 0;

                    // Cells are read back as text, so a DBNull or non-numeric cell parses to 0.
                    decimal.TryParse(drBalCash["IGST"] + "", out cbCashIGST);
                    decimal.TryParse(drBalCash["CGST"] + "", out cbCashCGST);
                    decimal.TryParse(drBalCash["SGST"] + "", out cbCashSGST);
                    decimal.TryParse(drBalCash["CESS"] + "", out cbCashCESS);

                    decimal rcLiabIGST = 0,   // Reverse Charge Liability
                            rcLiabCGST = 0,
                            rcLiabSGST = 0,
                            rcLiabCESS = 0;

                    decimal.TryParse(drRCLiability["IGST"] + "", out rcLiabIGST);
                    decimal.TryParse(drRCLiability["CGST"] + "", out rcLiabCGST);
                    decimal.TryParse(drRCLiability["SGST"] + "", out rcLiabSGST);
                    decimal.TryParse(drRCLiability["CESS"] + "", out rcLiabCESS);

                    if (!ManualEntryForCashUtilization)
                    {
                        // Pays reverse charge up to the cash held. Against a liability of 120, 500
                        // in cash uses 120, while 80 in cash uses 80.
                        drRCUtilized = CashUtilization.Select("HeadName = 'RCUtilized'")[0];
                        drRCUtilized["IGST"] = (cbCashIGST < rcLiabIGST ? cbCashIGST : rcLiabIGST);
                        drRCUtilized["CGST"] = (cbCashCGST < rcLiabCGST ? cbCashCGST : rcLiabCGST);
                        drRCUtilized["SGST"] = (cbCashSGST < rcLiabSGST ? cbCashSGST : rcLiabSGST);
                        drRCUtilized["CESS"] = (cbCashCESS < rcLiabCESS ? cbCashCESS : rcLiabCESS);
                    }

                    // Selected again because drRCUtilized is still null in manual mode, where the
                    // stored amount is used as it is.
                    drRCUtilized = CashUtilization.Select("HeadName = 'RCUtilized'")[0];

                    decimal rcUtilIGST = 0,
                            rcUtilCGST = 0,
                            rcUtilSGST = 0,
                            rcUtilCESS = 0;

                    decimal.TryParse(drRCUtilized["IGST"] + "", out rcUtilIGST);
                    decimal.TryParse(drRCUtilized["CGST"] + "", out rcUtilCGST);
                    decimal.TryParse(drRCUtilized["SGST"] + "", out rcUtilSGST);
                    decimal.TryParse(drRCUtilized["CESS"] + "", out rcUtilCESS);

                    drRCBalForUtil = CashUtilization.Select("HeadName = 'CashBal_af_rc'")[0];

                    // Cash left after reverse charge: 500 minus 120 leaves 380, which becomes the
                    // pool for outward liability.
                    drRCBalForUtil["IGST"] = (cbCashIGST - rcUtilIGST);
                    drRCBalForUtil["CGST"] = (cbCashCGST - rcUtilCGST);
                    drRCBalForUtil["SGST"] = (cbCashSGST - rcUtilSGST);
                    drRCBalForUtil["CESS"] = (cbCashCESS - rcUtilCESS);

                    // The ITC worksheet's BalLiability row holds the liability that credit did not
                    // cover. When the row is absent, the fields keep their earlier values.
                    DataRow[] drOutwardBalance = dtGstnData.Select("HeadName = 'BalLiability'");

                    if (drOutwardBalance.Length > 0)
                    {
                        decimal.TryParse(drOutwardBalance[0]["IGST"] + "", out BalLiabilityIGST);
                        decimal.TryParse(drOutwardBalance[0]["CGST"] + "", out BalLiabilityCGST);
                        decimal.TryParse(drOutwardBalance[0]["SGST"] + "", out BalLiabilitySGST);
                        decimal.TryParse(drOutwardBalance[0]["CESS"] + "", out BalLiabilityCESS);
                    }

                    drOTLiability = CashUtilization.Select("HeadName = 'OTLiability'")[0];

                    // Saved as the OTLiability row and also used as the cap on cash utilization
                    // below.
                    drOTLiability["IGST"] = BalLiabilityIGST;
                    drOTLiability["CGST"] = BalLiabilityCGST;
                    drOTLiability["SGST"] = BalLiabilitySGST;
                    drOTLiability["CESS"] = BalLiabilityCESS;

                    decimal otIGST = 0,
                            otCGST = 0,
                            otSGST = 0,
                            otCESS = 0;

                    decimal.TryParse(drRCBalForUtil["IGST"] + "", out otIGST);
                    decimal.TryParse(drRCBalForUtil["CGST"] + "", out otCGST);
                    decimal.TryParse(drRCBalForUtil["SGST"] + "", out otSGST);
                    decimal.TryParse(drRCBalForUtil["CESS"] + "", out otCESS);

                    // Automatic mode stores the smaller of the cash left after reverse charge and
                    // the outward liability. For example, 400 left and a liability of 100 give 100
                    // here and 300 in the closing balance below.
                    if (!ManualEntryForCashUtilization)
                    {
                        drOTUtilized = CashUtilization.Select("HeadName = 'OTUtilized'")[0];

                        drOTUtilized["IGST"] = (otIGST < BalLiabilityIGST ? otIGST : BalLiabilityIGST);
                        drOTUtilized["CGST"] = (otCGST < BalLiabilityCGST ? otCGST : BalLiabilityCGST);
                        drOTUtilized["SGST"] = (otSGST < BalLiabilitySGST ? otSGST : BalLiabilitySGST);
                        drOTUtilized["CESS"] = (otCESS < BalLiabilityCESS ? otCESS : BalLiabilityCESS);
                    }

                    decimal disCashIGST = 0,
                            disCashrCGST = 0,
                            disCashrSGST = 0,
                            disCashrCESS = 0;

                    // Selected again for the same reason as RCUtilized: in manual mode the branch
                    // above did not run.
                    drOTUtilized = CashUtilization.Select("HeadName = 'OTUtilized'")[0];

                    decimal.TryParse(drOTUtilized["IGST"] + "", out disCashIGST);
                    decimal.TryParse(drOTUtilized["CGST"] + "", out disCashrCGST);
                    decimal.TryParse(drOTUtilized["SGST"] + "", out disCashrSGST);
                    decimal.TryParse(drOTUtilized["CESS"] + "", out disCashrCESS);

                    drOTBalForUtil = CashUtilization.Select("HeadName = 'CashBal_af_utilize'")[0];

                    // Closing cash: with 380 left and 100 utilized, this stores 280. The next
                    // period's run reads this row as its opening balance.
                    drOTBalForUtil["IGST"] = (otIGST - disCashIGST);
                    drOTBalForUtil["CGST"] = (otCGST - disCashrCGST);
                    drOTBalForUtil["SGST"] = (otSGST - disCashrSGST);
                    drOTBalForUtil["CESS"] = (otCESS - disCashrCESS);
                }

                // Only rows changed above are written. Outside Form3 nothing was changed, so no
                // update is sent.
                dt.Update(CashUtilization);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
            }
        }
    }

    /// <summary>
    /// For Form3, builds the input tax credit worksheet in this order: opening credit from the
    /// previous period's balance, this period's credits and outstanding tax, the liability left
    /// after the four Paid rows, and the credit left after them. The remaining liability is also
    /// kept in the BalLiability fields.
    /// </summary>
    public void setupITCUtilization(string FormNo)
    {
        string origin = null;
        bool ManualEntryForITCUtilization = false;
        Dictionary<string, decimal> dprevCredsDic = null;
        Dictionary<string, decimal> dprevCredsDic1 = null;
        DataTable dprevCredsDebDMNDescr = null, dprevCredsDescr = null, dprevCredsitemDescr = null,
                  dprevCredsDebDMNDescrb = null, dprevCredsDescrb = null, dprevCredsitemDescrb = null;
        if (FormNo == "Form3")
        {
            // Two account summaries are read. The previous period (1 maps to 12) supplies the
            // opening credit, and the current period supplies credits and outstanding tax. Only
            // their dictionaries are used later.
            AccountSummary acs = new AccountSummary(_codeNo, _finyear, (_period == 1) ? 12 : _period - 1);
            acs.PopulateAccountSummary3(out dprevCredsDebDMNDescr, out dprevCredsDescr, out dprevCredsitemDescr, out dprevCredsDic, out origin);

            acs = new AccountSummary(_codeNo, _finyear, _period);
            acs.PopulateAccountSummary3(out dprevCredsDebDMNDescrb, out dprevCredsDescrb, out dprevCredsitemDescrb, out dprevCredsDic1, out origin);
        }

        string dbStr = new Function().GetDatabaseString(DB.ID, _finyear);
        using (SqlConnection conn = new SqlConnection(dbStr))
        {
            conn.Open();
            try
            {           
                // This flag is read on the same connection as the worksheet. A missing or
                // non-boolean value leaves it false.
                string colName = FormNo == "Form3" ? "utilizationITCManual" : "utilizationITCManual3B";

                string cmdStr = "SELECT ISNULL(" + colName + ", 0) FROM dbo.syn_cd_tbl_gst_pinfo WHERE Codeno=@CodeNo";
                SqlCommand Fcmd = new SqlCommand(cmdStr, conn);
                Fcmd.CommandType = CommandType.Text;
                Fcmd.CommandTimeout = 120;
                Fcmd.Parameters.Add(new SqlParameter("@CodeNo", _codeNo));
                bool.TryParse(Fcmd.ExecuteScalar() + "", out ManualEntryForITCUtilization);

                SqlCommand cmd = new SqlCommand("usp_gst_ITCUtilization", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@Action", "stru"));
                cmd.Parameters.Add(new SqlParameter("@CodeNo", _codeNo));
                cmd.Parameters.Add(new SqlParameter("@Finyear", _finyear));
                cmd.Parameters.Add(new SqlParameter("@Period", _period));
                cmd.Parameters.Add(new SqlParameter("@FormNo", FormNo));
                cmd.Parameters.Add(new SqlParameter("@CallId", CallId));

                // Same update mapping as the cash methods, applied to the ITC worksheet table.
                SqlDataAdapter dt = new SqlDataAdapter(cmd);
                dt.UpdateCommand = new SqlCommand("UPDATE tbl_gst_ITCUtilization SET IGST = @IGST, CGST = @CGST, SGST = @SGST, CESS = @CESS WHERE RowId=@RowId", conn);
                SqlParameter param1;
                param1 = dt.UpdateCommand.Parameters.Add("@IGST", SqlDbType.Decimal, 20, "IGST");
                param1 = dt.UpdateCommand.Parameters.Add("@CGST", SqlDbType.Decimal, 20, "CGST");
                param1 = dt.UpdateCommand.Parameters.Add("@SGST", SqlDbType.Decimal, 20, "SGST");
                param1 = dt.UpdateCommand.Parameters.Add("@CESS", SqlDbType.Decimal, 20, "CESS");
                param1 = dt.UpdateCommand.Parameters.Add("@RowId", SqlDbType.BigInt, int.MaxValue, "RowId");
                param1.SourceVersion = DataRowVersion.Original;

                DataTable ItcUtilization = new DataTable();
                dt.Fill(ItcUtilization);

                decimal dummy = 0;
                DataRow drOpBalGstn = null, drOpBalSoft = null, drOpBalAvbl = null, drCrGstn = null, drCrSoft = null, drCredUsed = null, drItcAvbl = null, drPayable = null, drItcForUtil = null;
                if (FormNo == "Form3")
                {
                    drOpBalSoft = ItcUtilization.Select("HeadName = 'OpBal_SOFT'")[0];
                    // A negative previous balance is credit carried forward and becomes a positive
                    // opening amount; a balance of zero or more gives 0. For example, -250 stores
                    // 250 and 40 stores 0.
                    drOpBalSoft["IGST"] = (dprevCredsDic["bal_igst"] < 0) ? Math.Abs(dprevCredsDic["bal_igst"]) : 0;
                    drOpBalSoft["CGST"] = (dprevCredsDic["bal_cgst"] < 0) ? Math.Abs(dprevCredsDic["bal_cgst"]) : 0;
                    drOpBalSoft["SGST"] = (dprevCredsDic["bal_sgst"] < 0) ? Math.Abs(dprevCredsDic["bal_sgst"]) : 0;
                    drOpBalSoft["CESS"] = (dprevCredsDic["bal_cess"] < 0) ? Math.Abs(dprevCredsDic["bal_cess"]) : 0;

                    // Same GSTN-or-software choice as the cash worksheet: the GSTN figures are
                    // copied into OpBal_USED when their Total is above 0.
                    if (!ManualEntryForITCUtilization)
                    {
                        drOpBalGstn = ItcUtilization.Select("HeadName = 'OpBal_GSTN'")[0];
                        decimal gstnTot = 0, softTot = 0;
                        decimal.TryParse(drOpBalGstn["Total"] + "", out gstnTot);

                        drOpBalSoft = ItcUtilization.Select("HeadName = 'OpBal_SOFT'")[0];
                        decimal.TryParse(drOpBalSoft["Total"] + "", out softTot);

                        DataRow drToPick = (gstnTot > 0) ? drOpBalGstn : drOpBalSoft;

                        drOpBalAvbl = ItcUtilization.Select("HeadName = 'OpBal_USED'")[0];
                        drOpBalAvbl["IGST"] = drToPick["IGST"];
                        drOpBalAvbl["CGST"] = drToPick["CGST"];
                        drOpBalAvbl["SGST"] = drToPick["SGST"];
                        drOpBalAvbl["CESS"] = drToPick["CESS"];
                    }

                    drCrSoft = ItcUtilization.Select("HeadName = 'Cred_SOFT'")[0];
                    // Current-period credits come from the tii keys of the current summary. A
                    // missing key throws KeyNotFoundException.
                    drCrSoft["IGST"] = dprevCredsDic1["tii_igst"];
                    drCrSoft["CGST"] = dprevCredsDic1["tii_cgst"];
                    drCrSoft["SGST"] = dprevCredsDic1["tii_sgst"];
                    drCrSoft["CESS"] = dprevCredsDic1["tii_cess"];

                    if (!ManualEntryForITCUtilization)
                    {
                        drCrGstn = ItcUtilization.Select("HeadName = 'Cred_GSTN'")[0];
                        decimal gstnTot = 0, softTot = 0;
                        decimal.TryParse(drCrGstn["Total"] + "", out gstnTot);

                        drCrSoft = ItcUtilization.Select("HeadName = 'Cred_SOFT'")[0];
                        decimal.TryParse(drCrSoft["Total"] + "", out softTot);

                        DataRow drToPick = (gstnTot > 0) ? drCrGstn : drCrSoft;

                        drCredUsed = ItcUtilization.Select("HeadName = 'Cred_USED'")[0];
                        drCredUsed["IGST"] = drToPick["IGST"];
                        drCredUsed["CGST"] = drToPick["CGST"];
                        drCredUsed["SGST"] = drToPick["SGST"];
                        drCredUsed["CESS"] = drToPick["CESS"];
                    }

                    //-------------   Outstanding Liability
                    DataRow drOLSoft = ItcUtilization.Select("HeadName = 'Payable'")[0];
                    // Outstanding tax for the period comes from the os keys and fills the Payable
                    // row, which is the starting point for the liability figures below.
                    drOLSoft["IGST"] = dprevCredsDic1["os_igst"];
                    drOLSoft["CGST"] = dprevCredsDic1["os_cgst"];
                    drOLSoft["SGST"] = dprevCredsDic1["os_sgst"];
                    drOLSoft["CESS"] = dprevCredsDic1["os_cess"];

                    decimal igstAvbl = 0, cgstAvbl = 0, sgstAvbl = 0, cessAvbl = 0;

                    drOpBalAvbl = ItcUtilization.Select("HeadName = 'OpBal_USED'")[0];
                    // Credit available is opening plus credit for each tax, taken from the USED
                    // rows as set above or as stored in manual mode.
                    igstAvbl = (decimal.TryParse(drOpBalAvbl["IGST"] + "", out dummy)) ? dummy : 0;
                    cgstAvbl = (decimal.TryParse(drOpBalAvbl["CGST"] + "", out dummy)) ? dummy : 0;
                    sgstAvbl = (decimal.TryParse(drOpBalAvbl["SGST"] + "", out dummy)) ? dummy : 0;
                    cessAvbl = (decimal.TryParse(drOpBalAvbl["CESS"] + "", out dummy)) ? dummy : 0;
                    drCredUsed = ItcUtilization.Select("HeadName = 'Cred_USED'")[0];
                    igstAvbl += (decimal.TryParse(drCredUsed["IGST"] + "", out dummy)) ? dummy : 0;
                    cgstAvbl += (decimal.TryParse(drCredUsed["CGST"] + "", out dummy)) ? dummy : 0;
                    sgstAvbl += (decimal.TryParse(drCredUsed["SGST"] + "", out dummy)) ? dummy : 0;
                    cessAvbl += (decimal.TryParse(drCredUsed["CESS"] + "", out dummy)) ? dummy : 0;

                    drItcAvbl = ItcUtilization.Select("HeadName = 'Itc_AVBL'")[0];
                    drItcAvbl["IGST"] = igstAvbl;
                    drItcAvbl["CGST"] = cgstAvbl;
                    drItcAvbl["SGST"] = sgstAvbl;
                    drItcAvbl["CESS"] = cessAvbl;

                    drPayable = ItcUtilization.Select("HeadName = 'Payable'")[0];
                    // Paid_1 to Paid_4 are paired in order with IGST, CGST, SGST and CESS for the
                    // liability calculation below.
                    DataRow paidAmt1 = ItcUtilization.Select("HeadName = 'Paid_1'")[0];
                    DataRow paidAmt2 = ItcUtilization.Select("HeadName = 'Paid_2'")[0];
                    DataRow paidAmt3 = ItcUtilization.Select("HeadName = 'Paid_3'")[0];
                    DataRow paidAmt4 = ItcUtilization.Select("HeadName = 'Paid_4'")[0];

                    // Each tax's remaining liability is Payable minus the TOTAL of its paired Paid
                    // row. For example, 1000 payable IGST with a Paid_1 TOTAL of 700 leaves 300. A
                    // TOTAL that does not parse leaves the full payable amount. TOTAL finds the
                    // Total column because the lookup ignores case.
                    BalLiabilityIGST = (decimal.TryParse(drPayable["IGST"] + "", out dummy)) ? dummy : 0;
                    BalLiabilityIGST = (decimal.TryParse(paidAmt1["TOTAL"] + "", out dummy)) ? (BalLiabilityIGST - dummy) : BalLiabilityIGST;

                    BalLiabilityCGST = (decimal.TryParse(drPayable["CGST"] + "", out dummy)) ? dummy : 0;
                    BalLiabilityCGST = (decimal.TryParse(paidAmt2["TOTAL"] + "", out dummy)) ? (BalLiabilityCGST - dummy) : BalLiabilityCGST;

                    BalLiabilitySGST = (decimal.TryParse(drPayable["SGST"] + "", out dummy)) ? dummy : 0;
                    BalLiabilitySGST = (decimal.TryParse(paidAmt3["TOTAL"] + "", out dummy)) ? (BalLiabilitySGST - dummy) : BalLiabilitySGST;

                    BalLiabilityCESS = (decimal.TryParse(drPayable["CESS"] + "", out dummy)) ? dummy : 0;
                    BalLiabilityCESS = (decimal.TryParse(paidAmt4["TOTAL"] + "", out dummy)) ? (BalLiabilityCESS - dummy) : BalLiabilityCESS;

                    // Saved as the BalLiability row, which setupCashUtilization later reads
                    // through GetUtilizationData.
                    drPayable = ItcUtilization.Select("HeadName = 'BalLiability'")[0];
                    drPayable["IGST"] = BalLiabilityIGST;
                    drPayable["CGST"] = BalLiabilityCGST;
                    drPayable["SGST"] = BalLiabilitySGST;
                    drPayable["CESS"] = BalLiabilityCESS;

                    decimal paidIGST = 0, paidCGST = 0, paidSGST = 0, paidCESS = 0;

                    // Summing each column over the four Paid rows gives the credit paid for each
                    // tax, unlike the row totals used for liability. Compute returns DBNull when
                    // nothing is summed; that fails to parse and leaves 0.
                    object paidSum = ItcUtilization.Compute("SUM(IGST)", "HeadName IN('Paid_1', 'Paid_2', 'Paid_3', 'Paid_4')");
                    decimal.TryParse(paidSum + "", out paidIGST);
                    paidSum = ItcUtilization.Compute("SUM(CGST)", "HeadName IN('Paid_1', 'Paid_2', 'Paid_3', 'Paid_4')");
                    decimal.TryParse(paidSum + "", out paidCGST);
                    paidSum = ItcUtilization.Compute("SUM(SGST)", "HeadName IN('Paid_1', 'Paid_2', 'Paid_3', 'Paid_4')");
                    decimal.TryParse(paidSum + "", out paidSGST);
                    paidSum = ItcUtilization.Compute("SUM(CESS)", "HeadName IN('Paid_1', 'Paid_2', 'Paid_3', 'Paid_4')");
                    decimal.TryParse(paidSum + "", out paidCESS);

                    DataRow drAv = ItcUtilization.Select("HeadName = 'Itc_AVBL'")[0];
                    // Credit left is available minus paid. For example, 900 IGST available with
                    // Paid rows of 200, 100, 0 and 50 leaves 550.
                    paidIGST = decimal.TryParse(drAv["IGST"] + "", out dummy) ? (dummy - paidIGST) : paidIGST;
                    paidCGST = decimal.TryParse(drAv["CGST"] + "", out dummy) ? (dummy - paidCGST) : paidCGST;
                    paidSGST = decimal.TryParse(drAv["SGST"] + "", out dummy) ? (dummy - paidSGST) : paidSGST;
                    paidCESS = decimal.TryParse(drAv["CESS"] + "", out dummy) ? (dummy - paidCESS) : paidCESS;

                    drItcForUtil = ItcUtilization.Select("HeadName = 'BalItc_AVBL'")[0];
                    drItcForUtil["IGST"] = paidIGST;
                    drItcForUtil["CGST"] = paidCGST;
                    drItcForUtil["SGST"] = paidSGST;
                    drItcForUtil["CESS"] = paidCESS;
                }

                // Writes the rows changed above. Outside Form3 no row was changed, so nothing is
                // sent.
                dt.Update(ItcUtilization);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
