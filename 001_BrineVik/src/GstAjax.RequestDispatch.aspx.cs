/*
 * Handles the page's AJAX requests: it reads the ActionType and Func_id query values and runs the
 * one branch that matches. Each branch talks to the per-year GST database or the office database,
 * through stored procedures or text SQL, and writes a JSON or plain-text reply, usually ending the
 * response itself. Before dispatching, Page_Load rejects requests that have no session user
 * (except two flagged sources), copies the request values into RequestValues and resolves codeNo
 * from the session or the request. Page_Load and the helper methods it calls share the class
 * fields RequestValues, codeNo, _ActionType, inv_sol_typ, UtilInstal and responseJSON, so these
 * must be set before any branch runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using EvraNia.CommFunctions;
using EvraNia.Function;
using GSTExtLib.Sql;
using GSTRJson;
using Newtonsoft.Json;


public partial class Gst_GstAjax : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// ASP.NET calls this for each request. The work runs in a fixed order: session check, copying
    /// request values into fields, resolving codeNo, the Func_id print dispatch, then one
    /// ActionType branch. Most branches end the response themselves. Anything that falls through
    /// reaches the final Clear and End, which sends an empty reply.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Clears the buffer first so that whatever this page writes is the whole body, with no
        // leftover markup from the page template in front of it.
        Response.Clear();
        // HttpCacheability.Server keeps any cached copy on the server only and sends no-cache to
        // the browser, so each AJAX call reaches this handler again.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Request.Params merges the query string, form, cookies and server variables into a
        // read-only collection. Copying it into a new NameValueCollection makes it writable, which
        // the SaveAddSigner branch needs when it blanks field_value.
        RequestValues = new NameValueCollection(Request.Params);

        // If session has ended
        bool condition = false;
        // With no UserId in session, condition becomes true only for reQSource=driver or
        // FrmChrm=1, compared case-insensitively. Any other request without a session user stays
        // false and is refused below.
        if (Session["UserId"] == null)
        {
            // In case of mobile application, if sesson has ended, but no error should show.
            // As user will be re-logged in, and session will be stablished.
            if (!string.IsNullOrEmpty(Request.QueryString["reQSource"]) && Request.QueryString["reQSource"].ToLower() == "driver")
                condition = true;

            // In case of license check, if sesson has ended, but no error should show.
            // As user will be re-logged in, and session will be stablished.
            else if (!string.IsNullOrEmpty(Request.QueryString["FrmChrm"]) && Request.QueryString["FrmChrm"].ToLower() == "1")
                condition = true;
        }
        else
            condition = true;

        // A refused request gets status 401 with an empty body. Response.End stops processing
        // here, so no branch below runs for it.
        if (!condition)
        {
            Response.Clear();
            Response.StatusCode = 401;
            Response.End();
        }

        // inv_sol_typ changes only when the request sends exactly "1"; any other value leaves the
        // field as it was. When it is "1", the note and invoice listings below keep monthly
        // periods even for form type 4.
        if ((RequestValues["inv_sol_typ"]) != null)
        {
            if (RequestValues["inv_sol_typ"] == "1")
                inv_sol_typ = "1";
        }

        // UtilInstal is copied as sent and is not used again in Page_Load.
        if ((RequestValues["UtilInstal"]) != null)
            UtilInstal = RequestValues["UtilInstal"].ToString();
        // _ActionType mirrors the ActionType query value. Some branches below test this field and
        // others test the query string directly, so both must keep the same value.
        if ((Request.QueryString["ActionType"]) != null)
        {
            _ActionType = Request.QueryString["ActionType"].ToString();
        }
        // set_party stores the chosen party code in Session["GstCodeNo"], so later requests in the
        // same session resolve codeNo from the session without sending it again.
        if ((Request.QueryString["ActionType"]) != null)
        {
            if (Request.QueryString["ActionType"] == "set_party")
            {
                Session["GstCodeNo"] = RequestValues["codeno"];
                writeToEnd("{ \"status\": \"done\" }");
            }
        }
        try
        {
            // When the session key is missing, ToString on null throws and the catch falls back to
            // the codeno request value. If neither exists, codeNo keeps the value it already had,
            // and the branches below run with that.
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            if ((Request.Params["codeno"]) != null)
                codeNo = Request.Params["codeno"];
        }



        #region .  Check and Create Directory / File Path  .

        // Creates the log folder under the app root the first time any request arrives. On later
        // requests Directory.Exists is true and nothing happens.
        if (!Directory.Exists(Server.MapPath("~/BrineVik/log")))
        {
            Directory.CreateDirectory(Server.MapPath("~/BrineVik/log"));
        }

        #endregion
        //print registration form of reg-02
        if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("1"))
            if (!string.IsNullOrEmpty(Request.QueryString["regtype"]) && Request.QueryString["regtype"].Trim().Equals("2"))
                print_reg1();
            else
                print_reg20();
        //Print Authorization Letter
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("2"))
            print_AuthorizationLetter(0);
        //Print Mismatched Field
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("3"))
            print_MismatchedFields();
        //Print List of Client
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("4"))
            print_Listofclient();
        //Print List of Client Enrolment Complete
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("5"))
            print_ListofclientEnrolmentcomplete();
        //Print List of Client Enrolment Pending
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("6"))
            print_ListofclientEnrolmentpending();
        //Print List of Client Enrolment NOP
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("7"))
            print_ListofclientNoProvid();
        //Print List of Client GST ID Pending
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("8"))
            print_ListofclientGstidpending();
        //Print Missing Enrolment Detail
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("9"))
            print_MissingDetail();
        //Print HSN LIST
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("10"))
            print_HSNLIST();
        //Print List of client having gstid
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("11"))
            print_ListofclientHavingGstid();
        //Print Authorization Letter
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("12"))
            print_AuthorizationLetter(1);
        //Print List of client having provid
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("13"))
            print_ListofclientHavingProvid();
        //Print Return Filled Status
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("14"))
            print_ReturnFiledStatus();
        //Print Return Pending Status
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("15"))
            print_ReturnPendingStatus();
        //Print Return Filed, NF and Pending
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("16"))
            print_ReturnStatus();
        //Print Mail Report
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("17"))
            print_mailreport();
        //Print List of client Reg wise
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("18"))
            print_ListofclientRegwise();
        //Print List of client Reg Can wise
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("19"))
            print_ListofclientRegCan();
        //Print List of client GSTID and PASSWORD
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("20"))
            print_ListofclientGstidAndPassword();
        //Print List of client having mode of QRMP YES
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("21"))
            print_Listofclientmodeof_QRMP();
        //Print List of client having mode of QRMP NO
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("22"))
            print_Listofclientmodeof_QRMP1();
        else if (!string.IsNullOrEmpty(Request.QueryString["Func_id"]) && Request.QueryString["Func_Id"].Trim().Equals("23"))
            print_ListofclientBankDetail();

        #region .  Users wants to remove session data  .

        // This is a fresh if, not part of a chain with the Func_id print dispatch above. A request
        // that sets both Func_id and ActionType therefore runs a print method and then also an
        // ActionType branch.
        if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "remove-session")
        {
            // Abandon marks the session for removal once this request finishes. The next request
            // then has no UserId and gets 401 unless it comes from one of the two flagged sources.
            Session.Abandon();
            Response.Write("{ \"status\": \"success\" }");
            Response.ContentType = "application/json";
            Response.End();
            return;
        }

        #endregion

        else if ((Request.QueryString["ActionType"]) != null && Request.QueryString["ActionType"] == "setfields")
        {
            // setfields and getfields hand off to SetTableFields and GetTableFields, which build
            // their own replies. The return keeps the final Clear and End from running.
            SetTableFields();
            return;
        }
        else if ((Request.QueryString["ActionType"]) != null && Request.QueryString["ActionType"] == "getfields")
        {
            GetTableFields();
            return;
        }

        else if ((Request.QueryString["ActionType"]) != null && Request.QueryString["ActionType"] == "b2csaSummary")
        {
            // year and period go through Int32.Parse with no catch here, so a missing or
            // non-numeric value throws out of Page_Load instead of giving a JSON failure.
            var o = new B2CSASummary(codeNo, Int32.Parse(RequestValues["year"]), Int32.Parse(RequestValues["period"]), ClientMaster.BranchId);
            o.Generate();
            writeToEnd("done");
            return;
        }

        else if ((Request.QueryString["ActionType"]) != null && Request.QueryString["ActionType"] == "BulkContactUpload")
        {
            // BulkContactUpload writes its own reply, and the return skips the remaining branches.
            BulkContactUpload();
            return;
        }

        #region .  Request for HSN|SAC List  .

        // hsn_sac_List returns a code list for the year. When type is absent or empty, codeTypeArg
        // stays null and GetList receives null.
        if ((Request.QueryString["ActionType"]) != null && Request.QueryString["ActionType"] == "hsn_sac_List")
        {
            string codeTypeArg = null;

            if (!String.IsNullOrEmpty(RequestValues["type"]))
                codeTypeArg = RequestValues["type"];

            // year is required. Int32.Parse throws on a missing or non-numeric year before any
            // JSON is built.
            var dTable = HsnSacList.GetList(codeTypeArg, Int32.Parse(RequestValues["year"]));

            // Formatting.None gives compact output, and Include keeps properties whose value is
            // null, so the client sees every column.
            var settings = new JsonSerializerSettings()
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Include,
            };
            responseJSON = Newtonsoft.Json.JsonConvert.SerializeObject(dTable, settings);
            // The serialized table is wrapped by string concatenation into
            // {"status":"success","data":…}, the envelope most JSON branches here use.
            responseJSON = @"{ ""status"":""success"", ""data"": " + responseJSON + " }";

            writeToEnd(responseJSON);

            return;
        }

        #endregion

        // acntSmryDtl is handed to populateAccountSummary. The chain from here down is a single
        // if/else-if, so at most one of these branches runs.
        if ((Request.QueryString["ActionType"]) != null && Request.QueryString["ActionType"] == "acntSmryDtl")
        {
            populateAccountSummary();
        }
        else if ((Request.QueryString["ActionType"]) != null
                    && Request.QueryString["ActionType"] == "entityDtl")
        {
            // entityDtl reads the client row for codeNo from the office helper, then reads one
            // flag from tbl_gst_MasterSetup.
            var cf = new EvraNia.Coffice();
            DataRow drc = cf.GetClientDetailDro("Name", codeNo, 0);

            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

            // isnull maps a NULL isNotAutoAccept to 0. Only the first row of the setup table is
            // read.
            var str = conn.ExecSclrQryText("select top 1 isnull(isNotAutoAccept,0) from tbl_gst_MasterSetup");

            // The reply is built by plain string concatenation with three keys: entityDtl_1 holds
            // the code number, entityDtl_2 holds the GSTIN from the client row, and
            // isNotAutoAccept holds the flag.
            responseJSON = "{ \"entityDtl_1\":\"" + codeNo + "\", \"entityDtl_2\": \"" + drc["GSTIN"] + "\"" +
                                                                    ", \"isNotAutoAccept\": \"" + str + "\" }";
            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "chkReg1")
        {
            // chkReg1 answers two things. reg1 is "1" only when GstLog/reg1.txt exists, otherwise
            // "0". regformid defaults to "1" and is replaced only when the database returns a row.
            string res = "0";
            string re1 = "1";

            #region .  Check the GstLog Directory  .

            // Creates the GstLog folder so that the File.Exists check below looks in a folder that
            // exists.
            if (!Directory.Exists(Server.MapPath("~/BrineVik/GstLog")))
            {
                Directory.CreateDirectory(Server.MapPath("~/BrineVik/GstLog"));
            }

            #endregion

            if (File.Exists(Server.MapPath("~/BrineVik/GstLog/reg1.txt")))
            {
                res = "1";
            }
            // The database lookup runs only when AssYr is sent. Without it, regformid stays "1".
            if (Request.QueryString["AssYr"] != null)
            {
                Int32 assYr = System.Convert.ToInt32(Request.QueryString["AssYr"].ToString());

                DataSet ds = new DataSet();
                SqlCommand objcmd = null;
                // GetDatabaseString turns the year into the connection string of that year's GST
                // database. Each year has its own database, so the year decides where the query
                // runs.
                string cnnStr = new Function().GetDatabaseString(GSTExtLib.DB.ID, assYr);

                using (SqlConnection conn = new SqlConnection(cnnStr))
                {
                    conn.Open();

                    // Calls usp_gst_pinfo with @qrytype getRegformid for this codeNo. The rows are
                    // loaded into ds through dataConnSQLGST.Fill.
                    objcmd = new SqlCommand("usp_gst_pinfo", conn);
                    objcmd.CommandType = CommandType.StoredProcedure;

                    objcmd.Parameters.Add(new SqlParameter("@qrytype", "getRegformid"));
                    objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));

                    new dataConnSQLGST().Fill(objcmd, ds);
                    conn.Close();
                }
                // Only the regformid column of the first row is used. A result with no table or no
                // row keeps the default "1".
                if (ds != null &&
                    ds.Tables.Count > 0 &&
                    ds.Tables[0].Rows.Count > 0)
                    re1 = ds.Tables[0].Rows[0]["regformid"].ToString();
            }
            responseJSON = "{ \"reg1\":\"" + res + "\", \"regformid\":\"" + re1 + "\" }";
            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }
        else if ((Request.QueryString["ActionType"]) != null
            && Request.QueryString["ActionType"] == "updateReg1")
        {
            // updateReg1 writes only when AssYr is present. regformid is required in that case,
            // and a missing or non-numeric value throws from Convert.ToInt32.
            if (Request.QueryString["AssYr"] != null)
            {
                Int32 currentRegFormId = System.Convert.ToInt32(Request.QueryString["regformid"].ToString());
                Int32 assYr = System.Convert.ToInt32(Request.QueryString["AssYr"].ToString());

                DataSet ds = new DataSet();
                SqlCommand objcmd = null;
                string cnnStr = new Function().GetDatabaseString(GSTExtLib.DB.ID, assYr);

                using (SqlConnection conn = new SqlConnection(cnnStr))
                {
                    conn.Open();

                    objcmd = new SqlCommand("usp_gst_pinfo", conn);
                    objcmd.CommandType = CommandType.StoredProcedure;

                    objcmd.Parameters.Add(new SqlParameter("@qrytype", "updateRegformid"));
                    objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    // The form id is sent as @regtype together with @qrytype updateRegformid.
                    objcmd.Parameters.Add(new SqlParameter("@regtype", currentRegFormId));

                    new dataConnSQLGST().Fill(objcmd, ds);
                    conn.Close();
                }
            }
            // Whether or not an update ran, the client gets an empty body.
            responseJSON = "";
            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }
        else if ((Request.QueryString["ActionType"]) != null
                && (Request.QueryString["ActionType"] == "invToAmend"
                     || Request.QueryString["ActionType"] == "DC2AMND"
                || Request.QueryString["ActionType"] == "SIIEL"
                || Request.QueryString["ActionType"] == "SIIELINV"
                || Request.QueryString["ActionType"] == "PITCREC"
                 || Request.QueryString["ActionType"] == "DCNOTE"
                 || Request.QueryString["ActionType"] == "AMDSWOI"
                 || Request.QueryString["ActionType"] == "DCNOTEINV"
                 || Request.QueryString["ActionType"] == "RFVOUCHER"
                 || Request.QueryString["ActionType"] == "AMDSIIEL"  // Self invoice issued to an unregistered person for Amendment
                 || Request.QueryString["ActionType"] == "TDSRevise"
                 || Request.QueryString["ActionType"] == "TCSRevise")
            )
        {
            // This branch builds party lists for amendment and note screens from several months or
            // years of data. year is required. For DCNOTEINV and SIIELINV the period is worked out
            // later from the current date. For the others an absent period becomes 0.
            Int32 year = Int32.Parse(RequestValues["year"]);
            int period = 0;
            if (Request.QueryString["ActionType"] != "DCNOTEINV"
                           && Request.QueryString["ActionType"] != "SIIELINV")
                period = (RequestValues["period"] != null) ? Int32.Parse(RequestValues["period"]) : 0;

            // A missing supply_type is sent as an empty string, not NULL.
            string supplytype = (RequestValues["supply_type"] == null) ? "" : RequestValues["supply_type"];

            try
            {
                DataSet ds = new DataSet();
                SqlCommand objcmd = null;
                string cnnStr = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);

                using (SqlConnection conn = new SqlConnection(cnnStr))
                {
                    conn.Open();

                    // invToAmend collects invoices across past periods into one result. Form type
                    // 4 steps through quarters (codes 21 to 24); any other form type steps through
                    // months.
                    if (_ActionType == "invToAmend")
                    {
                        int formType = 0;
                        // Formatting the session value into a string turns null into "", and
                        // TryParse then leaves formType at 0, which takes the monthly path.
                        Int32.TryParse($"{Session["FormType"]}", out formType);

                        if (formType == 4)
                        {
                            var amendPeriodGstr1 = 0;

                            // Maps the quarter code to the month that starts it: 21 to April, 22
                            // to July, 23 to October, 24 to January. Any other period leaves
                            // amendPeriodGstr1 at 0, DateTime rejects month 0, and the outer catch
                            // returns a failed reply.
                            switch (period)
                            {
                                case 21:
                                    amendPeriodGstr1 = 4;
                                    break;

                                case 22:
                                    amendPeriodGstr1 = 7;
                                    break;

                                case 23:
                                    amendPeriodGstr1 = 10;
                                    break;

                                case 24:
                                    amendPeriodGstr1 = 1;
                                    break;
                            }

                            var firstDate = new DateTime(year, amendPeriodGstr1, 1);

                            // Quarter 24 (January to March) falls in the next calendar year of the
                            // fiscal year. For example, year 2019 with period 24 gives a first
                            // date of 1 January 2020.
                            if (amendPeriodGstr1 == 1)
                                firstDate = new DateTime(year + 1, amendPeriodGstr1, 1);

                            // The window reaches back 18 months from the start of the filing
                            // quarter and never earlier than 1 July 2017. For example, year 2019
                            // with period 22 gives 1 July 2019, and 18 months back is 1 January
                            // 2018.
                            var lastMonth = firstDate.AddMonths(-18);

                            if (lastMonth < new DateTime(2017, 7, 1))
                                lastMonth = new DateTime(2017, 7, 1);
                            // A quarter starting before 1 August 2017 throws. The catch turns the
                            // message into {"status":"failed","data":message}.
                            if (firstDate < new DateTime(2017, 8, 1))
                                throw new Exception("Amendment is not allowed before 1-Aug-2017.");

                            // Runs action 555 once with @period NULL before the loop, and action
                            // 5555 after it to read the result. These calls bracket the
                            // per-quarter action 5 calls.
                            objcmd = new SqlCommand("usp_gst_Invoice", conn);
                            objcmd.CommandType = CommandType.StoredProcedure;
                            objcmd.Parameters.Add(new SqlParameter("@action", 555));
                            objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                            objcmd.Parameters.Add(new SqlParameter("@period", DBNull.Value));
                            // ExecuteNonQuery receives the request year and the command built on
                            // conn.
                            new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, objcmd);

                            // Walks one quarter at a time from lastMonth up to and including
                            // firstDate. In the 2019/22 example the steps are January 2018, April,
                            // July and October 2018, January 2019, April 2019 and July 2019: seven
                            // calls.
                            while (lastMonth <= firstDate)
                            {
                                string yearDb = string.Empty;

                                // January to March belong to the fiscal year that began the
                                // previous April, so their database is the one for the prior
                                // calendar year. For example, January 2019 reads the 2018
                                // database.
                                if (lastMonth.Month == 1 || lastMonth.Month == 2 || lastMonth.Month == 3)
                                    yearDb = new Function().GetDatabaseName(GSTExtLib.DB.ID, lastMonth.Year - 1);
                                else
                                    yearDb = new Function().GetDatabaseName(GSTExtLib.DB.ID, lastMonth.Year);

                                // A fiscal year with no database name throws and ends the whole
                                // request with a failed reply. The note branches below skip such
                                // years instead.
                                if (string.IsNullOrEmpty(yearDb))
                                    throw new Exception($"Database not exists for year {lastMonth.Year}.");

                                // ChangeDatabase switches the already open connection, so commands
                                // built on conn afterwards run against that fiscal year's
                                // database.
                                conn.ChangeDatabase(yearDb);

                                var gstPeriod = 0;

                                // Turns the calendar month back into its quarter code: April to
                                // June is 21, July to September is 22, October to December is 23,
                                // January to March is 24.
                                switch (lastMonth.Month)
                                {
                                    case 4:
                                    case 5:
                                    case 6:
                                        gstPeriod = 21;
                                        break;

                                    case 7:
                                    case 8:
                                    case 9:
                                        gstPeriod = 22;
                                        break;

                                    case 10:
                                    case 11:
                                    case 12:
                                        gstPeriod = 23;
                                        break;

                                    case 1:
                                    case 2:
                                    case 3:
                                        gstPeriod = 24;
                                        break;
                                }

                                objcmd = new SqlCommand("usp_gst_Invoice", conn);
                                objcmd.CommandType = CommandType.StoredProcedure;
                                objcmd.Parameters.Add(new SqlParameter("@action", 5));
                                objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                                objcmd.Parameters.Add(new SqlParameter("@period", gstPeriod));
                                objcmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                                new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, objcmd);

                                // lastMonth always starts on the first day of a quarter's first
                                // month. Both the 18-month offset and the 1 July 2017 floor keep
                                // that, so adding 3 months lands on the next quarter start.
                                lastMonth = lastMonth.AddMonths(3);
                            }

                            // Select last data
                            objcmd = new SqlCommand("usp_gst_Invoice", conn);
                            objcmd.CommandType = CommandType.StoredProcedure;
                            // Action 5555 collects the final rows into ds. This fill is the only
                            // one in this path that puts data in the reply.
                            objcmd.Parameters.Add(new SqlParameter("@action", 5555));
                            objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                            objcmd.Parameters.Add(new SqlParameter("@period", DBNull.Value));
                            objcmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                            new dataConnSQLGST().Fill(objcmd, ds);
                        }
                        else
                        {
                            // In the monthly path, period is a calendar month from 1 to 12, and
                            // January to March move to year + 1. A value outside 1 to 12 makes
                            // DateTime throw, which becomes a failed reply.
                            var filingDate = new DateTime(year, period, 1);
                            switch (period)
                            {
                                case 1:
                                case 2:
                                case 3:
                                    filingDate = new DateTime(year + 1, period, 1);
                                    break;
                            }

                            bool allRecords = false;
                            // A filing month after 30 September of the fiscal year's first
                            // calendar year reads only the current fiscal year; earlier months
                            // also reach back to the previous April. For example, year 2019 with
                            // period 6 runs April 2018 to June 2019 (15 months), and period 11
                            // runs April to November 2019 (8 months).
                            if (filingDate > new DateTime(year, 9, 30))
                                allRecords = true;

                            var firstDate = new DateTime(year - 1, 4, 1);

                            // Only year 2017 reaches this floor, where the previous April (2016)
                            // is moved up to 1 July 2017.
                            if (firstDate < new DateTime(2017, 7, 1))
                                firstDate = new DateTime(2017, 7, 1);

                            if (allRecords)
                                firstDate = new DateTime(year, 4, 1);

                            // The same 1 August 2017 limit applies to the monthly filing date, and
                            // the exception becomes a failed reply.
                            if (filingDate < new DateTime(2017, 8, 1))
                                throw new Exception("Amendment is not allowed before 1-Aug-2017.");

                            objcmd = new SqlCommand("usp_gst_Invoice", conn);
                            objcmd.CommandType = CommandType.StoredProcedure;
                            objcmd.Parameters.Add(new SqlParameter("@action", 555));
                            objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                            objcmd.Parameters.Add(new SqlParameter("@period", DBNull.Value));
                            new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, objcmd);

                            while (firstDate <= filingDate)
                            {
                                string yearDb = string.Empty;

                                // The same fiscal-year rule picks the database per month: January
                                // to March use the previous calendar year's database name.
                                if (firstDate.Month == 1 || firstDate.Month == 2 || firstDate.Month == 3)
                                    yearDb = new Function().GetDatabaseName(GSTExtLib.DB.ID, firstDate.Year - 1);
                                else
                                    yearDb = new Function().GetDatabaseName(GSTExtLib.DB.ID, firstDate.Year);

                                if (string.IsNullOrEmpty(yearDb))
                                    throw new Exception($"Database not exists for year {firstDate.Year}.");

                                conn.ChangeDatabase(yearDb);

                                objcmd = new SqlCommand("usp_gst_Invoice", conn);
                                objcmd.CommandType = CommandType.StoredProcedure;
                                objcmd.Parameters.Add(new SqlParameter("@action", 5));
                                objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                                // In the monthly path, @period carries the calendar month number
                                // rather than a quarter code.
                                objcmd.Parameters.Add(new SqlParameter("@period", firstDate.Month));
                                objcmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                                new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, objcmd);

                                // firstDate is always day 1, so AddMonths(1) steps exactly one
                                // month until it passes filingDate.
                                firstDate = firstDate.AddMonths(1);
                            }

                            // Select last data
                            objcmd = new SqlCommand("usp_gst_Invoice", conn);
                            objcmd.CommandType = CommandType.StoredProcedure;
                            objcmd.Parameters.Add(new SqlParameter("@action", 5555));
                            objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                            objcmd.Parameters.Add(new SqlParameter("@period", DBNull.Value));
                            objcmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                            // Action 5555 fills ds with the collected result, as in the quarterly
                            // path.
                            new dataConnSQLGST().Fill(objcmd, ds);
                        }
                    }
                    else if (Request.QueryString["ActionType"] == "DC2AMND")
                    {
                        // DC2AMND queries the previous and the current fiscal year. The previous
                        // year is read for March with @isPrevYear 1; the current year uses the
                        // requested period with @isPrevYear 0. For example, year 2019 reads 2018
                        // at period 3, then 2019 at the given period.
                        for (int year_ = (year - 1); year_ <= (year); year_++)
                        {
                            // Fiscal year 2016 is skipped outright, and any year without a
                            // database name is passed over silently.
                            if (year_ == 2016) continue;

                            string yearDb = new Function().GetDatabaseName(GSTExtLib.DB.ID, year_);

                            if (!string.IsNullOrEmpty(yearDb))
                            {
                                conn.ChangeDatabase(yearDb);

                                objcmd = new SqlCommand("usp_gst_DCNote", conn);
                                objcmd.CommandType = CommandType.StoredProcedure;
                                objcmd.Parameters.Add(new SqlParameter("@QryTyp", 36));
                                objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                                objcmd.Parameters.Add(new SqlParameter("@period", (year_ == year) ? period : 3));
                                objcmd.Parameters.Add(new SqlParameter("@isPrevYear", (year_ == year) ? 0 : 1));
                                objcmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                                objcmd.Parameters.Add(new SqlParameter("@yeardb", year_.ToString()));

                                // @alllist is added only when the client sends alllist, so
                                // usp_gst_DCNote receives its own default otherwise.
                                if (Request.QueryString["alllist"] != null)
                                    objcmd.Parameters.Add(new SqlParameter("@alllist", Request.QueryString["alllist"].ToString()));
                                new dataConnSQLGST().Fill(objcmd, ds);
                            }
                        }
                    }
                    else if (Request.QueryString["ActionType"] == "TDSRevise")
                    {
                        // TDSRevise skips 2016 and 2017, so for year 2018 only the 2018 database
                        // is read. The year string goes in @cdno.
                        for (int year_ = (year - 1); year_ <= (year); year_++)
                        {
                            if (year_ == 2016) continue;
                            if (year_ == 2017) continue;

                            string yearDb = new Function().GetDatabaseName(GSTExtLib.DB.ID, year_);

                            if (!string.IsNullOrEmpty(yearDb))
                            {
                                conn.ChangeDatabase(yearDb);

                                objcmd = new SqlCommand("usp_gst_GSTR7_ReviseTDS", conn);
                                objcmd.CommandType = CommandType.StoredProcedure;
                                objcmd.Parameters.Add(new SqlParameter("@QryTyp", "Supplier"));
                                objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                                objcmd.Parameters.Add(new SqlParameter("@period", (year_ == year) ? period : 3));
                                objcmd.Parameters.Add(new SqlParameter("@cdno", year_.ToString()));
                                new dataConnSQLGST().Fill(objcmd, ds);
                            }
                        }
                    }
                    else if (Request.QueryString["ActionType"] == "TCSRevise")
                    {
                        // TCSRevise follows the same year rules as TDSRevise, calls
                        // usp_gst_GSTR8_ReviseTCS, and passes the year string as @org_period.
                        for (int year_ = (year - 1); year_ <= (year); year_++)
                        {
                            if (year_ == 2016) continue;
                            if (year_ == 2017) continue;

                            string yearDb = new Function().GetDatabaseName(GSTExtLib.DB.ID, year_);

                            if (!string.IsNullOrEmpty(yearDb))
                            {
                                conn.ChangeDatabase(yearDb);

                                objcmd = new SqlCommand("usp_gst_GSTR8_ReviseTCS", conn);
                                objcmd.CommandType = CommandType.StoredProcedure;
                                objcmd.Parameters.Add(new SqlParameter("@QryTyp", "Supplier"));
                                objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                                objcmd.Parameters.Add(new SqlParameter("@period", (year_ == year) ? period : 3));
                                objcmd.Parameters.Add(new SqlParameter("@org_period", year_.ToString()));
                                new dataConnSQLGST().Fill(objcmd, ds);
                            }
                        }
                    }
                    else if (_ActionType == "DCNOTE"
                                || _ActionType == "SIIEL"
                                || _ActionType == "DCNOTEINV"
                                || _ActionType == "SIIELINV")
                    {
                        // The invoice variants ignore the requested period and use the current
                        // month. If that month is after March and the fiscal year is earlier than
                        // this calendar year, March is used. For example, in August with year set
                        // to the previous calendar year, the period becomes 3.
                        if (_ActionType == "DCNOTEINV"
                                || _ActionType == "SIIELINV")
                        {
                            period = System.DateTime.Now.Month;
                            if (period > 3)
                                if (year < System.DateTime.Now.Year)
                                    period = 3;
                        }

                        var formTyp = "";
                        // FormType comes from the request when present, otherwise from the
                        // session. If both are missing, ToString on null throws and the catch
                        // returns a failed reply.
                        if (Request.Params["FormType"] != null)
                            formTyp = Request.Params["FormType"].ToString();
                        else
                            formTyp = Session["FormType"].ToString();

                        // Fiscal-year order, April first and March last. The loops below move from
                        // a starting index towards index 0.
                        var monthsOrder = new int[] { 4, 5, 6, 7, 8, 9, 10, 11, 12, 1, 2, 3 };
                        if (formTyp != null && formTyp.Equals("4"))
                            if (inv_sol_typ != "1")
                            {
                                // For form type 4 without inv_sol_typ=1 the steps become quarter
                                // codes. The invoice variants turn the month into its quarter with
                                // 21 + ((month + 8) % 12) / 3. For example, month 8 gives (16 %
                                // 12) / 3 = 1, so 22; month 2 gives 10 / 3 = 3, so 24; month 4
                                // gives 0, so 21.
                                monthsOrder = new int[] { 21, 22, 23, 24 };
                                if (_ActionType == "DCNOTEINV" || _ActionType == "SIIELINV")
                                    period = 21 + ((period + 8) % 12) / 3;
                            }

                        // prd keeps the starting period because the loop overwrites period. It is
                        // restored at the start of each year.
                        var prd = period;
                        for (int year_ = (year - 1); year_ <= (year); year_++)
                        {
                            if (year_ == 2016) continue;

                            string yearDb = new Function().GetDatabaseName(GSTExtLib.DB.ID, year_);

                            if (!string.IsNullOrEmpty(yearDb))
                            {
                                conn.ChangeDatabase(yearDb);

                                period = prd;

                                int monthsOrderInd = 0;

                                // For the requested year (except DCNOTE), the walk starts at the
                                // requested period. SIIEL, and SIIELINV unless inv_sol_typ is "1",
                                // start one step earlier, leaving the current period out. DCNOTE
                                // and the previous year start from March (or quarter 24) and cover
                                // the whole year.
                                if (year_ == year && _ActionType != "DCNOTE")
                                {
                                    // IndexOf gives -1 when the period is not in monthsOrder, for
                                    // example a month number while quarter codes are in use. The
                                    // while loop then makes no call for that year.
                                    monthsOrderInd = Array.IndexOf(monthsOrder, period);

                                    if (_ActionType == "SIIEL" || (_ActionType == "SIIELINV"
                                                                    && RequestValues["inv_sol_typ"] != "1"))
                                    {
                                        // For example, SIIEL in monthly mode with period 7: index
                                        // 3 becomes 2, so the current year queries June, May and
                                        // April, and the previous year queries all twelve months
                                        // from March back to April.
                                        monthsOrderInd--;
                                    }
                                }
                                else
                                {
                                    monthsOrderInd = monthsOrder.Length - 1;
                                }

                                while (monthsOrderInd >= 0)
                                {
                                    period = monthsOrder[monthsOrderInd];
                                    objcmd = new SqlCommand("usp_gst_DCNote", conn);
                                    objcmd.CommandType = CommandType.StoredProcedure;

                                    // Debit and credit note lists use QryTyp 42, or 69 when
                                    // withoutinv=1. The SIIEL types use 39.
                                    if (_ActionType == "DCNOTE" || _ActionType == "DCNOTEINV")
                                    {
                                        if (RequestValues["withoutinv"] != null && RequestValues["withoutinv"] == "1")
                                            objcmd.Parameters.Add(new SqlParameter("@QryTyp", 69));
                                        else
                                            objcmd.Parameters.Add(new SqlParameter("@QryTyp", 42));
                                    }
                                    else
                                        objcmd.Parameters.Add(new SqlParameter("@QryTyp", 39));

                                    objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                                    objcmd.Parameters.Add(new SqlParameter("@period", period));
                                    objcmd.Parameters.Add(new SqlParameter("@supply_type", supplytype));
                                    objcmd.Parameters.Add(new SqlParameter("@ActionType", _ActionType));
                                    objcmd.Parameters.Add(new SqlParameter("@yeardb", year_.ToString()));
                                    // Each call may take up to 300 seconds before SqlClient times
                                    // out.
                                    objcmd.CommandTimeout = 300;
                                    new dataConnSQLGST().Fill(objcmd, ds);
                                    // A single space is written and flushed after every period, so
                                    // bytes reach the client during the long loop. These spaces
                                    // are already sent and sit ahead of the JSON in the body.
                                    System.Web.HttpContext.Current.Response.Write(" ");
                                    System.Web.HttpContext.Current.Response.Flush();
                                    // With withoutinv=1 only the starting period of each year is
                                    // queried, and the inner loop stops after one call.
                                    if (RequestValues["withoutinv"] != null && RequestValues["withoutinv"] == "1")
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        monthsOrderInd--;
                                    }
                                }
                            }
                        }
                    }
                    else if (_ActionType == "PITCREC"
                            || _ActionType == "AMDSWOI"     // Supply Without Invoice for Amend Section 
                            || _ActionType == "RFVOUCHER"
                            || _ActionType == "AMDSIIEL"
                        )
                    {
                        if (Request.QueryString["ActionType"] == "SIIELINV")
                        {
                            period = System.DateTime.Now.Month;
                            if (period > 3)
                                if (year < System.DateTime.Now.Year)
                                    period = 3;
                        }

                        var monthsOrder = new int[] { 4, 5, 6, 7, 8, 9, 10, 11, 12, 1, 2, 3 };
                        // Quarter codes are used here only when the session FormType is "4" and
                        // inv_sol_typ is not "1". Unlike the branch above, this one never reads
                        // FormType from the request.
                        if (Session["FormType"] != null && Session["FormType"].ToString().Equals("4"))
                            if (inv_sol_typ != "1")
                                monthsOrder = new int[] { 21, 22, 23, 24 };

                        var prd = period;
                        for (int year_ = ((_ActionType == "AMDSIIEL" || _ActionType == "AMDSWOI") ? (year - 1) : year);
                                year_ <= (year); year_++)
                        {
                            if (year_ == 2016) continue;

                            string yearDb = new Function().GetDatabaseName(GSTExtLib.DB.ID, year_);

                            if (!string.IsNullOrEmpty(yearDb))
                            {
                                conn.ChangeDatabase(yearDb);

                                period = prd;

                                int monthsOrderInd = 0;

                                if (year_ == year)
                                {
                                    // For these four types the index always drops by one after
                                    // IndexOf, so the walk begins one period before the requested
                                    // one. For example, period 7 queries June, May and April in
                                    // the requested year.
                                    monthsOrderInd = Array.IndexOf(monthsOrder, period);

                                    if (_ActionType != "DCNOTE" && _ActionType != "SIIELINV") monthsOrderInd--;

                                    if (_ActionType == "SIIELINV" && RequestValues["inv_sol_typ"] != "1")
                                    {
                                        monthsOrderInd--;
                                    }
                                }
                                else
                                {
                                    monthsOrderInd = monthsOrder.Length - 1;
                                }

                                while (monthsOrderInd >= 0)
                                {
                                    period = monthsOrder[monthsOrderInd];
                                    objcmd = new SqlCommand("usp_gst_DCNote", conn);
                                    objcmd.CommandType = CommandType.StoredProcedure;

                                    // PITCREC uses QryTyp 42, AMDSIIEL uses 61, and AMDSWOI and
                                    // RFVOUCHER use 39. @isPrevYear marks rows that came from the
                                    // earlier fiscal year.
                                    if (_ActionType == "PITCREC" || _ActionType == "DCNOTE" || _ActionType == "DCNOTEINV")
                                        objcmd.Parameters.Add(new SqlParameter("@QryTyp", 42));
                                    else if (_ActionType == "AMDSIIEL")
                                        objcmd.Parameters.Add(new SqlParameter("@QryTyp", 61));
                                    else
                                        objcmd.Parameters.Add(new SqlParameter("@QryTyp", 39));

                                    objcmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                                    objcmd.Parameters.Add(new SqlParameter("@period", period));
                                    objcmd.Parameters.Add(new SqlParameter("@supply_type", supplytype));
                                    objcmd.Parameters.Add(new SqlParameter("@ActionType", _ActionType));
                                    objcmd.Parameters.Add(new SqlParameter("@isPrevYear", (year_ == year) ? 0 : 1));
                                    objcmd.Parameters.Add(new SqlParameter("@yeardb", year_.ToString()));
                                    new dataConnSQLGST().Fill(objcmd, ds);
                                    monthsOrderInd--;
                                }
                            }
                        }
                    }

                    conn.Close();
                }

                // The first table is named recsupDtl so the JSON key is fixed. A DataSet with no
                // tables skips the rename.
                if (ds != null && ds.Tables.Count > 0)
                    ds.Tables[0].TableName = "recsupDtl";

                // Apart from invToAmend, the result is cut down to party contact columns.
                // ds.Tables[0] must exist here; if it doesn't, the index throws and the catch
                // returns a failed reply.
                if (_ActionType != "invToAmend")
                {
                    var dv = ds.Tables[0].DefaultView;

                    DataTable dt2 = new DataTable();

                    string strCols = "";

                    // DCNOTE leaves AutoId out of the column list; the other types keep it as the
                    // first column.
                    strCols = _ActionType == "DCNOTE" ? "" : "AutoId~";

                    strCols += @"GSTIN_UID~Name~POS~City~ContactPerson~MobileNumber~EMailId~State";

                    // yeardb and PartyType are added only when the result has those columns, since
                    // ToTable throws for a column name that doesn't exist.
                    if (dv.Table.Columns.Contains("YearDb"))
                        strCols += @"~yeardb";
                    if (dv.Table.Columns.Contains("PartyType"))
                        strCols += @"~PartyType";

                    var arryCols = strCols.Split('~');
                    // ToTable(true, …) keeps only the listed columns and drops rows that are
                    // identical across all of them.
                    dt2 = dv.ToTable(true, arryCols);

                    dt2 = dv.ToTable(true, arryCols);

                    dt2.TableName = "recsupDtl";

                    // After the distinct pass, rows are passed to clspcommon().RemoveDuplicateRows
                    // with GSTIN_UID as the key column.
                    dt2 = new GstReporting.clspcommon().RemoveDuplicateRows(dt2, "GSTIN_UID", arryCols);

                    // The reply DataSet holds only the reduced table, so the JSON looks like
                    // {"recsupDtl":[…]}.
                    ds = new DataSet();
                    ds.Tables.Add(dt2);
                }

                var settings = new JsonSerializerSettings()
                        {
                            Formatting = Formatting.None,
                            NullValueHandling = NullValueHandling.Include,
                        };
                // Newtonsoft writes a DataSet as an object keyed by table name, each value being
                // an array of row objects.
                responseJSON = JsonConvert.SerializeObject(ds, settings);
                responseJSON = @"{ ""status"":""success"", ""data"": " + responseJSON + " }";
            }
            catch (Exception ex)
            {
                // Any exception in this branch, including the 1 August 2017 checks and missing
                // databases, ends up here. Its message goes into data.
                responseJSON = @"{""status"":""failed"", ""data"":""" + ex.Message + @"""}";
            }

            writeToEnd(responseJSON);
        }
        else if ((Request.QueryString["ActionType"]) != null
                  && (Request.QueryString["ActionType"] == "receipentList"
                    || Request.QueryString["ActionType"] == "supplierList"
                    || Request.QueryString["ActionType"] == "ECOMLIST"))
        {
            // receipentList, supplierList and ECOMLIST share one procedure and differ only by
            // @dtlType: R, S or E.
            string codenowithbranch = codeNo;
            Int32 year = Int32.Parse(RequestValues["year"]);

            try
            {
                DataSet ds = new DataSet();

                string cnnStr = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);

                using (SqlConnection conn = new SqlConnection(cnnStr))
                {
                    conn.Open();

                    SqlCommand objcmd = new SqlCommand("usp_gst_RecipientsDtl", conn);
                    objcmd.CommandType = CommandType.StoredProcedure;
                    objcmd.Parameters.Add(new SqlParameter("@action", 1));
                    objcmd.Parameters.Add(new SqlParameter("@codeNo", codenowithbranch));

                    if (Request.QueryString["ActionType"] == "receipentList")
                        objcmd.Parameters.Add(new SqlParameter("@dtlType", "R"));
                    else if (Request.QueryString["ActionType"] == "ECOMLIST")
                        objcmd.Parameters.Add(new SqlParameter("@dtlType", "E"));
                    else
                        objcmd.Parameters.Add(new SqlParameter("@dtlType", "S"));

                    // @sorter is always "1" for these lists.
                    objcmd.Parameters.Add(new SqlParameter("@sorter", "1"));

                    new dataConnSQLGST().Fill(objcmd, ds);
                    conn.Close();
                }

                // The procedure must return at least one table; if it doesn't, the index throws
                // and the catch answers with a failed reply.
                ds.Tables[0].TableName = "recsupDtl";

                var settings = new JsonSerializerSettings()
                        {
                            Formatting = Formatting.None,
                            NullValueHandling = NullValueHandling.Include,
                        };

                responseJSON = JsonConvert.SerializeObject(ds, settings);
                responseJSON = @"{ ""status"":""success"", ""data"": " + responseJSON + " }";
            }
            catch (System.Exception ex)
            {
                responseJSON = @"{""status"":""failed"", ""data"":""" + ex.Message + @"""}";
            }

            writeToEnd(responseJSON);
        }
        else if ((Request.QueryString["ActionType"]) != null
            && Request.QueryString["ActionType"] == "DeleteAddSigner")
        {
            // personid must parse to a positive id (delete that signatory, qryTyp 2) or to -786
            // (qryTyp 3). Any other value, including a missing one, writes nothing here and falls
            // through to the final empty reply.
            int id = 0;
            Int32.TryParse(RequestValues["personid"], out id);

            if (id > 0 || id == -786)
            {
                try
                {
                    string cnnStr = new Function().GetDatabaseString(GSTExtLib.DB.ID, Int32.Parse(RequestValues["year"]));

                    using (SqlConnection conn = new SqlConnection(cnnStr))
                    {
                        conn.Open();

                        SqlCommand objcmd = new SqlCommand("usp_gst_additionalSignatoryDtl", conn);
                        objcmd.CommandType = CommandType.StoredProcedure;

                        if (id == -786)
                            objcmd.Parameters.Add(new SqlParameter("@qryTyp", 3));
                        else
                            objcmd.Parameters.Add(new SqlParameter("@qryTyp", 2));

                        objcmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                        objcmd.Parameters.Add(new SqlParameter("@personId", id));

                        // The write goes through dataConnSQLGST with the request year, which is
                        // parsed again here and throws if it isn't numeric.
                        new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, Int32.Parse(RequestValues["year"]), objcmd);
                    }

                    responseJSON = "{\"status\":\"success\"}";
                }
                catch (Exception ex)
                {
                    responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
                }

                Response.Clear();
                Response.Write(responseJSON);
                Response.End();
            }
        }
        else if ((Request.QueryString["ActionType"]) != null
            && Request.QueryString["ActionType"] == "SaveAddSigner")
        {
            Response.Clear();

            bool errorOccuured = false;

            try
            {
                DataRow drCO = null;
                // For ImportByCode, field_value carries a PAN. The signatory's details are then
                // copied from the deductor data found for that PAN.
                if (RequestValues["field_name"] == "ImportByCode"
                    && RequestValues["field_value"].Trim() != string.Empty)
                {
                    var PAN = RequestValues["field_value"];

                    try
                    {
                        // Any failure in the lookup, including an empty table where Rows[0]
                        // throws, leaves drCO null.
                        drCO = new dataConnSQL().FillDeductorData(PAN).Table.Rows[0];
                    }
                    catch
                    {
                        drCO = null;
                    }

                    // When no party is found, the failed reply is prepared and field_value is
                    // blanked. The save below then stores an empty value instead of the PAN.
                    if (drCO == null)
                    {
                        responseJSON = "{\"status\":\"failed\", \"data\":\"Party not found by this code in client master.\"}";
                        errorOccuured = true;
                        RequestValues["field_value"] = string.Empty;
                    }


                    // For a new signatory (personid 0) with no match, the error is written and
                    // Response.End stops the request. For an existing signatory, processing goes
                    // on and saves the blank value.
                    if (Int32.Parse(RequestValues["personid"]) == 0
                            && drCO == null)
                    {
                        Response.Write(responseJSON);
                        Response.End();
                    }
                }

                int personId = 0;

                string cnnStr = new Function().GetDatabaseString(GSTExtLib.DB.ID, Int32.Parse(RequestValues["year"]));
                dataConnSQL _connExt = new dataConnSQL(GSTExtLib.DB.ID, Int32.Parse(RequestValues["year"]));
                using (SqlConnection conn = new SqlConnection(cnnStr))
                {
                    conn.Open();

                    SqlCommand objcmd = new SqlCommand("usp_gst_additionalSignatoryDtl", conn);
                    objcmd.CommandType = CommandType.StoredProcedure;
                    // qryTyp 1 saves one field named by field_name for this signatory. The scalar
                    // it returns is read as the person id, which is the new id when personid was
                    // 0.
                    objcmd.Parameters.Add(new SqlParameter("@qryTyp", 1));
                    objcmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                    objcmd.Parameters.Add(new SqlParameter("@personId", RequestValues["personid"]));
                    objcmd.Parameters.Add(new SqlParameter("@fieldName", RequestValues["field_name"]));
                    objcmd.Parameters.Add(new SqlParameter("@fieldValue", RequestValues["field_value"]));

                    object returnValue = new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, Int32.Parse(RequestValues["year"]), objcmd);
                    Int32.TryParse($"{returnValue}", out personId);

                    if (RequestValues["field_name"] == "ImportByCode"
                        && drCO != null)
                    {
                        // The birth date becomes a quoted 'dd-MMM-yyyy' literal, or the bare word
                        // Null when empty. It is placed unquoted in slot {6}, so a blank date
                        // stores SQL NULL.
                        var dobv = $"{drCO["dob"]}";

                        if (!string.IsNullOrEmpty(dobv.Trim()))
                            dobv = "'" + Convert.ToDateTime(dobv).ToString("dd-MMM-yyyy") + "'";
                        else
                            dobv = "Null";
                        // City uses district when it is filled and falls back to the city column
                        // otherwise.
                        var city = drCO["district"].ToString();
                        if (city.Trim() == "")
                            city = drCO["city"].ToString();

                        // The client master's state code is converted through GetGSTStateCode
                        // before it is stored.
                        var stateCodeValue = new GstFun().GetGSTStateCode(drCO["StateCode"].ToString());
                        var query = "update syn_cd_tbl_gst_additionalSignatoryDtl set [FirstName]='{0}', [MiddleName]='{1}', [LastName]='{2}', [FatherFirstName]='{3}', [FatherMiddleName]='{4}', [FatherLastName]='{5}', [BirthDate]={6}, [Gender]='{7}', [DIN]='{8}', [PAN]='{9}', [Aadhaar]='{10}', [IndianCitizen]='{11}', [Passport]='{12}', [Mobile]='{13}', [Phone]='{14}', [EMail]='{15}', [FlatNo]='{16}', [Floor]='{17}', [Building]='{18}', [Road]='{19}', [VillageArea]='{20}', [CityDistrict]='{21}', [PIN]='{22}', [StateCode]='{23}', [Std]='{24}' where [CodeNo]='{25}' And [PersonId]={26}";

                        var values = new object[] {
                            drCO["FirstName"],
                            drCO["MidName"],
                            drCO["LastName"],
                            drCO["ffrname"],
                            drCO["fmdname"],
                            drCO["fltname"],
                            dobv,
                            drCO["sex"],
                            drCO["DIN"],
                            drCO["PanNo"],
                            drCO["AadharNo"],
                            drCO["rstatu"],
                            drCO["passportno"],
                            drCO["mobile"],
                            drCO["Phone"],
                            drCO["email"],
                            drCO["flatno"],
                            drCO["houseno"],
                            drCO["BuildingNo"],
                            drCO["street"],
                            drCO["area"],
                            city,
                            drCO["pin"],
                            stateCodeValue,
                            drCO["std"],
                            codeNo,
                            personId };

                        // Single quotes are doubled in every string value except slot 6, which is
                        // already a finished SQL literal. Values that are not strings, such as
                        // DBNull or numbers, are formatted as they are, and DBNull formats as an
                        // empty string.
                        for (int i = 0; i < values.Length; i++)
                            if (i != 6 && values[i] is string text)
                                values[i] = text.Replace("'", "''");

                        var sqlQuery = string.Format(query, values);
                        // The update runs as text SQL through _connExt, which is bound to the same
                        // year's database.
                        _connExt.ExecNonQryText(sqlQuery);
                    }

                    // When errorOccuured is set, responseJSON keeps the not-found message prepared
                    // above.
                    if (!errorOccuured)
                    {
                        if (RequestValues["field_name"] == "ImportByCode"
                            && drCO != null)
                        {
                            // The saved row is read back and returned as resultSet so the client
                            // can fill its form. Interpolating codeNo turns null into an empty
                            // string before the quotes are doubled.
                            DataSet ds = _connExt.FillDataset("select * from syn_cd_tbl_gst_additionalSignatoryDtl where CodeNo='"
                                                + $"{codeNo}".Replace("'", "''") + "' and Personid=" + personId, CommandType.Text);

                            ds.Tables[0].TableName = "tbladditionalSignatory";
                            // AcceptChanges clears the row states.
                            ds.Tables[0].AcceptChanges();

                            var resultSet = JsonConvert.SerializeObject(ds);

                            responseJSON = "{\"status\":\"success\", \"data\":\"" + personId + "\", \"resultSet\":" + resultSet + "}";
                        }
                        else
                            responseJSON = "{\"status\":\"success\", \"data\":\"" + personId + "\"}";
                    }
                }
            }
            catch (Exception ex)
            {
                responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }

            Response.Write(responseJSON);
            Response.End();
        }
        else if ((Request.QueryString["ActionType"]) != null
                    && Request.QueryString["ActionType"] == "SaveHSN"
                    || Request.QueryString["ActionType"] == "delHsnRec"
                    || Request.QueryString["ActionType"] == "delSacRec"
                )
        {
            // && binds tighter than ||, so the null check only guards the SaveHSN test. When
            // ActionType is missing, all three comparisons are simply false.
            try
            {
                DataSet ds = new DataSet();
                string sqlQuery = string.Empty;

                dataConnSQL _connExt = new dataConnSQL(GSTExtLib.DB.ID, Int32.Parse(RequestValues["year"]));
                string cnnStr = new Function().GetDatabaseString(GSTExtLib.DB.ID, Int32.Parse(RequestValues["year"]));
                // An absent or non-numeric flag stays 0 and takes the default branch of the switch
                // below.
                var flag = 0;
                int.TryParse(RequestValues["flag"], out flag);

                using (SqlConnection conn = new SqlConnection(cnnStr))
                {
                    conn.Open();
                    var reqSrc = "1";

                    // The delete actions run one batch: delete the row, call usp_gst_pinfo with
                    // updateHSNSr for this code, then select the remaining list so the client can
                    // redraw it.
                    if (Request.QueryString["ActionType"] == "delHsnRec"
                                || Request.QueryString["ActionType"] == "delSacRec")
                    {
                        if (Request.QueryString["ActionType"] == "delHsnRec")
                        {
                            if (RequestValues["regtype"] != null)
                                reqSrc = RequestValues["regtype"].ToString();

                            // With regtype 2, goods rows are deleted by HSN code and only the
                            // distinct HSN codes are returned. Otherwise the row is deleted by
                            // Rowid and full rows are returned with chapter and HSN descriptions.
                            if (reqSrc == "2")
                            {
                                sqlQuery = "DELETE FROM syn_cd_tbl_gst_GoodsServices WHERE CodeNo = @codeNo AND RowType = 'G' AND HSNCode = @hsnCode;";
                                sqlQuery += "EXEC usp_gst_pinfo @qrytype='updateHSNSr', @codeno=@codeNo;";
                                sqlQuery += "select distinct HSNCode from  syn_cd_tbl_gst_goodsservices C Where c.codeno=@codeNo AND c.RowType='G' group By c.HSNCode";
                            }
                            else
                            {
                                sqlQuery = "DELETE FROM syn_cd_tbl_gst_GoodsServices WHERE CodeNo = @codeNo AND RowType = 'G' AND Rowid = @rowId;";
                                sqlQuery += "EXEC usp_gst_pinfo @qrytype='updateHSNSr', @codeno=@codeNo;";
                                sqlQuery += "SELECT c.*, a.[Description] ChapterDesc, b.[Description] HSNDesc From syn_cd_tbl_gst_goodsservices c "
                                        + "Left Join dbo.tbl_gst_tmp_ChapterCodes a On a.ChapterCode = c.HSNCode "
                                        + "Left Join dbo.tbl_gst_tmp_HSNCodes b On b.HSNCode = c.HSNChapterCode "
                                        + "Where c.codeno=@codeNo AND c.RowType='G' Order By c.Rowid;";
                            }
                        }
                        else
                        {
                            sqlQuery = "DELETE FROM syn_cd_tbl_gst_GoodsServices WHERE CodeNo = @codeNo AND RowType = 'S' AND Rowid = @rowId;";
                            sqlQuery += "EXEC usp_gst_pinfo @qrytype='updateHSNSr', @codeno=@codeNo;";
                            sqlQuery += "SELECT a.HSNCode As SACCode, a.DescGoods As ServiceName, a.Rowid From syn_cd_tbl_gst_goodsservices a "
                                    + "Where a.codeno=@codeNo AND a.RowType='S' Order By a.Rowid;";
                        }

                        int rowId;
                        SqlCommand objcmd = new SqlCommand(sqlQuery, conn);
                        // Interpolation turns a null codeNo into an empty string parameter instead
                        // of a null reference.
                        objcmd.Parameters.Add(new SqlParameter("@codeNo", $"{codeNo}"));
                        objcmd.Parameters.Add(new SqlParameter("@hsnCode", $"{RequestValues["HSNCode"]}"));
                        // A missing or non-numeric rowId is sent as NULL. Under the SQL Server
                        // default ANSI_NULLS, "Rowid = NULL" matches no row, so nothing is deleted
                        // and the list comes back unchanged.
                        objcmd.Parameters.Add(new SqlParameter("@rowId", Int32.TryParse(RequestValues["rowId"], out rowId) ? (object)rowId : DBNull.Value));
                        SqlDataAdapter sda = new SqlDataAdapter(objcmd);
                        ds = SqlManager.GetDataSet(sda);

                        // The delete and import replies use NullValueHandling.Ignore, unlike the
                        // list branches above, which use Include.
                        JsonSerializerSettings settings = new JsonSerializerSettings()
                        {
                            Formatting = Newtonsoft.Json.Formatting.None,
                            NullValueHandling = NullValueHandling.Ignore,
                        };
                        responseJSON = JsonConvert.SerializeObject(ds, settings);
                        responseJSON = "{\"status\":\"success\", \"data\":" + responseJSON + "}";
                    }
                    else
                    {
                        // flag 2 or 3 imports HSN goods rows and flag 4 or 5 imports SAC service
                        // rows. Any other flag takes the default branch and writes
                        // tbl_gst_GoodsItem.
                        switch (flag)
                        {
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                                SqlCommand objcmd = new SqlCommand("usp_gst_pinfo", conn);
                                objcmd.CommandType = CommandType.StoredProcedure;
                                var flagValue = "G";

                                if (flag == 4 || flag == 5)
                                {
                                    objcmd.Parameters.Add(new SqlParameter("@qrytype", "ImportSAC"));
                                    flagValue = "S";
                                }
                                else
                                {
                                    objcmd.Parameters.Add(new SqlParameter("@qrytype", "ImportHSN"));
                                }

                                objcmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                                // The scalar from ImportHSN or ImportSAC seeds hsnMax. Each
                                // imported row takes the next number as its Rowid.
                                object returnValue = new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, Int32.Parse(RequestValues["year"]), objcmd);
                                Int32 hsnMax = 0;
                                Int32.TryParse($"{returnValue}", out hsnMax);

                                // values has the form prefix@code*value^code*value… and only the
                                // part after the first @ is used here. For example,
                                // x@0101*A^0102*B adds two rows with Rowids hsnMax+1 and hsnMax+2.
                                // A missing @ or * throws, which gives a failed reply.
                                var str = RequestValues["values"];
                                var splittedStr = str.Split('@');
                                var sqlParams = new List<SqlParameter>();
                                int paramNo = 0;

                                foreach (var s in splittedStr[1].Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries))
                                {
                                    hsnMax++;
                                    paramNo++;
                                    var splittedStr2 = s.Split('*');
                                    if (flagValue == "G")
                                    {
                                        sqlQuery += "INSERT INTO syn_cd_tbl_gst_GoodsServices(Codeno, Rowid, HSNCode, RowType, HSNChapterCode)";
                                        // Only the counter and the fixed row type are written into
                                        // the SQL text. The code and value go in as numbered
                                        // parameters (@code1/@value1, @code2/@value2 …) that share
                                        // one command.
                                        sqlQuery += string.Format("VALUES(@codeNo, {0}, @code{1}, '{2}', @value{1});", hsnMax, paramNo, flagValue);
                                    }
                                    else if (flagValue == "S")
                                    {
                                        sqlQuery += "INSERT INTO syn_cd_tbl_gst_GoodsServices(Codeno, Rowid, HSNCode, RowType, DescGoods)";
                                        sqlQuery += string.Format("VALUES(@codeNo, {0}, @code{1}, '{2}', @value{1});", hsnMax, paramNo, flagValue);
                                    }
                                    sqlParams.Add(new SqlParameter("@code" + paramNo, splittedStr2[0]));
                                    sqlParams.Add(new SqlParameter("@value" + paramNo, splittedStr2[1]));
                                }

                                // The inserts and the list select run as one batch on objcmd2. The
                                // select returns the updated list in the same shape the delete
                                // actions use: distinct HSN codes for regtype 2, otherwise full
                                // rows.
                                if (flagValue == "G")
                                {
                                    if (RequestValues["regtype"] != null)
                                        reqSrc = RequestValues["regtype"].ToString();

                                    if (reqSrc == "2")
                                        sqlQuery += "select distinct HSNCode from  syn_cd_tbl_gst_goodsservices C Where c.codeno=@codeNo AND c.RowType='G' group By c.HSNCode";
                                    else
                                        sqlQuery += "SELECT c.*, a.[Description] ChapterDesc, b.[Description] HSNDesc From syn_cd_tbl_gst_goodsservices c "
                                                + "Left Join dbo.tbl_gst_tmp_ChapterCodes a On a.ChapterCode = c.HSNCode "
                                                + "Left Join dbo.tbl_gst_tmp_HSNCodes b On b.HSNCode = c.HSNChapterCode "
                                                + "Where c.codeno=@codeNo AND c.RowType='G' Order By c.Rowid;";
                                }
                                else if (flagValue == "S")
                                {
                                    sqlQuery += "SELECT a.HSNCode As SACCode, a.DescGoods As [Description], a.Rowid "
                                              + "From syn_cd_tbl_gst_GoodsServices a "
                                              + "Where a.CodeNo=@codeNo AND a.RowType='S' Order By a.Rowid;";
                                }

                                SqlCommand objcmd2 = new SqlCommand(sqlQuery, conn);
                                objcmd2.Parameters.Add(new SqlParameter("@codeNo", $"{codeNo}"));
                                objcmd2.Parameters.AddRange(sqlParams.ToArray());
                                SqlDataAdapter sda2 = new SqlDataAdapter(objcmd2);
                                ds = SqlManager.GetDataSet(sda2);
                                JsonSerializerSettings settings = new JsonSerializerSettings()
                                {
                                    Formatting = Newtonsoft.Json.Formatting.None,
                                    NullValueHandling = NullValueHandling.Ignore,
                                };
                                responseJSON = JsonConvert.SerializeObject(ds, settings);
                                responseJSON = @"{""status"":""success"", ""data"":" + responseJSON + "}";
                                break;

                            default:
                                // The prefix before @ picks the item type. saccode or sacname
                                // gives type "2" and takes the first field of each code*value
                                // pair; anything else gives type "1" and takes the second field.
                                // For example, hsncode@x*0101 inserts 0101 with ItemType 1.
                                var valueParts = RequestValues["values"].Split('@');
                                var strOn = valueParts[0];
                                var flg = strOn == "saccode" || strOn == "sacname" ? "2" : "1";
                                var valueRows = valueParts[1].Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries);
                                var pin = flg == "2" ? 0 : 1;
                                foreach (var s in valueRows)
                                {
                                    var splittedStr3 = s.Split('*');
                                    sqlQuery += "INSERT INTO tbl_gst_GoodsItem(Codeno, HSNChapterCode, ApplicableStatus, ItemType, [source], [ROW_INSERT_PROC_ID])";
                                    // These rows are built as text SQL with single quotes doubled
                                    // in codeNo and in each taken value. source is 'S' and the
                                    // page name is stored as the inserting procedure.
                                    sqlQuery += string.Format("VALUES('{0}', '{1}', 'Y', '{2}', 'S', 'GstAjax.aspx');",
                                                    $"{codeNo}".Replace("'", "''"), splittedStr3[pin].Replace("'", "''"), flg);
                                }

                                _connExt.ExecNonQryText(sqlQuery);
                                responseJSON = "{\"status\":\"success\"}";
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any of the three actions, including bad splits or parse errors,
                // become a failed reply carrying the message.
                responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }

            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }
        else if ((Request.QueryString["ActionType"]) != null
            && Request.QueryString["ActionType"] == "SearchHSN")
        {
            Response.Clear();

            try
            {
                // SearchHSN passes searchby, searchtext, flag and codeNo to usp_gst_searchHSN. The
                // tilde-separated names line up with the values array by position.
                dataConnSQL _connExt = new dataConnSQL(GSTExtLib.DB.ID, Int32.Parse(RequestValues["year"]));

                var sqlQuery = "usp_gst_searchHSN";
                var refNames = "@searchBy~@searchText~@flag~@codeNo";
                var vals = new object[] { RequestValues["searchby"], RequestValues["searchtext"], RequestValues["flag"], codeNo };

                DataSet ds = _connExt.FillDataset(sqlQuery, refNames, vals);

                // The table is named SACList for SAC searches and HSNList otherwise. flag 4 forces
                // SACList whatever searchby says.
                if (RequestValues["searchby"] == "saccode"
                        || RequestValues["searchby"] == "sacname")
                    ds.Tables[0].TableName = "SACList";
                else
                    ds.Tables[0].TableName = "HSNList";

                if (RequestValues["flag"] == "4")
                    ds.Tables[0].TableName = "SACList";

                var settings = new JsonSerializerSettings()
                {
                    Formatting = Newtonsoft.Json.Formatting.None,
                    NullValueHandling = NullValueHandling.Ignore,
                };

                responseJSON = JsonConvert.SerializeObject(ds, settings);
                responseJSON = @"{""status"":""success"", ""data"":" + responseJSON + "}";
            }
            catch (Exception ex)
            {
                responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }

            Response.Write(responseJSON);
            Response.End();
        }
        else if ((Request.QueryString["ActionType"]) != null
            && Request.QueryString["ActionType"] == "ImportParty")
        {
            // ImportParty copies the selected sections of another party, partyCode, onto the
            // current codeNo. The database writes run in one transaction on the year database.
            // Each section runs only when its flag is exactly "Y".
            Response.Clear();
            string errMsg = string.Empty;
            SqlTransaction tran = null;

            try
            {
                var inputPath = Server.MapPath("~/RenlarelDMS/uploadedFiles");

                var year = RequestValues["year"];
                var cno = codeNo;
                var adrDtl = RequestValues["adrDtl"];
                var prDtl = RequestValues["prDtl"];
                var coDtl = RequestValues["coDtl"];
                var msDtl = RequestValues["msDtl"];
                var partyCode = RequestValues["partyCode"];
                int ii = 0;
                int cnt = 0;
                var sql = string.Empty;
                var yearDb = string.Empty;

                #region .  Check party code exists or not  .

                // The source party must exist in pmnam with an empty changedt, counted through a
                // parameterised query on the office database. A count of 0 stops the import with a
                // message.
                sql = "SELECT count(*) FROM pmnam WHERE codeno = @partyCode AND ISNULL(changedt,'') = ''";

                object scalarResult = new dataConnSQL(sSoftwares.OfficeDB, 0).ExecuteScalar(sql, CommandType.Text, new[] { new SqlParameter("@partyCode", $"{partyCode}") });
                Int32.TryParse($"{scalarResult}", out cnt);

                if (cnt == 0)
                    throw new Exception("Party code " + partyCode + " does not exists in EvraNia database");

                sql = "SELECT COUNT(*) FROM syn_cd_tbl_gst_pinfo WHERE codeno = @partyCode";

                // yearDb here holds the year's connection string, not a database name. The
                // transaction below uses it.
                yearDb = new Function().GetDatabaseString(GSTExtLib.DB.ID, Int32.Parse(year));

                scalarResult = new dataConnSQL(GSTExtLib.DB.ID, Int32.Parse(year)).ExecuteScalar(sql, CommandType.Text, new[] { new SqlParameter("@partyCode", $"{partyCode}") });
                Int32.TryParse($"{scalarResult}", out cnt);

                // The source party must also have a pinfo row in the year database, or the import
                // stops before anything is written.
                if (cnt == 0)
                    throw new Exception($"Party code {partyCode} does not exists in BrineVik database");

                #endregion

                using (SqlConnection connDT = new SqlConnection(yearDb))
                {
                    connDT.Open();
                    // Every command below is created with tran. SqlClient rejects commands on a
                    // connection that has an open local transaction unless the command is enlisted
                    // in it.
                    tran = connDT.BeginTransaction();


                    #region .  Registration Details  .

                    // Registration details are copied column by column from the source's pinfo row
                    // (alias b) to the target's row (alias a). updateRegNo then runs for the
                    // target. ii counts the affected rows but is not reported.
                    if (msDtl == "Y")
                    {
                        sql = "Update a set ";
                        sql += "a.IsCentralExcise=b.IsCentralExcise, a.CentralExciseRegDetail=b.CentralExciseRegDetail, a.CentralExciseRegDate=b.CentralExciseRegDate, ";
                        sql += "a.IsIecReg=b.IsIecReg, a.IecregDetail=b.IecregDetail, a.IecregDate=b.IecregDate, a.IsCinReg=b.IsCinReg, a.CinregDetail=b.CinregDetail, a.CinRegDate=b.CinRegDate, a.IsLLPReg=b.IsLLPReg, a.LLPregDetail=b.LLPregDetail, ";
                        sql += "a.LLPRegDate=b.LLPRegDate, a.IsEntryTaxReg=b.IsEntryTaxReg, a.EntryTaxregDetail=b.EntryTaxregDetail, a.EntryTaxRegDate=b.EntryTaxRegDate, ";
                        sql += "a.IsETaxReg=b.IsETaxReg, a.ETaxregDetail=b.ETaxregDetail, a.ETaxRegDate=b.ETaxRegDate, a.IsHotelReg=b.IsHotelReg, a.HotelregDetail=b.HotelregDetail, ";
                        sql += "a.HotelRegDate=b.HotelRegDate, a.IsExciseReg=b.IsExciseReg, a.ExciseDetail=b.ExciseDetail, a.ExciseDate=b.ExciseDate ";
                        sql += "From syn_cd_tbl_gst_pinfo a Join syn_cd_tbl_gst_pinfo b On b.Codeno = @partyCode Where a.Codeno = @cNo";

                        SqlCommand command = new SqlCommand(sql, connDT, tran);
                        command.Parameters.AddWithValue("@partyCode", $"{partyCode}");
                        command.Parameters.AddWithValue("@cNo", $"{cno}");
                        ii += command.ExecuteNonQuery();

                        command = new SqlCommand("usp_gst_pinfo", connDT, tran);
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Add(new SqlParameter("@qryType", "updateRegNo"));
                        command.Parameters.Add(new SqlParameter("@codeNo", cno));
                        ii += command.ExecuteNonQuery();
                    }
                    #endregion
                    #region .  Address Details  .

                    // The target's addresses in EvraNia.dbo.pmadd are deleted and replaced with
                    // copies of the source's rows, keeping each addressid. The three-part name
                    // reaches the office database from the year connection, inside the same
                    // transaction.
                    if (adrDtl == "Y")
                    {
                        sql = "DELETE FROM EvraNia.dbo.pmadd WHERE CodeNo = @cNo;";
                        sql += "INSERT INTO EvraNia.dbo.pmadd(CodeNo, addressid, addresstyp, addressof, flatno, bunm, hno, street, area, postoffice, city, taluka, district, pin, [state], phone1, phone2, mobile, fax, mailid1, mailid2, webaddress, changedt, oldadrid, old_id, STD, PoliceStationName, PoliceStationAdd, Policecity, Policestate, Policepin, country, Is_SameReadd, statecode, Is_Eimport, AddrsTitle, IsDefault, isdeleted) ";
                        sql += "SELECT @cNo, addressid, addresstyp, addressof, flatno, bunm, hno, street, area, postoffice, city, taluka, district, pin, [state], phone1, phone2, mobile, fax, mailid1, mailid2, webaddress, changedt, oldadrid, old_id, STD, PoliceStationName, PoliceStationAdd, Policecity, Policestate, Policepin, country, Is_SameReadd, statecode, Is_Eimport, AddrsTitle, IsDefault, isdeleted FROM EvraNia.dbo.pmadd WHERE CodeNo = @partyCode";

                        SqlCommand command = new SqlCommand(sql, connDT, tran);
                        command.Parameters.AddWithValue("@partyCode", $"{partyCode}");
                        command.Parameters.AddWithValue("@cNo", $"{cno}");
                        ii += command.ExecuteNonQuery();
                    }
                    #endregion
                    #region .  Proper Person  .

                    if (prDtl == "Y")
                    {
                        // Persons are copied only for AssYear 2017, both when deleting the
                        // target's rows and when reading the source's rows.
                        var prYear = 2017;
                        sql = string.Format("DELETE FROM EvraNia.dbo.tblpr WHERE ClientId = @cNo AND AssYear = {0};", prYear);
                        sql += "INSERT INTO EvraNia.dbo.tblpr(ClientId, PRid, PRnm, PRPAN, PRrt, PRrt1, PRco, PRAdd, PRcity, PRState, PRpin, PRdesign, JoinDate, RetireDate, AssYear, PRRTLS, PRRT1LS, prstatus, PRLlpId, isNRI, prMName, prLName, prFFName, prFMName, prFLName, prDob, prGender, prAadhar, prCitizen, prpassport, prMobile, prPhone, prEmail, prFloor, prBuldName, prRoad, prArea, prAuthorised, prPrimary, DocName, photoDocName, prDin, PRAppPrfTyp) ";
                        // Document and photo names are rewritten by swapping the _partyCode_
                        // segment for _cNo_. For example, prPhoto_P01_2016_3.jpg becomes
                        // prPhoto_C07_2016_3.jpg, which matches the files copied below. Empty
                        // names become NULL.
                        sql += string.Format("SELECT @cNo, PRid, PRnm, PRPAN, PRrt, PRrt1, PRco, PRAdd, PRcity, PRState, PRpin, PRdesign, JoinDate, RetireDate, '{0}', PRRTLS, PRRT1LS, prstatus, PRLlpId, isNRI, prMName, prLName, prFFName, prFMName, prFLName, prDob, prGender, prAadhar, prCitizen, prpassport, prMobile, prPhone, prEmail, prFloor, prBuldName, prRoad, prArea, prAuthorised, prPrimary, "
                                + "CASE WHEN ISNULL(DocName,'') <> '' THEN REPLACE(DocName, '_' + @partyCode + '_', '_' + @cNo + '_') ELSE NULL END, "
                                + "CASE WHEN ISNULL(photoDocName,'') <> '' THEN REPLACE(photoDocName, '_' + @partyCode + '_', '_' + @cNo + '_') ELSE NULL END, prDin, PRAppPrfTyp "
                                + "FROM EvraNia.dbo.tblpr WHERE ClientId = @partyCode AND AssYear = {0};", prYear);

                        SqlCommand command = new SqlCommand(sql, connDT, tran);
                        command.Parameters.AddWithValue("@partyCode", $"{partyCode}");
                        command.Parameters.AddWithValue("@cNo", $"{cno}");
                        ii += command.ExecuteNonQuery();
                    }
                    #endregion
                    #region .  Commodity of Business  .

                    if (coDtl == "Y")
                    {
                        // Goods and services rows are replaced wholesale for the target, keeping
                        // the source's Rowid values.
                        sql = "DELETE FROM syn_cd_tbl_gst_GoodsServices WHERE CodeNo = @cNo;";
                        sql += "INSERT INTO syn_cd_tbl_gst_GoodsServices(Codeno, Rowid, HSNCode, DescGoods, RowType, HSNChapterCode) ";
                        sql += "SELECT @cNo, Rowid, HSNCode, DescGoods, RowType, HSNChapterCode FROM syn_cd_tbl_gst_GoodsServices WHERE CodeNo = @partyCode;";

                        SqlCommand command = new SqlCommand(sql, connDT, tran);
                        command.Parameters.AddWithValue("@partyCode", $"{partyCode}");
                        command.Parameters.AddWithValue("@cNo", $"{cno}");
                        ii += command.ExecuteNonQuery();
                    }
                    #endregion
                    #region .  Photo & Proof of Appointment  .

                    if (prDtl == "Y")
                    {
                        // Copies the source's photo files whose names start with prPhoto_, the
                        // party code and _2016. The destination name is lower-cased and carries
                        // the target code.
                        string[] filesP = Directory.GetFiles(inputPath, "prPhoto_" + partyCode + "_2016*");

                        foreach (string fName in filesP)
                        {
                            // Remove path from the file name.
                            string fNameDest = new FileInfo(fName.ToLower()).Name;

                            fNameDest = fNameDest.Replace("_" + partyCode.ToLower() + "_", "_" + cno.ToLower() + "_");
                            fNameDest = Path.Combine(inputPath, fNameDest);

                            // File.Copy without overwrite throws when the destination exists. The
                            // existing file is therefore made Normal, which clears read-only, and
                            // deleted first.
                            if (System.IO.File.Exists(fNameDest))
                            {
                                System.IO.File.SetAttributes(fNameDest, FileAttributes.Normal);
                                System.IO.File.Delete(fNameDest);
                            }

                            // Copy the file using a new destination:
                            File.Copy(fName, fNameDest);
                        }

                        // Proof-of-appointment files follow the same copy steps. Files copied here
                        // stay in place if a later step throws and the transaction is rolled back.
                        filesP = Directory.GetFiles(inputPath, "AppointProof_" + partyCode + "_2016_*");

                        foreach (string fName in filesP)
                        {
                            // Remove path from the file name.
                            string fNameDest = new FileInfo(fName.ToLower()).Name;

                            fNameDest = fNameDest.Replace("_" + partyCode.ToLower() + "_", "_" + cno.ToLower() + "_");
                            fNameDest = Path.Combine(inputPath, fNameDest);

                            if (System.IO.File.Exists(fNameDest))
                            {
                                System.IO.File.SetAttributes(fNameDest, FileAttributes.Normal);
                                System.IO.File.Delete(fNameDest);
                            }

                            // Copy the file using a new destination:
                            File.Copy(fName, fNameDest);
                        }
                    }

                    #endregion

                    // Commit happens only after every selected section and the file copies have
                    // succeeded. Any exception before this point goes to the rollback in the
                    // catch.
                    tran.Commit();
                    connDT.Close();
                }

                errMsg = @"{ ""status"":""success"" }";
            }
            catch (Exception ex)
            {
                try
                {
                    // A failure during Rollback itself is swallowed, so the reply still carries
                    // the original exception's message.
                    if (tran != null)
                        tran.Rollback();
                }
                catch
                {
                    // Do nothing
                }

                // This branch puts the error text under the key messsage, spelled as written, not
                // under data. Clients must read that exact key.
                errMsg = @"{ ""status"":""failed"", ""messsage"":""" + ex.Message + @""" }";
            }

            Response.Write(errMsg);
            Response.End();
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "PR_Dir")
        {
            // PR_Dir only stores year, status and codeNo in session under AssYear, TStatus and
            // TCodeNo for a later page, and answers "ok".
            string codenoLoc = codeNo;
            string status = RequestValues["status"];
            string year = RequestValues["year"];

            Session["AssYear"] = year;
            Session["TStatus"] = status;
            Session["TCodeNo"] = codenoLoc;

            Response.Clear();
            Response.Write("ok");
            Response.End();
        }
        else if ((Request.QueryString["ActionType"]) != null
            && Request.QueryString["ActionType"] == "DeletePR")
        {
            Response.Clear();

            try
            {
                string codeNoLoc = codeNo;
                string year = RequestValues["year"];
                string prid = RequestValues["prid"];

                // year is parsed only to reject a non-numeric value; the delete itself always uses
                // AssYear 2017. The catch writes the exception message as plain text.
                int.Parse(year);

                // prid must be an integer, and the client id has its quotes doubled before the
                // text SQL runs on the office database.
                var sqlQuery = string.Format("delete from tblpr where ClientId = '{0}' and AssYear = {1} and prid = {2}",
                                    $"{codeNoLoc}".Replace("'", "''"), 2017, Int32.Parse(prid));

                new dataConnSQL(sSoftwares.OfficeDB, 0).ExecNonQryText(sqlQuery);

                Response.Write("done");
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }

            Response.End();
        }
        else if ((Request.QueryString["ActionType"]) != null
            && Request.QueryString["ActionType"] == "UpdateRegNo")
        {
            Response.Clear();

            try
            {
                string codenoLoc = codeNo;

                dataConnSQL _connExt = new dataConnSQL(GSTExtLib.DB.ID, Int32.Parse(RequestValues["year"]));

                // UpdateRegNo calls usp_gst_pinfo with updateRegNo for codeNo on the year
                // database. Errors come back URL-encoded as plain text.
                _connExt.ExecNonQry("usp_gst_pinfo", "@qryType~@codeNo", new object[] { "updateRegNo", codenoLoc });

                Response.Write("done");
            }
            catch (Exception ex)
            {
                Response.Write(HttpUtility.UrlEncode(ex.Message));
            }

            Response.End();
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "DeleteAddress")
        {
            Response.Clear();

            try
            {
                string codenoLoc = codeNo;
                string rowid = RequestValues["rowid"];

                dataConnSQL _connExt = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                // DeleteAddress removes one tbl_gst_addressDetail row by rowid, which must be an
                // integer, on the SOFTWARE_ID_PRO_QSYS database.
                var query = string.Format("delete from tbl_gst_addressDetail where codeno='{0}' and rowid={1}",
                                $"{codenoLoc}".Replace("'", "''"), Int32.Parse(rowid));
                _connExt.ExecNonQryText(query);

                Response.Write("done");
            }
            catch (Exception ex)
            {
                Response.Write(HttpUtility.UrlEncode(ex.Message));
            }

            Response.End();
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "Errors")
        {
            Response.Clear();

            try
            {
                string error = RequestValues["error"];
                string codenoLoc = codeNo;

                dataConnSQL _connExt = new dataConnSQL(GSTExtLib.DB.ID, Int32.Parse(RequestValues["year"]));

                // Stores the client-sent error text against codeNo with qryType 1 and error type
                // Enrollment.
                _connExt.ExecNonQry("usp_gst_Errors",
                        "@qryType~@codeNo~@errorType~@errorText",
                            new object[] { 1, codenoLoc, "Enrollment", error });

                Response.Write("done");
            }
            catch (Exception ex)
            {
                Response.Write(HttpUtility.UrlEncode(ex.Message));
            }

            Response.End();
        }

        else if ((Request.QueryString["ActionType"]) != null
            && (Request.QueryString["ActionType"] == "clientMaster1"
            || Request.QueryString["ActionType"] == "clientMaster2"))
        {
            // clientMaster1 and clientMaster2 prepare the session for the party creation page and
            // return its address. The page to come back to is pInfo.htm or home.htm.
            Function CommFun = new Function();

            var codeNoLoc = codeNo;
            Session["Mode"] = "Update";
            Session["CodeNo"] = codeNoLoc;
            Session["GoPagePath"] = "~/BrineVik/pInfo.htm";
            if (Request.QueryString["ActionType"] == "clientMaster2")
                Session["GoPagePath"] = "~/BrineVik/home.htm";
            string par2 = null;
            var status = RequestValues["status"];

            // Status is padded to two characters, so "5" becomes "05". A missing status throws on
            // ToString here, and nothing in this branch catches it.
            if (status.ToString().Length < 2)
                par2 = "0" + status;
            else
                par2 = status.ToString();

            Session["StatusName"] = CommFun.StatusName(par2);

            string resMsg = "ok~" + "../EvraNiaV2/PartyCreation.aspx?";
            var fETools = new frontEndFunctions();

            // The query string is encrypted with FQSEncrypt and appended after "ok~", so the
            // client splits on ~ to get the relative URL.
            resMsg += fETools.FQSEncrypt("Status=" + par2
                                            + "&StatusName=" + CommFun.StatusName(par2)
                                            + "&CodeNo=" + codeNoLoc);

            Response.Clear();
            Response.Write(resMsg);
            Response.End();
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "clientMaster")
        {
            // clientMaster does the same as the two branches above, but returns to GstPinfo.html.
            Function CommFun = new Function();

            var codeNoLoc = codeNo;
            Session["Mode"] = "Update";
            Session["CodeNo"] = codeNoLoc;
            Session["GoPagePath"] = "~/BrineVik/GstPinfo.html";
            string par2 = null;
            var status = RequestValues["status"];

            if (status.ToString().Length < 2)
                par2 = "0" + status;
            else
                par2 = status.ToString();

            Session["StatusName"] = CommFun.StatusName(par2);

            string resMsg = "ok~" + "../EvraNiaV2/PartyCreation.aspx?";
            var fETools = new frontEndFunctions();

            resMsg += fETools.FQSEncrypt("Status=" + par2
                                            + "&StatusName=" + CommFun.StatusName(par2)
                                            + "&CodeNo=" + codeNoLoc);

            Response.Clear();
            Response.Write(resMsg);
            Response.End();
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "GetData")
        {
            try
            {
                // Any exception from GetPinfoData becomes status 500, with the message in both the
                // status description and the body.
                GetPinfoData();
            }
            catch (Exception ex)
            {
                Response.StatusCode = 500;
                Response.StatusDescription = ex.Message;
                Response.Write(ex.Message);
            }

            Response.End();
            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SetTRN")
        {
            try
            {
                // SetTRN errors are reported the same way, as status 500 with the message.
                SetTRN();
            }
            catch (Exception ex)
            {
                Response.StatusCode = 500;
                Response.StatusDescription = ex.Message;
                Response.Write(ex.Message);
            }

            Response.End();
            return;
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "GetState")
        {
            // GetStateList and GetDistrictList write their own output, and Response.End here sends
            // it.
            GetStateList();

            Response.End();
            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "GetDistrict")
        {
            GetDistrictList();

            Response.End();
            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "GetGstStateList")
        {
            // The GST state list is sent in the usual success envelope, with nulls kept.
            var ds = new GstComFun().GetGstStateList();

            var settings = new JsonSerializerSettings()
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Include,
            };

            responseJSON = JsonConvert.SerializeObject(ds, settings);
            responseJSON = @"{ ""status"":""success"", ""data"": " + responseJSON + " }";

            writeToEnd(responseJSON);
            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "GetAddressDetail")
        {
            // These Get and Save handlers each build and send their own reply. The return only
            // keeps the final Clear and End from running.
            GetAddressDetailByCode();

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "GetBankAddressDetail")
        {
            GetBankAddressDetailByCode();

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "Savegstin")
        {
            Savegstin();

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveData2")
        {
            SaveData2();

            return;
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveData3")
        {
            SaveData3();

            return;
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveData4")
        {
            SaveData4();

            return;
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveData5")
        {
            SaveData5();

            return;
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveData6")
        {
            SaveData6();

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveData7")
        {
            SaveData7();

            return;
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveData8")
        {
            SaveData8();

            return;
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "GetBankDetail")
        {
            GetBankDetail();

            return;
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveData")
        {
            SaveData();

            return;
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveBankDetail")
        {
            SaveBankDetail();

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveAdd")
        {
            // SaveAdd, SaveOthNatBus, SaveAddBusAct, SaveAddProofType and
            // SaveAddProofPrincipalPlace share SaveAddressDetail and differ only by the code
            // passed: 1, 1983, 2, 3 and 4.
            SaveAddressDetail(1);
            return;
        }
        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveOthNatBus")
        {
            SaveAddressDetail(1983);
            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveAddBusAct")
        {
            SaveAddressDetail(2);

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveAddProofType")
        {
            SaveAddressDetail(3);

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveAddProofPrincipalPlace")
        {
            SaveAddressDetail(4);

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SaveHSNGoods")
        {
            SaveHSNGoods();

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "SavePartner")
        {
            SavePartner();
            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "UploadFile")
        {
            // Before each upload a time stamp line is appended to logg.txt in the page's folder.
            // File.AppendAllText creates the file if it doesn't exist.
            File.AppendAllText(Server.MapPath("logg.txt"), DateTime.Now.ToString("HH:mm") + "\r\n  78787");
            UploadFile();

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "DeleteDocs")
        {
            DeleteDocs();

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "OpenDocs")
        {
            OpenDocs();

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "GetPartnerFromMaster")
        {
            GetPartnerFromMaster();

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "GetCTDWardCircle")
        {
            // GetCTDWardCircle's data is written without the status envelope and with nulls
            // ignored. This branch doesn't call Response.End.
            var ds = GetCTDWardCircle();

            var settings = new JsonSerializerSettings()
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Ignore,
            };

            var js = JsonConvert.SerializeObject(ds, settings);

            Response.Write(js);

            return;
        }

        else if ((Request.QueryString["ActionType"]) != null
                && Request.QueryString["ActionType"] == "GETJSONFILE")
        {
            GetJsonString();

            return;
        }

        // Requests whose ActionType matches no branch, including print requests that sent only
        // Func_id, reach here. Clear drops whatever is still buffered, and End sends the reply.
        Response.Clear();
        Response.End();
    }
}
