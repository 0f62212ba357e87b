/*
 * Reads and writes GSTR3 return data for one code number and period, with the year deciding which
 * database connection string is used. GetSummary and GetMismatch call the same stored procedure
 * and return its result sets as a DataSet. UpdateSummary replaces the stored rows marked src
 * 'GSTIN' with rows written by caller-supplied SQL, all inside one transaction. GenerateGSTR3
 * builds a GSTR3Summary from GetSummary's output using only rows marked src 'soft': the third
 * result set feeds the summary body and the second feeds the turnover detail. The three
 * constructor fields are the only shared state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EvraNia.Function;
using GSTExtLib;
using GSTRJson;

public class GSTR3
{

    /// <summary>
    /// Set once in the constructor; _codeno and _period key every query, and _year picks the
    /// database and the year part of ret_period.
    /// </summary>
    private string _codeno;
    private int _year;
    private int _period;

    public GSTR3(string CodeNo, int Year,int Period)
    {

        _codeno = CodeNo;
        _year = Year;
        _period = Period;

    }
    public DataSet GetSummary()
    {
        DataSet dsRet = new DataSet("recordSet");
        // The connection string depends on _year, so each year's data is read from whatever
        // database GetDatabaseString returns for that year.
        string conn = new Function().GetDatabaseString(DB.ID, _year);
        dataConnSQLGST dcn = new dataConnSQLGST();

        using (SqlConnection cn = new SqlConnection(conn))
        {
            cn.Open();
            try
            {
                SqlCommand cmd = new SqlCommand("usp_gst_GSTR3Summary", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@codeNo", _codeno));
                cmd.Parameters.Add(new SqlParameter("@period", _period));
                dcn.Fill(cmd, dsRet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                cn.Close();
            }
        }
        return dsRet;
    }
    public void UpdateSummary(string SummaryQuery)
    {
        string conn = new Function().GetDatabaseString(DB.ID, _year);

        SqlTransaction tn = null;
        SqlConnection cn = new SqlConnection(conn);
        cn.Open();
        try
        {
            // Both deletes and the caller's SQL run on this transaction, so either all three take
            // effect or none do; the deletes touch only src 'GSTIN' rows, leaving 'soft' rows in
            // place.
            tn = cn.BeginTransaction();

            //DELETE FROM tbl_gst_GSTR3TurnOverDetail 
            string _checkQuery =
                "delete from tbl_gst_GSTR3TurnOverDetail " +
                "where src='GSTIN' and codeno = @codeno and period = @period";
            SqlCommand _check = new SqlCommand(_checkQuery, cn, tn);
            _check.CommandType = CommandType.Text;
            // A null code number is sent as DBNull, and an = comparison with NULL matches no row,
            // so nothing would be deleted.
            _check.Parameters.AddWithValue("@codeno", (object)_codeno ?? DBNull.Value);
            _check.Parameters.AddWithValue("@period", _period);
            _check.ExecuteNonQuery();

            //DELETE FROM tbl_gst_GSTR3Summary
            _checkQuery =
                "delete from tbl_gst_GSTR3Summary " +
                "where src='GSTIN' and codeno = @codeno and period = @period";
            _check = new SqlCommand(_checkQuery, cn, tn);
            _check.CommandType = CommandType.Text;
            _check.Parameters.AddWithValue("@codeno", (object)_codeno ?? DBNull.Value);
            _check.Parameters.AddWithValue("@period", _period);
            _check.ExecuteNonQuery();

            //INSERT INTO tbl_gst_GSTR3Summary
            SqlCommand _cmd = new SqlCommand(SummaryQuery, cn, tn);
            _cmd.CommandType = CommandType.Text;
            _cmd.ExecuteNonQuery();

            tn.Commit();
        }
        catch (Exception ex)
        {
            tn.Rollback();
            throw ex;
        }
        finally
        {
            cn.Close();
        }
    }
    public DataSet GetMismatch(string Detail_Type)
    {
        DataSet dsRet = new DataSet("recordSet");
        string conn = new Function().GetDatabaseString(DB.ID, _year);
        dataConnSQLGST dcn = new dataConnSQLGST();
        using (SqlConnection cn = new SqlConnection(conn))
        {

            cn.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_GSTR3Summary", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            // Unlike GetSummary, this call also passes @action 2 and the caller's @detail_type to
            // the same procedure.
            cmd.Parameters.Add(new SqlParameter("@action", 2));
            cmd.Parameters.Add(new SqlParameter("@codeNo", _codeno));
            cmd.Parameters.Add(new SqlParameter("@period", _period));
            cmd.Parameters.Add(new SqlParameter("@detail_type", Detail_Type));
            dcn.Fill(cmd, dsRet);
            cn.Close();
        }
        return dsRet;
    }

    public GSTR3Summary GenerateGSTR3()
    {
        EvraNia.Coffice _coffice = new EvraNia.Coffice();
        System.Data.DataRow _drClient = _coffice.GetClientDetailDro("Name", _codeno, 0);

        GSTR3 _gstr = new GSTR3(_codeno, _year, _period);

        DataSet dsSummary = _gstr.GetSummary();

        // Only 'soft' rows of the third result set are converted, and ToSummary receives the same
        // 'soft' label.
        DataView dv = dsSummary.Tables[2].DefaultView;
        dv.RowFilter = "src = 'soft'";
        DataTable dt = dv.ToTable();
        GSTR3Summary _summary = GSTR3Utility.ToSummary(dt, "soft");
        _summary.gstin = _drClient["GSTIN"].ToString();
        // Months before April belong to the following year: period 3, year 2017 gives "032018",
        // while period 11, year 2017 gives "112017".
        _summary.ret_period = _period.ToString().PadLeft(2, '0') + (_period < 4 ? _year + 1 : _year).ToString();

        DataView dv1 = dsSummary.Tables[0].DefaultView;
        DataRow dr = null;
        // If the second result set is empty or has no 'soft' row, dr stays null and the turnover
        // detail is left as constructed; otherwise only the first 'soft' row is used.
        if (dsSummary.Tables[1].Rows.Count > 0)
        {
            DataView dv2 = dsSummary.Tables[1].DefaultView;
            dv2.RowFilter = "src = 'soft'";
            if (dv2.Count > 0)
                dr = dv2[0].Row;
        }

        TurnOverDetail todtl = new TurnOverDetail();
        if (dr != null)
        {
            // A value that fails to parse, such as DBNull turned into an empty string, sets the
            // field to 0 instead of throwing.
            decimal.TryParse(dr["gr_to"].ToString(), out todtl.gr_to);
            decimal.TryParse(dr["exp_to"].ToString(), out todtl.exp_to);
            decimal.TryParse(dr["nil_to"].ToString(), out todtl.nil_to);
            decimal.TryParse(dr["non_to"].ToString(), out todtl.non_to);
            decimal.TryParse(dr["net_to"].ToString(), out todtl.net_to);
        }
        // tod always holds exactly one entry, filled or not.
        _summary.tod = new TurnOverDetail[] { todtl };

        return _summary;

    }
}
