/*
 * Serves page actions that move imported invoice and advance-receipt data into GST tables, and
 * answers each with a JSON string built by concatenation, whose status is success, failed or
 * continue. Most actions read year, period and other keys from RequestParams, check required keys
 * with checkMendatoryValues, build an ImportExportHandler or ClsXLimport for codeNo, year and
 * period, and rename the returned DataSet tables so the serialized JSON has fixed keys.
 * createMismatch maps the isFor value to a one-letter source code. It then either clears data for
 * an already filed return, returns the mismatch tables, or names the next page when there are
 * none. FinaliseTransfer performs the transfer and clears session keys for the push path and
 * branch transfers. Each action catches its own errors and reports them in the JSON instead of
 * throwing.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.Script.Serialization;
using GstReporting;
using Newtonsoft.Json;
using GSTExtLib;
using GSTExtLib.GST;
using EvraNia;
using EvraNia.CommFunctions;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json.Linq;
using Gst_XLimport;

public partial class BrineVik_ImportExport : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Reports whether a filing record exists for the requested form number in this code, year and
    /// period. data is "Y" when GetFilingInfo returns an object and "N" when it returns null. A
    /// non-numeric year or period fails int.Parse inside the try and comes back as a failed status.
    /// </summary>
    void Chkfilestatus()
    {
        checkMendatoryValues(new string[] { "year", "period", "formno" });

        try
        {
            FilingDetail filing = null;
            ImportExportHandler imp = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]));
            filing = imp.GetFilingInfo(RequestParams["formno"].ToString());

            if (filing == null) json = "{ \"status\":\"success\", \"data\": \"N\" }"; else json = "{ \"status\":\"success\", \"data\": \"Y\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Clears the mapping for one code, year, period and branch through ClearTallyMapping, and
    /// answers done on success.
    /// </summary>
    void ClearMapping()
    {
        checkMendatoryValues(new string[] { "year", "period" });
        // A period sent as the literal text null is replaced by 13 and written back into
        // RequestParams, so the parse below gets a number instead of failing.
        if (RequestParams["period"].ToString() == "null") RequestParams["period"] = "13";
        try
        {
            // branchid is parsed here but is not among the keys checked above, so a missing or
            // non-numeric value surfaces through the catch as a failed status.
            ImportExportHandler imp = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), int.Parse(RequestParams["branchid"]));
            imp.ClearTallyMapping();

            json = "{ \"status\":\"success\", \"data\": \"done\" }";

        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Asks ClsXLimport to place advance data for this code, year and period into temporary
    /// storage, and reports only success or failure without returning data.
    /// </summary>
    void SetDataInTemp()
    {
        checkMendatoryValues(new string[] { "year" });

        try
        {
            // period is not among the checked keys; if it is missing or not numeric, the
            // conversion throws and the catch reports failure.
            int period = System.Convert.ToInt32(RequestParams["period"].ToString());
            int year = System.Convert.ToInt32(RequestParams["year"].ToString());
            ClsXLimport objAdv = new ClsXLimport();
            objAdv.setTallyAdvanceInTemp(codeNo, year,period);

            json = "{ \"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            // Here the raw exception message goes into data, not the text from
            // SimplifyExceptionMessage used by other actions.
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Loads the advance-received rows of one record (autoid) for the code, year and period. The
    /// DataSet from getTallyAdvanceReceived must hold at least two tables. They are renamed
    /// swoiItem and Total, so the payload looks like {"swoiItem":[...],"Total":[...]}. Fewer tables
    /// throw, and the catch reports that as failed.
    /// </summary>
    void AdvanceReceivedLoad()
    {
        checkMendatoryValues(new string[] { "year" });

        try
        {
            int period = System.Convert.ToInt32(RequestParams["period"].ToString());
            int year = System.Convert.ToInt32(RequestParams["year"].ToString());
            int autoid = System.Convert.ToInt32(RequestParams["autoid"].ToString());
            ClsXLimport objAdv = new ClsXLimport();

            DataSet dset = objAdv.getTallyAdvanceReceived(codeNo, year, period, autoid);
            dset.Tables[0].TableName = "swoiItem";
            dset.Tables[1].TableName = "Total";

            // NullValueHandling.Include keeps null cells as JSON null, so every row object carries
            // every column key.
            json = JsonConvert.SerializeObject(dset, new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Include
            });

            // The serialized DataSet is spliced in as raw text, so data holds a JSON object rather
            // than a quoted string.
            json = "{ \"status\":\"success\", \"data\": " + json + " }";


        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);

    }

    /// <summary>
    /// Returns the string form of a top-level property of the posted JSON, or null when the key is
    /// absent. JObject.Property matches the key exactly, so the client must send these names with
    /// the same case.
    /// </summary>
    string JsV(JObject jsnP, string KeyField)
    {
        return jsnP.Property(KeyField) == null ? null : jsnP.Property(KeyField).Value.ToString();
    }

    /// <summary>
    /// Saves one advance-received row posted as a JSON body instead of through RequestParams. The
    /// reply echoes the client's grid row index together with the id that SaveAdvanceReceived
    /// returns, so the client can tie the saved id to its row.
    /// </summary>
    void SaveAdvanceDetail()
    {
        string q = string.Empty;
        // The whole request body is read as text before parsing; it must be a JSON object whose
        // keys are read through JsV.
        using (StreamReader reader = new StreamReader(Request.InputStream))
        {
            q = reader.ReadToEnd();
        }

        JObject jsnP = (JObject)JsonConvert.DeserializeObject(q);

        int rowidx = 0;

        // rowidx stays 0 when grd_row is not a valid integer.
        int.TryParse(JsV(jsnP, "grd_row").ToString(), out rowidx);
        string period = JsV(jsnP, "period");
        {
            try
            {
                int year; int.TryParse(JsV(jsnP, "year"), out year);
                period = JsV(jsnP, "period");

                // autoid defaults to 0 when the key is absent or not numeric, and is replaced by
                // the value SaveAdvanceReceived returns.
                int autoid = 0; if (JsV(jsnP, "autoid") != null) int.TryParse(JsV(jsnP, "autoid"), out autoid);
                // Every amount and rate uses TryParse, so a missing or malformed value is saved as
                // 0 instead of failing. For example, txval "abc" becomes 0. year behaves the same
                // way, while period stays as the posted text.
                decimal txval; decimal.TryParse(JsV(jsnP, "txval"), out txval);
                decimal irt; decimal.TryParse(JsV(jsnP, "irt"), out irt);
                decimal iamt; decimal.TryParse(JsV(jsnP, "iamt"), out iamt);
                decimal crt; decimal.TryParse(JsV(jsnP, "crt"), out crt);
                decimal camt; decimal.TryParse(JsV(jsnP, "camt"), out camt);
                decimal srt; decimal.TryParse(JsV(jsnP, "srt"), out srt);
                decimal samt; decimal.TryParse(JsV(jsnP, "samt"), out samt);
                string hsn_sc = JsV(jsnP, "hsn_sc"); string desc = JsV(jsnP, "desc");
                string dealerName = JsV(jsnP, "rec_name");
                string gstn = JsV(jsnP, "GSTIN");
                string stateName = JsV(jsnP, "stateName");
                // Document number and date are passed on as raw strings, with no date parsing
                // here.
                string bvnum = JsV(jsnP, "DocNo"); string bvdt = JsV(jsnP, "DocDate");
                decimal cRt; decimal.TryParse(JsV(jsnP, "CessRate"), out cRt);
                decimal csAmt; decimal.TryParse(JsV(jsnP, "CessAmt"), out csAmt);

                ClsXLimport item = new ClsXLimport();
                autoid = item.SaveAdvanceReceived(year, period, codeNo, autoid, hsn_sc, txval, irt, iamt, crt, camt, srt, samt, desc, cRt, csAmt, dealerName, stateName, gstn, bvnum, bvdt);

                // Both values are sent as JSON strings, for example {"status":"success",
                // "rowIndex":"3", "autoId": "57"}.
                json = "{\"status\":\"success\", \"rowIndex\":\"" + rowidx.ToString() + "\", \"autoId\": \"" + autoid + "\"}";
            }
            catch (Exception ex)
            {
                json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Returns the advance receipts for the code, year and period from getTallyAdvRed. Only the
    /// first table is renamed, to tblReceipt; any further tables keep their default names in the
    /// JSON.
    /// </summary>
    void getTallyAdvanceRec()
    {
        checkMendatoryValues(new string[] { "year" });

        try
        {
            int period = System.Convert.ToInt32(RequestParams["period"].ToString());
            int year = System.Convert.ToInt32(RequestParams["year"].ToString());
            ClsXLimport objAdv = new ClsXLimport();

            DataSet dset = objAdv.getTallyAdvRed(codeNo, year, period);
            dset.Tables[0].TableName = "tblReceipt";
            json = JsonConvert.SerializeObject(dset, new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Include
            });

            json = "{ \"status\":\"success\", \"data\": " + json + " }";


        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);

    }

    /// <summary>
    /// Loads the details of one advance receipt by autoid and year. Neither codeNo nor a
    /// checkMendatoryValues call is involved, so a missing key fails inside the try. The three
    /// expected tables are renamed recsupDtl, tallyAc and tallyBalance, and fewer than three throw
    /// into the catch.
    /// </summary>
    void getAdvRecDetails()
    {
        try
        {
            int year = System.Convert.ToInt32(RequestParams["year"].ToString());
            int autoid = System.Convert.ToInt32(RequestParams["autoid"].ToString());

            ClsXLimport objAdv = new ClsXLimport();

            DataSet dset = objAdv.getAdvRecDetails(autoid, year);
            dset.Tables[0].TableName = "recsupDtl";
            dset.Tables[1].TableName = "tallyAc";
            dset.Tables[2].TableName = "tallyBalance";
            json = JsonConvert.SerializeObject(dset, new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Include
            });

            json = "{ \"status\":\"success\", \"data\": " + json + " }";


        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);


    }

    /// <summary>
    /// Deletes each file in ~/BrineVik/excelFiles whose name contains codeNo anywhere. The pattern
    /// is a substring match, so codeNo 1204 matches *1204*.*, which covers both imp_1204.xlsx and a
    /// name holding 51204. Every error is swallowed, and nothing is written to the response.
    /// </summary>
    void deleteXL_Files()
    {
        string cno = "";
        try
        {
            cno = codeNo;
            string sFolder = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (Directory.Exists(sFolder))
            {
                string findFile = "*" + cno + "*.*";

                foreach (string aFile in Directory.GetFiles(sFolder, findFile))
                {
                    File.Delete(aFile);
                }
            }

        }
        catch
        {

        }
    }

    /// <summary>
    /// Decides what the mismatch step returns for one document type. If the matching return is
    /// already filed and the source is not J, it deletes this period's imported rows for that
    /// direction and answers continue with the next page. Otherwise it fetches the mismatch tables
    /// and returns them, or, when every table is empty, answers continue with a next page chosen by
    /// source and type.
    /// </summary>
    void createMismatch()
    {
        GC.Collect();
        checkMendatoryValues(new string[] { "year", "period", "supplytype", "type", "isFor" });

        try
        {
            // isFor maps to a one-letter source: XLImp to E, json to J, Busy to B, eway to W, i to
            // I, and anything else to T. The later ifs override the T set by the else. The first
            // three comparisons are case-sensitive, while eway and i are matched in any case.
            string source = "";
            if (RequestParams["isFor"].ToString() == "XLImp") { source = "E"; }
            else if (RequestParams["isFor"].ToString() == "json") { source = "J"; }
            else {source = "T"; };

            if (RequestParams["isFor"].ToString() == "Busy") source = "B";
            if(RequestParams["isFor"].ToString().ToLower() == "eway") source = "W";
            if (RequestParams["isFor"].ToString().ToLower() == "i") source = "I";



            ImportExportHandler imp = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), ClientMaster.BranchId);
            // type is lowercased only for this choice; each switch further down lowercases it
            // again itself.
            string validationKey = RequestParams["type"].ToLower();
            bool alreadyFiled = false;

            if (validationKey == "sales" || validationKey == "creditnote")
            {
                // Progress lines go to the log file at path1 with a timestamp. A failing write
                // throws, and the catch turns it into a failed response.
                System.IO.File.AppendAllText(path1, "Now checking return filed or not  " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

                // To manage for 3.1 filed - not allowed to
                // refile sales in GSTR1
                FilingDetail gstr1 = imp.GetFilingInfo("GSTR1");
                // A filing record for GSTR1 means sales for the period are filed. Source J skips
                // this check and always goes on to build mismatch data.
                if (gstr1 != null && source != "J")
                {
                    // Setting alreadyFiled keeps the mismatch build below from running for this
                    // request.
                    alreadyFiled = true;
                    // (6b) sales invoice/debit/credit
                    string qSaves = "DELETE FROM tbl_gst_ListOfInvoice WHERE CodeNo=@codeno AND Period=@period AND BranchId=@BranchId AND ([type] = 'Sales' Or ([type] Like '%Note%' And [supply_type]='Out'));"
                        + "DELETE FROM tbl_gst_ListOfInvoiceItem WHERE CodeNo = @codeno AND Period=@period AND BranchId=@BranchId AND ([type] = 'Sales' Or ([type] Like '%Note%' And [supply_type]='Out'));";
                    // The two deletes remove sales rows and outward notes (type containing Note
                    // with supply_type Out) from both invoice tables for this code, period and
                    // branch, on the connection for the requested year.
                    GSTExtLib.Sql.SqlManager objSave = new GSTExtLib.Sql.SqlManager(int.Parse(RequestParams["year"]));
                    objSave.ExecuteNonQuery(qSaves, CommandType.Text, "@codeno~@period~@BranchId",
                        new object[] { codeNo, int.Parse(RequestParams["period"]), ClientMaster.BranchId });

                    // Ids of outward credit and debit note vouchers are first captured in
                    // #NOTE_REMOVE. Vouchers, ledgers and inventory rows in tempdb are then
                    // deleted by joining on that list. Because ledger and inventory rows match
                    // through the temp table rather than the voucher table, deleting vouchers
                    // first still leaves their ids available.
                    qSaves = "Select Voucher_id Into #NOTE_REMOVE From [tempdb].[dbo].[tbl_gst_tally_vouchers] ";
                    qSaves += "Where Client_Id=@codeno And Period=@period And FinYear=@year ";
                    qSaves += "And Supply_Type='Out' And VOUCHERTYPENAME IN('Credit Note','Debit Note');";
                    qSaves += "Delete Vch From [tempdb].[dbo].[tbl_gst_tally_vouchers] Vch Join #NOTE_REMOVE List On Vch.Voucher_id = List.Voucher_id Where Vch.Client_Id=@codeno And Vch.Period=@period And Vch.FinYear=@year;";
                    qSaves += "Delete Led From [tempdb].[dbo].[tbl_gst_tally_ledgers] Led Join #NOTE_REMOVE List On Led.Voucher_id = List.Voucher_id Where Led.Client_Id=@codeno And Led.Period=@period And Led.FinYear=@year;";
                    qSaves += "Delete Inv From [tempdb].[dbo].[tbl_gst_tally_inventory] Inv Join #NOTE_REMOVE List On Inv.Voucher_id = List.Voucher_id Where Inv.Client_Id=@codeno And Inv.Period=@period And Inv.FinYear=@year;";
                    objSave.ExecuteNonQuery(qSaves, CommandType.Text, "@codeno~@period~@year~@BranchId",
                        new object[] { codeNo, int.Parse(RequestParams["period"]), int.Parse(RequestParams["year"]), ClientMaster.BranchId });

                    // After the filed-sales cleanup, E continues to debitnote and every other
                    // source to Purchase.
                    if (source == "E")
                        json = "{ \"status\":\"continue\", \"url\":\"debitnote\" }";
                    else
                        json = "{ \"status\":\"continue\", \"url\":\"Purchase\" }";

                    // For T, CreateMismatch is also run for inward credit notes. Its returned
                    // DataSet is not used, and the response stays the continue answer set above.
                    if (source == "T")
                        imp.CreateMismatch("in", "creditnote", "T");
                }
            }
            else if (validationKey == "purchase" || validationKey == "debitnote")
            {
                // Mirrors the sales branch for the inward side using the GSTR2 filing, with no
                // tempdb cleanup. E continues to creditnote and other sources to finalise.
                FilingDetail gstr2 = imp.GetFilingInfo("GSTR2");
                // To manage for 3.2 filed - not allowed to
                // refile purchase in GSTR2
                if (gstr2 != null && source != "J")
                {
                    alreadyFiled = true;
                    // (6b) purchase/debit/credit
                    string qSaves = "DELETE FROM tbl_gst_ListOfInvoice WHERE CodeNo=@codeno AND Period=@period AND BranchId=@BranchId AND ([type] = 'Purchase' Or ([type] Like '%Note%' And [supply_type]='In'));"
                        + "DELETE FROM tbl_gst_ListOfInvoiceItem WHERE CodeNo=@codeno AND Period=@period AND BranchId=@BranchId AND ([type] = 'Purchase' Or ([type] Like '%Note%' And [supply_type]='In'));";

                    GSTExtLib.Sql.SqlManager objSave = new GSTExtLib.Sql.SqlManager(int.Parse(RequestParams["year"]));
                    objSave.ExecuteNonQuery(qSaves, CommandType.Text, "@codeno~@period~@BranchId",
                        new object[] { codeNo, int.Parse(RequestParams["period"]), ClientMaster.BranchId });

                    if (source == "E")
                        json = "{ \"status\":\"continue\", \"url\":\"creditnote\" }";
                    else
                        json = "{ \"status\":\"continue\", \"url\":\"finalise\" }";
                }
            }

            if (!alreadyFiled)
            {
                System.IO.File.AppendAllText(path1, "If not filed then creating match mismatch screeen  " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);
                DataSet ds;

                // J reads mismatch data through CreateMismatchjson; every other source uses
                // CreateMismatch with supplytype, type and source.
                if (source == "J")
                    ds = imp.CreateMismatchjson(RequestParams["supplytype"], RequestParams["type"], source);
                else ds = imp.CreateMismatch(RequestParams["supplytype"], RequestParams["type"], source);

                System.IO.File.AppendAllText(path1, "match mismatch screeen data getted from sql  " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

                // Rows are counted across all tables, so a single row in any table returns the
                // full data instead of a next-page answer.
                int recordcount = 0;
                foreach (DataTable dtrecs in ds.Tables)
                    recordcount += dtrecs.Rows.Count;
                if (recordcount == 0)
                {
                    string goto1 = string.Empty;
                    if (source == "E")
                    {
                        // For E, the order depends on the year being 2022 or later and a debug.txt
                        // file existing beside the page. With both, the chain is sales,
                        // creditnote, purchase, debitnote, finalise. Otherwise sales goes to
                        // creditnote, purchase to debitnote, and both notes to MisMatchAdvance.
                        if (int.Parse(RequestParams["year"]) >= 2022 && System.IO.File.Exists(Server.MapPath("debug.txt")))
                        {
                            switch (RequestParams["type"].ToLower())
                            {
                                case "sales":
                                    goto1 = "creditnote";
                                    break;
                                case "creditnote":
                                    goto1 = "purchase";
                                    break;
                                case "purchase":
                                    goto1 = "debitnote";
                                    break;
                                case "debitnote":
                                    goto1 = "finalise";
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            switch (RequestParams["type"].ToLower())
                            {
                                case "sales":
                                    goto1 = "creditnote";
                                    break;
                                case "purchase":
                                    goto1 = "debitnote";
                                    break;
                                case "creditnote":
                                    goto1 = "MisMatchAdvance";
                                    break;
                                case "debitnote":
                                    goto1 = "MisMatchAdvance";
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else if (source == "B" && RequestParams["processType"].ToString().ToLower() != "common".ToLower())
                    {

                        switch (RequestParams["type"].ToLower())
                        {
                            case "sales":
                                goto1 = "creditnote";
                                break;
                            case "purchase":
                                goto1 = "debitnote";
                                break;
                            case "creditnote":
                                goto1 = "MisMatchAdvance";
                                break;
                            case "debitnote":
                                goto1 = "MisMatchAdvance";
                                break;
                            default:
                                break;
                        }

                    } else if (source == "J")
                    {
                        // J sends both sales and purchase to CreditNote, creditnote to DebitNote,
                        // debitnote to MisMatchAdvance, and mismatchadvance to finalise. Page
                        // names are passed to the client with their casing as written here.
                        switch (RequestParams["type"].ToLower())
                        {
                            case "sales":
                                goto1 = "CreditNote";
                                break;
                            case "purchase":
                                goto1 = "CreditNote";
                                break;
                            case "creditnote":
                                goto1 = "DebitNote";
                                break;
                            case "debitnote":
                                goto1 = "MisMatchAdvance";
                                break;
                            case "mismatchadvance":
                                goto1 = "finalise";
                                break;
                            default:
                                break;
                        }
                    }
                    else if (source == "W")
                    {
                        // W handles only sales and purchase, both going to finalise. Any other
                        // type leaves goto1 empty, as an unmatched case does in every switch.
                        switch (RequestParams["type"].ToLower())
                        {
                            case "sales":
                                goto1 = "finalise";
                                break;
                            case "purchase":
                                goto1 = "finalise";
                                break;
                            default:
                                break;
                        }
                    }
                    else if (source == "I")
                    {
                        switch (RequestParams["type"].ToLower())
                        {
                            case "sales":
                                goto1 = "creditnote";
                                break;
                            case "creditnote":
                                goto1 = "finalise";
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // T, and B with processType common, follow sales, CreditNote, Purchase,
                        // DebitNote, MisMatchAdvance, finalise.
                        switch (RequestParams["type"].ToLower())
                        {
                            case "sales":
                                goto1 = "CreditNote";
                                break;
                            case "creditnote":
                                goto1 = "Purchase";
                                break;
                            case "purchase":
                                goto1 = "DebitNote";
                                break;
                            case "debitnote":
                                goto1 = "MisMatchAdvance";
                                break;
                            case "mismatchadvance":
                                goto1 = "finalise";
                                break;
                            default:
                                break;
                        }
                    }

                    // A session GatewayId of 21 overrides every choice above with finalise.
                    if (Session["GatewayId"] != null && Session["GatewayId"].ToString() == "21")
                        goto1 = "finalise";

                    // An empty goto1 still yields status continue, with an empty url.
                    json = "{ \"status\":\"continue\", \"url\":\"" + goto1 + "\" }";
                }
                else
                {
                    // The first three tables must exist and are named newInvoice, editedInvoice
                    // and missingInvoice. The fourth to sixth get the names shown only when the
                    // handler returns them.
                    ds.Tables[0].TableName = "newInvoice";
                    ds.Tables[1].TableName = "editedInvoice";
                    ds.Tables[2].TableName = "missingInvoice";

                    if (ds.Tables.Count > 3) ds.Tables[3].TableName = "amendedInvoice";
                    if (ds.Tables.Count > 4) ds.Tables[4].TableName = "amendMissingInvoice";
                    if (ds.Tables.Count > 5) ds.Tables[5].TableName = "gstnMismatch";

                    json = JsonConvert.SerializeObject(ds, new JsonSerializerSettings
                    {
                        Formatting = Newtonsoft.Json.Formatting.None,
                        NullValueHandling = NullValueHandling.Include
                    });
                    json = "{ \"status\":\"success\", \"data\": " + json + " }";
                }
            }
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Reports the FLG_CONTINUE_10 flag from tbl_gst_MasterSetup as f10. A row with flag 0 is
    /// inserted first when the table is empty, so the read can take the first row. It writes
    /// straight to Response and ends it instead of using WriteToEnd.
    /// </summary>
    void OnValidateContinue()
    {
        Response.Clear();
        Response.ContentType = "application/json";
        bool is_f10 = false;
        try
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            string qSaves = "IF NOT EXISTS(SELECT ID FROM dbo.tbl_gst_MasterSetup) BEGIN INSERT INTO dbo.tbl_gst_MasterSetup([FLG_CONTINUE_10]) VALUES(0) END";
            con.ExecNonQryText(qSaves);
            qSaves = "SELECT FLG_CONTINUE_10 FROM dbo.tbl_gst_MasterSetup";
            DataSet dSet = con.FillDataset(qSaves, CommandType.Text);
            DataRow dRow = dSet.Tables[0].Rows[0];

            // string.Concat turns the value into text before bool.TryParse. For example, a bool
            // true gives "True", which parses, while text such as "1" or a null cell leaves f10
            // false.
            bool.TryParse(string.Concat(dRow["FLG_CONTINUE_10"]), out is_f10);

            Response.Write("{ \"status\":\"success\", \"data\": { \"f10\": " + is_f10.ToString().ToLower() + " } }");
        }
        catch (Exception)
        {
            // Any error still answers success, with f10 at whatever value it had, which is false
            // unless parsing had already set it.
            Response.Write("{ \"status\":\"success\", \"data\": { \"f10\": " + is_f10.ToString().ToLower() + " } }");
        }
        Response.End();
    }

    /// <summary>
    /// Runs ValidateDataBeforeTransferToGST for the code, year, period and branch. Its four tables
    /// are returned as Invoice, CreditNote, InvalidTaxCalc and PurVoucherTyp0, and fewer than four
    /// throw into the catch.
    /// </summary>
    void ValidateTransfer()
    {
        checkMendatoryValues(new string[] { "year", "period" });

        try
        {
            string source = string.Empty;
            if (RequestParams["isFor"] != null) source = RequestParams["isFor"].ToString();
            if (source.ToLower() == "Excel".ToLower()) source = "XLImp";

            ImportExportHandler imp = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), ClientMaster.BranchId);
            DataSet ds = imp.ValidateDataBeforeTransferToGST();

            var dt1 = ds.Tables[0];
            var dt2 = ds.Tables[1];
            var dt3 = ds.Tables[2];
            var dt4 = ds.Tables[3];
            dt1.TableName = "Invoice";
            dt2.TableName = "CreditNote";
            dt3.TableName = "InvalidTaxCalc";
            dt4.TableName = "PurVoucherTyp0";

            json = JsonConvert.SerializeObject(ds, new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Include
            });

            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Calls ResolveDataBeforeTransferToGST for the code, year and period. Unlike ValidateTransfer,
    /// the handler is built without the branch id.
    /// </summary>
    void ResolveBeforeTransfer()
    {
        checkMendatoryValues(new string[] { "year", "period" });

        try
        {
            ImportExportHandler imp = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]));
            imp.ResolveDataBeforeTransferToGST();

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Runs usp_gst_ImportExportData with purpose afterImport for the code, year, period, branch
    /// and the source request value, and logs start and completion to ~/BrineVik/A_log.txt.
    /// </summary>
    void CalculateHomeSummary()
    {
        // A single space is written and flushed before the long-running work, so the response has
        // already started before the stored procedure runs.
        HttpContext.Current.Response.Write(" ");
        HttpContext.Current.Response.Flush();
        GC.Collect();
        // This method has no try block, so a missing key, a failed log write or a procedure error
        // is not turned into a JSON failed status here.
        checkMendatoryValues(new string[] { "year", "period" });

        string l = System.DateTime.Now.ToString("hh:mm:ss") + ": exec usp_gst_ImportExportData: afterImport," + codeNo + "," + RequestParams["period"] + "," + RequestParams["year"] + System.Environment.NewLine;
        System.IO.File.AppendAllText(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/A_log.txt"), l);

        dataConnSQL oconn = new dataConnSQL(GSTExtLib.DB.ID, int.Parse(RequestParams["year"]));
        // year and period go to the procedure as request text, not parsed numbers. source is not
        // among the checked keys.
        oconn.ExecNonQry("usp_gst_ImportExportData", "@purposeNew~@codenoNew~@finyearNew~@periodNew~@BranchIdNew~@SrcNew", new object[] { 
                        "afterImport",codeNo,RequestParams["year"],RequestParams["period"],ClientMaster.BranchId,RequestParams["source"]
                    });

        l = System.DateTime.Now.ToString("hh:mm:ss") + ": completed" + System.Environment.NewLine;
        System.IO.File.AppendAllText(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/A_log.txt"), l);

        WriteToEnd("{ \"status\": \"success\" }");
    }

    /// <summary>
    /// Transfers the period's data into GST tables for the mapped source and runs extra HSN and
    /// outward import steps for some sources. When the session flag is set, it records one transfer
    /// row per branch code. It then returns the push path together with year, period and source.
    /// </summary>
    void FinaliseTransfer()
    {
        GC.Collect();
        checkMendatoryValues(new string[] { "year", "period" });

        try
        {
            string source = string.Empty;
            if (RequestParams["isFor"] != null) source = RequestParams["isFor"].ToString();
            // isFor is normalised in two steps. Excel becomes XLImp, and then Busy, XLImp, Tally,
            // json and i map case-insensitively to B, E, T, J and I. An unknown value passes
            // through unchanged.
            if (source.ToLower() == "Excel".ToLower()) source = "XLImp";
            ImportExportHandler imp = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), ClientMaster.BranchId);

            if (source.ToLower() == "Busy".ToLower()) source = "B";
            if (source.ToLower() == "XLImp".ToLower()) source = "E";
            if (source.ToLower() == "Tally".ToLower()) source = "T";
            if (source.ToLower() == "json".ToLower()) source = "J";
            if(source.ToLower()=="i".ToLower()) source = "I";

            if (source == "E" || source == "B" || source == "J" || source=="I")
                imp.TransferInvoiceFromTallyToGST(source, RequestParams["supply_type"].ToString());
            else
                imp.TransferInvoiceFromTallyToGST(source);

            if (source == "E" || source == "B" || source == "J" || source=="I")
            {
                // HSN summary validation runs, for out and then in, only when isimpHSN is sent and
                // equals false in any case. A missing key skips it.
                if (RequestParams["isimpHSN"] != null && RequestParams["isimpHSN"].ToString().ToLower() == "false")
                {
                    ClsXLimport obj = new ClsXLimport();
                    // period is zero-padded to two digits, so 4 becomes "04", and year is passed
                    // as its request text.
                    obj.validatehsnsummary(codeNo.ToString(), int.Parse(RequestParams["period"]).ToString("00"), RequestParams["year"].ToString(), "out", "validate_xlmstrdata",source);
                    obj.validatehsnsummary(codeNo.ToString(), int.Parse(RequestParams["period"]).ToString("00"), RequestParams["year"].ToString(), "in", "validate_xlmstrdata",source);
                }
                #region import gstr4

                // importgstr4outward runs only when the period number is 21 or higher.
                if (int.Parse(RequestParams["period"]) >= 21)
                {
                    ClsXLimport objgstr4 = new ClsXLimport();
                    objgstr4.importgstr4outward(RequestParams["year"].ToString(), codeNo.ToString(), RequestParams["period"].ToString());
                }
                #endregion
            }            
            string fpath = null;
            string query = "";
            // pushfpath from the session is returned as pushdata; when it is absent, concatenating
            // null gives an empty pushdata value.
            if (System.Web.HttpContext.Current.Session["pushfpath"] != null)
                fpath = System.Web.HttpContext.Current.Session["pushfpath"].ToString();
            // When the session flag is Y, the ~-separated code list is walked. For each code, one
            // tbl_CI_TransferToGst row keyed by head-office code, branch code, period and supply
            // type gets today's date and status success.
            if (Session["isFromRenlarelInvoice"] != null && Session["isFromRenlarelInvoice"].ToString() == "Y")
            {
                string[] codenolist = Session["FromRenlarelInvoiceCodeNolist"].ToString().Split('~');
                string supplytype = RequestParams["supply_type"].ToString();
                string hoCodeNo = codeNo.ToString();
                int period = int.Parse(RequestParams["period"]);
                for (int i = 0; i < codenolist.Length; i++)
                {
                    string branchCodeNo = codenolist[i].ToString();
                    string transferDate = System.DateTime.Now.ToString("dd-MMM-yyyy");
                    query = "";
                    // The IF NOT EXISTS insert with its UPDATE fallback means repeating the
                    // finalisation refreshes the existing row instead of adding a duplicate.
                    query = "if not exists(select * from tbl_CI_TransferToGst where HO_Codeno=@hocodeno and codeno=@codeno and Period=@period and supply_type=@supplytype)";
                    query += "begin ";
                    query += "insert into tbl_CI_TransferToGst(HO_Codeno,Codeno,Period,Transferdt,TransferStatus,supply_type)";
                    query += "select @hocodeno,@codeno,@period,@transferdt,'success',@supplytype ";
                    query += "end ";
                    query += "else ";
                    query += "begin ";
                    query += "update tbl_CI_TransferToGst set Transferdt=@transferdt,TransferStatus='success'  where HO_Codeno=@hocodeno and codeno=@codeno and Period=@period and supply_type=@supplytype ";
                    query += "end";
                    GSTExtLib.Sql.SqlManager OCon = new GSTExtLib.Sql.SqlManager(21, System.Convert.ToInt32(RequestParams["year"].ToString()));
                    OCon.ExecuteNonQuery(query.ToString(), CommandType.Text, "@hocodeno~@codeno~@period~@transferdt~@supplytype",
                        new object[] { hoCodeNo, branchCodeNo, period, transferDate, supplytype });
                }
                // The session keys are cleared so a later finalisation does not repeat this
                // bookkeeping. FromRenlarelInvoiceCodeNo is removed even though only the list is
                // read here.
                Session.Remove("isFromRenlarelInvoice");
                Session.Remove("FromRenlarelInvoiceCodeNo");
                Session.Remove("FromRenlarelInvoiceCodeNolist");
            }


            // _query echoes the text of the last branch query, or an empty string when no branch
            // rows were written.
            json = "{ \"status\":\"success\", \"pushdata\":\"" + fpath + "\", \"year\": \"" + RequestParams["year"] + "\", \"period\": \"" + RequestParams["period"] + "\", \"source\": \"" + source + "\",\"_query\": \"" + query.ToString() + "\" }";
            // pushfpath is removed only after the response text has captured it.
            if (Session["pushfpath"] != null) Session.Remove("pushfpath");

        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Checks whether missing sales invoices can be deleted by looking for amendment rows that
    /// reference each one by original number, id and date. It checks the requested year's database
    /// first and then the next year's. It returns "Y" when nothing is found, otherwise "N^"
    /// followed by the hits. For example, two same-year hits and one next-year hit give "N^Same
    /// Year=INV1,INV2 Next year =INV9". Any stype other than SALES, after trimming and
    /// upper-casing, returns "Y" without querying.
    /// </summary>
    public string canDeleteMissing(DataTable missingInvoice, string stype)
    {
        string rtn = "Y";
        string qu = "";
        string Outmsg = "";
        string outmsgnextyear = "";
        DataSet dset = new DataSet();

        if (stype.Trim().ToUpper() == "SALES")
        {
            GSTExtLib.Sql.SqlManager manage = new GSTExtLib.Sql.SqlManager(GSTExtLib.DB.ID, int.Parse(RequestParams["year"]));
            for (int i = 0; i < missingInvoice.Rows.Count; i++)
            {
                DataRow dr = missingInvoice.Rows[i];
                qu = "";

                // set dateformat dmy makes SQL Server read date text day-first, so idtstr is taken
                // as day, month, year where it is compared as a date.
                qu = "set dateformat dmy;select * from tbl_gst_Invoice_Amendment where codeno =@codeno and supply_type = @supplytype and orginum = @inum and orginvid=@invid and orgidt=@idtstr";
                // supplytype comes from RequestParams, not from stype. Each row must carry inum,
                // invid and idtstr columns.
                dset = manage.ExecuteDataSet(qu, CommandType.Text, "@codeno~@supplytype~@inum~@invid~@idtstr",
                    new object[] { codeNo, RequestParams["supplytype"].ToString(), dr["inum"].ToString(), dr["invid"].ToString(), dr["idtstr"].ToString() });
                dset.Tables[0].TableName = "table";
                if (dset.Tables[0].Rows.Count > 0)
                {
                    rtn = "N";
                    if (Outmsg == "")
                        Outmsg = "Same Year=" + dr["inum"].ToString();
                    else
                        Outmsg = Outmsg + "," + dr["inum"].ToString();


                }
            }
            // The second pass repeats the same query against the database for year + 1 and
            // collects its hits in a separate message. With only next-year hits the result starts
            // "N^ Next year =".
            manage = new GSTExtLib.Sql.SqlManager(GSTExtLib.DB.ID, int.Parse(RequestParams["year"]) + 1);
            if (manage != null)
            {
                for (int i = 0; i < missingInvoice.Rows.Count; i++)
                {
                    DataRow dr = missingInvoice.Rows[i];
                    qu = "";

                    qu = "set dateformat dmy;select * from tbl_gst_Invoice_Amendment where codeno =@codeno and supply_type = @supplytype and orginum = @inum and orginvid=@invid and orgidt=@idtstr";
                    dset = manage.ExecuteDataSet(qu, CommandType.Text, "@codeno~@supplytype~@inum~@invid~@idtstr",
                        new object[] { codeNo, RequestParams["supplytype"].ToString(), dr["inum"].ToString(), dr["invid"].ToString(), dr["idtstr"].ToString() });
                    dset.Tables[0].TableName = "table";
                    if (dset.Tables[0].Rows.Count > 0)
                    {
                        rtn = "N";
                        if (outmsgnextyear == "")
                            outmsgnextyear = "Next year =" + dr["inum"].ToString();
                        else
                            outmsgnextyear = outmsgnextyear + "," + dr["inum"].ToString();
                    }
                }
            }
        }
        if (rtn == "N")
        {
            rtn = rtn + "^" + Outmsg + " " + outmsgnextyear;
        }

        return rtn;
    }
}
