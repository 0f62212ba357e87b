/*
 * Reads HSN/SAC rate and code data for a client code and year. ItemList calls GetUserList on a
 * fresh instance, splits its first table into distinct chapter codes and applicable items, and
 * returns them inside a JSON envelope carrying a status field. GetCodeDetail and GetList are
 * static lookups on the HSN/SAC list view: the first matches one code exactly or by prefix, and
 * the second filters by an optional type.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Data.Common;

using EvraNia.Function;
using EvraNia.CommFunctions;
using GSTExtLib;
using Newtonsoft.Json;


public class HsnSacList
{
    private string _codeNo;
    private int _year;

    dataConnSQL dcn;

    /// <summary>
    /// Filled by GetUserList and returned directly, so repeated calls on one instance hand back the
    /// same DataSet object.
    /// </summary>
    DataSet data = new DataSet();


    public HsnSacList()
    {
    }

    public string ItemList(string codeNo, int year)
    {
        string data = string.Empty;

        try
        {
            DataSet d = new DataSet("RecordSet");


            HsnSacList hsc = new HsnSacList();
            DataSet ds = hsc.GetUserList(codeNo, year);

            DataTable dt;
            DataView dv;
            dv = ds.Tables[0].DefaultView;
            // The same view is used twice, and the second RowFilter replaces the first. dt
            // therefore holds distinct non-null chapter codes, while dt1 holds item rows with
            // status Y ordered by ItemName.
            dv.RowFilter = "HSNChapterCode Is Not Null";
            dt = dv.ToTable("HsnSacList", true, "HSNChapterCode");
            dv.RowFilter = "RowType = 'item' AND ApplicableStatus = 'Y'";
            dv.Sort = "ItemName";
            DataTable dt1 = dv.ToTable("ItemList");

            d.Tables.Add(dt);
            d.Tables.Add(dt1);

            var settings = new JsonSerializerSettings
            {
                Formatting = Formatting.None,
                NullValueHandling = NullValueHandling.Include
            };
            data = JsonConvert.SerializeObject(d, settings);

            // On success data is wrapped with status success; on any exception the exception
            // message becomes data with status failed.
            data = "{\"status\":\"success\", \"data\":" + data + "}";
        }
        catch (Exception ex)
        {
            data = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        return data;
    }

    public DataSet GetUserList(string CodeNo, int Year)
    {
        _codeNo = CodeNo;
        _year = Year;

        try
        {
            // The year only chooses the connection string; the procedure receives action 1 and the
            // code number.
            string connstr = new Function().GetDatabaseString(DB.ID, _year);
            using (SqlConnection conn = new SqlConnection(connstr))
            {
                conn.Open();
                SqlCommand sqlcmd = new SqlCommand("usp_gst_rateChart", conn);
                sqlcmd.CommandType = CommandType.StoredProcedure;

                sqlcmd.Parameters.Add(new SqlParameter("@action", 1));
                sqlcmd.Parameters.Add(new SqlParameter("@codeNo", _codeNo));

                new dataConnSQLGST().Fill(sqlcmd, data);
            }
        }

        catch (Exception ex)
        {
            throw ex;
        }
        return data;
    }

    public static DataRow GetCodeDetail(int Year, string Code)
    {
        // Code must not be null, since Replace is called on it; single quotes are doubled before
        // the value goes into the query literal.
        string safeCode = Code.Replace("'", "''");
        string query = "select * from view_gst_HSNSACList where code = '" + safeCode + "'";
        // Codes shorter than eight characters are matched as a prefix, so "8471" becomes like
        // '8471%', while longer codes must match exactly. Only the first returned row is given
        // back, or null when nothing matches.
        if (Code.Length < 8)
            query = "select * from view_gst_HSNSACList where code like '" + safeCode + "%'";
        DataTable dt = new DataTable("Code");
        dataConnSQL dcn2 = new dataConnSQL(DB.ID, Year);
        dt = dcn2.FillDataset(query, CommandType.Text).Tables[0];
        dt.TableName = "Code";
        if (dt.Rows.Count > 0)
            return dt.Rows[0];
        return null;
    }

    public static DataTable GetList(string Type, int Year)
    {
        DataTable dt = new DataTable();
        try
        {
            string query = "SELECT * FROM view_gst_HSNSACList";
            // A null or empty Type returns every row; otherwise Type is bound as a parameter. Rows
            // are always ordered by Detail.
            if (!string.IsNullOrEmpty(Type))
                query += " WHERE [Type] = @Type";
            query += " ORDER BY Detail";

            string connstr = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection conn = new SqlConnection(connstr))
            {
                conn.Open();
                SqlCommand sqlcmd = new SqlCommand(query, conn);
                sqlcmd.CommandType = CommandType.Text;
                if (!string.IsNullOrEmpty(Type))
                    sqlcmd.Parameters.Add(new SqlParameter("@Type", Type));

                new SqlDataAdapter(sqlcmd).Fill(dt);
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return dt;
    }
}
