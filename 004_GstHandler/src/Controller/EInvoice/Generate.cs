/*
 * Serves the e-invoice screens. Load reads the ActionType request value and either lists bills,
 * builds one invoice's payload for preview or download, submits a batch posted as JSON, exports
 * the list of changed e-invoices, or pairs a rebuilt invoice with its stored signed copy. Every
 * builder follows the same path: seller rows from repPartInfo, the bill DataSet from
 * GetSingelBill, then FillObject maps the header row and item table into EIDtls. When an e-way
 * bill is wanted, FillEWBObject then maps that same header row into EwayDtls. FillObject rewrites
 * some header columns in place, so it must run before FillEWBObject on a row. Results go back
 * through HandlerCommon.Resp as status, msg and data.
 */
using System;
using System.Collections.Generic;
using System.Web;
using GstHandler;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Handler;

namespace GstHandler.Controller.EInvoice
{
    /// <summary>
    /// Keeps no state of its own apart from the errorList member that FillObject appends to.
    /// Request values come from HandlerCommon.nvc and replies go to HandlerCommon.Resp, and data
    /// access, validation and submission come from the repEInvoice base.
    /// </summary>
    public class Generate : Repository.repEInvoice, ICTRLHandler
    {
        public void Load()
        {

            // ActionType values are matched exactly and case-sensitively; a missing or
            // unrecognised value falls through to the "Invalid Request" error at the end.
            if (HandlerCommon.nvc["ActionType"] == "load")
            {
                // The rows GetSPDetail returns for "BillforGenerate" are serialized unchanged as
                // the response data.
                DataTable dt = GetSPDetail("BillforGenerate");
                HandlerCommon.Resp.data = HandlerCommon.SerializeObject(dt);
            }
            else if (HandlerCommon.nvc["ActionType"] == "SingleInvoice")
            {
                SingleInvoice();
            }
            else if (HandlerCommon.nvc["ActionType"] == "UploadInvoice")
            {
                UploadInvoice();
            }
            else if (HandlerCommon.nvc["ActionType"] == "ChangeEILoad")
            {
                ChangeEILoad();
            }
            else if (HandlerCommon.nvc["ActionType"] == "ChangeSingleInvoice")
            {
                ChangeSingleInvoice();
            }
            else
            {
                HandlerCommon.Resp.status = Handler.enstatus.error;
                HandlerCommon.Resp.msg = "Invalid Request";
            }
        }
        /// <summary>
        /// Requires invid and period as integer strings and Typ; if one is missing, ToString on
        /// null throws NullReferenceException. Only the first row of table 0 is used as the header,
        /// and table 1 supplies the items.
        /// </summary>
        private void SingleInvoice()
        {
            DataRow pmnam = GstHandler.Repository.repPartInfo.GetInfo(CtrlComman.CIconn);
            DataRow pmadd = GstHandler.Repository.repPartInfo.GetAddress();
            DataSet Invoice = GetSingelBill(Convert.ToInt32(HandlerCommon.nvc["invid"].ToString()), Convert.ToInt32(HandlerCommon.nvc["period"].ToString()), HandlerCommon.nvc["Typ"].ToString());

            // Starts false because FillObject can only ever set it to true.
            bool IsGoods = false;
            EIDtls dtls = FillObject(pmnam, pmadd, Invoice.Tables[0].Rows[0], Invoice.Tables[1], ref IsGoods);
            // Validator messages come first; any e-way messages are appended after them.
            List<string> errorList = EInvoice_Validator(dtls);

            EISchema.EwayDtls ewaydtls = new EISchema.EwayDtls();

            // Convert.ToBoolean accepts "true" or "false" in any case and treats a missing (null)
            // value as false; any other text throws FormatException.
            if (Convert.ToBoolean(HandlerCommon.nvc["withEway"]))
            {
                // IsGoods is true only for an INV document with at least one item whose IsServc is
                // "N". For example, an INV made up only of service items, or any CRN, gets the
                // refusal message instead of e-way details.
                if (IsGoods)
                {
                    ewaydtls = FillEWBObject(Invoice.Tables[0].Rows[0]);
                    errorList.AddRange(Eway_Validator(ewaydtls, dtls.TranDtls.SupTyp));
                }
                else
                {
                    ewaydtls = null;
                    errorList.Add("For Document No. " + dtls.DocDtls.No + " error : E-way Bill can not generated for document types of Debit Note and Credit Note and Services.");
                }
            }
            else {
                ewaydtls = null;
            }


            // NullValueHandling.Ignore is passed so null members, such as sections FillObject
            // never created, can be left out of the JSON.
            string resp = HandlerCommon.SerializeObject(dtls, Newtonsoft.Json.NullValueHandling.Ignore);
            string ewdresp = HandlerCommon.SerializeObject(ewaydtls, Newtonsoft.Json.NullValueHandling.Ignore);
            // Holds the JSON literal null when there are no errors, so the hand-built envelope
            // below is still valid JSON.
            string error = "null";
            if (errorList.Count > 0)
            {
                error = HandlerCommon.SerializeObject(errorList);
            }

            // With Down set to "Y", only the invoice JSON is written through CreateJsonfile; e-way
            // details and errors are not included, and Resp.data is left untouched.
            if (HandlerCommon.nvc["Down"] == "Y")
            {
                CreateJsonfile("EIJson.json", resp);
            }
            else
            {
                // The envelope is built by string concatenation, so each of the three parts must
                // already be valid JSON text.
                HandlerCommon.Resp.data = "{ \"Inv\" : " + resp + ", \"Eway\" : " + ewdresp + ", \"error\" : " + error + "}";
            }
        }
        /// <summary>
        /// The request body is a JSON array of rows with invid, period and Typ, and each row is
        /// turned into a GDObject. If e-way bills are requested and any document is not goods, the
        /// whole batch is held back. The response is either a warning carrying the error list or a
        /// success message.
        /// </summary>
        private void UploadInvoice()
        {
            String jsonString = "";
            using (System.IO.StreamReader inputStream = new System.IO.StreamReader(System.Web.HttpContext.Current.Request.InputStream))
            {
                jsonString = inputStream.ReadToEnd();
            }
            // JsonConvert builds the DataTable's columns from the array's objects, so every row
            // needs the invid, period and Typ properties read below.
            DataTable dt = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(jsonString);
            DataRow pmnam = GstHandler.Repository.repPartInfo.GetInfo(CtrlComman.CIconn);
            DataRow pmadd = GstHandler.Repository.repPartInfo.GetAddress();
            List<GDObject> DocList = new List<GDObject>();
            List<string> errorList = new List<string>();
            // Read once and applied to every document in the batch.
            bool IseWaypart = Convert.ToBoolean(HandlerCommon.nvc["withEway"]);
            foreach (DataRow item in dt.Rows)
            {
                GDObject obj = new GDObject();
                obj.period = Convert.ToInt32(item["period"].ToString());
                obj.Typ = item["Typ"].ToString();
                // Every document in the batch is sent as an outward supply.
                obj.supply_type = "out";
                // Reset here because FillObject only ever sets the flag to true. Passing the field
                // by ref lets FillObject write into the object directly.
                obj.IsAppEway = false;
                DataSet Invoice = GetSingelBill(Convert.ToInt32(item["invid"].ToString()), obj.period, obj.Typ);
                EIDtls dtls = FillObject(pmnam, pmadd, Invoice.Tables[0].Rows[0], Invoice.Tables[1], ref obj.IsAppEway);
                obj.GenerateObjects = dtls;
                if (IseWaypart)
                {
                    if (obj.IsAppEway)
                    {
                        obj.EwayObject = FillEWBObject(Invoice.Tables[0].Rows[0]);
                    }
                    else
                    {
                        errorList.Add("For Document No. " + obj.GenerateObjects.DocDtls.No + " error : E-way Bill can not generated for document types of Debit Note and Credit Note and Services.");
                    }
                }
                // inum carries the document number built by FillObject.
                obj.inum = dtls.DocDtls.No;
                DocList.Add(obj);
            }
            // Submission happens only when every document passed the e-way check; a single
            // ineligible document stops the whole batch from being generated.
            if (errorList.Count == 0)
            {
                errorList.AddRange(EInvoice_Generate(DocList, IseWaypart));
            }

            // Covers both eligibility errors and messages returned by EInvoice_Generate; in either
            // case Resp.data holds the list as JSON.
            if (errorList.Count > 0)
            {
                HandlerCommon.Resp.data = HandlerCommon.SerializeObject(errorList);
                HandlerCommon.Resp.status = Handler.enstatus.warning;
            }
            else
            {
                HandlerCommon.Resp.msg = "Process Complete";
                HandlerCommon.Resp.status = Handler.enstatus.success;
            }
        }
        /// <summary>
        /// The Export value picks the output. ".xls" and ".rtf" put a base64 file into Resp.msg;
        /// any other value, including none, puts JSON rows into Resp.data.
        /// </summary>
        private void ChangeEILoad()
        {
            DataTable dt = GetEIChangedList();
            if (HandlerCommon.nvc["Export"] == ".xls")
            {
                ExcelWork excel = new ExcelWork();
                ExSheet sheet = new ExSheet();
                sheet.Name = "WorkBook";
                sheet.Title = new string[] { "Change E-Invoice Report" };
                // Each column pairs a heading with a column name of dt ("Typ", "ctin" and so on),
                // so renaming a result column also needs a change here and in the RTF branch.
                sheet.Column.Add(new ExSheetColumn( 10, "Type", "Typ", "string"));
                sheet.Column.Add(new ExSheetColumn( 20, "GSTIN", "ctin", "string"));
                sheet.Column.Add(new ExSheetColumn( 40, "Recipient Name", "cname", "string"));
                sheet.Column.Add(new ExSheetColumn( 20, "No.", "NO", "string"));
                sheet.Column.Add(new ExSheetColumn( 15, "Date", "Dt", "string"));
                sheet.Column.Add(new ExSheetColumn( 40, "Irn", "Irn", "string"));
                sheet.Column.Add(new ExSheetColumn( 20, "Ack No.", "AckNo", "string"));
                sheet.Column.Add(new ExSheetColumn( 20, "Ack Dt.", "AckDt", "string"));

                sheet.Table = dt;
                excel.Sheet(sheet);
                HandlerCommon.Resp.msg = excel.toBase64();
            }
            else if (HandlerCommon.nvc["Export"] == ".rtf")
            {
                RTFWork rtf = new RTFWork();
                rtf.PageType = 1;
                rtfPage rsheet = new rtfPage();
                rsheet.Name = "WorkBook";
                rsheet.Title = new string[] { "Change E-Invoice Report" };
                rtfTable rtable = new rtfTable();
                // The RTF table adds a leading "S.no" column bound to "sr" that the spreadsheet
                // does not have.
                rtable.Column.Add(new rtfTableCol(500, "S.no", "sr", "string", false, "C"));
                rtable.Column.Add(new rtfTableCol(1000, "Type", "Typ", "string"));
                rtable.Column.Add(new rtfTableCol(1500, "GSTIN", "ctin", "string"));
                rtable.Column.Add(new rtfTableCol(2500, "Recipient Name", "cname", "string"));
                rtable.Column.Add(new rtfTableCol(1000, "No.", "NO", "string"));
                rtable.Column.Add(new rtfTableCol(1000, "Date", "Dt", "string"));
                rtable.Column.Add(new rtfTableCol(2500, "Irn", "Irn", "string"));
                rtable.Column.Add(new rtfTableCol(1000, "Ack No.", "AckNo", "string"));
                rtable.Column.Add(new rtfTableCol(1000, "Ack Dt.", "AckDt", "string"));
                rtable.Table = dt;
                rsheet.tblStrucher.Add(rtable);
                rtf.Sheet(rsheet);
                HandlerCommon.Resp.msg = rtf.toBase64();
            }
            else
            {
                // Only the JSON path sets a date format: DateTime values become day, abbreviated
                // month name and four-digit year, instead of the converter's ISO default.
                IsoDateTimeConverter dateformate = new IsoDateTimeConverter();
                dateformate.DateTimeFormat = "dd-MMM-yyyy";
                HandlerCommon.Resp.data = JsonConvert.SerializeObject(dt, Newtonsoft.Json.Formatting.None, dateformate);
            }
        }
        /// <summary>
        /// Rebuilds the invoice from current data and looks up the stored e-invoice for it, so the
        /// caller gets both versions side by side. sinInvoice is "{}" when no stored record exists.
        /// </summary>
        private void ChangeSingleInvoice()
        {
            DataRow pmnam = GstHandler.Repository.repPartInfo.GetInfo(CtrlComman.CIconn);
            DataRow pmadd = GstHandler.Repository.repPartInfo.GetAddress();
            DataSet Invoice = GetSingelBill(Convert.ToInt32(HandlerCommon.nvc["invid"].ToString()), Convert.ToInt32(HandlerCommon.nvc["period"].ToString()), HandlerCommon.nvc["Typ"].ToString());
            bool IsGoods = false;
            EIDtls dtls = FillObject(pmnam, pmadd, Invoice.Tables[0].Rows[0], Invoice.Tables[1], ref IsGoods);
            // The lookup is keyed on the document number from the rebuilt invoice, not on invid,
            // together with period and Typ.
            DataTable dt = GetEInvoiceDetail(dtls.DocDtls.No, Convert.ToInt32(HandlerCommon.nvc["period"].ToString()), HandlerCommon.nvc["Typ"].ToString());
            string resp = HandlerCommon.SerializeObject(dtls, Newtonsoft.Json.NullValueHandling.Ignore);
            string signedInvoice = "{}";
            if (dt.Rows.Count > 0)
            {
                // Only the first matching row is used; its SignedInvoice text goes through
                // ReadSignInvoice and is inserted into the reply as raw JSON.
                signedInvoice = ReadSignInvoice(dt.Rows[0]["SignedInvoice"].ToString());
           
            }

            HandlerCommon.Resp.data = "{ \"Inv\" : " + resp + ", \"sinInvoice\" : " + signedInvoice + "}";
        }

        private EIDtls FillObject(DataRow pmnam, DataRow pmadd, DataRow Invoice, DataTable InvoiceItem, ref bool IsGood)
        {
            EIDtls dtls = new EIDtls();
            // The schema version is fixed; it is not read from data.
            dtls.Version = "1.1";
            dtls.TranDtls = new EISchema.TranDtls();
            dtls.TranDtls.TaxSch = Invoice["TaxSch"].ToString();
            // Upper-cased so that the later EXP and SEZ prefix checks also match lower-case source
            // values; for example, "expwp" becomes "EXPWP".
            dtls.TranDtls.SupTyp = Invoice["SupTyp"].ToString().ToUpper();
            dtls.TranDtls.RegRev = Invoice["rchrg"].ToString();
            // Writes back into the row: "99" becomes "96" in these three columns, and any other
            // value is kept. FillEWBObject later reads pos_state_cd from this same row and sees
            // the rewritten value.
            Invoice["state_cd"] = Invoice["state_cd"].ToString() == "99" ? "96" : Invoice["state_cd"];
            Invoice["pos"] = Invoice["pos"].ToString() == "99" ? "96" : Invoice["pos"];
            Invoice["pos_state_cd"] = Invoice["pos_state_cd"].ToString() == "99" ? "96" : Invoice["pos_state_cd"];
            dtls.DocDtls = new EISchema.DocDtls();
            dtls.DocDtls.Typ = Invoice["Typ"].ToString();
            dtls.DocDtls.No = Invoice["No"].ToString();
            dtls.DocDtls.Dt = Invoice["Dt"].ToString();
            dtls.SellerDtls = new EISchema.SellerDtls();
            // SellerDtls is always created; when a seller row is null, its fields are left unset.
            if (pmnam != null)
            {
                dtls.SellerDtls.Gstin = pmnam["gstin"].ToString();
                dtls.SellerDtls.TrdNm = pmnam["TradeName"].ToString();
                dtls.SellerDtls.LglNm = pmnam["LegalNamePAN"].ToString();
            }
            if (pmadd != null)
            {
                // Parts are joined with a comma even when blank; for example, flatno "" and bunm
                // "Plaza" give ",Plaza".
                dtls.SellerDtls.Addr1 = pmadd["flatno"].ToString() + "," + pmadd["bunm"].ToString();
                dtls.SellerDtls.Addr2 = pmadd["street"].ToString() + "," + pmadd["area"].ToString();
                dtls.SellerDtls.Loc = pmadd["city"].ToString();
                // A blank pin becomes 0; a non-numeric pin throws FormatException.
                dtls.SellerDtls.Pin = BlanktoNull(pmadd["pin"].ToString()) == null ? 0 : Convert.ToInt32(pmadd["pin"].ToString());
                dtls.SellerDtls.Stcd = pmadd["statecode_gst"].ToString();
                dtls.SellerDtls.Ph = BlanktoNull(pmadd["mobile"].ToString());
                dtls.SellerDtls.Em = BlanktoNull(pmadd["mailid1"].ToString());
            }
            dtls.BuyerDtls = new EISchema.BuyerDtls();
            dtls.BuyerDtls.Gstin = BlanktoNull(Invoice["ctin"].ToString());
            dtls.BuyerDtls.TrdNm = BlanktoNull(Invoice["cname"].ToString());
            dtls.BuyerDtls.LglNm = BlanktoNull(Invoice["LegalName"].ToString());
            dtls.BuyerDtls.Addr1 = BlanktoNull(Invoice["Addr1"].ToString());
            dtls.BuyerDtls.Addr2 = BlanktoNull(Invoice["Addr2"].ToString());
            dtls.BuyerDtls.Loc = BlanktoNull(Invoice["ccity"].ToString());
            // For exports, "999999" is written into cpincode before Pin is read, so the buyer pin
            // becomes 999999 whatever the row held.
            if (dtls.TranDtls.SupTyp.StartsWith("EXP"))
            {
                Invoice["cpincode"] = "999999";
            }
            dtls.BuyerDtls.Pin = BlanktoNull(Invoice["cpincode"].ToString()) == null ? 0 : Convert.ToInt32(Invoice["cpincode"].ToString());
            // Runs after the "99" to "96" remap and sets state and place of supply to "96" for
            // every export, whatever their earlier value.
            if (dtls.TranDtls.SupTyp.StartsWith("EXP"))
            {
                Invoice["state_cd"] = "96";
                Invoice["pos"] = "96";
            }
            dtls.BuyerDtls.Stcd = Invoice["state_cd"].ToString();
            dtls.BuyerDtls.Pos = Invoice["pos"].ToString();
            dtls.BuyerDtls.Ph = BlanktoNull(Invoice["cmobile"].ToString());
            dtls.BuyerDtls.Em = BlanktoNull(Invoice["cmail"].ToString());

            // The dispatch section is created only when a dispatch state or trade name is present;
            // otherwise DispDtls stays null.
            if (Invoice["EWstate"].ToString() != "" || Invoice["EWTradeName"].ToString() != "")
            {

                dtls.DispDtls = new EISchema.DispDtls();
                dtls.DispDtls.Nm = BlanktoNull(Invoice["EWTradeName"].ToString());
                dtls.DispDtls.Addr1 = BlanktoNull(Invoice["EWAddress1"].ToString());
                dtls.DispDtls.Addr2 = BlanktoNull(Invoice["EWAddress2"].ToString());
                dtls.DispDtls.Loc = BlanktoNull(Invoice["EWplace"].ToString());
                dtls.DispDtls.Pin = BlanktoNull(Invoice["EWPincode"].ToString()) == null ? 0 : Convert.ToInt32(Invoice["EWPincode"].ToString());
                dtls.DispDtls.Stcd = BlanktoNull(Invoice["EWstate"].ToString());
            }
            // The ship-to section exists only when a ship-to GSTIN or name is present; the name
            // fills both trade and legal name.
            if (Invoice["pos_gstin"].ToString() != "" || Invoice["pos_name"].ToString() != "")
            {
                dtls.ShipDtls = new EISchema.ShipDtls();
                dtls.ShipDtls.Gstin = BlanktoNull(Invoice["pos_gstin"].ToString());
                dtls.ShipDtls.TrdNm = BlanktoNull(Invoice["pos_name"].ToString());
                dtls.ShipDtls.LglNm = BlanktoNull(Invoice["pos_name"].ToString());
                dtls.ShipDtls.Addr1 = BlanktoNull(Invoice["PAddr1"].ToString());
                dtls.ShipDtls.Addr2 = BlanktoNull(Invoice["PAddr2"].ToString());
                dtls.ShipDtls.Loc = BlanktoNull(Invoice["pos_city"].ToString());
                dtls.ShipDtls.Pin = BlanktoNull(Invoice["pos_pincode"].ToString()) == null ? 0 : Convert.ToInt32(Invoice["pos_pincode"].ToString());
                dtls.ShipDtls.Stcd = BlanktoNull(Invoice["pos_state_cd"].ToString());
                // For exports, the pin and state just read are replaced by 999999 and "96".
                if (dtls.TranDtls.SupTyp.StartsWith("EXP"))
                {
                    dtls.ShipDtls.Pin = 999999;
                }
                if (dtls.TranDtls.SupTyp.StartsWith("EXP"))
                {
                    dtls.ShipDtls.Stcd = "96";
                }
            }
            // Both export and SEZ supplies carry export details, and for either one a blank
            // country code adds an error message.
            if (dtls.TranDtls.SupTyp.StartsWith("EXP") || dtls.TranDtls.SupTyp.StartsWith("SEZ"))
            {
                dtls.ExpDtls = new EISchema.ExpDtls();
                dtls.ExpDtls.Port = BlanktoNull(Invoice["Port"].ToString());
                dtls.ExpDtls.ShipBNo = BlanktoNull(Invoice["ShipBNo"].ToString());
                dtls.ExpDtls.ShipBDt = BlanktoNull(Invoice["ShipBDt"].ToString());
                dtls.ExpDtls.ForCur = BlanktoNull(Invoice["ForCur"].ToString());
                dtls.ExpDtls.CntCode = BlanktoNull(Invoice["CntCode"].ToString());
                dtls.ExpDtls.RefClm = BlanktoNull(Invoice["RefClm"].ToString());
                // The member list is created on first use and appended to, never replaced, so
                // messages from earlier calls on the same instance remain.
                if (errorList == null)
                {
                    errorList = new List<string>();
                }
                if (String.IsNullOrEmpty(dtls.ExpDtls.CntCode))
                {
                    errorList.Add("For Document No. " + dtls.DocDtls.No + " error : County code is mandatory.");
                }
            }
            // Only credit and debit notes get reference details, and only when both the preceding
            // invoice number and date are non-empty; otherwise RefDtls stays null.
            if (dtls.DocDtls.Typ == "CRN" || dtls.DocDtls.Typ == "DBN")
            {
                if (!String.IsNullOrEmpty(Invoice["PrecDocDtlsInvNo"].ToString()) && !String.IsNullOrEmpty(Invoice["PrecDocDtlsInvDt"].ToString()))
                {
                    dtls.RefDtls = new EISchema.RefDtls();
                    dtls.RefDtls.PrecDocDtls = new List<EISchema.PrecDocDtl>();
                    EISchema.PrecDocDtl preData = new EISchema.PrecDocDtl();
                    preData.InvNo = BlanktoNull(Invoice["PrecDocDtlsInvNo"].ToString());
                    preData.InvDt = BlanktoNull(Invoice["PrecDocDtlsInvDt"].ToString());
                    dtls.RefDtls.PrecDocDtls.Add(preData);
                }
            }
            dtls.ValDtls = new EISchema.ValDtls();
            // Amounts are parsed from their string form using the current culture; a DBNull column
            // gives "" and throws, so these columns must hold numbers.
            dtls.ValDtls.AssVal = Convert.ToDouble(Invoice["txval"].ToString());
            dtls.ValDtls.CgstVal = Convert.ToDouble(Invoice["camt"].ToString());
            dtls.ValDtls.SgstVal = Convert.ToDouble(Invoice["samt"].ToString());
            dtls.ValDtls.IgstVal = Convert.ToDouble(Invoice["iamt"].ToString());
            dtls.ValDtls.CesVal = Convert.ToDouble(Invoice["csamt"].ToString());
            dtls.ValDtls.OthChrg = Convert.ToDouble(Invoice["OthChr"].ToString());
            dtls.ValDtls.StCesVal = Convert.ToDouble(Invoice["StCesVal"].ToString());
            // Round-off is always sent as 0, and TotInvVal is taken directly from val rather than
            // computed from the parts.
            dtls.ValDtls.RndOffAmt = 0;
            dtls.ValDtls.Discount = Convert.ToDouble(Invoice["discount"].ToString());
            dtls.ValDtls.TotInvVal = Convert.ToDouble(Invoice["val"].ToString());
            dtls.ItemList = new List<EISchema.ItemList>();
            // Items are added in the item table's row order; SlNo comes from SNo and is not
            // renumbered.
            foreach (DataRow Itm in InvoiceItem.Rows)
            {
                EISchema.ItemList invItm = new EISchema.ItemList();
                invItm.SlNo = Itm["SNo"].ToString();
                invItm.IsServc = Itm["IsServc"].ToString();
                // IsGood is only ever set to true, and only for an INV with a goods item; a
                // service item never clears it.
                if (invItm.IsServc == "N" && dtls.DocDtls.Typ == "INV")
                {
                    IsGood = true;
                }
                invItm.PrdDesc = Itm["desc"].ToString();
                invItm.HsnCd = Itm["hsn_sc"].ToString();
                invItm.Qty = Convert.ToDouble(Itm["Qty"].ToString());
                invItm.Unit = Itm["Unit"].ToString();
                invItm.UnitPrice = Convert.ToDouble(Itm["UnitPrice"].ToString());
                invItm.TotAmt = Convert.ToDouble(Itm["TotAmt"].ToString());
                invItm.Discount = Convert.ToDouble(Itm["Discount"].ToString());
                invItm.AssAmt = Convert.ToDouble(Itm["AssAmt"].ToString());
                // The pre-tax value is the same AssAmt as the assessable amount.
                invItm.PreTaxVal = Convert.ToDouble(Itm["AssAmt"].ToString());
                invItm.GstRt = Convert.ToDouble(Itm["GstRt"].ToString());
                invItm.SgstAmt = Convert.ToDouble(Itm["SgstAmt"].ToString());
                invItm.IgstAmt = Convert.ToDouble(Itm["IgstAmt"].ToString());
                invItm.CgstAmt = Convert.ToDouble(Itm["CgstAmt"].ToString());
                invItm.CesRt = Convert.ToDouble(Itm["CesRt"].ToString());
                invItm.CesAmt = Convert.ToDouble(Itm["CesAmt"].ToString());
                invItm.CesNonAdvlAmt = Convert.ToDouble(Itm["CesNonAdvlAmt"].ToString());
                invItm.StateCesRt = Convert.ToDouble(Itm["StateCesRt"].ToString());
                invItm.StateCesAmt = Convert.ToDouble(Itm["StateCesAmt"].ToString());
                invItm.StateCesNonAdvlAmt = Convert.ToDouble(Itm["StateCesNonAdvlAmt"].ToString());
                invItm.OthChrg = Convert.ToDouble(Itm["OthChrg"].ToString());
                invItm.TotItemVal = Convert.ToDouble(Itm["TotItemVal"].ToString());
                dtls.ItemList.Add(invItm);
            }
            return dtls;
        }
        /// <summary>
        /// Builds e-way details from the header row after FillObject has rewritten it. TransMode
        /// "0" sets only TransId. Any other mode fills distance, transporter and transport document
        /// fields, adds vehicle details for mode "1", and adds ship details for exports.
        /// </summary>
        private EISchema.EwayDtls FillEWBObject(DataRow Invoice)
        {
            EISchema.EwayDtls dtls = new EISchema.EwayDtls();
            dtls.TransMode = Invoice["TransMode"].ToString();
            if (dtls.TransMode == "0")
            {
                dtls.TransId = Invoice["TransId"].ToString();
            }
            else
            {
              // A blank distance leaves Distance at its default instead of failing to parse.
              if (Invoice["Distance"].ToString() != "")
              {
                  dtls.Distance = Convert.ToInt32(Invoice["Distance"].ToString());
              }
                // Blank transporter and document values become null.
                dtls.TransId = Invoice["TransId"].ToString() == "" ? null : Invoice["TransId"].ToString();
                dtls.TransName = Invoice["TransName"].ToString() == "" ? null : Invoice["TransName"].ToString();
                dtls.TransMode = Invoice["TransMode"].ToString();
                // Vehicle number and type are sent only for mode "1" and are copied as they are,
                // including when blank.
                if (dtls.TransMode == "1")
                {
                    dtls.VehNo = Invoice["VehNo"].ToString();
                    dtls.VehType = Invoice["VehType"].ToString();
                }
                dtls.TransDocDt = Invoice["TransDocDt"].ToString() == "" ? null : Invoice["TransDocDt"].ToString();
                dtls.TransDocNo = Invoice["TransDocNo"].ToString() == "" ? null : Invoice["TransDocNo"].ToString();
                // Export ship details are read from the raw row columns without blank-to-null
                // conversion. A blank ship-to pin here becomes the export pin 999999, as in
                // FillObject.
                if (Invoice["SupTyp"].ToString().StartsWith("EXP"))
                {
                    // Uses the same presence test as ShipDtls in FillObject, so export ship
                    // details appear only when a ship-to GSTIN or name exists.
                    if (Invoice["pos_gstin"].ToString() != "" || Invoice["pos_name"].ToString() != "")
                    {
                        dtls.ExpShipDtls = new EISchema.ExpShipDtls();
                        dtls.ExpShipDtls.Addr1 = Invoice["PAddr1"].ToString();
                        dtls.ExpShipDtls.Addr2 = Invoice["PAddr2"].ToString();
                        dtls.ExpShipDtls.Loc = Invoice["pos_city"].ToString();
                        dtls.ExpShipDtls.Pin = BlanktoNull(Invoice["pos_pincode"].ToString()) == null ? 999999 : Convert.ToInt32(Invoice["pos_pincode"].ToString());
                        dtls.ExpShipDtls.Stcd = Invoice["pos_state_cd"].ToString();
                    }
                }
            }
            return dtls;
        }
    }
}
