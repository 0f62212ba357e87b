/*
 * Wraps a family of stored procedures in one class, GstFun, which loads client profiles,
 * return-filing status reports, invoice and rate-wise listings, state and commissionerate lookups,
 * and a few update actions, each for a given assessment year. Most public methods follow the same
 * path. They open a Database through Function.GetDatabaseConnection, build a stored-procedure
 * command, bind fixed and caller-supplied parameters, fill a DataSet through dataConnSQLGST, and
 * rename the first result tables so callers can find them by name. Report methods read the
 * signed-in user from the ASP.NET session, so they must run inside an HTTP request.
 * GetPinfoDataWithOption is the one long path: it merges ten procedure result sets with client,
 * address, bank and deductor data into a fourteen-table DataSet. The state and commissionerate
 * lookups load their master tables once per instance and keep them.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Linq;
using EvraNia.Function;
using GSTRJson;
using Newtonsoft.Json;
using System.Web;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Globalization;
using EvraNia.CommFunctions;



/// <summary>
/// Methods open their own Database object on each call, so a GstFun holds no open connection. The
/// only values it fills and keeps between calls are the two cached lookup tables declared below.
/// </summary>
public class GstFun
{
    EvraNia.CommFunctions.dataConnSQL dcn;
    /// <summary>
    /// Holds the whole tblStateMaster table from the office database. It stays null until
    /// GetGSTStateCode, GetGSTStateName or GetStateCodeByGSTCode first needs it, and those three
    /// methods then share it for the life of the instance.
    /// </summary>
    System.Data.DataTable _dtState = null;
    /// <summary>
    /// Holds tbl_gst_Commissionerate, loaded by the first GetCommissionerateName call from the
    /// database for that call's AssYear. Later calls on the same instance reuse this table whatever
    /// AssYear they pass.
    /// </summary>
    System.Data.DataTable _dtCommissionerate = null;

    /// <summary>
    /// Does no work, so both caches start null and are filled lazily by the lookup methods.
    /// </summary>
    public GstFun()
    {      

    }

    public DataSet GetPinfoDataForEnrollment(string codeno, int AssYear)
    {
        return GetPinfoDataWithOption(codeno, AssYear, true);
    }

    public DataSet GetPinfoData(string codeno, int AssYear)
    {
        return GetPinfoDataWithOption(codeno, AssYear, false);
    }

    public DataSet GetListofHSNData(int AssYear)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_searchHSN");
        db.AddInParameter(dbCmd, "@searchBy", DbType.String, "All");
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tbllist";
        return objDs;

    }
    public DataSet GetSMSReportData(string fromdate, string todate)
    {
        Database db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_Mst_getSMSQueue");
        db.AddInParameter(dbCmd, "@sMasterD", DbType.String, "evrania");
        db.AddInParameter(dbCmd, "@dtfrom", DbType.String, fromdate);
        db.AddInParameter(dbCmd, "@dtto", DbType.String, todate);
        db.AddInParameter(dbCmd, "@instsms", DbType.Int16, 0);
        db.AddInParameter(dbCmd, "@softid", DbType.Int16, 16);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dataConnSQLGST objDcn = new dataConnSQLGST();
        // Passes the fixed pair 99 and 0 to FillDataset, where the per-year reports pass
        // GSTExtLib.DB.ID and AssYear.
        DataSet objDs = objDcn.FillDataset(db, 99, 0, dbCmd);
        objDs.Tables[0].TableName = "tblsmsreport";
        return objDs;

    }
    public DataSet GetMailReportData(string fromdate, string todate)
    {
        Database db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_Mst_getEmail");
        db.AddInParameter(dbCmd, "@sMasterD", DbType.String, "evrania");
        db.AddInParameter(dbCmd, "@dtfrom", DbType.String, fromdate);
        db.AddInParameter(dbCmd, "@dtto", DbType.String, todate);
        db.AddInParameter(dbCmd, "@softid", DbType.Int16, 16);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, 99, 0, dbCmd);
        objDs.Tables[0].TableName = "tblmailreport";
        return objDs;

    }
    /// <summary>
    /// Filed-returns report. It builds the year label from AssYear and binds every caller filter
    /// plus the session user, the association id and the IsTMPLApplicable setting. It returns the
    /// first result set as tblreturnfiled and needs a current HttpContext with a session, because
    /// it reads the session.
    /// </summary>
    public DataSet GetReturnFiledStatusData(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, int quarter, string alpha, string ismail, string gstflag, int Trunoverflag)
    {
        // The user id defaults to the text 0 when the session has no UserID, so @UserId is always
        // bound.
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();


        // The year label is AssYear and the following year joined by a hyphen: AssYear 2019 gives
        // 2019-2020.
        string yr = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_returnFiled");
        db.AddInParameter(dbCmd, "@sMasterD", DbType.String, "evrania");
        db.AddInParameter(dbCmd, "@rtptp", DbType.Int16, rpttp);
        db.AddInParameter(dbCmd, "@ApplicableForm", DbType.Int16, ApplicableForm);
        db.AddInParameter(dbCmd, "@yr", DbType.String, yr);
        db.AddInParameter(dbCmd, "@fromdate", DbType.String, fromdate);
        db.AddInParameter(dbCmd, "@todate", DbType.String, todate);
        db.AddInParameter(dbCmd, "@quarter", DbType.Int16, quarter);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@ismail", DbType.String, ismail);
        db.AddInParameter(dbCmd, "@gstflag", DbType.String, gstflag);
        db.AddInParameter(dbCmd, "@turnoverflag", DbType.Int16, Trunoverflag);
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        // The command timeout is raised to int.MaxValue so a long report query is not stopped by
        // the provider's default timeout.
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        // Uses the fixed 99 and 0 pair for FillDataset. GetReturnFiledStatusDataNew calls the same
        // procedure but passes GSTExtLib.DB.ID and AssYear.
        DataSet objDs = objDcn.FillDataset(db, 99, 0, dbCmd);
        objDs.Tables[0].TableName = "tblreturnfiled";
        return objDs;

    }
    /// <summary>
    /// Pending-returns counterpart of GetReturnFiledStatusData, calling
    /// usp_gst_Report_returnPending. It also sends the group number and the filed3B and filedgstr1
    /// filters, and fills through the database id and year.
    /// </summary>
    public DataSet GetReturnPendingStatusData(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, int quarter, string alpha, string ismail, string gstflag, int Trunoverflag, int filed3B, int filedgstr1, string GRPNo)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();


        string yr = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_returnPending");
        db.AddInParameter(dbCmd, "@sMasterD", DbType.String, "evrania");
        db.AddInParameter(dbCmd, "@rtptp", DbType.Int16, rpttp);
        db.AddInParameter(dbCmd, "@ApplicableForm", DbType.Int16, ApplicableForm);
        db.AddInParameter(dbCmd, "@yr", DbType.String, yr);
        db.AddInParameter(dbCmd, "@fromdate", DbType.String, fromdate);
        db.AddInParameter(dbCmd, "@todate", DbType.String, todate);
        db.AddInParameter(dbCmd, "@quarter", DbType.Int16, quarter);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@ismail", DbType.String, ismail);
        db.AddInParameter(dbCmd, "@gstflag", DbType.String, gstflag);
        db.AddInParameter(dbCmd, "@grpno", DbType.String, GRPNo);
        db.AddInParameter(dbCmd, "@turnoverflag", DbType.Int16, Trunoverflag);
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        db.AddInParameter(dbCmd, "@filed3B", DbType.Int16, filed3B);
        db.AddInParameter(dbCmd, "@filedgstr1", DbType.Int16, filedgstr1);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        // Callers look the table up by the exact name tblreturnpenidng, which the other pending
        // variants below also use.
        objDs.Tables[0].TableName = "tblreturnpenidng";
        return objDs;

    }
    /// <summary>
    /// Return-status report on usp_gst_Report_returnStatus, filtered by period, alpha, mflag and
    /// quarter. mflag arrives as a string but is bound as Int16, so it must hold numeric text for
    /// the parameter conversion to succeed.
    /// </summary>
    public DataSet GetReturnStatusData(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, string returnperiod, string alpha, string mflag, int quarter)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();


        // The label is built the same way as in the filed report: AssYear 2019 gives 2019-2020.
        string yr = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_returnStatus");
        db.AddInParameter(dbCmd, "@sMasterD", DbType.String, "evrania");
        db.AddInParameter(dbCmd, "@rtptp", DbType.Int16, rpttp);
        db.AddInParameter(dbCmd, "@ApplicableForm", DbType.Int16, ApplicableForm);
        db.AddInParameter(dbCmd, "@yr", DbType.String, yr);
        db.AddInParameter(dbCmd, "@fromdate", DbType.String, fromdate);
        db.AddInParameter(dbCmd, "@todate", DbType.String, todate);
        db.AddInParameter(dbCmd, "@returnperiod", DbType.String, returnperiod);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@mflag", DbType.Int16, mflag);
        db.AddInParameter(dbCmd, "@quarter", DbType.Int16, quarter);
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblretstatus";
        return objDs;

    }
    public DataSet GetReturnFiledStatusDataNew(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, int quarter, string alpha, string ismail, string gstflag, string grpno, int TurnoverFlag, int regtype, int Trunoverflag9cr)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();


        string yr = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_returnFiled");
        db.AddInParameter(dbCmd, "@sMasterD", DbType.String, "evrania");
        db.AddInParameter(dbCmd, "@rtptp", DbType.Int16, rpttp);
        db.AddInParameter(dbCmd, "@ApplicableForm", DbType.Int16, ApplicableForm);
        db.AddInParameter(dbCmd, "@yr", DbType.String, yr);
        db.AddInParameter(dbCmd, "@fromdate", DbType.String, fromdate);
        db.AddInParameter(dbCmd, "@todate", DbType.String, todate);
        db.AddInParameter(dbCmd, "@quarter", DbType.Int16, quarter);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@ismail", DbType.String, ismail);
        db.AddInParameter(dbCmd, "@gstflag", DbType.String, gstflag);
        db.AddInParameter(dbCmd, "@grpno", DbType.String, grpno);
        // TurnoverFlag feeds @turnoverflag, and the separate Trunoverflag9cr value feeds its own
        // parameter on the next line.
        db.AddInParameter(dbCmd, "@turnoverflag", DbType.Int16, TurnoverFlag);
        db.AddInParameter(dbCmd, "@Trunoverflag9cr", DbType.Int16, Trunoverflag9cr);
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@regtype", DbType.Int16, regtype);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblreturnfiled";
        return objDs;

    }
    /// <summary>
    /// GSTR10 filed list. It binds the fixed master string, rpttp, ismail, grpno and the
    /// association id. Unlike the other filed reports, it reads neither the session user nor
    /// IsTMPLApplicable, so it works without a UserID in the session.
    /// </summary>
    public DataSet GetReturnFiledStatusDataNewGSTR10(int AssYear, int rpttp, string alpha, string ismail, string grpno)
    {

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_returnFiledGSTR10");
        db.AddInParameter(dbCmd, "@sMasterD", DbType.String, "evrania");
        db.AddInParameter(dbCmd, "@rtptp", DbType.Int16, rpttp);
        db.AddInParameter(dbCmd, "@ismail", DbType.String, ismail);
        db.AddInParameter(dbCmd, "@grpno", DbType.String, grpno);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblreturnfiled";
        return objDs;

    }
    public DataSet GetReturnPendingStatusDataNew(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, int quarter, string alpha, string ismail, string gstflag, string grpno, int Trunoverflag, int filed3B, int filedgstr1, int Trunoverflag9cr)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();


        string yr = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_returnPending");
        db.AddInParameter(dbCmd, "@sMasterD", DbType.String, "evrania");
        db.AddInParameter(dbCmd, "@rtptp", DbType.Int16, rpttp);
        db.AddInParameter(dbCmd, "@ApplicableForm", DbType.Int16, ApplicableForm);
        db.AddInParameter(dbCmd, "@yr", DbType.String, yr);
        db.AddInParameter(dbCmd, "@fromdate", DbType.String, fromdate);
        db.AddInParameter(dbCmd, "@todate", DbType.String, todate);
        db.AddInParameter(dbCmd, "@quarter", DbType.Int16, quarter);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@ismail", DbType.String, ismail);
        db.AddInParameter(dbCmd, "@gstflag", DbType.String, gstflag);
        db.AddInParameter(dbCmd, "@grpno", DbType.String, grpno);
        db.AddInParameter(dbCmd, "@turnoverflag", DbType.Int16, Trunoverflag);
        db.AddInParameter(dbCmd, "@Trunoverflag9cr", DbType.Int16, Trunoverflag9cr);
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@filed3B", DbType.Int16, filed3B);
        db.AddInParameter(dbCmd, "@filedgstr1", DbType.Int16, filedgstr1);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblreturnpenidng";
        return objDs;

    }
    public DataSet GetReturnPendingStatusDataNew_Range(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, int quarter, string alpha, string ismail, string gstflag, string grpno, int Trunoverflag, int filed3B, int filedgstr1, string quarterRange, int Trunoverflag9cr)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();


        string yr = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_returnPendingRange");
        db.AddInParameter(dbCmd, "@sMasterD", DbType.String, "evrania");
        db.AddInParameter(dbCmd, "@rtptp", DbType.Int16, rpttp);
        db.AddInParameter(dbCmd, "@ApplicableForm", DbType.Int16, ApplicableForm);
        db.AddInParameter(dbCmd, "@yr", DbType.String, yr);
        db.AddInParameter(dbCmd, "@fromdate", DbType.String, fromdate);
        db.AddInParameter(dbCmd, "@todate", DbType.String, todate);
        db.AddInParameter(dbCmd, "@quarter", DbType.Int16, quarter);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@ismail", DbType.String, ismail);
        db.AddInParameter(dbCmd, "@gstflag", DbType.String, gstflag);
        db.AddInParameter(dbCmd, "@grpno", DbType.String, grpno);
        db.AddInParameter(dbCmd, "@turnoverflag", DbType.Int16, Trunoverflag);
        db.AddInParameter(dbCmd, "@Trunoverflag9cr", DbType.Int16, Trunoverflag9cr);
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@filed3B", DbType.Int16, filed3B);
        db.AddInParameter(dbCmd, "@filedgstr1", DbType.Int16, filedgstr1);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        db.AddInParameter(dbCmd, "@quarterRange", DbType.String, quarterRange);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblreturnpenidng";
        return objDs;

    }
    public DataSet GetReturnPendingStatusDataNewYearlyOnly(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, int quarter, string alpha, string ismail, string gstflag, string grpno, int Trunoverflag, int filed3B, int filedgstr1)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();


        string yr = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_returnPending");
        db.AddInParameter(dbCmd, "@sMasterD", DbType.String, "evrania");
        db.AddInParameter(dbCmd, "@rtptp", DbType.Int16, rpttp);
        db.AddInParameter(dbCmd, "@ApplicableForm", DbType.Int16, ApplicableForm);
        db.AddInParameter(dbCmd, "@yr", DbType.String, yr);
        db.AddInParameter(dbCmd, "@fromdate", DbType.String, fromdate);
        db.AddInParameter(dbCmd, "@todate", DbType.String, todate);
        db.AddInParameter(dbCmd, "@quarter", DbType.Int16, quarter);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@ismail", DbType.String, ismail);
        db.AddInParameter(dbCmd, "@gstflag", DbType.String, gstflag);
        db.AddInParameter(dbCmd, "@grpno", DbType.String, grpno);
        db.AddInParameter(dbCmd, "@turnoverflag", DbType.Int16, Trunoverflag);
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@filed3B", DbType.Int16, filed3B);
        db.AddInParameter(dbCmd, "@filedgstr1", DbType.Int16, filedgstr1);
        db.AddInParameter(dbCmd, "@onlyannrepPring", DbType.Int16, 1);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblreturnpenidng";
        return objDs;

    }
    /// <summary>
    /// GSTR10 pending list on usp_gst_Report_returnPendingGSTR10. It is filtered by rpttp, alpha,
    /// ismail and grpno plus the association id, and it does not read the session.
    /// </summary>
    public DataSet GetReturnPendingStatusDataGSTR10(int AssYear, int rpttp, string alpha, string ismail, string grpno)
    {
       
        string yr = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_returnPendingGSTR10");
        db.AddInParameter(dbCmd, "@sMasterD", DbType.String, "evrania");
        db.AddInParameter(dbCmd, "@rtptp", DbType.Int16, rpttp);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@ismail", DbType.String, ismail);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@grpno", DbType.String, grpno);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblreturnpenidng";
        return objDs;

    }
    public DataSet GetReturnPendingStatusDataRFD11(int rpttp, string alpha, int AssYear)
    {
        Database db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_forms_General");
        db.AddInParameter(dbCmd, "@QryTyp", DbType.Int32, 11);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@rtptype", DbType.Int32, rpttp);
        db.AddInParameter(dbCmd, "@FinYear", DbType.Int32, AssYear);
        dbCmd.CommandTimeout = int.MaxValue;
        DataSet objDs = GSTExtLib.Sql.SqlManager.GetDataSet(db, dbCmd);
        objDs.Tables[0].TableName = "returnRFD11";
        return objDs;

    }
    /// <summary>
    /// Filed DRC03 list from usp_gst_Report_others, selected by the query type RETURNFILED_DRC03
    /// with alpha and AssYear as filters. It reads through SqlManager.GetDataSet and names the
    /// result returnDRC03.
    /// </summary>
    public DataSet GetReturnfiledDRC03(int rpttp, string alpha, int AssYear)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "RETURNFILED_DRC03");
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        dbCmd.CommandTimeout = int.MaxValue;
        DataSet objDs = GSTExtLib.Sql.SqlManager.GetDataSet(db, dbCmd);
        objDs.Tables[0].TableName = "returnDRC03";
        return objDs;

    }
    /// <summary>
    /// Pending DRC03 list on the same procedure with query type RETURNpending_DRC03. It reuses the
    /// table name returnDRC03, so the result's table name does not show whether a DataSet came from
    /// this method or from GetReturnfiledDRC03.
    /// </summary>
    public DataSet GetReturnpendingDRC03(int rpttp, string alpha, int AssYear)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "RETURNpending_DRC03");
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        dbCmd.CommandTimeout = int.MaxValue;
        DataSet objDs = GSTExtLib.Sql.SqlManager.GetDataSet(db, dbCmd);
        objDs.Tables[0].TableName = "returnDRC03";
        return objDs;

    }
    public DataSet GetReturnStatusDataNew(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, string returnperiod, string alpha, string mflag, int quarter, string grpno, int Trunoverflag)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();


        string yr = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_returnStatus");
        db.AddInParameter(dbCmd, "@sMasterD", DbType.String, "evrania");
        db.AddInParameter(dbCmd, "@rtptp", DbType.Int16, rpttp);
        db.AddInParameter(dbCmd, "@ApplicableForm", DbType.Int16, ApplicableForm);
        db.AddInParameter(dbCmd, "@yr", DbType.String, yr);
        db.AddInParameter(dbCmd, "@fromdate", DbType.String, fromdate);
        db.AddInParameter(dbCmd, "@todate", DbType.String, todate);
        db.AddInParameter(dbCmd, "@returnperiod", DbType.String, returnperiod);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@mflag", DbType.Int16, mflag);
        db.AddInParameter(dbCmd, "@quarter", DbType.Int16, quarter);
        db.AddInParameter(dbCmd, "@grpno", DbType.String, grpno);
        db.AddInParameter(dbCmd, "@turnoverflag", DbType.Int16, Trunoverflag);
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblretstatus";
        return objDs;
    }
    /// <summary>
    /// Reads offset-liability rows for one client from usp_gst_pinfo with query type
    /// OffsetLiability and returns them as tblOffsetLiability.
    /// </summary>
    public DataSet GetGSTR3B_OffsetLiability(int AssYear, string codeno)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_pinfo");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "OffsetLiability");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblOffsetLiability";
        return objDs;
    }
    public DataSet GetPartiesnoteligiblefor_InputCredit(int AssYear, string codeno)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_pinfo");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "notEligibleForInputCredit");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tbl1";
        return objDs;
    }
    public DataSet GetReturnStatusAll(int AssYear, string periodid, int formtype)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "ReturnStatus");
        db.AddInParameter(dbCmd, "@yr", DbType.String, periodid);
        db.AddInParameter(dbCmd, "@formtype", DbType.Int16, formtype);
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblReturnStatus";
        return objDs;
    }
    public DataSet GetListofClientDataRegCan(int AssYear, int rpttp)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "LISTOF_REGCAN");
        db.AddInParameter(dbCmd, "@rpttp", DbType.String, rpttp.ToString());
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tbllist";
        return objDs;
    }
    public DataSet GetListofClientQRMP(int AssYear, int rpttp)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "LISTOF_FILEMODE");
        db.AddInParameter(dbCmd, "@rpttp", DbType.String, rpttp.ToString());
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tbllist";
        return objDs;
    }
    /// <summary>
    /// Plain LISTOF client list for the session user, with no alpha filter. The methods below reuse
    /// this query type or a close variant with one or two extra parameters.
    /// </summary>
    public DataSet GetListofClientData(int AssYear, int rpttp)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "LISTOF");
        db.AddInParameter(dbCmd, "@rpttp", DbType.String, rpttp.ToString());
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tbllist";
        return objDs;
    }
    /// <summary>
    /// LISTOF_BANKONLINE list. It takes no rpttp, so only the user, association and
    /// IsTMPLApplicable filters reach the procedure.
    /// </summary>
    public DataSet GetListofClientDataBANKONLINE(int AssYear)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "LISTOF_BANKONLINE");
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tbllist";
        return objDs;
    }
    public DataSet GetListofClientDataWithAlpha(int AssYear, int rpttp, string alpha)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "LISTOF");
        db.AddInParameter(dbCmd, "@rpttp", DbType.String, rpttp.ToString());
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tbllist";
        return objDs;
    }
    public DataSet GetListofclientAAdharVerified(int AssYear, int rpttp, string alpha)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "LISTOF_VERIFIED");
        db.AddInParameter(dbCmd, "@mflag", DbType.String, rpttp.ToString());
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tbllist";
        return objDs;
    }
    public DataSet GetListofClientDataWithAlpha9C(int AssYear, int rpttp, string alpha, int udinflag)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "LISTOF_9C");
        db.AddInParameter(dbCmd, "@rpttp", DbType.String, rpttp.ToString());
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@udinflag", DbType.Int16, udinflag);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tbllist";
        return objDs;
    }
    public DataSet GetListofClientDataMail(int AssYear, int rpttp, string alpha)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "LISTOF");
        db.AddInParameter(dbCmd, "@rpttp", DbType.String, rpttp.ToString());
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        db.AddInParameter(dbCmd, "@ismail", DbType.Int16, 1);
        db.AddInParameter(dbCmd, "@alpha", DbType.String, alpha);
        db.AddInParameter(dbCmd, "@cmsassid", DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
        db.AddInParameter(dbCmd, "@isTmpl", DbType.Boolean, EvraNia.CoSettings.IsTMPLApplicable);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tbllist";
        return objDs;
    }
    /// <summary>
    /// RCM rows for one client over a period span. The result comes back as two tables, tblreg from
    /// the first result set and tblureg from the second, so the procedure must return at least two
    /// result sets.
    /// </summary>
    public DataSet GetRCMdata(int AssYear, string codeno, int pfrom, int pto, string sypply_type)
    {
        // Months 1 to 3 are shifted to 13 to 15 so a span that crosses the turn of the calendar
        // year stays in ascending order: pfrom 11 and pto 2 become 11 and 14. Values from 4 to 12,
        // and any outside 1 to 3, pass through unchanged.
        if (pfrom >= 1 && pfrom <= 3)
            pfrom = pfrom + 12;
        if (pto >= 1 && pto <= 3)
            pto = pto + 12;
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "getRCM");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int16, pfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int16, pto);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblreg";
        objDs.Tables[1].TableName = "tblureg";
        return objDs;
    }
    /// <summary>
    /// All bills for a client and span via query type getAllBill. The months are shifted as in
    /// GetRCMdata, and ratewise passes through as Int16. Only the first result set is named, as
    /// tblreg.
    /// </summary>
    public DataSet GetGstr1DataAll(int AssYear, string codeno, int pfrom, int pto, string sypply_type, int ratewise)
    {
        // Same month shift: 1 to 3 become 13 to 15, so January in a span reaches the procedure as
        // 13.
        if (pfrom >= 1 && pfrom <= 3)
            pfrom = pfrom + 12;
        if (pto >= 1 && pto <= 3)
            pto = pto + 12;
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "getAllBill");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int16, pfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int16, pto);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        db.AddInParameter(dbCmd, "@ratewise", DbType.Int16, ratewise);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblreg";
        return objDs;
    }
    /// <summary>
    /// Eligibility-type rows for a client and span, using the same month shift and supply-type
    /// filter as the bill queries, returned as tbleligibilitytype.
    /// </summary>
    public DataSet GeteligibilitytypeData(int AssYear, string codeno, int pfrom, int pto, string sypply_type)
    {
        if (pfrom >= 1 && pfrom <= 3)
            pfrom = pfrom + 12;
        if (pto >= 1 && pto <= 3)
            pto = pto + 12;
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "geteligibilitytype");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int16, pfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int16, pto);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tbleligibilitytype";
        return objDs;
    }
    public DataSet getlisttrackgstreturnstatus(int AssYear, string Quarter, string RegOpt, string r, string yr)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_ReturnStatusReport");
        db.AddInParameter(dbCmd, "@Quarter", DbType.String, Quarter);
        db.AddInParameter(dbCmd, "@RegOpt", DbType.String, RegOpt);
        db.AddInParameter(dbCmd, "@Filing", DbType.String, r);
        db.AddInParameter(dbCmd, "@YearStr", DbType.String, yr);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblreturnstatus";
        return objDs;
    }
    /// <summary>
    /// Invoice data for a client and span via query type GetAllInvoice. The first result set is
    /// named master and the second tran, so the procedure must return at least two result sets.
    /// </summary>
    public DataSet GetBillForTally(int AssYear, string codeno, int pfrom, int pto, string sypply_type)
    {
        if (pfrom >= 1 && pfrom <= 3)
            pfrom = pfrom + 12;
        if (pto >= 1 && pto <= 3)
            pto = pto + 12;
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetAllInvoice");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int16, pfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int16, pto);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "master";
        objDs.Tables[1].TableName = "tran";
        return objDs;
    }
    /// <summary>
    /// Bills reported in a later period, via getBillsLaterPeriod, with the months shifted as in
    /// GetRCMdata and no supply-type filter. The result table is named tblorignal.
    /// </summary>
    public DataSet GetBillLaterPeriod(int AssYear, string codeno, int pfrom, int pto)
    {
        if (pfrom >= 1 && pfrom <= 3)
            pfrom = pfrom + 12;
        if (pto >= 1 && pto <= 3)
            pto = pto + 12;
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "getBillsLaterPeriod");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int16, pfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int16, pto);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblorignal";
        return objDs;
    }
    public DataSet GetBillImportType(int AssYear, string codeno, int pfrom, int pto, string sypply_type)
    {
        if (pfrom >= 1 && pfrom <= 3)
            pfrom = pfrom + 12;
        if (pto >= 1 && pto <= 3)
            pto = pto + 12;
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetImportType");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int16, pfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int16, pto);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 2);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblinvoice";
        objDs.Tables[1].TableName = "tbldrcr";
        return objDs;
    }
    public DataSet GetBillExportType(int AssYear, string codeno, int pfrom, int pto, string sypply_type)
    {
        if (pfrom >= 1 && pfrom <= 3)
            pfrom = pfrom + 12;
        if (pto >= 1 && pto <= 3)
            pto = pto + 12;
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetExportType");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int16, pfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int16, pto);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 2);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblinvoice";
        objDs.Tables[1].TableName = "tbldrcr";
        return objDs;
    }
    /// <summary>
    /// Later-period bills for query type getBillsLaterPeriodGSTR2, with the same shifted span and
    /// tblorignal table name as GetBillLaterPeriod.
    /// </summary>
    public DataSet GetBillLaterPeriod_GSTR2(int AssYear, string codeno, int pfrom, int pto)
    {
        if (pfrom >= 1 && pfrom <= 3)
            pfrom = pfrom + 12;
        if (pto >= 1 && pto <= 3)
            pto = pto + 12;
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "getBillsLaterPeriodGSTR2");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int16, pfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int16, pto);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblorignal";
        return objDs;
    }
    /// <summary>
    /// Same call shape as GetBillLaterPeriod_GSTR2, sending the query type
    /// getBillsLaterPeriodGSTR3.
    /// </summary>
    public DataSet GetBillLaterPeriod_GSTR2_nextfy(int AssYear, string codeno, int pfrom, int pto)
    {
        if (pfrom >= 1 && pfrom <= 3)
            pfrom = pfrom + 12;
        if (pto >= 1 && pto <= 3)
            pto = pto + 12;
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "getBillsLaterPeriodGSTR3");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int16, pfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int16, pto);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblorignal";
        return objDs;
    }
    /// <summary>
    /// Bills outside the current year via getBillsNotinCurrentFy. It adds the supply-type filter to
    /// the shifted span.
    /// </summary>
    public DataSet GetBillNotin_currentFY(int AssYear, string codeno, int pfrom, int pto, string sypply_type)
    {

        if (pfrom >= 1 && pfrom <= 3)
            pfrom = pfrom + 12;
        if (pto >= 1 && pto <= 3)
            pto = pto + 12;
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "getBillsNotinCurrentFy");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int16, pfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int16, pto);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblorignal";
        return objDs;
    }
    /// <summary>
    /// Sends query type getBillsLaterPeriodGSTR1 with the supply-type filter and the shifted span,
    /// and returns tblorignal.
    /// </summary>
    public DataSet GetBillin_nextFY(int AssYear, string codeno, int pfrom, int pto, string sypply_type)
    {

        if (pfrom >= 1 && pfrom <= 3)
            pfrom = pfrom + 12;
        if (pto >= 1 && pto <= 3)
            pto = pto + 12;
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "getBillsLaterPeriodGSTR1");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int16, pfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int16, pto);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblorignal";
        return objDs;
    }
    /// <summary>
    /// Amendment data via getAmendmentBills. The first result set becomes tblorignal and the second
    /// tblAmendment, so the procedure must return both.
    /// </summary>
    public DataSet GetAmendmentBillsdata(int AssYear, string codeno, int pfrom, int pto)
    {
        if (pfrom >= 1 && pfrom <= 3)
            pfrom = pfrom + 12;
        if (pto >= 1 && pto <= 3)
            pto = pto + 12;
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "getAmendmentBills");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int16, pfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int16, pto);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblorignal";
        objDs.Tables[1].TableName = "tblAmendment";
        return objDs;
    }

    /// <summary>
    /// Mismatched fields for the session user from usp_gst_pinfo, returned as tblMismatchedFields.
    /// It falls back to user id 0 when the session has none.
    /// </summary>
    public DataSet GetMismatchedData(int AssYear)
    {
        string UID = "0";
        if (System.Web.HttpContext.Current.Session["UserID"] != null)
            UID = System.Web.HttpContext.Current.Session["UserID"].ToString();

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_pinfo");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "getMismatchedFields");
        db.AddInParameter(dbCmd, "@UserId", DbType.String, UID);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "tblMismatchedFields";
        return objDs;

    }

    public void DeleteTriger()
    {
        EvraNia.CommFunctions.dataConnSQL dcn = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0);
        // Values line up by position with the parameter-name string given to ExecNonQry, so the
        // single value 8 goes to @QType.
        object[] myParams = new object[]{8};
        dcn.ExecNonQry("usp_co_gst_onlineinfo", "@QType", myParams);
    }
    /// <summary>
    /// Loads a client's online settings. It first runs DeleteTriger, then calls usp_gst_OnlineAct
    /// through dataConnSQL and turns any error the helper recorded into an exception.
    /// </summary>
    public DataSet GetOnlineActData(int AssYear, string CodeNo)
    {
        DeleteTriger();
        EvraNia.CommFunctions.dataConnSQL dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, AssYear);
        // Parameter names are joined with ~ and matched by position to the object array: @QryTyp
        // gets 1, @CodeNo the client code and @HomeFlag 1.
        DataSet dsAuth = dcn.FillDataset("usp_gst_OnlineAct", "@QryTyp~@CodeNo~@HomeFlag",
        new object[] { 1, CodeNo,1 });
        // This helper reports failures through LastError instead of throwing. A non-empty message
        // is therefore raised here, before the tables are touched, so a failed read surfaces as an
        // exception rather than a missing table.
        if (!string.IsNullOrEmpty(dcn.LastError))
        {
            throw new Exception(dcn.LastError);
        }
        dsAuth.Tables[0].TableName = "onlineact";
        // Only tables 0 and 3 are renamed, so the procedure must return at least four result sets.
        // Tables 1 and 2 keep their default names.
        dsAuth.Tables[3].TableName = "setup";
        return dsAuth;
    }
    /// <summary>
    /// Builds a hex string from the CRC32 hash of the value's ASCII bytes. ASCII encoding turns any
    /// non-ASCII character into a question mark before hashing, so the hash sees that character
    /// instead. Each hash byte becomes two lowercase hex digits: a four-byte hash gives eight
    /// characters.
    /// </summary>
    private string GetHash(string value)
    {
        string EncryptThis = string.Empty;
        BrineVik.Crc32 crc32 = new BrineVik.Crc32();
        var hash = crc32.ComputeHash(System.Text.Encoding.ASCII.GetBytes(value));
        foreach (byte b in hash)
            EncryptThis += b.ToString("x2").ToLower();

        return EncryptThis;
    }
    public DataSet GetErrors(string CodeNo,int AssYear,string ErrorType)
    {
        Database db = null;
        db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Errors");
        db.AddInParameter(dbCmd, "@qryType", DbType.Int32, 2);
        db.AddInParameter(dbCmd, "@ErrorType", DbType.String, ErrorType);
        db.AddInParameter(dbCmd, "@CodeNo", DbType.String, CodeNo);
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        objDs.Tables[0].TableName = "onlineact";
        return objDs;
    }
    /// <summary>
    /// Builds the full client profile. It takes the consultant row, runs usp_gst_pinfo for ten
    /// result sets, labels the constitution, decodes the registration reason and fills state codes.
    /// It then adds addresses, banks, deductor data and uploaded file names, assembles fourteen
    /// named tables in a fixed order, and title-cases city and state columns.
    /// </summary>
    private DataSet GetPinfoDataWithOption(string codeno, int AssYear,bool EnrollFlag)
    {
        int PayRollFlag = 0;
        EvraNia.Coffice cof = new EvraNia.Coffice();
        // The row's table is copied because a DataTable can belong to only one DataSet; the copy
        // can later be added to objDs1 without an ArgumentException.
        System.Data.DataTable dtConsultant = cof.GetClientDetailDro("Name", codeno, PayRollFlag).Table.Copy();
        dtConsultant.TableName = "pmnam";

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_pinfo");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "select");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        db.AddInParameter(dbCmd, "@enrollFlag", DbType.Boolean, EnrollFlag);
        // @status is bound only when the consultant lookup found a row. Its statu text is bound as
        // Int16, so it must be numeric; with no row the procedure is called without @status.
        if (dtConsultant.Rows.Count > 0)
        {
            db.AddInParameter(dbCmd, "@status", DbType.Int16, dtConsultant.Rows[0]["statu"].ToString());
        }

        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        // ConstituBuss is added as an empty column and filled only on the first row, from the
        // GstStatus switch below.
        objDs.Tables[0].Columns.Add(new DataColumn("ConstituBuss"));
        string Cons = "";
        // An empty first table is treated as having no GstStatus. A GstStatus with no case here leaves ConstituBuss
        // as an empty string.
        switch (objDs.Tables[0].Rows.Count > 0 ? objDs.Tables[0].Rows[0]["GstStatus"].ToString() : "")
        {

            case "1":
                Cons = "PRO";
                break;
            case "3":
                Cons = "HUF";
                break;
            case "5":
                Cons = "PAR";
                break;
            case "6":
                Cons = "LLP";
                break;
            case "7":
                Cons = "SCT";
                break;
            case "14":
                Cons = "PVT";
                break;
            case "12":
                Cons = "PUB";
                break;
            case "11":
                Cons = "ULC";
                break;
            case "13":
                Cons = "PSU";
                break;
            case "15":
                Cons = "STB";
                break;
            case "16":
                Cons = "LOC";
                break;
            case "17":
                Cons = "GOV";
                break;
            case "18":
                Cons = "OTH";
                break;
            case "66":
                Cons = "FLL";
                break;
            case "77":
                Cons = "FCO";
                break;
            case "78":
                Cons = "OBC";
                break;
        }
        // Only the first row is labelled: GstStatus 14 writes PVT and GstStatus 6 writes LLP.
        if (objDs.Tables[0].Rows.Count > 0)
            objDs.Tables[0].Rows[0]["ConstituBuss"] = Cons;
        // M_tan is filled from a second client lookup, and only on the first row.
        objDs.Tables[0].Columns.Add(new DataColumn("M_tan"));
        EvraNia.Coffice cofflce = new EvraNia.Coffice();
        DataRow drClintData = cofflce.GetClientDetailDro("Name", codeno, 0);
        
        if (objDs.Tables[0].Rows.Count > 0)
            objDs.Tables[0].Rows[0]["M_tan"] = drClintData["tan"].ToString();

        // The procedure must return at least ten result sets, or these index reads throw. Each one
        // is copied for the same reason as dtConsultant: tables owned by objDs cannot be added to
        // objDs1.
        DataTable tblgst = objDs.Tables[0].Copy();
        DataTable tblpr = objDs.Tables[1].Copy();
        DataTable addressDetail = objDs.Tables[2].Copy();
        DataTable addressDetailadd = objDs.Tables[3].Copy();
        DataTable bankdetail = objDs.Tables[4].Copy();
        DataTable tblgoods = objDs.Tables[5].Copy();
        DataTable tblservices = objDs.Tables[6].Copy();
        DataTable additionalSignatory = objDs.Tables[7].Copy();
        DataTable onlineInfo = objDs.Tables[8].Copy();
        DataTable ddo = objDs.Tables[9].Copy();

        // Signatories get gst_statecode as a straight copy of their StateCode column, while
        // promoter rows below go through GetGSTStateCode for conversion.
        additionalSignatory.Columns.Add("gst_statecode");
        foreach (DataRow drSign in additionalSignatory.Rows)
            drSign["gst_statecode"] = drSign["StateCode"];
        // AcceptChanges commits the new column values, so every signatory row ends with RowState
        // Unchanged.
        additionalSignatory.AcceptChanges();

        tblpr.Columns.Add("gst_statecode");
        foreach (DataRow drPr in tblpr.Rows)
        {
            string prco = ("" + drPr["prco"]).Trim();
            string prid = drPr["prid"].ToString();
            // PRState is looked up in the cached state master. An empty PRState or a code with no
            // match stores an empty string; a non-empty, non-numeric value makes the filter
            // expression fail.
            drPr["gst_statecode"] = GetGSTStateCode(drPr["PRState"].ToString());
        }
        tblpr.AcceptChanges();

        // These names are the keys callers and the title-case pass below use to find each table,
        // so renaming any of them breaks those lookups.
        tblgst.TableName = "tblgst";
        tblpr.TableName = "tblpr";
        addressDetail.TableName = "addressDetail";
        addressDetailadd.TableName = "addressDetailadd";
        bankdetail.TableName = "bankdetail";
        tblgoods.TableName = "tblgoods";
        tblservices.TableName = "tblservices";
        additionalSignatory.TableName = "tbladditionalSignatory";
        onlineInfo.TableName = "tblOnlineInfo";
        ddo.TableName = "tblDDO";

        // Registration details are processed only when the procedure returned a first row.
        if (tblgst.Rows.Count > 0)
        {
            if (tblgst.Rows[0]["nameid"].ToString() != "")
                PayRollFlag = Convert.ToInt16(tblgst.Rows[0]["nameid"].ToString());
            int PrincipleAddressType = 0, PrincipleAddressId = 0;
            if (tblgst.Rows[0]["PrincipleAddressType"].ToString() != "")
                PrincipleAddressType = Convert.ToInt16(tblgst.Rows[0]["PrincipleAddressType"].ToString());
            if (tblgst.Rows[0]["PrincipleAddressId"].ToString() != "")
                PrincipleAddressId = Convert.ToInt16(tblgst.Rows[0]["PrincipleAddressId"].ToString());
            // RegReason holds one flag per position, and a Y at a position selects that position's
            // code.
            string RegReason = tblgst.Rows[0]["RegReason"].ToString();
            if (RegReason != "")
            {
                string reasonCode = "";
                // Each Y overwrites reasonCode, so the last flagged position wins. For NYNNY,
                // positions 1 and 4 are Y and the result is DPRO. Positions past 15 have no case
                // and are skipped. A string with no Y leaves reasonCode empty, and that empty
                // value replaces RegReason.
                for (int i = 0; i < RegReason.Length; i++)
                {
                    if (RegReason.Substring(i, 1) == "Y")
                    {
                        switch (i)
                        {
                            case 0:
                                reasonCode = "CRTH";
                                break;
                            case 1:
                                reasonCode = "INSS";
                                break;
                            case 2:
                                reasonCode = "LPRS";
                                break;
                            case 3:
                                reasonCode = "TBCO";
                                break;
                            case 4:
                                reasonCode = "DPRO";
                                break;
                            case 5:
                                reasonCode = "DMER";
                                break;
                            case 6:
                                reasonCode = "CICB";
                                break;
                            case 7:
                                reasonCode = "MEAM";
                                break;
                            case 8:
                                reasonCode = "ECOM";
                                break;
                            case 9:
                                reasonCode = "DSEP";
                                break;
                            case 10:
                                reasonCode = "VOLN";
                                break;
                            case 11:
                                reasonCode = "ISDN";
                                break;
                            case 12:
                                reasonCode = "SBOP";
                                break;
                            case 13:
                                reasonCode = "SEZU";
                                break;
                            case 14:
                                reasonCode = "SDEV";
                                break;
                            case 15:
                                reasonCode = "NOTA";
                                break;
                        }
                    }
                }
                // The decoded four-letter code replaces the flag string in the same column, so
                // readers of tblgst never see the original flags.
                tblgst.Rows[0]["RegReason"] = reasonCode;
            }
        }

        // The client's addresses are copied so the table can join objDs1 and gain an extra column
        // without changing the source.
        DataTable multiadd = new Function().GetClientMultiAdd(codeno).Copy();
        multiadd.TableName = "pmadd";

        multiadd.Columns.Add("AddressId_Type");
        for (int i = 0; i < multiadd.Rows.Count; i++)
        {
            // Joins the trimmed address type and id with a tilde: type 7 with id 12 gives 7~12.
            multiadd.Rows[i]["AddressId_Type"] = multiadd.Rows[i]["AddressTyp"].ToString().Trim() + "~" + multiadd.Rows[i]["Id"].ToString().Trim();
        }
        // The client's bank list is copied and named pmbank; it sits beside the procedure's own
        // bankdetail table.
        DataTable bankdetails = new EvraNia.Function.ClsBankFunction().GetClientCodeBanks(codeno).Copy();
        bankdetails.TableName = "pmbank";


        // Deductor data for the client is copied so its first row can be overwritten with address
        // details below.
        DataTable dtdeductor = new EvraNia.CommFunctions.dataConnSQL().FillDeductorData(codeno).Table.Copy();
        // Type 7 addresses are preferred; when none exists the first type 4 address is used, and
        // when neither exists the deductor row keeps its own address.
        DataRow[] foundRows = multiadd.Select("addresstyp = 7");
        if (foundRows.Length == 0)
            foundRows = multiadd.Select("addresstyp = 4");
        if (foundRows.Length > 0)
        {
            Int32 Addressid = 0, Addresstyp = 0;
            // TryParse leaves the value at 0 when the text is empty or not a number, so the
            // address lookup still runs with 0.
            Int32.TryParse(foundRows[0]["id"] + "", out Addressid);
            Int32.TryParse(foundRows[0]["addresstyp"] + "", out Addresstyp);
            DataRow drClintAddData = cofflce.GetClientDetailAddressDro("Address", codeno, Addressid, Addresstyp);
            // Expects the deductor table to hold a row whenever a matching address exists;
            // otherwise Rows[0] throws.
            DataRow dr1 = dtdeductor.Rows[0];
            dr1["std"] = drClintAddData["std"];
            dr1["phone"] = drClintAddData["phone1"];
            // Address fields are copied by column position, 2 to 7 then 9 and 10, so the column
            // order of the address table must stay fixed for these writes to land correctly.
            dr1["flatno"] = foundRows[0][2];
            dr1["houseno"] = foundRows[0][3];
            dr1["BuildingNo"] = foundRows[0][4];
            dr1["street"] = foundRows[0][5];
            dr1["area"] = foundRows[0][6];
            dr1["city"] = foundRows[0][7];
            dr1["pin"] = foundRows[0][9];
            dr1["state"] = foundRows[0][10];
            // The state name just copied is turned back into a state code, and that code feeds the
            // gst_statecode lookup below.
            dr1["StateCode"] = new Function().GetStateCodeByName(dr1["state"] + "");
            dtdeductor.AcceptChanges();
        }
        // Every deductor row gets its GST state code through the cached state master; a blank
        // StateCode yields an empty string.
        dtdeductor.Columns.Add("gst_statecode");
        foreach (DataRow dr in dtdeductor.Rows)
        {
            dr["gst_statecode"] = GetGSTStateCode(dr["StateCode"].ToString());
        }


        dtdeductor.TableName = "propdata";

        // propImage holds only a file name, not a path, and stays empty when no file matches.
        dtdeductor.Columns.Add("propImage", typeof(System.String));
        dtdeductor.AcceptChanges();
        // The upload folder is resolved through Server.MapPath, which again requires a live HTTP
        // request. A missing folder skips both file searches.
        string dir = System.Web.HttpContext.Current.Server.MapPath("~/RenlarelDMS/uploadedFiles");
        if (System.IO.Directory.Exists(dir))
        {
            // The pattern matches the photo with any extension for this client code and the fixed
            // suffix.
            string propPhotosrch = "prPhoto_" + codeno + "_2016.*";

            string[] files = System.IO.Directory.GetFiles(dir, propPhotosrch);
            if (dtdeductor.Rows.Count > 0)
            {
                // When several files match, the first name returned by Directory.GetFiles is used,
                // and the .NET API does not guarantee any particular order.
                if (files.Length > 0)
                    dtdeductor.Rows[0]["propImage"] = System.IO.Path.GetFileName(files[0]);
            }
        }
        dtdeductor.AcceptChanges();

        // addressDoc follows the same rule as propImage, matched against the AddressProof pattern,
        // and is written only to the first address row.
        addressDetail.Columns.Add("addressDoc", typeof(System.String));
        addressDetail.AcceptChanges();
        if (System.IO.Directory.Exists(dir))
        {
            string panphotosrch = "AddressProof_" + codeno + "_2016.*";

            string[] files = System.IO.Directory.GetFiles(dir, panphotosrch);
            if (addressDetail.Rows.Count > 0)
            {
                if (files.Length > 0)
                    addressDetail.Rows[0]["addressDoc"] = System.IO.Path.GetFileName(files[0]);
            }
        }
        addressDetail.AcceptChanges();

        // Promoters without a first name get one taken from their full name.
        if (tblpr != null && tblpr.Rows.Count > 0)
        {
            foreach (DataRow drDir in tblpr.Rows)
            {
                string DirectorName= ("" + drDir["prFName"]).Trim();
                string DirectorFullname = ("" + drDir["PRnm"]).Trim();
                if (string.IsNullOrEmpty(DirectorName) && !string.IsNullOrEmpty(DirectorFullname))
                {
                    // Splits on spaces and drops empty pieces, so a full name of X Y Z gives
                    // prFName X. Leading or doubled spaces do not produce an empty first name.
                    string[] DrNameSplit = DirectorFullname.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    if (DrNameSplit.Length > 0)
                        drDir["prFName"] = DrNameSplit[0];
                }
            }
            tblpr.AcceptChanges();
        }

        // The order of these adds fixes each table's index in the returned DataSet, so callers
        // that read by index depend on it.
        DataSet objDs1 = new DataSet();
        objDs1.Tables.Add(dtConsultant);
        objDs1.Tables.Add(multiadd);
        objDs1.Tables.Add(tblgst);
        objDs1.Tables.Add(bankdetails);
        objDs1.Tables.Add(tblpr);
        objDs1.Tables.Add(addressDetail);
        objDs1.Tables.Add(addressDetailadd);
        objDs1.Tables.Add(bankdetail);
        objDs1.Tables.Add(tblgoods);
        objDs1.Tables.Add(tblservices);
        objDs1.Tables.Add(dtdeductor);
        objDs1.Tables.Add(additionalSignatory);
        objDs1.Tables.Add(onlineInfo);
        objDs1.Tables.Add(ddo);

        Dictionary<string, string[]> tb = new Dictionary<string, string[]>();
        // Dictionary object for parsing table column
        tb.Add("pmadd", new string[] { "city", "State" });
        tb.Add("pmbank", new string[] { "bankcity" });
        tb.Add("tblpr", new string[] { "prcity" });
        tb.Add("propdata", new string[] { "city", "state" });
        tb.Add("tbladditionalSignatory", new string[] { "citydistrict" });


        // The culture is created with user overrides off, so the casing does not change with the
        // server's regional settings.
        TextInfo ti = new CultureInfo("en-US", false).TextInfo;
        // Foreach table column to one by one
        foreach (string st in tb.Keys)
        {
            // Check table exists 
            if (objDs1.Tables.Contains(st))
            {
                // Only tables and columns present in objDs1 are touched, so a missing name in the
                // dictionary is skipped rather than throwing.
                DataTable dt = objDs1.Tables[st];
                string[] col = tb[st];
                foreach (DataRow dtrow in dt.Rows)
                {
                    // Column wise fetch
                    foreach (string cl in col)
                    {
                        // check column exist
                        if (dt.Columns.Contains(cl))
                        {
                            // Concatenating with an empty string turns DBNull into an empty
                            // string, so null cells come back as empty text after this pass.
                            string colvalue = dtrow[cl] + "";
                            // Lowercasing first matters because ToTitleCase leaves all-capital
                            // words unchanged: NEW DELHI becomes new delhi and then New Delhi.
                            dtrow[cl] = ti.ToTitleCase(colvalue.ToLower());
                        }
                    }
                }
            }
        }
        // Commits every edit made above, so the caller receives rows with no pending changes.
        objDs1.AcceptChanges();
        return objDs1;
    }
    /// <summary>
    /// Removes every single quote from the value's text: a'b becomes ab. A null value gives an
    /// empty string through the concatenation.
    /// </summary>
    private string ReplaceSpecialChar(object value)
    {
        string valueWihoutSpecCharacter = value + string.Empty;
        valueWihoutSpecCharacter = valueWihoutSpecCharacter.Replace("'", "");
        return valueWihoutSpecCharacter;
    }

    /// <summary>
    /// Converts a stored state code to its GST state code through the cached state master. A blank
    /// code returns an empty string, as does a code with no matching row.
    /// </summary>
    public string GetGSTStateCode(string StateCode)
    {
        // Loads the whole state master once per instance; the two methods below fill the same
        // cache when they run first.
        if (_dtState == null)
            _dtState =  new  EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0).FillDataset("SELECT * FROM tblStateMaster", CommandType.Text).Tables[0];
        // Trim is called directly, so a null argument throws instead of returning an empty string.
        if(string.IsNullOrEmpty(StateCode.Trim())) return string.Empty;
        // The code goes into the filter without quotes, so it must be numeric text: 27 gives the
        // filter StateCode = 27.
        DataRow[] dr = _dtState.Select("StateCode = " + StateCode);
        if (dr.Length> 0)
        {
            return dr[0]["StateCode_Gst"].ToString();
        }
        return string.Empty;
    }
    /// <summary>
    /// Returns the state name for a stored state code from the same cache. It checks for a blank
    /// argument before loading the table, so a blank call does not touch the database.
    /// </summary>
    public string GetGSTStateName(string StateCode)
    {
        if (string.IsNullOrEmpty(StateCode.Trim())) return string.Empty;
        if (_dtState == null)
            _dtState = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0).FillDataset("SELECT * FROM tblStateMaster", CommandType.Text).Tables[0];
        DataRow[] dr = _dtState.Select("StateCode = " + StateCode);
        if (dr.Length > 0)
        {
            return dr[0]["StateName"].ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Reverse of GetGSTStateCode: finds the row by StateCode_Gst and returns its StateCode. The
    /// argument must be numeric text for the unquoted filter.
    /// </summary>
    public string GetStateCodeByGSTCode(string StateCode)
    {
        if (string.IsNullOrEmpty(StateCode.Trim())) return string.Empty;
        if (_dtState == null)
            _dtState = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0).FillDataset("SELECT * FROM tblStateMaster", CommandType.Text).Tables[0];
        DataRow[] dr = _dtState.Select("StateCode_Gst = " + StateCode);
        if (dr.Length > 0)
        {
            return dr[0]["StateCode"].ToString();
        }
        return string.Empty;
    }
    /// <summary>
    /// Looks up a commissionerate name by item code, returning an empty string for a blank code or
    /// a code with no match.
    /// </summary>
    public string GetCommissionerateName(int AssYear, string CommissionerateCode)
    {
        if (string.IsNullOrEmpty(CommissionerateCode.Trim())) return string.Empty;
        if (_dtCommissionerate == null)
            _dtCommissionerate = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, AssYear).FillDataset("SELECT * FROM tbl_gst_Commissionerate", CommandType.Text).Tables[0];
        // The code is quoted in the filter, so non-numeric codes work here, unlike the state
        // lookups.
        DataRow[] dr = _dtCommissionerate.Select("ItemCode = '" + CommissionerateCode + "'");
        if (dr.Length > 0)
        {
            return dr[0]["ItemName"].ToString();
        }
        return string.Empty;
    }
    /// <summary>
    /// Returns the bankno of the first non-deleted pmbnk row for a client code, or an empty string
    /// when the code is blank or no row matches.
    /// </summary>
    public string GetAccountno(string sCode)
    {
        DataTable dtResult = null;
        if (string.IsNullOrEmpty(sCode.Trim())) return string.Empty;

        // Single quotes in the code are doubled before they go into the SQL text: a'b becomes
        // a''b.
        dtResult = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0).FillDataset("Select *  from pmbnk  Where Codeno='" + sCode.Replace("'", "''") + "' and isDeleted=0", CommandType.Text).Tables[0];
        string acno = "";
        if (dtResult != null)
        {
            if (dtResult.Rows.Count> 0)
                acno = dtResult.Rows[0]["bankno"].ToString();
        }
        return acno;
    }
    public bool IsDataBaseExist(int Ayear, int SoftId)
    {
        Database db = new Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_co_AppDatabase");
        db.AddInParameter(dbCmd, "@SwYear", DbType.Int32, Ayear);
        db.AddInParameter(dbCmd, "@SwId", DbType.Int32, SoftId);
        db.AddInParameter(dbCmd, "@QType", DbType.Int32, 5);
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet objDs = objDcn.FillDataset(db, 0, 0, dbCmd);
        if (objDs.Tables[0].Rows.Count > 0)
        {
            // The first cell's text must read True or False; Convert.ToBoolean on text such as 1
            // throws a FormatException.
            return Convert.ToBoolean(objDs.Tables[0].Rows[0][0].ToString());
        }
        else
            return false;
    }
    /// <summary>
    /// Convenience overload that passes foropen as the text 0.
    /// </summary>
    public DataSet GetGstr1Data(string codeno, int AssYear, string period)
    {
        return GetGstr1Data(codeno, AssYear, period, "0");
    }
    /// <summary>
    /// Delegates entirely to GSTR1.GetGstr1Data and returns its DataSet unchanged.
    /// </summary>
    public DataSet GetGstr1Data(string codeno, int AssYear, string period, string foropen)
    {
        GSTR1 objgstr1 = new GSTR1();
        DataSet enc = objgstr1.GetGstr1Data(codeno, AssYear, period, foropen);
        return enc;
    }
    /// <summary>
    /// Runs usp_gst_GetGSTR1Data_Rpt for one client and period and returns every result set under
    /// its default name.
    /// </summary>
    public DataSet GetGstr1Data_Rpt(string codeno, int AssYear, string period)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_GetGSTR1Data_Rpt");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@period", DbType.String, period);
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    public DataSet GetDuplicateInvoiceGstr1_Rpt(string codeno, int AssYear, string period)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetDuplicateInvoiceGstr1");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, "out");
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@uniqueId", DbType.String, period);
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }

    public DataSet GetDuplicateInvoiceGstr2_Rpt(string codeno, int AssYear, string period)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetDuplicateInvoiceGstr2");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, "in");
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@uniqueId", DbType.String, period);
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }

    public DataSet GetStateRateWise(string codeno, int AssYear, string period, string nature)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetStateRatewise");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@uniqueId", DbType.String, period);
        db.AddInParameter(dbCmd, "@DocumentType", DbType.String, nature);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    /// <summary>
    /// Credit and debit note form of GetStateRateWise, using query type GetStateRatewiseCRDR and
    /// the same single-period parameters.
    /// </summary>
    public DataSet GetStateRateWiseDRCR(string codeno, int AssYear, string period, string nature)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetStateRatewiseCRDR");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@uniqueId", DbType.String, period);
        db.AddInParameter(dbCmd, "@DocumentType", DbType.String, nature);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    public DataSet GetStateRateWiseDRCRrange(string codeno, int AssYear, string period, string nature, int periodfrom, int periodto)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetStateRatewiseCRDR");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@uniqueId", DbType.String, period);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int32, periodfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int32, periodto);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 2);
        db.AddInParameter(dbCmd, "@DocumentType", DbType.String, nature);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    public DataSet GetStateRateWiseDRCR_Allyear(string codeno, int AssYear, string period, string nature)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetStateRatewiseCRDR");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@uniqueId", DbType.String, period);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 1);
        db.AddInParameter(dbCmd, "@DocumentType", DbType.String, nature);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    /// <summary>
    /// SEZ invoices for one period via GetinvoiceSEZ. The period text must be numeric:
    /// Convert.ToInt16 throws a FormatException on other text and an OverflowException past the
    /// Int16 range.
    /// </summary>
    public DataSet GetStateRateWiseSEZ(string codeno, int AssYear, string period, string nature)
    {
        // Months 1 to 3 are moved past 12 as in the bill queries: period 2 becomes 14, while 04 is
        // read as 4 and left as the text 04.
        if (Convert.ToInt16(period) >= 1 && Convert.ToInt16(period) <= 3)
            period = Convert.ToString(Convert.ToInt16(period) + 12);

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetinvoiceSEZ");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@uniqueId", DbType.String, period);
        db.AddInParameter(dbCmd, "@DocumentType", DbType.String, nature);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    public DataSet GetStateRateWiseYear(string codeno, int AssYear, string period, string nature)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetStateRatewise");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@uniqueId", DbType.String, period);
        db.AddInParameter(dbCmd, "@DocumentType", DbType.String, nature);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 1);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    public DataSet GetStateRateWiseRange(string codeno, int AssYear, string period, int periodfrom, int periodto, string nature)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetStateRatewise");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@uniqueId", DbType.String, period);
        db.AddInParameter(dbCmd, "@DocumentType", DbType.String, nature);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int32, periodfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int32, periodto);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 2);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    public DataSet GetStateRateWiseYearSEZ(string codeno, int AssYear, string periodfrom, string periodto, string nature)
    {
        if (Convert.ToInt16(periodfrom) >= 1 && Convert.ToInt16(periodfrom) <= 3)
            periodfrom = Convert.ToString(Convert.ToInt16(periodfrom) + 12);
        if (Convert.ToInt16(periodto) >= 1 && Convert.ToInt16(periodto) <= 3)
            periodto = Convert.ToString(Convert.ToInt16(periodto) + 12);

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetinvoiceSEZ");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@uniqueId", DbType.String, "0");
        db.AddInParameter(dbCmd, "@periodfrom", DbType.String, periodfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.String, periodto);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 1);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }

    /// <summary>
    /// Per-month, quarter and year tax figures for GSTR4 via query type GetTaxMonthQtrYearGSTR4,
    /// filtered only by client and year.
    /// </summary>
    public DataSet GetRateWiseQtlygstr4(string codeno, int AssYear)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetTaxMonthQtrYearGSTR4");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }


    /// <summary>
    /// Monthly and quarterly rate-wise tax figures via GetTaxMonthQtrYear, filtered by client, year
    /// and supply type.
    /// </summary>
    public DataSet GetRateWiseMonthlyQtly(string codeno, int AssYear, string sypply_type)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetTaxMonthQtrYear");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    /// <summary>
    /// Sends the same query type and parameters as GetRateWiseMonthlyQtly, so both methods return
    /// the same data for the same inputs.
    /// </summary>
    public DataSet GetRateWiseMonthlyQtlymerchantExporter(string codeno, int AssYear, string sypply_type)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetTaxMonthQtrYear");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    public DataSet GetRateWiseMonthlyQtlyRCM(string codeno, int AssYear, string sypply_type)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetTaxMonthQtrYear");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        db.AddInParameter(dbCmd, "@rcmflag", DbType.Int32, 1);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    /// <summary>
    /// GSTR2A figures for a client, year and supply type via query type GetGSTR2A, with no period
    /// bounds.
    /// </summary>
    public DataSet GetRateWiseGSTR2A(string codeno, int AssYear, string sypply_type)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetGSTR2A");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    public DataSet GetRateWiseMonthlyQtlyrange(string codeno, int AssYear, string sypply_type, int periodfrom, int periodto)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetTaxMonthQtrYear");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 2);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int32, periodfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int32, periodto);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }

    /// <summary>
    /// Unlike its non-range counterpart, this sends query type GetTaxMonthmerchantExporter, so the
    /// range and non-range calls can return different data.
    /// </summary>
    public DataSet GetRateWiseMonthlyQtlyrangemerchantExporter(string codeno, int AssYear, string sypply_type, int periodfrom, int periodto)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetTaxMonthmerchantExporter");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 2);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int32, periodfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int32, periodto);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    public DataSet GetRateWiseMonthlyQtlyrangeRCM(string codeno, int AssYear, string sypply_type, int periodfrom, int periodto)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetTaxMonthQtrYear");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 2);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int32, periodfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int32, periodto);
        db.AddInParameter(dbCmd, "@rcmflag", DbType.Int32, 1);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    public DataSet GetRateWiseGSTR2Arange(string codeno, int AssYear, string sypply_type, int periodfrom, int periodto)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetGSTR2A");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 2);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int32, periodfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int32, periodto);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    /// <summary>
    /// GSTR2B figures over a range via query type GetGSTR2B, with the same parameters as the GSTR2A
    /// range call.
    /// </summary>
    public DataSet GetRateWiseGSTR2Brange(string codeno, int AssYear, string sypply_type, int periodfrom, int periodto)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetGSTR2B");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 2);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int32, periodfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int32, periodto);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    /// <summary>
    /// Monthly and quarterly advance figures via GetMonthQtrYearADVANCE for a client, year and
    /// supply type.
    /// </summary>
    public DataSet GetRateWiseMonthlyQtlyAdvance(string codeno, int AssYear, string sypply_type)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetMonthQtrYearADVANCE");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    public DataSet GetRateWiseMonthlyQtlyAdvancerange(string codeno, int AssYear, string sypply_type, int periodfrom, int periodto)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_Report_others");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "GetMonthQtrYearADVANCE");
        db.AddInParameter(dbCmd, "@codeNo", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@sypply_type", DbType.String, sypply_type);
        db.AddInParameter(dbCmd, "@yearflag", DbType.Int32, 2);
        db.AddInParameter(dbCmd, "@periodfrom", DbType.Int32, periodfrom);
        db.AddInParameter(dbCmd, "@periodto", DbType.Int32, periodto);
        dbCmd.CommandTimeout = int.MaxValue;
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    /// <summary>
    /// Opens the connection through sSoftwares.SOFT_GST, but FillDataset is still given
    /// GSTExtLib.DB.ID and AssYear. Every result set keeps its default name.
    /// </summary>
    public DataSet GetGstr1Data_CmpRpt(string codeno, int AssYear, string period)
    {
        Database db = new Function().GetDatabaseConnection(sSoftwares.SOFT_GST, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_GetGSTR1Data_CmpRpt");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@period", DbType.String, period);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }

    public DataSet GetGstr1AData(string codeno, int AssYear, string period)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_MismatchReportJson");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@period", DbType.String, period);
        db.AddInParameter(dbCmd, "@purpose", DbType.String, "Get1AData");
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
    /// <summary>
    /// Runs usp_gst_UpdateInvoiceFromGSTIN with action DeleteOld for one client, period and supply
    /// type. It returns nothing, so a caller learns of failure only through whatever
    /// ExecuteNonQuery raises.
    /// </summary>
    public void deleteOldJsonEntries(string codeno, int AssYear, string period, string supp_type)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_UpdateInvoiceFromGSTIN");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@period", DbType.String, period);
        db.AddInParameter(dbCmd, "@supp_type", DbType.String, supp_type);
        db.AddInParameter(dbCmd, "@action", DbType.String, "DeleteOld");
        dataConnSQLGST objDcn = new dataConnSQLGST();
        objDcn.ExecuteNonQuery(GSTExtLib.DB.ID, AssYear, dbCmd);
    }
    public void deleteOldJsonEntries(string codeno, int AssYear, string period)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_UpdateInvoiceFromGSTIN");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@period", DbType.String, period);
        db.AddInParameter(dbCmd, "@action", DbType.String, "DeleteOld");
        dataConnSQLGST objDcn = new dataConnSQLGST();
        objDcn.ExecuteNonQuery(GSTExtLib.DB.ID, AssYear, dbCmd);
    }
    /// <summary>
    /// Same procedure with action DELETE1A for one client and period.
    /// </summary>
    public void deleteOldJson1AEntries(string codeno, int AssYear, string period)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_UpdateInvoiceFromGSTIN");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@period", DbType.String, period);
        db.AddInParameter(dbCmd, "@action", DbType.String, "DELETE1A");
        dataConnSQLGST objDcn = new dataConnSQLGST();
        objDcn.ExecuteNonQuery(GSTExtLib.DB.ID, AssYear, dbCmd);
    }
    /// <summary>
    /// Runs usp_gst_GSTR2A_reset_user_mapping with action reset for one client and period.
    /// </summary>
    public void UpdateJsonInvoiceUserMarking(string codeno, int AssYear, string period)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_GSTR2A_reset_user_mapping");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@period", DbType.String, period);
        db.AddInParameter(dbCmd, "@action", DbType.String, "reset");
        dataConnSQLGST objDcn = new dataConnSQLGST();
        objDcn.ExecuteNonQuery(GSTExtLib.DB.ID, AssYear, dbCmd);
    }
    /// <summary>
    /// Sends the exclusion lists for a client, period and supply type to usp_gst_excludeinvoice. A
    /// null array returns before any database call.
    /// </summary>
    public void UpdateExcludedEntries(string codeno, int AssYear, string period, string supply_type, string[] excldvals)
    {
        if (excldvals == null) return;
        // Only slots 0, 2 and 5 are read, as the invoice, note and HSN strings, and a missing slot
        // becomes an empty string. An array of three entries sends slots 0 and 2, with an empty
        // HSN string.
        string invoicestr = excldvals.Length > 0 ? excldvals[0] : "";
        string notestr = excldvals.Length > 2 ? excldvals[2] : "";
        string hsnstr = excldvals.Length > 5 ? excldvals[5] : "";
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_excludeinvoice");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@period", DbType.String, period);
        db.AddInParameter(dbCmd, "@supply_type", DbType.String, supply_type);
        db.AddInParameter(dbCmd, "@invoicestr", DbType.String, invoicestr);
        db.AddInParameter(dbCmd, "@notestr", DbType.String, notestr);
        db.AddInParameter(dbCmd, "@hsnstr", DbType.String, hsnstr);
        dataConnSQLGST objDcn = new dataConnSQLGST();
        objDcn.ExecuteNonQuery(GSTExtLib.DB.ID, AssYear, dbCmd);
    }
    public string CheckIf1AAllreadyImported(string codeno, int AssYear, string period)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_MismatchReportJson");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@period", DbType.String, period);
        db.AddInParameter(dbCmd, "@purpose", DbType.String, "CheckImp");
        dataConnSQLGST objDcn = new dataConnSQLGST();
        string strCount = objDcn.ExecuteScalar(GSTExtLib.DB.ID, AssYear, dbCmd);
        return strCount;
    }

    /// <summary>
    /// Runs usp_gst_UpdateInvoiceFromGSTIN with action updatechksum for one client and period.
    /// </summary>
    public void updatechksumGSTR1(string codeno, int AssYear,string period)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_UpdateInvoiceFromGSTIN");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@period", DbType.String, period);
        db.AddInParameter(dbCmd, "@action", DbType.String, "updatechksum");
        dataConnSQLGST objDcn = new dataConnSQLGST();
        objDcn.ExecuteNonQuery(GSTExtLib.DB.ID, AssYear, dbCmd);
    }
    /// <summary>
    /// Same procedure with action UPDATE1ATOCOMPARE for one client and period.
    /// </summary>
    public void updatedbGSTR1A(string codeno, int AssYear, string period)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_UpdateInvoiceFromGSTIN");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@period", DbType.String, period);
        db.AddInParameter(dbCmd, "@action", DbType.String, "UPDATE1ATOCOMPARE");
        dataConnSQLGST objDcn = new dataConnSQLGST();
        objDcn.ExecuteNonQuery(GSTExtLib.DB.ID, AssYear, dbCmd);
    }
    public DataSet GetRespSupSummary(string codeno, int AssYear,int PForm,int PTo,string dtlType )

    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_GetRespSupSummary");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@dtlType", DbType.String, dtlType);
        db.AddInParameter(dbCmd, "@PForm", DbType.Int32, PForm);
        db.AddInParameter(dbCmd, "@PTo", DbType.Int32, PTo);
        db.AddInParameter(dbCmd, "@Qrtyp", DbType.String, "GetData");
        dataConnSQLGST objDcn = new dataConnSQLGST();
        DataSet DS = objDcn.FillDataset(db, GSTExtLib.DB.ID, AssYear, dbCmd);
        return DS;
    }
}
