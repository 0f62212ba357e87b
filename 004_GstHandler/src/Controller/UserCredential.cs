/*
 * Handles client credential, bulk return and document archive requests, dispatched on an exact,
 * case-sensitive ActionType. An unrecognised action does nothing. load and save read or update the
 * stored portal username and password, and the bulk actions return repository tables as JSON.
 * ZipDocument packs the requested return files into a fixed Documents.zip in the client's data
 * folder. ZipDocumentNext then downloads or mails that archive, so the two must be called in that
 * order.
 */
using EvraNia;
using EvraNia.CoMailer;
using GstHandler.Repository;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using Handler;

namespace GstHandler.Controller
{
    public class UserCredential : repco_ReturnFilingMaster,ICTRLHandler
    {
        #region ICTRLHandler Members
        public void Load()
        {
            if (HandlerCommon.nvc["ActionType"] == "load")
            {
                if (HandlerCommon.nvc["codeno"] != null)
                {
                    // A codeno in the request replaces the current client code and is also kept in
                    // session as GstCodeNo.
                    HandlerCommon.codeno = HandlerCommon.nvc["codeno"].ToString();
                    HttpContext.Current.Session["GstCodeNo"] = HandlerCommon.codeno;
                }
                HttpContext.Current.Session["GatewayId"] = 16;
                HandlerCommon.Resp.data = JsonConvert.SerializeObject(repPartInfo.GetUidPwd());
            }
            else if (HandlerCommon.nvc["ActionType"] == "save")
            {
                string content = string.Empty;

                using (var stream = new StreamReader(HttpContext.Current.Request.InputStream))
                {
                    content = stream.ReadToEnd();
                }
                JObject o = (JObject)JsonConvert.DeserializeObject(content);
                // Both values are read from the JSON body and URL-decoded before saving. The fresh
                // stored pair is then returned as the response.
                string U = HttpUtility.UrlDecode(HandlerCommon.JOVal(o, "Username", false));
                string P = HttpUtility.UrlDecode(HandlerCommon.JOVal(o, "Password", false));
                repPartInfo.UpdateUidPwd(U, P);
                HandlerCommon.Resp.data = JsonConvert.SerializeObject(repPartInfo.GetUidPwd());
            }
            else if (HandlerCommon.nvc["ActionType"] == "PerpareBulk")
            {
                Perpare_Bulk_GSTR_Get();
            }
            else if (HandlerCommon.nvc["ActionType"] == "PerpareBulkPDF")
            {
                Perpare_Bulk_GSTR_PDF();
            }
            else if (HandlerCommon.nvc["ActionType"] == "FillingEntry")
            {
                HandlerCommon.Resp.data = JsonConvert.SerializeObject(GetAllReturn());
            }
            else if (HandlerCommon.nvc["ActionType"] == "ZipDocument")
            {
                ZipDocument();
            }
            else if (HandlerCommon.nvc["ActionType"] == "ZipDocumentNext")
            {
                ZipDocumentNext();
            }
        }
        private void Perpare_Bulk_GSTR_PDF()
        {

            if (!string.IsNullOrEmpty(HandlerCommon.nvc["codeno"]))
            {
                HandlerCommon.codeno = HandlerCommon.nvc["codeno"].ToString();
            }


            // year and period must be numeric, or Convert.ToInt32 throws before the lookup runs.
            DataTable pdfFileTable = GetReturmPDF(HandlerCommon.codeno, Convert.ToInt32(HandlerCommon.nvc["year"]),
                Convert.ToInt32(HandlerCommon.nvc["period"]), HandlerCommon.nvc["formno"].ToString());


            JsonSerializerSettings serSetting = new JsonSerializerSettings();
            serSetting.Formatting = Formatting.None;
            serSetting.NullValueHandling = NullValueHandling.Include;
            HandlerCommon.Resp.data = JsonConvert.SerializeObject(pdfFileTable, serSetting);
        }

        private void Perpare_Bulk_GSTR_Get()
        {
            Repository.CommanGSTR78 _gstr = new Repository.CommanGSTR78();
            DataSet _dt = _gstr.Perpare_Bulk(HandlerCommon.nvc["formno"]);
            // The code reads table 0's first row for the last fetch time and GSTIN, so that table
            // needs at least one row. The list itself comes from table 1.
            string lastGetTime = _dt.Tables[0].Rows[0]["lastGetDate"].ToString();
            HttpContext.Current.Session["GSTIN"] = _dt.Tables[0].Rows[0]["GSTIN"].ToString();

            JsonSerializerSettings serSetting = new JsonSerializerSettings();
            serSetting.Formatting = Formatting.None;
            serSetting.NullValueHandling = NullValueHandling.Include;
            // The JSON is assembled by hand. lastGetTime is inserted as it is inside quotes, and
            // table 1 is serialized with nulls kept.
            HandlerCommon.Resp.data = "{\"LastTime\":\"" + lastGetTime + "\", \"data\":" + JsonConvert.SerializeObject(_dt.Tables[1], serSetting) + "}";
        }

        private void ZipDocument()
        {
            string content = string.Empty;

            using (var stream = new StreamReader(HttpContext.Current.Request.InputStream))
            {
                content = stream.ReadToEnd();
            }
            if (content.Trim() != string.Empty)
            {
                // The body is a JSON array of bare file names. An empty or blank body skips all
                // work and writes no archive.
                List<string> lstFileNames = JsonConvert.DeserializeObject<List<string>>(content);
                MemoryStream output = new MemoryStream();
                byte[] buffer = new byte[4096];
                ZipOutputStream zipstream = new ZipOutputStream(output);
                zipstream.SetLevel(9);
                foreach (string strFileName in lstFileNames)
                {
                    // A name is skipped if it has a directory part or fewer than two
                    // underscore-separated parts.
                    if (string.IsNullOrEmpty(strFileName) || System.IO.Path.GetFileName(strFileName) != strFileName)
                        continue;
                    string[] strspt = strFileName.Split('_');
                    if (strspt.Length < 2)
                        continue;
                    // The second-to-last part is the year folder. For example,
                    // "GSTR3B_Return_X_2023_4.pdf" gives "2023", which must parse as an integer.
                    // Names whose files are missing are skipped silently.
                    string iPeriod = strspt[strspt.Length - 2];
                    int iYear;
                    if (!int.TryParse(iPeriod, out iYear))
                        continue;
                    string path = System.IO.Path.Combine(pdatapath(HandlerCommon.codeno, iPeriod), strFileName);

                    if (File.Exists(path))
                    {
                        zipstream.PutNextEntry(new ZipEntry(strFileName));
                        MemoryStream file1 = new MemoryStream(File.ReadAllBytes(path));
                        StreamUtils.Copy(file1, zipstream, buffer);

                        file1.Close();
                        zipstream.CloseEntry();
                    }
                }
                zipstream.Finish();
                // GetBuffer returns the whole internal buffer, including unused capacity.
                // Shrinking Capacity to Length first makes the written bytes exactly the archive.
                output.Capacity = (int)output.Length;
                output.Position = 0;

                byte[] outputBuffer = output.GetBuffer();
                // The archive always goes to the "2017" folder of the client, whatever years the
                // files came from. Any previous Documents.zip is replaced.
                var zipFilePath = System.IO.Path.Combine(pdatapath(HandlerCommon.codeno, "2017"), "Documents.zip");
                if (File.Exists(zipFilePath))
                {
                    File.Delete(zipFilePath);
                }
                File.WriteAllBytes(zipFilePath, outputBuffer);
                zipstream.Close();
            }
        }
        private void ZipDocumentNext()
        {
            var zipFilePath = System.IO.Path.Combine(pdatapath(HandlerCommon.codeno, "2017"), "Documents.zip");
            if (File.Exists(zipFilePath))
            {
                byte[] fileArray = File.ReadAllBytes(zipFilePath);

                // zip=Download streams the archive as an attachment, and zip=Mail attaches it and
                // redirects to the mail page through session "Co_Mail". Any other value only
                // reaches the final Response.End.
                if (HandlerCommon.nvc["zip"].ToString() == "Download")
                {

                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.ContentType = "application/x-zip-compressed";
                    HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=\"Documents.zip\"");
                    HttpContext.Current.Response.Flush();
                    HttpContext.Current.Response.BinaryWrite(fileArray);
                    HttpContext.Current.Response.End();

                }
                else if (HandlerCommon.nvc["zip"].ToString() == "Mail")
                {
                    var mailExcel = new EvraNia.CoMailer.MailUtil(HandlerCommon.codeno);
                    mailExcel.Subject = "Your Documents";
                    mailExcel.Header = "Dear Sir/Madam,";
                    var strBodyMsg = " Please Find your documents as per your Requirements.";
                    mailExcel.Body = strBodyMsg;
                    mailExcel.Footer = "By BrineVik";
                    mailExcel.AddFile(fileArray, "Documents.zip");
                    HttpContext.Current.Session["Co_Mail"] = mailExcel;
                    mailExcel.MailFrom = "BrineVik";
                    string requestUrl = "~/BrineVik/UserCredentials.htm";
                    mailExcel.Redirect(requestUrl, requestUrl, -1, "");
                }

            }
            else
            {
                HttpContext.Current.Response.Write("Document list not provided.");
            }
            HttpContext.Current.Response.End();
        }
        #endregion
    }
}
