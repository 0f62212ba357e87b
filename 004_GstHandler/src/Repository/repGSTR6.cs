/*
 * Handles GSTR6 database work: it loads return data into a named, related data set, fetches ISD
 * details, runs mismatch reports and applies chosen actions, stages bulk status rows, and reads or
 * deletes stored JSON. Most methods take their period, form and filter values from shared state
 * instead of arguments: the inherited _period, _periodstr and _formNo, and the request values in
 * HandlerCommon.nvc. tempBulkmismatch writes rows to tbl_gst_bulkInvoiceStatus tagged with codeno,
 * period, invtype, supplytype and formno, and CM_UpdateMismatch calls
 * usp_gst_updateBulkInvoiceStatus with those same keys. Every method creates its own connection
 * from CtrlComman.conn.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using GSTExtLib.Sql;
using Handler;

namespace GstHandler.Repository
{
    public class repGSTR6 : CtrlComman
    {
        /// <summary>
        /// Loads return data for the current _period through usp_gst_GetGSTR1Data with supply type
        /// "in", names the tables by position and links each header table to its item table.
        /// </summary>
        public DataSet GenerateData()
        {
            DataSet ds = new DataSet(); ;
          
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {


                // The connection is not opened here because SqlDataAdapter.Fill opens and closes a
                // closed connection on its own.
                SqlCommand cmd = new SqlCommand("usp_gst_GetGSTR1Data", conn) { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@Year", HandlerCommon.Finyear);
                cmd.Parameters.AddWithValue("@period", _period);
                cmd.Parameters.AddWithValue("@supply_type", "in");
                SqlDataAdapter dA = new SqlDataAdapter(cmd);
                dA.Fill(ds);
                // Names are assigned by result-set position: table 0 becomes PINFO, 1 becomes
                // TblB2B, 2 becomes TblB2BItem, and so on. The loop stops at the shorter of the
                // two lists, so extra result sets keep their default names and, with fewer result
                // sets, the later names go unused.
                string[] array = new string[] { "PINFO", "TblB2B", "TblB2BItem", "Tblnil_supplies", "TblAT", "TblATItem", "TblATPD", "TblATPDItem", "Tblcdn", "TblcdnItem", "Tblhsnsum_notused", "TblB2BA", "TblB2BAItem", "TblATA", "TblATAItem", "TblATPDA", "TblATPDAItem", "Tblcdna", "TblcdnaItem", "Tblhsnsum", "TblDocIssue", "TblB2CS", "TblB2BDel", "TblcdnDel", "TblATDel", "TblATPDDel", "TblB2CS_ErrHndl", "TblAT_ErrHndl", "Tblcdn_belong_b2cs", "TblGstnVerify", "TblIsLargePendToBeUpLoad" };
                for (int i = 0; i < ds.Tables.Count && i < array.Length; i++)
                {
                    ds.Tables[i].TableName = array[i];
                }


                // The relations need tables up to index 18 (TblcdnaItem), and with fewer result
                // sets the lookup by name returns null and building the relation throws. Each
                // added relation also creates a unique constraint on the parent key and a foreign
                // key on the child, so Relations.Add fails on duplicate parent ids or on item rows
                // that have no parent.
                DataRelation dr;
                dr = new DataRelation("RelB2B", ds.Tables["TblB2B"].Columns["invId"], ds.Tables["TblB2BItem"].Columns["invId"]);
                ds.Relations.Add(dr);
                dr = new DataRelation("RelCDN", ds.Tables["Tblcdn"].Columns["noteid"], ds.Tables["TblcdnItem"].Columns["noteid"]);
                ds.Relations.Add(dr);

                dr = new DataRelation("RelB2BA", ds.Tables["TblB2BA"].Columns["invId"], ds.Tables["TblB2BAItem"].Columns["invId"]);
                ds.Relations.Add(dr);
                dr = new DataRelation("RelCDNA", ds.Tables["Tblcdna"].Columns["noteid"], ds.Tables["TblcdnaItem"].Columns["noteid"]);
                ds.Relations.Add(dr);

                dr = new DataRelation("RelATA", ds.Tables["TblATA"].Columns["invId"], ds.Tables["TblATAItem"].Columns["invId"]);
                ds.Relations.Add(dr);
                dr = new DataRelation("RelATPDA", ds.Tables["TblATPDA"].Columns["invId"], ds.Tables["TblATPDAItem"].Columns["invId"]);
                ds.Relations.Add(dr);

                // Marks every row as unchanged, so the returned data set has no pending edits.
                ds.AcceptChanges();
            }
            return ds;
        }

        /// <summary>
        /// Fetches ISD details through the get_isddet_jsongen action of usp_gst_GSTR6Api for the
        /// company and _period, and returns them as a table named "tblisd".
        /// </summary>
        public DataTable GetISD()
        {
            DataTable dtISD = new DataTable();
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                using (SqlCommand cmd = new SqlCommand("usp_gst_GSTR6Api", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@action",  "get_isddet_jsongen");
                cmd.Parameters.AddWithValue("@CodeNo",HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@period", CtrlComman._period);
                SqlDataAdapter ISDDataAdapter = new SqlDataAdapter(cmd);
                ISDDataAdapter.Fill(dtISD);                
                dtISD.TableName = "tblisd";
                }
            }
            return dtISD;
        }

        /// <summary>
        /// Runs a mismatch report using filters from HandlerCommon.nvc and names up to three result
        /// tables New, MODIFY and OK.
        /// </summary>
        public DataSet CM_Mismatch()
        {
            DataSet DS = new DataSet();
            using (SqlConnection SBCON = new SqlConnection(CtrlComman.conn))
            {
                SqlCommand SQLCOM = new SqlCommand("usp_gst_MismatchReportGSTR1",SBCON);
                SQLCOM.CommandType = System.Data.CommandType.StoredProcedure;
                // The default procedure is usp_gst_MismatchReportGSTR1. When invtype is exactly
                // "ISD", the command switches to usp_gst_Mismatch_GSTR6 with action isd_cmpr_det,
                // and both receive the same filter parameters below.
                if (HandlerCommon.nvc["invtype"].ToString() == "ISD")
                {
                    SQLCOM.CommandText = "usp_gst_Mismatch_GSTR6";
                    SQLCOM.Parameters.AddWithValue("@qury_action", "isd_cmpr_det");
                }
                SQLCOM.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);                
                SQLCOM.Parameters.AddWithValue("@finyear", HandlerCommon.Finyear);
                SQLCOM.Parameters.AddWithValue("@period", HandlerCommon.nvc["period"]);
                SQLCOM.Parameters.AddWithValue("@invtype", HandlerCommon.nvc["invtype"]);
                SQLCOM.Parameters.AddWithValue("@supplytype", HandlerCommon.nvc["supplytype"]);
                SQLCOM.Parameters.AddWithValue("@Matchfilter", HandlerCommon.nvc["Matchfilter"]);
                // The @showopt parameter is fed from the ShowGSTComapre request value, so the two
                // names differ.
                SQLCOM.Parameters.AddWithValue("@showopt", HandlerCommon.nvc["ShowGSTComapre"]);                              
                SQLCOM.Parameters.AddWithValue("@formNo", HandlerCommon.nvc["formno"]);
                SQLCOM.Parameters.AddWithValue("@purpose", HandlerCommon.nvc["purpose"]);              
                

                DS = GSTExtLib.Sql.SqlManager.GetDataSet(new SqlDataAdapter(SQLCOM));
                // At least one table must come back. The second and third tables are named only
                // when present, so a result with one table carries just "New".
                DS.Tables[0].TableName = "New";
                if (DS.Tables.Count > 1)
                    DS.Tables[1].TableName = "MODIFY";
                if(DS.Tables.Count>2)
                    DS.Tables[2].TableName = "OK";
            }
            return DS;
        }

        public void CM_UpdateGSTNName()
        {
            using (SqlConnection SBCON = new SqlConnection(CtrlComman.conn))
            {
                SBCON.Open();
                SqlCommand SQLCOM = new SqlCommand("usp_gst_Mismatch_GSTR6", SBCON);
                SQLCOM.CommandType = System.Data.CommandType.StoredProcedure;
                SQLCOM.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);                       
                SQLCOM.Parameters.AddWithValue("@period", HandlerCommon.nvc["period"]);
                SQLCOM.Parameters.AddWithValue("@isMakeUniqRecpTbl", 1);
                SQLCOM.Parameters.AddWithValue("@supplytype", Convert.ToString(HandlerCommon.nvc["supplytype"]));                                
                SQLCOM.Parameters.AddWithValue("@qury_action", "upd_nameinisdget");
                SQLCOM.ExecuteNonQuery();
                SBCON.Close();
            }
        }

        /// <summary>
        /// Calls the insupd_isd_data action with the requested Act and gridSrc values, passing
        /// snos_sw and snos_get unchanged.
        /// </summary>
        public void CM_UpdateISDData(string snos_sw, string snos_get)
        {
            using (SqlConnection SBCON = new SqlConnection(CtrlComman.conn))
            {
                SBCON.Open();
                SqlCommand SQLCOM = new SqlCommand("usp_gst_Mismatch_GSTR6", SBCON);
                SQLCOM.CommandType = System.Data.CommandType.StoredProcedure;
                SQLCOM.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                SQLCOM.Parameters.AddWithValue("@period", HandlerCommon.nvc["period"]);
                SQLCOM.Parameters.AddWithValue("@qury_action", "insupd_isd_data");
                SQLCOM.Parameters.AddWithValue("@actiontoapply", HandlerCommon.nvc["Act"]);
                SQLCOM.Parameters.AddWithValue("@snos_sw", snos_sw);
                SQLCOM.Parameters.AddWithValue("@snos_get", snos_get);
                SQLCOM.Parameters.AddWithValue("@gridsrc", HandlerCommon.nvc["gridSrc"]);
                SQLCOM.ExecuteNonQuery();
                SBCON.Close();
            }
        }

        /// <summary>
        /// Reads the stored B2B, B2BA, Isd, CDNR and CDNRA columns from tbl_gst_GSTR1JSON for the
        /// company, _periodstr and _formNo. An empty table means nothing is stored for that key.
        /// </summary>
        public DataTable CM_ReadJosn()
        {
            DataTable DT = new DataTable();
            using (SqlConnection SBCON = new SqlConnection(CtrlComman.conn))
            {
                SqlCommand SQLCOM = new SqlCommand("SELECT B2B,B2BA,Isd,CDNR,CDNRA FROM tbl_gst_GSTR1JSON WHERE codeno=@codeno AND period=@period AND form=@formNo", SBCON);
                SQLCOM.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                SQLCOM.Parameters.Add(new SqlParameter("@period", _periodstr));
                SQLCOM.Parameters.Add(new SqlParameter("@formNo", _formNo));

                DT = GSTExtLib.Sql.SqlManager.GetDataTable(new SqlDataAdapter(SQLCOM));
            }
            return DT;
        }

        /// <summary>
        /// Runs the del_old action and names exactly four tables b2b, cdn, Item and Isd; fewer than
        /// four result sets make the naming lines throw.
        /// </summary>
        public DataSet  CM_del_old()
        {
            DataSet DS = new DataSet();
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                SqlCommand cmd = new SqlCommand("usp_gst_GSTR6Api", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@action", "del_old"));
                cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                cmd.Parameters.Add(new SqlParameter("@period", _period));
                cmd.Parameters.Add(new SqlParameter("@formNo", _formNo));
                DS = GSTExtLib.Sql.SqlManager.GetDataSet(new SqlDataAdapter(cmd));
                DS.Tables[0].TableName = "b2b";
                DS.Tables[1].TableName = "cdn";
                DS.Tables[2].TableName = "Item";
                DS.Tables[3].TableName = "Isd";
            }
            return DS;
        }

        /// <summary>
        /// Deletes the tbl_gst_GSTR1Json rows for the company, _period and _formNo, and returns
        /// nothing.
        /// </summary>
        public void CM_del_json()
        {
            using (SqlConnection conn= new SqlConnection(CtrlComman.conn))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("DELETE FROM tbl_gst_GSTR1Json WHERE codeno=@codeno and period=@period and form=@formNo", conn);
                cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                cmd.Parameters.Add(new SqlParameter("@period", _period));
                cmd.Parameters.Add(new SqlParameter("@formNo", _formNo));
                SqlManager.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// First calls usp_gst_MismatchReportGSTR1 with purpose DeleteBulkUpdate for the current
        /// request keys. It then adds six fixed columns to dt and bulk-copies the table into
        /// tbl_gst_bulkInvoiceStatus.
        /// </summary>
        public void tempBulkmismatch(DataTable dt)
        {
            using (SqlConnection SBCON = new SqlConnection(CtrlComman.conn))
            {
                SBCON.Open();
                SqlCommand sqlcom = new SqlCommand("usp_gst_MismatchReportGSTR1", SBCON);
                sqlcom.CommandType = System.Data.CommandType.StoredProcedure;
                sqlcom.Parameters.AddWithValue("@purpose", "DeleteBulkUpdate");
                sqlcom.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                sqlcom.Parameters.AddWithValue("@finyear", HandlerCommon.Finyear);
                sqlcom.Parameters.AddWithValue("@period", HandlerCommon.nvc["period"]);
                sqlcom.Parameters.AddWithValue("@InvType", HandlerCommon.nvc["invtype"]);
                sqlcom.Parameters.AddWithValue("@supplytype", HandlerCommon.nvc["supplytype"]);
                sqlcom.Parameters.AddWithValue("@formNo", HandlerCommon.nvc["formno"]);
                SqlManager.ExecuteNonQuery(sqlcom);
            }
            // dt is changed in place: the caller's table gains these six columns, so passing the
            // same table twice throws a duplicate-column error. dt must already hold the invid,
            // inum and autoid columns that the bulk copy maps.
            dt.Columns.AddRange(new DataColumn[] {
            new DataColumn("codeno"),
            new DataColumn("period"),
            new DataColumn("supply_type"),
            new DataColumn("formNo"),
            new DataColumn("invtype"),
            new DataColumn("ActionToapply")});
            dt.AcceptChanges();
            // Each column is an expression that holds a quoted string literal, so every row gets
            // the same value; if codeno is 15, the expression is '15' and each row reads "15".
            dt.Columns["codeno"].Expression = "'" + HandlerCommon.codeno.ToString() + "'";
            // Period is quoted as well, so a value such as "04" keeps its leading zero. The
            // null-coalesce never applies, because ToString has already run.
            dt.Columns["period"].Expression = "'" + (HandlerCommon.nvc["period"].ToString() ?? "") + "'";
            dt.Columns["supply_type"].Expression = "'" + HandlerCommon.nvc["supplytype"].ToString() + "'";
            dt.Columns["formNo"].Expression = "'" + HandlerCommon.nvc["formno"].ToString() + "'";
            dt.Columns["invtype"].Expression = "'" + HandlerCommon.nvc["invtype"].ToString() + "'";
            dt.Columns["ActionToapply"].Expression = "'" + HandlerCommon.nvc["Act"].ToString() + "'";
            dt.AcceptChanges();

            // SqlBulkCopy opens its own connection from the connection string. Only the nine
            // mapped columns are written, with a timeout of 1000 seconds.
            using (SqlBulkCopy copy = new SqlBulkCopy(CtrlComman.conn))
            {
                copy.ColumnMappings.Add("codeno", "codeno");
                copy.ColumnMappings.Add("period","period");
                copy.ColumnMappings.Add("supply_type", "supply_type");
                copy.ColumnMappings.Add("formNo", "formNo");
                copy.ColumnMappings.Add("invtype", "invtype");
                copy.ColumnMappings.Add("ActionToapply", "ActionToapply");
                copy.ColumnMappings.Add("invid", "invid");
                copy.ColumnMappings.Add("inum", "inum");
                copy.ColumnMappings.Add("autoid", "autoid");
                copy.DestinationTableName = "tbl_gst_bulkInvoiceStatus";
                copy.BulkCopyTimeout = 1000;
                copy.WriteToServer(dt);
                copy.Close();
            }
        }

        /// <summary>
        /// Runs usp_gst_updateBulkInvoiceStatus for the same company, period, invoice type and
        /// supply type used when staging. formno is lower-cased here, so "GSTR6" is sent as
        /// "gstr6", while tempBulkmismatch stores it unchanged.
        /// </summary>
        public void CM_UpdateMismatch()
        {
            using (SqlConnection SBCON = new SqlConnection(CtrlComman.conn))
            {
                SBCON.Open();
                SqlCommand SQLCOM = new SqlCommand("usp_gst_updateBulkInvoiceStatus", SBCON);
                SQLCOM.CommandType = System.Data.CommandType.StoredProcedure;
                // The timeout is Int32.MaxValue seconds, so in practice the client never cuts the
                // call short.
                SQLCOM.CommandTimeout = Int32.MaxValue;
                SQLCOM.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                SQLCOM.Parameters.AddWithValue("@period", HandlerCommon.nvc["period"]);
                SQLCOM.Parameters.AddWithValue("@InvType", HandlerCommon.nvc["invtype"]);
                SQLCOM.Parameters.AddWithValue("@supplytype", HandlerCommon.nvc["supplytype"]);
                SQLCOM.Parameters.AddWithValue("@formNo", HandlerCommon.nvc["formno"].ToLower());
                GSTExtLib.Sql.SqlManager.ExecuteNonQuery(SQLCOM);

            }
        }

        /// <summary>
        /// Runs the BulkApprove action of usp_gst_GSTR6Api for _period with the form number fixed
        /// to "6", again with no practical timeout.
        /// </summary>
        public void CM_ApproveBulk()
        {
            using (SqlConnection SBCON= new SqlConnection(CtrlComman.conn))
            {
                SBCON.Open();
                SqlCommand SQLCOM = new SqlCommand("usp_gst_GSTR6Api", SBCON);
                SQLCOM.CommandType = System.Data.CommandType.StoredProcedure;
                SQLCOM.CommandTimeout = Int32.MaxValue;
                SQLCOM.Parameters.AddWithValue("@action", "BulkApprove");
                SQLCOM.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                SQLCOM.Parameters.AddWithValue("@period",_period);
                SQLCOM.Parameters.AddWithValue("@formNo", "6");
                GSTExtLib.Sql.SqlManager.ExecuteNonQuery(SQLCOM);
            }
        }
    }
}
