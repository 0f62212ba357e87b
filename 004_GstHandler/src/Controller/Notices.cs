/*
 * Turns GST notice requests into repository calls and writes the outcome into the shared
 * HandlerCommon.Resp: JSON text in data, or a Failed status with a message. Load serves list,
 * draft-edit and draft-attachment actions keyed by HandlerCommon.nvc, while LoadPartyOut serves
 * saves whose fields and uploads come from the current HttpContext form and files. Each upload
 * path follows the same order: build a server-side name from request values, resolve it under the
 * pdatapath folder for the current codeno and Finyear, reject it unless IsInFolder passes, delete
 * any file already there, save the upload, then hand the stored name to the repository.
 * DefaultPage rejects whatever reaches it.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using EvraNia.Function;
using GSTExtLib.Sql;
using Handler;
using Newtonsoft.Json;
using GstHandler;
using GstHandler.Repository;
using EvraNia.CommFunctions;

namespace GstHandler.Controller
{
    /// <summary>
    /// Handlers never return values; each reports only by mutating HandlerCommon.Resp, and the
    /// success paths set msg to "Done" or to data without touching status.
    /// </summary>
    public class Notices : CtrlComman, ICTRLHandler, ICTRLPartyOut
    {
        #region "Methods"

        /// <summary>
        /// The action name is lowercased before matching, so "Load" and "LOAD" pick the same case.
        /// A missing ActionType makes ToString throw before any case runs.
        /// </summary>
        public void Load()
        {
            switch (HandlerCommon.nvc["ActionType"].ToString().ToLower())
            {
                case "load":
                    // Unlike ActionType, pageName is compared exactly and case-sensitively, and
                    // anything unrecognized or missing falls to the last branch. For example,
                    // pageName "notice" returns the additional-notice list, not the notice list.
                    if (HandlerCommon.nvc["pageName"]== "Notice")
                    {
                        HandlerCommon.Resp.data = Newtonsoft.Json.JsonConvert.SerializeObject(GstHandler.Repository.repNotices.GetAll());
                    }
                    else if(HandlerCommon.nvc["pageName"] == "ExportXL")
                    {
                        HandlerCommon.Resp.data = Newtonsoft.Json.JsonConvert.SerializeObject(GstHandler.Repository.repNotices.GetAll_ExportXL());
                    }
                    else if (HandlerCommon.nvc["pageName"] == "Notice_Bulk")
                    {
                        HandlerCommon.Resp.data = Newtonsoft.Json.JsonConvert.SerializeObject(GstHandler.Repository.repNotices.GetBulk());
                    }
                    else if (HandlerCommon.nvc["pageName"] == "AdditionalNotice_Bulk")
                    {
                        HandlerCommon.Resp.data = Newtonsoft.Json.JsonConvert.SerializeObject(new GstHandler.Repository.repAdditionalNotices().GetBulk());
                    }
                    else
                    {
                        HandlerCommon.Resp.data = Newtonsoft.Json.JsonConvert.SerializeObject(new GstHandler.Repository.repAdditionalNotices().GetAll());
                    }
                    break;
                case "additionalnoticeload":
                    HandlerCommon.Resp.data = Newtonsoft.Json.JsonConvert.SerializeObject(new GstHandler.Repository.repAdditionalNotices().GetNotice());
                    break;
                case "noticeload":
                    HandlerCommon.Resp.data = Newtonsoft.Json.JsonConvert.SerializeObject(new GstHandler.Repository.repNotices().GetNotice());
                    break;
                case "draftload":
                    // The client receives one JSON object whose properties are the DataSet's table
                    // names, so the draft tables and the party information arrive in a single
                    // response.
                    DataSet dom = new GstHandler.Repository.repAdditionalNotices().GetDraft();

                    DataTable dt = GstHandler.Repository.repPartInfo.GetInfo(conn).Table;
                    // Renaming sets the key the party table appears under in the serialized
                    // DataSet. Add throws a DuplicateNameException if the draft set already holds
                    // a table named GInfo.
                    dt.TableName = "GInfo";
                    // Copy yields a table with no owning DataSet; Tables.Add throws if the table
                    // passed to it already belongs to another DataSet.
                    dom.Tables.Add(dt.Copy());

                    HandlerCommon.Resp.data = Newtonsoft.Json.JsonConvert.SerializeObject(dom);
                    break;
                case "replyload":
                    HandlerCommon.Resp.data = Newtonsoft.Json.JsonConvert.SerializeObject(new GstHandler.Repository.repAdditionalNotices().GetReply());
                    break;
                // Both actions go through one method; the id that InsertDraft returns is sent
                // back, so the client can learn the row an insert produced.
                case "update":
                case "insert":
                    this.Update();
                    break;
                case "delete":
                    this.Delete();
                    break;
                case "deleteall":
                    this.DeleteAll();
                    break;
                case "draftattach":
                    DraftAttach();
                    break;
                case "deletedraftatt":
                    DeleteDraftAtt();
                    break;
                case "updateyr":
                    updateyr();
                    break;
                default:
                    HandlerCommon.Resp.status = enstatus.Failed;
                    HandlerCommon.Resp.msg = "Invalid Request";
                    break;
            }
        }

        public void LoadPartyOut()
        {
            // Upload and save actions are dispatched here, matched on the same lowercased
            // ActionType rule as Load.
            switch (HandlerCommon.nvc["ActionType"].ToString().ToLower())
            {
                case "driversave":
                    this.DriverSave();
                    break;
                case "driversave_extranotice1":
                    this.DriverSave_ExtraNotice1();
                    break;
                case "additionalsave":
                    this.AdditionalSave();
                    break;
                case "ans":
                    this.AdditionalNoticeSave();
                    break;
                case "reply":
                    this.AdditionalNoticeReplySave();
                    break;
                default:
                    HandlerCommon.Resp.status = enstatus.Failed;
                    HandlerCommon.Resp.msg = "Invalid Request";
                    break;
            }
        }


        /// <summary>
        /// At least one uploaded file is required, but only Files[0] is stored. Any missing form
        /// field makes ToString throw, and no try/catch here turns that into a Failed response.
        /// </summary>
        protected void DriverSave()
        {
            if (HttpContext.Current.Request.Files.Count > 0)
            {
                NameValueCollection nvcFrm = HttpContext.Current.Request.Form;

                string Order_Id = nvcFrm["Order_Id"].ToString().Trim();
                string IssuedBy = nvcFrm["IssuedBy"].ToString().Trim();
                string Type = nvcFrm["Type"].ToString().Trim();
                string Description = nvcFrm["Description"].ToString().Trim();
                string IssuanceDate = nvcFrm["IssuanceDate"].ToString().Trim();

                string DueDate = nvcFrm["DueDate"].ToString().Trim();
                string DemandAmount = nvcFrm["DemandAmount"].ToString().Trim();

                // Only the first ten characters are kept. A 19-character value, such as a date
                // followed by a time, loses everything after its first ten characters.
                if (DueDate.Length > 10)
                {
                    DueDate = DueDate.Substring(0, 10);
                }

                // The name depends only on Order_Id, so uploading again for the same order
                // replaces the earlier PDF. For example, Order_Id "A7" gives "Gst_Notice_A7.pdf".
                string filename = "Gst_Notice_" + Order_Id + ".pdf";

                string folder = this.pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString());
                String pdfilepath = Path.Combine(folder, filename);

                // The check runs before any disk change, so an Order_Id containing segments such
                // as ..\ that resolve outside the folder writes nothing and records nothing.
                if (!IsInFolder(folder, pdfilepath))
                {
                    HandlerCommon.Resp.status = enstatus.Failed;
                    HandlerCommon.Resp.msg = "Invalid file name";
                    return;
                }

                // The old file is removed first so that SaveAs always writes to a free path.
                if (File.Exists(pdfilepath))
                {
                    File.Delete(pdfilepath);
                }

                HttpContext.Current.Request.Files[0].SaveAs(pdfilepath);

                // The row is written only after the file has been saved.
                repNotices.Insert(Order_Id, IssuedBy, Type, Description, IssuanceDate, DueDate, DemandAmount, filename);

                HandlerCommon.Resp.msg = "Done";
            }
            else
            {
                HandlerCommon.Resp.status = enstatus.Failed;
                HandlerCommon.Resp.msg = "No file";
            }
        }

        /// <summary>
        /// This mirrors DriverSave with two differences. The "_1" suffix keeps the file apart from
        /// the main notice PDF ("A7" gives "Gst_Notice_A7_1.pdf"), and the record goes to
        /// Update_ExtraNotice1 instead of Insert.
        /// </summary>
        protected void DriverSave_ExtraNotice1()
        {
            if (HttpContext.Current.Request.Files.Count > 0)
            {
                NameValueCollection nvcFrm = HttpContext.Current.Request.Form;

                string Order_Id = nvcFrm["Order_Id"].ToString().Trim();
                string IssuedBy = nvcFrm["IssuedBy"].ToString().Trim();
                string Type = nvcFrm["Type"].ToString().Trim();
                string Description = nvcFrm["Description"].ToString().Trim();
                string IssuanceDate = nvcFrm["IssuanceDate"].ToString().Trim();

                string DueDate = nvcFrm["DueDate"].ToString().Trim();
                string DemandAmount = nvcFrm["DemandAmount"].ToString().Trim();

                if (DueDate.Length > 10)
                {
                    DueDate = DueDate.Substring(0, 10);
                }

                string filename = "Gst_Notice_" + Order_Id + "_1.pdf";

                string folder = this.pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString());
                String pdfilepath = Path.Combine(folder, filename);

                if (!IsInFolder(folder, pdfilepath))
                {
                    HandlerCommon.Resp.status = enstatus.Failed;
                    HandlerCommon.Resp.msg = "Invalid file name";
                    return;
                }

                if (File.Exists(pdfilepath))
                {
                    File.Delete(pdfilepath);
                }

                HttpContext.Current.Request.Files[0].SaveAs(pdfilepath);

                repNotices.Update_ExtraNotice1(Order_Id, IssuedBy, Type, Description, IssuanceDate, DueDate, DemandAmount, filename);

                HandlerCommon.Resp.msg = "Done";
            }
            else
            {
                HandlerCommon.Resp.status = enstatus.Failed;
                HandlerCommon.Resp.msg = "No file";
            }
        }

        /// <summary>
        /// Unlike the other save handlers, any exception here becomes a Failed response with "Save
        /// failed", including one caused by a missing form field. No file is read.
        /// </summary>
        protected void AdditionalSave()
        {
            try
            {
                NameValueCollection nvcFrm = HttpContext.Current.Request.Form;

                string taskDesc = nvcFrm["taskDesc"].ToString().Trim();
                string refId = nvcFrm["refId"].ToString().Trim();
                string assignmentDt = nvcFrm["assignmentDt"].ToString().Trim();
                string caseTypeName = nvcFrm["caseTypeName"].ToString().Trim();
                string arn = nvcFrm["arn"].ToString().Trim();
                string status = nvcFrm["status"].ToString().Trim();

                new GstHandler.Repository.repAdditionalNotices().Insert(arn, refId, caseTypeName, taskDesc, assignmentDt, status);

                HandlerCommon.Resp.msg = "Done";
            }
            catch
            {
                HandlerCommon.Resp.status = enstatus.Failed;
                HandlerCommon.Resp.msg = "Save failed";
            }
        }

        /// <summary>
        /// Attachments are optional and handled separately by part name. ReplyDate is always sent
        /// as an empty string, and DueDate is cut to ten characters as in DriverSave.
        /// </summary>
        protected void AdditionalNoticeSave()
        {
            NameValueCollection nvcFrm = HttpContext.Current.Request.Form;

            string type = nvcFrm["type"].ToString().Trim();
            string refId = nvcFrm["refId"].ToString().Trim();
            string IssueDate = nvcFrm["IssueDate"].ToString().Trim();
            string DueDate = nvcFrm["DueDate"].ToString().Trim();
            string PersonalHearing = nvcFrm["PersonalHearing"].ToString().Trim();
            string SectionNo = nvcFrm["SectionNo"].ToString().Trim();

            string ReplyDate = "";

            if (DueDate.Length > 10)
            {
                DueDate = DueDate.Substring(0, 10);
            }

            // Each name stays empty when its part is absent, and the empty value is what the
            // repository receives.
            string fileattachement1 = "";
            string fileattachement2 = "";

            if (HttpContext.Current.Request.Files.Count > 0)
            {
                string pdfilepath = "";

                if (HttpContext.Current.Request.Files["Attachement1"] != null)
                {

                    // The extension comes from the client's file name as given, case included. For
                    // refId "R5" and upload "scan.PDF", the stored name is
                    // "Gst_Notice_R5Attachement1.PDF".
                    String fileExtension =System.IO.Path.GetExtension(HttpContext.Current.Request.Files["Attachement1"].FileName);

                    fileattachement1 = "Gst_Notice_" + refId + "Attachement1"+ fileExtension;

                    string folder = this.pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString());
                    pdfilepath = Path.Combine(folder, fileattachement1);

                    if (!IsInFolder(folder, pdfilepath))
                    {
                        HandlerCommon.Resp.status = enstatus.Failed;
                        HandlerCommon.Resp.msg = "Invalid file name";
                        return;
                    }

                    if (File.Exists(pdfilepath))
                    {
                        File.Delete(pdfilepath);
                    }

                    HttpContext.Current.Request.Files["Attachement1"].SaveAs(pdfilepath);
                }

                // If this second path fails the check, the first attachment has already been saved
                // but InsertNotice is never called.
                if (HttpContext.Current.Request.Files["Attachement2"] != null)
                {
                    String fileExtension = System.IO.Path.GetExtension(HttpContext.Current.Request.Files["Attachement2"].FileName);

                    fileattachement2 = "Gst_Notice_" + refId + "Attachement2" + fileExtension;

                    string folder = this.pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString());
                    pdfilepath = Path.Combine(folder, fileattachement2);

                    if (!IsInFolder(folder, pdfilepath))
                    {
                        HandlerCommon.Resp.status = enstatus.Failed;
                        HandlerCommon.Resp.msg = "Invalid file name";
                        return;
                    }

                    if (File.Exists(pdfilepath))
                    {
                        File.Delete(pdfilepath);
                    }

                    HttpContext.Current.Request.Files["Attachement2"].SaveAs(pdfilepath);
                }

            }
            new GstHandler.Repository.repAdditionalNotices().InsertNotice(type, refId, ReplyDate, IssueDate, DueDate, PersonalHearing, SectionNo, fileattachement1, fileattachement2);

            HandlerCommon.Resp.msg = "Done";
        }

        /// <summary>
        /// Every uploaded file is saved, named by its position in the request, but only the first
        /// five names are passed to InsertNoticeReply. A sixth or later file is written to disk
        /// with no recorded name.
        /// </summary>
        protected void AdditionalNoticeReplySave()
        {
            NameValueCollection nvcFrm = HttpContext.Current.Request.Form;

            string type = nvcFrm["type"].ToString().Trim();
            string refId = nvcFrm["refId"].ToString().Trim();
            string ReplyDate = nvcFrm["ReplyDate"].ToString().Trim();
            string PersonalHearing = nvcFrm["PersonalHearing"].ToString().Trim();

            string fileattachement1 = "";
            string fileattachement2 = "";
            string fileattachement3 = "";
            string fileattachement4 = "";
            string fileattachement5 = "";
            
            int totalfile = HttpContext.Current.Request.Files.Count;
            if (totalfile > 0)
            {
                for (int i = 0; i < totalfile; i++)
                {
                    string filename = "";
                    if (HttpContext.Current.Request.Files[i] != null)
                    {
                        String fileExtension = System.IO.Path.GetExtension(HttpContext.Current.Request.Files[i].FileName);
                        // For example, refId "R5" with a third upload "a.jpg" (index 2) gives
                        // "Gst_NoticeReply_R5Attach_2.jpg". Because names depend only on refId and
                        // index, a later reply with the same refId overwrites earlier files.
                        filename = "Gst_NoticeReply_" + refId + "Attach_" + i.ToString() + fileExtension;
                        string folder = this.pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString());
                        string pdfilepath = Path.Combine(folder, filename);

                        // A failed check stops the loop, so files at earlier indexes are already
                        // on disk but no reply row is inserted.
                        if (!IsInFolder(folder, pdfilepath))
                        {
                            HandlerCommon.Resp.status = enstatus.Failed;
                            HandlerCommon.Resp.msg = "Invalid file name";
                            return;
                        }

                        if (File.Exists(pdfilepath))
                        {
                            File.Delete(pdfilepath);
                        }
                        HttpContext.Current.Request.Files[i].SaveAs(pdfilepath);
                    }

                    // The slot follows the index even when the entry is null, leaving an empty
                    // name in that slot.
                    if (i == 0)
                    {
                        fileattachement1 = filename;
                    }
                    else if (i == 1)
                    {
                        fileattachement2 = filename;
                    }
                    else if (i == 2)
                    {
                        fileattachement3 = filename;
                    }
                    else if (i == 3)
                    {
                        fileattachement4 = filename;
                    }
                    else if (i == 4)
                    {
                        fileattachement5 = filename;
                    }
                }
            }

            new GstHandler.Repository.repAdditionalNotices().InsertNoticeReply(refId, ReplyDate, "", PersonalHearing, 
                fileattachement1, fileattachement2, fileattachement3,fileattachement4,fileattachement5);

            HandlerCommon.Resp.msg = "Done";
        }

        /// <summary>
        /// Sets yr on one row of either the notices table (Part exactly "Notice") or the
        /// additional-notices table (any other Part, including a missing one). An unparsable
        /// NoticeId becomes 0.
        /// </summary>
        protected void updateyr()
        {
            int Id; int.TryParse(HandlerCommon.nvc["NoticeId"], out Id);     
            string val = HandlerCommon.nvc["yr"];
            string partName = HandlerCommon.nvc["Part"];

            using (var dbConn = new System.Data.SqlClient.SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                string query = "";
                SqlCommand sqlComm = new SqlCommand();
                dbConn.Open();

                if (partName == "Notice")
                {
                    // Matching codeno as well as id limits the update to rows of the current code,
                    // so an id that belongs to another code changes nothing.
                    query = "update tbl_gst_Notices set yr=@yr WHERE id=@Id and codeno=@codeno";
                }
                else
                {
                    query = "update tbl_gst_AdditionalNotices set yr=@yr WHERE id=@Id and codeno=@codeno";
                }

                // All values travel as parameters rather than as SQL text. The id is sent as a
                // string, and SQL Server converts it for the comparison with the id column.
                SqlManager.ExecuteNonQuery(new SqlCommand(query, dbConn)
                {
                    Parameters ={    new SqlParameter("@Id", Id.ToString()),                        
                        new SqlParameter("@yr", val),
                        new SqlParameter("@codeno", HandlerCommon.codeno)
                        }
                });

                dbConn.Close();
            }
        }

        /// <summary>
        /// Saves a single edited cell of a draft row. The columns Tax, Interest, Others and Total,
        /// matched case-insensitively, are marked "N" and every other column "S"; for example,
        /// ColId "interest" gives "N". A missing ColId throws at ToUpper.
        /// </summary>
        protected void Update()
        {
            Int32 Id;
            Int32.TryParse(HandlerCommon.nvc["Id"], out Id);            

            String ColId = HandlerCommon.nvc["ColId"];
            String CellText = HandlerCommon.nvc["CellText"];

            String sqltype = "S";
            if (ColId.ToUpper() == "Tax".ToUpper() || ColId.ToUpper() == "Interest".ToUpper() || ColId.ToUpper() == "Others".ToUpper() || ColId.ToUpper() == "Total".ToUpper())
            {
                sqltype = "N";
            }

            // Until InsertDraft returns, data holds the incoming id. Afterwards it holds the id
            // InsertDraft returned, for example {"id":12}.
            HandlerCommon.Resp.data = "{ \"id\":" + Id.ToString() + "}";
            Id = new GstHandler.Repository.repAdditionalNotices().InsertDraft(Id, ColId, CellText, sqltype);

            HandlerCommon.Resp.data = "{ \"id\":" + Id.ToString() + "}";
        }

        /// <summary>
        /// An unparsable or missing Id reaches DeleteDraft as 0.
        /// </summary>
        protected void Delete()
        {
            Int32 Id;
            Int32.TryParse(HandlerCommon.nvc["Id"], out Id);

            new GstHandler.Repository.repAdditionalNotices().DeleteDraft(Id);
        }

        /// <summary>
        /// No id is read from the request; what DeleteAll removes is decided inside the repository.
        /// </summary>
        protected void DeleteAll()
        {
            new GstHandler.Repository.repAdditionalNotices().DeleteAll();
        }

        /// <summary>
        /// The draft's Attachement column holds a list where each file name is followed by "~". A
        /// new upload is appended, so "a.pdf~" becomes
        /// "a.pdf~Gst_Notice_DraftAttach_&lt;ticks&gt;.pdf~", and the updated list is returned in
        /// msg for the client.
        /// </summary>
        protected void DraftAttach()
        {
            if (HttpContext.Current.Request.Files.Count > 0)
            {
                GstHandler.Repository.repAdditionalNotices opacc = new GstHandler.Repository.repAdditionalNotices();

                int DraftId = System.Convert.ToInt32(HttpContext.Current.Request.Form["DraftId"].ToString().Trim());

                // Rows[0] throws if no draft matches DraftId, and Convert.ToInt32 throws on a
                // non-numeric DraftId.
                string dbAttachement = opacc.GetDraftById(DraftId).Rows[0]["Attachement"].ToString();

                // The extension is the text after the last dot, so "report.final.pdf" gives "pdf".
                // A name with no dot keeps the whole name as its extension.
                string[] fname = HttpContext.Current.Request.Files[0].FileName.Split('.');                
                // Ticks make each upload name distinct across calls, so earlier attachments of the
                // same draft are not replaced.
                string filename = "Gst_Notice_DraftAttach_" + System.DateTime.Now.Ticks.ToString() + "." + fname[fname.Length - 1];

                string folder = this.pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString());
                String pdfilepath = Path.Combine(folder, filename);

                if (!IsInFolder(folder, pdfilepath))
                {
                    HandlerCommon.Resp.status = enstatus.Failed;
                    HandlerCommon.Resp.msg = "Invalid file name";
                    return;
                }

                if (File.Exists(pdfilepath))
                {
                    File.Delete(pdfilepath);
                }

                HttpContext.Current.Request.Files[0].SaveAs(pdfilepath);
                dbAttachement = dbAttachement + filename + "~";

                opacc.InsertDraft(DraftId, "Attachement", dbAttachement, "S");

                HandlerCommon.Resp.msg = dbAttachement;
            }
            else
            {
                HandlerCommon.Resp.status = enstatus.Failed;
                HandlerCommon.Resp.msg = "No file";
            }
        }

        /// <summary>
        /// Removes one file both from disk and from the draft's "~"-separated list, then returns
        /// the remaining list in msg. An empty filename does nothing and leaves Resp unchanged.
        /// </summary>
        protected void DeleteDraftAtt()
        {
            string filename = HandlerCommon.nvc["filename"].ToString();
            if (filename != "")
            {
                GstHandler.Repository.repAdditionalNotices opacc = new GstHandler.Repository.repAdditionalNotices();

                int DraftId = System.Convert.ToInt32(HandlerCommon.nvc["Id"].ToString().Trim());

                string dbAttachement = opacc.GetDraftById(DraftId).Rows[0]["Attachement"].ToString();

                string folder = this.pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString());
                String pdfilepath = Path.Combine(folder, filename);

                // The file name comes straight from the request, so this check is what keeps the
                // deletion inside the data folder.
                if (!IsInFolder(folder, pdfilepath))
                {
                    HandlerCommon.Resp.status = enstatus.Failed;
                    HandlerCommon.Resp.msg = "Invalid file name";
                    return;
                }

                if (File.Exists(pdfilepath))
                {
                    File.Delete(pdfilepath);
                }

                // Replace removes every occurrence of the name plus its "~", even if the file was
                // already missing from disk.
                dbAttachement = dbAttachement.Replace(filename + "~", "");
                opacc.InsertDraft(DraftId, "Attachement", dbAttachement, "S");

                HandlerCommon.Resp.msg = dbAttachement;
            }
        }
        
        protected string GetNoteExt(string FileName)
        {
            return FileName;
        }

        /// <summary>
        /// Both paths are resolved to absolute form, which collapses ".." segments, and then
        /// compared by prefix, ignoring case. For folder "D:\files", the path
        /// "D:\files\..\other\x.pdf" resolves to "D:\other\x.pdf" and fails. An empty folder means
        /// the process's current directory.
        /// </summary>
        private static bool IsInFolder(string folder, string filePath)
        {
            string root = Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator keeps a sibling such as "D:\files2\x.pdf" from passing the
            // prefix test for "D:\files". It also makes the folder itself fail the test, since
            // only paths below it match.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(filePath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

    }

    /// <summary>
    /// A fallback handler whose Load reports every request as Failed with "Invalid Request".
    /// </summary>
    public class DefaultPage : CtrlComman, ICTRLHandler
    {
        public void Load()
        {            
            HandlerCommon.Resp.status = enstatus.Failed;
            HandlerCommon.Resp.msg = "Invalid Request";
        }
    }
}
