/*
 * Builds the replies for a GST AJAX page. It returns an SMS credit line, message templates whose
 * pending-return text names a month or a quarter, a schedule time read from or deleted in a
 * stored-procedure table, a list of client groups, and RTF reports on client turnover and return
 * filing status. Filters come from the query string, the Session user id or the CMS settings. Each
 * report reads its filters and maps the period and form codes. It then fetches a DataSet, sets
 * flags on GstPrintReport and calls one of its print methods. The RTF, or the text "E01 There is
 * no record available to print" when there are no rows, is stored in Session under sFilename and
 * sRtfVal and also written as the whole response.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using GstReporting;
using EvraNia.CommFunctions;

public partial class BrineVik_AjaxSendmailgst : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Gets the remaining SMS credit for the account whose id and password come from CMSSettings,
    /// and wraps the integer in a sentence. A credit of 250 returns " Total SMS Credit Remainder
    /// 250", leading space included.
    /// </summary>
    private string get_smsReminder()
    {
        // Retrieve SMS credit amount
        EvraNia.SMSInfo objSmsinfo = new EvraNia.SMSInfo();
        string FirmID= EvraNia.CMSSettings.CmsUserId;
        string Password = EvraNia.CMSSettings.CmsPassword;
        // The third argument, true, is passed to GetSMSCredit as it stands.
        int creditamnt = objSmsinfo.GetSMSCredit(FirmID,Password,true);
        return " Total SMS Credit Remainder " + creditamnt.ToString();
    }


     // get CH send mail template
    private DataTable GetTemplate(int flag)
    {
        // Loads the message templates through the template stored procedure in its selectnameid
        // mode with the GST flag set to 1. The result then goes through setGetTemplate, which may
        // rewrite the pending-return body.
        EvraNia.Function.Function oFn = new EvraNia.Function.Function();
        Database myData = oFn.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS,0);
        DbCommand commd = myData.GetStoredProcCommand("usp_Mst_getSMSTemplatedata");
        myData.AddInParameter(commd, "@qrytype", DbType.String, "selectnameid");
        myData.AddInParameter(commd, "@softid", DbType.Int16, 0);
        // Only flag 1 adds @nType. For any other flag the procedure gets no @nType parameter at
        // all.
        if(flag==1)
            myData.AddInParameter(commd, "@nType", DbType.Int16,1 ); // For WA template
        myData.AddInParameter(commd, "@gstflag", DbType.Int16, 1);
        dataConnSQLGST datacon1 = new dataConnSQLGST();
        // The arguments 99 and 0 are passed to FillDataset as they stand. Only the first table of
        // the filled set is passed on.
        DataSet result1 = datacon1.FillDataset(myData, 99, 0, commd);
        
        return setGetTemplate(result1.Tables[0]);
    }

    // get Quarter template
    private DataTable setGetTemplate(DataTable dt1)
    {

        // dt refers to the same table object as dt1, not to a copy. The row edits below therefore
        // change the table the caller passed in.
        DataTable dt = dt1;

        // 09/04/2018  get QRTR/MONTH template
        int Trunoverflag = 0; string QRT_MONTH = "#MONTH#";
        // Trunoverflag picks the wording. A value of 2 inserts #QUARTER#, any other positive value
        // keeps #MONTH#, and 0, a negative value or a missing key leaves every template as loaded.
        // A non-numeric value makes Convert.ToInt16 throw.
        if (Request.QueryString["Trunoverflag"] != null )
            Trunoverflag = Convert.ToInt16(Request.QueryString["Trunoverflag"].ToString());

        if(Trunoverflag>0)
        {


            if (Trunoverflag == 2)
            {
                QRT_MONTH = "#QUARTER#";
            }
                // Each row named PendingReturn gets its whole MessageBody replaced. The new body
                // ends with "~Pending Return", which stays part of the same string.
                for (int i = 0; i < dt.Rows.Count; i++)
                    if (dt.Rows[i]["Templatename"].ToString() == "PendingReturn")
                    {
                        dt.Rows[i]["MessageBody"] = "Dear #party Name#,  Your return for " + QRT_MONTH + " #AY# is pending Plz send us required information for completion of Return. Regards  #Firm name#~Pending Return";
                        // AcceptChanges makes the new body the row's current value, so the edit no
                        // longer shows as a pending modification.
                        dt.AcceptChanges();
                    }
            
        }


        return dt;
    }

    // 28/07/2020 Get list of the client
    private DataSet GetListofclient(int AssYear, int rpttp)
    {
         // Makes a new GstFun for each call and returns its DataSet as it comes. Callers index
         // Tables[0] themselves.
         GstFun objfun = new GstFun();
         DataSet ds = null;
         ds = objfun.GetListofClientData(AssYear, rpttp);
         return ds;
    }

    // 28/07/2020 Get list of the client
    private DataSet GetListofclientWithAlpha(int AssYear, int rpttp, string alpha)
    {
        // Same pass-through as GetListofclient, with alpha forwarded as a third argument.
        GstFun objfun = new GstFun();
        DataSet ds = null;
        ds = objfun.GetListofClientDataWithAlpha(AssYear, rpttp, alpha);
        return ds;
    }

    // 28/07/2020 Get list of the client
    private DataSet GetListofclientAAdharVerified(int AssYear, int rpttp, string alpha)
    {
        // Forwards year, report type and alpha in that order to
        // GstFun.GetListofclientAAdharVerified.
        GstFun objfun = new GstFun();
        DataSet ds = null;
        ds = objfun.GetListofclientAAdharVerified(AssYear, rpttp, alpha);
        return ds;
    }

    

    // 29/03/2018 Get list of the client
    private DataSet GetListofclientWithAlpha9C(int AssYear, int rpttp, string alpha, int udinflag)
    {
        // Forwards udinflag as a fourth argument, after the year, report type and alpha.
        GstFun objfun = new GstFun();
        DataSet ds = null;
        ds = objfun.GetListofClientDataWithAlpha9C(AssYear, rpttp, alpha, udinflag);
        return ds;
    }

    // 26/11/2018 For Mail Reminder get list of client
    private DataSet GetListofclientMail(int AssYear, int rpttp, string alpha)
    {
        // Forwards the same three arguments as the alpha variant, but to the mail list query on
        // GstFun.
        GstFun objfun = new GstFun();
        DataSet ds = null;
        ds = objfun.GetListofClientDataMail(AssYear, rpttp, alpha);
        return ds;
    }
    
    #region Report
     // 28/07/2020 for print List of Client Turn Over
    private void print_ListofclientTurnover()
    {
        // Builds the client turnover RTF for the year in AssYear and returns it both through
        // Session and as the response body.
        string sRtf = "";
        GstPrintReport objreport = new GstPrintReport();

        // For Grouping Sort type wise  
        int setsorttype = Convert.ToInt16(Request.QueryString["sort1"]);

        // For print Withdrawn Client wise 
        int sWithdrawn = 1; 
        // cltype defaults to 1 when absent, and is passed to the printer as setcltype.
        if (Request.QueryString["cltype"] != null)
            sWithdrawn = Convert.ToInt16(Request.QueryString["cltype"]);

        // 22/02/2020 for turnover type 
        int turnovertype = 0;
        // turnovertype defaults to 0 and reaches the printer through setturnovertype.
        if (Request.QueryString["turnovertype"] != null)
            turnovertype = Convert.ToInt16(Request.QueryString["turnovertype"]);

        // for all data retrive
        int etype =1;
        // rsrflagT defaults to 1 and is passed to the print call as its last argument.
        if (Request.QueryString["rsrflagT"] != null)
            etype = Convert.ToInt16(Request.QueryString["rsrflagT"]);

        // Convert.ToInt16 of a missing key (a null string) gives 0, so a missing AssYear or sort1
        // becomes 0 rather than an error.
        int ayear = Convert.ToInt16(Request.QueryString["AssYear"]);
        
        // For get listofclient
        DataSet dataset1 = GetListofclient(ayear, 0); 

        // The list is always fetched with report type 0. The sort, cltype and turnover filters
        // reach only GstPrintReport, through the properties set before the print call.
        if (dataset1.Tables[0].Rows.Count > 0)
        {
            // Grouping Sort type wise  
            objreport.setsort = setsorttype;
            objreport.setturnovertype = turnovertype;
            objreport.setassyear = ayear;
            objreport.setcltype = sWithdrawn;
            // Server.MapPath resolves the WordReport folder next to this page, and the path to
            // clt.rtf in it goes to the printer with the data, the year and etype.
            sRtf = objreport.print_ListofClientTurnover(Server.MapPath(".\\WordReport") + "\\clt.rtf", dataset1, ayear, etype);
        }
        else
        {
            sRtf = "E01 There is no record available to print";
        }

        // Session keeps the file name and the RTF so that a later request can send them. The same
        // text is written now. Response.End ends the request, so nothing after it runs.
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sRtf;
        Response.Clear();
        Response.Write(sRtf);
        Response.End();

    }

    // 25/04/2015 for get time hr wise from remindByTime
    private string getTimeHr(int sendtime)
    {
        // sendtime / 60 is integer division, so 870 minutes gives "14" and 59 gives "0". The hour
        // comes back as a string, and callers convert it back to a number.
        string tHrtime = "";
        // retive Hr value and Min value
        string HrValue = Convert.ToString(sendtime / 60);
        if(HrValue.Contains("."))
            HrValue = HrValue.Split('.')[0].ToString();
        tHrtime = HrValue;
        return tHrtime;
    }

    // 25/04/2015 for Proper hh
    private string getProperhh(int hh)
    {
        // Pads single digits to two: 2 gives "02", while 12 stays "12".
        return (hh<10?("0" + hh.ToString()):hh.ToString());
    }

    // 25/04/2015 for get time MM wise from remindByTime
    private string getTimeMM(int sendtime, int hh)
    {
        // Minutes left after the whole hours. With sendtime 870 and hh 14, 870 - 840 = 30 gives
        // "30", and a remainder of 5 would give "05".
        int MinTime = (sendtime - (hh * 60));
        return (MinTime < 10 ? ("0" + MinTime.ToString()) : MinTime.ToString());
    }

    /// <summary>
    /// Reads the schedule row for the year, form, monthly/quarterly flag and period in the query
    /// string. It returns "hh:mm~pm~repeatday", or "~0~0" when there is no row.
    /// </summary>
    private string getScheduleMail()
    {
        // 27/03/2020 For retrieve financial year
        string sfinyr = "0";
        // assyear and formtype default to "0", and mflag defaults to 2.
        if (Request.QueryString["assyear"] != null)
            sfinyr = Request.QueryString["assyear"].ToString();
        int finyr = Convert.ToInt16(sfinyr);
        // 27/03/2020 For retrieve applicable form
        string sApplicableForm = "0";
        if (Request.QueryString["formtype"] != null)
            sApplicableForm = Request.QueryString["formtype"].ToString();

        // 27/03/2020 For monthwise  or quaterwise
        int mflag = 2;
        if (Request.QueryString["mflag"] != null)
            mflag = Convert.ToInt16(Request.QueryString["mflag"].ToString());

        // 27/03/2020 For get peridi id
        string speriodid = "";
        if (Request.QueryString["periodid"] != null)
            speriodid = Request.QueryString["periodid"].ToString();
        // Month ids "04" to "12" map to 8 to 16, and "01" to "03" map to 17 to 19, so the codes
        // run on from April. Quarter ids "1" to "4" map to themselves. "1" and "01" are different
        // ids. Any other value, empty included, leaves period 0. getPeriodFromQTR reverses this
        // map.
        int period = 0;
        if (speriodid == "01")
            period = 17;
        if (speriodid == "02")
            period = 18;
        if (speriodid == "03")
            period = 19;
        if (speriodid == "04")
            period = 8;
        if (speriodid == "05")
            period = 9;
        if (speriodid == "06")
            period = 10;
        if (speriodid == "07")
            period = 11;
        if (speriodid == "08")
            period = 12;
        if (speriodid == "09")
            period = 13;
        if (speriodid == "10")
            period = 14;
        if (speriodid == "11")
            period = 15;
        if (speriodid == "12")
            period = 16;
        if (speriodid == "1")
            period = 1;
        if (speriodid == "2")
            period = 2;
        if (speriodid == "3")
            period = 3;
        if (speriodid == "4")
            period = 4;

        EvraNia.Function.Function oFn = new EvraNia.Function.Function();
        // get details from msgsmail table
        Database myData = oFn.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS,0);
        // The same procedure both reads and deletes, and @qrytype picks the mode. The four key
        // parameters here match the ones DeleteScheduleMail sends.
        DbCommand commd = myData.GetStoredProcCommand("usp_Mst_getSchedulemailgst");

        // retrive data
        myData.AddInParameter(commd, "@qrytype", DbType.String, "selectbyid");
        myData.AddInParameter(commd, "@FinYear", DbType.Int16, finyr);
        myData.AddInParameter(commd, "@ApplicableForm", DbType.Int16, sApplicableForm);
        myData.AddInParameter(commd, "@mflag", DbType.Int16, mflag); 
        myData.AddInParameter(commd, "@period", DbType.Int16, period); 
        // The read runs ExecuteDataSet directly on the Database object. The delete goes through
        // dataConnSQLGST instead.
        DataSet ds = myData.ExecuteDataSet(commd);
        DataTable dt = ds.Tables[0];
        // Default reply when there is no row: empty time, pm flag 0, repeatday 0.
        string sRST = "~0~0";
        string shh = "";
        string spm = "0";
        int shour=0;
        if (dt.Rows.Count  != 0)
        {
            // Per the earlier comments, sendtime holds minutes from midnight. Example: 870 gives
            // hour 14 and minute 30, so the reply is "02:30~1~..." with pm flag 1. Hour 0 reads
            // as "12" with pm flag 0 and hour 12 as "12" with pm flag 1.
            shh = dt.Rows[0]["sendtime"].ToString();
            if (Convert.ToInt16(shh) < (60 * 12))
            {
                shour =Convert.ToInt16(getTimeHr(Convert.ToInt16(shh)));
                shh = getProperhh(shour == 0 ? 12 : shour) + ":" + getTimeMM(Convert.ToInt16(shh), shour);
                spm = "0";
            }
            else
            {
                shour = Convert.ToInt16(getTimeHr(Convert.ToInt16(shh)));
                shh = getProperhh(shour == 12 ? 12 : shour - 12) + ":" + getTimeMM(Convert.ToInt16(shh), shour);
                spm = "1";
            }
            // The fields are joined with tildes in the order time, pm flag, repeatday, the same
            // layout as the "~0~0" default.
            sRST = shh + "~" + spm + "~" + dt.Rows[0]["repeatday"].ToString();
        }
        return sRST;
    }
    // 04/01/2015 To delete Scheduled Day reminders 
    private string DeleteScheduleMail()
    {
        // Deletes the schedule entry under the same year, form, flag and period keys that
        // getScheduleMail reads, and returns the integer from ExecuteNonQuery as text.
        int doDl = 0;
        // 27/03/2020 For retrieve financial year
        string sfinyr = "0";
        if (Request.QueryString["assyear"] != null)
            sfinyr = Request.QueryString["assyear"].ToString();
        int finyr = Convert.ToInt16(sfinyr);
        // 27/03/2020 For retrieve applicable form
        string sApplicableForm = "0";
        if (Request.QueryString["formtype"] != null)
            sApplicableForm = Request.QueryString["formtype"].ToString();

        // 27/03/2020 For monthwise  or quaterwise
        int mflag = 2;
        if (Request.QueryString["mflag"] != null)
            mflag = Convert.ToInt16(Request.QueryString["mflag"].ToString());

        // 27/03/2020 For get peridi id
        string speriodid = "";
        if (Request.QueryString["periodid"] != null)
            speriodid = Request.QueryString["periodid"].ToString();
        // Same period map as in getScheduleMail, so a delete targets the key that a read with the
        // same query string would use.
        int period = 0;
        if (speriodid == "01")
            period = 17;
        if (speriodid == "02")
            period = 18;
        if (speriodid == "03")
            period = 19;
        if (speriodid == "04")
            period = 8;
        if (speriodid == "05")
            period = 9;
        if (speriodid == "06")
            period = 10;
        if (speriodid == "07")
            period = 11;
        if (speriodid == "08")
            period = 12;
        if (speriodid == "09")
            period = 13;
        if (speriodid == "10")
            period = 14;
        if (speriodid == "11")
            period = 15;
        if (speriodid == "12")
            period = 16;
        if (speriodid == "1")
            period = 1;
        if (speriodid == "2")
            period = 2;
        if (speriodid == "3")
            period = 3;
        if (speriodid == "4")
            period = 4;

        // delete msg mail source
        EvraNia.Function.Function oFn = new EvraNia.Function.Function();
        Database myData = oFn.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS,0);
        DbCommand commd = myData.GetStoredProcCommand("usp_Mst_getSchedulemailgst");

        // delete data
        myData.AddInParameter(commd, "@qrytype", DbType.String, "delete");
        myData.AddInParameter(commd, "@FinYear", DbType.Int16, finyr);
        myData.AddInParameter(commd, "@ApplicableForm", DbType.Int16, sApplicableForm);
        myData.AddInParameter(commd, "@mflag", DbType.Int16, mflag);
        myData.AddInParameter(commd, "@period", DbType.Int16, period);

        dataConnSQLGST datacon1 = new dataConnSQLGST();
        // Runs through dataConnSQLGST, using the QSYS software id rather than the myData object
        // the command was built from.
        doDl = datacon1.ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, commd);
        return doDl.ToString();
    }


    /// <summary>
    /// Lists the client groups for the Session user, or "0" when there is none, and for the user's
    /// association id.
    /// </summary>
    private DataTable getGroupList()
    {
        string sUserId = "0";
        if (Session["UserID"] != null)
            sUserId = Session["UserID"].ToString();

        EvraNia.Function.Function oFn = new EvraNia.Function.Function();
        Database myData = oFn.GetDatabaseConnection(sSoftwares.OfficeDB, 0);
        DbCommand cmd = myData.GetStoredProcCommand("UspRSelectParty");
        myData.AddInParameter(cmd, "@QryType", DbType.String, "SelectGroup");
        myData.AddInParameter(cmd, "@UserId", DbType.String, sUserId);
        myData.AddInParameter(cmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        DataSet ds = myData.ExecuteDataSet(cmd);
        DataTable dt = ds.Tables[0];
        // Copies each source row into a new all-string table. The spaced source columns (Group No,
        // Group Code, Group Name, No of Client) are renamed without spaces, and a serial number
        // starting at 1 is added. Three groups give srno "1", "2", "3".
        DataTable dt1 = new DataTable();
      
        dt1.Columns.Add("srno");
        dt1.Columns.Add("GRPNo");
        dt1.Columns.Add("GroupCode");
        dt1.Columns.Add("GroupName");
        dt1.Columns.Add("NoofClient");
        int srno = 0;
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            srno++;
            dt1.Rows.Add(new Object[]{srno.ToString(),dt.Rows[i]["Group No"].ToString(),
            dt.Rows[i]["Group Code"].ToString(),dt.Rows[i]["Group Name"].ToString(),
            dt.Rows[i]["No of Client"].ToString()});
            

        }

        return dt1;


    }

    //21/04/2019 For print Return Filed Status
    private void print_ReturnFiledStatus()
    {
        // Builds the return-filed status RTF. It reads the filters, composes the heading in
        // sWhoseFiling and picks the query by form type. It then calls one of four printer
        // methods, chosen by group-wise layout and by whether the form is 10.
        string sRtf = "";
        GstPrintReport objreport = new GstPrintReport();
        // For Grouping Sort type wise  
        int setsorttype = Convert.ToInt16(Request.QueryString["sort1"]);

        // for all data retrive
        int twhich = Convert.ToInt16(Request.QueryString["selectRP"]);

        //  for filing date wise 
        int ayear = Convert.ToInt16(Request.QueryString["AssYear"]);

        
        // For Grouping alpha wise
        string alpha = "";
        // alpha stays empty when absent, and goes unchanged to both queries.
        if (Request.QueryString["alpha"] != null)
            alpha = Request.QueryString["alpha"].ToString();


        #region
        // rpttype becomes 3 to 6 when either sort1 or selectRP holds that value. The checks run in
        // ascending order, so the later match wins: sort1 3 with selectRP 5 gives 5. Any other
        // pair leaves 0.
        int rpttype = 0;
        if (setsorttype == 3 || twhich == 3)
            rpttype = 3;
        if (setsorttype == 4 || twhich == 4)
            rpttype = 4;

        if (setsorttype == 5 || twhich == 5)
            rpttype = 5;
        if (setsorttype == 6 || twhich == 6)  
            rpttype = 6;
        #endregion


        // For Monthwise or Quarterwise
        int Trunoverflag = 0;
        // Trunoverflag 1 or 2 adds a monthly or quarterly line to the heading. Trunoverflag9cr 1
        // or 2 adds a turnover band line. Both values also go to the query.
        if (Request.QueryString["Trunoverflag"] != null)
            Trunoverflag = Convert.ToInt16(Request.QueryString["Trunoverflag"].ToString());

        int Trunoverflag9c = 0;
        if (Request.QueryString["Trunoverflag9cr"] != null)
            Trunoverflag9c = Convert.ToInt16(Request.QueryString["Trunoverflag9cr"].ToString());

        string datefrom = "";
        if (Request.QueryString["datefrom"] != null)
            datefrom = Request.QueryString["datefrom"].ToString();

        string dateto = "";
        if (Request.QueryString["dateto"] != null)
            dateto = Request.QueryString["dateto"].ToString();

        string formtype = "0";
        if (Request.QueryString["formtype"] != null)
            formtype = Request.QueryString["formtype"].ToString();

        string sWhoseFiling = "";
        // The date clause is added only when both dates are non-blank. A single date leaves the
        // heading empty at this point.
        if (datefrom.Trim() != "" && dateto.Trim() != "")
            sWhoseFiling = "Between date from " + datefrom + " and " + dateto;
        
        // 22/01/2018 Get form type loose
        string sforml = "";
        // Form codes 1 to 13 map to return labels. For codes 5 and 9 the label depends on the
        // year: after 2018 they read CMP-08 and GSTR-4X. An unmapped code gives an empty label,
        // and the heading then ends with " ()".
        if(formtype.Trim()!="0")
        {
            sforml = "";
            if (formtype == "1")
                sforml = "GSTR-1";
            if (formtype == "2")
                sforml = "GSTR-2";
            if (formtype == "3")
                sforml = "GSTR-3";
            if (formtype == "4")
                sforml = "GSTR-3B";
            if (formtype == "5")
            {
                if (ayear > 2018)
                    sforml = "CMP-08";
                else
                    sforml = "GSTR-4";
            }
            if (formtype == "6")
                sforml = "GSTR-7";
            if (formtype == "7")
                sforml = "GSTR-8";
            if (formtype == "8")
                sforml = "GSTR-9";
            if (formtype == "9")
            {
                if (ayear > 2018)
                    sforml = "GSTR-4X";
                else
                    sforml = "GSTR-9A";
            }
            if (formtype == "10")
                sforml = "GSTR-9C";
            if (formtype == "11")
                sforml = "GSTR-10";
            if (formtype == "12")
                sforml = "IFF";
            if (formtype == "13")
                sforml = "GSTR-6";

            sWhoseFiling = sWhoseFiling + " (" + sforml + ")";
        }

        // 22/02/2020 get period
        string speriodid = "";
        if (Request.QueryString["periodid"] != null)
            speriodid = Request.QueryString["periodid"].ToString();
        // Same period map as in getScheduleMail. A month id with form 5 maps to 8 to 19, codes
        // that get_periodQtr has no label for.
        int period = 0;
        if (speriodid == "01")
            period = 17;
        if (speriodid == "02")
            period = 18;
        if (speriodid == "03")
            period = 19;
        if (speriodid == "04")
            period = 8;
        if (speriodid == "05")
            period = 9;
        if (speriodid == "06")
            period = 10;
        if (speriodid == "07")
            period = 11;
        if (speriodid == "08")
            period = 12;
        if (speriodid == "09")
            period = 13;
        if (speriodid == "10")
            period = 14;
        if (speriodid == "11")
            period = 15;
        if (speriodid == "12")
            period = 16;
        if (speriodid == "1")
            period = 1;
        if (speriodid == "2")
            period = 2;
        if (speriodid == "3")
            period = 3;
        if (speriodid == "4")
            period = 4;
        // A period line is added only for a non-blank id other than "0". Forms 5 and 12 use the
        // quarter wording: "2" maps to 2 and reads "For the period (July-September)". Other forms
        // use the month name: "04" reads "For the month of April", and a quarter id such as "2"
        // finds no month name.
        if (speriodid.Trim() != "" && speriodid.Trim()!="0")
            if (formtype != "5" && formtype != "12")
                sWhoseFiling = sWhoseFiling +  System.Environment.NewLine + " For the month of " + getMonthshort(speriodid);
            else
                sWhoseFiling = sWhoseFiling + System.Environment.NewLine + " For the period (" + get_periodQtr(period) + ")";

        // Each matching flag adds its own line, so monthly filing and a turnover band can both
        // appear.
        if (Trunoverflag == 1)
            sWhoseFiling = sWhoseFiling + System.Environment.NewLine + " (monthly filing)";
        if (Trunoverflag == 2)
            sWhoseFiling = sWhoseFiling + System.Environment.NewLine + " (quarterly filing)";

        if (Trunoverflag9c == 1)
            sWhoseFiling = sWhoseFiling + System.Environment.NewLine + " (Less than 2 crore)";
        if (Trunoverflag9c == 2)
            sWhoseFiling = sWhoseFiling + System.Environment.NewLine + " (More than 2 crore)";
        
        #region  for filter client wise
        // 22/11/2017 This is for get Reg type  1 Reg ,2 Enrol ,3 TDS,4 TCS 
        string RegType = "1";
        // RegType defaults to "1" and is parsed to a number for the general query.
        if (Request.QueryString["RegType"] != null)
            RegType = Request.QueryString["RegType"].ToString();

        // 23/11/2017 For Filter client group wise
        string GRPNo = "";
        if (Request.QueryString["GRPNo"] != null)
            GRPNo = Request.QueryString["GRPNo"].ToString();

        // 25/08/2018 If 1 then show userip systemmame for print otherwise only blank
        string printuserid = "0";
        // Any printuserid other than "0" turns on the user and system-ip line in the print.
        if (Request.QueryString["printuserid"] != null)
            printuserid = Request.QueryString["printuserid"].ToString();

        #endregion
        DataSet result3 =null;
        // 02/10/2018 for GSTR-10 cancel report
        if (formtype == "11")
        {
            // Form 11 has its own query with the year fixed at 2017, and it takes no date, period,
            // turnover or RegType filters. Every other form uses the general query.
            result3 = GetRetunrFiledStatusReportGSTR10(2017, rpttype, alpha, GRPNo, "0");
        }
        else
        {
            // formtype and RegType are parsed here, so a non-numeric value throws before any query
            // runs.
            result3 = GetRetunrFiledStatusReport(ayear, rpttype, Convert.ToInt16(formtype), datefrom, dateto, period, alpha, GRPNo, Trunoverflag, "0", Convert.ToInt16(RegType), Trunoverflag9c);
        }
      
        // Only the row count of the first table decides between printing and the E01 message.
        if (result3.Tables[0].Rows.Count > 0)
        {
            // Grouping Sort type wise  
            objreport.setsort = setsorttype;
            // Report type 7 is always sent for this report, whatever the sort.
            objreport.setrpttype = 7;
            // A missing or empty periodid is taken as 0.
            objreport.setperidflag = Convert.ToInt16(speriodid == "" ? "0" : speriodid);
            if (formtype == "11")
                objreport.setgsrt10flag = 1;

            // 22/11/2017 For Groupwise or ClientWise
            if (setsorttype == 5 || setsorttype==6 || twhich == 5 || twhich == 6)
            {
                // The group-wise layout is used when sort1 or selectRP is 5 or 6, the same values
                // that set rpttype to 5 or 6 above.
                objreport.setprintGroupwise = true;
                if (printuserid == "0")
                    objreport.printUserSystemip = false;
                else
                    objreport.printUserSystemip = true;
                // Form 10 has its own 9C layout in both the group-wise and the client-wise branch.
                if (formtype == "10")
                {
                    sRtf = objreport.print_ReturnFiledStatusGroupWise9C(Server.MapPath(".\\WordReport") + "\\clt.rtf", result3, ayear, sWhoseFiling);
                }
                else
                {
                    sRtf = objreport.print_ReturnFiledStatusGroupWise(Server.MapPath(".\\WordReport") + "\\clt.rtf", result3, ayear, sWhoseFiling); 
                }
               
            }
            else
            {
                if (printuserid == "0")
                    objreport.printUserSystemip = false;
                else
                    objreport.printUserSystemip = true;
                objreport.setprintGroupwise = false;
                if (formtype == "10")
                {
                    sRtf = objreport.print_ReturnFiledStatus9C(Server.MapPath(".\\WordReport") + "\\clt.rtf", result3, ayear, sWhoseFiling);
                }
                else
                {
                    sRtf = objreport.print_ReturnFiledStatus(Server.MapPath(".\\WordReport") + "\\clt.rtf", result3, ayear, sWhoseFiling);
                }
               
            }

        }
        else
        {
            sRtf = "E01 There is no record available to print";
        }


        // Same hand-off as the other reports: Session gets the name and the text, then the
        // response is replaced and ended.
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sRtf;
        Response.Clear();
        Response.Write(sRtf);
        Response.End();

    }
    // 26/11/2018 For mail send current date return details
    private void Mail_ReturnFiledCurrentDate()
    {
        // Runs the filed-status report with fixed filters: today's filings, rpttype 4, all forms,
        // no period, group or alpha, and the client-wise layout. Only AssYear comes from the query
        // string.
        string sRtf = "";
        GstPrintReport objreport = new GstPrintReport();
        // For Grouping Sort type wise
        int setsorttype = 0;

        //  for filing date wise 
        int ayear = Convert.ToInt16(Request.QueryString["AssYear"]);

        // For Grouping alpha wise
        string alpha = "";

        int rpttype = 4;

        // For Monthwise or Quarterwise
        int Trunoverflag = 0;

        int Trunoverflag9c = 0;

        // dd-MMM-yyyy in the invariant culture gives English month abbreviations whatever the
        // server culture. Adding " 23:59:59" makes the range cover the whole current day.
        string datefrom = DateTime.Now.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);

        string dateto =  datefrom + " 23:59:59";

        string formtype = "0";


        string sWhoseFiling = "";
        // Both dates are always set here, so the heading always carries the date range.
        if (datefrom.Trim() != "" && dateto.Trim() != "")
            sWhoseFiling = "Between date from " + datefrom + " and " + dateto;


        // 22/02/2020 get period
        string speriodid = "0";

        int period = 0;
        

        #region  for filter client wise
        // 22/11/2017 This is for get Reg type  1 Reg ,2 Enrol ,3 TDS,4 TCS 
        string RegType = "1";

        // 23/11/2017 For Filter client group wise
        string GRPNo = "";
        
        // 25/08/2018 If 1 then show userip systemmame for print otherwise only blank
        string printuserid =  "0";
       

        #endregion
        DataSet result3 = null;
        
            // formtype "0" and RegType "1" parse to 0 and 1, and each Trunoverflag is 0.
            result3 = GetRetunrFiledStatusReport(ayear, rpttype, Convert.ToInt16(formtype), datefrom, dateto, period, alpha, GRPNo, Trunoverflag, "0", Convert.ToInt16(RegType), Trunoverflag9c);
       

        if (result3.Tables[0].Rows.Count > 0)
        {
            // Grouping Sort type wise  
            objreport.setsort = setsorttype;
            objreport.setrpttype = 7;
            // speriodid is fixed at "0", so the period flag is 0.
            objreport.setperidflag = Convert.ToInt16(speriodid);
            


            // printuserid is fixed at "0", so the user and system-ip line is always off in this
            // report.
            if (printuserid == "0")
                objreport.printUserSystemip = false;
            else
                objreport.printUserSystemip = true;
            objreport.setprintGroupwise = false;
           
                sRtf = objreport.print_ReturnFiledStatus(Server.MapPath(".\\WordReport") + "\\clt.rtf", result3, ayear, sWhoseFiling);
        }
        else
        {
            sRtf = "E01 There is no record available to print";
        }


        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sRtf;
        Response.Clear();
        Response.Write(sRtf);
        Response.End();

    }
    // 31/01/2018 for close RTF
    private void CloseRTF(string sFilename, string retval)
    {
        // Sends retval as a plain-text download named sFilename. The header has to be added before
        // Flush, because flushing sends the headers and ASP.NET rejects headers added after that.
        Response.Clear();
        Response.ContentType = "text/plain";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + sFilename + "\"");
        Response.Flush();
        Response.Write(retval);
        Response.End();
    }

    // 31/01/2018 Get Month short
    private string getMonthshort(string sMonth)
    {
        string monthshort = "";
        // Maps only the two-digit ids "01" to "12" to full English month names. Any other input,
        // including "1" to "4" or "0", returns an empty string. ToLower leaves these digit strings
        // unchanged.
        if (sMonth.ToLower() == "01".ToLower())
            monthshort = "January";
        if (sMonth.ToLower() == "02".ToLower())
            monthshort = "February";
        if (sMonth.ToLower() == "03".ToLower())
            monthshort = "March";
        if (sMonth.ToLower() == "04".ToLower())
            monthshort = "April";
        if (sMonth.ToLower() == "05".ToLower())
            monthshort = "May";
        if (sMonth.ToLower() == "06".ToLower())
            monthshort = "June";
        if (sMonth.ToLower() == "07".ToLower())
            monthshort = "July";
        if (sMonth.ToLower() == "08".ToLower())
            monthshort = "August";
        if (sMonth.ToLower() == "09".ToLower())
            monthshort = "September";
        if (sMonth.ToLower() == "10".ToLower())
            monthshort = "October";
        if (sMonth.ToLower() == "11".ToLower())
            monthshort = "November";
        if (sMonth.ToLower() == "12".ToLower())
            monthshort = "December";
        return monthshort;
    }

    // 13/11/2018
    private string getPeriodFromQTR(int qtr)
    {
        // Reverses the period map: 17 returns "01", 8 returns "04" and 1 returns "1". Codes 5 to 7
        // and any other value return an empty string.
        string sperioid = "";
        if (qtr == 17)
            sperioid = "01";
        if (qtr == 18)
            sperioid = "02";
        if (qtr == 19)
            sperioid = "03";
        if (qtr == 8)
            sperioid = "04";
        if (qtr == 9)
            sperioid = "05";
        if (qtr == 10)
            sperioid = "06";
        if (qtr == 11)
            sperioid = "07";
        if (qtr == 12)
            sperioid = "08";
        if (qtr == 13)
            sperioid = "09";
        if (qtr == 14)
            sperioid = "10";
        if (qtr == 15)
            sperioid = "11";
        if (qtr == 16)
            sperioid = "12";
        if (qtr == 1)
            sperioid = "1";
        if (qtr == 2)
            sperioid = "2";
        if (qtr == 3)
            sperioid = "3";
        if (qtr == 4)
            sperioid = "4";
        return sperioid;
    }

    // 12/10/2018 print return status for all form types
    private void print_ReturnStatusAll(string formtype, string periodid)
    {
        // Gathers return status for several forms and periods into one DataSet, with one table per
        // form, and prints them together.
        GstPrintReport objreport = new GstPrintReport();
        // Ds collects one table per form. ds gathers one form's rows across its periods and is
        // reset after each form.
        DataSet Ds = new DataSet();
        DataSet Dstemp = null;
        DataTable ds = null;

        string sRtf = "";

        // sort1 values 3, 4 and 5 set the same rpttype. selectRP is not read in this report.
        int setsorttype = Convert.ToInt16(Request.QueryString["sort1"]);
        int ayear = Convert.ToInt16(Request.QueryString["AssYear"]);

        string alpha = "";
        if (Request.QueryString["alpha"] != null)
            alpha = Request.QueryString["alpha"].ToString();

        // 06/02/2018 for grouped wise
        int rpttype = 0;
        if (setsorttype == 3)
            rpttype = 3;
        if (setsorttype == 4)
            rpttype = 4;
        if (setsorttype == 5)
            rpttype = 5;

        // 07/02/2018 for with udin or non udin for no sale case
        string udinflag = "0";
        // The mflag query value is passed on as the udin flag in this report.
        if (Request.QueryString["mflag"] != null)
            udinflag = Request.QueryString["mflag"].ToString();

        int Trunoverflag = 0;
        if (Request.QueryString["Trunoverflag"] != null)
            Trunoverflag = Convert.ToInt16(Request.QueryString["Trunoverflag"].ToString());

        if (Request.QueryString["Trunoverflag9cr"] != null)
            Convert.ToInt16(Request.QueryString["Trunoverflag9cr"].ToString());

        string datefrom = "";
        if (Request.QueryString["datefrom"] != null)
            datefrom = Request.QueryString["datefrom"].ToString();

        string dateto = "";
        if (Request.QueryString["dateto"] != null)
            dateto = Request.QueryString["dateto"].ToString();

        string RegType = "";
        if (Request.QueryString["RegType"] != null)
            RegType = Request.QueryString["RegType"].ToString();

        string GRPNo = "";
        if (Request.QueryString["GRPNo"] != null)
            GRPNo = Request.QueryString["GRPNo"].ToString();

        int period = 0;
        // 12/10/2018 periods and form types to report
        int[] listotformtype = { 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 };
        if (ayear == 2017)
            listotformtype = new int[9] { 11, 12, 13, 14, 15, 16, 17, 18, 19 };
        // The forms default to 1, 4, 5, 8, 9, 10 and 13. From 2018 they become 1, 4, 5, 6, 7 and
        // 13. RegType 2 and 3 then replace the list with their own sets.
        int[] listotformtype1 = { 1, 4, 5, 8, 9, 10, 13 };
        //  GSTR-7 (cash) added for 2018-19
        if (ayear >= 2018)
            listotformtype1 = new int[6] { 1, 4, 5, 6, 7, 13};

        if (RegType == "2")
            listotformtype1 = new int[4] { 1, 4,8,10 };
        else
            if (RegType == "3")
            listotformtype1 = new int[2] { 5,9 };

        // For RegType 3 the period list switches to quarter codes: 2 to 4 in 2017 and 1 to 4 in
        // later years.
        if (RegType == "3")
        {
            // for tds
            if (ayear == 2017)
                listotformtype = new int[3] { 2, 3, 4 };
            else
                listotformtype = new int[4] { 1, 2, 3, 4 };
        }

        // quarters for quarterly return
        int[] listofquarter = { 1, 2, 3, 4 };
        if (ayear == 2017)
            listofquarter = new int[3] { 2, 3, 4 };
        else
            listofquarter = new int[4] { 1, 2, 3, 4 };
        
        // A specific formtype narrows the forms to that single code. Convert.ToInt16 throws if
        // formtype is not numeric.
        if (formtype != "0")
            listotformtype1 = new int[1] { Convert.ToInt16(formtype) };


        if (Convert.ToInt16(formtype) == 6 || Convert.ToInt16(formtype) == 7) //update for cash period
            if (ayear == 2018)
            {
                listotformtype = new int[6] { 14, 15, 16, 17, 18, 19 };
            }

        if (Convert.ToInt16(formtype) == 8 || Convert.ToInt16(formtype) == 9) // update for GSTR 9 and 9A period
        {
            // Forms 8 and 9 use the single period code 5.
            listotformtype = new int[1] { 5 };
        }
       
        // 16/04/2019 For stroing periodid 
        if (periodid != "0")
        {
            // A given periodid replaces the whole period list with its single mapped code, and an
            // unrecognised id gives the list { 0 }. The per-form replacements in the loop still
            // win, for forms 8 to 10 and for forms 6 and 7 in 2018.
            if (periodid == "01")
                period = 17;
            if (periodid == "02")
                period = 18;
            if (periodid == "03")
                period = 19;
            if (periodid == "04")
                period = 8;
            if (periodid == "05")
                period = 9;
            if (periodid == "06")
                period = 10;
            if (periodid == "07")
                period = 11;
            if (periodid == "08")
                period = 12;
            if (periodid == "09")
                period = 13;
            if (periodid == "10")
                period = 14;
            if (periodid == "11")
                period = 15;
            if (periodid == "12")
                period = 16;
            if (periodid == "1")
                period = 1;
            if (periodid == "2")
                period = 2;
            if (periodid == "3")
                period = 3;
            if (periodid == "4")
                period = 4;
            listotformtype = new int[1] { period };

        }



        string sdatenewperiod = "";
        // The period list as it stands after the query-string rules, restored for each form.
        int[] listotformtypeBase = listotformtype;
        foreach (int f in listotformtype1)
        {
            // A replacement made inside this loop applies only to the current form.
            listotformtype = listotformtypeBase;
            if (f == 6 || f == 7)
                if (ayear == 2018)
                {
                    listotformtype = new int[6] { 14, 15, 16, 17, 18, 19 };
                } 
            if (f == 8 || f == 9 || f == 10) // update for GSTR 9 9A and 9C period
            {
                listotformtype = new int[1] { 5 };
            }

            // Form 5 walks the quarter list, and every other form walks the period list.
            if (f != 5)
                foreach (int i in listotformtype)
                {
                    

                    // The period key is the reversed id followed by the year. Code 8 gives "04"
                    // plus the year, quarter 2 gives "2" plus the year, and code 5 gives the year
                    // alone.
                    sdatenewperiod =  getPeriodFromQTR(i) + ayear.ToString();
                    Dstemp = GetRetunrStatusReport(ayear, rpttype, f, datefrom, dateto, sdatenewperiod, alpha, udinflag, i, GRPNo, Trunoverflag);
                    DataTable dsdata = Dstemp.Tables[0];
                    // Qtr and formtype are added and filled on every row so that rows keep their
                    // period and form after merging. Columns added without a type hold strings, so
                    // the integers are stored as text.
                    dsdata.Columns.Add("Qtr");
                    dsdata.Columns.Add("formtype");
                    for (int j = 0; j < dsdata.Rows.Count; j++)
                    {
                        dsdata.Rows[j]["Qtr"] = i;
                        dsdata.Rows[j]["formtype"] = f;
                    }
                    dsdata.AcceptChanges();
                    // The first table fetched for a form becomes ds itself, and later ones are
                    // merged in. Merge matches rows on a primary key if there is one and otherwise
                    // appends them.
                    if (ds == null)
                        ds = dsdata;
                    else
                        ds.Merge(dsdata);

                }
            else
                foreach (int i in listofquarter)
                {
                    // Same tagging and merging as the period loop, with the quarter number stored
                    // as Qtr.
                    sdatenewperiod = getPeriodFromQTR(i) + ayear.ToString();
                    Dstemp = GetRetunrStatusReport(ayear, rpttype, f, datefrom, dateto, sdatenewperiod, alpha, udinflag, i, GRPNo, Trunoverflag);
                    DataTable dsdata = Dstemp.Tables[0];
                    dsdata.Columns.Add("Qtr");
                    dsdata.Columns.Add("formtype");
                    for (int j = 0; j < dsdata.Rows.Count; j++)
                    {
                        dsdata.Rows[j]["Qtr"] = i;
                        dsdata.Rows[j]["formtype"] = f;
                    }
                    dsdata.AcceptChanges();
                    if (ds == null)
                        ds = dsdata;
                    else
                        ds.Merge(dsdata);
                }
                
            // The table name labels the form for the printer. After 2018, codes 5 and 9 are
            // relabelled again. Codes with no case here keep the fetched table's own name.
            if (f == 1)
                ds.TableName = "GSTR-1";
            if (f == 2)
                ds.TableName = "GSTR-2";
            if (f == 3)
                ds.TableName = "GSTR-3";
            if (f == 4)
                ds.TableName = "GSTR-3B";
            if (f == 5)
                if (ayear > 2018)
                    ds.TableName = "CMP-08";
                else
                    ds.TableName = "GSTR-4";
            if (f == 6)
                ds.TableName = "GSTR-7";
            if (f==7)
                ds.TableName  = "GSTR-8";
            if (f == 8)
                ds.TableName = "GSTR-9";
            if (f == 9)
                if (ayear > 2018)
                    ds.TableName = "GSTR-4X";
                else
                    ds.TableName = "GSTR-9A";
            if (f == 10)
                ds.TableName = "GSTR-9C";
            if (f == 13)
                ds.TableName = "GSTR-6";
            // A DataTable can belong to only one DataSet, and ds still belongs to the set it was
            // fetched in, so a copy is added. Clearing ds makes the next form start with a fresh
            // table.
            Ds.Tables.Add(ds.Copy());
            ds = null;
        }
        string sWhoseFiling = "";

        // Only the row count of the first form's table decides whether the report prints.
        if (Ds.Tables[0].Rows.Count > 0)
        {

            // Grouping Sort type wise  
            objreport.setsort = setsorttype;
            objreport.setrpttype = 9;
            // setperidflag takes the numeric value of the raw id, so "04" becomes 4 and "1"
            // becomes 1.
            objreport.setperidflag = Convert.ToInt16(periodid);


            // 10/05/2018 for Groupwise or ClientWise
            if (setsorttype == 4 || setsorttype == 5)
            {
                // The group-wise layout is used when sort1 is 4 or 5, with setprintGroupwise set
                // to match.
                objreport.setprintGroupwise = true;
                sRtf = objreport.print_ReptunStatusAllGroupWise(Server.MapPath(".\\WordReport") + "\\clt.rtf", Ds, ayear, sWhoseFiling);
            }
            else
            {
                objreport.setprintGroupwise = false;
                sRtf = objreport.print_ReptunStatusAll(Server.MapPath(".\\WordReport") + "\\clt.rtf", Ds, ayear, sWhoseFiling);
            }

        }
        else
        {
            sRtf = "E01 There is no record available to print";
        }


        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sRtf;
        Response.Clear();
        Response.Write(sRtf);
        Response.End();


    }

    // 13/11/2018 For checking whether any return status table has rows
    private bool check_ReturnStatusData(DataSet Ds)
    {

        // True when any of the first three tables has rows. Tables past index 2 are not looked at,
        // and a set with no tables throws on Tables[0].
        bool doset = false;
        if (Ds.Tables[0].Rows.Count > 0)
            doset = true;
        if (doset == false && Ds.Tables.Count > 1)
            if (Ds.Tables[1].Rows.Count > 0)
                doset = true;

        if (doset == false && Ds.Tables.Count > 2)
            if (Ds.Tables[2].Rows.Count > 0)
                doset = true;
        return doset;
    }
    /// <summary>
    /// // 06/02/2018 for return filed status report with multiple formtype
    /// </summary>
    private void print_ReturnStatus()
    {
        // The single-form, single-period variant. It builds a heading with the form label and the
        // period, runs one return-status query, and prints client-wise or group-wise.
        DataSet result2 = new DataSet();
        string sRtf = "";
        GstPrintReport objreport = new GstPrintReport();
        // For Grouping Sort type wise  
        int setsorttype = Convert.ToInt16(Request.QueryString["sort1"]);
        int ayear = Convert.ToInt16(Request.QueryString["AssYear"]);

        // For Grouping alpha wise
        string alpha = "";
        if (Request.QueryString["alpha"] != null)
            alpha = Request.QueryString["alpha"].ToString();

        #region
        int rpttype = 0;
        // sort1 values 3, 4 and 5 give the matching rpttype, and anything else gives 0.
        if (setsorttype == 3)
            rpttype = 3;
        if (setsorttype == 4)
            rpttype = 4;
        if (setsorttype == 5)
            rpttype = 5;
        #endregion

        // 07/02/2018 for with udin or non udin for no sale case
        string udinflag = "0";
        if (Request.QueryString["mflag"] != null)
            udinflag = Request.QueryString["mflag"].ToString();
            

        // For Date range wise
        string datefrom = "";
        // The date range stays empty in this report, because no query value sets it.
        string dateto = "";


        // 06/02/2018 capture for formtype
        string formtype = "0";
        if (Request.QueryString["formtype"] != null)
            formtype = Request.QueryString["formtype"].ToString();

        // 06/02/2018 Get form type loose
        string sforml = "";
        // Same label map as in the filed-status report, except that codes 11 and 12 have no label
        // here.
        if (formtype.Trim() != "0")
        {
            sforml = "";
            if (formtype == "1")
                sforml = "GSTR-1";
            if (formtype == "2")
                sforml = "GSTR-2";
            if (formtype == "3")
                sforml = "GSTR-3";
            if (formtype == "4")
                sforml = "GSTR-3B";
            if (formtype == "5")
            {
                if (ayear > 2018)
                    sforml = "CMP-08";
                else
                    sforml = "GSTR-4";
            }
            if (formtype == "6")
                sforml = "GSTR-7";
            if (formtype == "7")
                sforml = "GSTR-8";
            if (formtype == "8")
                sforml = "GSTR-9";
            if (formtype == "9")
            {
                if (ayear > 2018)
                    sforml = "GSTR-4X";
                else
                    sforml = "GSTR-9A";
            }
            if (formtype == "10")
                sforml = "GSTR-9C";
            if (formtype == "13")
                sforml = "GSTR-6";
        }
        // 22/02/2020 get period
        string speriodid = "";
        if (Request.QueryString["periodid"] != null)
            speriodid = Request.QueryString["periodid"].ToString();
        int period = 0;
        // Same period map as in getScheduleMail.
        if (speriodid == "01")
            period = 17;
        if (speriodid == "02")
            period = 18;
        if (speriodid == "03")
            period = 19;
        if (speriodid == "04")
            period = 8;
        if (speriodid == "05")
            period = 9;
        if (speriodid == "06")
            period = 10;
        if (speriodid == "07")
            period = 11;
        if (speriodid == "08")
            period = 12;
        if (speriodid == "09")
            period = 13;
        if (speriodid == "10")
            period = 14;
        if (speriodid == "11")
            period = 15;
        if (speriodid == "12")
            period = 16;
        if (speriodid == "1")
            period = 1;
        if (speriodid == "2")
            period = 2;
        if (speriodid == "3")
            period = 3;
        if (speriodid == "4")
            period = 4;

        // The period key is the raw id followed by the year, so "04" becomes "04" plus the year.
        // An empty id leaves only the year.
        string speridNew = speriodid + ayear.ToString();

        string sWhoseFiling = "";
        // This heading has no date clause. The else belongs to the inner if (formtype != "5"), so
        // a non-blank id reads as a quarter for form 5 and as a month for any other form. An id of
        // "0" passes the blank check and gets an empty month name.
        if (formtype.Trim() != "0")
            sWhoseFiling =  " (" + sforml + ")";
        if (speriodid.Trim() != "")
            if (formtype != "5") 
            sWhoseFiling = sWhoseFiling +  System.Environment.NewLine + " For the month of " + getMonthshort(speriodid);
        else
                sWhoseFiling = sWhoseFiling +  System.Environment.NewLine + " For the period (" + get_periodQtr(period) + ")";

        // 16/04/2019 For checking monthwise and quarterwise flag
        int Trunoverflag = 0;
        if (Request.QueryString["Trunoverflag"] != null)
            Trunoverflag = Convert.ToInt16(Request.QueryString["Trunoverflag"].ToString());

        string GRPNo = "";
        if (Request.QueryString["GRPNo"] != null)
            GRPNo = Request.QueryString["GRPNo"].ToString();


        // 06/02/2018 for get return status
        result2 = GetRetunrStatusReport(ayear, rpttype, Convert.ToInt16(formtype), datefrom, dateto,
            speridNew, alpha, udinflag, period, GRPNo, Trunoverflag);


        // Only the row count of the first table decides between printing and the E01 message.
        if (result2.Tables[0].Rows.Count > 0)
        {
            // Grouping Sort type wise  
            objreport.setsort = setsorttype;
            objreport.setrpttype = 9;
            // Report type 9 and the numeric period id go to the printer, the same as in the
            // all-forms report.
            objreport.setperidflag = Convert.ToInt16(speriodid == "" ? "0" : speriodid);


            // 10/05/2018 for Groupwise or ClientWise
            if (setsorttype == 4 || setsorttype == 5)
            {
                objreport.setprintGroupwise = true;
                sRtf = objreport.print_ReptunStatusGroupWise(Server.MapPath(".\\WordReport") + "\\clt.rtf", result2, ayear, sWhoseFiling);
            }
            else
            {
                objreport.setprintGroupwise = false;
                sRtf = objreport.print_ReptunStatus(Server.MapPath(".\\WordReport") + "\\clt.rtf", result2, ayear, sWhoseFiling);
            }

        }
        else
        {
            sRtf = "E01 There is no record available to print";
        }


        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sRtf;
        Response.Clear();
        Response.Write(sRtf);
        Response.End();


    }
     // 16/04/2019 for lable text
    private string get_periodQtr(int quarter)
    {
        // Quarter 1 is April-June through quarter 4, January-March. Any other code, month codes 8
        // to 19 included, returns an empty string.
        string sQtr = "";
        if (quarter == 1)
            sQtr = "April-June";
        if (quarter == 2)
            sQtr = "July-September";
        if (quarter == 3)
            sQtr = "October-December";
        if (quarter == 4)
            sQtr = "January-March";
        return sQtr;
    }
    #endregion



}
