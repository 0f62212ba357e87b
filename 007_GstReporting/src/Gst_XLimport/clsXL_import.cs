/*
 * Imports sheet data, already read into the DataSet given to the constructor, for GST master lists
 * and form grids, and returns related export data. For the rate chart, recipients, suppliers,
 * transporters and e-commerce portals, a validate method drops the top three rows, names the
 * columns by position, drops blank rows, turns names into codes, bulk-copies the rows into a
 * tempdb table and returns the checkValidation result of usp_gst_Import_ExportData. Paired
 * UpdateTemp, Finalise and Export methods send other purpose strings to that same procedure.
 * ValidateXL_GSTGrdCommon instead checks every cell against heading metadata and event strings,
 * collects messages in tblError, and writes rows to the database only while that table is empty.
 * Every validate method edits resultSet.Tables[0] in place, so each one expects a freshly read
 * sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using EvraNia.CommFunctions;
using EvraNia.Function;
using System.IO;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.RegularExpressions;
namespace Gst_XLimport
{
    /// <summary>
    /// Every method of an instance shares resultSet and tblError. The validate methods trim and
    /// rename the sheet table in place, so a second validate call on the same instance removes
    /// three more rows from a table that has already been renamed. Errors from earlier grid
    /// validations also remain in tblError.
    /// </summary>
    public class clsXL_import
    {
        /// <summary>
        /// Collects grid validation messages, one row per problem, holding the sheet, the message,
        /// the column label and the row number. The parameterized constructor replaces this table
        /// with one that has the four columns. Nothing in the class clears it, so messages from an
        /// earlier call on the same object remain and block the insert in later calls.
        /// </summary>
        DataTable tblError = new DataTable();
        /// <summary>
        /// Holds the workbook rows. Only Tables[0] is read, and the validate methods change it in
        /// place by removing rows, renaming columns and rewriting cell values.
        /// </summary>
        DataSet resultSet = new DataSet();
        /// <summary>
        /// This pattern is not anchored, so IsMatch succeeds for any text that contains at least
        /// one digit: '12', '-5' and 'A1' all match. Only the funOnlyNumber event uses it.
        /// </summary>
        Regex regexint = new Regex("-[0-9]+|[0-9]+");
        /// <summary>
        /// This is an anchored whole-value test: an optional minus, optional digits and an optional
        /// dot, then at least one digit. '12', '-0.5' and '.75' match, while '12.', '1,000' and
        /// '1e3' do not. That is why callers remove commas and the rupee sign before testing.
        /// </summary>
        Regex regexdecimal = new Regex(@"^-?[0-9]*\.?[0-9]+$");
        /// <summary>
        /// This is the 15-character GSTIN shape: two digits, five letters, four digits, one letter,
        /// then three restricted characters. The pattern is not anchored, so callers that need an
        /// exact value also test Length == 15. With both tests the whole string must match, which
        /// ensures the first two characters are digits before Convert.ToInt32 reads them as a state
        /// number.
        /// </summary>
        Regex regexpGSTIN = new Regex("[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1}");
        /// <summary>
        /// This pattern is not anchored. Any character that is not whitespace satisfies \S, so
        /// IsMatch fails only for values made entirely of whitespace.
        /// </summary>
        Regex regexpstring = new Regex("[\\w\\d\\S]+");
        /// <summary>
        /// The whole value may hold only letters, digits, '/' and '-'. A space or any other symbol
        /// fails the test. An empty string passes because of the '*'.
        /// </summary>
        Regex regexpDocNo = new Regex(@"^[a-zA-Z0-9\/\-]*$");    //Document Number              
        /// <summary>
        /// This matches the document number rule but also allows whitespace. It is applied after
        /// '&amp;' has been replaced by 'and'.
        /// </summary>
        Regex regexpNoSpecialsymbol = new Regex(@"^[a-zA-Z0-9\s\/\-]*$");
        /// <summary>
        /// These are the exact layouts tried, under the invariant culture, for grid cells of date
        /// type. Day and month may have one or two digits and be separated by '/' or '-', or the
        /// month may be written as a name. Any other layout, such as year first, is reported as a
        /// date format error.
        /// </summary>
        string[] formats = new string[] { "d/M/yyyy", "d-M-yyyy", "dd-MMM-yyyy", "dd/MMM/yyyy", "d-MMMM-yyyy", "dd/MM/yyyy", "dd-MM-yyyy" };
        /// <summary>
        /// This character class matches everything except digits, '-' and '.'. Regex.Replace with
        /// it strips currency signs, commas and letters, so '₹1,250.00' becomes '1250.00'.
        /// </summary>
        string regexDecimal = "[^-0-9.]";

        /// <summary>
        /// Builds the error table with four untyped columns under the name XlError, so callers find
        /// it by that table name. It stores a reference to the caller's DataSet, so every edit made
        /// by the validate methods shows in the caller's own first table.
        /// </summary>
        public clsXL_import(DataSet resultSet)
        {
            // The table is created again here, replacing the one from the field initializer, which
            // has no columns; inserterror needs these columns by name.
            tblError = new DataTable();
            tblError.TableName = "XlError";
			tblError.Columns.Add(new DataColumn("Error_Sheet"));
            tblError.Columns.Add(new DataColumn("Error"));
            tblError.Columns.Add(new DataColumn("Error_Column"));
            tblError.Columns.Add(new DataColumn("Error_Row"));
            // The assignment shares the object rather than duplicating it, as C# reference
            // assignment does.
            this.resultSet = resultSet;
        }

        /// <summary>
        /// Leaves resultSet as an empty DataSet and tblError without columns. An instance made this
        /// way suits only methods that read neither, such as the UpdateTemp, Finalise and Export
        /// calls and statedict. A validate call would fail at Tables[0].
        /// </summary>
        public clsXL_import()
        {
        }
        /// <summary>
        /// This Function Gst Rate Chart Validation Apply On Tempory Table
        /// </summary>
        public DataSet ValidateXL_GSTRateChart(string codeNo, string year)
        {
            // Steps in order: drop the three top rows, name the columns, retype HSNSACCode, filter
            // out blank rows, translate units, normalize dates and rates, create the temp table,
            // bulk-copy, and return the checkValidationGSTRC result sets. This method writes
            // nothing to tblError; the returned sets carry the procedure's checks.
            DataTable dtInsert = new DataTable();
            DataTable dtRows ;

            // dtRows is the same object as resultSet.Tables[0], so the removals and renames below
            // change the caller's table.
            dtRows = resultSet.Tables[0];
            // Removes up to three leading rows, which the sheet layout uses for titles and
            // headings. The count check keeps RemoveAt(0) from throwing on a shorter table.
            // RowIndex numbering below starts at 4 to follow these rows.
            for (int i = 1; i <= 3; i++)
            {
                if (resultSet.Tables[0].Rows.Count > 0)
                {
                    dtRows.Rows.RemoveAt(0);
                }
            }

            DataSet Dsnew;
            StreamReader sr;
            Dsnew = new DataSet();
            // units.json in the application's Format folder is read as a DataSet whose first table
            // pairs Key, compared with the Unit cell, with Value, which is stored instead. The
            // path comes from HttpContext.Current, so this method works only during a web request.
            sr = new StreamReader(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
            if (sr != null)
            {
                // Newtonsoft.Json deserializes the file text straight into a DataSet, one
                // DataTable per top-level property.
                Dsnew = (DataSet)Newtonsoft.Json.JsonConvert.DeserializeObject(sr.ReadToEnd(), (typeof(DataSet)));
            }

            // Renames columns by position to these eleven names. A sheet with fewer columns keeps
            // fewer names, and the later lookup of a missing name, such as ToDate, then throws.
            funSetTblHeading("Sr,HSNSACCode,ItemName,ItemType,Unit,IGSTRate,CGSTRate,SGSTRate,CESSRate,FromDate,ToDate", ref dtRows);
            // CodeNo and Purpose receive fixed per-row values in the loop and are mapped by name
            // in the bulk copy.
            dtRows.Columns.AddRange(new DataColumn[] { new DataColumn("CodeNo"), new DataColumn("FinYear"), new DataColumn("Purpose") });            
            dtRows.AcceptChanges();

            // Clone copies only the schema. The HSNSACCode type is changed to string before any
            // row is loaded, because a DataColumn's type cannot change once it holds data. The
            // len() in the filter below also works on text.
            dtInsert = dtRows.Clone();
            dtInsert.Columns["HSNSACCode"].DataType = typeof(string);
            // Load reads every row of dtRows into the retyped clone, converting HSN values to text
            // on the way in.
            dtInsert.Load(dtRows.CreateDataReader());

            // Keeps a row when any one test holds: a serial number, an HSN code of length 0, 2, 4
            // or 8, an item name, or an item type. Because length 0 is in the list, a row whose
            // HSN code is an empty string passes. The helper replaces dtInsert with the filtered
            // copy and adds an int RowIndex column.
            funSetRowFilter_Index_Mandatory1(ref dtInsert, "SR <> '' or len(HSNSACCode) in(0,2,4,8) or ItemName<>'' or ItemType<>''");
            // Copy gives dtRows the filtered rows together with the new RowIndex column. From here
            // on, only dtRows is edited and copied to the server.
            dtRows=dtInsert.Copy();
            // Counts only the rows the filter kept, starting at 4 after the three removed rows.
            // The number therefore equals the sheet row only while no earlier row was filtered
            // out.
            int iRowIndex = 4;
            foreach (DataRow DrRow in dtRows.Rows)
            {
                // When units.json has no table, every unit is blanked.
                if (Dsnew.Tables.Count > 0)
                {
                    // Looks up the unit text among the JSON keys, with single quotes doubled so a
                    // value such as 5' cannot end the filter literal early. The Value of the first
                    // match replaces the cell.
                    DataRow[] drStatename = Dsnew.Tables[0].Select("Key='"+ DrRow["Unit"].ToString().Replace("'", "''") +"'");
                    if(drStatename.Length>0)
                    {
                        DrRow["Unit"] = drStatename[0]["Value"].ToString();
                    }
                    else
                    {
                        // An unknown unit is blanked rather than kept. The name lookups in the
                        // other validate methods leave unmatched text in place instead.
                        DrRow["Unit"] = "";
                    }

                }
                else
                {
                    DrRow["Unit"] = "";
                }
                // Every row gets the caller's code number and the fixed purpose 'GSTRC', and both
                // travel with the row into the temp table.
                DrRow["CodeNo"] = codeNo;
                DrRow["Purpose"] = "GSTRC";
                // The string is stored into the int RowIndex column, and the DataRow converts it,
                // so '4' becomes 4.
                DrRow["RowIndex"] = iRowIndex.ToString();              
                // checkDate returns dd-MMM-yyyy text, or null for blank or unparseable input, for
                // both date columns.
                DrRow["FromDate"] = checkDate(DrRow["FromDate"].ToString());
                DrRow["ToDate"] = checkDate(DrRow["ToDate"].ToString());
                // A blank IGST rate becomes DBNull so it reaches the database as NULL. A filled
                // rate is cleaned by checkDec: '18%' gives 18, and 'abc' gives 0 because checkDec
                // reports no failure.
                if(DrRow["IGSTRate"].ToString().Trim()=="")
                {
                    DrRow["IGSTRate"] = DBNull.Value;
                }
                else
                {
                    DrRow["IGSTRate"] = checkDec(DrRow["IGSTRate"].ToString());
                }

                // CGST follows the same rule as IGST: blank gives NULL, text goes through
                // checkDec.
                if (DrRow["CGSTRate"].ToString().Trim() == "")
                {
                    DrRow["CGSTRate"] = DBNull.Value;
                }
                else
                {
                    DrRow["CGSTRate"] = checkDec(DrRow["CGSTRate"].ToString());
                }

                if (DrRow["SGSTRate"].ToString().Trim() == "")
                {
                    DrRow["SGSTRate"] = DBNull.Value;
                }
                else
                {
                    DrRow["SGSTRate"] = checkDec(DrRow["SGSTRate"].ToString());
                }

                // CESS has no blank test, so an empty cell passes through checkDec and is stored
                // as 0. The three rate columns above store NULL for blanks instead.
                DrRow["CESSRate"] = checkDec(DrRow["CESSRate"].ToString());

                // A blank serial number is stored as DBNull, so the Sr column receives NULL.
                if (DrRow["SR"].ToString().Trim() == "")
                {
                    DrRow["SR"] = DBNull.Value;
                }
                // The counter moves once per kept row, matching the order of dtRows.
                iRowIndex++;
            }

            dtRows.AcceptChanges();

			// The connection is chosen by GSTExtLib.DB.ID and the year as an int, so a non-numeric
			// year makes Convert.ToInt32 throw before any database work.
			EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            // The CreateTempTableGSTRC purpose is sent before the copy, so the table named below
            // exists when SqlBulkCopy writes to it.
            Conn.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "CreateTempTableGSTRC", codeNo, year });
			
            Function objFun = new EvraNia.Function.Function();
            objFun.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            // This is the connection string for SqlBulkCopy, built from the same database id and
            // year as the procedure call above.
            string strConn = objFun.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
			
            // When the filter left no rows, the copy is skipped, but the validation call below
            // still runs.
            if (dtRows.Rows.Count > 0)
            {
                // Columns are mapped by name, so each listed source name must exist in dtRows or
                // WriteToServer fails. Source columns not listed are not copied.
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(strConn))
                {
                    bulkCopy.ColumnMappings.Add("CodeNo", "CodeNo");
                    bulkCopy.ColumnMappings.Add("Purpose", "Purpose");
                    bulkCopy.ColumnMappings.Add("RowIndex", "RowIndex");
                    bulkCopy.ColumnMappings.Add("FromDate", "FromDate");
                    bulkCopy.ColumnMappings.Add("ToDate", "ToDate");
                    bulkCopy.ColumnMappings.Add("IGSTRate", "IGSTRate");
                    bulkCopy.ColumnMappings.Add("CGSTRate", "CGSTRate");
                    bulkCopy.ColumnMappings.Add("SGSTRate", "SGSTRate");
                    bulkCopy.ColumnMappings.Add("CESSRate", "CESSRate");
                    bulkCopy.ColumnMappings.Add("Unit", "Unit");
                    bulkCopy.ColumnMappings.Add("HSNSACCode", "HSNSACCode");
                    bulkCopy.ColumnMappings.Add("ItemName", "ItemName");
                    bulkCopy.ColumnMappings.Add("ItemType", "ItemType");                    
                    bulkCopy.ColumnMappings.Add("Sr", "Sr");
                    
                    // Each copied row carries CodeNo and the Purpose 'GSTRC' set in the loop.
                    bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_GSTRC";
                    // The timeout, in seconds, for the whole copy.
                    bulkCopy.BulkCopyTimeout = 1000;
                    bulkCopy.WriteToServer(dtRows);
                    bulkCopy.Close();
                }
            }
            // A new connection object runs the checkValidationGSTRC purpose. Its result sets go
            // back to the caller unchanged.
            DataSet dsData = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year)).FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new object[] { "checkValidationGSTRC", codeNo, year });
            return dsData;
        }

        /// <summary>
        /// Sends GSTRCUpdateTemp with the code number, the year, and the AutoId and TagName
        /// strings. The values are passed exactly as given, so the procedure decides what they
        /// select and set.
        /// </summary>
        public void GSTRateChartUpdateTemp(string codeNo, string year, string sAutoId,string sTagName)
        {
            EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            Conn.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear~@AutoId~@TagName", new Object[] { "GSTRCUpdateTemp", codeNo, year, sAutoId,sTagName});
        }

        /// <summary>
        /// Sends importGSTRC with only the code number. The year picks the connection but is not
        /// passed as a parameter.
        /// </summary>
        public void FinaliseGSTRateChart(string codeNo, string year)
        {
            EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            Conn.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno", new Object[] { "importGSTRC", codeNo });
        }
        
        public DataSet GSTRateChartExport(string codeNo, string year)
        {
            DataSet Dsnew = new DataSet();
            StreamReader sr = new StreamReader(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
            if (sr != null)
            {
                Dsnew = (DataSet)Newtonsoft.Json.JsonConvert.DeserializeObject(sr.ReadToEnd(), (typeof(DataSet)));
            }
            // GetXml writes each table of the JSON DataSet as XML elements. Removing carriage
            // returns and line feeds leaves a single-line string for the parameter.
            string d = Dsnew.GetXml().Replace("\r", "").Replace("\n", "");
            DataSet dsData = new DataSet();

            dsData = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year)).FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno~@xmlData", new Object[] { "exportGSTRC", codeNo, d });
            return dsData;
        }
        
        
        /// <summary> 
        /// This Function to Recipients Details Validation Apply On Temporary Table
        /// </summary>
        public DataSet ValidateXL_GSTRecipientsDtl(string codeNo, string year)
        {             
            // Uses the same flow as the rate chart import, adapted for recipient masters. Look-up
            // tables are loaded first. Then the top rows are dropped, the columns named, blank
            // rows filtered out, and State, Nationality and Type names translated to codes.
            // Finally the rows are bulk-copied before checkValidationRecipientsDtl is returned.
            DataTable dtRows;
            dtRows = resultSet.Tables[0];
            DataSet dsData1 = new DataSet();
            EvraNia.CommFunctions.dataConnSQL cnDb = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            // getState returns at least two tables. The first holds StateName with StateCodeChr,
            // and also StateCodeNum, which the transporter import reads. The second maps
            // PersonType to personTypeCode.
            dsData1 = cnDb.FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "getState", codeNo, year });
            EvraNia.Function.Function objFun = new EvraNia.Function.Function();
            objFun.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            // This is the connection string for the later bulk copy, made from the same database
            // id and year as cnDb.
            string strConn = objFun.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            DataTable dtCountry = new DataTable();
            // Country names come from tbl_co_CountryList in the office database, read with a plain
            // SELECT. CountryName is matched against the sheet and CountryCode is stored.
            dtCountry = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0).FillDataset("select * from tbl_co_CountryList", CommandType.Text).Tables[0];

            // Drops the three top rows only after the look-ups have loaded, using the same guard
            // as the rate chart import. RowIndex below starts at 4 for the same reason.
            for (int i = 1; i <= 3; i++)
            {
                if (resultSet.Tables[0].Rows.Count > 0)
                {
                    dtRows.Rows.RemoveAt(0);
                }
            }
            // There are 27 position-based names. Only as many are applied as the sheet has
            // columns. Names used in the loop, such as DOB_DOC and Nationality, must be reached,
            // or their lookups throw.
            funSetTblHeading("Sr,Name,LglName,Type,State,GSTIN_UID,Valid,PartyType,PAN,Mobile,Email,ContactPerson,ApplyFrom,City,Flat,Building,Road,PinCode,Area,Country,OfficePhone,OtherPhone,Occupation,CustomerId,DOB_DOC,AadhaarNumber,Nationality", ref dtRows);
            dtRows.Columns.AddRange(new DataColumn[] { new DataColumn("CodeNo"), new DataColumn("FinYear"), new DataColumn("Purpose") });
            dtRows.AcceptChanges();
            // A row is kept if it has a serial number, a name or a state. A row filled only in
            // other columns, such as GSTIN_UID, is dropped.
            funSetRowFilter_Index_Mandatory1(ref dtRows, "SR <> '' or Name <>'' or State<>''");
            int iRowIndex = 4;
            foreach (DataRow DrRow in dtRows.Rows)
            {
                // Each kept row is stamped with the code number, the purpose 'RecipientsDtl' and
                // its running index before any translation.
                DrRow["CodeNo"] = codeNo;
                DrRow["Purpose"] = "RecipientsDtl";
                DrRow["RowIndex"] = iRowIndex.ToString();
                // ApplyFrom becomes dd-MMM-yyyy text, or null when blank or unparseable.
                DrRow["ApplyFrom"] = checkDate(DrRow["ApplyFrom"].ToString());
                // State names must match exactly as typed, with quotes doubled for the filter. An
                // unmatched name stays as typed and is still copied.
                DataRow[] drStatename = dsData1.Tables[0].Select("StateName='" + DrRow["State"]?.ToString().Replace("'", "''") + "'");
                if (drStatename.Length > 0)
                {
                    // The character state code from the first match replaces the name.
                    DrRow["State"] = drStatename[0]["StateCodeChr"].ToString();
                }

                // DOB_DOC follows the same date rule as ApplyFrom.
                DrRow["DOB_DOC"] = checkDate(DrRow["DOB_DOC"].ToString());
                // Nationality is matched against country names and replaced with CountryCode when
                // a match is found.
                DataRow[] drCNationality = dtCountry.Select("CountryName='" + DrRow["Nationality"]?.ToString().Replace("'", "''") + "'");
                if (drCNationality.Length > 0)
                {
                    DrRow["Nationality"] = drCNationality[0]["CountryCode"].ToString();
                }

                // Type text is matched against person types, with quotes doubled. Found values
                // become personTypeCode; others stay as typed.
                DataRow[] drtype = dsData1.Tables[1].Select("PersonType='" + DrRow["Type"].ToString().Replace("'", "''") + "'");
                if (drtype.Length > 0)
                {
                    DrRow["Type"] = drtype[0]["personTypeCode"].ToString();
                }

                if (DrRow["SR"].ToString().Trim() == "")
                {
                    DrRow["SR"] = DBNull.Value;
                }

                iRowIndex++;
            }
            // Commits the in-memory edits before the temp table is created and filled.
            dtRows.AcceptChanges();
            // The temp table is created only after all row edits, through the same cnDb object
            // that loaded the states and later runs the check.
            cnDb.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "CreateTempTableRecipientsDtl", codeNo, year });

            if (dtRows.Rows.Count > 0)
            {
                // Every mapped source name must exist in dtRows. A sheet too narrow to receive all
                // 27 names makes the loop or WriteToServer fail on the missing ones.
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(strConn))
                {

                    bulkCopy.ColumnMappings.Add("CodeNo", "CodeNo");
                    bulkCopy.ColumnMappings.Add("Purpose", "Purpose");
                    bulkCopy.ColumnMappings.Add("RowIndex", "RowIndex");
                    bulkCopy.ColumnMappings.Add("Sr", "Sr");
                    bulkCopy.ColumnMappings.Add("Name", "Name");
                    bulkCopy.ColumnMappings.Add("LglName", "LglName");
                    bulkCopy.ColumnMappings.Add("Type", "Type");
                    bulkCopy.ColumnMappings.Add("State", "State");
                    bulkCopy.ColumnMappings.Add("GSTIN_UID", "GSTIN_UID");
                    bulkCopy.ColumnMappings.Add("PartyType", "PartyType");
                    bulkCopy.ColumnMappings.Add("PAN", "PAN");
                    bulkCopy.ColumnMappings.Add("Mobile", "Mobile");
                    bulkCopy.ColumnMappings.Add("Email", "Email");
                    bulkCopy.ColumnMappings.Add("ContactPerson", "ContactPerson");
                    bulkCopy.ColumnMappings.Add("ApplyFrom", "ApplyFrom");
                    bulkCopy.ColumnMappings.Add("City", "City");
                    bulkCopy.ColumnMappings.Add("Flat", "Flat");
                    bulkCopy.ColumnMappings.Add("Building", "Building");
                    bulkCopy.ColumnMappings.Add("Road", "Road");
                    bulkCopy.ColumnMappings.Add("Area", "Area");
                    bulkCopy.ColumnMappings.Add("Country", "Country");
                    bulkCopy.ColumnMappings.Add("OfficePhone", "OfficePhone");
                    bulkCopy.ColumnMappings.Add("Occupation", "Occupation");                   
                    bulkCopy.ColumnMappings.Add("CustomerId", "CustomerId");
                    bulkCopy.ColumnMappings.Add("AadhaarNumber", "AadhaarNumber");
                    bulkCopy.ColumnMappings.Add("PinCode", "PinCode");
                    bulkCopy.ColumnMappings.Add("OtherPhone", "OtherPhone");
                    bulkCopy.ColumnMappings.Add("DOB_DOC", "DOB_DOC");
                    bulkCopy.ColumnMappings.Add("Nationality", "Nationality");
                    // Recipient rows go to tbl_gst_XL_RecipientsDtl with Purpose 'RecipientsDtl'.
                    // The supplier, transporter and e-commerce imports copy into this same table,
                    // each with its own Purpose value.
                    bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_RecipientsDtl";
                    bulkCopy.BulkCopyTimeout = 1000;
                    bulkCopy.WriteToServer(dtRows);
                    bulkCopy.Close();
                }
            }
            // Returns the procedure's check result for the recipient rows.
            DataSet dsData = cnDb.FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "checkValidationRecipientsDtl", codeNo, year });
            return dsData;
        }

        /// <summary>
        /// Passes the row id and tag to RecipientsDtlUpdateTemp, opening a new connection object
        /// for each call.
        /// </summary>
        public void GSTRecipientsDtlUpdateTemp(string codeNo, string year, string sAutoId,string sTagName)
        {
            EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            Conn.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear~@AutoId~@TagName", new Object[] { "RecipientsDtlUpdateTemp", codeNo, year, sAutoId,sTagName});
        }

        /// <summary>
        /// Sends importRecipientsDtl with the code number only.
        /// </summary>
        public void FinaliseGSTRecipientsDtl(string codeNo, string year)
        {
            EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            Conn.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno", new Object[] { "importRecipientsDtl", codeNo });
        }

        /// <summary>
        /// This Function To Get the Exported Excel Data
        /// </summary>
        public DataSet GSTRecipientsDtlExport(string codeNo, string year)
        {
            // The export takes only the code number; the year just selects the connection. The
            // sets come back exactly as the procedure returns them.
            DataSet dsData = new DataSet();
            dsData = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year)).FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno", new Object[] { "exportRecipientsDtl", codeNo });
            return dsData;
        }

        /// <summary>
        /// For Import Supplier Details -- This function check All Validation and Insert into table
        /// </summary>
        public DataSet ValidateXL_GSTSuppliersDtl(string codeNo, string year)
        {             
            DataTable dtRows;
            // Works like the recipient import, but first detects whether the sheet carries a
            // NotElgITC column and names the columns to fit.
            dtRows = resultSet.Tables[0];
            DataSet dsData1 = new DataSet();
            EvraNia.CommFunctions.dataConnSQL cnDb = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            dsData1 = cnDb.FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "getState", codeNo, year });
            EvraNia.Function.Function objFun = new EvraNia.Function.Function();
            objFun.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            string strConn = objFun.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            DataTable dtCountry = new DataTable();
            // The country list again comes from the office database, for the Nationality
            // translation.
            dtCountry = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0).FillDataset("select * from tbl_co_CountryList", CommandType.Text).Tables[0];

            // Set to true when the heading row names the 'Not eligible for Input Credit' column;
            // it decides which heading list applies.
            bool dupliItc = false;
            for (int idtCol = 0; idtCol < resultSet.Tables[0].Columns.Count; idtCol++)
            {
                // Scans every cell of the third row, before the top rows are removed, for 'Not
                // eligible for Input Credit' in any case. The scan needs at least three rows,
                // since Rows[2] throws otherwise.
                if (resultSet.Tables[0].Rows[2][idtCol].ToString().ToLower() == "Not eligible for Input Credit".ToLower())
                {
                    dupliItc = true;
                    break;
                }
            }
            for (int i = 1; i <= 3; i++)
            {
                if (resultSet.Tables[0].Rows.Count > 0)
                {
                    dtRows.Rows.RemoveAt(0);
                }
            }
            if (dupliItc)
            {
                // With the column present, NotElgITC takes position 15 and every later name shifts
                // right by one. The sheet layout therefore decides which list is used.
                funSetTblHeading("Sr,Name,LglName,Type,State,GSTIN_UID,Valid,PartyType,PAN,Mobile,Email,ContactPerson,ApplyFrom,City,NotElgITC,Flat,Building,Road,PinCode,Area,Country,OfficePhone,OtherPhone,Occupation,CustomerId,DOB_DOC,AadhaarNumber,Nationality", ref dtRows);
                dtRows.Columns.AddRange(new DataColumn[] { new DataColumn("CodeNo"), new DataColumn("FinYear"), new DataColumn("Purpose") });
                
            }
            else
            {
                funSetTblHeading("Sr,Name,LglName,Type,State,GSTIN_UID,Valid,PartyType,PAN,Mobile,Email,ContactPerson,ApplyFrom,City,Flat,Building,Road,PinCode,Area,Country,OfficePhone,OtherPhone,Occupation,CustomerId,DOB_DOC,AadhaarNumber,Nationality", ref dtRows);
                // Without that column, NotElgITC is added as an empty column so the bulk copy
                // mapping that names it still finds a source.
                dtRows.Columns.AddRange(new DataColumn[] { new DataColumn("CodeNo"), new DataColumn("FinYear"), new DataColumn("Purpose"), new DataColumn("NotElgITC") });
                
            }
            dtRows.AcceptChanges();
            // Uses the same keep rule as recipients: a serial number, a name or a state.
            funSetRowFilter_Index_Mandatory1(ref dtRows, "SR <> '' or Name <> '' or State <> ''");
            int iRowIndex = 4;
            foreach (DataRow DrRow in dtRows.Rows)
            {
                // Rows are stamped with the purpose 'SuppliersDtl', which sets them apart from
                // recipient rows in the shared temp table.
                DrRow["CodeNo"] = codeNo;
                DrRow["Purpose"] = "SuppliersDtl";
                DrRow["RowIndex"] = iRowIndex.ToString();
                DrRow["ApplyFrom"] = checkDate(DrRow["ApplyFrom"].ToString());
                DataRow[] drStatename = dsData1.Tables[0].Select("StateName='" + DrRow["State"]?.ToString().Replace("'", "''") + "'");
                if (drStatename.Length > 0)
                {
                    // Suppliers store the character state code, as recipients do.
                    DrRow["State"] = drStatename[0]["StateCodeChr"].ToString();
                }

                DrRow["DOB_DOC"] = checkDate(DrRow["DOB_DOC"].ToString());
                DataRow[] drCNationality = dtCountry.Select("CountryName='" + DrRow["Nationality"]?.ToString().Replace("'", "''") + "'");
                if (drCNationality.Length > 0)
                {
                    DrRow["Nationality"] = drCNationality[0]["CountryCode"].ToString();
                }

                DataRow[] drtype = dsData1.Tables[1].Select("PersonType='" + DrRow["Type"]?.ToString().Replace("'", "''") + "'");
                if (drtype.Length > 0)
                {
                    // The person type code replaces the type name when a match exists.
                    DrRow["Type"] = drtype[0]["personTypeCode"].ToString();
                }

                if (DrRow["SR"].ToString().Trim() == "")
                {
                    DrRow["SR"] = DBNull.Value;                  
                }
                iRowIndex++;
                
            }
           
            dtRows.AcceptChanges();
            // CreateTempTableSuppliersDtl runs after the rows are prepared and before the copy.
            cnDb.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "CreateTempTableSuppliersDtl", codeNo, year });
            
            // The mapping matches recipients plus NotElgITC, which exists in both layouts because
            // of the column added above.
            if (dtRows.Rows.Count > 0)
            {
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(strConn))
                {
                    bulkCopy.ColumnMappings.Add("CodeNo", "CodeNo");
                    bulkCopy.ColumnMappings.Add("Purpose", "Purpose");
                    bulkCopy.ColumnMappings.Add("RowIndex", "RowIndex");
                    bulkCopy.ColumnMappings.Add("Sr", "Sr");
                    bulkCopy.ColumnMappings.Add("Name", "Name");
                    bulkCopy.ColumnMappings.Add("LglName", "LglName");
                    bulkCopy.ColumnMappings.Add("Type", "Type");
                    bulkCopy.ColumnMappings.Add("State", "State");
                    bulkCopy.ColumnMappings.Add("GSTIN_UID", "GSTIN_UID");
                    bulkCopy.ColumnMappings.Add("PartyType", "PartyType");
                    bulkCopy.ColumnMappings.Add("PAN", "PAN");
                    bulkCopy.ColumnMappings.Add("Mobile", "Mobile");
                    bulkCopy.ColumnMappings.Add("Email", "Email");
                    bulkCopy.ColumnMappings.Add("ContactPerson", "ContactPerson");
                    bulkCopy.ColumnMappings.Add("ApplyFrom", "ApplyFrom");
                    bulkCopy.ColumnMappings.Add("City", "City");
                    bulkCopy.ColumnMappings.Add("NotElgITC", "NotElgITC");
                    bulkCopy.ColumnMappings.Add("Flat", "Flat");
                    bulkCopy.ColumnMappings.Add("Building", "Building");
                    bulkCopy.ColumnMappings.Add("Road", "Road");
                    bulkCopy.ColumnMappings.Add("Area", "Area");
                    bulkCopy.ColumnMappings.Add("Country", "Country");
                    bulkCopy.ColumnMappings.Add("OfficePhone", "OfficePhone");
                    bulkCopy.ColumnMappings.Add("Occupation", "Occupation");
                    bulkCopy.ColumnMappings.Add("CustomerId", "CustomerId");
                    bulkCopy.ColumnMappings.Add("AadhaarNumber", "AadhaarNumber");
                    bulkCopy.ColumnMappings.Add("PinCode", "PinCode");
                    bulkCopy.ColumnMappings.Add("OtherPhone", "OtherPhone");
                    bulkCopy.ColumnMappings.Add("DOB_DOC", "DOB_DOC");
                    bulkCopy.ColumnMappings.Add("Nationality", "Nationality");
                    // The target is the table also used for recipients; the Purpose value carries
                    // the supplier marker.
                    bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_RecipientsDtl";
                    bulkCopy.BulkCopyTimeout = 1000;                    
                    bulkCopy.WriteToServer(dtRows);                    
                    bulkCopy.Close();
                }
            }
            // Returns the supplier check result sets.
            DataSet dsData = cnDb.FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "checkValidationSuppliersDtl", codeNo, year });
            return dsData;
        }

        /// <summary>
        /// For update temporary data of supplier
        /// </summary>
        public void GSTSuppliersDtlUpdateTemp(string codeNo, string year, string sAutoId,string sTagName)
        {
            EvraNia.Function.Function objFun = new EvraNia.Function.Function();
            objFun.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            EvraNia.Function.Function objFun1 = new EvraNia.Function.Function();
            objFun1.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            // Sends SuppliersDtlUpdateTemp with the year, the AutoId and the TagName.
            Conn.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear~@AutoId~@TagName", new Object[] { "SuppliersDtlUpdateTemp", codeNo, year, sAutoId,sTagName });
        }

        /// <summary>
        /// For Import execution
        /// </summary>
        public void FinaliseGSTSuppliersDtl(string codeNo, string year)
        {
            EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            // Sends importSuppliersDtl with the code number only.
            Conn.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno", new Object[] { "importSuppliersDtl", codeNo });
        }

        /// <summary>
        /// To get the Exported Excel Data
        /// </summary>
        public DataSet GSTSuppliersDtlExport(string codeNo, string year)
        {
            DataSet dsData = new DataSet();
            // Exports supplier rows by code number only.
            dsData = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year)).FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno", new Object[] { "exportSuppliersDtl", codeNo });
            return dsData;
        }
        /// <summary>
        /// Fetches the transporter export, then fills any blank State from the GSTIN. The first two
        /// characters go to dbo.fun_gst_GetStateNameByCodeChar, with one query per such row. A row
        /// whose GSTIN has two characters or fewer keeps its blank state.
        /// </summary>
        public DataSet GSTTransporterDtlExport(string codeNo, string year)
        {
            EvraNia.CommFunctions.dataConnSQL cnDb = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            DataSet dsData = cnDb.FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno", new Object[] { "exportTransporterDtl", codeNo });
            for (int i = 0; i < dsData.Tables[0].Rows.Count; i++)
            {
                DataRow dr = dsData.Tables[0].Rows[i];
                if (dr["State"].ToString() == "" && dr["GSTIN_UID"].ToString().Length > 2)
                {
                    string sQry = "";
                    // The two-character prefix is placed in the SQL text with single quotes
                    // doubled; a prefix 27 produces select
                    // dbo.fun_gst_GetStateNameByCodeChar('27').
                    sQry = "select  dbo.fun_gst_GetStateNameByCodeChar('" + dr["GSTIN_UID"].ToString().Substring(0, 2).Replace("'", "''") + "')";
                    DataTable dtData = cnDb.FillDataset(sQry, CommandType.Text).Tables[0];
                    if (dtData.Rows.Count > 0)
                    {
                        // The first column of the first returned row is written into the in-memory
                        // result only. Nothing is written back to the database.
                        dr["State"] = dtData.Rows[0][0].ToString();
                    }
               }
            }
            return dsData;
        }

        /// <summary>
        /// For Import Transporter Details -- This function check All Validation and Insert into table
        /// </summary>
        public DataSet ValidateXL_GSTTransporterDtl(string codeNo, string year)
        {
            // Imports transporters much like suppliers, with a shorter 14- or 15-column layout, no
            // country look-up, and State translated to StateCodeNum rather than StateCodeChr.
            DataTable dtRows;
            dtRows = resultSet.Tables[0];
            DataSet dsData1 = new DataSet();
            EvraNia.CommFunctions.dataConnSQL cnDb = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            dsData1 = cnDb.FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "getState", codeNo, year });
            EvraNia.Function.Function objFun = new EvraNia.Function.Function();
            objFun.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            string strConn = objFun.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            bool dupliItc = false;
            for (int idtCol = 0; idtCol < resultSet.Tables[0].Columns.Count; idtCol++)
            {
                // Uses the same third-row scan as the supplier import, so the sheet needs at least
                // three rows.
                if (resultSet.Tables[0].Rows[2][idtCol].ToString().ToLower() == "Not eligible for Input Credit".ToLower())
                {
                    dupliItc = true;
                    break;
                }
            }
            for (int i = 1; i <= 3; i++)
            {
                if (resultSet.Tables[0].Rows.Count > 0)
                {
                    dtRows.Rows.RemoveAt(0);
                }
            }           
            if (dupliItc)
            {
                // Uses 15 names when the sheet has the 'Not eligible for Input Credit' column and
                // 14 otherwise. In the 14-column case NotElgITC is added empty for the copy.
                funSetTblHeading("Sr,Name,LglName,Type,State,GSTIN_UID,Valid,PartyType,PAN,Mobile,Email,ContactPerson,ApplyFrom,City,NotElgITC", ref dtRows);
                dtRows.Columns.AddRange(new DataColumn[] { new DataColumn("CodeNo"), new DataColumn("FinYear"), new DataColumn("Purpose") });
               
            }
            else
            {
                funSetTblHeading("Sr,Name,LglName,Type,State,GSTIN_UID,Valid,PartyType,PAN,Mobile,Email,ContactPerson,ApplyFrom,City", ref dtRows);
                dtRows.Columns.AddRange(new DataColumn[] { new DataColumn("CodeNo"), new DataColumn("FinYear"), new DataColumn("Purpose"), new DataColumn("NotElgITC") });
               
            }
            dtRows.AcceptChanges();
            // Keeps rows that have a serial number, a name or a state.
            funSetRowFilter_Index_Mandatory1(ref dtRows, "SR <> '' or Name <> '' or State <> ''");
            int iRowIndex = 4;
            foreach (DataRow DrRow in dtRows.Rows)
            {
                DrRow["CodeNo"] = codeNo;
                DrRow["Purpose"] = "TransporterDtl";
                DrRow["RowIndex"] = iRowIndex.ToString();
                // ApplyFrom is normalized to dd-MMM-yyyy or null.
                DrRow["ApplyFrom"] = checkDate(DrRow["ApplyFrom"].ToString());
                DataRow[] drStatename = dsData1.Tables[0].Select("StateName='" + DrRow["State"]?.ToString().Replace("'", "''") + "'");
                if (drStatename.Length > 0)
                {
                    // Transporter rows store the numeric state code, StateCodeNum, where the other
                    // imports store StateCodeChr.
                    DrRow["State"] = drStatename[0]["StateCodeNum"].ToString();
                }
                // Person type names become codes when found.
                DataRow[] drtype = dsData1.Tables[1].Select("PersonType='" + DrRow["Type"]?.ToString().Replace("'", "''") + "'");
                if (drtype.Length > 0)
                {
                    DrRow["Type"] = drtype[0]["personTypeCode"].ToString();
                }
                
                if (DrRow["SR"].ToString().Trim() == "")
                {
                    DrRow["SR"] = DBNull.Value;
                }
                iRowIndex++;
            }

            dtRows.AcceptChanges();           
            // CreateTempTableTransporterDtl runs after the row edits.
            cnDb.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "CreateTempTableTransporterDtl", codeNo, year });
            if (dtRows.Rows.Count > 0)
            {
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(strConn))
                {
                    // Only 17 columns are mapped here, ending with NotElgITC; the remaining
                    // destination columns receive no values from this copy.
                    bulkCopy.ColumnMappings.Add("CodeNo", "CodeNo");
                    bulkCopy.ColumnMappings.Add("Purpose", "Purpose");
                    bulkCopy.ColumnMappings.Add("RowIndex", "RowIndex");
                    bulkCopy.ColumnMappings.Add("Sr", "Sr");
                    bulkCopy.ColumnMappings.Add("Name", "Name");
                    bulkCopy.ColumnMappings.Add("LglName", "LglName");
                    bulkCopy.ColumnMappings.Add("Type", "Type");
                    bulkCopy.ColumnMappings.Add("State", "State");
                    bulkCopy.ColumnMappings.Add("GSTIN_UID", "GSTIN_UID");
                    bulkCopy.ColumnMappings.Add("PartyType", "PartyType");
                    bulkCopy.ColumnMappings.Add("PAN", "PAN");
                    bulkCopy.ColumnMappings.Add("Mobile", "Mobile");
                    bulkCopy.ColumnMappings.Add("Email", "Email");
                    bulkCopy.ColumnMappings.Add("ContactPerson", "ContactPerson");
                    bulkCopy.ColumnMappings.Add("ApplyFrom", "ApplyFrom");
                    bulkCopy.ColumnMappings.Add("City", "City");
                    bulkCopy.ColumnMappings.Add("NotElgITC", "NotElgITC");
                    
                    // Transporter rows share the recipients' temp table, marked by the Purpose
                    // 'TransporterDtl'.
                    bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_RecipientsDtl";
                    bulkCopy.BulkCopyTimeout = 1000;
                    bulkCopy.WriteToServer(dtRows);
                    bulkCopy.Close();
                }
            }
           
            // Returns the transporter check result sets.
            DataSet dsData = cnDb.FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "checkValidationTransporterDtl", codeNo, year });           
            return dsData;
        }

        /// <summary>
        /// For update temporary data of transporter
        /// </summary>
        public void GSTTransporterDtlUpdateTemp(string codeNo, string year, string sAutoId,string sTagName)
        {
            EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            // Sends TransporterDtlUpdateTemp with the row id and tag.
            Conn.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear~@AutoId~@TagName", new Object[] { "TransporterDtlUpdateTemp", codeNo, year, sAutoId, sTagName });
        }

        /// <summary>
        /// For Import execution
        /// </summary>
        public void FinaliseGSTTransporterDtl(string codeNo, string year)
        {
            EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            // Sends importTransporterDtl with the code number only.
            Conn.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno", new Object[] { "importTransporterDtl", codeNo });
        }

        /// <summary>
        /// For Import Ecommerce Portal Details -- This function check All Validation and Insert into table
        /// </summary>
        public DataSet ValidateXL_GSTEPortalDtl(string codeNo, string year)
        {            
            DataTable dtRows;
            // Imports e-commerce portal rows with the same flow, using state and type look-ups but
            // no country list.
            dtRows = resultSet.Tables[0];
            DataSet dsData1 = new DataSet();
            EvraNia.Function.Function objFun = new EvraNia.Function.Function();
            objFun.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            string strConn = objFun.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));

            EvraNia.CommFunctions.dataConnSQL cnDb = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            // The getState sets provide state and person type codes for the loop below.
            dsData1 = cnDb.FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "getState", codeNo, year });

            for (int i = 1; i <= 3; i++)
            {
                if (resultSet.Tables[0].Rows.Count > 0)
                {
                    dtRows.Rows.RemoveAt(0);
                }
            }
            // Ten names, with ApplyIdFrom as the date column and merchantId last. There are no
            // LglName or address columns in this layout.
            funSetTblHeading("Sr,Name,Type,State,GSTIN_UID,ApplyIdFrom,Mobile,Email,ContactPerson,merchantId", ref dtRows);
            dtRows.Columns.AddRange(new DataColumn[] { new DataColumn("CodeNo"), new DataColumn("FinYear"), new DataColumn("Purpose") });
            dtRows.AcceptChanges();
            // Keeps rows that have a serial number, a name or a state.
            funSetRowFilter_Index_Mandatory1(ref dtRows, "SR <> '' or Name <>'' or State<>''");
            int iRowIndex = 4;
            foreach (DataRow DrRow in dtRows.Rows)
            {
                DrRow["CodeNo"] = codeNo;
                // The purpose 'EPortalDtl' marks these rows in the shared temp table.
                DrRow["Purpose"] = "EPortalDtl";
                DrRow["RowIndex"] = iRowIndex.ToString();
                // ApplyIdFrom becomes dd-MMM-yyyy text or null.
                DrRow["ApplyIdFrom"] = checkDate(DrRow["ApplyIdFrom"].ToString());
                DataRow[] drStatename = dsData1.Tables[0].Select("StateName='" + DrRow["State"]?.ToString().Replace("'", "''") + "'");
                if (drStatename.Length > 0)
                {
                    // The character state code replaces a matched state name.
                    DrRow["State"] = drStatename[0]["StateCodeChr"].ToString();
                }
                // The type lookup uses the cell's ToString directly; DBNull gives an empty string,
                // which matches only an empty PersonType.
                DataRow[] drtype = dsData1.Tables[1].Select("PersonType='" + DrRow["Type"].ToString().Replace("'", "''") + "'");
                if (drtype.Length > 0)
                {
                    DrRow["Type"] = drtype[0]["personTypeCode"].ToString();
                }

                if (DrRow["SR"].ToString().Trim() == "")
                {
                    DrRow["SR"] = DBNull.Value;
                }
                iRowIndex++;
            }
            dtRows.AcceptChanges();            
            // CreateTempTableEPortalDtl runs before the 13-column copy.
            cnDb.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "CreateTempTableEPortalDtl", codeNo, year });
            if (dtRows.Rows.Count > 0)
            {
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(strConn))
                {
                    bulkCopy.ColumnMappings.Add("CodeNo", "CodeNo");
                    bulkCopy.ColumnMappings.Add("Purpose", "Purpose");
                    bulkCopy.ColumnMappings.Add("RowIndex", "RowIndex");
                    bulkCopy.ColumnMappings.Add("Sr", "Sr");
                    bulkCopy.ColumnMappings.Add("Name", "Name");
                    bulkCopy.ColumnMappings.Add("Type", "Type");
                    bulkCopy.ColumnMappings.Add("State", "State");
                    bulkCopy.ColumnMappings.Add("GSTIN_UID", "GSTIN_UID");
                    bulkCopy.ColumnMappings.Add("ApplyIdFrom", "ApplyIdFrom");
                    bulkCopy.ColumnMappings.Add("Mobile", "Mobile");
                    bulkCopy.ColumnMappings.Add("Email", "Email");
                    bulkCopy.ColumnMappings.Add("ContactPerson", "ContactPerson");
                    bulkCopy.ColumnMappings.Add("merchantId", "merchantId");
                    // Portal rows go to the recipients' temp table too.
                    bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_RecipientsDtl";
                    bulkCopy.BulkCopyTimeout = 1000;
                    bulkCopy.WriteToServer(dtRows);
                    bulkCopy.Close();
                }
            }
            // Returns the portal check result sets.
            DataSet dsData = cnDb.FillDataset("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear", new Object[] { "checkValidationEPortalDtl", codeNo, year });           
            return dsData;
        }

        /// <summary>
        /// For update temporary data of ecommerce portal
        /// </summary>
        public void GSTEPortalDtlUpdateTemp(string codeNo, string year, string sAutoId,string sTagName)
        {
            EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            // Sends EPortalDtlUpdateTemp with the row id and tag.
            Conn.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno~@FinYear~@AutoId~@TagName", new Object[] { "EPortalDtlUpdateTemp", codeNo, year, sAutoId,sTagName });
        }

        public void FinaliseGSTEPortalDtl(string codeNo, string year)
        {
            EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(year));
            // Sends importEPortalDtl with the code number only.
            Conn.ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno", new Object[] { "importEPortalDtl", codeNo });
        }

        /// <summary>
        /// Appends one message to tblError, storing err_row as text. It needs the four named
        /// columns made by the parameterized constructor, since setting a missing column by name
        /// throws.
        /// </summary>
        private void inserterror(string sheetname, string errorsesc, string errcol, long err_row)
        {
            DataRow dr = tblError.NewRow();
            dr["Error_Sheet"] = sheetname;
            dr["Error"] = errorsesc;
            dr["Error_Column"] = errcol;
            dr["Error_Row"] = err_row.ToString();
            tblError.Rows.Add(dr);
        }
        
        /// <summary>
        /// Validates a form grid sheet cell by cell. If no message was recorded, it copies the rows
        /// to tempdb.dbo.tbl_gst_XL_grdCommon between two calls of
        /// usp_gst_grd_otherforms_excelimport. ExcelColMap and SoftIdMap are parallel '~' lists in
        /// which position k pairs a 1-based sheet column with a form element id, so '3~5' with
        /// '12~14' reads element 12 from column 3. Each element's heading row supplies DataType,
        /// maxlength, mandatory, list values and the event names that drive the checks. The result
        /// holds an XlError table when problems exist.
        /// </summary>
        public DataSet ValidateXL_GSTGrdCommon(string codeNo, string year, int FormId, int SrNo, int ParentId, int PeriodId, int PeriodType, string SheetNo, int RowStart, int RowEnd, string ExcelColMap, string SoftIdMap, string TemplateType)
        {
            new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, Convert.ToInt32(0));
            // clientdb is the connection string for the final bulk copy, taken from the software
            // id with year 0.
            string clientdb = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, Convert.ToInt32(0));
            // error holds the two-digit state prefix of the form's own GSTIN, read for FormId 11,
            // 8 or 10. The other forms keep '00'. The GSTIN events compare supplier prefixes with
            // it to choose between SGST-style and IGST-style handling.
            string error = "00";
            // These are form header values. gstinNo, EcomGstNo, regDt and refDt feed the event
            // checks, while sFillingMonth and sMonthName are used only to build refDt for FormId
            // 11.
            string gstinNo = "", EcomGstNo = "", regDt = "", sFillingMonth="", sMonthName = "", refDt = "";
            DataSet dsData = new DataSet();
            // dtData is resultSet.Tables[0] itself. Cleaned values are written back into its
            // cells, and it is the table later bulk-copied.
            DataTable dtData = resultSet.Tables[0];
            // All grid procedure calls use this connection to the software database with year 0,
            // whatever the year argument.
            EvraNia.CommFunctions.dataConnSQL con = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            //*********-- Heading will passed in dictonary with @And DataTypeValue For Apply Validation For Columu Wise 
            Dictionary<string, string> htParam_Value_Pair = new Dictionary<string, string>();

            string sParameterNames = "";
            int iIndex = 0;
            // FormId 17 skips every cell check and goes straight to the insert, so no messages are
            // recorded for it here.
            if (FormId != 17)
            {
                DataSet dsHeading = new DataSet();
                // Query type 3 returns the heading metadata for the form and its parent. Every id
                // in SoftIdMap must be present, because RowHeading[0] is read without a length
                // check.
                dsHeading = con.FillDataset("usp_gst_grd_otherforms_excelimport", "@QryTyp~@formid~@ParentId", new object[] { "3", (int)FormId, (int)ParentId });
                if (FormId == 11 || FormId == 8 || FormId == 10)
                {
                    DataSet dsE = new DataSet();

                    try
                    {
                        // Parameter names and values are gathered in a Dictionary and then joined.
                        // Names and values stay aligned because both come from the same
                        // enumeration.
                        htParam_Value_Pair.Add("@QryTyp", "51");
                        htParam_Value_Pair.Add("@codeno", codeNo);
                        htParam_Value_Pair.Add("@FinYear", year);
                        htParam_Value_Pair.Add("@FormId", FormId.ToString());
                        htParam_Value_Pair.Add("@SrNo", SrNo.ToString());
                        htParam_Value_Pair.Add("@PeroidId", PeriodId.ToString());
                        htParam_Value_Pair.Add("@PeroidType", PeriodType.ToString());

                        sParameterNames = "";
                        // The values array has one slot per dictionary entry, filled in step with
                        // the '~'-joined names.
                        string[] paramValues = new string[htParam_Value_Pair.Count];
                        iIndex = 0;
                        foreach (KeyValuePair<string, string> asd in htParam_Value_Pair)
                        {
                            if (sParameterNames == "") { sParameterNames = asd.Key.ToString(); }
                            else
                            {
                                sParameterNames = sParameterNames + "~" + asd.Key.ToString();
                            }
                            paramValues[iIndex] = asd.Value;
                            iIndex++;
                        }
                        // Returns the form's stored header elements as rows with Id and
                        // ElementData.
                        dsE = con.FillDataset("Usp_Gst_Forms_AllFormat", sParameterNames, paramValues);


                        // With no header rows, gstinNo, error and refDt keep their initial values
                        // and the event checks run against those.
                        if (dsE.Tables[0].Rows.Count > 0)
                        {
                            if (FormId == 11)
                            {
                                foreach (DataRow dr in dsE.Tables[0].Rows)
                                {

                                    // Element 1 holds the form's own GSTIN. Its first two
                                    // characters become the home state code kept in error. A value
                                    // shorter than two characters makes Substring throw.
                                    if (dr["Id"].ToString() == "1")
                                    {
                                        gstinNo = dr["ElementData"].ToString();
                                        error = dr["ElementData"].ToString().Substring(0, 2);
                                    }
                                    else if (dr["Id"].ToString() == "49")
                                    {
                                        // Element 49 feeds EcomGstNo, which the F11_7 event
                                        // compares with 'NO'.
                                        EcomGstNo = dr["ElementData"].ToString();

                                    }
                                    else if (dr["Id"].ToString() == "4")
                                    {
                                        // Element 4 is the filing quarter, upper-cased so the
                                        // comparisons below match regardless of how it was stored.
                                        sFillingMonth = dr["ElementData"].ToString().ToUpper();
                                    }
                                    else if (dr["Id"].ToString() == "5")
                                    {
                                        // Element 5 must start with a four-digit year, which is
                                        // parsed just below.
                                        sMonthName = dr["ElementData"].ToString();
                                    }
                                }

                                // The quarter picks the reference month: APR-JUN gives 07, JUL-SEP
                                // gives 10, OCT-DEC gives 01, and anything else gives 04. For 01
                                // and 04 the year is incremented, so with year Y, OCT-DEC yields
                                // 01/01/Y+1 and APR-JUN yields 01/07/Y.
                                int iFinYrRet = Convert.ToInt32(sMonthName.Substring(0, 4));
                                string sRetMonth = sFillingMonth == "APR-JUN" ? "07" : sFillingMonth == "JUL-SEP" ? "10" : sFillingMonth == "OCT-DEC" ? "01" : "04";
                                if (sRetMonth == "01" || sRetMonth == "04")
                                {
                                    iFinYrRet++;
                                }
                                // refDt is built in d/m/y order with '/' so the date events can
                                // split it into day, month and year.
                                refDt = "01/" + sRetMonth.ToString() + "/" + iFinYrRet.ToString();

                            }
                            else if (FormId == 8 || FormId == 10)
                            {
                                // Forms 8 and 10 read header values by row position: row 0 is the
                                // GSTIN, row 1 is regDt, row 2 is EcomGstNo and row 3 is refDt.
                                // The procedure must return at least four rows in that order.
                                gstinNo = dsE.Tables[0].Rows[0]["ElementData"].ToString();
                                error = dsE.Tables[0].Rows[0]["ElementData"].ToString().Substring(0, 2);
                                EcomGstNo = dsE.Tables[0].Rows[2]["ElementData"].ToString();
                                regDt = dsE.Tables[0].Rows[1]["ElementData"].ToString();
                                refDt = dsE.Tables[0].Rows[3]["ElementData"].ToString();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }

                //array of excel columns 
                string[] Tmpexecol = ExcelColMap.Split('~');

                //array of column id in datatable
                string[] SoftIdMatrix = SoftIdMap.Split('~');

                string Tmpvalue = "";
                // The outer loop walks the elements in SoftIdMap order. Every row is checked for
                // one element before the next element starts, so a value an event writes into a
                // later element's column is checked again when that column's turn comes.
                for (int iColumn = 0; iColumn < SoftIdMatrix.Length; iColumn++)
                {
                    // A space is written and flushed to the HTTP response for each column and each
                    // row, so the client receives output while the loop runs. This also ties the
                    // method to a live request.
                    System.Web.HttpContext.Current.Response.Write(" ");
                    System.Web.HttpContext.Current.Response.Flush();

                    // This is the sheet column number for the element at this position. A
                    // non-number, or an ExcelColMap shorter than SoftIdMap, throws here.
                    int iCol = Convert.ToInt32(Tmpexecol[iColumn]);
                    // Selects the heading row with 'id=' followed by the raw id text.
                    DataRow[] RowHeading = dsHeading.Tables[0].Select("id=" + SoftIdMatrix[iColumn]);
                    for (int i = 0; i < dtData.Rows.Count; i++)
                    {
                        System.Web.HttpContext.Current.Response.Write(" ");
                        System.Web.HttpContext.Current.Response.Flush();
                        // Columns are 1-based in ExcelColMap, hence iCol - 1. Only cells that are
                        // non-empty after Trim are validated; empty cells go to the mandatory
                        // branch.
                        Tmpvalue = dtData.Rows[i][iCol - 1].ToString().Trim();
                        if (Tmpvalue != "")
                        {
                            //********************  First Check With Attribute
                            string Tmpvalue1 = "";
                            // Tmpvalue1 keeps the original text, because Tmpvalue may be rewritten
                            // below and the disabled test must still see the raw word.
                            Tmpvalue1 = Tmpvalue;
                            // For FormId 13 the word 'disabled' means no value. Numeric types are
                            // then tested as '0'. Other types become empty, with date cells set to
                            // DBNull and the rest to empty text.
                            if (FormId == 13 && Tmpvalue.ToLower().Trim() == "disabled")
                            {
                                if (RowHeading[0]["DataType"].ToString() == "decimal" || RowHeading[0]["DataType"].ToString() == "numeric" || RowHeading[0]["DataType"].ToString() == "int")
                                {
                                    Tmpvalue = "0";
                                }
                                else
                                {
                                    Tmpvalue = "";
                                    if (RowHeading[0]["DataType"].ToString() == "date_upto_toady" || RowHeading[0]["DataType"].ToString() == "date")
                                    {
                                        dtData.Rows[i][iCol - 1] = DBNull.Value;
                                    }

                                    else
                                    {
                                        dtData.Rows[i][iCol - 1] = Tmpvalue;
                                    }
                                }                              
                            }
                            // Decimal cells drop the rupee sign and commas, and the trimmed text
                            // must then satisfy regexdecimal, so '₹1,200.50' is tested as
                            // '1200.50'. On failure the message reads '<type> Only .!' and the
                            // cell is nulled.
                            if (RowHeading[0]["DataType"].ToString() == "decimal")
                            {
                                Tmpvalue = Tmpvalue.Replace('₹', ' ');
                                Tmpvalue = Tmpvalue.Replace(",", "");                              

                                // A disabled cell is nulled instead of keeping the '0' set above.
                                if (FormId == 13 && Tmpvalue1.ToLower().Trim() == "disabled")
                                {
                                    dtData.Rows[i][iCol - 1] = DBNull.Value;
                                }
                                else if (!regexdecimal.IsMatch(Tmpvalue.Trim()))
                                {
                                    inserterror(SheetNo, " " + RowHeading[0]["DataType"].ToString() + " Only .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                    dtData.Rows[i][iCol - 1] = DBNull.Value;
                                }
                                else
                                {
                                    // Valid decimals are written back in their cleaned form.
                                    dtData.Rows[i][iCol - 1] = Tmpvalue;
                                }
                            }

                            //check Integer
                            if (RowHeading[0]["DataType"].ToString() == "numeric")
                            {
                                
                                // Numeric cells pass the same decimal test and are then rounded to
                                // a whole number with Math.Round, which rounds halves to even:
                                // '12.6' becomes '13' and '2.5' becomes '2'.
                                Tmpvalue = Tmpvalue.Replace('₹', ' ');
                                Tmpvalue = Tmpvalue.Replace(",", "");
                                if (FormId == 13 && Tmpvalue1.ToLower().Trim() == "disabled")
                                {
                                    dtData.Rows[i][iCol - 1] = DBNull.Value;
                                }
                                else if (!regexdecimal.IsMatch(Tmpvalue.Trim()))
                                {
                                    inserterror(SheetNo, " " + RowHeading[0]["DataType"].ToString() + " Only .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                    dtData.Rows[i][iCol - 1] = DBNull.Value;
                                }
                                else
                                {
                                    dtData.Rows[i][iCol - 1] = Math.Round(Convert.ToDouble(Tmpvalue), 0).ToString();
                                }
                            }
                            //check date
                            if (RowHeading[0]["DataType"].ToString() == "date_upto_toady" || RowHeading[0]["DataType"].ToString() == "date")
                            {
                                // The time suffix is removed first so that a value such as
                                // 'd/M/yyyy 00:00:00' text matches a date-only format.
                                if (Tmpvalue != "")
                                {
                                    Tmpvalue = Tmpvalue.Replace(" 00:00:00", "");
                                    DateTime result;
                                    // Parsing uses the exact formats under the invariant culture.
                                    // A parsed date earlier than the lower bound below is reported
                                    // as invalid. Otherwise the cell is rewritten as dd-MM-yyyy,
                                    // the numeric form that later events split on '-' or '/'.
                                    if (!DateTime.TryParseExact(Tmpvalue, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                                    {
                                        inserterror(SheetNo, "Date dd-MM-yyyy format Only .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                    }
                                    else
                                    {
                                        DateTime givenDate;
                                        DateTime.TryParse("01/01/1900", out givenDate);

                                        if (result.CompareTo(givenDate) == -1)
                                        {
                                            inserterror(SheetNo, "Invalid Date.!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                        }
                                        else
                                        {
                                            // Writing dd-MM-yyyy text turns month names into
                                            // numbers, so '5-Mar-…' style input reaches the
                                            // split-based events as '05-03-…'.
                                            dtData.Rows[i][iCol - 1] = result.ToString("dd-MM-yyyy");
                                        }
                                    }
                                }
                            }
                            //********************************** MAXLength Check
                            if (RowHeading[0]["maxlength"].ToString() != "" && Convert.ToInt32(RowHeading[0]["maxlength"]) < Tmpvalue.Length)
                            {
                                inserterror(SheetNo, "Max Charater Only " + RowHeading[0]["maxlength"].ToString(), RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                            }
                            //********************************** Event Apply
                            if (RowHeading[0]["event"].ToString() != "")
                            {
                                // The event text is a ';'-separated list. The loop stops at Length
                                // - 1, so the segment after the last ';' never runs and each event
                                // must end with ';'. 'a(x);b(y);' runs two events.
                                string[] strEvent = RowHeading[0]["event"].ToString().Split(';');

                                for (int ie = 0; ie < strEvent.Length - 1; ie++)
                                {
                                    // An optional prefix before '^' is skipped: 'x^F41(...)'
                                    // yields the name 'F41', while 'F41(...)' starts at index 0.
                                    // The name ends at the first '(', and names the switch does
                                    // not list do nothing.
                                    int indexOfRoundBracket = strEvent[ie].ToString().IndexOf("^") > 0 ? (strEvent[ie].ToString().IndexOf("^") + 1) : 0;
                                    string eName = strEvent[ie].ToString().Substring(indexOfRoundBracket, strEvent[ie].IndexOf("(") - indexOfRoundBracket);

                                    switch (eName)
                                    {
                                        case "check_ValOneCmpValtwo":
                                            // The arguments are the text between the first '(' and
                                            // the first ')', with quotes and 'ID_' removed and
                                            // split on commas. '(ID_5,ID_6,<)' gives ids 5 and 6
                                            // and the operator '<'.
                                            string pa1 = strEvent[ie].ToString();
                                            pa1 = pa1.Substring(pa1.IndexOf("(") + 1, pa1.IndexOf(")") - (pa1.IndexOf("(") + 1));
                                            pa1 = pa1.Replace("'", "");
                                            pa1 = pa1.Replace("\"", "");
                                            pa1 = pa1.Replace("ID_", "");
                                            string[] paraArr1 = pa1.Split(',');
                                            int cln1 = 0;
                                            int cln2 = 0;
                                            // Each id is looked up in SoftIdMatrix to find its
                                            // sheet column. An id not in the map leaves its column
                                            // at 0, and reading index -1 throws.
                                            for (int j1 = 0; j1 < SoftIdMatrix.Length; j1++)
                                            {
                                                if (SoftIdMatrix[j1] == paraArr1[0].Trim())
                                                {
                                                    cln1 = Convert.ToInt32(Tmpexecol[j1]);
                                                }
                                                if (SoftIdMatrix[j1] == paraArr1[1].Trim())
                                                {
                                                    cln2 = Convert.ToInt32(Tmpexecol[j1]);
                                                }
                                            }
                                            string strval1 = dtData.Rows[i][cln1 - 1].ToString();
                                            string strval2 = dtData.Rows[i][cln2 - 1].ToString();
                                            // Empty compared cells count as 0.
                                            if (string.IsNullOrEmpty(strval1))
                                            {
                                                strval1 = "0";
                                            }
                                            if (string.IsNullOrEmpty(strval2))
                                            {
                                                strval2 = "0";
                                            }
                                            // '<' compares the values as decimals and reports when
                                            // the first is smaller. '===' and '!=' compare the raw
                                            // text and report on equality or difference, using the
                                            // fourth argument as the joining words of the message.
                                            if (paraArr1[2].Trim() == "<")
                                            {
                                                if (Convert.ToDecimal(strval1) < Convert.ToDecimal(strval2))
                                                {
                                                    DataRow[] CmpRow1 = dsHeading.Tables[0].Select("id=" + paraArr1[0].Trim());
                                                    DataRow[] CmpRow2 = dsHeading.Tables[0].Select("id=" + paraArr1[1].Trim());
                                                    inserterror(SheetNo, CmpRow1[0]["ElementLabel"].ToString() + " should not be less than " + CmpRow2[0]["ElementLabel"].ToString(), RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            else if (paraArr1[2].Trim() == "===")
                                            {
                                                if (strval1 == strval2)
                                                {
                                                    DataRow[] CmpRow1 = dsHeading.Tables[0].Select("id=" + paraArr1[0].Trim());
                                                    DataRow[] CmpRow2 = dsHeading.Tables[0].Select("id=" + paraArr1[1].Trim());
                                                    inserterror(SheetNo, CmpRow1[0]["ElementLabel"].ToString() + paraArr1[3] + CmpRow2[0]["ElementLabel"].ToString(), RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            else if (paraArr1[2].Trim() == "!=")
                                            {
                                                if (strval1 != strval2)
                                                {
                                                    DataRow[] CmpRow1 = dsHeading.Tables[0].Select("id=" + paraArr1[0].Trim());
                                                    DataRow[] CmpRow2 = dsHeading.Tables[0].Select("id=" + paraArr1[1].Trim());
                                                    inserterror(SheetNo, CmpRow1[0]["ElementLabel"].ToString() + paraArr1[3] + CmpRow2[0]["ElementLabel"].ToString(), RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            break;
                                        case "check_ValOneValtwodifCmpValthree":
                                            // Takes three ids and then two operators. The fourth
                                            // argument compares the first two values, and the
                                            // fifth compares their difference with the third
                                            // value. For 100, 30 and 80 with '<' in fifth place,
                                            // 100 - 30 = 70 < 80, so a message is recorded.
                                            string pa2 = strEvent[ie].ToString();
                                            pa2 = pa2.Substring(pa2.IndexOf("(") + 1, pa2.IndexOf(")") - (pa2.IndexOf("(") + 1));
                                            pa2 = pa2.Replace("'", "");
                                            pa2 = pa2.Replace("\"", "");
                                            pa2 = pa2.Replace("ID_", "");
                                            string[] paraArr2 = pa2.Split(',');
                                            int clnv1 = 0;
                                            int clnv2 = 0;
                                            int clndiff = 0;

                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                if (SoftIdMatrix[j] == paraArr2[0].Trim())
                                                {
                                                    clnv1 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == paraArr2[1].Trim())
                                                {
                                                    clnv2 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == paraArr2[2].Trim())
                                                {
                                                    clndiff = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                            }
                                            // All three cells are read as text and default to '0'
                                            // when empty.
                                            string strvalcsv = dtData.Rows[i][clnv1 - 1].ToString();
                                            string strvalcsh = dtData.Rows[i][clnv2 - 1].ToString();
                                            string strvalcsv3 = dtData.Rows[i][clndiff - 1].ToString();
                                            if (string.IsNullOrEmpty(strvalcsv))
                                            {
                                                strvalcsv = "0";
                                            }
                                            if (string.IsNullOrEmpty(strvalcsh))
                                            {
                                                strvalcsh = "0";
                                            }
                                            if (string.IsNullOrEmpty(strvalcsv3))
                                            {
                                                strvalcsv3 = "0";
                                            }
                                            if (paraArr2[3].Trim() == "<")
                                            {
                                                if (Convert.ToDecimal(strvalcsv) < Convert.ToDecimal(strvalcsh))
                                                {
                                                    DataRow[] CmpRowV1 = dsHeading.Tables[0].Select("id=" + paraArr2[0].Trim());
                                                    DataRow[] CmpRowV2 = dsHeading.Tables[0].Select("id=" + paraArr2[1].Trim());
                                                    inserterror(SheetNo, CmpRowV1[0]["ElementLabel"].ToString() + " should not be less than " + CmpRowV2[0]["ElementLabel"].ToString(), RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            else if (paraArr2[3].Trim() == "===")
                                            {
                                                if (strvalcsv == strvalcsh)
                                                {
                                                    DataRow[] CmpRow1 = dsHeading.Tables[0].Select("id=" + paraArr2[0].Trim());
                                                    DataRow[] CmpRow2 = dsHeading.Tables[0].Select("id=" + paraArr2[1].Trim());
                                                    inserterror(SheetNo, CmpRow1[0]["ElementLabel"].ToString() + paraArr2[4] + CmpRow2[0]["ElementLabel"].ToString(), RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            // The difference always uses the first two values,
                                            // each defaulting to 0 when empty.
                                            decimal diff = Convert.ToDecimal(strvalcsv) - Convert.ToDecimal(strvalcsh);
                                            if (paraArr2[4].Trim() == "<")
                                            {
                                                if (Convert.ToDecimal(diff) < Convert.ToDecimal(strvalcsv3))
                                                {
                                                    DataRow[] CmpRow1 = dsHeading.Tables[0].Select("id=" + paraArr2[0].Trim());
                                                    DataRow[] CmpRow2 = dsHeading.Tables[0].Select("id=" + paraArr2[1].Trim());
                                                    DataRow[] CmpRow3 = dsHeading.Tables[0].Select("id=" + paraArr2[1].Trim());
                                                    inserterror(SheetNo, "Difference Of" + CmpRow1[0]["ElementLabel"].ToString() + "and " + CmpRow2[0]["ElementLabel"].ToString() + " should not be less than " + CmpRow3[0]["ElementLabel"].ToString(), RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            else if (paraArr2[4].Trim() == "===")
                                            {
                                                if (diff == Convert.ToDecimal(strvalcsv3))
                                                {
                                                    DataRow[] CmpRow1 = dsHeading.Tables[0].Select("id=" + paraArr2[0].Trim());
                                                    DataRow[] CmpRow2 = dsHeading.Tables[0].Select("id=" + paraArr2[1].Trim());
                                                    DataRow[] CmpRow3 = dsHeading.Tables[0].Select("id=" + paraArr2[1].Trim());
                                                    inserterror(SheetNo, "Difference Of" + CmpRow1[0]["ElementLabel"].ToString() + "and " + CmpRow2[0]["ElementLabel"].ToString() + paraArr2[5] + CmpRow3[0]["ElementLabel"].ToString(), RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            break;
                                        case "DefaultFunOnDataType":
                                            // If the cell parses as a date under the current
                                            // culture, a date later than the current moment is
                                            // reported. Text that does not parse is left to the
                                            // other checks.
                                            DateTime currentdt;
                                            if (DateTime.TryParse(Tmpvalue, out currentdt))
                                            {
                                                DateTime n = DateTime.Now;
                                                if (n.CompareTo(currentdt) == -1)
                                                {
                                                    inserterror(SheetNo, "Date should not be higher than Current Date.!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            break;
                                        // The reference date is the text between "('" and "')" in
                                        // the event. An entered date earlier than it is reported,
                                        // and the message shows the reference text wrapped in HTML
                                        // bold tags.
                                        case "dt_CompairDate":
                                            DateTime enteredDate;
                                            if (DateTime.TryParse(Tmpvalue, out enteredDate))
                                            {
                                                string refDate = strEvent[ie].ToString().Substring(strEvent[ie].IndexOf("('") + 2, strEvent[ie].IndexOf("')") - (strEvent[ie].IndexOf("('") + 2));
                                                DateTime dtRefDate;
                                                // If the reference text fails to parse, dtRefDate
                                                // stays at DateTime.MinValue, so no entered date is
                                                // earlier and nothing is reported.
                                                DateTime.TryParse(refDate, out dtRefDate);

                                                if (enteredDate.CompareTo(dtRefDate) == -1)
                                                {
                                                    inserterror(SheetNo, "Date should not be Less than <b>" + refDate + "</b>.!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            break;
                                        // Writes element 54 as element 52 minus element 53 for the
                                        // row, with empty values counting as 0: 500 and 200 give
                                        // '300'. The result overwrites whatever the sheet held in
                                        // that column.
                                        case "F107":
                                            //*************  Calculation value inr1 and inr2 then inr3
                                            int cln107Inr1 = 0;
                                            int cln107Inr2 = 0;
                                            int cln107Inr3 = 0;
                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                if (SoftIdMatrix[j] == "52")
                                                {
                                                    cln107Inr1 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "53")
                                                {
                                                    cln107Inr2 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "54")
                                                {
                                                    cln107Inr3 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                            }
                                            string s107Inr1 = dtData.Rows[i][cln107Inr1 - 1].ToString();
                                            string s107Inr2 = dtData.Rows[i][cln107Inr2 - 1].ToString();
                                            if (string.IsNullOrEmpty(s107Inr1))
                                            {
                                                s107Inr1 = "0";
                                            }
                                            if (string.IsNullOrEmpty(s107Inr2))
                                            {
                                                s107Inr2 = "0";
                                            }
                                            // A non-numeric operand that was not yet cleaned makes
                                            // Convert.ToDecimal throw, which ends the import with
                                            // an exception rather than a message.
                                            decimal d107Inr3 = Convert.ToDecimal(s107Inr1) - Convert.ToDecimal(s107Inr2);
                                            dtData.Rows[i][cln107Inr3 - 1] = d107Inr3.ToString();
                                            break;

                                        // Uses the same pattern as F107 with elements 62 and 63
                                        // writing into 64: 1000 and 250 give '750'.
                                        case "F4_62":
                                            //*************  Calculation value Target_Quantity and inv_quality then Remanning Balance
                                            int clnTq = 0;
                                            int clnqty = 0;
                                            int clnrem = 0;
                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                if (SoftIdMatrix[j] == "62")
                                                {
                                                    clnTq = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "63")
                                                {
                                                    clnqty = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "64")
                                                {
                                                    clnrem = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                            }
                                            string str62TQ = dtData.Rows[i][clnTq - 1].ToString();
                                            string str62Qty = dtData.Rows[i][clnqty - 1].ToString();
                                            if (string.IsNullOrEmpty(str62TQ))
                                            {
                                                str62TQ = "0";
                                            }
                                            if (string.IsNullOrEmpty(str62Qty))
                                            {
                                                str62Qty = "0";
                                            }
                                            decimal d62RB = Convert.ToDecimal(str62TQ) - Convert.ToDecimal(str62Qty);
                                            dtData.Rows[i][clnrem - 1] = d62RB.ToString();
                                            break;

                                        // Writes the sum of elements 18, 19 and 20 into element
                                        // 21: 9, 0 and 9 give '18'.
                                        case "F41":
                                            //*************  Calculation value csgst + igst + csgst then expese level
                                            int cln41CGST = 0;
                                            int cln41GST = 0;
                                            int cln41SGST = 0;
                                            int cln41EXPLEVEL = 0;
                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                if (SoftIdMatrix[j] == "18")
                                                {
                                                    cln41CGST = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "19")
                                                {
                                                    cln41GST = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "20")
                                                {
                                                    cln41SGST = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "21")
                                                {
                                                    cln41EXPLEVEL = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                            }
                                            string f41CGST = dtData.Rows[i][cln41CGST - 1].ToString();
                                            string f41GST = dtData.Rows[i][cln41GST - 1].ToString();
                                            string f41SGST = dtData.Rows[i][cln41SGST - 1].ToString();
                                            if (string.IsNullOrEmpty(f41CGST))
                                            {
                                                f41CGST = "0";
                                            }
                                            if (string.IsNullOrEmpty(f41GST))
                                            {
                                                f41GST = "0";
                                            }
                                            if (string.IsNullOrEmpty(f41SGST))
                                            {
                                                f41SGST = "0";
                                            }
                                            decimal dF41exp = Convert.ToDecimal(f41CGST) + Convert.ToDecimal(f41GST) + Convert.ToDecimal(f41SGST);
                                            dtData.Rows[i][cln41EXPLEVEL - 1] = dF41exp.ToString();
                                            break;

                                        // Works like F41, summing elements 29, 30 and 31 into
                                        // element 32.
                                        case "F52":
                                            //*************  Calculation value csgst + igst + csgst then expese level
                                            int cln29CGST = 0;
                                            int cln29GST = 0;
                                            int cln29SGST = 0;
                                            int cln29EXPLEVEL = 0;
                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                if (SoftIdMatrix[j] == "29")
                                                {
                                                    cln29CGST = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "30")
                                                {
                                                    cln29GST = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "31")
                                                {
                                                    cln29SGST = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "32")
                                                {
                                                    cln29EXPLEVEL = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                            }
                                            string f29CGST = dtData.Rows[i][cln29CGST - 1].ToString();
                                            string f29GST = dtData.Rows[i][cln29GST - 1].ToString();
                                            string f29SGST = dtData.Rows[i][cln29SGST - 1].ToString();
                                            if (string.IsNullOrEmpty(f29CGST))
                                            {
                                                f29CGST = "0";
                                            }
                                            if (string.IsNullOrEmpty(f29GST))
                                            {
                                                f29GST = "0";
                                            }
                                            if (string.IsNullOrEmpty(f29SGST))
                                            {
                                                f29SGST = "0";
                                            }
                                            decimal dF29exp = Convert.ToDecimal(f29CGST) + Convert.ToDecimal(f29GST) + Convert.ToDecimal(f29SGST);
                                            dtData.Rows[i][cln29EXPLEVEL - 1] = dF29exp.ToString();
                                            break;
                                        // Decides per row whether the IGST columns or the CGST and
                                        // SGST columns may hold amounts, checking the supplier
                                        // GSTIN and filling the state cell on the way.
                                        case "F11_7":
                                            //Check GST no. 
                                            //Get State Name.

                                            int clnF11_8 = 0;
                                            int clnF11_7 = 0;
                                            int cln11_16 = 0;
                                            int cln11_17 = 0;
                                            int cln11_18 = 0;
                                            int cln11_50 = 0;

                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                if (SoftIdMatrix[j] == "7")
                                                {
                                                    clnF11_7 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "8")
                                                {
                                                    clnF11_8 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "16")
                                                {
                                                    cln11_16 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "17")
                                                {
                                                    cln11_17 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "18")
                                                {
                                                    cln11_18 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "50")
                                                {
                                                    cln11_50 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                            }
                                            // Reads the supplier GSTIN (element 7), the state cell
                                            // (element 8) and the recipient type (element 50). The
                                            // row starts as IGST.
                                            string gstSupp = dtData.Rows[i][clnF11_7 - 1].ToString().Trim();
                                            string gstRec = dtData.Rows[i][clnF11_8 - 1].ToString().Trim();
                                            string recType = dtData.Rows[i][cln11_50 - 1].ToString().Trim();
                                            string ssgstStatus = "igst";
                                            // Unless the header's EcomGstNo is 'NO' and the type
                                            // is 'NON SEZ' (in any case), the row stays IGST and
                                            // no GSTIN check is made.
                                            if (EcomGstNo.ToUpper() != "NO" || recType.ToUpper() != "NON SEZ")
                                            {
                                                ssgstStatus = "igst";
                                            }
                                            else if (gstSupp.Trim() != "")
                                            {  
                                                // A filled GSTIN is rejected when it equals the
                                                // form's own GSTIN or fails the pattern and length
                                                // test.
                                                if (gstinNo != "" && gstSupp == gstinNo)
                                                {
                                                    inserterror(SheetNo, "Job Worker's GSTIN(" + gstSupp + ") Can Not Be Same as Manufacturer's GSTIN...!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (!regexpGSTIN.IsMatch(gstSupp) || gstSupp.Length != 15)
                                                {
                                                    inserterror(SheetNo, " Invalid GSTIN " + gstSupp + " .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else
                                                {
                                                    // A valid GSTIN whose first two digits equal error
                                                    // makes the row SGST. With own prefix 27, a supplier
                                                    // GSTIN starting 27 gives SGST and one starting 29
                                                    // stays IGST.
                                                    if (gstSupp.Substring(0, 2) == error)
                                                    {
                                                        ssgstStatus = "sgst";
                                                    }
                                                    if (dtData.Rows[i][clnF11_8 - 1].ToString() == "")
                                                    {
                                                        string sSuppState = gstSupp.Substring(0, 2);
                                                        // When the state cell is empty it is filled from the
                                                        // GSTIN prefix through statedict. Prefixes 00 and
                                                        // 28, and those above 37 other than 97, are reported
                                                        // instead, which also keeps statedict from looking
                                                        // up a missing key. A prefix 27 fills
                                                        // '27-Maharashtra'.
                                                        if (sSuppState == "28" || sSuppState == "00" || (Convert.ToInt32(sSuppState) > 37 && sSuppState != "97"))
                                                        {
                                                            inserterror(SheetNo, " Invalid GSTIN " + gstSupp + " .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                        }
                                                        else
                                                        {
                                                            dtData.Rows[i][clnF11_8 - 1] = statedict(sSuppState);
                                                        }
                                                    }
                                                }
                                            }
                                            else if (gstRec.Trim() != "")
                                            {
                                                // With no GSTIN, the first two characters of the
                                                // state cell decide SGST; a state cell shorter than
                                                // two characters makes Substring throw.
                                                if (gstRec.Substring(0, 2) == error)
                                                {
                                                    ssgstStatus = "sgst";
                                                }
                                            }
                                            else
                                            {
                                                // With neither a GSTIN nor a state, a message asks
                                                // for one. The row stays IGST for the step below.
                                                inserterror(SheetNo, " fill GSTIN/State code .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                            }

                                            //--- for setting enable disable  cgst and sgst and igst
                                            if (ssgstStatus == "igst")
                                            {
                                                string cgstStatus = "", sgstStatus = "";
                                                cgstStatus = dtData.Rows[i][cln11_17 - 1].ToString();
                                                sgstStatus = dtData.Rows[i][cln11_18 - 1].ToString();
                                                if ((cgstStatus != "" && cgstStatus !="0") || (sgstStatus != "" && sgstStatus != "0"))
                                                {
                                                    inserterror(SheetNo, " CGST and SGST Not Apply.Please Fill IGST", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                dtData.Rows[i][cln11_17 - 1] = "0";
                                                dtData.Rows[i][cln11_18 - 1] = "0";                                               
                                            }
                                            else
                                            {
                                                string igstStatus = "";
                                                igstStatus = dtData.Rows[i][cln11_16 - 1].ToString();
                                                if (igstStatus != "" && igstStatus != "0")
                                                {
                                                    inserterror(SheetNo, " IGST Not Apply.Please Fill CGST and SGST", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                dtData.Rows[i][cln11_16 - 1] = "0";                                               
                                            }

                                            break;
                                        case "F11_23":
                                            //Apply Setting Based On Challan type 
                                            int cln11_26 = 0;
                                            int cln11_27 = 0;
                                            int cln11_28 = 0;
                                            int cln11_29 = 0;
                                            int cln11_30 = 0;
                                            int cln11_31 = 0;

                                            int cln11_23 = 0;

                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                if (SoftIdMatrix[j] == "26")
                                                {
                                                    cln11_26 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "27")
                                                {
                                                    cln11_27 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "28")
                                                {
                                                    cln11_28 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "29")
                                                {
                                                    cln11_29 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "30")
                                                {
                                                    cln11_30 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "31")
                                                {
                                                    cln11_31 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == "23")
                                                {
                                                    cln11_23 = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                            }
                                            // An empty challan type becomes '0', which matches
                                            // none of the texts below and so changes nothing.
                                            string challanType = dtData.Rows[i][cln11_23 - 1].ToString();
                                            if (string.IsNullOrEmpty(challanType))
                                            {
                                                challanType = "0";
                                            }

                                            // Clears columns according to the challan type,
                                            // compared in upper case. 'GOODS RECEIVED BACK FROM
                                            // JW' empties elements 26 to 31, 'GOODS SENT OUT TO
                                            // ANOTHER JW' empties 30 and 31, and 'GOODS SUPPLIED
                                            // FROM JW' empties 26 to 29.
                                            if (challanType.ToUpper() == "GOODS RECEIVED BACK FROM JW")
                                            {
                                                dtData.Rows[i][cln11_26 - 1] = "";
                                                dtData.Rows[i][cln11_27 - 1] = "";
                                                dtData.Rows[i][cln11_28 - 1] = "";
                                                dtData.Rows[i][cln11_29 - 1] = "";
                                                dtData.Rows[i][cln11_30 - 1] = "";
                                                dtData.Rows[i][cln11_31 - 1] = "";
                                            }
                                            if (challanType.ToUpper() == "GOODS SENT OUT TO ANOTHER JW")
                                            {
                                                dtData.Rows[i][cln11_30 - 1] = "";
                                                dtData.Rows[i][cln11_31 - 1] = "";
                                            }
                                            if (challanType.ToUpper() == "GOODS SUPPLIED FROM JW")
                                            {
                                                dtData.Rows[i][cln11_26 - 1] = "";
                                                dtData.Rows[i][cln11_27 - 1] = "";
                                                dtData.Rows[i][cln11_28 - 1] = "";
                                                dtData.Rows[i][cln11_29 - 1] = "";
                                            }
                                            break;
                                        // The second argument names the state element to fill. The
                                        // cell's own text is the GSTIN being checked.
                                        case "funGSTNtostatecode":
                                            string s = strEvent[ie].ToString();
                                            s = s.Substring(s.IndexOf("(") + 1, s.IndexOf(")") - (s.IndexOf("(") + 1));
                                            s = s.Replace("'", "");
                                            s = s.Replace("\"", "");
                                            s = s.Replace("ID_", "");
                                            string[] paraArrstate = s.Split(',');
                                            int fid = 0;
                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                if (SoftIdMatrix[j] == paraArrstate[1].Trim())
                                                {
                                                    fid = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                            }

                                            // The GSTIN is rejected when it equals the form's own
                                            // GSTIN or fails the pattern and length test.
                                            if (Tmpvalue != "" && Tmpvalue == gstinNo)
                                            {
                                                inserterror(SheetNo, "Job Worker's GSTIN(" + Tmpvalue + ") Can Not Be Same as Manufacturer's GSTIN...!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                            }
                                            else if (!regexpGSTIN.IsMatch(Tmpvalue) || Tmpvalue.Length != 15)
                                            {
                                                inserterror(SheetNo, " Invalid GSTIN (" + RowHeading[0]["DataType"].ToString() + ") .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                            }
                                            else
                                            {
                                                string sStateName = Tmpvalue.Substring(0, 2);
                                                // Prefixes 00, 28, 38 to 96 and anything above 97
                                                // are rejected. Otherwise an empty state cell gets
                                                // statedict's text, so prefix '97' gives '97-Other
                                                // Territory', and a filled state cell is kept.
                                                if (sStateName == "28" || sStateName == "00" || (Convert.ToInt32(sStateName) < 97 && Convert.ToInt32(sStateName) > 37 || Convert.ToInt32(sStateName) > 97))
                                                {
                                                    inserterror(SheetNo, " Invalid GSTIN (" + RowHeading[0]["DataType"].ToString() + ") .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);

                                                }
                                                else if (dtData.Rows[i][fid - 1].ToString() == "")
                                                {
                                                    dtData.Rows[i][fid - 1] = statedict(sStateName.ToString());
                                                }
                                            }
                                            break;
                                        case "funSpecialsymbolNotAllow":
                                            // '&' is replaced by 'and' and written back before the
                                            // test, so 'A&B Traders' is stored and checked as
                                            // 'AandB Traders'. Later events and the list check
                                            // also see the replaced text.
                                            Tmpvalue = Tmpvalue.Replace("&", "and");
                                            dtData.Rows[i][iCol - 1] = Tmpvalue;
                                            if (!regexpNoSpecialsymbol.IsMatch(Tmpvalue))
                                            {
                                                inserterror(SheetNo, "Invalid " + Tmpvalue.ToString(), RowHeading[0]["ElementLabel"].ToString() + "!  Special Symbols Not Allow", i + RowStart);
                                            }
                                            break;
                                        // Only the pattern is tested here, not the length.
                                        case "funCheckGstin":
                                            //*********************    *Check GSTIN Valid *************
                                            if (!regexpGSTIN.IsMatch(Tmpvalue))
                                            {
                                                inserterror(SheetNo, " Invalid GSTIN (" + RowHeading[0]["DataType"].ToString() + ") Only .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                            }
                                            break;
                                        case "funCheckInv_DocNo":
                                            // Document numbers may hold only letters, digits, '/'
                                            // and '-'. A space fails the test.
                                            if (!regexpDocNo.IsMatch(Tmpvalue))
                                            {
                                                inserterror(SheetNo, "Invalid " + Tmpvalue.ToString() + ". Special Character or Space not allowed.", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                            }
                                            break;
                                        case "funOnlyChar":
                                            if (!regexpstring.IsMatch(Tmpvalue))
                                            {
                                                inserterror(SheetNo, "Alphabet Only .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                            }
                                            break;
                                        case "funOnlyNumber":
                                            // Uses regexint, which accepts any text containing a
                                            // digit.
                                            if (!regexint.IsMatch(Tmpvalue))
                                            {
                                                inserterror(SheetNo, "numeric Only .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                            }
                                            break;
                                        case "funOnlyPercent":

                                            // A '%' is removed, and the cleaned text is written
                                            // back and used from then on.
                                            if (dtData.Rows[i][iCol - 1].ToString().Trim().Contains("%"))
                                            {
                                                dtData.Rows[i][iCol - 1] = Tmpvalue = dtData.Rows[i][iCol - 1].ToString().Trim().Replace("%", "");
                                            }
                                            // A decimal value above 100 is reported, so '105%'
                                            // becomes '105' with a message while '100' passes.
                                            // Non-numeric text is not reported by this event.
                                            if (regexdecimal.IsMatch(Tmpvalue) && Convert.ToDecimal(Tmpvalue) > 100)
                                            {
                                                inserterror(SheetNo, " " + RowHeading[0]["ElementLabel"].ToString() + " less then 100 .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                            }
                                            break;

                                        // The arguments are a controlling element, a dependent
                                        // element and a trigger word.
                                        case "check_EnableFild":
                                            string pa = strEvent[ie].ToString();
                                            pa = pa.Substring(pa.IndexOf("(") + 1, pa.IndexOf(")") - (pa.IndexOf("(") + 1));
                                            pa = pa.Replace("'", "");
                                            pa = pa.Replace("\"", "");
                                            pa = pa.Replace("ID_", "");
                                            string[] paraArr = pa.Split(',');
                                            int cln1d = 0;
                                            int cln2d = 0;

                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                if (SoftIdMatrix[j] == paraArr[0].Trim())
                                                {
                                                    cln1d = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                                if (SoftIdMatrix[j] == paraArr[1].Trim())
                                                {
                                                    cln2d = Convert.ToInt32(Tmpexecol[j]);
                                                }
                                            }
                                            string strval1d = dtData.Rows[i][cln1d - 1].ToString();
                                            // Only when the trigger is 'NO' and the controlling
                                            // cell is 'NO' (in any case) must the dependent cell
                                            // be empty or '0'. Otherwise a message is recorded. In
                                            // that case the dependent cell is set to '0' either
                                            // way.
                                            if (paraArr[2].Trim().ToUpper() == "NO" && strval1d.ToUpper() == "NO")
                                            {
                                                if (dtData.Rows[i][cln2d - 1].ToString() != "0" && dtData.Rows[i][cln2d - 1].ToString() != "")
                                                {
                                                    DataRow[] CmpRow1 = dsHeading.Tables[0].Select("id in (" + SoftIdMatrix[cln2d - 1] + ")");
                                                    string strmesg = " If Value of " + RowHeading[0]["ElementLabel"].ToString() + " is No then value of " + CmpRow1[0]["ElementLabel"].ToString() + " should be 0.";
                                                    inserterror(SheetNo, strmesg, RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }

                                                dtData.Rows[i][cln2d - 1] = "0";
                                            }
                                            break;

                                        // The ids name the columns that together form a key.
                                        case "funCheckDuplicate":
                                            string funCheckD = strEvent[ie].ToString();
                                            funCheckD = funCheckD.Substring(funCheckD.IndexOf("(") + 1, funCheckD.IndexOf(")") - (funCheckD.IndexOf("(") + 1));
                                            funCheckD = funCheckD.Replace("'", "");
                                            funCheckD = funCheckD.Replace("\"", "");
                                            funCheckD = funCheckD.Replace("ID_", "");
                                            string[] funCheckDuplicates = funCheckD.Split(',');
                                            string strCol = "";
                                            // The nested loop keeps SoftIdMap order, not the order
                                            // of the ids in the event, when collecting the key
                                            // columns.
                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                for (int k = 0; k < funCheckDuplicates.Length; k++)
                                                {
                                                    if (SoftIdMatrix[j] == funCheckDuplicates[k].Trim())
                                                    {
                                                        if (strCol == "")
                                                        {
                                                            strCol = Tmpexecol[j].ToString();
                                                        }
                                                        else
                                                        {
                                                            strCol = strCol + "," + Tmpexecol[j].ToString();
                                                        }
                                                    }
                                                }
                                            }
                                            if (strCol.Trim() != "")
                                            {
                                                string[] SCOL = strCol.Split(',');
                                                string sFilter = "";
                                                // Builds a filter of the form ColA='x' And ColB='y'
                                                // from this row's values, using the table's own
                                                // column names.
                                                for (int j = 0; j < SCOL.Length; j++)
                                                {
                                                    int iscol = Convert.ToInt32(SCOL[j]) - 1;
                                                    string collnm = dtData.Columns[iscol].ColumnName;
                                                    string collval = dtData.Rows[i][iscol].ToString().Replace("'", "''");
                                                    // Values are placed inside single quotes in the
                                                    // filter, with any quote in a value doubled.
                                                    sFilter = sFilter == "" ? collnm + "='" + collval + "'" : sFilter + " And " + collnm + "='" + collval + "'";
                                                }
                                                if (sFilter.Trim() != "")
                                                {
                                                    // Runs the filter over the whole sheet table. More
                                                    // than one match, counting the row itself, means a
                                                    // duplicate, so every row of a duplicate group gets
                                                    // its own message.
                                                    DataRow[] ss = dtData.Select(sFilter);
                                                    // A one-column key gets a short message. A
                                                    // combination lists the labels of all heading rows
                                                    // named in the event.
                                                    if (ss.Length > 1 && SCOL.Length == 1)
                                                    {
                                                        inserterror(SheetNo, " Duplicate " + RowHeading[0]["ElementLabel"].ToString() + " is not allowed.", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                    }
                                                    else if (ss.Length > 1)
                                                    {
                                                        DataRow[] CmpRow = dsHeading.Tables[0].Select("id in (" + funCheckD + ")");
                                                        string strmesg = "Duplicate combination of " + CmpRow[0]["ElementLabel"].ToString();
                                                        for (int j = 1; j < CmpRow.Length; j++)
                                                        {
                                                            strmesg = strmesg + ",  " + CmpRow[j]["ElementLabel"].ToString();
                                                        }
                                                        strmesg += "  is not allowed.";
                                                        inserterror(SheetNo, " Duplicate " + strmesg, RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                    }
                                                }
                                            }
                                            break;

                                        // The arguments are a minimum, a maximum, a type and a
                                        // message, with quotes removed. With '0,100,decimal,Out of
                                        // range', a value of 150 records 'Out of range'. Only the
                                        // type 'decimal' is checked, and a non-numeric value then
                                        // makes Convert.ToDecimal throw.
                                        case "F_Betweenvalid":
                                            string fvalid = strEvent[ie].ToString();
                                            fvalid = fvalid.Substring(fvalid.IndexOf("(") + 1, fvalid.IndexOf(")") - (fvalid.IndexOf("(") + 1));
                                            fvalid = fvalid.Replace("'", "");
                                            string[] funvalid = fvalid.Split(',');

                                            if (funvalid[2] == "decimal" && (Convert.ToDecimal(funvalid[0]) > Convert.ToDecimal(Tmpvalue) || Convert.ToDecimal(funvalid[1]) < Convert.ToDecimal(Tmpvalue)))
                                            {
                                                inserterror(SheetNo, funvalid[3], RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                            }
                                            break;
                                        // Takes five ids: the supplier GSTIN, the supply type, two
                                        // columns cleared for some rows, and a fifth column. Ids
                                        // are compared without trimming, so a space after a comma
                                        // prevents a match.
                                        case "F8_8":
                                            int isin = 0, ib = 0;
                                            int icn = 0, isrc = 0;
                                            int iLut = 0;


                                            string strFCol = strEvent[ie].ToString();
                                            strFCol = strFCol.Substring(strFCol.IndexOf("(") + 1, strFCol.IndexOf(")") - (strFCol.IndexOf("(") + 1));
                                            strFCol = strFCol.Replace("'", "");
                                            strFCol = strFCol.Replace("ID_", "");
                                            string[] strFarr = strFCol.Split(',');

                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                if (SoftIdMatrix[j] == strFarr[0]) { isin = Convert.ToInt32(Tmpexecol[j]); }
                                                if (SoftIdMatrix[j] == strFarr[1]) { ib = Convert.ToInt32(Tmpexecol[j]); }
                                                if (SoftIdMatrix[j] == strFarr[2]) { icn = Convert.ToInt32(Tmpexecol[j]); }
                                                if (SoftIdMatrix[j] == strFarr[3]) { isrc = Convert.ToInt32(Tmpexecol[j]); }
                                                if (SoftIdMatrix[j] == strFarr[4]) { iLut = Convert.ToInt32(Tmpexecol[j]); }
                                            }

                                            // An empty GSTIN becomes '0', which skips the GSTIN
                                            // branch below.
                                            string strisin = dtData.Rows[i][isin - 1].ToString();
                                            string strb = dtData.Rows[i][ib - 1].ToString();
                                            if (string.IsNullOrEmpty(strisin))
                                            {
                                                strisin = "0";
                                            }
                                            if (string.IsNullOrEmpty(strb))
                                            {
                                                strb = "";
                                            }
                                            // When EcomGstNo is 'Y', the third and fourth columns
                                            // are cleared.
                                            if (EcomGstNo.ToUpper() == "Y")
                                            {
                                                dtData.Rows[i][icn - 1] = "";
                                                dtData.Rows[i][isrc - 1] = "";
                                            }
                                            else if (strisin != "0")
                                            {
                                                // Otherwise a filled GSTIN equal to the form's own,
                                                // or failing the pattern and length test, is
                                                // reported.
                                                if (gstinNo == strisin)
                                                {
                                                    inserterror(SheetNo, " The GSTIN number must not be same as Supplier GSTIN(" + RowHeading[0]["DataType"].ToString() + ") .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (!regexpGSTIN.IsMatch(strisin) || strisin.Length != 15)
                                                {
                                                    inserterror(SheetNo, " Invalid GSTIN (" + RowHeading[0]["DataType"].ToString() + ") Only .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (error == strisin.Substring(0, 2) && (strb == "" || strb.ToUpper() == "NON-SEZ"))
                                                {
                                                    dtData.Rows[i][iLut - 1] = "";
                                                }
                                                else
                                                {
                                                    dtData.Rows[i][icn - 1] = "";
                                                    dtData.Rows[i][isrc - 1] = "";
                                                }
                                            }
                                            break;
                                        // Splits the invoice date and refDt into day, month and
                                        // year on '/' after '-' becomes '/'. Then it compares the
                                        // year, the month and the day in turn.
                                        case "F8_10":
                                            //***************   Check Registration date with Invoice date
                                            string[] invDate = Tmpvalue.Replace('-', '/').Split('/');
                                            string[] inrDate = refDt.Split('/');
                                            try
                                            {
                                                // An invoice date later than refDt is reported; an
                                                // equal date passes. A conversion failure, such as a
                                                // month name or a missing part, is caught and
                                                // records nothing.
                                                if (Convert.ToInt32(invDate[2]) > Convert.ToInt32(inrDate[2]))
                                                {
                                                    inserterror(SheetNo, "Invoice Date must be 1 day prior to Date of Grant Of Registration !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (Convert.ToInt32(invDate[2]) == Convert.ToInt32(inrDate[2]) && Convert.ToInt32(invDate[1]) > Convert.ToInt32(inrDate[1]))
                                                {
                                                    inserterror(SheetNo, "Invoice Date must be 1 day prior to Date of Grant Of Registration !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (Convert.ToInt32(invDate[2]) == Convert.ToInt32(inrDate[2]) && Convert.ToInt32(invDate[1]) == Convert.ToInt32(inrDate[1]) && Convert.ToInt32(invDate[0]) > Convert.ToInt32(inrDate[0]))
                                                {
                                                    inserterror(SheetNo, "Invoice Date must be 1 day prior to Date of Grant Of Registration !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            break;
                                        // 'Capital Goods' is matched exactly, including case. It
                                        // is reported only when regDt, the header's second value,
                                        // is 'a' or 'b'.
                                        case "F8_11":
                                            //*******************   Capital Goods not Apply on Claim made under Section 18(1)(a) and 18(1)(b)
                                            if (Tmpvalue == "Capital Goods")
                                            {
                                                if (regDt == "a" || regDt == "b")
                                                {
                                                    inserterror(SheetNo, "Capital Goods not Apply on Claim made under Section 18(1)(a) and 18(1)(b)", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            break;
                                        // Takes five ids: the value, then IGST, CGST, SGST and
                                        // cess.
                                        case "F8_taxCheck":
                                            //***********    For Validate IRT,CRT,SRT,CSR should not  be more than basic amount 
                                            int ibasicAmt = 0;
                                            int iigstAmt = 0;
                                            int icgstAmt = 0;
                                            int isgstAmt = 0;
                                            int icessAmt = 0;


                                            string strFC = strEvent[ie].ToString();
                                            strFC = strFC.Substring(strFC.IndexOf("(") + 1, strFC.IndexOf(")") - (strFC.IndexOf("(") + 1));
                                            strFC = strFC.Replace("'", "");
                                            strFC = strFC.Replace("ID_", "");
                                            string[] strCarr = strFC.Split(',');

                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                if (SoftIdMatrix[j] == strCarr[0]) { ibasicAmt = Convert.ToInt32(Tmpexecol[j]); }
                                                if (SoftIdMatrix[j] == strCarr[1]) { iigstAmt = Convert.ToInt32(Tmpexecol[j]); }
                                                if (SoftIdMatrix[j] == strCarr[2]) { icgstAmt = Convert.ToInt32(Tmpexecol[j]); }
                                                if (SoftIdMatrix[j] == strCarr[3]) { isgstAmt = Convert.ToInt32(Tmpexecol[j]); }
                                                if (SoftIdMatrix[j] == strCarr[4]) { icessAmt = Convert.ToInt32(Tmpexecol[j]); }
                                            }
                                            string basicAmt = "0";
                                            // Each cell is stripped to digits, '-' and '.', and an
                                            // empty result counts as 0.
                                            basicAmt = Regex.Replace(dtData.Rows[i][ibasicAmt - 1].ToString(), regexDecimal, "");
                                            if (string.IsNullOrEmpty(basicAmt))
                                            {
                                                basicAmt = "0";
                                            }

                                            string igstAmt = "0";
                                            igstAmt = Regex.Replace(dtData.Rows[i][iigstAmt - 1].ToString(), regexDecimal, "");
                                            if (string.IsNullOrEmpty(igstAmt))
                                            {
                                                igstAmt = "0";
                                            }

                                            string cgstAmt = "0";
                                            cgstAmt = Regex.Replace(dtData.Rows[i][icgstAmt - 1].ToString(), regexDecimal, "");
                                            if (string.IsNullOrEmpty(cgstAmt))
                                            {
                                                cgstAmt = "0";
                                            }

                                            string sgstAmt = "0";
                                            sgstAmt = Regex.Replace(dtData.Rows[i][isgstAmt - 1].ToString(), regexDecimal, "");
                                            if (string.IsNullOrEmpty(sgstAmt))
                                            {
                                                sgstAmt = "0";
                                            }

                                            string cessAmt = "0";
                                            cessAmt = Regex.Replace(dtData.Rows[i][icessAmt - 1].ToString(), regexDecimal, "");
                                            if (string.IsNullOrEmpty(cessAmt))
                                            {
                                                cessAmt = "0";
                                            }

                                            // The value must be greater than the tax sum. A value
                                            // of 100 with taxes of 18 passes, while a value of 100
                                            // with taxes of 100 is reported because equality
                                            // counts.
                                            if (Convert.ToDecimal(basicAmt) <= (Convert.ToDecimal(igstAmt) + Convert.ToDecimal(cgstAmt) + Convert.ToDecimal(sgstAmt) + Convert.ToDecimal(cessAmt)))
                                            {
                                                inserterror(SheetNo, "Sum of Tax should not be greater than Value !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                            }

                                            break;
                                        // The first argument is a '#'-separated id list and the
                                        // second is the message. With '5#6#7,Fill only one', a row
                                        // with two of those cells filled records 'Fill only one'.
                                        // Ids are not trimmed.
                                        case "F10_onlyone":
                                            int cntone = 0;
                                            string strFCone = strEvent[ie].ToString();
                                            strFCone = strFCone.Substring(strFCone.IndexOf("(") + 1, strFCone.IndexOf(")") - (strFCone.IndexOf("(") + 1));
                                            strFCone = strFCone.Replace("'", "");
                                            strFCone = strFCone.Replace("ID_", "");
                                            string[] strFCarrone = strFCone.Split(',');
                                            string[] strarrone = strFCarrone[0].Split('#');
                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                for (int k = 0; k < strarrone.Length; k++)
                                                {
                                                    if ((SoftIdMatrix[j] == strarrone[k]) && dtData.Rows[i][Convert.ToInt32(Tmpexecol[j]) - 1].ToString() != "")
                                                    {
                                                        cntone++;
                                                    }
                                                }
                                            }
                                            if (cntone > 1)
                                            {
                                                inserterror(SheetNo, strFCarrone[1].ToString(), RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                            }
                                            break;
                                        // Takes five ids: the supplier GSTIN, a type column, two
                                        // columns cleared in some cases, and a fifth cleared in
                                        // others.
                                        case "F10_Grid":
                                            int SupGstin = 0;
                                            int cesstype = 0;
                                            int ecomGstin = 0;
                                            int sezRelated = 0;
                                            int nonSezRelated = 0;

                                            string strFCC = strEvent[ie].ToString();
                                            strFCC = strFCC.Substring(strFCC.IndexOf("(") + 1, strFCC.IndexOf(")") - (strFCC.IndexOf("(") + 1));
                                            strFCC = strFCC.Replace("'", "");
                                            strFCC = strFCC.Replace("ID_", "");
                                            string[] strarrC = strFCC.Split(',');

                                            for (int j = 0; j < SoftIdMatrix.Length; j++)
                                            {
                                                if (SoftIdMatrix[j] == strarrC[0]) { SupGstin = Convert.ToInt32(Tmpexecol[j]); }
                                                if (SoftIdMatrix[j] == strarrC[1]) { cesstype = Convert.ToInt32(Tmpexecol[j]); }
                                                if (SoftIdMatrix[j] == strarrC[2]) { ecomGstin = Convert.ToInt32(Tmpexecol[j]); }
                                                if (SoftIdMatrix[j] == strarrC[3]) { sezRelated = Convert.ToInt32(Tmpexecol[j]); }
                                                if (SoftIdMatrix[j] == strarrC[4]) { nonSezRelated = Convert.ToInt32(Tmpexecol[j]); }
                                            }
                                            string strSupGstin = dtData.Rows[i][SupGstin - 1].ToString();
                                            string strecomGstin = dtData.Rows[i][cesstype - 1].ToString();
                                            // An empty GSTIN is treated as '00' and is not
                                            // validated.
                                            if (string.IsNullOrEmpty(strSupGstin))
                                            {
                                                strSupGstin = "00";
                                            }
                                            if (string.IsNullOrEmpty(strecomGstin))
                                            {
                                                strecomGstin = "";
                                            }
                                            // A filled GSTIN is checked against the form's own
                                            // GSTIN and the pattern and length test.
                                            if (strSupGstin != "00")
                                            {
                                                if (gstinNo != "" && strSupGstin == gstinNo)
                                                {
                                                    inserterror(SheetNo, " The GSTIN number must not be same as Supplier GSTIN(" + RowHeading[0]["DataType"].ToString() + ") .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (!regexpGSTIN.IsMatch(strSupGstin) || strSupGstin.Length != 15)
                                                {
                                                    inserterror(SheetNo, " Invalid GSTIN (" + RowHeading[0]["DataType"].ToString() + ") Only .!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            // When EcomGstNo is 'Y', the third and fourth columns
                                            // are cleared.
                                            if (EcomGstNo.ToUpper() == "Y")
                                            {
                                                dtData.Rows[i][ecomGstin - 1] = "";
                                                dtData.Rows[i][sezRelated - 1] = "";
                                            }
                                            else
                                            {
                                                // Otherwise a prefix equal to error or '00', with
                                                // the type empty or exactly 'Non SEZ', clears the
                                                // fifth column. Any other row clears the third and
                                                // fourth. A filled GSTIN shorter than two characters
                                                // makes Substring throw.
                                                if ((error == strSupGstin.Substring(0, 2) || strSupGstin.Substring(0, 2) == "00") && (strecomGstin == "" || strecomGstin == "Non SEZ"))
                                                {
                                                    dtData.Rows[i][nonSezRelated - 1] = "";
                                                }
                                                else
                                                {
                                                    dtData.Rows[i][ecomGstin - 1] = "";
                                                    dtData.Rows[i][sezRelated - 1] = "";
                                                }
                                            }
                                            break;
                                        // Element 14 decides which rule applies. Dates are split
                                        // into day, month and year after '-' becomes '/', so this
                                        // needs the numeric dd-MM-yyyy text that the date check
                                        // writes; a month name makes Convert.ToInt32 throw.
                                        case "F10_16":
                                            string[] f16Date = Tmpvalue.Replace("-", "/").Split('/');
                                            int i16 = 0;
                                            for (int j1 = 0; j1 < SoftIdMatrix.Length; j1++)
                                            {
                                                if (SoftIdMatrix[j1] == "14")
                                                {
                                                    i16 = Convert.ToInt32(Tmpexecol[j1]);
                                                }
                                            }

                                            // When element 14 is empty, the invoice date may not
                                            // be before the fixed start literal and must be
                                            // strictly before refDt, so a same-day date is
                                            // reported.
                                            if (dtData.Rows[i][i16 - 1].ToString() == "")
                                            {
                                                string[] dteGstRg = "01/07/2017".Split('/');
                                                if (Convert.ToInt32(f16Date[2]) < Convert.ToInt32(dteGstRg[2]))
                                                {
                                                    inserterror(SheetNo, "Invoice date can not be prior to 1st July 2017 for supplier registered in GST. !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (Convert.ToInt32(f16Date[2]) == Convert.ToInt32(dteGstRg[2]) && Convert.ToInt32(f16Date[1]) < Convert.ToInt32(dteGstRg[1]))
                                                {
                                                    inserterror(SheetNo, "Invoice date can not be prior to 1st July 2017 for supplier registered in GST. !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (Convert.ToInt32(f16Date[2]) == Convert.ToInt32(dteGstRg[2]) && Convert.ToInt32(f16Date[1]) == Convert.ToInt32(dteGstRg[1]) && Convert.ToInt32(f16Date[0]) < Convert.ToInt32(dteGstRg[0]))
                                                {
                                                    inserterror(SheetNo, "Invoice date can not be prior to 1st July 2017 for supplier registered in GST. !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }

                                                // refDt is rewritten with '/' separators and keeps
                                                // that form for the rows that follow.
                                                refDt = refDt.Replace("-", "/");
                                                string[] inrDate1 = refDt.Split('/');
                                                if (Convert.ToInt32(f16Date[2]) > Convert.ToInt32(inrDate1[2]))
                                                {
                                                    inserterror(SheetNo, "Invoice Date must be 1 day prior to Date of Grant Of Registration !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (Convert.ToInt32(f16Date[2]) == Convert.ToInt32(inrDate1[2]) && Convert.ToInt32(f16Date[1]) > Convert.ToInt32(inrDate1[1]))
                                                {
                                                    inserterror(SheetNo, "Invoice Date must be 1 day prior to Date of Grant Of Registration !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (Convert.ToInt32(f16Date[2]) == Convert.ToInt32(inrDate1[2]) && Convert.ToInt32(f16Date[1]) == Convert.ToInt32(inrDate1[1]) && Convert.ToInt32(f16Date[0]) >= Convert.ToInt32(inrDate1[0]))
                                                {
                                                    inserterror(SheetNo, "Invoice Date must be 1 day prior to Date of Grant Of Registration !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            else
                                            {

                                                // When element 14 is filled, the invoice date must
                                                // be strictly before the fixed start literal.
                                                string[] dteGstRg = "01/07/2017".Split('/');
                                                if (Convert.ToInt32(f16Date[2]) > Convert.ToInt32(dteGstRg[2]))
                                                {
                                                    inserterror(SheetNo, "Invoice date should be prior to 1st July 2017 for CX or VAT supplier. !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (Convert.ToInt32(f16Date[2]) == Convert.ToInt32(dteGstRg[2]) && Convert.ToInt32(f16Date[1]) > Convert.ToInt32(dteGstRg[1]))
                                                {
                                                    inserterror(SheetNo, "Invoice date should be prior to 1st July 2017 for CX or VAT supplier. !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (Convert.ToInt32(f16Date[2]) == Convert.ToInt32(dteGstRg[2]) && Convert.ToInt32(f16Date[1]) == Convert.ToInt32(dteGstRg[1]) && Convert.ToInt32(f16Date[0]) >= Convert.ToInt32(dteGstRg[0]))
                                                {
                                                    inserterror(SheetNo, "Invoice date should be prior to 1st July 2017 for CX or VAT supplier. !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                            }
                                            break;
                                        case "setEnableDisable_ColorAndSave_RFDTypeOfOutward_337":
                                            int itype347 = 0;
                                            int igstin348 = 0;

                                            // For the value 'B2C-Small' (exact case), elements 347
                                            // and 348 are overwritten with 'B2COTH' and a fixed
                                            // date text. An element missing from SoftIdMap leaves
                                            // its column at 0, and the write throws.
                                            if (Tmpvalue == "B2C-Small")
                                            {
                                                for (int j = 0; j < SoftIdMatrix.Length; j++)
                                                {
                                                    if (SoftIdMatrix[j] == "347") { itype347 = Convert.ToInt32(Tmpexecol[j]); }
                                                    if (SoftIdMatrix[j] == "348") { igstin348 = Convert.ToInt32(Tmpexecol[j]); }
                                                }
                                                dtData.Rows[i][itype347 - 1] = "B2COTH";
                                                dtData.Rows[i][igstin348 - 1] = "01-Jul-2017";
                                            }
                                            break;
                                        // Takes two ids: an original challan date and a second
                                        // challan date.
                                        case "fn11_Challandate":
                                            string strF11ch = strEvent[ie].ToString();
                                            strF11ch = strF11ch.Substring(strF11ch.IndexOf("(") + 1, strF11ch.IndexOf(")") - (strF11ch.IndexOf("(") + 1));
                                            strF11ch = strF11ch.Replace("'", "");
                                            strF11ch = strF11ch.Replace("\"", "");
                                            strF11ch = strF11ch.Replace("ID_", "");
                                            string[] paraArrF11ch = strF11ch.Split(',');
                                            int icL11 = 0;
                                            int initilL12 = 0;
                                            for (int j1 = 0; j1 < SoftIdMatrix.Length; j1++)
                                            {
                                                if (SoftIdMatrix[j1] == paraArrF11ch[0].Trim())
                                                {
                                                    icL11 = Convert.ToInt32(Tmpexecol[j1]);
                                                }
                                                if (SoftIdMatrix[j1] == paraArrF11ch[1].Trim())
                                                {
                                                    initilL12 = Convert.ToInt32(Tmpexecol[j1]);
                                                }
                                            }
                                            string strf11dc = dtData.Rows[i][icL11 - 1].ToString();
                                            string strf12idc = dtData.Rows[i][initilL12 - 1].ToString();
                                            if (string.IsNullOrEmpty(Tmpvalue))
                                            {
                                                Tmpvalue = "0";
                                            }
                                            if (string.IsNullOrEmpty(strf11dc))
                                            {
                                                strf11dc = "0";
                                            }
                                            if (string.IsNullOrEmpty(strf12idc))
                                            {
                                                strf12idc = "0";
                                            }

                                            // A cell that parses to a date before the start
                                            // literal, or on or after refDt, is reported. A cell
                                            // that fails to parse stays at DateTime.MinValue and
                                            // so is reported as too early.
                                            if (Tmpvalue != "0")
                                            {
                                                DateTime fromDate;
                                                DateTime challanDate;
                                                DateTime refDate1;
                                                DateTime.TryParse("01/07/2017", out fromDate);
                                                DateTime.TryParse(refDt, out refDate1);
                                                DateTime.TryParse(Tmpvalue, out challanDate);

                                                DateTime f11chDate;
                                                DateTime f12inChDate;
                                                DateTime.TryParse(strf11dc, out f11chDate);
                                                DateTime.TryParse(strf12idc, out f12inChDate);

                                                if (challanDate.CompareTo(fromDate) == -1)
                                                {
                                                    inserterror(SheetNo, "Date can not be prior to '01-07-2017 !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                else if (challanDate.CompareTo(refDate1) != -1)
                                                {
                                                    inserterror(SheetNo, "Date can not be after last date of filing quarter. !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                }
                                                // When both other dates are present, a second date
                                                // earlier than the first is reported.
                                                if (strf11dc != "0" && strf12idc != "0")
                                                {
                                                    DateTime.TryParse(strf11dc, out f11chDate);
                                                    DateTime.TryParse(strf12idc, out f12inChDate);
                                                    if (f12inChDate.CompareTo(f11chDate) == -1)
                                                    {
                                                        inserterror(SheetNo, "challan Date can not be before origial challan date. !", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                                    }
                                                }

                                            }
                                            break;
                                    }
                                }
                            }
                            // For list controls, ENum holds 'text^value' pairs joined by '~',
                            // which are turned into XML rows. 'Yes^Y~No^N' gives text Yes with
                            // value Y and text No with value N.
                            if (RowHeading[0]["CtrlType"].ToString() == "list")
                            {
                                Tmpvalue = Tmpvalue.Trim();
                                if (RowHeading[0]["ENum"].ToString().Trim() != "")
                                {
                                    string strse = "";
                                    if (FormId == 13){
                                        // Ampersands, '>' and line breaks are removed first so the
                                        // XML parses. FormId 13 also removes spaces.
                                        strse = "<NewDataSet><Table><text>" + RowHeading[0]["ENum"].ToString().Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("&", "").Replace(">", "").Replace("~", "</value></Table><Table><text>").Replace("^", "</text><value>") + "</value></Table></NewDataSet>";
                                    }
                                    else{
                                        strse = "<NewDataSet><Table><text>" + RowHeading[0]["ENum"].ToString().Replace("\r", "").Replace("\n", "").Replace("&", "").Replace(">", "").Replace("~", "</value></Table><Table><text>").Replace("^", "</text><value>") + "</value></Table></NewDataSet>";
                                    }
                                    StringReader sr = new StringReader(strse);

                                    DataSet ds = new DataSet();
                                    ds.ReadXml(sr);
                                    // CaseSensitive false, together with ToUpper on the cell,
                                    // makes matching case-insensitive.
                                    ds.Tables[0].CaseSensitive = false;   
                                    // No match records '<label> not matched.'. The FormId 13
                                    // filter strips spaces from the cell, as it did from the list.
                                    if (FormId == 13 &&  ds.Tables[0].Select("text='" + Tmpvalue.ToUpper().Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("&", "").Replace(">", "").Replace("'", "''") + "'").Length == 0)
                                    {
                                        string strmesg = RowHeading[0]["ElementLabel"].ToString() +  " not matched.";
                                        inserterror(SheetNo, strmesg, RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                    }
                                    else if (FormId != 13 && ds.Tables[0].Select("text='" + Tmpvalue.ToUpper().Replace("\r", "").Replace("\n", "").Replace("&", "").Replace(">", "").Replace("'", "''") + "'").Length == 0)
                                    {
                                        string strmesg = RowHeading[0]["ElementLabel"].ToString() +  " not matched.";
                                        inserterror(SheetNo, strmesg, RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                    }
                                    else if (FormId == 13)
                                    {
                                        // On a match FormId 13 keeps the text with ' - ' collapsed
                                        // to '-'. Other forms store the matched value instead.
                                        dtData.Rows[i][iCol - 1] = Tmpvalue.Replace(" - ", "-");
                                    }
                                    else
                                    {
                                        dtData.Rows[i][iCol - 1] = ds.Tables[0].Select("text='" + Tmpvalue.ToUpper().Replace("\r", "").Replace("\n", "").Replace("&", "").Replace(">", "").Replace("'", "''") + "'")[0]["value"].ToString();
                                    }
                                }
                            }
                        }
                        else if (RowHeading[0]["mandatory"].ToString() == "1")
                        {
                            // Empty mandatory cells of decimal or numeric type become '0' rather
                            // than producing an error.
                            if (RowHeading[0]["DataType"].ToString() == "decimal" || RowHeading[0]["DataType"].ToString() == "numeric")
                            {
                                dtData.Rows[i][iCol - 1] = "0";
                            }
                            else
                            {
                                // For FormId 11, elements 26 to 31 depend on the challan type
                                // (element 23). Elements 26 to 29 are required only for 'GOODS
                                // SENT OUT TO ANOTHER JW', and 30 to 31 only for 'GOODS SUPPLIED
                                // FROM JW'.
                                if (FormId == 11)
                                {
                                    if(RowHeading[0]["ElementName"].ToString() == "ID_26" || RowHeading[0]["ElementName"].ToString() == "ID_27" || RowHeading[0]["ElementName"].ToString() == "ID_28" || RowHeading[0]["ElementName"].ToString() == "ID_29" || RowHeading[0]["ElementName"].ToString() == "ID_30" || RowHeading[0]["ElementName"].ToString() == "ID_31")
                                    {
                                        int cln11_23 = 0;

                                        for (int j = 0; j < SoftIdMatrix.Length; j++)
                                        {
                                            if (SoftIdMatrix[j] == "23")
                                            {
                                                cln11_23 = Convert.ToInt32(Tmpexecol[j]);
                                                break;
                                            }
                                        }
                                        string challanType = dtData.Rows[i][cln11_23 - 1].ToString();
                                        if (string.IsNullOrEmpty(challanType))
                                        {
                                            challanType = "0";
                                        }
                                        if (challanType.ToUpper() == "GOODS SENT OUT TO ANOTHER JW")
                                        {
                                            if (RowHeading[0]["ElementName"].ToString() == "ID_26" || RowHeading[0]["ElementName"].ToString() == "ID_27" || RowHeading[0]["ElementName"].ToString() == "ID_28" || RowHeading[0]["ElementName"].ToString() == "ID_29")
                                            {
                                                inserterror(SheetNo, "Fill mandatory field.!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);

                                            }
                                        }
                                        if (challanType.ToUpper() == "GOODS SUPPLIED FROM JW" && (RowHeading[0]["ElementName"].ToString() == "ID_30" || RowHeading[0]["ElementName"].ToString() == "ID_31"))
                                        {                                           
                                            inserterror(SheetNo, "Fill mandatory field.!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);                                           
                                        }
                                        // continue moves to the next row, skipping the general
                                        // mandatory message.
                                        continue;
                                    }                                   

                                }
                                // Element 8 may be left empty when element 7 has a GSTIN. Its
                                // first two characters are then copied in, so a GSTIN starting 27
                                // gives '27'. When both are empty, the row is reported.
                                if (FormId == 11 && RowHeading[0]["ElementName"].ToString() == "ID_8")
                                {
                                    int ic7 = 0;
                                    int ic8 = 0;
                                    for (int j = 0; j < SoftIdMatrix.Length; j++)
                                    {
                                        if (SoftIdMatrix[j] == "7")
                                        {
                                            ic7 = Convert.ToInt32(Tmpexecol[j]);
                                        }
                                        if (SoftIdMatrix[j] == "8")
                                        {
                                            ic8 = Convert.ToInt32(Tmpexecol[j]);
                                        }
                                    }
                                    string Current11_7 = dtData.Rows[i][ic7 - 1].ToString();
                                    string Current11_8 = dtData.Rows[i][ic8 - 1].ToString();
                                    if (string.IsNullOrEmpty(Current11_7))
                                    {
                                        Current11_7 = "0";
                                    }
                                    if (string.IsNullOrEmpty(Current11_8))
                                    {
                                        Current11_8 = "0";
                                    }
                                    if (Current11_7 == "0" && Current11_8 == "0")
                                    {
                                        inserterror(SheetNo, "Fill mandatory field.!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                    }
                                    else if (Current11_8 == "0")
                                    {
                                        dtData.Rows[i][ic8 - 1] = Current11_7.Substring(0, 2);
                                    }
                                }
                                else if (FormId == 11 && RowHeading[0]["ElementName"].ToString() == "ID_22")
                                {
                                    int ic21 = 0;
                                    int ic22 = 0;
                                    for (int j = 0; j < SoftIdMatrix.Length; j++)
                                    {
                                        if (SoftIdMatrix[j] == "21")
                                        {
                                            ic21 = Convert.ToInt32(Tmpexecol[j]);
                                        }
                                        if (SoftIdMatrix[j] == "22")
                                        {
                                            ic22 = Convert.ToInt32(Tmpexecol[j]);
                                        }
                                    }
                                    string Current11_21 = dtData.Rows[i][ic21 - 1].ToString();
                                    string Current11_22 = dtData.Rows[i][ic22 - 1].ToString();
                                    if (string.IsNullOrEmpty(Current11_21))
                                    {
                                        Current11_21 = "0";
                                    }
                                    if (string.IsNullOrEmpty(Current11_22))
                                    {
                                        Current11_22 = "0";
                                    }
                                    if (Current11_21 == "0" && Current11_22 == "0")
                                    {
                                        inserterror(SheetNo, "Fill mandatory field.!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                    }
                                    else if (Current11_22 == "0")
                                    {
                                        dtData.Rows[i][ic22 - 1] = Current11_21.Substring(0, 2);
                                    }
                                }
                                else
                                {
                                    // Every other empty mandatory cell is reported.
                                    inserterror(SheetNo, "Fill mandatory field.!", RowHeading[0]["ElementLabel"].ToString(), i + RowStart);
                                }
                            }
                        }
                    }
                }
            }         
            // Rows are written only when tblError is empty. Since the table is never cleared, an
            // earlier failed call on the same instance also blocks this one.
            if (tblError.Rows.Count == 0)
            {
                // Seven columns are added after the sheet columns, which keeps Column1 onward at
                // the start for the mapping below.
                dtData.Columns.AddRange(new DataColumn[] { new DataColumn("CodeNo"), new DataColumn("year", typeof(int)), new DataColumn("FormId", typeof(int)), new DataColumn("SrNo", typeof(int))
                                        , new DataColumn("PeriodId", typeof(int)), new DataColumn("PeriodType", typeof(int)), new DataColumn("ParentId", typeof(int)) });

                dtData.AcceptChanges();
                // Constant expressions give every row the call's identifiers. CodeNo is wrapped in
                // quotes to form a string literal, and the other values must be integers.
                dtData.Columns["CodeNo"].Expression = "'" + codeNo.ToString()+"'";
                dtData.Columns["year"].Expression = year.ToString();
                dtData.Columns["FormId"].Expression = FormId.ToString();
                dtData.Columns["SrNo"].Expression = SrNo.ToString();
                dtData.Columns["PeriodId"].Expression = PeriodId.ToString();
                dtData.Columns["PeriodType"].Expression = PeriodType.ToString();
                dtData.Columns["ParentId"].Expression = ParentId.ToString();
                dtData.AcceptChanges();

                
                Dictionary<string, string> htParam_Value_Pair1 = new Dictionary<string, string>();
                // Query type 1 runs before the copy with the full mapping and range parameters.
                htParam_Value_Pair1.Add("@QryTyp", "1");
                htParam_Value_Pair1.Add("@codeno", codeNo.ToString());
                htParam_Value_Pair1.Add("@Year", year.ToString());
                htParam_Value_Pair1.Add("@formid", FormId.ToString());
                htParam_Value_Pair1.Add("@srno", SrNo.ToString());
                htParam_Value_Pair1.Add("@PeriodId", PeriodId.ToString());
                htParam_Value_Pair1.Add("@PeriodType", PeriodType.ToString());
                htParam_Value_Pair1.Add("@ParentId", ParentId.ToString());
                htParam_Value_Pair1.Add("@SheetNo", SheetNo.ToString());
                htParam_Value_Pair1.Add("@RowStart", RowStart.ToString());
                htParam_Value_Pair1.Add("@RowEnd", RowEnd.ToString());
                htParam_Value_Pair1.Add("@ExcelColMap", ExcelColMap.ToString());
                htParam_Value_Pair1.Add("@SoftIdMap", SoftIdMap.ToString());
                htParam_Value_Pair1.Add("@TemplateType", TemplateType.ToString());

                sParameterNames = "";
                string[] paramValues1 = new string[htParam_Value_Pair1.Count];
                 iIndex = 0;
                foreach (KeyValuePair<string, string> asd in htParam_Value_Pair1)
                {
                    if (sParameterNames == "") { sParameterNames = asd.Key.ToString(); }
                    else
                    {
                        sParameterNames = sParameterNames + "~" + asd.Key.ToString();
                    }
                    paramValues1[iIndex] = asd.Value;
                    iIndex++;
                }
                // Sends the joined names and values with ExecNonQry. Nothing from this call is
                // returned.
                con.ExecNonQry("usp_gst_grd_otherforms_excelimport", sParameterNames, paramValues1);

                if (dtData.Rows.Count > 0)
                {
                    // The copy goes through clientdb. The seven identifier columns are mapped,
                    // then sheet columns by name, so the sheet table's columns must be named
                    // Column1, Column2 and so on.
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(clientdb))
                    {
                        bulkCopy.ColumnMappings.Add("CodeNo", "CodeNo");
                        bulkCopy.ColumnMappings.Add("year", "year");
                        bulkCopy.ColumnMappings.Add("FormId", "FormId");
                        bulkCopy.ColumnMappings.Add("SrNo", "SrNo");
                        bulkCopy.ColumnMappings.Add("PeriodId", "PeriodId");
                        bulkCopy.ColumnMappings.Add("PeriodType", "PeriodType");
                        bulkCopy.ColumnMappings.Add("ParentId", "ParentId");
                        for (int k = 1; k <= dtData.Columns.Count - 7; k++)
                        {
                            // Caps the mapping at 26 sheet columns, so a sheet with 30 columns
                            // maps only Column1 to Column26.
                            if (k > 26) { break; }
                            bulkCopy.ColumnMappings.Add("Column" + k.ToString(), "Column" + k.ToString());
                        }
                        bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_grdCommon";
                        // This copy allows five thousand seconds, where the master imports allow
                        // 1000.
                        bulkCopy.BulkCopyTimeout = 5000;
                        bulkCopy.WriteToServer(dtData);
                        bulkCopy.Close();
                    }
                }
                // FormId 17 hands processing to usp_gst_gstr10, with the serial number as @tl. Any
                // rows in its first table are returned under the name XlError, the same name
                // callers see for local errors.
                if (FormId == 17)
                {
                    DataSet dtrc = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0).FillDataset("usp_gst_gstr10",
                   "@QryType~@codeno~@tl~@TemplateType", new object[] { "exlImport", codeNo, SrNo, TemplateType });
                    if (dtrc.Tables.Count > 0 && dtrc.Tables[0].Rows.Count > 0)
                    {
                        dtrc.Tables[0].TableName = "XlError";
                        dsData.Tables.Add(dtrc.Tables[0].Copy());
                    }
                }
                else
                {
                    Dictionary<string, string> htParam_Value_Pair2= new Dictionary<string, string>();
                    // Query type 2 runs after the copy with fewer parameters than type 1. Problems
                    // it finds are not returned here.
                    htParam_Value_Pair2.Add("@QryTyp", "2");
                    htParam_Value_Pair2.Add("@codeno", codeNo.ToString());
                    htParam_Value_Pair2.Add("@Year", year.ToString());
                    htParam_Value_Pair2.Add("@formid", FormId.ToString());
                    htParam_Value_Pair2.Add("@srno", SrNo.ToString());
                    htParam_Value_Pair2.Add("@PeriodId", PeriodId.ToString());
                    htParam_Value_Pair2.Add("@PeriodType", PeriodType.ToString());
                    htParam_Value_Pair2.Add("@ParentId", ParentId.ToString());
                    htParam_Value_Pair2.Add("@SheetNo", SheetNo.ToString());
                    htParam_Value_Pair2.Add("@RowStart", RowStart.ToString());
                    htParam_Value_Pair2.Add("@TemplateType", TemplateType.ToString());

                    sParameterNames = "";
                    string[] paramValues2 = new string[htParam_Value_Pair2.Count];
                         iIndex = 0;
                    foreach (KeyValuePair<string, string> asd in htParam_Value_Pair2)
                    {
                        if (sParameterNames == "") { sParameterNames = asd.Key.ToString(); }
                        else
                        {
                            sParameterNames = sParameterNames + "~" + asd.Key.ToString();
                        }
                        paramValues2[iIndex] = asd.Value;
                        iIndex++;
                    }
                    con.ExecNonQry("usp_gst_grd_otherforms_excelimport", sParameterNames, paramValues2);
                }
						
					
				}
            else
            {
                // Returns a copy, so later additions to tblError do not change the caller's table.
                dsData.Tables.Add(tblError.Copy());
            }
            // The set is empty when the import succeeded without returned errors.
            return dsData;
        }

        public string statedict(string keyval)
        {
            // Maps a two-digit state prefix to 'code-name' text, so '07' gives '07-Delhi'. The
            // dictionary is rebuilt on each call.
            Dictionary<string, string> dir = new Dictionary<string, string>()
            {
                 {"01", "01-Jammu & Kashmir"},
                {"02", "02-Himachal Pradesh"},
                {"03", "03-Punjab"},
                {"04", "04-Chandigarh"},
                {"05", "05-Uttarakhand"},
                {"06", "06-Haryana"},
                {"07", "07-Delhi"},
                {"08", "08-Rajasthan"},
                {"09", "09-Uttar Pradesh"},
                {"10", "10-Bihar"},
                {"11", "11-Sikkim"},
                {"12", "12-Arunachal Pradesh"},
                {"13", "13-Nagaland"},
                {"14", "14-Manipur"},
                {"15", "15-Mizoram"},
                {"16", "16-Tripura"},
                {"17", "17-Meghalaya"},
                {"18", "18-Assam"},
                {"19", "19-West Bengal"},
                {"20", "20-Jharkhand"},
                {"21", "21-Odisha"},
                {"22", "22-Chhattisgarh"},
                {"23", "23-Madhya Pradesh"},
                {"24", "24-Gujarat"},
                {"25", "25-Daman & Diu"},
                {"26", "26-Dadra & Nagar Haveli"},
                {"27", "27-Maharashtra"},
                {"29", "29-Karnataka"},
                {"30", "30-Goa"},
                {"31", "31-Lakshdweep"},
                {"32", "32-Kerala"},
                {"33", "33-Tamil Nadu"},
                {"34", "34-Puducherry"},
                {"35", "35-Andaman & Nicobar Islands"},
                {"36", "36-Telangana"},
                {"37", "37-Andhra Pradesh"},
                {"97", "97-Other Territory"}

            };
            // '28', '00' and any key not listed throw KeyNotFoundException. Callers screen those
            // prefixes before calling.
            return dir[keyval].ToString();
        }            
 
        private decimal checkDec(string amt)
        {
            decimal damt = 0;
            // Removes commas, 'Rs.' and '%', then parses under the current culture, and a failure
            // returns 0 without notice. '1,234.50' gives 1234.50, 'Rs.500' gives 500, '12%' gives
            // 12 and 'n/a' gives 0.
            amt=amt.Replace(",", "").Replace("Rs.", "").Replace("%","");
            decimal.TryParse(amt, out damt);
            return damt;
        }

        private string checkDate(string Dte)
        {
            string sDte = Dte.ToString().Trim();
            DateTime dtConv;
            // Blank input returns this null unchanged.
            string val = null;
            if (sDte != "")
            {
                // TryParse uses the current culture. On failure dtConv holds the default date,
                // which is recognized below by its formatted text, and null is returned; otherwise
                // the date is returned as dd-MMM-yyyy.
                DateTime.TryParse(sDte, out dtConv);
                if (dtConv.ToString("dd-MMM-yyyy") == "01-Jan-0001")
                {
                    val = null;
                }
                else
                {
                    val = dtConv.ToString("dd-MMM-yyyy");
                }
            }
            return val;
        }

        /// <summary>
        /// Function for Set Heading on sheet
        /// </summary>
        private void funSetTblHeading(string sHeading, ref DataTable dt)
        {
            string[] SheetCol;
            // Renames columns by position only. With 'A,B,C' and a four-column table, the first
            // three become A, B and C and the fourth keeps its name; with two columns, C is
            // ignored. Renaming to a name already used by another column throws.
            SheetCol = sHeading.Split(',');
            for (int i = 0; i < SheetCol.Length; i++)
            {
                if (dt.Columns.Count > i)
                {
                    dt.Columns[i].ColumnName = SheetCol[i].ToString();
                }
            }
        }

        /// <summary>
        /// This Function Row Monitoring(filter condition & exclude blank row) & Copy into the dataset
        /// </summary>
        /// <param sheetName="DataTable"></param>
        /// <param sheetName="DataSet"></param>
        /// <param sheetName="Condition"></param>
        private void funSetRowFilterAndAddToDS(ref DataTable dt, ref DataSet dsDt, string sFilterExpression)
        {
            // Applies the filter through the table's DefaultView, so the original table keeps that
            // RowFilter afterwards.
            DataView dv = null;
            dv = dt.DefaultView;
            dv.RowFilter = sFilterExpression;
            // ToTable makes a new table, which replaces the caller's reference and is added to
            // dsDt. Adding a table whose name already exists in dsDt throws.
            dt = dv.ToTable();
            dsDt.Tables.Add(dt);
        }

        /// <summary>
        /// This Function to Check Column wise Condition
        /// </summary>       
        private void funSetCoumnWiseCondition(DataTable dt, string sFilterExpression, string sMaindetoryCol,  string sErrorSheetName, string errMsg)              
        {
            // Each row matching the filter becomes one error row carrying the given message. The
            // column field holds the whole sMaindetoryCol list.
            DataView dv = new DataView();
            dv = dt.DefaultView;
            dv.RowFilter = sFilterExpression;
            dt = dv.ToTable();
            string[] arrCol = sMaindetoryCol.Split(',');           

            for (int r = 0; r < dt.Rows.Count; r++)
            {
                DataRow dr = tblError.NewRow();
                dr["Error_Sheet"] = sErrorSheetName;
                dr["Error"] = errMsg;
                dr["Error_Column"] = sMaindetoryCol;
                // The row number comes from Col_RowIndex, so the table must have passed through
                // funSetRowFilter_Index_Mandatory first.
                dr["Error_Row"] = dt.Rows[r]["Col_RowIndex"].ToString();
                tblError.Rows.Add(dr);              
            }            
        }
        private void funSetRowFilter_Index_Mandatory1(ref DataTable dt, string sFilterExpression)
        {
            // Replaces the caller's table with the filtered copy and adds an empty int RowIndex
            // column, which the validate methods fill themselves.
            DataView dv = null;
            dv = dt.DefaultView;
            dv.RowFilter = sFilterExpression;
            dt = dv.ToTable();
            dt.Columns.Add(new DataColumn("RowIndex", typeof(int)));
        }

        /// <summary>
        /// This Function Row Monitoring(filter condition & exclude blank row) & Check Blank Condition
        /// </summary>
        /// <param sheetName="DataTable"></param>
        /// <param sheetName="DataSet"></param>
        /// <param sheetName="Condition"></param>        
        private void funSetRowFilter_Index_Mandatory(ref DataTable dt, string sFilterExpression, string sMaindetoryCol, int iRowIdxAddition, string sErrorSheetName)
        {
            // Filters the table and adds an int Col_RowIndex column before checking mandatory
            // columns row by row.
            DataView dv = null;
            dv = dt.DefaultView;
            dv.RowFilter = sFilterExpression;
            dt = dv.ToTable();
            string[] arrCol = sMaindetoryCol.Split(',');
            dt.Columns.Add(new DataColumn("Col_RowIndex", typeof(int)));
            // Each row from index 1 onward gets Col_RowIndex = r + iRowIdxAddition, so r = 1 with
            // an addition of 5 gives 6. Row 0 gets no index and is not checked.
            for (int r = 1; r < dt.Rows.Count; r++)
            {
                dt.Rows[r]["Col_RowIndex"] = r + iRowIdxAddition;
                string missingCol = "";
                for (int c = 0; c < arrCol.Length; c++)
                {
                    // When several listed columns are blank, only the last one found is named in
                    // the single error for that row.
                    if (dt.Rows[r][arrCol[c]].ToString() == "")
                    {
                        missingCol = arrCol[c].ToString();
                    }

                }
                if (missingCol != "")
                {
                    DataRow dr = tblError.NewRow();
                    dr["Error_Sheet"] = sErrorSheetName;
                    dr["Error"] = "Mandatory fields can not be left blank";
                    dr["Error_Column"] = missingCol;
                    dr["Error_Row"] = r + iRowIdxAddition;
                    tblError.Rows.Add(dr);
                }
            }
        }
        
        /// <summary>
        /// List of Bill Wise Details for Nil Rated, Exempted, Non-GST Report
        /// </summary>        
        public DataSet GSTNilRatedExport(string codeNo, string year, string supplyType, int period)
        {
            DataSet dsData = new DataSet();
            // year is converted with ToInt16 and widened to int for the connection. The values are
            // passed in the order @codeno, @period, @supply_type.
            dsData = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, (int)System.Convert.ToInt16(year)).FillDataset("usp_gst_BillWiseDetails_NilRated_Exempted_NonGst",
                "@codeno~@period~@supply_type", new Object[] {codeNo,period,supplyType  });

            return dsData;
        }

        public DataSet ExlImpContentDisp(string codeNo, string year, int period)
        {
            DataSet dsData = new DataSet();
            // Returns the stored import content for the period. year both picks the connection and
            // is passed as @year.
            dsData = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, (int)System.Convert.ToInt16(year)).FillDataset("usp_gst_exlImpContent_Disp",
                "@codeno~@period~@year", new Object[] { codeNo, period,year });

            return dsData;
        }
    }
}
