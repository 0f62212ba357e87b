using System.Data;
using System.IO;
using GSTExtLib;
using GSTExtLib.Sql;
using GSTExtLib.Tally;

/// <summary>
/// The steps of ImportExportHandler that the Tally import's validation page runs: the mapping file
/// of the period's Tally folder loaded and applied, and the tax of the staged vouchers compared
/// with the tax per the application.
/// </summary>
public partial class ImportExportHandler
{
    /// <summary>
    /// Loads MappingTally.xml of the period's Tally folder into the stored mappings and applies them
    /// to the staged data, as TallyImport.StartImport does after reading the files.
    /// </summary>
    public void ApplyTallyMapping()
    {
        new MappingManager(Path.Combine(CreateTallyDirectory(), "MappingTally.xml"), _codeNo, _year, _period).Apply();
    }

    /// <summary>
    /// The staged vouchers of the form's side (GSTR1 outward, else inward) whose tax differs from
    /// the tax per the application: table 0 one row per voucher (date, PARTYLEDGERNAME,
    /// VOUCHERTYPENAME, VOUCHERNUMBER, VAL, STATENAME, POS, TAX, TAX_Tally), table 1 the notes
    /// left unmapped. Built by usp_gst_ImportExportData, as the other Tally mismatch reports.
    /// </summary>
    public DataSet GetTaxReport(string FormNo)
    {
        return new SqlManager(DB.ID, _year).ExecuteDataSet("usp_gst_ImportExportData", CommandType.StoredProcedure,
            "@purposeNew~@codenoNew~@periodNew~@finyearNew~@supplytypeNew~@BranchIdNew",
            "createTaxMismatchRpt", _codeNo, _period, _year, FormNo == "GSTR1" ? "out" : "in", _branchId);
    }
}
