/*
 * Builds a GSTR-2B reconciliation report of invoice and note records, then either returns it to
 * the caller or mails it as a zip. The method reads nature, filter, year, period and sendmail from
 * QueryParams and fetches invoice and note data sets through Reconciliation_SummaryRecordWise. If
 * both sets have fewer rows than maxitemxls, it fills an .xls workbook with the Format2Detail
 * helpers; otherwise it writes two CSV files into a folder named from the client code and the
 * remote address. Without sendmail the result goes into the response; with it the files are zipped
 * and handed to MailUtil, which is kept in session before the redirect.
 */
using System;
using System.Data;
using System.IO;
using NativeExcel;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Net.Mail;
using System.Text;
using GstReporting;
using System.Web;
using System.Linq;
using System.Web.SessionState;
using System.Collections.Specialized;
using System.IO.Compression;
using GstHandler;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, IRequiresSessionState
{
void print_GSTR_2B_Recon_partywise_Format2()
{
// Any nature other than b2b or cdn (after trimming, case-insensitive) selects the amended b2ba and
// cdna sources below.
String nature = "b2b";
if (QueryParams["nature"] != null)
nature = QueryParams["nature"].ToString();
bool Email_flag = false;
// The presence of sendmail, whatever its value, switches to mail mode.
if (QueryParams["sendmail"] != null)
Email_flag = true;

EvraNia.Coffice Comp = new EvraNia.Coffice();
DataRow drComp = Comp.GetClientDetailDro("Name", sCodeNo, 0);
String SellerName = drComp["Name"].ToString();

// int.Parse throws if year or period is absent or not numeric; a period of 0 means all months.
int yr = int.Parse(QueryParams["year"]);
int pr = int.Parse(QueryParams["period"]);

IWorkbook Excel = Factory.CreateWorkbook();

string Main_Heading = "GSTR-2B Reconciliation Details";
string Sub_HeadName = "";
// Filter values outside 1 to 5 leave Sub_HeadName empty, so no bracket is added; e.g. filter=2
// with period 0 gives "GSTR-2B Reconciliation Details (Matched)  Month : All".
if (int.Parse(QueryParams["filter"]) == 1) Sub_HeadName = "Partly Matched";
if (int.Parse(QueryParams["filter"]) == 2) Sub_HeadName = "Matched";
if (int.Parse(QueryParams["filter"]) == 5) Sub_HeadName = "UnMatched";
if (int.Parse(QueryParams["filter"]) == 3) Sub_HeadName = "Not in GSTR-2B";
if (int.Parse(QueryParams["filter"]) == 4) Sub_HeadName = "Not in Records";
if (Sub_HeadName.Trim() != "") Main_Heading = Main_Heading + " (" + Sub_HeadName + ")";
if (pr != 0)
{
clspcommon ObjClsGSTMain = new clspcommon();
Main_Heading = Main_Heading + "  Month : " + ObjClsGSTMain.Return_MonName(pr);
}
else
Main_Heading += "  Month : All";
System.Data.DataSet source = null;
System.Data.DataSet Note_source = null;

if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
{
//Get Invoice Records
source = Reconciliation_SummaryRecordWise("invoice", "b2b");
//Get Note Records
Note_source = Reconciliation_SummaryRecordWise("note", "cdn");
}
else
{
//Get Invoice Records
source = Reconciliation_SummaryRecordWise("invoice", "b2ba");
//Get Note Records
Note_source = Reconciliation_SummaryRecordWise("note", "cdna");
} //End if

if (Excel != null)
{
string FilePath = Path.Combine(this.tempPath, "tmp_" + Session.SessionID.ToString() + ".xls");
string csvNotePath = "";
if (File.Exists(FilePath))
File.Delete(FilePath);

// Both counts must be under the limit for the workbook path; e.g. with a limit of 5000, 4000
// invoices and 6000 notes still go to CSV.
if (source.Tables[0].Rows.Count < this.maxitemxls && Note_source.Tables[0].Rows.Count < this.maxitemxls)
this.isNewFormatPrint = false;
else
this.isNewFormatPrint = true;

if (this.isNewFormatPrint)
{
// tempPath is reassigned here, so the E01 message below reports this per-client folder.
this.tempPath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/TMP_" + this.sCodeNo + "_" + get_REMOTE_ADDR());
if (!Directory.Exists(this.tempPath))
Directory.CreateDirectory(this.tempPath);

FilePath = Path.Combine(this.tempPath, this.sCodeNo + "_tmp_Invoice.csv");
if (File.Exists(FilePath))
File.Delete(FilePath);

print_GSTR_2B_Recon_partywise_Format2DetailNew(source, FilePath);
csvNotePath = Path.Combine(this.tempPath, this.sCodeNo + "_tmp_note.csv");
if (File.Exists(csvNotePath))
File.Delete(csvNotePath);

print_GSTR_2B_Recon_partywise_Format2DetailNew_Note(Note_source, csvNotePath);

if (Email_flag == false)
{
// Only the invoice CSV is measured against the 10 MB limit; e.g. 12,582,912 bytes is 12 MB, which
// sends back the folder path instead of data.
decimal flength = Convert.ToDecimal(new FileInfo(FilePath).Length);
string csv_base64 = "";
decimal SizeMB = ((flength / 1024) / 1024);
if (SizeMB < 10)
{
// The "CSV " prefix precedes the file text before encoding; ASCII encoding turns any non-ASCII
// character into '?'.
string asciiText = "CSV " + File.ReadAllText(FilePath);
byte[] asciiBytes = Encoding.ASCII.GetBytes(asciiText);
csv_base64 = Convert.ToBase64String(asciiBytes);

string asciiText_note = File.ReadAllText(csvNotePath);
byte[] asciiBytes_note = Encoding.ASCII.GetBytes(asciiText_note);
string note_csv_base64 = Convert.ToBase64String(asciiBytes_note);
}
else
{
// Backslashes are doubled in the returned folder path.
csv_base64 = "E01 Csv Path for Invoice and Note is " + this.tempPath.Replace(@"\", @"\\");
}
Response.Clear();
Response.Write(csv_base64);
Response.End();
return;
}
}
else
{
if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
print_GSTR_2B_Recon_partywise_Format2Detail(ref Excel, "invoice", 1, FilePath, "b2b", source);
else
print_GSTR_2B_Recon_partywise_Format2Detail(ref Excel, "invoice", 1, FilePath, "b2ba", source);

// The workbook is written to FilePath and reopened after each sheet, so the note helper and the
// later save work on the reloaded file.
Excel.SaveAs(FilePath, XlFileFormat.xlWorkbookNormal);
Excel = Factory.OpenWorkbook(FilePath);
if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
print_GSTR_2B_Recon_partywise_Format2Detail_note(ref Excel, "note", 2, FilePath, "cdn", Note_source);
else
print_GSTR_2B_Recon_partywise_Format2Detail_note(ref Excel, "note", 2, FilePath, "cdna", Note_source);
Excel.SaveAs(FilePath, XlFileFormat.xlWorkbookNormal);
Excel = Factory.OpenWorkbook(FilePath);
}

string FinancialYear = "F.Y.:" + yr + "-" + Convert.ToString(yr + 1);
// The CSV path without mail has already returned above, so this branch only covers the workbook.
if (Email_flag == false && this.isNewFormatPrint == false)
{
System.IO.Stream stream = new MemoryStream();
Excel.SaveAs(stream, XlFileFormat.xlWorkbookNormal);
var fileData = new byte[stream.Length];
stream.Position = 0;
stream.Read(fileData, 0, (int)stream.Length);

stream.Close();
System.Collections.Specialized.NameValueCollection nvc = new System.Collections.Specialized.NameValueCollection(Request.Params);
hdnExcelData.Value = Convert.ToBase64String(fileData);
// When UtilInstal is "1", the workbook goes back as base64 text instead of an .xls attachment.
if (this.UtilInstal == "1")
{
Response.Clear();
Response.Write(hdnExcelData.Value);
Response.End();
return;
}
else
{
string excelfilename = "tmp1" + ".xls";
Response.Clear();
Response.ContentType = "application/vnd.ms-excel";
Response.AddHeader("Content-Type", "application/vnd.ms-excel");
Response.AddHeader("Content-Disposition", "attachment;filename=" + excelfilename);
Excel.SaveAs(Response.OutputStream);
Response.End();
return;
}
}
else
{
// The non-mail CSV case has already ended the response, so this else only acts in mail mode.
if (Email_flag == true)
{
string str2 = Server.MapPath("~/BrineVik");
// A new GUID for each request keeps concurrent mailings from sharing one zip file.
string str3 = Path.Combine(str2, "GSTR_2B_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");
if (File.Exists(str3))
{
File.Delete(str3);
}
byte[] buffer = null;
if (this.isNewFormatPrint == false)
{
System.IO.Stream stream2 = new MemoryStream();
Excel.SaveAs(stream2, XlFileFormat.xlWorkbookNormal);
buffer = new byte[stream2.Length];
stream2.Position = 0L;
stream2.Read(buffer, 0, (int)stream2.Length);

stream2.Close();
}
else
{
buffer = File.ReadAllBytes(FilePath);
}
// Uses a 4096-byte copy buffer; SetLevel(9) asks for maximum compression.
byte[] buffer2 = new byte[0x1000];
System.IO.MemoryStream stream3 = new System.IO.MemoryStream();
ICSharpCode.SharpZipLib.Zip.ZipOutputStream stream4 = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(stream3);
stream4.SetLevel(9);
System.IO.Stream input = new System.IO.MemoryStream(buffer);
input.Position = 0L;
if (this.isNewFormatPrint == false)
stream4.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_PARTYWISE.xls"));
else
stream4.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_PARTYWISE_INVOICE.csv"));

StreamUtils.Copy(input, stream4, buffer2);
// The note CSV is added as a second entry only in CSV mode; the workbook already holds both
// sheets.
if (this.isNewFormatPrint && csvNotePath != "")
{
input = new System.IO.MemoryStream(File.ReadAllBytes(csvNotePath));
input.Position = 0;
stream4.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_PARTYWISE_NOTE.csv"));
StreamUtils.Copy(input, stream4, buffer2);
}
stream4.CloseEntry();
stream4.Finish();
// Setting Capacity to Length makes GetBuffer return exactly the zip bytes, with no unused tail.
stream3.Capacity = (int)stream3.Length;
stream3.Position = 0;
byte[] bufferFinal = stream3.GetBuffer();
File.WriteAllBytes(str3, bufferFinal);
// Writing the file and reading it back leaves buffer holding the finished zip; the file is then
// removed.
buffer = File.ReadAllBytes(str3);
File.Delete(str3);

EvraNia.CoMailer.MailUtil ObjMail = new EvraNia.CoMailer.MailUtil(sCodeNo);
ObjMail.Subject = getCompname(sCodeNo) + " : Please find GSTR2A Reconciliation Summary Partywise";
ObjMail.Header = "Dear Sir/Madam,";
string email_body = " Please Check " + Main_Heading + " " + FinancialYear;
ObjMail.Body = email_body;
ObjMail.Footer = "By BrineVik";
ObjMail.AddFile(buffer, "GSTR2B_ReconciliationSummaryPartywise.zip");
ObjMail.MailFrom = "BrineVik";
// MailUtil is stored in session under Co_Mail before the redirect.
HttpContext.Current.Session["Co_Mail"] = ObjMail;
ObjMail.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", -1, "");
}
}
}

}
}
