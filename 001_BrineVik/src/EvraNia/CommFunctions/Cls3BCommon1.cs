/*
 * Wraps stored-procedure reads for GSTR-3B comparison, book and remark data. Each method selects a
 * database by financial year through dataConnSQL and names the operation with an action string.
 * The methods differ mainly in how they derive that action or a period list from the year, filing
 * option and period, and in the names they give the returned tables when enough tables come back.
 * No state is kept between calls beyond the reassigned connection field, and database exceptions
 * reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace EvraNia.CommFunctions
{
    public class Cls3BCommon1
    {
        /// <summary>
        /// Replaced by a new connection object at the start of every method.
        /// </summary>
        dataConnSQL dcn;

        public Cls3BCommon1()
        {
        }
        public string Get3BUserRemark_Ex(int finYear, int period, string mst_id, string supply_type, string codeno)
        {
            DataSet ds = new DataSet();
            string rmrks = string.Empty;
            try
            {
                dcn = new dataConnSQL(GSTExtLib.DB.ID, finYear);

                ds = dcn.FillDataset("usp_gst_del3Bdata_othcomm",
                                    "@codeno~@period~@mst_id~@suppy_type~@action",
                                    new object[] { codeno, period, mst_id, supply_type, "get_3busrremark" });
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    rmrks = Convert.ToString(ds.Tables[0].Rows[0][0]);
                return rmrks;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }





        public DataSet GetAutoCalG1_G3B_TilMnthData_Yr(string codeno, int finYear, string periods, string supply_type, string fileopt)
        {
            //this function reads the automatically calculated value from gstr1 for the GST 3b databook month wise
            DataSet ds = new DataSet();

            dcn = new dataConnSQL(GSTExtLib.DB.ID, finYear);

            ds = dcn.FillDataset("usp_gst_del3Bdata_othcomm",
                                "@codeno~@periods~@year~@fileopt~@suppy_type~@action",
                                new object[] { codeno, periods, finYear, fileopt, supply_type, "autoCalG1_G3B_tilmnthdata_yr" });

            // Tables are renamed only when at least two return; a single table keeps its default
            // name.
            if (ds.Tables.Count > 1)
            {
                ds.Tables[0].TableName = "tbl_3bg12adtl";
                ds.Tables[1].TableName = "tbl_rmrks";
            }
            return ds;
        }


        public DataSet GetTotSumm_G1G3b_SWData_Book_EX(string codeno, int finYear, int period, string fileopt, string rpt_type)
        {
            DataSet ds = new DataSet();
            string fn = string.Empty;
            try
            {
                // Worked example: fileopt "qtrly" in 2019 picks the quarterly action and any other
                // option picks the monthly one. Any year from 2020 on overrides both with the QRMP
                // action. The fileopt match is exact and case-sensitive.
                if (fileopt == "qtrly") fn = "get_totsumm_g3b_g1_book_qtr"; else fn = "get_totsumm_g3b_g1_book_mnth";
                if (finYear >= 2020) fn = "get_totsumm_g3b_g1_book_QRMP";
                dcn = new dataConnSQL(GSTExtLib.DB.ID, finYear);

                ds = dcn.FillDataset("usp_gst_3BCompare_Book", "@period~@year~@codeno~@rpt_type~@action", new object[] { period, finYear, codeno, rpt_type, fn });
                if (ds.Tables.Count >= 2)
                {
                    ds.Tables[0].TableName = "tbltotsumm_g1g3b"; ds.Tables[1].TableName = "tblforwrd_cumltiv";
                }
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Defaults the form number to "2A".
        /// </summary>
        public DataSet GetTotSumm_G1G3b_SWData_TilMnth_EX(string codeno, int finYear, int period, string fileopt, string supplytype)
        {
            return GetTotSumm_G1G3b_SWData_TilMnth_EX(codeno, finYear, period, fileopt, supplytype, "2A");
        }

        public DataSet GetTotSumm_G1G3b_SWData_TilMnth_EX(string codeno, int finYear, int period, string fileopt, string supplytype, string frmno)
        {
            DataSet ds = new DataSet();
            string fn = string.Empty;
            try
            {
                // Before 2020 the action follows the filing option; from 2020 the QRMP action is
                // used whatever fileopt holds. Both branches call the same procedure with the same
                // parameter list.
                if (finYear < 2020)
                {
                    if (fileopt == "qtrly") fn = "get_totsumm_g3b_g1_tillmnth_qtr"; else fn = "get_totsumm_g3b_g1_tillmnth_mnth";

                    dcn = new dataConnSQL(GSTExtLib.DB.ID, finYear);

                    ds = dcn.FillDataset("usp_gst_Gstr_3B_cmprG1",
                                       "@period~@year~@codeno~@supply_type~@action~@frmno",
                                       new object[] { period, finYear, codeno, supplytype, fn, frmno });
                }
                else {
                    fn = "get_totsumm_g3b_g1_tillmnth_QRMP";


                    dcn = new dataConnSQL(GSTExtLib.DB.ID, finYear);

                    ds = dcn.FillDataset("usp_gst_Gstr_3B_cmprG1",
                                       "@period~@year~@codeno~@supply_type~@action~@frmno",
                                       new object[] { period, finYear, codeno, supplytype, fn, frmno });
                }
                if (ds.Tables.Count >= 2)
                {
                    ds.Tables[0].TableName = "tbltotsumm_g1g3b"; ds.Tables[1].TableName = "tblforwrd_cumltiv";
                }
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Turns period and filing option into a comma list of month numbers for the procedure;
        /// finYear only picks the database.
        /// </summary>
        public DataSet GetAutoCalG1_G3B_Book_EX(string codeno, int finYear, int period, string fileopt)
        {
            DataSet ds = new DataSet();
            string prd = string.Empty;
            try
            {
                // Period 0 means the whole year: 2017 lists July to March (nine months), and every
                // other year lists April to March.
                if (period == 0)
                    if (finYear == 2017)
                        prd = "7,8,9,10,11,12,1,2,3";
                    else
                        prd = "4,5,6,7,8,9,10,11,12,1,2,3";
                else if (fileopt == "qtrly")
                {
                    // For quarterly filing the period is the quarter's last month, so 12 gives
                    // "10,11,12". Any other period leaves prd empty, apart from the 2017 case
                    // below.
                    if (period == 6)
                        prd = "4,5,6";
                    else if (period == 9)
                        prd = "7,8,9";
                    else if (period == 12)
                        prd = "10,11,12";
                    else if (period == 3)
                        prd = "1,2,3";
                    // In 2017 period 7 yields "7" alone, and period 9 is narrowed from "7,8,9" to
                    // "8,9".
                    if (finYear == 2017)
                        if (period == 7) prd = "7"; else if (period == 9) prd = "8,9";
                }
                else prd = period.ToString();

                dcn = new dataConnSQL(GSTExtLib.DB.ID, finYear);

                ds = dcn.FillDataset("usp_gst_3BCompare_Book", "@codeno~@periods~@action",
                                                       new object[] { codeno, prd, "get_AutoCalG1_G3B_book" });
                // Renaming requires all four tables, the 3B and auto-calculated figures for points
                // 3.1 and 4; with fewer, none is renamed.
                if (ds.Tables.Count >= 4)
                {
                    ds.Tables[0].TableName = "sw3b_point_3_1"; ds.Tables[1].TableName = "sw3b_point_4";
                    ds.Tables[2].TableName = "swautocalg1_point_3_1"; ds.Tables[3].TableName = "swautocalg1_point_4";
                }
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public DataSet GetDet_AutoCalG1_G3B_BookData_Yr(string codeno, int finYear, string periods, string supply_type, string fileopt)
        {
            DataSet ds = new DataSet();
            try
            {


                dcn = new dataConnSQL(GSTExtLib.DB.ID, finYear);

                ds = dcn.FillDataset("usp_gst_3BCompare_Book",

                                     "@codeno~@periods~@year~@filedoption~@supply_type~@action",

                                     new object[] { codeno, periods, finYear, fileopt, supply_type,

                                    "autoCalG1_G3B_BOOK_data_yr" });
                if (ds.Tables.Count > 1)
                {
                    ds.Tables[0].TableName = "tbl_3bg12adtl";
                    ds.Tables[1].TableName = "tbl_rmrks";
                }
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
