/*
 * Generates and cancels e-invoices, with optional linked e-way bills, for batches of documents
 * through the e-invoice API, and stores each outcome through the repositories. Each generate or
 * cancel call resets the shared errorList and APIobj fields. It validates every row first and
 * calls the API only for rows that pass. A reply counts as a failure when its error_cd or error is
 * non-empty; failures become text entries in the returned list, and successes are written to the
 * database with an inv_status code. ReadSignInvoice decodes a signed invoice token through
 * jose-jwt, loaded by reflection, using the public key of a certificate file under the site root.
 */
using GSTExtLib;
using Handler;
using GstHandler.Repository;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Web;
using GstHandler.Controller.EWay;

namespace GstHandler.Controller.EInvoice
{
    public class EICommon : CtrlComman
    {
        /// <summary>
        /// Position matches the numeric transport-mode code used in Eway_Validator: "1" maps to
        /// ROAD, "4" to SHIP, and index 0 is empty.
        /// </summary>
        public static string[] transMode = { "", "ROAD", "RAIL", "AIR", "SHIP" };
        /// <summary>
        /// Shared across calls and replaced at the start of EInvoice_Generate and EInvoice_Cancel,
        /// so the list those methods return is reused until the next call on the same instance.
        /// </summary>
        public List<string> errorList;
        public API_EInvoice APIobj;

        #region API
        /// <summary>
        /// Processes each row on its own, so one row's failure never stops the rest; the returned
        /// list holds only messages, with each block headed by the document number. E-way bill
        /// steps run only when withEway is true and the row's IsAppEway is set.
        /// </summary>
        public List<string> EInvoice_Generate(List<GDObject> Lobj, bool withEway)
        {
            APIobj = new API_EInvoice();
            errorList = new List<string>();
            foreach (GDObject row in Lobj)
            {
                // Carries the e-way/status record for this document; it starts at inv_status.I and
                // is upgraded below as API calls succeed.
                EGDObject obj = new EGDObject();
                obj.inum = row.inum;
                obj.period = row.period;
                obj.supply_type = row.supply_type;
                obj.inv_status = inv_status.I;

                Boolean IsNoError = true; // Check for any error True/False

                #region   Do Validation for E-Invoice

                List<string> errorList1 = EInvoice_Validator(row.GenerateObjects);
                if (errorList1.Count > 0)
                {
                    errorList.Add("For Document No. " + row.GenerateObjects.DocDtls.No);
                    errorList.AddRange(errorList1);
                    IsNoError = false;
                }

                #endregion

                #region   Do Validation for E-Way bill
                // Validation errors from both checks are collected before deciding, so a row can
                // report e-invoice and e-way problems together.
                if (withEway && row.IsAppEway)
                {
                    List<string> errorList2 = Eway_Validator(row.EwayObject, row.GenerateObjects.TranDtls.SupTyp);
                    if (errorList2.Count > 0)
                    {
                        errorList.Add("For Document No. " + row.GenerateObjects.DocDtls.No);
                        errorList.AddRange(errorList2);
                        IsNoError = false;
                    }
                }
                #endregion

                Log(Handler.HandlerCommon.codeno, "come in EInvoice_Generate");
                Log(Handler.HandlerCommon.codeno, "IsNoError=" + IsNoError.ToString());
                if (IsNoError)
                {
                    #region   API for E-Invoice
                    // Generate E-Invoice
                    var response = APIobj.Call(EI_API_Method.GENERATE, HandlerCommon.SerializeObject(row.GenerateObjects));
                    Log(Handler.HandlerCommon.codeno, "response=" + response);
                    JObject myObj = JsonConvert.DeserializeObject<JObject>(response);

                    // error_cd is checked before error. Either one stops this row, and both report
                    // the text of the error field.
                    if (!HandlerCommon.IsNullOrEmpty(myObj["error_cd"]))
                    {
                        errorList.Add("For Document No. " + row.GenerateObjects.DocDtls.No + " " + HandlerCommon.JOVal(myObj, "error"));
                    }
                    else if (!HandlerCommon.IsNullOrEmpty(myObj["error"]))
                    {
                        // A "Duplicate IRN" reply means the invoice was already registered, so the
                        // existing record is fetched by document details and stored as if it had
                        // just been generated.
                        if (HandlerCommon.JOVal(myObj, "error") == "Duplicate IRN")
                        {
                            Log(Handler.HandlerCommon.codeno, "come in Get Duplicate IRN Detail");
                            response = APIobj.CallGetBill(row.GenerateObjects.DocDtls);
                            JObject billObj = JsonConvert.DeserializeObject<JObject>(response);

                            if (!HandlerCommon.IsNullOrEmpty(billObj["error_cd"]))
                            {
                                errorList.Add("For Document No. " + row.GenerateObjects.DocDtls.No + " " + HandlerCommon.JOVal(billObj, "error"));
                            }
                            else if (!HandlerCommon.IsNullOrEmpty(billObj["error"]))
                            {
                                errorList.Add("For Document No. " + row.GenerateObjects.DocDtls.No + " " + HandlerCommon.JOVal(billObj, "error"));
                            }
                            else
                            {
                                row.AckNo = HandlerCommon.JOVal(billObj, "AckNo");
                                row.AckDt = HandlerCommon.JOVal(billObj, "AckDt");
                                row.Irn = HandlerCommon.JOVal(billObj, "Irn");
                                row.SignedInvoice = HandlerCommon.JOVal(billObj, "SignedInvoice");
                                row.SignedQRCode = HandlerCommon.JOVal(billObj, "SignedQRCode");
                                row.Status = HandlerCommon.JOVal(billObj, "Status");
                                Log(Handler.HandlerCommon.codeno, "irn details:-");
                                Log(Handler.HandlerCommon.codeno, "irn details:- AckDt=" + row.AckDt + " AckNo= " + row.AckNo + " Irn=" + row.Irn);

                                //import into software
                                Log(Handler.HandlerCommon.codeno, "Now going to insert duplicate irn details in software");
                                new repEInvoice().InsertEinvoice(row);

                                // The status code comes from the fetched Status and whether an
                                // EwbNo is present. For example, ACT with an EwbNo gives IEA, CNL
                                // with an EwbNo gives ICEC, and CNL without one gives IC. Any
                                // other case, such as ACT with no EwbNo, stays I.
                                if (row.GenerateObjects.DocDtls.Typ == "INV")
                                {
                                    // JOVal is called with a true third argument and its result
                                    // compared with null here, so an absent EwbNo is treated as no
                                    // e-way bill.
                                    if (row.Status == "ACT" && (HandlerCommon.JOVal(billObj, "EwbNo",true) != null))
                                    {
                                        obj.inv_status = inv_status.IEA;
                                    }
                                    else if (row.Status == "CNL" && (HandlerCommon.JOVal(billObj, "EwbNo",true) != null))
                                    {
                                        obj.inv_status = inv_status.ICEC;
                                    }
                                    else if (row.Status == "CNL" && (HandlerCommon.JOVal(billObj, "EwbNo",true) == null))
                                    {
                                        obj.inv_status = inv_status.IC;
                                    }
                                    else
                                    {
                                        obj.inv_status = inv_status.I;
                                    }

                                    if (HandlerCommon.JOVal(billObj, "EwbNo",true) != null)
                                    { 
                                        obj.EwbNo = HandlerCommon.JOVal(billObj, "EwbNo",true);
                                        obj.EwbDt = HandlerCommon.JOVal(billObj, "EwbDt",true);
                                        obj.EwbValidTill = HandlerCommon.JOVal(billObj, "EwbValidTill",true);
                                    }
                                    // Only INV documents get an e-way record, which matches the
                                    // fresh-generation path below.
                                    new repEWay().InsertEway(obj);
                                }
                            }
                        }
                        else
                        {
                            errorList.Add("For Document No. " + row.GenerateObjects.DocDtls.No + " " +HandlerCommon.JOVal(myObj, "error"));
                        }
                    }
                    else
                    {
                        // Success path: the acknowledgement, IRN and signed data from the reply
                        // are copied onto the row before it is saved.
                        row.AckNo = HandlerCommon.JOVal(myObj, "AckNo");
                        row.AckDt = HandlerCommon.JOVal(myObj, "AckDt");
                        row.Irn = HandlerCommon.JOVal(myObj, "Irn");
                        row.SignedInvoice = HandlerCommon.JOVal(myObj, "SignedInvoice");
                        row.SignedQRCode = HandlerCommon.JOVal(myObj, "SignedQRCode");
                        row.Status = HandlerCommon.JOVal(myObj, "Status");

                        // The e-way bill is requested with the IRN just issued, so it can only
                        // follow a successful e-invoice generation.
                        if (withEway && row.IsAppEway)
                        {
                            // Generate E-Way bill
                            row.EwayObject.Irn = row.Irn;
                            response = APIobj.Call(EI_API_Method.GENERATEEWB, HandlerCommon.SerializeObject(row.EwayObject));
                            myObj = JsonConvert.DeserializeObject<JObject>(response);

                            if (!HandlerCommon.IsNullOrEmpty(myObj["error_cd"]))
                            {
                                errorList.Add("For Document No. " + row.GenerateObjects.DocDtls.No + " " + HandlerCommon.JOVal(myObj, "error"));
                            }
                            else if (!HandlerCommon.IsNullOrEmpty(myObj["error"]))
                            {
                                errorList.Add("For Document No. " + row.GenerateObjects.DocDtls.No + " " + HandlerCommon.JOVal(myObj, "error"));
                            }
                            else
                            {
                                obj.EwbNo = HandlerCommon.JOVal(myObj, "EwbNo");
                                obj.EwbDt = HandlerCommon.JOVal(myObj, "EwbDt");
                                obj.EwbValidTill = HandlerCommon.JOVal(myObj, "EwbValidTill");
                                obj.inv_status = inv_status.IEA;
                            }
                        }

                        //Insert In database.
                        new repEInvoice().InsertEinvoice(row);
                        // Inserting the e-invoice comes after the e-way step so that obj already
                        // holds the final e-way fields and status when it is saved for INV
                        // documents.
                        if (row.GenerateObjects.DocDtls.Typ == "INV")
                        {
                            new repEWay().InsertEway(obj);
                        }
                    }
                    #endregion
                }
            }
            return errorList;
        }
        /// <summary>
        /// Cancels the e-way bill before the e-invoice. If the e-way cancellation fails, IsNoError
        /// is cleared and the e-invoice cancellation is skipped for that row.
        /// </summary>
        public List<string> EInvoice_Cancel(List<CDObject> Lobj)
        {
            APIobj = new API_EInvoice();
            errorList = new List<string>();
            foreach (CDObject row in Lobj)
            {
                Boolean IsNoError = true;

                #region   Do Validation of E-Invoice Cancel
                List<string> errorList1 = Validator.Validate(row.EICancel);
                if (errorList1.Count > 0)
                {
                    errorList.Add("For Document No. " + row.inum);
                    errorList.AddRange(errorList1);
                    IsNoError = false;
                }
                #endregion

                #region   Do Validation of E-Way bill Cancel
                if (row.IsAppEway)
                {
                    List<string> errorList2 = Validator.Validate(row.EwbCancel);
                    if (errorList2.Count > 0)
                    {
                        errorList.Add("For Document No. " + row.inum);
                        errorList.AddRange(errorList2);
                        IsNoError = false;
                    }
                }
                #endregion

                // Created whether or not validation passed; it is only saved when a cancellation
                // succeeds.
                var obj = new EGDObject();
                obj.inum = row.inum;
                obj.period = row.period;
                obj.supply_type = row.supply_type;

                if (IsNoError)
                {
                    #region   API for E-Invoice Cancel
                    if (row.IsAppEway)
                    {
                        //Cancel EWay bill
                        var response = APIobj.Call(EI_API_Method.CANEWB, HandlerCommon.SerializeObject(row.EwbCancel));
                        JObject myObj = JsonConvert.DeserializeObject<JObject>(response);

                        if (!HandlerCommon.IsNullOrEmpty(myObj["error_cd"]))
                        {
                            errorList.Add("For Document No. " + row.inum + " " + myObj.Property("error").Value);
                            IsNoError = false;
                        }
                        else if (!HandlerCommon.IsNullOrEmpty(myObj["error"]))
                        {
                            errorList.Add("For Document No. " + row.inum + " " + myObj.Property("error").Value);
                            IsNoError = false;
                        }
                        else
                        {
                            // The e-way number and reason come from the request sent, while
                            // cancelDate comes from the API reply.
                            obj.EwbNo = row.EwbCancel.ewbNo.ToString();
                            obj.cancelRsnCode = row.EwbCancel.cancelRsnCode;
                            obj.cancelRmrk = row.EwbCancel.cancelRmrk;
                            obj.cancelDate = HandlerCommon.JOVal(myObj, "cancelDate");
                            obj.inv_status = inv_status.IEC;
                            // This save is not limited to INV documents, unlike the one after the
                            // e-invoice cancel.
                            new repEWay().CancelEway(obj);
                        }
                    }

                    if (IsNoError)
                    {
                        //Cancel EInvoice
                        var response1 = APIobj.Call(EI_API_Method.CANCEL, HandlerCommon.SerializeObject(row.EICancel));
                        JObject myObj1 = JsonConvert.DeserializeObject<JObject>(response1);

                        if (!HandlerCommon.IsNullOrEmpty(myObj1["error_cd"]))
                        {
                            errorList.Add("For Document No. " + row.inum + " " + myObj1.Property("error").Value);
                        }
                        else if (!HandlerCommon.IsNullOrEmpty(myObj1["error"]))
                        {
                            errorList.Add("For Document No. " + row.inum + " " + myObj1.Property("error").Value);
                        }
                        else
                        {
                            row.CancelDate = HandlerCommon.JOVal(myObj1, "CancelDate");

                            //Update in database
                            new repEInvoice().CancelEinvoice(row);
                            // If the e-way bill was cancelled earlier in this loop, obj is at IEC
                            // and becomes ICEC; otherwise it becomes IC.
                            obj.inv_status = (obj.inv_status == inv_status.IEC) ? inv_status.ICEC : inv_status.IC;
                            if (row.Typ == "INV")
                            {
                                new repEWay().CancelEway(obj);
                            }
                        }
                    }
                    #endregion
                }
            }
            return errorList;
        }
        #endregion

        #region validation
        /// <summary>
        /// Whitespace-only input becomes null, and any other input is returned untrimmed. For
        /// example, "  " gives null and " A " gives " A ".
        /// </summary>
        public string BlanktoNull(string val)
        {
            if (string.IsNullOrEmpty(val.Trim()))
            {
                val = null;
            }
            return val;
        }
        public double? BlanktoDouble(string val)
        {
            if (string.IsNullOrEmpty(val.Trim()))
            {
                return 0;
            }
            return Convert.ToDouble(val.Trim());
        }
        //Validate E-Invoice
        public List<string> EInvoice_Validator(EIDtls o)
        {
            // Runs attribute validation on the invoice and then on every line item, adding item
            // errors to the same list.
            List<string> l = Validator.Validate(o);

            foreach (EISchema.ItemList li in o.ItemList)
            {
                l.AddRange(Validator.Validate(li));
            }

            // "URP" as the buyer GSTIN is accepted only for the export supply types EXPWP and
            // EXPWOP.
            if (o.BuyerDtls.Gstin == "URP" && o.TranDtls.SupTyp != "EXPWP" && o.TranDtls.SupTyp != "EXPWOP")
            {
                l.Add("Buyer Gstin Cannot be Blank~Buyer");
            }
            // Applies only when export details are present but the country code is empty; a null
            // ExpDtls is left to the attribute validation.
            if (o.TranDtls.SupTyp.StartsWith("EXP") && o.ExpDtls != null && (string.IsNullOrEmpty(o.ExpDtls.CntCode)))
            {
                l.Add("For Document No. " + o.DocDtls.No + " error : In export detail please fill Foreign County Name.");
            }
            return l;
        }
        //Validate E-Way bill
        public List<string> Eway_Validator(EISchema.EwayDtls o, string SupTyp)
        {

            // The original mode is kept in m because o.TransMode is nulled for mode "0" before
            // Validate runs. That change stays on the object, which is later serialized for the
            // e-way API call.
            string m = o.TransMode;
            if (m == "0")
            {
                o.TransMode = null;
            }
            List<string> l = Validator.Validate(o);

            // Mode "0" requires only a transporter id, for Part-A. Every other mode, including
            // null, falls into the else branch.
            if (m == "0")
            {
                if (string.IsNullOrEmpty(o.TransId))
                {
                    l.Add("Transporter Id is Mandetory, for generate Part-A~Transport");
                }
            }
            else
            {
                if ((m == "1") && string.IsNullOrEmpty(o.VehNo))
                {
                    l.Add("If mode of transportation is Road, then the transport Vehicle number is Mandetory~Transport");
                }
                if ((m == "1") && string.IsNullOrEmpty(o.VehType))
                {
                    l.Add("If mode of transportation is Road, then the transport Vehicle type is Mandetory~Transport");
                }
                // Any mode other than "1" (road) needs a transport document number and date
                // instead of vehicle details.
                if ((m != "1") && string.IsNullOrEmpty(o.TransDocNo))
                {
                    l.Add("If mode of transportation is Ship, Air, Rail, then the transport document number is Mandetory~Transport");
                }
                if ((m != "1") && string.IsNullOrEmpty(o.TransDocDt))
                {
                    l.Add("If mode of transportation is Ship, Air, Rail, then the transport document date is Mandetory~Transport");
                }
            }
            // The vehicle number is checked whenever one is given, whatever the mode. It passes if
            // any pattern matches; for example, AB12CD1234 matches the third pattern (2 letters, 2
            // digits, 2 letters, 4 digits).
            if (!string.IsNullOrEmpty(o.VehNo))
            {
                bool flag1 = new Regex(@"^[a-zA-Z]{2}[0-9]{6}$", RegexOptions.IgnoreCase).IsMatch(o.VehNo);
                bool flag2 = new Regex(@"^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{1}[0-9]{4}$", RegexOptions.IgnoreCase).IsMatch(o.VehNo);
                bool flag3 = new Regex(@"^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{2}[0-9]{4}$", RegexOptions.IgnoreCase).IsMatch(o.VehNo);
                bool flag4 = new Regex(@"^[a-zA-Z]{3}[0-9]{4}$", RegexOptions.IgnoreCase).IsMatch(o.VehNo);
                bool flag5 = new Regex(@"^[a-zA-Z]{2}[0-9]{3}[a-zA-Z]{1}[0-9]{4}$", RegexOptions.IgnoreCase).IsMatch(o.VehNo);
                bool flag6 = new Regex(@"^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{3}[0-9]{4}$", RegexOptions.IgnoreCase).IsMatch(o.VehNo);
                // These prefixes are compared case-sensitively and need exactly 8 characters in
                // total, such as TR123456, unlike the case-insensitive regexes above.
                bool flag7 = (o.VehNo.StartsWith("DF") || o.VehNo.StartsWith("TR") || o.VehNo.StartsWith("BP") || o.VehNo.StartsWith("NP")) && (o.VehNo.Length == 8);

                if (!flag1 && !flag2 && !flag3 && !flag4 && !flag5 && !flag6 && !flag7)
                {
                    l.Add("Invalid vehicle number. It must be in format of [AB1234, AB12A1234, AB12AB1234, ABC1234, AB123A1234, AB12ABC1234, DFXXXXXX (for Defence Vehicle), TRXXXXXX (for Temporary Vehicle), BPXXXXXX (for Bhutan), NPXXXXXX (for Nepal)]~Transport");    
                }
            }

            // Export supply types need ship-to details on the e-way object.
            if (SupTyp.StartsWith("EXP") && o.ExpShipDtls == null)
            {
                l.Add("Ship to details are mandatory for export transactions to generate e-Way Bill.~Transport"); 
            }

            return l;
        }

        #endregion

        /// <summary>
        /// Decodes a signed invoice token through Jose.JWT.Decode, loaded by reflection from
        /// jose-jwt.dll in the site's bin folder. It throws if that file is missing.
        /// </summary>
        public string ReadSignInvoice(string sginInv)
        {
            Log(Handler.HandlerCommon.codeno, "[sginInv] : " + sginInv);
            var output = default(string); ;

            if (!File.Exists(HttpContext.Current.Server.MapPath("~/bin/jose-jwt.dll")))
            {
                throw new Exception("jose-jwt.dll file not found !");
            }

            // Assembly.LoadFrom loads the DLL at run time. GetMethod picks the Decode overload
            // whose parameters are a string and the runtime type of the key, and since Decode is
            // invoked as a static method, the target argument passed to Invoke has no effect.
            Type type = Assembly.LoadFrom(HttpContext.Current.Server.MapPath("~/bin/jose-jwt.dll")).GetType("Jose.JWT");

            var secKey = PubKey();
            output = (string)type.GetMethod("Decode", new Type[] { typeof(string), secKey.GetType() }).Invoke(type, new object[] { sginInv, secKey });

            // Every occurrence of the literal date string in this Replace call is removed from the
            // decoded text, so those values come out as empty text.
            output = output.Replace("1900-01-01", "");
            Log(Handler.HandlerCommon.codeno, "[output] : " + output);
            return output;
        }

        /// <summary>
        /// Takes the RSA public key from the certificate and casts it to RSACryptoServiceProvider,
        /// which matches the key type passed to Decode.
        /// </summary>
        private static System.Security.Cryptography.RSACryptoServiceProvider PubKey()
        {
            return (System.Security.Cryptography.RSACryptoServiceProvider)X509().PublicKey.Key;
        }

        /// <summary>
        /// Loads the .p12 file from disk on every call. MachineKeySet keeps the private key in the
        /// machine key store rather than the user profile, and Exportable allows the key to be
        /// exported.
        /// </summary>
        private static X509Certificate2 X509()
        {
            return new X509Certificate2(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/jwt-2048.p12"), "<CERTIFICATE_PASSWORD>",
                   X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable);
        }
    }
}
