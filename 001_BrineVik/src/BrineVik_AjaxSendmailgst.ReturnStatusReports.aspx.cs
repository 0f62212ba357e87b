/*
 * Builds the return-status reports, client lists and notice e-mails for one page class. Each print
 * method follows the same path. It reads the query string and turns the sort, period and form
 * codes into numeric flags. It then fetches a DataSet through the page's GetRetunr… and
 * GetListofclient… helpers and passes the DataSet to a GstReporting.GstPrintReport, which returns
 * the report text. That text, or the "E01" no-record message, goes into Session["sFilename"] and
 * Session["sRtfVal"], is written as the whole response, and the response is ended. The mail
 * methods read PDFs from folders keyed by Session["GstCodeNo"], put a MailUtil into
 * Session["Co_Mail"] and redirect.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Net.Mail;
using EvraNia;
using Newtonsoft.Json;
using EvraNia.CommFunctions;
using GSTRJson;

public partial class BrineVik_AjaxSendmailgst : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    /// <summary>
    /// Prints pending returns for one form and one period. It builds a caption in Param_Input_pass,
    /// fetches the rows, and picks one of four print routines based on the sort (group-wise or not)
    /// and whether the form is GSTR-3B. The response is always ended.
    /// </summary>
    private void print_ReturnPendingStatus()
    {
        string pagevalue = "";

        GstReporting.GstPrintReport obj = new GstReporting.GstPrintReport();

        // A missing parameter converts to 0 because Convert.ToInt16 returns 0 for a null string.
        // Non-numeric text throws FormatException, and values outside the short range throw
        // OverflowException.
        int sortflag = Convert.ToInt16(Request.QueryString["sort1"]);
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alpha = "";
        if (Request.QueryString["alpha"] != null)
            alpha = Request.QueryString["alpha"].ToString();

        // Only sort values 3, 4 and 5 carry over as location flags. Any other sort, including the
        // default 0, leaves the flag at 0.
        int cmslocationflag = 0;
        if (sortflag == 3) cmslocationflag = 3;
        if (sortflag == 4) cmslocationflag = 4;
        if (sortflag == 5) cmslocationflag = 5;

        string filed3B_str = "";
        if (Request.QueryString["filed3B"] != null)
            filed3B_str = Request.QueryString["filed3B"].ToString();
        // This is true only for "true" in any letter case. A missing or other value, such as "1",
        // gives false.
        bool filed3B = (filed3B_str.ToLower() == "true");

        string filedgstr1_str = "";
        if (Request.QueryString["filedgstr1"] != null)
            filedgstr1_str = Request.QueryString["filedgstr1"].ToString();
        bool filedgstr1 = (filedgstr1_str.ToLower() == "true");

        int Trnflag = 0;
        if (Request.QueryString["Trunoverflag"] != null)
            Trnflag = Convert.ToInt16(Request.QueryString["Trunoverflag"].ToString());
        int Trnflag9cr = 0;
        if (Request.QueryString["Trunoverflag9cr"] != null)
            Trnflag9cr = Convert.ToInt16(Request.QueryString["Trunoverflag9cr"].ToString());

        string fdate = "";
        if (Request.QueryString["datefrom"] != null)
            fdate = Request.QueryString["datefrom"].ToString();
        string tdate = "";
        if (Request.QueryString["dateto"] != null)
            tdate = Request.QueryString["dateto"].ToString();

        string formtype = "0";
        if (Request.QueryString["formtype"] != null)
            formtype = Request.QueryString["formtype"].ToString();

        string periodid = "";
        if (Request.QueryString["periodid"] != null)
            periodid = Request.QueryString["periodid"].ToString();
        // Maps the period code to a slot number. Two-digit month codes run "04"→8 through "12"→16,
        // then "01"→17, "02"→18 and "03"→19, so the year's months fill slots 8–19 in the order
        // 04…03. The single-digit codes "1"–"4" are slots 1–4. Any other or empty code leaves 0.
        // For example, "07" gives slot 11.
        int periodidint = 0;
        if (periodid == "01")
            periodidint = 17;
        if (periodid == "02")
            periodidint = 18;
        if (periodid == "03")
            periodidint = 19;
        if (periodid == "04")
            periodidint = 8;
        if (periodid == "05")
            periodidint = 9;
        if (periodid == "06")
            periodidint = 10;
        if (periodid == "07")
            periodidint = 11;
        if (periodid == "08")
            periodidint = 12;
        if (periodid == "09")
            periodidint = 13;
        if (periodid == "10")
            periodidint = 14;
        if (periodid == "11")
            periodidint = 15;
        if (periodid == "12")
            periodidint = 16;
        if (periodid == "1")
            periodidint = 1;
        if (periodid == "2")
            periodidint = 2;
        if (periodid == "3")
            periodidint = 3;
        if (periodid == "4")
            periodidint = 4;

        string Param_Input_pass = "";

        string gstreturntype;

        // The default formtype "0" adds no return-type name to the caption.
        if (formtype.Trim() != "0")
        {
            gstreturntype = "";
            if (formtype == "1") gstreturntype = "GSTR-1";
            if (formtype == "2") gstreturntype = "GSTR-2";
            if (formtype == "3") gstreturntype = "GSTR-3";
            if (formtype == "4") gstreturntype = "GSTR-3B";
            // For forms 5 and 9 the name depends on the year. A year above 2018 gives CMP-08 or
            // GSTR-4X, and 2018 or earlier gives GSTR-4 or GSTR-9A.
            if (formtype == "5")
                if (assYear > 2018)
                    gstreturntype = "CMP-08";
                else
                    gstreturntype = "GSTR-4";
            if (formtype == "6") gstreturntype = "GSTR-7";
            if (formtype == "7") gstreturntype = "GSTR-8";
            if (formtype == "8") gstreturntype = "GSTR-9";
            if (formtype == "9")
                if (assYear > 2018)
                    gstreturntype = "GSTR-4X";
                else
                    gstreturntype = "GSTR-9A";
            if (formtype == "10") gstreturntype = "GSTR-9C";
            if (formtype == "11") gstreturntype = "GSTR-10";
            if (formtype == "12") gstreturntype = "IFF";
            if (formtype == "13") gstreturntype = "GSTR-6";
            // Forms 8–11 are always queried at slot 19, the period "03" slot, whatever period was
            // picked.
            if (formtype == "8" || formtype == "9" || formtype == "10" || formtype == "11")
                periodidint = 19;

            Param_Input_pass += " (" + gstreturntype + ")";
        }
        // The else binds to the inner if, so an empty periodid adds no period line. Otherwise,
        // form 5 or a slot of 4 or below prints a period through get_periodQtr, and every other
        // case prints the month through getMonthshort. Example: formtype "4" with periodid "07"
        // gives slot 11, which is the month branch.
        if (periodid.Trim() != "")
            if (formtype != "5" && periodidint > 4)
                Param_Input_pass += Environment.NewLine + " For the month of " + getMonthshort(periodid);
            else
                Param_Input_pass += Environment.NewLine + " For the period (" + get_periodQtr(periodidint) + ")";
        // Turnover flags 1 and 2 each add one caption line. Any other value adds nothing.
        if (Trnflag == 1) Param_Input_pass += Environment.NewLine + " (Monthly filing)";
        if (Trnflag == 2) Param_Input_pass += Environment.NewLine + " (Quarterly filing)";

        if (Trnflag9cr == 1) Param_Input_pass += Environment.NewLine + " (Less than 2 crore)";
        if (Trnflag9cr == 2) Param_Input_pass += Environment.NewLine + " (More than 2 crore)";

        string RegType = "";
        if (Request.QueryString["RegType"] != null)
            RegType = Request.QueryString["RegType"].ToString();

        string GRPNo = "";
        if (Request.QueryString["GRPNo"] != null)
            GRPNo = Request.QueryString["GRPNo"].ToString();

        DataSet dtset = null;

        // Form "11" uses the GSTR-10 query with the year fixed at 2017 and without the period,
        // date or turnover arguments. Every other form, "12" included, uses the general query.
        if (formtype == "12")
            dtset = GetRetunrPendingStatusReport(assYear, cmslocationflag, Convert.ToInt16(formtype), fdate, tdate, periodidint, alpha, GRPNo, Trnflag, Trnflag9cr);
        else if (formtype == "11")
            dtset = GetRetunrPendingStatusReportGSTR10(2017, cmslocationflag, alpha, GRPNo);
        else
            dtset = GetRetunrPendingStatusReport(assYear, cmslocationflag, Convert.ToInt16(formtype), fdate, tdate, periodidint, alpha, GRPNo, Trnflag, Trnflag9cr);


        // Table 0 must exist. Its row count alone decides between printing and the E01 message.
        if (dtset.Tables[0].Rows.Count > 0)
        {

            obj.setsort = sortflag;
            // Report type 8 is the default. Both GSTR-3B branches below switch it to 14 before
            // printing.
            obj.setrpttype = 8;
            // An empty periodid prints as 0.
            obj.setperidflag = Convert.ToInt16(periodid == "" ? "0" : periodid);
            // Sorts 4 and 5 print group-wise. The two branches otherwise set the same printer
            // flags and differ only in the routine they call.
            if (sortflag == 4 || sortflag == 5)
            {
                obj.setprintGroupwise = true;
                obj.setprintform3Bfiled = filed3B;
                obj.setprintformgstr1filed = filedgstr1;
                obj.Gsr1Quarter = periodidint.ToString();
                // For GSTR-1 and GSTR-3B, a second query fetches yearly-only rows and passes its
                // first table to the printer through setYEARLYonly.
                if (formtype == "1" || formtype == "4")
                {
                    DataSet dtyearly = GetRetunrPendingStatusReportYEARLYonly(assYear, cmslocationflag, Convert.ToInt16(formtype), fdate, tdate, periodidint, alpha, GRPNo, Trnflag);
                    obj.setYEARLYonly = dtyearly.Tables[0];
                }
                if (formtype == "4")
                {
                    obj.setrpttype = 14;
                    // The template path is the WordReport folder under the current request's
                    // directory, plus clt.rtf.
                    pagevalue = obj.print_ReptunPendingGroupWise3B_ONLY(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset, assYear, Param_Input_pass);
                }
                else
                    pagevalue = obj.print_ReptunPendingGroupWise(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset, assYear, Param_Input_pass);

            }
            else
            {
                obj.setprintGroupwise = false;
                obj.setprintform3Bfiled = filed3B;
                obj.setprintformgstr1filed = filedgstr1;
                obj.Gsr1Quarter = periodidint.ToString();
                if (formtype == "1" || formtype == "4")
                {
                    DataSet dtyearly = GetRetunrPendingStatusReportYEARLYonly(assYear, cmslocationflag, Convert.ToInt16(formtype), fdate, tdate, periodidint, alpha, GRPNo, Trnflag);
                    obj.setYEARLYonly = dtyearly.Tables[0];
                }

                if (formtype == "4")
                {
                    obj.setrpttype = 14;
                    pagevalue = obj.print_ReptunPending3B_ONLY(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset, assYear, Param_Input_pass);
                }
                else
                    pagevalue = obj.print_ReptunPending(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset, assYear, Param_Input_pass);

            }
        }
        else
            pagevalue = "E01 There is no record available to print";

        // The stored value is the report text or the E01 message. The same text is also the
        // response body.
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = pagevalue;

        Response.Clear();
        Response.Write(pagevalue);
        // In ASP.NET, Response.End stops further processing of the request by raising
        // ThreadAbortException, so nothing after this call in the request runs.
        Response.End();
    }

    /// <summary>
    /// Prints the RFD-11 return status. Here the sort maps to location flags differently from the
    /// pending-status report: 0→0, 1→1 and 3→2, and any other sort gives 0.
    /// </summary>
    private void print_ReturnStatusRFD11()
    {
        string pagevalue = "";

        GstReporting.GstPrintReport obj = new GstReporting.GstPrintReport();

        int sortflag = Convert.ToInt16(Request.QueryString["sort1"]);
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alpha = "";
        if (Request.QueryString["alpha"] != null)
            alpha = Request.QueryString["alpha"].ToString();

        int cmslocationflag = 0;
        if (sortflag == 0) cmslocationflag = 0;
        if (sortflag == 1) cmslocationflag = 1;
        if (sortflag == 3) cmslocationflag = 2;


        DataSet dtset = GetRetunrStatusReportRFD11(cmslocationflag, alpha, assYear);


        if (dtset.Tables[0].Rows.Count > 0)
            pagevalue = obj.print_ReptunStatusRFD11(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset);
        else
            pagevalue = "E01 There is no record available to print";

        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = pagevalue;

        Response.Clear();
        Response.Write(pagevalue);
        Response.End();
    }

    /// <summary>
    /// Prints filed DRC-03 entries, using the same sort-to-flag mapping as the RFD-11 report.
    /// </summary>
    private void print_ReturnfiledDRC03()
    {
        string pagevalue = "";

        GstReporting.GstPrintReport obj = new GstReporting.GstPrintReport();

        int sortflag = Convert.ToInt16(Request.QueryString["sort1"]);
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alpha = "";
        if (Request.QueryString["alpha"] != null)
            alpha = Request.QueryString["alpha"].ToString();

        int cmslocationflag = 0;
        if (sortflag == 0) cmslocationflag = 0;
        if (sortflag == 1) cmslocationflag = 1;
        if (sortflag == 3) cmslocationflag = 2;


        DataSet dtset = GetRetunrfiledDRC03(cmslocationflag, alpha, assYear);


        if (dtset.Tables[0].Rows.Count > 0)
            pagevalue = obj.print_ReptunFiledDRC03(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset);
        else
            pagevalue = "E01 There is no record available to print";

        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = pagevalue;

        Response.Clear();
        Response.Write(pagevalue);
        Response.End();
    }

    /// <summary>
    /// Prints pending DRC-03 entries, again with sort 3 mapped to location flag 2.
    /// </summary>
    private void print_ReturnPendingDRC03()
    {
        string pagevalue = "";

        GstReporting.GstPrintReport obj = new GstReporting.GstPrintReport();

        int sortflag = Convert.ToInt16(Request.QueryString["sort1"]);
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alpha = "";
        if (Request.QueryString["alpha"] != null)
            alpha = Request.QueryString["alpha"].ToString();

        int cmslocationflag = 0;
        if (sortflag == 0) cmslocationflag = 0;
        if (sortflag == 1) cmslocationflag = 1;
        if (sortflag == 3) cmslocationflag = 2;


        DataSet dtset = GetRetunrPendingDRC03(cmslocationflag, alpha, assYear);


        if (dtset.Tables[0].Rows.Count > 0)
            pagevalue = obj.print_ReptunPendingDRC03(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset);
        else
            pagevalue = "E01 There is no record available to print";

        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = pagevalue;

        Response.Clear();
        Response.Write(pagevalue);
        Response.End();
    }

    /// <summary>
    /// Prints pending status across several return forms at once. It decides which forms to include
    /// (formtypeforprint) and which period slots each covers (formtypet). Each form gets its own
    /// query over a comma-separated slot list and becomes one named table in dtset. All tables then
    /// go to a combined print routine. The caller passes formtype and periodid; "0" means all forms
    /// or all periods.
    /// </summary>
    private void print_ReturnPendingStatusALL(string formtype, string periodid)
    {
        string pagevalue = "";

        GstReporting.GstPrintReport obj = new GstReporting.GstPrintReport();

        int sortflag = Convert.ToInt16(Request.QueryString["sort1"]);
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alpha = "";
        if (Request.QueryString["alpha"] != null)
            alpha = Request.QueryString["alpha"].ToString();

        int cmslocationflag = 0;
        if (sortflag == 3) cmslocationflag = 3;
        if (sortflag == 4) cmslocationflag = 4;
        if (sortflag == 5) cmslocationflag = 5;

        string filed3B_str = "";
        if (Request.QueryString["filed3B"] != null)
            filed3B_str = Request.QueryString["filed3B"].ToString();
        bool filed3B = (filed3B_str.ToLower() == "true");

        string filedgstr1_str = "";
        if (Request.QueryString["filedgstr1"] != null)
            filedgstr1_str = Request.QueryString["filedgstr1"].ToString();
        bool filedgstr1 = (filedgstr1_str.ToLower() == "true");

        int Trnflag = 0;
        if (Request.QueryString["Trunoverflag"] != null)
            Trnflag = Convert.ToInt16(Request.QueryString["Trunoverflag"].ToString());
        int Trnflag9cr = 0;
        if (Request.QueryString["Trunoverflag9cr"] != null)
            Trnflag9cr = Convert.ToInt16(Request.QueryString["Trunoverflag9cr"].ToString());

        string fdate = "";
        if (Request.QueryString["datefrom"] != null)
            fdate = Request.QueryString["datefrom"].ToString();
        string tdate = "";
        if (Request.QueryString["dateto"] != null)
            tdate = Request.QueryString["dateto"].ToString();

        string RegType = "";
        if (Request.QueryString["RegType"] != null)
            RegType = Request.QueryString["RegType"].ToString();

        string GRPNo = "";
        if (Request.QueryString["GRPNo"] != null)
            GRPNo = Request.QueryString["GRPNo"].ToString();

        int periodidint = 0;
        DataSet dtset = new DataSet();


        System.Data.DataTable dt = null;
        System.Data.DataSet stagds = null;
        System.Data.DataTable dts = null;

        // By default the slots are 8–19, which is every month code from "04" to "03". For 2017 the
        // slots are 11–19, which starts at code "07".
        int[] formtypet = { 8, 9, 10, 11, 12, 13, 14, 15, 16,17,18,19 };

        if (assYear == 2017) formtypet = new int[] { 11, 12, 13, 14, 15, 16, 17,18, 19 };

        // RegType "3" works in the quarterly slots 1–4, or 2–4 for 2017.
        if (RegType == "3")
            if (assYear == 2017) formtypet = new int[] { 2, 3, 4 };
            else
            formtypet = new int[] { 1, 2, 3, 4 };

        // The later year checks overwrite the earlier ones, so 2020 or later ends with the 7-form
        // list. RegType "2" then swaps in its own list, which adds form 12 only from 2020. RegType
        // "3" keeps only forms 5 and 9.
        int[] formtypeforprint = { 1, 4, 5, 8, 9, 10 };

        if (assYear >= 2018) formtypeforprint = new int[] { 1, 4, 5, 6, 7, 11 };

        if (assYear >= 2020) formtypeforprint = new int[] { 1, 4, 5, 6, 7, 11, 12 };
        // to remove GSTR-4 type 
        if (RegType == "2")
         if (assYear >= 2020) {
            formtypeforprint = new int[] { 1, 4, 8, 10, 11, 12, 13 };
        }
        else formtypeforprint = new int[] { 1, 4, 8, 10, 11,  13 };

        else if (RegType == "3")
            formtypeforprint = new int[] { 5, 9 };
      





        // Choosing one form narrows the list to that form. Convert.ToInt16 throws if formtype is
        // not numeric.
        if (formtype != "0")
            formtypeforprint = new int[] { Convert.ToInt16(formtype) };

        // These slot adjustments apply only to the chosen formtype. The loop below repeats them
        // for each form in the list.
        if (Convert.ToInt16(formtype) == 6 || Convert.ToInt16(formtype) == 7)
            if (assYear == 2018)
            formtypet = new int[] {14, 15, 16, 17, 18, 19 };

        if (Convert.ToInt16(formtype) == 8 || Convert.ToInt16(formtype) == 9 || Convert.ToInt16(formtype) == 10)
            formtypet = new int[] { 19 };
        else if (Convert.ToInt16(formtype) == 12)
            if (assYear == 2020)
                formtypet = new int[] { 17,18};
            else
                formtypet = new int[] { 8, 9, 11, 12, 14, 15, 17, 18 };


        // A specific period replaces the slot list with its single slot. It also replaces the form
        // list, even when one formtype was chosen above. The quarter-end codes "06", "09", "12"
        // and "03" include form 5, and the other months include form 12. The codes "1"–"4" match
        // none of these branches, so the earlier form list stays.
        if (periodid != "0")
        {
            if (periodid == "01")
                periodidint = 17;
            if (periodid == "02")
                periodidint = 18;
            if (periodid == "03")
                periodidint = 19;
            if (periodid == "04")
                periodidint = 8;
            if (periodid == "05")
                periodidint = 9;
            if (periodid == "06")
                periodidint = 10;
            if (periodid == "07")
                periodidint = 11;
            if (periodid == "08")
                periodidint = 12;
            if (periodid == "09")
                periodidint = 13;
            if (periodid == "10")
                periodidint = 14;
            if (periodid == "11")
                periodidint = 15;
            if (periodid == "12")
                periodidint = 16;
            if (periodid == "1")
                periodidint = 1;
            if (periodid == "2")
                periodidint = 2;
            if (periodid == "3")
                periodidint = 3;
            if (periodid == "4")
                periodidint = 4;

            formtypet = new int[] { periodidint };
            if (periodid == "04" || periodid == "05")
                formtypeforprint = new int[] { 1, 4, 6, 7, 12, 13 };
            else if (periodid == "06")
                formtypeforprint = new int[] { 1, 4, 5, 6, 7, 13 };
            else if (periodid == "07" || periodid == "08")
                formtypeforprint = new int[] { 1, 4, 6, 7, 12, 13 };
            else if (periodid == "09")
                formtypeforprint = new int[] { 1, 4, 5, 6, 7, 13 };
            else if (periodid == "10" || periodid == "11")
                formtypeforprint = new int[] { 1, 4, 6, 7, 12, 13 };
            else if (periodid == "12")
                formtypeforprint = new int[] { 1, 4, 5, 6, 7, 13 };
            else if (periodid == "01" || periodid == "02")
                formtypeforprint = new int[] { 1, 4, 6, 7, 12, 13 };
            else if (periodid == "03")
                formtypeforprint = new int[] { 1, 4, 5, 6, 7, 13 };

        }


        // The per-form adjustments below overwrite formtypet. Each pass starts again from the
        // period list built above, so a form that has no case of its own uses that list.
        int[] formtypetall = formtypet;
        // Each pass queries one form and adds its table to dtset, so the printer receives the
        // tables in the order of formtypeforprint.
        foreach (int i in formtypeforprint)
        {
            formtypet = formtypetall;

        // In 2018, forms 6 and 7 cover slots 14–19 even when a single period was chosen.
        if (i == 6 || i == 7)
            if (assYear == 2018)
            {
                formtypet = new int[] {14, 15, 16, 17, 18, 19 };
                }
        switch ( i)
        {
             // The annual forms 8–11 are queried only at slot 19.
             case 8:
            case 9:
            case 10:
            case 11:
                formtypet = new int[] { 19 };
                break;
            // For form 12, 2020 uses slots 17 and 18. All periods use the eight non-quarter-end
            // slots. A listed month code uses its own slot, for example "07"→11. The quarter-end
            // codes match no branch here and keep the period list.
            case 12:
                if (assYear == 2020)
                    formtypet = new int[] { 17, 18 };
                else if (periodid == "0")
                    formtypet = new int[] { 8, 9, 11, 12, 14, 15, 17, 18 };
                else if (periodid == "04")
                    formtypet = new int[] { 8 };
                else if (periodid == "05")
                    formtypet = new int[] { 9 };
                else if (periodid == "07")
                    formtypet = new int[] { 11 };
                else if (periodid == "08")
                    formtypet = new int[] { 12 };
                else if (periodid == "10")
                    formtypet = new int[] { 14 };
                else if (periodid == "11")
                    formtypet = new int[] { 15 };
                else if (periodid == "01")
                    formtypet = new int[] { 17 };
                else if (periodid == "02")
                    formtypet = new int[] { 18 };
                break;
            // Form 5 is queried by quarter slot. Months "04"–"06" give slot 1, "07"–"09" give 2
            // and "10"–"12" give 3. Any other non-"0" code, including "01"–"03" and "1"–"4", falls
            // to slot 4. All periods gives 1–4.
            case 5:
                if (periodid != "0")
                    if (periodid == "04" || periodid == "05" || periodid == "06")
                        formtypet = new int[] { 1 };//quarter 1
                    else if (periodid == "07" || periodid == "08" || periodid == "09")
                        formtypet = new int[] { 2 };//quarter 2
                    else if (periodid == "10" || periodid == "11" || periodid == "12")
                        formtypet = new int[] { 3 };//quarter 3
                    else
                        formtypet = new int[] { 4 };//quarter 4
                else
                    formtypet = new int[] { 1, 2, 3, 4 };
                break;
        }
            // Joins the slots with commas, writing a comma only after the first. For example, {8,
            // 9, 11} becomes "8,9,11".
            string periodids = "";
            foreach (int j in formtypet)
                periodids += ((periodids.Trim() == "") ? j.ToString() : "," + j.ToString());


            // GSTR-10 ignores the slot list and the requested year, and always queries 2017.
            if (i == 11) // gstr-10 
                stagds = GetRetunrPendingStatusReportGSTR10(2017, cmslocationflag, alpha, GRPNo);
            else
                stagds = GetRetunrPendingStatusReport_Range(assYear, cmslocationflag, i, fdate, tdate, periodids, alpha, GRPNo, Trnflag, Trnflag9cr);
            // Only the first table of each result is used here. AcceptChanges marks its rows
            // unchanged before they are copied.
            dts = stagds.Tables[0];
            dts.AcceptChanges();


            // dt is cleared at the end of every pass, so at this point it is always the table for
            // the current form.
            if (dt == null)
                dt = dts;
            else
                dt.Merge(dts);

            // Table names follow the form numbers with the same year rules as the single-form
            // caption. A DataSet needs unique table names, and each form in the list gets a
            // different one.
            if (i == 1)  dt.TableName = "GSTR-1";
          
            if (i == 2)   dt.TableName = "GSTR-2";
           
            if (i == 3)   dt.TableName = "GSTR-3";
         
            if (i == 4)  dt.TableName = "GSTR-3B";
           
            if (i == 5)
                    if (assYear>2018)  dt.TableName = "CMP-08";
                    else dt.TableName = "GSTR-4";
            if (i == 6)  dt.TableName = "GSTR-7";  

            if (i == 7)  dt.TableName = "GSTR-8";

            if (i == 8)  dt.TableName = "GSTR-9";
         
            if (i == 9)
                    if (assYear>2018)  dt.TableName = "GSTR-4X";
                    else dt.TableName = "GSTR-9A";
            if (i == 10)   dt.TableName = "GSTR-9C";
          
            if (i == 11)   dt.TableName = "GSTR-10";
           
            if (i == 12)  dt.TableName = "IFF";
           
            if (i == 13)   dt.TableName = "GSTR-6";


            // A DataTable can belong to only one DataSet. Adding it directly while it still
            // belongs to stagds would throw ArgumentException, so a copy is added.
            dtset.Tables.Add(dt.Copy());


            // When GSTR-3B was requested, the result's second table is also added as
            // "GSTR-3BTaxpayble". This requires the query to return at least two tables.
            if (formtype == "4")
            {
                dts = stagds.Tables[1];
                dts.TableName = "GSTR-3BTaxpayble";
                dtset.Tables.Add(dts.Copy());
            }
            dt = null;
        }


        // No caption is built for the combined report, so the print routines receive an empty
        // string.
        string Param_Input_pass = "";


        // Only the first form's table decides whether to print. If that form has no rows, the E01
        // message is returned even when later forms have rows.
        if (dtset.Tables[0].Rows.Count > 0)
        {

            obj.setsort = sortflag;
            obj.setrpttype = 8;
            // An all-periods request passes "0", which gives flag 0. Month codes such as "07" give
            // 7.
            obj.setperidflag = Convert.ToInt16(periodid);
            if (sortflag == 4 || sortflag == 5)
            {
                obj.setprintGroupwise = true;

                obj.setprintform3Bfiled = filed3B;
                obj.setprintformgstr1filed = filedgstr1;
                pagevalue = obj.print_ReptunPendingGroupWiseALL(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset, assYear, Param_Input_pass);

            }
            else
            {
                obj.setprintGroupwise = false;
                obj.setprintform3Bfiled = filed3B;
                obj.setprintformgstr1filed = filedgstr1;

                // Only the non-group-wise path has a GSTR-3B-only routine. The group-wise path
                // prints every formtype the same way.
                if (formtype == "4")
                {
                    obj.setrpttype = 14;
                    pagevalue = obj.print_ReptunPendingALL3B_ONLY(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset, assYear, Param_Input_pass);
                }
                else
                    pagevalue = obj.print_ReptunPendingALL(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset, assYear, Param_Input_pass);

            }
        }
        else
            pagevalue = "E01 There is no record available to print";

        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = pagevalue;

        Response.Clear();
        Response.Write(pagevalue);
        Response.End();
    }

    /// <summary>
    /// Fetches filed-return status for one form and period. It returns the DataSet to callers that
    /// pass true. With false, it instead writes the first table as JSON in a status envelope. After
    /// an exception dtset may be null, and with true no error is written.
    /// </summary>
    private DataSet get_Returnfiled(bool ReturnDataset)
    {
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alpha = "";
        if (Request.QueryString["alpha"] != null)
            alpha = Request.QueryString["alpha"].ToString();
        // The location flag becomes 3 when either sort1 or selectRP is 3. Otherwise it stays 0,
        // and no other value is used.
        int locationflag = 0;

        int Trnflag = 0;
        if (Request.QueryString["Trunoverflag"] != null)
            Trnflag = Convert.ToInt16(Request.QueryString["Trunoverflag"]);
        int Trnflag9cr = 0;
        if (Request.QueryString["Trunoverflag9cr"] != null)
            Trnflag9cr = Convert.ToInt16(Request.QueryString["Trunoverflag9cr"].ToString());

        int sortflag = 0;
        if (Request.QueryString["sort1"] != null)
            sortflag = Convert.ToInt16(Request.QueryString["sort1"]);

        int locationflagRP = 0;
        if (Request.QueryString["selectRP"] != null)
            locationflagRP = Convert.ToInt16(Request.QueryString["selectRP"]);

        if (sortflag == 3 || locationflagRP == 3) locationflag = 3;

        string fdate = "";
        if (Request.QueryString["datefrom"] != null)
            fdate = Request.QueryString["datefrom"].ToString();
        string tdate = "";
        if (Request.QueryString["dateto"] != null)
            tdate = Request.QueryString["dateto"].ToString();

        string formtype = "0";
        if (Request.QueryString["formtype"] != null)
            formtype = Request.QueryString["formtype"].ToString();

        string periodid = "";
        if (Request.QueryString["periodid"] != null)
            periodid = Request.QueryString["periodid"].ToString();
        int periodidint = 0;
        if (periodid == "01")
            periodidint = 17;
        if (periodid == "02")
            periodidint = 18;
        if (periodid == "03")
            periodidint = 19;
        if (periodid == "04")
            periodidint = 8;
        if (periodid == "05")
            periodidint = 9;
        if (periodid == "06")
            periodidint = 10;
        if (periodid == "07")
            periodidint = 11;
        if (periodid == "08")
            periodidint = 12;
        if (periodid == "09")
            periodidint = 13;
        if (periodid == "10")
            periodidint = 14;
        if (periodid == "11")
            periodidint = 15;
        if (periodid == "12")
            periodidint = 16;
        if (periodid == "1")
            periodidint = 1;
        if (periodid == "2")
            periodidint = 2;
        if (periodid == "3")
            periodidint = 3;
        if (periodid == "4")
            periodidint = 4;

        string GRPNo = "";
        DataSet dtset = null;
        if (Request.QueryString["GRPNo"] != null)
            GRPNo = Request.QueryString["GRPNo"].ToString();

        try
        {

            // GSTR-10 is again queried with the year fixed at 2017. Both calls pass the constant
            // "1", and the general query also passes a constant 1.
            if (formtype == "11")
                dtset = GetRetunrFiledStatusReportGSTR10(2017, locationflag, alpha, GRPNo, "1");
            else
                dtset = GetRetunrFiledStatusReport(assYear, locationflag, Convert.ToInt16(formtype), fdate, tdate, periodidint, alpha, GRPNo, Trnflag, "1", 1, Trnflag9cr);


            DataTable dt = dtset.Tables[0];
            // The original table is renamed, so a caller receiving dtset also sees the name
            // "clientdata". The copy keeps serialisation separate from the returned set.
            dt.TableName = "clientdata";

            DataSet datasetcopy = new DataSet();
            datasetcopy.Tables.Add(dt.Copy());

            if (!ReturnDataset)
            {
                JsonSerializerSettings jss = new JsonSerializerSettings();
                jss.Formatting = Formatting.None;
                jss.NullValueHandling = NullValueHandling.Include;
                // Json.NET writes a DataSet as an object keyed by table name, so the payload reads
                // {"status":"success","data":{"clientdata":[…rows…]}}. Null cells are written as
                // null.
                responseJSON = JsonConvert.SerializeObject(datasetcopy, jss);
                responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";
            }
        }
        catch (Exception ex)
        {

            // The exception message is inserted as the "data" string of the failure envelope.
            responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }


        // The JSON is written only in response mode, whether it reports success or failure. In
        // dataset mode the caller gets dtset, which is null if the query threw.
        if (!ReturnDataset)
            writeToEnd(responseJSON);

        return dtset;
    }

    /// <summary>
    /// Reads the "gstflag" value from formData and passes it to GetReturnFiledStatusData along with
    /// the constant "1".
    /// </summary>
    private DataSet GetRetunrFiledStatus(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, int quarter, string alpha, int Trunoverflag)
    {
        string mflag = formData["gstflag"].ToString();
        GstFun obj = new GstFun();
        DataSet dtset = obj.GetReturnFiledStatusData(AssYear, rpttp, ApplicableForm, fromdate, todate, quarter, alpha, "1", mflag, Trunoverflag);
        return dtset;
    }

    /// <summary>
    /// Lists clients with report type 7 and the required alpha filter. A missing alpha parameter
    /// makes ToString throw NullReferenceException.
    /// </summary>
    private void print_ListofclientGstidAndPassword()
    {
        string pagevalue = "";

        GstReporting.GstPrintReport obj = new GstReporting.GstPrintReport();

        int sortflag = Convert.ToInt16(Request.QueryString["sort1"]);
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alpha = Request.QueryString["alpha"].ToString();

        DataSet dtset = GetListofclientWithAlpha(assYear, 7, alpha);


        // The report prints if either of the two returned tables has rows, so the DataSet must
        // contain at least two tables.
        if (dtset.Tables[0].Rows.Count > 0 || dtset.Tables[1].Rows.Count > 0)
        {
            obj.setsort = sortflag;
            obj.setrpttype = 20;
            pagevalue = obj.print_ListofClientGstidAndPassword(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset, assYear);
        }
        else
            pagevalue = "E01 There is no record available to print";

        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = pagevalue;

        Response.Clear();
        Response.Write(pagevalue);
        Response.End();
    }

    /// <summary>
    /// Same as the GST-id list, but fetched with report type 8 and printed by the mobile/e-mail
    /// routine.
    /// </summary>
    private void print_ListofclientMobileAndEmailofOTP()
    {
        string pagevalue = "";

        GstReporting.GstPrintReport obj = new GstReporting.GstPrintReport();

        int sortflag = Convert.ToInt16(Request.QueryString["sort1"]);
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alpha = Request.QueryString["alpha"].ToString();

        DataSet dtset = GetListofclientWithAlpha(assYear, 8, alpha);
        if (dtset.Tables[0].Rows.Count > 0 || dtset.Tables[1].Rows.Count > 0)
        {
            obj.setsort = sortflag;
            obj.setrpttype = 20;
            pagevalue = obj.print_ListofClientMobileAndEmailotp(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset, assYear);
        }
        else
            pagevalue = "E01 There is no record available to print";

        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = pagevalue;

        Response.Clear();
        Response.Write(pagevalue);
        Response.End();
    }

    /// <summary>
    /// The required "mflag" parameter selects the data and is also passed to the printer through
    /// setmflag. Only table 0 is checked for rows.
    /// </summary>
    private void print_ListofclientGstAAdharVerified()
    {
        string pagevalue = "";

        GstReporting.GstPrintReport obj = new GstReporting.GstPrintReport();

        int sortflag = Convert.ToInt16(Request.QueryString["sort1"]);
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alpha = Request.QueryString["alpha"].ToString();

        int mflag = Convert.ToInt16(Request.QueryString["mflag"].ToString());
        DataSet dtset = GetListofclientAAdharVerified(assYear, mflag, alpha);

        if (dtset.Tables[0].Rows.Count > 0)
        {
            obj.setsort = sortflag;
            obj.setmflag = mflag;
            pagevalue = obj.print_ListofclientGstAAdharVerified(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", dtset, assYear);
        }
        else
            pagevalue = "E01 There is no record available to print";

        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = pagevalue;

        Response.Clear();
        Response.Write(pagevalue);
        Response.End();
    }

    /// <summary>
    /// Runs usp_gst_TurnOver_compositiondealer with "n", the year and the user's association id, on
    /// a connection chosen by the year. Returns the first table, and Year must parse as an integer.
    /// </summary>
    DataTable GetData(string Year)
    {
        DataTable dtTrnover = new DataTable();
        EvraNia.CommFunctions.dataConnSQL dSql = new EvraNia.CommFunctions.dataConnSQL((int)GSTExtLib.DB.ID, Convert.ToInt32(Year));
        dtTrnover = dSql.FillDataset("usp_gst_TurnOver_compositiondealer", "@crore~@assYear~@cmsassid", new object[] { "n", Year, CoUserSettings.UserAssociationId }).Tables[0];
        return dtTrnover;
    }
    /// <summary>
    /// Returns businessnm when it is non-empty, otherwise Name. The row returned by
    /// GetClientDetailDro is used without a null check.
    /// </summary>
    string getCompname(string codeNo)
    {
        EvraNia.Coffice obj = new EvraNia.Coffice();
        DataRow dr = obj.GetClientDetailDro("Name", codeNo, 0);
        string clientname = "";
        if (dr["businessnm"].ToString() != "")
            clientname = dr["businessnm"].ToString();
        else
            clientname = dr["Name"].ToString();
        return clientname;

    }
    /// <summary>
    /// Mails the stored certificate PDF for the session's client as REG-06.pdf. The file must
    /// already exist in PData\MISC\&lt;codeno&gt;. If it is missing, the method throws an exception
    /// with the message "notfound" instead of writing a response.
    /// </summary>
    private void MailRegCert()
    {
        string assYear = formData["assYear"].ToString();
        string codeno = "";
        if (Session["GstCodeNo"] != null)
            codeno = Session["GstCodeNo"].ToString();

        // Both folder levels are created if missing, so the existence check on the file is the
        // only one that can fail.
        string dyrname = System.Web.HttpContext.Current.Server.MapPath("~\\PData\\MISC");
        if (!System.IO.Directory.Exists(dyrname))
            System.IO.Directory.CreateDirectory(dyrname);
        dyrname = System.IO.Path.Combine(dyrname, codeno);
        if (!System.IO.Directory.Exists(dyrname))
            System.IO.Directory.CreateDirectory(dyrname);
        string filename = "GST_Cert_" + codeno + "_.pdf";
        string strpath = System.IO.Path.Combine(dyrname, filename);
        if (System.IO.File.Exists(strpath))
        {
            // The whole file is read into memory and attached under a fixed name, whatever the
            // stored file name.
            Byte[] exceldata = System.IO.File.ReadAllBytes(strpath);
            EvraNia.CoMailer.MailUtil mail = new EvraNia.CoMailer.MailUtil(codeno);
            mail.Subject = getCompname(codeno) + " : Please find REG-06";
            mail.Header = "Dear Sir/Madam,";
            string msgContent = " Please Check ";
            mail.Body = msgContent;


            mail.Footer = "By BrineVik";
            mail.AddFile(exceldata, "REG-06.pdf");
            mail.MailFrom = "BrineVik";
            // The mail is stored in session before Redirect is called.
            Session["Co_Mail"] = mail;
            mail.Redirect("~/BrineVik/onlineActivity.html", "~/BrineVik/onlineActivity.html", -1, "");

        }
        else
        {
            throw new Exception("notfound");
        }
    }
    /// <summary>
    /// Mails notice PDFs from PData\BrineVik\2017\&lt;codeno&gt;. Only files named exactly as
    /// formData's pdfname or pdfname2 are attached. The mail is still built and stored when neither
    /// name matches, as long as the folder holds any file.
    /// </summary>
    private void MailRegNotice()
    {
        //2017-18 hardcoded
        string assYear = "2017";
        string codeno = "";
        if (Session["GstCodeNo"] != null)
            codeno = Session["GstCodeNo"].ToString();

        string dyrname = System.Web.HttpContext.Current.Server.MapPath("~\\PData\\BrineVik\\" + assYear);
        if (!System.IO.Directory.Exists(dyrname))
            System.IO.Directory.CreateDirectory(dyrname);
        dyrname = System.IO.Path.Combine(dyrname, codeno);
        if (!System.IO.Directory.Exists(dyrname))
            System.IO.Directory.CreateDirectory(dyrname);
        // GetFiles lists only files directly in the client folder, not in subfolders.
        string[] filePaths = System.IO.Directory.GetFiles(dyrname);

        string remv1 = "";
        if (formData["pdfname"] != null)
            remv1 = formData["pdfname"].ToString();

        string remv2 = "";
        if (formData["pdfname2"] != null)
            remv2 = formData["pdfname2"].ToString();

        if (filePaths.Length > 0)
        {
            EvraNia.CoMailer.MailUtil mail = new EvraNia.CoMailer.MailUtil(codeno);
            mail.Subject = getCompname(codeno) + " : Please find Notice pdf files";
            mail.Header = "Dear Sir/Madam,";
            string msgContent = " Please Check ";
            mail.Body = msgContent;
            mail.Footer = "By BrineVik";
            string filen = "";

            for (int fstix = 0; fstix < filePaths.Length; fstix++)
            {
                Byte[] exceldata = System.IO.File.ReadAllBytes(filePaths[fstix]);
                filen = System.IO.Path.GetFileName(filePaths[fstix]);

                // The name comparison is exact and case-sensitive. Every file is read even when it
                // is not attached.
                if (remv1 == filen || remv2 == filen)
                    mail.AddFile(exceldata, filen);
            }


            mail.MailFrom = "BrineVik";
            Session["Co_Mail"] = mail;

            // Action "555" returns to the bulk notices page. Any other Action returns to the
            // single notices page. formData["Action"] must be present.
            if (formData["Action"].ToString() == "555")
            {
                mail.Redirect("~/BrineVik/Notices_Bulk.htm", "~/BrineVik/Notices_Bulk.htm", -1, "");
            }
            else
            {
                mail.Redirect("~/BrineVik/Notices.htm", "~/BrineVik/Notices.htm", -1, "");
            }
        }
        else
        {
            // An empty client folder gives a plain-text message instead of a redirect.
            string pagevalue = "There is no data found";
            Response.Clear();
            Response.Write(pagevalue);
            Response.End();
        }
    }
    /// <summary>
    /// Mails the reply attachments of one notice. It loads the reply rows for NoticeId through
    /// usp_gst_AdditionalNotices and attaches each file in the client's 2017 folder whose name
    /// matches Attach1–Attach4 of any row.
    /// </summary>
    private void MailRegNoticeReply()
    {
        //2017-18 hardcoded
        string assYear = "2017";
        string codeno = "";
        if (Session["GstCodeNo"] != null)
            codeno = Session["GstCodeNo"].ToString();

        string dyrname = System.Web.HttpContext.Current.Server.MapPath("~\\PData\\BrineVik\\" + assYear);
        if (!System.IO.Directory.Exists(dyrname))
            System.IO.Directory.CreateDirectory(dyrname);
        dyrname = System.IO.Path.Combine(dyrname, codeno);
        if (!System.IO.Directory.Exists(dyrname))
            System.IO.Directory.CreateDirectory(dyrname);
         string[] filePaths = System.IO.Directory.GetFiles(dyrname);

        string NoticeId = "";
        if (formData["NoticeId"] != null)
            NoticeId = formData["NoticeId"].ToString();

        // This query runs on a fixed software connection with year 0, not the client's year.
        EvraNia.CommFunctions.dataConnSQL dSql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DataSet ds = dSql.FillDataset("usp_gst_AdditionalNotices", "@QryTyp~@NoticeId", new Object[] { "SelectReply", NoticeId });
        DataTable tbl = null;
        // The reply rows come from the second result table, so a result with one table or none
        // counts as no data.
        if (filePaths.Length > 0 && ds.Tables.Count>1)
        {
            tbl = ds.Tables[1];
            EvraNia.CoMailer.MailUtil mail = new EvraNia.CoMailer.MailUtil(codeno);
            mail.Subject = getCompname(codeno) + " : Please find Notice pdf files";
            mail.Header = "Dear Sir/Madam,";
            string msgContent = " Please Check ";
            mail.Body = msgContent;
            mail.Footer = "By BrineVik";
            string filen = "";

            for (int fstix = 0; fstix < filePaths.Length; fstix++)
            {
                Byte[] exceldata = System.IO.File.ReadAllBytes(filePaths[fstix]);
                filen = System.IO.Path.GetFileName(filePaths[fstix]);
                // A file is attached once for every row that names it, so a file named in two rows
                // is attached twice.
                for (int trix=0;trix<tbl.Rows.Count;trix++)
                    if( tbl.Rows[trix]["Attach1"].ToString()==filen || tbl.Rows[trix]["Attach2"].ToString() == filen || tbl.Rows[trix]["Attach3"].ToString() == filen
                        || tbl.Rows[trix]["Attach4"].ToString() == filen)
                        mail.AddFile(exceldata, filen);
            }
          
            mail.MailFrom = "BrineVik";
            Session["Co_Mail"] = mail;
            // Unlike the notice mail, the reply mail always returns to the single notices page.
            mail.Redirect("~/BrineVik/Notices.htm", "~/BrineVik/Notices.htm", -1, "");
        }
        else
        {
            string pagevalue = "There is no data found";
            Response.Clear();
            Response.Write(pagevalue);
            Response.End();
        }
    }
}
