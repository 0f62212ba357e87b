/*
 * Answers GSTR-3B service requests: month-range comparison against G1 data, quarterly status
 * checks, registration-date month filtering, user remarks, data deletion and a consolidated
 * offset-summary Excel export. Most handlers read finyear and period from requestParams and the
 * tax code from Session["GstCodeNo"], create a new ClsComnFunAll in the shared CommonFunctions
 * field, and pass a name/value object[,] array whose "action" entry picks the stored-procedure
 * branch. They then answer through writeToEnd with a JSON envelope whose status is "success" or
 * "failed", the failure carrying the exception message. GetGstRegDate_Ex is shared by two
 * handlers, and the export handler depends on GetConsoliSumm3B_Breakup_Ex returning three tables.
 */
using System;
using System.IO;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.Script.Serialization;
using GSTExtLib;
using Excel;
using Newtonsoft.Json;
using System.Web.SessionState;
using GSTREFiling;
using EvraNia;
using EvraNia.CommFunctions;



public partial class BrineVik_servicepage : Page, IRequiresSessionState
{
    /// <summary>
    /// Pivots ds.Tables[0], whose rows carry point_nm, period, igst/cgst/sgst/cess and qtrMode,
    /// into one row per month with a column group per point. A month gets a row only if it has an
    /// 'ITC Eligible' row; its other points are then filled where present, and their columns stay
    /// DBNull otherwise. If several rows match one point and month, each loop overwrites the
    /// previous values, so the last row wins.
    /// </summary>
    private DataTable BuildConsoliTable(DataSet ds)
    {
        DataTable dt_new = new DataTable();
        DataColumn[] dtcoln = new DataColumn[]
                                                    {
                                        new DataColumn("period", typeof(String)),
                                        new DataColumn("period_nm", typeof(String)),
                                        new DataColumn("itcelg_igst", typeof(Decimal)),
                                        new DataColumn("itcelg_cgst", typeof(Decimal)),
                                        new DataColumn("itcelg_sgst", typeof(Decimal)),
                                        new DataColumn("itcelg_cess", typeof(Decimal)),

                                        new DataColumn("itcinelg_igst", typeof(Decimal)),
                                        new DataColumn("itcinelg_cgst", typeof(Decimal)),
                                        new DataColumn("itcinelg_sgst", typeof(Decimal)),
                                        new DataColumn("itcinelg_cess", typeof(Decimal)),

                                        new DataColumn("interest_igst", typeof(Decimal)),
                                        new DataColumn("interest_cgst", typeof(Decimal)),
                                        new DataColumn("interest_sgst", typeof(Decimal)),
                                        new DataColumn("interest_cess", typeof(Decimal)),

                                        new DataColumn("latefee_cgst", typeof(Decimal)),
                                        new DataColumn("latefee_sgst", typeof(Decimal)),

                                        new DataColumn("itcinelg1_igst", typeof(Decimal)),
                                        new DataColumn("itcinelg1_cgst", typeof(Decimal)),
                                        new DataColumn("itcinelg1_sgst", typeof(Decimal)),
                                        new DataColumn("itcinelg1_cess", typeof(Decimal))
                                        };
        dt_new.Columns.AddRange(dtcoln);

        // The filter is set on a copy's view, so the caller's ds.Tables[0].DefaultView keeps its
        // own RowFilter.
        DataTable tableclone = ds.Tables[0].Copy();
        DataView dv = tableclone.DefaultView;

        // Months are visited April to March, and output rows follow this order rather than
        // calendar order.
        int[] arr = new int[] { 4, 5, 6, 7, 8, 9, 10, 11, 12, 1, 2, 3 };

        foreach (int item in arr)
        {
            DataTable dt_filter = null;

            // The month is spliced in as a number, e.g. item 4 gives "point_nm ='ITC Eligible' and
            // period=4"; the point names must match stored values exactly, so 'ITC ineligible' and
            // 'ITC ineligible1' select different rows.
            dv.RowFilter = "point_nm ='ITC Eligible' and period=" + item + "";
            dt_filter = dv.ToTable();
            if (dt_filter.Rows.Count > 0)
            {
                DataRow dr1 = null;

                dr1 = dt_new.NewRow();
                dr1["period"] = item;

                foreach (DataRow rd in dt_filter.Rows)
                {
                    dr1["itcelg_igst"] = rd["igst"];
                    dr1["itcelg_cgst"] = rd["cgst"];
                    dr1["itcelg_sgst"] = rd["sgst"];
                    dr1["itcelg_cess"] = rd["cess"];
                    // The label uses the qtrMode of the eligible row, e.g. item 6 with qtrMode "Q"
                    // gives "April-June", and with any other mode gives "June".
                    dr1["period_nm"] = GetMonthNameByVal(item.ToString(),rd["qtrMode"].ToString());
                }
                // The filter is reset for each point; the earlier dt_filter result is simply
                // replaced.
                dv.RowFilter = "point_nm='ITC ineligible' and period=" + item + "";
                dt_filter = dv.ToTable();
                foreach (DataRow dr in dt_filter.Rows)
                {
                    dr1["itcinelg_igst"] = dr["igst"];
                    dr1["itcinelg_cgst"] = dr["cgst"];
                    dr1["itcinelg_sgst"] = dr["sgst"];
                    dr1["itcinelg_cess"] = dr["cess"];
                }

                dv.RowFilter = "point_nm='Interest' and period=" + item + "";
                dt_filter = dv.ToTable();
                foreach (DataRow dr in dt_filter.Rows)
                {
                    dr1["interest_igst"] = dr["igst"];
                    dr1["interest_cgst"] = dr["cgst"];
                    dr1["interest_sgst"] = dr["sgst"];
                    dr1["interest_cess"] = dr["cess"];
                }

                dv.RowFilter = "point_nm='Late fees' and period=" + item + "";
                dt_filter = dv.ToTable();
                // Late fees fill only CGST and SGST, since the table has no IGST or cess late-fee
                // columns.
                foreach (DataRow dr in dt_filter.Rows)
                {
                    dr1["latefee_cgst"] = dr["cgst"];
                    dr1["latefee_sgst"] = dr["sgst"];
                }

                dv.RowFilter = "point_nm='ITC ineligible1' and period=" + item + "";
                dt_filter = dv.ToTable();
                foreach (DataRow dr in dt_filter.Rows)
                {
                    dr1["itcinelg1_igst"] = dr["igst"];
                    dr1["itcinelg1_cgst"] = dr["cgst"];
                    dr1["itcinelg1_sgst"] = dr["sgst"];
                    dr1["itcinelg1_cess"] = dr["cess"];
                }
                dt_new.Rows.Add(dr1);
            }
        }
        return dt_new;
    }

    /// <summary>
    /// Maps a month number to its name; for the quarter-end months 3, 6, 9 and 12 with qtrMode "Q"
    /// it returns the quarter span instead. Each inner if/else is complete, so the following else
    /// attaches to the month test. Numbers outside 1-12 give an empty string, and non-numeric text
    /// makes Convert.ToInt32 throw a FormatException.
    /// </summary>
    private string GetMonthNameByVal(string mnthval,string qtrMode="")
    {
        int mnth = Convert.ToInt32(mnthval);
        string retmthnm = "";

        // Example: ("3", "Q") returns "January-March", while ("3", "") and ("3", "M") return
        // "March".
        if (mnth == 1) retmthnm = "January";
        else if (mnth == 2) retmthnm = "February";
        else if (mnth == 3) if (qtrMode == "Q") retmthnm = "January-March"; else retmthnm = "March";
        else if (mnth == 4) retmthnm = "April";
        else if (mnth == 5) retmthnm = "May";
        else if (mnth == 6) if (qtrMode == "Q") retmthnm = "April-June"; else retmthnm = "June";
        else if (mnth == 7) retmthnm = "July";
        else if (mnth == 8) retmthnm = "August";
        else if (mnth == 9) if (qtrMode == "Q") retmthnm = "July-September"; else retmthnm = "September";
        else if (mnth == 10) retmthnm = "October";
        else if (mnth == 11) retmthnm = "November";
        else if (mnth == 12) if (qtrMode == "Q") retmthnm = "October-December"; else retmthnm = "December";

        return retmthnm;
    }

    /// <summary>
    /// Runs the G1-versus-3B "till month" insert for one period, then returns supplementary data as
    /// JSON. When the request action is the refresh variant, three tempdb staging tables are
    /// rebuilt from the year's existing data first, and the refresh action string is sent to the
    /// procedure instead of the plain one.
    /// </summary>
    public void InsAutoCalG1SW_TilMnthDataInTmpTbl()
    {
        String json = string.Empty;
        int finyear = 0;
        int period = 0;
        string codeno = String.Empty;
        // "2A" is the default form number, kept when frmno is missing or empty.
        string frmno = "2A";
        string actionstr= "";
        try
        {
            actionstr= "ins_autoCalg1sw_tilmnthdata";
            finyear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();
            if (!string.IsNullOrEmpty(requestParams["frmno"])) frmno = requestParams["frmno"].ToString();

            // Refresh path: B2CSA, ATA (type "AT") and ATPDA (type "ATPD") staging tables are each
            // recreated or cleared, then bulk-filled only when the create step reports the table
            // exists and the year has rows; a null or empty result leaves the table empty.
            if (requestParams["action"].ToString() == "insert_autoCalg1sw_tilmnthdata_refresh")
            {
                actionstr = "ins_autoCalg1sw_tilmnthdata_refresh";


                bool B2CSAtbl_exists = CreateDelTmpTblB2CSA(finyear, codeno);
                DataTable B2CSADataYr = GetB2CSADataYr(codeno, finyear);
                if (B2CSADataYr != null)
                {
                    if (B2CSADataYr.Rows.Count > 0)
                    {
                        if (B2CSAtbl_exists)
                            BulkInsB2CSATmpTbl(B2CSADataYr, finyear);
                    }
                }

                // The same helper serves both ATA tables; the action string passed to it chooses
                // which table is recreated.
                bool g1TblATAexists = CreateDelTmpTblATA(finyear, codeno, "create_del_g1ATAtmptbl");
                DataTable dtg1ataExistingYr = GetATADataYr(codeno, finyear, "AT");
                if (dtg1ataExistingYr != null)
                {
                    if (dtg1ataExistingYr.Rows.Count > 0)
                    {
                        if (g1TblATAexists)
                            BulkInsATATmpTbl(dtg1ataExistingYr, finyear, "tempdb.dbo.tbl_gst_g1ATA");
                    }
                }

                bool g1TblATPDAexists = CreateDelTmpTblATA(finyear, codeno, "create_del_g1ATPDAtmptbl");
                DataTable dtg1atapdaExistingYr = GetATADataYr(codeno, finyear, "ATPD");
                if (dtg1atapdaExistingYr != null)
                {
                    if (dtg1atapdaExistingYr.Rows.Count > 0)
                    {
                        if (g1TblATPDAexists)
                            BulkInsATATmpTbl(dtg1atapdaExistingYr, finyear, "tempdb.dbo.tbl_gst_g1ATPDA");
                    }
                }
            }

            // actionstr holds either the plain or the refresh action, so the procedure knows
            // whether the staging tables were just rebuilt.
            CommonFunctions = new ClsComnFunAll();
            object[,] GG1objSqlData = new object[5, 2]{
                                    {"period",period},
                                    {"codeno",codeno},
                                    {"year",finyear},
                                    {"action",actionstr},
                                    {"frmno",frmno}
                                };
            CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B_cmprG1", GSTExtLib.DB.ID, finyear, GG1objSqlData);

            // This second call does not depend on the requested period: period is fixed at 0 and
            // the other keys are constants, so the same supplementary data set is returned for any
            // period.
            object[,] DELobjSqlData = new object[5, 2]{
                                    {"period",0},
                                    {"codeno",codeno},
                                    {"mst_id","use2adate"},
                                    {"suppy_type","comp3b12a"},
                                    {"action","get_extinfo_comp3b12a"}
                                };
            DataSet ds1 = CommonFunctions.FillDataset_Comm("usp_gst_del3Bdata_othcomm", GSTExtLib.DB.ID, finyear, DELobjSqlData);

            // This handler serialises with GetJson_Comm, while the other handlers here use
            // Newtonsoft directly.
            json = CommonFunctions.GetJson_Comm(ds1);
            json = "{\"status\":\"success\",\"data\":" + json + "}";

        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        // The access log runs after the try/catch, so it is written on success and on failure;
        // codeno is still empty if reading the session failed.
        UserPermission.AddCodeAccessLog(11, 16, codeno);
        writeToEnd(json);
    }


    /// <summary>
    /// Fetches the total G1-versus-3B summary up to a period through Cls3BCommon1 and returns the
    /// whole DataSet as JSON. filopt and suppy_typ are passed through as received and may be null.
    /// </summary>
    public void GetTotSumm_G1G3b_SWData_TilMnth()
    {
        String json = string.Empty;
        DataSet ds =new DataSet();
        int finyear = 0;
        int period = 0;
        string codeno = String.Empty;
        string filOption = String.Empty, suppy_typ = string.Empty, doc_Mode = string.Empty;
        string frmno = "2A";
        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();
            filOption = requestParams["filopt"];
            suppy_typ = requestParams["suppy_typ"];
            if (!string.IsNullOrEmpty(requestParams["frmno"])) frmno = requestParams["frmno"].ToString();
            ds = new Cls3BCommon1().GetTotSumm_G1G3b_SWData_TilMnth_EX(codeno, finyear, period, filOption, suppy_typ, frmno);

            // Compact output with nulls kept, so every column appears in each serialised row even
            // when its value is null.
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Newtonsoft.Json.Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(ds, jss);
            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Turns period and filing option into a comma-separated month list, fetches the 3B and
    /// auto-calculated G1 figures for those months, and returns them as named tables.
    /// </summary>
    public void GetAutoCalG1_G3B_TilMnthData()
    {
        DataSet ds = new DataSet();
        int finyear = 0;
        int period = 0;
        string codeno = String.Empty;
        string filOption = String.Empty, periods = string.Empty;
        string frmno = "2A";
        string json = string.Empty;
        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();
            if (!string.IsNullOrEmpty(requestParams["frmno"])) frmno = requestParams["frmno"].ToString();

            filOption = requestParams["filopt"];
            // Period 0 means the whole year: July to March for 2017 and April to March otherwise.
            // The inner if/else is complete, so the next else attaches to the period test.
            if (period == 0)
                if (finyear == 2017) periods = "7,8,9,10,11,12,1,2,3"; else periods = "4,5,6,7,8,9,10,11,12,1,2,3";
            else
                if (filOption == "qtrly")
            {
                // Quarterly filers send the quarter-end month; e.g. period 9 becomes "7,8,9". Any
                // other quarterly period leaves periods empty.
                if (period == 6) periods = "4,5,6";
                else if (period == 9) periods = "7,8,9";
                else if (period == 12) periods = "10,11,12";
                else if (period == 3) periods = "1,2,3";


                // Overrides for 2017: period 7 gives "7" and period 9 gives "8,9", replacing the
                // "7,8,9" set just above. The else binds to the period-7 test.
                if (finyear == 2017)
                    if (period == 7) periods = "7";
                    else
                        if (period == 9) periods = "8,9";
            }
            else periods = period.ToString();


            CommonFunctions = new ClsComnFunAll();
            object[,] objSqlData = new object[4, 2]{
                                    {"periods",periods},
                                    {"codeno",codeno},
                                    {"action","get_AutoCalG1_G3B_tilmnthdata"},
                                    {"frmno",frmno}
                                };
            ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B_cmprG1", GSTExtLib.DB.ID, finyear, objSqlData);

            // Tables are renamed only when at least four come back; otherwise the client receives
            // the default table names as JSON keys.
            if (ds.Tables.Count >= 4)
            {
                ds.Tables[0].TableName = "sw3b_point_3_1";
                ds.Tables[1].TableName = "sw3b_point_4";
                ds.Tables[2].TableName = "swautocalg1_point_3_1";
                ds.Tables[3].TableName = "swautocalg1_point_4";
            }
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Newtonsoft.Json.Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(ds, jss);
            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Returns a single integer status for the period: the first cell of the first result table,
    /// sent as an unquoted JSON number. No tables or no rows raise an exception, which is reported
    /// as failed.
    /// </summary>
    public void chk_qtrlystatus_QRMP()
    {
        String json = string.Empty;
        int m = 0;
        int year = 0;
        int period = 0;
        string codeno = String.Empty;

        try
        {
            year = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();

            //Calling Procedure usp_gst_Gstr_3B
            CommonFunctions = new ClsComnFunAll();
            object[,] GGobjSqlData = new object[3, 2]{
                {"period",period},        
                {"codeno",codeno},
                {"action","chk_qtrlystatus_QRMP"}
            };
            DataSet ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, year, GGobjSqlData);
            m = Convert.ToInt32(ds.Tables[0].Rows[0][0]);

            json = "{\"status\":\"success\", \"data\":" + m + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Same request shape as chk_qtrlystatus_QRMP; only the action value "chk_qtrlystatus1"
    /// differs, so the returned integer comes from that procedure branch.
    /// </summary>
    public void CheckQtrlyStatus1()
    {
        String json = string.Empty;
        int m = 0;
        int year = 0;
        int period = 0;
        string codeno = String.Empty;

        try
        {
            year = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();

            //Calling Procedure usp_gst_Gstr_3B
            CommonFunctions = new ClsComnFunAll();
            object[,] GGobjSqlData = new object[3, 2]{
                {"period",period},        
                {"codeno",codeno},
                {"action","chk_qtrlystatus1"}
            };
            DataSet ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, year, GGobjSqlData);
            m = Convert.ToInt32(ds.Tables[0].Rows[0][0]);

            json = "{\"status\":\"success\", \"data\":" + m + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Same request shape again with action "chk_qtrlystatus"; the first cell of the first table
    /// becomes the numeric data value.
    /// </summary>
    public void CheckQtrlyStatus()
    {
        String json = string.Empty;
        int m = 0;
        int year = 0;
        int period = 0;
        string codeno = String.Empty;

        try
        {
            year = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();

            //Calling Procedure usp_gst_Gstr_3B
            CommonFunctions = new ClsComnFunAll();
            object[,] GGobjSqlData = new object[3, 2]{
                {"period",period},        
                {"codeno",codeno},
                {"action","chk_qtrlystatus"}
            };
            DataSet ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, year, GGobjSqlData);
            m = Convert.ToInt32(ds.Tables[0].Rows[0][0]);

            json = "{\"status\":\"success\", \"data\":" + m + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Builds the consolidated 3B offset-summary workbook for a year by copying a template into a
    /// uniquely named file, filling a header and three data blocks, and returning the file as a
    /// Base64 string. When mailflag is set, the workbook is also attached to a mail object placed
    /// in Session["Co_Mail"] before redirecting. Output goes to the response only when UtilInstal
    /// is "1" (the default); errors produce plain text "failed=" plus the message, not JSON.
    /// </summary>
    public void ExlXport_ConsoliOffsetSumm3BData(bool mailflag)
    {
        string json = string.Empty;
        DataSet objDataSet = new DataSet();
        string frmPath = string.Empty;
        string ToReportFilePath = string.Empty;
        string sfile = string.Empty;
        string strfilename = string.Empty;
        byte[] b = null;
        string UtilInstal = "1";
        if (requestParams["UtilInstal"] != null) UtilInstal = requestParams["UtilInstal"].ToString();
        try
        {
            int finYear = Convert.ToInt32(requestParams["finyear"]);
            int month = Convert.ToInt32(requestParams["period"]);
            string codeno = Session["GstCodeNo"].ToString();
            sfile = "Consolidated-GSTR-3B-V1.2.xls";
           

            // The output folder is created on demand so the copy below has a destination.
            if (!Directory.Exists(HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles")))
                Directory.CreateDirectory(HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles"));

            // Template choice by year: 2017 uses the _2017 template, 2022 and later use V1.3, and
            // every other year keeps V1.2.
            if (finYear == 2017) sfile = "Consolidated-GSTR-3B-V1.2_2017.xls";
            if (finYear >= 2022) sfile = "Consolidated-GSTR-3B-V1.3.xls";

            // A GUID in "N" format (32 hex digits) keeps simultaneous exports from writing to the
            // same file.
            strfilename = "Consolidated 3B Offset Summary_" + Guid.NewGuid().ToString("N") + ".xls";

            frmPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + sfile);
            ToReportFilePath = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles/" + strfilename);

            // Normal attributes are set first so an existing read-only file can still be deleted.
            if (System.IO.File.Exists(ToReportFilePath))
            {
                System.IO.File.SetAttributes(ToReportFilePath, FileAttributes.Normal);
                System.IO.File.Delete(ToReportFilePath);
            }

            System.IO.File.Copy(frmPath, ToReportFilePath, true);

            ImportExportLibrary.ExcelLib eLib = new ImportExportLibrary.ExcelLib();

            string qrptPrtyName = new GSTREFiling.GSTR9CComman().GetPrintablePartyName(codeno,finYear);
            // Example: finYear 2023 gives "F.Y. : 2023-2024".
            string qrptPrd = "F.Y. : " + finYear + "-" + (finYear + 1);

            DataTable dt_add = new DataTable();
            dt_add.Columns.Add("pdet", typeof(String));

            // A one-column, two-row table carries the party name and then the year line, written
            // together at anchor 1,1 on "Offset Summary".
            DataRow dr_add1 = dt_add.NewRow();
            dr_add1["pdet"] = qrptPrtyName;
            dt_add.Rows.Add(dr_add1);

            dr_add1 = dt_add.NewRow();
            dr_add1["pdet"] = qrptPrd;
            dt_add.Rows.Add(dr_add1);
            eLib.FillTableInExcel(ToReportFilePath, dt_add, "Offset Summary", 1, 1);


            // The three breakup tables fill the same sheet at anchors 6/2, 23/2 and 40/3; each is
            // copied first so that removing period leaves the DataSet untouched.
            objDataSet = GetConsoliSumm3B_Breakup_Ex(finYear, codeno);

            DataTable dtt = objDataSet.Tables[0].Copy();
            dtt.Columns.Remove("period");
            eLib.FillTableInExcel(ToReportFilePath, dtt, "Offset Summary", 6, 2);
            dtt = objDataSet.Tables[1].Copy();
            dtt.Columns.Remove("period");
            eLib.FillTableInExcel(ToReportFilePath, dtt, "Offset Summary", 23, 2);
            dtt = objDataSet.Tables[2].Copy();
            dtt.Columns.Remove("period");
            eLib.FillTableInExcel(ToReportFilePath, dtt, "Offset Summary", 40, 3);



            // The finished workbook is read back and its bytes become the Base64 response body.
            b = System.IO.File.ReadAllBytes(ToReportFilePath);
            string sa = System.Convert.ToBase64String(b);
            json = sa;            
            // The mail attachment is named after the template file (sfile), not the GUID file
            // name, and its bytes are read again from the filled file.
            if (mailflag)
            {
                EvraNia.CoMailer.MailUtil mu = new EvraNia.CoMailer.MailUtil(Session["GstCodeNo"].ToString());
                mu.Subject = getCompname(codeno) + " : Please find Consolidated 3B Offset Summary";
                mu.Header = "Dear Sir/Madam,";
                string str = " Please Check Consolidated 3B Offset Summary for " + finYear;
                b = File.ReadAllBytes(ToReportFilePath);
                mu.Body = str;
                mu.Footer = "By BrineVik";
                mu.AddFile(b, sfile);
                mu.MailFrom = "BrineVik";
                Session["Co_Mail"] = mu;
                mu.Redirect("~/BrineVik/Gstr3breports.htm", "~/BrineVik/Gstr3breports.htm", -1, "");
            }
            // The generated file is removed once its bytes have been captured.
            System.IO.File.Delete(ToReportFilePath);

        }
        catch (Exception ex)
        {
            json = "failed=" + ex.Message;
        }
        // Callers that pass another UtilInstal value get nothing written here.
        if (UtilInstal == "1")
            writeToEnd(json);
    }

    /// <summary>
    /// Loads the offset-summary breakup for a year and names its three tables. Fewer than three
    /// tables makes the naming throw, and that exception is rethrown to the caller.
    /// </summary>
    public DataSet GetConsoliSumm3B_Breakup_Ex(int finYear, string codeno)
    {
        DataSet ds = new DataSet();
        try
        {
            CommonFunctions = new ClsComnFunAll();
            object[,] objSqlData = new object[3, 2]{
                                    {"year",finYear},
                                    {"codeno",codeno},
                                    {"action","get_ConsoliOffsetSumm3B_breakup"}
                                };
            ds = CommonFunctions.FillDataset_Comm("usp_gst_g3breports_comm", GSTExtLib.DB.ID, finYear, objSqlData);
            ds.Tables[0].TableName = "offsetConsoli3b_breakup_tbl_1";
            ds.Tables[1].TableName = "offsetConsoli3b_breakup_tbl_2";
            ds.Tables[2].TableName = "offsetConsoli3b_breakup_tbl_3";

        }
        catch (Exception Ex)
        {
            throw Ex;
        }
        return ds;
    }


    /// <summary>
    /// Deletes fetched 3B data up to a period. The period comes from the "gst_alltillperiod"
    /// request key, not "period".
    /// </summary>
    private void DeleteData_All_TillMonth()
    {
        String json = string.Empty;
        int finyear = 0;
        string codeno = string.Empty;
        int period = 0;
        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            period = Convert.ToInt32(requestParams["gst_alltillperiod"]);


            CommonFunctions = new ClsComnFunAll();
            object[,] objSqlData = new object[3, 2]{
                                    {"period",period},
                                    {"codeno",codeno},
                                    {"action","delete_Gstr3B_GETdata"}
                                };
            CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, finyear, objSqlData);

            json = "{\"status\":\"success\"}";

        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Returns the fetch dates for a list of months as table tbl_alltillmonthgetapidate. The months
    /// arrive as a raw comma-separated string in "g3b_alltillperiods" and are passed through
    /// unchanged.
    /// </summary>
    public void Gstr3B_AllTillMonthGetApiDate()
    {
        string json = string.Empty;
        DataSet ds = new DataSet();

        int finyear = 0;
        string codeno = string.Empty;
        string periods = string.Empty;

        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            periods = requestParams["g3b_alltillperiods"];
            codeno = Session["GstCodeNo"].ToString();

            CommonFunctions = new ClsComnFunAll();

            object[,] objSqlData = new object[4, 2]{
                                    {"year",finyear},
                                    {"codeno",codeno},
                                    {"periods",periods},
                                    {"action","get_alltillmonthgetapidate"}
                                };
            ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B_cmprG1", GSTExtLib.DB.ID, finyear, objSqlData);
            // The name is applied only when a table exists, so an empty DataSet still serialises
            // as success.
            if (ds.Tables.Count > 0) ds.Tables[0].TableName = "tbl_alltillmonthgetapidate";

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Newtonsoft.Json.Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(ds, jss);
            json = "{\"status\":\"success\",\"data\":" + json + "}";

        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Copies fetched data for the months listed in "periods". The year is not in the parameter
    /// array; it reaches the call only as its finyear argument.
    /// </summary>
    public void CopyAllDataOFAllTillMonthGetApi()
    {
        String json = string.Empty;
        int finyear = 0;
        string codeno = string.Empty;
        string periods = string.Empty;
        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            periods = requestParams["periods"];
            codeno = Session["GstCodeNo"].ToString();

            CommonFunctions = new ClsComnFunAll();
            object[,] objSqlData = new object[3, 2]{
                                    {"periods",periods},
                                    {"codeno",codeno},
                                    {"action","copyalldataOFalltillmonthgetapi"}
                                };
            CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B_cmprG1", GSTExtLib.DB.ID, finyear, objSqlData);
            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }


    /// <summary>
    /// Returns the registration date as a JSON string, or "NA" when none is stored or it cannot be
    /// read.
    /// </summary>
    public void GetGstRegDate()
    {
        String json = string.Empty;
        int finyear = 0;
        string codeno = String.Empty;
        string retdt = "NA";

        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            // The codeno request value is used only when the session holds none; otherwise the
            // session value wins. With neither present the session read throws and the reply is
            // failed.
            if (!string.IsNullOrEmpty(requestParams["codeno"]) && Session["GstCodeNo"] == null) codeno = requestParams["codeno"];
            else codeno = Session["GstCodeNo"].ToString();
            retdt = GetGstRegDate_Ex(finyear, codeno);
            json = "{\"status\":\"success\", \"data\":\"" + retdt + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Reads GSTIN_Date from the first row and formats it as dd-MM-yyyy, e.g. 1 July 2017 becomes
    /// "01-07-2017". A missing row, a null value or an unconvertible value is caught inside and
    /// gives "NA"; only failures of the procedure call itself reach the caller.
    /// </summary>
    private string GetGstRegDate_Ex(int finYear, string codeno)
    {
        string retdatereg = "NA";
        try
        {
            CommonFunctions = new ClsComnFunAll();
            object[,] objSqlData = new object[2, 2]{
                    {"codeNo",codeno},                    
                    {"qrytype","select"}                    
                };
            DataSet ds = CommonFunctions.FillDataset_Comm("usp_gst_ginfo", GSTExtLib.DB.ID, finYear, objSqlData);
            try
            {
                retdatereg = Convert.ToDateTime(ds.Tables[0].Rows[0]["GSTIN_Date"]).ToString("dd-MM-yyyy");
            }
            catch
            {
                retdatereg = "NA";
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return retdatereg;
    }

    /// <summary>
    /// Keeps only the requested months that fall in or after the registration month. Example:
    /// finyear 2017, registration "15-09-2017" and perids "7,8,9,10,1" compare 2017-07-01,
    /// 2017-08-01, 2017-09-01, 2017-10-01 and 2018-01-01 against 2017-09-01, giving "9,10,1". With
    /// "NA" the list is returned unchanged; if nothing qualifies it becomes an empty string.
    /// </summary>
    public void GetValidRegDateMonth_All()
    {
        String json = string.Empty;
        int finyear = 0;
        string codeno = String.Empty;
        string perids = string.Empty;
        string retperids1 = "NA";
        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            perids = requestParams["perids"];
            if (!string.IsNullOrEmpty(requestParams["codeno"]) && Session["GstCodeNo"] == null) codeno = requestParams["codeno"];
            else codeno = Session["GstCodeNo"].ToString();
            retperids1 = GetGstRegDate_Ex(finyear, codeno);
            if (retperids1 != "NA")
            {
                //gst reg date
                string[] perids1 = perids.Split(',');
                perids = string.Empty;
                // This parse depends on the dd-MM-yyyy text from GetGstRegDate_Ex: part 2 is the
                // year and part 1 the month.
                string[] parts = retperids1.Split('-');
                // The day is set to 1, so a month counts even when registration falls late in it.
                DateTime dt_reg = new DateTime(int.Parse(parts[2]), int.Parse(parts[1]), 1);

                foreach (string item in perids1)
                {
                    int mnth = int.Parse(item);
                    int year = finyear;
                    // January to March belong to the following calendar year of the financial
                    // year.
                    switch (mnth)
                    {
                        case 1:
                        case 2:
                        case 3:
                            year = year + 1;
                            break;
                    }

                    DateTime waspassdate = new DateTime(year, mnth, 1);
                    if (waspassdate >= dt_reg)
                        perids = perids + "," + item;
                }
                // Every kept month was appended with a leading comma, so the first character is
                // dropped.
                if (!string.IsNullOrEmpty(perids)) perids = perids.Substring(1);
            }
            json = "{\"status\":\"success\", \"data\":\"" + perids + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Deletes the stored 3B data for one period through the del3Bdata procedure.
    /// </summary>
    private void DeleteG3BData()
    {
        String json = string.Empty;
        int finyear = 0;
        int period = 0;
        string codeno = string.Empty;
        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();

            CommonFunctions = new ClsComnFunAll();
            object[,] objSqlData = new object[3, 2]{
                                    {"codeno",codeno},
                                    {"period",period},
                                    {"action","delete_3b_data"}
                                };
            CommonFunctions.ExecNonQry_Comm("usp_gst_del3Bdata_othcomm", GSTExtLib.DB.ID, finyear, objSqlData);

            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Inserts or updates the user remark for one period, master id and supply type. The request
    /// key "supply_type" is sent to the procedure as "suppy_type".
    /// </summary>
    private void InsUpd3BUserRemark()
    {
        String json = string.Empty;
        int finyear = 0;
        int period = 0;
        string mstid = string.Empty;
        string stype = string.Empty;
        string remark = string.Empty;
        string codeno = string.Empty;

        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            mstid = requestParams["mst_id"];
            stype = requestParams["supply_type"];
            remark = requestParams["remark"];
            codeno = Session["GstCodeNo"].ToString();

            CommonFunctions = new ClsComnFunAll();
            object[,] objSqlData = new object[6, 2]{
                                    {"codeno",codeno},
                                    {"period",period},
                                    {"mst_id",mstid},
                                    {"suppy_type",stype},
                                    {"remark",remark},
                                    {"action","ins_upt_3busrremark"}
                                };
            CommonFunctions.ExecNonQry_Comm("usp_gst_del3Bdata_othcomm", GSTExtLib.DB.ID, finyear, objSqlData);
            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }
    /// <summary>
    /// Reads the user remark for one period, master id and supply type through Cls3BCommon1 and
    /// returns it as a JSON string.
    /// </summary>
    private void Get3BUserRemark()
    {
        String json = string.Empty;
        DataSet ds = new DataSet();
        int finyear = 0;
        int period = 0;
        string mstid = string.Empty;
        string stype = string.Empty;
        string remark = string.Empty;
        string codeno = string.Empty;

        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            mstid = requestParams["mst_id"];
            stype = requestParams["supply_type"];
            codeno = Session["GstCodeNo"].ToString();

            remark = new Cls3BCommon1().Get3BUserRemark_Ex(finyear, period, mstid, stype, codeno);
            // The remark is escaped for a JavaScript string so quotes, backslashes and line breaks
            // in it cannot break the JSON literal built below.
            remark = HttpUtility.JavaScriptStringEncode(remark);

            json = "{\"status\":\"success\",\"data\":\"" + remark + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }
}
