/*
 * Builds one RTF printout of credit and debit notes for a client from a Word template, using
 * Aspose.Words. PrintCDNTemplateNew loads the client, default address and default bank rows once.
 * For each requested note it fetches a DataSet and fills one template copy per page of up to seven
 * item rows: FillCDN fills the header fields, FillCDNItems fills each row and FillCDNTotal fills
 * the page totals. Finished pages are appended to one master document. The three fill methods
 * share class fields (the tot_* running totals, forward_grand_total and OtherChargeAmt), so their
 * call order matters. The master document is saved to a session-named file on the server and read
 * back as bytes.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using Newtonsoft.Json;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.IO;
using System.Runtime.Serialization.Json;
public partial class TempleteCommon
    {

        /// <summary>
        /// Each cdnids_periods entry must be "cdnId~period": for example "15~4" gives cdnId 15 and
        /// period 4. Each note restarts its own paging and carried-forward total. This method needs
        /// HttpContext.Current with a session, because the output file name and path come from it.
        /// It returns null if the saved file cannot be found afterwards.
        /// </summary>
        public byte[] PrintCDNTemplateNew(int finYear, string codeno, string[] cdnids_periods, string supp_typ)
        {


            // Created on the first note. A new Aspose document already holds one empty section,
            // which is removed before saving.
            Aspose.Words.Document mainDoc = null;

            string prateRptHdr = string.Empty;
            string prateWithLandCost = string.Empty;
            byte[] FormatedBytes = null;
            int countrow = 1;
            int addType = 0;
            int period = 0;
            int cdnId = 0;
            // The template bytes are fetched once, for the "CDN" template of this client, and
            // wrapped in one shared stream. Every page is loaded from that stream after rewinding
            // it.
            byte[] templateBytes = null;
            MemoryStream templateMemoryStream = null;
            try
            {
                EvraNia.Coffice gstcomm = new EvraNia.Coffice();
                DataRow drClntDtl = gstcomm.GetClientDetailDro("Name", codeno, 0);
                // addType first holds the client's default address type for the address lookup. It
                // is then reused to hold the default bank id for the bank lookup.
                addType = GetClientDefAddType(finYear, codeno);
                DataRow drAddDtl = gstcomm.GetClientDetailAddressDro("Address", codeno, 0, addType);
                addType = GetDefaultBankid(finYear, codeno);
                DataRow drBankDtl = gstcomm.GetClientDetailAddressDro("Bank", codeno, addType, 0);
                for (int cdn = 0; cdn < cdnids_periods.Length; cdn++)
                {
                    // Needs both parts, and both must be integers. A missing "~" throws an index
                    // error, and a non-numeric part throws a format error.
                    string[] cdnData = cdnids_periods[cdn].Split('~');
                    cdnId = Convert.ToInt32(cdnData[0]);
                    period = Convert.ToInt32(cdnData[1]);
                    DataSet dsCDN = GetCDNData(finYear, period, codeno, cdnId, supp_typ);
                    if (templateBytes == null)
                        templateBytes = GetCurrentTemplateBytes(codeno, "CDN");
                    if (templateMemoryStream == null)
                        templateMemoryStream = new MemoryStream(templateBytes);
                    if (mainDoc == null)
                        mainDoc = new Aspose.Words.Document();
                    // Paging state and all running totals are reset for each note, so totals and
                    // carried-forward amounts never run from one note into the next.
                    countrow = 1;
                    forward_grand_total = 0;
                    Aspose.Words.Document cDoc = null;
                    tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = 0;
                    int curRow = 0;
                    int lastRow = 0;
                    // Only a DataSet with more than one table is paged into item rows. Otherwise
                    // the code falls through to the blank-page handling below with no header
                    // filled.
                    if (dsCDN.Tables.Count > 1)
                    {
                        string action = string.Empty;
                        string[] cols = new string[3];
                        // The cess amount is read from the first row of the third table. If cess
                        // is zero or less, a layout without cess is used.
                        decimal cessAmt = Convert.ToDecimal(dsCDN.Tables[2].Rows[0]["cessAmt"]);
                        int partyStateCode = Convert.ToInt32(dsCDN.Tables["CDN_dtl"].Rows[0]["partyStateCode"]);
                        int myStateCode = -1;
                        // The first two characters of a GSTIN are the state code. A blank client
                        // GSTIN leaves myStateCode at -1, which sends any note with cess to the
                        // different-state layout unless the party code is also -1.
                        if (!string.IsNullOrEmpty(Convert.ToString(drClntDtl["GSTIN"]).Trim()))
                            myStateCode = Convert.ToInt32(Convert.ToString(drClntDtl["GSTIN"]).Trim().Substring(0, 2));
                        // The three column headers and the matching action string go together.
                        // FillCDNItems uses the action to choose which rate and amount columns
                        // fill the three tax slots. With no cess the slots are SGST, CGST and
                        // IGST. With cess in the same state they are SGST, CGST and cess. With
                        // cess across states the slots are blank, IGST and cess.
                        if (cessAmt <= 0)
                        {
                            //header
                            cols[0] = "SGST/UGST";
                            cols[1] = "CGST";
                            cols[2] = "IGST";
                            //item
                            action = "CessNo";
                        }
                        else if (cessAmt > 0)
                        {
                            if (myStateCode == partyStateCode)
                            {
                                //header   
                                cols[0] = "SGST/UGST";
                                cols[1] = "CGST";
                                cols[2] = "CESS";
                                //item
                                action = "CessYes_SameState";
                            }
                            else
                            {
                                //header
                                cols[0] = "CGST/SGST/UGST";
                                cols[1] = "IGST";
                                cols[2] = "CESS";
                                //item
                                action = "CessYes_DifferentState";
                            }
                        }
                        // lastRow is -1 when the item table is empty. It is compared with curRow
                        // after the loop.
                        lastRow = dsCDN.Tables["CDN_itmdtl"].Rows.Count - 1;
                        for (int row = 0; row < dsCDN.Tables["CDN_itmdtl"].Rows.Count; row++)
                        {
                            // Pages hold seven rows. With 10 items, rows 0 to 6 fill slots 1 to 7
                            // of page one. At row 7, countrow is 8, so page one gets its totals
                            // and is appended, and row 7 starts page two in slot 1. Rows 8 and 9
                            // then fill slots 2 and 3.
                            if (countrow > 7)
                            {
                                countrow = 1;
                                FillCDNTotal(cDoc);
                                tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = 0;
                                mainDoc.AppendDocument(cDoc, Aspose.Words.ImportFormatMode.KeepSourceFormatting);
                            }

                            // Each page starts as a fresh copy of the template with the header
                            // filled in. The stream must be rewound because the previous load read
                            // it to the end.
                            if (countrow == 1)
                            {
                                templateMemoryStream.Position = 0;
                                cDoc = new Aspose.Words.Document(templateMemoryStream);
                                FillCDN(cDoc, drClntDtl, drAddDtl, drBankDtl, dsCDN);
                            }
                            // countrow picks which numbered row placeholders (slot 1 to 7) this
                            // item fills on the current page.
                            FillCDNItems(cDoc, countrow, dsCDN.Tables["CDN_itmdtl"].Rows[row], action, cols);
                            countrow++;
                            curRow = row;
                        }
                    }
                    // countrow is at most 8 here because the loop resets it after seven rows. This
                    // branch finishes the last, partly filled page.
                    if (countrow <= 8)
                    {
                        // With no item rows, a bare template copy is used. FillCDN is not called
                        // for it, so its header placeholders stay as they are.
                        if (cDoc == null)
                        {
                            templateMemoryStream.Position = 0;
                            cDoc = new Aspose.Words.Document(templateMemoryStream);
                        }
                        // Called with the first unused slot number, so slots from countrow onward
                        // can be handled. For example, after three items countrow is 4.
                        ClearCDNBlankRow(cDoc, countrow);
                        // When items exist, curRow ends on the last row index, so the final page
                        // is totalled and appended. With no item table, 0 equals 0 and the bare
                        // page is appended. With an empty item table, 0 does not equal -1 and
                        // nothing is appended for that note.
                        if (curRow == lastRow)
                        {
                            FillCDNTotal(cDoc);
                            tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = 0;
                            mainDoc.AppendDocument(cDoc, Aspose.Words.ImportFormatMode.KeepSourceFormatting);
                        }
                    }
                }

                // Drops the empty section that the master document started with, so the output
                // begins with the first appended page.
                mainDoc.RemoveChild(mainDoc.FirstChild);
                // The session ID in the file name gives each session its own file, which is
                // overwritten on every call.
                string fileName = "CDN_" + System.Web.HttpContext.Current.Session.SessionID + ".rtf";
                string path = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + fileName);
                mainDoc.Save(path, Aspose.Words.SaveFormat.Rtf);

                // The bytes are read back from the saved RTF file. FormatedBytes stays null if the
                // file is absent.
                if (System.IO.File.Exists(path))
                    FormatedBytes = System.IO.File.ReadAllBytes(path);
                return FormatedBytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Replaces header placeholders in one page copy. Each field is written in two spellings,
        /// "[Name]" and "«Name»", so a template may use either. A null client, address or bank row
        /// leaves its fields empty. As a side effect, this method sets the shared OtherChargeAmt
        /// that FillCDNTotal adds into the grand total.
        /// </summary>
        private void FillCDN(Aspose.Words.Document doc, DataRow Drclntdtl, DataRow DrAddressDetail, DataRow Drbankdtl, DataSet ds)
        {
            string OthChr = string.Empty;
            string ClientName = string.Empty;
            string ClientAddress = string.Empty;
            string ClientMailId = string.Empty;
            string ClientGSTIN = string.Empty;
            string InvoiceNo = string.Empty;
            string InvoiceDate = string.Empty;
            string BankAccNo = string.Empty;
            string BankIFSCCode = string.Empty;
            string DocumentNo = string.Empty;
            string NoteType = string.Empty;
            string ReasonForIssue = string.Empty;
            string PeriodofSupply = string.Empty;
            string IssueDate = string.Empty;
            string BillParty_Name = string.Empty;
            string BillParty_Address = string.Empty;
            string BillParty_GSTIN = string.Empty;
            string BillParty_State = string.Empty;
            string BillParty_Code = string.Empty;
            string ShipParty_Name = string.Empty;
            string ShipParty_Address = string.Empty;
            string ShipParty_GSTIN = string.Empty;
            string ShipParty_State = string.Empty;
            string ShipParty_Code = string.Empty;
            string Transporter_Mode = string.Empty;
            string Transporter_Name = string.Empty;
            string Transporter_ID = string.Empty;
            string VehicleNo = string.Empty;
            string BillOfLadingNo = string.Empty;
            string BillOfLadingDate = string.Empty;
            // Ew_Mode is used as an index into this array: "2" gives "Rail". A value outside 0 to
            // 4 throws.
            string[] Transporter_ModeArr = new string[] { "Not Part-B", "Road", "Rail", "Air", "Ship" };

            string Remark = string.Empty;
            if (Drclntdtl != null)
            {
                string businessname = Convert.ToString(Drclntdtl["businessnm"]);
                // The business name is preferred, and the plain name is used only when the
                // business name is empty.
                ClientName = Convert.ToString(string.IsNullOrEmpty(businessname) ? Drclntdtl["name"] : Drclntdtl["businessnm"]);
                ClientGSTIN = Convert.ToString(Drclntdtl["GSTIN"]);
            }
            if (DrAddressDetail != null)
            {
                ClientAddress = Convert.ToString(DrAddressDetail["fulladdress"]);
                // A comma separator is added only when an address exists. A blank address gives
                // just "Mob. No.: " plus the number.
                if (!string.IsNullOrEmpty(ClientAddress.Trim()))
                    ClientAddress = ClientAddress + ", Mob. No.: " + Convert.ToString(DrAddressDetail["mobile"]);
                else
                    ClientAddress = ClientAddress + "Mob. No.: " + Convert.ToString(DrAddressDetail["mobile"]);
                // The two mail IDs are always joined with a comma, so two empty values still print
                // ",".
                ClientMailId = Convert.ToString(DrAddressDetail["mailid1"]) + "," + Convert.ToString(DrAddressDetail["mailid2"]);
            }
            if (Drbankdtl != null)
            {
                BankAccNo = Convert.ToString(Drbankdtl["bankno"]);
                BankIFSCCode = Convert.ToString(Drbankdtl["IFSCCode"]);
            }
            if (ds.Tables.Count > 0)
            {
                // Every CDN_dtl row overwrites the same variables, so when there are several rows
                // the last one wins.
                foreach (DataRow drcdn in ds.Tables["CDN_dtl"].Rows)
                {
                    OthChr = "";
                    OtherChargeAmt = 0;
                    // OthChr is optional in the data. OtherChargeAmt is reset on each row and ends
                    // up holding the last row's value, or 0 when the column is absent.
                    if (ds.Tables["CDN_dtl"].Columns.Contains("OthChr"))
                    {
                        OthChr = Convert.ToString(drcdn["OthChr"]);
                        OtherChargeAmt = CDec(OthChr);
                    }
                    InvoiceNo = Convert.ToString(drcdn["inum"]);
                    InvoiceDate = Convert.ToString(drcdn["idt"]);
                    DocumentNo = Convert.ToString(drcdn["nt_num"]);
                    IssueDate = Convert.ToString(drcdn["nt_dt"]);
                    Remark = Convert.ToString(drcdn["remark"]);
                    NoteType = Convert.ToString(drcdn["ntty"]);
                    ReasonForIssue = Convert.ToString(drcdn["rsn"]);
                    // "d" and "c", in any case and ignoring spaces, map to the note titles. Any
                    // other code prints blank.
                    if (NoteType.Trim().ToLower() == "d")
                        NoteType = "Debit Note";
                    else if (NoteType.Trim().ToLower() == "c")
                        NoteType = "Credit Note";
                    else
                        NoteType = "";
                    BillParty_Name = Convert.ToString(drcdn["cname"]);
                    // The parts are joined with single spaces, so blank parts leave extra spaces
                    // in the printed address.
                    BillParty_Address = Convert.ToString(drcdn["cflat"]) + " " + Convert.ToString(drcdn["cbuilding"]) + " " + Convert.ToString(drcdn["croad"])
                        + " " + Convert.ToString(drcdn["carea"]) + " " + Convert.ToString(drcdn["ccity"]) + " " + Convert.ToString(drcdn["cpincode"])
                        + " " + Convert.ToString(drcdn["ccountry"]);
                    BillParty_GSTIN = Convert.ToString(drcdn["cgstin"]);
                    BillParty_State = Convert.ToString(drcdn["state_str"]);
                    BillParty_Code = Convert.ToString(drcdn["state_cd"]);
                    ShipParty_Name = Convert.ToString(drcdn["pos_name"]);
                    ShipParty_Address = Convert.ToString(drcdn["pos_flat"]) + " " + Convert.ToString(drcdn["pos_building"]) + " "
                        + Convert.ToString(drcdn["pos_road"]) + " " + Convert.ToString(drcdn["pos_area"]) + " " + Convert.ToString(drcdn["pos_city"])
                        + " " + Convert.ToString(drcdn["pos_pincode"]) + " " + Convert.ToString(drcdn["pos_country"]);
                    ShipParty_GSTIN = Convert.ToString(drcdn["pos_gstin"]);
                    ShipParty_State = Convert.ToString(drcdn["pos_str"]);
                    ShipParty_Code = Convert.ToString(drcdn["pos"]);
                    Transporter_Name = Convert.ToString(drcdn["Ew_TransporterName"]);
                    Transporter_ID = Convert.ToString(drcdn["Ew_TransporterId"]);
                    Transporter_Mode = Convert.ToString(drcdn["Ew_Mode"]);
                    // Left as empty text when there is no mode. Otherwise the number is translated
                    // through Transporter_ModeArr.
                    if (!string.IsNullOrEmpty(Transporter_Mode))
                        Transporter_Mode = Transporter_ModeArr[Convert.ToInt32(Transporter_Mode)];
                    VehicleNo = Convert.ToString(drcdn["Ew_VehicleNo"]);
                    BillOfLadingNo = Convert.ToString(drcdn["sbnum"]);
                    BillOfLadingDate = Convert.ToString(drcdn["sbdt"]);
                    // Non-empty dates are parsed with the current culture before being
                    // reformatted.
                    if (!string.IsNullOrEmpty(BillOfLadingDate.Trim()))
                        BillOfLadingDate = Convert.ToDateTime(BillOfLadingDate).ToString("dd-MMM-yyy");
                }

            }

            // The fourth table carries the IRN, acknowledgement and signed QR data. It is read
            // without checking the table count, so the DataSet must include it.
            if (ds.Tables[3].Rows.Count > 0)
            {
                string IRNNO = ds.Tables[3].Rows[0]["Irn"].ToString().Trim();
                string ACKNO = ds.Tables[3].Rows[0]["AckNo"].ToString().Trim();
                string ACKDATE = ds.Tables[3].Rows[0]["AckDt"].ToString().Trim();
                doc.Range.Replace("[IRNNO]", IRNNO, false, false);
                doc.Range.Replace("«IRNNO»", IRNNO, false, false);
                doc.Range.Replace("[ACKNO]", ACKNO, false, false);
                doc.Range.Replace("«ACKNO»", ACKNO, false, false);
                // A blank acknowledgement date is printed as blank instead of being parsed.
                if (ACKDATE.ToString().Trim() != "")
                    ACKDATE = Convert.ToDateTime(ACKDATE).ToString("dd/MM/yyyy");
                doc.Range.Replace("[ACKDATE]", ACKDATE, false, false);
                doc.Range.Replace("«ACKDATE»", ACKDATE, false, false);

                string QrCode = ds.Tables[3].Rows[0]["SignedQRCode"].ToString().Trim();
                // A signed QR code replaces the "Original for Recipient" label with an image. With
                // no QR code, the label text is printed.
                if (QrCode.Trim() != "")
                {
                    doc.Range.Replace("[Original for Recipient]", "", false, false);
                    byte[] qr = get_qrcodeimgB1(QrCode);

                    // A new builder starts at the beginning of the document. The QR image is
                    // inserted as a floating shape at a fixed offset and size, with square text
                    // wrapping.
                    Aspose.Words.DocumentBuilder builderqr = new Aspose.Words.DocumentBuilder(doc);
                    builderqr.InsertImage(qr, Aspose.Words.Drawing.RelativeHorizontalPosition.Column, 590, Aspose.Words.Drawing.RelativeVerticalPosition.Paragraph, 10, 210, 210, Aspose.Words.Drawing.WrapType.Square);
                }
                else
                    doc.Range.Replace("[Original for Recipient]", "Original for Recipient", false, false);
            }
            else
            {
                // With no IRN row, the label is printed and all IRN and acknowledgement
                // placeholders are cleared.
                doc.Range.Replace("[Original for Recipient]", "Original for Recipient", false, false);
                doc.Range.Replace("[IRNNO]", "", false, false);
                doc.Range.Replace("«IRNNO»", "", false, false);
                doc.Range.Replace("[ACKNO]", "", false, false);
                doc.Range.Replace("«ACKNO»", "", false, false);
                doc.Range.Replace("[ACKDATE]", "", false, false);
                doc.Range.Replace("«ACKDATE»", "", false, false);
            }
            // Only has an effect if the label placeholder is still present. Both branches above
            // have normally replaced it already.
            doc.Range.Replace("[Original for Recipient]", "Original for Recipient", false, false);
            doc.Range.Replace("[ClientName]", ClientName, false, false);
            doc.Range.Replace("«ClientName»", ClientName, false, false);
            doc.Range.Replace("[ClientAddress]", ClientAddress, false, false);
            doc.Range.Replace("«ClientAddress»", ClientAddress, false, false);
            doc.Range.Replace("[ClientMailId]", ClientMailId, false, false);
            doc.Range.Replace("«ClientMailId»", ClientMailId, false, false);
            doc.Range.Replace("[ClientGSTIN]", ClientGSTIN, false, false);
            doc.Range.Replace("«ClientGSTIN»", ClientGSTIN, false, false);
            doc.Range.Replace("[InvoiceNo]", InvoiceNo, false, false);
            doc.Range.Replace("«InvoiceNo»", InvoiceNo, false, false);
            doc.Range.Replace("[InvoiceDate]", InvoiceDate, false, false);
            doc.Range.Replace("«InvoiceDate»", InvoiceDate, false, false);

            doc.Range.Replace("[Remark]", Remark, false, false);
            doc.Range.Replace("«Remark»", Remark, false, false);
            doc.Range.Replace("[BankAccNo]", BankAccNo, false, false);
            doc.Range.Replace("«BankAccNo»", BankAccNo, false, false);
            doc.Range.Replace("[BankIFSCCode]", BankIFSCCode, false, false);
            doc.Range.Replace("«BankIFSCCode»", BankIFSCCode, false, false);

            doc.Range.Replace("[NoteType]", NoteType, false, false);
            doc.Range.Replace("«NoteType»", NoteType, false, false);
            doc.Range.Replace("[ReasonForIssue]", ReasonForIssue, false, false);
            doc.Range.Replace("«ReasonForIssue»", ReasonForIssue, false, false);
            doc.Range.Replace("[DocumentNo]", DocumentNo, false, false);
            doc.Range.Replace("«DocumentNo»", DocumentNo, false, false);
            doc.Range.Replace("[IssueDate]", IssueDate, false, false);
            doc.Range.Replace("«IssueDate»", IssueDate, false, false);
            doc.Range.Replace("[BillParty_Name]", BillParty_Name, false, false);
            doc.Range.Replace("«BillParty_Name»", BillParty_Name, false, false);
            doc.Range.Replace("[BillParty_Address]", BillParty_Address, false, false);
            doc.Range.Replace("«BillParty_Address»", BillParty_Address, false, false);
            doc.Range.Replace("[BillParty_GSTIN]", BillParty_GSTIN, false, false);
            doc.Range.Replace("«BillParty_GSTIN»", BillParty_GSTIN, false, false);
            doc.Range.Replace("[BillParty_State]", BillParty_State, false, false);
            doc.Range.Replace("«BillParty_State»", BillParty_State, false, false);
            doc.Range.Replace("[BillParty_Code]", BillParty_Code, false, false);
            doc.Range.Replace("«BillParty_Code»", BillParty_Code, false, false);
            doc.Range.Replace("[ShipParty_Name]", ShipParty_Name, false, false);
            doc.Range.Replace("«ShipParty_Name»", ShipParty_Name, false, false);
            doc.Range.Replace("[ShipParty_Address]", ShipParty_Address, false, false);
            doc.Range.Replace("«ShipParty_Address»", ShipParty_Address, false, false);
            doc.Range.Replace("[ShipParty_GSTIN]", ShipParty_GSTIN, false, false);
            doc.Range.Replace("«ShipParty_GSTIN»", ShipParty_GSTIN, false, false);
            doc.Range.Replace("[ShipParty_State]", ShipParty_State, false, false);
            doc.Range.Replace("«ShipParty_State»", ShipParty_State, false, false);
            doc.Range.Replace("[ShipParty_Code]", ShipParty_Code, false, false);
            doc.Range.Replace("«ShipParty_Code»", ShipParty_Code, false, false);
            doc.Range.Replace("[Transporter_Mode]", Transporter_Mode, false, false);
            doc.Range.Replace("«Transporter_Mode»", Transporter_Mode, false, false);
            doc.Range.Replace("[Transporter_Name]", Transporter_Name, false, false);
            doc.Range.Replace("«Transporter_Name»", Transporter_Name, false, false);
            doc.Range.Replace("[Transporter_ID]", Transporter_ID, false, false);
            doc.Range.Replace("«Transporter_ID»", Transporter_ID, false, false);
            doc.Range.Replace("[VehicleNo]", VehicleNo, false, false);
            doc.Range.Replace("«VehicleNo»", VehicleNo, false, false);
            doc.Range.Replace("[BillOfLadingNo]", BillOfLadingNo, false, false);
            doc.Range.Replace("«BillOfLadingNo»", BillOfLadingNo, false, false);
            doc.Range.Replace("[BillOfLadingDate]", BillOfLadingDate, false, false);
            doc.Range.Replace("«BillOfLadingDate»", BillOfLadingDate, false, false);
            // OthChr is printed as the raw text from the data. Only the parsed OtherChargeAmt
            // enters the totals.
            doc.Range.Replace("[OthChr]", OthChr, false, false);
            doc.Range.Replace("«OthChr»", OthChr, false, false);
        }
        /// <summary>
        /// Fills one item row slot (countrow 1 to 7) and adds its values to the shared page totals.
        /// For slot 3, the code replaces "[SR3]", "[QTY3]" and the rest.
        /// </summary>
        private void FillCDNItems(Aspose.Words.Document doc, int countrow, DataRow drcdnitmdtl, string action, string[] cols)
        {
            string Srno = string.Empty;
            string Desc = string.Empty;
            string Qty = string.Empty;
            string unit = string.Empty;
            string rate = string.Empty;
            string Disc = string.Empty;
            string amt = string.Empty;
            string txval, srt, samt, crt, camt, irt, iamt;
            txval = srt = samt = crt = camt = irt = iamt = string.Empty;
            decimal qty = 0, amt1 = 0, Disc1 = 0, txval1 = 0, itemamt1 = 0, itemamt2 = 0, itemamt3 = 0;
            Srno = Convert.ToString(drcdnitmdtl["srno"]);
            Desc = Convert.ToString(drcdnitmdtl["desc"]);
            Qty = Convert.ToString(drcdnitmdtl["qty"]);
            unit = Convert.ToString(drcdnitmdtl["itemUnit"]);
            rate = Convert.ToString(drcdnitmdtl["rate"]);
            Disc = Convert.ToString(drcdnitmdtl["discount"]);
            // AMT is the gross value before discount: val 900 with discount 100 prints AMT 1000
            // and TXAMT 900.
            amt = Convert.ToString(CDec(drcdnitmdtl["val"]) + CDec(Disc));
            txval = Convert.ToString(drcdnitmdtl["val"]);

            doc.Range.Replace("[SR" + countrow + "]", Srno, false, false);
            doc.Range.Replace("«SR" + countrow + "»", Srno, false, false);
            doc.Range.Replace("[DESC" + countrow + "]", Desc, false, false);
            doc.Range.Replace("«DESC" + countrow + "»", Desc, false, false);
            doc.Range.Replace("[HSN" + countrow + "]", drcdnitmdtl["hsn_sc"].ToString(), false, false);
            doc.Range.Replace("«HSN" + countrow + "»", drcdnitmdtl["hsn_sc"].ToString(), false, false);
            doc.Range.Replace("[QTY" + countrow + "]", Qty, false, false);
            doc.Range.Replace("«QTY" + countrow + "»", Qty, false, false);
            doc.Range.Replace("[UM" + countrow + "]", unit, false, false);
            doc.Range.Replace("«UM" + countrow + "»", unit, false, false);
            doc.Range.Replace("[RT" + countrow + "]", rate, false, false);
            doc.Range.Replace("«RT" + countrow + "»", rate, false, false);
            doc.Range.Replace("[AMT" + countrow + "]", amt, false, false);
            doc.Range.Replace("«AMT" + countrow + "»", amt, false, false);
            doc.Range.Replace("[DISC" + countrow + "]", Disc, false, false);
            doc.Range.Replace("«DISC" + countrow + "»", Disc, false, false);
            doc.Range.Replace("[TXAMT" + countrow + "]", txval, false, false);
            doc.Range.Replace("«TXAMT" + countrow + "»", txval, false, false);
            // The column headers are replaced on every call. After the first row of a page, no
            // placeholder is left, so later calls change nothing.
            doc.Range.Replace("[COL1]", cols[0], false, false);
            doc.Range.Replace("«COL1»", cols[0], false, false);
            doc.Range.Replace("[COL2]", cols[1], false, false);
            doc.Range.Replace("«COL2»", cols[1], false, false);
            doc.Range.Replace("[COL3]", cols[2], false, false);
            doc.Range.Replace("«COL3»", cols[2], false, false);

            // The action chooses which data columns fill the three tax slots. Matching the headers
            // set by the caller, this selects SGST, CGST, IGST, or SGST, CGST, cess, or blank,
            // IGST, cess.
            if (action == "CessNo")
            {
                srt = Convert.ToString(drcdnitmdtl["srt"]);
                samt = Convert.ToString(drcdnitmdtl["samt"]);
                crt = Convert.ToString(drcdnitmdtl["crt"]);
                camt = Convert.ToString(drcdnitmdtl["camt"]);
                irt = Convert.ToString(drcdnitmdtl["irt"]);
                iamt = Convert.ToString(drcdnitmdtl["iamt"]);
            }
            else if (action == "CessYes_SameState")
            {
                srt = Convert.ToString(drcdnitmdtl["srt"]);
                samt = Convert.ToString(drcdnitmdtl["samt"]);
                crt = Convert.ToString(drcdnitmdtl["crt"]);
                camt = Convert.ToString(drcdnitmdtl["camt"]);
                irt = Convert.ToString(drcdnitmdtl["csrt"]);
                iamt = Convert.ToString(drcdnitmdtl["csamt"]);
            }
            else if (action == "CessYes_DifferentState")
            {
                srt = string.Empty;
                samt = string.Empty;
                crt = Convert.ToString(drcdnitmdtl["irt"]);
                camt = Convert.ToString(drcdnitmdtl["iamt"]);
                irt = Convert.ToString(drcdnitmdtl["csrt"]);
                iamt = Convert.ToString(drcdnitmdtl["csamt"]);
            }
            // The tax slot number comes first and the row number second. For row 1, "[RT11]" is
            // the first tax rate, and the closing bracket keeps it distinct from "[RT1]", the item
            // rate of that row.
            doc.Range.Replace("[RT1" + countrow + "]", srt, false, false);
            doc.Range.Replace("«RT1" + countrow + "»", srt, false, false);
            doc.Range.Replace("[AMT1" + countrow + "]", samt, false, false);
            doc.Range.Replace("«AMT1" + countrow + "»", samt, false, false);
            doc.Range.Replace("[RT2" + countrow + "]", crt, false, false);
            doc.Range.Replace("«RT2" + countrow + "»", crt, false, false);
            doc.Range.Replace("[AMT2" + countrow + "]", camt, false, false);
            doc.Range.Replace("«AMT2" + countrow + "»", camt, false, false);
            doc.Range.Replace("[RT3" + countrow + "]", irt, false, false);
            doc.Range.Replace("«RT3" + countrow + "»", irt, false, false);
            doc.Range.Replace("[AMT3" + countrow + "]", iamt, false, false);
            doc.Range.Replace("«AMT3" + countrow + "»", iamt, false, false);
            // Empty values count as 0. Any other text must parse as a decimal under the current
            // culture, or the conversion throws.
            qty = string.IsNullOrEmpty(Qty) ? 0 : Convert.ToDecimal(Qty);
            amt1 = string.IsNullOrEmpty(amt) ? 0 : Convert.ToDecimal(amt);
            Disc1 = string.IsNullOrEmpty(Disc) ? 0 : Convert.ToDecimal(Disc);
            txval1 = string.IsNullOrEmpty(txval) ? 0 : Convert.ToDecimal(txval);
            itemamt1 = string.IsNullOrEmpty(samt) ? 0 : Convert.ToDecimal(samt);
            itemamt2 = string.IsNullOrEmpty(camt) ? 0 : Convert.ToDecimal(camt);
            itemamt3 = string.IsNullOrEmpty(iamt) ? 0 : Convert.ToDecimal(iamt);
           
            // These class fields collect the totals for the current page only. The caller resets
            // them after each FillCDNTotal.
            tot_qty = tot_qty + qty;
            tot_amt = tot_amt + amt1;
            tot_disc = tot_disc + Disc1;
            tot_txval = tot_txval + txval1;
            tot_amt1 = tot_amt1 + itemamt1;
            tot_amt2 = tot_amt2 + itemamt2;
            tot_amt3 = tot_amt3 + itemamt3;

            decimal rowtotal = 0;
            // The row total is the taxable value plus the three tax amounts: 900 + 81 + 81 + 0
            // prints 1062.
            rowtotal = txval1 + itemamt1 + itemamt2 + itemamt3;
            doc.Range.Replace("[RTotal" + countrow + "]", rowtotal.ToString(), false, false);
            doc.Range.Replace("«RTotal" + countrow + "»", rowtotal.ToString(), false, false);
        }
        /// <summary>
        /// Writes the page totals and carries the running grand total forward across the pages of
        /// one note. Example: page one's rows total 1000, and the other charge is 50. Page one
        /// prints CFGRDT 0, RGRDT 1000 and GRDT 1050, and stores 1000. If page two's rows total
        /// 500, it prints CFGRDT 1000, RGRDT 500 and GRDT 1550.
        /// </summary>
        private void FillCDNTotal(Aspose.Words.Document doc)
        {
            decimal tot_amt4 = 0;
            // The page grand total is the taxable value plus the three tax column totals, and
            // excludes the gross amount and the discount.
            tot_amt4 = tot_txval + tot_amt1 + tot_amt2 + tot_amt3;

            doc.Range.Replace("[TQTY]", tot_qty.ToString(), false, false);
            doc.Range.Replace("«TQTY»", tot_qty.ToString(), false, false);
            doc.Range.Replace("[TAMT]", tot_amt.ToString(), false, false);
            doc.Range.Replace("«TAMT»", tot_amt.ToString(), false, false);
            doc.Range.Replace("[TDISC]", tot_disc.ToString(), false, false);
            doc.Range.Replace("«TDISC»", tot_disc.ToString(), false, false);
            doc.Range.Replace("[TTXAMT]", tot_txval.ToString(), false, false);
            doc.Range.Replace("«TTXAMT»", tot_txval.ToString(), false, false);
            doc.Range.Replace("[TCOL1]", tot_amt1.ToString(), false, false);
            doc.Range.Replace("«TCOL1»", tot_amt1.ToString(), false, false);
            doc.Range.Replace("[TCOL2]", tot_amt2.ToString(), false, false);
            doc.Range.Replace("«TCOL2»", tot_amt2.ToString(), false, false);
            doc.Range.Replace("[TCOL3]", tot_amt3.ToString(), false, false);
            doc.Range.Replace("«TCOL3»", tot_amt3.ToString(), false, false);
            doc.Range.Replace("[RGRDT]", tot_amt4.ToString(), false, false);
            doc.Range.Replace("«RGRDT»", tot_amt4.ToString(), false, false);
            // CFGRDT shows the total carried in from earlier pages, before this page is added to
            // it.
            doc.Range.Replace("[CFGRDT]", forward_grand_total.ToString(), false, false);
            doc.Range.Replace("«CFGRDT»", forward_grand_total.ToString(), false, false);
            tot_amt4 = tot_amt4 + forward_grand_total;
            // Only the row-based total is carried forward. The other charge is added after
            // storing, so it is counted once on each page's GRDT and never accumulates.
            forward_grand_total = tot_amt4;
            tot_amt4 = tot_amt4 + OtherChargeAmt;
            doc.Range.Replace("[GRDT]", tot_amt4.ToString(), false, false);
            doc.Range.Replace("«GRDT»", tot_amt4.ToString(), false, false);
            // The amount in words uses the same final figure as GRDT, other charge included.
            doc.Range.Replace("[GrandTotalinWords]", RupeeInWords(tot_amt4), false, false);
            doc.Range.Replace("«GrandTotalinWords»", RupeeInWords(tot_amt4), false, false);
        }
    }
