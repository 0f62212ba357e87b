/*
 * Fills an Aspose.Words invoice template by replacing placeholder tokens with client, address,
 * bank, invoice, shipping, e-way and IRN values. FillInvoice first gathers these values from three
 * optional data rows and the DataSet into locals. It then places a QR image: from the signed
 * e-invoice QR when table 2 has a row, otherwise from a UPI payment string for eligible B2C
 * invoices. Finally it writes every value into both the "[Name]" and "«Name»" token styles. Along
 * the way it sets the class fields OtherChargeAmt, DiscountAmt and client_NameG. DArrwid
 * separately turns a start value and a list of increments into running totals.
 */
using System;
using Aspose.Words;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;

public partial class TempleteCommon
{
    /// <summary>
    /// Returns running totals: element 0 is copied as given, and each later element is the previous
    /// total plus the increment at the same index, stored as a string. For example, (10, 5, 7)
    /// gives [10, "15", "22"]. Every value goes through Convert.ToInt16, so a value or sum outside
    /// the Int16 range throws. An empty argument list throws at paramVal[0].
    /// </summary>
    public object[] DArrwid(params object[] paramVal)
    {
        int tmpInc = 0;
        int paramcount = paramVal.Length;
        object[] paramArr = new object[paramcount];

        paramArr[0] = paramVal[0];
        for (int i = 1; i < paramcount; i++)
        {
            tmpInc = Convert.ToInt16(paramVal[i]);
            paramArr[i] = Convert.ToString(Convert.ToInt16(paramArr[i - 1]) + tmpInc);
        }
        return paramArr;
    }

    private void FillInvoice(Document doc, DataRow Drclntdtl, DataRow DrAddressDetail, DataRow Drbankdtl, DataSet ds, string revchrgstatus, string upi_id)
    {
        string clnt_name = string.Empty;
        string clnt_add = string.Empty;
        string clnt_gstin = string.Empty;
        string clnt_mailId = string.Empty;
        string clnt_state = string.Empty;
        string clnt_statecode = string.Empty;

        string bank_accno = string.Empty;
        string bank_ifsccode = string.Empty;
        string bank_name = string.Empty;
        string bank_add = string.Empty;



        // Uses the business name when it is present and falls back to the personal name.
        // Convert.ToString turns a DBNull businessnm into "", so a null business name also falls
        // back.
        if (Drclntdtl != null)
        {
            string str = Convert.ToString(Drclntdtl["businessnm"]);
            clnt_name = Convert.ToString(string.IsNullOrEmpty(str) ? Drclntdtl["name"] : Drclntdtl["businessnm"]);
            clnt_gstin = Convert.ToString(Drclntdtl["GSTIN"]);

        }

        if (DrAddressDetail != null)
        {
            clnt_add = Convert.ToString(DrAddressDetail["fulladdress"]);
            // The mobile number is joined with ", " only when the address has non-blank text. For
            // example, "12 Main St" with mobile 9876 gives "12 Main St, Mob. No.: 9876". A blank
            // address gives just "Mob. No.: 9876".
            if (!string.IsNullOrEmpty(clnt_add.Trim())) clnt_add = clnt_add + ", Mob. No.: " + Convert.ToString(DrAddressDetail["mobile"]);
            else clnt_add = clnt_add + "Mob. No.: " + Convert.ToString(DrAddressDetail["mobile"]);

            // Both mail ids are always joined with a comma, so an empty second id leaves a
            // trailing comma.
            clnt_mailId = Convert.ToString(DrAddressDetail["mailid1"]) + "," + Convert.ToString(DrAddressDetail["mailid2"]);
            clnt_state = Convert.ToString(DrAddressDetail["state"]);
            clnt_statecode = Convert.ToString(DrAddressDetail["statecode_gst"]);

        }

        // When no bank row is passed, all four bank values stay empty strings, and the bank
        // placeholders are later replaced with blanks.
        if (Drbankdtl != null)
        {
            bank_accno = Convert.ToString(Drbankdtl["bankno"]);
            bank_ifsccode = Convert.ToString(Drbankdtl["IFSCCode"]);
            bank_name = Convert.ToString(Drbankdtl["bank"]);
            bank_add = Convert.ToString(Drbankdtl["bankad"]);
        }
        #region Invoice Details
        string inv_no = string.Empty;
        string inv_dt = string.Empty;
        string ship_po = string.Empty;

        string bill_sqno = string.Empty;
        string bill_dt = string.Empty;
        string bill_name = string.Empty;
        string bill_add = string.Empty;
        string bill_gstin = string.Empty;
        string bill_st = string.Empty;
        string bill_cd = string.Empty;
       
        string ship_name = string.Empty;
        string ship_add = string.Empty;
        string ship_gstin = string.Empty;
        string ship_st = string.Empty;
        string ship_cd = string.Empty;
        string port_cd = string.Empty;
        string inv_rmk = string.Empty;
       

        string otherchrg = string.Empty;
        string TransporterName = string.Empty;
        string TransporterId = string.Empty;
        string Mode = string.Empty;
        // Maps the numeric e-way mode code to a label by array index: 0 is "Not Part-B", 1 is
        // Road, and so on up to 4 for Ship. A code outside 0 to 4 throws when it is looked up.
        string[] tmpMode = new string[] { "Not Part-B", "Road", "Rail", "Air", "Ship" };
        string VehicleNo = string.Empty;
        string BillofLoading = string.Empty;
        string BillofLoadingDate = string.Empty;

        string tPORefNo = string.Empty;
        string tPORefDate = string.Empty;
        string payrefno = string.Empty;
        string payrefdt = string.Empty;
        // Each row of invoice_dtl overwrites the same locals, so when there are several rows only
        // the last row's values reach the document.
        if (ds.Tables.Count > 0)
        {
            foreach (DataRow dr in ds.Tables["invoice_dtl"].Rows)
            {
                inv_no = Convert.ToString(dr["inum"]);
                inv_dt = Convert.ToString(dr["idt_str"]);
                ship_po = Convert.ToString(dr["pos_str"]);

                bill_sqno = Convert.ToString(dr["sbnum"]);
                bill_dt = Convert.ToString(dr["sbdt"]);
                // Reformats a non-blank shipping bill date with the pattern "dd-MMM-yyy". For
                // example, 2024-03-05 becomes "05-Mar-2024", because "yyy" still prints all four
                // year digits. The month abbreviation follows the current culture.
                if (!string.IsNullOrEmpty(bill_dt.Trim())) bill_dt = Convert.ToDateTime(bill_dt).ToString("dd-MMM-yyy");

                bill_name = Convert.ToString(dr["cname"]);
                // Address parts are joined with single spaces whether or not they are empty, so
                // missing parts leave doubled spaces.
                bill_add = Convert.ToString(dr["cflat"]) + " " + Convert.ToString(dr["cbuilding"]) + " " + Convert.ToString(dr["croad"]) + " " + Convert.ToString(dr["carea"]) + " " + Convert.ToString(dr["ccity"]) + " " + Convert.ToString(dr["cpincode"]) + " " + Convert.ToString(dr["ccountry"]);

                bill_gstin = Convert.ToString(dr["ctin"]);
                bill_st = Convert.ToString(dr["state_str"]);
                bill_cd = Convert.ToString(dr["state_cd"]);

                ship_name = Convert.ToString(dr["pos_name"]);
                ship_add = Convert.ToString(dr["pos_flat"]) + " " + Convert.ToString(dr["pos_building"]) + " " + Convert.ToString(dr["pos_road"]) + " " + Convert.ToString(dr["pos_area"]) + " " + Convert.ToString(dr["pos_city"]) + " " + Convert.ToString(dr["pos_pincode"]) + " " + Convert.ToString(dr["pos_country"]);
                ship_gstin = Convert.ToString(dr["pos_gstin"]);
                ship_st = Convert.ToString(dr["pos_str"]);
                ship_cd = Convert.ToString(dr["pos"]);
                port_cd = Convert.ToString(dr["portcd"]);
                inv_rmk = Convert.ToString(dr["remark"]);

               

                otherchrg = Convert.ToString(dr["OthChr"]);
                // These two amounts are stored in class fields rather than locals. Of the two,
                // only DiscountAmt is written into the document, through the [DIS] token at the
                // end.
                OtherChargeAmt = CDec(otherchrg);
                DiscountAmt = CDec(dr["Ew_discount"].ToString());
                TransporterName = Convert.ToString(dr["Ew_TransporterName"]);
                TransporterId = Convert.ToString(dr["Ew_TransporterId"]);
                Mode = Convert.ToString(dr["Ew_Mode"]);
                if (!string.IsNullOrEmpty(Mode)) { Mode = tmpMode[Convert.ToInt32(Mode)]; }
                VehicleNo = Convert.ToString(dr["Ew_VehicleNo"]);
                // The bill of lading number and date are not read separately; they repeat the
                // shipping bill number and its already formatted date.
                BillofLoading = bill_sqno;
                BillofLoadingDate = bill_dt;

                tPORefNo = Convert.ToString(dr["PurNo"]);
                tPORefDate = Convert.ToString(dr["purdate_str"]);
                payrefno = Convert.ToString(dr["Payrefno"]);
                payrefdt = Convert.ToString(dr["Paydt_str"]);
            }
        }
        #region IRN Add
        // Table 2 carries e-invoice registration data, and only its first row is read. When it has
        // a row, the IRN, acknowledgement number and acknowledgement date are filled in, with a
        // non-blank date reformatted to dd/MM/yyyy.
        if (ds.Tables[2].Rows.Count > 0)
        {
            string Irn = ds.Tables[2].Rows[0]["Irn"].ToString().Trim();
            string AckNo = ds.Tables[2].Rows[0]["AckNo"].ToString().Trim();
            string AckDt = ds.Tables[2].Rows[0]["AckDt"].ToString().Trim();

            doc.Range.Replace("[IRNNO]", Irn, false, false);
            doc.Range.Replace("«IRNNO»", Irn, false, false);

            doc.Range.Replace("[ACKNO]", AckNo, false, false);
            doc.Range.Replace("«ACKNO»", AckNo, false, false);

            if (AckDt.ToString().Trim() != "") AckDt = Convert.ToDateTime(AckDt).ToString("dd/MM/yyyy");
            doc.Range.Replace("[ACKDATE]", AckDt, false, false);
            doc.Range.Replace("«ACKDATE»", AckDt, false, false);


            string SignedQRCode = ds.Tables[2].Rows[0]["SignedQRCode"].ToString().Trim();
            // With a signed QR string, the "Original for Recipient" caption is cleared and the QR
            // image goes in its place. Without one, the caption text is written instead.
            if (SignedQRCode.Trim() != "")
            {
                doc.Range.Replace("[Original for Recipient]", "", false, false);
                byte[] qrcodeimgArry = get_qrcodeimgB1(SignedQRCode);
                // A new DocumentBuilder starts at the beginning of the document. InsertImage adds
                // a floating 130 by 130 image, offset 650 from the column and 8 from the
                // paragraph, with square text wrapping.
                DocumentBuilder objQr = new DocumentBuilder(doc);
                objQr.InsertImage(qrcodeimgArry, Aspose.Words.Drawing.RelativeHorizontalPosition.Column, 650, Aspose.Words.Drawing.RelativeVerticalPosition.Paragraph, 8, 130, 130, Aspose.Words.Drawing.WrapType.Square);
            } else doc.Range.Replace("[Original for Recipient]", "Original for Recipient", false, false);

        }
        else
        {
            // With no IRN row, a UPI QR is built only if all three conditions hold on the first
            // row of table 0. The nature must be b2cs or b2cl, a UPI id must be supplied, and
            // CheckEinvDyqrShow must read "true" in any letter case.
            if ((ds.Tables[0].Rows[0]["nature"].ToString().Trim() == "b2cs" || ds.Tables[0].Rows[0]["nature"].ToString().Trim() == "b2cl")
                && upi_id.Trim() != "" && ds.Tables[0].Rows[0]["CheckEinvDyqrShow"].ToString().Trim().ToLower() == "true")
            {
                decimal Invtotamt = 0; decimal tottaxamt = 0;
                // The invoice total is the taxable value plus IGST, CGST, SGST and cess, and the
                // tax total is the same sum without the taxable value. For example, txval 1000,
                // camt 90 and samt 90 give 1180 and 180.
                Invtotamt = CDec(ds.Tables[0].Rows[0]["txval"].ToString()) + CDec(ds.Tables[0].Rows[0]["iamt"].ToString()) + CDec(ds.Tables[0].Rows[0]["camt"].ToString()) + CDec(ds.Tables[0].Rows[0]["samt"].ToString()) + CDec(ds.Tables[0].Rows[0]["csamt"].ToString());
                tottaxamt = CDec(ds.Tables[0].Rows[0]["iamt"].ToString()) + CDec(ds.Tables[0].Rows[0]["camt"].ToString()) + CDec(ds.Tables[0].Rows[0]["samt"].ToString()) + CDec(ds.Tables[0].Rows[0]["csamt"].ToString());

                string UPIQRCodeData1 = "upi://pay?pa=" + upi_id 
                + "&pn=" + clnt_name
                + "&tn=Transation Note-" + inv_no
                + ",Supplier Name-" + clnt_name 
                + ",Supplier GSTIN-" + clnt_gstin 
                + ",Bank Account Number-" + bank_accno 
                + ",UPI ID-" + upi_id 
                + ",IFSC Code-" + bank_ifsccode 
                + ",Invoice Number-" + inv_no 
                + ",Invoice Date-" + Convert.ToDateTime(inv_dt).ToString("dd/MM/yyyy")
                + ",Transaction Amount-" + Invtotamt.ToString().Replace(".00","")
                + ",GST Amount-" + tottaxamt.ToString().Replace(".00", "")
                + ",CGST Amount-" + CDec(ds.Tables[0].Rows[0]["camt"].ToString()).ToString().Replace(".00", "")
                + ",SGST Amount-" + CDec(ds.Tables[0].Rows[0]["samt"].ToString()).ToString().Replace(".00", "")
                + ",IGST Amount-" + CDec(ds.Tables[0].Rows[0]["iamt"].ToString()).ToString().Replace(".00", "")
                + ",CESS Amount-" + CDec(ds.Tables[0].Rows[0]["csamt"].ToString()).ToString().Replace(".00", "")
                + "&am=" + Invtotamt.ToString().Replace(".00","") 
                + "&cu=INR&mode=";


                string UPIQRCode1 = UPIQRCodeData1;
                // The caption is cleared, and the UPI QR is placed with the same position and size
                // as the signed e-invoice QR above.
                doc.Range.Replace("[Original for Recipient]", "", false, false);
                byte[] qrcodeimgArry = get_qrcodeimgB1(UPIQRCode1);
                DocumentBuilder objQr = new DocumentBuilder(doc);
                objQr.InsertImage(qrcodeimgArry, Aspose.Words.Drawing.RelativeHorizontalPosition.Column, 650, Aspose.Words.Drawing.RelativeVerticalPosition.Paragraph, 8, 130, 130, Aspose.Words.Drawing.WrapType.Square);

            }
            else
            {
                // When neither QR applies, the caption is shown and all IRN and acknowledgement
                // tokens are blanked, so no raw placeholders remain.
                doc.Range.Replace("[Original for Recipient]", "Original for Recipient", false, false);

                doc.Range.Replace("[IRNNO]", "", false, false);
                doc.Range.Replace("«IRNNO»", "", false, false);

                doc.Range.Replace("[ACKNO]", "", false, false);
                doc.Range.Replace("«ACKNO»", "", false, false);

                doc.Range.Replace("[ACKDATE]", "", false, false);
                doc.Range.Replace("«ACKDATE»", "", false, false);
            }
        }

        #endregion
        // Keeps the resolved client name in the class field client_NameG after this call.
        client_NameG = clnt_name;
        // Each value is now written into both token styles. The four-argument Range.Replace calls
        // pass false for match-case and whole-word, so tokens match regardless of case and inside
        // longer text.
        doc.Range.Replace("[PAYREFNO]", payrefno, false, false);
        doc.Range.Replace("«PAYREFNO»", payrefno, false, false);

        doc.Range.Replace("[PAYDT]", payrefdt, false, false);
        doc.Range.Replace("«PAYDT»", payrefdt, false, false);

        doc.Range.Replace("[PONO]", tPORefNo, false, false);
        doc.Range.Replace("«PONO»", tPORefNo, false, false);

        doc.Range.Replace("[PODATE]", tPORefDate, false, false);
        doc.Range.Replace("«PODATE»", tPORefDate, false, false);

        doc.Range.Replace("[ClientName]", clnt_name, false, false);
        doc.Range.Replace("«ClientName»", clnt_name, false, false);

        doc.Range.Replace("[ClientAddress]", clnt_add, false, false);
        doc.Range.Replace("«ClientAddress»", clnt_add, false, false);

        doc.Range.Replace("[ClientMailId]", clnt_mailId, false, false);
        doc.Range.Replace("«ClientMailId»", clnt_mailId, false, false);

        doc.Range.Replace("[ClientGSTIN]", clnt_gstin, false, false);
        doc.Range.Replace("«ClientGSTIN»", clnt_gstin, false, false);

        doc.Range.Replace("[InvoiceNo]", inv_no, false, false);
        doc.Range.Replace("«InvoiceNo»", inv_no, false, false);

        doc.Range.Replace("[InvoiceDate]", inv_dt, false, false);
        doc.Range.Replace("«InvoiceDate»", inv_dt, false, false);

        // The shipping bill number and date also feed the bill of lading tokens further down.
        doc.Range.Replace("[ShippingNo]", bill_sqno, false, false);
        doc.Range.Replace("«ShippingNo»", bill_sqno, false, false);

        doc.Range.Replace("[ShippingDate]", bill_dt, false, false);
        doc.Range.Replace("«ShippingDate»", bill_dt, false, false);

        // The invoice place of supply and the ship-to state both come from pos_str.
        doc.Range.Replace("[InvoicePos]", ship_po, false, false);
        doc.Range.Replace("«InvoicePos»", ship_po, false, false);

        doc.Range.Replace("[ClientState]", clnt_state, false, false);
        doc.Range.Replace("«ClientState»", clnt_state, false, false);

        doc.Range.Replace("[ClientStateCode]", clnt_statecode, false, false);
        doc.Range.Replace("«ClientStateCode»", clnt_statecode, false, false);

        doc.Range.Replace("[ReverseCharge]", revchrgstatus, false, false);
        doc.Range.Replace("«ReverseCharge»", revchrgstatus, false, false);

        doc.Range.Replace("[BankAccNo]", bank_accno, false, false);
        doc.Range.Replace("«BankAccNo»", bank_accno, false, false);

        doc.Range.Replace("[BankIFSCCode]", bank_ifsccode, false, false);
        doc.Range.Replace("«BankIFSCCode»", bank_ifsccode, false, false);

        doc.Range.Replace("[BankName]", bank_name, false, false);
        doc.Range.Replace("«BankName»", bank_name, false, false);

        // Carriage returns and line feeds are removed without adding a space. For example, "Main
        // Rd\r\nCity" becomes "Main RdCity", which keeps the bank address on one line.
        bank_add = bank_add.Replace("\r", "");
        bank_add = bank_add.Replace("\n", "");

        doc.Range.Replace("[BankAdd]", bank_add, false, false);
        doc.Range.Replace("«BankAdd»", bank_add, false, false);

        doc.Range.Replace("[Remark]", inv_rmk, false, false);
        doc.Range.Replace("«Remark»", inv_rmk, false, false);

        doc.Range.Replace("[BillParty_Name]", bill_name, false, false);
        doc.Range.Replace("«BillParty_Name»", bill_name, false, false);

        doc.Range.Replace("[BillParty_Address]", bill_add, false, false);
        doc.Range.Replace("«BillParty_Address»", bill_add, false, false);

        doc.Range.Replace("[BillParty_GSTIN]", bill_gstin, false, false);
        doc.Range.Replace("«BillParty_GSTIN»", bill_gstin, false, false);

        doc.Range.Replace("[BillParty_State]", bill_st, false, false);
        doc.Range.Replace("«BillParty_State»", bill_st, false, false);

        doc.Range.Replace("[BillParty_Code]", bill_cd, false, false);
        doc.Range.Replace("«BillParty_Code»", bill_cd, false, false);

        doc.Range.Replace("[ShipParty_Name]", ship_name, false, false);
        doc.Range.Replace("«ShipParty_Name»", ship_name, false, false);

        doc.Range.Replace("[ShipParty_Address]", ship_add, false, false);
        doc.Range.Replace("«ShipParty_Address»", ship_add, false, false);

        doc.Range.Replace("[ShipParty_GSTIN]", ship_gstin, false, false);
        doc.Range.Replace("«ShipParty_GSTIN»", ship_gstin, false, false);

        doc.Range.Replace("[ShipParty_State]", ship_st, false, false);
        doc.Range.Replace("«ShipParty_State»", ship_st, false, false);

        doc.Range.Replace("[ShipParty_Code]", ship_cd, false, false);
        doc.Range.Replace("«ShipParty_Code»", ship_cd, false, false);

        doc.Range.Replace("[Port_Code]", port_cd, false, false);
        doc.Range.Replace("«Port_Code»", port_cd, false, false);

        // Mode already holds the label mapped from tmpMode, or an empty string when no code was
        // stored.
        doc.Range.Replace("[Transporter_Mode]", Mode, false, false);
        doc.Range.Replace("«Transporter_Mode»", Mode, false, false);

        doc.Range.Replace("[Transporter_Name]", TransporterName, false, false);
        doc.Range.Replace("«Transporter_Name»", TransporterName, false, false);

        doc.Range.Replace("[Transporter_ID]", TransporterId, false, false);
        doc.Range.Replace("«Transporter_ID»", TransporterId, false, false);

        doc.Range.Replace("[VehicleNo]", VehicleNo, false, false);
        doc.Range.Replace("«VehicleNo»", VehicleNo, false, false);

        doc.Range.Replace("[BillOfLadingNo]", BillofLoading, false, false);
        doc.Range.Replace("«BillOfLadingNo»", BillofLoading, false, false);

        doc.Range.Replace("[BillOfLadingDate]", BillofLoadingDate, false, false);
        doc.Range.Replace("«BillOfLadingDate»", BillofLoadingDate, false, false);

        // The "#####" format rounds the discount to a whole number and prints zero as an empty
        // string. For example, 250.6 gives "251" and 0 gives "". Other charges go in raw, and only
        // in the bracket token style.
        doc.Range.Replace("[OthChr]", otherchrg, false, false);
        doc.Range.Replace("[DIS]", DiscountAmt.ToString("#####"), false, false);
        #endregion

    }
}
