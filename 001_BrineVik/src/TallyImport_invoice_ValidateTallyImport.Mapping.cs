using System;
using System.IO;

public partial class BrineVik_TallyImport_invoice_ValidateTallyImport
{
    /// <summary>
    /// Checks the period's Tally folder for the files that reading and mapping the import need, as
    /// TallyImport.StartImport does before it reads them: Master.xml, DayBook.xml and
    /// MappingTally.xml. Answers success, or failed naming the first one missing.
    /// </summary>
    private void ValidateTallyMapping()
    {
        json = "{ \"status\":\"success\" }";
        try
        {
            string folder = new ImportExportHandler(codeNo, year, period, EvraNia.CommFunctions.ClientMaster.BranchId).CreateTallyDirectory();
            if (!File.Exists(Path.Combine(folder, "Master.xml")))
                json = "{ \"status\":\"failed\", \"data\":\"account master is missing\" }";
            else if (!File.Exists(Path.Combine(folder, "DayBook.xml")))
                json = "{ \"status\":\"failed\", \"data\":\"day book is missing\" }";
            else if (!File.Exists(Path.Combine(folder, "MappingTally.xml")))
                json = "{ \"status\":\"failed\", \"data\":\"mapping file is missing\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }
}
