/*
 * Stores and reads notice records in SQL Server for the current party code held in
 * HandlerCommon.codeno, together with request values from HandlerCommon.nvc. Three tables are
 * linked by refId and notice id: the notice list (tbl_gst_AdditionalNotices), the notice details
 * (_Not) and the replies (_Reply). Call Insert and InsertNotice before InsertNoticeReply, because
 * a reply finds its notice id through the detail row for the same refId. Every method opens its
 * own connection from GetDatabaseString inside a using block. The list queries return DataTables,
 * and the draft and reply views come as named DataSets from the usp_gst_AdditionalNotices
 * procedure.
 */
using EvraNia.Function;
using Handler;
using GSTExtLib.Sql;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using EvraNia.CommFunctions;

namespace GstHandler.Repository
{
    /// <summary>
    /// Holds no fields of its own, so each call depends only on its arguments and on the shared
    /// HandlerCommon values it reads.
    /// </summary>
    public class repAdditionalNotices : CtrlComman
    {
        public void Insert(string arn, string refId, string caseTypeName, string taskDesc, string assignmentDt, string status)
        {
            using (SqlConnection Con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                Con.Open();
                // Every parameter is added to this count command up front, so the same command
                // object can run the INSERT or UPDATE chosen below without being rebuilt.
                SqlCommand Cmd = new SqlCommand("Select Count(*) from [dbo].[tbl_gst_AdditionalNotices] Where [codeno]=@codeno and [refId]=@refId ", Con);
                Cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                Cmd.Parameters.Add(new SqlParameter("@refId", refId));
                Cmd.Parameters.Add(new SqlParameter("@arn", arn));
                Cmd.Parameters.Add(new SqlParameter("@caseTypeName", caseTypeName));
                Cmd.Parameters.Add(new SqlParameter("@taskDesc", taskDesc));
                Cmd.Parameters.Add(new SqlParameter("@assignmentDt", assignmentDt));
                Cmd.Parameters.Add(new SqlParameter("@status", status));
                int iExists = Convert.ToInt32(SqlManager.ExecuteScalar(Cmd));
                // Works as an upsert keyed on codeno plus refId. A new pair inserts the full row,
                // while an existing pair only has its status overwritten, so arn, caseTypeName,
                // taskDesc and assignmentDt keep their first values.
                if (iExists == 0)
                {
                    Cmd.CommandText = @"INSERT INTO [dbo].[tbl_gst_AdditionalNotices]([codeno],[arn],[refId],[caseTypeName],[taskDesc],[assignmentDt],[status])
                                            VALUES(@codeno,@arn,@refId,@caseTypeName,@taskDesc,@assignmentDt,@status)";
                }
                else
                {
                    Cmd.CommandText = "Update [dbo].[tbl_gst_AdditionalNotices] set [status] = @status Where [codeno]=@codeno and [refId]=@refId";
                }
                SqlManager.ExecuteNonQuery(Cmd);
                Con.Close();
            }
        }

        public DataTable GetAll()
        {
            DataTable item = new DataTable("record");
            using (SqlConnection con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                // The rows are copied into a temp table so that the repsub column can be added and
                // set to 'Y' where a reply exists; rows without a reply keep NULL there. The inner
                // join with the detail table drops list rows whose refId has no stored notice
                // detail. sr numbers the rows newest first: assignmentDt is rendered in style 106
                // and cast back to date, with dateformat dmy governing how the text is read.
                item = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand(
                    @"set dateformat dmy;"+
                    "SELECT ROW_NUMBER() OVER(ORDER BY cast(convert(varchar(20),assignmentDt,106) as date) desc) sr,B.id AS noticeid,A.* into #tmptbl " +
                    "FROM dbo.tbl_gst_AdditionalNotices A join compudata.dbo.tbl_gst_AdditionalNotices_Not B  on ( A.RefId=B.Refid )  "
                    +" Where codeno=@codeno; "
                    + " alter table #tmptbl add repsub varchar(10); "+
                    " update A set A.repsub='Y' from #tmptbl A join compudata.dbo.tbl_gst_AdditionalNotices_Reply B on (A.noticeid=B.noticeid) "+
                    " select * from #tmptbl; " +
                    " drop table #tmptbl; ", con)
                {
                    Parameters = { new SqlParameter("@codeno", HandlerCommon.codeno) }
                }));
                con.Close();
            }
            return item;
        }
        /// <summary>
        /// Does the same as GetAll but for every party code, and adds the party's display name and
        /// GSTIN.
        /// </summary>
        public DataTable GetBulk()
        {
            DataTable item = new DataTable("record");
            using (SqlConnection con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                // Ties on the assignment date are numbered by ascending noticeid, so two notices
                // on one day get sr 1 and 2 in id order. PartyName takes businessnm when statu is
                // '01' and name otherwise. The inner join with the party table drops notices whose
                // party row is missing, has a changedt value, or has a codeno beginning with
                // 'ZZXX'.
                item = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand(
                  @"set dateformat dmy; " +
                    "SELECT B.id AS noticeid,A.* into #tmptbl " +
                    "FROM dbo.tbl_gst_AdditionalNotices A join compudata.dbo.tbl_gst_AdditionalNotices_Not B  on ( A.RefId=B.Refid ); "
                    + " alter table #tmptbl add repsub varchar(10); " +
                    " update A set A.repsub='Y' from #tmptbl A join compudata.dbo.tbl_gst_AdditionalNotices_Reply B on (A.noticeid=B.noticeid) " +
                    " select ROW_NUMBER() OVER(ORDER BY cast(convert(varchar(20),assignmentDt,106) as date) desc,noticeid asc) sr,*," +
                    " case when isnull(pm.statu,'')='01' then pm.businessnm else pm.name end as PartyName,pm.GSTIN from #tmptbl nt inner join evrania.dbo.pmnam pm on pm.codeno=nt.codeno where (pm.changedt is null or pm.changedt ='') and pm.codeno not like 'ZZXX%'; " +
                    " drop table #tmptbl; ", con)
                ));
                con.Close();
            }
            return item;
        }
        public void InsertNotice(string type, string refId, string IssueBy, string IssueDate, string DueDate, string PersonalHearing, string SectionNo, string Attachement1, string Attachement2)
        {
            using (SqlConnection Con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                Con.Open();
                // Checks for a detail row by refId alone. The nine parameters are attached here so
                // the INSERT branch can reuse this command.
                SqlCommand Cmd = new SqlCommand("Select Count(*) from [dbo].[tbl_gst_AdditionalNotices_Not] Where [refId]=@refId ", Con);
                Cmd.Parameters.Add(new SqlParameter("@refId", refId));
                Cmd.Parameters.Add(new SqlParameter("@type", type));
                Cmd.Parameters.Add(new SqlParameter("@IssueBy", IssueBy));
                Cmd.Parameters.Add(new SqlParameter("@IssueDate", IssueDate));
                Cmd.Parameters.Add(new SqlParameter("@DueDate", DueDate));
                Cmd.Parameters.Add(new SqlParameter("@PersonalHearing", PersonalHearing));
                Cmd.Parameters.Add(new SqlParameter("@SectionNo", SectionNo));
                Cmd.Parameters.Add(new SqlParameter("@Attachement1", Attachement1));
                Cmd.Parameters.Add(new SqlParameter("@Attachement2", Attachement2));
                int iExists = Convert.ToInt32(SqlManager.ExecuteScalar(Cmd));
                // On a first call for a refId, the detail row is inserted. When the refId already
                // exists, its stored details are left unchanged and every reply linked to that
                // notice is deleted instead, which clears repsub and isview for it in later reads.
                if (iExists == 0)
                {
                    Cmd.CommandText = @"INSERT INTO [dbo].[tbl_gst_AdditionalNotices_Not]([type],[refId],[IssueBy], [IssueDate],[DueDate],[PersonalHearing],[SectionNo],[Attachement1],[Attachement2])
                                            VALUES(@type,@refId,@IssueBy, @IssueDate, @DueDate, @PersonalHearing, @SectionNo, @Attachement1,@Attachement2)";

                    SqlManager.ExecuteNonQuery(Cmd);
                }
                else
                {
                    Cmd.CommandText = "Delete FROM tbl_gst_AdditionalNotices_Reply WHERE NoticeId IN (Select Id from [dbo].[tbl_gst_AdditionalNotices_Not] Where [refId]=@refId )";
                    SqlManager.ExecuteNonQuery(Cmd);
                }
                Con.Close();
            }
        }
        public void InsertNoticeReply(string refId, string ReplyDate, string Remark, string PersonalHearing, string Attach1, string Attach2, string Attach3, string Attach4, string Attach5)
        {
            using (SqlConnection Con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                Con.Open();
                // The reply is tied to the notice id of the detail row with this refId, so
                // InsertNotice must already have stored that row.
                SqlCommand Cmd = new SqlCommand("Select Id from [dbo].[tbl_gst_AdditionalNotices_Not] Where [refId]=@refId ", Con)
                {
                    Parameters = { new SqlParameter("@refId", refId) }
                };
                int iNoticeId = Convert.ToInt32(SqlManager.ExecuteScalar(Cmd));
                // Clearing removes @refId, so the reused command carries exactly the insert's nine
                // parameters.
                Cmd.Parameters.Clear();
                // A plain insert with no existence check, so calling it again for the same notice
                // adds a second reply row.
                Cmd.CommandText = @"INSERT INTO [dbo].[tbl_gst_AdditionalNotices_Reply](NoticeId,ReplyDate,Remark,PersonalHearing,Attach1,Attach2,Attach3,Attach4,Attach5)
                                        VALUES(@NoticeId,@ReplyDate,@Remark,@PersonalHearing,@Attach1,@Attach2,@Attach3,@Attach4,@Attach5)";
                Cmd.Parameters.Add(new SqlParameter("@NoticeId", iNoticeId));
                Cmd.Parameters.Add(new SqlParameter("@ReplyDate", ReplyDate));
                Cmd.Parameters.Add(new SqlParameter("@Remark", Remark));
                Cmd.Parameters.Add(new SqlParameter("@PersonalHearing", PersonalHearing));
                Cmd.Parameters.Add(new SqlParameter("@Attach1", Attach1));
                Cmd.Parameters.Add(new SqlParameter("@Attach2", Attach2));
                Cmd.Parameters.Add(new SqlParameter("@Attach3", Attach3));
                Cmd.Parameters.Add(new SqlParameter("@Attach4", Attach4));
                Cmd.Parameters.Add(new SqlParameter("@Attach5", Attach5));
                SqlManager.ExecuteNonQuery(Cmd);
                Con.Close();
            }
        }
        public DataTable GetNotice()
        {
            DataTable dtTranList = new DataTable("record");
            using (SqlConnection con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                String Query = "";
                SqlCommand Cmd = new SqlCommand();
                // When the OnlyGet value is absent, the read is first preceded by writing the read
                // flag for this refId and codeno. Any OnlyGet value, even one other than "2",
                // skips that write.
                if (HandlerCommon.nvc["OnlyGet"] == null)
                {
                    con.Open();

                    bool mrkRead = false;
                    // mrkRead stays false unless the value parses as a boolean. For example "true"
                    // gives true, while "undefined", an empty value or "yes" all leave it false.
                    if (!string.IsNullOrEmpty(HandlerCommon.nvc["mrkRead"].ToString()) && HandlerCommon.nvc["mrkRead"].ToString() != "undefined")
                    {
                        bool.TryParse(HandlerCommon.nvc["mrkRead"].ToString(), out mrkRead);
                    }

                    Query = "update tbl_gst_AdditionalNotices set mrkRead=@mrkRead WHERE refId=@refId and codeno=@codeno";
                    SqlManager.ExecuteNonQuery(new SqlCommand(Query, con)
                    {
                        Parameters = { new SqlParameter("@refId", HandlerCommon.nvc["refId"]),new SqlParameter("@mrkRead", mrkRead ),new SqlParameter("@codeno", HandlerCommon.codeno) }
                    });

                    // The connection is closed after the update and reopened below, since the read
                    // needs an open connection whether or not the update ran.
                    con.Close();
                }

                con.Open();
                // OnlyGet equal to "2" returns the raw reply rows for the notice. Any other case
                // returns the notice detail rows with display columns added.
                if (HandlerCommon.nvc["OnlyGet"] != null && HandlerCommon.nvc["OnlyGet"].ToString() == "2")
                {
                    Query = "select * from tbl_gst_AdditionalNotices_Reply " +
                            " where noticeid in (select id from tbl_gst_AdditionalNotices_Not where refId=@refId)";
                }
                else
                {
                    // Doc1, Doc2 and Mail hold 'Doc' or 'Mail' only when the matching attachment
                    // is non-empty, isview is 'view' when at least one reply exists, and ReplyDate
                    // shows a reply date from a TOP 1 subquery. sr numbers the rows by Id.
                    Query = @"SELECT ROW_NUMBER() OVER(ORDER BY Id) as sr,*,CASE ISNULL(Attachement1,'') WHEN '' THEN '' ELSE 'Doc' END AS Doc1 ,CASE ISNULL(Attachement2,'') WHEN '' THEN '' ELSE 'Doc' END AS Doc2,'Action' as issubmit
                                    ,(case when (SELECT count(*) FROM tbl_gst_AdditionalNotices_Reply Where NoticeId=tbl_gst_AdditionalNotices_Not.Id ) > 0 then 'view' else '' end) as isview  
                                    ,(SELECT top 1 ReplyDate FROM tbl_gst_AdditionalNotices_Reply Where NoticeId=tbl_gst_AdditionalNotices_Not.Id) as ReplyDate
                                    ,CASE ISNULL(Attachement1,'') WHEN '' THEN '' ELSE 'Mail' END AS Mail
                                FROM tbl_gst_AdditionalNotices_Not WHERE refId=@refId";
                }
                dtTranList = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand(Query, con)
                {
                    Parameters = { new SqlParameter("@refId", HandlerCommon.nvc["refId"]) }
                }));
                con.Close();
            }
            return dtTranList;
        }
        public DataSet GetDraft()
        {
            DataSet dsTranList = new DataSet("record");
            using (SqlConnection con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                // The procedure branches on @QryTyp. NoticeId is passed straight from the request
                // values.
                dsTranList = SqlManager.GetDataSet(new SqlDataAdapter(new SqlCommand("usp_gst_AdditionalNotices", con)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = { new SqlParameter("@QryTyp", "SelectDraft"), new SqlParameter("@NoticeId", HandlerCommon.nvc["NoticeId"])}
                }));
                con.Close();

                // The procedure must return at least three result sets; with fewer, the Tables
                // index throws before anything is returned.
                dsTranList.Tables[0].TableName = "Note";
                dsTranList.Tables[1].TableName = "Draft";
                dsTranList.Tables[2].TableName = "DraftGrid";
            }
            return dsTranList;
        }
        public DataSet GetReply()
        {
            DataSet dsTranList = new DataSet("record");
            using (SqlConnection con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                dsTranList = SqlManager.GetDataSet(new SqlDataAdapter(new SqlCommand("usp_gst_AdditionalNotices", con)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = { new SqlParameter("@QryTyp", "SelectReply"), new SqlParameter("@NoticeId", HandlerCommon.nvc["NoticeId"]) }
                }));
                con.Close();

                // Needs at least two result sets, named Note and Reply for the caller.
                dsTranList.Tables[0].TableName = "Note";
                dsTranList.Tables[1].TableName = "Reply";
            }
            return dsTranList;
        }
        public DataTable GetDraftById(int Id)
        {
            DataTable dtTranList = new DataTable("record");
            using (SqlConnection con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                // Returns an empty table when no draft has this Id.
                dtTranList = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand("SELECT * FROM tbl_gst_AdditionalNotices_Draft WHERE Id=@Id", con)
                {
                    Parameters = { new SqlParameter("@Id", Id) }
                }));
                con.Close();
            }
            return dtTranList;
        }
        public int InsertDraft(int Id, string field_Name, string field_Value, string FieldDataType)
        {
            using (SqlConnection con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                // The passed Id is replaced by the scalar the procedure returns for the "Update"
                // query type, so the caller gets back the id the procedure reports. Part, NoticeId
                // and DraftId come from the request values rather than from the arguments.
                Id = Convert.ToInt32(SqlManager.ExecuteScalar(new SqlCommand("usp_gst_AdditionalNotices", con) { 
                    CommandType = CommandType.StoredProcedure,
                    Parameters = { new SqlParameter("@QryTyp", "Update"), new SqlParameter("@Part", HandlerCommon.nvc["Part"]), 
                        new SqlParameter("@Id", Id), new SqlParameter("@NoticeId", HandlerCommon.nvc["NoticeId"]), new SqlParameter("@DraftId", HandlerCommon.nvc["DraftId"]), 
                        new SqlParameter("@field_Name",field_Name) , new SqlParameter("@field_Value", field_Value) , new SqlParameter("@FieldDataType", FieldDataType) }
                }));
                con.Close();
            }
            return Id;
        }
        public void DeleteAll()
        {
            using (SqlConnection con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                // Runs the "DeleteAll" query type for the current codeno and discards any scalar
                // result.
                SqlManager.ExecuteScalar(new SqlCommand("usp_gst_AdditionalNotices", con)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = { new SqlParameter("@QryTyp", "DeleteAll"), new SqlParameter("@codeno", HandlerCommon.codeno) }
                });
                con.Close();
            }
        }
        public void DeleteDraft(int Id)
        {
            using (SqlConnection con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                // The Part request value is passed with the Id, so the same Id can address
                // different rows depending on Part.
                SqlManager.ExecuteScalar(new SqlCommand("usp_gst_AdditionalNotices", con)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = { new SqlParameter("@QryTyp", "Delete"), new SqlParameter("@Part", HandlerCommon.nvc["Part"]), new SqlParameter("@Id", Id) }
                });
                con.Close();
            }
        }

        public DataTable GetNoticeNotification()
        {
            DataTable dtTranList = new DataTable("record");
            using (SqlConnection con = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                // The UPDATE runs first and permanently sets DueDate to NULL for this party's
                // notices whose text IsDate rejects under DMY, so that converting the remaining
                // values with style 103 (dd/mm/yyyy) does not fail. Only due dates from today
                // onward are kept, and notices in the three listed closed or replied statuses are
                // skipped. For example, a notice of type T with refId R due three days from now
                // yields "3 Day left For Response T(R)", and one due today yields "0 Day left
                // ...".
                dtTranList = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand(@"SET DateFormat DMY;
                    UPDATE tbl_gst_AdditionalNotices_Not SET DueDate = Null WHERE refId IN (SELECT refId FROM dbo.tbl_gst_AdditionalNotices WHERE codeno=@codeno) And IsDate(DueDate)=0;
                    SELECT  refId,CAST(DATEDIFF(DAY,GETDATE(),convert(DATETIME,DueDate,103)) AS VARCHAR) + ' Day left For Response ' +type + '(' + refId + ')' AS notices
                    FROM tbl_gst_AdditionalNotices_Not WHERE DueDate Is Not Null AND ISNULL(DueDate,'-NA-')<>'-NA-' AND  DATEDIFF(DAY,GETDATE(),convert(DATETIME,DueDate,103))>= 0  
                    AND refId IN (SELECT refId FROM dbo.tbl_gst_AdditionalNotices WHERE codeno=@codeno
                    AND  status NOT IN ('Case is closed','Reply furnished, pending for order by tax officer','Deemed Approved'));", con)
                {
                    Parameters = { new SqlParameter("@codeno", HandlerCommon.codeno) }
                }));
                con.Close();
                // The table is named Notification for the caller after it is filled.
                dtTranList.TableName = "Notification";
            }
            return dtTranList;
        }
    }
}
