/*
 * Imports e-way bill rows from a spreadsheet already loaded into Contant_ds. mapRowColumn finds
 * the header row among the first six rows, renames the eWayBill columns to fixed field names
 * through setTableColHeading_eway, and deletes the header rows; Process then reads the columns by
 * those names, so the rename must happen first. Process fetches a table template with the
 * usp_eway_createTempDbTable procedure, cleans and validates each data row up to the first one
 * with no supply type, sub type or doc type, sends a rejected row's messages to inserterror, and
 * adds an accepted row to the template table WebtypeT. Only when tblError holds no rows is
 * WebtypeT bulk-copied to tempdb and the procedure called again with a second action.
 */
using System;
using System.Linq;
using ImportExportLibrary;
using System.Data.SqlClient;
using System.Data;
using GSTExtLib.Sql;
using System.Text.RegularExpressions;
namespace GstReporting.GSTREWBImport
{
   public class Import : Import_comman
    {
     
        /// <summary>
        /// Allowed sub types when supplyType is Outward, compared after ToUpper, so the sheet value
        /// must match one of these strings exactly apart from letter case.
        /// </summary>
        private string[] SST_O = new string[] { "SUPPLY" , "EXPORT", "JOB WORK", "FOR OWN USE", "OTHERS", "SKD/CKD", "LINE SALES","RECIPIENT  NOT KNOWN","EXHIBITION OR FAIRS" };
        /// <summary>
        /// Allowed sub types when supplyType is Inward. SKD/CKD, FOR OWN USE and EXHIBITION OR
        /// FAIRS appear in both lists, and the doc type and GSTIN rules further down treat them by
        /// direction.
        /// </summary>
        private string[] SST_I = new string[] { "SUPPLY", "IMPORT", "FOR OWN USE",  "JOB WORK RETURNS", "SALES RETURN", "OTHERS", "SKD/CKD","EXHIBITION OR FAIRS" };
        /// <summary>
        /// Accepted unit names, checked case-insensitively against the upper-cased qtyUnit. The
        /// text is then passed through GetUnitValueByText before it is stored.
        /// </summary>
        private string[] Unit = new string[] { "BAGS", "BALE", "BUNDLES", "BUCKLES", "BILLION OF UNITS", "BOX", "BOTTLES", "BUNCHES", "CANS", "CUBIC METERS", "CUBIC CENTIMETERS", "CENTIMETERS", "CARTONS", "DOZENS", "DRUMS", "GREAT GROSS", "GRAMMES", "GROSS", "GROSS YARDS", "KILOGRAMS", "KILOLITRE", "KILOMETRE", "LITRES", "MILILITRE", "METERS", "METRIC TON", "NUMBERS", "OTHERS", "PACKS", "PIECES", "PAIRS", "QUINTAL", "ROLLS", "SETS", "SQUARE FEET", "SQUARE METERS", "SQUARE YARDS", "TABLETS", "TEN GROSS", "THOUSANDS", "TONNES", "TUBES", "US GALLONS", "UNITS", "YARDS" };
        /// <summary>
        /// Doc types allowed when the sub type is SUPPLY or EXPORT.
        /// </summary>
        private string[] docType_1_3 = new string[] { "TAX INVOICE", "BILL OF SUPPLY" };
        /// <summary>
        /// Doc types allowed for an Outward SKD/CKD row; docTypeI_9 adds BILL OF ENTRY for the
        /// Inward case.
        /// </summary>
        private string[] docTypeO_9 = new string[] { "TAX INVOICE", "BILL OF SUPPLY", "DELIVERY CHALLAN" };
        private string[] docTypeI_9 = new string[] { "TAX INVOICE", "BILL OF SUPPLY", "DELIVERY CHALLAN", "BILL OF ENTRY" };
        /// <summary>
        /// Doc types allowed when the sub type is RECIPIENT  NOT KNOWN or OTHERS.
        /// </summary>
        private string[] docType_11_8 = new string[] { "DELIVERY CHALLAN", "OTHERS" };
        /// <summary>
        /// Transport modes that Process accepts when transMode is filled in.
        /// </summary>
        private string[] transMode = new string[] { "ROAD", "RAIL", "AIR", "SHIP" };
      
        /// <summary>
        /// Anchored whole-value check used for doc numbers, trade names and transport doc numbers.
        /// regAN2 also allows @, #, &amp; and comma, and is used for addresses, places, product
        /// text and transporter names.
        /// </summary>
        protected Regex regAN = new Regex("^[a-zA-Z0-9\\s-/.]+$", RegexOptions.IgnoreCase);
        protected Regex regAN2 = new Regex("^[a-zA-Z0-9\\s-/.@#&,]+$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches a 15-character shape: 2 digits, 5 letters, 4 digits, a letter, a character from
        /// 1-9 or A-Z, a character from Z, 1-9 or A-J, and a final alphanumeric. It has no ^ or $,
        /// so it also matches inside a longer string; the separate length checks of at most 15
        /// characters bound it.
        /// </summary>
        protected Regex regGSTIN = new Regex("[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1}");
        /// <summary>
        /// Requires dd/mm/yyyy with a year starting 20 and a third digit of 1 or 2. For example,
        /// "05/11/2021" passes, while "5/11/2021" fails on the first two characters.
        /// </summary>
        protected Regex regdate = new Regex("^[0-3][0-9]/[0-1][0-9]/[2][0][1-2][0-9]+$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Rate lists that the five parts of the Rate column are looked up in by exact double
        /// equality. Each IGST entry is twice the CGST entry at the same index, for example 2.5 and
        /// 5, or 9 and 18.
        /// </summary>
        private double[] CGST = new double[] {0, 0.05, 0.125, 0.25, 1.5, 2.5, 6, 9, 14};
        private double[] IGST = new double[] { 0, 0.1, 0.25, 0.5, 3, 5, 12, 18, 28 };
        /// <summary>
        /// CESS is checked against the fourth Rate part and CESSavd against the fifth.
        /// </summary>
        private double[] CESS = new double[] { 0, 1, 3, 5, 11, 12, 12.5, 15, 17, 20, 21, 22, 36, 49, 60, 61, 65, 71, 72, 89, 96, 142, 160, 204, 290 };
        private double[] CESSavd = new double[] { 0, 400, 2076, 2747, 3668, 4006, 4170};
        /// <summary>
        /// Runs the whole import and returns nothing; results go to inserterror and to the
        /// database. Throws if GSTIN is empty or if a numeric column holds text that Convert cannot
        /// parse, and a throw stops the import for all rows.
        /// </summary>
        public void Process()
        {
            string errDescription = "";
            DataSet ds = new DataSet();
            string constr = constring();
            using (SqlConnection con = new SqlConnection(constr))
            {
                con.Open();
                try
                {
                       // The first call, with action Import_stru_bills, returns a DataSet whose
                       // third table supplies the column layout for WebtypeT. The command timeout
                       // of 240 is in seconds.
                       SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("usp_eway_createTempDbTable", con)
                       {
                           CommandType = CommandType.StoredProcedure,
                           Parameters = { 
                                                          new SqlParameter("@action", "Import_stru_bills"),
                                                          new SqlParameter("@codeno", codeno),
                                            
                                                      },
                           CommandTimeout = 240
                       });
                       ds = SqlManager.GetDataSet(da);
                }
                catch (Exception)
                {
                    // Rethrows the exception unchanged; the using block still disposes the
                    // connection when the exception leaves it.
                    throw;
                }                       
                   
                        con.Close();
                    
                
            }
            // The procedure must return at least three tables, or indexing Tables[2] throws. Copy
            // keeps the schema and any rows returned, and those rows also take part in the
            // same-invoice total check further down.
            DataTable WebtypeT = ds.Tables[2].Copy();
            // Checked before any row is read, so a missing party GSTIN rejects the whole import
            // without logging per-row errors.
            if (string.IsNullOrEmpty(GSTIN))
            {
                throw new Exception("Party GSTIN Not Available");
            }
            // count numbers every processed row, accepted or rejected, and becomes InvId. For
            // example, if rows 1 and 3 pass and row 2 fails, the rows stored get InvId "1" and
            // "3".
            int count = 0;
            string Statecode = GSTIN.Substring(0, 2);

            foreach (System.Data.DataRow dr in Contant_ds.Tables["eWayBill"].Rows)
            {
                // rgxSPL strips any character outside the regAN2 set and is used for addresses and
                // product text. rgxSPLnew2 strips any character outside the narrower regAN set and
                // is used for trade names.
                Regex rgxSPL = new Regex(@"[^a-zA-Z0-9\s-/.@#&,]", RegexOptions.IgnoreCase);
                Regex rgxSPLnew2 = new Regex(@"[^a-zA-Z0-9\s-/.]", RegexOptions.IgnoreCase);

                // A blank GSTIN becomes "URP", which passes the mandatory check below and skips
                // the pattern check. It is turned back into an empty string before the duplicate
                // check and storage.
                dr["fromGstin"] = dr["fromGstin"].ToString().Trim() == "" ? "URP" : dr["fromGstin"].ToString().Trim();
                // Spaces are removed so that "400 001" becomes "400001" and passes the
                // six-character pincode check.
                dr["fromPincode"] = dr["fromPincode"].ToString().Trim().Replace(" ", "");

                dr["toGstin"] = dr["toGstin"].ToString().Trim() == "" ? "URP" : dr["toGstin"].ToString().Trim();
                dr["toPincode"] = dr["toPincode"].ToString().Trim().Replace(" ", "");

                // Cleaning happens before validation and writes back into the source row, so the
                // character checks below see the stripped text.
                dr["fromTrdName"] = string.IsNullOrEmpty(dr["fromTrdName"].ToString()) ? "" : rgxSPLnew2.Replace(dr["fromTrdName"].ToString(), "");
                dr["fromAddr1"] = string.IsNullOrEmpty(dr["fromAddr1"].ToString()) ? "" : rgxSPL.Replace(dr["fromAddr1"].ToString(), "");
                dr["fromAddr2"] = string.IsNullOrEmpty(dr["fromAddr2"].ToString()) ? "" : rgxSPL.Replace(dr["fromAddr2"].ToString(), "");

                dr["toTrdName"] = string.IsNullOrEmpty(dr["toTrdName"].ToString()) ? "" : rgxSPLnew2.Replace(dr["toTrdName"].ToString(), "");
                dr["toAddr1"] = string.IsNullOrEmpty(dr["toAddr1"].ToString()) ? "" : rgxSPL.Replace(dr["toAddr1"].ToString(), "");
                dr["toAddr2"] =string.IsNullOrEmpty(dr["toAddr2"].ToString()) ? "" :  rgxSPL.Replace(dr["toAddr2"].ToString(), "");

               dr["productName"]= string.IsNullOrEmpty(dr["productName"].ToString()) ? "" :  rgxSPL.Replace(dr["productName"].ToString(), "");
               dr["productDesc"] = string.IsNullOrEmpty(dr["productDesc"].ToString()) ? "" : rgxSPL.Replace(dr["productDesc"].ToString(), "");
                 

                // Ends the loop, not just this row, at the first row where supply type, sub type
                // and doc type are all empty; rows after it are never read. The cleaning above has
                // already changed that row.
                if (string.IsNullOrEmpty(dr["supplyType"].ToString()) && string.IsNullOrEmpty(dr["subSupplyType"].ToString()) && string.IsNullOrEmpty(dr["docType"].ToString()))
                {
                    break;
                }
                // Each message starts with "<br/>", so the joined string can be shown as separate
                // lines in HTML. Any non-empty result rejects the row.
                errDescription = "";
                count = count + 1;
                
               // Inward and Outward are compared with exact case here, while the doc type chain
               // below upper-cases supplyType.
               errDescription = errDescription + (string.IsNullOrEmpty(dr["supplyType"].ToString()) ? "<br/>Supply Type is mandatory ...!!!" : !(dr["supplyType"].ToString()  == "Inward" || dr["supplyType"].ToString() == "Outward")  ? "<br/>Supply Type is Either Inward Or Outward ...!!!" : "");
               errDescription = errDescription + (string.IsNullOrEmpty(dr["subSupplyType"].ToString()) ? "<br/>Sub Type is mandatory ...!!!" : "");
               errDescription = errDescription + (string.IsNullOrEmpty(dr["docType"].ToString()) ? "<br/>Doc Type is mandatory ...!!!" : "");
               // Checked in order: missing, longer than 16 characters, then pattern. Only the
               // first failing rule adds a message.
               errDescription = errDescription + (string.IsNullOrEmpty(dr["docNo"].ToString()) ? "<br/>Doc No is mandatory ...!!!" : dr["docNo"].ToString().Length > 16 ? "<br/>Doc No cannot be more than 16 characters ...!!!" : regAN.IsMatch(dr["docNo"].ToString()) ? "" : "<br/>Doc No only Alphanumeric with /(Slash), -(Hyphen), .(dot) are allowed ...!!!");


               if (!string.IsNullOrEmpty(dr["docDate"].ToString()))
               {
                   // Dashes become slashes and any text past 10 characters is cut off. For
                   // example, "05-11-2021 00:00:00" becomes "05/11/2021" before regdate is
                   // applied.
                   dr["docDate"] = dr["docDate"].ToString().Replace('-', '/');
                   if (dr["docDate"].ToString().Length > 10)
                   {
                       dr["docDate"] = dr["docDate"].ToString().Trim().Substring(0, 10);
                   }
                   if (!regdate.IsMatch(dr["docDate"].ToString()))
                   {
                       errDescription = errDescription + "<br/>Doc Date should be in (dd/mm/yyyy) format...!!!";
                   }
               }
               else
               {
                   errDescription = errDescription + "<br/>Doc Date is mandatory ...!!!";
               }

               
              errDescription = errDescription + (string.IsNullOrEmpty(dr["transType"].ToString()) ? "<br/>Type of Transaction is Missing/Invalid ...!!!" : "");
              // The nested conditional reports a bad character before a length problem, so a name
              // that fails both gets only the character message.
              errDescription = errDescription + (!string.IsNullOrEmpty(dr["fromTrdName"].ToString()) && !regAN.IsMatch(dr["fromTrdName"].ToString()) ? "<br/>From_otherPartyname only Alphanumeric with /(Slash), -(Hyphen), .(dot) are allowed ...!!!" : dr["fromTrdName"].ToString().Length > 100  ? "<br/>From_otherPartyname  cannot be more than 100 characters ...!!!" : "");
              // "URP" is excused from the pattern check but not from the length check; it is only
              // 3 characters, so it passes.
              errDescription = errDescription + (string.IsNullOrEmpty(dr["fromGstin"].ToString()) ? "<br/>From_GSTIN is mandatory ...!!!" : dr["fromGstin"].ToString().Length > 15 ? "<br/>From_GSTIN cannot be more than 15 characters ...!!!" : !regGSTIN.IsMatch(dr["fromGstin"].ToString()) && dr["fromGstin"].ToString() != "URP" ? "<br/>From_GSTIN is Missing/pattern Invalid...!!!" : "");
              errDescription = errDescription + (!string.IsNullOrEmpty(dr["fromAddr1"].ToString()) && !regAN2.IsMatch(dr["fromAddr1"].ToString()) ? "<br/>From_Address1 only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : dr["fromAddr1"].ToString().Length > 120 ? "<br/>From_Address1  cannot be more than 120 characters ...!!!" : "");
              errDescription = errDescription + (!string.IsNullOrEmpty(dr["fromAddr2"].ToString()) && !regAN2.IsMatch(dr["fromAddr2"].ToString()) ? "<br/>From_Address2 only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : dr["fromAddr2"].ToString().Length > 120 ? "<br/>From_Address2  cannot be more than 120 characters ...!!!" : "");
              errDescription = errDescription + (!string.IsNullOrEmpty(dr["fromPlace"].ToString()) && !regAN2.IsMatch(dr["fromPlace"].ToString()) ? "<br/>From_Place only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : dr["fromPlace"].ToString().Length > 50 ? "<br/>From_Place  cannot be more than 50 characters ...!!!" : "");
              // Only the trimmed length is checked, so any six characters pass here.
              errDescription = errDescription + (dr["fromPincode"].ToString().Trim().Length != 6 ? "<br/>Dispatch_Pincode should be 6 digits number...!!!" : "");

              errDescription = errDescription + (!string.IsNullOrEmpty(dr["toTrdName"].ToString()) && !regAN.IsMatch(dr["toTrdName"].ToString()) ? "<br/>To_OtherpartyName only Alphanumeric with /(Slash), -(Hyphen), .(dot) are allowed ...!!!" : dr["toTrdName"].ToString().Length > 100 ? "<br/>To_OtherpartyName  cannot be more than 100 characters ...!!!" : "");
              errDescription = errDescription + (string.IsNullOrEmpty(dr["toGstin"].ToString()) ? "<br/>To_GSTIN is mandatory ...!!!" : dr["toGstin"].ToString().Length > 15 ? "<br/>To_GSTIN cannot be more than 15 characters ...!!!" : !regGSTIN.IsMatch(dr["toGstin"].ToString()) && dr["toGstin"].ToString() != "URP" ? "<br/>To_GSTIN is Missing/pattern Invalid...!!!" : "");
              errDescription = errDescription + (!string.IsNullOrEmpty(dr["toAddr1"].ToString()) && !regAN2.IsMatch(dr["toAddr1"].ToString()) ? "<br/>To_Address1 only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : dr["toAddr1"].ToString().Length > 120 ? "<br/>To_Address1  cannot be more than 120 characters ...!!!" : "");
              errDescription = errDescription + (!string.IsNullOrEmpty(dr["toAddr2"].ToString()) && !regAN2.IsMatch(dr["toAddr2"].ToString()) ? "<br/>To_Address2 only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : dr["toAddr2"].ToString().Length > 120 ? "<br/>To_Address2  cannot be more than 120 characters ...!!!" : "");
              errDescription = errDescription + (!string.IsNullOrEmpty(dr["toPlace"].ToString()) && !regAN2.IsMatch(dr["toPlace"].ToString()) ? "<br/>To_Place only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : dr["toPlace"].ToString().Length > 50 ? "<br/>To_Place  cannot be more than 50 characters ...!!!" : "");
              errDescription = errDescription + (dr["toPincode"].ToString().Trim().Length != 6 ? "<br/>Ship To_Pin code should be 6 digits number ...!!!" : "");


              // The sub type and doc type rules run only when all three type fields are present; a
              // missing one is already reported above.
              if (!string.IsNullOrEmpty(dr["supplyType"].ToString()) && !string.IsNullOrEmpty(dr["subSupplyType"].ToString()) && !string.IsNullOrEmpty(dr["docType"].ToString()))
              {
                  // flag blocks the doc type and GSTIN rules when the sub type is not in the list
                  // for its direction, so a bad sub type yields a single message.
                  bool flag = true;
                  if (dr["supplyType"].ToString() == "Inward" && Array.IndexOf(SST_I, dr["subSupplyType"].ToString().ToUpper()) == -1)
                  {
                      errDescription = errDescription + "<br/>Sub Type is Invalid ...!!!";
                      flag = false;
                  }
                  else if (dr["supplyType"].ToString() == "Outward" && Array.IndexOf(SST_O, dr["subSupplyType"].ToString().ToUpper()) == -1)
                  {
                      errDescription = errDescription + "<br/>Sub Type is Invalid ...!!!";
                      flag = false;
                  }
                  if (flag)
                  {
                      // The else-if chain picks the first rule whose sub type matches, and only
                      // that rule checks the doc type. For example, Outward with "Job Work" and
                      // "Tax Invoice" skips the first two branches, then fails the delivery
                      // challan rule.
                      if (dr["subSupplyType"].ToString().ToUpper() == "SUPPLY" || dr["subSupplyType"].ToString().ToUpper() == "EXPORT")
                      {
                          if (Array.IndexOf(docType_1_3, dr["docType"].ToString().ToUpper()) == -1)
                          {
                              errDescription = errDescription + "<br/>Doc Type is Invalid ...!!!";
                          }
                      }
                      else if (dr["subSupplyType"].ToString().ToUpper() == "IMPORT" && dr["docType"].ToString().ToUpper() != "BILL OF ENTRY")
                      {
                          errDescription = errDescription + "<br/>Doc Type is Invalid ...!!!";
                      }
                      else if (new string[] { "JOB WORK", "FOR OWN USE", "JOB WORK RETURNS", "SALES RETURN", "LINE SALES","EXHIBITION OR FAIRS" }.Contains(dr["subSupplyType"].ToString().ToUpper()) && dr["docType"].ToString().ToUpper() != "DELIVERY CHALLAN")
                      {
                          errDescription = errDescription + "<br/>Doc Type is Invalid ...!!!";
                      }
                      else if (dr["supplyType"].ToString().ToUpper() == "OUTWARD" && dr["subSupplyType"].ToString().ToUpper() == "SKD/CKD" && Array.IndexOf(docTypeO_9, dr["docType"].ToString().ToUpper()) == -1)
                      {
                          errDescription = errDescription + "<br/>Doc Type is Invalid ...!!!";
                      }
                      else if (dr["supplyType"].ToString().ToUpper() == "INWARD" && dr["subSupplyType"].ToString().ToUpper() == "SKD/CKD" && Array.IndexOf(docTypeI_9, dr["docType"].ToString().ToUpper()) == -1)
                      {
                          errDescription = errDescription + "<br/>Doc Type is Invalid ...!!!";
                      }
                      else if ((dr["subSupplyType"].ToString().ToUpper() == "RECIPIENT  NOT KNOWN" || dr["subSupplyType"].ToString().ToUpper() == "OTHERS") && Array.IndexOf(docType_11_8, dr["docType"].ToString().ToUpper()) == -1)
                      {
                          errDescription = errDescription + "<br/>Doc Type is Invalid ...!!!";
                      }


                    // Both GSTINs were set to "URP" when blank, so this condition holds for any
                    // row that reaches it.
                    if (!string.IsNullOrEmpty(dr["toGstin"].ToString()) && !string.IsNullOrEmpty(dr["toGstin"].ToString()))
                    {


                      // Outward EXPORT needs an unregistered recipient ("URP"). Outward own-use,
                      // exhibition, line sales and recipient-not-known need the recipient GSTIN to
                      // equal the sender's.
                      if (dr["supplyType"].ToString() == "Outward")
                      {
                          if (dr["subSupplyType"].ToString().ToUpper() == "EXPORT" && dr["toGstin"].ToString() != "URP")
                          {
                              errDescription = errDescription + "In case of Sub Type is Export then To_GSTIN should be URP...!!!";
                          }
                          else if ((dr["subSupplyType"].ToString().ToUpper() == "RECIPIENT  NOT KNOWN" || dr["subSupplyType"].ToString().ToUpper() == "FOR OWN USE" || dr["subSupplyType"].ToString().ToUpper() == "EXHIBITION OR FAIRS" || dr["subSupplyType"].ToString().ToUpper() == "LINE SALES") && dr["toGstin"].ToString() != dr["fromGstin"].ToString())
                          {
                              errDescription = errDescription + "In case of Sub Type(Line Sales,Recipient Not Known,Exhibition or Fairs,For Own Use) then To_GSTIN should be equal to From_GSTIN...!!!";
                          }

                      }
                      else if (dr["subSupplyType"].ToString().ToUpper() == "IMPORT" && dr["toGstin"].ToString() != "URP")
                      {

                      }
                      else
                      {
                          // Inward SKD/CKD with a bill of entry needs the sender to be "URP".
                          // Inward own-use and exhibition need equal GSTINs.
                          if (dr["subSupplyType"].ToString().ToUpper() == "SKD/CKD" && dr["docType"].ToString().ToUpper() == "BILL OF ENTRY" && dr["fromGstin"].ToString() != "URP")
                          {
                              errDescription = errDescription + "In case of Sub Type is SKD/CKD and Doc Type  Bill of Entry then From_GSTIN should be URP...!!!";
                          }
                          else if (dr["subSupplyType"].ToString().ToUpper() == "FOR OWN USE" || dr["subSupplyType"].ToString().ToUpper() == "EXHIBITION OR FAIRS")
                          {
                              if (dr["toGstin"].ToString() != dr["fromGstin"].ToString())
                              {
                                  errDescription = errDescription + "In case of Sub Type(Exhibition or Fairs,For Own Use) then From_GSTIN should be equal to To_GSTIN...!!!";
                              }
                          }
                      }
                    }
                  }
              }




              errDescription = errDescription + (string.IsNullOrEmpty(dr["totInvValue"].ToString()) || Convert.ToDouble(dr["totInvValue"].ToString()) <= 0 ? "<br/>Total Invoice Value is mandatory ...!!!" : "");
              // The distance must parse as an integer from 1 to 4000. For example, "0" and "4500"
              // get the message, while "12.5" makes Convert.ToInt32 throw.
              errDescription = errDescription + (dr["transDistance"].ToString() == "" ? "<br/>Distance is mandatory ...!!!" : Convert.ToInt32(dr["transDistance"].ToString()) <= 0 || Convert.ToInt32(dr["transDistance"].ToString()) > 4000 ? "<br/>Distance less than or equal to 4000 KM...!!!" : "");
              // With a mode, ROAD adds no rule here, and RAIL, AIR and SHIP need a transport doc
              // number and date. Without a mode, a transporter id is required instead.
              if (!string.IsNullOrEmpty(dr["transMode"].ToString()))
              {
                  if (dr["transMode"].ToString().ToUpper() == "ROAD")
                  {

                  }
                  else if (dr["transMode"].ToString().ToUpper() == "RAIL" || dr["transMode"].ToString().ToUpper() == "AIR" || dr["transMode"].ToString().ToUpper() == "SHIP")
                  {
                      errDescription = errDescription + (string.IsNullOrEmpty(dr["transDocNo"].ToString()) ? "<br/>If Trans Mode is Rail/Ship/Air then, Trans DocNo is mandatory...!!!" : "");
                      errDescription = errDescription + (string.IsNullOrEmpty(dr["transDocDate"].ToString()) ? "<br/>If Trans Mode is Rail/Ship/Air then, Trans Date is mandatory ...!!!" : "");
                  }
                  else
                  {
                      errDescription = errDescription + "<br/>Trans Mode is Invalid ...!!!";
                  }
              }
              else
              {
                  errDescription = errDescription + (string.IsNullOrEmpty(dr["transporterId"].ToString()) ? "<br/>Trans Id is mandatory ...!!!" : "");
              }
              // Checks the mode against the transMode array regardless of which branch above ran.
              if (!string.IsNullOrEmpty(dr["transMode"].ToString()))
              {
                  if (Array.IndexOf(transMode, dr["transMode"].ToString().ToUpper()) == -1)
                  {
                      errDescription = errDescription + "<br/>Trans Mode is Invalid ...!!!";
                  }

              }


              // A transporter id is optional, but when present it must be at most 15 characters
              // and contain the GSTIN shape.
              errDescription = errDescription + (!string.IsNullOrEmpty(dr["transporterId"].ToString()) ? (dr["transporterId"].ToString().Length > 15 ? "<br/>Trans Id cannot be more than 15 characters ...!!!" : !regGSTIN.IsMatch(dr["transporterId"].ToString()) ? "<br/>Trans Id is Missing/pattern Invalid...!!!" : "") : "");


              // Only "ODC" and "Regular" in exactly that case are accepted; an empty vehicle type
              // passes.
              errDescription = errDescription + (!string.IsNullOrEmpty(dr["vehicleType"].ToString()) ? dr["vehicleType"].ToString() == "ODC" || dr["vehicleType"].ToString() == "Regular" ? "" : "<br/>vehicle Type Either Regular(R) or ODC(O) ...!!!" : "");
              if (!string.IsNullOrEmpty(dr["transporterName"].ToString()) && !regAN2.IsMatch(dr["transporterName"].ToString()))
              {
                  errDescription = errDescription + "<br/>Trans Name (Alphanumeric with -,/,.,@,#,&,,, are allowed)";
              }
              if (!string.IsNullOrEmpty(dr["transporterName"].ToString()) && dr["transporterName"].ToString().Length > 100)
              {
                  errDescription = errDescription + "<br/>Trans Name  cannot be more than 100 characters ...!!!";
              }
              if (!string.IsNullOrEmpty(dr["transDocNo"].ToString()) && !regAN.IsMatch(dr["transDocNo"].ToString()))
              {
                  errDescription = errDescription + "<br/>Trans DocNo (Alphanumeric with /(Slash), -(Hyphen), .(dot) are allowed)";
              }
              if (!string.IsNullOrEmpty(dr["transDocNo"].ToString()) && dr["transDocNo"].ToString().Length > 15)
              {
                  errDescription = errDescription + "<br/>Trans DocNo cannot be more than 15 characters ...!!!";
              }

              // Uses the same dash replacement, truncation and dd/mm/yyyy rule as docDate, but an
              // empty transDocDate is allowed here; the mandatory rule applies only to rail, air
              // or ship above.
              if (!string.IsNullOrEmpty(dr["transDocDate"].ToString()))
              {
                  dr["transDocDate"] = dr["transDocDate"].ToString().Replace('-', '/');
                  if (dr["transDocDate"].ToString().Length > 10)
                  {
                      dr["transDocDate"] = dr["transDocDate"].ToString().Trim().Substring(0, 10);
                  }
                  if (!regdate.IsMatch(dr["transDocDate"].ToString()))
                  {
                      errDescription = errDescription + "<br/>Trans Date should be in (dd/mm/yyyy) format...!!!";
                  }
              }

              if (!string.IsNullOrEmpty(dr["vehicleNo"].ToString()))
              {

                  // A vehicle number passes if it matches any one of these six shapes. For
                  // example, "AB12CD1234" matches regVeh3 and "ABC1234" matches regVeh4.
                  Regex regVeh1 = new Regex(@"^[a-zA-Z]{2}[0-9]{6}$", RegexOptions.IgnoreCase),
                              regVeh2 = new Regex(@"^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{1}[0-9]{4}$", RegexOptions.IgnoreCase),
                              regVeh3 = new Regex(@"^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{2}[0-9]{4}$", RegexOptions.IgnoreCase),
                              regVeh4 = new Regex(@"^[a-zA-Z]{3}[0-9]{4}$", RegexOptions.IgnoreCase),
                              regVeh5 = new Regex(@"^[a-zA-Z]{2}[0-9]{3}[a-zA-Z]{1}[0-9]{4}$", RegexOptions.IgnoreCase),
                              regVeh6 = new Regex(@"^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{3}[0-9]{4}$", RegexOptions.IgnoreCase);
                  bool regVehhasMatchh = regVeh1.IsMatch(dr["vehicleNo"].ToString()),
                      regVehhasMatchh2 = regVeh2.IsMatch(dr["vehicleNo"].ToString()),
                      regVehhasMatchh3 = regVeh3.IsMatch(dr["vehicleNo"].ToString()),
                      regVehhasMatchh4 = regVeh4.IsMatch(dr["vehicleNo"].ToString()),
                      regVehhasMatchh5 = regVeh5.IsMatch(dr["vehicleNo"].ToString()),
                      regVehhasMatchh6 = regVeh6.IsMatch(dr["vehicleNo"].ToString());
                  // The fallback accepts any 8-character value starting with DF, TR, BP or NP,
                  // with no check on the rest. StartsWith is case-sensitive, so "df123456" does
                  // not qualify.
                  bool regVehhasMatchh8 = ((dr["vehicleNo"].ToString().StartsWith("DF") || dr["vehicleNo"].ToString().StartsWith("TR") || dr["vehicleNo"].ToString().StartsWith("BP") || dr["vehicleNo"].ToString().StartsWith("NP")) && dr["vehicleNo"].ToString().Length == 8);
                  if (!regVehhasMatchh && !regVehhasMatchh2 && !regVehhasMatchh3 && !regVehhasMatchh4 && !regVehhasMatchh5 && !regVehhasMatchh6 && (!regVehhasMatchh8))
                  {
                      errDescription = errDescription + "<br/> Invalid vehicle number. It must be in format of [AB1234, AB12A1234, AB12AB1234, ABC1234, AB123A1234, AB12ABC1234, DFXXXXXX (for Defence Vehicle), TRXXXXXX (for Temporary Vehicle), BPXXXXXX (for Bhutan), NPXXXXXX (for Nepal)]";
                  }

              }

              // Only the length is tested, so any 4, 6 or 8 characters pass.
              errDescription = errDescription + (string.IsNullOrEmpty(dr["hsnCode"].ToString()) ? "<br/>HSN is mandatory ...!!!" : dr["hsnCode"].ToString().Length == 4 || dr["hsnCode"].ToString().Length == 6 || dr["hsnCode"].ToString().Length == 8 ? "" : "<br/>HSN should be 4 or 6 or 8 digits number ...!!!");
              // A zero or negative assessable value gets the same message as a missing one, and
              // text that is not a number makes Convert.ToDecimal throw.
              errDescription = errDescription + (string.IsNullOrEmpty(dr["taxableAmount"].ToString()) ? "<br/>Assessable Value is mandatory ...!!!" : Convert.ToDecimal(dr["taxableAmount"].ToString())<=0 ?"<br/>Assessable Value is mandatory ...!!!":"");
              errDescription = errDescription + (!string.IsNullOrEmpty(dr["productName"].ToString()) && !regAN2.IsMatch(dr["productName"].ToString()) ? "<br/>Product only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : dr["productName"].ToString().Length > 100 ? "<br/>Product cannot be more than 100 characters ...!!!" : "");
              errDescription = errDescription + (!string.IsNullOrEmpty(dr["productDesc"].ToString()) && !regAN2.IsMatch(dr["productDesc"].ToString()) ? "<br/>Description only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : dr["productDesc"].ToString().Length > 100 ? "<br/>Description cannot be more than 100 characters ...!!!" : "");
              // An empty unit is allowed; a filled one must appear in Unit.
              if (dr["qtyUnit"].ToString() != "")
              {
                  if (Array.IndexOf(Unit, dr["qtyUnit"].ToString().ToUpper()) == -1)
                  {
                      errDescription = errDescription + "<br/>Unit is Invalid ...!!!";
                  }
              }

              string[] splitRate2 = dr["Rate"].ToString().Trim().Split('+');
              if (splitRate2.Length == 5)
              {
                  errDescription = errDescription + (Array.IndexOf(CGST, Convert.ToDouble(splitRate2[0])) == -1 ? "<br/>sgstRate is Invalid ...!!!" : "");
                  errDescription = errDescription + (Array.IndexOf(CGST, Convert.ToDouble(splitRate2[1])) == -1 ? "<br/>cgstRate is Invalid ...!!!" : "");
                  errDescription = errDescription + (Array.IndexOf(IGST, Convert.ToDouble(splitRate2[2])) == -1 ? "<br/>igstRate is Invalid ...!!!" : "");
                  errDescription = errDescription + (Array.IndexOf(CESS, Convert.ToDouble(splitRate2[3])) == -1 ? "<br/>cessRate is Invalid ...!!!" : "");
                  errDescription = errDescription + (Array.IndexOf(CESSavd, Convert.ToDouble(splitRate2[4])) == -1 ? "<br/>cessNonAdvol is Invalid ...!!!" : "");
                  
              }
              else
              {
                  // Any count other than five, such as "18" giving one part, gets this message. In
                  // that case the parts are not parsed, so the indexes 0 to 4 used later are never
                  // read for this row.
                  errDescription = errDescription + "<br/>No. of tax Rate are 5 and value found only " + splitRate2.Length.ToString();
              }

              // Writes the stored form back ("URP" becomes empty) so the filter below compares
              // against the same fromGstin value that accepted rows hold in WebtypeT.
              dr["fromGstin"]=dr["fromGstin"].ToString().Trim() != "URP" ? dr["fromGstin"].ToString().Trim() : "";


              // Rejects a line whose supply type, doc number and sender match a row already in
              // WebtypeT but whose total invoice value differs. For example, two lines of doc
              // "INV1" with totals 1000 and 1200 put this message on the second. Only accepted
              // rows are in WebtypeT, and quotes are doubled so the filter expression stays valid.
              if (WebtypeT.Select(" supplyType='" + dr["supplyType"].ToString().Replace("'", "''") + "' and docNo='" + dr["docNo"].ToString().Replace("'", "''") + "' and fromGstin='" + dr["fromGstin"].ToString().Replace("'", "''") + "' and totInvValue <>'" + dr["totInvValue"].ToString().Replace("'", "''") + "'").Length > 0)
              {
                  errDescription += "<br/> Please enter same Total invoice value for the single invoice of having Doc No " + dr["docNo"].ToString() + "...!!!";
              }
              // Only the length of quantity is checked; up to 10 characters pass.
              if (!string.IsNullOrEmpty(dr["quantity"].ToString()))
              {
                  if (dr["quantity"].ToString().Length > 10)
                  {
                      errDescription += "<br/>Invalid quantity...!!!";
                  }
              }
              if (errDescription != "")
              {
                  // The row is reported under its doc number and is not added to WebtypeT.
                  inserterror("eWayBill", dr["docNo"].ToString(), errDescription);
              }
              else
              {

                  // NewRow takes the WebtypeT schema, so every column named below must exist in
                  // the third table the procedure returned, or the assignment throws.
                  DataRow salesRow = WebtypeT.NewRow();
                  salesRow["codeno"] = codeno;
                  salesRow["InvId"] = count.ToString();
                  // Marks every row from this import with the source code "E".
                  salesRow["inv_src"] = "E";
                  salesRow["supplyType"] = dr["supplyType"].ToString().Trim();
                  salesRow["subSupplyType"] = dr["subSupplyType"].ToString().Trim();
                  salesRow["docType"] = dr["docType"].ToString().Trim();
                  salesRow["docNo"] = dr["docNo"].ToString().Trim();
                  salesRow["docDate"] = dr["docDate"].ToString().Trim();
                  salesRow["transType"] = dr["transType"].ToString().Trim();
                  salesRow["fromTrdName"] = dr["fromTrdName"].ToString().Trim();
                  salesRow["fromGstin"] = dr["fromGstin"].ToString().Trim() != "URP" ? dr["fromGstin"].ToString().Trim() : "";
                  salesRow["fromAddr1"] = dr["fromAddr1"].ToString().Trim();
                  salesRow["fromAddr2"] = dr["fromAddr2"].ToString().Trim();
                  salesRow["fromPlace"] = dr["fromPlace"].ToString().Trim();
                  salesRow["fromPincode"] = dr["fromPincode"].ToString().Trim();
                  salesRow["actualFromStateCode"] = dr["actualFromStateCode"].ToString().Trim();
                  salesRow["fromStateCode"] = dr["fromStateCode"].ToString().Trim();

                  salesRow["toTrdName"] = dr["toTrdName"].ToString().Trim();
                  salesRow["toGstin"] = dr["toGstin"].ToString().Trim() != "URP" ? dr["toGstin"].ToString().Trim() : "";
                  salesRow["toAddr1"] = dr["toAddr1"].ToString().Trim();
                  salesRow["toAddr2"] = dr["toAddr2"].ToString().Trim();
                  salesRow["toPlace"] = dr["toPlace"].ToString().Trim();
                  salesRow["toPincode"] = dr["toPincode"].ToString().Trim();
                  salesRow["actualToStateCode"] = dr["actualToStateCode"].ToString().Trim();
                  salesRow["toStateCode"] = dr["toStateCode"].ToString().Trim();

                  salesRow["productName"] = dr["productName"].ToString().Trim();
                  salesRow["productDesc"] = dr["productDesc"].ToString().Trim();
                  salesRow["hsnCode"] = dr["hsnCode"].ToString().Trim();
                  salesRow["qtyUnit"] = GetUnitValueByText(dr["qtyUnit"].ToString().Trim());
                  salesRow["quantity"] = dr["quantity"].ToString().Trim();
                  salesRow["taxableAmount"] = dr["taxableAmount"].ToString().Trim();

                  // Rate parts map by position: part 0 to cgstRate, part 1 to sgstRate, part 2 to
                  // igstRate, part 3 to cessRate and part 4 to cessNonAdvol. This is safe here
                  // because a row with a part count other than five has already been rejected.
                  salesRow["cgstRate"] = splitRate2[0].ToString();
                  salesRow["sgstRate"] = splitRate2[1].ToString();
                  salesRow["igstRate"] = splitRate2[2].ToString();
                  salesRow["cessRate"] = splitRate2[3].ToString();
                  salesRow["cessNonAdvol"] = splitRate2[4].ToString();
                  

                  salesRow["cgstValue"] = dr["cgstValue"].ToString().Trim();
                  salesRow["sgstValue"] = dr["sgstValue"].ToString().Trim();
                  salesRow["igstValue"] = dr["igstValue"].ToString().Trim();
                  salesRow["cessValue"] = dr["cessValue"].ToString().Trim();
                  salesRow["TotNonAdvolVal"] = dr["TotNonAdvolVal"].ToString().Trim();
                  salesRow["OthValue"] = dr["OthValue"].ToString().Trim();
                  salesRow["totInvValue"] = dr["totInvValue"].ToString().Trim();

                  salesRow["transMode"] = dr["transMode"].ToString().Trim();
                  salesRow["transDistance"] = dr["transDistance"].ToString().Trim();
                  salesRow["transporterName"] = dr["transporterName"].ToString().Trim();
                  salesRow["transporterId"] = dr["transporterId"].ToString().Trim();
                  salesRow["transDocNo"] = dr["transDocNo"].ToString().Trim();
                  salesRow["transDocDate"] = dr["transDocDate"].ToString().Trim();
                  salesRow["vehicleNo"] = dr["vehicleNo"].ToString().Trim();
                  salesRow["vehicleType"] = dr["vehicleType"].ToString().Trim();
                  // Adding the row also makes it visible to the same-invoice check for later rows.
                  WebtypeT.Rows.Add(salesRow);
              }

            }


            // Nothing is written while tblError holds any row, so one rejected line stops the
            // whole batch.
            if (tblError.Rows.Count == 0)
            {


                using (SqlBulkCopy bc = new SqlBulkCopy(constr))
                {
                    // Columns are mapped by name. Any column whose name contains "blankrt_", the
                    // prefix setTableColHeading_eway gives unrecognised headers, is left unmapped.
                    foreach (DataColumn dc in WebtypeT.Columns)
                    {
                        if (!dc.ColumnName.Contains("blankrt_"))
                        {
                            bc.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                        }
                    }
                    bc.DestinationTableName = "tempdb.dbo.EW_EX_Import_bill";
                    // BulkCopyTimeout is in seconds.
                    bc.BulkCopyTimeout = 1000;
                    bc.WriteToServer(WebtypeT);
                    bc.Close();
                }

                using (SqlConnection con = new SqlConnection(constr))
                {
                    con.Open();

                    // The second call, with action Import_stru_Mantian, runs only after the bulk
                    // copy finishes, so the procedure sees the rows just written to
                    // tempdb.dbo.EW_EX_Import_bill.
                    ds = SqlManager.GetDataSet(new SqlDataAdapter(new SqlCommand("usp_eway_createTempDbTable", con)
                    {
                        CommandType = CommandType.StoredProcedure,
                        Parameters = { 
                                                      new SqlParameter("@action", "Import_stru_Mantian"),
                                                      new SqlParameter("@codeno", codeno),
                                            
                                                  },
                        CommandTimeout = 240
                    }));
                    con.Close();
                }
            }

        }


        /// <summary>
        /// Prepares the eWayBill table for Process: it locates the header row, renames the columns
        /// and removes the rows down to and including the header.
        /// </summary>
        public void mapRowColumn()
        {

            // Names that Process expects. The renaming below is driven by setTableColHeading_eway,
            // not by this array.
            string[] Columns = { "supplyType", "subSupplyType", 
            "docType", "docNo", "docDate", "transType", "fromTrdName", 
            "fromGstin", "fromAddr1", "fromAddr2", "fromPlace", "fromPincode",
            "actualFromStateCode", "fromStateCode", "toTrdName", 
            "toGstin", "toAddr1", "toAddr2", "toPlace", "toPincode",  "actualToStateCode", 
            "toStateCode", "productName",  "productDesc","hsnCode",
            "qtyUnit", "quantity", "taxableAmount", 
            "Rate", 
            "cgstValue", "sgstValue", "igstValue", "cessValue", 
            "TotNonAdvolVal", 
            "OthValue","totInvValue", "transMode", "transDistance", "transporterName",
            "transporterId", "transDocNo", "transDocDate", "vehicleNo", "vehicleType" };
             // Stays 0 when no header is found in the first six rows, so row 0 is then treated as
             // the header.
             int Currrow=0;

            // Scans rows 0 to 5, and columns 0 to 4 of each, for a cell reading "supply type" or
            // "sub type", with or without " *", after trimming and lower-casing.
            for (int i = 0; i <= 5; i++)
            {
                if (i < Contant_ds.Tables["eWayBill"].Rows.Count)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        if (Contant_ds.Tables["eWayBill"].Rows[i][j].ToString().Trim().ToLower() == "supply type *" || Contant_ds.Tables["eWayBill"].Rows[i][j].ToString().Trim().ToLower() == "supply type" || Contant_ds.Tables["eWayBill"].Rows[i][j].ToString().Trim().ToLower() == "sub type *" || Contant_ds.Tables["eWayBill"].Rows[i][j].ToString().Trim().ToLower() == "sub type")
                        {
                            Currrow = i;
                            // Setting i to 5 and then breaking makes the outer loop's increment
                            // push i to 6, so scanning stops at the first match.
                            i = 5;
                            break;
                        }
                    }
                }
            }


            // Produces one comma-joined name per column, in column order, so ReNameC has one entry
            // for each column.
            string[] ReNameC = setTableColHeading_eway(Contant_ds.Tables["eWayBill"], Currrow).Split(',');



            // Deletes the row at index 0 Currrow + 1 times. For example, a header found at index 2
            // gives three deletions.
            for (int i = 0; i < Currrow + 1; i++)
            {
                Contant_ds.Tables["eWayBill"].Rows[0].Delete();
            }


            for (int i = 0; i < ReNameC.Length; i++)
            {
                // ColumnName must be unique within a DataTable, so two headers that map to the
                // same name, such as Shipto_Pincode and To_Pincode, make this assignment throw.
                Contant_ds.Tables["eWayBill"].Columns[i].ColumnName = ReNameC[i].ToString();
            }
        }

        /// <summary>
        /// Builds a comma-separated list of target names for the columns of dtTbl from the text in
        /// row headRow. Each header is matched with or without a trailing asterisk, and any column
        /// with unrecognised text gets "blankrt_" plus its index.
        /// </summary>
        public string setTableColHeading_eway(DataTable dtTbl, int headRow)
        {
            int colCount = 0;
            colCount = dtTbl.Columns.Count;
            string ColheadToSet = "";

            for (int co = 0; co < colCount; co++)
            {
                string colString = "";
                // Lower-cases, trims and removes spaces but keeps line breaks. For example, "Tax
                // Rate" on one line and "(S+C+I+Cess+CessNonAdvol)" on the next gives
                // "taxrate\n(s+c+i+cess+cessnonadvol)", which is why the "\n" variants below
                // exist.
                string CT = dtTbl.Rows[headRow][co].ToString().ToLower().Trim().Replace(" ", "");

                if (CT == "supplytype".ToLower() || CT == "supplytype*".ToLower()) colString = "supplyType";
                if (CT == "subtype".ToLower() || CT == "subtype*".ToLower()) colString = "subSupplyType";
                if (CT == "doctype*".ToLower() || CT == "doctype".ToLower()) colString = "docType";
                if (CT == "docno*".ToLower() || CT == "docno".ToLower()) colString = "docNo";
                if (CT == "docdate*".ToLower() || CT == "docdate".ToLower()) colString = "docDate";
                if (CT == "transactiontype*".ToLower() || CT == "transactiontype".ToLower()) colString = "transType";
                if (CT == "from_otherpartyname*".ToLower() || CT == "from_otherpartyname".ToLower()) colString = "fromTrdName";

                if (CT == "from_gstin*".ToLower() || CT == "from_gstin".ToLower()) colString = "fromGstin";
                if (CT == "from_address1*".ToLower() || CT == "from_address1".ToLower()) colString = "fromAddr1";
                if (CT == "from_address2*".ToLower() || CT == "from_address2".ToLower()) colString = "fromAddr2";
                if (CT == "from_place*".ToLower() || CT == "from_place".ToLower()) colString = "fromPlace";
                if (CT == "dispatch_pincode*".ToLower() || CT == "dispatch_pincode".ToLower()) colString = "fromPincode";
                if (CT == "billfrom_state*".ToLower() || CT == "billfrom_state".ToLower()) colString = "actualFromStateCode";
                if (CT == "dispatchfrom_state*".ToLower() || CT == "dispatchfrom_state".ToLower()) colString = "fromStateCode";

                if (CT == "to_otherpartyname*".ToLower() || CT == "to_otherpartyname".ToLower()) colString = "toTrdName";

                if (CT == "to_gstin*".ToLower() || CT == "to_gstin".ToLower()) colString = "toGstin";
                if (CT == "to_address1*".ToLower() || CT == "to_address1".ToLower()) colString = "toAddr1";
                if (CT == "to_address2*".ToLower() || CT == "to_address2".ToLower()) colString = "toAddr2";
                if (CT == "to_place*".ToLower() || CT == "to_place".ToLower()) colString = "toPlace";
                if (CT == "shipto_pincode*".ToLower() || CT == "shipto_pincode".ToLower()) colString = "toPincode";
                // Both "shipto_pincode" and "to_pincode" headers map to toPincode, and later
                // matches in this list overwrite earlier ones for the same cell.
                if (CT == "to_pincode*".ToLower() || CT == "to_pincode".ToLower()) colString = "toPincode";

                if (CT == "billto_state*".ToLower() || CT == "billto_state".ToLower()) colString = "actualToStateCode";
                // "billto_state" and "to_state" both map to actualToStateCode, and "shipto_state"
                // and "shiptostate" both map to toStateCode.
                if (CT == "to_state*".ToLower() || CT == "to_state".ToLower()) colString = "actualToStateCode";
                if (CT == "shipto_state*".ToLower() || CT == "shipto_state".ToLower()) colString = "toStateCode";
                if (CT == "shiptostate*".ToLower() || CT == "shiptostate".ToLower()) colString = "toStateCode";



                if (CT == "product*".ToLower() || CT == "product".ToLower()) colString = "productName";
                if (CT == "description*".ToLower() || CT == "description".ToLower()) colString = "productDesc";
                if (CT == "hsn*".ToLower() || CT == "hsn".ToLower()) colString = "hsnCode";
                if (CT == "unit*".ToLower() || CT == "unit".ToLower()) colString = "qtyUnit";
                if (CT == "qty*".ToLower() || CT == "qty".ToLower()) colString = "quantity";
                if (CT == "assessablevalue*".ToLower() || CT == "assessablevalue".ToLower()) colString = "taxableAmount";

                // The two Rate tests differ only in the line break kept from the cell text.
                if (CT == "taxrate(s+c+i+cess+cessnonadvol)*".ToLower() || CT == "taxrate(s+c+i+cess+cessnonadvol)".ToLower()) colString = "Rate";
                  if (CT == "taxrate\n(s+c+i+cess+cessnonadvol)*".ToLower() || CT == "taxrate\n(s+c+i+cess+cessnonadvol)".ToLower()) colString = "Rate";

                if (CT == "cgstamount*".ToLower() || CT == "cgstamount".ToLower()) colString = "cgstValue";
                if (CT == "sgstamount*".ToLower() || CT == "sgstamount".ToLower()) colString = "sgstValue";
                if (CT == "igstamount*".ToLower() || CT == "igstamount".ToLower()) colString = "igstValue";

                if (CT == "cessamount*".ToLower() || CT == "cessamount".ToLower()) colString = "cessValue";
                if (CT == "cessnonadvolamount*".ToLower() || CT == "cessnonadvolamount".ToLower()) colString = "TotNonAdvolVal";
                if (CT == "cessnonadvol\namount*".ToLower() || CT == "cessnonadvol\namount".ToLower()) colString = "TotNonAdvolVal";
                if (CT == "others*".ToLower() || CT == "others".ToLower()) colString = "OthValue";

                if (CT == "totalinvoicevalue*".ToLower() || CT == "totalinvoicevalue".ToLower()) colString = "totInvValue";
                if (CT == "transmode*".ToLower() || CT == "transmode".ToLower()) colString = "transMode";
                if (CT == "trans\nmode*".ToLower() || CT == "trans\nmode".ToLower()) colString = "transMode";

                if (CT == "distance(km)*".ToLower() || CT == "distance(km)".ToLower()) colString = "transDistance";
                if (CT == "distance\n(km)*".ToLower() || CT == "distance\n(km)".ToLower()) colString = "transDistance";
                // Compared after ToLower, so this matches "distancelevel(km)"; there is no
                // asterisk form.
                if (CT == "DistanceLevel(km)".ToLower() ) colString = "transDistance";


                

                if (CT == "transname*".ToLower() || CT == "transname".ToLower()) colString = "transporterName";
                if (CT == "transid*".ToLower() || CT == "transid".ToLower()) colString = "transporterId";

                if (CT == "transdocno*".ToLower() || CT == "transdocno".ToLower()) colString = "transDocNo";
                if (CT == "transdate*".ToLower() || CT == "transdate".ToLower()) colString = "transDocDate";

                if (CT == "vehicleno*".ToLower() || CT == "vehicleno".ToLower()) colString = "vehicleNo";
                if (CT == "vehicletype*".ToLower() || CT == "vehicletype".ToLower()) colString = "vehicleType";

                // Headers spelled VechileNo and VechileType map to the same fields as vehicleno
                // and vehicletype.
                if (CT == "VechileNo*".ToLower() || CT == "VechileNo".ToLower()) colString = "vehicleNo";
                if (CT == "VechileType*".ToLower() || CT == "VechileType".ToLower()) colString = "vehicleType";


                // The placeholder keeps the list the same length as the column count, so
                // mapRowColumn can rename every column by position.
                if (colString == "") colString = "blankrt_" + co.ToString();


                // Builds the list with commas only between names; none of the target names contain
                // a comma, so splitting on ',' gives them back unchanged.
                if (ColheadToSet == "")
                {
                    ColheadToSet = colString;
                }
                else
                {
                    ColheadToSet = ColheadToSet + "," + colString;
                }
            }


            return ColheadToSet;
        }

    }
}
