/*
 * Serves AJAX calls from the GST registration pages by reading query-string, form or JSON input
 * and handing it to stored procedures. The handlers cover basic information, bank rows, principal
 * and other addresses, HSN goods, partners and attached documents. Each handler writes a short
 * reply, usually "OK", a small JSON object or an "error@" string, and most then end the response
 * with Response.End. Uploads are saved under RenlarelDMS/uploadedFiles with a name built from file
 * type, codeNo, year and optional unique id. Each saved file is then recorded in the GST database
 * through SaveFileDetail and in the DMS tables through InsertInDMS.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections.Specialized;
using System.IO;

using EvraNia.CommFunctions;
using EvraNia.Function;
using Newtonsoft;
using Newtonsoft.Json;

using GSTREFiling;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia.ClientCreation;
using GSTExtLib;


/// <summary>
/// Page Class To Accept Request From GST Client Side Script And Return Result.
/// </summary>
public partial class Gst_GstAjax : System.Web.UI.Page
{

    /// <summary>
    /// Saves the principal place of business address and its premises and business-activity
    /// details. If no active type-2 address exists yet, the new one is saved as type 2. Otherwise
    /// it is compared with the existing active addresses, and a new type-9 address is saved only
    /// when nothing matches. The chosen type and its highest AddressId are then passed to
    /// usp_gst_addressDetail.
    /// </summary>
    private void SaveData7()
    {   
        try
        {
            string codeno = codeNo;
            int addressType = 0;
            int addressId = 0;

            // Convert.ToInt16 returns 0 for a missing AssYear, and the same value selects the
            // database for every call below.
            var assYr = Convert.ToInt16(Request.QueryString["AssYear"]);

            string addressDetail = Request.QueryString["InfoPrincipalMast"].ToString();

            addressDetail = HttpUtility.UrlDecode(addressDetail);

            EvraNia.ClientCreation.ClientCreation.ClientAddress clAdress = new EvraNia.ClientCreation.ClientCreation.ClientAddress(codeno, 0);
           
            // The client sends a single JSON object without the table wrapper. Wrapping it as
            // {"tblgst":[...]} lets Json.NET read it as a DataSet, and the address fields are then
            // read from row 0 of table 0.
            string js = "{\"tblgst\":[&&]}".Replace("&&", addressDetail);
            DataSet dsx = JsonConvert.DeserializeObject<DataSet>(js);

            dataConnSQL dc = new dataConnSQL(GSTExtLib.DB.ID, assYr);
            // Looks up the posted state value through the stored procedure. The first row's
            // StateCode, when a row comes back, replaces the fixed statecode text in the raw JSON.
            // With no row, "0" is written instead, so the saved detail never keeps the posted
            // literal.
            DataSet ds22 = dc.FillDataset("usp_gst_OnlineadditionalSignatoryDtl", "@qrytype~@CityDistrict", "StateCode", dsx.Tables[0].Rows[0]["state"].ToString());
            if (ds22.Tables[0].Rows.Count > 0)
            {
                addressDetail = addressDetail.Replace("\"statecode\":\"27\"", "\"statecode\":\"" + ds22.Tables[0].Rows[0]["StateCode"].ToString() + "\"");
            }
            else
                addressDetail = addressDetail.Replace("\"statecode\":\"27\"", "\"statecode\":\"0\"");

            DataTable dt = new DataTable();
            dt = clAdress.GetAddressList();

            // Any non-deleted address of type 2 decides the branch. Rows with a null isdeleted
            // count as not deleted.
            DataRow[] dr44 = dt.Select("addresstyp=2 and isnull(isdeleted,0)=0");
            
            if (dr44.Length > 0)
            {
                int same=0;
                // Only rows that are not deleted ("1" or "True") and have an empty changedt are
                // compared. The first such row whose flatno, bunm or street equals the posted
                // value, ignoring case, supplies addressType, and the loop stops there.
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    if (dt.Rows[j]["isdeleted"].ToString() != "1" && dt.Rows[j]["isdeleted"].ToString() != "True" && dt.Rows[j]["changedt"].ToString() == "")
                    {
                        // A blank posted field never matches. For example, an empty flatno does
                        // not equal an existing empty flatno, so the next field is tried.
                        if (dsx.Tables[0].Rows[0]["flatno"].ToString().ToUpper() == dt.Rows[j]["flatno"].ToString().ToUpper() && dsx.Tables[0].Rows[0]["flatno"].ToString().Trim() != "")
                        {
                            same = 1;
                            addressType = Convert.ToInt32(dt.Rows[j]["addresstyp"].ToString());
                            break;
                        }
                        if (dsx.Tables[0].Rows[0]["bunm"].ToString().ToUpper() == dt.Rows[j]["bunm"].ToString().ToUpper() && dsx.Tables[0].Rows[0]["bunm"].ToString().Trim() != "")
                        {
                            same = 1;
                            addressType = Convert.ToInt32(dt.Rows[j]["addresstyp"].ToString());
                            break;
                        }
                        if (dsx.Tables[0].Rows[0]["street"].ToString().ToUpper() == dt.Rows[j]["street"].ToString().ToUpper() && dsx.Tables[0].Rows[0]["street"].ToString().Trim() != "")
                        {
                            same = 1;
                            addressType = Convert.ToInt32(dt.Rows[j]["addresstyp"].ToString());
                            break;
                        }                        
                    }
                }

                // No active row matched, so the posted JSON is saved as a separate address with
                // addressId 0 under type 9.
                if (same == 0)
                {
                    addressType = 9; // for SEZ other address
                    EvraNia.ClientCreation.ClientCreation.ClientAddress clAddressOthers =
                        new EvraNia.ClientCreation.ClientCreation.ClientAddress(codeno, addressId, addressType); // passing type for Address
                    EvraNia.ClientCreation.ClientCreation.ClientAddress.ClientAddressDetail adsd =
                       new EvraNia.ClientCreation.ClientCreation.ClientAddress.ClientAddressDetail();
                    adsd = (EvraNia.ClientCreation.ClientCreation.ClientAddress.ClientAddressDetail)EvraNia.ClientCreation.JSon.GetObjectJson(addressDetail, typeof(EvraNia.ClientCreation.ClientCreation.ClientAddress.ClientAddressDetail));

                    clAddressOthers.AddressDetail = adsd;
                    clAddressOthers.SaveUpdateAddress();
                }
            }
            else
            {
                // This branch runs when the client has no active type-2 address. The posted
                // address becomes that address, again with addressId 0.
                addressType = 2; // for SEZ principal branch new address
                EvraNia.ClientCreation.ClientCreation.ClientAddress clAddress =
                       new EvraNia.ClientCreation.ClientCreation.ClientAddress(codeno, addressId, addressType); // passing type for Address
                            EvraNia.ClientCreation.ClientCreation.ClientAddress.ClientAddressDetail addressdetails =
                                new EvraNia.ClientCreation.ClientCreation.ClientAddress.ClientAddressDetail();
                            addressdetails = (EvraNia.ClientCreation.ClientCreation.ClientAddress.ClientAddressDetail)EvraNia.ClientCreation.JSon.GetObjectJson(addressDetail, typeof(EvraNia.ClientCreation.ClientCreation.ClientAddress.ClientAddressDetail));
                            clAddress.AddressDetail = addressdetails;
                            clAddress.SaveUpdateAddress();
            }

            EvraNia.ClientCreation.ClientCreation.ClientAddress clAddress1 = new EvraNia.ClientCreation.ClientCreation.ClientAddress(codeno, 0);
            DataTable data = clAddress1.GetAddressList();

            // Reloads the address list after the save, and the largest AddressId for the chosen
            // type and this client becomes the id sent to usp_gst_addressDetail. For example, ids
            // 14 and 17 under type 9 give "17".
            string addressid = Convert.ToString(data.Compute("max(AddressId)","addresstyp="+addressType+ " and CodeNo='"+ codeno + "'"));

            var psqlsettings = new JsonSerializerSettings() { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Ignore };

            string clText = Request.QueryString["InfoPrincipalReg"].ToString();

            clText = HttpUtility.UrlDecode(clText);

            // InfoPrincipalReg must be JSON for a full DataSet, not a bare object. Only row 0 of
            // table 0 is read.
            DataSet ds = JsonConvert.DeserializeObject<DataSet>(clText);

            Database addressDb = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, assYr);
            DbCommand cmdinserteol = addressDb.GetStoredProcCommand("usp_gst_addressDetail");
            addressDb.AddInParameter(cmdinserteol, "@codeno", DbType.String, codeno);
            addressDb.AddInParameter(cmdinserteol, "@AddressId", DbType.Int16, addressid);
            addressDb.AddInParameter(cmdinserteol, "@AddressType", DbType.Int16, addressType);

            string naturePremise = ds.Tables[0].Rows[0]["NaturePremises"].ToString();
            string bussAct = ds.Tables[0].Rows[0]["NatureBusActivity"].ToString().ToUpper();

            // Premise text is matched without regard to case and mapped as OWN=1, LEASED=2,
            // RENTED=3, CONSENT=4 and SHARED=5. Any other text adds no @NaturePremises parameter
            // at all.
            if (naturePremise.ToUpper() == "OWN")
                addressDb.AddInParameter(cmdinserteol, "@NaturePremises", DbType.Int16, 1);
            else if (naturePremise.ToUpper() == "LEASED")
                addressDb.AddInParameter(cmdinserteol, "@NaturePremises", DbType.Int16, 2);
            else if (naturePremise.ToUpper() == "RENTED")
                addressDb.AddInParameter(cmdinserteol, "@NaturePremises", DbType.Int16, 3);
            else if (naturePremise.ToUpper() == "CONSENT")
                addressDb.AddInParameter(cmdinserteol, "@NaturePremises", DbType.Int16, 4);
            else if (naturePremise.ToUpper() == "SHARED")
                addressDb.AddInParameter(cmdinserteol, "@NaturePremises", DbType.Int16, 5);

            // The activity flags arrive as a digit string and are stored as Y/N letters, so "1010"
            // becomes "YNYN". Other characters pass through unchanged.
            bussAct = bussAct.Replace('1', 'Y');
            bussAct = bussAct.Replace('0', 'N');
            addressDb.AddInParameter(cmdinserteol, "@NatureBusActivity", DbType.String, bussAct);

            dataConnSQLGST dcgst = new dataConnSQLGST();

            // A failure writes an Error object and is rethrown. The outer handler then clears that
            // output and writes its own Error object, so the client gets one reply.
            try
            {
                dcgst.ExecuteNonQuery(GSTExtLib.DB.ID, assYr, cmdinserteol);
                Response.Write("{\"OK\":1}");
            }
            catch (Exception ee)
            {
                Response.Write("{\"Error\":\"" + ee.Message.Replace("\r", "").Replace("\n", "") + "\"}");
                throw;
            }

            // Clearing drops the OK already written, so a successful call returns exactly one
            // {"OK":1}.
            Response.Clear();
            Response.Write("{\"OK\":1}");

        }
        catch (Exception ex)
        {
            Response.Clear();
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }

        // Response.End sits outside both try blocks, so it runs on success and on failure alike.
        Response.End();
    }
    /// <summary>
    /// Function To Save Basic Information: Step 1.
    /// </summary>
    private void SaveData()
    {
        var assYear = Convert.ToInt16(Request.QueryString["AssYear"]);

        string detail = Request.Form.ToString();

        detail = HttpUtility.UrlDecode(detail);

        var psqlsettings = new JsonSerializerSettings() { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Ignore };

        string fieldName = "";
        string fieldValue = "";

        DataSet ds = JsonConvert.DeserializeObject<DataSet>(detail);

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, assYear);

        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_pinfo");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "savedata");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeNo);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, assYear);

        // The parameter type depends on the field name. Dates and amounts are omitted when blank.
        // Status ids default to 0. Yes/no registration flags become 1, 0 or -1, and the
        // composition-style flags become 1, 2 or 0. Everything else is sent as a string.
        for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
        {
            fieldName = ds.Tables[0].Columns[i].ColumnName;
            fieldValue = ds.Tables[0].Rows[0][fieldName].ToString();
            if (new ClsGSTAllForms().IsStrValExist(fieldName, new string[] { "StateVatRegDate", "CstRegDate", "ServiceTaxRegDate", "CentralExciseRegDate", "IecregDate", "CinRegDate", "LLPRegDate", "EntryTaxRegDate", "ETaxRegDate", "HotelRegDate", "ExciseDate", "BusComDt", "RegLiaDt", "RegFromDt", "RegToDt", "RegSEZunitDt", "RegSEZdevDt", "dtliabty","DDODob" }))
            {
                // An empty date adds no parameter, which avoids converting "" to DateTime.
                if (fieldValue != "")
                    db.AddInParameter(dbCmd, "@" + fieldName, DbType.DateTime, fieldValue);
            }
            else if (new ClsGSTAllForms().IsStrValExist(fieldName, new string[] { "GstStatusProof" , "GovtType", "regtype" }))
            {
                if (fieldValue == "")
                    fieldValue = "0";
                db.AddInParameter(dbCmd, "@" + fieldName, DbType.Int16, fieldValue);
            }
            else if (new ClsGSTAllForms().IsStrValExist(fieldName, new string[] { "IsStateVatReg", "IsCstReg", "IsServiceTax", "IsCentralExcise", "IsIecReg", "IsCinReg", "IsLLPReg", "IsEntryTaxReg", "IsETaxReg", "IsHotelReg", "IsExciseReg" }))
            {
                // "Yes"/"1" becomes 1 and "No"/"0" becomes 0, ignoring case. Anything else,
                // including blank, becomes -1. For example, "" becomes -1.
                if (fieldValue.ToLower() == "yes" || fieldValue == "1")
                    fieldValue = "1";
                else if (fieldValue.ToLower() == "no" || fieldValue == "0")
                    fieldValue = "0";
                else
                    fieldValue = "-1";
                db.AddInParameter(dbCmd, "@" + fieldName, DbType.Int16, fieldValue);
            }
            else if (new ClsGSTAllForms().IsStrValExist(fieldName, new string[] { "IsComposition", "IsRegCTP", "IsRegSEZunit", "IsRegSEZdev" }))
            {
                // These flags use 2 for "no", unlike the group above. "YES" becomes 1, "no" or "2"
                // becomes 2, and any other value becomes 0 before the conversion to Byte.
                if (fieldValue.ToLower() == "yes" || fieldValue == "1")
                    fieldValue = "1";
                else if (fieldValue.ToLower() == "no" || fieldValue == "2")
                    fieldValue = "2";
                else
                    fieldValue = "0";
                db.AddInParameter(dbCmd, "@" + fieldName, DbType.Byte, Convert.ToByte(fieldValue));
            }
            else if (new ClsGSTAllForms().IsStrValExist(fieldName, new string[] { "IT_Turnover", "IT_NetTaxLia", "CT_Turnover", "CT_NetTaxLia", "ST_Turnover", "ST_NetTaxLia", "UTT_Turnover", "UTT_NetTaxLia", "Cess_Turnover", "Cess_NetTaxLia" }))
            {
                // A non-numeric amount makes Convert.ToDecimal throw here. That happens before the
                // try below, so it does not produce an {"Error"} reply.
                if (fieldValue != "")
                    db.AddInParameter(dbCmd, "@" + fieldName, DbType.Double, Convert.ToDecimal(fieldValue));
            }
            else db.AddInParameter(dbCmd, "@" + fieldName, DbType.String, fieldValue);
        }
        // Only the procedure call is guarded. Its failure message has CR and LF removed so the
        // reply stays one line of JSON.
        try
        {
            new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, assYear, dbCmd);
            Response.Write("{\"OK\":1}");
        }
        catch (Exception ex)
        {
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
        Response.End();
    }
    /// <summary>
    /// Function To Save Banking Details: Step 2 
    /// </summary>
    private void SaveBankDetail()
    {
        var assYear = Convert.ToInt16(Request.Params["AssYear"]);

        // Convert.ToInt16 throws for values outside the Int16 range even though the result is
        // stored in an int.
        int bankId = Convert.ToInt16(Request.Params["BankId"]);
        dataConnSQL dtCon = new dataConnSQL(GSTExtLib.DB.ID, assYear);
        dtCon.ExecNonQry("usp_gst_pinfo", "@qrytype~@codeno~@assYear~@BankId~@fieldName~@fieldValue", "saveBankData", codeNo, assYear, bankId, RequestValues["fieldName"], RequestValues["fieldValue"]);

        Response.Write("OK");
        Response.End();
    }
    private void SaveAddressDetail(int savetype)
    {
        var assYear = Convert.ToInt16(Request.Params["AssYear"]);

        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, assYear);

        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_pinfo");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeNo);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, assYear);
        if (savetype == 1983)
        {
            db.AddInParameter(dbCmd, "@qrytype", DbType.String, "saveOthNatBus");
            db.AddInParameter(dbCmd, "@fieldValue", DbType.String, Request.Params["value"]);
        }
        else if (savetype == 1)
        {
            int dval = 0;
            // TryParse leaves dval at 0 when NaturePremises is missing or not a number.
            int.TryParse(Request.Params["NaturePremises"],out dval);
            db.AddInParameter(dbCmd, "@qrytype", DbType.String, "saveAddBusNature");
            db.AddInParameter(dbCmd, "@ddlval", DbType.Int16, dval);
        }
        else if (savetype == 3)
        {
            string value = Request.Params["AddDocumentType"];
            db.AddInParameter(dbCmd, "@qrytype", DbType.String, "saveAddProofType");
            db.AddInParameter(dbCmd, "@DocumentType", DbType.String, value);
        }
        else if (savetype == 4)
        {
            string value = Request.Params["ProofPrincipalPlace"];
            db.AddInParameter(dbCmd, "@qrytype", DbType.String, "SaveAddProofPrincipalPlace");
            db.AddInParameter(dbCmd, "@fieldValue", DbType.String, value);
        }
        else if (savetype == 2)
        {
            db.AddInParameter(dbCmd, "@qrytype", DbType.String, "saveAddBusAct");
            db.AddInParameter(dbCmd, "@chkval", DbType.String, Request.Params["chkval"]);
            // chkidx identifies which checkbox chkval belongs to. A missing chkidx converts to 0.
            db.AddInParameter(dbCmd, "@chkidx", DbType.Int16, Convert.ToInt16(Request.Params["chkidx"]));


        }

        // AddId "Pri" marks the principal address. Any other value saves against an additional
        // address, whose row comes from trowid (0 when absent).
        if (Request.Params["AddId"] == "Pri") // for Principle Add IsPrinciple=1
            db.AddInParameter(dbCmd, "@IsPrinciple", DbType.Boolean, true);

        else
        {
            db.AddInParameter(dbCmd, "@IsPrinciple", DbType.Boolean, false);
            db.AddInParameter(dbCmd, "@rowid", DbType.Int16, Convert.ToInt16(Request.Params["trowid"]));


        }

        new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, assYear, dbCmd);
        Response.Write("OK");
        Response.End();
    }

    /// <summary>
    /// Saves one HSN goods cell identified by rowid, rowtype and field name. It replies with
    /// {"status","data"} JSON carrying the procedure's scalar result, or the exception message on
    /// failure.
    /// </summary>
    private void SaveHSNGoods()
    {

        // Clears anything already buffered so the JSON below is the whole reply.
        Response.Clear();
        try
        {
            int assYr = Convert.ToInt16(Request.Params["AssYear"]);
            string tbval = Request.Params["sval"];
            string rowid = Request.Params["rowid"];
            string rowType = Request.Params["rowtype"];
            string fldname = Request.Params["fldname"];

            // Single quotes in the value are stored as backticks.
            tbval = tbval.Replace("'", "`");
            Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, assYr);

            DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_pinfo");
            db.AddInParameter(dbCmd, "@codeno", DbType.String, codeNo);
            db.AddInParameter(dbCmd, "@assYear", DbType.Int16, assYr);
            db.AddInParameter(dbCmd, "@qrytype", DbType.String, "saveHSNGoods");
            db.AddInParameter(dbCmd, "@FldName", DbType.String, fldname);
            db.AddInParameter(dbCmd, "@sval", DbType.String, tbval);
            db.AddInParameter(dbCmd, "@rowid", DbType.Int16, rowid);
            db.AddInParameter(dbCmd, "@rowtype", DbType.String, rowType);

            object scalarval = new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, assYr, dbCmd);


            Response.Write("{\"status\":\"success\",\"data\":\"" + scalarval + "\"}");
        }
        catch (Exception ex)
        {
            Response.Write("{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}");
        }
        Response.End();

    }
    /// <summary>
    /// DataInsert Into Partner
    /// </summary>
    private void SavePartner()
    {
        var assYear = Convert.ToInt16(Request.Params["AssYear"]);
        string tbval = Request.Params["sval"];
        string prid = Request.Params["prid"];
        string fldname = Request.Params["fldname"];


        Database db = new Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);

        DbCommand dbCmd = db.GetStoredProcCommand("usp_co_gst_partner");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeNo);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, 2016);
        db.AddInParameter(dbCmd, "@prid", DbType.Int16, prid);
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "insertPartner");
        db.AddInParameter(dbCmd, "@FldName", DbType.String, fldname);

        // A PRState value is converted by GetStateCodeByGSTCode before saving, so the stored value
        // is that function's result rather than the posted text.
        if (fldname == "PRState")
            tbval = new GstFun().GetStateCodeByGSTCode(tbval);
        db.AddInParameter(dbCmd, "@sval", DbType.String, tbval);

        // @datatype tells the procedure how to treat sval: "D" for the date of birth, "N" for the
        // authorised and primary flags, and "S" for every other field.
        if (fldname == "prDob")
            db.AddInParameter(dbCmd, "@datatype", DbType.String, "D");
        else if (fldname == "prAuthorised" || fldname == "prPrimary")
            db.AddInParameter(dbCmd, "@datatype", DbType.String, "N");
        else
            db.AddInParameter(dbCmd, "@datatype", DbType.String, "S");

        DataSet dtCallId = new dataConnSQLGST().FillDataset(db, 0, 0, dbCmd);
        Response.Write(dtCallId.Tables[0].Rows[0][0].ToString());

        Response.End();

    }

    /// <summary>
    /// Function To Save Selected Attachment.
    /// </summary>
    private void UploadFile()
    {

        int fileCount = Request.Files.Count;

        File.AppendAllText(Server.MapPath("logg.txt"), DateTime.Now.ToString("HH:mm") + "\r\n" + "  8888");
        // Size limits apply only when maxlength is sent. The size is divided by 1024 for KB, and
        // by 1024 twice and then rounded for MB; any other unit leaves docsize 0, so the check
        // passes.
        if (RequestValues["maxlength"] != null)
        {
            var maxlength = Convert.ToInt16(RequestValues["maxlength"]);
            for (int i = 0; i < fileCount; i++)
            {
                var filesize = Request.Files[i].ContentLength;
                double docsize = 0;
                switch (RequestValues["maxlengthin"].ToUpper())
                {
                    case "KB":
                        docsize = Math.Round((double)filesize) / 1024; break;
                    case "MB":
                        // For example, 1,572,864 bytes is 1.5 MB, which rounds to 2 under
                        // Math.Round's to-even rule. With maxlength 1 that file is rejected, while
                        // 1536 bytes under KB gives 1.5 with no final rounding.
                        docsize = Math.Round(Math.Round((double)filesize) / 1024 / 1024); break;
                }
                if (docsize > maxlength)
                {
                    Response.Clear();
                    Response.Write("error@Attachment size should be less than or equal to " + maxlength + " " + RequestValues["maxlengthin"].ToUpper());
                    // Response.End stops the request, so the first oversized file rejects the
                    // whole upload before anything is written.
                    Response.End();
                }

            }
        }
        File.AppendAllText(Server.MapPath("logg.txt"), DateTime.Now.ToString("HH:mm") + "\r\n" + "  6666");
        // Creates the storage folders on first use so SaveAs and File.Copy have a target
        // directory.
        if (!Directory.Exists(Server.MapPath("~/RenlarelDMS")))
            Directory.CreateDirectory(Server.MapPath("~/RenlarelDMS"));
        if (!Directory.Exists(Server.MapPath("~/RenlarelDMS/uploadedFiles")))
            Directory.CreateDirectory(Server.MapPath("~/RenlarelDMS/uploadedFiles"));

        var assYr = Convert.ToInt16(Request.QueryString["AssYear"]);
        assYr = 2016;
        var FileType = Request.QueryString["FileType"];
        File.AppendAllText(Server.MapPath("logg.txt"), DateTime.Now.ToString("HH:mm") + "\r\n" + "  1");
        if (fileCount > 0 || !string.IsNullOrEmpty(Request.QueryString["SrcFile"]))
        {
            string UniqueKey = string.Empty;
            // The unique id separates several documents of one type for the same client. For
            // example, BankProof with uniqueId 5 gives BankProof_C01_2016_5.pdf instead of
            // BankProof_C01_2016.pdf.
            if (!string.IsNullOrEmpty(RequestValues["uniqueId"]))
                UniqueKey = "_" + RequestValues["uniqueId"];

            // Appointment and bank proofs can repeat per person or account, so they are refused
            // without a uniqueId.
            if (FileType == "AppointProof" || FileType == "BankProof")
                if (UniqueKey == string.Empty)
                {
                    Response.Write("error@UniqueId is missing. kindly refresh the page");
                    Response.End();
                }


            File.AppendAllText(Server.MapPath("logg.txt"), DateTime.Now.ToString("HH:mm") + "\r\n" + "  2");
            string storeDir = Server.MapPath("~/RenlarelDMS/uploadedFiles");
            string destFile = string.Empty;
            int idx = 0;
            if (!string.IsNullOrEmpty(Request.QueryString["SrcFile"]))
            {
                File.AppendAllText(Server.MapPath("logg.txt"), DateTime.Now.ToString("HH:mm") + "\r\n" + "  3");
                string SrcFile = RequestValues["SrcFile"];
                string DstFile = RequestValues["DstFile"];
                // SrcFile is taken relative to the RequestResponse folder.
                DstFile = "../RenlarelDms/Uploaded/" + DstFile;
                SrcFile = "RequestResponse/" + SrcFile;
                destFile = RequestValues["FileType"] + "_" + codeNo + "_" + assYr + UniqueKey + System.IO.Path.GetExtension(SrcFile);
                destFile = System.IO.Path.Combine(storeDir, destFile);
                // Rejects names that resolve outside uploadedFiles after combining, for example a
                // FileType holding "..\".
                if (!IsInsideFolder(storeDir, destFile))
                {
                    Response.Clear();
                    Response.Write("error@Invalid file name");
                    Response.End();
                }
                try
                {
                    // The source must resolve inside RequestResponse and exist. Otherwise no copy
                    // happens, and the detail below is still saved.
                    if (IsInsideFolder(Server.MapPath("RequestResponse"), Server.MapPath(SrcFile)) && System.IO.File.Exists(Server.MapPath(SrcFile)))
                        System.IO.File.Copy(Server.MapPath(SrcFile), destFile, true);
                }
                catch (Exception ex)
                {
                }
                int uniqueId = 0;
                int.TryParse(RequestValues["uniqueId"], out uniqueId);
                assYr = Convert.ToInt16(Request.QueryString["AssYear"]);
                SaveFileDetail(codeNo, assYr, FileType, Path.GetFileName(destFile), Path.GetExtension(destFile), uniqueId);

                Response.Clear();
                Response.Write("OKK");
                // Ends the request here, so the upload loop below never runs in the SrcFile case.
                Response.End();
            }

            for (idx = 0; idx < fileCount; idx++)
            {
                FileInfo file = new FileInfo(Request.Files[idx].FileName);

                destFile = RequestValues["FileType"] + "_" + codeNo + "_" + assYr + UniqueKey + System.IO.Path.GetExtension(Request.Files[idx].FileName);
                destFile = System.IO.Path.Combine(storeDir, destFile);
                // A name is refused when its full path leaves uploadedFiles or when it has a
                // server-executable or script extension.
                if (!IsInsideFolder(storeDir, destFile) || IsServerExecutable(destFile))
                {
                    Response.Clear();
                    Response.Write("error@Invalid file name");
                    Response.End();
                }

                if (Directory.Exists(storeDir))
                {
                    // Before saving, existing image files with the same base name are deleted. An
                    // upload of .png therefore does not leave an older .jpg of the same document
                    // next to it. Files with other extensions are not removed here.
                    string pattern = RequestValues["FileType"] + "_" + codeNo + "_" + assYr + UniqueKey + ".*";
                    var directory = new DirectoryInfo(storeDir);
                    directory.GetFiles(pattern);
                    foreach (var f in directory.GetFiles(pattern))
                    {
                        bool isImg = false;
                        switch (f.Extension)
                        {
                            case ".jpg": isImg = true; break;
                            case ".jpeg": isImg = true; break;
                            case ".png": isImg = true; break;
                            case ".tiff": isImg = true; break;
                            case ".gif": isImg = true; break;
                            case ".bmp": isImg = true; break;
                            case ".dib": isImg = true; break;
                            case ".jpe": isImg = true; break;
                            case ".tif": isImg = true; break;
                            case ".jfif": isImg = true; break;
                        }
                        if (isImg)
                            f.Delete();
                    }
                }

                // All files in one request share the same base name, so two files with the same
                // extension end up at the same path. Each one still gets its own SaveFileDetail
                // call.
                Request.Files[idx].SaveAs(destFile);
                int uniqueId = 0;
                int.TryParse(RequestValues["uniqueId"], out uniqueId);

                assYr = Convert.ToInt16(Request.QueryString["AssYear"]);
                SaveFileDetail(codeNo, assYr, FileType, Path.GetFileName(destFile), Path.GetExtension(destFile), uniqueId);
            }
            File.AppendAllText(Server.MapPath("logg.txt"), DateTime.Now.ToString("HH:mm") + "\r\n" + "  5");
            Response.Clear();
            // idx equals the number of files processed, and the reply names the last file saved.
            if (idx == 0)
                Response.Write("error@No file(s) found to save");
            else
                Response.Write("../RenlarelDMS/uploadedFiles/" + System.IO.Path.GetFileName(destFile));

            Response.End();
        }
    }

    private static bool IsInsideFolder(string baseDir, string path)
    {
        string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The extension is trimmed and lowercased before the lookup, so "a.EXE " matches ".exe". A
    /// path with no extension yields "" and matches none of the listed extensions.
    /// </summary>
    private static bool IsServerExecutable(string path)
    {
        string ext = (Path.GetExtension(path) ?? string.Empty).Trim().ToLowerInvariant();
        return GstComFun.IsServerScript(path) || Array.IndexOf(new string[] { ".exe", ".dll", ".bat", ".cmd", ".cs", ".vb" }, ext) >= 0;
    }

    /// <summary>
    /// Records an uploaded file for the client and year in the GST database, then registers it in
    /// the DMS tables. regtype is added only when the request supplies it.
    /// </summary>
    private void SaveFileDetail(string codeno, int AssYear, string FileType, string FileNm, string FileExt, int UniqueId)
    {
        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);

        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_pinfo");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "SaveFileDetail");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
        db.AddInParameter(dbCmd, "@uniqueId", DbType.Int16, UniqueId);

        db.AddInParameter(dbCmd, "@FileType", DbType.String, FileType);
        db.AddInParameter(dbCmd, "@FileNm", DbType.String, FileNm);
        if (!string.IsNullOrEmpty(RequestValues["regtype"]))
            db.AddInParameter(dbCmd, "@regtype", DbType.Int16, RequestValues["regtype"].ToString());


        new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, AssYear, dbCmd);

        InsertInDMS(codeno, AssYear, FileType, FileNm, FileExt, null);

    }
    /// <summary>
    /// Adds the file to tbl_DMS_DocumentMain on database connection 12. The next Doc_id is the
    /// current maximum plus 1, or 1 for an empty table. The id comes from a separate read, not from
    /// the insert itself.
    /// </summary>
    private void InsertInDMS(string codeno, int AssYear, string FileType, string FileNm, string FileExt, string fileDetail)
    {
        Database db = new Function().GetDatabaseConnection(12, 0);

        DbCommand dbCmd = db.GetSqlStringCommand("SELECT CASE WHEN MAX(Doc_id) IS NULL THEN 0 ELSE MAX(Doc_id) END FROM tbl_DMS_DocumentMain");
        long docId = Convert.ToInt64(db.ExecuteScalar(dbCmd));
        if (docId <= 0)
            docId = 1;
        else
            docId++;

        // Deletes any earlier row with the same client and title, so re-uploading a file under the
        // same name leaves a single DMS record.
        dbCmd = db.GetSqlStringCommand("IF EXISTS(SELECT Doc_Clientid FROM dbo.tbl_DMS_DocumentMain WHERE Doc_Clientid=@codeno AND Doc_Title=@title) DELETE FROM dbo.tbl_DMS_DocumentMain WHERE Doc_Clientid=@codeno AND Doc_Title=@title");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@title", DbType.String, FileNm);
        db.ExecuteNonQuery(dbCmd);

        // The insert sets only the key and status columns. The update that follows fills in the
        // descriptive columns for that id and version 1.
        dbCmd = db.GetSqlStringCommand("INSERT INTO tbl_DMS_DocumentMain(Doc_id,Doc_Versionid,Doc_UserId,Doc_AssId,Doc_IsRecycled,Doc_IsApprove) VALUES(@docid, 1, 1, 0, 0, 1)");
        db.AddInParameter(dbCmd, "@docid", DbType.Int64, docId);
        db.ExecuteNonQuery(dbCmd);

        dbCmd = db.GetSqlStringCommand("update tbl_DMS_DocumentMain set Doc_CreateDt=@createdt, DocSoftCode='GST', Doc_Title=@title, Doc_Ext=@ext, Doc_Clientid=@codeno, Doc_From='GST', Doc_Sub='Enrolment Form', Doc_FinYear=@finyear where Doc_id=@docid and Doc_Versionid=1");
        // The creation date is sent as text in dd-MMM-yyyy form, not as a DateTime.
        db.AddInParameter(dbCmd, "@createdt", DbType.String, DateTime.Now.ToString("dd-MMM-yyyy"));
        db.AddInParameter(dbCmd, "@title", DbType.String, FileNm);
        db.AddInParameter(dbCmd, "@ext", DbType.String, FileExt);
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@finyear", DbType.Int32, AssYear);
        db.AddInParameter(dbCmd, "@docid", DbType.Int64, docId);
        db.ExecuteNonQuery(dbCmd);
    }
    /// <summary>
    /// Asks usp_gst_pinfo to remove the stored file detail for this file type and unique id. The
    /// procedure returns the stored file name, and that file is deleted from uploadedFiles if it
    /// exists. "OK" is written even when no file was found.
    /// </summary>
    public void DeleteDocs()
    {
        string codeno = codeNo;
        int assYr = Convert.ToInt16(Request.Params["AssYear"]);
        string filename = Request.QueryString["FileType"];
        int uniqueId = 0;
        int.TryParse(RequestValues["uniqueId"], out uniqueId);

        dataConnSQL dccon = new dataConnSQL(GSTExtLib.DB.ID, assYr);
        string fileddel = dccon.ExecSclrQry("usp_gst_pinfo", "@qrytype~@codeno~@assYear~@uniqueId~@FileType" , "DeleteFileDetail", codeno, assYr, uniqueId, filename);
        if (fileddel != "" && File.Exists(Server.MapPath("~/RenlarelDMS/uploadedFiles/" + fileddel)))
            File.Delete(Server.MapPath("~/RenlarelDMS/uploadedFiles/" + fileddel));


        Response.Write("OK");
    }

    /// <summary>
    /// Looks up the stored file name and, if the file exists, puts its bytes and name in session
    /// state as DocContent and FileNm. The reply is only "OK" or "Error:No File Found".
    /// </summary>
    public void OpenDocs()
    {
        string codeno = codeNo;
        int assYr = Convert.ToInt16(Request.Params["AssYear"]);
        string filename = Request.QueryString["FileType"];


        Database db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, assYr);

        DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_pinfo");
        db.AddInParameter(dbCmd, "@qrytype", DbType.String, "OpenDocsFile");
        db.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@assYear", DbType.Int16, assYr);
        // FileType is passed only for these four document names. For any other value the procedure
        // runs without @FileType.
        if (filename == "constituteProof" || filename == "addressProof" || filename == "appointmentProof" || filename == "ProofPrincipalPlaceDocName")
            db.AddInParameter(dbCmd, "@FileType", DbType.String, filename);

        string filedetail = new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, assYr, dbCmd);
        if (filedetail != "" && File.Exists(Server.MapPath("~/RenlarelDMS/uploadedFiles/" + filedetail)))
        {
            Byte[] bytes = File.ReadAllBytes(Server.MapPath("~/RenlarelDMS/uploadedFiles/" + filedetail));
            Session["DocContent"] = bytes;
            Session["FileNm"] = filedetail;
            Response.Write("OK");
        }
        else
            Response.Write("Error:No File Found");

    }
}
