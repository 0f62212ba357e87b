/*
 * Reads and writes GST notices in tbl_gst_Notices, keyed by HandlerCommon.codeno and Order_Id.
 * Insert and Update_ExtraNotice1 upsert: they count matching rows, then reuse the same command and
 * parameters for either an INSERT or an UPDATE. The per-codeno readers GetAll and both export
 * methods first copy CurNoticePdf_No into PreNoticePdf_No in tbl_gst_pinfo. They then select
 * notices numbered newest first by issuance date, with Doc/Mail flag columns. The bulk variants
 * drop the codeno filter and join the party master pmnam for PartyName and GSTIN. Export methods
 * return a DataSet whose two tables are renamed Notice and AddNotice.
 */
using EvraNia.Function;
using GSTExtLib;
using GSTExtLib.Sql;
using Handler;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using EvraNia.CommFunctions;

namespace GstHandler.Repository
{
    public class repNotices : CtrlComman
    {
        /// <summary>
        /// Every parameter is bound before the count query runs, so swapping CommandText afterwards
        /// lets the same parameter collection serve the INSERT or UPDATE. The count matches on
        /// codeno and Order_Id.
        /// </summary>
        public static void Insert(string Order_Id, string IssuedBy, string Type, string Description, string IssuanceDate, string DueDate, string DemandAmount, string Attachement)
        {
            using (var sqlcon = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                sqlcon.Open();
                SqlCommand cmd = new SqlCommand(@"Select Count(*) from [dbo].[tbl_gst_Notices] Where [codeno]=@codeno and [Order_Id]=@Order_Id ", sqlcon);
                cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                cmd.Parameters.Add(new SqlParameter("@Order_Id", Order_Id));
                cmd.Parameters.Add(new SqlParameter("@IssuedBy", IssuedBy));
                cmd.Parameters.Add(new SqlParameter("@Type", Type));
                cmd.Parameters.Add(new SqlParameter("@Description", Description));
                cmd.Parameters.Add(new SqlParameter("@IssuanceDate", IssuanceDate));
                cmd.Parameters.Add(new SqlParameter("@DueDate", DueDate));
                cmd.Parameters.Add(new SqlParameter("@DemandAmount", DemandAmount));
                cmd.Parameters.Add(new SqlParameter("@Attachement", Attachement));
                if ((Convert.ToInt32(SqlManager.ExecuteScalar(cmd)) == 0))
                {
                    // No row exists for this codeno and Order_Id, so a new row is written with all
                    // fields and the attachment goes to Attachement.
                    cmd.CommandText = @"INSERT INTO [dbo].[tbl_gst_Notices]([codeno],[Order_Id],[IssuedBy],[Type],[Description],[IssuanceDate],[DueDate],[DemandAmount],[Attachement])
                                            VALUES(@codeno,@Order_Id,@IssuedBy,@Type,@Description,@IssuanceDate,@DueDate,@DemandAmount,@Attachement)";
                }
                else
                {
                    // On an existing row only DueDate and DemandAmount change; IssuedBy, Type,
                    // Description, IssuanceDate and Attachement keep the values from the first
                    // insert.
                    cmd.CommandText = @"Update [dbo].[tbl_gst_Notices] set [DueDate]=@DueDate,[DemandAmount]=@DemandAmount
                            Where [codeno]=@codeno and [Order_Id]=@Order_Id ";
                }
                SqlManager.ExecuteNonQuery(cmd);
                sqlcon.Close();
            }
        }
        /// <summary>
        /// Same count-then-upsert as Insert, but the attachment is stored in Attachement1. A fresh
        /// insert leaves Attachement unset, and an update overwrites Attachement1 along with
        /// DueDate and DemandAmount.
        /// </summary>
        public static void Update_ExtraNotice1(string Order_Id, string IssuedBy, string Type, string Description, string IssuanceDate, string DueDate, string DemandAmount, string Attachement)
        {
            using (var sqlcon = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                sqlcon.Open();
                SqlCommand cmd = new SqlCommand(@"Select Count(*) from [dbo].[tbl_gst_Notices] Where [codeno]=@codeno and [Order_Id]=@Order_Id ", sqlcon);
                cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                cmd.Parameters.Add(new SqlParameter("@Order_Id", Order_Id));
                cmd.Parameters.Add(new SqlParameter("@IssuedBy", IssuedBy));
                cmd.Parameters.Add(new SqlParameter("@Type", Type));
                cmd.Parameters.Add(new SqlParameter("@Description", Description));
                cmd.Parameters.Add(new SqlParameter("@IssuanceDate", IssuanceDate));
                cmd.Parameters.Add(new SqlParameter("@DueDate", DueDate));
                cmd.Parameters.Add(new SqlParameter("@DemandAmount", DemandAmount));
                cmd.Parameters.Add(new SqlParameter("@Attachement", Attachement));
                if ((Convert.ToInt32(SqlManager.ExecuteScalar(cmd)) == 0))
                {
                    cmd.CommandText = @"INSERT INTO [dbo].[tbl_gst_Notices]([codeno],[Order_Id],[IssuedBy],[Type],[Description],[IssuanceDate],[DueDate],[DemandAmount],[Attachement1])
                                            VALUES(@codeno,@Order_Id,@IssuedBy,@Type,@Description,@IssuanceDate,@DueDate,@DemandAmount,@Attachement)";
                }
                else
                {
                    cmd.CommandText = @"Update [dbo].[tbl_gst_Notices] set [DueDate]=@DueDate,[DemandAmount]=@DemandAmount,Attachement1=@Attachement
                            Where [codeno]=@codeno and [Order_Id]=@Order_Id ";
                }
                SqlManager.ExecuteNonQuery(cmd);
                sqlcon.Close();
            }
        }

        /// <summary>
        /// Returns every notice for the current codeno as table "record". The pinfo update runs on
        /// the same connection before the select.
        /// </summary>
        public static DataTable GetAll()
        {
            DataTable dt = new DataTable("record");
            using (SqlConnection con = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand();
                SqlManager.ExecuteNonQuery(new SqlCommand(@"Update [dbo].[tbl_gst_pinfo] set [PreNoticePdf_No]=CurNoticePdf_No Where [codeno]=@codeno ", con)
                { Parameters = { new SqlParameter("@codeno", HandlerCommon.codeno) } });
                cmd = new SqlCommand();
                // set dateformat dmy makes string dates parse as day-month-year, and the
                // convert/cast pair turns IssuanceDate into a date, so ROW_NUMBER orders by
                // calendar date and sr 1 is the latest notice. Doc and Mail hold 'Doc'/'Mail' only
                // when Attachement is non-empty, and Doc1 does the same for Attachement1. A row
                // with Attachement null and Attachement1 set yields Doc '', Mail '', Doc1 'Doc'.
                dt = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand(@"set dateformat dmy;SELECT ROW_NUMBER() OVER(ORDER BY cast(convert(varchar(20),IssuanceDate,106) as date) desc) sr,*,CASE ISNULL(Attachement,'') WHEN '' THEN '' ELSE 'Doc' END AS Doc,CASE ISNULL(Attachement1,'') WHEN '' THEN '' ELSE 'Doc' END AS Doc1,CASE ISNULL(Attachement,'') WHEN '' THEN '' ELSE 'Mail' END AS Mail FROM dbo.tbl_gst_Notices Where codeno=@codeno", con) { Parameters = { new SqlParameter("@codeno", HandlerCommon.codeno) } }));
                con.Close();
            }
            return dt;
        }
        /// <summary>
        /// Covers all codenos and skips the pinfo update. The inner join drops notices with no
        /// pmnam row. It also drops parties with a non-empty changedt or a codeno starting with
        /// ZZXX.
        /// </summary>
        public static DataTable GetBulk()
        {
            DataTable dt = new DataTable("record");
            using (SqlConnection con = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand();
                cmd = new SqlCommand();
                // PartyName takes businessnm when statu is '01'; any other statu, including null,
                // falls back to name.
                dt = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand(@"set dateformat dmy;SELECT ROW_NUMBER() OVER(ORDER BY cast(convert(varchar(20),IssuanceDate,106) as date) desc) sr,*,CASE ISNULL(Attachement,'') WHEN '' THEN '' ELSE 'Doc' END AS Doc,CASE ISNULL(Attachement1,'') WHEN '' THEN '' ELSE 'Doc' END AS Doc1,CASE ISNULL(Attachement,'') WHEN '' THEN '' ELSE 'Mail' END AS Mail,case when isnull(pm.statu,'')='01' then pm.businessnm else pm.name end as PartyName,pm.GSTIN FROM dbo.tbl_gst_Notices nt inner join evrania.dbo.pmnam pm on pm.codeno=nt.codeno where (pm.changedt is null or pm.changedt ='') and pm.codeno not like 'ZZXX%'", con) ));
                con.Close();
            }
            return dt;
        }
        /// <summary>
        /// The batch returns two result sets. The first is the codeno's notices, with Doc and Mail
        /// but no Doc1 column. The second is additional notices joined to compudata's
        /// tbl_gst_AdditionalNotices_Not on RefId, with B.id exposed as noticeid and numbered by
        /// assignmentDt newest first.
        /// </summary>
        public static DataSet GetAll_ExportXL()
        {
            DataSet dt = new DataSet("record");
            using (SqlConnection con = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand();
                SqlManager.ExecuteNonQuery(new SqlCommand(@"Update [dbo].[tbl_gst_pinfo] set [PreNoticePdf_No]=CurNoticePdf_No Where [codeno]=@codeno ", con)
                { Parameters = { new SqlParameter("@codeno", HandlerCommon.codeno) } });
                cmd = new SqlCommand();
                dt = SqlManager.GetDataSet(new SqlDataAdapter(new SqlCommand(@"set dateformat dmy;" +
                    " SELECT ROW_NUMBER() OVER(ORDER BY cast(convert(varchar(20),IssuanceDate,106) as date) desc) sr,*,CASE ISNULL(Attachement,'') WHEN '' THEN '' ELSE 'Doc' END AS Doc,CASE ISNULL(Attachement,'') WHEN '' THEN '' ELSE 'Mail' END AS Mail FROM dbo.tbl_gst_Notices Where codeno=@codeno; " +
                    " SELECT ROW_NUMBER() OVER(ORDER BY cast(convert(varchar(20), assignmentDt, 106) as date) desc) sr,B.id AS noticeid,A.* FROM dbo.tbl_gst_AdditionalNotices A join compudata.dbo.tbl_gst_AdditionalNotices_Not B  on ( A.RefId=B.Refid )  Where codeno=@codeno; ", con) { Parameters = { new SqlParameter("@codeno", HandlerCommon.codeno) } }));
                // Tables are renamed by position, so the order of the two SELECTs in the batch
                // fixes which table becomes Notice and which becomes AddNotice.
                dt.Tables[0].TableName = "Notice";
                dt.Tables[1].TableName = "AddNotice";
                con.Close();
            }
            return dt;
        }
        /// <summary>
        /// An instance method running the same pinfo update and two-result batch as
        /// GetAll_ExportXL, with tables renamed the same way.
        /// </summary>
        public DataSet Getexportxl_notice()
        {
            DataSet dt = new DataSet("record");
            using (SqlConnection con = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand();
                SqlManager.ExecuteNonQuery(new SqlCommand(@"Update [dbo].[tbl_gst_pinfo] set [PreNoticePdf_No]=CurNoticePdf_No Where [codeno]=@codeno ", con)
                { Parameters = { new SqlParameter("@codeno", HandlerCommon.codeno) } });
                cmd = new SqlCommand();
                dt = SqlManager.GetDataSet(new SqlDataAdapter(new SqlCommand(@"set dateformat dmy;" +
                    " SELECT ROW_NUMBER() OVER(ORDER BY cast(convert(varchar(20),IssuanceDate,106) as date) desc) sr,*,CASE ISNULL(Attachement,'') WHEN '' THEN '' ELSE 'Doc' END AS Doc,CASE ISNULL(Attachement,'') WHEN '' THEN '' ELSE 'Mail' END AS Mail FROM dbo.tbl_gst_Notices Where codeno=@codeno; " +
                    " SELECT ROW_NUMBER() OVER(ORDER BY cast(convert(varchar(20), assignmentDt, 106) as date) desc) sr,B.id AS noticeid,A.* FROM dbo.tbl_gst_AdditionalNotices A join compudata.dbo.tbl_gst_AdditionalNotices_Not B  on ( A.RefId=B.Refid )  Where codeno=@codeno; ", con) { Parameters = { new SqlParameter("@codeno", HandlerCommon.codeno) } }));
                dt.Tables[0].TableName = "Notice";
                dt.Tables[1].TableName = "AddNotice";
                con.Close();
            }
            return dt;
        }
        /// <summary>
        /// Covers all codenos without the pinfo update. Both result sets are filtered through pmnam
        /// as in GetBulk.
        /// </summary>
        public DataSet Getexportxl_notice_bulk()
        {
            DataSet dt = new DataSet("record");
            using (SqlConnection con = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand();
                // SELECT INTO, ALTER, UPDATE and DROP return no result sets, so the batch yields
                // exactly two tables: the notices and the final select from #tmptbl. repsub is 'Y'
                // for additional notices with a reply row in tbl_gst_AdditionalNotices_Reply, else
                // null. noticeid breaks ties between equal assignment dates.
                dt = SqlManager.GetDataSet(new SqlDataAdapter(new SqlCommand(@"set dateformat dmy;"+
                "SELECT ROW_NUMBER() OVER(ORDER BY cast(convert(varchar(20),IssuanceDate,106) as date) desc) sr,*,CASE ISNULL(Attachement,'') WHEN '' THEN '' ELSE 'Doc' END AS Doc,CASE ISNULL(Attachement,'') WHEN '' THEN '' ELSE 'Mail' END AS Mail,case when isnull(pm.statu,'')='01' then pm.businessnm else pm.name end as PartyName,pm.GSTIN FROM dbo.tbl_gst_Notices nt inner join evrania.dbo.pmnam pm on pm.codeno=nt.codeno where (pm.changedt is null or pm.changedt ='') and pm.codeno not like 'ZZXX%';"+

"set dateformat dmy;SELECT B.id AS noticeid,A.* into #tmptbl FROM dbo.tbl_gst_AdditionalNotices A join compudata.dbo.tbl_gst_AdditionalNotices_Not B  on ( A.RefId=B.Refid ); "+
 
" alter table #tmptbl add repsub varchar(10); "+

" update A set A.repsub='Y' from #tmptbl A join compudata.dbo.tbl_gst_AdditionalNotices_Reply B on (A.noticeid=B.noticeid) "+

" select ROW_NUMBER() OVER(ORDER BY cast(convert(varchar(20),assignmentDt,106) as date) desc,noticeid asc) sr,*,case when isnull(pm.statu,'')='01' then pm.businessnm else pm.name end as PartyName,pm.GSTIN from #tmptbl nt inner join evrania.dbo.pmnam pm on pm.codeno=nt.codeno where (pm.changedt is null or pm.changedt ='') and pm.codeno not like 'ZZXX%'; "+

" drop table #tmptbl; ", con)));
                dt.Tables[0].TableName = "Notice";
                dt.Tables[1].TableName = "AddNotice";
                con.Close();
            }
            return dt;
        }

        /// <summary>
        /// Unless the request carries OnlyGet, writes mrkReplied on the notice whose id is refId
        /// and that belongs to the current codeno, then returns the same rows and columns as
        /// GetAll. When OnlyGet is present, nothing is written.
        /// </summary>
        public DataTable GetNotice()
        {
            DataTable dt = new DataTable("record");
            using (SqlConnection con = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand();
                bool Replied = false;
                if (HandlerCommon.nvc["OnlyGet"] == null)
                {
                    // bool.TryParse accepts "true" or "false" in any case; empty, "undefined" or
                    // any other text leaves Replied false, so the notice is stored as not replied.
                    if (!string.IsNullOrEmpty(HandlerCommon.nvc["mrkReplied"].ToString()) && HandlerCommon.nvc["mrkReplied"].ToString() != "undefined")
                    {
                        bool.TryParse(HandlerCommon.nvc["mrkReplied"].ToString(), out Replied);
                    }

                    SqlManager.ExecuteNonQuery(new SqlCommand(@"update tbl_gst_Notices set mrkReplied=@mrkReplied WHERE id=@refId and codeno=@codeno", con)
                    {
                        Parameters = {
                                 new SqlParameter("@refId", HandlerCommon.nvc["refId"]),
                                 new SqlParameter("@mrkReplied", Replied),
                                 new SqlParameter("@codeno", HandlerCommon.codeno) }
                    });
                    con.Close();
                }
                cmd = new SqlCommand();
                dt = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand(@"set dateformat dmy;SELECT ROW_NUMBER() OVER(ORDER BY cast(convert(varchar(20),IssuanceDate,106) as date) desc) sr,*,CASE ISNULL(Attachement,'') WHEN '' THEN '' ELSE 'Doc' END AS Doc,CASE ISNULL(Attachement1,'') WHEN '' THEN '' ELSE 'Doc' END AS Doc1,CASE ISNULL(Attachement,'') WHEN '' THEN '' ELSE 'Mail' END AS Mail FROM dbo.tbl_gst_Notices Where codeno=@codeno", con) { Parameters = { new SqlParameter("@codeno", HandlerCommon.codeno) } }));
                con.Close();
            }
            return dt;
        }
    }
}
