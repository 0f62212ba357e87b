/*
 * Handles the e-invoice dashboard's HTTP requests. Load reads ActionType from HandlerCommon.nvc
 * and runs one branch, which calls inherited repEInvoice data methods or helper classes and writes
 * its result into HandlerCommon.Resp or straight to the HTTP response. The dashboard load returns
 * JSON built from three result tables plus the first and last dates of the current month. The
 * report branch fetches invoices for a date range and streams them as a workbook, or as a CSV file
 * when there are more than 65,000 rows. The API-log branch turns a posted or query-string list of
 * bills into a comma-separated string for repeway_APIlog. Request values, the company code and the
 * response object are shared through the static HandlerCommon, and some values are kept in the
 * ASP.NET session.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using GstHandler.Repository;
using System.Data.SqlClient;
using Handler;
using GstHandler.Controller.EInvoice;
using System.IO;
using CompOffice = EvraNia.Coffice;
using System.Web;

namespace GstHandler.Controller
{
    /// <summary>
    /// Controller for the dashboard screen. It inherits repEInvoice, so unqualified calls such as
    /// EIDashboard, GetReport, SaveIDPass, pdatapath and the auto-invoice methods resolve to that
    /// base type. It implements ICTRLHandler through Load.
    /// </summary>
    public class EInvoiceDashboard : repEInvoice, ICTRLHandler
    {
        /// <summary>
        /// Entry point for every dashboard request. It chooses one action by the exact,
        /// case-sensitive ActionType value, and each branch leaves its output in HandlerCommon.Resp
        /// unless it writes the HTTP response itself.
        /// </summary>
        public void Load()
        {
            switch (HandlerCommon.nvc["ActionType"].ToString())
            {
                case "load":
                    // The company code is updated only when the request carries codeno. Otherwise
                    // the value already in HandlerCommon.codeno is kept, and it is written to the
                    // session under GstCodeNo when it does change.
                    if (HandlerCommon.nvc["codeno"] != null)
                    {
                        HandlerCommon.codeno = HandlerCommon.nvc["codeno"].ToString();
                        System.Web.HttpContext.Current.Session["GstCodeNo"] = HandlerCommon.codeno;
                    }
                    // Drops the session's EI_APIDetail entry before the dashboard data is read, so
                    // nothing later in this session reads the value stored earlier.
                    System.Web.HttpContext.Current.Session.Remove("EI_APIDetail");
                    loaddata();
                    break;
                case "SaveEILogin":
                    // Saves the posted login JSON. The EI_APIDetail session entry is then removed,
                    // so the next lookup in this session sees no value from before the new login
                    // was saved.
                    SaveIDPass(HandlerCommon.PostJson);
                    System.Web.HttpContext.Current.Session.Remove("EI_APIDetail");
                    break;
                case "SetSetting":
                    // Writes a single setting named by the field parameter with the value in val,
                    // using a separate repEInvoice instance. Nothing is placed in Resp.
                    repEInvoice _repEInvoice = new repEInvoice();
                    _repEInvoice.SetSetting(HandlerCommon.nvc["field"], HandlerCommon.nvc["val"]);
                    break;
                case "Report":
                    Report();
                    break;
                case "APIlog":
                    APIlog();
                    break;
                case "EIGetBill":
                    EIGetBill();
                    break;
                case "Import":
                    // Period stays 0 when the parameter is absent. int.TryParse also sets it to 0
                    // when the text is not an integer; for example "abc" gives 0 and "3" gives 3.
                    int Period = 0;
                    if (HandlerCommon.nvc["Period"] != null)
                    {
                        int.TryParse(HandlerCommon.nvc["Period"].ToString(), out Period);
                    }
                    new Import().Procceed(HandlerCommon.nvc["soft"], HandlerCommon.nvc["Filetype"], HandlerCommon.nvc["Importtype"], Period);
                    break;
                case "CheckDecode":
                    // A fixed signed-invoice string literal is passed to ReadSignInvoice, and
                    // whatever it returns becomes the response data.
                    string SignedInvoice = "eyJhbGciOiJSUzI1NiIsImtpZCI6IjQ0NDQwNUM3ODFFNDgyNTA3MkIzNENBNEY4QkRDNjA2Qzg2QjU3MjAiLCJ0eXAiOiJKV1QiLCJ4NXQiOiJSRVFGeDRIa2dsQnlzMHlrLUwzR0JzaHJWeUEifQ.eyJkYXRhIjoie1wiQWNrTm9cIjoxNjIxMTA3MTEyMjcwNDcsXCJBY2tEdFwiOlwiMjAyMS0wNi0yMiAxMjo0NzowMFwiLFwiSXJuXCI6XCJiYWQ4Y2U0ZjU3NTEwNThjMzJhNTIyMmMzOTRmN2U0NmY3NzEzZDExNjVhMWY0NmI5MzEwYTJmZTZmOGE5YmZiXCIsXCJWZXJzaW9uXCI6XCIxLjFcIixcIlRyYW5EdGxzXCI6e1wiVGF4U2NoXCI6XCJHU1RcIixcIlN1cFR5cFwiOlwiQjJCXCIsXCJSZWdSZXZcIjpcIk5cIn0sXCJEb2NEdGxzXCI6e1wiVHlwXCI6XCJJTlZcIixcIk5vXCI6XCJHSjIxMjIxMDAyMzNcIixcIkR0XCI6XCIyMS8wNi8yMDIxXCJ9LFwiU2VsbGVyRHRsc1wiOntcIkdzdGluXCI6XCIyNEFBRENQMjY3MEQxWlNcIixcIkxnbE5tXCI6XCJQQVRFTCBJTkZSQVNUUlVDVFVSRSBMSU1JVEVEXCIsXCJUcmRObVwiOlwiUEFURUwgIElORlJBU1RSVUNUVVJFICBMSU1JVEVEXCIsXCJBZGRyMVwiOlwiUEFURUwgSU5GUkFTVFJVQ1RVUkUgTFRELFBBVEVMIEhPVVNFIFwiLFwiQWRkcjJcIjpcIkNISEFOSSBST0FELENISEFOSVwiLFwiTG9jXCI6XCJWQURPREFSQVwiLFwiUGluXCI6MzkxNzQwLFwiU3RjZFwiOlwiMjRcIixcIlBoXCI6XCI5OTc5ODc5MDI5XCIsXCJFbVwiOlwiZGlwdGkucmFuYUBwYXRlbGluZnJhLmNvbVwifSxcIkJ1eWVyRHRsc1wiOntcIkdzdGluXCI6XCIyNEFCRUNTOTc4MUoxWlJcIixcIkxnbE5tXCI6XCJTUEcgSU5GUkFDT04gUFJJVkFURSBMSU1JVEVEXCIsXCJUcmRObVwiOlwiU1BHIElORlJBQ09OIFBSSVZBVEUgTElNSVRFRFwiLFwiUG9zXCI6XCIyNFwiLFwiQWRkcjFcIjpcIlBBVENPTiBIT1VTRSA4MEZUIFJPQURcIixcIkFkZHIyXCI6XCJOUiBQQVRDT04gQ0lSQ0xFIEFOQU5EXCIsXCJMb2NcIjpcIkFOQU5EXCIsXCJQaW5cIjozODgwMDEsXCJTdGNkXCI6XCIyNFwifSxcIkl0ZW1MaXN0XCI6W3tcIkl0ZW1Ob1wiOjAsXCJTbE5vXCI6XCIxXCIsXCJJc1NlcnZjXCI6XCJOXCIsXCJQcmREZXNjXCI6XCJQbGFzdGljaXplciBDb25wbGFzdFwiLFwiSHNuQ2RcIjpcIjM4MjQ0MFwiLFwiUXR5XCI6NTAwMC4wLFwiVW5pdFwiOlwiTFRSXCIsXCJVbml0UHJpY2VcIjo0OC4wLFwiVG90QW10XCI6MjQwMDAwLjAsXCJEaXNjb3VudFwiOjAuMCxcIlByZVRheFZhbFwiOjI0MDAwMC4wLFwiQXNzQW10XCI6MjQwMDAwLjAsXCJHc3RSdFwiOjE4LjAsXCJJZ3N0QW10XCI6MC4wLFwiQ2dzdEFtdFwiOjIxNjAwLjAsXCJTZ3N0QW10XCI6MjE2MDAuMCxcIkNlc1J0XCI6MC4wLFwiQ2VzQW10XCI6MC4wLFwiQ2VzTm9uQWR2bEFtdFwiOjAuMCxcIlN0YXRlQ2VzUnRcIjowLjAsXCJTdGF0ZUNlc0FtdFwiOjAuMCxcIlN0YXRlQ2VzTm9uQWR2bEFtdFwiOjAuMCxcIk90aENocmdcIjowLjAsXCJUb3RJdGVtVmFsXCI6MjgzMjAwLjB9LHtcIkl0ZW1Ob1wiOjAsXCJTbE5vXCI6XCIyXCIsXCJJc1NlcnZjXCI6XCJOXCIsXCJQcmREZXNjXCI6XCJTdGVlbCBTYWxlc1wiLFwiSHNuQ2RcIjpcIjcyMTQ5OVwiLFwiUXR5XCI6MjUuMDIsXCJVbml0XCI6XCJNVFNcIixcIlVuaXRQcmljZVwiOjU2OTQ3LjAsXCJUb3RBbXRcIjoxNDI0ODEzLjk0LFwiRGlzY291bnRcIjowLjAsXCJQcmVUYXhWYWxcIjoxNDI0ODEzLjk0LFwiQXNzQW10XCI6MTQyNDgxMy45NCxcIkdzdFJ0XCI6MTguMCxcIklnc3RBbXRcIjowLjAsXCJDZ3N0QW10XCI6MTI4MjMzLjI1LFwiU2dzdEFtdFwiOjEyODIzMy4yNSxcIkNlc1J0XCI6MC4wLFwiQ2VzQW10XCI6MC4wLFwiQ2VzTm9uQWR2bEFtdFwiOjAuMCxcIlN0YXRlQ2VzUnRcIjowLjAsXCJTdGF0ZUNlc0FtdFwiOjAuMCxcIlN0YXRlQ2VzTm9uQWR2bEFtdFwiOjAuMCxcIk90aENocmdcIjowLjAsXCJUb3RJdGVtVmFsXCI6MTY4MTI4MC40NH0se1wiSXRlbU5vXCI6MCxcIlNsTm9cIjpcIjNcIixcIklzU2VydmNcIjpcIk5cIixcIlByZERlc2NcIjpcIlN0ZWVsIFNhbGVzXCIsXCJIc25DZFwiOlwiNzIxNDk5XCIsXCJRdHlcIjo0Ni4xOCxcIlVuaXRcIjpcIk1UU1wiLFwiVW5pdFByaWNlXCI6NTU1NzguNjMsXCJUb3RBbXRcIjoyNTY2NjIxLjEzLFwiRGlzY291bnRcIjowLjAsXCJQcmVUYXhWYWxcIjoyNTY2NjIxLjEzLFwiQXNzQW10XCI6MjU2NjYyMS4xMyxcIkdzdFJ0XCI6MTguMCxcIklnc3RBbXRcIjowLjAsXCJDZ3N0QW10XCI6MjMwOTk1LjksXCJTZ3N0QW10XCI6MjMwOTk1LjksXCJDZXNSdFwiOjAuMCxcIkNlc0FtdFwiOjAuMCxcIkNlc05vbkFkdmxBbXRcIjowLjAsXCJTdGF0ZUNlc1J0XCI6MC4wLFwiU3RhdGVDZXNBbXRcIjowLjAsXCJTdGF0ZUNlc05vbkFkdmxBbXRcIjowLjAsXCJPdGhDaHJnXCI6MC4wLFwiVG90SXRlbVZhbFwiOjMwMjg2MTIuOTN9LHtcIkl0ZW1Ob1wiOjAsXCJTbE5vXCI6XCI0XCIsXCJJc1NlcnZjXCI6XCJOXCIsXCJQcmREZXNjXCI6XCJTdGVlbCBTYWxlc1wiLFwiSHNuQ2RcIjpcIjcyMTQ5OVwiLFwiUXR5XCI6MTEuOTksXCJVbml0XCI6XCJNVFNcIixcIlVuaXRQcmljZVwiOjU1NjAwLjAsXCJUb3RBbXRcIjo2NjY2NDQuMCxcIkRpc2NvdW50XCI6MC4wLFwiUHJlVGF4VmFsXCI6NjY2NjQ0LjAsXCJBc3NBbXRcIjo2NjY2NDQuMCxcIkdzdFJ0XCI6MTguMCxcIklnc3RBbXRcIjowLjAsXCJDZ3N0QW10XCI6NTk5OTcuOTYsXCJTZ3N0QW10XCI6NTk5OTcuOTYsXCJDZXNSdFwiOjAuMCxcIkNlc0FtdFwiOjAuMCxcIkNlc05vbkFkdmxBbXRcIjowLjAsXCJTdGF0ZUNlc1J0XCI6MC4wLFwiU3RhdGVDZXNBbXRcIjowLjAsXCJTdGF0ZUNlc05vbkFkdmxBbXRcIjowLjAsXCJPdGhDaHJnXCI6MC4wLFwiVG90SXRlbVZhbFwiOjc4NjYzOS45Mn0se1wiSXRlbU5vXCI6MCxcIlNsTm9cIjpcIjVcIixcIklzU2VydmNcIjpcIk5cIixcIlByZERlc2NcIjpcIlN0ZWVsIFNhbGVzXCIsXCJIc25DZFwiOlwiNzIxNDk5XCIsXCJRdHlcIjo3MC42MyxcIlVuaXRcIjpcIk1UU1wiLFwiVW5pdFByaWNlXCI6NTU2MDQuNDIsXCJUb3RBbXRcIjozOTI3MzQwLjE4LFwiRGlzY291bnRcIjowLjAsXCJQcmVUYXhWYWxcIjozOTI3MzQwLjE4LFwiQXNzQW10XCI6MzkyNzM0MC4xOCxcIkdzdFJ0XCI6MTguMCxcIklnc3RBbXRcIjowLjAsXCJDZ3N0QW10XCI6MzUzNDYwLjYyLFwiU2dzdEFtdFwiOjM1MzQ2MC42MixcIkNlc1J0XCI6MC4wLFwiQ2VzQW10XCI6MC4wLFwiQ2VzTm9uQWR2bEFtdFwiOjAuMCxcIlN0YXRlQ2VzUnRcIjowLjAsXCJTdGF0ZUNlc0FtdFwiOjAuMCxcIlN0YXRlQ2VzTm9uQWR2bEFtdFwiOjAuMCxcIk90aENocmdcIjowLjAsXCJUb3RJdGVtVmFsXCI6NDYzNDI2MS40Mn0se1wiSXRlbU5vXCI6MCxcIlNsTm9cIjpcIjZcIixcIklzU2VydmNcIjpcIk5cIixcIlByZERlc2NcIjpcIlN0ZWVsIFNhbGVzXCIsXCJIc25DZFwiOlwiNzIxNDk5XCIsXCJRdHlcIjozNC45NyxcIlVuaXRcIjpcIk1UU1wiLFwiVW5pdFByaWNlXCI6NTU4MTIuMDQsXCJUb3RBbXRcIjoxOTUxNzQ3LjA0LFwiRGlzY291bnRcIjowLjAsXCJQcmVUYXhWYWxcIjoxOTUxNzQ3LjA0LFwiQXNzQW10XCI6MTk1MTc0Ny4wNCxcIkdzdFJ0XCI6MTguMCxcIklnc3RBbXRcIjowLjAsXCJDZ3N0QW10XCI6MTc1NjU3LjIzLFwiU2dzdEFtdFwiOjE3NTY1Ny4yMyxcIkNlc1J0XCI6MC4wLFwiQ2VzQW10XCI6MC4wLFwiQ2VzTm9uQWR2bEFtdFwiOjAuMCxcIlN0YXRlQ2VzUnRcIjowLjAsXCJTdGF0ZUNlc0FtdFwiOjAuMCxcIlN0YXRlQ2VzTm9uQWR2bEFtdFwiOjAuMCxcIk90aENocmdcIjowLjAsXCJUb3RJdGVtVmFsXCI6MjMwMzA2MS41fSx7XCJJdGVtTm9cIjowLFwiU2xOb1wiOlwiN1wiLFwiSXNTZXJ2Y1wiOlwiTlwiLFwiUHJkRGVzY1wiOlwiU3RlZWwgU2FsZXNcIixcIkhzbkNkXCI6XCI3MjE0OTlcIixcIlF0eVwiOjg0LjI0LFwiVW5pdFwiOlwiTVRTXCIsXCJVbml0UHJpY2VcIjo1NTgxMy4wNixcIlRvdEFtdFwiOjQ3MDE2OTIuMTcsXCJEaXNjb3VudFwiOjAuMCxcIlByZVRheFZhbFwiOjQ3MDE2OTIuMTcsXCJBc3NBbXRcIjo0NzAxNjkyLjE3LFwiR3N0UnRcIjoxOC4wLFwiSWdzdEFtdFwiOjAuMCxcIkNnc3RBbXRcIjo0MjMxNTIuMyxcIlNnc3RBbXRcIjo0MjMxNTIuMyxcIkNlc1J0XCI6MC4wLFwiQ2VzQW10XCI6MC4wLFwiQ2VzTm9uQWR2bEFtdFwiOjAuMCxcIlN0YXRlQ2VzUnRcIjowLjAsXCJTdGF0ZUNlc0FtdFwiOjAuMCxcIlN0YXRlQ2VzTm9uQWR2bEFtdFwiOjAuMCxcIk90aENocmdcIjowLjAsXCJUb3RJdGVtVmFsXCI6NTU0Nzk5Ni43N30se1wiSXRlbU5vXCI6MCxcIlNsTm9cIjpcIjhcIixcIklzU2VydmNcIjpcIk5cIixcIlByZERlc2NcIjpcIlN0ZWVsIFNhbGVzXCIsXCJIc25DZFwiOlwiNzIxNDk5XCIsXCJRdHlcIjo5LjU5LFwiVW5pdFwiOlwiTVRTXCIsXCJVbml0UHJpY2VcIjo1NzgwMC4wLFwiVG90QW10XCI6NTU0MzAyLjAsXCJEaXNjb3VudFwiOjAuMCxcIlByZVRheFZhbFwiOjU1NDMwMi4wLFwiQXNzQW10XCI6NTU0MzAyLjAsXCJHc3RSdFwiOjE4LjAsXCJJZ3N0QW10XCI6MC4wLFwiQ2dzdEFtdFwiOjQ5ODg3LjE4LFwiU2dzdEFtdFwiOjQ5ODg3LjE4LFwiQ2VzUnRcIjowLjAsXCJDZXNBbXRcIjowLjAsXCJDZXNOb25BZHZsQW10XCI6MC4wLFwiU3RhdGVDZXNSdFwiOjAuMCxcIlN0YXRlQ2VzQW10XCI6MC4wLFwiU3RhdGVDZXNOb25BZHZsQW10XCI6MC4wLFwiT3RoQ2hyZ1wiOjAuMCxcIlRvdEl0ZW1WYWxcIjo2NTQwNzYuMzZ9XSxcIlZhbER0bHNcIjp7XCJBc3NWYWxcIjoxNjAzMzE2MC40NixcIkNnc3RWYWxcIjoxNDQyOTg0LjQ0LFwiU2dzdFZhbFwiOjE0NDI5ODQuNDQsXCJJZ3N0VmFsXCI6MC4wLFwiQ2VzVmFsXCI6MC4wLFwiU3RDZXNWYWxcIjowLjAsXCJEaXNjb3VudFwiOjAuMCxcIk90aENocmdcIjoxODkxOS4wLFwiUm5kT2ZmQW10XCI6MC4wLFwiVG90SW52VmFsXCI6MTg5MzgwNDguMzV9LFwiU3VwVHlwXCI6W1wiQjJCXCIsXCJTRVpXUFwiLFwiU0VaV09QXCIsXCJFWFBXUFwiLFwiRVhQV09QXCIsXCJERVhQXCJdfSIsImlzcyI6Ik5JQyJ9.V8KCSTzPxyMPkfgwDRzasiU2YpaRLF6QnFBU2h_fEqS6Vqli3wGGuZIwkd-tQg_xMF1HGEkZGosJFWa_I5ffgx1wdGaQzPTRPt_ZyNmkiNkusvbvAmNJlv0uRoNWBlv9C41BBnnrpRogTfNFn3X6IVoAlSrLHpD6W39k8IzN4xiv_TEaObNr97uwcrDtK0veuHDjZYjbOdAxf0sQ9BG82gl178wx4gPnSlFMQWp5dgEGEVSJfLv_i2kyLLrkgPuZuF7ls2TCdgnk8t7asDppxMiafo2KUty_T633yvFMes-MeMHzuRKyUCXjvjRlNi4mYWMKLBJin92ZdnvIjWFZnA";
                    HandlerCommon.Resp.data = ReadSignInvoice(SignedInvoice);
                    break;
                case "LoadAutoInvoice":
                    // The auto-invoice data is serialized with null values kept, so the client
                    // receives every property even when it is empty.
                    HandlerCommon.Resp.data = HandlerCommon.SerializeObject(LoadAutoInvoice(), NullValueHandling.Include);
                    break;
                case "SaveAutoInvoice":
                    string POSTString = "";
                    // Reads the whole raw request body and parses it as one JSON object, which is
                    // passed to SaveAutoInvoice as it is.
                    using (StreamReader reader = new StreamReader(System.Web.HttpContext.Current.Request.InputStream))
                    {
                        POSTString = reader.ReadToEnd();
                    }
                    JObject AutoInvoiceData = JsonConvert.DeserializeObject<JObject>(POSTString);
                    SaveAutoInvoice(AutoInvoiceData);
                    break;
                case "LoadAutoSetting":
                    // This result is returned in Resp.msg, not Resp.data.
                    HandlerCommon.Resp.msg = LoadAutoSetting();
                    break;
                case "deltempEIdata":
                    deltempEIdata();
                    break;
                default:
                    // Any ActionType that is not listed above gets status Invalid and the message
                    // "Invalid Request".
                    HandlerCommon.Resp.status = enstatus.Invalid;
                    HandlerCommon.Resp.msg = "Invalid Request";
                    break;
            }
        }

        /// <summary>
        /// Builds the dashboard JSON by joining strings. It needs EIDashboard to return at least
        /// three tables, and the third must have at least one row, because isCancelBill is read
        /// from Rows[0].
        /// </summary>
        private void loaddata()
        {
            DataSet DS = EIDashboard();
            // Tables 0 and 1 are inserted as serialized JSON arrays under ddlyear and LoginDetail,
            // while isCancelBill is inserted as a quoted string.
            HandlerCommon.Resp.data = "{\"ddlyear\":" + HandlerCommon.SerializeObject(DS.Tables[0], NullValueHandling.Include);
            HandlerCommon.Resp.data += ",\"LoginDetail\":" + HandlerCommon.SerializeObject(DS.Tables[1], NullValueHandling.Include);
            HandlerCommon.Resp.data += ",\"isCancelBill\": \"" + DS.Tables[2].Rows[0]["isCancelBill"].ToString() + "\"";
            // Today's month and year set the default range, from day 01 to the last day of the
            // month. For February 2024, DaysInMonth returns 29, so MLastdt becomes "29-" plus the
            // month name from getMonthName plus "-2024".
            var thisMonth = DateTime.Today.Month;
            var thisYear = DateTime.Today.Year;
            HandlerCommon.Resp.data += ",\"MStartdt\": \"" + "01-" + CtrlComman.getMonthName(thisMonth) + "-" + thisYear.ToString() + "\"";
            HandlerCommon.Resp.data += ",\"MLastdt\": \"" + DateTime.DaysInMonth(thisYear, thisMonth).ToString() + "-" + CtrlComman.getMonthName(thisMonth) + "-" + thisYear.ToString() + "\"";

            HandlerCommon.Resp.data += "}";
        }

        /// <summary>
        /// Exports the Generated or Cancel invoice list for the requested date range. The output is
        /// written straight to the HTTP response, and Response.End stops the request.
        /// </summary>
        private void Report()
        {
            DateTime fromDate = new DateTime();
            HandlerCommon.TryParseDateTime(HandlerCommon.nvc["fromDate"], out fromDate);
            // The dates are formatted as dd/MM/yyyy, so 5 March 2024 becomes "05/03/2024". In .NET
            // the "/" in a custom format is replaced by the current culture's date separator.
            string frmdate = fromDate.ToString("dd/MM/yyyy");
            DateTime toDate = new DateTime();
            HandlerCommon.TryParseDateTime(HandlerCommon.nvc["toDate"], out toDate);
            string todate = toDate.ToString("dd/MM/yyyy");

            DataTable dt = GetReport(frmdate, todate, HandlerCommon.nvc["for"]);
            CompOffice CO = new CompOffice();
            // Looks up the company's Name for the current code. It is used as the first title line
            // of both the CSV and the workbook.
            DataRow cmpdt = CO.GetClientDetailDro("Name", HandlerCommon.codeno, 0);
           
            // More than 65,000 rows sends a CSV file, and 65,000 or fewer sends a workbook. For
            // example, 70,000 rows go to CreateCSV and 500 rows go to the workbook. In the CSV
            // branch, a "for" value other than Generated or Cancel writes nothing.
            if (dt.Rows.Count > 65000)
            {
                if (HandlerCommon.nvc["for"] == "Generated")
                {
                    CreateCSV(dt, cmpdt["Name"].ToString(), "List of E-Invoice already generated", "Date (" + frmdate + " to " + todate + ")");
                }
                else if (HandlerCommon.nvc["for"] == "Cancel")
                {
                    CreateCSV(dt, cmpdt["Name"].ToString(), "E-invoice Cancel Report", "Date (" + frmdate + " to " + todate + ")");
                }
            }
            else
            {
                // The file name and the sheet layout depend on "for". Generated and Cancel use the
                // same 21 columns, each with a width, header text, the source column name in dt,
                // and a type.
                string filename = "generatedinvoice.xls";
                ExcelWork EW = new ExcelWork();
                ExSheet Sheet = new ExSheet();
                Sheet.Name = "WorkBook";
                if (HandlerCommon.nvc["for"] == "Generated")
                {
                    filename = "generatedinvoice.xls";
                    Sheet.Title = new string[] { cmpdt["Name"].ToString(), "List of E-Invoice already generated", "Date (" + frmdate + " to " + todate + ")" };
                    Sheet.Column.Add(new ExSheetColumn(40, "IRN No.", "Irn", "string"));
                    Sheet.Column.Add(new ExSheetColumn(20, "Acknowledgement No", "AckNo", "string"));
                    Sheet.Column.Add(new ExSheetColumn(20, "Acknowledgement date", "AckDt", "string"));
                    Sheet.Column.Add(new ExSheetColumn(20, "Type", "Typ", "string"));
                    Sheet.Column.Add(new ExSheetColumn(15, "GSTIN", "ctin", "string"));
                    Sheet.Column.Add(new ExSheetColumn(30, "Name", "cname", "string"));
                    Sheet.Column.Add(new ExSheetColumn(20, "Pos", "Pos_State", "string"));
                    Sheet.Column.Add(new ExSheetColumn(20, "Supply Type", "SupTyp", "string"));
                    Sheet.Column.Add(new ExSheetColumn(20, "Invoice No", "No", "string"));
                    Sheet.Column.Add(new ExSheetColumn(15, "Invoice Date", "Dt", "string"));
                    Sheet.Column.Add(new ExSheetColumn(15, "Taxable Value", "txval", "decimal"));
                    Sheet.Column.Add(new ExSheetColumn(15, "IGST", "iamt", "decimal"));
                    Sheet.Column.Add(new ExSheetColumn(15, "CGST", "camt", "decimal"));
                    Sheet.Column.Add(new ExSheetColumn(15, "SGST", "samt", "decimal"));
                    Sheet.Column.Add(new ExSheetColumn(15, "CESS", "csamt", "decimal"));
                    Sheet.Column.Add(new ExSheetColumn(15, "Invoice Amount", "val", "decimal"));
                    Sheet.Column.Add(new ExSheetColumn(15, "E-Way Bill No", "Ew_billno", "string"));
                    Sheet.Column.Add(new ExSheetColumn(15, "E-Way Bill Date", "Ew_billDate", "string"));
                    Sheet.Column.Add(new ExSheetColumn(15, "validUpto", "validUpto", "string"));
                    Sheet.Column.Add(new ExSheetColumn(30, "Transporter Name", "TransName", "string"));
                    Sheet.Column.Add(new ExSheetColumn(15, "Vehicle No.", "VehNo", "string"));


                }
                else if(HandlerCommon.nvc["for"] == "Cancel")
                {
                    filename = "canceleinvoice.xls";
                    Sheet.Title = new string[] { cmpdt["Name"].ToString(),"E-invoice Cancel Report", "Date (" + frmdate + " to " + todate + ")" };
                    Sheet.Column.Add(new ExSheetColumn(40, "IRN No.", "Irn", "string"));
                    Sheet.Column.Add(new ExSheetColumn(20, "Acknowledgement No", "AckNo", "string"));
                    Sheet.Column.Add(new ExSheetColumn(20, "Acknowledgement date", "AckDt", "string"));
                    Sheet.Column.Add(new ExSheetColumn(20, "Type", "Typ", "string"));
                    Sheet.Column.Add(new ExSheetColumn(15, "GSTIN", "ctin", "string"));
                    Sheet.Column.Add(new ExSheetColumn(30, "Name", "cname", "string"));
                    Sheet.Column.Add(new ExSheetColumn(20, "Pos", "Pos_State", "string"));
                    Sheet.Column.Add(new ExSheetColumn(20, "Supply Type", "SupTyp", "string"));
                    Sheet.Column.Add(new ExSheetColumn(20, "Invoice No", "No", "string"));
                    Sheet.Column.Add(new ExSheetColumn(15, "Invoice Date", "Dt", "string"));
                    Sheet.Column.Add(new ExSheetColumn(15, "Taxable Value", "txval", "decimal"));
                    Sheet.Column.Add(new ExSheetColumn(15, "IGST", "iamt", "decimal"));
                    Sheet.Column.Add(new ExSheetColumn(15, "CGST", "camt", "decimal"));
                    Sheet.Column.Add(new ExSheetColumn(15, "SGST", "samt", "decimal"));
                    Sheet.Column.Add(new ExSheetColumn(15, "CESS", "csamt", "decimal"));
                    Sheet.Column.Add(new ExSheetColumn(15, "Invoice Amount", "val", "decimal"));
                    Sheet.Column.Add(new ExSheetColumn(15, "E-Way Bill No", "Ew_billno", "string"));
                    Sheet.Column.Add(new ExSheetColumn(15, "E-Way Bill Date", "Ew_billDate", "string"));
                    Sheet.Column.Add(new ExSheetColumn(15, "validUpto", "validUpto", "string"));
                    Sheet.Column.Add(new ExSheetColumn(30, "Transporter Name", "TransName", "string"));
                    Sheet.Column.Add(new ExSheetColumn(15, "Vehicle No.", "VehNo", "string"));
                }
                
                // Sheet.Table must be set after the columns are defined, because each
                // ExSheetColumn names the dt column it reads.
                Sheet.Table = dt;
                EW.Sheet(Sheet);
                

                System.IO.Stream Excelstream = new MemoryStream();
                EW.book.SaveAs(Excelstream, NativeExcel.XlFileFormat.xlOpenXMLWorkbook);

                byte[] datafile = new byte[Excelstream.Length];
                Excelstream.Position = 0;
                Excelstream.Read(datafile, 0, (int)Excelstream.Length);
                Excelstream.Close();
                // Clears any output already buffered, sets the Excel content type and the
                // attachment file name, saves the workbook straight into the response stream, and
                // ends the response.
                System.Web.HttpContext.Current.Response.Clear();
                System.Web.HttpContext.Current.Response.ContentType = "application/vnd.ms-excel";
                System.Web.HttpContext.Current.Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=" + filename);
                EW.book.SaveAs(System.Web.HttpContext.Current.Response.OutputStream);
                System.Web.HttpContext.Current.Response.End();
            }
              
        }

        /// <summary>
        /// Writes the rows to EInvoiceReport.csv in the company's data folder for the current
        /// financial year, then sends that file as a download. The three title strings become the
        /// lines after the separator hint.
        /// </summary>
        private void CreateCSV(DataTable dt,string tittle, string tittle2, string tittle3)       
        {
            string filepath = System.IO.Path.Combine(pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString()), "EInvoiceReport.csv");
            // Any earlier report file at this path is deleted before a new one is written.
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }

            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(new System.IO.FileStream(filepath, System.IO.FileMode.Create, System.IO.FileAccess.Write)))
            {
                // The "sep=," first line is the hint spreadsheet programs use to pick comma as the
                // delimiter. The three title lines and the quoted header row follow it.
                sw.WriteLine("sep=,");
                sw.WriteLine(tittle);
                sw.WriteLine(tittle2);
                sw.WriteLine(tittle3);
                sw.WriteLine("\"IRN No.\",\"Acknowledgement No\",\"Acknowledgement date\",\"Type\",\"GSTIN\",\"Name\",\"Pos\",\"Supply Type\",\"Invoice No\",\"Invoice Date\",\"Taxable Value\",\"IGST\",\"CGST\",\"SGST\",\"CESS\",\"Invoice Amount\",\"E-Way Bill No\",\"E-Way Bill Date\",\"validUpto\",\"Transporter Name\",\"Vehicle No.\"");

                //write data
                foreach (DataRow row in dt.Rows)
                {
                    string rowitem = row["Irn"].ToString() + ",";
                    // AckNo is written inside quotes with "A " before it and a space after it, so
                    // 123 becomes "A 123 " and the cell holds text instead of a number.
                    rowitem += string.Format("\"A {0} \",", row["AckNo"].ToString());
                    rowitem += row["AckDt"].ToString() + ",";
                    rowitem += row["Typ"].ToString() + ",";
                    rowitem += row["ctin"].ToString() + ",";
                    // Party names may contain commas or quotes, so the name is quoted and each
                    // inner quote is doubled, following CSV convention. For example, Say "Hi"
                    // becomes "Say ""Hi""". TransName below is handled the same way.
                    rowitem += "\"" + row["cname"].ToString().Replace("\"", "\"\"") + "\",";
                    rowitem += row["Pos_State"].ToString() + ",";
                    rowitem += row["SupTyp"].ToString() + ",";
                    rowitem += row["No"].ToString() + ",";
                    rowitem += row["Dt"].ToString() + ",";
                    rowitem += row["txval"].ToString() + ",";
                    rowitem += row["iamt"].ToString() + ",";
                    rowitem += row["camt"].ToString() + ",";
                    rowitem += row["samt"].ToString() + ",";
                    rowitem += row["csamt"].ToString() + ",";
                    rowitem += row["val"].ToString() + ",";
                    rowitem += row["Ew_billno"].ToString() + ",";
                    rowitem += row["Ew_billDate"].ToString() + ",";
                    rowitem += row["validUpto"].ToString() + ",";
                    rowitem += "\"" + row["TransName"].ToString().Replace("\"", "\"\"") + "\",";
                    rowitem += row["VehNo"].ToString() + ",";
                    sw.WriteLine(rowitem);
                }
            }

            // The StreamWriter is disposed at the end of the using block, so the file is complete
            // before it is read back in full and written to the response buffer.
            byte[] data = System.IO.File.ReadAllBytes(filepath);
            System.Web.HttpContext.Current.Response.Clear();
            System.Web.HttpContext.Current.Response.ContentType = "text/csv";
            System.Web.HttpContext.Current.Response.AddHeader("Pragma", "public");
            System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=EInvoiceReport.csv");
            System.Web.HttpContext.Current.Response.BufferOutput = true;
            System.Web.HttpContext.Current.Response.OutputStream.Write(data, 0, data.Length);
            System.Web.HttpContext.Current.Response.End();
        }

        /// <summary>
        /// Builds the bill list for repeway_APIlog.APIlog from one of two inputs, chosen by QryTyp.
        /// For any other QryTyp value an empty string is passed.
        /// </summary>
        private void APIlog()
        {
            string aryBill = "";
            if (HandlerCommon.nvc["QryTyp"].ToString() == "setv2")
            {
                string POSTString = string.Empty;
                //Extract received data from request stream.
                using (StreamReader reader = new StreamReader(System.Web.HttpContext.Current.Request.InputStream))
                {
                    POSTString = reader.ReadToEnd();
                }
                // The body is URL-decoded first, and then every backslash is doubled, so one
                // backslash becomes two before the text is split.
                POSTString = System.Web.HttpUtility.UrlDecode(POSTString).Replace("\\", "\\\\");
                aryBill = "bills=0";
                // Entries are separated by "~", and only the first space-separated token of each
                // entry is kept. For example, the body "101 a~102 b~" gives "bills=0,101,102".
                // Entries that are blank or start with a space are skipped.
                string[] aryLineitem = POSTString.Split('~');
                foreach (string item in aryLineitem)
                {
                    if (item.Trim() != "")
                    {
                        string[] l = item.Split(' ');
                        if (l.Length > 0 && l[0].Trim() != "")
                        {
                            aryBill += "," + l[0].Trim();
                        }
                    }
                }

            }
            else if (HandlerCommon.nvc["QryTyp"].ToString() == "Remove")
            {
                // The Remove branch takes a list already in the "bills=0,..." form and strips that
                // prefix, so "bills=0,101,102" becomes "101,102". If the prefix is missing, the
                // text is passed on unchanged.
                aryBill = HandlerCommon.nvc["Bill"];
                aryBill = aryBill.Replace("bills=0,", "");
            }
            repeway_APIlog _repeway_APIlog = new repeway_APIlog();
            HandlerCommon.Resp.data = HandlerCommon.SerializeObject(_repeway_APIlog.APIlog(aryBill), NullValueHandling.Include);
        }

        private void EIGetBill()
        {
        }
    }
}
