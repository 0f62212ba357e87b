/// <summary>
/// Page fields of BrineVik_GSTR1_excelFile4 that its pieces read and no piece declares (the piece
/// holding the page's other fields is gst_excelDownload4.aspx.cs). Page_Load sets ReportId,
/// InterPeriodOption and UtilInstal from the query string; the GSTR-9 header fields are filled
/// from get_gstr9filed() before the annexure sheets are written.
/// </summary>
public partial class BrineVik_GSTR1_excelFile4
{
    // Temporary workbooks go here until a long report moves tempPath to a folder of its own.
    private string tempPath = System.IO.Path.GetTempPath();
    // Width of the Period column ("Apr,2019") in the reconciliation sheets.
    private int PeriodWid = 10;
    // Beyond this many rows (.xls sheets hold 65,536) a report is written as CSV instead.
    int maxitemxls = 60000;
    private string gstr9filed = "";
    private string gstr9arndata = "";
    private string gstr9arn = "";
    private string ReportId = "";
    private string InterPeriodOption = "0";
    // "1": the workbook goes back as base64 text (the desktop utility's request).
    private string UtilInstal = "1";
    // "out" labels the reconciliation against GSTR-1 (outward supplies), "in" against GSTR-2A.
    private string supply_type = "in";
}
