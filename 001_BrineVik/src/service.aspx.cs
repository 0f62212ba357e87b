/*
 * Serves session-bound GST report requests: it builds a full-year GSTR-3B Excel workbook, reads
 * and saves ITC and Rule 36(4) rows through stored procedures, and downloads GSTR-2B JSON in
 * numbered chunks before importing it. Most handlers take their inputs from requestParams and the
 * session's GstCodeNo, call a GSTR9CComman, GSTR6Common or ClsComnFunAll helper, and send back a
 * {"status","data"} JSON envelope through writeToEnd. Exceptions are caught and turned into a
 * "failed" response rather than passed on. For GSTR-2B, GetGstr2BJsonWOTP fetches the first
 * response. It hands quarterly summaries to GetGstr2BJsonWOTP_new, and it answers "multi" with the
 * count when the count is above 50. GetGstr2BJsonWOTP_multi then stores a single numbered chunk,
 * and Read2BJsonWOTP_multi runs the bulk import.
 */
#region "Namespaces"

using System;
using System.Web;
using System.Web.UI;
using System.Data;
using GSTExtLib;
using GSTExtLib.Utility;
using System.IO;
using GSTRJson.GSTR2B;
using GSTRJson;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using EvraNia.CommFunctions;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ImportExportLibrary;
using GstReporting;
#endregion

public partial class BrineVik_servicepage : Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Builds the full-year 3B workbook. It copies a template to a uniquely named file, writes two
    /// header rows and the tables from Get3B3_2_1Statewise, and styles 3B-sheet rows by their id.
    /// It then sends the file as base64 through writeToEnd. When mailflag is true, it also puts a
    /// mail object in Session["Co_Mail"] and redirects to the 3B reports page. Any exception,
    /// including a missing session code, makes the response "failed=" plus the message.
    /// </summary>
    public void ExlXport_3B3_2_1StateWise(bool mailflag)
    {
        String resStr = string.Empty;
        DataSet ds = new DataSet();
        string rtPath = string.Empty;
        string exlPath = string.Empty;
        string exlDownNm = string.Empty;
        string exlName = string.Empty;
        string companyInfo = string.Empty;
        string finYrPrd = string.Empty;
        byte[] bytes = null;
        int finyear = 0, period = 0;
        String gstcodeno = string.Empty;

        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            // With no GstCodeNo in the session, ToString throws here and the request ends in the
            // catch as a failure.
            gstcodeno = Session["GstCodeNo"].ToString();



                
                // This is the default template name; finyear 2017 switches to a separate template
                // further down.
                exlName = "Gstr3B_Full_Year.xls";

                // Creates the output folder on first use so that the File.Copy below has a target
                // directory.
                if (!Directory.Exists(Server.MapPath("~/BrineVik/excelFiles")))
                    Directory.CreateDirectory(Server.MapPath("~/BrineVik/excelFiles"));


            // Only the template differs for 2017; the download name set next is the same for every
            // year.
            if (finyear == 2017)
            {
                exlName = "Gstr3B_Full_Year_2017.xls";
            }
                exlDownNm = "Gstr3B_Full_Year.xls";

                rtPath = Server.MapPath("~/BrineVik/Format/" + exlName);
                // A GUID in "N" format (32 hex digits, no hyphens) is put in front of the file
                // name, so concurrent requests each work on their own copy, e.g.
                // "<guid>_Gstr3B_Full_Year.xls".
                exlPath = Server.MapPath("~/BrineVik/excelFiles/" + Guid.NewGuid().ToString("N") + "_" + exlDownNm);
                // The attribute is reset to Normal before deleting, so a read-only leftover file
                // can still be removed.
                if (File.Exists(exlPath))
                {
                    File.SetAttributes(exlPath, FileAttributes.Normal);
                    File.Delete(exlPath);
                }
                

                // The template is copied so that it is never written to; all filling below happens
                // on the copy at exlPath.
                File.Copy(rtPath, exlPath, true);
                ExcelLib exlLib = new ExcelLib();
                

                companyInfo = new GSTREFiling.GSTR9CComman().GetPrintablePartyName(gstcodeno, finyear);
                // For example, finyear 2023 gives "F.Y. : 2023-2024".
                finYrPrd = "F.Y. : " + finyear + "-" + (finyear + 1).ToString() ;

                //Add company details
                DataTable dt1 = new DataTable();
                // The single-column table holds one header line per row: the printable party name
                // first, then the year line.
                dt1.Columns.Add("pdet", typeof(string));
                DataRow dr;

                    dr = dt1.NewRow();
                    dr["pdet"] = companyInfo;
                    dt1.Rows.Add(dr);

                    dr = dt1.NewRow();
                    dr["pdet"] = finYrPrd;
                    dt1.Rows.Add(dr);

                    // The same two-row header table goes to both sheets with a last argument of 0.
                    // The data tables below go to the same sheets with 5 and 3.
                    exlLib.FillTableInExcel(exlPath, dt1, "3.2(Statewise)", 0);
                    exlLib.FillTableInExcel(exlPath, dt1, "3B", 0);
                  

                   // The dataset needs at least three tables: [0] fills the statewise sheet, [1]
                   // fills the 3B sheet and [2] drives row styling. If a table is missing, an
                   // index exception is raised and ends as a failure.
                   ds= Get3B3_2_1Statewise(gstcodeno,finyear);

                  
                    exlLib.FillTableInExcel(exlPath, ds.Tables[0], "3.2(Statewise)", 5);
                    exlLib.FillTableInExcel(exlPath, ds.Tables[1], "3B", 3);
                    
                    
                    //part 3B

                NativeExcel.IWorkbook excelWorkbook = NativeExcel.Factory.OpenWorkbook(exlPath);
                // Row rcin of table 2 is styled at worksheet row rcin + 4, starting in column A;
                // for example rcin 0 styles A4 and rcin 2 styles A6.
                for (int rcin = 0; rcin < ds.Tables[2].Rows.Count; rcin++)
                {
                    string celct = "";
                    celct = "A" + (rcin + 4).ToString();

                    // An id of "-1" gives bold 12pt text, merged over columns 1 to 5 and left
                    // aligned. An id of "-2" gives bold italic 14pt text merged over columns 1 to
                    // 9. Any other id gets plain 12pt text.
                    if (ds.Tables[2].Rows[rcin]["id"].ToString() == "-1")
                    {
                        excelWorkbook.Worksheets["3B"].Cells[celct].Font.Size = 12;
                        excelWorkbook.Worksheets["3B"].Cells[celct].Font.Bold = true;
                        excelWorkbook.Worksheets["3B"].Range[rcin + 4, 1, rcin + 4, 5].Merge();
                        excelWorkbook.Worksheets["3B"].Cells[rcin + 4, 1, rcin + 4, 5].HorizontalAlignment
                                        = NativeExcel.XlHAlign.xlHAlignLeft;

                    }
                   else if (ds.Tables[2].Rows[rcin]["id"].ToString() == "-2")
                    {
                        excelWorkbook.Worksheets["3B"].Cells[celct].Font.Bold = true;
                        excelWorkbook.Worksheets["3B"].Cells[celct].Font.Italic = true;
                        excelWorkbook.Worksheets["3B"].Cells[celct].Font.Size = 14;
                        excelWorkbook.Worksheets["3B"].Range[rcin + 4, 1, rcin + 4, 9].Merge();
                        excelWorkbook.Worksheets["3B"].Cells[rcin + 4, 1, rcin + 4, 9].HorizontalAlignment
                                        = NativeExcel.XlHAlign.xlHAlignLeft;

                    }
                    else
                    {
                        excelWorkbook.Worksheets["3B"].Cells[celct].Font.Size = 12;
                        excelWorkbook.Worksheets["3B"].Cells[celct].Font.Bold = false;
                    }
                    
                }
                
                // Saves in Excel 97-2003 format over the same path, so the bytes read next include
                // the styling.
                excelWorkbook.SaveAs(exlPath, NativeExcel.XlFileFormat.xlExcel8);
            
                // The workbook is sent as base64 because the response goes out through the
                // text-based writeToEnd.
                bytes = File.ReadAllBytes(exlPath);
                string base64 = Convert.ToBase64String(bytes);
                resStr = base64;


                if (mailflag)//mail flag will be one to mail generated file as attachement
                {
                    EvraNia.CoMailer.MailUtil csctxtmailutil = new EvraNia.CoMailer.MailUtil(Session["GstCodeNo"].ToString());
                    csctxtmailutil.Subject = getCompname(gstcodeno) + " : Please find Gstr-3B Full Year";
                    csctxtmailutil.Header = "Dear Sir/Madam,";
                    String bdtxt = " Please Check Gstr-3B Full Year for " + finyear ;
                    bytes = File.ReadAllBytes(exlPath);
                    csctxtmailutil.Body = bdtxt;
                    csctxtmailutil.Footer = "By BrineVik";
                    csctxtmailutil.AddFile(bytes, exlName);
                    csctxtmailutil.MailFrom = "BrineVik";
                    // The mailer is stored in the session before Redirect. The attachment is named
                    // exlName, so for finyear 2017 it carries the 2017 template name rather than
                    // the download name.
                    Session["Co_Mail"] = csctxtmailutil;
                    csctxtmailutil.Redirect("~/BrineVik/Gstr3breports.htm", "~/BrineVik/Gstr3breports.htm", -1, "");
                }
                File.Delete(exlPath);

            
        }

        catch (Exception ex)
        {
            // Unlike the JSON envelopes used elsewhere in this class, this failure is plain text
            // with a "failed=" prefix.
            resStr = "failed=" + ex.Message;
        }

        writeToEnd(resStr);
    }

    /// <summary>
    /// Runs usp_gst_g3breports_comm with action get_3B_fullyr_data for the given code and finyear.
    /// Exceptions are rethrown, so ExlXport_3B3_2_1StateWise reports them as its own failure.
    /// </summary>
    private DataSet Get3B3_2_1Statewise(string codeno,int finyear)
    {
        try
        {
            // Each row of this two-dimensional array is a parameter name and value pair; every
            // procedure call in this class uses the same shape.
            var pNameValues = new object[,]
                                        {
                                            {"codeno", codeno},
                                            {"action", "get_3B_fullyr_data"}
                                        };
            DataSet ds = new GSTREFiling.GSTR9CComman()
                         .FillDataset_Comm("usp_gst_g3breports_comm", DB.ID, finyear, pNameValues);

            return ds;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Reads rows from the same procedure as Get3B3_2_1Statewise, with action get_Rule86B, and
    /// passes exceptions on to the caller.
    /// </summary>
    private DataSet Get_rule86B(string codeno, int finyear)
    {
        try
        {
            var pNameValues = new object[,]
                                        {
                                            {"codeno", codeno},
                                            {"action", "get_Rule86B"}
                                        };
            DataSet ds = new GSTREFiling.GSTR9CComman()
                         .FillDataset_Comm("usp_gst_g3breports_comm", DB.ID, finyear, pNameValues);

            return ds;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    #region 3.1d autpopulate

    /// <summary>
    /// Reads finyear and form from the request and runs usp_gst_del3Bdata_othcomm with action
    /// get_tot_filed_get_month. It returns the dataset's JSON as the data value.
    /// </summary>
    private void GetTotFiledGetMonthDet()
    {
        string resStr = "";
        try
        {
            int finyear = Convert.ToInt32(requestParams["finyear"]);
            string form = requestParams["form"];
            string codeno = Session["GstCodeNo"].ToString();
            var pNameValues = new object[,]
                                        {
                                            {"codeno", codeno}, 
                                            {"form", form}, 
                                            {"action", "get_tot_filed_get_month"}
                                        };
            DataSet ds = new GSTREFiling.GSTR9CComman()
                         .FillDataset_Comm("usp_gst_del3Bdata_othcomm", DB.ID, finyear, pNameValues);

            // GetJson_Comm's output is inserted unquoted, so data is a JSON value rather than a
            // string. Error messages below are placed inside quotes without escaping.
            resStr = new GSTREFiling.GSTR9CComman().GetJson_Comm(ds);
            resStr = "{\"status\":\"success\",\"data\":" + resStr + "}";
        }
        catch (Exception ex)
        {
            resStr = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(resStr);
    }

    #endregion

    #region 4-2A

    #region Rule 36(4

    /// <summary>
    /// Reads finYear, period and exclude_amend and runs action get_autocal_2A_tot on
    /// usp_gst_autocalpoint_4_2A. It returns the resulting dataset as JSON.
    /// </summary>
    private void Get2AAutoCalTotRowRule36_4()
    {
        string resStr = "";
        try
        {
            string codeno = Session["GstCodeNo"].ToString();
            int finYear = Convert.ToInt32(requestParams["finYear"]);
            int period = Convert.ToInt32(requestParams["period"]);
            // Convert.ToInt32 turns a missing value into 0, so an absent exclude_amend is sent as
            // 0; non-numeric text throws and is reported as a failure.
            int ExclAmended = Convert.ToInt32(requestParams["exclude_amend"]);
            var pNameValues = new object[,]{
                {"codeno",codeno}, 
                {"period",period}, 
                {"exclude_amend",ExclAmended},
                {"action","get_autocal_2A_tot"}
            };
            DataSet ds = new GSTREFiling.GSTR9CComman().FillDataset_Comm("usp_gst_autocalpoint_4_2A", DB.ID, finYear, pNameValues);

            resStr = new GSTREFiling.GSTR9CComman().GetJson_Comm(ds);
            resStr = "{\"status\":\"success\",\"data\":" + resStr + "}";

        }
        catch (Exception ex)
        {
            resStr = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(resStr);
    }


    /// <summary>
    /// Takes the same inputs as Get2AAutoCalTotRowRule36_4 plus a fixed isPrintData of 1 and runs
    /// action get_autocal_2A_rul236_4.
    /// </summary>
    private void Get2AAutoCalDataRule36_4()
    {
        string resStr = "";
        try
        {
            string codeno = Session["GstCodeNo"].ToString();
            int finYear = Convert.ToInt32(requestParams["finYear"]);
            int period = Convert.ToInt32(requestParams["period"]);
            int ExclAmended = Convert.ToInt32(requestParams["exclude_amend"]);
            var pNameValues = new object[,]{
                {"codeno",codeno}, 
                {"period",period}, 
                {"isPrintData",1}, 
                {"exclude_amend",ExclAmended},
                {"action","get_autocal_2A_rul236_4"}
            };
            DataSet ds = new GSTREFiling.GSTR9CComman().FillDataset_Comm("usp_gst_autocalpoint_4_2A", DB.ID, finYear, pNameValues);

            resStr = new GSTREFiling.GSTR9CComman().GetJson_Comm(ds);
            resStr = "{\"status\":\"success\",\"data\":" + resStr + "}";

        }
        catch (Exception ex)
        {
            resStr = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(resStr);
    }

    /// <summary>
    /// Saves one row for the 3B Rule 36(4) entry with action insupd_3brule36_4. row and getdate_2a
    /// are passed on as raw strings, and the five amounts are parsed as decimals. A success reply
    /// carries only the word "success" because ExecNonQry_Comm returns no rows.
    /// </summary>
    private void Save3BRule36_4()
    {
        string resStr = "";
        try
        {
            string codeno = Session["GstCodeNo"].ToString();
            int finYear = Convert.ToInt32(requestParams["finYear"]);
            int period = Convert.ToInt32(requestParams["period"]);
            string row = requestParams["row"];
            string getdate_2a = requestParams["getdate_2a"];
            // Convert.ToDecimal parses with the current culture. A missing amount becomes 0, and
            // non-numeric text throws a FormatException that ends in the catch.
            decimal maxitcval = Convert.ToDecimal(requestParams["maxitcval"]);
            decimal igst = Convert.ToDecimal(requestParams["igst"]);
            decimal cgst = Convert.ToDecimal(requestParams["cgst"]);
            decimal sgst = Convert.ToDecimal(requestParams["sgst"]);
            decimal cess = Convert.ToDecimal(requestParams["cess"]);
            var pNameValues = new object[,]{
                {"codeno",codeno}, 
                {"period",period}, 
                {"maxitcval",maxitcval}, 
                {"igst",igst},
                {"cgst",cgst},
                {"sgst",sgst},
                {"cess",cess},
                {"row",row},
                {"getdate_2a",getdate_2a},
                {"action","insupd_3brule36_4"}
            };
            new GSTREFiling.GSTR9CComman().ExecNonQry_Comm("usp_gst_autocalpoint_4_2A", DB.ID, finYear, pNameValues);
            resStr = "{\"status\":\"success\",\"data\":\"success\"}";

        }
        catch (Exception ex)
        {
            resStr = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(resStr);
    }


    #endregion

    /// <summary>
    /// Lists invoices for the given eligibletype with action get_invoice_2a. The value is parsed as
    /// a short, so anything outside -32768 to 32767 throws and is reported as a failure.
    /// </summary>
    private void GetInvoice2AData()
    {
        string resStr = "";
        try
        {
            string codeno = Session["GstCodeNo"].ToString();
            int finYear = Convert.ToInt32(requestParams["finYear"]);
            int period = Convert.ToInt32(requestParams["period"]);
            short eligibletype = Convert.ToInt16(requestParams["eligibletype"]);

            var pNameValues = new object[,]{
                {"codeno",codeno}, 
                {"period",period}, 
                {"eligibletype",eligibletype},
                {"action","get_invoice_2a"}
            };

            DataSet ds = new GSTREFiling.GSTR9CComman().FillDataset_Comm("usp_gst_autocalpoint_4_2A", DB.ID, finYear, pNameValues);

            resStr = new GSTREFiling.GSTR9CComman().GetJson_Comm(ds);
            resStr = "{\"status\":\"success\",\"data\":" + resStr + "}";
        }
        catch (Exception ex)
        {
            resStr = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(resStr);
    }

    /// <summary>
    /// Sends the autoids string unchanged, together with eligibletype, to action
    /// mark_inelg_elg_inv2a. Any splitting of the id list is left to the procedure.
    /// </summary>
    private void MarkInelgElgInv2A()
    {
        string resStr = "";
        try
        {
            string codeno = Session["GstCodeNo"].ToString();
            int finYear = Convert.ToInt32(requestParams["finYear"]);
            int period = Convert.ToInt32(requestParams["period"]);
            short eligibletype = Convert.ToInt16(requestParams["eligibletype"]);
            string autoids = requestParams["autoids"];
            var pNameValues = new object[,]{
                {"codeno",codeno}, 
                {"period",period}, 
                {"autoids",autoids},
                {"eligibletype",eligibletype},
                {"action","mark_inelg_elg_inv2a"}
            };
            new GSTREFiling.GSTR9CComman().ExecNonQry_Comm("usp_gst_autocalpoint_4_2A", DB.ID, finYear, pNameValues);
            resStr = "{\"status\":\"success\",\"data\":\"success\"}";

        }
        catch (Exception ex)
        {
            resStr = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(resStr);
    }

    /// <summary>
    /// Despite the "set" action name, this runs through FillDataset_Comm, so the rows the procedure
    /// returns are sent back as JSON.
    /// </summary>
    private void SetAllOthItcG2Book()
    {
        string resStr = "";
        try
        {
            string codeno = Session["GstCodeNo"].ToString();
            int finYear = Convert.ToInt32(requestParams["finYear"]);
            int period = Convert.ToInt32(requestParams["period"]);
            int ExclAmended = Convert.ToInt32(requestParams["exclude_amend"]);
            var pNameValues = new object[,]{
                {"codeno",codeno}, 
                {"period",period}, 
                {"isPrintData",1}, 
                {"exclude_amend",ExclAmended},
                {"action","set_autocal_allothitc"}
            };
            DataSet ds = new GSTREFiling.GSTR9CComman().FillDataset_Comm("usp_gst_autocalpoint_4_2A", DB.ID, finYear, pNameValues);

            resStr = new GSTREFiling.GSTR9CComman().GetJson_Comm(ds);
            resStr = "{\"status\":\"success\",\"data\":" + resStr + "}";

        }
        catch (Exception ex)
        {
            resStr = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(resStr);
    }


    #endregion

    /// <summary>
    /// Runs action get_2Adetaspercomp3b12a on usp_gst_g3breports_comm for the code and period. It
    /// returns every table in the dataset as JSON.
    /// </summary>
    private void Get2ADetComp3B12A()
    {
        string resStr = "";
        try
        {
            string codeno = Session["GstCodeNo"].ToString();
            int finYear = Convert.ToInt32(requestParams["finYear"]);
            int period = Convert.ToInt32(requestParams["period"]);

            var pNameValues = new object[,]{
                {"codeno",codeno}, {"period",period}, 
                {"action","get_2Adetaspercomp3b12a"}
            };
            DataSet ds = new GSTREFiling.GSTR9CComman().FillDataset_Comm("usp_gst_g3breports_comm", DB.ID, finYear, pNameValues);

            resStr = new GSTREFiling.GSTR9CComman().GetJson_Comm(ds);
            resStr = "{\"status\":\"success\",\"data\":" + resStr + "}";
        }
        catch (Exception ex)
        {
            resStr = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(resStr);
    }



    /// <summary>
    /// Handles quarterly 2B data. It maps period to its three months, for example period 5 to
    /// "04,05,06", and fetches each month at index 0. When a month's response has a positive fc, it
    /// is replaced by fetches 1 to fc joined with "~". The months are then joined with "~" as well.
    /// A period outside 1 to 12 leaves prds empty, so the loop runs once with an empty month
    /// string.
    /// </summary>
    private void GetGstr2BJsonWOTP_new()
    {
        string resStr = string.Empty;
        string prd = string.Empty;
        string fy = string.Empty;
        string typ = string.Empty;
        string gstn = Session["gstcodeno"].ToString();
        bool isLogOut = false;
        int fc = 0;
        // obj is created outside the try so that the logout after the catch can use it on both the
        // success and the failure path.
        GSTREFiling.GstOnlineActivity obj = new GSTREFiling.GstOnlineActivity();
        try
        {
            typ = requestParams["typ"];
            fy = requestParams["finyear"];
            prd = requestParams["period"];
            if (requestParams["islogout"] != null) isLogOut = Convert.ToBoolean(requestParams["islogout"]);
            string resJson = "";
            GSTRJson.GSTR2B.Gstr2B userdata = new Gstr2B();


            string prds = "";

            // Each Convert.ToInt16 reparses prd; non-numeric text throws here and ends as a
            // failure.
            if (Convert.ToInt16(prd) >= 1 && Convert.ToInt16(prd) <= 3) prds = "01,02,03";
            else if (Convert.ToInt16(prd) >= 4 && Convert.ToInt16(prd) <= 6) prds = "04,05,06";
            else if (Convert.ToInt16(prd) >= 7 && Convert.ToInt16(prd) <= 9) prds = "07,08,09";
            else if (Convert.ToInt16(prd) >= 10 && Convert.ToInt16(prd) <= 12) prds = "10,11,12";

            string p9ctj_downPath = GSTExtLib.Utility.Util.GetPDataDirectory(gstn, fy);
            string saveFileName2b = "GSTR2B_Return_" + gstn + "_" + fy + "_" + prd + ".json";
            string p9ctj_FileName2b = System.IO.Path.Combine(p9ctj_downPath, saveFileName2b);
      
            // Removes any earlier file for this code, year and period so that stale data is never
            // merged with the new download.
            if (System.IO.File.Exists(p9ctj_FileName2b)) System.IO.File.Delete(p9ctj_FileName2b);

            string resJson2b = "";
            resJson = "";
            for (int pr = 0; pr < prds.Split(',').Length; pr++)
            {

                string prdstr = prds.Split(',')[pr].ToString();


                // Periods 1 to 3 are sent with the year after fy and all others with fy itself;
                // for example fy "2023" and month "02" request year 2024.
                if (Convert.ToInt16(prd) >= 1 && Convert.ToInt16(prd) <= 3)
                    resJson = obj.GetGSTR2Bdata_New(prdstr, Convert.ToInt16(fy) + 1, 0, "M");
                else
                    resJson = obj.GetGSTR2Bdata_New(prdstr, Convert.ToInt16(fy), 0, "M");

                // Any occurrence of "error" in the text counts as a failed month. That month is
                // skipped without ending the request, unlike a failed chunk below.
                if (resJson.Contains("error"))
                    resJson = "";
                else
                {
                    userdata = JsonConvert.DeserializeObject<Gstr2B>(resJson);
                    // The file is overwritten with each month's index-0 response; the joined
                    // result written after the loop replaces it.
                    System.IO.File.WriteAllText(p9ctj_FileName2b, resJson); //writing new json

                    fc = 0;
                    // The count comes from the deserialized data.fc; if data or fc is null, an
                    // exception ends the whole request as a failure.
                    fc = int.Parse(userdata.data.fc.ToString());

                    if (fc > 0)
                    {
                        resJson = "";
                        for (int fcIndex = 1; fcIndex <= fc; fcIndex++)
                        {
                            string resJson2 = "";
                            if (Convert.ToInt16(prd) >= 1 && Convert.ToInt16(prd) <= 3)
                                resJson2 = obj.GetGSTR2Bdata(prdstr, Convert.ToInt16(fy) + 1, fcIndex, typ);
                            else
                                resJson2 = obj.GetGSTR2Bdata(prdstr, Convert.ToInt16(fy), fcIndex, typ);

                            // A single failed chunk aborts all months, because the exception skips
                            // the remaining loop and the file write.
                            if (resJson2.Contains("error"))
                                throw new Exception("Unable to get data. Please get data from API");

                            if (fcIndex == 1) resJson = resJson2;
                            else resJson = resJson + "~" + resJson2;


                        }
                    }
                    // Months that failed never reach this point, and an empty running string takes
                    // the next month as it is. For example, if month one fails and months two and
                    // three return X and Y, the result is "X~Y". When fc is 0, the index-0
                    // response itself is what gets joined.
                    if (pr == 0) resJson2b = resJson;
                    else
                    {
                        if (resJson2b == "")
                            resJson2b = resJson;
                        else
                            resJson2b = resJson2b + "~" + resJson;
                            
                    }
                   
                }

            }

            // The joined text for the whole quarter is saved under the period's file name,
            // replacing the last single-month write.
            System.IO.File.WriteAllText(p9ctj_FileName2b, resJson2b); //writing new json

            // Any non-empty issavejson writes a log copy named from the code, period and finyear,
            // so period 5 and finyear 2023 end in "_52023.txt". Only the value "1" also stores the
            // JSON in the table and runs the bulk import.
            if (!string.IsNullOrEmpty(requestParams["issavejson"]))
            {
              System.IO.File.WriteAllText(Server.MapPath("~/BrineVik/log/2bjson_" + Session["GstCodeNo"].ToString() + "_" + requestParams["period"].ToString() + requestParams["finyear"].ToString() + ".txt"), resJson2b);

                if (requestParams["issavejson"].ToString() == "1")
                {
                    CommonFunctions = new GSTREFiling.ClsComnFunAll();
                    CommonFunctions.SaveJsonInGSTR1JSONTbl_Ex
                        (int.Parse(requestParams["finyear"]), requestParams["period"], Session["GstCodeNo"].ToString(), "2b", "gstr2b", resJson2b);
                    // ReadGstr2BJson calls writeToEnd itself, so its status text is written before
                    // this method's own response.
                    ReadGstr2BJson("read2bjsonbulk");
                }
            }


            // data carries the "~"-joined text unquoted.
            resStr = "{\"status\":\"success\",\"data\":" + resJson2b + "}";



        }
        catch (Exception ex)
        {
            // JsonConvert escapes the message here, unlike the hand-built failure strings in other
            // handlers.
            resStr = JsonConvert.SerializeObject(new Dictionary<string, string>() { { "status", "failed" }, { "data", ex.Message } });

        }

        // Logout runs after both success and failure, but only when islogout was given as true.
        if (isLogOut) obj.LogOutGst();

        writeToEnd(resStr);
    }

    /// <summary>
    /// Runs only the bulk import of 2B JSON already stored for the request's code, period and
    /// finyear, without fetching anything.
    /// </summary>
    private void Read2BJsonWOTP_multi()
    {

        ReadGstr2BJson("read2bjsonbulk");

    }

    /// <summary>
    /// Fetches the single chunk numbered by fcno and strips every space, carriage return, line feed
    /// and tab. When issavejson is "1", it stores the chunk with its number through
    /// Save2BJsonJSONTbl_Ex. The reply is a plain "success", not the JSON.
    /// </summary>
    private void GetGstr2BJsonWOTP_multi()
    {
        string resStr = string.Empty;
        string prd = string.Empty;
        string fy = string.Empty;
        string typ = string.Empty;
        string gstn = Session["gstcodeno"].ToString();
        bool isLogOut = false;
        string fcno = string.Empty;
        GSTREFiling.GstOnlineActivity obj = new GSTREFiling.GstOnlineActivity();
        int srptTimeOut = Server.ScriptTimeout;
        // Raises the script timeout to 300 seconds for the slow external call; the earlier value
        // is restored on both the success and the failure path.
        Server.ScriptTimeout = 5 * 60;
        try
        {
            typ = requestParams["typ"];
            fy = requestParams["finyear"];
            prd = requestParams["period"];
            fcno = requestParams["fcno"];
            if (requestParams["islogout"] != null) isLogOut = Convert.ToBoolean(requestParams["islogout"]);
            string resJson = "";
            string resJson2 = "";
            // fcno is parsed as a short and then cast to int; missing or non-numeric text throws
            // and is reported as a failure.
            if (Convert.ToInt16(prd) >= 1 && Convert.ToInt16(prd) <= 3)
                resJson2 = obj.GetGSTR2Bdata(prd, Convert.ToInt16(fy) + 1, (int)(Convert.ToInt16(fcno)), typ);
            else
                resJson2 = obj.GetGSTR2Bdata(prd, Convert.ToInt16(fy), (int)(Convert.ToInt16(fcno)), typ);

            if (resJson2.Contains("error"))
                throw new Exception("Unable to get data. Please get data from API");

            resJson = resJson2.Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("\t", "");


            if (!string.IsNullOrEmpty(requestParams["issavejson"]))
            {
                if (requestParams["issavejson"].ToString() == "1")
                {
                    CommonFunctions = new GSTREFiling.ClsComnFunAll();
                    CommonFunctions.Save2BJsonJSONTbl_Ex
                        (int.Parse(requestParams["finyear"]), requestParams["period"], Session["GstCodeNo"].ToString(), "2b", "gstr2b", resJson,fcno);
                }
            }

            resStr = "{\"status\":\"success\",\"data\":\"success\"}";
            Server.ScriptTimeout = srptTimeOut;


        }
        catch (Exception ex)
        {
            resStr = JsonConvert.SerializeObject(new Dictionary<string, string>() { { "status", "failed" }, { "data", ex.Message } });
            Server.ScriptTimeout = srptTimeOut;
        }


        if (isLogOut) obj.LogOutGst();

        writeToEnd(resStr);
    }

    /// <summary>
    /// The main 2B download: it fetches the index-0 response and retries it when it arrives
    /// truncated. It then either hands off to the quarterly path, answers "multi" for counts above
    /// 50, or fetches chunks 1 to fc and joins them with "~". Optionally it logs, stores and
    /// imports the result.
    /// </summary>
    private void GetGstr2BJsonWOTP()
    {
        string resStr = string.Empty;
        string prd = string.Empty;
        string fy = string.Empty;
        string typ = string.Empty;
        string gstn = Session["gstcodeno"].ToString();
        bool isLogOut = false;
        GSTREFiling.GstOnlineActivity obj = new GSTREFiling.GstOnlineActivity();
        int srptTimeOut = Server.ScriptTimeout;
        // Allows 300 seconds for the retries and chunk loop below; the previous timeout is
        // restored before the response on the normal and failure paths.
        Server.ScriptTimeout = 5 * 60;
        try
        {
            typ = requestParams["typ"];
            fy = requestParams["finyear"];
            prd = requestParams["period"];
            if (requestParams["islogout"] != null) isLogOut = Convert.ToBoolean(requestParams["islogout"]);
            GSTRJson.GSTR2B.Gstr2B userdata = new Gstr2B();


            string gstr2bJson = "";
            if (Convert.ToInt16(prd) >= 1 && Convert.ToInt16(prd) <= 3)
                gstr2bJson = obj.GetGSTR2Bdata(prd, Convert.ToInt16(fy) + 1, 0, typ);
            else
                gstr2bJson = obj.GetGSTR2Bdata(prd, Convert.ToInt16(fy), 0, typ);


            // The loop makes up to five more requests while the text does not end with "}", and
            // setting checkJson to 5 stops it early. For example, a truncated first reply followed
            // by a complete one means one retry, and the worst case is six requests in total.
            for (int checkJson = 0; checkJson < 5; checkJson++)
            {
                if (!gstr2bJson.EndsWith("}"))
                {
                    gstr2bJson = "";
                    if (Convert.ToInt16(prd) >= 1 && Convert.ToInt16(prd) <= 3)
                        gstr2bJson = obj.GetGSTR2Bdata(prd, Convert.ToInt16(fy) + 1, 0, typ);
                    else
                        gstr2bJson = obj.GetGSTR2Bdata(prd, Convert.ToInt16(fy), 0, typ);
                }
                else
                    checkJson = 5;

            }

            if (!gstr2bJson.EndsWith("}"))
                throw new Exception("GSTN site not providing proper data, try after some time..");




            // Any "error" in the text fails the request with the whole response as the message.
            if (gstr2bJson.Contains("error"))
                throw new Exception(gstr2bJson);

            // A quarterly request whose response contains "m1sum" in any letter case is handed to
            // GetGstr2BJsonWOTP_new. After the return, that method does the logout and response
            // writing itself, and this method's own logout and final write do not run.
            if (typ == "Q" && gstr2bJson.ToLower().Contains("m1sum"))
            {
                GetGstr2BJsonWOTP_new();
                return;
            }
            else
                userdata = JsonConvert.DeserializeObject<Gstr2B>(gstr2bJson);

            string p9ctj_downPath = GSTExtLib.Utility.Util.GetPDataDirectory(gstn, fy);
            string saveFileName2b = "GSTR2B_Return_" + gstn + "_" + fy + "_" + prd + ".json";
            string p9ctj_FileName2b = System.IO.Path.Combine(p9ctj_downPath, saveFileName2b);
            if (System.IO.File.Exists(p9ctj_FileName2b)) System.IO.File.Delete(p9ctj_FileName2b);

            // The index-0 response is saved under the period's file name before any chunk is
            // fetched.
            System.IO.File.WriteAllText(p9ctj_FileName2b, gstr2bJson); //writing new json

            int fc = 0;
            fc = int.Parse(userdata.data.fc.ToString());

            // Above 50, nothing more is fetched and the reply carries the count, for example fc 51
            // gives {"status":"multi","data":"51"}. An fc of exactly 50 still takes the loop
            // below.
            if (fc > 50)
            {
                resStr = "{\"status\":\"multi\",\"data\":\"" + fc + "\"}";
                writeToEnd(resStr);
                return;
            }

            // With a positive fc, the index-0 response is discarded and the joined chunks 1 to fc
            // take its place; with fc 0 it stays as the result.
            if (fc > 0)
            {
                gstr2bJson = "";
                for (int fcIndex = 1; fcIndex <= fc; fcIndex++)
                {
                    string resJson2 = "";
                    if (Convert.ToInt16(prd) >= 1 && Convert.ToInt16(prd) <= 3)
                        resJson2 = obj.GetGSTR2Bdata(prd, Convert.ToInt16(fy) + 1, fcIndex, typ);
                    else
                        resJson2 = obj.GetGSTR2Bdata(prd, Convert.ToInt16(fy), fcIndex, typ);

                    if (resJson2.Contains("error"))
                        throw new Exception("Unable to get data. Please get data from API");

                    if (fcIndex == 1) gstr2bJson = resJson2;
                    else gstr2bJson = gstr2bJson + "~" + resJson2;

                    // Each chunk gets its own file holding only its number, for example chunk 3
                    // writes "3" to a name ending "_3.json"; the chunk JSON itself is kept only in
                    // memory.
                    saveFileName2b = "GSTR2B_Return_" + gstn + "_" + fy + "_" + prd + "_" + fcIndex.ToString() + ".json";
                    p9ctj_FileName2b = System.IO.Path.Combine(p9ctj_downPath, saveFileName2b);
                    if (System.IO.File.Exists(p9ctj_FileName2b)) System.IO.File.Delete(p9ctj_FileName2b);

                    System.IO.File.WriteAllText(p9ctj_FileName2b, fcIndex.ToString());

                    // A space is written and flushed after every chunk, so output reaches the
                    // client while the loop runs and the final JSON arrives after these leading
                    // spaces.
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                }


            }

            if (!string.IsNullOrEmpty(requestParams["issavejson"]))
            {
                System.IO.File.WriteAllText(Server.MapPath("~/BrineVik/log/2bjson_" + Session["GstCodeNo"].ToString() + "_" + requestParams["period"].ToString() + requestParams["finyear"].ToString() + ".txt"), gstr2bJson);

                if (requestParams["issavejson"].ToString() == "1")
                {
                    CommonFunctions = new GSTREFiling.ClsComnFunAll();
                    CommonFunctions.SaveJsonInGSTR1JSONTbl_Ex
                        (int.Parse(requestParams["finyear"]), requestParams["period"], Session["GstCodeNo"].ToString(), "2b", "gstr2b", gstr2bJson);


                    // More than one chunk uses the bulk import; an fc of 0 or 1 uses the single
                    // import.
                    if (fc > 1)
                        ReadGstr2BJson("read2bjsonbulk");
                    else
                        ReadGstr2BJson("");
                }
            }


            resStr = "{\"status\":\"success\",\"data\":" + gstr2bJson + "}";


            Server.ScriptTimeout = srptTimeOut;

        }
        catch (Exception ex)
        {
            resStr = JsonConvert.SerializeObject(new Dictionary<string, string>() { { "status", "failed" }, { "data", ex.Message } });

            Server.ScriptTimeout = srptTimeOut;
        }


        if (isLogOut) obj.LogOutGst();

        writeToEnd(resStr);
    }

    /// <summary>
    /// Imports stored 2B JSON through GSTR6Common, using the bulk reader when action is
    /// "read2bjsonbulk" and the single reader otherwise. It then runs update_mode_2b for the code
    /// and period. mode defaults to "M" unless typ is given.
    /// </summary>
    private void ReadGstr2BJson(string action = "")
    {
        string resStr = string.Empty;
        string codeno = "", mode = "M";
        // The request's codeno is used only when the session has no GstCodeNo. If both are
        // missing, ToString throws here, outside the try, so the exception reaches the caller.
        if (!string.IsNullOrEmpty(requestParams["codeno"]) && Session["GstCodeNo"] == null) codeno = requestParams["codeno"].ToString();
        else codeno = Session["GstCodeNo"].ToString();

        if (!string.IsNullOrEmpty(requestParams["typ"])) mode = requestParams["typ"].ToString();

        try
        {
            // int.Parse throws on a missing or non-numeric period or finyear, and the response
            // reports that as a failure.
            GSTREFiling.GSTR6Common obj = new GSTREFiling.GSTR6Common(codeno, int.Parse(requestParams["period"]), int.Parse(requestParams["finyear"]));

            obj.mode_2b = mode;
                if (action == "read2bjsonbulk")  //for bulk authentication
                    obj.ReadGstr2BJsonBulk_Ex("2b", "G");
                else
                    obj.ReadGstr2BJson_Ex("2b","G");

                dataConnSQL dbObj = new dataConnSQL(sSoftwares.SOFT_GST, int.Parse(requestParams["finyear"]));
                // The "~"-separated parameter names pair with the values in order: @action gets
                // update_mode_2b, then @codeno and @period.
                dbObj.ExecNonQry("usp_gst_gstr2B", "@action~@codeno~@period", "update_mode_2b", codeno, requestParams["period"].ToString());

            resStr = "{\"status\":\"success\"}";

        }
        catch (Exception ex)
        {
            resStr = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(resStr);
    }

    /// <summary>
    /// Runs action get_2b_itcsumm_CalCheck first as a non-query, and only then reads the summary
    /// filtered by itcavl. The summary therefore reflects whatever that step updated.
    /// </summary>
    private void GetItcSumm2B()
    {

        string resStr = string.Empty;
        try
        {
            string codeno = Session["GstCodeNo"].ToString();
            int finYear = Convert.ToInt32(requestParams["finYear"]);
            int period = Convert.ToInt32(requestParams["period"]);

            //Update ITC will be reversed issue issue
            var pNameValues1 = new object[,]{
                {"codeno",codeno}, 
                {"period",period}, 
                {"action","get_2b_itcsumm_CalCheck"}
            };


            new GSTREFiling.GSTR9CComman().ExecNonQry_Comm("usp_gst_gstr2B", DB.ID, finYear, pNameValues1);
            GSTREFiling.GSTR6Common obj = new GSTREFiling.GSTR6Common(Session["GstCodeNo"].ToString(), int.Parse(requestParams["period"]), int.Parse(requestParams["finyear"]));

            DataSet ds = obj.GetItcSumm2B_Ex(requestParams["itcavl"]);

            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            resStr = CommonFunctions.GetJson_Comm(ds);
            resStr = "{\"status\":\"success\",\"data\":" + resStr + "}";
        }
        catch (Exception ex)
        {
            resStr = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(resStr);
    }
    /// <summary>
    /// Returns 2B document details for the itcavl and id_str values, both passed unchanged to
    /// GetDocDet2BB_Ex, as JSON in the data field.
    /// </summary>
    private void GetDocDet2B()
    {
        string resStr = string.Empty;
        try
        {
            GSTREFiling.GSTR6Common obj = new GSTREFiling.GSTR6Common(Session["GstCodeNo"].ToString(), int.Parse(requestParams["period"]), int.Parse(requestParams["finyear"]));

            DataSet ds = obj.GetDocDet2BB_Ex(requestParams["itcavl"], requestParams["id_str"]);
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            resStr = CommonFunctions.GetJson_Comm(ds);
            resStr = "{\"status\":\"success\",\"data\":" + resStr + "}";
        }
        catch (Exception ex)
        {
            resStr = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(resStr);
    }

}
