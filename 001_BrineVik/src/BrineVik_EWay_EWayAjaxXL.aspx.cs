/*
 * Handles AJAX requests for e-way bill vehicle-change spreadsheets and mismatch flags; each
 * request runs one handler, picked by ActionType, and each handler writes a single JSON string
 * back through writeToEnd. The export handler sends posted JSON as XML to usp_Eway_VehicleChange
 * and writes the result and a party header block into a per-codeNo copy of a template workbook.
 * The import handler reads an uploaded sheet at that same per-codeNo path, checks and recodes
 * every row, and sends the rows back to the same procedure. The mismatch handlers pass period and
 * supply type to EWInfo. Page_Load must run first, because it fills the shared nvc and codeNo
 * fields that every handler reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.Profile;
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Globalization;
using System.IO;
using Excel;
using EvraNia.Function;
using EWayBillSystem;
using System.Data.SqlClient;

public partial class BrineVik_EWay_EWayAjaxXL : System.Web.UI.Page
{
    #region "Global Variables"
        /// <summary>
        /// Company code for the request, taken from session or, failing that, from the posted
        /// parameters.
        /// </summary>
        string codeNo = string.Empty;
        string _ActionType = string.Empty;
        /// <summary>
        /// Response body built by whichever handler runs and written once by writeToEnd.
        /// </summary>
        string json = string.Empty;
        DataTable tblError = new DataTable();
        /// <summary>
        /// Period type: 1 means an explicit date range (dtFrom/dtTo), 2 means no range. Export
        /// reads it from the request; import keeps the default 1 and switches to 2 only when the
        /// sheet's period cell is blank.
        /// </summary>
        int pType = 1;
        /// <summary>
        /// Snapshot of Request.Params (query string, form, cookies and server variables), built in
        /// Page_Load and read by every handler.
        /// </summary>
        NameValueCollection nvc;
    #endregion

        #region "Implicit Code"

        /// <summary>
        /// Typed access to the current request's profile, cast to DefaultProfile.
        /// </summary>
        protected DefaultProfile Profile
        {
            get
            {
                return (DefaultProfile)this.Context.Profile;
            }
        }
        protected HttpApplication ApplicationInstance
        {
            get
            {
                return this.Context.ApplicationInstance;
            }
        }
        #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        // Server-side caching only, so clients do not keep a copy of these JSON responses.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        Response.Clear();
        // Copied before any handler runs; all later parameter lookups go through this collection.
        nvc = new NameValueCollection(Request.Params);

       
        // The query string wins; the merged params are the fallback, so a form-posted ActionType
        // still works.
        if (Request.QueryString["ActionType"] != null)
            _ActionType = Request.QueryString["ActionType"].ToString();
        else if (nvc["ActionType"] != null)
            _ActionType =nvc ["ActionType"].ToString();        
        // With no GstCodeNo in session the ToString call throws, and the code falls back to a
        // posted codeNo value, which can be null.
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch (Exception ex)
        {
            codeNo = nvc["codeNo"];
        }

        

        // An unknown or missing ActionType matches no case, so nothing more is written and the
        // response stays empty after the Clear above.
        switch (_ActionType)
        {
            case "EwayExport":
                {
                    EwayExport();
                    break;
                }
            case "EwayImportCV":
                {
                    EwayImportCV();
                    break;
                }
            case "LoadMismatch":
                {
                    LoadMismatch();
                    break;
                }
            case "UpdateMismatch":
                {
                    UpdateMismatch();
                    break;
                }
            case "SetMismatch":
                {
                    SetMismatch();
                    break;
                }
            default:
                break;
        }
    }
    /// <summary>
    /// Response.End aborts the request with a ThreadAbortException, so no code after this call
    /// runs. Every caller calls it outside its try blocks; inside one, catch (Exception) would also
    /// see that abort.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }

    private void EwayExport()
    {
        DataSet dsScrutinyData = new DataSet();

        // Parsed outside the try, so a missing or non-numeric year escapes the JSON error
        // handling.
        int year = int.Parse(nvc["year"]);
        try
        {
            DateTime from = DateTime.Now;
            DateTime to = DateTime.Now;
            string sValue = string.Empty;
            int difference = 0;

            // Only pType 1 reads and compares the dates; for other values from and to keep the
            // current time and difference stays 0.
            pType = Convert.ToInt32(nvc["pType"].ToString());
            if (pType == 1)
            {
                from = Convert.ToDateTime(nvc["dtFrom"].ToString());
                to = Convert.ToDateTime(nvc["dtTo"].ToString());
                difference = from.CompareTo(to);
            }

            
            // Both dates must fall in the posted month and year. For example, with period 4, both
            // dtFrom and dtTo must be in month 4 of the posted year, or the request fails before
            // the body is read.
            if ((Convert.ToInt32(nvc["pType"].ToString()) == 1) && ((from.Month != Convert.ToInt32(nvc["period"].ToString())) || (to.Month != Convert.ToInt32(nvc["period"].ToString())) || (from.Year != year) || (to.Year != year)))
            {
                json = "{\"status\":\"failed\", \"data\":\"Date From and Date To should be releted to selected period only.\"}";
            }
            else if ((Convert.ToInt32(nvc["pType"].ToString()) == 1) && (difference > 0))
                json = "{\"status\":\"failed\", \"data\":\"'Date From' should be less then or equal to 'Date To'.\"}";
            else
            {

                // The request body is a JSON-serialized DataSet sent by the client.
                using (StreamReader reader = new StreamReader(Request.InputStream))
                {
                    sValue = reader.ReadToEnd();
                }


                // Doubles every backslash so that JSON reads it as a literal character and not as
                // an escape; for example a\b in the body becomes a\\b, which deserializes back to
                // a\b.
                sValue = sValue.Replace("\\", "\\\\");

                JsonSerializerSettings setting = new JsonSerializerSettings();
                setting.Formatting = Formatting.None;
                setting.NullValueHandling = NullValueHandling.Ignore;
                DataSet dtDocTypes = JsonConvert.DeserializeObject<DataSet>(sValue);

                #region "Creating Excel File"
               
                string folderPath = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
                if (!System.IO.Directory.Exists(folderPath))
                    System.IO.Directory.CreateDirectory(folderPath);

                // One file name per codeNo, so each export overwrites the previous one for that
                // code. The import handler saves its upload under the same name.
                string path = System.IO.Path.Combine(folderPath, "PartB_Exp_" + codeNo.ToString() + ".xls");
                string SourceFilePath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/PartB.xls");

                // Starts each export from a fresh copy of the template; true allows overwriting
                // the earlier file.
                System.IO.File.Copy(SourceFilePath, path, true);

                #endregion


               
                string connectionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
              
                // Party details come from the first row of the first table; if that table or row
                // is missing, the indexer throws and the catch returns the message as a failed
                // status.
                dsScrutinyData = new EWayBillSystem.EWInfo(connectionString, codeNo, year).GetInfo();

                // Three single-column rows for the sheet header, in this order: GSTIN, party name,
                // then the period text.
                DataTable dtEmpty = new DataTable();
                dtEmpty.Columns.Add(new DataColumn("PartyDetail"));
                DataRow dtR = dtEmpty.NewRow();
                dtR["PartyDetail"] = dsScrutinyData.Tables[0].Rows[0]["GSTIN"].ToString();
                dtEmpty.Rows.Add(dtR);
                dtR = dtEmpty.NewRow();
                dtR["PartyDetail"] = dsScrutinyData.Tables[0].Rows[0]["partyName"].ToString();
                dtEmpty.Rows.Add(dtR);
                dtR = dtEmpty.NewRow();
                // The third row gets "dtFrom to dtTo" exactly as posted. The import handler
                // compares the sheet cell against this same string to confirm the period. With
                // pType 2 the cell is blank, which import reads as pType 2. Any other pType leaves
                // the cell null.
                if (pType == 1)
                    dtR["PartyDetail"] = nvc["dtFrom"].ToString() + " to " + nvc["dtTo"].ToString();
                else if (pType == 2)
                    dtR["PartyDetail"] = "";
                dtEmpty.Rows.Add(dtR);

                // Line breaks are stripped so the XML goes to the procedure as one line in
                // @xmlValue.
                string sXML = dtDocTypes.GetXml().ToString().Replace("\r", "").Replace("\n", "");



                DataSet dsResult = new DataSet();
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    con.Open();
                    SqlCommand cmd = new SqlCommand("usp_Eway_VehicleChange", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@QryTyp", "Export"));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@period", nvc["period"]));

                    // The date range is sent only for pType 1; otherwise the procedure gets period
                    // and pType alone.
                    if (pType == 1)
                    {
                        cmd.Parameters.Add(new SqlParameter("@DateFrom", nvc["dtFrom"].ToString()));
                        cmd.Parameters.Add(new SqlParameter("@DateTo", nvc["dtTo"].ToString()));
                    }
                    cmd.Parameters.Add(new SqlParameter("@xmlValue", sXML));
                    cmd.Parameters.Add(new SqlParameter("@pType", pType));
                    dataConnSQLGST dSQLGST = new dataConnSQLGST();
                    dSQLGST.Fill(cmd, dsResult);
                }

                // A procedure result with no tables is reported as no data for the period.
                if (dsResult.Tables.Count > 0)
                {

                    ImportExportLibrary.ExcelLib objEC = new ImportExportLibrary.ExcelLib();
                    // Result rows go in at offset 6 and the header block at offset 1,1. Import
                    // matches this layout: it reads the period from row index 3, column 1 and
                    // drops six leading rows before the data.
                    objEC.FillTableInExcel(path, dsResult.Tables[0], "Sheet1", 6, 0);
                    objEC.FillTableInExcel(path, dtEmpty, "Sheet1", 1, 1);


                    // Relative URL from the page folder to the generated file, which the client
                    // uses to download it.
                    string flePath = "../excelFiles/PartB_Exp_" + codeNo.ToString() + ".xls";
                    json = "{ \"status\":\"success\", \"File\":\"" + flePath + "\"}";

                }
                else
                    json = "{\"status\":\"failed\", \"data\":\"The record for the selected period is not available.\"}";

            }

        }
        catch (Exception ee)
        {
            // Any failure above, including bad dates, missing parameters or file and database
            // errors, returns the exception text as a failed status.
            json = "{\"status\":\"failed\", \"data\":\"" + ee.Message + "\"}";
        }


        writeToEnd(json);

    }

    private void EwayImportCV()
    {
        if (Request.Files.Count == 0)
        {
            // No upload means an early failed response; the return after writeToEnd is reached
            // only if Response.End does not abort.
            json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";

            writeToEnd(json);
            return;
        }


        int year = int.Parse(nvc["year"]);
        // Lookup from the uppercase dropdown text to the code sent to the database; the codes are
        // not in listed order (OTHERS is 3, FIRST TIME is 4).
        DataTable dtChangeReson = new DataTable();
        dtChangeReson.Columns.Add(new DataColumn("text", typeof(string)));
        dtChangeReson.Columns.Add(new DataColumn("value", typeof(int)));
        DataRow dtR = dtChangeReson.NewRow();
        dtR["text"] = "Due To Break Down".ToUpper();
        dtR["value"] = 1;
        dtChangeReson.Rows.Add(dtR);
        dtR = dtChangeReson.NewRow();
        dtR["text"] = "Due To Transhipment".ToUpper();
        dtR["value"] = 2;
        dtChangeReson.Rows.Add(dtR);
        dtR = dtChangeReson.NewRow();
        dtR["text"] = "First Time".ToUpper();
        dtR["value"] = 4;
        dtChangeReson.Rows.Add(dtR);
        dtR = dtChangeReson.NewRow();
        dtR["text"] = "Others".ToUpper();
        dtR["value"] = 3;
        dtChangeReson.Rows.Add(dtR);

        // Mode-of-transport lookup: ROAD 1, RAIL 2, AIR 3, SHIP 4. The checks further down test
        // these codes as strings.
        DataTable dtMode = new DataTable();
        dtMode.Columns.Add(new DataColumn("text", typeof(string)));
        dtMode.Columns.Add(new DataColumn("value", typeof(int)));
        DataRow dtMode_1 = dtMode.NewRow();
        dtMode_1["text"] = "Road".ToUpper();
        dtMode_1["value"] = 1;
        dtMode.Rows.Add(dtMode_1);
        dtMode_1 = dtMode.NewRow();
        dtMode_1["text"] = "Rail".ToUpper();
        dtMode_1["value"] = 2;
        dtMode.Rows.Add(dtMode_1);
        dtMode_1 = dtMode.NewRow();
        dtMode_1["text"] = "Air".ToUpper();
        dtMode_1["value"] = 3;
        dtMode.Rows.Add(dtMode_1);
        dtMode_1 = dtMode.NewRow();
        dtMode_1["text"] = "Ship".ToUpper();
        dtMode_1["value"] = 4;
        dtMode.Rows.Add(dtMode_1);


        // Vehicle type lookup, mapping to the letter codes R and O.
        DataTable DtMotType = new DataTable();
        DtMotType.Columns.Add(new DataColumn("text", typeof(string)));
        DtMotType.Columns.Add(new DataColumn("value", typeof(string)));
        DataRow DtMotType_1 = DtMotType.NewRow();
        DtMotType_1["text"] = "Regular".ToUpper();
        DtMotType_1["value"] = "R";
        DtMotType.Rows.Add(DtMotType_1);
        DtMotType_1 = DtMotType.NewRow();
        DtMotType_1["text"] = "Over Dimensional Cargo".ToUpper();
        DtMotType_1["value"] = "O";
        DtMotType.Rows.Add(DtMotType_1);


        // State list whose first table provides StateName for matching and StateCodeNum as the
        // stored value.
        DataSet DsState=new GstComFun().GetGstStateList();

        // Local error table, separate from the field of the same name; addError fills it with
        // sheet row, column label and message.
        DataTable tblError = new DataTable();

        tblError.Columns.Add(new DataColumn("ErrorRow"));
        tblError.Columns.Add(new DataColumn("ErrorColumn"));
        tblError.Columns.Add(new DataColumn("ErrorDescription"));


        #region "Folder"
        string folderPath = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");

        if (!System.IO.Directory.Exists(folderPath))
            System.IO.Directory.CreateDirectory(folderPath);

        string path = "";
        // The upload is saved over the export file name for this codeNo. The extension is decided
        // by whether the file name contains ".xlsx" anywhere.
        if (Request.Files[0].FileName.Contains(".xlsx"))
            path = System.IO.Path.Combine(folderPath, "PartB_Exp_" + codeNo.ToString() + ".xlsx");
        else
            path = System.IO.Path.Combine(folderPath, "PartB_Exp_" + codeNo.ToString() + ".xls");


        Request.Files[0].SaveAs(path);
        #endregion

        ImportExportLibrary.ExcelLib objEC = new ImportExportLibrary.ExcelLib();

        DataTable dt1 = new DataTable();



        if (Request.Files[0].FileName.Contains(".xlsx"))
        {
            // .xlsx files go through ExcelDataReader's Open XML reader. Only the first sheet is
            // used, and it is copied so the table has no owning DataSet when added to ds2Insert
            // later.
            FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read);
            IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
            dt1 = excelReader.AsDataSet().Tables[0].Copy();
            stream.Close();
        }
        else
            dt1 = objEC.FillExcelInTable(path, "Sheet1", true);

        // Row index 3, column 1 is the period cell written by the export. A sheet with fewer than
        // four rows throws here, outside any try block.
        string selectedPeriod = dt1.Rows[3][1].ToString();

        if (selectedPeriod.Trim() == "")
            pType = 2;

        // Case-insensitive match against "dtFrom to dtTo" built from this request. A blank cell
        // (pType 2) skips the check entirely.
        if ((selectedPeriod.ToString().ToUpper() == (nvc["dtFrom"].ToString() + " to " + nvc["dtTo"].ToString()).ToUpper()) || (pType == 2))
        {
            // Drops the six header rows so every remaining row is a data row.
            for (int i = 0; i < 6; i++)
            {
                dt1.Rows.RemoveAt(0);
            }

            string[] arrCols = new string[] { "Ew_billno", "Ew_billDate", "Ew_validUpto", "ctin", "cname", "inum", "idt", "Ew_TransporterName", "Ew_Mode", "Ew_VehicleNo", "Ew_VehicleType", "Ew_TranporterDocNo", "Ew_TranporterDocDate", "Place", "StateName", "Reason" };

            // Renames columns by position. The sheet must have exactly these 16 columns: a 17th
            // would run past arrCols, and with fewer, lookups such as Reason below would throw.
            for (int i = 0; i < dt1.Columns.Count; i++)
            { 
                dt1.Columns[i].ColumnName = arrCols[i].ToString();
            }

            dt1.Columns.Add(new DataColumn("rowno", typeof(int)));
            // Checked after the lookups below have replaced text with codes, so a blank cell is
            // reported as mandatory, while an invalid one gets its own lookup error.
            string[] arrMandatory = new string[] { "Ew_Mode", "Ew_VehicleType","Ew_TranporterDocDate" , "Place", "StateName", "Reason" };
            string[] arrMandatory_Text = new string[] { "Mode of Transport", "Vehicle Type", "Transporter Doc Date", "Place Of Change", "State Of Change", "Change Reason" };

            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                // Sheet row number: data starts after the six removed header rows, so index 0 is
                // row 7, matching the offset addError uses.
                dt1.Rows[i]["rowno"] = i + 7;

                // Doubling single quotes keeps a quote in the cell from ending the Select filter
                // literal early. A valid reason is replaced with its numeric code; an invalid one
                // keeps its text and is reported.
                DataRow[] dr2 = dtChangeReson.Select("text='" + dt1.Rows[i]["Reason"].ToString().ToUpper().Replace("'", "''") + "'");
                if (dr2.Length == 0 && dt1.Rows[i]["Reason"].ToString().Trim() != "")
                    addError(ref tblError, i, "Change Reason", "Invalid reason! Please select reason from dropdown only.");
                else if (dt1.Rows[i]["Reason"].ToString().Trim() != "")
                    dt1.Rows[i]["Reason"] = dr2[0]["value"].ToString();

                DataRow[] dr3 = DtMotType.Select("text='" + dt1.Rows[i]["Ew_VehicleType"].ToString().ToUpper().Replace("'", "''") + "'");
                if (dr3.Length == 0 && dt1.Rows[i]["Ew_VehicleType"].ToString().Trim() != "")
                    addError(ref tblError, i, "Vehicle Type", "Invalid Vehicle Type! Please select vehicle type from dropdown only.");
                else if (dt1.Rows[i]["Ew_VehicleType"].ToString().Trim() != "")
                    dt1.Rows[i]["Ew_VehicleType"] = dr3[0]["value"].ToString();

                DataRow[] dr4 = dtMode.Select("text='" + dt1.Rows[i]["Ew_Mode"].ToString().ToUpper().Replace("'", "''") + "'");
                if (dr4.Length == 0 && dt1.Rows[i]["Ew_Mode"].ToString().Trim() != "")
                    addError(ref tblError, i, "Mode of Transport", "Invalid Mode of Transport! Please select Mode of Transport from dropdown only.");
                else if (dt1.Rows[i]["Ew_Mode"].ToString().Trim() != "")
                        dt1.Rows[i]["Ew_Mode"] = dr4[0]["value"].ToString();

                // Any mode other than code "1", including a blank or invalid mode, must have no
                // vehicle number. The vehicle type is then forced to "R", so for those rows the
                // mandatory check never flags Vehicle Type.
                if (dt1.Rows[i]["Ew_Mode"].ToString() != "1")
                {
                    if (dt1.Rows[i]["Ew_VehicleNo"].ToString().Trim() != "")
                        addError(ref tblError, i, "Vehicle No", "Mode Of Transport is Rail/Air/Ship then Vehicle No should be blank.");

                    dt1.Rows[i]["Ew_VehicleType"] = "R"; 
                    
                }

                // A matched state name is replaced with its StateCodeNum. For example, a cell
                // holding a listed state name becomes that state's number string.
                DataRow[] dr5 = DsState.Tables[0].Select("StateName='" + dt1.Rows[i]["StateName"].ToString().ToUpper().Replace("'", "''") + "'");
                if (dr5.Length == 0 && dt1.Rows[i]["StateName"].ToString().Trim() != "")
                    addError(ref tblError, i, "State of Change", "Invalid State of Change! Please select State of Change from dropdown only.");
                else if (dt1.Rows[i]["StateName"].ToString().Trim() != "")
                        dt1.Rows[i]["StateName"] = dr5[0]["StateCodeNum"].ToString();

                for (int k = 0; k < arrMandatory.Length; k++)
                    if (dt1.Rows[i][arrMandatory[k].ToString()].ToString().Trim() == "")
                        addError(ref tblError, i, arrMandatory_Text[k].ToString(), "This field is mandatory.");

                // Convert.ToDateTime parses with the server's current culture. A future date is
                // reported. Otherwise the value is rewritten as dd/MM/yyyy and checked by the
                // regex, whose year part accepts 2010 to 2029. A parse failure is caught and
                // reported as an invalid date.
                if (dt1.Rows[i]["Ew_TranporterDocDate"].ToString().Trim() != "")
                {
                    try
                    {
                        DateTime curDate = System.DateTime.Now;
                        if (dt1.Rows[i]["Ew_TranporterDocDate"].ToString().Trim() != "" && DateTime.Compare(Convert.ToDateTime(dt1.Rows[i]["Ew_TranporterDocDate"].ToString()), curDate) > 0)
                            addError(ref tblError, i, "Transporter Doc Date", "The Transporter Doc Date should less than or equal to current date.");
                        else
                        {
                            dt1.Rows[i]["Ew_TranporterDocDate"] = Convert.ToDateTime(dt1.Rows[i]["Ew_TranporterDocDate"].ToString()).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                            if (!new Regex(@"^[0-3][0-9]/[0-1][0-9]/[2][0][1-2][0-9]+$", RegexOptions.IgnoreCase).IsMatch(dt1.Rows[i]["Ew_TranporterDocDate"].ToString()))
                                addError(ref tblError, i, "Transporter Doc Date", "Invalid date.");
                        }
                    }
                    catch (Exception ee)
                    {
                        addError(ref tblError, i, "Transporter Doc Date", "Invalid date.");
                    }
                }

                // A non-blank document number may have 1 to 16 characters, using only letters,
                // digits, '-' and '/'.
                if(dt1.Rows[i]["Ew_TranporterDocNo"].ToString().Trim() !="")
                    if (!new Regex(@"^[a-zA-Z0-9-/]{1,16}$", RegexOptions.IgnoreCase).IsMatch(dt1.Rows[i]["Ew_TranporterDocNo"].ToString()))
                        addError(ref tblError, i, "Transporter Doc No", "Only Alphanumeric with / and - are allowed.");

                if (dt1.Rows[i]["Ew_VehicleNo"].ToString().Trim() != "")
                {
                    // Each regex describes one letter/digit layout; for example, the third accepts
                    // two letters, two digits, two letters and four digits, as in AB12AB1234.
                    bool isVehicleCheckOne = new Regex(@"^[a-zA-Z]{2}[0-9]{6}$", RegexOptions.IgnoreCase).IsMatch(dt1.Rows[i]["Ew_VehicleNo"].ToString());
                    bool isVehicleCheckTwo = new Regex(@"^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{1}[0-9]{4}$", RegexOptions.IgnoreCase).IsMatch(dt1.Rows[i]["Ew_VehicleNo"].ToString());
                    bool isVehicleCheckThree = new Regex(@"^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{2}[0-9]{4}$", RegexOptions.IgnoreCase).IsMatch(dt1.Rows[i]["Ew_VehicleNo"].ToString());
                    bool isVehicleCheckFour = new Regex(@"^[a-zA-Z]{3}[0-9]{4}$", RegexOptions.IgnoreCase).IsMatch(dt1.Rows[i]["Ew_VehicleNo"].ToString());
                    bool isVehicleCheckFive = new Regex(@"^[a-zA-Z]{2}[0-9]{3}[a-zA-Z]{1}[0-9]{4}$", RegexOptions.IgnoreCase).IsMatch(dt1.Rows[i]["Ew_VehicleNo"].ToString());
                    bool isVehicleCheckSix = new Regex(@"^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{3}[0-9]{4}$", RegexOptions.IgnoreCase).IsMatch(dt1.Rows[i]["Ew_VehicleNo"].ToString());
                    // The prefix test is case-sensitive, unlike the IgnoreCase regexes: a
                    // lowercase "df" prefix fails here. The value must also be exactly 8
                    // characters long.
                    bool isDefenceTemporaryBhutanNepalCheck = (dt1.Rows[i]["Ew_VehicleNo"].ToString().StartsWith("DF") || dt1.Rows[i]["Ew_VehicleNo"].ToString().StartsWith("TR") || dt1.Rows[i]["Ew_VehicleNo"].ToString().StartsWith("BP") || dt1.Rows[i]["Ew_VehicleNo"].ToString().StartsWith("NP")) && (dt1.Rows[i]["Ew_VehicleNo"].ToString().Length == 8);

                    // The number is reported only if it matches none of the six layouts and fails
                    // the prefix-and-length test.
                    if (!isVehicleCheckOne && !isVehicleCheckTwo && !isVehicleCheckThree && !isVehicleCheckFour && !isVehicleCheckFive && !isVehicleCheckSix && !isDefenceTemporaryBhutanNepalCheck)
                        addError(ref tblError, i, "Vehicle No", "Invalid vehicle number. It must be in format of [AB1234, AB12A1234, AB12AB1234, ABC1234, AB123A1234, AB12ABC1234, DFXXXXXX (for Defence Vehicle), TRXXXXXX (for Temporary Vehicle), BPXXXXXX (for Bhutan), NPXXXXXX (for Nepal)]");
                }

                // Rail, air and ship (codes 2 to 4) need a transporter document number.
                if (dt1.Rows[i]["Ew_Mode"].ToString().Trim() == "2" || dt1.Rows[i]["Ew_Mode"].ToString().Trim() == "3" || dt1.Rows[i]["Ew_Mode"].ToString().Trim() == "4")
                    if (dt1.Rows[i]["Ew_TranporterDocNo"].ToString().Trim() == "")
                        addError(ref tblError, i, "Transporter Doc No", "Mandatory if Mode Of Transport is Rail/Air/Ship");

                // Road needs at least one of transporter name and vehicle number.
                if (dt1.Rows[i]["Ew_Mode"].ToString().Trim() == "1" && (dt1.Rows[i]["Ew_TransporterName"].ToString().Trim() == "" && dt1.Rows[i]["Ew_VehicleNo"].ToString().Trim() == ""))
                    addError(ref tblError, i, "Vehicle No", "Mandatory if Mode Of Transport is Road and Transporter Name/Id is not entered.");
            }


            // Any row error stops the import, and the full error list is returned without touching
            // the database.
            if (tblError.Rows.Count > 0)
                json = fnError(tblError);

            else
            {

                // Adds code and period as constant expression columns so every row carries them in
                // the XML. Quotes in codeNo are doubled to keep the expression literal intact.
                dt1.Columns.AddRange(new DataColumn[] { new DataColumn("CodeNo") });
                dt1.Columns.Add(new DataColumn("period", typeof(int)));
                dt1.AcceptChanges();
                dt1.Columns["CodeNo"].Expression = "'" + codeNo.ToString().Replace("'", "''") + "'";
                // The raw period parameter becomes the column expression, so it must be a valid
                // numeric expression or this line throws.
                dt1.Columns["period"].Expression = nvc["period"];

                DataSet ds2Insert = new DataSet();
                // Copied because Tables.Add rejects a table that already belongs to another
                // DataSet.
                ds2Insert.Tables.Add(dt1.Copy());

                string sXMLExcel = ds2Insert.GetXml().ToString().Replace("\r", "").Replace("\n", "");

                string connectionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
               
                try
                {
                    DataSet dsINVInfo = new DataSet();
                    using (SqlConnection con = new SqlConnection(connectionString))
                    {
                        con.Open();
                        SqlCommand cmd = new SqlCommand("usp_Eway_VehicleChange", con);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@QryTyp", "Import"));
                        cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                        cmd.Parameters.Add(new SqlParameter("@period", nvc["period"]));

                        if (pType == 1)
                        {
                            cmd.Parameters.Add(new SqlParameter("@DateFrom", nvc["dtFrom"].ToString()));
                            cmd.Parameters.Add(new SqlParameter("@DateTo", nvc["dtTo"].ToString()));
                        }
                        cmd.Parameters.Add(new SqlParameter("@xmlValue", sXMLExcel));
                        cmd.Parameters.Add(new SqlParameter("@pType", pType));
                        dataConnSQLGST dSQLGST = new dataConnSQLGST();
                        dSQLGST.Fill(cmd, dsINVInfo);
                        con.Close();
                    }

                    // No result tables means success. Otherwise the first table is returned
                    // through fnError as a row-level error list in the same shape as the
                    // validation errors.
                    if ( dsINVInfo.Tables.Count == 0)
                        json = "{\"status\":\"success\"}";
                    else if(dsINVInfo.Tables.Count > 0)
                        json = fnError(dsINVInfo.Tables[0].Copy());

                }
                catch (Exception ee)
                {
                    json = "{ \"status\":\"failed\", \"data\":\"" + ee.Message.ToString() + " !\"}";
                }
            }
        }
        else
        {
            // The period cell does not match the posted range, so nothing is validated or saved.
            json = "{ \"status\":\"failed\", \"data\":\"Selected period in excel not matched with date provided to import !\"}";
        }
        writeToEnd(json);
    }

    private void LoadMismatch()
    {
        try
        {
            int nPeriod = Convert.ToInt32(nvc["period"]);
            // The mismatch handlers read the year from "fyear", not from the "year" parameter the
            // spreadsheet handlers use.
            int year = Convert.ToInt32(nvc["fyear"]);

            string sSupply = nvc["supplytype"].ToString();

            string connectionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
           
            DataSet dsMasterInfo = new EWInfo(connectionString, codeNo, year).GetMissmatchReport(sSupply, nPeriod);

            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.Formatting = Formatting.None;
            setting.NullValueHandling = NullValueHandling.Include;

            // Nulls are kept, so every column appears in each serialized row.
            json = JsonConvert.SerializeObject(dsMasterInfo, setting);

            // The serialized DataSet is inserted as raw JSON under data, not as a quoted string.
            json = "{ \"status\":\"success\", \"data\":" + json + " }";
        }
        catch (Exception ex)
        {
            // Failures in the mismatch handlers use a "msg" key, where the spreadsheet handlers
            // use "data".
            json = "{\"status\":\"failed\", \"msg\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }
    private void UpdateMismatch()
    {
        try
        {
            string strValue = string.Empty;
            int nPeriod = Convert.ToInt32(nvc["period"]);
            int year = Convert.ToInt32(nvc["fyear"]);

            string sSupply = nvc["supplytype"].ToString();

            using (StreamReader reader = new StreamReader(Request.InputStream))
            {
                strValue = reader.ReadToEnd();
            }


            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.Formatting = Formatting.Indented;
            setting.NullValueHandling = NullValueHandling.Ignore;
            // The body must be a JSON array of row objects. A body that cannot be read as a
            // DataTable ends in the failed branch.
            DataTable dtResult = JsonConvert.DeserializeObject<DataTable>(strValue, setting);

            // An empty table skips the database call but still reports success.
            if (dtResult.Rows.Count > 0)
            {


                string connectionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
               
                EWayBillSystem.EWInfo objEWInfo = new EWayBillSystem.EWInfo(connectionString, codeNo, year);
                objEWInfo.UpdateBulkmismatchflag(dtResult, sSupply, nPeriod);

            }
            json = "{ \"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"msg\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }
    private void SetMismatch()
    {
        try
        {
            int nPeriod = Convert.ToInt32(nvc["period"]);
            int year = Convert.ToInt32(nvc["fyear"]);

            string connectionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
           
            EWayBillSystem.EWInfo objEWInfo = new EWayBillSystem.EWInfo(connectionString, codeNo, year);
            // Runs for "in" and then "out" in the same period. If the first call throws, the
            // second is not made and a failed status is returned.
            objEWInfo.Setmismatch("in", nPeriod);
            objEWInfo.Setmismatch("out", nPeriod);

            json = "{ \"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"msg\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Wraps an error table as {"status":"success","data":{"XlError":[...]}}. A success status can
    /// therefore still carry errors, and the client tells them apart by the data content.
    /// </summary>
    private string fnError(DataTable dtError)
    {
        string sErrors = "";
        // Renaming the table sets the key under which the rows appear in the JSON.
        dtError.TableName = "XlError";
        DataSet dsTemp = new DataSet();
        // A table already owned by another DataSet would be rejected here, which is why the import
        // copies the procedure's result table before passing it in.
        dsTemp.Tables.Add(dtError);
        JsonSerializerSettings setting = new JsonSerializerSettings();
        setting.Formatting = Formatting.None;
        setting.NullValueHandling = NullValueHandling.Include;

        sErrors = JsonConvert.SerializeObject(dsTemp, setting);
        // Turns nulls followed by a comma into empty strings. A null in the last property of an
        // object is followed by '}' and stays null.
        sErrors = sErrors.Replace(":null,", ":\"\",");
        sErrors = "{\"status\":\"success\", \"data\": " + sErrors + "}";
        return sErrors;
    }
    private void addError(ref DataTable dtError, int iCount, string sErrorColumn, string sErrorDescription)
    {
        DataRow dtRow = dtError.NewRow();
        // Adds 7 so the reported row matches the sheet row: six header rows plus one-based
        // numbering. For example, index 0 is reported as row 7.
        dtRow["ErrorRow"] = (iCount + 7).ToString();
        dtRow["ErrorColumn"] = sErrorColumn;
        dtRow["ErrorDescription"] = sErrorDescription;
        dtError.Rows.Add(dtRow);

    }
}
