/*
 * Answers the AJAX calls behind the GST entry pages. It covers DC notes, SWOI and SIIE entries,
 * CrdtRecISD and partial ITC entries, nil-rated and nil-credit supplies, GSTIN lookups and a
 * GSTR-4X JSON export. Page_Load copies Request.Params into nvc, reads the client code from the
 * session, and switches on the "action" value to one private handler. Handlers take their input
 * from nvc or from a JSON body read off the request stream. They call DCNoteHandler,
 * InvoiceHandler or the usp_gst_DCNote stored procedure, and build a {"status":...} JSON string in
 * the shared json field. Replies go out through writeToEnd, which ends the request; GSTR4X_JSON
 * writes its own reply and changeNoteParty writes none. The fields codeNo, year, period and dcn
 * are filled per request, and the handlers that use them overwrite them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvraNia.Function;
using GSTExtLib.GST.Client;
using System.Globalization;
using System.Text;
using System.IO;

public partial class BrineVik_GSTR1_ajx_hndlr : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    #region Class  Level Variables
    /// <summary>
    /// Modifiable copy of Request.Params made in Page_Load; handlers read query, form and other
    /// request values from it instead of going back to Request.
    /// </summary>
    NameValueCollection nvc;
    /// <summary>
    /// Response text each handler builds and hands to writeToEnd; a catch block replaces whatever
    /// partial success text was built before the failure.
    /// </summary>
    string json = string.Empty;
    /// <summary>
    /// Client code taken from Session["GstCodeNo"]; Page_Load calls ToString on the session value,
    /// so a request without that session entry throws before any action runs.
    /// </summary>
    string codeNo = string.Empty;
    /// <summary>
    /// Value of the "action" parameter; besides choosing the branch in Page_Load, createSIIEL,
    /// createSIIELImp, cretateDCNOTEImp and RemoveDataFilter read it again to vary their queries
    /// and replies.
    /// </summary>
    string _action = string.Empty;
    /// <summary>
    /// Shared DCNoteHandler used by many handlers; several handlers declare a local _handler of
    /// their own that hides this one. The list loaders set setreprate and paging fields on
    /// whichever instance they use before calling it.
    /// </summary>
    DCNoteHandler _handler = new DCNoteHandler();
    GstComFun GstFun = new GstComFun();
    /// <summary>
    /// Starts as "2" and becomes "1" only when the request sends inv_sol_typ=1; createSIIEL reads
    /// it to choose the monthly period list for FormType 4. SaveSIIEDetail and SaveSWOIDtl declare
    /// locals of the same name that hide it.
    /// </summary>
    string inv_sol_typ = "2";
    /// <summary>
    /// Period and year are assigned by the handlers that need them; a branch that never sets period
    /// passes 0, as the GSTINNoName branch does.
    /// </summary>
    int period=0;
    int year=0;
    /// <summary>
    /// Path of the text log that ValidateGSTIN appends to, set in Page_Load.
    /// </summary>
    string LogFile2Write;
    /// <summary>
    /// Connection helper bound to a financial year; created in Page_Load only when "year" is sent,
    /// replaced in the GSTINNoName branch, and rebuilt by GSTR4X_JSON.
    /// </summary>
    EvraNia.CommFunctions.dataConnSQL dcn;
    #endregion

    #region event handler methods

    /// <summary>
    /// Entry point for every AJAX call: prepares the shared fields, then dispatches on "action".
    /// Each branch produces the whole response, because writeToEnd ends the request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // HttpCacheability.Server keeps the output cacheable at the server only, so browsers and
        // proxies are told not to cache these replies.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Request.Params merges query string, form, cookies and server variables. Copying it into
        // nvc lets the handlers look every input up the same way.
        nvc = new NameValueCollection(Request.Params);

        codeNo = Session["GstCodeNo"].ToString();
        _action = nvc["action"];
        // The log sits in the Postxls folder one level above this page; ValidateGSTIN records each
        // lookup result there.
        LogFile2Write = MapPath("../Postxls/ajx_hndlr.txt");

        // Any value other than "1", including an absent one, leaves the default "2".
        if (nvc["inv_sol_typ"] != null && nvc["inv_sol_typ"] == "1")
        {
            inv_sol_typ = "1";
        }
        if (nvc["year"] != null)
        {
            // The GSTIN branches and the _Books actions call dcn directly, so they need the "year"
            // parameter; without it dcn stays null.
            dcn = new EvraNia.CommFunctions.dataConnSQL(EvraNia.CommFunctions.sSoftwares.SOFT_GST, Convert.ToInt32(nvc["year"]));
        }
        // writeToEnd ends the request, so a call without an action gets this message and the
        // switch below is not reached.
        if (string.IsNullOrEmpty(_action))
        {
            writeToEnd("Invalid use of url !");
        }
        // An action value that matches no case falls through the switch and the response stays
        // empty.
        switch (_action)
        {
            //Load DCNote list
            case "dcnoteLst":
                DCNoteList();
                break;

            //Without Invoice insert DC Notes
            case "insrtwithoutinv":
                InsertRecordWithOutInvoice();
                break;

            //Load DCNote Detail For Edit
            case "dcnoteDtl":
                getDCNoteDetail();
                break;

            // Opening Party Pop up
            case "changeParty":
                changeNoteParty();
                break;

            //Save DCNote Header
            case "savedcnoteDtl":
                SaveDCNoteDetail();
                break;
            
            //Save DCNote Line Item
            case "SaveDCNoteItemDetail":
                SaveDCNoteItemDetail();
                break;

            //Delete DCNote
            case "DeleteDCNote":
                DeleteDCNote();
                break;

            //Delete DCNote multi
            case "DeleteDCNoteMulti":
                DeleteDCNoteMulti();
                break;

            //Delete DCNote Line Item
            case "delNoteItem":
                DelNoteItem();
                break;

            // Both action names run the same method; it reads _action to choose the note's period
            // and whether the reply carries a period.
            case "cretateDCNOTEImp":
            case "cretateDCNOTEImpINV":
                cretateDCNOTEImp();
                break;

            case "InvoiceHSN":
                GetInvoiceHsnCode();
                break;

            // Duplicate check for a note number. An empty dcnoteid is sent as 0, and an absent
            // amendment key becomes "". The handler's Boolean is returned as the bare text "True"
            // or "False".
            case "CheckDuplicationNoteNo":
                DCNoteHandler objHandler = _handler;
                string _codeno = codeNo;
                int _year = Convert.ToInt32(nvc["Year"]);
                int _dcnoteId = (nvc["dcnoteid"] == "") ? 0 : Convert.ToInt32(nvc["dcnoteid"]);
                string _supptyp = (nvc["supply_type"]);
                string _ctin = (nvc["cgstin"]);
                string _noteno = (nvc["noteno"]);
                string _amend =(nvc["amendment"]!=null)? (nvc["amendment"]): "" ;
                Boolean result = objHandler.CheckDuplicationNoteNo(_codeno, _year, _dcnoteId, _supptyp, _ctin, _noteno, _amend);
                writeToEnd(result.ToString());
                break;

            //Nil Rated,Exempted,Non GST Supply
            case "niltaxsupp":
                NillTaxableSupplies();
                break;

            case "savenilltaxsupplies":
                SaveNillTaxSupplies();
                break;
            /********* Nill Creditable Supplies ************/
            case "nilcrdtsupp":
                NillCreditableSupplies();
                break;

            case "delnlcrdtsupp":
                DelNilCreditSupply();
                break;

            case "savecreditsupply":
                SaveCreditSupply();
                break;
            /******************************************/
            
            /******** Supply WithOut Invoice **********/
            //Save SWOI Item Detail
            case "saveswoiitemdetail":
                saveSWOIItemdetail();
                break;

            //Save SWOI Detail
            case "saveswoidtl":
                SaveSWOIDtl();
                break;

            //Get Swoi Item Loads
            case "swoiitemload":
                SWOIItemload();
                break;

            //Get Swoi Main Loads
            case "swoimainload":
                SWOIMainLoad();
                break;

            //Get Swoi Delete Item
            case "delswoiItem":
                DelSwoiItem();
                break;

            //Delete Swoi Delete Main
            case "deleteswoimain":
                DeleteSwoiMain();
                break;

            case "DeleteSWOIMulti":
                DeleteSWOIMulti();
                break;

            /****** SUPPLY INVOICE EARLIER ISSUED ********/
            //Supply Invoice Earlier Issued Main Load
            case "siiemainload":
                SIIEMainLoad();
                break;

            //Supply Invoice Earlier Issued Delete Item
            case "delsiieItem":
                DelSiieItem();
                break;

            //Supply Invoice Earlier Issued Delete Main
            case "deletesiiemain":
                DeleteSiieMain();
                break;

            //Delete Selected Supply Invoice Earlier Issued
            case "deletesiiemainMulti":
                DeleteSiieMainMulti();
                break;

            //Supply Invoice Earlier Issued Load
            case "siieitemload":
                SIIEItemload();
                break;

            //Save Supply Invoice Earlier Issued Detail
            case "savesiiedetail":
                SaveSIIEDetail();
                break;

            //Save Supply Invoice Earlier Issued Detail
            case "savesiieitemdetail":
                SaveSiieItemDetail();
                break;

            // All these actions list candidate invoices for a picker. createSIIEL derives the
            // query type, the months scanned and the database used from _action.
            case "createSIIEL":
            case "createSIIELINV":
            case "createPITCREC":
            case "DCNOTEINVLST":
            case "DCNOTEINVLST1":
            case "DC2AMNDINVLST":
            case "createRFVOUCHER":
            case "createAMDSIIEL":
                createSIIEL();
                break;

            // All these actions create one entry from a picked record; createSIIELImp derives the
            // query type, the parameters and the reply link from the action value.
            case "createSIIELImp":
            case "createSIIELImpINV":
            case "createAmdSWOIImp":
            case "createRFVOUCHERINV":
            case "createAMDSIIELImp":
            case "cretateDC2AMNDImp":
                createSIIELImp();
                break;

            // Creates an entry straight from an autoid without the picker; see createSIIELImpSkip
            // for how its failures surface.
            case "SIIELSkip":
                createSIIELImpSkip();
                break;
            /*************************************************/

            /***** CREDIT RECEIVED IN ISD *****/
            //CrdRecISD List
            case "crdtrecisdlist":
                CrdtRecISDList();
                break;
            //CrdRecISD Item
            case "crdtrecisditem":
                CrdtRecISDItem();
                break;

            //Delete Selected CrdRecISD
            case "deletecrdtrecisdmainmulti":
                DeleteCrdtRecISDMainMulti();
                break;

            //Delete CrdRecISD Main
            case "deletecrdtrecisdmain":
                DeleteCrdtRecISDMain();
                break;

            //Delete CrdRecISD Item
            case "deletecrdtrecisditem":
                DeleteCrdtRecISDItem();
                break;
            //Save CrdRecISD Main
            case "savecrdtisdmain":
                SaveCrdtISDMain();
                break;
            //Save CrdRecISD Item
            case "savecrdrecisditem":
                SaveCrdRecISDItem();
                break;
            /**********************************/

            /***** PARTIAL ITC RECEIVED *****/
            //PartialITCRec List
            case "paritcreclist":
                PartialITCReceivedList();
                break;
            //Save PartialITCRec Item
            case "saveparitcrecitem":
                SavePartialITCRecItem();
                break;
            //Save PartialITCRec Main
            case "saveparitcrecdmain":
                SavePartialITCRecMain();
                break;
            //Partial ITC Item List
            case "partialitcreceiveditem":
                PartialITCReceivedItem();
                break;
            //Delete PartialITCRec Item
            case "deletepartialitcrecitem":
                DeletePartialITCRecItem();
                break;
            //Delete PartialITCRec Main
            case "deletepartialitcrecmain":
                DeletePartialITCRecMain();
                break;

            case "cretatePITCRECImp":
                cretatePITCRECImp();
                break;
            /**********************************/

            //Generate JSON file for GSTR-2
            case "generatejson2":
            // generatejson2, generatejson4 and generatejson2file all run the same GSTR2_JSON
            // export.
            case "generatejson4":
                GSTR2_JSON();
                break;
            //Generate JSON file for GSTR-2
            case "generatejson2file":
                GSTR2_JSON();
                break;
            //Generate JSON file for GSTR-4X
            case "generatejson4x":
            // Both GSTR-4X actions run GSTR4X_JSON, which writes a temp file and answers
            // "SUCCESS".
            case "generatejson4xfile":
                GSTR4X_JSON();
                break;
            case "pndnglst":
                LoadPrvPndngTrnsfr();
                break;
            case "updatePOS":
                UpdatePOS();
                break;
            // Lists GSTIN rows (query type 59) from the request year's database. When those
            // connections have an entDb, rows from the previous and the following year's databases
            // are merged in, so the list spans up to three years.
            case "GSTINNoName":
                int _gstinYear = Convert.ToInt32(nvc["year"]);
                // The field period has not been assigned on this path, so 0 is passed as the
                // period.
                DataSet fds = dcn.FillDataset("usp_gst_DCNote", "@QryTyp~@supply_type~@codeno~@period", new object[] { 59, nvc["supply_type"], codeNo, period });
                fds.Tables[0].TableName = "TblGSTIN";

                
                // Only years after 2017 look back one year; for 2018 the 2017 database is read as
                // well.
                if (_gstinYear > 2017)
                {
                    // dcn is replaced here and at the next-year step, so after this branch the
                    // field points at the last connection opened.
                    dcn = new EvraNia.CommFunctions.dataConnSQL(EvraNia.CommFunctions.sSoftwares.SOFT_GST, Convert.ToInt32(nvc["year"]) - 1);
                    if (dcn.entDb != null)
                    {
                        DataSet _fds = dcn.FillDataset("usp_gst_DCNote", "@QryTyp~@supply_type~@codeno~@period", new object[] { 59, nvc["supply_type"], codeNo, period });
                        _fds.Tables[0].TableName = "TblGSTIN";
                        // DataTable.Merge into a table without a primary key appends the other
                        // year's rows rather than matching them, so the same GSTIN can appear once
                        // per year.
                        fds.Tables[0].Merge(_fds.Tables[0]);
                    }
                }

                // The next year is tried for every year; when the helper yields no entDb the merge
                // is skipped.
                dcn = new EvraNia.CommFunctions.dataConnSQL(EvraNia.CommFunctions.sSoftwares.SOFT_GST, Convert.ToInt32(nvc["year"]) + 1);
                if (dcn.entDb != null)
                {
                    DataSet _fds = dcn.FillDataset("usp_gst_DCNote", "@QryTyp~@supply_type~@codeno~@period", new object[] { 59, nvc["supply_type"], codeNo, period });
                    _fds.Tables[0].TableName = "TblGSTIN";
                    fds.Tables[0].Merge(_fds.Tables[0]);
                }

                JsonSerializerSettings jss = new JsonSerializerSettings();
                jss.Formatting = Formatting.None;
                jss.NullValueHandling = NullValueHandling.Include;
                // NullValueHandling.Include keeps null columns in the serialized DataSet, so each
                // table keeps a fixed set of fields for the page.
                json = JsonConvert.SerializeObject(fds, jss);
                json = "{\"status\":\"success\", \"data\":" + json + "}";
                writeToEnd(json);
                break;

            case "ValidateGSTIN":
                ValidateGSTIN(0);
                break;
            case "GSTINNoName_Books":
                // Books variants read period with TryParse, leaving 0 when it is absent or not a
                // number; finyear goes to Usp_Gst_XL_Import as text. Action 10 lists GSTINs here,
                // action 12 below updates names.
                int.TryParse(nvc["period"].ToString(), out period);
	            DataSet ds = dcn.FillDataset("Usp_Gst_XL_Import", "@action_id~@supplytype~@client_Id~@period~@finyear", new object[] { 10, nvc["supply_type"], codeNo, period, nvc["year"].ToString() });
	            ds.Tables[0].TableName = "TblGSTIN";
	            JsonSerializerSettings jsb = new JsonSerializerSettings();
                jsb.Formatting = Formatting.None;
                jsb.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(ds, jsb);
                json = "{\"status\":\"success\", \"data\":" + json + "}";
                writeToEnd(json);
                break;
            case "ValidateGSTIN_Books":
                // Same lookup as ValidateGSTIN, but the result is saved through Usp_Gst_XL_Import
                // instead of usp_gst_DCNote.
                ValidateGSTIN(0,true);
                break;
            case "UpdateNames_Books":
                int.TryParse(nvc["period"].ToString(), out period);
	            // Runs action 12 of Usp_Gst_XL_Import for the client, period and year, then
	            // replies with a bare success; any exception from the procedure is not caught
	            // here.
	            dcn.ExecNonQry("Usp_Gst_XL_Import", "@action_id~@supplytype~@client_Id~@period~@finyear", new object[] { 12, nvc["supply_type"], codeNo, period, nvc["year"].ToString() });
                json = "{\"status\":\"success\"}";
                writeToEnd(json);
                break;
        }
    }

    /// <summary>
    /// Default overload used by the ValidateGSTIN action; it saves the result through the DC note
    /// procedure, not the books one.
    /// </summary>
    private void ValidateGSTIN(int NoOfVerify) { ValidateGSTIN(NoOfVerify, false); }
    /// <summary>
    /// Looks up the GSTIN in nvc through GSTINDetails, retries while the lookup answers
    /// "error:Verify Again", and otherwise saves names, party type, constitution code and
    /// registration date. Each outcome is logged, and the reply is a single short text rather than
    /// JSON.
    /// </summary>
    private void ValidateGSTIN(int NoOfVerify,bool _isBooks)
    {
        GSTRJson.GSTR.WriteLog(LogFile2Write, "ValidateGSTIN Start with " + NoOfVerify.ToString());
        EvraNia.GSTINDetails objGSTIN = new EvraNia.GSTINDetails();
        string GSTINjSon = objGSTIN.GetGSTINDetails(nvc["GSTIN"],false);
        // A blank GSTIN is answered with an empty reply after the lookup above; writeToEnd ends
        // the request, so nothing below runs for it.
        if (nvc["GSTIN"].Trim() == "")
            writeToEnd("");
        GSTRJson.GSTR.WriteLog(LogFile2Write, "GSTINjSon=" + GSTINjSon);
        // Retry trace: the first call passes 0, then the method calls itself with 1, 2 and 3. When
        // the lookup still says "Verify Again" at count 3, the reply is "<GSTIN>:Verify Again", so
        // one request makes at most four lookups.
        if (GSTINjSon == "error:Verify Again")
        {
            if (NoOfVerify == 3)
            {
                GSTRJson.GSTR.WriteLog(LogFile2Write, "Validate GSTIN: " + nvc["GSTIN"].Trim() + "   Status:Not Verified");
                writeToEnd(nvc["GSTIN"].ToString() + ":Verify Again");
            }
            else
            {
                GSTRJson.GSTR.WriteLog(LogFile2Write, "Validate GSTIN: " + nvc["GSTIN"].Trim() + "   Status:Verifying Again:" + NoOfVerify.ToString());
                NoOfVerify += 1;
                ValidateGSTIN(NoOfVerify, _isBooks);
            }
            // The recursive call has already written the reply and ended the request; the return
            // keeps this frame from reading the failed lookup text.
            return;
        }
        // Other failures arrive as "error:<text>". Substring(6) drops the "error:" prefix for the
        // log, while the client only receives "<GSTIN>:INVALID". The length test needs at least
        // one character after the prefix.
        if (GSTINjSon.Length > 6 && GSTINjSon.Substring(0, 5) == "error")
        {
            GSTRJson.GSTR.WriteLog(LogFile2Write, "Validate GSTIN: " + nvc["GSTIN"].Trim() + "   Status:" + GSTINjSon.Substring(6).ToUpper());
            writeToEnd(nvc["GSTIN"].ToString() + ":INVALID");
            return;
        }
        {
            JObject dcinvjson = null;
            bool isError = false;
            try
            {
                dcinvjson = (JObject)JsonConvert.DeserializeObject(GSTINjSon);
            }
            catch
            {
                isError = true;
            }
            // Text that does not parse as a JSON object is answered "OK" without saving;
            // writeToEnd ends the request before the null dcinvjson below is read.
            if (isError)writeToEnd("OK");
            string entityName = JsV(dcinvjson,"lgnm");
            // ctb holds the constitution text; GetStatusByName turns it into a short code, or ""
            // when the wording is not in its list.
            string entityType = GetStatusByName(JsV(dcinvjson,"ctb")); 
            // The trade name is stored when the lookup has a tradeNam key; otherwise the legal
            // name lgnm is used twice, as name and legal name.
            string Name = (dcinvjson["tradeNam"] != null) ? JsV(dcinvjson,"tradeNam") : JsV(dcinvjson,"lgnm"); 
            string gstin = nvc["GSTIN"];
            string registrationdate = JsV(dcinvjson,"rgdt");
            // rgdt is read as day/month/year split on '/'; "15/07/<yyyy>" gives day 15 and month 7
            // and is formatted as "15-Jul-<yyyy>", with the month abbreviation taken from the
            // current culture.
            int _Year = Convert.ToInt32(registrationdate.Split('/')[2]);
            int _Month = Convert.ToInt32(registrationdate.Split('/')[1]);
            registrationdate = new DateTime(_Year, _Month, Convert.ToInt32(registrationdate.Split('/')[0])).ToString("dd-MMM-yyyy"); // "01-Apr-2017"
            string fillDtlType = "1";
            string PartyType = JsV(dcinvjson,"dty");
            // dty text is compared after trimming and upper-casing both sides, then shortened to
            // ISD, SEZ (unit or developer), TC, CTP, TD or CEFC. Any other party type is saved as
            // the lookup returned it.
            if (PartyType.ToUpper().Trim() == "Input Service Distributor (ISD)".ToUpper()) PartyType = "ISD";
            else if (PartyType.ToUpper().Trim() == "SEZ Unit".ToUpper() || PartyType.ToUpper().Trim() == "SEZ Developer".ToUpper()) PartyType = "SEZ";
            else if (PartyType.ToUpper().Trim() == "Tax Collector (Electronic Commerce Operator)".ToUpper()) PartyType = "TC";
            else if (PartyType.ToUpper().Trim() == "Casual Taxable Person".ToUpper()) PartyType = "CTP";
            else if (PartyType.ToUpper().Trim() == "Tax Deductor".ToUpper()) PartyType = "TD";
            else if (PartyType.ToUpper().Trim() == "Consulate or Embassy of Foreign Country".ToUpper()) PartyType = "CEFC";
            string supply_type = nvc["supply_type"];
            // The normal path saves through usp_gst_DCNote query 60 with period 0. The books path
            // saves through Usp_Gst_XL_Import action 11 with the request's period and year.
            if (!_isBooks)
                dcn.ExecNonQry("usp_gst_DCNote", "@QryTyp~@EntityType~@Name~@GSTIN_UID~@ApplyFrom~@fillDtlType~@PartyType~@codeNo~@Period~@supply_type~@LegalName",
                    new object[] { 60, entityType, Name, gstin, registrationdate, fillDtlType, PartyType, codeNo, 0, nvc["supply_type"], entityName });
            else
            {
                int.TryParse(nvc["period"].ToString(), out period);
                dcn.ExecNonQry("Usp_Gst_XL_Import", "@action_id~@fieldValue~@ClientGSTIN~@client_Id~@period~@finyear~@supplytype~@LegalName",
                    new object[] { 11, Name, gstin, codeNo, period, nvc["year"].ToString(), nvc["supply_type"], entityName });
            }
            GSTRJson.GSTR.WriteLog(LogFile2Write, "Validate GSTIN: " + nvc["GSTIN"].Trim() + "   Status:OK");
            writeToEnd("OK");
        }
    }

    /// <summary>
    /// Maps a constitution-of-business text to a short code. The two HUF wordings share one code,
    /// and the five society, club, trust and AOP wordings share "AOP". The switch compares exact
    /// text, so other wordings or a change of case give "".
    /// </summary>
    private string GetStatusByName(string rStatus)
    {
        string st = "";
        switch (rStatus)
        {
            case "Proprietorship":
                st = "PROP"; break;
            case "Hindu Undivided Family (HUF)":
            case "Hindu Undivided Family":
                st = "HUF"; break;
            case "LLP":
                st = "LLP"; break;
            case "Foreign LLP":
                st = "FLLP"; break;
            case "Partnership":
                st = "PART"; break;
            case "Society":
            case "Club":
            case "Trust":
            case "AOP":
            case "Society/Club/Trust/AOP":
                st = "AOP"; break;
            case "Private Limited Company":
                st = "PRIV"; break;
            case "Public Limited Company":
                st = "PUBL"; break;
            case "Unlimited Company":
                st = "UCMP"; break;
            case "Public Sector Undertaking":
                st = "PSU"; break;
            case "Foreign Company":
                st = "FCMP"; break;
            case "Statutory Body":
                st = "SBDY"; break;
            case "Local Authority":
                st = "LAUT"; break;
            case "Government Department":
                st = "GDPT"; break;
            case "Other":
                st = "OTHR"; break;
        }
        return st;
    }

    #endregion

    #region methods
    /// <summary>
    /// Changes the POS of one invoice through _handler.UpdatePOS. An empty invoiceid is passed as
    /// 0, and amendment "Y" becomes 1 while any other value becomes 0. PageID goes through
    /// untouched; a handler exception becomes a failed reply carrying its message.
    /// </summary>
    private void UpdatePOS()
    {
        int _year = int.Parse(nvc["year"]);
        int _period = int.Parse(nvc["period"]);
        int _invoiceid = nvc["invoiceid"].ToString() == "" ? 0 : int.Parse(nvc["invoiceid"]);
        int _amendment = (nvc["amendment"] != null && nvc["amendment"] == "Y") ? 1 : 0;
        string NewPOS = nvc["newpos"];
        string _stype = nvc["supply_type"];
        // State code "25" is saved as "26"; SaveSWOIDtl and SaveDCNoteDetail apply the same
        // rewrite to their pos and state codes.
        if (NewPOS == "25") NewPOS = "26";
        try
        {
            _handler.UpdatePOS(codeNo, _period, _year, _invoiceid, _stype, NewPOS, nvc["PageID"], _amendment);
            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Returns pending transfers for the period, tagged with the period that follows the last GSTR3
    /// filing row for the client.
    /// </summary>
    private void LoadPrvPndngTrnsfr()
    {
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);

            string _supply_type = nvc["supply_type"];
            int _amendment = (nvc["amendment"] != null && nvc["amendment"] == "Y") ? 1 : 0;

            DataTable tableFilingInfo = _handler.GetFilingInfo(_supply_type, codeNo, year, period, "GSTR3");

            int _maxPeriod = -1;
            if (tableFilingInfo.Rows.Count > 0)
            {
                // _maxPeriod is the Period of the last filing row plus one, wrapping 13 back to 1.
                // A last Period of 5 gives 6; a last Period of 12 gives 1. With no rows it stays
                // -1.
                _maxPeriod = Convert.ToInt32(tableFilingInfo.Rows[tableFilingInfo.Rows.Count - 1]["Period"]) + 1;
                if (_maxPeriod == 13) _maxPeriod = 1;
            }
            DataSet PrvPndngTrnsfr = null;
            int _IsLastMonth = 0;
            // _IsLastMonth is 1 when the requested period equals _maxPeriod - 1. With a last
            // Period of 5, a request for period 5 sends 1 and any other period sends 0.
            if (((_maxPeriod) - 1) == period) _IsLastMonth = 1;
            PrvPndngTrnsfr = _handler.GetPrvPndngTrnsfr(codeNo, year, period, _supply_type, _amendment, _IsLastMonth);
            PrvPndngTrnsfr.Tables[0].TableName = "PrvPndngTrnsfr";

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(PrvPndngTrnsfr, jss);

            // With no filing rows the reply is failed "Return not filed", even though the pending
            // data has already been fetched and serialized.
            if (_maxPeriod == -1)
                json = "{\"status\":\"failed\", \"data\":\"Return not filed\"}";
            else
                json = "{\"status\":\"success\",\"MaxPeriod\":\"" + _maxPeriod.ToString() + "\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Lists partial ITC entries for the period, filtered by the numeric entryfilter code. It
    /// appends a one-row Total table and filing info, which is always fetched for supply type "in".
    /// </summary>
    private void PartialITCReceivedList()
    {
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);

            DCNoteHandler _handler = new DCNoteHandler();
            DataSet tableInvoiceList = null;
            string eFil = nvc["entryfilter"].ToString();
            tableInvoiceList = _handler.GetPartialITCRecList(codeNo, year, period, Convert.ToInt32(eFil));
            tableInvoiceList.Tables[0].TableName = "PartialITCRec";

            // These columns are summed into the Total table; SetTotalTable skips any name the list
            // table does not have.
            string[] strTotal = { "iamt", "camt", "samt", "cessamt", "itc_iamt", "itc_camt", "itc_samt", "itc_cessamt" };
            tableInvoiceList.Tables.Add(SetTotalTable(strTotal, tableInvoiceList.Tables[0], "Total"));
            string filingEntryDtl = _handler.GetFilingInfo("in", codeNo, year, period);

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tableInvoiceList, jss);
            json = "{\"status\":\"success\", \"filingEntryDtl\":" + filingEntryDtl + ", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Loads one partial ITC entry with its items. paritcrec falls back to 0 when absent or not
    /// numeric, and the handler's DataSet must hold the header table first and the items table
    /// second.
    /// </summary>
    private void PartialITCReceivedItem()
    {
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            int paritcrec = 0;
            int.TryParse(nvc["paritcrec"], out paritcrec);

            DCNoteHandler _handler = new DCNoteHandler();
            DataSet tableInvoiceList = null;
            tableInvoiceList = _handler.GetPartialITCRecItem(codeNo, year, period, paritcrec);
            tableInvoiceList.Tables[0].TableName = "PartialITCRec";
            tableInvoiceList.Tables[1].TableName = "PartialITCRecItem";

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tableInvoiceList, jss);
            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Saves one partial ITC item sent as a JSON body. Each amount that is absent or not numeric
    /// becomes 0, because JsV returns "" and TryParse then fails. The id returned by the handler is
    /// sent back as autoid.
    /// </summary>
    private void SavePartialITCRecItem()
    {
        bool _amendment = (nvc["amendment"] == "Y") ? true : false;
        string requestFromPost;
        using (StreamReader inputStream = new StreamReader(Request.InputStream))
        {
            requestFromPost = inputStream.ReadToEnd();
        }
        JObject updateCRIL = (JObject)JsonConvert.DeserializeObject(requestFromPost);
        int autoId = 0;
        if (updateCRIL.Property("autoid") != null)
            int.TryParse(JsV(updateCRIL, "autoid").ToString(), out autoId);
        string period = JsV(updateCRIL, "period");
        try
        {
            // year is the shared field, filled from the body; period stays text and is converted
            // in the save call, so a non-numeric period becomes a failed reply.
            int.TryParse(JsV(updateCRIL, "year"), out year);
            period = JsV(updateCRIL, "period");
            int paritcrec = 0;
            int.TryParse(JsV(updateCRIL, "paritcrec"), out paritcrec);
            int.TryParse(JsV(updateCRIL, "autoid"), out autoId);

            // The invoice date passes through the handler's C2D_ddMMMyyyy before it is stored.
            string inv_dt = _handler.C2D_ddMMMyyyy(JsV(updateCRIL, "inv_dt"));
            string inv_num = JsV(updateCRIL, "inv_num");
            string spplyType = JsV(updateCRIL, "itm_status");
            string doctype = JsV(updateCRIL, "doc_typ");
            decimal iamt = 0;
            decimal.TryParse(JsV(updateCRIL, "iamt"), out iamt);
            decimal camt = 0;
            decimal.TryParse(JsV(updateCRIL, "camt"), out camt);
            decimal samt = 0;
            decimal.TryParse(JsV(updateCRIL, "samt"), out samt);
            decimal cessamt = 0;
            decimal.TryParse(JsV(updateCRIL, "cessamt"), out cessamt);
            decimal itc_iamt = 0;
            decimal.TryParse(JsV(updateCRIL, "itc_iamt"), out itc_iamt);
            decimal itc_camt = 0;
            decimal.TryParse(JsV(updateCRIL, "itc_camt"), out itc_camt);
            decimal itc_samt = 0;
            decimal.TryParse(JsV(updateCRIL, "itc_samt"), out itc_samt);
            decimal itc_cessamt = 0;
            decimal.TryParse(JsV(updateCRIL, "itc_cessamt"), out itc_cessamt);

            autoId = _handler.SaveUpdatePartialITCRecItem(year, codeNo, Convert.ToInt32(period), paritcrec,
                autoId, doctype, inv_dt, inv_num,
                iamt, camt, samt, cessamt, itc_iamt, itc_camt, itc_samt, itc_cessamt, spplyType);
            json = "{\"status\":\"success\",\"autoid\":\"" + autoId.ToString() + "\", \"data\":\"OK\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Saves the header of a partial ITC entry (stin, cname, state_cd) and replies with the
    /// paritcrec id the handler returns; a body without paritcrec sends 0.
    /// </summary>
    private void SavePartialITCRecMain()
    {
        bool _amendment = (nvc["amendment"] == "Y") ? true : false;
        string requestFromPost;
        using (StreamReader inputStream = new StreamReader(Request.InputStream))
        {
            requestFromPost = inputStream.ReadToEnd();
        }
        JObject updateCRIM = (JObject)JsonConvert.DeserializeObject(requestFromPost);
        int autoId = 0;
        if (updateCRIM.Property("autoid") != null)
            int.TryParse(JsV(updateCRIM, "autoid").ToString(), out autoId);
        string period = JsV(updateCRIM, "period");
        try
        {
            int.TryParse(JsV(updateCRIM, "year"), out year);
            period = JsV(updateCRIM, "period");

            string stin = JsV(updateCRIM, "stin");
            string cname = JsV(updateCRIM, "cname");
            string state_cd = JsV(updateCRIM, "state_cd");
            int paritcrec = 0;
            int.TryParse(JsV(updateCRIM, "paritcrec"), out paritcrec);

            paritcrec = _handler.SaveUpdatePartialITCRecMain(year, codeNo, Convert.ToInt32(period), stin, cname, state_cd, paritcrec);
            json = "{\"status\":\"success\",\"paritcrec\":\"" + paritcrec.ToString() + "\", \"data\":\"OK\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Deletes one item of a partial ITC entry; an absent or non-numeric paritcrec or autoid is
    /// passed as 0, and the handler's result text becomes data.
    /// </summary>
    private void DeletePartialITCRecItem()
    {
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            int paritcrec = 0;
            int.TryParse(nvc["paritcrec"], out paritcrec);
            int itemId = 0;
            int.TryParse(nvc["autoid"], out itemId);

            DCNoteHandler _handler = new DCNoteHandler();
            string del = string.Empty;
            del = _handler.DeletePartialITCRecItem(codeNo, year, period, paritcrec, itemId);
            json = "{\"status\":\"success\", \"data\":\"" + del + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);

    }

    /// <summary>
    /// Deletes a partial ITC entry whose id arrives as partrecid. period is converted inside the
    /// try, so a non-numeric period produces a failed reply rather than an unhandled error.
    /// </summary>
    private void DeletePartialITCRecMain()
    {
        string period = nvc["period"];
        int.TryParse(nvc["year"], out year);
        int crdrecId;
        int.TryParse(nvc["partrecid"], out crdrecId);
        try
        {
            string del = _handler.DeletePartialITCRecMain(codeNo, year, Convert.ToInt32(period), crdrecId);
            json = "{\"status\":\"success\", \"data\":\"" + del + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Creates a partial ITC entry from a picked invoice in one transaction and replies with a link
    /// to PartialITCRecEntry.htm carrying the new id.
    /// </summary>
    private void cretatePITCRECImp()
    {
        string win_val = nvc["win_val"];
        // gridId chooses the query type below: 1 gives 45, any other number gives 46.
        int _gridid = Int32.Parse(nvc["gridId"]);
        int _period = Int32.Parse(nvc["period"]);
        int _finyear = Int32.Parse(nvc["fin_year"]);
        string _supplytype = nvc["supply_type"];
        try
        {
            // win_val is '^'-separated: index 0 is the source invoice id, index 1 its month as a
            // name or number (GetMonthNum accepts both).
            string[] win_val_arr = win_val.Split(new char[] { '^' });
            object dcnoteId = null;
            string db_conn = new Function().GetDatabaseString(GSTExtLib.DB.ID, _finyear);
            using (SqlConnection conn = new SqlConnection(db_conn))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand cmdDCNote = new SqlCommand("usp_gst_DCNote", conn, tran);
                        cmdDCNote.CommandType = CommandType.StoredProcedure;
                        if (_gridid == 1) //ISD -- ITC Receieved
                            cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 45));
                        else //TAD -- ITC Distribution
                            cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 46));
                        cmdDCNote.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                        cmdDCNote.Parameters.Add(new SqlParameter("@period", _period));
                        cmdDCNote.Parameters.Add(new SqlParameter("@supply_type", _supplytype));
                        cmdDCNote.Parameters.Add(new SqlParameter("@invId", int.Parse(win_val_arr[0])));
                        cmdDCNote.Parameters.Add(new SqlParameter("@invoicePeriod", GetMonthNum(win_val_arr[1])));
                        // ExecuteScalar returns the first column of the first row; that value
                        // becomes the new entry's id in the link.
                        dcnoteId = cmdDCNote.ExecuteScalar();

                        tran.Commit();
                    }
                    catch (Exception se)
                    {
                        // Rolling back before rethrowing leaves nothing half-written; the outer
                        // catch then turns the error into a failed reply.
                        tran.Rollback();
                        throw se;
                    }
                }
                conn.Close();
            }
            string itemUrl = "GSTR1/PartialITCRecEntry.htm?paritcrec=" + dcnoteId.ToString();
            json = "{ \"status\":\"success\", \"href\": \"" + itemUrl + "\" }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// crdrecid carries ids joined by '~', for example "4~9" deletes 4 and then 9 with the same
    /// period and ent_typ. Each delete is a separate handler call with no transaction around the
    /// loop, so an exception stops the loop and leaves earlier deletes in place. The per-id result
    /// texts are not inspected.
    /// </summary>
    private void DeleteCrdtRecISDMainMulti()
    {
        string period = nvc["period"];
        int year;
        string[] crdrecids = nvc["crdrecid"].Split('~');
        int.TryParse(nvc["year"], out year);
        string ent_typ = nvc["ent_typ"];
        try
        {
            for (int k = 0; k < crdrecids.Length; k++)
                 _handler.DeleteCrdtRecISDMain(year, codeNo, Convert.ToInt32(period), Convert.ToInt32(crdrecids[k]), ent_typ);
            json = "{\"status\":\"success\", \"data\":\"OK\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Deletes one CrdtRecISD header by crdrecid and ent_typ; the handler's result text is returned
    /// as data.
    /// </summary>
    private void DeleteCrdtRecISDMain()
    {
        string period = nvc["period"];
        int year;
        int crdrecId;
        int.TryParse(nvc["year"], out year);
        int.TryParse(nvc["crdrecid"], out crdrecId);
        string ent_typ = nvc["ent_typ"];
        try
        {
            string del = _handler.DeleteCrdtRecISDMain(year, codeNo, Convert.ToInt32(period), crdrecId, ent_typ);
            json = "{\"status\":\"success\", \"data\":\"" + del + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Deletes one CrdtRecISD item. This one reads the key ent_type, while the header deletes read
    /// ent_typ.
    /// </summary>
    private void DeleteCrdtRecISDItem()
    {
        string period = nvc["period"];
        int year;
        int itemId;
        int.TryParse(nvc["year"], out year);
        int.TryParse(nvc["autoid"], out itemId);
        string ent_typ = nvc["ent_type"];
        try
        {
            string del = _handler.DeleteCrdtRecISDItem(year, codeNo, Convert.ToInt32(period), itemId, ent_typ);
            json = "{\"status\":\"success\", \"data\":\"" + del + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Saves one CrdtRecISD item from a JSON body. Amounts, rates and the available-credit figures
    /// become 0 when absent or not numeric, and the dates go to the handler as text. The handler's
    /// id is returned as autoid.
    /// </summary>
    private void SaveCrdRecISDItem()
    {
        bool _amendment = (nvc["amendment"] == "Y") ? true : false;
        string requestFromPost;
        using (StreamReader inputStream = new StreamReader(Request.InputStream))
        {
            requestFromPost = inputStream.ReadToEnd();
        }
        JObject updateCRIL = (JObject)JsonConvert.DeserializeObject(requestFromPost);
        int autoId = 0;
        if (updateCRIL.Property("autoid") != null)
            int.TryParse(JsV(updateCRIL, "autoid").ToString(), out autoId);
        string ent_type = JsV(updateCRIL, "ent_type");
        string period = JsV(updateCRIL, "period");
        try
        {
            int.TryParse(JsV(updateCRIL, "year"), out year);
            period = JsV(updateCRIL, "period");
            int crdrecId;
            int.TryParse(JsV(updateCRIL, "crdrecid"), out crdrecId);
            int.TryParse(JsV(updateCRIL, "autoid"), out autoId);

            string inv_dt = JsV(updateCRIL, "inv_dt");
            string inv_no = JsV(updateCRIL, "inv_no");
            string itmStatus = JsV(updateCRIL, "itm_status");
            decimal iamt = 0;
            decimal.TryParse(JsV(updateCRIL, "iamt"), out iamt);
            decimal camt = 0;
            decimal.TryParse(JsV(updateCRIL, "camt"), out camt);
            decimal samt = 0;
            decimal.TryParse(JsV(updateCRIL, "samt"), out samt);
            decimal cessamt = 0;
            decimal.TryParse(JsV(updateCRIL, "cessamt"), out cessamt);
            decimal inv_val = 0;
            decimal.TryParse(JsV(updateCRIL, "inv_val"), out inv_val);
            decimal irt = 0;
            decimal.TryParse(JsV(updateCRIL, "irt"), out irt);
            decimal crt = 0;
            decimal.TryParse(JsV(updateCRIL, "crt"), out crt);
            decimal srt = 0;
            decimal.TryParse(JsV(updateCRIL, "srt"), out srt);
            string txpddt = JsV(updateCRIL, "txpddt");
            decimal.TryParse(JsV(updateCRIL, "cessamt"), out cessamt);
            decimal valtxpaid = 0;
            decimal.TryParse(JsV(updateCRIL, "valtxpaid"), out valtxpaid);
            decimal igstavbl = 0;
            decimal.TryParse(JsV(updateCRIL, "igstavbl"), out igstavbl);
            decimal cgstavbl = 0;
            decimal.TryParse(JsV(updateCRIL, "cgstavbl"), out cgstavbl);
            decimal sgstavbl = 0;
            decimal.TryParse(JsV(updateCRIL, "sgstavbl"), out sgstavbl);
            decimal cessavbl = 0;
            decimal.TryParse(JsV(updateCRIL, "cessavbl"), out cessavbl);

            autoId = _handler.SaveUpdateCrdtRecISDItem(year, codeNo, Convert.ToInt32(period), ent_type,
                crdrecId, autoId, inv_dt, inv_no,
                iamt, camt, samt, cessamt, itmStatus, inv_val, irt, crt, srt, txpddt, valtxpaid,
                igstavbl, cgstavbl, sgstavbl, cessavbl);
            json = "{\"status\":\"success\",\"autoid\":\"" + autoId.ToString() + "\", \"data\":\"OK\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Saves a CrdtRecISD header from a JSON body. The mrcntid value is passed to the handler as
    /// subpltype, and the id it returns is sent back as crdrecid.
    /// </summary>
    private void SaveCrdtISDMain()
    {
        bool _amendment = (nvc["amendment"] == "Y") ? true : false;
        string requestFromPost;
        using (StreamReader inputStream = new StreamReader(Request.InputStream))
        {
            requestFromPost = inputStream.ReadToEnd();
        }
        JObject updateCRIM = (JObject)JsonConvert.DeserializeObject(requestFromPost);
        int autoId = 0;
        if (updateCRIM.Property("autoid") != null)
            int.TryParse(JsV(updateCRIM, "autoid").ToString(), out autoId);
        string ent_type = JsV(updateCRIM, "ent_type");
        string subpltype = JsV(updateCRIM, "mrcntid");
        string period = JsV(updateCRIM, "period");
        try
        {
            int.TryParse(JsV(updateCRIM, "year"), out year);
            period = JsV(updateCRIM, "period");

            string cgstin = JsV(updateCRIM, "cgstin");
            string cname = JsV(updateCRIM, "cname");
            string state_cd = JsV(updateCRIM, "state_cd");
            int crdrecId;
            int.TryParse(JsV(updateCRIM, "crdrecid"), out crdrecId);

            crdrecId = _handler.SaveUpdateCrdtRecISDMain(year, codeNo, Convert.ToInt32(period), ent_type, cgstin, cname, state_cd, crdrecId, subpltype);
            json = "{\"status\":\"success\",\"crdrecid\":\"" + crdrecId.ToString() + "\", \"data\":\"OK\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Loads one CrdtRecISD header and its items. The Total table sums the item table, the second
    /// one, so the handler must return header then items.
    /// </summary>
    private void CrdtRecISDItem()
    {
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            string ent_type = nvc["ent_type"];
            int crdtrecId;
            int.TryParse(nvc["crdtrecid"], out crdtrecId);

            DCNoteHandler _handler = new DCNoteHandler();
            DataSet tableInvoiceList = null;
            tableInvoiceList = _handler.GetCrdtRecISDItem(codeNo, year, period, ent_type, crdtrecId);
            tableInvoiceList.Tables[0].TableName = "CrdtRecISDMain";
            tableInvoiceList.Tables[1].TableName = "CrdtRecISDItem";
            string[] strTotal = { "iamt", "camt", "samt", "cessamt", "inv_val", "valtxpaid", "igstavbl", "cgstavbl", "sgstavbl", "cessavbl" };
            tableInvoiceList.Tables.Add(SetTotalTable(strTotal, tableInvoiceList.Tables[1], "Total"));

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tableInvoiceList, jss);
            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Lists CrdtRecISD headers for the period and entity type with the entryfilter code. Totals
    /// are summed over the header list, and filing info is fetched for the request's supply_type.
    /// </summary>
    private void CrdtRecISDList()
    {
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            string entityType = nvc["ent_type"];

            DCNoteHandler _handler = new DCNoteHandler();
            DataSet tableInvoiceList = null;
            string eFil = nvc["entryfilter"].ToString();
            tableInvoiceList = _handler.GetCrdtRecISDList(codeNo, year, period, entityType, Convert.ToInt32(eFil));
            tableInvoiceList.Tables[0].TableName = "CrdtRecISDList";

            string[] strTotal = { "iamt", "camt", "samt", "cessamt","amt_ded","grossSup","grossRetSup" };
            tableInvoiceList.Tables.Add(SetTotalTable(strTotal, tableInvoiceList.Tables[0], "Total"));
            string filingEntryDtl = _handler.GetFilingInfo(nvc["supply_type"], codeNo, year, period);

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tableInvoiceList, jss);
            json = "{\"status\":\"success\", \"filingEntryDtl\":" + filingEntryDtl + ", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Deletes several SIIE entries. invId_Period is a comma list of "id~period" pairs: "12~4,15~5"
    /// deletes 12 in period 4 and 15 in period 5. Results containing "Error~" are collected with
    /// that prefix removed and returned under "Error", while status stays success.
    /// </summary>
    private void DeleteSiieMainMulti()
    {
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            string _supply_type = nvc["supply_type"].ToString();
            string[] _invId_Period = nvc["invId_Period"].Split(',');
            bool _amendment = (nvc["amendment"] != null && nvc["amendment"] == "Y") ? true : false;

            DataTable tableInvoicesErrorArr = new DataTable();
            tableInvoicesErrorArr.Columns.Add("Description");
            for (int k = 0; k < _invId_Period.Length; k++)
            {
                // The pair is split on '~' twice: index 1 is the period and index 0 the id. A pair
                // without '~' throws and ends the loop early.
                period = int.Parse(_invId_Period[k].Split('~')[1]);
                int _invId = Convert.ToInt32(_invId_Period[k].Split('~')[0]);
                DCNoteHandler _handler = new DCNoteHandler();
                string del = _handler.DeleteSiieMain(codeNo, year, period, _invId, _supply_type, _amendment);
                if (del.IndexOf("Error~") >= 0)
                {
                    DataRow error = tableInvoicesErrorArr.NewRow();
                    error["Description"] = del.Replace("Error~", "");
                    tableInvoicesErrorArr.Rows.Add(error);
                }
            }
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            if (tableInvoicesErrorArr.Rows.Count > 0)
            {
                json = JsonConvert.SerializeObject(tableInvoicesErrorArr, jss);
                json = "{\"status\":\"success\", \"data\":\"OK\", \"Error\":" + json + "}";
            }
            else
                json = "{\"status\":\"success\", \"data\":\"OK\"}";
            writeToEnd(json);
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Deletes one SIIE entry for the period, supply type and amendment flag; the handler's text is
    /// returned as data.
    /// </summary>
    private void DeleteSiieMain()
    {
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            string _supply_type = nvc["supply_type"].ToString();
            int _invId = Convert.ToInt32(nvc["invId"]);
            bool _amendment = (nvc["amendment"] != null && nvc["amendment"] == "Y") ? true : false;

            DCNoteHandler _handler = new DCNoteHandler();
            string del = _handler.DeleteSiieMain(codeNo, year, period, _invId, _supply_type, _amendment);
            json = "{\"status\":\"success\", \"data\":\"" + del + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Deletes one SIIE item by autoid; the amendment flag is true only for "Y".
    /// </summary>
    private void DelSiieItem()
    {
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            string supply_type = nvc["supply_type"].ToString();
            bool _amendment = (nvc["amendment"] != null && nvc["amendment"] == "Y") ? true : false;
            int itemId = Convert.ToInt32(nvc["autoid"]);

            DCNoteHandler _handler = new DCNoteHandler();
            string del = _handler.DeleteSiieItem(codeNo, year, period, itemId, supply_type, _amendment);
            json = "{\"status\":\"success\", \"data\":\"" + del + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Loads one SIIE entry and its items for editing, with a Total table summed over the items.
    /// </summary>
    private void SIIEItemload()
    {
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            int invid = int.Parse(nvc["invId"]);
            bool _amendment = (nvc["amendment"] != null && nvc["amendment"] == "Y") ? true : false;

            DCNoteHandler _handler = new DCNoteHandler();
            DataSet tableInvoiceList = null;
            tableInvoiceList = _handler.GetSIIEItemList(codeNo, year, period, invid, _amendment);
            tableInvoiceList.Tables[0].TableName = "siieMain";
            tableInvoiceList.Tables[1].TableName = "siieItem";
            // When orgInvoiceYear is blank but YearDb holds a database name, the year is rebuilt.
            // The name is lower-cased, "brinevik" is dropped, the rest is parsed and 2000 added,
            // so a remainder of "19" gives "2019". At least one header row is needed.
            if (tableInvoiceList.Tables["siieMain"].Columns.Contains("orgInvoiceYear") && tableInvoiceList.Tables["siieMain"].Columns.Contains("YearDb") &&
                tableInvoiceList.Tables["siieMain"].Rows[0]["orgInvoiceYear"].ToString() == "" && tableInvoiceList.Tables["siieMain"].Rows[0]["YearDb"].ToString() != "")
                tableInvoiceList.Tables["siieMain"].Rows[0]["orgInvoiceYear"] = Convert.ToString(Convert.ToInt32(((string)tableInvoiceList.Tables["siieMain"].Rows[0]["YearDb"].ToString().ToLower().Replace("brinevik", ""))) + 2000);
            // CessAmt appears twice in the list; the second pass writes the same sum again.
            string[] strTotal = { "txval", "iamt", "camt", "samt", "CessAmt", "igstavbl", "cgstavbl", "sgstavbl", "igstused", "cgstused", "sgstused", "CessAmt", "cessavbl", "cessused" };
            tableInvoiceList.Tables.Add(SetTotalTable(strTotal, tableInvoiceList.Tables[1], "Total"));

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tableInvoiceList, jss);
            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Saves one SIIE item from a JSON body. Amounts become 0 when absent or not numeric, and
    /// itemUnit falls back to "". The item id is returned together with the grid row index the page
    /// sent.
    /// </summary>
    private void SaveSiieItemDetail()
    {
        bool _amendment = false;
        if (nvc["amendment"] == "Y") _amendment = true;
        string requestFromPost;
        using (StreamReader inputStream = new StreamReader(Request.InputStream))
        {
            requestFromPost = inputStream.ReadToEnd();
        }
        JObject updateSWOII = (JObject)JsonConvert.DeserializeObject(requestFromPost);
        int autoId = 0;
        if (updateSWOII.Property("autoid") != null)
            int.TryParse(JsV(updateSWOII, "autoid").ToString(), out autoId);
        int rowindex = 0;
        // grd_row is echoed back as rowIndex so the page can update the grid row that made the
        // call.
        int.TryParse(JsV(updateSWOII, "grd_row").ToString(), out rowindex);
        string period = JsV(updateSWOII, "period");
        try
        {
            int.TryParse(JsV(updateSWOII, "year"), out year);
            period = JsV(updateSWOII, "period");
            string spplyType = JsV(updateSWOII, "supply_type");
            int invId = 0;
            int.TryParse(JsV(updateSWOII, "invId"), out invId);
            int itemid = 0;
            if (JsV(updateSWOII, "autoid") != null)
                int.TryParse(JsV(updateSWOII, "autoid"), out itemid);

            string itm_status = JsV(updateSWOII, "itm_status");
            string ty = JsV(updateSWOII, "ty");
            string hsn_sc = JsV(updateSWOII, "hsn_sc");
            decimal txval = 0;
            decimal.TryParse(JsV(updateSWOII, "txval"), out txval);
            decimal irt = 0;
            decimal.TryParse(JsV(updateSWOII, "irt"), out irt);
            decimal iamt = 0;
            decimal.TryParse(JsV(updateSWOII, "iamt"), out iamt);
            decimal crt = 0;
            decimal.TryParse(JsV(updateSWOII, "crt"), out crt);
            decimal camt = 0;
            decimal.TryParse(JsV(updateSWOII, "camt"), out camt);
            decimal srt = 0;
            decimal.TryParse(JsV(updateSWOII, "srt"), out srt);
            decimal samt = 0;
            decimal.TryParse(JsV(updateSWOII, "samt"), out samt);
            string desc = JsV(updateSWOII, "desc");
            decimal qty = 0;
            decimal.TryParse(JsV(updateSWOII, "qty"), out qty);
            string inv_type = JsV(updateSWOII, "inv_type");
            string itemUnit = (JsV(updateSWOII, "itemUnit") != null) ? JsV(updateSWOII, "itemUnit") : "";
            //Reg 92 (4)
            decimal CessRate = 0;
            decimal.TryParse(JsV(updateSWOII, "CessRate"), out CessRate);
            decimal CessAmt = 0;
            decimal.TryParse(JsV(updateSWOII, "CessAmt"), out CessAmt);
            string doc_num = JsV(updateSWOII, "doc_num");
            string doc_dt = JsV(updateSWOII, "doc_dt");
            // for Invoice Item
            decimal rate = 0;
            decimal.TryParse(JsV(updateSWOII, "rate"), out rate);
            decimal total = 0;
            decimal.TryParse(JsV(updateSWOII, "total"), out total);
            decimal discount = 0;
            decimal.TryParse(JsV(updateSWOII, "discount"), out discount);

            itemid = _handler.SaveUpdateSIIEItem(year, period, codeNo, itemid, invId, itm_status, ty, hsn_sc, txval, irt, iamt, crt, camt, srt, samt, desc, qty,
                inv_type, itemUnit, CessRate, CessAmt, doc_num, doc_dt, rate, total, discount, _amendment);
            json = "{\"status\":\"success\", \"rowIndex\":\"" + rowindex + "\", \"autoId\": \"" + itemid + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }


    /// <summary>
    /// Saves an SIIE header from a JSON body. It can refuse late outward entries, reserve an
    /// automatic advance number, and move the entry to a new period before saving. A reserved
    /// number is given back when saving fails.
    /// </summary>
    private void SaveSIIEDetail()
    {
        bool _amendment = false;
        if (nvc["amendment"] == "Y") _amendment = true;
        string requestFromPost;
        InvoiceHandler objInvHandler = null;
        string inv_sol_typ = string.Empty;
        string InvoiceNoStyle = string.Empty;
        string _invdt=string.Empty;
        bool IsAdvNoPending = false;

        using (StreamReader inputStream = new StreamReader(Request.InputStream))
        {
            requestFromPost = inputStream.ReadToEnd();
        }
        JObject updateSWOII = (JObject)JsonConvert.DeserializeObject(requestFromPost);
        // An empty body ends the method before anything is written to the response.
        if (requestFromPost == "")  return;
        int autoId = 0;
        if (updateSWOII.Property("autoid") != null)
            int.TryParse(JsV(updateSWOII, "autoid").ToString(), out autoId);
        string period = JsV(updateSWOII, "period");
        string pre_period = JsV(updateSWOII, "pre_period");
        string supply_type = JsV(updateSWOII, "supply_type");
        try
        {
            int.TryParse(JsV(updateSWOII, "year"), out year);
            period = JsV(updateSWOII, "period");
            supply_type = JsV(updateSWOII, "supply_type");
            string ctin = JsV(updateSWOII, "ctin");
            string cname = JsV(updateSWOII, "cname");
            string supst_cd = JsV(updateSWOII, "supst_cd");
            string inv_status = JsV(updateSWOII, "inv_status");
            int invId;
            int.TryParse(JsV(updateSWOII, "invId"), out invId);
            // A blank counterparty GSTIN marks the entry B2C; any other value marks it B2B.
            string typ = (ctin.Trim() == "") ? "B2C" : "B2B";
            _invdt = JsV(updateSWOII, "idt");
            string pos = JsV(updateSWOII, "pos");
            
            if (_invdt != "")
            {
                DateTime _invDt = Convert.ToDateTime(_invdt);
                // When a particular marker file exists under ~/BrineVik, outward entries ("OUT" in
                // any case) dated after the cutoff in this check are refused. The thrown message
                // becomes the failed reply.
                if (System.IO.File.Exists(Server.MapPath("~/BrineVik/ObnobexBill.stp")) && _invDt > new DateTime(2022, 3, 31) && supply_type.ToUpper() == "OUT")
                    throw new Exception("You are not allowed to save bills for dates from 1st April 2022 and onwards");
            }

            string remark = JsV(updateSWOII, "remark");
            objInvHandler = new InvoiceHandler(codeNo, year, int.Parse(period));
            // inv_sol_typ must be present in the body; without it Property returns null, the
            // access throws inside the try, and the reply is failed.
            inv_sol_typ = ((JToken)updateSWOII.Property("inv_sol_typ").Value).ToString();
            if (updateSWOII.Property("InvoiceNoStyle") != null) InvoiceNoStyle = ((JToken)updateSWOII.Property("InvoiceNoStyle").Value).ToString();
            // With inv_sol_typ "1", number style "2" and an empty inum, the next automatic advance
            // number is reserved and written into the body. IsAdvNoPending records that a number
            // was taken and must be returned if saving fails.
            if (inv_sol_typ == "1" && InvoiceNoStyle=="2" && string.IsNullOrEmpty(((JToken)updateSWOII.Property("inum").Value).ToString()))
            {
                string inum = objInvHandler.GetNextAutomaticInvoiceNumber(supply_type, "advance", _invdt);
                updateSWOII.Property("inum").Value = inum;
                IsAdvNoPending = true;
            }
            string doc_num = ((JToken)updateSWOII.Property("inum").Value).ToString();

            // An existing entry whose period changed, where pre_period is above 0, is moved first;
            // the id MoveSIIEDtl returns is then used for the save.
            if (invId > 0 && Convert.ToInt32(period) != Convert.ToInt32(pre_period) && Convert.ToInt32(pre_period) > 0)
            {
                invId = _handler.MoveSIIEDtl(year, codeNo, supply_type, Convert.ToInt32(period),
                    Convert.ToInt32(pre_period), invId, supply_type);
            }
            invId = _handler.SaveUpdateSIIEDetail(year, codeNo, period, supply_type, ctin, cname, supst_cd, inv_status, invId, typ, _invdt, doc_num, pos, _amendment, remark);
            json = "{\"status\":\"success\",\"invId\":\"" + invId.ToString() + "\", \"data\":\"OK\"}";
        }
        catch (Exception ex)
        {
            // Gives the reserved automatic number back only when this request took one, so a
            // failed save does not leave a gap in the sequence.
            if(inv_sol_typ == "1" && InvoiceNoStyle=="2")
            {
                if(IsAdvNoPending)
                    objInvHandler.RemoveLastAutomaticInvoiceNumber(supply_type, "advance", _invdt);
            }
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Lists SIIE headers for the period and supply type. It can apply the report filters, and it
    /// adds a Total table plus filing info.
    /// </summary>
    private void SIIEMainLoad()
    {
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            bool _amendment = false;
            if (nvc["amendment"] != null && nvc["amendment"] == "Y") _amendment = true;
            string supply_type = nvc["supply_type"].ToString();

            DCNoteHandler _handler = new DCNoteHandler();
            DataSet tableInvoice = null;
            string eFil = nvc["entryfilter"].ToString();
            decimal setrate = -1;
            // staterate becomes the handler's setreprate; when absent, -1 is passed.
            if (!string.IsNullOrEmpty(nvc["staterate"])) setrate = decimal.Parse(nvc["staterate"]);
            _handler.setreprate = setrate;
            tableInvoice = _handler.GetSIIEMain(codeNo, year, period, supply_type, Convert.ToInt32(eFil), _amendment);
            tableInvoice.Tables[0].TableName = "SiieMain";

            DataSet tableInvoiceList = new DataSet();
            int invoicereport = 0;
            if (nvc["invoicereport"] != null) invoicereport = int.Parse(nvc["invoicereport"]);
            DataTable _dt = tableInvoice.Tables[0];
            // With invoicereport=1 the rows pass through RemoveDataFilter. The result is then
            // copied into a new DataSet, because a DataTable can belong to only one DataSet.
            if (invoicereport == 1) _dt = RemoveDataFilter(_dt);
            tableInvoiceList.Tables.Add(_dt.Copy());
            string[] strTotal = { "itxval", "iamt", "camt", "samt", "cessAmt" };
            tableInvoiceList.Tables.Add(SetTotalTable(strTotal, tableInvoiceList.Tables[0], "Total"));
            
            string filingEntryDtl = "null";
            // Period 13 gets no filing lookup, and the literal null is placed in the JSON instead.
            if (period != 13) filingEntryDtl = _handler.GetFilingInfo(nvc["supply_type"], codeNo, year, period);

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tableInvoiceList, jss);
            json = "{\"status\":\"success\", \"filingEntryDtl\":" + filingEntryDtl + ", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Lists invoices for the pickers. It works out which months to query from the action,
    /// FormType, fin_year and yeardb, then runs usp_gst_DCNote once per month from the newest back.
    /// All rows are returned in one "invoiceList" table.
    /// </summary>
    private void createSIIEL()
    {
        long id = new GSTRJson.GSTR().ConvertToInt(nvc["id"]);
        string cgstin = (nvc["GSTIN_UID"] != null) ? nvc["GSTIN_UID"].ToString() : "";
        string cname = (nvc["cName"] != null) ? nvc["cName"].ToString() : "";
        string yeardb = (nvc["yeardb"] != null) ? nvc["yeardb"] : "";
        int period = 0;
        // DCNOTEINVLST1 and createSIIELINV ignore the period parameter; their starting month is
        // computed from today's date below.
        if (_action != "DCNOTEINVLST1" && _action != "createSIIELINV") period = int.Parse(nvc["period"]);
        int fin_year = int.Parse(nvc["fin_year"]);
        string _supplytype = nvc["supply_type"];
        try
        {
            DataSet dsInvoices = new DataSet();
            DataSet _dsInvoices = new DataSet();
            string db_conn = new Function().GetDatabaseString(GSTExtLib.DB.ID, fin_year);
            using (SqlConnection conn = new SqlConnection(db_conn))
            {

                conn.Open();
                //Advance Invoice selection date wise
                if (_action == "DCNOTEINVLST1" || _action == "createSIIELINV")
                {
                    // Starts from the current calendar month. When that month is after March and
                    // fin_year is an earlier calendar year, March is used, because the chosen
                    // year's months all lie in the past.
                    period = DateTime.Now.Month;
                    if (period > 3) if (fin_year < DateTime.Now.Year) period = 3;
                }
                // Months in financial-year order, April to March, so walking the index downward
                // goes back in time within the year.
                int[] pds = { 4, 5, 6, 7, 8, 9, 10, 11, 12, 1, 2, 3 };
                string oTp = "";
                // FormType comes from the request when sent, otherwise from the session; a request
                // with neither throws.
                if (Request.Params["FormType"] != null)
                {
                    oTp = Request.Params["FormType"].ToString();
                }
                else
                {
                    oTp = Session["FormType"].ToString();
                }
                if(oTp.Equals("4"))
                {
                    if (inv_sol_typ == "1")
                        pds = new int[] { 4, 5, 6, 7, 8, 9, 10, 11, 12, 1, 2, 3 };// GSTR-4X Advance
                    else
                    {
                        pds = new int[] { 21, 22, 23, 24 };// GSTR-4 B2B
                        if (_action == "DCNOTEINVLST1" || _action == "createSIIELINV")
                            period = 21 + ((period + 8) % 12) / 3;
                    }
                }

                // Position of the start month in pds, or -1 when the period is not in the list, in
                // which case the loop below runs zero times.
                int pdsi = Array.IndexOf(pds, period);
                // DCNOTEINVLST scans the whole year from March back to April.
                if (_action == "DCNOTEINVLST") pdsi = pds.Length - 1;
                else if ((_action=="createSIIEL" || _action == "DCNOTEINVLST1" || _action == "createSIIELINV" || _action == "createAMDSIIEL")
                    && yeardb != "" && fin_year > Convert.ToInt32(yeardb))
                {
                    //Advance Invoice selection year wise
                    pdsi = pds.Length - 1;
                }
                else
                {
                    // Listing actions outside this exclusion start one month before the current
                    // one. For example, period 7 at index 3 drops to index 2, so months 6, 5 and 4
                    // are queried.
                    if (_action != "DCNOTEINVLST" && _action != "DCNOTEINVLST1" && _action != "createSIIELINV"
                        && _action != "DC2AMNDINVLST") pdsi--;
                    // createSIIELINV without inv_sol_typ "1" steps back one month.
                    if (_action == "createSIIELINV" && nvc["inv_sol_typ"] != "1")
                        pdsi--;
                }
                // Walks backward from pdsi to index 0, rebinding period to each month in turn.
                for (; pdsi >= 0; pdsi--)
                {
                    period = pds[pdsi];
                    int _isPrevYear = 0;
                    SqlCommand cmdDCNote = new SqlCommand("usp_gst_DCNote", conn);
                    cmdDCNote.CommandType = CommandType.StoredProcedure;
                    if (_action == "createPITCREC" || _action == "DCNOTEINVLST" || _action == "DCNOTEINVLST1")
                        cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 43));
                    else if (_action == "createAMDSIIEL")
                        cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 62));
					else if (_action == "DC2AMNDINVLST")
                    {
                        // When yeardb differs from fin_year, the connection switches to the other
                        // year's database and queries its March with isPrevYear 1. The name is the
                        // fixed prefix plus "invoice" or "Gst" plus the two-digit year; yeardb
                        // 2019 gives a name ending "Gst19".
                        if (Convert.ToInt32(yeardb)!=fin_year)
                        {
                            conn.ChangeDatabase("Renlarel" + ((nvc["inv_sol_typ"] == "1") ? "invoice" : "Gst")+ (Convert.ToInt32(yeardb) -2000).ToString());
                            period = 3;
                            _isPrevYear = 1;
                        }
                        cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 44));
                    }
                    else
                        cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 40));
                    // A blank yeardb or the literal "undefined" leaves @yeardb out; otherwise the
                    // same prefix-plus-two-digit-year name is passed.
                    if (yeardb.Trim() != "" && yeardb.Trim() != "undefined")
                    {
                        cmdDCNote.Parameters.Add(new SqlParameter("@yeardb", "Renlarel" + ((nvc["inv_sol_typ"] == "1") ? "invoice" : "Gst") + (Convert.ToInt32(yeardb) - 2000).ToString()));
                    }
                    cmdDCNote.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmdDCNote.Parameters.Add(new SqlParameter("@period", period));
                    cmdDCNote.Parameters.Add(new SqlParameter("@supply_type", _supplytype));
                    cmdDCNote.Parameters.Add(new SqlParameter("@autoId", id));
                    cmdDCNote.Parameters.Add(new SqlParameter("@ActionType", _action));
                    cmdDCNote.Parameters.Add(new SqlParameter("@cgstin", cgstin));
                    cmdDCNote.Parameters.Add(new SqlParameter("@cname", cname));
                    cmdDCNote.Parameters.Add(new SqlParameter("@isPrevYear", _isPrevYear));
                    SqlDataAdapter da = new SqlDataAdapter(cmdDCNote);
                    // Fill into a DataSet with no table name appends each month's rows to the same
                    // default table, so every month ends up in one table, newest first.
                    da.Fill(dsInvoices);
                    // DC2AMNDINVLST queries a single month; setting pdsi to -1 makes the loop
                    // decrement end it after one pass.
                    if (_action == "DC2AMNDINVLST")
                        pdsi = -1;
                }
                // createPITCREC also runs query 44 for the requested period and appends that
                // result as a separate "DCNote" table.
                if (_action == "createPITCREC")
                {
                    period = int.Parse(nvc["period"]);
                    SqlCommand cmdPITCREC = new SqlCommand("usp_gst_DCNote", conn);
                    cmdPITCREC.CommandType = CommandType.StoredProcedure;
                    cmdPITCREC.Parameters.Add(new SqlParameter("@QryTyp", 44));
                    cmdPITCREC.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmdPITCREC.Parameters.Add(new SqlParameter("@period", period));
                    cmdPITCREC.Parameters.Add(new SqlParameter("@supply_type", _supplytype));
                    cmdPITCREC.Parameters.Add(new SqlParameter("@autoId", id));
                    SqlDataAdapter da = new SqlDataAdapter(cmdPITCREC);
                    da.Fill(_dsInvoices);
                    _dsInvoices.Tables[0].TableName = "DCNote";
                    dsInvoices.Tables.Add(_dsInvoices.Tables["DCNote"].Copy());
                }
                conn.Close();
            }
            // The accumulated first table becomes "invoiceList"; for DCNOTEINVLST a second result
            // set, if any, becomes "invoiceATList".
            dsInvoices.Tables[0].TableName = "invoiceList";
			if (_action == "DCNOTEINVLST" && dsInvoices.Tables.Count > 1) dsInvoices.Tables[1].TableName = "invoiceATList";

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(dsInvoices, jss);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception GstEx)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstEx.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Creates an SIIE entry from an autoid with query 68 in one transaction and links to its entry
    /// page. There is no outer catch: a failure is rolled back and rethrown out of the method, so
    /// no failed JSON is written.
    /// </summary>
    private void createSIIELImpSkip()
    {
        int fin_year = Int32.Parse(nvc["fin_year"]);
        string _supplytype = nvc["supply_type"];
        string db_conn = new Function().GetDatabaseString(GSTExtLib.DB.ID, fin_year);
        using (SqlConnection conn = new SqlConnection(db_conn))
        {
            conn.Open();
            using (SqlTransaction tran = conn.BeginTransaction())
            {
                try
                {
                    SqlCommand cmdDCNote = new SqlCommand("usp_gst_DCNote", conn, tran);
                    cmdDCNote.CommandType = CommandType.StoredProcedure;
                    cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 68));
                    cmdDCNote.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmdDCNote.Parameters.Add(new SqlParameter("@period", nvc["period"]));
                    cmdDCNote.Parameters.Add(new SqlParameter("@supply_type", _supplytype));
                    cmdDCNote.Parameters.Add(new SqlParameter("@autoid", nvc["autoid"]));
                    // Convert.ToString turns a null scalar into "", so the link then ends with
                    // "invId=".
                    string invId=Convert.ToString(cmdDCNote.ExecuteScalar());
                    tran.Commit();
                    string href = "GSTR1/SupInvIssEarlierEntry.htm?invId=" + invId.ToString();
                    json = "{ \"status\":\"success\", \"href\": \"" + href + "\" }";
                }
                catch (Exception se)
                {
                    tran.Rollback();
                    throw se;
                }
            }
            conn.Close();
        }
        writeToEnd(json);
    }
    



    /// <summary>
    /// Creates an SIIE, SWOI or DC note entry from a picked record in one transaction. The query
    /// type and the reply link are chosen by the action; an "error:" result from the amendment
    /// queries becomes a failed reply.
    /// </summary>
    private void createSIIELImp()
    {
        //cretate import
        string win_val = nvc["win_val"];
        int _gridid = 0;
        string inum = "";
        string idt = "";
        string docdt = "";
        string docnum = "";
        if (nvc["inum"] != null) inum = nvc["inum"];
        if (nvc["idt"] != null) idt = nvc["idt"];
        if (nvc["doc_dt"] != null) docdt = nvc["doc_dt"];
        if (nvc["doc_num"] != null) docnum = nvc["doc_num"];
        // The two INV actions ignore the period parameter and use the current month; the other
        // actions take the period parameter as the target month.
        if (_action != "createSIIELImpINV" && _action != "createRFVOUCHERINV")
            _gridid = int.Parse(nvc["period"]);
        else
            _gridid = DateTime.Now.Month;
        int _finyear = Int32.Parse(nvc["fin_year"]);
        string _supplytype = nvc["supply_type"];
        // The source year's database name is looked up only when yeardb is sent and is not the
        // text "NaN"; otherwise it stays "".
        string db_year = (nvc["yeardb"] != null && nvc["yeardb"] != "NaN") ? new Function().GetDatabaseName(GSTExtLib.DB.ID, Convert.ToInt32(nvc["yeardb"])) : "";
        try
        {
            string[] win_val_arr = win_val.Split(new char[] { '^' });
            object dcnoteId = null;
            string db_conn = new Function().GetDatabaseString(GSTExtLib.DB.ID, _finyear);
            using (SqlConnection conn = new SqlConnection(db_conn))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand cmdDCNote = new SqlCommand("usp_gst_DCNote", conn, tran);
                        cmdDCNote.CommandType = CommandType.StoredProcedure;
                        // Action to query type: createAmdSWOIImp 50, createRFVOUCHERINV 57,
                        // createAMDSIIELImp 63, cretateDC2AMNDImp 38, all others 41.
                        if (nvc["action"] == "createAmdSWOIImp") cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 50));
                        else if (nvc["action"] == "createRFVOUCHERINV") cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 57));
                        else if (nvc["action"] == "createAMDSIIELImp") cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 63));
                        else if (nvc["action"] == "cretateDC2AMNDImp") cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 38)); 
                        else cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 41));
                        cmdDCNote.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                        cmdDCNote.Parameters.Add(new SqlParameter("@period", _gridid));
                        cmdDCNote.Parameters.Add(new SqlParameter("@supply_type", _supplytype));
                        // cretateDC2AMNDImp passes the picked id as a note id; the other actions
                        // pass it as an invoice id.
                        if (nvc["action"] == "cretateDC2AMNDImp") cmdDCNote.Parameters.Add(new SqlParameter("@noteid", int.Parse(win_val_arr[0])));
                        else cmdDCNote.Parameters.Add(new SqlParameter("@invId", int.Parse(win_val_arr[0])));
                        cmdDCNote.Parameters.Add(new SqlParameter("@invoicePeriod", GetMonthNum(win_val_arr[1])));
                        if (db_year.Trim() != "")
                        {
                            // The source year is rebuilt from the database name: "brinevik" and
                            // "compuinvoice" are removed, the rest is parsed and 2000 added.
                            // Months January to March add one more year, so a remainder of 19 with
                            // month "Feb" gives 2020.
                            string org_invoice_year = Convert.ToString(Convert.ToInt32(((string)db_year.ToLower().Replace("brinevik", "").Replace("compuinvoice", ""))) + 2000);
                            if (Convert.ToInt32(GetMonthNum(win_val_arr[1])) < 4)
                                org_invoice_year = Convert.ToString(Convert.ToInt32(org_invoice_year) + 1);
                            cmdDCNote.Parameters.Add(new SqlParameter("@orgInvoiceYear", org_invoice_year));
                            cmdDCNote.Parameters.Add(new SqlParameter("@yeardb", db_year));
                        }
                        // Invoice and document number and date are sent only when given and not
                        // blank, so the procedure's own defaults apply otherwise.
                        if (idt.Trim() != "") cmdDCNote.Parameters.Add(new SqlParameter("@idt", idt));
                        if (inum.Trim() != "") cmdDCNote.Parameters.Add(new SqlParameter("@inum", inum));
                        if (docdt.Trim() != "") cmdDCNote.Parameters.Add(new SqlParameter("@doc_dt", docdt));
                        if (docnum.Trim() != "") cmdDCNote.Parameters.Add(new SqlParameter("@doc_num", docnum));
                        dcnoteId = cmdDCNote.ExecuteScalar();
                        tran.Commit();
                    }
                    catch (Exception se)
                    {
                        tran.Rollback();
                        throw se;
                    }
                }
                conn.Close();
            }
            string itemUrl = "GSTR1/SupInvIssEarlierEntry.htm?invId=" + dcnoteId.ToString();
            // For the two amendment actions, a scalar starting with "error:" (any case) is a
            // refusal: its text after the prefix is returned as failed data. Any other value links
            // to the SWOI or SIIE entry page.
            if (nvc["action"] == "createAmdSWOIImp" || nvc["action"] == "createAMDSIIELImp")
            {
                if (dcnoteId.ToString().Length >= 6 && dcnoteId.ToString().Substring(0, 6).ToLower() == "error:")
                {
                    if (nvc["action"] == "createAmdSWOIImp") itemUrl = "GSTR1/SupplyWithoutInvoiceEntry.htm?invId=" + dcnoteId.ToString();
                    else itemUrl = "GSTR1/SupInvIssEarlierEntry.htm?invId=" + dcnoteId.ToString();
                    json = "{ \"status\":\"failed\", \"data\": \"" + dcnoteId.ToString().Substring(6) + "\" }";
                }
                else
                {
                    if (nvc["action"] == "createAmdSWOIImp") itemUrl = "GSTR1/SupplyWithoutInvoiceEntry.htm?invId=" + dcnoteId.ToString();
                    else if (nvc["action"] == "createAMDSIIELImp") itemUrl = "GSTR1/SupInvIssEarlierEntry.htm?invId=" + dcnoteId.ToString();
                    json = "{ \"status\":\"success\", \"href\": \"" + itemUrl + "\" }";
                }
            }
            else if (_action == "createSIIELImpINV")
                json = "{ \"status\":\"success\", \"href\": \"" + itemUrl + "\", \"period\": \"" + _gridid.ToString().PadLeft(2, '0') + "\" }";
            else if (_action == "createRFVOUCHERINV" || _action == "cretateDC2AMNDImp")
                json = "{ \"status\":\"success\", \"href\": \"GSTR1/addnewDCNotes.htm?dcnoteid=" + dcnoteId.ToString() + "\", \"period\": \"" + _gridid.ToString().PadLeft(2, '0') + "\" }";
            else json = "{ \"status\":\"success\", \"href\": \"" + itemUrl + "\" }";
        }
        catch (Exception ex)
        {
            // Unlike the other handlers, this one passes the message through
            // GstComFun.SimplifyExceptionMessage before replying.
            string errMsg = GstComFun.SimplifyExceptionMessage(ex.Message);
            json = "{\"status\":\"failed\", \"data\":\"" + errMsg + "\"}";
        }
        writeToEnd(json);
    }

    //Delete SWOI Multi
    private void DeleteSWOIMulti()
    {
        // Deletes several SWOI entries from a comma list of "id~period" pairs. Results with
        // "Error~" are gathered into the Error table with the prefix removed, while status stays
        // success.
        try
        {
            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            string _supply_type = nvc["supply_type"].ToString();
            string[] _invId_Period = nvc["invId_Period"].Split(',');

            DataTable tableInvoicesErrorArr = new DataTable();
            tableInvoicesErrorArr.Columns.Add("Description");
            for (int k = 0; k < _invId_Period.Length; k++)
            {
                period = int.Parse(_invId_Period[k].Split('~')[1]);
                // int.Parse means a non-numeric id throws and stops the remaining deletes; the
                // ones already done stay deleted.
                int _invId = int.Parse(_invId_Period[k].Split('~')[0]);
                DCNoteHandler _handler = new DCNoteHandler();
                string del = _handler.DeleteSwoiMain(codeNo, year, period, _invId, _supply_type, _amendment);
                if (del.IndexOf("Error~") >= 0)
                {
                    DataRow error = tableInvoicesErrorArr.NewRow();
                    error["Description"] = del.Replace("Error~", "");
                    tableInvoicesErrorArr.Rows.Add(error);
                }
            }
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            if (tableInvoicesErrorArr.Rows.Count > 0)
            {
                json = JsonConvert.SerializeObject(tableInvoicesErrorArr, jss);
                json = "{\"status\":\"success\", \"data\":\"OK\", \"Error\":" + json + "}";
            }
            else
                json = "{\"status\":\"success\", \"data\":\"OK\"}";
            writeToEnd(json);
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }
    //Delete  SWOI Main
    private void DeleteSwoiMain()
    {
        // Deletes one SWOI entry for the period and supply type; amendment "Y" targets the
        // amendment records.
        try
        {
            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            string _supply_type = nvc["supply_type"].ToString();
            int _invId = Convert.ToInt32(nvc["invId"]);


            DCNoteHandler _handler = new DCNoteHandler();
            string del = _handler.DeleteSwoiMain(codeNo, year, period, _invId, _supply_type, _amendment);
            json = "{\"status\":\"success\", \"data\":\"" + del + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    //Delete SWOI Item
    private void DelSwoiItem()
    {
        // Deletes one SWOI item by autoid; the handler's text comes back as data.
        try
        {
            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            string supply_type = nvc["supply_type"].ToString();
            int itemId = Convert.ToInt32(nvc["autoid"]);

            DCNoteHandler _handler = new DCNoteHandler();
            string del = _handler.DeleteSwoiItem(codeNo, year, period, itemId, supply_type, _amendment);
            json = "{\"status\":\"success\", \"data\":\"" + del + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }
    //Load SWOI Main
    private void SWOIMainLoad()
    {
        // Lists SWOI headers with optional report filtering and a Total table. The reply also
        // carries the client's state_code and gstin from ClientMaster, so the page can compare
        // them with each entry.
        try
        {
            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            string supply_type = nvc["supply_type"].ToString();

            DCNoteHandler _handler = new DCNoteHandler();
            DataSet tableInvoice = null;

            DataSet tableInvoiceList = new DataSet();
            string eFil = nvc["entryfilter"].ToString();
            decimal setrate = -1;
            // staterate becomes setreprate on the shared handler; when absent, -1 is passed.
            if (!string.IsNullOrEmpty(nvc["staterate"])) setrate = decimal.Parse(nvc["staterate"]);
            _handler.setreprate = setrate;
            tableInvoice = _handler.GetSWOIMain(codeNo, year, period, supply_type, _amendment, Convert.ToInt32(eFil));
            tableInvoice.Tables[0].TableName = "SwoiMain";
            int invoicereport = 0;
            if (nvc["invoicereport"] != null) invoicereport = int.Parse(nvc["invoicereport"]);
            DataTable _dt = tableInvoice.Tables[0];
            if (invoicereport == 1) _dt = RemoveDataFilter(_dt);
            tableInvoiceList.Tables.Add(_dt.Copy());
            string[] strTotal = { "adamt", "itxval", "iamt", "camt", "samt", "cessAmt" };
            tableInvoiceList.Tables.Add(SetTotalTable(strTotal, tableInvoiceList.Tables[0], "Total"));

            string filingEntryDtl = "null";
            // Period 13 gets the JSON literal null instead of filing info.
            if (period != 13) filingEntryDtl = _handler.GetFilingInfo(nvc["supply_type"], codeNo, year, period);
            ClientMaster _Client = new ClientMaster(codeNo, year);
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tableInvoiceList, jss);
            json = "{\"status\":\"success\", \"filingEntryDtl\":" + filingEntryDtl + ", \"state_code\":\"" +
                _Client.GetValue("state_code").ToString() + "\", \"client_gstin\":\"" + _Client.GetValue("gstin").ToString() + "\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }
    //Load SWOI Item
    private void SWOIItemload()
    {
        // Loads one SWOI entry and its items. The amendment flag is read from the key "Amendment"
        // and passed as text, "N" when absent.
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            int invid = int.Parse(nvc["invId"]);
            string Amendment = (nvc["Amendment"] != null) ? nvc["Amendment"] : "N";

            DCNoteHandler _handler = new DCNoteHandler();
            DataSet tableInvoiceList = null;
            tableInvoiceList = _handler.GetSWOIItemList(codeNo, year, period, invid, Amendment);
            tableInvoiceList.Tables[0].TableName = "swoiMain";
            tableInvoiceList.Tables[1].TableName = "swoiItem";
            // A blank orgInvoiceYear is rebuilt from YearDb the same way as in SIIEItemload:
            // "brinevik" is dropped, the rest parsed, and 2000 added.
            if (tableInvoiceList.Tables["swoiMain"].Columns.Contains("orgInvoiceYear") && tableInvoiceList.Tables["swoiMain"].Columns.Contains("YearDb") &&
                tableInvoiceList.Tables["swoiMain"].Rows[0]["orgInvoiceYear"].ToString() == "" && tableInvoiceList.Tables["swoiMain"].Rows[0]["YearDb"].ToString() != "")
                tableInvoiceList.Tables["swoiMain"].Rows[0]["orgInvoiceYear"] = Convert.ToString(Convert.ToInt32(((string)tableInvoiceList.Tables["swoiMain"].Rows[0]["YearDb"].ToString().ToLower().Replace("brinevik", ""))) + 2000);
            string[] strTotal = { "txval", "iamt", "camt", "samt", "CessAmt", "igstavbl", "cgstavbl", "sgstavbl", "igstused", "cgstused", "sgstused", "CessAmt", "cessavbl", "cessused" };
            tableInvoiceList.Tables.Add(SetTotalTable(strTotal, tableInvoiceList.Tables[1], "Total"));

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tableInvoiceList, jss);
            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    //Save SWOI Item Detail
    private void saveSWOIItemdetail()
    {
        // Saves one SWOI item from a JSON body and returns its id with the grid row index. Amounts
        // become 0 when absent or not numeric.
        bool _amendment = false;
        if (nvc["amendment"] == "Y") _amendment = true;
        string requestFromPost;
        using (StreamReader inputStream = new StreamReader(Request.InputStream))
        {
            requestFromPost = inputStream.ReadToEnd();
        }
        JObject updateSWOII = (JObject)JsonConvert.DeserializeObject(requestFromPost);
        int autoId = 0;
        if (updateSWOII.Property("autoid") != null)
            int.TryParse(JsV(updateSWOII, "autoid").ToString(), out autoId);
        int rowindex = 0;
        int.TryParse(JsV(updateSWOII, "grd_row").ToString(), out rowindex);
        string period = JsV(updateSWOII, "period");

        try
        {
            int.TryParse(JsV(updateSWOII, "year"), out year);
            period = JsV(updateSWOII, "period");
            string supply_type = JsV(updateSWOII, "supply_type");
            int invId = 0;
            int.TryParse(JsV(updateSWOII, "invId"), out invId);
            int itemid = 0;
            if (JsV(updateSWOII, "autoid") != null)
                int.TryParse(JsV(updateSWOII, "autoid"), out itemid);

            string itm_status = JsV(updateSWOII, "itm_status");
            string ty = JsV(updateSWOII, "ty");
            string hsn_sc = JsV(updateSWOII, "hsn_sc");
            decimal txval = 0;
            decimal.TryParse(JsV(updateSWOII, "txval"), out txval);
            decimal irt = 0;
            decimal.TryParse(JsV(updateSWOII, "irt"), out irt);
            decimal iamt = 0;
            decimal.TryParse(JsV(updateSWOII, "iamt"), out iamt);
            decimal crt = 0;
            decimal.TryParse(JsV(updateSWOII, "crt"), out crt);
            decimal camt = 0;
            decimal.TryParse(JsV(updateSWOII, "camt"), out camt);
            decimal srt = 0;
            decimal.TryParse(JsV(updateSWOII, "srt"), out srt);
            decimal samt = 0;
            decimal.TryParse(JsV(updateSWOII, "samt"), out samt);
            string desc = JsV(updateSWOII, "desc");
            decimal qty = 0;
            decimal.TryParse(JsV(updateSWOII, "qty"), out qty);
            string inv_type = JsV(updateSWOII, "inv_type");
            string itemUnit = (JsV(updateSWOII, "itemUnit") != null) ? JsV(updateSWOII, "itemUnit") : "";
            //Reg 92 (4)
            decimal CessRate = 0;
            decimal.TryParse(JsV(updateSWOII, "CessRate"), out CessRate);
            decimal CessAmt = 0;
            decimal.TryParse(JsV(updateSWOII, "CessAmt"), out CessAmt);
            // for Invoice Item
            decimal rate = 0;
            decimal.TryParse(JsV(updateSWOII, "rate"), out rate);
            decimal total = 0;
            decimal.TryParse(JsV(updateSWOII, "total"), out total);
            decimal discount = 0;
            decimal.TryParse(JsV(updateSWOII, "discount"), out discount);

            itemid = _handler.SaveUpdateSWOIItem(year, period, codeNo, itemid, invId, itm_status, ty, hsn_sc, txval, irt, iamt, crt, camt, srt, samt, desc, qty,
                inv_type, itemUnit, CessRate, CessAmt, rate, total, discount, _amendment);
            json = "{\"status\":\"success\", \"rowIndex\":\"" + rowindex + "\", \"autoId\": \"" + itemid + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    //Save SWOI Detail
    private void SaveSWOIDtl()
    {
        // Saves an SWOI header from a JSON body. It can refuse late outward entries, reserve an
        // automatic advance number, and move the entry between periods. The reply includes the
        // document number used, so the page can show an automatic one.
        bool _amendment = false;
        if (nvc["amendment"] == "Y") _amendment = true;
        string requestFromPost;
        InvoiceHandler objInvHandler = null;
        string inv_sol_typ = string.Empty;
        string InvoiceNoStyle = string.Empty;
        string _doc_dt=string.Empty;
        bool IsAdvNoPending = false;
        string doc_num = string.Empty;
        string _supply_type = string.Empty;

        using (StreamReader inputStream = new StreamReader(Request.InputStream))
        {
            requestFromPost = inputStream.ReadToEnd();
        }
        JObject updateSWOII = (JObject)JsonConvert.DeserializeObject(requestFromPost);
        int autoId = 0;
        if (updateSWOII.Property("autoid") != null)
            int.TryParse(JsV(updateSWOII, "autoid").ToString(), out autoId);
        string period = JsV(updateSWOII, "period");
        // Read before the try so the catch block has the supply type when it gives back a reserved
        // number.
        _supply_type = JsV(updateSWOII, "supply_type");
        try
        {
            int.TryParse(JsV(updateSWOII, "year"), out year);
            period = JsV(updateSWOII, "period");
            string pre_period = JsV(updateSWOII, "pre_period");
            string supply_type = JsV(updateSWOII, "supply_type");
            string ctin = JsV(updateSWOII, "ctin");
            string cname = JsV(updateSWOII, "cname");
            string ctype = JsV(updateSWOII, "ctype");
            string supst_cd = JsV(updateSWOII, "supst_cd");

            // State code "25" is rewritten to "26" here and for pos below, as in UpdatePOS.
            if (supst_cd == "25") supst_cd = "26";
            string inv_status = JsV(updateSWOII, "inv_status");
            int invId;
            int.TryParse(JsV(updateSWOII, "invId"), out invId);
            string typ = JsV(updateSWOII, "typ");
           _doc_dt = JsV(updateSWOII, "doc_dt");
            string org_doc_num = JsV(updateSWOII, "org_doc_num");
            string org_doc_dt = JsV(updateSWOII, "org_doc_dt");
            string pos = JsV(updateSWOII, "pos");
            if (pos == "25") pos = "26";
            objInvHandler = new InvoiceHandler(codeNo, year, int.Parse(period));
            // inv_sol_typ and InvoiceNoStyle must both be in the body; an absent key throws inside
            // the try and gives a failed reply.
            inv_sol_typ = ((JToken)updateSWOII.Property("inv_sol_typ").Value).ToString();
            InvoiceNoStyle = ((JToken)updateSWOII.Property("InvoiceNoStyle").Value).ToString();
            if (_doc_dt != "")
            {
                DateTime _invDt = Convert.ToDateTime(_doc_dt);
                // With the marker file present under ~/BrineVik, outward entries dated after the
                // cutoff in this check are refused.
                if (System.IO.File.Exists(Server.MapPath("~/BrineVik/ObnobexBill.stp")) && _invDt > new DateTime(2022, 3, 31) && supply_type.ToUpper() == "OUT")
                    throw new Exception("You are not allowed to save bills for dates from 1st April 2022 and onwards");
            }
            // The remark arrives URL-escaped and is unescaped before saving, so "a%20b" is stored
            // as "a b".
            string remark = Uri.UnescapeDataString(((JToken)updateSWOII.Property("remark").Value).ToString());
            // With inv_sol_typ "1", style "2" and an empty doc_num, the next automatic advance
            // number is reserved and written into the body, and IsAdvNoPending records that it was
            // taken.
            if (inv_sol_typ == "1" && InvoiceNoStyle == "2" && string.IsNullOrEmpty(((JToken)updateSWOII.Property("doc_num").Value).ToString()))
            {
                string nt_num = objInvHandler.GetNextAutomaticInvoiceNumber(supply_type, "advance", _doc_dt);
                updateSWOII.Property("doc_num").Value = nt_num;
                IsAdvNoPending = true;
            }
            doc_num = ((JToken)updateSWOII.Property("doc_num").Value).ToString();

            // An existing entry moved to another period is first relocated by MoveSWOIDtl. period
            // is then reset to pre_period for the save call.
            if (invId > 0 && Convert.ToInt32(period) != Convert.ToInt32(pre_period) && Convert.ToInt32(pre_period) > 0)
            {
                invId = _handler.MoveSWOIDtl(year, codeNo, supply_type, Convert.ToInt32(period),
                    Convert.ToInt32(pre_period), invId, supply_type);
                period = pre_period;
            }
            invId = _handler.SaveUpdateSWOIDtl(year, codeNo, period, supply_type, ctin, cname, supst_cd, doc_num, inv_status, invId, typ, _doc_dt, _amendment
                , org_doc_num, org_doc_dt, pos, ctype, remark);
            json = "{\"status\":\"success\",\"invId\":\"" + invId.ToString() + "\", \"data\":\"OK\", \"doc_num\":\"" + doc_num + "\"}";
        }
        catch (Exception ex)
        {
            // On failure, a number reserved by this request is given back with the supply type
            // read before the try.
            if (inv_sol_typ == "1" && InvoiceNoStyle == "2")
            {
                if (IsAdvNoPending)
                    objInvHandler.RemoveLastAutomaticInvoiceNumber(_supply_type, "advance", _doc_dt);
            }
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    //Load DC Note List
    private void DCNoteList()
    {
        // Lists DC notes for the period with paging, entry and supply filters, and an optional
        // report filter. It adds a Total table and filing info when the period is below 13.
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;
            int invoicereport = 0;
            if (nvc["invoicereport"] != null) invoicereport = int.Parse(nvc["invoicereport"]);

            DataSet tableInvoiceList = null;
            string eFil = nvc["entryfilter"].ToString();
            string supplyTy = "0";
            // supplyfilter defaults to "0" when the page sends none.
            if (nvc["supplyfilter"] != null) supplyTy = nvc["supplyfilter"];
            decimal setrate = -1;
            if (!string.IsNullOrEmpty(nvc["staterate"])) setrate = decimal.Parse(nvc["staterate"]);
            _handler.setreprate = setrate;
            // TryParse writes straight into the handler's paging fields; when absent or not
            // numeric they become 0.
            int.TryParse(nvc["RowStartFrom"], out _handler._RowStartFrom);
            int.TryParse(nvc["NoOfRecPerPage"], out _handler._RecordPerPage);
            tableInvoiceList = _handler.GetDCNoteList(codeNo, year, period, nvc["supply_type"], _amendment, eFil, supplyTy);
            tableInvoiceList.Tables[0].TableName = "DCNoteList";
            // The handler must return two tables: the page of notes, then the total record count
            // used for paging.
            tableInvoiceList.Tables[1].TableName = "TotalNoOfRec";
            DataTable _dt = tableInvoiceList.Tables[0];
            // RemoveDataFilter removes rows from the table it receives and returns that same
            // table. The filter therefore changes DCNoteList in the DataSet itself, and the totals
            // below match what is sent.
            if (invoicereport == 1) _dt = RemoveDataFilter(_dt);
            DataTable tableTotal = new DataTable("Total");
            foreach (DataColumn colTable in _dt.Columns) tableTotal.Columns.Add(colTable.ColumnName, colTable.DataType);
            DataRow rowTotal = tableTotal.NewRow();
            // Unlike SetTotalTable, every one of these eight columns must exist in the list; a
            // missing one makes the row assignment throw and the reply is failed.
            string[] colTotal = { "val", "iamt", "camt", "samt", "csamt", "GST", "NoteValue",  "itcAvailable" };
            foreach (string colTot in colTotal)
            {
                decimal dec = 0;
                // Compute returns DBNull for an empty table; Convert.ToString turns that into "",
                // TryParse fails, and the total is 0.
                object o = _dt.Compute("SUM(" + colTot + ")", string.Empty);
                decimal.TryParse(Convert.ToString(o), out dec);
                rowTotal[colTot] = dec;
            }
            tableTotal.Rows.Add(rowTotal);
            tableTotal.AcceptChanges();
            tableInvoiceList.Tables.Add(tableTotal);
            string filingEntryDtl = "null";
            if (period < 13) filingEntryDtl = _handler.GetFilingInfo(nvc["supply_type"], codeNo, year, period);

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tableInvoiceList, jss);
            json = "{\"status\":\"success\", \"filingEntryDtl\":" + filingEntryDtl + ", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Calendar year of a month within a financial year that starts in April: months 1 to 3 fall in
    /// year + 1. For example, (2019, 2) gives 2020 and (2019, 11) gives 2019.
    /// </summary>
    private int getReportYear(int year, int month)
    {

        int repyear = year;
        switch (month)
        {
            case 1:
            case 2:
            case 3:
                repyear = year + 1;
                break;
        }
        return repyear;
    }

    //Get State List
    private DataTable GetStateList()
    {
        // Returns the GST state list with each StateName title-cased through en-US rules, so
        // "TAMIL NADU" becomes "Tamil Nadu".
        CultureInfo myCI = new CultureInfo("en-US", false);
        TextInfo myTI = myCI.TextInfo;
        GstComFun _GstComFun = new GstComFun();
        DataTable statelist = _GstComFun.GetGstStateList().Tables[0].Copy();
        statelist.AcceptChanges();
        foreach (DataRow row in statelist.Rows)
            row["StateName"] = myTI.ToTitleCase(row["StateName"].ToString().ToLower());
        statelist.AcceptChanges();
        return statelist;
    }

    private string gststatenamebygstcode(string statecode)
    {

        // Finds the state name for a numeric state code. It returns "" when no row matches; when
        // several rows match, the first one wins.
        DataTable statelist = GetStateList();
        string _sname = "";
        DataRow[] dr = null;
        dr = statelist.Select("statecodenum='" + statecode + "'", "");
        if (dr.Length > 0)
            _sname = dr[0]["Statename"].ToString().Trim();
        return _sname;
    }

    // Removed filter Date wise
    private DataTable RemoveDataFilter(DataTable tableInvoiceList)
    {

        // Removes rows from a list that fail the report filters in the request: a date range or a
        // single month (mflag 3), the party list in the session, a state (mflag 4), note type C or
        // D, or GSTIN presence (mflag 6). It changes the table it is given and returns it.
        string _datefrom = "";
        string _dateto = "";
        string supply_type = nvc["supply_type"];

        // Opens the database of the shared year field, so the caller must have set year before
        // calling.
        string dbName = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);
        SqlConnection cnGstInfo = new SqlConnection(dbName);
        cnGstInfo.Open();
        SqlTransaction trans = cnGstInfo.BeginTransaction();
        string sql1 = "select autoid,name,'R' stype from tbl_gst_RecipientsDtl where codeNo=@codeNo "
               + " union all select autoid,name,'S' stype from tbl_gst_SuppliersDtl where codeNo=@codeNo ";
        SqlCommand cmd1 = new SqlCommand(sql1, cnGstInfo, trans);
        cmd1.Parameters.AddWithValue("@codeNo", codeNo);
        SqlDataAdapter da = new SqlDataAdapter(cmd1);
        DataTable invoices = new DataTable("invoices");
        da.Fill(invoices);
        trans.Commit();
        cnGstInfo.Close();

        if (nvc["datefrom"] != null) _datefrom = nvc["datefrom"].ToString();
        if (nvc["dateto"] != null) _dateto = nvc["dateto"].ToString();
        string _monlyflag = "1";
        if (nvc["mflag"] != null) _monlyflag = nvc["mflag"].ToString();
        string drcrTyp = "0";
        if (nvc["drcrfilterM"] != null) drcrTyp = nvc["drcrfilterM"].ToString();
        string _rmon = "1";
        if (nvc["periodid"] != null) _rmon = nvc["periodid"].ToString();
        string _supplyfilter = "0";
        if (nvc["supplyfilter"] != null) _supplyfilter = nvc["supplyfilter"].ToString();
        // mflag "3" replaces any datefrom and dateto with one whole month from periodid. For year
        // 2019 and periodid 2 the year becomes 2020, and the range ends on day DaysInMonth(2020,
        // 2) = 29, with the month text taken from Return_MonName.
        if (_monlyflag == "3")
        {
            GstReporting.clspcommon Rptcmn = new GstReporting.clspcommon();
            int _lyear = getReportYear(year, Convert.ToInt16(_rmon));
            _datefrom = "01-" + Rptcmn.Return_MonName((int)Convert.ToInt16(_rmon)) + "-" + _lyear.ToString();
            _dateto = DateTime.DaysInMonth(_lyear, (int)Convert.ToInt16(_rmon)) + "-" + Rptcmn.Return_MonName((int)Convert.ToInt16(_rmon)) + "-" + _lyear.ToString();
        }
        string stateCd = "";
        string stateNm = "";
        if (nvc["statecode"] != null)
        {
            stateCd = nvc["statecode"].ToString();
            // With a statecode parameter, the title-cased state name is compared later against
            // each row's statename, ignoring case and spaces at the ends.
            stateNm = gststatenamebygstcode(stateCd);
        }

        DataTable tblpartyReport = null;
        // A party table kept in Session["tblpartyreport"] limits the rows to parties it lists;
        // without it, no party filter runs.
        if (Session["tblpartyreport"] != null) tblpartyReport = (DataTable)Session["tblpartyreport"];
        DataTable _tableInvoiceList = tableInvoiceList;
        DataRow[] selectRow = null;
        string _prtNm = "";
        string _fileDt = "";
        string _legajoinNm = "";
        string _sName = "";
        string _gstin = "";
        bool Remove = false;

        string ntty = "";

        // Walks from the last row to the first, so RemoveAt(i) does not shift rows that have not
        // been checked yet.
        for (int i = _tableInvoiceList.Rows.Count - 1; i >= 0; i--)
        {
            // The date column depends on the list: nt_dt for DC notes, doc_dt for SWOI, idt for
            // SIIE. Other actions leave _fileDt as it was.
            if (_action == "dcnoteLst")
            {
                _fileDt = _tableInvoiceList.Rows[i]["nt_dt"].ToString();
                ntty = _tableInvoiceList.Rows[i]["ntty"].ToString();
            }
            if (_action == "swoimainload")
                _fileDt = _tableInvoiceList.Rows[i]["doc_dt"].ToString();
            if (_action == "siiemainload")
                _fileDt = _tableInvoiceList.Rows[i]["idt"].ToString();
			
            _legajoinNm = _tableInvoiceList.Rows[i]["cname"].ToString();
            _sName = _tableInvoiceList.Rows[i]["statename"].ToString();
            Remove = false;
            if (_action == "swoimainload" || _action == "siiemainload")
                _gstin = _tableInvoiceList.Rows[i]["ctin"].ToString();
            else
                _gstin = _tableInvoiceList.Rows[i]["cgstin"].ToString();
            // Party key is "name~GSTIN", with the word "null" standing in for a blank name; single
            // quotes are doubled when the key is used in the Select filter.
            if (_legajoinNm.Trim() == "")
                _prtNm = "null" + "~" + _gstin;
            else
                _prtNm = _legajoinNm + "~" + _gstin;

            // The date filter runs only when both bounds are given; a row with a blank date is
            // then removed as well.
            if (_datefrom.Trim() != "" && _dateto.Trim() != "")
            {
                if (_fileDt.Trim() != "")
                {
                    if ((DateTime.Parse(_fileDt) < DateTime.Parse(_datefrom)) ||
                        (DateTime.Parse(_fileDt) > DateTime.Parse(_dateto)))
                    {
                        _tableInvoiceList.Rows.RemoveAt(i);
                        Remove = true;
                    }
                }
                else
                {
                    _tableInvoiceList.Rows.RemoveAt(i);
                    Remove = true;
                }

            }
            // Each later test is skipped once Remove is set, so a row is removed at most once.
            if (!Remove && tblpartyReport != null)
            {
                selectRow = tblpartyReport.Select("cname='" + _prtNm.Replace("'", "''") + "'", "");
                if (selectRow.Length == 0)
                {
                    _tableInvoiceList.Rows.RemoveAt(i);
                    Remove = true;
                }
            }

            if (_monlyflag == "4")
            {
                if (!Remove && _sName.Trim().ToUpper() != stateNm.Trim().ToUpper())
                {
                    _tableInvoiceList.Rows.RemoveAt(i);
                    Remove = true;
                }
            }

            // drcrfilterM "1" keeps only notes of type C and "2" keeps only type D, compared
            // case-insensitively.
            if (_action == "dcnoteLst")
            {
                if (!Remove && drcrTyp == "1" && ntty.ToUpper() != "C")
                {
                    _tableInvoiceList.Rows.RemoveAt(i);
                    Remove = true;
                }
                if (!Remove && drcrTyp == "2" && ntty.ToUpper() != "D")
                {
                    _tableInvoiceList.Rows.RemoveAt(i);
                    Remove = true;
                }
            }

            // mflag "6" with supplyfilter "1" drops SWOI and SIIE rows without a GSTIN, and with
            // "2" drops those that have one. DC note lists are not affected.
            if (_monlyflag == "6")
            {
                if (!Remove)
                {
                    if (_supplyfilter == "1")
                        if (_action == "swoimainload" || _action == "siiemainload")
                            if (_gstin.Trim() == "")
                                _tableInvoiceList.Rows.RemoveAt(i);
                    if (_supplyfilter == "2")
                        if (_action == "swoimainload" || _action == "siiemainload")
                            if (_gstin.Trim() != "")
                                _tableInvoiceList.Rows.RemoveAt(i);
                }
            }

        }
        return _tableInvoiceList;
    }

    //Change party name
    private void changeNoteParty()
    {
        // Rewrites the party of one note in the main table, or in the amendment table when
        // sdcAction is not "DCNOTE". pos and state_cd are both set from the state text by a SQL
        // function. No reply is written.
        codeNo = Session["GstCodeNo"].ToString();
        long _noteid = long.Parse(nvc["noteid"]);

        string _sdcAction = nvc["sdcAction"].ToString();
        string _gstin = nvc["gstin"].ToString();
        string _name = nvc["name"].ToString();
        string _category = nvc["category"].ToString();
        string _statecode = nvc["state"].ToString();
        string sqlqryup = "";
        if (_sdcAction == "DCNOTE")
            // change party name from dcnote 
            sqlqryup = "update tbl_gst_InvoiceDCNote set cname=@cname,cgstin=@cgstin," +
                "pos=dbo.fun_gst_GetStateCodeByName(@state)," +
                "state_cd=dbo.fun_gst_GetStateCodeByName(@state) where codeno=@codeno" +
                " and noteid=@noteid";

        else // change party name from amenment trans table
            sqlqryup = "update tbl_gst_InvoiceDCNote_Amendment set cname=@cname,cgstin=@cgstin," +
                "pos=dbo.fun_gst_GetStateCodeByName(@state)," +
                "state_cd=dbo.fun_gst_GetStateCodeByName(@state) where codeno=@codeno" +
                " and noteid=@noteid";
        // The database is chosen from the request's year parameter.
        string db_conn = new Function().GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));
        using (SqlConnection conn = new SqlConnection(db_conn))
        {
            conn.Open();
            SqlCommand cmd = new SqlCommand(sqlqryup, conn);
            cmd.Parameters.AddWithValue("@cname", _name);
            cmd.Parameters.AddWithValue("@cgstin", _gstin);
            cmd.Parameters.AddWithValue("@state", _statecode);
            cmd.Parameters.AddWithValue("@codeno", codeNo);
            cmd.Parameters.AddWithValue("@noteid", _noteid);
            cmd.ExecuteNonQuery();
            conn.Close();
        }
    }

    //Get DCNote Detail
    private void getDCNoteDetail()
    {
        // Loads one DC note with its items and optional extra tables. It adds formatted date
        // columns, a Total table and the client's state code and GSTIN.
        try
        {
            string _action = string.Empty;
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            long noteid = long.Parse(nvc["dcnoteid"]);
            string supply_type = nvc["supply_type"];
            // rec_id defaults to "-1" when the page sends none.
            string rec_id = (nvc["rec_id"]!= null)? nvc["rec_id"]:"-1";
            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;

            DCNoteHandler _handler = new DCNoteHandler();
            DataSet dcn = null;
            dcn = _handler.GetDCNote(codeNo, year, period, noteid, supply_type, ((_amendment) ? 1 : 0), rec_id);

            dcn.Tables[0].TableName = "dcnote";
            dcn.Tables[1].TableName = "Item";
            // Normalises the table set: two tables get an empty "InvItem"; three tables become
            // "EInvoice" if the third has an Irn column, or otherwise gain an empty "InvItem";
            // four tables get "InvItem" and "EInvoice".
            if (dcn.Tables.Count == 2)
            {
                dcn.Tables.Add(new DataTable());
                dcn.Tables[2].TableName = "InvItem";
            }
            else if (dcn.Tables.Count == 3)
            {
                if (dcn.Tables[2].Columns.Contains("Irn"))
                    dcn.Tables[2].TableName = "EInvoice";
                else
                {
                    dcn.Tables.Add(new DataTable());
                    dcn.Tables[3].TableName = "InvItem";
                }
            }
            else if (dcn.Tables.Count == 4)
            {
                dcn.Tables[2].TableName = "InvItem";
                dcn.Tables[3].TableName = "EInvoice";
            }
            // soltyp "1" or "3" adds the lock status table as "Gsttransfer" when CheckCILock
            // returns rows.
            if (nvc["soltyp"] == "1" || nvc["soltyp"] == "3")
            {
                DataTable tCILock = new InvoiceHandler().CheckCILock(codeNo, period, year, supply_type);
                if (tCILock.Rows.Count > 0)
                {
                    tCILock.TableName = "Gsttransfer";
                    dcn.Tables.Add(tCILock);
                }
            }

            // Extra text columns carry the note date and transporter date as dd-MMM-yyyy for the
            // page. Blank source dates leave them empty. The first row must exist and must have an
            // Ew_TranporterDocDate column.
            dcn.Tables[0].Columns.Add("InvoiceDate");
            dcn.Tables[0].Columns.Add("Ew_TranporterDocDate1");
            // Headers with an idt column use it as the date; others use nt_dt.
            String _dt = ((dcn.Tables[0].Columns.Contains("idt")) ? "idt" : "nt_dt");
            if (dcn.Tables[0].Rows[0][_dt].ToString() != "")
                dcn.Tables[0].Rows[0]["InvoiceDate"] = Convert.ToDateTime(dcn.Tables[0].Rows[0][_dt]).ToString("dd-MMM-yyyy");
            if (dcn.Tables[0].Rows[0]["Ew_TranporterDocDate"].ToString() != "")
                dcn.Tables[0].Rows[0]["Ew_TranporterDocDate1"] = Convert.ToDateTime(dcn.Tables[0].Rows[0]["Ew_TranporterDocDate"]).ToString("dd-MMM-yyyy");
            DataTable tableDCNItem = dcn.Tables["Item"];
            DataTable tableTotal = new DataTable("Total");
            foreach (DataColumn colTable in tableDCNItem.Columns) tableTotal.Columns.Add(colTable.ColumnName, colTable.DataType);
            DataRow rowTotal = tableTotal.NewRow();
            // All thirteen columns must exist in the item table, or the assignment throws and the
            // reply is failed.
            string[] colTotal = { "val","iamt", "camt", "samt", "csamt", 
                            "igstavbl", "cgstavbl", "sgstavbl", "igstused", "cgstused", "sgstused",
                            "cessavbl", "cessused"            };
            foreach (string colTot in colTotal)
            {
                decimal dec = 0;
                object o = tableDCNItem.Compute("SUM(" + colTot + ")", string.Empty);
                decimal.TryParse(Convert.ToString(o), out dec);
                rowTotal[colTot] = dec;
            }
            tableTotal.Rows.Add(rowTotal);
            tableTotal.AcceptChanges();
            dcn.Tables.Add(tableTotal);

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(dcn, jss);
            ClientMaster _Client = new ClientMaster(codeNo, year);
            json = "{\"status\":\"success\", \"state_code\":\"" + _Client.GetValue("state_code").ToString() + "\", \"client_gstin\":\"" +
                _Client.GetValue("gstin").ToString() + "\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    //Save DCNote Item detail
    private void SaveDCNoteItemDetail()
    {
        // Saves one DC note item from a JSON body. A lock check runs first for the GSTR4x and
        // GSTR3SUB solutions. The reply returns the item id, the grid row and the note id.
        bool _amendment = false;
        if (nvc["amendment"] == "Y") _amendment = true;
        string requestFromPost;
        using (StreamReader inputStream = new StreamReader(Request.InputStream))
        {
            requestFromPost = inputStream.ReadToEnd();
        }
        JObject updateDCNItem = (JObject)JsonConvert.DeserializeObject(requestFromPost);
        // The numeric inv_sol_typ from the request is cast straight to the Solution enum.
        GstHandler.Solution inv_sol_typ = (GstHandler.Solution)Convert.ToInt32(nvc["inv_sol_typ"]);
        int autoId = 0;
        int rowindex = 0;
        if (updateDCNItem.Property("autoid") != null)
            int.TryParse(((JToken)updateDCNItem.Property("autoid")).ToString(), out autoId);
        int.TryParse(JsV(updateDCNItem, "grd_row"), out rowindex);
        // period and supply_type are read outside the try; a body without them throws before any
        // failed reply can be built.
        string period = ((JToken)updateDCNItem.Property("period").Value).ToString();
        string supply_type = ((JToken)updateDCNItem.Property("supply_type").Value).ToString();

        try
        {
            int.TryParse(((JToken)updateDCNItem.Property("year").Value).ToString(), out year);
            period = ((JToken)updateDCNItem.Property("period").Value).ToString();
            supply_type = ((JToken)updateDCNItem.Property("supply_type").Value).ToString();
            bool Regenerate1 = false;
            // For GSTR4x and GSTR3SUB, a period whose TransferStatus is "success" is locked. The
            // message names GSTR-1 for supply type "out" and GSTR-3B otherwise. The first lock row
            // must exist.
            if (inv_sol_typ == GstHandler.Solution.GSTR4x
                || inv_sol_typ == GstHandler.Solution.GSTR3SUB)
            {
                DataTable tableCILock = new InvoiceHandler().CheckCILock(codeNo, Convert.ToInt32(period), year, supply_type);
                if (tableCILock.Rows[0]["TransferStatus"].ToString() == "success")
                {
                    if (supply_type == "out")
                        throw new Exception("Data locked due to transferred for filing of GSTR-1");
                    else
                        throw new Exception("Data locked due to transferred for filing of GSTR-3B");
                }
                if (tableCILock.Rows[0]["EditEI"].ToString() == "True") Regenerate1 = true;
            }

            int noteid = 0;
            int.TryParse(((JToken)updateDCNItem.Property("dcnoteid").Value).ToString(), out noteid);
            int itemId = 0;
            if (updateDCNItem.Property("autoid") != null)
                int.TryParse(((JToken)updateDCNItem.Property("autoid").Value).ToString(), out itemId);
            string nt_num = ((JToken)updateDCNItem.Property("inum").Value).ToString();
            string idt = ((JToken)updateDCNItem.Property("idt").Value).ToString();
            string hsn_sc = ((JToken)updateDCNItem.Property("hsn_sc").Value).ToString();
            // The description arrives URL-encoded and is decoded before saving.
            string desc = System.Web.HttpUtility.UrlDecode(((JToken)updateDCNItem.Property("desc").Value).ToString());
            decimal qty = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("qty").Value).ToString(), out qty);
            string itemUnit = (updateDCNItem.Property("itemUnit") != null) ? ((JToken)updateDCNItem.Property("itemUnit").Value).ToString() : "";
            decimal val = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("val").Value).ToString(), out val);
            decimal irt = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("irt").Value).ToString(), out irt);
            decimal iamt = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("iamt").Value).ToString(), out iamt);
            decimal crt = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("crt").Value).ToString(), out crt);
            decimal camt = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("camt").Value).ToString(), out camt);
            decimal srt = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("srt").Value).ToString(), out srt);
            decimal samt = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("samt").Value).ToString(), out samt);
            decimal csrt = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("csrt").Value).ToString(), out csrt);
            decimal csamt = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("csamt").Value).ToString(), out csamt);
            decimal igstavbl = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("igstavbl").Value).ToString(), out igstavbl);
            decimal cgstavbl = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("cgstavbl").Value).ToString(), out cgstavbl);
            decimal sgstavbl = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("sgstavbl").Value).ToString(), out sgstavbl);
            decimal igstused = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("igstused").Value).ToString(), out igstused);
            decimal cgstused = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("cgstused").Value).ToString(), out cgstused);
            decimal sgstused = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("sgstused").Value).ToString(), out sgstused);
            decimal cessavbl = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("cessavbl").Value).ToString(), out cessavbl);
            decimal cessused = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("cessused").Value).ToString(), out cessused);
            string eligibilitytype = ((JToken)updateDCNItem.Property("eligibilitytype").Value).ToString();
            string fst = JsV(updateDCNItem, "goodservice");
            decimal rate = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("rate").Value).ToString(), out rate);
            decimal total = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("total").Value).ToString(), out total);
            decimal discount = 0;
            decimal.TryParse(((JToken)updateDCNItem.Property("discount").Value).ToString(), out discount);

            itemId = _handler.SaveUpdateDCNoteItem(year, codeNo, period, supply_type, noteid, itemId, nt_num, idt, hsn_sc, desc, qty, itemUnit, val,
                irt, iamt, crt, camt, srt, samt, igstavbl, cgstavbl, sgstavbl, igstused, cgstused, sgstused,
                eligibilitytype, _amendment, csrt, csamt, cessavbl, cessused, fst, rate, total, discount);
            json = "{\"status\":\"success\", \"rowIndex\":\"" + rowindex + "\", \"autoId\": \"" + itemId + "\", \"dcnoteid\": \"" + noteid + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    //Save DCNote Detail
    private void SaveDCNoteDetail()
    {
        // Saves a DC note header from a JSON body. It checks the date cutoff, the automatic note
        // number, the filing lock and the status of an existing note. After saving it recalculates
        // line totals for the whole period, and a reserved number is given back on failure.
        bool autono = false;
        InvoiceHandler objInvHandler = null;
        GstHandler.Solution inv_sol_typ = GstHandler.Solution.GSTR1;
        string InvoiceNoStyle = string.Empty;
        string supply_type = string.Empty;
        string nt_dt = "";
        try
        {
            string requestFromPost;
            
            using (StreamReader inputStream = new StreamReader(Request.InputStream))
            {
                requestFromPost = inputStream.ReadToEnd();
            }
            JObject updateDCN = (JObject)JsonConvert.DeserializeObject(requestFromPost);

            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;
            string yYear = ((JToken)updateDCN.Property("year").Value).ToString();
            string period = ((JToken)updateDCN.Property("period").Value).ToString();
            supply_type = ((JToken)updateDCN.Property("supply_type").Value).ToString();
            long noteid = 0;
            long.TryParse(((JToken)updateDCN.Property("dcnoteid").Value).ToString(), out noteid);
            string ctin = ((JToken)updateDCN.Property("ctin").Value).ToString();
            string cname = ((JToken)updateDCN.Property("cname").Value).ToString();
            string ntty = ((JToken)updateDCN.Property("ntty").Value).ToString();
            // nt_dt is declared outside the try so the catch can pass it back when returning a
            // reserved number.
            nt_dt = ((JToken)updateDCN.Property("nt_dt").Value).ToString();
            string rsn = ((JToken)updateDCN.Property("rsn").Value).ToString();
            string rchrg = ((JToken)updateDCN.Property("rchrg").Value).ToString();
            string etin = ((JToken)updateDCN.Property("etin").Value).ToString();
            string org_nt_num = ((JToken)updateDCN.Property("org_nt_num").Value).ToString();
            string org_nt_dt = ((JToken)updateDCN.Property("org_nt_dt").Value).ToString();
            string invdt = ((JToken)updateDCN.Property("idt").Value).ToString();
            string state_cd = ((JToken)updateDCN.Property("state_cd").Value).ToString();
            // State code and pos "25" are rewritten to "26", as in UpdatePOS.
            if (state_cd == "25") state_cd = "26";
            string pos = ((JToken)updateDCN.Property("pos").Value).ToString();
            if (pos == "25") pos = "26";
            string pregst = ((JToken)updateDCN.Property("pregst").Value).ToString();
            decimal OthChr = 0;
            decimal.TryParse(((JToken)updateDCN.Property("OthChr").Value).ToString(), out OthChr);
            decimal NoteValue = 0;
            decimal.TryParse(((JToken)updateDCN.Property("NoteValue").Value).ToString(), out NoteValue);
            int ManualNoteValue = 0;
            int.TryParse(((JToken)updateDCN.Property("ManualNtVl").Value).ToString(), out ManualNoteValue);

            string typ = JsV(updateDCN, "typ").ToString();
            string _invNature = JsV(updateDCN,"invNature").ToString();
            objInvHandler = new InvoiceHandler(codeNo, int.Parse(yYear), int.Parse(period));
            inv_sol_typ = (GstHandler.Solution)Convert.ToInt32(((JToken)updateDCN.Property("inv_sol_typ").Value).ToString());
            InvoiceNoStyle = ((JToken)updateDCN.Property("InvoiceNoStyle").Value).ToString();
            DateTime nt_dt1;
            // With the marker file present under ~/BrineVik, outward notes dated after the cutoff
            // in this check are refused.
            if (!string.IsNullOrEmpty(nt_dt))
            {
                nt_dt1 = Convert.ToDateTime(nt_dt);
                if (System.IO.File.Exists(Server.MapPath("~/BrineVik/ObnobexBill.stp")) && nt_dt1 > new DateTime(2022, 3, 31) && supply_type.ToUpper() == "OUT")
                    throw new Exception("You are not allowed to save bills for dates from 1st April 2022 and onwards");
            }
            string nt_num = "";
            // Only GSTR4x with number style "2" and an empty nt_num reserves the next automatic
            // note number; autono records that one was taken.
            if (inv_sol_typ == GstHandler.Solution.GSTR4x && InvoiceNoStyle == "2" && string.IsNullOrEmpty(((JToken)updateDCN.Property("nt_num").Value).ToString()))
            {
                string OldInvNo = objInvHandler.GetNextAutomaticInvoiceNumber(supply_type, "note", nt_dt);
                updateDCN.Property("nt_num").Value = OldInvNo;
                autono = true;
            }
            nt_num = ((JToken)updateDCN.Property("nt_num").Value).ToString();

            string inum = ((JToken)updateDCN.Property("inum").Value).ToString();
            string remark = ((JToken)updateDCN.Property("remark").Value).ToString();
            bool _Regenerate = false;
            string pos_flat = ((JToken)updateDCN.Property("pos_flat").Value).ToString();
            string pos_building = ((JToken)updateDCN.Property("pos_building").Value).ToString();
            string pos_road = ((JToken)updateDCN.Property("pos_road").Value).ToString();
            string pos_area = ((JToken)updateDCN.Property("pos_area").Value).ToString();
            string pos_city = ((JToken)updateDCN.Property("pos_city").Value).ToString();
            string pos_pincode = ((JToken)updateDCN.Property("pos_pincode").Value).ToString();
            string pos_country = ((JToken)updateDCN.Property("pos_country").Value).ToString();
            string pos_officephone = ((JToken)updateDCN.Property("pos_officephone").Value).ToString();
            string pos_otherphone = ((JToken)updateDCN.Property("pos_otherphone").Value).ToString();
            string pos_name = ((JToken)updateDCN.Property("pos_name").Value).ToString();
            string pos_gstin = ((JToken)updateDCN.Property("pos_gstin").Value).ToString();
            string pos_state_cd = ((JToken)updateDCN.Property("pos_state_cd").Value).ToString();
            string Ew_TranporterDocNo = ((JToken)updateDCN.Property("Ew_TranporterDocNo").Value).ToString();
            string Ew_TranporterDocDate = ((JToken)updateDCN.Property("Ew_TranporterDocDate").Value).ToString();
            string Ew_DOCUMENTTYPE = ((JToken)updateDCN.Property("Ew_DOCUMENTTYPE").Value).ToString();
            string EWanyHow = ((JToken)updateDCN.Property("EWanyHow").Value).ToString();
            string EWNotanyHow = ((JToken)updateDCN.Property("EWNotanyHow").Value).ToString();
            string EWGSTIN = ((JToken)updateDCN.Property("EWGSTIN").Value).ToString();
            string TradeName = ((JToken)updateDCN.Property("TradeName").Value).ToString();
            string EWAddress1 = ((JToken)updateDCN.Property("EWAddress1").Value).ToString();
            string EWAddress2 = ((JToken)updateDCN.Property("EWAddress2").Value).ToString();
            string EWstate = ((JToken)updateDCN.Property("EWstate").Value).ToString();
            string EWplace = ((JToken)updateDCN.Property("EWplace").Value).ToString();
            string EWPincode = ((JToken)updateDCN.Property("EWPincode").Value).ToString();
            string Ew_SubType = ((JToken)updateDCN.Property("Ew_SubType").Value).ToString();
            string Ew_TransporterName = ((JToken)updateDCN.Property("Ew_TransporterName").Value).ToString();
            string Ew_TransporterId = ((JToken)updateDCN.Property("Ew_TransporterId").Value).ToString();
            string Ew_Mode = ((JToken)updateDCN.Property("Ew_Mode").Value).ToString();
            string Ew_AppDistance = ((JToken)updateDCN.Property("Ew_AppDistance").Value).ToString();
            string Ew_VehicleNo = ((JToken)updateDCN.Property("Ew_VehicleNo").Value).ToString();
            string Ew_VehicleType = ((JToken)updateDCN.Property("Ew_VehicleType").Value).ToString();
            string crncyCode = ((JToken)updateDCN.Property("crncyCode").Value).ToString();
            string isRefundClm = ((JToken)updateDCN.Property("isRefundClm").Value).ToString();
            string CountryCode = ((JToken)updateDCN.Property("CountryCode").Value).ToString();
            string Sec9_5 = ((JToken)updateDCN.Property("Sec9_5").Value).ToString();
            //---------------------------Check Lock-----------------
            if (inv_sol_typ == GstHandler.Solution.GSTR4x
                || inv_sol_typ == GstHandler.Solution.GSTR3SUB)
            {
                DateTime invoiceDt;
                Handler.HandlerCommon.TryParseDateTime(((JToken)updateDCN.Property("nt_dt").Value).ToString(), out invoiceDt);
                // An empty period is taken from the note date's month as two digits, so a May date
                // gives "05". An unparsable date leaves the default DateTime, whose month is 01.
                if (String.IsNullOrEmpty(period))
                    period = invoiceDt.ToString("MM");
                // The lock row must exist. TransferStatus "success" refuses the save, and EditEI
                // "True" sets _Regenerate, which the status check below uses.
                DataTable tableCILock = new InvoiceHandler().CheckCILock(codeNo, Convert.ToInt32(period), Convert.ToInt32(yYear), supply_type);
                if (tableCILock.Rows[0]["TransferStatus"].ToString() == "success")
                {
                    if (supply_type == "out")
                        throw new Exception("Data locked due to transferred for filing of GSTR-1");
                    else
                        throw new Exception("Data locked due to transferred for filing of GSTR-3B");
                }
                if (tableCILock.Rows[0]["EditEI"].ToString() == "True") _Regenerate = true;
            }
            //-------------------------------------------------------

            if (noteid > 0)
            {
                DataSet dsDCN = new DataSet();
                // The stored note is read only when this is not an amendment, so amendment saves
                // skip the status checks below.
                if (!_amendment)
                    dsDCN = _handler.GetDCNote(codeNo, Convert.ToInt32(yYear), Convert.ToInt32(period), noteid, supply_type, ((_amendment) ? 1 : 0),"");
                if(dsDCN.Tables.Count > 0 && dsDCN.Tables[0].Rows.Count > 0)
                {
                    var noteRow = dsDCN.Tables[0].Rows[0];
                    string nost_status = null;
                    try { nost_status = noteRow["nt_status"].ToString().Trim(); } catch { nost_status = null; }

                    if (inv_sol_typ == GstHandler.Solution.GSTR4x
                        || inv_sol_typ == GstHandler.Solution.GSTR3SUB)
                    {
                        // For the two locked solutions, a status starting with "I" is refused
                        // unless EditEI allowed regeneration. A status starting with "E", or equal
                        // to EBillGenerated or EBillModified, is always refused.
                        if (nost_status.StartsWith("I") && !_Regenerate)
                            throw new Exception("Not Allow To Generated E-Invoice Bill");
                        if (nost_status.StartsWith("E") ||
                            nost_status == GstHandler.inv_status.EBillGenerated.ToString()||
                            nost_status == GstHandler.inv_status.EBillModified.ToString())
                            throw new Exception("Not Allow To Edit Generated E-way Bills");
                    }
                }
            }
            noteid = _handler.SaveUpdateDCNote(Convert.ToInt32(yYear), codeNo, period, supply_type, noteid, ctin, cname, ntty, nt_num,nt_dt, rsn, rchrg, etin, 
                _amendment, org_nt_num, org_nt_dt, state_cd, pos, inum, invdt, pregst, NoteValue, ManualNoteValue, typ, _invNature, OthChr, remark,
                pos_flat,pos_building,pos_road,pos_area, pos_city,pos_pincode, pos_country,pos_officephone, pos_otherphone, pos_name, pos_gstin,pos_state_cd,
                Ew_TranporterDocNo, Ew_TranporterDocDate, Ew_DOCUMENTTYPE, EWanyHow,EWNotanyHow, EWGSTIN,
                TradeName, EWAddress1, EWAddress2,EWstate, EWplace,  EWPincode,
                Ew_SubType,Ew_TransporterName,Ew_TransporterId,Ew_Mode,Ew_AppDistance,
                Ew_VehicleNo, Ew_VehicleType,crncyCode,isRefundClm,CountryCode,Convert.ToInt32(Sec9_5));
            // Call LineItem update total for pos change
            new DCNoteHandler().UpdateLineItemTotal(codeNo, Convert.ToInt32(period), Convert.ToInt32(yYear), supply_type);
            // UpdateLineItemTotal above runs for the whole period and supply type, not just this
            // note, so items follow a changed POS.
            json = "{\"status\":\"success\",\"dcnoteId\":\"" + noteid.ToString() + "\", \"data\":\"OK\"}";
        }
        catch (Exception ex)
        {
            // Gives the automatic number back only when it was reserved by this request under
            // GSTR4x style "2".
            if (inv_sol_typ == GstHandler.Solution.GSTR4x && InvoiceNoStyle == "2")
            {
                if (autono)
                    objInvHandler.RemoveLastAutomaticInvoiceNumber(supply_type, "note", nt_dt);
            }
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    //Delete DCNote Multi
    private void DeleteDCNoteMulti()
    {
        // Deletes several DC notes from a comma list of "id~period" pairs. For the locked
        // solutions each pair's period is checked first. "Error~" results are gathered into the
        // Error table while status stays success.
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            string[] note = nvc["note_Period"].Split(',');
            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;
            GstHandler.Solution inv_sol_typ = (GstHandler.Solution)Convert.ToInt32(nvc["invsoltyp"].ToString());

            DataTable tableInvoicesErrorArr = new DataTable();
            tableInvoicesErrorArr.Columns.Add("Description");
            for (int k = 0; k < note.Length; k++)
            {
                string[] noteAndPeriod = note[k].Split('~');
                if (inv_sol_typ == GstHandler.Solution.GSTR4x
                        || inv_sol_typ == GstHandler.Solution.GSTR3SUB)
                {
                    // A locked period throws and stops the loop. Notes earlier in the list stay
                    // deleted, because each delete is its own handler call.
                    DataTable tableCILock = new InvoiceHandler().CheckCILock(codeNo, Convert.ToInt32(noteAndPeriod[1]), year, nvc["supply_type"].ToString());
                    if (tableCILock.Rows[0]["TransferStatus"].ToString() == "success")
                    {
                        if (nvc["supply_type"].ToString() == "out")
                            throw new Exception("Data locked due to transferred for filing of GSTR-1");
                        else
                            throw new Exception("Data locked due to transferred for filing of GSTR-3B");
                    }
                }
                string del = _handler.DeleteDCNote(codeNo, year, Convert.ToInt32(noteAndPeriod[1]), 
                    Convert.ToInt32(noteAndPeriod[0]), nvc["supply_type"], _amendment);
                if (del.IndexOf("Error~") >= 0)
                {
                    DataRow error = tableInvoicesErrorArr.NewRow();
                    error["Description"] = del.Replace("Error~", "");
                    tableInvoicesErrorArr.Rows.Add(error);
                }
            }
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            if (tableInvoicesErrorArr.Rows.Count > 0)
            {
                json = JsonConvert.SerializeObject(tableInvoicesErrorArr, jss);
                json = "{\"status\":\"success\", \"data\":\"OK\", \"Error\":" + json + "}";
            }
            else
                json = "{\"status\":\"success\", \"data\":\"OK\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    //Delete DCNote
    private void DeleteDCNote()
    {
        // Deletes one DC note by dcnoteId and returns the handler's text; this path has no lock
        // check.
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            int dcnoteId = int.Parse(nvc["dcnoteId"]);
            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;
            string del = _handler.DeleteDCNote(codeNo, year, period, dcnoteId, nvc["supply_type"], _amendment);
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = "{\"status\":\"success\", \"data\":\"" + del + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    //Delete Note Item
    private void DelNoteItem()
    {
        // Deletes one item of a DC note using both dcnoteId and itemid.
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            int dcnoteId = int.Parse(nvc["dcnoteId"]);
            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;
            string del = _handler.DelNoteItem(codeNo, year, period, dcnoteId, nvc["supply_type"], Convert.ToInt32(nvc["itemid"]), _amendment);
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = "{\"status\":\"success\", \"data\":\"" + del + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    // import cretation
    private void cretateDCNOTEImp()
    {
        // Creates a DC note from a picked invoice with query 47 in one transaction, and links to
        // addnewDCNotes.htm with the new id.
        string win_val = nvc["win_val"];
        if (nvc["gridId"] != null)
            int.Parse(nvc["gridId"]);
        int _period = 0;
        int _finyear = Int32.Parse(nvc["fin_year"]);
        string _supplytype = nvc["supply_type"];
        string db_year = (nvc["yeardb"] != null) ? new Function().GetDatabaseName(GSTExtLib.DB.ID, Convert.ToInt32(nvc["yeardb"])) : "";
        // The INV variant uses the current month only when fin_year equals yeardb; otherwise the
        // period parameter is used.
        if (_action == "cretateDCNOTEImpINV" && _finyear == Convert.ToInt32(nvc["yeardb"]))
            _period = DateTime.Now.Month;
        else
            _period = int.Parse(nvc["period"]);
        try
        {
            string[] win_val_arr = win_val.Split(new char[] { '^' });
            object dcnoteId = null;
            string db_conn = new Function().GetDatabaseString(GSTExtLib.DB.ID, _finyear);
            using (SqlConnection conn = new SqlConnection(db_conn))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand cmdDCNote = new SqlCommand("usp_gst_DCNote", conn, tran);
                        cmdDCNote.CommandType = CommandType.StoredProcedure;
                        cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 47));
                        cmdDCNote.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                        cmdDCNote.Parameters.Add(new SqlParameter("@period", _period));
                        cmdDCNote.Parameters.Add(new SqlParameter("@supply_type", _supplytype));
                        cmdDCNote.Parameters.Add(new SqlParameter("@invId", int.Parse(win_val_arr[0])));
                        // Amend picks pass their own year database and period from AmddbYear and
                        // AmdPeriod instead of win_val.
                        if (_action == "cretateDCNOTEImp" && nvc["InvoiceType"] == "Amend")
                        {
                            cmdDCNote.Parameters.Add(new SqlParameter("@InvoiceStatus", "Amend"));
                            cmdDCNote.Parameters.Add(new SqlParameter("@yeardb", nvc["AmddbYear"]));
                            cmdDCNote.Parameters.Add(new SqlParameter("@invoicePeriod", nvc["AmdPeriod"]));
                        }
                        else
                        {
                            if (db_year.Trim() != "") cmdDCNote.Parameters.Add(new SqlParameter("@yeardb", db_year));
                            // A six-part win_val carries the invoice status in its last part.
                            if (win_val_arr.Length == 6)
                                cmdDCNote.Parameters.Add(new SqlParameter("@InvoiceStatus", win_val_arr[5]));
                            // Month text of three or more characters is parsed as a month name
                            // ("Apr" gives 4); a shorter value must be a number.
                            if (win_val_arr[1].Trim().Length >= 3)
                                cmdDCNote.Parameters.Add(new SqlParameter("@invoicePeriod", Convert.ToDateTime("01-" + win_val_arr[1] + "-1900").Month));
                            else
                                cmdDCNote.Parameters.Add(new SqlParameter("@invoicePeriod", int.Parse(win_val_arr[1])));
                        }

                        dcnoteId = cmdDCNote.ExecuteScalar();
                        tran.Commit();
                    }
                    catch (Exception se)
                    {
                        tran.Rollback();
                        throw se;
                    }
                }
                conn.Close();
            }
            // The INV variant also returns the period padded to two digits, so the page can switch
            // to that month.
            string itemUrl = "GSTR1/addnewDCNotes.htm?dcnoteid=" + dcnoteId.ToString();
            if (_action == "cretateDCNOTEImpINV")
                json = "{ \"status\":\"success\", \"href\": \"" + itemUrl + "\", \"period\": \"" + _period.ToString().PadLeft(2, '0') + "\" }";
            else
                json = "{ \"status\":\"success\", \"href\": \"" + itemUrl + "\" }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    // Get Invoice HSN Code
    private void GetInvoiceHsnCode()
    {
        // Returns the HSN codes and descriptions of the note's invoice, with blank entries
        // removed; handler exceptions here are not caught.
        codeNo = Session["GstCodeNo"].ToString();
        year = int.Parse(nvc["year"]);
        period = int.Parse(nvc["period"]);
        long noteid = long.Parse(nvc["dcnoteid"]);
        bool _amendment = false;
        if (nvc["amendment"] == "Y") _amendment = true;
        {  
            DataSet tableTotalSummary = null;
            tableTotalSummary = _handler.GetInvoiceHSNCode(codeNo, year, noteid, _amendment);
            // A result with no tables gets two empty ones, so the renames below and the reply
            // shape still work.
            if (tableTotalSummary.Tables.Count == 0)
            {
                tableTotalSummary.Tables.Add(new DataTable());
                tableTotalSummary.Tables.Add(new DataTable());
            }
            tableTotalSummary.Tables[0].TableName = "HSNCode";
            tableTotalSummary.Tables[1].TableName = "HSNDesc";
            // Walks backward so Rows.Remove does not skip the row after a removed one.
            for (int i = tableTotalSummary.Tables["HSNCode"].Rows.Count - 1; i >= 0; i--)
            {
                DataRow dr = tableTotalSummary.Tables["HSNCode"].Rows[i];
                if (dr["hsn_sc"].ToString() == "")
                    tableTotalSummary.Tables["HSNCode"].Rows.Remove(dr);
            }
            for (int i = tableTotalSummary.Tables["HSNDesc"].Rows.Count - 1; i >= 0; i--)
            {
                DataRow dr = tableTotalSummary.Tables["HSNDesc"].Rows[i];
                if (dr["HsnDesc"].ToString() == "")
                    tableTotalSummary.Tables["HSNDesc"].Rows.Remove(dr);
            }
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tableTotalSummary, jss);
            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        writeToEnd(json);
    }

    private void NillTaxableSupplies()
    {
        try
        {
            // Loads nil-rated and non-GST supplies as "ntsg" and "ntss", together with filing
            // info.
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;
            string supply_type = nvc["supply_type"];

            DataSet tableNTSupplies = _handler.GetNillTaxableSupplies(codeNo, year, period, supply_type);
            tableNTSupplies.Tables[0].TableName = "ntsg";
            // Each table arrives with sply_ty and sply_ty1; the first is dropped and sply_ty1
            // takes its name, so the page reads the second form under the usual key.
            tableNTSupplies.Tables[0].Columns.Remove("sply_ty");
            tableNTSupplies.Tables[0].Columns["sply_ty1"].ColumnName = "sply_ty";
            tableNTSupplies.Tables[1].TableName = "ntss";
            tableNTSupplies.Tables[1].Columns.Remove("sply_ty");
            tableNTSupplies.Tables[1].Columns["sply_ty1"].ColumnName = "sply_ty";

            string filingEntryDtl = _handler.GetFilingInfo(supply_type, codeNo, year, period);
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tableNTSupplies, jss);
            json = "{\"status\":\"success\", \"filingEntryDtl\":" + filingEntryDtl + ", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    private void SaveNillTaxSupplies()
    {
        // Saves one nil-rated supply row from a JSON body. Amounts become 0 when not numeric;
        // every key read here must be present, or the reply is failed.
        try
        {
            string requestFromPost;
            using (StreamReader inputStream = new StreamReader(Request.InputStream))
            {
                requestFromPost = inputStream.ReadToEnd();
            }
            JObject updateNilSply = (JObject)JsonConvert.DeserializeObject(requestFromPost);
            string _year = ((JToken)updateNilSply.Property("year").Value).ToString();
            string _period = ((JToken)updateNilSply.Property("period").Value).ToString();
            string _supplytype = ((JToken)updateNilSply.Property("supply_type").Value).ToString();
            string itm_ty = ((JToken)updateNilSply.Property("itm_ty").Value).ToString();
            string sply_ty = ((JToken)updateNilSply.Property("sply_ty").Value).ToString();
            decimal nil_amt = 0;
            decimal.TryParse(((JToken)updateNilSply.Property("nil_amt").Value).ToString(), out nil_amt);
            decimal expt_amt = 0;
            decimal.TryParse(((JToken)updateNilSply.Property("expt_amt").Value).ToString(), out expt_amt);
            decimal ngsup_amt = 0;
            decimal.TryParse(((JToken)updateNilSply.Property("ngsup_amt").Value).ToString(), out ngsup_amt);
            decimal nil_amt_mn = 0;
            decimal.TryParse(((JToken)updateNilSply.Property("nil_amt_mn").Value).ToString(), out nil_amt_mn);
            decimal expt_amt_mn = 0;
            decimal.TryParse(((JToken)updateNilSply.Property("expt_amt_mn").Value).ToString(), out expt_amt_mn);
            decimal ngsup_amt_mn = 0;
            decimal.TryParse(((JToken)updateNilSply.Property("ngsup_amt_mn").Value).ToString(), out ngsup_amt_mn);
            string supp_typ = ((JToken)updateNilSply.Property("supp_typ").Value).ToString();
            int autoId = 0;
            int.TryParse(((JToken)updateNilSply.Property("autoid").Value).ToString(), out autoId);
            string inv_status = ((JToken)updateNilSply.Property("inv_status").Value).ToString();

            // The id the handler returns is sent back as autoId; a body autoid that fails to parse
            // is passed as 0.
            int autoId2 = _handler.SaveUpdateNilTaxSupp(codeNo, Convert.ToInt32(_year), Convert.ToInt32(_period), itm_ty, sply_ty,
                                nil_amt, expt_amt, ngsup_amt, inv_status, nil_amt_mn, expt_amt_mn, ngsup_amt_mn, supp_typ, autoId);
            json = "{\"status\":\"success\",\"autoId\":\"" + autoId2.ToString() + "\", \"data\":\"OK\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /***** Nill Creditable Supplies *****/
    //Load Nill Creditable Supplies
    private void NillCreditableSupplies()
    {
        try
        {
            // Loads nil-credit supply rows and adds a Total table over the amount columns it has.
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;
            string supply_type = nvc["supply_type"];

            DataSet tableNTSupplies = _handler.GetNillCreditableSupplies(codeNo, year, period, supply_type);
            tableNTSupplies.Tables[0].TableName = "nillcreditablesupplies";
            string[] strTotal = { "cmp_amt", "cmp_amt_mn", "unreg_amt", "unreg_amt_mn", 
                                  "exmpt_amt", "exmpt_amt_mn", "nilrate_amt", "nilrate_amt_mn", 
                                  "nongst_amt", "nongst_amt_mn" };
            tableNTSupplies.Tables.Add(SetTotalTable(strTotal, tableNTSupplies.Tables[0], "Total"));

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(tableNTSupplies, jss);
            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    //Delete Nill Crdt Item
    private void DelNilCreditSupply()
    {
        // Deletes one nil-credit supply row by autoid; the amendment flag is read but not passed
        // to the handler.
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            int itemId = int.Parse(nvc["autoid"]);
            string supply_type = nvc["supply_type"].ToString();
            bool _amendment = false;
            if (nvc["amendment"] == "Y") _amendment = true;

            string del = _handler.DelNilCreditSupply(codeNo, year, period, itemId, supply_type);
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = "{\"status\":\"success\", \"data\":\"" + del + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    //Save Nill Credit Supply
    private void SaveCreditSupply()
    {
        // Saves one nil-credit supply row from a JSON body and returns the handler's id as data.
        // period and year are converted without TryParse, so a blank value gives a failed reply.
        try
        {
            string requestFromPost;
            using (StreamReader inputStream = new StreamReader(Request.InputStream))
            {
                requestFromPost = inputStream.ReadToEnd();
            }
            JObject updateNilSply = (JObject)JsonConvert.DeserializeObject(requestFromPost);
            int autoId;
            int.TryParse(JsV(updateNilSply, "autoid"), out autoId);
            period = Convert.ToInt32(JsV(updateNilSply, "period"));
            year = Convert.ToInt32(JsV(updateNilSply, "year"));
            string supp_type = JsV(updateNilSply, "supp_type");
            string itm_status = JsV(updateNilSply, "itm_status");
            string nature = JsV(updateNilSply, "nature");
            string hsn_sac = JsV(updateNilSply, "hsn_sac");
            decimal cmp_amt = 0;
            decimal.TryParse(JsV(updateNilSply, "cmp_amt"), out cmp_amt);
            decimal cmp_amt_mn = 0;
            decimal.TryParse(JsV(updateNilSply, "cmp_amt_mn"), out cmp_amt_mn);
            decimal unreg_amt = 0;
            decimal.TryParse(JsV(updateNilSply, "unreg_amt"), out unreg_amt);
            decimal unreg_amt_mn = 0;
            decimal.TryParse(JsV(updateNilSply, "unreg_amt_mn"), out unreg_amt_mn);
            decimal exmpt_amt = 0;
            decimal.TryParse(JsV(updateNilSply, "exmpt_amt"), out exmpt_amt);
            decimal exmpt_amt_mn = 0;
            decimal.TryParse(JsV(updateNilSply, "exmpt_amt_mn"), out exmpt_amt_mn);
            decimal nilrate_amt = 0;
            decimal.TryParse(JsV(updateNilSply, "nilrate_amt"), out nilrate_amt);
            decimal nilrate_amt_mn = 0;
            decimal.TryParse(JsV(updateNilSply, "nilrate_amt_mn"), out nilrate_amt_mn);
            decimal nongst_amt = 0;
            decimal.TryParse(JsV(updateNilSply, "nongst_amt"), out nongst_amt);
            decimal nongst_amt_mn = 0;
            decimal.TryParse(JsV(updateNilSply, "nongst_amt_mn"), out nongst_amt_mn);

            int autoid = _handler.SaveCreditSupply(year, codeNo, period.ToString(), supp_type, autoId, itm_status,
                        nature, hsn_sac, cmp_amt, cmp_amt_mn, unreg_amt, unreg_amt_mn, exmpt_amt, exmpt_amt_mn,
                        nilrate_amt, nilrate_amt_mn, nongst_amt, nongst_amt_mn
                );
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;
            json = "{\"status\":\"success\", \"data\":\"" + autoid.ToString() + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Reads a top-level property of a JSON body as text, giving "" when the key is absent, so
    /// callers get "" rather than null.
    /// </summary>
    private string JsV(JObject jsnP, string KeyField)
    {
        if (jsnP[KeyField] != null)
            return jsnP.Property(KeyField).Value.ToString();
        else
            return "";
    }


    /// <summary>
    /// Sends content as the whole response: Clear drops anything already buffered, and Response.End
    /// stops processing, so code after a call normally does not run.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }

    /// <summary>
    /// Builds a one-row table with the source's columns and types, holding the sum of each listed
    /// column the source has. Unlisted columns stay DBNull, and an empty source gives 0 because
    /// Compute returns DBNull, which becomes "".
    /// </summary>
    private DataTable SetTotalTable(string[] totalCols, DataTable tableInvoiceList, string TotalTableName)
    {
        DataTable tableTotal = new DataTable(TotalTableName);
        foreach (DataColumn colTable in tableInvoiceList.Columns) tableTotal.Columns.Add(colTable.ColumnName, colTable.DataType);
        DataRow rowTotal = tableTotal.NewRow();
        foreach (string colTot in totalCols) if (tableInvoiceList.Columns.Contains(colTot))
            {
                decimal dec = 0;
                object o = tableInvoiceList.Compute("SUM(" + colTot + ")", string.Empty);
                decimal.TryParse(Convert.ToString(o), out dec);
                rowTotal[colTot] = dec;
            }
        tableTotal.Rows.Add(rowTotal);
        tableTotal.AcceptChanges();
        return tableTotal;
    }

    /// <summary>
    /// Accepts a month as a name or a number: "Apr" is parsed as "01-Apr-1900" and gives 4, while
    /// "4" is parsed directly. An empty value throws in int.Parse.
    /// </summary>
    private int GetMonthNum(string _Month)
    {
        if (_Month.Trim().Length >= 3)
            return Convert.ToDateTime("01-" + _Month + "-1900").Month;
        else
            return int.Parse(_Month);
    }
    #endregion

    
    #region GSTR-4 JSON

    #region JSON GSTR-4X
    /// <summary>
    /// Builds the GSTR-4X JSON from usp_gst_GetGSTR4XData. The tables are read by position: 0
    /// header, 1 b2br, 2 b2bor, 3 b2bur, 4 imps, 5 outsupply. The JSON is written to a temp file
    /// whose path goes into Session["DocContent2"], and the reply is "SUCCESS".
    /// </summary>
    private void GSTR4X_JSON()
    {
        year = int.Parse(nvc["finyear"]);
        dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
        DataSet _dds = dcn.FillDataset("usp_gst_GetGSTR4XData", "@codeno", new object[] { codeNo });

        GSTRJson.GSTR2 GSTR2Json = new GSTRJson.GSTR2(_dds);
        StringBuilder script = new StringBuilder();
        StringWriter sw = new StringWriter(script);

        using (JsonWriter writer = new JsonTextWriter(sw))
        {
            writer.Formatting = Formatting.None;
            writer.WriteStartObject();
            SetPropValue(writer, "gstin", _dds.Tables[0].Rows[0]["GSTIN"].ToString());
            double AggrTurnoverPY = 0.00;
            // A DBNull previous-year turnover stays 0.00, so agg_turnover is still written.
            if (!DBNull.Value.Equals(_dds.Tables[0].Rows[0]["Aggr_TurnoverPY"]))
                AggrTurnoverPY = Convert.ToDouble(_dds.Tables[0].Rows[0]["Aggr_TurnoverPY"].ToString());
            SetPropValue(writer, "agg_turnover", AggrTurnoverPY, "N");
            // The filing period is "03" followed by the year after finyear, so finyear 2018 gives
            // "032019".
            SetPropValue(writer, "fp", "03" + (year + 1).ToString());
            SetPropValue(writer, "isnil", "N");
            SetPropValue(writer, "isreset", "N");

            writer.WritePropertyName("b2br");
            writer.WriteStartArray();
            DataTable b2b = _dds.Tables[1];
            // One object is written per distinct ctin and pos pair, and the rows matching that
            // pair become its itms array.
            DataTable distinctclient = b2b.DefaultView.ToTable(true, new string[] { "ctin", "pos" });
            foreach (DataRow drclient in distinctclient.Rows)
            {
                writer.WriteStartObject();
                SetPropValue(writer, "ctin", drclient["ctin"].ToString());
                SetPropValue(writer, "pos", drclient["pos"].ToString());
                writer.WritePropertyName("itms");
                writer.WriteStartArray();
                // SetPropValue omits a property whose value is empty or DBNull, so a null amount
                // leaves that key out of the item instead of writing 0.
                DataRow[] dr = b2b.Select("ctin='" + drclient["ctin"].ToString() + "' and pos='" + drclient["pos"].ToString() + "'");
                foreach (DataRow drhsn in dr)
                {
                    writer.WriteStartObject();
                    SetPropValue(writer, "rt", drhsn["rt"], "N");
                    SetPropValue(writer, "txval", drhsn["txval"], "N");
                    SetPropValue(writer, "iamt", drhsn["iamt"], "N");
                    SetPropValue(writer, "camt", drhsn["camt"], "N");
                    SetPropValue(writer, "samt", drhsn["samt"], "N");
                    SetPropValue(writer, "csamt", drhsn["cessamt"], "N");
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
                writer.WriteEndObject();
            }
            writer.WriteEndArray();

            writer.WritePropertyName("b2bor");
            writer.WriteStartArray();
            DataTable b2bor = _dds.Tables[2];
            DataTable distinctclient2 = b2bor.DefaultView.ToTable(true, new string[] { "ctin", "pos" });
            foreach (DataRow drclient1 in distinctclient2.Rows)
            {
                writer.WriteStartObject();
                SetPropValue(writer, "ctin", drclient1["ctin"].ToString());
                SetPropValue(writer, "pos", drclient1["pos"].ToString());
                writer.WritePropertyName("itms");
                writer.WriteStartArray();
                DataRow[] dr = b2bor.Select("ctin='" + drclient1["ctin"].ToString() + "' and pos='" + drclient1["pos"].ToString() + "'");
                foreach (DataRow drhsn in dr)
                {
                    writer.WriteStartObject();
                    SetPropValue(writer, "rt", drhsn["rt"], "N");
                    SetPropValue(writer, "txval", drhsn["txval"], "N");
                    SetPropValue(writer, "iamt", drhsn["iamt"], "N");
                    SetPropValue(writer, "camt", drhsn["camt"], "N");
                    SetPropValue(writer, "samt", drhsn["samt"], "N");
                    SetPropValue(writer, "csamt", drhsn["cessamt"], "N");
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
                writer.WriteEndObject();
            }
            writer.WriteEndArray();

            writer.WritePropertyName("b2bur");
            writer.WriteStartArray();
            DataTable b2bur = _dds.Tables[3];
            // Unregistered parties are grouped by name and pos. sply_ty and rchrg are fixed
            // strings. cpan is passed "" and is therefore dropped by SetPropValue's empty check.
            DataTable distinctclient3 = b2bur.DefaultView.ToTable(true, new string[] { "cname", "pos" });
            foreach (DataRow drclient2 in distinctclient3.Rows)
            {
                writer.WriteStartObject();
                SetPropValue(writer, "trdnm", drclient2["cname"].ToString());
                SetPropValue(writer, "sply_ty", "INTER");
                SetPropValue(writer, "rchrg", "N");
                SetPropValue(writer, "cpan", "");
                SetPropValue(writer, "pos", drclient2["pos"].ToString());
                writer.WritePropertyName("itms");
                writer.WriteStartArray();
                // Single quotes in the name are doubled so names with an apostrophe still match in
                // the Select filter.
                DataRow[] dr = b2bur.Select("cname='" + drclient2["cname"].ToString().Replace("'", "''") + "' and pos='" + drclient2["pos"].ToString() + "'");
                foreach (DataRow drhsn in dr)
                {
                    writer.WriteStartObject();
                    SetPropValue(writer, "rt", drhsn["rt"], "N");
                    SetPropValue(writer, "txval", drhsn["txval"], "N");
                    SetPropValue(writer, "iamt", drhsn["iamt"], "N");
                    SetPropValue(writer, "camt", drhsn["camt"], "N");
                    SetPropValue(writer, "samt", drhsn["samt"], "N");
                    SetPropValue(writer, "csamt", drhsn["cessamt"], "N");
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
                writer.WriteEndObject();
            }
            writer.WriteEndArray();

            writer.WritePropertyName("imps");
            writer.WriteStartArray();
            DataTable imp = _dds.Tables[4];
            // Imports are grouped by pos only, and their items carry no camt or samt.
            DataTable distinctclient4 = imp.DefaultView.ToTable(true, new string[] { "pos" });
            foreach (DataRow drclient3 in distinctclient4.Rows)
            {
                writer.WriteStartObject();
                SetPropValue(writer, "pos", drclient3["pos"].ToString());
                writer.WritePropertyName("itms");
                writer.WriteStartArray();
                DataRow[] dr = imp.Select("pos='" + drclient3["pos"].ToString() + "'");
                foreach (DataRow drhsn in dr)
                {
                    writer.WriteStartObject();
                    SetPropValue(writer, "rt", drhsn["rt"], "N");
                    SetPropValue(writer, "txval", drhsn["txval"], "N");
                    SetPropValue(writer, "iamt", drhsn["iamt"], "N");
                    SetPropValue(writer, "csamt", drhsn["cessamt"], "N");
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
                writer.WriteEndObject();
            }
            writer.WriteEndArray();

            writer.WritePropertyName("outsupply");
            writer.WriteStartArray();
            // Rate and value here are written as strings, because no "N" tag is passed.
            DataTable OutwardSup = _dds.Tables[5];
            foreach (DataRow drclient4 in OutwardSup.Rows)
            {
                writer.WriteStartObject();
                SetPropValue(writer, "rt", drclient4["rt"].ToString());
                SetPropValue(writer, "txval", drclient4["txval"].ToString());
                writer.WriteEndObject();
            }
            writer.WriteEndArray();

            writer.WriteEndObject();
        }
        // GetTempFileName creates an empty file; it is deleted and rewritten with the JSON, and
        // the path stays in the session for the page that serves the download.
        string fileName = System.IO.Path.GetTempFileName();
        if (System.IO.File.Exists(fileName)) System.IO.File.Delete(fileName);
        System.IO.File.WriteAllText(fileName, script.ToString());
        Session["DocContent2"] = fileName;
        Response.Clear();
        Response.Write("SUCCESS");
        Response.End();
    }
    #endregion

    #region GSTR-4 JSON Functions

    /// <summary>
    /// Overloads default to no type tag, which writes the value as trimmed text.
    /// </summary>
    protected void SetPropValue(JsonWriter writer, string PropC, object PropVal)
    {
        SetPropValue(writer, PropC, PropVal, "");
    }
    protected void SetPropValue(JsonWriter writer, string PropC, object PropVal, string TagTp)
    {
        SetPropValue(writer, PropC, PropVal, TagTp, false);
    }
    /// <summary>
    /// Writes one property unless its text is blank. Tag "D" writes a date via ValDate, "N" a
    /// double, "I" a long; any other tag writes trimmed text. CheckZero is reset to false on entry,
    /// so zero values are written.
    /// </summary>
    protected void SetPropValue(JsonWriter writer, string PropC, object PropVal, string TagTp, bool CheckZero)
    {
        CheckZero=false;
        // Blank values return before the name is written, which leaves no half-written property in
        // the JSON.
        if (PropVal.ToString().Trim() == "")
            return;
        if(CheckZero)
            if(TagTp=="I" || TagTp=="N")
                if (PropVal.ToString().Trim() == "0")
                    return;
        writer.WritePropertyName(PropC);
        if (TagTp == "D") { writer.WriteValue(ValDate(PropVal)); return; }
        if (TagTp == "N") { writer.WriteValue(ConvertToNum(PropVal)); return; }
        if (TagTp == "I") { writer.WriteValue(ConvertToInt(PropVal)); return; }

        writer.WriteValue(PropVal.ToString().Trim());
    }

    /// <summary>
    /// Text that is empty or not a double gives 0, so DBNull and bad numbers become 0 in the JSON.
    /// </summary>
    public double ConvertToNum(object obj)
    {
        if (string.IsNullOrEmpty((obj.ToString()))) return 0;
        double _tmp_num;
        if (!double.TryParse(obj.ToString(), out _tmp_num))
            return 0;
        return _tmp_num;
    }

    /// <summary>
    /// Same as ConvertToNum but for whole numbers: empty or non-integer text, such as "12.5", gives
    /// 0.
    /// </summary>
    public long ConvertToInt(object obj)
    {
        if (string.IsNullOrEmpty((obj.ToString()))) return 0;
        long _tmp_num;
        if (!long.TryParse(obj.ToString(), out _tmp_num))
            return 0;
        return _tmp_num;
    }

    /// <summary>
    /// Trims the text and rewrites it as dd-MM-yyyy when DateTime.TryParse accepts it; otherwise
    /// the trimmed text is returned unchanged.
    /// </summary>
    protected static string ValDate(string Value)
    {
        Value = Value.Trim();
        if (Value == null) Value = "";
        else
        {
            DateTime dtVal;
            if (DateTime.TryParse(Value, out dtVal))
                Value = dtVal.ToString("dd-MM-yyyy");
        }
        return Value;
    }

    /// <summary>
    /// A null object gives ""; any other object is converted with ToString and passed to the string
    /// overload.
    /// </summary>
    protected string ValDate(object Value)
    {
        if (Value != null) return ValDate(Value.ToString());
        return "";
    }
    #endregion

    #endregion

    /// <summary>
    /// Creates a DC note without a source invoice, from the party and state fields in the request,
    /// using query 70 in one transaction. The reply links to addnewDCNotes.htm with the returned
    /// id; a null scalar leaves the id empty.
    /// </summary>
    private void InsertRecordWithOutInvoice()
    {
        string tmpid = "";
        try
        {
            int fin_year = Int32.Parse(nvc["fin_year"]);
            string db_conn = new Function().GetDatabaseString(GSTExtLib.DB.ID, fin_year);
            using (SqlConnection conn = new SqlConnection(db_conn))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand cmdDCNote = new SqlCommand("usp_gst_DCNote", conn, tran);
                        cmdDCNote.CommandType = CommandType.StoredProcedure;
                        cmdDCNote.Parameters.Add(new SqlParameter("@QryTyp", 70));
                        cmdDCNote.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                        cmdDCNote.Parameters.Add(new SqlParameter("@period", nvc["period"]));
                        cmdDCNote.Parameters.Add(new SqlParameter("@supply_type", nvc["supply_type"]));
                        cmdDCNote.Parameters.Add(new SqlParameter("@cgstin", nvc["cgstin"]));
                        cmdDCNote.Parameters.Add(new SqlParameter("@cname", nvc["cName"]));
                        cmdDCNote.Parameters.Add(new SqlParameter("@Category", nvc["category"]));
                        cmdDCNote.Parameters.Add(new SqlParameter("@state_cd", nvc["state"]));
                        cmdDCNote.Parameters.Add(new SqlParameter("@pos", nvc["pos"]));
                        tmpid = Convert.ToString(cmdDCNote.ExecuteScalar());
                        tran.Commit();
                    }
                    catch (Exception se)
                    {
                        tran.Rollback();
                        throw se;
                    }
                }
                conn.Close();
            }
            string itemUrl = "GSTR1/addnewDCNotes.htm?dcnoteid=" + tmpid.ToString();
            json = "{ \"status\":\"success\", \"href\": \"" + itemUrl + "\" }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }
}
