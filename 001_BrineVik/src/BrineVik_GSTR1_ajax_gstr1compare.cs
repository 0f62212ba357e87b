/*
 * Serves the ajax requests of a return-comparison screen and answers each one with JSON or a short
 * status string. Page_Load copies the query string into q and checks jsonimport, then action, then
 * GSTRFileTag, then ReadGSTR1JSON, in that order. With none of these present it builds a
 * GstSummary of sections from a stored procedure. Section JSON, either uploaded or stored in the
 * database, goes through ReadGSTR1JSON into GSTRJson.ReadGSTR1, and the tables that produces are
 * bulk-copied into per-section tables. The mismatch, save-action and bulk-status handlers send
 * user choices to stored procedures keyed by sCodeNo, year and period, and the looping import
 * paths rewrite q's period and year before each ReadGSTR1JSON call.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Web.Services;
using EvraNia.CommFunctions;

/// <summary>
/// The session marker interface gives the handler read and write access to Session, which sCodeNo,
/// the GSTRFileTag path, ReadGSTR1JSON's state code and SendMail2Client all read or write.
/// </summary>
public class BrineVik_GSTR1_ajax_gstr1compare : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Client code used as the key in every stored procedure call and upload folder; the codeno
    /// query value is used only while the session holds no gstCodeNo, so once the session has a
    /// value it overrides whatever the request sends.
    /// </summary>
    private string sCodeNo
    {
        get
        {
            if (Request.QueryString["codeno"] != null && Session["gstCodeNo"] == null)
            {
                return Request.QueryString["codeno"].ToString();
            }
            return Session["gstCodeNo"].ToString();
        }
    }
    /// <summary>
    /// Writable copy of the query string shared by every helper; the loop paths in Page_Load and
    /// ReadGSTR1JSON_V2 overwrite period and year in it so that ReadGSTR1JSON, which takes its
    /// inputs from q, picks up each iteration's values.
    /// </summary>
    NameValueCollection q;
    /// <summary>
    /// Set only by the jsonimport path; it makes ReadGSTR1JSON read the section files just saved to
    /// disk instead of the database and rethrow its errors so saveJsonFile can report them.
    /// </summary>
    bool readfromfile = false;
    bool forLoop;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Request.QueryString is read-only, so a copy is needed before the loops can assign period
        // and year; the copy keeps the source comparer, so keys such as FORMNO, FormNo and formno
        // all reach the same entry.
        q = new NameValueCollection(Request.QueryString);
        // A JSON upload is handled before anything else and skips the action dispatch entirely.
        if (q["jsonimport"] != null)
        {
            readfromfile = true;
            saveJsonFile();
            return;
        }
        string invData = "";
        string GSTRFileTag = "";
        // Defaults used by the summary path at the end; showopt and supply_type from the request
        // replace them further down.
        String supplyType = "ShowAll";
        string supply_type = "out";
        string FormNo = "1";
        if (!string.IsNullOrEmpty(q["showopt"]))
            supplyType = q["showopt"];
        // One connection wrapper per request for the year in the query string; the action handlers
        // open their own connections instead.
        EvraNia.CommFunctions.dataConnSQL dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt16(q["year"]));
        // Each action handler writes its own body; the Response.End after the chain also ends
        // requests whose handler, such as GSTR1Mismatch or DeleteGSTNData, does not end the
        // response itself, and ends requests whose action matches none of the names.
        if (!string.IsNullOrEmpty(q["action"]))
        {
            if (q["action"] == "GSTR1Mismatch")
                GSTR1Mismatch();
            else if (q["action"] == "GSTR1SaveAction")
                GSTR1SaveAction();
            else if (q["action"] == "GSTR1SaveActionOnExit")
                GSTR1SaveActionOnExit();
            else if (q["action"] == "SendMail2Client")
                SendMail2Client();
            else if (q["action"] == "updateBulkStatus")
                updateBulkStatus();
            else if (q["action"] == "readresponse")
                readUserResponse();
            else if (q["action"] == "CheckEntry")
            {
                this.CheckEntriesPending();
            }
            else if (q["action"] == "SaveCompareAmt")
            {
                this.SaveCompareAmt();
            }
            else if (q["action"] == "DeleteGSTNData")
            {
                DeleteGSTNData();
            }
            else if (q["action"] == "GetJSONData")
            {
                getJsonData();
            }

            Response.End();
            return;
        }
        // Stores a section response fetched earlier: the session maps "GET" plus the tag to a file
        // path, and the file's text is saved under the UPJSON query type, with an empty string
        // when the path or file is missing.
        if (!string.IsNullOrEmpty(q["GSTRFileTag"]))
        {
            if (Session["GET" + q["GSTRFileTag"]] != null)
            {
                string fp = Session["GET" + q["GSTRFileTag"]].ToString();
                if (System.IO.File.Exists(fp))
                    invData = System.IO.File.ReadAllText(fp);
                else
                    invData = "";
            }
            else
                invData = "";
            // Text that contains both "est" and "token" after its first character is stored as
            // just "est" in place of the section JSON.
            if (invData.IndexOf("est") > 0 && invData.IndexOf("token") > 0)
                invData = "est";

            string fld1 = "UPJSON";
            // ToLower throws when FORMNO is absent, so this path requires the form number.
            string formno = q["FORMNO"].ToLower();
            dc.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson",
                fld1, sCodeNo, q["period"], formno, q["GSTRFileTag"], invData);

            Response.End();
            return;
        }
        // Import of stored section JSON into the per-section tables, either for one period or
        // repeated over a range of periods.
        if (!string.IsNullOrEmpty(q["ReadGSTR1JSON"]))
        {
            // ForLoop=1 imports every period from pfrom to pto inclusive, writing each number into
            // q["period"] before the call; pfrom 4 and pto 6 run periods 4, 5 and 6.
            if (!string.IsNullOrEmpty(q["ForLoop"]) && q["ForLoop"] == "1")
            {
                int pfrom = Convert.ToInt16(q["pfrom"]);
                int pto = Convert.ToInt16(q["pto"]);
                for (int i = pfrom; i <= pto; i++)
                {
                    this.forLoop = true;
                    q["period"] = i.ToString();
                    ReadGSTR1JSON();
                }
            }
            else if (!string.IsNullOrEmpty(q["ForLoop"]) && q["ForLoop"] == "2")
            {
                int year = Convert.ToInt16(q["year"]);
                for (int finYear = year; finYear <= year + 1; finYear++)
                {
                    for (int quarter = 21; quarter <= 24; quarter++)
                    {
                        // Quarter 21 to 24 maps to month 3, 6, 9 or 12; adding four months and
                        // subtracting a day gives the last day of the third month after it, so
                        // year 2023 quarter 21 yields 2023-06-30 and quarter 24 yields 2024-03-31.
                        DateTime dt = new DateTime(finYear, ((quarter - 20) * 3), 1);
                        dt = dt.AddMonths(4).AddDays(-1);
                        if (DateTime.Now > dt)
                        {
                            this.forLoop = true;
                            // Year and period are both rewritten in q because ReadGSTR1JSON reads
                            // them from there and not from parameters.
                            q["year"] = finYear.ToString();
                            q["period"] = quarter.ToString();
                            ReadGSTR1JSON();
                        }
                    }
                }
            }
            else
            {
                // Annual forms 9 and 9A are handed to the GSTR9 reader together with the
                // Action2Fire value.
                if (!string.IsNullOrEmpty(q["FORMNO"]) && (q["FORMNO"] == "9" || q["FORMNO"] == "9A"))
                {
                    GSTRJson.GSTR9 obj = new GSTRJson.GSTR9(sSoftwares.SOFT_GST, Convert.ToInt16(q["year"]), sCodeNo);
                    obj.ReadJsonGstr9(q["Action2Fire"]);
                }
                else if (!String.IsNullOrEmpty(q["FORMNO"]) && q["FORMNO"] == "GSTR98A")
                {
                    // For GSTR98A the zip saved under the client's log folder for that year is
                    // extracted next to itself as GSTR98A.xlsx, and its B2B, B2BA, CDNR and CDNRA
                    // sheets are imported; a failed extraction returns before Response.End is
                    // reached.
                    GSTRJson.GSTR9 obj = new GSTRJson.GSTR9(sSoftwares.SOFT_GST, Convert.ToInt32(q["year"]), sCodeNo);
                    var fp = MapPath("~/brineVik\\log\\" + sCodeNo + "\\" + q["year"] + "\\GSTR98A.zip");
                    var fi = new System.IO.FileInfo(fp);
                    var dir = fi.Directory.FullName;
                    var fl = fi.Name.Replace(".zip",".xlsx");
                    if (!obj.ExtractZipFile(fp, dir, "", fl))
                        return;
                    fl = System.IO.Path.Combine(dir, fl);
                    DataSet ds = new DataSet();
                    NativeExcelV2 obj2 = new NativeExcelV2();
                    ds = obj2.FillExcelInDataSet(fl, new string[] { "B2B", "B2BA", "CDNR", "CDNRA" });
                    obj.ImportGSTR9_8AXls(ds);
                }
                else if (!String.IsNullOrEmpty(q["FORMNO"]) && q["FORMNO"] == "anx2")
                    new GSTRJson.GSTRAnnx2(sSoftwares.SOFT_GST, Convert.ToInt32(q["year"]), sCodeNo,
                        Convert.ToInt32(q["Period"]), "ANX2")
                        .ReadJsonAnx2();
                else if (!String.IsNullOrEmpty(q["FormNo"]) && q["FormNo"] == "anx1")
                {
                    GSTRJson.GSTRAnnx1 obj = new GSTRJson.GSTRAnnx1(sCodeNo, Request.QueryString, System.Web.HttpContext.Current, GSTExtLib.DB.ID);
                    obj.pageLoad();
                }
                else if (q["Period"] != null && q["Period"] == "-1")
                    ReadGSTR1JSON_V2();
                else
                    ReadGSTR1JSON();
            }

            // After a form 4 import, except when the ReadGSTR1JSON flag itself has the value
            // "ReadGSTR1JSON", the imported data is copied by usp_gst_GSTR4Copy for that code,
            // period and year.
            if (!string.IsNullOrEmpty(q["FormNo"]) && q["FormNo"] == "4" && q["ReadGSTR1JSON"] != "ReadGSTR1JSON")
            {
                int year = Convert.ToInt16(q["year"]);
                int period = Convert.ToInt16(q["period"]);
                dc.ExecNonQry("usp_gst_GSTR4Copy",
                    "@codeno~@period~@finyear", sCodeNo, period, year);
            }
            Response.End();
            return;
        }
        // From here on the request builds the section summary; inward supply changes the default
        // form from 1 to 2.
        supply_type = q["supply_type"];
        if (supply_type == "in")
            FormNo = "2";
        // Only 4 and 4a from the formno parameter override the form; any other value leaves FormNo
        // at 1 or 2.
        if (!string.IsNullOrEmpty(q["formno"]))
            if (q["formno"] == "4" || q["formno"].ToLower() == "4a")
                FormNo = q["formno"].ToLower();
        // Sections are registered in display order with a code and a caption, and LoadSecSum fills
        // them from the stored procedure's tables afterwards.
        GstSummary obj1 = new GstSummary();
        // Form 4 is always treated as inward supply and starts with the TXOS sections.
        if (FormNo == "4")
        {
            supply_type = "in";
            obj1.AddSecSum("TXOS", "Tax on Outward Supplies (TXOS)");
            obj1.AddSecSum("TXOSA", "Tax on Outward Supplies Amendment (TXOSA)");
        }
        obj1.AddSecSum("B2B", "Supply to Registered (B2B)");
        obj1.AddSecSum("B2BA", "Amend in Supply to Reg.  (B2BA)");
        if (FormNo == "4")
            obj1.AddSecSum("CDN", "Credit Debit Notes (CDNR)");
        else
            obj1.AddSecSum("CDN", "Credit Debit Notes (CDNR)");
        obj1.AddSecSum("CDNA", "Amend in C/D Notes (CDNRA)");
        if (FormNo == "1")
        {
            obj1.AddSecSum("B2CL", "Supply to Large Customer (B2CL)");
            obj1.AddSecSum("B2CLA", "Amend in Supply to Large Customer (B2CLA)");
            obj1.AddSecSum("B2CS", "Supply to Small Customer (B2CS)");
            obj1.AddSecSum("B2CSA", "Amend in Supply to Small Customer (B2CSA)");
        }
        // The unregistered credit/debit note sections appear on every form except 4a.
        if(FormNo !="4a")
        {
            obj1.AddSecSum("CDNUR", "Credit Debit Notes unregistered(CDNUR)");
            obj1.AddSecSum("CDNURA", "Amend in C/D Notes (CDNURA)");
        }
        if (FormNo == "1")
        {
            obj1.AddSecSum("EXP", "Export Supply (EXP)");
            obj1.AddSecSum("EXPA", "Amend in Export Supply (EXPA)");
        }
        if (FormNo == "1")
        {
            obj1.AddSecSum("TXPD", "Adjustment of Advances (TXPD)");
            obj1.AddSecSum("TXPDA", "Amend in Advance Adjusted (TXPDA)");
            obj1.AddSecSum("AT", "Advance Tax Liability (AT)");
            obj1.AddSecSum("ATA", "Amend in Advance Tax Liability (ATA)");
            obj1.AddSecSum("NIL", "Non Taxable Supply (NIL)");
            obj1.AddSecSum("HSN", "HSN Summary (HSNSUM)");
        }
        else if (FormNo == "4")
        {
            obj1.AddSecSum("B2BUR", "B2B Unregistered Invoices (B2BUR)");
            obj1.AddSecSum("IMPS", "Imp of services bills (IMP_S)");
            obj1.AddSecSum("AT", "Advances Paid (AT)");
            obj1.AddSecSum("ATA", "Amend in Advance Tax Liability (ATA)");
            obj1.AddSecSum("TXP", "Advance Adjusted (TXP)");
            obj1.AddSecSum("TXPA", "Amend in Advance Adjusted (TXPA)");
        }
        else if (FormNo == "4a")
        {
            obj1.AddSecSum("TDS", "Get TDS details (TDS)");
        }
        else
        {
            obj1.AddSecSum("AT", "Advance Tax Paid for reverse charge supplies (TXI)");
            obj1.AddSecSum("ATA", "Amend in Advance Tax Liability (ATA)");
            obj1.AddSecSum("TXPD", "Advance Adjusted for reverse charge supplies (TXPD)");
            obj1.AddSecSum("TXPDA", "Amend in Advance Adjusted for reverse charge supplies (TXPDA)");
            obj1.AddSecSum("NIL", "Nil Rated invoices (NIL_SUPPLIES)");
            obj1.AddSecSum("HSN", "HSN Summary (HSNSUM)");
            obj1.AddSecSum("IMPG", "Import of goods Invoices (IMP_G)");
            obj1.AddSecSum("IMPGSez", "Import of goods Invoices Sez(IMPGSez)");
            obj1.AddSecSum("IMPS", "Imp of services bills (IMP_S)");
            obj1.AddSecSum("B2BUR", "B2B Unregistered Invoices (B2BUR)");
            obj1.AddSecSum("ITCRVSL", "ITC Reversal Invoices (ITC_RVSL)");
            obj1.AddSecSum("TDS", "Get TDS details (TDS)");
            obj1.AddSecSum("TCS", "Get TCS details (TCS)");
            obj1.AddSecSum("ISD", "Get ISD details (ISD)");
        }
        if (FormNo == "1")
            obj1.AddSecSum("DOC_ISSUE", "Document Issued (DOC_ISSUE)");
        // The e-commerce section is listed for form 1 only from year 2023 periods 1 to 3 onward:
        // year 2024 with any period adds it, year 2023 period 2 adds it, and year 2023 period 4
        // does not.
        if (FormNo == "1")
        {
            int ecomUpl = 0;
            int finYear = Convert.ToInt16(q["year"]);
            var period = Convert.ToInt16(q["period"]);
            if (finYear > 2023)
                ecomUpl = 1;
            if (finYear == 2023 && period >= 1 && period <= 3)
                ecomUpl = 1;
            if (ecomUpl == 1)
                obj1.AddSecSum("SUPECO", "Supplies made through E-Commerce(SUPECO)");
        }
        // Table 4 of the result can switch this to true below; without that table the summary
        // reports false.
        obj1.GSTNAvailable = false;
        string spName = "usp_gst_GSTR1GSTN";
        if (FormNo == "4" || FormNo.ToLower() == "4a")
            spName = "usp_gst_GSTR4GSTN";

        // For outward form 1 the B2CSA and the AT and TXPD amendment summaries are regenerated
        // first, so the data the procedure reads includes them.
        if (FormNo == "1" && supply_type == "out")
        {
            GSTRJson.B2CSASummary obj = new GSTRJson.B2CSASummary(sCodeNo, Convert.ToInt32(q["year"]), Convert.ToInt32(q["period"]), ClientMaster.BranchId);
            obj.Generate();
            GSTRJson.AT_ASummary obj2 = new GSTRJson.AT_ASummary(sCodeNo, Convert.ToInt32(q["year"]), Convert.ToInt32(q["period"]), ClientMaster.BranchId, supply_type, "AT");
            obj2.Generate();
            obj2 = new GSTRJson.AT_ASummary(sCodeNo, Convert.ToInt32(q["year"]), Convert.ToInt32(q["period"]), ClientMaster.BranchId, supply_type, "TXPD");
            obj2.Generate("TXPD");
        }


        // GSTRFileTag and invData still hold their starting values here, because the tag path has
        // already returned.
        DataSet ds1 = dc.FillDataset(spName, "@QType~@codeno~@period~@FORMNO~@gstjson~@showopt~@supply_type",
            GSTRFileTag, sCodeNo, q["period"], FormNo, invData, supplyType, supply_type);
        // Tables 0 to 3 carry the section data; table 4, when present, carries one status row with
        // the count, the server date, the compare amount and the last error.
        if (ds1.Tables.Count >= 2)
        {
            if (ds1.Tables.Count >= 5 && ds1.Tables[4].Rows.Count > 0)
            {
                // A positive first column also supplies the last fetch date; both branches mark
                // the data as available, and they differ only in whether lastGSTNDate is filled.
                if (ds1.Tables[4].Rows[0][0].ToString() != "" && Convert.ToInt64(ds1.Tables[4].Rows[0][0]) > 0)
                {
                    obj1.GSTNAvailable = true;
                    if (ds1.Tables[4].Rows[0]["serverdowndate"] != null && ds1.Tables[4].Rows[0]["serverdowndate"].ToString().Trim() != "")
                        obj1.lastGSTNDate = Convert.ToDateTime(ds1.Tables[4].Rows[0]["serverdowndate"]).ToString("dd-MMM-yyyy hh:mm:ss ttt");
                    else
                        obj1.lastGSTNDate = "";
                    if (ds1.Tables[4].Columns.Contains("ComapreAmt"))
                        obj1.ComapreAmt = ds1.Tables[4].Rows[0]["ComapreAmt"].ToString();
                }
                else
                {
                    obj1.GSTNAvailable = true;
                    obj1.lastGSTNDate = "";
                    if (ds1.Tables[4].Columns.Contains("ComapreAmt"))
                        obj1.ComapreAmt = ds1.Tables[4].Rows[0]["ComapreAmt"].ToString();
                }
                if (ds1.Tables[4].Columns.Contains("LastErrorStatus"))
                    obj1.LastErrorStatus = ds1.Tables[4].Rows[0]["LastErrorStatus"].ToString();
            }
            // Sections are loaded only when at least one of the first two tables has rows;
            // otherwise the registered sections are sent with no figures loaded.
            if (ds1.Tables[0].Rows.Count > 0 || ds1.Tables[1].Rows.Count > 0)
                obj1.LoadSecSum(ds1.Tables[0], ds1.Tables[1], ds1.Tables[2], ds1.Tables[3]);
            // Forms 4 and 4a return the TXOS and TXOSA detail tables as extra collection entries
            // when the procedure supplies them.
            if (FormNo == "4" || FormNo.ToLower() == "4a")
            {
                if (ds1.Tables.Count > 5)
                    obj1.coll.Add("txosdt", ds1.Tables[5]);
                if (ds1.Tables.Count > 6)
                    obj1.coll.Add("txosadt", ds1.Tables[6]);
            }
        }
        // The whole GstSummary object, including its sections and flags, is serialized as the
        // response.
        string json = Newtonsoft.Json.JsonConvert.SerializeObject(obj1);
        Response.Clear();
        Response.Write(json);
        Response.End();
    }
    /// <summary>
    /// Returns the raw text of one named column from the stored JSON row for the code, form and
    /// period, or "{}" when the name is invalid or no row matches.
    /// </summary>
    private void getJsonData()
    {
        string cs = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, Convert.ToInt16(q["year"])).CreateConnection().ConnectionString;
        string col = q["col"];
        DataSet ds = null;
        // The column name is placed inside the SQL text, so it is accepted only when it consists
        // entirely of letters, digits and underscores; any other name skips the query and the
        // reply is "{}".
        if (!string.IsNullOrEmpty(col) && System.Text.RegularExpressions.Regex.IsMatch(col, "^[A-Za-z0-9_]+$"))
        {
            ds = new DataSet();
            using (SqlConnection con = new SqlConnection(cs))
            using (SqlCommand cmd = new SqlCommand("select [" + col + "] from tbl_gst_gstr1json where codeno=@codeno and form=@form and period=@period", con))
            {
                cmd.Parameters.AddWithValue("@codeno", sCodeNo);
                cmd.Parameters.AddWithValue("@form", (object)q["formno"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@period", (object)q["period"] ?? DBNull.Value);
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    da.Fill(ds);
            }
        }
        string json = "{}";
        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            json = ds.Tables[0].Rows[0][col].ToString();
        Response.Clear();
        Response.Write(json);
        Response.End();
    }
    /// <summary>
    /// Builds a combined reply for form 4: "db" holds tables 1 and 2 of the GetJSONData result, and
    /// "gst" holds the raw TXOS and TXOSA text from table 0 when either one is non-null.
    /// </summary>
    private void getJsonData11()
    {
        EvraNia.CommFunctions.dataConnSQL dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt16(q["year"]));
        DataSet ds = dc.FillDataset("usp_gst_GSTR4GSTN",
            "@QType~@formno~@period~@codeno",
            "GetJSONData", q["formno"],
            q["period"], sCodeNo);
        string json = "{}";
        if (ds != null && ds.Tables.Count > 0)
        {
            json = Newtonsoft.Json.JsonConvert.SerializeObject(
                new System.Collections.Specialized.ListDictionary
                {
                        {"txos",ds.Tables[1] },
                        { "txosa",ds.Tables[2]}} );
            // Prefixing the key here and adding the outer braces at the end yields {"db":{...}} or
            // {"db":{...}, "gst":{...}}.
            json = "\"db\":" + json;
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (!DBNull.Value.Equals(ds.Tables[0].Rows[0]["txos"]) ||
                    !DBNull.Value.Equals(ds.Tables[0].Rows[0]["txosa"]))
                {
                    // The fixed t1 member means the gst object already has one entry, so each
                    // following section can be appended with a leading comma.
                    json += ",  \"gst\" : {  \"t1\":{\"a\":1}  ";
                    if (!DBNull.Value.Equals(ds.Tables[0].Rows[0]["txos"]))
                        json += ", \"txos\":" + ds.Tables[0].Rows[0]["txos"].ToString();
                    if (!DBNull.Value.Equals(ds.Tables[0].Rows[0]["txosa"]))
                        json += ", \"txosa\":" + ds.Tables[0].Rows[0]["txosa"].ToString();
                    json += " }   ";

                }
            }
            json = "{" + json + "}";
        }
        Response.Clear();
        Response.Write(json);
        Response.End();
    }

    private void SaveCompareAmt()
    {
        // Request.Params combines query string, form and other request values, so year and
        // CompareAmt can come from either the URL or the posted form.
        NameValueCollection m_nvc = new NameValueCollection(Request.Params);
        int year = int.Parse(m_nvc["year"]);
        string CompareAmt = m_nvc["CompareAmt"];
        // An empty amount is stored as 0; a missing one stays null and is passed that way.
        if (CompareAmt == "")
            CompareAmt = "0";
        EvraNia.CommFunctions.dataConnSQL dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
        string msg = "OK";
        // Any failure is returned to the caller as "Error:" followed by the message, while success
        // returns "OK".
        try
        {
            dc.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@rd", "UPCompareAmt", sCodeNo, CompareAmt);
        }
        catch(Exception ex)
        {
            msg = "Error:" + ex.Message;
        }
        this.WriteToEnd(msg);
    }

    /// <summary>
    /// Applies the action chosen for each row of a posted JSON table, one stored procedure call per
    /// row, and writes an empty body.
    /// </summary>
    private void GSTR1SaveActionOnExit()
    {
        StreamReader reader = new StreamReader(Request.InputStream);
        string Content = reader.ReadToEnd();
        // The request body must be a JSON array of row objects; each object becomes one row, and
        // its property names become the column names read below.
        DataTable dtData = (DataTable)Newtonsoft.Json.JsonConvert.DeserializeObject(Content, typeof(DataTable));
        dtData.TableName = "TblActionGSTN";
        NameValueCollection m_nvc = new NameValueCollection(Request.Params);
        int year = int.Parse(m_nvc["year"]);
        string period = m_nvc["period"];
        string ValueToSave = m_nvc["ValueToSave"];
        string InvId = m_nvc["InvId"];
        string autoid = m_nvc["autoid"];
        string invType = m_nvc["invtype"];
        object Result = "";
        string supplytype = m_nvc["supplytype"];
        string FormNo = "";
        if (m_nvc["FormNo"] != null)
            FormNo = m_nvc["FormNo"];
        // Summary sections derived from other data are regenerated before the actions are saved;
        // ATPDA and TXPDA both use the ATPD summary type, and ATA uses AT.
        if (invType == "B2CSA")
        {
            GSTRJson.B2CSASummary obj = new GSTRJson.B2CSASummary(sCodeNo, Convert.ToInt32(q["year"]), Convert.ToInt32(q["period"]), ClientMaster.BranchId);
            obj.Generate();
        }
        else if (invType == "ATA" || invType == "ATPDA" || invType == "TXPDA")
        {
            GSTRJson.AT_ASummary obj2 = new GSTRJson.AT_ASummary(sCodeNo, Convert.ToInt32(q["year"]), Convert.ToInt32(q["period"]), ClientMaster.BranchId, supplytype, invType == "ATA" ? "AT" : "ATPD");
            obj2.Generate();
        }

        var cs = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, year).ConnectionStringWithoutCredentials;
        using (SqlConnection sqlcon = new SqlConnection(cs))
        {
            sqlcon.Open();
            // Each row gets a fresh command with the same fixed parameters; what differs per
            // section is which row columns are sent.
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                DataRow row = dtData.Rows[i];
                SqlCommand cmd = new SqlCommand("usp_gst_MismatchReportGSTR1", sqlcon);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(new SqlParameter("@codeno", sCodeNo));
                cmd.Parameters.Add(new SqlParameter("@purpose", "SaveAction"));
                cmd.Parameters.Add(new SqlParameter("@finyear", year));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                cmd.Parameters.Add(new SqlParameter("@action", row["action"].ToString()));
                // Section types that have no place of supply column skip @pos, so rows for those
                // sections need not carry it.
                if (invType != "HSN" && invType != "TDS" && invType != "TCS" && invType != "ISD"
                    && invType != "DOC_ISSUE" && invType != "SUPECO")
                    cmd.Parameters.Add(new SqlParameter("@pos", row["pos"].ToString()));
                cmd.Parameters.Add(new SqlParameter("@Sugestflag", row["Sugestflag"].ToString()));
                cmd.Parameters.Add(new SqlParameter("@InvType", invType));
                cmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                cmd.Parameters.Add(new SqlParameter("@formNo", FormNo));
                // The branches are checked in order: NIL sends the supply type, HSN sends its item
                // columns and a string rate, most other sections send a decimal rate, SUPECO sends
                // autoid and DOC_ISSUE sends its serial and nature id. TDS, TCS and ISD send none
                // of these.
                if (invType == "NIL")
                    cmd.Parameters.Add(new SqlParameter("@sply_ty", row["sply_ty"].ToString()));
                else if (invType == "HSN")
                {
                    cmd.Parameters.Add(new SqlParameter("@hsn_sc", row["hsn_sc"].ToString()));
                    cmd.Parameters.Add(new SqlParameter("@desc", row["desc"].ToString()));
                    cmd.Parameters.Add(new SqlParameter("@ItemUnit", row["ItemUnit"].ToString()));
                    cmd.Parameters.Add(new SqlParameter("@rate", row["rt"].ToString()));
                }
                else if (invType != "TDS" && invType != "ISD" && invType != "TCS"&&invType != "DOC_ISSUE" && invType != "SUPECO")
                    cmd.Parameters.Add(new SqlParameter("@rate", Convert.ToDecimal(row["rate"])));
                else if (invType == "SUPECO")
                    cmd.Parameters.Add(new SqlParameter("@autoid", Convert.ToInt32(row["autoid"])));
                else if (invType == "DOC_ISSUE")
                {
                    cmd.Parameters.Add(new SqlParameter("@sno", Convert.ToDecimal(row["sno"])));
                    cmd.Parameters.Add(new SqlParameter("@natureofdocuId", Convert.ToDecimal(row["natureofdocuId"])));
                }
                // Optional columns are sent only when the posted table contains them, so one
                // handler serves sections with different column sets.
                if (dtData.Columns.Contains("gstin_Deductor"))
                    cmd.Parameters.Add(new SqlParameter("@cgstin", row["gstin_Deductor"].ToString()));
                if (dtData.Columns.Contains("isd_docty"))
                    cmd.Parameters.Add(new SqlParameter("@isd_docty", row["isd_docty"].ToString()));
                if (dtData.Columns.Contains("docnum"))
                    cmd.Parameters.Add(new SqlParameter("@docnum", row["docnum"].ToString()));
                if (dtData.Columns.Contains("docdt"))
                    cmd.Parameters.Add(new SqlParameter("@docdt", row["docdt"].ToString()));
                if (dtData.Columns.Contains("itc_elg"))
                {
                    // Yes and No of any case become Y and N; other values are sent uppercased.
                    string itc_elg = row["itc_elg"].ToString().ToUpper();
                    if (itc_elg == "YES") itc_elg = "Y";
                    else if (itc_elg == "NO") itc_elg = "N";
                    cmd.Parameters.Add(new SqlParameter("@itc_elg", itc_elg));
                }
                if (dtData.Columns.Contains("OriginalInvoicePeriodStr"))
                {
                    // The period is padded to six characters, so "32024" becomes "032024"; for
                    // B2CSA, when the first two digits are below 4, the remaining digits are
                    // lowered by one, turning "032024" into "032023".
                    string DispISD442Date = row["OriginalInvoicePeriodStr"].ToString().PadLeft(6, '0');
                    if (invType == "B2CSA" && Convert.ToInt32(DispISD442Date.Substring(0, 2)) < 4)
                        DispISD442Date = DispISD442Date.Substring(0, 2) + Convert.ToString(Convert.ToInt32(DispISD442Date.Substring(2)) - 1);
                    cmd.Parameters.Add(new SqlParameter("@OriginalInvoicePeriodStr", DispISD442Date));
                }
                new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, cmd);
            }
            sqlcon.Close();
        }
        // Result is never assigned after its initial empty string, so the caller receives an empty
        // body.
        Response.Write(Result.ToString());
        Response.End();
    }
    /// <summary>
    /// Saves a single value for one invoice through the SaveAction purpose and writes the
    /// procedure's scalar result as the response.
    /// </summary>
    private void GSTR1SaveAction()
    {
        NameValueCollection m_nvc = new NameValueCollection(Request.Params);

        int year = int.Parse(m_nvc["year"]);
        string period = m_nvc["period"];
        string ValueToSave = m_nvc["ValueToSave"];
        string InvId = m_nvc["InvId"];
        string autoid = m_nvc["autoid"];
        string invType = m_nvc["invtype"];
        object Result = "";
        string supplytype = m_nvc["supplytype"];
        string FormNo = "";
        if (m_nvc["FormNo"] != null)
            FormNo = m_nvc["FormNo"];
        Result = "";
        var dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
        Result = dc.ExecSclrQry("usp_gst_MismatchReportGSTR1"
            , "@codeno~@purpose~@finyear~@period~@invid~@InvType~@supplytype~@ValueToSave~@autoid~@FormNo",
            sCodeNo, "SaveAction", year, period, InvId, invType,
            supplytype, ValueToSave, autoid, FormNo);
        Response.Write(Result.ToString());
        Response.End();
    }
    /// <summary>
    /// Returns the mismatch report for one section as {"status":"success","data":...}, with the
    /// section chosen by invtype and the purpose fixed as B2B.
    /// </summary>
    private void GSTR1Mismatch()
    {
        string json = string.Empty;
        try
        {
            int year = int.Parse(q["year"]);
            string period = q["period"];
            string purpose = "B2B";
            string invType = q["invtype"];
            string supplytype = q["supplytype"];
            // Without a Matchfilter value the filter defaults to "D".
            string matchfilter = "D";
            if (q["Matchfilter"] != null)
                matchfilter = q["Matchfilter"];
            string FormNo = "";
            if (q["FormNo"] != null)
                FormNo = q["FormNo"];
            string ShowOpt = q["ShowGSTComapre"];

            DataSet ds = new DataSet();
            // The same derived summaries as in the save handler are regenerated so the report
            // includes current B2CSA and AT/ATPD amendment rows.
            if (invType == "B2CSA")
            {
                GSTRJson.B2CSASummary obj = new GSTRJson.B2CSASummary(sCodeNo, year, Convert.ToInt32(period), ClientMaster.BranchId);
                obj.Generate();
            }
            else if (invType == "ATA" || invType == "ATPDA" || invType == "TXPDA")
            {
                GSTRJson.AT_ASummary obj2 = new GSTRJson.AT_ASummary(sCodeNo, Convert.ToInt32(q["year"]), Convert.ToInt32(q["period"]), ClientMaster.BranchId, supplytype, invType == "ATA" ? "AT" : "ATPD");
                obj2.Generate();
            }

            var dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            ds = dc.FillDataset("usp_gst_MismatchReportGSTR1",
                "@codeno~@purpose~@finyear~@period~@invtype~@supplytype~@Matchfilter~@showopt~@formNo",
                sCodeNo, purpose, year, period,
                invType, supplytype, matchfilter, ShowOpt, FormNo);
            // Giving the tables fixed names makes the serialized dataset keys table1, table2 and
            // table3, whatever names the procedure returned.
            ds.Tables[0].TableName = "table1";
            if (ds.Tables.Count > 1)
                ds.Tables[1].TableName = "table2";
            if (ds.Tables.Count > 2)
                ds.Tables[2].TableName = "table3";
            var jsSettings = new Newtonsoft.Json.JsonSerializerSettings();
            jsSettings.Formatting = Newtonsoft.Json.Formatting.None;
            jsSettings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, jsSettings);
            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {

            // The exception message is inserted as the data value exactly as it stands.
            json = "{\"status\":\"failed\", \"data\":" + ex.Message + "}";
        }
        // No Response.End here; Page_Load ends the response after the dispatch.
        Response.Write(json);
    }
    /// <summary>
    /// Runs the comparison for the period and returns its JSON; when isSendMail is 1 it also passes
    /// that flag to Comparejson and keeps the object's mail value in the session.
    /// </summary>
    private void SendMail2Client()
    {
        bool IsEmailExist = q["isSendMail"] == "1" ? true : false;
        GSTExtLib.Sql.SqlManager mgr = new GSTExtLib.Sql.SqlManager(GSTExtLib.DB.ID, Convert.ToInt32(q["year"]));
        // The mail server setting comes from a scalar query of usp_gst_DCNote for this code and
        // period.
        string mailServer = mgr.ExecuteScalar("usp_gst_DCNote",
           System.Data.CommandType.StoredProcedure, "@QryTyp~@codeNo~@period",
            58, sCodeNo, Convert.ToInt32(q["period"])).ToString();
        GSTRJson.CompareGstData obj = new GSTRJson.CompareGstData(sCodeNo, q["year"],
            q["supply_type"] == "out" ? "1" : "2", q["period"], mailServer, true,MapPath("../../"));
        string json = obj.Comparejson(IsEmailExist, this.Page, MapPath("../RequestResponse\\reqlog.txt"));
        if (IsEmailExist)
            Session["Co_Mail"] = obj._Mail;
        Response.Clear();
        Response.Write(json);
        Response.End();
    }
    private void readUserResponse()
    {

    }
    /// <summary>
    /// Replaces the stored bulk invoice statuses for a section: old rows are deleted, the posted
    /// rows are bulk-copied with request values attached, and then a procedure applies them.
    /// </summary>
    private void updateBulkStatus()
    {
        string json = "{ \"status\":\"success\", \"data\":\"invoice updated sucessfully !\"}";
        // The raw form body, URL-decoded, is the JSON text of a dataset; its first table holds the
        // status rows.
        string jsonresult = Request.Form.ToString();
        jsonresult = System.Web.HttpUtility.UrlDecode(jsonresult);
        bool fromResp = false;
        // A FromResp=Y request that carries neither ActionToapply nor invtype is handled as a
        // response file covering both b2b and cdn.
        if (q["ActionToapply"] == null && q["invtype"] == null
                && q["FromResp"] != null && q["FromResp"] == "Y")
            fromResp = true;

        int finYear = int.Parse(q["finYear"]);
        string data = q["data"];
        string supply_type = q["supply_type"];
        string period = q["period"];
        string ActionToapply = !fromResp ? q["ActionToapply"] : "";
        string invType = !fromResp ? q["invtype"] : "";
        string FormNo = "";
        if (q["FormNo"] != null) FormNo = q["FormNo"];

        // Old statuses are deleted before the copy so that rows from a previous run do not remain
        // next to the new ones.
        if (!fromResp)
            deleteOldStatus(period, supply_type, invType, finYear, FormNo);
        else
        {
            deleteOldStatus(period, supply_type, "b2b", finYear, FormNo);
            deleteOldStatus(period, supply_type, "cdn", finYear, FormNo);

        }
        DataSet ds = Newtonsoft.Json.JsonConvert.
           DeserializeObject<DataSet>(jsonresult);

        // Request-level values are added as columns and written into every row, because the
        // destination table needs them on each row.
        ds.Tables[0].Columns.Add("codeno");
        ds.Tables[0].Columns.Add("period");
        ds.Tables[0].Columns.Add("supply_type");
        ds.Tables[0].Columns.Add("formNo");
        if (!fromResp)
        {
            ds.Tables[0].Columns.Add("invtype");
            ds.Tables[0].Columns.Add("ActionToapply");
        }
        ds.Tables[0].AcceptChanges();
        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
        {
            ds.Tables[0].Rows[i]["codeno"] = sCodeNo;
            ds.Tables[0].Rows[i]["period"] = period;
            ds.Tables[0].Rows[i]["supply_type"] = supply_type;
            ds.Tables[0].Rows[i]["formNo"] = FormNo;
            if (!fromResp)
            {
                ds.Tables[0].Rows[i]["ActionToapply"] = ActionToapply;
                ds.Tables[0].Rows[i]["invtype"] = invType;
            }
        }
        ds.Tables[0].AcceptChanges();
        // The copy maps columns by name, so every column of the posted table, including the ones
        // added above, must exist in tbl_gst_bulkInvoiceStatus under the same name.
        using (SqlBulkCopy s = new SqlBulkCopy(new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, finYear).ConnectionStringWithoutCredentials))
        {
            // Write from the source to the destination.
            s.DestinationTableName = "tbl_gst_bulkInvoiceStatus";
            s.BulkCopyTimeout = 1000;
            string[] arr = getmap(ds.Tables[0]);
            foreach (string el in arr)
            {
                string[] mapdata = el.Split(',');
                s.ColumnMappings.Add(mapdata[0], mapdata[1]);
            }
            s.WriteToServer(ds.Tables[0]);
            s.ColumnMappings.Clear();
            s.Close();
        }
        // Statuses are applied only after the copy has completed; the response-file path also runs
        // usp_gst_getBulkData with GSTR1 for outward supply and GSTR2 otherwise.
        if (!fromResp)
            SaveStatusinDb(period, supply_type, invType, finYear, FormNo);
        else
        {
            SaveStatusinDb(period, supply_type, "b2b", finYear, FormNo);
            SaveStatusinDb(period, supply_type, "cdn", finYear, FormNo);
            EvraNia.CommFunctions.dataConnSQL dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, finYear);
            dc.ExecNonQry("usp_gst_getBulkData", "@QType~@CodeNo~@Period~@YearId~@formNo",
                13, sCodeNo, period, finYear, supply_type == "out" ? "GSTR1" : "GSTR2");
        }
        this.WriteToEnd(json);
    }
    /// <summary>
    /// Removes earlier bulk statuses for one section of the code, year, period, supply type and
    /// form.
    /// </summary>
    private void deleteOldStatus(string period, string supply_type, string invtype, int year, string formno)
    {
        var dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
        dc.ExecSclrQry("usp_gst_MismatchReportGSTR1",
               "@codeno~@purpose~@finyear~@period~@InvType~@supplytype~@formNo", sCodeNo,
               "DeleteBulkUpdate", year, period, invtype, supply_type, formno);
    }
    /// <summary>
    /// Applies the copied bulk statuses of one section through usp_gst_updateBulkInvoiceStatus.
    /// </summary>
    private void SaveStatusinDb(string period, string supply_type, string invtype, int year, string formno)
    {
        var dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
        dc.ExecSclrQry("usp_gst_updateBulkInvoiceStatus",
               "@codeno~@period~@finyear~@InvType~@supplytype~@formNo", sCodeNo,
               period, year, invtype, supply_type, formno);
    }
    /// <summary>
    /// Saves uploaded JSON files under the client's folder, naming each after the section key found
    /// near its start, then imports them with ReadGSTR1JSON.
    /// </summary>
    private void saveJsonFile()
    {
        string json = "{ \"status\":\"valid\", \"data\":\"file(s) imported sucessfully !\"}";
        int nf = Request.Files.Count;
        string fileext = string.Empty;
        int f = 0;
        string s = string.Empty;
        string FormNo = q["FORMNO"];
        // Creates the base folder, the client folder and, for form 2, the Gstr2 subfolder, which
        // is where that form's files are saved.
        if (!System.IO.Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles")))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles"));
        if (!System.IO.Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles/") + sCodeNo))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles/") + sCodeNo);
        if (FormNo == "2" && !System.IO.Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles/") + sCodeNo + "/Gstr2"))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles/") + sCodeNo + "/Gstr2");
        string spht = Server.MapPath("~/BrineVik/JsonFiles/") + sCodeNo;
        if (FormNo == "2")
        {
            spht = Server.MapPath("~/BrineVik/JsonFiles/") + sCodeNo + "/Gstr2";
        }
        while (f < nf)
        {
            if (Request.Files[f].FileName.Trim() != "")
            {
                FileInfo fi = new FileInfo(Request.Files[f].FileName);
                fileext =
        System.IO.Path.GetExtension(Request.Files[f].FileName);

                // Files with an extension other than .json are skipped without being saved.
                if (fileext.ToLower().Equals(".json"))
                {
                    // The stream is read into one string with line breaks removed, so the position
                    // test counts only the characters kept.
                    s = ocrJsonfl(Request.Files[f].InputStream);
                    // A file is recognised only when a quoted section key starts within its first
                    // 15 characters, so {"b2b":[ matches at index 1; the quotes keep "b2b" from
                    // matching inside "b2ba", and the first key that matches in this order decides
                    // the name.
                    if (s.IndexOf("\"b2ba\"") >= 0 && s.IndexOf("\"b2ba\"") < 15)
                        fileext = "b2ba" + fileext;
                    else if (s.IndexOf("\"b2cla\"") >= 0 && s.IndexOf("\"b2cla\"") < 15)
                        fileext = "b2cla" + fileext;
                    else if (s.IndexOf("\"b2b\"") >= 0 && s.IndexOf("\"b2b\"") < 15)
                        fileext = "b2b" + fileext;
                    else if (s.IndexOf("\"b2cl\"") >= 0 && s.IndexOf("\"b2cl\"") < 15)
                        fileext = "b2cl" + fileext;
                    else if (s.IndexOf("\"b2cs\"") >= 0 && s.IndexOf("\"b2cs\"") < 15)
                        fileext = "b2cs" + fileext;
                    else if (s.IndexOf("\"b2csa\"") >= 0 && s.IndexOf("\"b2csa\"") < 15)
                        fileext = "b2csa" + fileext;
                    else if (s.IndexOf("\"cdnr\"") >= 0 && s.IndexOf("\"cdnr\"") < 15)
                        fileext = "cdnr" + fileext;
                    else if (s.IndexOf("\"cdn\"") >= 0 && s.IndexOf("\"cdn\"") < 15)
                        fileext = "cdnr" + fileext;
                    else if (s.IndexOf("\"cdnur\"") >= 0 && s.IndexOf("\"cdnur\"") < 15)
                        fileext = "cdnur" + fileext;
                    else if (s.IndexOf("\"nilrate\"") >= 0 && s.IndexOf("\"nilrate\"") < 15)
                        fileext = "nilrate" + fileext;
                    else if (s.IndexOf("\"expa\"") >= 0 && s.IndexOf("\"expa\"") < 15)
                        fileext = "expa" + fileext;
                    else if (s.IndexOf("\"exp\"") >= 0 && s.IndexOf("\"exp\"") < 15)
                        fileext = "exp" + fileext;
                    else if (s.IndexOf("\"ata\"") >= 0 && s.IndexOf("\"ata\"") < 15)
                        fileext = "ata" + fileext;
                    else if (s.IndexOf("\"at\"") >= 0 && s.IndexOf("\"at\"") < 15)
                        fileext = "at" + fileext;
                    else if (s.IndexOf("\"txpd\"") >= 0 && s.IndexOf("\"txpd\"") < 15)
                        fileext = "atpd" + fileext;
                    else if (s.IndexOf("\"hsnsum\"") >= 0 && s.IndexOf("\"hsnsum\"") < 15)
                        fileext = "hsnsum" + fileext;
                    else if (s.IndexOf("\"itc_rvsl\"") >= 0 && s.IndexOf("\"itc_rvsl\"") < 15)
                        fileext = "itc_rvsl" + fileext;
                    else if (s.IndexOf("\"b2bur\"") >= 0 && s.IndexOf("\"b2bur\"") < 15)
                        fileext = "b2bur" + fileext;
                    else
                    {
                        // An unrecognised JSON file is not saved; f is incremented here because
                        // continue skips the increment at the end of the loop.
                        f++;
                        continue;
                    }
                    // Saving a file with the same name overwrites the earlier one, so an upload
                    // replaces that section's previous file.
                    fileext = System.IO.Path.Combine(spht, fileext);
                    Request.Files[f].SaveAs(fileext);
                }
            }
            f++;
        }
        // The import is run with readfromfile set, so its errors reach this catch and are returned
        // as an invalid status with a simplified message.
        try { ReadGSTR1JSON(); }
        catch (Exception ex) { json = "{ \"status\":\"invalid\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}"; }
        this.WriteToEnd(json);
    }
    /// <summary>
    /// Writes Content as the whole response body and ends the request.
    /// </summary>
    void WriteToEnd(string Content)
    {

        Response.Clear();
        Response.Write(Content);
        Response.End();
    }
    /// <summary>
    /// Joins the stream's lines without separators; an empty stream returns an empty string.
    /// </summary>
    string ocrJsonfl(System.IO.Stream strm)
    {
        string res = "";
        var reader = new System.IO.StreamReader(strm);
        string readstr = "";
        while ((readstr = reader.ReadLine()) != null)
        {
            res += readstr;
        }
        return res;
    }
    /// <summary>
    /// Deletes the fetched data for the period: form 4 or 4a is passed as given, and every other
    /// form number, or none, is replaced by 1 for outward supply and 2 otherwise.
    /// </summary>
    private void DeleteGSTNData()
    {
        int year = int.Parse(q["year"]);
        string period = q["period"];
        string FormNo = q["FORMNO"];
        string formno = q["supply_type"] == "out" ? "1" : "2";
        if (!string.IsNullOrEmpty(q["FORMNO"]))
        {
            formno = q["FORMNO"];
            if (formno.ToLower() != "4" && formno.ToLower() != "4a")
                formno = q["supply_type"] == "out" ? "1" : "2";
        }
        EvraNia.CommFunctions.dataConnSQL dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt16(q["year"]));
        dc.ExecNonQry("usp_gst_DCNote", "@QryTyp~@codeno~@period~@FormNo",
            65, sCodeNo, q["period"], formno);

    }
    /// <summary>
    /// Imports a full year in period order 4 to 12 and then 1 to 3, writing each period into q
    /// before the call.
    /// </summary>
    private void ReadGSTR1JSON_V2()
    {
        forLoop = true;
        string[] period = new string[] { "4", "5", "6", "7", "8", "9", "10", "11", "12", "1", "2", "3" };
        for (int i = 0; i < period.Length; i++)
        {
            q["Period"] = period[i];
            ReadGSTR1JSON();
        }
    }
    /// <summary>
    /// Loads the JSON of every section for one code, year and period from saved files or from the
    /// database, removes the earlier imported entries, parses the JSON into tables with
    /// GSTRJson.ReadGSTR1 and bulk-copies each non-empty table into its destination.
    /// </summary>
    private void ReadGSTR1JSON()
    {
        string resp1 = "";
        try
        {
            int year = int.Parse(q["year"]);
            string period = q["period"];
            // FORMNO is required; forms 2, 4 and 4a are inward supply and all others outward.
            string FormNo = q["FORMNO"].ToLower();
            string supply_type = "out";
            if (FormNo == "2" || FormNo == "4" || FormNo.ToLower() == "4a")
                supply_type = "in";
            // Sections that are not found stay empty strings and are passed to the reader that
            // way.
            string b2b = "", b2ba = "", b2cl = "", b2cla = "", b2cs = "", b2csa = "";
            string cdnr = "", cdna = "", nilrate = "", expr = "", expra = "", at = "", ata = "";
            string txp = "", txpa = "", ecom = "", b2bul = "", impg = "", imps = "";
            string isd = "", spilst = "", tcs = "", itc = "", hsnsum = "", itc_rvsl = "", b2bural = "";
            string cdnurl = "";
            string cdnura = "";
            string txos = "", txosa = "", impgsez = "";
            string docissud = "";
            string clttx = "", paytx = "";
            // File mode reads fixed file names from the client folder, or from its Gstr2 subfolder
            // for form 2, so only the sections saved by saveJsonFile under these names are
            // imported.
            if ((q["FromFile"] != null && q["FromFile"] == "Y") || readfromfile)
            {
                if (!System.IO.Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles")))
                    System.IO.Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles"));
                if (!System.IO.Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles/") + sCodeNo))
                    System.IO.Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles/") + sCodeNo);
                if (FormNo == "2" && !System.IO.Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles/") + sCodeNo + "/Gstr2"))
                    System.IO.Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles/") + sCodeNo + "/Gstr2");
                string spht = Server.MapPath("~/BrineVik/JsonFiles/") + sCodeNo;
                if (FormNo == "2")
                {
                    spht = Server.MapPath("~/BrineVik/JsonFiles/") + sCodeNo + "/Gstr2";
                }
                if (System.IO.File.Exists(spht + "/b2b.json"))
                    b2b = System.IO.File.ReadAllText(spht + "/b2b.json");
                if (System.IO.File.Exists(spht + "/b2ba.json"))
                    b2ba = System.IO.File.ReadAllText(spht + "/b2ba.json");
                if (System.IO.File.Exists(spht + "/b2cl.json"))
                    b2cl = System.IO.File.ReadAllText(spht + "/b2cl.json");
                if (System.IO.File.Exists(spht + "/b2cla.json"))
                    b2cla = System.IO.File.ReadAllText(spht + "/b2cla.json");
                if (System.IO.File.Exists(spht + "/b2cs.json"))
                    b2cs = System.IO.File.ReadAllText(spht + "/b2cs.json");
                if (System.IO.File.Exists(spht + "/b2csa.json"))
                    b2csa = System.IO.File.ReadAllText(spht + "/b2csa.json");
                if (System.IO.File.Exists(spht + "/cdnr.json"))
                    cdnr = System.IO.File.ReadAllText(spht + "/cdnr.json");
                if (System.IO.File.Exists(spht + "/cdnra.json"))
                    cdna = System.IO.File.ReadAllText(spht + "/cdnra.json");
                if (System.IO.File.Exists(spht + "/nilrate.json"))
                    nilrate = System.IO.File.ReadAllText(spht + "/nilrate.json");
                if (System.IO.File.Exists(spht + "/exp.json"))
                    expr = System.IO.File.ReadAllText(spht + "/exp.json");
                if (System.IO.File.Exists(spht + "/expa.json"))
                    expra = System.IO.File.ReadAllText(spht + "/expa.json");
                if (System.IO.File.Exists(spht + "/at.json"))
                    at = System.IO.File.ReadAllText(spht + "/at.json");
                if (System.IO.File.Exists(spht + "/ata.json"))
                    ata = System.IO.File.ReadAllText(spht + "/ata.json");
                if (System.IO.File.Exists(spht + "/atpd.json"))
                    txp = System.IO.File.ReadAllText(spht + "/atpd.json");
                if (System.IO.File.Exists(spht + "/B2bur.json"))
                    b2bural = System.IO.File.ReadAllText(spht + "/B2bur.json");
                if (System.IO.File.Exists(spht + "/Impg.json"))
                    impg = System.IO.File.ReadAllText(spht + "/Impg.json");
                if (System.IO.File.Exists(spht + "/Imps.json"))
                    imps = System.IO.File.ReadAllText(spht + "/Imps.json");
                if (System.IO.File.Exists(spht + "/Cdnur.json"))
                    cdnurl = System.IO.File.ReadAllText(spht + "/Cdnur.json");
                if (System.IO.File.Exists(spht + "/Isd.json"))
                    isd = System.IO.File.ReadAllText(spht + "/Isd.json");
                if (System.IO.File.Exists(spht + "/Tds.json"))
                    spilst = System.IO.File.ReadAllText(spht + "/Tds.json");
                if (System.IO.File.Exists(spht + "/Tcs.json"))
                    tcs = System.IO.File.ReadAllText(spht + "/Tcs.json");
                if (System.IO.File.Exists(spht + "/Itc.json"))
                    itc = System.IO.File.ReadAllText(spht + "/Itc.json");
                if (System.IO.File.Exists(spht + "/Hsnsum.json"))
                    hsnsum = System.IO.File.ReadAllText(spht + "/Hsnsum.json");
                if (System.IO.File.Exists(spht + "/itc_rvsl.json"))
                    itc_rvsl = System.IO.File.ReadAllText(spht + "/itc_rvsl.json");
                if (System.IO.File.Exists(spht + "/B2bura.json"))
                    b2bul = System.IO.File.ReadAllText(spht + "/B2bura.json");
            }
            else
            {
                EvraNia.CommFunctions.dataConnSQL dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt16(q["year"]));
                // Database mode reads one row from the GETJSON query; the columns read depend on
                // the form, so the procedure's result must contain every column named for that
                // form.
                DataSet ds1 = dc.FillDataset("usp_gst_GSTR1GSTN",
                    "@QType~@codeno~@period~@FORMNO", "GETJSON", sCodeNo, q["period"], FormNo);
                if (ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                {
                    b2b = ds1.Tables[0].Rows[0]["B2B"].ToString();
                    b2ba = ds1.Tables[0].Rows[0]["B2BA"].ToString();
                    b2cl = ds1.Tables[0].Rows[0]["B2CL"].ToString();
                    b2cla = ds1.Tables[0].Rows[0]["B2CLA"].ToString();
                    b2cs = ds1.Tables[0].Rows[0]["B2CS"].ToString();
                    b2csa = ds1.Tables[0].Rows[0]["B2CSA"].ToString();
                    cdnr = ds1.Tables[0].Rows[0]["CDNR"].ToString();
                    cdnurl = ds1.Tables[0].Rows[0]["CDNUR"].ToString();
                    cdnura = ds1.Tables[0].Rows[0]["CDNURA"].ToString();
                    cdna = ds1.Tables[0].Rows[0]["CDNRA"].ToString();
                    nilrate = ds1.Tables[0].Rows[0]["NIL"].ToString();
                    expr = ds1.Tables[0].Rows[0]["EXPR"].ToString();
                    expra = ds1.Tables[0].Rows[0]["EXPRA"].ToString();
                    at = ds1.Tables[0].Rows[0]["AT"].ToString();
                    ata = ds1.Tables[0].Rows[0]["ATA"].ToString();
                    txp = ds1.Tables[0].Rows[0]["TXP"].ToString();
                    txpa = ds1.Tables[0].Rows[0]["TXPA"].ToString();
                    ecom = ds1.Tables[0].Rows[0]["ECOM"].ToString();
                    hsnsum = ds1.Tables[0].Rows[0]["HSN"].ToString();
                    imps = ds1.Tables[0].Rows[0]["Imps"].ToString();
                    docissud = ds1.Tables[0].Rows[0]["DOC_ISSUE"].ToString();
                    clttx = ds1.Tables[0].Rows[0]["clttx"].ToString();
                    paytx = ds1.Tables[0].Rows[0]["paytx"].ToString();
                    if (FormNo == "4")
                    {
                        txos = ds1.Tables[0].Rows[0]["Txos"].ToString();
                        txosa = ds1.Tables[0].Rows[0]["Txosa"].ToString();
                        b2bural = ds1.Tables[0].Rows[0]["B2bur"].ToString();
                    }
                    if (FormNo == "2")
                    {
                        b2bural = ds1.Tables[0].Rows[0]["B2bur"].ToString();
                        impg = ds1.Tables[0].Rows[0]["Impg"].ToString();
                        isd = ds1.Tables[0].Rows[0]["Isd"].ToString();
                        spilst = ds1.Tables[0].Rows[0]["Tds"].ToString();
                        tcs = ds1.Tables[0].Rows[0]["Tcs"].ToString();
                        itc = ds1.Tables[0].Rows[0]["Itc"].ToString();
                        hsnsum = ds1.Tables[0].Rows[0]["Hsn"].ToString();
                        itc_rvsl = ds1.Tables[0].Rows[0]["Itcrvsl"].ToString();
                        b2bul = ds1.Tables[0].Rows[0]["B2bura"].ToString();
                        impgsez = ds1.Tables[0].Rows[0]["Impgsez"].ToString();
                    }
                    // For annual use the HSN column is read again whatever the form.
                    if (q["formAnnual"] != null && q["formAnnual"] == "1")
                        hsnsum = ds1.Tables[0].Rows[0]["Hsn"].ToString();
                }
            }

            EvraNia.CommFunctions.dataConnSQL dc1;
            // Forms 4 and 4a clear earlier entries with the DeleteOld action, and the other forms
            // use deleteOldJsonEntries, before the new rows are written.
            if (FormNo == "4" || FormNo == "4a")
            {
                dc1 = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt16(q["year"]));
                dc1.ExecNonQry("usp_gst_UpdateInvoiceFromGSTIN",
                   "@codeno~@period~@supp_type~@formno~@action", sCodeNo,
                   period, supply_type, FormNo, "DeleteOld");
            }
            else
                new GstFun().deleteOldJsonEntries(sCodeNo, year, period, supply_type);


            GSTRJson.ReadGSTR1 obj = new GSTRJson.ReadGSTR1(b2b, b2ba, b2cl, b2cla, b2cs, b2csa,
                cdnr, cdna, nilrate, expr, expra, at, ata, txp, ecom, sCodeNo, Convert.ToInt16(period), FormNo,
                b2bural, impg, imps, isd, spilst, tcs, itc, hsnsum, itc_rvsl, b2bul, cdnurl);
            obj.Txpa = txpa;
            obj.txos = txos;
            obj.txosa = txosa;
            obj.cdnura = cdnura;
            obj.impgsez = impgsez;
            obj.DOC_ISSUE = docissud;
            // The state code is the first two characters of the session GSTIN, or empty when the
            // session holds none or it has two characters or fewer.
            if (Session["GSTIN"] != null && Session["GSTIN"].ToString().Length > 2)
                obj._stateCode = Session["GSTIN"].ToString().Trim().Substring(0, 2);
            else
                obj._stateCode = "";
            bool isAnnual = false;
            if (q["formAnnual"] != null && q["formAnnual"] == "1")
                isAnnual = true;
            obj.clttx = clttx;
            obj.paytx = paytx;
            // The dataset must contain every table named below, even empty ones, because each
            // lookup by name is followed by Rows.Count.
            DataSet ds = obj.GetChkSumDs(isAnnual);
            using (SqlBulkCopy s = new SqlBulkCopy(new EvraNia.Function
                .Function().GetDatabaseConnection(GSTExtLib.DB.ID, year).CreateConnection().ConnectionString))
            {
                // Tables copied with explicit mappings match columns by name; tables copied with
                // no mappings match by position, which is why the mappings are cleared before each
                // of those copies.
                string[] arr;
                // Write from the source to the destination.
                if (ds.Tables["tblinvoice"].Rows.Count > 0)
                {
                    s.DestinationTableName = "tbl_gst_invoiceb2b_json";
                    s.BulkCopyTimeout = 1000;
                    arr = getmap(ds.Tables["tblinvoice"]);
                    foreach (string el in arr)
                    {
                        string[] mapdata = el.Split(',');
                        s.ColumnMappings.Add(mapdata[0], mapdata[1]);
                    }
                    s.WriteToServer(ds.Tables["tblinvoice"]);
                    s.ColumnMappings.Clear();
                }
                // The destination is set after the mappings are added; both settings apply only to
                // the next WriteToServer call.
                if (ds.Tables["tblb2cs"].Rows.Count > 0)
                {
                    arr = getmap(ds.Tables["tblb2cs"]);
                    foreach (string el in arr)
                    {
                        string[] mapdata = el.Split(',');
                        s.ColumnMappings.Add(mapdata[0], mapdata[1]);
                    }
                    s.DestinationTableName = "tbl_gst_invoiceb2cs_json";
                    s.WriteToServer(ds.Tables["tblb2cs"]);
                    s.ColumnMappings.Clear();
                }
                if (ds.Tables["tblb2csa"].Rows.Count > 0)
                {
                    arr = getmap(ds.Tables["tblb2csa"]);
                    foreach (string el in arr)
                    {
                        string[] mapdata = el.Split(',');
                        s.ColumnMappings.Add(mapdata[0], mapdata[1]);
                    }
                    s.DestinationTableName = "tbl_gst_invoiceb2csa_json";
                    s.WriteToServer(ds.Tables["tblb2csa"]);
                    s.ColumnMappings.Clear();
                }
                // TXOS, DOC_ISSUE and item rows are copied by column position, so their column
                // order must match the destination tables.
                if (ds.Tables["tbltxos"].Rows.Count > 0)
                {
                    s.DestinationTableName = "tbl_gst_invoicetxos_json";
                    s.WriteToServer(ds.Tables["tbltxos"]);
                }
                s.ColumnMappings.Clear();
                    if (ds.Tables["tblDOC_ISSUE"].Rows.Count > 0)
                    {
                        s.DestinationTableName = "tbl_gst_docissudurtxprd_tran_json";
                        s.WriteToServer(ds.Tables["tblDOC_ISSUE"]);
                    }
                s.ColumnMappings.Clear();
                if (ds.Tables["tblitem"].Rows.Count > 0)
                {
                    s.DestinationTableName = "tbl_gst_GSTN_inv_Item";
                    s.WriteToServer(ds.Tables["tblitem"]);
                }
                if (ds.Tables["tblnil"].Rows.Count > 0)
                {
                    s.DestinationTableName = "tbl_gst_nil_json";
                    arr = getmap(ds.Tables["tblnil"]);
                    foreach (string el in arr)
                    {
                        string[] mapdata = el.Split(',');
                        s.ColumnMappings.Add(mapdata[0], mapdata[1]);
                    }
                    s.WriteToServer(ds.Tables["tblnil"]);
                    s.ColumnMappings.Clear();
                }
                if (ds.Tables["tblcdn"].Rows.Count > 0)
                {
                    s.DestinationTableName = "tbl_gst_cdnr_json";
                    arr = getmap(ds.Tables["tblcdn"]);
                    foreach (string el in arr)
                    {
                        string[] mapdata = el.Split(',');
                        s.ColumnMappings.Add(mapdata[0], mapdata[1]);
                    }
                    s.WriteToServer(ds.Tables["tblcdn"]);
                    s.ColumnMappings.Clear();
                }
                if (ds.Tables["tblat"].Rows.Count > 0)
                {
                    s.DestinationTableName = "tbl_gst_At_json";
                    arr = getmap(ds.Tables["tblat"]);
                    foreach (string el in arr)
                    {
                        string[] mapdata = el.Split(',');
                        s.ColumnMappings.Add(mapdata[0], mapdata[1]);
                    }
                    s.WriteToServer(ds.Tables["tblat"]);
                    s.ColumnMappings.Clear();
                }
                // Original and amended advance rows go into the same table; amended ones are told
                // apart only by their own column values.
                if (ds.Tables["tblata"].Rows.Count > 0)
                {
                    s.DestinationTableName = "tbl_gst_At_json";
                    arr = getmap(ds.Tables["tblata"]);
                    foreach (string el in arr)
                    {
                        string[] mapdata = el.Split(',');
                        s.ColumnMappings.Add(mapdata[0], mapdata[1]);
                    }
                    s.WriteToServer(ds.Tables["tblata"]);
                    s.ColumnMappings.Clear();
                }
                // The source column invtype is mapped to the destination column invType, and all
                // other columns keep their names.
                if (ds.Tables["tblatpd"].Rows.Count > 0)
                {
                    s.DestinationTableName = "tbl_gst_Atpd_json";
                    arr = getmap(ds.Tables["tblatpd"]);
                    foreach (string el in arr)
                    {
                        string[] mapdata = el.Split(',');
                        if (mapdata[0] == "invtype")
                            s.ColumnMappings.Add("invtype", "invType");
                        else
                            s.ColumnMappings.Add(mapdata[0], mapdata[1]);
                    }
                    s.WriteToServer(ds.Tables["tblatpd"]);
                    s.ColumnMappings.Clear();
                }
                if (ds.Tables["tblatpda"].Rows.Count > 0)
                {
                    s.DestinationTableName = "tbl_gst_Atpd_json";
                    arr = getmap(ds.Tables["tblatpda"]);
                    foreach (string el in arr)
                    {
                        string[] mapdata = el.Split(',');
                        if (mapdata[0] == "invtype")
                            s.ColumnMappings.Add(mapdata[0], "invType");
                        else
                            s.ColumnMappings.Add(mapdata[0], mapdata[1]);
                    }
                    s.WriteToServer(ds.Tables["tblatpda"]);
                    s.ColumnMappings.Clear();
                }
                s.ColumnMappings.Clear();
                // Both e-commerce tables are copied by position into the same destination table.
                if (ds.Tables["tbl_SUPECOM14A"].Rows.Count > 0)
                {
                    s.DestinationTableName = "tbl_gst_ecomDtl_Json";
                    s.WriteToServer(ds.Tables["tbl_SUPECOM14A"]);
                }
                if (ds.Tables["tbl_SUPECOM14B"].Rows.Count > 0)
                {
                    s.DestinationTableName = "tbl_gst_ecomDtl_Json";
                    s.WriteToServer(ds.Tables["tbl_SUPECOM14B"]);
                }
                // Form 2 adds ITC reversal, received credits and HSN summary copies; only the
                // received credits are mapped by name.
                if (FormNo == "2")
                {
                    if (ds.Tables["tblitcrevcrd"].Rows.Count > 0)
                    {
                        s.DestinationTableName = "tbl_gst_ITCRev_json";
                        s.WriteToServer(ds.Tables["tblitcrevcrd"]);
                    }
                    if (ds.Tables["tblitcrevcrditems"].Rows.Count > 0)
                    {
                        s.DestinationTableName = "tbl_gst_ITCRev_Itms_json";
                        s.WriteToServer(ds.Tables["tblitcrevcrditems"]);
                    }
                    if (ds.Tables["tblTdsTcsIsd"].Rows.Count > 0)
                    {
                        s.DestinationTableName = "tbl_gst_CreditReceived_json";
                        arr = getmap(ds.Tables["tblTdsTcsIsd"]);
                        foreach (string el in arr)
                        {
                            string[] mapdata = el.Split(',');
                            s.ColumnMappings.Add(mapdata[0], mapdata[1]);
                        }
                        s.WriteToServer(ds.Tables["tblTdsTcsIsd"]);
                        s.ColumnMappings.Clear();
                    }
                    if (ds.Tables["tblhsnsumry"].Rows.Count > 0)
                    {
                        s.DestinationTableName = "tbl_gst_hsnsum_json";
                        s.WriteToServer(ds.Tables["tblhsnsumry"]);
                    }
                }
                try
                {
                    // For forms other than 2 the whole dataset is also written as XML to a temp
                    // file named after the code and period before the HSN rows are copied.
                    if (FormNo != "2" && ds.Tables["tblhsnsumry"].Rows.Count > 0)
                    {
                        // GetFileName keeps only the file name part of the composed name, so the
                        // file is always created directly in the temp folder.
                        System.IO.File.WriteAllText(System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetFileName("database_" +
                        sCodeNo + "_" + q["period"].ToString() + ".txt")), ds.GetXml().ToString());
                        s.DestinationTableName = "tbl_gst_hsnsum_json";
                        s.WriteToServer(ds.Tables["tblhsnsumry"]);
                    }
                }
                catch (Exception ex) { resp1 = GstComFun.SimplifyExceptionMessage(ex.Message + ex.StackTrace); throw; }
                s.Close();
            }

            // Inward imports then reapply the user's earlier markings to the newly imported
            // invoices.
            if (supply_type == "in")
                new GstFun().UpdateJsonInvoiceUserMarking(sCodeNo, year, period);
            // Forms 4 and 4a finish with the UpdateFormNo action on the rows just imported.
            if (FormNo == "4" || FormNo == "4a")
            {
                 dc1 = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt16(q["year"]));
                dc1.ExecNonQry("usp_gst_UpdateInvoiceFromGSTIN",
                   "@codeno~@period~@supp_type~@formno~@action", sCodeNo,
                   period, supply_type, FormNo, "UpdateFormNo");
            }
        }
        catch (Exception ex)
        {
            // Errors are written to responserr.txt beside the page; they are rethrown only in
            // file-import mode, and in other modes the caller continues as if the import had
            // succeeded.
            resp1 = GstComFun.SimplifyExceptionMessage(ex.Message + ex.StackTrace);
            System.IO.File.WriteAllText(Server.MapPath("responserr.txt"), resp1);
            if (readfromfile) throw;
        }
    }
    /// <summary>
    /// Builds "name,name" pairs for every column so the bulk copy maps each source column to a
    /// destination column with the same name; a table without columns yields an empty array and no
    /// mappings.
    /// </summary>
    string[] getmap(DataTable tb)
    {
        string[] arr = new string[tb.Columns.Count];
        for (int i = 0; i < tb.Columns.Count; i++)
            arr[i] = tb.Columns[i].ColumnName + "," + tb.Columns[i].ColumnName;
        return arr;
    }
    /// <summary>
    /// Answers ENTRYEXISTS when the checkEntries query returns any row for the section given in hd,
    /// OK when it returns none, and Error on any exception.
    /// </summary>
    private void CheckEntriesPending()
    {
        string json = string.Empty;
        try
        {
            int year = int.Parse(q["year"]);
            string period = q["period"];
            string purpose = "checkEntries";
            string invType = q["hd"];
            string supplytype = q["supply_type"];
            long RecordCount = 0;
            DataSet ds = new DataSet();
            var dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            ds = dc.FillDataset("usp_gst_MismatchReportGSTR1",
                "@codeno~@purpose~@finyear~@period~@invtype~@supplytype",
                sCodeNo, purpose, year, period, invType, supplytype);

            // Only the number of rows in the first table matters here, not their contents.
            RecordCount = ds.Tables[0].Rows.Count;
            if (RecordCount > 0)
                json = "ENTRYEXISTS";
            else
                json = "OK";
        }
        catch (Exception)
        {
            json = "Error";
        }
        Response.Write(json);

    }
    /// <summary>
    /// Profile returns the context's profile cast to DefaultProfile, so the cast fails if the
    /// configured profile is of another type.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; } }
    protected System.Web.HttpApplication ApplicationInstance { get { return this.Context.ApplicationInstance; } }
}
