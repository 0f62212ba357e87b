/*
 * Validates and applies a Tally invoice import through a small dispatch endpoint. Page_Load
 * requires a "dispatch" parameter and a client code in session, answering with failed JSON and
 * ending the request when either is missing. It then reads period, year and an optional form
 * number and routes to handlers that each build an ImportExportHandler from the client code, year,
 * period and branch id. The handlers return a JSON status envelope, or RTF text for the printed
 * tax report, and finish the response themselves.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.Data;

public partial class BrineVik_TallyImport_invoice_ValidateTallyImport : System.Web.UI.Page
{
    NameValueCollection nvc;
    string dispatch;
    string codeNo;
    string json;
    string formno;
    int period;
    int year;


    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(System.Web.HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);

        // WriteToEnd calls Response.End, which stops the request, so a missing dispatch never
        // reaches the session check or parsing below.
        if (string.IsNullOrEmpty(nvc["dispatch"]))
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }

        // Both a missing and an empty session code are rejected before codeNo is read.
        if (Session["GstCodeNo"] == null || string.IsNullOrEmpty(Session["GstCodeNo"].ToString()))
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }

        codeNo = Session["GstCodeNo"].ToString();
        // period and year must be present integers; int.Parse throws otherwise, and Page_Load has
        // no catch around it.
        period = int.Parse(nvc["period"]);
        year = int.Parse(nvc["year"]);
        // formno is empty when absent and is passed to GetTaxReport either way.
        if (!string.IsNullOrEmpty(nvc["formno"])) formno = nvc["formno"].ToString(); else formno = "";
        dispatch = nvc["dispatch"];
        // An unknown dispatch value matches no case and produces no output.
        switch (dispatch)
        {
            case "mapping":
                ValidateTallyMapping();
                return;

            case "mapping_apply":
                ApplyTallyMapping();
                return;

            case "tax_mismatch":
                displayTaxReport();
                return;

            case "Printtax_mismatch":
                printTaxReport();
                return;
        }


    }

    private void printTaxReport()
    {
        ImportExportHandler objimportexporthandler = new ImportExportHandler(codeNo, year, period, EvraNia.CommFunctions.ClientMaster.BranchId);
        DataSet ds = objimportexporthandler.GetTaxReport(formno);
        // Only the first table is printed; it is copied into a fresh DataSet for the report class.
        DataTable dtnew = ds.Tables[0];
        RTFDoc.RTF rt = new RTFDoc.RTF();
        EvraNia.Coffice objcoffice = new EvraNia.Coffice();
        DataRow comName = objcoffice.GetClientDetailDro("Name", codeNo, 0);
        string cName = comName["Name"].ToString();
        DataSet dt1 = new DataSet();
        dt1.Tables.Add(dtnew.Copy());
        // The period is passed as its raw request string, not the parsed int.
        GstReporting.Report_TaxMitchMatch objtax = new GstReporting.Report_TaxMitchMatch(dt1, year, nvc["period"].ToString());
        string Retval = "";
        // An empty result produces the E01 message text in place of RTF.
        if (dt1.Tables[0].Rows.Count > 0)
            Retval = objtax.PrintRTF(rt,cName);
        else
            Retval = "E01 There is no record available to print";
        Response.Write(Retval);
        Response.End();
    }

    /// <summary>
    /// Returns both result tables as JSON together with the sums of the TAX and TAX_Tally columns,
    /// and needs GetTaxReport to return at least two tables for the renames below.
    /// </summary>
    private void displayTaxReport()
    {
        try
        {
            ImportExportHandler objimportexporthandler = new ImportExportHandler(codeNo, year, period, EvraNia.CommFunctions.ClientMaster.BranchId);
            DataSet ds = objimportexporthandler.GetTaxReport(formno);
            ds.Tables[0].TableName = "TaxMismatch";
            ds.Tables[1].TableName = "UnmappedNotes";
            // Compute returns DBNull when the table has no rows; string.Concat turns that into "",
            // TryParse fails and the total stays 0.
            var TotalTax1 = ds.Tables[0].Compute("SUM(TAX)", string.Empty);
            var TotalTax2 =  ds.Tables[0].Compute("SUM(TAX_Tally)", string.Empty);

            decimal tTax1 = 0m, tTax2 = 0m;

            Decimal.TryParse(string.Concat(TotalTax1), out tTax1);
            Decimal.TryParse(string.Concat(TotalTax2), out tTax2);

            Newtonsoft.Json.JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
            jss.Formatting = Newtonsoft.Json.Formatting.None;
            jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, jss);
            // The totals are added as JSON strings, formatted with the server's current culture.
            json = "{ \"status\":\"success\", \"data\":" + json + ", \"Tax\":\"" + tTax1 + "\", \"TaxTally\":\"" + tTax2 + "\" }";
        }
        catch (Exception ex)
        {
            // Failures go through SimplifyExceptionMessage before being placed in the data field.
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        WriteToEnd(json);
    }

    private void ApplyTallyMapping()
    {
        // Success is preset and replaced only if applying the mapping throws.
        json = "{ \"status\":\"success\" }";
        try
        {
            ImportExportHandler objimportexporthandler = new ImportExportHandler(codeNo, year, period, EvraNia.CommFunctions.ClientMaster.BranchId);
            objimportexporthandler.ApplyTallyMapping();

        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Clearing first drops anything already buffered; Response.End stops the request, so callers
    /// do not continue after this call.
    /// </summary>
    private void WriteToEnd(string Content)
    {
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }
}
