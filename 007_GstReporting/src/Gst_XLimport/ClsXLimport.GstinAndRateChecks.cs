/*
 * Cross-checks imported return tables and validates tax rates. checkGstin_ToTable walks a
 * credit/debit-note table and looks in the invoice table for another GSTIN with the same invoice
 * number. When the first such match also has the same date, it records an error against both rows
 * through inserterror. isRateFound checks a rate against fixed slab lists, and the public
 * fillvoucher_inv_amd overload forwards to the full overload with default trailing arguments.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection.Emit;
using Newtonsoft.Json;

namespace Gst_XLimport
{
    public partial class ClsXLimport
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted literal of a
        /// DataTable.Select filter without ending it early. A null value becomes an empty literal.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// The instype value picks which column names are read. Any other instype value does
        /// nothing. The number passed to inserterror is the 1-based position of the note row plus
        /// 4.
        /// </summary>
        private void checkGstin_ToTable(System.Data.DataTable tbl1b2b, System.Data.DataTable tbl4cdnr, string instype)
        {
            if (tbl4cdnr.Rows.Count> 0)
            {
                long rowindex = 0;

                foreach (DataRow dr in tbl4cdnr.Rows)
                {
                    rowindex = rowindex + 1;
                    try
                    {

                        string SelectExpression = "";
                        // A blank invoice number is replaced by "0", so an empty note is matched
                        // against invoices numbered "0" rather than against blank ones.
                        if (instype == "gsrt1Gov")
                        {
                            string InvNo = Convert.ToString(dr["InvNo"]).Trim();
                            InvNo = string.IsNullOrEmpty(InvNo) ? "0" : InvNo;

                            string InvDate = checkDate(dr["InvDate"].ToString());
                            // If checkDate returns null for the date, the row is skipped and no
                            // lookup is made.
                            if (InvDate != null)
                            {
                                SelectExpression = "Convert(isnull(GSTIN,''),'System.String')<>'" + EscapeFilterValue(dr["GSTIN"].ToString().Trim()) + "' and Convert(isnull(InvNo,''),'System.String')='" + EscapeFilterValue(InvNo) + "'";
                                // Only the first matching invoice row is compared on date. A later
                                // match with the same date is not reported.
                                if (tbl1b2b.Select(SelectExpression).Length > 0)
                                {
                                    DataRow[] dr1 = tbl1b2b.Select(SelectExpression);
                                    if (checkDate(dr1[0]["InvDate"].ToString()) == InvDate)
                                    {
                                        // The same message is logged twice, once against the
                                        // invoice row and once against the note row, so each sheet
                                        // shows the conflict.
                                        inserterror("b2b", "b2b and cdnr invoice no (" + InvNo + ") and Date (" + checkDate(dr["InvDate"].ToString()) + ") Same but GSTIN of b2b (" + dr1[0]["GSTIN"].ToString().Trim() + ") and cdnr (" + dr["GSTIN"].ToString().Trim() + ") are  Different.", "GSTIN", rowindex + 4, dr1[0]);
                                        inserterror("cdnr", "b2b and cdnr invoice no (" + InvNo + ") and Date (" + checkDate(dr["InvDate"].ToString()) + ") Same but GSTIN of b2b (" + dr1[0]["GSTIN"].ToString().Trim() + ") and cdnr (" + dr["GSTIN"].ToString().Trim() + ") are  Different.", "GSTIN", rowindex + 4, dr);
                                    }
                                }
                            }
                        }

                        if (instype == "gsrt1brinevik")
                        {
                            string InvNo = Convert.ToString(dr["orgInvNo"]).Trim();
                            InvNo = string.IsNullOrEmpty(InvNo) ? "0" : InvNo;
                            string InvDate = null;
                            // Without this column, InvDate stays null and the check below never
                            // runs for the row.
                            if (dr.Table.Columns.Contains("OrgInvDate"))
                            {
                               InvDate = checkDate(dr["orgInvDate"].ToString());
                            }
                                string GSTIN = Convert.ToString(dr["GSTIN"]).Trim();
                                GSTIN = string.IsNullOrEmpty(GSTIN) ? "" : GSTIN;
                            if (InvDate != null)
                            {
                                   
                                // The note's GSTIN is read by position (column index 1), not by
                                // name, so column order in this table matters.
                                SelectExpression = "Convert(isnull(GSTIN,''),'System.String')<>'" + EscapeFilterValue(dr[1].ToString().Trim()) + "' and Convert(isnull(InvNo,''),'System.String')='" + EscapeFilterValue(InvNo) + "'";
                                if (tbl1b2b.Select(SelectExpression).Length > 0)
                                {
                                    DataRow[] dr1 = tbl1b2b.Select(SelectExpression);
                                    if (checkDate(dr1[0]["InvDate"].ToString()) == InvDate)
                                    {
                                        inserterror("Outward Supply", "Outward Supply and CRDRNOTE invoice no (" + InvNo + ") and Date (" + checkDate(dr["orgInvDate"].ToString()) + ") Same but GSTIN of Outward Supply (" + dr1[0]["GSTIN"] + ") and CRDRNOTE (" + dr[1] + ") are  Different.", "GSTIN", rowindex + 4, dr1[0]);
                                        inserterror("CRDRNOTE", "Outward Supply and CRDRNOTE invoice no (" + InvNo + ") and Date (" + checkDate(dr["orgInvDate"].ToString()) + ") Same but GSTIN of Outward Supply (" + dr1[0]["GSTIN"] + ") and CRDRNOTE (" + dr[1] + ") are  Different.", "GSTIN", rowindex + 4, dr);
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception ex) { }
                }
            }
        }

        /// <summary>
        /// Any isIGST value other than 1 selects the CGST list, whose entries are half the IGST
        /// ones. Both sides are formatted to two decimals before comparing, so 2.499 formats as
        /// "2.50" and matches the CGST slab 2.5.
        /// </summary>
        private Boolean isRateFound(decimal rate, int isIGST)
        {
            double[] gstrateIGST = new double[] { 0, 0.10, 0.25, 1, 1.50, 3, 5, 6, 7.5, 12, 18, 28 };
            double[] gstrateCGST = new double[] { 0, 0.05, 0.125, 0.5, 0.75, 1.50, 2.5, 3, 3.75, 6, 9, 14 };
            Boolean flag = false;
            if (isIGST == 1)
            {
                for (int i = 0; i < gstrateIGST.Length; i++)
                {

                    if (rate.ToString("##0.00") == Convert.ToDecimal(gstrateIGST[i]).ToString("##0.00"))
                    {
                        flag = true;
                        break;
                    }
                }
            }
            else
            {

                for (int i = 0; i < gstrateCGST.Length; i++)
                {

                    if (rate.ToString("##0.00") == Convert.ToDecimal(gstrateCGST[i]).ToString("##0.00"))
                    {
                        flag = true;
                        break;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Calls the full overload with false and an empty string for its two extra trailing
        /// parameters.
        /// </summary>
        public void fillvoucher_inv_amd(System.Data.DataTable tbl1b2b, System.Data.DataTable tblvoucher, System.Data.DataTable tblinventory, string VOUCHERTYPENAME, string tbltype, string codeNo, string year,string Period,string SupplyType,string partygstin)
        {
            fillvoucher_inv_amd(tbl1b2b, tblvoucher, tblinventory, VOUCHERTYPENAME, tbltype, codeNo, year, Period, SupplyType, partygstin, false, "");
        }
    }
}
