/*
 * Serves the files and data for an RFD-01 spreadsheet-filling flow, chosen by the "ActionType"
 * query value: fixed files under ~/BrineVik/Format/rfd01 come back Base64-encoded, and "getData"
 * returns generated XML. For "getData", DemoDatasetV2 runs two queries of the stored procedure
 * Usp_Gst_Forms_AllFormat. It builds a two-table DataSet from their results and normalises dates
 * and zero amounts in the second table. getxml then turns that DataSet into flat XML, and the XML
 * is Base64-encoded as well. GetMonthYearByPeriodName and GetMonthPeriodByName turn period names
 * into "MMyyyy" strings for the first table.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvraNia.Function;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using EvraNia.CommFunctions;

public partial class BrineVik_OnLineForms_test : System.Web.UI.Page
{

    /// <summary>
    /// Each recognised ActionType writes one Base64 payload and then calls Response.End, which
    /// stops the request, so at most one branch answers. A missing or unknown ActionType skips
    /// every branch and the page renders normally.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if ( !string.IsNullOrEmpty(Request.QueryString["ActionType"]))
        {
            if (Request.QueryString["ActionType"].ToString() == "gettool")
            {
                Response.Clear();
                // Reading the whole file and encoding it in Base64 sends binary content
                // (executable, workbook) as plain text. The caller must decode it before use.
                Response.Write(Convert.ToBase64String(File.ReadAllBytes(HttpContext.Current.Server.MapPath("~/BrineVik/Format/rfd01/COXLDataFiller.exe"))));
                Response.End();
            }
            if (Request.QueryString["ActionType"].ToString() == "getStrucher")
            {
                Response.Clear();
                Response.Write(Convert.ToBase64String(File.ReadAllBytes(HttpContext.Current.Server.MapPath("~/BrineVik/Format/rfd01/xmlfile.xml"))));
                Response.End();
            }
            if (Request.QueryString["ActionType"].ToString() == "getData")
            {
                Response.Clear();
                // The DataSet is built first, then serialised and encoded by getxml, so any
                // database or parsing exception surfaces here before anything is written.
                Response.Write(getxml(DemoDatasetV2()));
                Response.End();
            }
            if (Request.QueryString["ActionType"].ToString() == "getDataxlsb")
            {
                Response.Clear();
                Response.Write(Convert.ToBase64String(File.ReadAllBytes(HttpContext.Current.Server.MapPath("~/BrineVik/Format/rfd01/GST_REFUND_S01A.xlsb"))));
                Response.End();
            }
            if (Request.QueryString["ActionType"].ToString() == "getStrucher_expwop")
            {
                Response.Clear();
                Response.Write(Convert.ToBase64String(File.ReadAllBytes(HttpContext.Current.Server.MapPath("~/BrineVik/Format/rfd01/xmlfile_expwop.xml"))));
                Response.End();
            }
            if (Request.QueryString["ActionType"].ToString() == "getDataxlsb_expwop")
            {
                Response.Clear();
                Response.Write(Convert.ToBase64String(File.ReadAllBytes(HttpContext.Current.Server.MapPath("~/BrineVik/Format/rfd01/GST_REFUND_S03MultipleBRC.xlsb"))));
                Response.End();
            }
            if (Request.QueryString["ActionType"].ToString() == "getStrucher_03")
            {
                Response.Clear();
                Response.Write(Convert.ToBase64String(File.ReadAllBytes(HttpContext.Current.Server.MapPath("~/BrineVik/Format/rfd01/xmlfile_03.xml"))));
                Response.End();
            }
            if (Request.QueryString["ActionType"].ToString() == "getDataxlsb_03")
            {
                Response.Clear();
                Response.Write(Convert.ToBase64String(File.ReadAllBytes(HttpContext.Current.Server.MapPath("~/BrineVik/Format/rfd01/GST_REFUND_S05.xlsb"))));
                Response.End();
            }
        }




    }

    /// <summary>
    /// Writes every row of every table, in table order, as an element named after its table in
    /// upper case, with one child element per column holding the value's ToString text. For
    /// example, a Table1 row with column A = "0722018" becomes
    /// &lt;TABLE1&gt;&lt;A&gt;0722018&lt;/A&gt;&lt;/TABLE1&gt; inside a single &lt;NewDataSet&gt;
    /// root. Column names are used as element names unchanged, and no XML declaration is written. A
    /// DataSet with no rows yields just the empty root element.
    /// </summary>
    public string getxml(DataSet dsNew)
    {

        MemoryStream stream = new MemoryStream();

        // A null encoding makes XmlTextWriter emit UTF-8 without a byte-order mark.
        System.Xml.XmlTextWriter w = new System.Xml.XmlTextWriter(stream, null);
        w.WriteStartElement("NewDataSet");
        for (int tab = 0; tab < dsNew.Tables.Count; tab++)
        {
            foreach (DataRow dr in dsNew.Tables[tab].Rows)
            {
                w.WriteStartElement(dsNew.Tables[tab].TableName.ToUpper());
                int col = dsNew.Tables[tab].Columns.Count;
                for (int j = 0; j < col; j++)
                {
                    string ColName = dsNew.Tables[tab].Columns[j].ColumnName;

                    w.WriteStartElement(ColName);
                    w.WriteString(dr[j].ToString());
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }

        }
        w.WriteEndElement();
        // Flush pushes the buffered XML into the MemoryStream so that stream.Length covers the
        // whole document before the buffer is read.
        w.Flush();

        stream.Position = 0;
        StreamReader sr = new StreamReader(stream, System.Text.Encoding.UTF8);
        sr.ReadToEnd();

        // Setting Capacity to Length reallocates the internal buffer to the exact written size, so
        // GetBuffer returns only the XML bytes with no trailing unused zeros.
        stream.Capacity = (int)stream.Length;
        byte[] arr = stream.GetBuffer();
        w.Close();


      return Convert.ToBase64String(arr);

    }
    /// <summary>
    /// Builds a fixed two-table sample in the same shape DemoDatasetV2 produces: Table1 has one
    /// column A with three rows, and Table2 has seven columns A–G with seven rows of cell labels
    /// such as "C4".
    /// </summary>
    public DataSet DemoDataset()
    { 
        DataSet dsNew = new DataSet();

        DataTable p = new DataTable("Table1");
        p.Columns.Add("A");
        p.AcceptChanges();
        p.Rows.Add(new object[] { "A1"});
        p.Rows.Add(new object[] { "A2" });
        p.Rows.Add(new object[] { "A3" });
        p.AcceptChanges();


        dsNew.Tables.Add(p);


        DataTable dt1 = new DataTable("Table2");
        dt1.Columns.Add("A");
        dt1.Columns.Add("B");
        dt1.Columns.Add("C");
        dt1.Columns.Add("D");
        dt1.Columns.Add("E");
        dt1.Columns.Add("F");
        dt1.Columns.Add("G");
        dt1.AcceptChanges();
        dt1.Rows.Add(new object[] { "A1", "B1", "C1","D1","E1","F1","G1" });
        dt1.Rows.Add(new object[] { "A2", "B2", "C2", "D2", "E2", "F2", "G2" });
        dt1.Rows.Add(new object[] { "A3", "B3", "C3", "D3", "E3", "F3", "G3" });
        dt1.Rows.Add(new object[] { "A4", "B4", "C4", "D4", "E4", "F4", "G4" });
        dt1.Rows.Add(new object[] { "A5", "B5", "C5", "D5", "E5", "F5", "G5" });
        dt1.Rows.Add(new object[] { "A6", "B6", "C6", "D6", "E6", "F6", "G6" });
        dt1.Rows.Add(new object[] { "A7", "B7", "C7", "D7", "E7", "F7", "G7" });
        dt1.AcceptChanges();
        dsNew.Tables.Add(dt1);
        return dsNew;

    }
    /// <summary>
    /// Query-string inputs codeno, FY, PTyp, PId, SNo, Refundtype and GSTN drive both queries. The
    /// integer ones go through Convert.ToInt32, which gives 0 for a missing key and throws on
    /// non-numeric text. The first call (QryTyp 49) supplies form header rows, and the second
    /// (QryTyp 50) supplies the sheet rows for the chosen refund type.
    /// </summary>
    private DataSet DemoDatasetV2()
    {
        var qrStr = Request.QueryString;



        Database C_database = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand C_cmd = C_database.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        C_database.AddInParameter(C_cmd, "@QryTyp", DbType.Int32, 49);
        C_database.AddInParameter(C_cmd, "@codeno", DbType.String, qrStr["codeno"]); ;
        C_database.AddInParameter(C_cmd, "@FinYear", DbType.Int32, Convert.ToInt32(qrStr["FY"]));
        C_database.AddInParameter(C_cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(qrStr["PTyp"]));
        C_database.AddInParameter(C_cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(qrStr["PId"]));
        C_database.AddInParameter(C_cmd, "@SrNo", DbType.Int32, Convert.ToInt32(qrStr["SNo"]));
        C_database.AddInParameter(C_cmd, "@FormId", DbType.Int32, Convert.ToInt32(13)); // for RFD-1


        DataSet ds = C_database.ExecuteDataSet(C_cmd);

        DataSet ds1 = null;
        DbCommand C_cmd1 = C_database.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        C_database.AddInParameter(C_cmd1, "@QryTyp", DbType.Int32, 50); // Excel Sheet Values
        C_database.AddInParameter(C_cmd1, "@codeno", DbType.String, qrStr["codeno"]); ;
        C_database.AddInParameter(C_cmd1, "@FinYear", DbType.Int32, Convert.ToInt32(qrStr["FY"]));
        C_database.AddInParameter(C_cmd1, "@PeroidType", DbType.Int32, Convert.ToInt32(qrStr["PTyp"]));
        C_database.AddInParameter(C_cmd1, "@PeroidId", DbType.Int32, Convert.ToInt32(qrStr["PId"]));
        C_database.AddInParameter(C_cmd1, "@SrNo", DbType.Int32, Convert.ToInt32(qrStr["SNo"]));

        if (Convert.ToInt32(qrStr["Refundtype"]) == 4)
            C_database.AddInParameter(C_cmd1, "@ParentID", DbType.Int32, 284); // for Refund type wise sheet change (284 --- Advances )
        else if (Convert.ToInt32(qrStr["Refundtype"]) == 3)
            C_database.AddInParameter(C_cmd1, "@ParentID", DbType.Int32, 330); // for Refund type wise sheet change (330 --- S01/Multiple BRC)
        else
            C_database.AddInParameter(C_cmd1, "@ParentID", DbType.Int32, 337); // for Refund type wise sheet change (337 --- S03/S05)


        C_database.AddInParameter(C_cmd1, "@FormId", DbType.Int32, 13); // for RFD-1

        // The long sheet query gets a 400-second timeout, and the command's original timeout is
        // put back afterwards.
        int TimeOutSecond = C_cmd1.CommandTimeout;
        C_cmd1.CommandTimeout = 400;
        ds1 = C_database.ExecuteDataSet(C_cmd1);
        C_cmd1.CommandTimeout = TimeOutSecond;

        // Renaming the first result tables lets later code and getxml address them as Table1 and
        // Table2, whatever names ExecuteDataSet gave them.
        ds.Tables[0].TableName = "Table1";
        ds1.Tables[0].TableName = "Table2";

        string Gstn = qrStr["GSTN"];
        string FY = "";

        DataSet dsNew = new DataSet();

        // Table1 holds one column: the GSTN first, then one "MMyyyy" row for each fromFp and toFp
        // header row, in result order.
        DataTable p = new DataTable("Table1");
        p.Columns.Add("A");
        p.AcceptChanges();
        p.Rows.Add(new object[] { Gstn });

        foreach (DataRow item in ds.Tables[0].Rows)
        {
            // FY is set only from the "fpy" row, so that row must come before the fromFp/toFp rows
            // in the result for their year to be derived. Only its first four characters are kept,
            // e.g. "2018-19" gives "2018".
            if (item["jsonKey"].ToString() == "fpy")
            {
                if (item["ElementData"].ToString().Length >= 4)
                    FY = item["ElementData"].ToString().Substring(0, 4);
            }
            else if (item["jsonKey"].ToString() == "fromFp" || item["jsonKey"].ToString() == "toFp")
            {
                string MonthYear = GetMonthYearByPeriodName(item["ElementData"].ToString(), FY);
                p.Rows.Add(new object[] { MonthYear });
            }
        }

        p.AcceptChanges();


        dsNew.Tables.Add(p);
        // Copy detaches the sheet table from ds1, because a DataTable can belong to only one
        // DataSet.
        dsNew.Tables.Add(ds1.Tables[0].Copy());

        // Dates that match one of these invariant-culture patterns are rewritten as dd-MM-yyyy.
        // For example, "5/7/2018" matches "d/M/yyyy" and becomes "05-07-2018", and "05-Jul-2018"
        // becomes the same. Text matching no pattern is left as it was.
        string[] formats = { "d/M/yyyy", "dd/MM/yyyy", "dd-MMM-yyyy", "d-M-yyyy", "d-MMMM-yyyy", "dd/MMM/yyyy" };
        for (int i = 0; i < dsNew.Tables["Table2"].Rows.Count; i++)
        {
            // The first column is overwritten with a 1-based serial number in row order.
            dsNew.Tables["Table2"].Rows[i][0] = i + 1;
            string refND = dsNew.Tables["Table2"].Rows[i]["idt"].ToString();
            DateTime refNDt;
            if (DateTime.TryParseExact(refND, formats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out refNDt))
                dsNew.Tables["Table2"].Rows[i]["idt"] = refNDt.ToString("dd-MM-yyyy");

            string refOD = "";
            // Refund types 4 and 3 carry their second date in "sbdt", and the other types carry it
            // in "oidt". The same choice decides which column the reformatted value goes back
            // into.
            if (Convert.ToInt32(qrStr["Refundtype"]) == 4 || Convert.ToInt32(qrStr["Refundtype"]) == 3)
                refOD = dsNew.Tables["Table2"].Rows[i]["sbdt"].ToString();
            else
                refOD = dsNew.Tables["Table2"].Rows[i]["oidt"].ToString();

            DateTime refODt;
            if (DateTime.TryParseExact(refOD, formats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out refODt))
                if (Convert.ToInt32(qrStr["Refundtype"]) == 4 || Convert.ToInt32(qrStr["Refundtype"]) == 3)
                    dsNew.Tables["Table2"].Rows[i]["sbdt"] = refODt.ToString("dd-MM-yyyy");
                else
                    dsNew.Tables["Table2"].Rows[i]["oidt"] = refODt.ToString("dd-MM-yyyy");

            // Only the exact strings "0.00" and "0" are blanked, so zero amounts show as empty
            // cells. Values such as "0.0" or "0.000" stay as they are.
            if (dsNew.Tables["Table2"].Rows[i]["val"].ToString() == "0.00" || dsNew.Tables["Table2"].Rows[i]["val"].ToString() == "0")
                dsNew.Tables["Table2"].Rows[i]["val"] = "";

            // Refund type 4 has its own extra columns, the egmrefdt and brcfircdt dates and the
            // fobValue and brcfircval amounts, which are read without a column check. The other
            // types blank zero tax amounts only for the columns the result actually contains.
            if (Convert.ToInt32(qrStr["Refundtype"]) == 4)
            {
                refODt = new DateTime();
                refOD = dsNew.Tables["Table2"].Rows[i]["egmrefdt"].ToString();
                if (DateTime.TryParseExact(refOD, formats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out refODt))
                    dsNew.Tables["Table2"].Rows[i]["egmrefdt"] = refODt.ToString("dd-MM-yyyy");

                refODt = new DateTime();
                refOD = dsNew.Tables["Table2"].Rows[i]["brcfircdt"].ToString();
                if (DateTime.TryParseExact(refOD, formats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out refODt))
                    dsNew.Tables["Table2"].Rows[i]["brcfircdt"] = refODt.ToString("dd-MM-yyyy");

                if (dsNew.Tables["Table2"].Rows[i]["fobValue"].ToString() == "0.00" || dsNew.Tables["Table2"].Rows[i]["fobValue"].ToString() == "0")
                    dsNew.Tables["Table2"].Rows[i]["fobValue"] = "";

                if (dsNew.Tables["Table2"].Rows[i]["brcfircval"].ToString() == "0.00" || dsNew.Tables["Table2"].Rows[i]["brcfircval"].ToString() == "0")
                    dsNew.Tables["Table2"].Rows[i]["brcfircval"] = "";
            }
            else
            {

                if (dsNew.Tables["Table2"].Columns.Contains("iamt"))
                    if (dsNew.Tables["Table2"].Rows[i]["iamt"].ToString() == "0.00" || dsNew.Tables["Table2"].Rows[i]["iamt"].ToString() == "0")
                        dsNew.Tables["Table2"].Rows[i]["iamt"] = "";

                if (dsNew.Tables["Table2"].Columns.Contains("camt"))
                    if (dsNew.Tables["Table2"].Rows[i]["camt"].ToString() == "0.00" || dsNew.Tables["Table2"].Rows[i]["camt"].ToString() == "0")
                        dsNew.Tables["Table2"].Rows[i]["camt"] = "";

                if (dsNew.Tables["Table2"].Columns.Contains("samt"))
                    if (dsNew.Tables["Table2"].Rows[i]["samt"].ToString() == "0.00" || dsNew.Tables["Table2"].Rows[i]["samt"].ToString() == "0")
                        dsNew.Tables["Table2"].Rows[i]["samt"] = "";

                if (dsNew.Tables["Table2"].Columns.Contains("oval"))
                    if (dsNew.Tables["Table2"].Rows[i]["oval"].ToString() == "0.00" || dsNew.Tables["Table2"].Rows[i]["oval"].ToString() == "0")
                        dsNew.Tables["Table2"].Rows[i]["oval"] = "";

                if (dsNew.Tables["Table2"].Columns.Contains("oiamt"))
                    if (dsNew.Tables["Table2"].Rows[i]["oiamt"].ToString() == "0.00" || dsNew.Tables["Table2"].Rows[i]["oiamt"].ToString() == "0")
                        dsNew.Tables["Table2"].Rows[i]["oiamt"] = "";

                if (dsNew.Tables["Table2"].Columns.Contains("ocamt"))
                    if (dsNew.Tables["Table2"].Rows[i]["ocamt"].ToString() == "0.00" || dsNew.Tables["Table2"].Rows[i]["ocamt"].ToString() == "0")
                        dsNew.Tables["Table2"].Rows[i]["ocamt"] = "";

                if (dsNew.Tables["Table2"].Columns.Contains("osamt"))
                    if (dsNew.Tables["Table2"].Rows[i]["osamt"].ToString() == "0.00" || dsNew.Tables["Table2"].Rows[i]["osamt"].ToString() == "0")
                        dsNew.Tables["Table2"].Rows[i]["osamt"] = "";
            }
        }

        // AcceptChanges marks the edited rows as unchanged, the same end state as the sample
        // tables in DemoDataset.
        dsNew.Tables["Table2"].AcceptChanges();
        return dsNew;

    }
    /// <summary>
    /// Matching is exact and case-sensitive on full English month names or three-letter
    /// abbreviations ("May" serves as both). Any other text, including "Sept" or "jan", returns an
    /// empty string.
    /// </summary>
    private string GetMonthPeriodByName(string monthName)
    {
        string periodMonth = "";

        switch (monthName)
        {
            case "January":
            case "Jan":
                periodMonth = "01"; break;

            case "February":
            case "Feb":
                periodMonth = "02"; break;

            case "March":
            case "Mar":
                periodMonth = "03"; break;

            case "April":
            case "Apr":
                periodMonth = "04"; break;

            case "May":
                periodMonth = "05"; break;

            case "June":
            case "Jun":
                periodMonth = "06"; break;

            case "July":
            case "Jul":
                periodMonth = "07"; break;

            case "August":
            case "Aug":
                periodMonth = "08"; break;

            case "September":
            case "Sep":
                periodMonth = "09"; break;

            case "October":
            case "Oct":
                periodMonth = "10"; break;

            case "November":
            case "Nov":
                periodMonth = "11"; break;

            case "December":
            case "Dec":
                periodMonth = "12"; break;

        }
        return periodMonth;
    }

    /// <summary>
    /// With a hyphen, the text is read as month-year: "Jul-2018" gives "07" + "2018". Without one,
    /// the year comes from the first four characters of Year. January to March take the following
    /// year, so "February" with "2018" gives "022019", while "July" gives "072018".
    /// </summary>
    private string GetMonthYearByPeriodName(string monthName, string Year)
    {
        string MonthYearFormat = "";//072018
        string m_year = "";
        string m_month = "";

        if (monthName.Contains("-"))
        {
            m_month = GetMonthPeriodByName(monthName.Split('-')[0].ToString());
            m_year = monthName.Split('-')[1];
        }
        else
        {
            m_month = GetMonthPeriodByName(monthName);

            if (m_month == "01" || m_month == "02" || m_month == "03")
            {
                m_year = Year.Substring(0, 4);
                // Convert.ToInt16 requires the four characters to be numeric. A non-numeric prefix
                // throws a FormatException.
                m_year = (Convert.ToInt16(m_year) + 1).ToString();
            }
            else
                m_year = Year.Substring(0, 4);
        }

        MonthYearFormat = m_month + m_year;

        return MonthYearFormat;
    }
}
