/*
 * Post-processes imported GST voucher data held in tempdb work tables and works out
 * reporting-period dates. Two methods run UPDATE statements on tempdb.dbo.tbl_gst_tally_vouchers,
 * joined to per-voucher sums from tbl_gst_tally_inventory filtered by client, financial year and
 * period. Each of them creates a new dataConnSQL for the year and stores it in the shared dcngst
 * field. getendstartdate writes the shared _periodStartDate and _periodEndDate fields from a
 * period code. setstatepos_marg turns a row's GSTIN and StateName into a party-state and
 * place-of-supply pair joined by "~".
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using Excel;
using GSTExtLib;
using EvraNia.CommFunctions;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using ImportExportLibrary;
using System.Data.Odbc;

namespace Gst_XLimport
{
    public partial class ClsXLimport
    {

        /// <summary>
        /// Sets Val on Credit Note and Debit Note vouchers of the given supply type to the sum of
        /// Amount, IGST, CGST, SGST and Cess over that voucher's inventory lines. For example,
        /// lines with Amount 100 and 50 and IGST 18 and 9 give Val 177.
        /// </summary>
        void updatecreditnotevalue(string codeNo, string year, string Period, string SupplyType, string consString)
        {
            string sqlquery = "";
            // Convert.ToInt32 throws on non-numeric year or period before any SQL is built, so
            // these values enter the SQL as unquoted integers.
            int yearNo = Convert.ToInt32(year);
            int periodNo = Convert.ToInt32(Period);
            #region updatecreditnotevalue
            sqlquery = "update A set A.Val=B.Amount+B.IGST_Amt+B.CGST_Amt+B.SGST_Amt+B.Cess_Amt ";
            sqlquery += "from tempdb.dbo.tbl_gst_tally_vouchers A join ";
            sqlquery += "( ";
            // Each sum is wrapped in isnull so that a column with only NULLs adds as 0 and does
            // not make the whole total NULL.
            sqlquery += "select isnull(sum(Amount),0) as Amount,isnull(sum(IGST_Amt),0) as IGST_Amt,isnull(sum(CGST_Amt),0) as CGST_Amt,isnull(sum(SGST_Amt),0) as SGST_Amt,isnull(sum(Cess_Amt),0) as Cess_Amt ";
            sqlquery += "	,Client_Id,finyear,period,VoucherTypeName,Voucher_Id ";
            sqlquery += "from tempdb.dbo.tbl_gst_tally_inventory ";
            sqlquery += " where Client_Id='" + SqlText(codeNo) + "' and FinYear=" + yearNo + " and period=" + periodNo + " and VoucherTypeName in ('Credit Note','Debit Note') ";
            sqlquery += " group by Client_Id,finyear,period,VoucherTypeName,Voucher_Id ";
            sqlquery += " )B ";
            // This is an inner join, so a voucher with no matching inventory lines is not updated
            // and keeps its old Val.
            sqlquery += " on (A.Client_Id=B.Client_Id and A.finyear =B.finyear and A.period=B.period and A.VoucherTypeName=B.VoucherTypeName and A.Voucher_Id=B.Voucher_Id) ";
            sqlquery += " where ";
            // Only the voucher side is filtered by supply type. Inventory lines are tied to it
            // through the five join keys.
            sqlquery += " A.Client_Id='" + SqlText(codeNo) + "' and A.finyear=" + yearNo + " and A.period=" + periodNo + " and A.VoucherTypeName in ('Credit Note','Debit Note') and A.Supply_Type='" + SqlText(SupplyType) + "'";



            // Each call replaces whatever connection the shared dcngst field held before.
            dcngst = new dataConnSQL(DB.ID, Convert.ToInt32(year));
            {
                dcngst.ExecNonQryText(sqlquery);
            }
            #endregion
        }

        /// <summary>
        /// Marks a voucher's PARTYTYPE as 'Composition' when its inventory lines carry a nonzero
        /// total tax rate but a zero total tax amount, and the voucher has a GSTIN. For example,
        /// CGST_Rate 9 and SGST_Rate 9 with all amounts 0 qualify, but CGST_Amt 9 does not.
        /// </summary>
        void setcompostioncat(string codeNo, string year, string Period, string SupplyType, string consString)
        {
            string sqlquery = "";
            int yearNo = Convert.ToInt32(year);
            int periodNo = Convert.ToInt32(Period);
            #region setcompostioncat
            sqlquery = "update A set A.PARTYTYPE='Composition' ";
            sqlquery += "from tempdb.dbo.tbl_gst_tally_vouchers A join ";
            sqlquery += "( ";
            sqlquery += "select isnull(sum(IGST_Rate),0) as IGST_Rate,isnull(sum(CGST_Rate),0) as CGST_Rate,isnull(sum(SGST_Rate),0) as SGST_Rate,isnull(sum(IGST_Amt),0) as IGST_Amt,isnull(sum(CGST_Amt),0) as CGST_Amt,isnull(sum(SGST_Amt),0) as SGST_Amt,isnull(sum(Cess_Amt),0) as Cess_Amt ";
            sqlquery += "	,Client_Id,finyear,period,VoucherTypeName,Voucher_Id ";
            sqlquery += "from tempdb.dbo.tbl_gst_tally_inventory ";
            // Unlike the credit note update, no voucher type filter is applied, so every voucher
            // type in the period is checked.
            sqlquery += " where Client_Id='" + SqlText(codeNo) + "' and FinYear=" + yearNo + " and period=" + periodNo + " ";
            sqlquery += " group by Client_Id,finyear,period,VoucherTypeName,Voucher_Id ";
            sqlquery += " )B ";
            sqlquery += " on (A.Client_Id=B.Client_Id and A.finyear =B.finyear and A.period=B.period and A.VoucherTypeName=B.VoucherTypeName and A.Voucher_Id=B.Voucher_Id) ";
            sqlquery += " where ";
            sqlquery += " A.Client_Id='" + SqlText(codeNo) + "' and A.finyear=" + yearNo + " and A.period=" + periodNo + " and A.Supply_Type='" + SqlText(SupplyType) + "' ";
            sqlquery += " and isnull(B.IGST_Rate,0)+isnull(B.CGST_Rate,0)+isnull(B.SGST_Rate,0) >0 and isnull(B.IGST_Amt,0)+isnull(B.CGST_Amt,0)+isnull(B.SGST_Amt,0)+isnull(B.Cess_Amt,0)=0 and len(isnull(A.GSTIN,''))>0";
            dcngst = new dataConnSQL(DB.ID, Convert.ToInt32(year));
            {
                dcngst.ExecNonQryText(sqlquery);
            }
            #endregion
        }
        /// <summary>
        /// The financial year starts on 1 April of _yr, so 2023 gives 1 Apr 2023.
        /// </summary>
        public DateTime getFYStartDate(int _yr)
        {
            return new DateTime(_yr, 04, 01);
        }

        /// <summary>
        /// Period codes work as follows: 4–12 are months of _yr, 1–3 are months of _yr+1, 13 is the
        /// whole financial year, 21–23 are quarters, and 24 or above is the January–March quarter.
        /// Codes 14–20, 0 or negative reach the month branch and make the DateTime constructor
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        public void getendstartdate(int _prd, int _yr)
        {
            #region date
            if (_prd >= 21)
            {
                if (_prd == 21)
                {
                    _periodStartDate = new DateTime(_yr, 04, 01);
                }
                else if (_prd == 22)
                {
                    _periodStartDate = new DateTime(_yr, 07, 01);
                }
                else if (_prd == 23)
                {
                    _periodStartDate = new DateTime(_yr, 10, 01);
                }
                else
                {
                    _periodStartDate = new DateTime(_yr + 1, 01, 01);
                }

                // For example, _prd 22 with _yr 2023 runs from 1 Jul 2023 to 30 Sep 2023, because
                // adding three months gives 1 Oct and one day is then taken off.
                _periodEndDate = _periodStartDate.AddMonths(3).AddDays(-1);
            }
            else if (_prd == 13)
            {
                _periodStartDate = new DateTime(_yr, 04, 01);
                _periodEndDate = new DateTime(_yr + 1, 03, 31);
            }
            else
            {
                if (_prd >= 4 && _prd <= 12)
                {
                    _periodStartDate = new DateTime(_yr, _prd, 1);
                }
                else
                {
                    // For example, _prd 2 with _yr 2023 gives 1 Feb 2024. The end then becomes 29
                    // Feb 2024, since AddMonths handles month length and leap years.
                    _periodStartDate = new DateTime(_yr + 1, _prd, 1);
                }

                _periodEndDate = _periodStartDate.AddMonths(1).AddDays(-1);
            }

            // The round trip through a string, formatted and parsed with the current culture, sets
            // the start to midnight and the end to 23:59:59. That way range checks include the
            // whole last day.
            _periodStartDate = Convert.ToDateTime(_periodStartDate.ToString("dd-MMM-yyyy 00:00:00"));
            _periodEndDate = Convert.ToDateTime(_periodEndDate.ToString("dd-MMM-yyyy 23:59:59"));

            #endregion
        }

        /// <summary>
        /// Returns "partyState~placeOfSupplyState". The first part is the party's state name, and
        /// the second part is posstatename[1], which stays "" if no branch sets it.
        /// </summary>
        string setstatepos_marg(DataRow row, string SupplyType, string tbltype, string MainPartyPos,string year)
        {

            string statecode = "";
            string statename = "";
            string posstate = "";
            string partygstin = "";
            // Splitting "~~" gives three empty strings. Only the first two slots are used, as code
            // and name.
            string[] posstatename = "~~".Split('~');

            // A DBNull value converts to "" through ToString, and a null item is turned into "" by
            // the ?? operator.
            partygstin = row["GSTIN"]?.ToString() ?? "";
            posstate = getgststatenamebycode(MainPartyPos, year);

            if (SupplyType == "in")
            {

                // Only a GSTIN longer than two characters supplies the state code from its first
                // two characters. A shorter one falls back to MainPartyPos.
                if (partygstin.Length > 2)
                {
                    statecode = partygstin.ToString().Substring(0, 2);
                    statename = getgststatenamebycode(statecode, year);
                }
                else
                {
                    statecode = MainPartyPos;
                    statename = posstate;
                }

                // Import table types override any GSTIN-derived state with code 99 "Overseas".
                if (tbltype == "imps" || tbltype == "impg")
                {
                    statecode = "99";
                    statename = "Overseas";
                }

                posstatename[0] = statecode;
                posstatename[1] = statename;

                if (partygstin.Length == 0)
                {
                    // With no GSTIN and StateName "central", the party state is changed to 08
                    // Rajasthan, or to 07 Delhi if the derived code was already 08. The place of
                    // supply keeps the derived values.
                    if (row["StateName"].ToString().ToLower() == "central".ToLower())
                    {
                        if (posstatename[0] != "08")
                        {
                            statecode = "08";
                            statename = "Rajasthan";
                        }
                        else
                        {
                            statecode = "07";
                            statename = "Delhi";
                        }
                    }
                    else
                    {
                        statecode = posstatename[0];
                        statename = posstatename[1];
                    }
                }
                else
                {

                    // With a GSTIN and StateName "central", the place of supply is set instead. It
                    // becomes MainPartyPos when that differs from the party's state, otherwise 08
                    // or 07, so the two states differ.
                    if (row["StateName"].ToString().ToLower() == "central".ToLower())
                    {
                        if (statecode != MainPartyPos)
                        {
                            posstatename[0] = MainPartyPos;
                            posstatename[1] = posstate;
                        }
                        else if (statecode != "08")
                        {
                            posstatename[0] = "08";
                            posstatename[1] = "Rajasthan";
                        }
                        else
                        {
                            posstatename[0] = "07";
                            posstatename[1] = "Delhi";
                        }
                    }
                    else
                    {
                        posstatename[0] = statecode;
                        posstatename[1] = statename;
                    }
                }
              

            }
            else
            {
                if (partygstin.Length > 2)
                {
                    statecode = partygstin.ToString().Substring(0, 2);
                    statename = getgststatenamebycode(statecode, year);
                }
                else
                {
                    statecode = MainPartyPos;
                    statename = posstate;
                }

                // For outward rows with StateName "Local", the place of supply is MainPartyPos. If
                // MainPartyPos is empty, the second part stays "". The same happens when StateName
                // is neither Local nor central.
                if (row["StateName"].ToString().ToLower() == "Local".ToLower())
                {

                    if (MainPartyPos != "")
                    {
                        posstatename[0] = MainPartyPos;
                        posstatename[1] = posstate;
                    }


                }
                else if (row["StateName"].ToString().ToLower() == "central".ToLower())
                {

                    // This branch runs only when statecode came from a GSTIN longer than two
                    // characters, because otherwise statecode equals MainPartyPos. The place of
                    // supply is then the party's own GSTIN state.
                    if (statecode != MainPartyPos)
                    {
                        posstatename[0] = partygstin.ToString().Substring(0, 2);
                        posstatename[1] = getgststatenamebycode(statecode, year);
                    }
                    else if (statecode != "08")
                    {
                        posstatename[0] = "08";
                        posstatename[1] = "Rajasthan";
                    }
                    else
                    {
                        posstatename[0] = "07";
                        posstatename[1] = "Delhi";
                    }


                }


            }

            // Example: an inward row with a GSTIN starting "27", MainPartyPos "27" and StateName
            // "central" returns the looked-up name for 27, then "~Rajasthan".
            return statename + "~" + posstatename[1];
        }

        void fillinvoucher_ledger_inventory_marg(DataTable tbl1b2b, DataTable tblvoucher, DataTable tblledger,
            DataTable tblinventory, DataTable tbladv, DataTable tbladvadj, string VOUCHERTYPENAME, string tbltype,
            string codeNo, string year, string Period, string SupplyType, string partygstin)
        {
            // Forwards every argument unchanged and adds gstfilltype.createtable as the fill mode.
            fillinvoucher_ledger_inventory_marg(tbl1b2b, tblvoucher, tblledger, tblinventory, tbladv, tbladvadj, VOUCHERTYPENAME, tbltype,
           codeNo, year, Period, SupplyType, partygstin, gstfilltype.createtable);
        }

    }
}
