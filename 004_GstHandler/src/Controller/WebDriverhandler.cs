/*
 * Serves two kinds of request selected by ActionType. One kind hands stored login details out as
 * JSON, and the other stores files posted by a client under the data folder for the current code
 * number and financial year. Each of the three login handlers reads one row from a repPartInfo
 * query and builds the JSON by hand. The four upload handlers take the first posted file, name it
 * from form, period and code number, delete any file already there under that name and save the
 * new one. The posted file in every upload handler, and the print page in EIGetPrint, is placed
 * through FileInFolder, which resolves the path and throws when the name lands outside the target
 * folder.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using COfficeExt.Function;
using Handler;
using GstHandler.Repository;
using EvraNia;
using EvraNia.CommFunctions;

namespace GstHandler.Controller
{
    /// <summary>
    /// An ActionType matching none of the eight branches leaves the response untouched, unlike
    /// GSTRB, which sets an Invalid Request warning.
    /// </summary>
    public class WebDriverhandler : CtrlComman, ICTRLPartyOut
    {
        public void LoadPartyOut()
        {
            // Each code is compared exactly and case-sensitively, so a differently cased code
            // selects nothing.
            if (HandlerCommon.nvc["ActionType"] == "LoginDetail")
            {
                GetLoginDetail();
            }
            else if (HandlerCommon.nvc["ActionType"] == "GetEWLoginDetail")
            {
                GetEWLoginDetail();
            }
            else if (HandlerCommon.nvc["ActionType"] == "GetEILoginDetail")
            {
                GetEILoginDetail();
            }
            else if (HandlerCommon.nvc["ActionType"] == "SSF")
            {
                SaveSystemFile();
            }
            else if (HandlerCommon.nvc["ActionType"] == "SSP")
            {
                SaveSummaryPDF();
            }
            else if (HandlerCommon.nvc["ActionType"] == "RE")
            {
                ReturnExcel();
            }
            else if (HandlerCommon.nvc["ActionType"] == "EGB")
            {
                EIGetBill();
            }
            else if (HandlerCommon.nvc["ActionType"] == "EGP")
            {
                EIGetPrint();
            }
        }
        /// <summary>
        /// Returns the first row's Username, Password, GSTIN and AuthPerName as one JSON object in
        /// Resp.data, and with no rows every field is an empty string. Username, Password and
        /// AuthPerName are URL-encoded, so "a b&amp;c" is sent as "a+b%26c" and the client must
        /// URL-decode it, while GSTIN is inserted as stored.
        /// </summary>
        private void GetLoginDetail()
        {
            string uid = string.Empty;
            string pwd = string.Empty;
            string GSTIN = string.Empty;
            string AuthPerName = string.Empty;
            DataTable dt = repPartInfo.GetUidPwd();
            if (dt.Rows.Count > 0)
            {
                uid = HttpUtility.UrlEncode(Convert.ToString(dt.Rows[0]["Username"]).Trim());
                pwd = HttpUtility.UrlEncode(Convert.ToString(dt.Rows[0]["Password"]).Trim());
                GSTIN = Convert.ToString(dt.Rows[0]["GSTIN"]).Trim();
                AuthPerName = HttpUtility.UrlEncode(Convert.ToString(dt.Rows[0]["AuthPerName"]).Trim());
            }
            HandlerCommon.Resp.data = "{\"userid\": \"" + uid + "\",\"password\": \"" + pwd + "\",\"GSTIN\": \"" + GSTIN + "\",\"AuthPerName\": \"" + AuthPerName + "\"}";
        }
        /// <summary>
        /// Reads EWayUserId and EWayPassword instead. JavaScriptStringEncode escapes quotes and
        /// backslashes, so a value such as ab"c arrives as ab\"c and fits inside the JSON string
        /// without any further decoding.
        /// </summary>
        private void GetEWLoginDetail()
        {
            string uid = string.Empty;
            string pwd = string.Empty;
            string GSTIN = string.Empty;
            string AuthPerName = string.Empty;
            DataTable dt = repPartInfo.GetEWUidPwd();
            if (dt.Rows.Count > 0)
            {
                uid = HttpUtility.JavaScriptStringEncode(Convert.ToString(dt.Rows[0]["EWayUserId"]).Trim());
                pwd = HttpUtility.JavaScriptStringEncode(Convert.ToString(dt.Rows[0]["EWayPassword"]).Trim());
                GSTIN = Convert.ToString(dt.Rows[0]["GSTIN"]).Trim();
            }
            HandlerCommon.Resp.data = "{\"userid\": \"" + uid + "\",\"password\": \"" + pwd + "\",\"GSTIN\": \"" + GSTIN + "\"}";
        }
        /// <summary>
        /// Has the same shape as GetEWLoginDetail, but reads EIUserId and EIPassword from
        /// repPartInfo.GetEIUidPwd.
        /// </summary>
        private void GetEILoginDetail()
        {
            string uid = string.Empty;
            string pwd = string.Empty;
            string GSTIN = string.Empty;
            string AuthPerName = string.Empty;
            DataTable dt = repPartInfo.GetEIUidPwd();
            if (dt.Rows.Count > 0)
            {
                uid = HttpUtility.JavaScriptStringEncode(Convert.ToString(dt.Rows[0]["EIUserId"]).Trim());
                pwd = HttpUtility.JavaScriptStringEncode(Convert.ToString(dt.Rows[0]["EIPassword"]).Trim());
                GSTIN = Convert.ToString(dt.Rows[0]["GSTIN"]).Trim();
            }
            HandlerCommon.Resp.data = "{\"userid\": \"" + uid + "\",\"password\": \"" + pwd + "\",\"GSTIN\": \"" + GSTIN + "\"}";
        }
        /// <summary>
        /// Saves the first posted file as
        /// GSTR&lt;formmo&gt;_System_&lt;codeno&gt;_&lt;Finyear&gt;_&lt;period&gt;&lt;Extension&gt;.
        /// For example, formmo 3B, code 101, Finyear 2017, period 4 and extension .pdf give
        /// GSTR3B_System_101_2017_4.pdf.
        /// </summary>
        private void SaveSystemFile()
        {
            if (HttpContext.Current.Request.Files.Count > 0)
            {
                // The form number comes from the formmo key. period must parse as an integer and
                // Extension must be posted, otherwise the request throws before anything is
                // written.
                int period = Convert.ToInt32(HandlerCommon.nvc["period"].ToString().Trim());
                string formNo = HandlerCommon.nvc["formmo"].ToString().Trim();
                string extension = HttpContext.Current.Request.Form["Extension"].ToString().Trim();
                string existName = "GSTR" + formNo + "_System_" + HandlerCommon.codeno + "_" + HandlerCommon.Finyear.ToString() + "_" + period.ToString() + extension;
                string saveName = FileInFolder(pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString()), existName);
                // Any existing file of that name is deleted first, so a re-upload for the same
                // form and period replaces it.
                if (File.Exists(saveName)) { File.Delete(saveName); }
                HttpContext.Current.Request.Files[0].SaveAs(saveName);
                HandlerCommon.Resp.msg = "done";
            }
            else
            {
                HandlerCommon.Resp.status = enstatus.Warning;
                HandlerCommon.Resp.msg = "Nofile";
            }
        }
        /// <summary>
        /// Works like SaveSystemFile, but the name is
        /// GSTR&lt;formmo&gt;_Summary_&lt;period&gt;&lt;Extension&gt; without code number or year.
        /// Those two values only shape the folder passed from pdatapath.
        /// </summary>
        private void SaveSummaryPDF()
        {
            if (HttpContext.Current.Request.Files.Count > 0)
            {
                int period = Convert.ToInt32(HandlerCommon.nvc["period"].ToString().Trim());
                string formNo = HandlerCommon.nvc["formmo"].ToString().Trim();
                string extension = HttpContext.Current.Request.Form["Extension"].ToString().Trim();
                string existName = "GSTR" + formNo + "_Summary_" + period.ToString() + extension;
                string saveName = FileInFolder(pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString()), existName);
                if (File.Exists(saveName)) { File.Delete(saveName); }
                HttpContext.Current.Request.Files[0].SaveAs(saveName);
                HandlerCommon.Resp.msg = "done";
            }
            else
            {
                HandlerCommon.Resp.status = enstatus.Warning;
                HandlerCommon.Resp.msg = "Nofile";
            }
        }
        /// <summary>
        /// Saves the posted file as
        /// &lt;_formName&gt;_Return_&lt;codeno&gt;_&lt;Finyear&gt;_&lt;period&gt;_&lt;FN&gt;&lt;Extension&gt;
        /// and registers it through DMSFunction.InsertDocDetailGst with a chDocNo derived from the
        /// period. _formName is not assigned in this method.
        /// </summary>
        private void ReturnExcel()
        {
            if (HttpContext.Current.Request.Files.Count > 0)
            {
                _period = Convert.ToInt32(HandlerCommon.nvc["period"].ToString().Trim());
                _formNo = HandlerCommon.nvc["formmo"].ToString().Trim();
                string fileName = HandlerCommon.nvc["FN"].ToString().Trim();
                string extension = HttpContext.Current.Request.Form["Extension"].ToString().Trim();
                int chDocNo = 0;
                // Forms 9, 9A, 9C and 4X, in any letter case, are stored with period forced to 3
                // and chDocNo 4, whatever period was posted.
                if (_formNo == "9" || _formNo.ToLower() == "9a" || _formNo.ToLower() == "9c" || _formNo.ToLower() == "4x")
                {
                    _period = 3;
                    chDocNo = 4;
                }
                else
                {
                    // Periods fall into four groups of three plus one extra code each: 4–6 and 21
                    // give 1, 7–9 and 22 give 2, 10–12 and 23 give 3, and 1–3 and 24 give 4. For
                    // example, period 8 gives 2, and a period outside these, such as 13, leaves
                    // chDocNo at 0.
                    switch (_period)
                    {
                        case 4:
                        case 5:
                        case 6:
                        case 21: chDocNo = 1; break;
                        case 7:
                        case 8:
                        case 9:
                        case 22: chDocNo = 2; break;
                        case 10:
                        case 11:
                        case 12:
                        case 23: chDocNo = 3; break;
                        case 1://January
                        case 2://Febuary
                        case 3://March
                        case 24: chDocNo = 4; break;
                    }
                }
                // For forms 9, 9A, 9C and 4X the name always carries period 3, so uploads with the
                // same FN replace one another whatever period was posted.
                string existName = _formName + "_Return_" + HandlerCommon.codeno + "_" + HandlerCommon.Finyear.ToString() + "_" + _period.ToString() + "_" + fileName + extension;
                string saveName = FileInFolder(pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString()), existName);
                if (File.Exists(saveName)) { File.Delete(saveName); }
                HttpContext.Current.Request.Files[0].SaveAs(saveName);
                DMSFunction dmsFucn = new DMSFunction();
                dmsFucn.InsertDocDetailGst(HandlerCommon.codeno, "4", HandlerCommon.Finyear.ToString(), "GST", existName, "", "N",
                    chDocNo, _formName, _period);
                HandlerCommon.Resp.msg = "done";
            }
            else
            {
                HandlerCommon.Resp.status = enstatus.Warning;
                HandlerCommon.Resp.msg = "Nofile";
            }
        }
        /// <summary>
        /// Treats the posted file as a zip archive. It is saved, extracted into a folder of the
        /// same base name next to it, and every extracted file's text is merged into one DataTable
        /// for EInvoice.Import.
        /// </summary>
        private void EIGetBill()
        {
            if (HttpContext.Current.Request.Files.Count > 0)
            {
                string extension = HttpContext.Current.Request.Form["Extension"].ToString().Trim();
                string existName = "EIBillJson_" + HandlerCommon.codeno + "_" + HandlerCommon.Finyear.ToString() + extension;
                string saveName = FileInFolder(pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString()), existName);
                if (File.Exists(saveName)) { File.Delete(saveName); }
                HttpContext.Current.Request.Files[0].SaveAs(saveName);
                string tempFolderPath = Path.Combine(pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString()), "EIBillJson_" + HandlerCommon.codeno + "_" + HandlerCommon.Finyear.ToString());
                // Files left by an earlier extraction are deleted so this archive's files are the
                // ones imported. A file that cannot be deleted is skipped silently and stays in
                // the folder, so it is read again below.
                if (Directory.Exists(tempFolderPath))
                {
                    DirectoryInfo di = new DirectoryInfo(tempFolderPath);
                    foreach (FileInfo file in di.GetFiles("*"))
                    {
                        try
                        {
                            File.Delete(file.FullName);
                        }
                        catch (Exception) { }
                    }
                }
                COfficeExt.Function.ZipWork.UnZip(saveName, tempFolderPath);
                string[] files = Directory.GetFiles(tempFolderPath);
                // With no extracted files nothing is imported, but the reply is still "done".
                if (files.Length != 0)
                {
                    string invJSONTxt = "";
                    foreach (string file in files)
                    {
                        // A comma goes before each file's text and Substring(1) drops the first
                        // one. Files holding {"a":1} and {"a":2} therefore become
                        // [{"a":1},{"a":2}], so each file has to hold one or more comma-separated
                        // JSON objects rather than an array.
                        invJSONTxt += ",";
                        invJSONTxt += File.ReadAllText(file);
                    }
                    DataTable dtBills = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>("[" + invJSONTxt.Substring(1) + "]");
                    EInvoice.Import imp = new EInvoice.Import();
                    imp.ImportSignInvoice(dtBills);
                    // QryTyp and name are changed in the shared request values for the rest of
                    // this request, not only for the log call that follows.
                    HandlerCommon.nvc["QryTyp"] = "Add";
                    HandlerCommon.nvc["name"] = "GetEIbills";
                    new repeway_APIlog().APIlog("");
                }
                HandlerCommon.Resp.msg = "done";
            }
            else
            {
                HandlerCommon.Resp.status = enstatus.Warning;
                HandlerCommon.Resp.msg = "No file";
            }
        }
        /// <summary>
        /// Reads the whole request body as Base64, decodes it as UTF-8 text and writes it to
        /// EInvoicePrint/&lt;IRN&gt;.htm under the data folder, then calls UpdatePrintFlag for that
        /// IRN. A body that is not valid Base64 throws FormatException before any file is written.
        /// </summary>
        private void EIGetPrint()
        {
            string JSONString = "";
            using (StreamReader sr = new StreamReader(HttpContext.Current.Request.InputStream))
            {
                JSONString = sr.ReadToEnd();
            }
            byte[] b = System.Convert.FromBase64String(JSONString);

            var saveData = Encoding.UTF8.GetString(b);
            string temppath = Path.Combine(pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString()), "EInvoicePrint");
            // The EInvoicePrint folder is created on first use.
            if (!Directory.Exists(temppath))
            {
                Directory.CreateDirectory(temppath);
            }
            temppath = FileInFolder(temppath, HandlerCommon.nvc["IRN"].ToString() + ".htm");
            // Deleting first makes AppendAllText write a fresh page instead of adding to an older
            // page for the same IRN.
            if (File.Exists(temppath)) File.Delete(temppath);
            File.AppendAllText(temppath, saveData);
            repEInvoice repGSTInv = new repEInvoice();
            repGSTInv.UpdatePrintFlag(HandlerCommon.nvc["IRN"].ToString());
        }
        /// <summary>
        /// Returns folder combined with name, but only when the fully resolved path stays inside
        /// the resolved folder. With folder D:\data and name ..\x.txt the full path is D:\x.txt,
        /// which does not start with D:\data\, so ArgumentException is thrown. An empty or null
        /// folder is checked as the current directory.
        /// </summary>
        private static string FileInFolder(string folder, string name)
        {
            string combined = Path.Combine(folder, name);
            string fullFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator keeps a sibling such as D:\data2\x.txt from passing the
            // prefix test for D:\data.
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(combined);
            // Letter case is ignored in the comparison, so a path differing from the folder only
            // in case still counts as inside it.
            if (!fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid file name.");
            }
            return combined;
        }
    }
}
