using System;
using System.Data;
using System.IO;
using System.Web;
using GSTExtLib.GST;
using GSTExtLib.GST.Filing;
using GSTExtLib.Sql;
using GSTExtLib.Tally;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// The web pages' side of an import (Tally, Busy, Excel, JSON) for one client code, financial
/// year, period and branch: the folder the uploaded files go to, the zips in it, the filing state
/// of the return, and the steps of GSTExtLib's TallyImport (mismatch, transfer to GST). Other
/// pieces of this class may hold the mapping steps.
/// </summary>
public partial class ImportExportHandler
{
    private readonly string _codeNo;
    private readonly int _year;
    private readonly int _period;
    private readonly int _branchId;

    /// <summary>"out" (sales side) or "in" (purchase side) when the import is for one side only.</summary>
    public string _supply_type = "";

    public ImportExportHandler(string CodeNo, int Year, int Period)
        : this(CodeNo, Year, Period, 0)
    {
    }

    public ImportExportHandler(string CodeNo, int Year, int Period, int BranchId)
    {
        _codeNo = CodeNo;
        _year = Year;
        _period = Period;
        _branchId = BranchId;
    }

    /// <summary>The filing of the form (GSTR1, GSTR2, ...) for this year and period; null when not filed.</summary>
    public FilingDetail GetFilingInfo(string FormName)
    {
        return new FilingInfo(_codeNo).GetFilingInfo(FormName, _year, _period);
    }

    /// <summary>
    /// The client's Tally folder for the period, BrineVik\TallyFiles\year\code\period\TaxableSupplies
    /// (the folder the mailed Tally zips are copied to and TallyImport extracts in), made if missing.
    /// </summary>
    public string CreateTallyDirectory()
    {
        string dir = Path.Combine(HttpContext.Current.Server.MapPath("~/BrineVik/TallyFiles"), _year.ToString(), _codeNo,
            _period.ToString().PadLeft(2, '0'), "TaxableSupplies");
        if (!Directory.Exists(dir))
            Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Deletes the files of the folder that fit the pattern (*.xml, payment_*.zip, ...).</summary>
    public void DeleteFiles(string Folder, string Pattern)
    {
        foreach (string file in Directory.GetFiles(Folder, Pattern))
            File.Delete(file);
    }

    /// <summary>Extracts every zip of the folder into the folder.</summary>
    public void ExtractZipFiles(string Folder)
    {
        ExtractZipFiles(Folder, null);
    }

    /// <summary>Extracts every zip of the folder into the folder, opening them with the password.</summary>
    public void ExtractZipFiles(string Folder, string Password)
    {
        foreach (string zip in Directory.GetFiles(Folder, "*.zip"))
        {
            FastZip fz = new FastZip();
            if (!string.IsNullOrEmpty(Password))
                fz.Password = Password;
            fz.ExtractZip(zip, Folder, null);
        }
    }

    /// <summary>
    /// Writes the first workbook (.xls, .xlsx or .xlsm) of an uploaded zip to Folder\FileName plus
    /// its extension and returns the extension; "" when the zip holds none.
    /// </summary>
    public string UnzipZipFile_XL(Stream ZipStream, string Folder, string FileName)
    {
        using (ZipInputStream zin = new ZipInputStream(ZipStream))
        {
            ZipEntry entry;
            while ((entry = zin.GetNextEntry()) != null)
            {
                if (!entry.IsFile)
                    continue;
                string ext = Path.GetExtension(entry.Name).ToLower();
                if (ext != ".xls" && ext != ".xlsx" && ext != ".xlsm")
                    continue;
                using (FileStream fs = File.Create(Path.Combine(Folder, FileName + ext)))
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zin, fs, new byte[4096]);
                return ext;
            }
        }
        return "";
    }

    private TallyImport NewImport()
    {
        TallyImport import = new TallyImport(_codeNo, _year, _period, _branchId, ExecutionSource.Software);
        import._supplytype = _supply_type;
        return import;
    }

    /// <summary>
    /// The mismatch between the imported vouchers of the supply side ("out"/"in") and type (Sales,
    /// CreditNote, Purchase, DebitNote) and those in GST, as TallyImport builds it for the source
    /// (T Tally, E Excel, B Busy, I).
    /// </summary>
    public DataSet CreateMismatch(string SupplyType, string Type, string Source)
    {
        string gstStateCode = new GSTExtLib.GST.Client.ClientMaster(_codeNo, _year).GetValue("state_code").ToString();
        DataSet data;
        NewImport().CompareTallyData(SupplyType, Type, gstStateCode, Source, out data);
        return data;
    }

    /// <summary>Moves the imported vouchers of the source into GST (TallyImport's last step).</summary>
    public void TransferInvoiceFromTallyToGST(string Source)
    {
        NewImport().FinaliseImport(Source);
    }

    /// <summary>As above, for one supply side only.</summary>
    public void TransferInvoiceFromTallyToGST(string Source, string SupplyType)
    {
        _supply_type = SupplyType;
        TransferInvoiceFromTallyToGST(Source);
    }

    /// <summary>
    /// Runs the voucher type updates the mapping page builds (over the tempdb Tally tables), with
    /// the client, year, period and branch as @codeNo, @finyear, @period and @BranchId.
    /// </summary>
    public void UpdateVoucherTypes(string Sql)
    {
        new SqlManager(_year).ExecuteNonQuery(Sql, CommandType.Text, "@codeNo~@finyear~@period~@BranchId",
            _codeNo, _year, _period, _branchId);
    }
}
