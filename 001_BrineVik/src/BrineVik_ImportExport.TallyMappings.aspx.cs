/*
 * Serves the import/export and mapping requests of this page as small handlers. Each handler reads
 * its inputs from RequestParams or the raw request body and builds an ImportExportHandler from
 * codeNo, the year, a period and usually ClientMaster.BranchId. It calls one or a few of that
 * object's methods and answers through WriteToEnd, mostly with a JSON envelope of "status" plus
 * "data". The handlers share the page's json field, RequestParams and, for the transfer step, the
 * session key "pushfpath", which is cleared or refilled with the folder of generated push files.
 * Most handlers catch exceptions and report the message as a "failed" status instead of letting it
 * escape.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Data.Common;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;
using System.Web.Security;
using System.Data.SqlClient;
using EvraNia.CommFunctions;

public partial class BrineVik_ImportExport : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Saves the user's choices from the match/mismatch screen and, for the "TALLY" import target,
    /// writes push files for the edited and missing invoices. The body is a JSON DataSet whose
    /// tables are looked up by name, such as "newInvoice", "missingInvoice" and "missingInvoice2".
    /// Missing invoices are checked for deletion before anything is saved. File generation only
    /// happens after MarkTransfer has run.
    /// </summary>
    private void setSelectionToTransfer()
    {
        checkMendatoryValues(new string[] { "year", "period", "supplytype", "type" });

        string dataFrom = "";
        string str = "";
        string impFor = "";

        // impFor and TYPE are optional; when absent they stay empty, so neither the "TALLY" branch
        // nor any export type matches.
        if ((RequestParams["impFor"] != null)) impFor = RequestParams["impFor"].ToString();
        if ((RequestParams["TYPE"] != null)) dataFrom = RequestParams["TYPE"].ToString();


        // The whole request body is read as one JSON string before any parsing.
        using (Stream s = Request.InputStream)
        {
            StreamReader sr = new StreamReader(s);
            str = sr.ReadToEnd();
        }

        // Any push path left from an earlier call is cleared unless this call targets "TALLY". A
        // "TALLY" call keeps the old value until new files are written further down.
        if (impFor != "TALLY")
            Session["pushfpath"] = "";


        try
        {
            // A table missing from the JSON comes back as null from the Tables indexer. This only
            // matters where a table is used, for example missingInvoice.Rows.
            DataSet mainDataSet = JsonConvert.DeserializeObject<DataSet>(str);
            DataTable newInvoice = mainDataSet.Tables["newInvoice"];
            DataTable missingInvoice = mainDataSet.Tables["missingInvoice"];
            DataTable missingInvoice2 = mainDataSet.Tables["missingInvoice2"];
            DataTable editedInvoice = mainDataSet.Tables["editedInvoice"];
            DataTable amendedInvoice = mainDataSet.Tables["amendedInvoice"];
            DataTable amendMissingInvoice = mainDataSet.Tables["amendMissingInvoice"];
            DataTable gstnMismatch = mainDataSet.Tables["gstnMismatch"];


            // path1 is a log file; timestamped lines before and after the save mark how long the
            // SQL step took.
            File.AppendAllText(path1, "Now save user selection on match mismatch screen in sql  " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + Environment.NewLine);

            // When missing invoices are selected for deletion, the whole save is refused if
            // canDeleteMissing returns anything but "Y". Nothing is marked and the method returns
            // early with a "failed" reply.
            if (missingInvoice.Rows.Count > 0)
            {
                // Check whether slelected Missing Invoices can be Deleted

                string res = canDeleteMissing(missingInvoice, dataFrom);
                if (res != "Y")
                {
                    // A refusal string is expected to carry the invoice numbers after a '^'. For
                    // example, "N^12,15" yields the message ending in "12,15".
                    string message = "Following Missing invoice numbers cannot be deleted as these are ammended in other period :-" + res.Split('^')[1];
                    json = "{ \"status\":\"failed\", \"data\":\"" + message + "\" }";
                    WriteToEnd(json);
                    return;
                }
            }

            // Save the selection of Match-Mismatch Screen
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), ClientMaster.BranchId);
            // Persists every selection table in one call, together with supply type, type and
            // import target. It runs before the file generation so that the saved state does not
            // depend on the export succeeding.
            handler.MarkTransfer(newInvoice, editedInvoice, missingInvoice, amendedInvoice, amendMissingInvoice, gstnMismatch, RequestParams["supplytype"], RequestParams["type"], impFor);

            File.AppendAllText(path1, "Saved user selection in sql  " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + Environment.NewLine);

            // Failures while building export files are caught by the empty catch below. The reply
            // still reports success because the selection is already saved.
            try
            {
                // If option selected is Tally Then create Push XML Files.
                bool eventBind = false;
                // The comparisons trim the value and fold its case, so " sales ", "creditnote",
                // "Purchase" and "DEBITNOTE" all qualify. Any other TYPE skips file generation.
                if (dataFrom.Trim().ToUpper() == "SALES" || dataFrom.Trim().ToUpper() == "CreditNote".ToUpper() || dataFrom.Trim().ToLower() == "purchase" || dataFrom.Trim().ToLower() == "debitnote")
                    if (impFor == "TALLY")
                    {

                        // Files are needed only if some edited invoice has src "S" or if
                        // missingInvoice2 has at least one row. Each loop stops at the first hit.
                        foreach (DataRow dr in mainDataSet.Tables["editedInvoice"].Rows)
                            if (dr["src"].ToString().ToUpper() == "S")
                            {
                                eventBind = true;
                                break;
                            }
                        foreach (DataRow dr in mainDataSet.Tables["missingInvoice2"].Rows)
                        {
                            eventBind = true;
                            break;
                        }
                        // With eventBind false, no directory is created and the session path stays
                        // as it was.
                        if (eventBind)
                        {
                            TallyExport TE = new TallyExport(codeNo, int.Parse(RequestParams["year"]));
                            DataSet resds = new DataSet();
                            string ExFilepath = CreateTallyExDir();
                            // The online account row supplies the company name for sales and
                            // credit notes, and the name plus GSTIN pair for purchases and debit
                            // notes. When there are no rows, the name stays empty and both dsrr
                            // entries stay null.
                            DataSet DS = new GstFun().GetOnlineActData(Convert.ToInt16(RequestParams["year"]), codeNo);
                            string _tccompany = String.Empty;
                            if (DS.Tables[0].Rows.Count > 0) _tccompany = DS.Tables[0].Rows[0]["partyname"].ToString();

                            // dsrr[0] holds the party name and dsrr[1] the GSTIN, in that order,
                            // for the inward writers.
                            string[] dsrr = new string[2];
                            if (DS.Tables[0].Rows.Count > 0)
                            {
                                dsrr[0] = DS.Tables[0].Rows[0]["partyname"].ToString();
                                dsrr[1] = DS.Tables[0].Rows[0]["gstin"].ToString();
                            }


                            string retMsg = "";
                            // Picks the writer by document type. Sales and credit notes take the
                            // company name. Purchases and debit notes take dsrr and the flag "in".
                            // All of them get the edited and missingInvoice2 tables and the same
                            // output folder.
                            if (dataFrom.Trim().ToUpper() == "SALES".ToUpper())
                                retMsg = TE.makexml(ExFilepath, codeNo, _tccompany, mainDataSet.Tables["editedInvoice"], mainDataSet.Tables["missingInvoice2"], int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]));
                            else if (dataFrom.Trim().ToUpper() == "CreditNote".ToUpper())
                                retMsg = TE.makexml_DCnote(ExFilepath, codeNo, _tccompany, mainDataSet.Tables["editedInvoice"], mainDataSet.Tables["missingInvoice2"], int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]));
                            else if (dataFrom.Trim().ToLower() == "purchase")
                                retMsg = TE.CreateInvoice_XmlReturn(ExFilepath, codeNo, dsrr, mainDataSet.Tables["editedInvoice"], mainDataSet.Tables["missingInvoice2"], int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), "in");
                            else if (dataFrom.Trim().ToLower() == "debitnote")
                                retMsg = TE.CreateDCNote_XmlReturn(ExFilepath, codeNo, dsrr, mainDataSet.Tables["editedInvoice"], mainDataSet.Tables["missingInvoice2"], int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), "in");

                            // retMsg is replaced by the folder path message whatever the writer
                            // returned.
                            retMsg = "Push file path at " + ExFilepath;
                            // Backslashes are doubled before storing, so "C:\a\b" is kept as
                            // "C:\\a\\b".
                            Session["pushfpath"] = retMsg.Replace("\\", "\\\\");
                        }
                    }


            }
            catch
            {

            }
            // Reached only when the save succeeded; the reply does not say whether push files were
            // produced.
            json = "{\"status\":\"success\", \"data\":\"done\"}";

        }
        catch (Exception ex)
        {
            // Errors from parsing the body or from MarkTransfer end up here with a simplified
            // message.
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Builds and, if needed, creates the folder for modified-entry push files. The folder is split
    /// by year, codeNo and two-digit period.
    /// </summary>
    private string CreateTallyExDir()
    {

        // The period is padded to two digits so folders sort correctly. For example, period "4"
        // with year "2023" and codeNo "C1" maps "~/BrineVik/tallyFiles/2023/C1/04/ModifyEntries"
        // to a physical path.
        string _period = RequestParams["period"].ToString().PadLeft(2, '0');
        string TallyExDir = String.Format("~/BrineVik/tallyFiles/{0}/{1}/{2}/ModifyEntries", RequestParams["year"].ToString(), codeNo, _period);


        string pushFilepath = HttpContext.Current.Server.MapPath(TallyExDir);
        if (!Directory.Exists(pushFilepath))
            Directory.CreateDirectory(pushFilepath);
        return pushFilepath;
    }

    /// <summary>
    /// Returns the ledger/item mapping rows together with the return field list as one JSON object.
    /// Each table is keyed by its table name inside "data".
    /// </summary>
    private void LedgerItemMapping()
    {
        checkMendatoryValues(new string[] { "year", "period" });

        try
        {
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), ClientMaster.BranchId);
            DataTable table = handler.LedgerItemMapping();
            DataTable returnFields = handler.GetReturnFields();
            // The DataSet is named "RecordSet", and Newtonsoft writes each added table as a
            // property named after that table.
            DataSet set = new DataSet("RecordSet");
            set.Tables.Add(table);
            set.Tables.Add(returnFields);
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            // Null cells are written as JSON null rather than dropped, so every row keeps every
            // column key.
            settings.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(set, settings);
            json = "{\"status\":\"success\", \"data\": " + json + "}";
        }
        catch (Exception e)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Asks the handler to store the ledger item mappings; no request body or extra parameters are
    /// passed from here.
    /// </summary>
    private void saveLedgerMapping()
    {
        checkMendatoryValues(new string[] { "year", "period" });

        try
        {
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), ClientMaster.BranchId);
            handler.SaveLedgerItems();
            json = "{ \"status\":\"success\", \"data\":\"done\" }";
        }
        catch (Exception e)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\" }";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Updates one ledger mapping from the "ledger" value and the integer "Id" parameter. The
    /// handler is built without a branch id, and there is no try block, so a parse or update error
    /// leaves the method as an exception.
    /// </summary>
    private void updateLedgerItemDtl()
    {
        checkMendatoryValues(new string[] { "year", "period", "ledger" });

        ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]));
        handler.UpdateLedgerMapping(RequestParams["ledger"], int.Parse(RequestParams["Id"]));
        json = "{ \"status\":\"success\", \"data\":\"done\"}";
        WriteToEnd(json);
    }

    /// <summary>
    /// Reads a JSON body like {"dest":"..."} and clears stock item details for that destination.
    /// </summary>
    private void ClearStockItemDtlBulk()
    {
        checkMendatoryValues(new string[] { "year", "period" });

        try
        {
            string str = string.Empty;
            using (Stream s = Request.InputStream)
            {
                StreamReader sr = new StreamReader(s);
                str = sr.ReadToEnd();
            }
            // If the body has no "dest" key, the indexer yields null and ToString throws. That
            // lands in the catch as a "failed" reply.
            JToken obj2 = (JToken)JsonConvert.DeserializeObject(str);
            string destination = obj2["dest"].ToString();
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]));
            handler.ClearStockItemDetailBulk(destination);
            json = "{ \"status\":\"success\" }";
        }
        catch (Exception e)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Reads a JSON body with "src" and "dest" and bulk-updates stock item details from the source
    /// to the destination. Both keys must be present, or the call fails before reaching the
    /// handler.
    /// </summary>
    private void updateStockItemDtlBulk()
    {
        checkMendatoryValues(new string[] { "year", "period" });

        try
        {
            string str = string.Empty;
            using (Stream s = Request.InputStream)
            {
                StreamReader sr = new StreamReader(s);
                str = sr.ReadToEnd();
            }

            JToken obj2 = (JToken)JsonConvert.DeserializeObject(str);
            string source = obj2["src"].ToString();
            string destination = obj2["dest"].ToString();
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]));
            handler.UpdateStockItemDetailBulk(source, destination);
            json = "{ \"status\":\"success\" }";
        }
        catch (Exception e)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Loads or saves the two voucher number field settings for this codeNo, chosen by the
    /// "dispatch2" parameter. Values other than "load" and "save" run no SQL.
    /// </summary>
    private void VoucherNumberMapping()
    {
        checkMendatoryValues(new string[] { "year", "period" });

        try
        {
            GSTExtLib.Sql.SqlManager man = new GSTExtLib.Sql.SqlManager(GSTExtLib.DB.ID, int.Parse(RequestParams["year"]));

            string sql = String.Empty;
            // "load" returns the outward and inward fields as a single table.
            if (RequestParams["dispatch2"] == "load")
            {
                sql = String.Format(@"SELECT VOUCHERNOMAINFIELD_OUT, VOUCHERNOMAINFIELD_IN FROM syn_cd_tbl_gst_pinfo WHERE CodeNo = '{0}';", codeNo);
                DataSet ds = man.ExecuteDataSet(sql, CommandType.Text, null, null);
                // The table is renamed so the JSON reply nests the rows under "data.table".
                ds.Tables[0].TableName = "table";
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(ds, settings);
                json = "{ \"status\":\"success\", \"data\": " + json + " }";
            }
            else if (RequestParams["dispatch2"] == "save")
            {
                // A missing parameter becomes an empty string, and single quotes are doubled
                // because the values are pasted into the SQL text. For example, O'Neil becomes
                // O''Neil.
                string _sales = (RequestParams["sales"] ?? "").Replace("'", "''");
                string _purchase = (RequestParams["purchase"] ?? "").Replace("'", "''");

                sql = String.Format(@"UPDATE syn_cd_tbl_gst_pinfo SET VOUCHERNOMAINFIELD_OUT = '{1}', VOUCHERNOMAINFIELD_IN = '{2}' WHERE CodeNo = '{0}';", codeNo, _sales, _purchase);
                man.ExecuteNonQuery(sql, CommandType.Text, null, null);
                json = "{ \"status\":\"success\", \"data\":\"done\" }";
            }
        }
        catch (Exception e)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(e.Message) + "\" }";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Updates one cell of a stock item row. "srcCell" is the grid column number, which selects
    /// both the database column and the request parameter that holds the new value. Cells 2 through
    /// 10 are mapped.
    /// </summary>
    private void updateStockItemDtl()
    {
        checkMendatoryValues(new string[] { "year", "period", "autoid", "srcCell" });

        try
        {
            string col = "";
            string val = "";
            switch (RequestParams["srcCell"])
            {
                case "2":
                    col = "HSN_SA_Code";
                    val = RequestParams["code"];
                    break;
                case "3":
                    col = "Goods_Service";
                    val = RequestParams["type"];
                    break;
                case "4":
                    col = "IGST_Rate";
                    val = RequestParams["irt"];
                    break;
                case "5":
                    col = "CGST_Rate";
                    val = RequestParams["crt"];
                    break;
                case "6":
                    col = "SGST_Rate";
                    val = RequestParams["srt"];
                    break;
                case "7":
                    col = "CESS_Rate";
                    val = RequestParams["csrt"];
                    break;
                case "8":
                    col = "txty";
                    val = RequestParams["txty"];
                    break;
                case "9":
                    // An empty applfrom leaves val as "", so the update clears the ApplicableFrom
                    // column.
                    col = "ApplicableFrom";
                    if (String.IsNullOrEmpty(RequestParams["applfrom"]))
                        break;

                    // The date arrives day first. For example, "05/07/2023" splits into day 5,
                    // month 7 and year 2023 and is stored as "05-Jul-2023".
                    string[] arr = RequestParams["applfrom"].Split('/');
                    val = new DateTime(int.Parse(arr[2]), int.Parse(arr[1]), int.Parse(arr[0])).ToString("dd-MMM-yyyy");
                    break;
                case "10":
                    // The checkbox text is turned into a bit: "True" or "true" give "1", and
                    // anything else gives "0".
                    col = "itcint";
                    val = RequestParams["itcint"].ToLower() == "true" ? "1" : "0";
                    break;
                default:
                    json = "{ \"status\":\"success\", \"data\":\"done\"}";
                    WriteToEnd(json);
                    break;
            }
            string res = String.Empty;

            // The client sends the literal text "null" for an empty cell; it is stored as an empty
            // value.
            if (val == "null") val = "";
            int p = 0;
            // A period that is not a number, or is 0, is replaced by 13 before the handler is
            // built.
            int.TryParse(RequestParams["period"].ToString(), out p);
            if (p == 0) p = 13;

            ImportExportHandler imh = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), p, ClientMaster.BranchId);
            res = imh.UpdateStockItemDetail(int.Parse(RequestParams["autoid"]), col, val.Trim());

            // Changing the IGST cell also rewrites CGST and SGST from "crt" and "srt", mapping
            // "null" to empty. The reply then carries the result of the last update.
            if (RequestParams["srcCell"] == "4")
            {
                res = imh.UpdateStockItemDetail(int.Parse(RequestParams["autoid"]), "CGST_Rate", RequestParams["crt"].ToString().Trim() == "null" ? "" : RequestParams["crt"].ToString().Trim());
                res = imh.UpdateStockItemDetail(int.Parse(RequestParams["autoid"]), "SGST_Rate", RequestParams["srt"].ToString().Trim() == "null" ? "" : RequestParams["srt"].ToString().Trim());
            }

            json = "{ \"status\":\"success\", \"data\":\"" + res + "\"}";
        }
        catch (Exception e)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Returns the stock item mapping table. An empty table gives the status "continue" with no
    /// data, so the client can move past this step.
    /// </summary>
    private void stockItemMapping()
    {
        checkMendatoryValues(new string[] { "year", "period" });

        try
        {
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), ClientMaster.BranchId);
            DataTable tbl = handler.StockItemMapping();
            if (tbl.Rows.Count == 0)
            {
                json = "{\"status\":\"continue\"}";
            }
            else
            {
                DataSet ds = new DataSet();
                ds.Tables.Add(tbl);
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(ds, settings);
                json = "{\"status\":\"success\", \"data\": " + json + "}";
            }
        }
        catch (Exception e)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Runs the primary group mapping on the handler and reports "done". The uploaded files
    /// collection is read but not passed on.
    /// </summary>
    private void processPrimaryGroupMapping()
    {
        checkMendatoryValues(new string[] { "year", "period" });

        try
        {
            HttpFileCollection files = Request.Files;
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]));
            handler.PrimaryGroupMapping();
            json = "{\"status\":\"success\", \"data\": \"done\"}";
        }
        catch (Exception err)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + err.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Saves an uploaded file under the folder the handler makes for the request's CodeNo. An
    /// existing file with the same name is replaced, and the reply is the plain text "done".
    /// </summary>
    private void processDirectImport()
    {
        checkMendatoryValues(new string[] { "year", "period" });

        HttpFileCollection files = Request.Files;
        ImportExportHandler handler = new ImportExportHandler(RequestParams["CodeNo"], int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]));
        string tallyDir = handler.CreateTallyDirectory();
        // A trailing separator is appended so the prefix test below cannot match a sibling folder.
        // Without it, "...\tally2\x" would pass for the base "...\tally".
        string baseDir = Path.GetFullPath(tallyDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fname = Path.GetFullPath(Path.Combine(tallyDir, RequestParams["FileName"]));
        // After full path resolution, a FileName such as "..\other.xml" points outside the base
        // folder and is refused. The exception leaves the method, since there is no try block
        // here.
        if (!fname.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException("Invalid file name.");

        // The old copy is deleted first so that SaveAs always writes a fresh file.
        if (File.Exists(fname)) File.Delete(fname);

        Request.Files[0].SaveAs(fname);
        WriteToEnd("done");
    }

    /// <summary>
    /// Applies renamed voucher types posted as a JSON object of original name to new value, then
    /// reprocesses earlier period invoices. On success it points the client to "ledgermapping.htm".
    /// </summary>
    private void VoucherTypesMappingUpdate()
    {
        try
        {
            string str = string.Empty;
            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                str = sr.ReadToEnd();
            }

            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), ClientMaster.BranchId);

            // For an empty body no renames are made, but the earlier period invoice processing
            // below still runs.
            if (!String.IsNullOrEmpty(str.Trim()))
            {
                string sql = String.Empty;
                JObject parent = JsonConvert.DeserializeObject<JObject>(str);

                JEnumerable<JToken> c = parent.Children();
                foreach (JToken item in c)
                {
                    JProperty cJson = (JProperty)item;
                    string name = cJson.Name;
                    // Each property value must be a string; the cast yields null for a JSON null,
                    // and Contains then throws into the catch.
                    string val = (string)cJson.Value;
                    // A value of the form "new^old" is skipped when both halves match. For
                    // example, "Sales^Sales" is skipped, while "Retail^Sales" keeps "Retail" as
                    // the new name.
                    if (val.Contains("^"))
                    {
                        string[] arr = val.Split('^');
                        if (arr[0] == arr[1]) continue;
                        val = arr[0];
                    }

                    // Quotes are doubled in both the new and the original name because they are
                    // inlined into the SQL text. The client, year, period and branch stay as SQL
                    // parameters.
                    val = val.Replace("'", "''");
                    name = name.Replace("'", "''");

                    // Each rename updates the vouchers, inventory and ledgers tables, so all three
                    // keep the same voucher type name for matching original names.
                    sql += String.Format("UPDATE [tempdb].[dbo].[tbl_gst_tally_vouchers] SET VOUCHERTYPENAME = '{0}' WHERE VOUCHERTYPENAME_ORG = '{1}' AND Client_Id=@codeNo AND FinYear=@finyear AND Period=@period AND BranchId=@BranchId;", val, name);
                    sql += String.Format("UPDATE [tempdb].[dbo].[tbl_gst_tally_inventory] SET VOUCHERTYPENAME = '{0}' WHERE VOUCHERTYPENAME_ORG = '{1}' AND Client_Id=@codeNo AND FinYear=@finyear AND Period=@period AND BranchId=@BranchId;", val, name);
                    sql += String.Format("UPDATE [tempdb].[dbo].[tbl_gst_tally_ledgers] SET VOUCHERTYPENAME = '{0}' WHERE VOUCHERTYPENAME_ORG = '{1}' AND Client_Id=@codeNo AND FinYear=@finyear AND Period=@period AND BranchId=@BranchId;", val, name);
                }
                // The batched statements run as one call, and only when at least one rename
                // survived. The party list and service list are refreshed after the voucher types
                // change.
                if (!String.IsNullOrEmpty(sql))
                {
                    handler.UpdateVoucherTypes(sql);
                    handler.UpdatePartyList();
                    handler.GetServiceList();
                }
            }

            // Runs whether or not any voucher type changed.
            handler.ProcessEarlierPeriodInvoices();

            json = "{\"status\":\"success\", \"data\": \"ledgermapping.htm\"}";
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\": \"" + e.Message + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Applies the stored party mapping through the handler and reports "done" or the error
    /// message.
    /// </summary>
    private void ApplyPartyMapping()
    {
        try
        {
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), ClientMaster.BranchId);
            handler.ApplyPartyMapping();
            json = "{\"status\":\"success\", \"data\": \"done\"}";
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\": \"" + e.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Applies the service mapping, with "dispatch2" passed through as the mode.
    /// </summary>
    private void ApplyServiceMapping()
    {
        try
        {
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), ClientMaster.BranchId);
            handler.ApplyServiceMapping(RequestParams["dispatch2"]);
            json = "{\"status\":\"success\", \"data\": \"done\"}";
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\": \"" + e.Message + "\"}";
        }
        // The finished JSON reply, whether success or failure, is passed through
        // SimplifyExceptionMessage before it is written.
        WriteToEnd(GstComFun.SimplifyExceptionMessage(json));
    }

    /// <summary>
    /// Saves GSTIN, type and state for one unmapped party, identified by "autoId".
    /// </summary>
    private void UpdatePartyMapping()
    {
        // A non-numeric or zero period becomes 13, as in the other mapping screens below.
        int p = 0;
        int.TryParse(RequestParams["period"].ToString(), out p);
        if (p == 0) p = 13;

        try
        {
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), p, ClientMaster.BranchId);
            handler.UpdateUnmappedParty(RequestParams["gstin"], RequestParams["type"], RequestParams["state"], int.Parse(RequestParams["autoId"]));
            json = "{\"status\":\"success\", \"data\": \"done\"}";
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\": \"" + e.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Saves one unmapped service row from "tick", "name", "dispatch2" and "type"; the handler is
    /// built without a branch id.
    /// </summary>
    private void UpdateServiceMapping()
    {
        int p = 0;
        int.TryParse(RequestParams["period"].ToString(), out p);
        if (p == 0) p = 13;

        try
        {
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), p);
            handler.UpdateUnmappedService(RequestParams["tick"], RequestParams["name"], RequestParams["dispatch2"], RequestParams["type"]);
            json = "{\"status\":\"success\", \"data\": \"done\"}";
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\": \"" + e.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Returns the journal list as a bare JSON array under "data", because a single DataTable is
    /// serialized rather than a DataSet.
    /// </summary>
    private void JournalMapping()
    {
        int p = 0;
        int.TryParse(RequestParams["period"].ToString(), out p);
        if (p == 0) p = 13;

        try
        {
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), p, ClientMaster.BranchId);
            DataTable tbl = handler.GetJournalList();
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tbl, settings);
            json = "{\"status\":\"success\", \"data\": " + json + "}";
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\": \"" + e.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Returns the service list and, in "Stock", whether a stock book exists.
    /// </summary>
    private void ServiceMapping()
    {
        int p = 0;
        int.TryParse(RequestParams["period"].ToString(), out p);
        if (p == 0) p = 13;

        try
        {
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), p, ClientMaster.BranchId);
            DataTable tbl = handler.GetServiceList();
            bool sflag = handler.IsStockBookExists();

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tbl, settings);
            // "Stock" is "Y" or "N", so the client gets a string rather than a JSON boolean.
            json = "{\"status\":\"success\", \"Stock\": \"" + (sflag ? "Y" : "N") + "\", \"data\": " + json + "}";
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\": \"" + e.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Returns the unmapped parties as a JSON array; failure messages are simplified before they
    /// are sent.
    /// </summary>
    private void PartyMapping()
    {
        int p = 0;
        int.TryParse(RequestParams["period"].ToString(), out p);
        if (p == 0) p = 13;

        try
        {
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), p, ClientMaster.BranchId);
            DataTable tbl = handler.GetUnmappedParty();

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tbl, settings);
            json = "{\"status\":\"success\", \"data\": " + json + "}";
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(e.Message) + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Returns the voucher types that need mapping, as a JSON array, for the screen whose changes
    /// VoucherTypesMappingUpdate saves.
    /// </summary>
    private void VoucherTypesMapping()
    {
        try
        {
            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), ClientMaster.BranchId);
            DataTable tbl = handler.GetOtherVoucherTypes();

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tbl, settings);
            json = "{\"status\":\"success\", \"data\": " + json + "}";
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\": \"" + e.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Runs one step of the payment voucher processing, chosen by "subdispatch" from "step1" to
    /// "step5". It writes back only the message produced by that step. An unknown step leaves the
    /// message empty.
    /// </summary>
    private void processPaymentVoucherFile()
    {
        int o = 0;
        // branchid is normalized in RequestParams itself: a missing value becomes "0", and a
        // non-numeric one also becomes "0" through TryParse. For example, "abc" becomes "0" and
        // "3" stays "3".
        if (RequestParams["branchid"] == null)
            RequestParams.Add("branchid", "0");

        int.TryParse(RequestParams["branchid"].ToString(), out o);
        RequestParams["branchid"] = o.ToString();

        // Months 1 to 3 fall in the year after "year", and months 4 to 12 in "year" itself. With
        // year 2023, pchfrom 2 gives 1 Feb 2024, while pchfrom 4 gives 1 Apr 2023.
        DateTime pchfrom = new DateTime(int.Parse(RequestParams["pchfrom"]) < 4 ? int.Parse(RequestParams["year"]) + 1 : int.Parse(RequestParams["year"]), int.Parse(RequestParams["pchfrom"]), 1);
        DateTime pchupto = new DateTime(int.Parse(RequestParams["pchupto"]) < 4 ? int.Parse(RequestParams["year"]) + 1 : int.Parse(RequestParams["year"]), int.Parse(RequestParams["pchupto"]), 1);
        // Moves the end date to the last day of its month. For example, 1 Mar 2024 becomes 31 Mar
        // 2024, so the range covers the whole final month.
        pchupto = pchupto.AddMonths(1).AddDays(-1);

        ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), int.Parse(RequestParams["branchid"]));
        string msg = string.Empty;

        // Steps 2 and 3 use the purchase date range. The other steps only take the message out
        // parameter.
        switch (RequestParams["subdispatch"])
        {
            case "step1": handler.ProcessPaymentVoucherFile(out msg); break;
            case "step2": handler.ProcessPurchaseVouchers(pchfrom, pchupto, out msg); break;
            case "step3": handler.ProcessNotes(pchfrom, pchupto, out msg); break;
            case "step4": handler.ProcessAmendmentEntries(out msg); break;
            case "step5": handler.ProcessPendingPayments(out msg); break;
        }

        WriteToEnd(msg);
    }

    /// <summary>
    /// Imports payment vouchers, either from archives already placed in the tally folder (direct)
    /// or from the uploaded "pay_file". On success the reply names the page
    /// "PaymentVoucherDisplay.htm" rather than data.
    /// </summary>
    private void processPaymentImport(bool direct)
    {
        checkMendatoryValues(new string[] { "year", "period" });

        try
        {
            int o = 0;
            if (RequestParams["branchid"] == null)
                RequestParams.Add("branchid", "0");

            int.TryParse(RequestParams["branchid"].ToString(), out o);
            RequestParams["branchid"] = o.ToString();

            ImportExportHandler handler = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), int.Parse(RequestParams["branchid"]));

            // The direct path clears earlier extracted XML files before unpacking, so files from a
            // previous run are not read again with the new ones.
            if (direct)
            {
                string tallyDir = handler.CreateTallyDirectory();
                handler.DeleteFiles(tallyDir, "payment_*.xml");
                handler.DeleteFiles(tallyDir, "VoucherTypes.xml");
                // Any non-empty "protected" flag makes the extraction use the library's zip
                // password; otherwise the archives are opened without one.
                if (!String.IsNullOrEmpty(RequestParams["protected"]))
                    handler.ExtractZipFiles(tallyDir, GSTExtLib.Utility.Util.ZIP_PASSWORD);
                else
                    handler.ExtractZipFiles(tallyDir);
                // The archives are removed after extraction, leaving only the XML files for the
                // import call. That call gets no upload and the flag true.
                handler.DeleteFiles(tallyDir, "payment_*.zip");
                handler.DeleteFiles(tallyDir, "VoucherTypes.zip");
                handler.ProcessPaymentVoucherImport(null, true);
            }
            else
            {
                // The non-direct path hands the posted file named "pay_file" to the handler with
                // the flag false.
                HttpFileCollection files = Request.Files;
                handler.ProcessPaymentVoucherImport(files["pay_file"], false);
            }

            json = "{ \"status\":\"success\", \"page\": \"PaymentVoucherDisplay.htm\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }
}
