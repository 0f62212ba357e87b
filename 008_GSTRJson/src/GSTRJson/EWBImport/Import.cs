/*
 * Validates a JSON batch of e-way bills and stages the accepted ones in two tempdb tables. Process
 * deserializes ContantJson into RootObject and calls the usp_eway_createTempDbTable procedure
 * through dataConnSQL to get template master and item tables. It then checks each bill's header,
 * its subSupplyType/docType/GSTIN pairing and its items in order. A failing bill is reported
 * through inserterror under its docNo and kept out of the master table, while a passing bill gets
 * a sequential InvId that links its header row to its item rows. The two SqlBulkCopy writes run
 * only when tblError is empty and both tables have rows.
 */
using EvraNia;
using EvraNia.CommFunctions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Web;

namespace GSTRJson.EWBImport
{
    public class Import : Import_comman
    {
        /// <summary>
        /// Accepted subSupplyType codes for outward (supplyType "O") bills. A code outside this
        /// list marks the bill invalid and skips the docType and GSTIN pairing checks.
        /// </summary>
        private int[] SST_O = { 1, 3, 4, 5, 8, 9, 10, 11, 12 };
        /// <summary>
        /// Accepted subSupplyType codes for inward ("I") bills. Codes 1, 5, 8, 9 and 12 appear in
        /// both lists, 2, 6 and 7 are inward-only, and 3, 4, 10 and 11 are outward-only.
        /// </summary>
        private int[] SST_I = { 1, 2, 5, 6, 7, 8, 9, 12 };

        /// <summary>
        /// Accepted qtyUnit codes. Items are compared after upper-casing, so "kgs" passes as "KGS",
        /// and a null or empty unit is not checked at all.
        /// </summary>
        private string[] Unit = { "BAG", "BAL", "BDL", "BKL", "BOU", "BOX", "BTL", "BUN", "CAN", "CBM", "CCM", "CMS", "CTN", "DOZ", "DRM", "GGK", "GMS", "GRS", "GYD", "KGS", "KLR", "KME", "LTR", "MLT", "MTR", "MTS", "NOS", "OTH", "PAC", "PCS", "PRS", "QTL", "ROL", "SET", "SQF", "SQM", "SQY", "TBS", "TGM", "THD", "TON", "TUB", "UGS", "UNT", "YDS" };
        /// <summary>
        /// docType values allowed when subSupplyType is 1 or 3.
        /// </summary>
        private string[] docType_1_3 = { "INV", "BIL" };
        /// <summary>
        /// docType values allowed for outward bills with subSupplyType 9.
        /// </summary>
        private string[] docTypeO_9 = { "INV", "BIL", "CHL" };
        /// <summary>
        /// docType values allowed for inward bills with subSupplyType 9. Unlike the outward list,
        /// it also accepts BOE.
        /// </summary>
        private string[] docTypeI_9 = { "INV", "BIL", "CHL", "BOE" };
        /// <summary>
        /// docType values allowed when subSupplyType is 11 or 8.
        /// </summary>
        private string[] docType_11_8 = { "CHL", "OTH" };
        /// <summary>
        /// Pattern used for document numbers, trade names and transport document numbers: letters,
        /// digits, whitespace and the punctuation named in the "only Alphanumeric" messages.
        /// </summary>
        protected Regex regAN = new Regex("^[a-zA-Z0-9\\s-/.]+$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Wider pattern for addresses, places, product text and transporter names. It adds @, #,
        /// &amp; and comma to the regAN set.
        /// </summary>
        protected Regex regAN2 = new Regex(@"^[a-zA-Z0-9\s-/.@#&,]+$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Checks digit positions only: a day whose first digit is 0–3, a month whose first digit
        /// is 0–1, and a year starting "201" or "202". For example, "05/07/2021" matches but
        /// "5/7/2021" and "05/07/2009" do not.
        /// </summary>
        protected Regex regdate = new Regex("^[0-3][0-9]/[0-1][0-9]/[2][0][1-2][0-9]+$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Allowed item rates, used for both cgstRate and sgstRate. Lookup is by exact double
        /// value, so 2.5 matches 2.50 but 2.4 is rejected.
        /// </summary>
        private double[] CGST = { 0, 0.05, 0.125, 0.25, 1.50, 2.50, 3, 6, 9, 14 };
        /// <summary>
        /// Allowed IGST rates. Each entry is twice the CGST entry at the same position (for
        /// example, 18 against 9), but no check ties an item's three rates together.
        /// </summary>
        private double[] IGST = { 0, 0.1, 0.25, 0.5, 3, 5, 6, 12, 18, 28 };
        /// <summary>
        /// Allowed ad-valorem cess percentages for an item's cessRate.
        /// </summary>
        private double[] CESS = { 0, 1, 3, 5, 11, 12, 12.50, 15, 17, 20, 21, 22, 36, 49, 60, 61, 65, 71, 72, 89, 96, 142, 160, 204, 290 };
        /// <summary>
        /// Allowed non-ad-valorem cess amounts. Any other value, including a fraction, rejects the
        /// item.
        /// </summary>
        private double[] CESSavd = { 0, 400, 2076, 2747, 3668, 4006, 4170 };

        /// <summary>
        /// Runs the whole import in one pass. It throws when billLists is missing; otherwise
        /// validation problems are reported through inserterror and nothing reaches SQL while
        /// tblError has rows.
        /// </summary>
        public void Process()
        {
            string inputJson = string.Empty;
            DataSet ds = new DataSet();
            // Absent numeric keys deserialize as 0. Several checks below rely on that, treating 0
            // as "missing".
            GSTRJson.EWBImport.JSClass.RootObject root = JsonConvert.DeserializeObject<GSTRJson.EWBImport.JSClass.RootObject>(this.ContantJson);
            this.dicParam = new Dictionary<string, string>();
            this.dicParam.Add("@action", ("Import_stru_bills").ToString());
            this.dicParam.Add("@codeno", (this.codeno).ToString());
            this.strParm = "";
            // Names and values are filled in the same loop, so slot i of destinationArray holds
            // the value for the i-th "~"-separated name. Here strParm becomes "@action~@codeno",
            // paired with { "Import_stru_bills", codeno }.
            string[] destinationArray = new string[this.dicParam.Count];
            this.lpi = 0;
            foreach (KeyValuePair<string, string> pair in this.dicParam)
            {
                if (this.strParm == "")
                {
                    this.strParm = pair.Key.ToString();
                }
                else
                {
                    this.strParm = this.strParm + "~" + pair.Key.ToString();
                }
                destinationArray[this.lpi] = pair.Value;
                this.lpi++;
            }
            // Year must be convertible to an integer, or Convert.ToInt32 throws before any bill is
            // read.
            this.dcngst = new dataConnSQL(DBID, Convert.ToInt32(this.Year));
            // The first two result tables become the master and item tables. Their column names
            // must match the row keys assigned below and the tempdb target columns, because the
            // bulk copies map by name.
            DataSet dsTemp = this.dcngst.FillDataset("usp_eway_createTempDbTable", this.strParm, new object[] { destinationArray });
            DataTable dtMaster = dsTemp.Tables[0].Copy();
            DataTable dtItems = dsTemp.Tables[1].Copy();
            // Running id that links a master row to its item rows. Only bills whose header checks
            // pass take a number.
            int intInvID = 0;
            if (root.billLists != null)
            {
                string error = "";
                foreach (GSTRJson.EWBImport.JSClass.BillList bill in root.billLists)
                {
                    // Reset for each bill. Every header check appends its own <br/>-prefixed
                    // message, so one bill can report many problems at once. Pincodes are ints
                    // whose decimal text must be exactly 6 characters: 400001 passes, and 0 from a
                    // missing key fails. State codes go through varifyStatecode. Each GSTIN must
                    // match regGSTIN or be the literal "URP".
                    error = "";
                    //supplyType
                    error += string.IsNullOrEmpty(bill.supplyType) ? "<br/>supplyType is mandatory ...!!!" : (bill.supplyType != "I") && (bill.supplyType != "O") ? "<br/>supplyType is Either I Or O ...!!!" : "";
                    //subSupplyType
                    error += (bill.subSupplyType == 0) ? "<br/>subSupplyType is mandatory ...!!!" : "";
                    //docType
                    error += string.IsNullOrEmpty(bill.docType) ? "<br/>docType is mandatory ...!!!" : "";
                    //docNo
                    error += string.IsNullOrEmpty(bill.docNo) ? "<br/>docNo is mandatory ...!!!" : bill.docNo.Length > 16 ? "<br/>docNo cannot be more than 16 charaters ...!!!" : regAN.IsMatch(bill.docNo) ? "" : "<br/>docNo only Alphanumeric with /(Slash), -(Hyphen), .(dot) are allowed ...!!!";
                    //docDate
                    error += string.IsNullOrEmpty(bill.docDate) ? "<br/>docDate is mandatory ...!!!" : regdate.IsMatch(bill.docDate) ? "" : "<br/>docDate should be in (dd/mm/yyyy) format...!!!";
                    //transType
                    error += (bill.transType < 1 || bill.transType > 4) ? "<br/>transType is Missing/Invalid ...!!!" : "";
                    //fromTrdName
                    error += !string.IsNullOrEmpty(bill.fromTrdName) && (!regAN.IsMatch(bill.fromTrdName)) ? "<br/>fromTrdName only Alphanumeric with /(Slash), -(Hyphen), .(dot) are allowed ...!!!" : (bill.fromTrdName != null && bill.fromTrdName.Length > 100) ? "<br/>fromTrdName  cannot be more than 100 charaters ...!!!" : "";
                    //fromGstin
                    error += string.IsNullOrEmpty(bill.fromGstin) ? "<br/>fromGstin is mandatory ...!!!" : (bill.fromGstin.Length > 15) ? "<br/>fromGstin cannot be more than 15 charaters ...!!!" : !this.regGSTIN.IsMatch(bill.fromGstin) && (bill.fromGstin != "URP") ? "<br/>fromGstin is Missing/pattern Invalid...!!!" : "";
                    //fromAddr1
                    error += !string.IsNullOrEmpty(bill.fromAddr1) && (!regAN2.IsMatch(bill.fromAddr1)) ? "<br/>fromAddr1 only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : (bill.fromAddr1 != null && bill.fromAddr1.Length > 120) ? "<br/>fromAddr1  cannot be more than 120 charaters ...!!!" : "";
                    //fromAddr2
                    error += !string.IsNullOrEmpty(bill.fromAddr2) && (!regAN2.IsMatch(bill.fromAddr2)) ? "<br/>fromAddr2 only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : (bill.fromAddr2 != null && bill.fromAddr2.Length > 120) ? "<br/>fromAddr2  cannot be more than 120 charaters ...!!!" : "";
                    //fromPlace
                    error += !string.IsNullOrEmpty(bill.fromPlace) && (!regAN2.IsMatch(bill.fromPlace)) ? "<br/>fromPlace only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : (bill.fromPlace != null && bill.fromPlace.Length > 50) ? "<br/>fromPlace cannot be more than 50 charaters ...!!!" : "";
                    //fromPincode
                    error += bill.fromPincode.ToString().Length != 6 ? "<br/>fromPincode should be 6 digits number...!!!" : "";
                    //fromStateCode
                    error += varifyStatecode(bill.fromStateCode) ? "" : "<br/>fromStateCode is Missing/Invalid...!!!";
                    //actualFromStateCode
                    error += varifyStatecode(bill.actualFromStateCode) ? "" : "<br/>actualFromStateCode is Missing/Invalid...!!!";
                    //toTrdName
                    error += !string.IsNullOrEmpty(bill.toTrdName) && (!regAN.IsMatch(bill.toTrdName)) ? "<br/>toTrdName only Alphanumeric with /(Slash), -(Hyphen), .(dot) are allowed ...!!!" : (bill.toTrdName != null && bill.toTrdName.Length > 100) ? "<br/>toTrdName  cannot be more than 100 charaters ...!!!" : "";
                    //toGstin
                    error += string.IsNullOrEmpty(bill.toGstin) ? "<br/>toGstin is mandatory ...!!!" : (bill.toGstin.Length > 15) ? "<br/>toGstin cannot be more than 15 charaters ...!!!" : !this.regGSTIN.IsMatch(bill.toGstin) && (bill.toGstin != "URP") ? "<br/>toGstin is Missing/pattern Invalid...!!!" : "";
                    //toAddr1
                    error += !string.IsNullOrEmpty(bill.toAddr1) && (!regAN2.IsMatch(bill.toAddr1)) ? "<br/>toAddr1 only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : (bill.toAddr1 != null && bill.toAddr1.Length > 120) ? "<br/>toAddr1  cannot be more than 120 charaters ...!!!" : "";
                    //toAddr2
                    error += !string.IsNullOrEmpty(bill.toAddr2) && (!regAN2.IsMatch(bill.toAddr2)) ? "<br/>toAddr2 only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : (bill.toAddr2 != null && bill.toAddr2.Length > 120) ? "<br/>toAddr2  cannot be more than 120 charaters ...!!!" : "";
                    //toPlace
                    error += !string.IsNullOrEmpty(bill.toPlace) && (!regAN2.IsMatch(bill.toPlace)) ? "<br/>toPlace only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : (bill.toPlace != null && bill.toPlace.Length > 50) ? "<br/>toPlace  cannot be more than 50 charaters ...!!!" : "";
                    //toPincode
                    error += bill.toPincode.ToString().Length != 6 ? "<br/>toPincode should be 6 digits number ...!!!" : "";
                    //toStateCode
                    error += varifyStatecode(bill.toStateCode) ? "" : "<br/>toStateCode is Missing/Invalid...!!!";
                    //actualToStateCode
                    error += varifyStatecode(bill.actualToStateCode) ? "" : "<br/>actualToStateCode is Missing/Invalid...!!!";
                    // The pairing checks run only when supplyType, subSupplyType and docType are
                    // all present. Their absence has already been reported above.
                    if (!string.IsNullOrEmpty(bill.supplyType))
                    {
                        if (!(bill.subSupplyType == 0) && !string.IsNullOrEmpty(bill.docType))
                        {
                            bool loopState = true;

                            // For example, an inward bill with subSupplyType 3, which is
                            // outward-only, fails here and skips the docType rules.
                            if (bill.supplyType == "I" && Array.IndexOf<int>(SST_I, bill.subSupplyType) == -1)
                            {
                                error += "subSupplyType is Invalid ...!!!";
                                loopState = false;
                            }
                            else if (bill.supplyType == "O" && Array.IndexOf<int>(SST_O, bill.subSupplyType) == -1)
                            {
                                error += "subSupplyType is Invalid ...!!!";
                                loopState = false;
                            }
                            if (loopState == true)
                            {
                                // Only the first branch whose whole condition holds adds an error.
                                // A valid pair such as subtype 1 with "INV" matches no branch and
                                // passes.
                                if ((bill.subSupplyType == 1 || bill.subSupplyType == 3) && Array.IndexOf<string>(docType_1_3, bill.docType) == -1)
                                {
                                    error += "docType is Invalid ...!!!";

                                }

                                else if (bill.subSupplyType == 2 && bill.docType != "BOE")
                                {
                                    error += "docType is Invalid ...!!!";
                                }
                                else if (Array.IndexOf<int>(new int[] { 4, 5, 6, 7, 12, 10 }, bill.subSupplyType) != -1 && bill.docType != "CHL")
                                {
                                    // Subtypes 4, 5, 6, 7, 10 and 12 accept only CHL, whatever the
                                    // direction.
                                    error += "docType is Invalid ...!!!";
                                }
                                else if (bill.supplyType == "O" && bill.subSupplyType == 9 && Array.IndexOf<string>(docTypeO_9, bill.docType) == -1)
                                {
                                    // Outward subtype 9 accepts INV, BIL or CHL.
                                    error += "docType is Invalid ...!!!";
                                }
                                else if (bill.supplyType == "I" && bill.subSupplyType == 9 && Array.IndexOf<string>(docTypeI_9, bill.docType) == -1)
                                {
                                    // Inward subtype 9 also accepts BOE.
                                    error += "docType is Invalid ...!!!";
                                }
                                else if (bill.subSupplyType == 11 || bill.subSupplyType == 8)
                                {
                                    // Subtypes 11 and 8 accept CHL or OTH.
                                    if (Array.IndexOf<string>(docType_11_8, bill.docType) == -1)
                                    {
                                        error += "docType is Invalid ...!!!";
                                    }
                                }

                                // Type 9 with BOE is rejected unless fromGstin is URP.
                                if (!string.IsNullOrEmpty(bill.toGstin) && !string.IsNullOrEmpty(bill.toGstin))
                                {
                                    // Outward rules: an export (subtype 3) needs toGstin "URP",
                                    // and subtypes 11, 5, 12 and 10 need toGstin equal to
                                    // fromGstin. The unbraced if below is the body of that
                                    // else-if.
                                    if (bill.supplyType == "O")
                                    {
                                        if ((bill.subSupplyType == 3) && bill.toGstin != "URP")
                                        {
                                            error += "In case of Export Invoice toGstin should be URP...!!!";

                                        }
                                        else if (bill.subSupplyType == 11 || bill.subSupplyType == 5
                                            || bill.subSupplyType == 12 || bill.subSupplyType == 10)
                                        if (bill.toGstin != bill.fromGstin)
                                        {
                                            error += "In case of (Line Sales,Recipient Not Known,Exhibition or Fairs,For Own Use) toGstin should be equal to fromGstin...!!!";
                                        }
                                    }
                                    else if (bill.subSupplyType == 2 && bill.fromGstin != "URP")
                                    {
                                        // Inward import (subtype 2) must come from an unregistered
                                        // party, so fromGstin has to be "URP".
                                        error += "In case of Import Invoice fromGstin should be URP...!!!";
                                    }
                                    else if (bill.subSupplyType == 9 && bill.docType == "BOE" && bill.fromGstin != "URP")
                                    {
                                        error += "In case of SKD/CKD Invoice fromGstin should be URP...!!!";
                                    }
                                    else if (bill.subSupplyType == 5 || bill.subSupplyType == 12)
                                    {
                                        // Inward subtypes 5 and 12 need the same GSTIN on both
                                        // sides.
                                        if (bill.toGstin != bill.fromGstin)
                                        {
                                            error += "In case of (Exhibition or Fairs,For Own Use) fromGstin should be equal to toGstin...!!!";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //totInvValue
                    error += bill.totInvValue <= 0 ? "<br/>totInvValue is mandatory ...!!!" : "";
                    //transDistance
                    error += bill.transDistance <= 0 || bill.transDistance > 4000 ? "<br/>transDistance less than or equal to 4000 KM...!!!" : "";
                    //transMode
                    if (bill.transMode == 0)
                    {
                        // transMode 0 requires transporterId. Mode 1 adds no requirement, modes
                        // 2–4 need a transport document number and date, and any other value is
                        // rejected.
                        error += string.IsNullOrEmpty(bill.transporterId) ? "<br/>transporterId is mandatory ...!!!" : "";
                    }
                    else if (bill.transMode == 1)
                    {
                    }
                    else if (bill.transMode == 2 || bill.transMode == 3 || bill.transMode == 4)
                    {
                        // For modes 2–4, only presence is checked here; format and length follow
                        // further down.
                        error += string.IsNullOrEmpty(bill.transDocNo) ? "<br/>transDocNo is mandatory ...!!!" : "";
                        error += string.IsNullOrEmpty(bill.transDocDate) ? "<br/>transDocDate is mandatory ...!!!" : "";
                    }
                    else
                    {
                        // Reached for any transMode outside 0–4, for example 5 or -1.
                        error += "<br/>transMode is Invalid ...!!!";
                    }
                    error += (bill.transMode < 0 && bill.transMode > 4) ? "<br/>transMode is Invalid ...!!!" : "";
                    //transporterId
                    error += !string.IsNullOrEmpty(bill.transporterId) ? bill.transporterId.Length > 15 ? "<br/>transporterId cannot be more than 15 charaters ...!!!" : !this.regGSTIN.IsMatch(bill.transporterId) ? "<br/>transporterId is Missing/pattern Invalid...!!!" : "" : "";
                    //vehicleType
                    error += !string.IsNullOrEmpty(bill.transporterId) ? (bill.vehicleType == "O" || bill.vehicleType == "R" ? "" : "<br/>vehicleType Either Regular(R) or ODC(O) ...!!!") : "";
                    //transporterName
                    if (!string.IsNullOrEmpty(bill.transporterName))
                    {
                        // A given transporterName can collect both messages, one for bad
                        // characters and one for exceeding 100 characters.
                        if (!regAN2.IsMatch(bill.transporterName))
                        {
                            error += "<br/>transporterName (Alphanumeric with -,/,.,@,#,&,,, are allowed)";
                        }
                        if (bill.transporterName.Length > 100)
                        {
                            error += "<br/>transporterName  cannot be more than 100 charaters ...!!!";
                        }
                    }
                    //transDocNo
                    if (!string.IsNullOrEmpty(bill.transDocNo))
                    {
                        // A given transDocNo is limited to regAN characters and at most 15
                        // characters.
                        if (!regAN.IsMatch(bill.transDocNo))
                        {
                            error += "<br/>transDocNo (Alphanumeric with /(Slash), -(Hyphen), .(dot) are allowed)";
                        }
                        if (bill.transDocNo.ToString().Length > 15)
                        {
                            error += "<br/>Trans DocNo cannot be more than 15 characters ...!!!";
                        }
                    }
                    //transDocDate
                    if (!string.IsNullOrEmpty(bill.transDocDate))
                    {
                        // Format is checked whenever a date is given, even for modes that do not
                        // require it.
                        if (!regdate.IsMatch(bill.transDocDate))
                        {
                            error += "<br/>transDocDate should be in (dd/mm/yyyy) format...!!!";
                        }
                    }
                    //vehicleNo
                    if (!string.IsNullOrEmpty(bill.vehicleNo))
                    {
                        // A vehicle number is accepted if it fits any of these six
                        // case-insensitive shapes. For example, "AB12CD1234" fits regex3 and
                        // "ABC1234" fits regex4.
                        Regex regex1 = new Regex(@"^[a-zA-Z]{2}[0-9]{6}$", RegexOptions.IgnoreCase);
                        Regex regex2 = new Regex(@"^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{1}[0-9]{4}$", RegexOptions.IgnoreCase);
                        Regex regex3 = new Regex(@"^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{2}[0-9]{4}$", RegexOptions.IgnoreCase);
                        Regex regex4 = new Regex(@"^[a-zA-Z]{3}[0-9]{4}$", RegexOptions.IgnoreCase);
                        Regex regex5 = new Regex(@"^[a-zA-Z]{2}[0-9]{3}[a-zA-Z]{1}[0-9]{4}$", RegexOptions.IgnoreCase);
                        Regex regex6 = new Regex(@"^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{3}[0-9]{4}$", RegexOptions.IgnoreCase);

                        bool validVehicleNo1 = regex1.IsMatch(bill.vehicleNo as string);
                        bool validVehicleNo2 = regex2.IsMatch(bill.vehicleNo as string);
                        bool validVehicleNo3 = regex3.IsMatch(bill.vehicleNo as string);
                        bool validVehicleNo4 = regex4.IsMatch(bill.vehicleNo as string);
                        bool validVehicleNo5 = regex5.IsMatch(bill.vehicleNo as string);
                        bool validVehicleNo6 = regex6.IsMatch(bill.vehicleNo as string);
                        // Prefix route: the value starts with DF, TR, BP or NP and is exactly 8
                        // characters long. StartsWith here is case-sensitive, so "TR12AB34" passes
                        // only through this rule.
                        bool validVehicleNo7 = ((bill.vehicleNo as string).StartsWith("DF") || (bill.vehicleNo as string).StartsWith("TR") || (bill.vehicleNo as string).StartsWith("BP") || (bill.vehicleNo as string).StartsWith("NP")) && (bill.vehicleNo as string).Length == 8;

                        // A single message is added only when none of the seven checks succeeded.
                        if (!validVehicleNo1 && !validVehicleNo2 && !validVehicleNo3 && !validVehicleNo4 && !validVehicleNo5 && !validVehicleNo6 && !validVehicleNo7)
                        {
                            error += "<br/> Invalid vehicle number. It must be in format of [AB1234, AB12A1234, AB12AB1234, ABC1234, AB123A1234, AB12ABC1234, DFXXXXXX (for Defence Vehicle), TRXXXXXX (for Temporary Vehicle), BPXXXXXX (for Bhutan), NPXXXXXX (for Nepal)]";
                        }
                    }
                    // Header errors end the bill here. It is reported under its docNo and skipped
                    // before an InvId is taken, so its items are never examined.
                    if (error != "")
                    {
                        this.inserterror("Bill docNo.", bill.docNo, error);
                        continue;
                    }
                    // Ids start at 1. A bill that later fails on its items has already taken its
                    // id, so ids of stored bills can have gaps.
                    intInvID++;
                    DataRow row = dtMaster.NewRow();
                    row["codeno"] = codeno;
                    row["InvId"] = intInvID;
                    // Marks every row created by this import with source "J".
                    row["inv_src"] = "J";
                    row["userGstin"] = bill.userGstin;
                    // Maps "O" to "out" and "I" to "in". Other values cannot get this far, because
                    // the supplyType check above would have recorded an error.
                    row["supplyType"] = bill.supplyType == "O" ? "out" : bill.supplyType == "I" ? "in" : "";
                    row["subSupplyType"] = bill.subSupplyType;
                    row["docType"] = bill.docType;
                    row["docNo"] = bill.docNo;
                    row["docDate"] = bill.docDate;
                    row["transType"] = bill.transType;
                    // For subtype 8 from "URP", the GSTIN is stored blank and the trade name is
                    // replaced by "URP". Otherwise "URP" only blanks the GSTIN and the sent
                    // fromTrdName is kept.
                    if (bill.subSupplyType == 8 && bill.fromGstin == "URP")
                    {
                        row["fromGstin"] = "";
                        row["fromTrdName"] = "URP";

                    }
                    else
                    {
                        row["fromGstin"] = bill.fromGstin != "URP" ? bill.fromGstin : "";
                        row["fromTrdName"] = bill.fromTrdName;
                    }

                    row["fromAddr1"] = bill.fromAddr1;
                    row["fromAddr2"] = bill.fromAddr2;
                    row["fromPlace"] = bill.fromPlace;
                    row["fromPincode"] = bill.fromPincode;
                    row["fromStateCode"] = bill.fromStateCode;
                    row["actualFromStateCode"] = bill.actualFromStateCode;
                    // An unregistered recipient is stored with an empty GSTIN, while toTrdName is
                    // kept as sent.
                    row["toGstin"] = bill.toGstin != "URP" ? bill.toGstin : "";
                    row["toTrdName"] = bill.toTrdName;
                    row["toAddr1"] = bill.toAddr1;
                    row["toAddr2"] = bill.toAddr2;
                    row["toPlace"] = bill.toPlace;
                    row["toPincode"] = bill.toPincode;
                    row["toStateCode"] = bill.toStateCode;
                    row["actualToStateCode"] = bill.actualToStateCode;
                    row["totalValue"] = bill.totalValue;
                    row["cgstValue"] = bill.cgstValue;
                    row["sgstValue"] = bill.sgstValue;
                    row["igstValue"] = bill.igstValue;
                    row["cessValue"] = bill.cessValue;
                    row["TotNonAdvolVal"] = bill.TotNonAdvolVal;
                    row["OthValue"] = bill.OthValue;
                    row["totInvValue"] = bill.totInvValue;
                    row["transMode"] = bill.transMode;
                    row["transDistance"] = bill.transDistance;
                    row["transporterName"] = bill.transporterName;
                    row["transporterId"] = bill.transporterId;
                    row["transDocNo"] = bill.transDocNo;
                    row["transDocDate"] = bill.transDocDate;
                    row["vehicleNo"] = bill.vehicleNo;
                    row["vehicleType"] = bill.vehicleType;
                    // Copied as sent; no check is applied to mainHsnCode.
                    row["mainHsnCode"] = bill.mainHsnCode;
                    // Items are checked in order. The first item with any problem ends the loop,
                    // so later items go unchecked and the message lists only that item's problems.
                    foreach (GSTRJson.EWBImport.JSClass.ItemList item in bill.itemList)
                    {
                        // HSN digits are counted on the text as sent, so a leading zero counts;
                        // 0401 passes the 4-or-8 digit rule.
                        error += string.IsNullOrEmpty(item.hsnCode) ? "<br/>hsnCode is mandatory ...!!!" : Regex.IsMatch(item.hsnCode, "^([0-9]{4}|[0-9]{8})$") ? "" : "<br/>hsnCode should be 4 or 8 digits number ...!!!";
                        // Zero, which is also the value of a missing key, counts as absent.
                        error += item.taxableAmount <= 0 ? "<br/>taxableAmount is mandatory ...!!!" : "";
                        error += !string.IsNullOrEmpty(item.productName) && (!regAN2.IsMatch(item.productName)) ? "<br/>productName only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : (item.productName != null && item.productName.Length > 100) ? "<br/>productName cannot be more than 100 charaters ...!!!" : "";
                        error += !string.IsNullOrEmpty(item.productDesc) && (!regAN2.IsMatch(item.productDesc)) ? "<br/>productDesc only Alphanumeric with -,/,.,@,#,&,,, are allowed ...!!!" : (item.productDesc != null && item.productDesc.Length > 100) ? "<br/>productDesc cannot be more than 100 charaters ...!!!" : "";
                        // Upper-casing before the lookup makes "pcs" and "PCS" equivalent.
                        if (!string.IsNullOrEmpty(item.qtyUnit) && Array.IndexOf<string>(this.Unit, item.qtyUnit.ToString().ToUpper()) == -1)
                        {
                            error += "<br/>Unit is Invalid ...!!!";
                        }
                        // sgstRate is looked up in the CGST table because both halves share one
                        // rate list. For example, 9 passes and 9.5 fails.
                        error += Array.IndexOf<double>(CGST, item.sgstRate) == -1 ? "<br/>sgstRate is Invalid ...!!!" : "";
                        error += Array.IndexOf<double>(CGST, item.cgstRate) == -1 ? "<br/>cgstRate is Invalid ...!!!" : "";
                        error += Array.IndexOf<double>(IGST, item.igstRate) == -1 ? "<br/>igstRate is Invalid ...!!!" : "";
                        error += Array.IndexOf<double>(CESS, item.cessRate) == -1 ? "<br/>cessRate is Invalid ...!!!" : "";
                        // cessNonAdvol must be one of the listed amounts; 0 means none.
                        error += Array.IndexOf<double>(CESSavd, item.cessNonAdvol) == -1 ? "<br/>cessNonAdvol is Invalid ...!!!" : "";
                        // Stops at the first failing item, before a row is created for it.
                        if (error != "")
                        {
                            break;
                        }
                        // Every item row carries its bill's InvId, which is what joins the two
                        // staging tables.
                        DataRow row2 = dtItems.NewRow();
                        row2["codeno"] = codeno;
                        row2["InvId"] = intInvID;
                        row2["itemNo"] = item.itemNo;
                        row2["productName"] = item.productName;
                        row2["productDesc"] = item.productDesc;
                        row2["hsnCode"] = item.hsnCode;
                        row2["quantity"] = item.quantity;
                        row2["qtyUnit"] = item.qtyUnit;
                        row2["taxableAmount"] = item.taxableAmount;
                        row2["sgstRate"] = item.sgstRate;
                        row2["cgstRate"] = item.cgstRate;
                        row2["igstRate"] = item.igstRate;
                        row2["cessRate"] = item.cessRate;
                        row2["cessNonAdvol"] = item.cessNonAdvol;
                        dtItems.Rows.Add(row2);
                    }
                    // Any item error logs the bill and leaves its header row out of dtMaster.
                    if (error != "")
                    {
                        this.inserterror("Bill docNo.", bill.docNo, error);
                    }
                    else
                    {
                        dtMaster.Rows.Add(row);
                    }
                }
                // Writes happen only when tblError has no rows and both tables have at least one
                // row. A batch with any logged error therefore writes nothing.
                if ((((this.tblError.Rows.Count == 0) && (dtMaster.Rows.Count > 0)) && (dtItems.Rows.Count > 0)))
                {
                    using (SqlBulkCopy copy = new SqlBulkCopy(constr))
                    {
                        foreach (DataColumn column in dtMaster.Columns)
                        {
                            // Columns map by identical name. WriteToServer fails if a mapped name
                            // does not exist in the destination table.
                            copy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                        }
                        // The master rows are written first, then the items in a separate bulk
                        // copy.
                        copy.DestinationTableName = "tempdb.dbo.EW_Import_bill";
                        // BulkCopyTimeout is in seconds, so 0x3e8 allows 1000 seconds.
                        copy.BulkCopyTimeout = 0x3e8;
                        copy.WriteToServer(dtMaster);
                        copy.Close();
                    }
                    using (SqlBulkCopy copyItems = new SqlBulkCopy(constr))
                    {
                        foreach (DataColumn itemColumn in dtItems.Columns)
                        {
                            copyItems.ColumnMappings.Add(itemColumn.ColumnName, itemColumn.ColumnName);
                        }
                        copyItems.DestinationTableName = "tempdb.dbo.EW_Import_bill_item";
                        copyItems.BulkCopyTimeout = 0x3e8;
                        copyItems.WriteToServer(dtItems);
                        copyItems.Close();
                    }
                }
            }
            else
            {
                // Only a missing or null billLists throws. An empty list passes the check and
                // writes nothing.
                throw new Exception("No Record For Import");
            }
        }
        /// <summary>
        /// Accepts state codes 1–27, 29–37, 97 and 99. For example, 28, 38 and 0 (a missing key)
        /// return false.
        /// </summary>
        public bool varifyStatecode(int code)
        {
            if (((code >= 1 && code <= 27) || (code >= 29 && code <= 37))
                || (code == 97 || code == 99))
                return true;
            else
                return false;
        }

    }
}
