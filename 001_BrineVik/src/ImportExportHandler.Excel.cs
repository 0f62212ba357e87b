using System;
using System.Data;
using System.IO;
using System.Web;
using GSTExtLib.Sql;
using ImportExportLibrary;
using NativeExcel;

/// <summary>
/// The steps of ImportExportHandler that the Excel import page, the Tally party export/import page
/// and the utility page run: the earlier-period check after staging, the staged vouchers' parties
/// without GSTIN out to a workbook and back, and the invoicing product's invoices as a GST workbook.
/// </summary>
public partial class ImportExportHandler
{
    /// <summary>The client codes ("~"-joined) whose invoices ExportInvoicingDataToFile takes; "" for this code alone.</summary>
    public string codelist = "";

    /// <summary>For the whole year (period 13), as the pages do when no period is given.</summary>
    public ImportExportHandler(string CodeNo, int Year)
        : this(CodeNo, Year, 13)
    {
    }

    /// <summary>
    /// The step TallyImport.StartImport runs between the staging and the comparison: the invoices
    /// moved to tempdb, then the earlier import checked, so the mismatch reads what they leave.
    /// </summary>
    public void ProcessEarlierPeriodInvoices()
    {
        SqlManager manager = new SqlManager(_year);
        manager.ExecuteNonQuery("usp_gst_MoveInvoiceToTempDB", CommandType.StoredProcedure, "@codeNo~@year~@period", _codeNo, _year, _period);
        manager.ExecuteNonQuery("usp_gst_CheckEarlierImport", CommandType.StoredProcedure, "@codeNo~@finYear~@period", _codeNo, _year, _period);
    }

    /// <summary>
    /// The parties of the staged vouchers (tempdb tbl_gst_tally_vouchers) whose GSTIN, party type or
    /// state is blank on all their vouchers, one row each: AutoId (the party's first VOUCHER_Id), PARTYLEDGERNAME, GSTIN,
    /// PARTYTYPE, STATENAME.
    /// </summary>
    public DataTable GetUnmappedParty()
    {
        return new SqlManager(_year).ExecuteDataSet("SELECT MIN(VOUCHER_Id) AS AutoId, PARTYLEDGERNAME, MAX(ISNULL(GSTIN,'')) AS GSTIN, " +
            "MAX(ISNULL(PARTYTYPE,'')) AS PARTYTYPE, MAX(ISNULL(STATENAME,'')) AS STATENAME FROM tempdb.dbo.tbl_gst_tally_vouchers " +
            "WHERE Client_Id=@codeNo AND FinYear=@finyear AND Period=@period AND BranchId=@BranchId " +
            "GROUP BY PARTYLEDGERNAME HAVING MAX(ISNULL(GSTIN,''))='' OR MAX(ISNULL(PARTYTYPE,''))='' OR MAX(ISNULL(STATENAME,''))='' " +
            "ORDER BY PARTYLEDGERNAME", CommandType.Text, "@codeNo~@finyear~@period~@BranchId", _codeNo, _year, _period, _branchId).Tables[0];
    }

    /// <summary>Sets the GSTIN, party type and state on every staged voucher of the party whose row AutoId names.</summary>
    public void UpdateUnmappedParty(string Gstin, string Type, string State, int AutoId)
    {
        new SqlManager(_year).ExecuteNonQuery("UPDATE v SET GSTIN=@gstin, PARTYTYPE=@type, STATENAME=@state FROM tempdb.dbo.tbl_gst_tally_vouchers v " +
            "JOIN tempdb.dbo.tbl_gst_tally_vouchers p ON p.PARTYLEDGERNAME=v.PARTYLEDGERNAME AND p.Client_Id=v.Client_Id AND p.FinYear=v.FinYear " +
            "AND p.Period=v.Period AND p.BranchId=v.BranchId WHERE p.VOUCHER_Id=@autoId AND v.Client_Id=@codeNo AND v.FinYear=@finyear " +
            "AND v.Period=@period AND v.BranchId=@BranchId", CommandType.Text, "@gstin~@type~@state~@autoId~@codeNo~@finyear~@period~@BranchId",
            Gstin, Type, State, AutoId, _codeNo, _year, _period, _branchId);
    }

    /// <summary>The unmapped parties without GSTIN as an .xls: one sheet, GetUnmappedParty's columns under a heading row.</summary>
    public byte[] ExportPendingGSTINParties()
    {
        DataView pending = new DataView(GetUnmappedParty(), "GSTIN = ''", "", DataViewRowState.CurrentRows);
        IWorkbook book = Factory.CreateWorkbook();
        book.Worksheets.Add();
        book.Worksheets[1].Range["A1"].SetDataTable(pending.ToTable(), true);
        MemoryStream ms = new MemoryStream();
        book.SaveAs(ms, XlFileFormat.xlExcel8);
        return ms.ToArray();
    }

    /// <summary>The workbook ExportPendingGSTINParties gives, filled in: each row's GSTIN, type and state set on its party.</summary>
    public void ImportPendingGSTINParties(HttpPostedFile Upload)
    {
        ExcelLib lib = new ExcelLib();
        DataSet ds = lib.FillExcelInDs(Upload.InputStream);
        if (ds == null)
            throw new InvalidDataException(lib.ErrMessage);
        foreach (DataRow row in ds.Tables[0].Rows)
            UpdateUnmappedParty(row["GSTIN"].ToString().Trim(), row["PARTYTYPE"].ToString().Trim(), row["STATENAME"].ToString().Trim(), int.Parse(row["AutoId"].ToString()));
    }

    /// <summary>
    /// The invoices of the codes (codelist, else this code) for each month from From to Upto, as
    /// Gst_XLimport's export (Usp_Gst_XL_Import) gives them from the database of the session's
    /// GatewayId (the utility page sets 21, the invoicing product's), written into the GST workbook
    /// (BrineVik\Format\GSTR_Exp.xls or GSTR2_Exp.xls, the sheets the Excel export fills) saved as
    /// BrineVik\excelFiles\GSTR1Data_|GSTR2Data_code_MMM_year.xls, MMM the month of Upto, the file
    /// the import page opens. Returns its path.
    /// </summary>
    public string ExportInvoicingDataToFile(DateTime From, DateTime Upto, string SupplyType)
    {
        bool outward = SupplyType == "out";
        string[] sheets = outward
            ? new[] { "GSTIN", "Outward Supply", "Amendment outward supply", "CRDRNOTE", "Amendment_CRDRNOTES", "Advance Received InvoicePending", null, "Earlier Advance Invoice Issued", "DocumentIssued", "hsn", "b2cs" }
            : new[] { "GSTIN", "Inward_Supply", null, "CRDRNOTE", null, "TCS_Credit", "AdvancePaid_withoutInvoice", null, "Advance_Adjusted" };
        Gst_XLimport.ClsXLimport xl = null;
        DataSet data = null;
        foreach (string code in (codelist == "" ? _codeNo : codelist).Split('~'))
            for (DateTime month = new DateTime(From.Year, From.Month, 1); month <= Upto; month = month.AddMonths(1))
            {
                xl = new Gst_XLimport.ClsXLimport(code, month.Month.ToString(), _year.ToString(), SupplyType);
                DataSet part = xl.exportXL(code, _year.ToString(), month.Month.ToString(), SupplyType);
                if (!string.IsNullOrEmpty(xl.dcngst.LastError))
                    throw new Exception(xl.dcngst.LastError);
                if (data == null)
                    data = part;
                else
                    for (int t = 1; t < part.Tables.Count && t < data.Tables.Count; t++)
                        data.Tables[t].Merge(part.Tables[t]);
            }
        string folder = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, (outward ? "GSTR1Data_" : "GSTR2Data_") + _codeNo + "_" + Upto.ToString("MMM") + "_" + _year + ".xls");
        File.Copy(HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + (outward ? "GSTR_Exp.xls" : "GSTR2_Exp.xls")), file, true);
        ExcelLib lib = new ExcelLib();
        for (int t = 0; t < sheets.Length && t < data.Tables.Count; t++)
        {
            if (sheets[t] == null)
                continue;
            if (sheets[t] == "hsn")
                foreach (DataRow r in data.Tables[t].Rows)
                    r["ItemUnit"] = xl.GetUnitTextByValue(r["ItemUnit"].ToString());
            lib.FillTableInExcel(file, data.Tables[t], sheets[t], t == 0 ? 0 : t >= 9 ? 3 : 4, (short)(t == 0 ? 1 : 0));
        }
        return file;
    }
}
