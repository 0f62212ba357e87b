/*
 * Serves a turnover export and its supporting settings, chosen by the query-string action.
 * "savejson" writes a list of party codes to codelist.txt beside the page, and "savejsonblank"
 * deletes that file. executeExport consults the file through validPrint and prints only the listed
 * codes, or every code when the file is absent. "GstnCheck" reads or stores one flag in
 * tbl_gst_MasterSetup. executeExport fills a template workbook from usp_gst_TurnOver_All, whose
 * parameters GetData builds from the JSON body, and hands the bytes over through session for
 * OpenDocs.aspx.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvraNia.CommFunctions;
using NativeExcel;
using System.IO;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;

public partial class BrineVik_TurnoverPartyWise : System.Web.UI.Page
{
    NameValueCollection nvc;
    /// <summary>
    /// The body is read once in Page_Load; savejson, the GstnCheck POST and GetData all parse it.
    /// </summary>
    StringBuilder post;

    protected void Page_Load(object sender, EventArgs e)
    {
        nvc = new NameValueCollection(Request.QueryString);
        using (StreamReader reader = new StreamReader(Request.InputStream)) { post = new StringBuilder(reader.ReadToEnd()); reader.Close(); }
        switch (nvc["action"])
        {
            case "export":
                executeExport();
                break;
            case "GstnCheck":
                doGstnCheckOption();
                break;
            case "savejson":
                SaveJson(post.ToString());
                break;
            case "savejsonblank":
                // With the file gone, validPrint accepts every code; a failed delete is ignored.
                string path = Server.MapPath("codelist.txt");
                try { if (File.Exists(path)) File.Delete(path); }
                catch { }
                break;
        }
    }

    private void SaveJson(string json)
    {
        // Expects {"data":[{"codeno":...},...]}; each codeno becomes one line of the file.
        dynamic data = JsonConvert.DeserializeObject(json);
        JArray datas = (JArray)((JObject)data).Property("data").Value;
        DataTable dt = new DataTable();
        dt.Columns.Add("codeno",typeof(string));
        string path = Server.MapPath("codelist.txt");
        // Overwrites any earlier list and starts it with an empty line. ReadAllLines later yields
        // that blank entry first, so a row with a blank code also passes validPrint. An empty data
        // array leaves only the blank line, so no non-blank code is printed.
        File.WriteAllText(path, Environment.NewLine);
        foreach (JToken token in datas)
        {
            DataRow dr = dt.NewRow();
            dr["codeno"] = token["codeno"].ToString();
            File.AppendAllText(path, token["codeno"] + Environment.NewLine);
            dt.Rows.Add(dr);
        }
        dt.AcceptChanges();
    }

    private void doGstnCheckOption()
    {
        Response.Clear();
        Response.ContentType = "application/json";
        dataConnSQL dscon = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        // A POST carrying {"tick":true|false} stores the flag; any other method reads it back.
        if (Request.HttpMethod.ToUpper() == "POST")
        {
            JObject Options = JsonConvert.DeserializeObject<JObject>(post.ToString());
            bool tick = Options.Property("tick").Value.ToObject<bool>();
            // Inserts a row when the table is empty; otherwise sets the flag on every existing
            // row.
            dscon.ExecuteNonQuery("If Not Exists(Select [dispTurnverOfGstn] From dbo.tbl_gst_MasterSetup) Begin Insert Into tbl_gst_MasterSetup([dispTurnverOfGstn]) Values(@tick) End Else Begin Update dbo.tbl_gst_MasterSetup Set [dispTurnverOfGstn]=@tick End"
                , CommandType.Text, new SqlParameter("@tick", tick));
            Response.Write("{ \"status\":\"success\" }");
        }
        else
        {
            object gstncheck = dscon.ExecuteScalar("Select [dispTurnverOfGstn] From dbo.tbl_gst_MasterSetup", CommandType.Text, null);
            // A missing row or a NULL reads as false; a stored value whose text is True or False
            // is lowercased into a JSON literal.
            if (gstncheck == DBNull.Value || gstncheck == null) Response.Write("{ \"status\":\"success\", \"dispTurnverOfGstn\": false }");
            else Response.Write("{ \"status\":\"success\", \"dispTurnverOfGstn\": " + gstncheck.ToString().ToLower() + " }");
        }
        Response.End();
    }

    /// <summary>
    /// Matching trims both sides and ignores case, so " ab12 " matches "AB12".
    /// </summary>
    private bool validPrint(string cdno)
    {
        bool found = false;
        string path = Server.MapPath("codelist.txt");
        if (File.Exists(path))
        {
            string[] codes = File.ReadAllLines(path);
            foreach (string code in codes)
            {
                if (code.Trim().ToLower() == cdno.Trim().ToLower()) { found = true; break; }
            }
        }
        else found = true;

        return found;
    }

    private void executeExport()
    {
        // Rows 1 to 3 are the header band filled below, so data starts at row 4.
        int rowIndex = 4;
        string prevPan = "";
        string color1 = "LightYellow", color2 = "White", color = color2;
        int year = int.Parse(nvc["year"]);
        int gstnchk = int.Parse(nvc["gstnchk"]);
        byte[] byData = File.ReadAllBytes(HttpContext.Current.Server.MapPath("Format/Turnover-Format.xls"));
        MemoryStream memory = new MemoryStream(byData);
        IWorkbook book = Factory.OpenWorkbook(memory);
        book.Worksheets["Turnover"].Cells["A1:I3"].Interior.Color = Color.FromName("DodgerBlue");
        book.Worksheets["Turnover"].Cells["A1"].Value = "Clients Annual Turnover";
        // Labels the current and previous year spans: year Y gives "Y-yy", where yy is the last
        // two digits of Y+1, and the previous label is built the same way one year earlier.
        string fromyearto = year + "-" + Convert.ToString(year + 1).Substring(2, 2);
        string fromyearfrom = (year - 1) + "-" + Convert.ToString(year).Substring(2, 2);
        book.Worksheets["Turnover"].Cells["E2"].Value = "Turnover (" + fromyearto + ")";
        book.Worksheets["Turnover"].Cells["J2"].Value = "Turnover (" + fromyearfrom + ")";
        DataTable dt = GetData(year);
        Color colPy = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
        Color colGstn = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
        decimal _amt = 0;
        decimal _py1 = 0, _py2 = 0, _py = 0;
        foreach (DataRow dr in dt.Rows)
        {
            // Skipped codes take no row and leave prevPan unchanged, so PAN grouping carries on
            // across them.
            if (!validPrint(dr["codeno"].ToString())) continue;
            // The PAN is written only on the first row of a run of equal PANs; later rows in the
            // run get an empty cell. A blank PAN always starts a new run.
            if (string.IsNullOrEmpty(string.Concat(dr["pan"])) || dr["pan"].ToString() != prevPan)
            {
                if (color == color1) color = color2;
                else color = color1;
                book.Worksheets["Turnover"].Cells[rowIndex, 1].Value = dr["pan"].ToString();
            }
            else book.Worksheets["Turnover"].Cells[rowIndex, 1].Value = string.Empty;
            prevPan = dr["pan"].ToString().Trim();
            book.Worksheets["Turnover"].Cells[rowIndex, 2].Value = dr["gstin"].ToString();
            book.Worksheets["Turnover"].Cells[rowIndex, 3].Value = dr["codeno"].ToString();
            book.Worksheets["Turnover"].Cells[rowIndex, 4].Value = dr["name"].ToString();
            // string.Concat turns DBNull into an empty string, TryParse then leaves 0, and a zero
            // amount leaves the cell blank.
            _amt = 0; decimal.TryParse(string.Concat(dr["turnoverAuto"]), out _amt); if (_amt != 0) book.Worksheets["Turnover"].Cells[rowIndex, 5].Value = _amt;
            _amt = 0; decimal.TryParse(string.Concat(dr["turnoverMisc"]), out _amt); if (_amt != 0) book.Worksheets["Turnover"].Cells[rowIndex, 6].Value = _amt;
            _amt = 0; decimal.TryParse(string.Concat(dr["turnoverUptoJun17"]), out _amt); if (_amt != 0) book.Worksheets["Turnover"].Cells[rowIndex, 7].Value = _amt;
            _amt = 0; decimal.TryParse(string.Concat(dr["turnoverTotal"]), out _amt); if (_amt != 0) book.Worksheets["Turnover"].Cells[rowIndex, 8].Value = _amt;
            _amt = 0; decimal.TryParse(string.Concat(dr["Aggr_TurnoverPY_Pan"]), out _amt); if (_amt != 0) book.Worksheets["Turnover"].Cells[rowIndex, 9].Value = _amt;
            _py1 = 0; _py2 = 0; _py = 0;
            // With gstnchk=1, Aggr_TurnoverPY replaces the auto figure. TryParse writes 0 on
            // failure, so a NULL there blanks column 10 even when turnoverAutoPY was 500.
            _amt = 0; decimal.TryParse(string.Concat(dr["turnoverAutoPY"]), out _amt);
            if (gstnchk == 1) decimal.TryParse(string.Concat(dr["Aggr_TurnoverPY"]), out _amt);
            if (_amt != 0)
            {
                _py2 = _amt;
                book.Worksheets["Turnover"].Cells[rowIndex, 10].Value = _amt;
            }

            _amt = 0; decimal.TryParse(string.Concat(dr["turnoverMiscPY"]), out _amt);
            if (_amt != 0) {
                _py1 = _amt;
                book.Worksheets["Turnover"].Cells[rowIndex, 11].Value = _amt;
            }
            
            // Column 12 is always written, even when it is zero: 500 in column 10 plus 200 in
            // column 11 gives 700.
            _py = _py2 + _py1;
            book.Worksheets["Turnover"].Cells[rowIndex, 12].Value = _py;
            _amt = 0; decimal.TryParse(string.Concat(dr["Aggr_TurnoverPY_Pan2"]), out _amt); if (_amt != 0) book.Worksheets["Turnover"].Cells[rowIndex, 13].Value = _amt;
            // fill colors
            book.Worksheets["Turnover"].Range[rowIndex, 10, rowIndex, 13].Interior.Color = colPy;
        
            rowIndex++;
        }
        if (year > 2017)
        {
            book.Worksheets["Turnover"].Cells["I1:I" + rowIndex].Delete(XlDeleteShiftDirection.xlShiftToLeft);
            book.Worksheets["Turnover"].Cells["G1:G" + rowIndex].Delete(XlDeleteShiftDirection.xlShiftToLeft);
            book.Worksheets["Turnover"].Cells["A1:G1"].Merge();
            book.Worksheets["Turnover"].Cells["A2:D2"].Merge();
            book.Worksheets["Turnover"].Cells["E2:G2"].Merge();
            book.Worksheets["Turnover"].Cells["H2:K2"].Merge();
        }
        
        MemoryStream mstream = new MemoryStream();
        book.SaveAs(mstream);
        mstream.Position = 0;
        byte[] byteContent = mstream.ToArray();
        mstream.Close();

        HttpContext.Current.Session["FileNm"] = "turnover.xls";
        HttpContext.Current.Session["DocContent"] = byteContent;

        Response.ContentType = "application/json";
        Response.Write("{ \"status\":\"success\",\"url\":\"OpenDocs.aspx\" }");
    }

    /// <summary>
    /// Builds the ~-separated parameter name list and the matching value array for
    /// usp_gst_TurnOver_All from the body JSON.
    /// </summary>
    private DataTable GetData(int dbYear)
    {
        JObject param = JsonConvert.DeserializeObject<JObject>(post.ToString());
        DataTable dt = new DataTable();
        string procparamstr = ""; object[] paramsobject = new object[] { };

        // When the body yields no JSON object, the procedure is called without parameters.
        if (param != null)
        {
            // Only the presence of "crore" counts, not its value: @crore is "y" when range is
            // given and non-blank, otherwise "n". For {"crore":1,"range":"5"} the call gets
            // "@crore~@range" with ["y","5"]; for {"crore":1} it gets "@crore" with ["n"].
            if (param.Property("crore") != null)
            {
                procparamstr += (!string.IsNullOrEmpty(procparamstr)?"~":"") + "@crore";
                Array.Resize(ref paramsobject, paramsobject.Length + 1);
                if (param.Property("range") != null) {
                    if ((param.Property("range").Value).ToString().Trim() != "") paramsobject[paramsobject.Length - 1] = "y";
                    else paramsobject[paramsobject.Length - 1] = "n";
                } else paramsobject[paramsobject.Length - 1] = "n";
            }
            if (param.Property("range") != null)
            {
                procparamstr += (!string.IsNullOrEmpty(procparamstr) ? "~" : "") + "@range";
                Array.Resize(ref paramsobject, paramsobject.Length + 1);
                // A blank range is sent as "0".
                if ((param.Property("range").Value).ToString().Trim() != "") paramsobject[paramsobject.Length - 1] = (param.Property("range").Value).ToString();
                else paramsobject[paramsobject.Length - 1] = "0";
            }
        }
        string path = Server.MapPath("log.txt");
        // log.txt is overwritten on each call, first with the name list and then with one value
        // per line.
        File.WriteAllText(path, procparamstr + Environment.NewLine);
        for (int i = 0; i < paramsobject.Length; i++) File.AppendAllText(path, paramsobject[i].ToString() + Environment.NewLine);
        dataConnSQL ds = new dataConnSQL(GSTExtLib.DB.ID, dbYear);
        dt = ds.FillDataset("usp_gst_TurnOver_All", procparamstr, paramsobject).Tables[0];

        return dt;
    }
}
