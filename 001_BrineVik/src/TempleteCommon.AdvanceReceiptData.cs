/*
 * Fills advance-receipt print templates and loads the data behind them. Each item row in a Word
 * template carries sixteen field tokens, such as SR, DESC or RTotal followed by the row number, in
 * both a bracketed and a «» form. ClearAdvRecvBlankRow removes both forms for every row from a
 * given number through row 7. GetAdvRecvData runs one stored procedure action against the database
 * for a financial year and returns the filled DataSet.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Aspose.Words;
using Aspose.Words.Drawing;
using GSTExtLib;

public partial class TempleteCommon
{

    /// <summary>
    /// Pass the first row number that received no data; with 3 filled rows the caller passes 4, so
    /// rows 4, 5, 6 and 7 are cleared, and a value above 7 clears nothing. It must run after the
    /// filled rows are written, because a token blanked here can no longer be replaced with data.
    /// Only the token text is removed; the surrounding document is left as it is.
    /// </summary>
    private void ClearAdvRecvBlankRow(Aspose.Words.Document doc, int clr_countrow)
    {

        for (; clr_countrow <= 7; clr_countrow++)
        {
            // The closing bracket or guillemet is part of each search string, so "[RT3]", the
            // row-3 token for RT, stays distinct from "[RT13]", the row-3 token for RT1.
            doc.Range.Replace("[SR" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«SR" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[DESC" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«DESC" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[HSN" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«HSN" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[QTY" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«QTY" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[UM" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«UM" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[RT" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RT" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[AMT" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«AMT" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[DISC" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«DISC" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[TXAMT" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«TXAMT" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[RT1" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RT1" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[AMT1" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«AMT1" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[RT2" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RT2" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[AMT2" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«AMT2" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[RT3" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RT3" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[AMT3" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«AMT3" + clr_countrow + "»", string.Empty, false, false);

            doc.Range.Replace("[RTotal" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RTotal" + clr_countrow + "»", string.Empty, false, false);
        }
    }

    /// <summary>
    /// Picks the database for DB.ID and the financial year, then calls usp_gst_getTmpltPrntData
    /// with action Get_AdvanceRecvPrint plus the period, code number, cdnid and supply type, and
    /// the result sets land in ds. Every failure, including opening the connection, is rethrown, so
    /// a returned DataSet means the call completed.
    /// </summary>
    private DataSet GetAdvRecvData(int finYear, int period, string codeno, int cdnid, string supp_typ)
    {
        string errorMessage = string.Empty;
        DataSet ds = new DataSet();
        try
        {
            string conn=new EvraNia.Function.Function().GetDatabaseString(DB.ID, finYear);
            using (SqlConnection cn = new SqlConnection(conn))
            {
                // The connection is opened before the command reaches the fill helper, and the
                // using block closes it even when an exception leaves before the explicit Close.
                cn.Open();
                try
                {
                    SqlCommand cmd = new SqlCommand("usp_gst_getTmpltPrntData", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@period", period));
                    cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                    cmd.Parameters.Add(new SqlParameter("@cdnid", cdnid));
                    cmd.Parameters.Add(new SqlParameter("@supply_type", supp_typ));
                    cmd.Parameters.Add(new SqlParameter("@action", "Get_AdvanceRecvPrint"));
                    (new dataConnSQLGST()).Fill(cmd, ds);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                cn.Close();
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return ds;
    }

}
