/*
 * Builds the header of an invoice as RTF: a letterhead with the client name, address and email
 * (beside a logo if there is one), an optional e-invoice QR code, the GSTIN, a "Tax Invoice" or
 * "Bill of Supply" title, and the IRN, invoice and purchase-order references. It then adds
 * reverse-charge and place-of-supply rows, bill-to and ship-to blocks, and the item table column
 * headings. Values come from the three data rows passed in, the "invoice_dtl" table, and the first
 * row of the dataset's third table. Each table is drawn by setting shared layout fields through
 * RTFFunc.DefineArray and calling RtfDocument.AddTable, then filling rows and calling EndTable.
 * Because those layout fields are class members, every AddTable picks up whatever earlier steps
 * left in them, so the order of the DefineArray calls matters.
 */
using System;

public partial class TempleteCommon
{
    /// <summary>
    /// Writes the invoice header into RtfDocument and leaves footer values in class fields. A null
    /// client, address or bank row skips only that block, and its text stays empty. ds, by
    /// contrast, is indexed without a null check. revchrgstatus is printed as given after "Reverse
    /// Charge (Y/N): ".
    /// </summary>
    private void FillInvoiceRTF(System.Data.DataRow Drclntdtl, System.Data.DataRow DrAddressDetail, System.Data.DataRow Drbankdtl, System.Data.DataSet ds, string revchrgstatus)
    {

        string tmpaddress = "";
        bool isBoldText = false;

        string client_Name = string.Empty;
        string client_Address = string.Empty;
        string client_email = string.Empty;
        string client_GSTIN = string.Empty;
        string client_State = string.Empty;
        string client_StateID = string.Empty;
        string client_banknoList = string.Empty;
        string client_IFSCCodeList = string.Empty;
        string bankname = string.Empty;
        string bankad = string.Empty;

        string inv_no = string.Empty;
        string inv_dt = string.Empty;
        string pos = string.Empty;
        string sbnum = string.Empty;
        string sbdt = string.Empty;


        string cname = string.Empty;
        string caddress = string.Empty;
        string ctin = string.Empty;
        string cstate = string.Empty;
        string cstatecd = string.Empty;
        string pos_name = string.Empty;
        string pos_address = string.Empty;
        string pos_gstin = string.Empty;
        string pos_state = string.Empty;
        string pos_statecd = string.Empty;
        string pos_portcode = string.Empty;
        string remarkinv = string.Empty;
        string OtherChargeinv = string.Empty;
        string transportNm = string.Empty;
        string transportID = string.Empty;

        string Ew_Mode = string.Empty;
        string EwbPartB_transportNm = string.Empty;

        string Ew_VehicleNo = string.Empty;

        // Lookup for the e-way bill transport mode. Ew_Mode is converted to an int and used as an
        // index, so it must be "0" to "4". For example, "1" selects "Road" and "0" selects "Not
        // Part-B".
        string[] TrMode = new string[] { "Not Part-B", "Road", "Rail", "Air", "Ship" };
        if (Drclntdtl != null) //client Details
        {

            var business_nm = Convert.ToString(Drclntdtl["businessnm"]);
            // The business name is used when present. Otherwise the row's "name" column is used,
            // so a blank businessnm still gives a heading.
            client_Name = Convert.ToString(string.IsNullOrEmpty(business_nm) ? Drclntdtl["name"] : Drclntdtl["businessnm"]);
            client_GSTIN = Convert.ToString(Drclntdtl["GSTIN"]);
        }
        // The chosen name is also copied to the class field client_NameG, so it outlives this
        // call.
        client_NameG = client_Name;

        if (DrAddressDetail != null) //client address
        {
            client_Address = Convert.ToString(DrAddressDetail["fulladdress"]);
            // The comma separator is added only when the address has non-blank text. For example,
            // "12 Main Rd" becomes "12 Main Rd, Mob. No.: 98…", while a blank address gives just
            // "Mob. No.: 98…" with no leading comma.
            if (!string.IsNullOrEmpty(client_Address.Trim()))
                client_Address = client_Address + ", Mob. No.: " + Convert.ToString(DrAddressDetail["mobile"]);
            else
                client_Address = client_Address + "Mob. No.: " + Convert.ToString(DrAddressDetail["mobile"]);
            client_email = Convert.ToString(DrAddressDetail["mailid1"]) + "," + Convert.ToString(DrAddressDetail["mailid2"]);
            client_State = Convert.ToString(DrAddressDetail["state"]);
            client_StateID = Convert.ToString(DrAddressDetail["statecode_gst"]);
        }

        if (Drbankdtl != null) //bank details
        {
            client_banknoList = Convert.ToString(Drbankdtl["bankno"]);
            client_IFSCCodeList = Convert.ToString(Drbankdtl["IFSCCode"]);
            bankname = Convert.ToString(Drbankdtl["bank"]);
            bankad = Convert.ToString(Drbankdtl["bankad"]);
        }
        string PurNo = "", Purdatestr = "",
              Payrefno = "", Paydtstr = "";

        // Only the table count is checked. The loop then reads the table named "invoice_dtl", and
        // every field is overwritten on each pass, so the values from the last row are the ones
        // printed.
        if (ds.Tables.Count > 0)
        {
            foreach (System.Data.DataRow Dr in ds.Tables["invoice_dtl"].Rows) // For Invoice
            {
                PurNo = Convert.ToString(Dr["PurNo"]);
                Purdatestr = Convert.ToString(Dr["purdate_str"]);
                Payrefno = Convert.ToString(Dr["Payrefno"]);
                Paydtstr = Convert.ToString(Dr["Paydt_str"]);

                inv_no = Convert.ToString(Dr["inum"]);
                inv_dt = Convert.ToString(Dr["idt_str"]);
                pos = Convert.ToString(Dr["pos_str"]);
                sbnum = Convert.ToString(Dr["sbnum"]);
                sbdt = Convert.ToString(Dr["sbdt"]);
                // Reformats the shipping bill date only when it is non-blank. The "yyy" pattern
                // prints at least three year digits, so a four-digit year still appears in full,
                // as in "05-Mar-" followed by the year.
                if (!string.IsNullOrEmpty(sbdt.Trim()))
                    sbdt = Convert.ToDateTime(sbdt).ToString("dd-MMM-yyy");
                cname = Convert.ToString(Dr["cname"]);
                // Joins the buyer address parts with single spaces. Empty parts are not skipped,
                // so missing fields leave double spaces in the printed address.
                caddress = Convert.ToString(Dr["cflat"]) + " " +
                            Convert.ToString(Dr["cbuilding"]) + " " +
                            Convert.ToString(Dr["croad"]) + " " +
                            Convert.ToString(Dr["carea"]) + " " +
                            Convert.ToString(Dr["ccity"]) + " " +
                            Convert.ToString(Dr["cpincode"]) + " " +
                            Convert.ToString(Dr["ccountry"]);
                ctin = Convert.ToString(Dr["ctin"]);
                cstate = Convert.ToString(Dr["state_str"]);
                cstatecd = Convert.ToString(Dr["state_cd"]);
                pos_name = Convert.ToString(Dr["pos_name"]);

                pos_address = Convert.ToString(Dr["pos_flat"]) + " " +
                            Convert.ToString(Dr["pos_building"]) + " " +
                            Convert.ToString(Dr["pos_road"]) + " " +
                            Convert.ToString(Dr["pos_area"]) + " " +
                            Convert.ToString(Dr["pos_city"]) + " " +
                            Convert.ToString(Dr["pos_pincode"]) + " " +
                            Convert.ToString(Dr["pos_country"]);
                pos_gstin = Convert.ToString(Dr["pos_gstin"]);
                // The ship-to state name comes from pos_str, the same column as pos above, and its
                // code comes from the pos column.
                pos_state = Convert.ToString(Dr["pos_str"]);
                pos_statecd = Convert.ToString(Dr["pos"]);
                pos_portcode = Convert.ToString(Dr["portcd"]);
                remarkinv = Convert.ToString(Dr["remark"]);
                OtherChargeinv = Convert.ToString(Dr["OthChr"]);
                // Other charge and discount are parsed into class fields rather than locals, so
                // their values outlive this method.
                OtherChargeAmt = CDec(OtherChargeinv);
                DiscountAmt = CDec(Dr["Ew_discount"].ToString());
                transportNm = Convert.ToString(Dr["Ew_TransporterName"]);
                transportID = Convert.ToString(Dr["Ew_TransporterId"]);

                Ew_Mode = Convert.ToString(Dr["Ew_Mode"]);
                // Part-B mode is looked up only when Ew_Mode is non-empty. Otherwise
                // EwbPartB_transportNm stays empty.
                if (!string.IsNullOrEmpty(Ew_Mode))
                    EwbPartB_transportNm = TrMode[Convert.ToInt32(Ew_Mode)];

                Ew_VehicleNo = Convert.ToString(Dr["Ew_VehicleNo"]);
            }
        }

        // Sets Arial, non-bold, size 10 as the starting font for everything written below. The
        // helpers take their arguments by ref, which is why local variables are passed.
        string fontName = "arial"; RtfDocument.FontName(ref fontName);
        RtfDocument.FontBold(ref isBoldText);
        FontSizeRTF = "10"; RtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

        //Company Logo
        var logoImg = GetCompanyLogo();
        // rtfImgStr holds the logo as an RTF picture string sized through GetLogo(…, 215, 80). It
        // stays empty when there is no logo.
        string rtfImgStr = "";
        if (logoImg != null)
            rtfImgStr = GetLogo(logoImg, 215, 80);

        #region invoice
        // Without a logo, the letterhead is two full-width, borderless tables. The first holds
        // only the bold, centred client name. The second holds address and email rows and is
        // deliberately left open; it is closed by the EndTable after the QR code check.
        if (logoImg == null)
        {
            RTFFunc.DefineArray(ref TopLineDisplay, 0);
            RTFFunc.DefineArray(ref LeftLineRemove, 1);
            RTFFunc.DefineArray(ref RightLineRemove, 1);
            // Every full-width layout in this method is 10800 for a bill of supply and 15800 for a
            // tax invoice. The DArrwid width lists below each add up to these totals.
            if (printBillofSupply)
                RTFFunc.DefineArray(ref Colwidth, 10800);
            else
                RTFFunc.DefineArray(ref Colwidth, 15800);
            // Turns off all outer borders, so the letterhead prints without a frame.
            LeftBorder = RightBorder = BottomBorder = TopBorder = false;
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                       ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                       ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref RtfDocument, "\\C", "\\B", client_Name);
            RtfDocument.MoveNextRow();

            RtfDocument.EndTable();

            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                       ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                       ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref RtfDocument, "\\C", client_Address);
            RtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref RtfDocument, "\\C", client_email);
            RtfDocument.MoveNextRow();
        }
        else
        {
            BottomBorder = TopBorder = false;
            // The logo bytes are loaded as an image only to read its pixel size, which decides the
            // width of the first column.
            System.IO.Stream ms = new System.IO.MemoryStream(logoImg);
            System.Drawing.Image rtfImg = System.Drawing.Image.FromStream(ms);

            // A logo no taller than 122 and no wider than 79 gets a 1500 first column; anything
            // larger gets 3200. The second value in each pair equals the full width for that
            // layout.
            if (printBillofSupply)
                if ((rtfImg.Height <= 122) && (rtfImg.Width <= 79))
                    RTFFunc.DefineArray(ref Colwidth, 1500, 10800);
                else
                    RTFFunc.DefineArray(ref Colwidth, 3200, 10800);
            else
                if ((rtfImg.Height <= 122) && (rtfImg.Width <= 79))
                RTFFunc.DefineArray(ref Colwidth, 1500, 15800);
            else
                RTFFunc.DefineArray(ref Colwidth, 3200, 15800);
            RTFFunc.DefineArray(ref TopLineDisplay, 0);
            // Removes the left and right lines on both columns, so logo and address sit side by
            // side without a divider.
            RTFFunc.DefineArray(ref LeftLineRemove, 1, 2);
            RTFFunc.DefineArray(ref RightLineRemove, 1, 2);

            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                       ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                       ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Name, address and email are placed in one cell, separated by '\r' line breaks.
            tmpaddress = client_Name + '\r' + client_Address + '\r' + client_email;

            // The left cell gets the raw RTF picture, then an empty TypeTableText to close that
            // cell. The right cell gets the centred address block. This table is also left open
            // for the EndTable below.
            string StrAdd = "";
            RtfDocument.Alignment("L");
            RtfDocument.WriteRawText(rtfImgStr);
            RtfDocument.TypeTableText(ref StrAdd);
            RtfDocument.Alignment("C");
            RtfDocument.TypeTableText(ref tmpaddress);
            RtfDocument.MoveNextRow();
        }


        tmpaddress = "";

        byte[] EqrImage = null;
        string IRONo = "";
        string AckNo = "";
        string AckDt = "";
        string QrCodeImg = "";

        // E-invoice data is read from the first row of the dataset's third table. If that table
        // has no rows, IRN, acknowledgement and QR code all stay empty, and the IRN row below is
        // skipped.
        if (ds.Tables[2].Rows.Count > 0)
        {
            IRONo = ds.Tables[2].Rows[0]["Irn"].ToString().Trim();
            AckNo = ds.Tables[2].Rows[0]["AckNo"].ToString().Trim();
            AckDt = ds.Tables[2].Rows[0]["AckDt"].ToString().Trim();
            // The acknowledgement date is reformatted to dd/MM/yyyy only when it is non-blank.
            if (AckDt.ToString().Trim() != "")
                AckDt = Convert.ToDateTime(AckDt).ToString("dd/MM/yyyy");
            string strBase64 = ds.Tables[2].Rows[0]["SignedQRCode"].ToString().Trim();
            // The signed QR payload is turned into image bytes only when the column has text. The
            // bytes are then rendered as an RTF picture at 200 by 100.
            if (strBase64.Trim() != "")
                EqrImage = get_qrcodeimgB1(strBase64);

            if (EqrImage != null)
                QrCodeImg = GetLogo(EqrImage, 200, 100);
        }
        // When a QR image exists, the open letterhead table is closed first. A two-column table
        // then puts an empty cell on the left and the QR picture on the right.
        if (EqrImage != null)
        {
            System.IO.Stream ms = new System.IO.MemoryStream(EqrImage);
            System.Drawing.Image QRImg = System.Drawing.Image.FromStream(ms);

            RtfDocument.EndTable();

            RTFFunc.DefineArray(ref LeftLineRemove, 1, 2);
            RTFFunc.DefineArray(ref RightLineRemove, 1, 2);
            // Column values follow the same pattern as the logo table: the QR column starts at
            // 7000 or 12000, and the last value equals the full width.
            if (printBillofSupply)
                RTFFunc.DefineArray(ref Colwidth, 7000, 10800);
            else
                RTFFunc.DefineArray(ref Colwidth, 12000, 15800);
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                     ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                     ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            {
                string StrAdd = "";
                string IRNImage = "";
                RtfDocument.Alignment("C");
                RtfDocument.TypeTableText(ref StrAdd);
                RtfDocument.Alignment("L");
                RtfDocument.WriteRawText(QrCodeImg);
                RtfDocument.TypeTableText(ref IRNImage);
                RtfDocument.MoveNextRow();
            }
            RtfDocument.EndTable();
        }
        else
        {
            // With no QR image, the letterhead table is closed here instead. Two blank paragraphs
            // follow, so both paths close the header table exactly once.
            RtfDocument.EndTable();
            RtfDocument.NewParaGraph();
            RtfDocument.NewParaGraph();
        }

        // The GSTIN row reuses whatever line-removal arrays the letterhead branch left behind,
        // because they are not reset before this table.
        if (printBillofSupply)
            RTFFunc.DefineArray(ref Colwidth, 10800);
        else
            RTFFunc.DefineArray(ref Colwidth, 15800);
        RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
            ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        RTFFunc.PrintInTable11(ref RtfDocument, "\\C", "GSTIN: " + client_GSTIN);
        RtfDocument.MoveNextRow();
        RtfDocument.EndTable();
        //Tax Invoice
        RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
            ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        // The title cell is chosen by the same printBillofSupply flag that sets all the widths.
        if (printBillofSupply)
            RTFFunc.PrintInTable11(ref RtfDocument, "\\B", "\\C", "Bill of Supply");
        else
            RTFFunc.PrintInTable11(ref RtfDocument, "\\B", "\\C", "Tax Invoice");
        RtfDocument.MoveNextRow();

        RtfDocument.EndTable();

        // The IRN row appears only when an IRN was found. Its five cells are the IRN label, the
        // IRN, the acknowledgement label, the acknowledgement number, and the date with its label
        // joined into one cell.
        if (IRONo.Trim() != "")
        {
            RTFFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5);
            RTFFunc.DefineArray(ref LeftLineRemove, 2, 4);
            RTFFunc.DefineArray(ref RightLineRemove, 1, 3);
            if (printBillofSupply)
                RTFFunc.DefineArray(ref Colwidth, DArrwid(1400, 5200, 1200, 1400, 1600));
            else
                RTFFunc.DefineArray(ref Colwidth, DArrwid(1400, 5200, 1500, 3700, 4000));
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                      ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                      ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "IRN", "\\L", IRONo, "\\L", "Ack No.:", "\\L", AckNo, "Ack Date.: " + AckDt);
            RtfDocument.MoveNextRow();

            RtfDocument.EndTable();
        }

        // Both branches leave TopLineDisplay at columns 1 to 5 and the line-removal arrays at 2,4
        // and 1,3. With an IRN, the removal arrays already hold these values from the IRN table.
        if (IRONo.Trim() != "")
        {
            RTFFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5);
        }
        else
        {
            RTFFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5);
            RTFFunc.DefineArray(ref LeftLineRemove, 2, 4);
            RTFFunc.DefineArray(ref RightLineRemove, 1, 3);
        }
        // A blank online-payment reference gives a five-column invoice/PO table whose fifth cell
        // is empty. Otherwise a sixth column is added for the payment reference and date, and
        // columns 5 and 6 are paired as label and value.
        if (Payrefno.Trim() == "")
        {
            if (IRONo.Trim() != "")
            {
                RTFFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5);
            }
            else
            {
                RTFFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5);
                RTFFunc.DefineArray(ref LeftLineRemove, 2, 4);
                RTFFunc.DefineArray(ref RightLineRemove, 1, 3);
            }
            // Five-column widths: 1400+5200+1200+1400+1600 = 10800 for a bill of supply, and
            // 1400+5200+1500+3700+4000 = 15800 for a tax invoice.
            if (printBillofSupply)
                RTFFunc.DefineArray(ref Colwidth, DArrwid(1400, 5200, 1200, 1400, 1600));
            else
                RTFFunc.DefineArray(ref Colwidth, DArrwid(1400, 5200, 1500, 3700, 4000));
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                      ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                      ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "Invoice No:", "\\L", inv_no, "\\L", "P.O. No.:", "\\L", PurNo, "");
            RtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "Invoice date:", "\\L", inv_dt, "\\L", "P.O. Date.:", "\\L", Purdatestr, "");
            RtfDocument.MoveNextRow();
        }
        else
        {
            if (IRONo.Trim() != "")
            {
                RTFFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6);
            }
            else
            {
                RTFFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6);
                RTFFunc.DefineArray(ref LeftLineRemove, 2, 4, 6);
                RTFFunc.DefineArray(ref RightLineRemove, 1, 3, 5);
            }
            // The six-column layout splits the old fifth column: 1600 becomes 1000+600 and 4000
            // becomes 2500+1500, so the totals stay 10800 and 15800.
            if (printBillofSupply)
                RTFFunc.DefineArray(ref Colwidth, DArrwid(1400, 5200, 1200, 1400, 1000, 600));
            else
                RTFFunc.DefineArray(ref Colwidth, DArrwid(1400, 5200, 1500, 3700, 2500, 1500));
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                      ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                      ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "Invoice No:", "\\L", inv_no, "\\L", "P.O. No.:", "\\L", PurNo, "\\L", "Online Payment ref. no.: ", "\\L", Payrefno);
            RtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "Invoice date:", "\\L", inv_dt, "\\L", "P.O. Date.:", "\\L", Purdatestr, "\\L", "Online Payment Date.: ", "\\L", Paydtstr);
            RtfDocument.MoveNextRow();
        }


        // This closes whichever invoice/PO table was opened above.
        RtfDocument.EndTable();

        // Clears the line-removal arrays before the three-cell supply row, so label/value merging
        // from the table above does not carry over.
        RTFFunc.DefineArray(ref LeftLineRemove, 0);
        RTFFunc.DefineArray(ref RightLineRemove, 0);
        if (printBillofSupply)
            RTFFunc.DefineArray(ref Colwidth, DArrwid(2500, 5000, 3300));
        else
            RTFFunc.DefineArray(ref Colwidth, DArrwid(6600, 5200, 4000));
        RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                      ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                      ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        // Date of Supply reuses the invoice date, and Vehicle No. comes from the e-way bill data.
        // Either is printed after its label even when empty.
        RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "Reverse Charge (Y/N): " + revchrgstatus, "\\L", "Date of Supply: " + inv_dt, "\\L", "Vehicle No.: " + Ew_VehicleNo);
        RtfDocument.MoveNextRow();

        RtfDocument.EndTable();

        // In the State row, column 2 loses its left line and column 1 its right, joining "State:"
        // with its value.
        RTFFunc.DefineArray(ref LeftLineRemove, 2);
        RTFFunc.DefineArray(ref RightLineRemove, 1);
        if (printBillofSupply)
            RTFFunc.DefineArray(ref Colwidth, DArrwid(1400, 2000, 4400, 3000));
        else
            RTFFunc.DefineArray(ref Colwidth, DArrwid(1400, 5200, 5200, 4000));
        RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                      ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                      ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        // State and code come from the client address row. Place of Supply comes from pos_str in
        // the invoice row.
        RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "State:", "\\L", client_State + "  Code: " + client_StateID, "\\L", "Place of Supply: " + pos, "");
        RtfDocument.MoveNextRow();

        RtfDocument.EndTable();

        RTFFunc.DefineArray(ref LeftLineRemove, 0);
        RTFFunc.DefineArray(ref RightLineRemove, 0);
        if (printBillofSupply)
            RTFFunc.DefineArray(ref Colwidth, DArrwid(5800, 5000));
        else
            RTFFunc.DefineArray(ref Colwidth, DArrwid(6600, 9200));

        // Borders are switched on for all four sides here and never switched off again in this
        // method. Every table from here down, including the item headings, is drawn boxed.
        TopBorder = true;
        LeftBorder = RightBorder = BottomBorder = true;
        RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
            ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        // Uses PrintInTable rather than PrintInTable11, and no MoveNextRow call follows before
        // EndTable.
        RTFFunc.PrintInTable(ref RtfDocument, "\\C", "\\B", "Bill to Party", "\\B", "\\C", "Ship to Party");
        RtfDocument.EndTable();

        RTFFunc.DefineArray(ref LeftLineRemove, 0);
        RTFFunc.DefineArray(ref RightLineRemove, 0);
        if (printBillofSupply)
            RTFFunc.DefineArray(ref Colwidth, DArrwid(5800, 5000));
        else
            RTFFunc.DefineArray(ref Colwidth, DArrwid(6600, 9200));
        RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
               ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
               ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

        // The left column is the buyer (c* fields) and the right column is the ship-to party
        // (pos_* fields). Both come from the last invoice_dtl row.
        RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "Name: " + cname, "\\L", "Name: " + pos_name);
        RtfDocument.MoveNextRow();

        RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "Address: " + caddress, "\\L", "Address: " + pos_address);
        RtfDocument.MoveNextRow();

        RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "GSTIN: " + ctin, "\\L", "GSTIN: " + pos_gstin);
        RtfDocument.MoveNextRow();

        RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "State : " + cstate + "  Code: " + cstatecd, "\\L", "State: " + pos_state + " Code: " + pos_statecd);
        RtfDocument.MoveNextRow();

        RtfDocument.EndTable();

        // The item-table headings are written at size 8, and the font is not set back to 10
        // afterwards.
        FontSizeRTF = "8"; RtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
        if (printBillofSupply)
        {
            RTFFunc.DefineArray(ref LeftLineRemove, 0);
            RTFFunc.DefineArray(ref RightLineRemove, 0);
            // A bill of supply has nine heading columns and no tax columns: 400+3400+7×1000 =
            // 10800.
            RTFFunc.DefineArray(ref Colwidth, DArrwid(400, 3400, 1000, 1000, 1000, 1000, 1000, 1000, 1000));
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                       ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                       ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "\\B", "Sr. No.", "\\L", "\\B", "Product Description", "\\C", "\\B", "HSN", "\\C", "\\B", "UNIT", "\\C", "\\B", "Qty", "\\C", "\\B", "Rate", "\\C", "\\B", "Amount", "\\C", "\\B", "Discount", "\\C", "\\B", "Value of supply");
            RtfDocument.MoveNextRow();

            RtfDocument.EndTable();
        }
        else
        {
            RTFFunc.DefineArray(ref LeftLineRemove, 0);
            RTFFunc.DefineArray(ref RightLineRemove, 0);
            // For a tax invoice the heading is two stacked tables. This first one has 15 columns,
            // with one 1400 column per tax group. Columns 1 to 9 and the last one are listed for
            // merging, with MergeRowNo 1.
            RTFFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 15);
            RTFFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6, 7, 8, 9, 15);
            MergeRowNo = 1;
            RTFFunc.DefineArray(ref Colwidth, DArrwid(400, 1400, 800, 800, 700, 500, 1000, 1000, 1200, 1400, 1400, 1400, 1400, 1400, 1000));
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                       ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                       ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "\\B", "Sr. No.", "\\L", "\\B", "Product Description", "\\L", "\\B", "HSN code", "\\L", "\\B", "UQC", "\\L", "\\B", "Qty", "\\L", "\\B", "Rate", "\\L", "\\B", "Amount", "\\L", "\\B", "Discount", "\\L", "\\B", "Taxable Value", "\\C", "\\B", "SGST/UGST", "\\C", "\\B", "CGST", "\\C", "\\B", "IGST", "\\C", "\\B", "CESS", "\\C", "\\B", "Qty. CESS", "\\C", "\\B", "Total");
            RtfDocument.MoveNextRow();

            RtfDocument.EndTable();

            RTFFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 20);
            RTFFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6, 7, 8, 9, 20);
            MergeRowNo = 2;
            RTFFunc.DefineArray(ref LeftLineRemove, 0);
            RTFFunc.DefineArray(ref RightLineRemove, 0);
            // The second row keeps the same first nine widths and the last width, but splits each
            // 1400 tax column into 500+900 for Rate and Amount. That gives 20 columns, totalling
            // 15800 like the first row, so the two rows line up.
            RTFFunc.DefineArray(ref Colwidth, DArrwid(400, 1400, 800, 800, 700, 500, 1000, 1000, 1200, 500, 900, 500, 900, 500, 900, 500, 900, 500, 900, 1000));
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                       ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                       ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The first nine headings and "Total" are repeated in the second row at the same
            // positions as the merged columns above. Only the tax columns differ.
            RTFFunc.PrintInTable11(ref RtfDocument, "\\L", "\\B", "Sr. No.", "\\L", "\\B", "Product Description", "\\L", "\\B", "HSN code", "\\L", "\\B", "UQC", "\\L", "\\B", "Qty", "\\L", "\\B", "Rate", "\\L", "\\B", "Amount", "\\L", "\\B", "Discount", "\\L", "\\B", "Taxable Value", "\\C", "\\B", "Rate", "\\C", "\\B", "Amount", "\\C", "\\B", "Rate", "\\C", "\\B", "Amount", "\\C", "\\B", "Rate", "\\C", "\\B", "Amount", "\\C", "\\B", "Rate", "\\C", "\\B", "Amount", "\\C", "\\B", "Rate", "\\C", "\\B", "Amount", "\\C", "\\B", "Total");
            RtfDocument.MoveNextRow();

            RtfDocument.EndTable();
        }

        // Clears the merge settings and line removal, so the next table added on RtfDocument does
        // not inherit the two-row heading merge.
        RTFFunc.DefineArray(ref MergeCols1, 0);
        RTFFunc.DefineArray(ref MergeCols2, 0);
        MergeRowNo = 0;
        RTFFunc.DefineArray(ref LeftLineRemove, 0);
        RTFFunc.DefineArray(ref RightLineRemove, 0);
        #endregion invoice
        // Passes the other charge, remark and bank details on through class fields ending in RTF.
        // Bank values stay empty when no bank row was given.
        OtherChargeRTF = OtherChargeinv;
        RemarkRTF = remarkinv;
        client_banknameRTF = bankname;
        client_bankaddRTF = bankad;
        client_banknoRTF = client_banknoList;
        client_IFSCCodeRTF = client_IFSCCodeList;

    }
}
