/*
 * Builds an Excel report that sorts one party's GST return invoices and e-way bill records for a
 * single month into three sheets: matched on both sides, GST only, and e-way only. The party code
 * comes from the session, and the month and direction come as JSON in the request body. The rows
 * come from one stored procedure call in GetData. The workbook starts from a template file and is
 * serialized to bytes and stored in session under FileNm and DocContent; the reply only tells the
 * client to open OpenDocs.aspx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvraNia.Function;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvraNia.CommFunctions;
using NativeExcel;
using System.IO;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Data;

public partial class BrineVik_ReportUtilities : System.Web.UI.Page
{
    NameValueCollection nvc;
    /// <summary>
    /// Holds the raw request body, read once in Page_Load and parsed later by Gst_vs_EwayRpt.
    /// </summary>
    StringBuilder post;
    HttpContext context;

    string codeno, json;
    /// <summary>
    /// tag is set from the body before GetData runs, because GetData passes it to the stored
    /// procedure as the supply type.
    /// </summary>
    string tag;

    /// <summary>
    /// period is a month number from 1 to 12; year is the base year, and months 1 to 3 move past it
    /// into the next calendar year.
    /// </summary>
    int year, period;

    protected void Page_Load(object sender, EventArgs e)
    {
        nvc = new NameValueCollection(Request.QueryString);
        // The JSON filters travel in the body, since only action is read from the query string.
        using (StreamReader reader = new StreamReader(Request.InputStream)) { post = new StringBuilder(reader.ReadToEnd()); reader.Close(); }
        codeno = HttpContext.Current.Session["GstCodeNo"].ToString();

        switch (nvc["action"])
        {
            case "Gst_vs_Eway":
                Gst_vs_EwayRpt();
                break;
        }
    }

    private void Gst_vs_EwayRpt()
    {
        DataTable dtPartd = new DataTable();
        Function fun = new Function();
        string strConn = fun.GetDatabaseString(sSoftwares.OfficeDB, 0);
        using (SqlConnection conn = new SqlConnection(strConn))
        {
            conn.Open();
            // Takes the party's current name from rows whose changedt is null or empty. Only the
            // first such row is used below, so at least one row must exist.
            SqlDataAdapter ada = new SqlDataAdapter("select name from pmnam where codeno=@codeno and isnull(changedt,'') = ''", conn);
            ada.SelectCommand.Parameters.AddWithValue("@codeno", codeno);
            ada.Fill(dtPartd); conn.Close();
        }
        string partyname = dtPartd.Rows[0]["name"].ToString().Trim().ToUpper();

        JObject filters = JsonConvert.DeserializeObject<JObject>(post.ToString());
        // The body must carry year, period and tag; each is read as text, and year and period are
        // parsed as integers.
        year = int.Parse(((JValue)filters.Property("year").Value).ToString());
        period = int.Parse(((JValue)filters.Property("period").Value).ToString());
        tag = ((JValue)filters.Property("tag").Value).ToString();

        // Months 1 to 3 fall in the next calendar year: year=Y with period=2 gives 1 February of
        // Y+1, while period=7 gives 1 July of Y. A period outside 1 to 12 makes the DateTime
        // constructor throw.
        DateTime stDt = new DateTime(year + (period > 0 && period < 4 ? 1 : 0), period, 1);
        DataTable dt = GetData(period, year);
        byte[] byData = File.ReadAllBytes(HttpContext.Current.Server.MapPath("Format/Gst_vs_Eway.xls"));
        MemoryStream memory = new MemoryStream(byData);
        // The template must contain the three sheet names used below; this code fills them in
        // place.
        IWorkbook book = Factory.OpenWorkbook(memory);

        int iRow = 0;
        string sh1 = "E-way_generated";
        string sh2 = "E-way_not generated";
        string sh3 = "E-way_generated_Invoice_pending";
        DataView dv = dt.DefaultView;

        // On each sheet, row 2 column 2 gets the party name and row 3 gets the month as "MMM,
        // yyyy".
        book.Worksheets[sh1].Cells[2, 2].Value = partyname;
        book.Worksheets[sh1].Cells[3, 2].Value = stDt.ToString("MMM, yyyy");
        book.Worksheets[sh2].Cells[2, 2].Value = partyname;
        book.Worksheets[sh2].Cells[3, 2].Value = stDt.ToString("MMM, yyyy");
        book.Worksheets[sh3].Cells[2, 2].Value = partyname;
        book.Worksheets[sh3].Cells[3, 2].Value = stDt.ToString("MMM, yyyy");

        // For tag "in" the headings are relabelled for GSTR-2; any other tag keeps the template's
        // text.
        if (tag == "in")
        {
            book.Worksheets[sh1].Cells[5, 1].Value = "Deails as per GSTR-2";
            book.Worksheets[sh2].Cells[5, 1].Value = "Deails as per GSTR-2";
            book.Worksheets[sh3].Cells[4, 1].Value = "List of invoices for which e-Way Bill generated on portal but not found in GSTR-2";
        }
        

        // The three RowFilter passes split rows by which of gstCd and ewbCd is present, so rows
        // with both null appear on no sheet. Data on each sheet starts at row 7, and iRow is reset
        // for each sheet.
        dv.RowFilter = "gstCd is not null And ewbCd is not null";
        if (dv.Count != 0) {
            iRow = 7;
            for (int i = 0; i < dv.Count; i++)
            {
                DataRow dr = dv[i].Row;
                //sheet 1
                book.Worksheets[sh1].Cells[iRow, 1].Value = dr["gstPrd"].ToString();
                book.Worksheets[sh1].Cells[iRow, 2].Value = dr["gstType"].ToString();
                book.Worksheets[sh1].Cells[iRow, 3].Value = dr["gst_inum"].ToString();
                book.Worksheets[sh1].Cells[iRow, 4].Value = dr["gst_idt"].ToString();
                book.Worksheets[sh1].Cells[iRow, 5].Value = dr["gst_ctin"].ToString();
                book.Worksheets[sh1].Cells[iRow, 6].Value = dr["gst_pos"].ToString();
                book.Worksheets[sh1].Cells[iRow, 7].Value = dr["gst_cname"].ToString();
                book.Worksheets[sh1].Cells[iRow, 8].Value = dr["gst_val"].ToString();
                book.Worksheets[sh1].Cells[iRow, 9].Value = dr["gst_txval"].ToString();
                book.Worksheets[sh1].Cells[iRow, 10].Value = dr["gst_tax"].ToString();
                book.Worksheets[sh1].Cells[iRow, 11].Value = dr["cEwbNo"].ToString();
                book.Worksheets[sh1].Cells[iRow, 12].Value = dr["cEwbDate"].ToString();
                book.Worksheets[sh1].Cells[iRow, 13].Value = dr["Ew_VehicleNo"].ToString();
                book.Worksheets[sh1].Cells[iRow, 14].Value = dr["docNo"].ToString();
                book.Worksheets[sh1].Cells[iRow, 15].Value = dr["docDt"].ToString();
                book.Worksheets[sh1].Cells[iRow, 16].Value = dr["vchTyp"].ToString();
                iRow++;
            }
        }
        

        // GST-side rows with no e-way match fill only the GST columns 1 to 10.
        dv.RowFilter = "gstCd is not null And ewbCd is null";
        if (dv.Count != 0)
        {
            iRow = 7;
            for (int i = 0; i < dv.Count; i++)  {
                DataRow dr = dv[i].Row;
                //sheet 2
                book.Worksheets[sh2].Cells[iRow, 1].Value = dr["gstPrd"].ToString();
                book.Worksheets[sh2].Cells[iRow, 2].Value = dr["gstType"].ToString();
                book.Worksheets[sh2].Cells[iRow, 3].Value = dr["gst_inum"].ToString();
                book.Worksheets[sh2].Cells[iRow, 4].Value = dr["gst_idt"].ToString();
                book.Worksheets[sh2].Cells[iRow, 5].Value = dr["gst_ctin"].ToString();
                book.Worksheets[sh2].Cells[iRow, 6].Value = dr["gst_pos"].ToString();
                book.Worksheets[sh2].Cells[iRow, 7].Value = dr["gst_cname"].ToString();
                book.Worksheets[sh2].Cells[iRow, 8].Value = dr["gst_val"].ToString();
                book.Worksheets[sh2].Cells[iRow, 9].Value = dr["gst_txval"].ToString();
                book.Worksheets[sh2].Cells[iRow, 10].Value = dr["gst_tax"].ToString();
                iRow++;
            }
        }
        

        // E-way rows with no GST match take the ewb_ columns instead of the gst_ ones.
        dv.RowFilter = "gstCd is null And ewbCd is not null";
        if (dv.Count != 0)
        {
            iRow = 7;
            for (int i = 0; i < dv.Count; i++) {     
                DataRow dr = dv[i].Row;
                //sheet 3
                book.Worksheets[sh3].Cells[iRow, 1].Value = dr["ewbPrd"].ToString();
                book.Worksheets[sh3].Cells[iRow, 2].Value = dr["cEwbNo"].ToString();
                book.Worksheets[sh3].Cells[iRow, 3].Value = dr["cEwbDate"].ToString();
                book.Worksheets[sh3].Cells[iRow, 4].Value = dr["Ew_VehicleNo"].ToString();
                book.Worksheets[sh3].Cells[iRow, 5].Value = dr["docNo"].ToString();
                book.Worksheets[sh3].Cells[iRow, 6].Value = dr["docDt"].ToString();
                book.Worksheets[sh3].Cells[iRow, 7].Value = dr["vchTyp"].ToString();
                book.Worksheets[sh3].Cells[iRow, 8].Value = dr["ewbType"].ToString();
                book.Worksheets[sh3].Cells[iRow, 9].Value = dr["ewb_inum"].ToString();
                book.Worksheets[sh3].Cells[iRow, 10].Value = dr["ewb_idt"].ToString();
                book.Worksheets[sh3].Cells[iRow, 11].Value = dr["ewb_ctin"].ToString();
                book.Worksheets[sh3].Cells[iRow, 12].Value = dr["ewb_pos"].ToString();
                book.Worksheets[sh3].Cells[iRow, 13].Value = dr["ewb_cname"].ToString();
                book.Worksheets[sh3].Cells[iRow, 14].Value = dr["ewb_val"].ToString();
                book.Worksheets[sh3].Cells[iRow, 15].Value = dr["ewb_txval"].ToString();
                book.Worksheets[sh3].Cells[iRow, 16].Value = dr["ewb_tax"].ToString();
                iRow++;
            }
        }
        
        MemoryStream mstream = new MemoryStream();
        book.SaveAs(mstream);
        mstream.Position = 0;
        // ToArray copies the whole written buffer into the byte array that is handed to session.
        byte[] byteContent = mstream.ToArray();
        mstream.Close();

        // The file reaches OpenDocs.aspx through these session keys, not through this response.
        HttpContext.Current.Session["FileNm"] = "Gst_vs_Eway.xls";
        HttpContext.Current.Session["DocContent"] = byteContent;

        Response.ContentType = "application/json";
        Response.Write("{ \"status\":\"success\",\"url\":\"OpenDocs.aspx\" }");
    }

    /// <summary>
    /// Loads the report rows from usp_gst_rpt_Gst_vs_Eway in the year database chosen by dbYear.
    /// </summary>
    private DataTable GetData(int dbPeriod, int dbYear)
    {
        DataTable dt = null;
        Function fun = new Function();
        string strConn = fun.GetDatabaseString(GSTExtLib.DB.ID, dbYear);
        // Uses the same start-month rule as Gst_vs_EwayRpt: months 1 to 3 go to dbYear+1.
        DateTime strt = new DateTime(dbYear + (dbPeriod > 0 && dbPeriod < 4 ? 1 : 0), dbPeriod, 1);
        DateTime end = strt.AddMonths(1);

        // The range runs from the first of the month to one month later, so the loop body runs
        // once. Rows from any further month would be appended to the first table with ImportRow.
        for (; strt < end; strt = strt.AddMonths(1)) {
            dataConnSQL dscon = new dataConnSQL(GSTExtLib.DB.ID, dbYear);
            // Only the month number is passed as @period, with tag as @supply_type.
            DataTable dtemp = dscon.FillDataset("usp_gst_rpt_Gst_vs_Eway", "@codeNo~@period~@supply_type", new object[] { codeno, strt.Month, tag }).Tables[0];
            if (dt == null) dt = dtemp;
            else { foreach (DataRow dr in dtemp.Rows) dt.ImportRow(dr); }
            dt.AcceptChanges();
        }

        return dt;
    }
}
