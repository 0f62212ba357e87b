/*
 * Keeps the filed-returns list received from the remote service in two ways. GetReturnFilingDetail
 * and UpdateFilingDetail read and store the raw JSON for each GSTIN and year through
 * usp_Gst_GSTRetTrack, with QType 0 to read and 1 to store. Update walks the Filed entries and
 * turns each return type and period into a period number, form type and financial-year label. It
 * then inserts one filing row per entry through InsertFilingEntry. All database access goes
 * through dataConnSQL, and Update also needs a current HTTP request and session.
 */
using System;
using System.Collections.Generic;
using System.Web; using System.Data;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using EvraNia;

public class UpdateReturnFilingDetail
{
    /// <summary>
    /// Shape of the reply JSON: an EFiledlist array of entries.
    /// </summary>
    public class FilingListResponse
    {
        public Elist[] EFiledlist;
    }
    public class FilingListHolder
    {                
        public List<Elist> EFiledlist    = new List<Elist>();        
    }

    /// <summary>
    /// One filed return. Update reads ret_prd as a two-digit month followed by the year, and dof as
    /// a dash-separated day-month-year date.
    /// </summary>
    public class Elist
    {
        public string valid;
        public string mof;
        public string dof;
        public string rtntype;
        public string ret_prd;
        public string arn;
        public string status;
    }

    public string GetReturnFilingDetail(string sGstin,string sYear)
    {
        string sOut = "";
        try
        {
            // Stored data counts only if it was updated after 1 April of the year after the first
            // four characters of sYear: 2019-20 gives 01-Apr-2020.
            string DateForChk = "01-Apr-" + (Convert.ToInt16(sYear.Substring(0, 4)) + 1).ToString();
            DateTime dtForCHk = Convert.ToDateTime(DateForChk);

            EvraNia.CommFunctions.dataConnSQL conSql = new EvraNia.CommFunctions.dataConnSQL(EvraNia.CommFunctions.sSoftwares.MainMenu);
            DataSet ds = conSql.FillDataset("usp_Gst_GSTRetTrack", "@QType~@GstinNo~@RetYear", 0,
            sGstin,sYear);
            // Returns empty when no row exists, when upddate is null or not later than that date,
            // or when any step throws.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                if (!DBNull.Value.Equals(ds.Tables[0].Rows[0]["upddate"])
                    && Convert.ToDateTime(ds.Tables[0].Rows[0]["upddate"]) > dtForCHk)
                    sOut = ds.Tables[0].Rows[0]["GSTResponse"].ToString();               
            }
        }
        catch
        {
        }
        return sOut;
    }

    public void UpdateFilingDetail(string sGstin, string sYear,string sResponseFromGstn)
    {
        try
        {
            FilingListResponse obj = new FilingListResponse();
            obj = (FilingListResponse)JsonConvert.DeserializeObject(sResponseFromGstn, typeof(FilingListResponse));
            // The reply is stored only when it lists at least one entry; a null or unparseable
            // reply throws, the exception is swallowed and nothing is saved.
            if (obj.EFiledlist.Length > 0)
            {
                
                EvraNia.CommFunctions.dataConnSQL conSql = new EvraNia.CommFunctions.dataConnSQL(EvraNia.CommFunctions.sSoftwares.MainMenu);

                conSql.ExecNonQry("usp_Gst_GSTRetTrack", "@QType~@GstinNo~@RetYear~@GSTResponse", 1,
                    sGstin, sYear,sResponseFromGstn);                
               }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Always returns true and skips entries whose status is not Filed; parsing or insert failures
    /// outside the date parsing throw to the caller.
    /// </summary>
    public bool Update(string sCodeNo, string ResponseFromGstn)
    {
        FilingListResponse obj = new FilingListResponse();
        obj = (FilingListResponse)JsonConvert.DeserializeObject(ResponseFromGstn, typeof(FilingListResponse));
        if (obj != null && obj.EFiledlist != null && obj.EFiledlist.Length > 0)
        {
            for (int i=0;i<obj.EFiledlist.Length;i++)
            {
                Elist aft = obj.EFiledlist[i];            
                if (aft.status == "Filed")
                {
                    // ret_prd 062019 gives month 6 and year 2019. 022020 gives month 2 and filing
                    // year 2019, because January to March count toward the year begun the April
                    // before, so the label becomes 2019-2020. A non-numeric month makes TryParse
                    // set iMonth to 0, not 8.
                    int iMonth = 08;
                        int.TryParse(aft.ret_prd.Substring(0, 2), out iMonth); string RetType = aft.rtntype;
                        string FilingYear = aft.ret_prd.Substring(2);
                        if (iMonth < 4) FilingYear = (Convert.ToInt16(FilingYear) - 1).ToString();
                        string YearForUnique = FilingYear + "-" + (Convert.ToInt16(FilingYear) + 1);
                    string sIPAddress = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                    string sFormType = "";
                        // GSTR4 up to 2018 and CMP08 (CM8 is renamed CMP08) map quarter-end months
                        // 6, 9, 12 and 3 to 1, 2, 3 and 4. ITC04 periods 13 to 16 map to 1 to 4,
                        // and later GSTR4 and any GSTR9 type use 5.
                        if (aft.rtntype.ToUpper() == "GSTR4" && Convert.ToInt16(FilingYear) <= 2018)
                        { switch (iMonth) { case 3: iMonth = 4; break; case 6: iMonth = 1; break; case 9: iMonth = 2; break; case 12: iMonth = 3; break; } }
                        else if (aft.rtntype.ToUpper() == "ITC04")
                        { switch (iMonth) { case 13: iMonth = 1; break; case 14: iMonth = 2; break; case 15: iMonth = 3; break; case 16: iMonth = 4; break; } } 
                        else if (aft.rtntype.ToUpper() == "CM8" || aft.rtntype.ToUpper() == "CMP08")
                        {
                            RetType = "CMP08";
                            switch (iMonth) { case 3: iMonth = 4; break; case 6: iMonth = 1; break; case 9: iMonth = 2; break; case 12: iMonth = 3; break; }
                        }
                        else if (aft.rtntype.ToUpper() == "GSTR4")
                            iMonth = 5;
                        else if (aft.rtntype.ToUpper().StartsWith("GSTR9")
                            || aft.rtntype.ToUpper().StartsWith("GSTR9C"))
                            iMonth = 5;
                        else
                        {
                            // For GSTR1 types, the client's quarter options in the filing year's
                            // database decide the form type, and a Q marks the entry IFF. Only
                            // months 1, 2, 4, 5, 7, 8, 10 and 11 select a column, so quarter-end
                            // months leave the form type empty.
                            if (aft.rtntype.ToUpper().StartsWith("GSTR1"))
                            {
                                EvraNia.CommFunctions.dataConnSQL conClass = new EvraNia.CommFunctions.dataConnSQL(EvraNia.CommFunctions.sSoftwares.BillingSWRetailV3, Convert.ToInt32(FilingYear));
                                DataSet dsclass = conClass.FillDataset("SELECT * FROM tbl_gst_ginfo WHERE Codeno='"
                                        + (sCodeNo ?? "").Replace("'", "''") + "'", CommandType.Text);
                                if (dsclass != null && dsclass.Tables[0].Rows.Count > 0
                                    && dsclass.Tables[0].Rows.Count > 0)
                                {
                                    string sOptCol = "";
                                    if ("~4~5~".Contains("~" + iMonth + "~"))
                                        sOptCol = "Qtr1Opt";
                                    if ("~7~8~".Contains("~" + iMonth + "~"))
                                        sOptCol = "Qtr2Opt";
                                    if ("~~10~11~".Contains("~" + iMonth + "~"))
                                        sOptCol = "Qtr3Opt";
                                    if ("~1~2~".Contains("~" + iMonth + "~"))
                                        sOptCol = "Qtr4Opt";

                                    if (!string.IsNullOrEmpty(sOptCol) && !DBNull.Value.Equals(dsclass.Tables[0].Rows[0][sOptCol])
                                        && dsclass.Tables[0].Rows[0][sOptCol].ToString().Equals("Q"))
                                        sFormType = "IFF";
                                }
                            }

                            // Calendar months shift to stored period numbers: April (4) becomes 8,
                            // December (12) becomes 16, and January to March become 17 to 19.
                            if (iMonth <= 3) iMonth += 16;
                            else iMonth += 4;
                        }

                    // The date defaults to now and is replaced only when dof parses as
                    // day-month-year; a bad value keeps the default.
                    DateTime dof = DateTime.Now;
                    try
                    {
                        if (aft.dof != null)
                        {
                            string[] sD = aft.dof.Split('-');
                            dof = new DateTime(Convert.ToInt16(sD[2]), Convert.ToInt16(sD[1]), Convert.ToInt16(sD[0]));
                        }
                    }
                    catch (Exception Err)
                    {
                    }

                    EvraNia.CommFunctions.dataConnSQL conFiling = new EvraNia.CommFunctions.dataConnSQL();
                    // Inserts one row per Filed entry, with the ARN as SNo, the computed period as
                    // Quarter, the year label, and the session user id and client address.
                    conFiling.ExecNonQry("InsertFilingEntry",
                        "@CodeNo~@Quarter~@SoftwareId~@ReturnType~@FilingDate~@SNo~@ModeOfFiling~@AssOrderDate~@AssIncome~@AmtRefundRecd~@OrderPassedSection~@FilledUnderSection~" +
                        "@autoReturnId~@FormNo~@OperationType~@Yr~@CPCDate~@RetType~@UserId~@userIp",
                        sCodeNo, iMonth, (int)16, 0, dof.ToString("dd-MMM-yyyy"), aft.arn, 2,DBNull.Value,
                        0, 0, "", sFormType,0, RetType, "Insert", YearForUnique, 
                        DBNull.Value,0, HttpContext.Current.Session["UserId"].ToString(),sIPAddress);
                   
                }
            }
        }       
        return true;
    }
}
