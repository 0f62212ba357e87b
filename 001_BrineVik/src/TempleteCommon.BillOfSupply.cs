/*
 * Builds a bill-of-supply invoice document from a Word template with Aspose.Words by replacing
 * placeholder tokens, each written in both the [NAME] and «NAME» forms.
 * PrintInvoiceBOFSTemplateNew walks the item rows of a data set in pages of seven. For each page
 * it reloads the template from the caller's stream, fills the header with FillInvoiceBOFS and the
 * item slots with FillInvoiceBOFSItems, clears unused slots with ClearInvoiceBOFSBlankRow, writes
 * totals with FillInvoiceBOFSTotal and appends the page to one merged document. The item and total
 * methods share the class fields tot_qty, tot_amt, tot_disc, tot_txval and forward_grand_total, so
 * each page's totals must be written after its items and before those sums are reset.
 * GetInvoiceData loads the header and item tables from a stored procedure under the table names
 * the printing code looks up.
 */
using System;
using System.IO;
using Aspose.Words;
using Aspose.Words.Drawing;
using System.Data;
using System.Data.SqlClient;

public partial class TempleteCommon
{
    //Invoice
    private void ClearInvoiceBlankRow(Aspose.Words.Document doc, int clr_countrow)
    {
        // Blanks every row-numbered item placeholder from clr_countrow through 20, for a template
        // with up to 20 item rows. Pass the first unused row, so a value of 21 or more clears
        // nothing. The closing ] or » in each token keeps row 1 from matching the start of row
        // 10's token.
        for (; clr_countrow <= 20; clr_countrow++)
        {
            doc.Range.Replace("[SR" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«SR" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[DESC" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«DESC" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[HSN" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«HSN" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[QTY" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«QTY" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[UM" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«UM" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[RTI" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RTI" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[AMTI" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«AMTI" + clr_countrow + "»", string.Empty, false, false);
            // The plain RT and AMT tokens are cleared only for rows 1 to 9.
            if (clr_countrow < 10)
            {
                doc.Range.Replace("[RT" + clr_countrow + "]", string.Empty, false, false);
                doc.Range.Replace("«RT" + clr_countrow + "»", string.Empty, false, false);
                doc.Range.Replace("[AMT" + clr_countrow + "]", string.Empty, false, false);
                doc.Range.Replace("«AMT" + clr_countrow + "»", string.Empty, false, false);
            }
            doc.Range.Replace("[DISC" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«DISC" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[TXAMT" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«TXAMT" + clr_countrow + "»", string.Empty, false, false);
            // The RT1 to RT5 and AMT1 to AMT5 prefixes are joined directly to the row number, so
            // for row 2 these produce [RT12], [AMT12], [RT22] and so on.
            doc.Range.Replace("[RT1" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RT1" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[AMT1" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«AMT1" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[RT2" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RT2" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[AMT2" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«AMT2" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[RT3" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RT3" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[AMT3" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«AMT3" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[RT4" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RT4" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[AMT4" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«AMT4" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[RT5" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RT5" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[AMT5" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«AMT5" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[RTotal" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RTotal" + clr_countrow + "»", string.Empty, false, false);
        }
    }
    /// <summary>
    /// Runs usp_gst_Invoice for one invoice and returns its result sets in a new DataSet. The first
    /// table becomes invoice_dtl (header) and the second becomes invoice_itmdtl (items), which are
    /// the names FillInvoiceBOFS and PrintInvoiceBOFSTemplateNew look up.
    /// </summary>
    private DataSet GetInvoiceData(int finYear, int period, string codeno, int invid, string supp_typ)
    {
        string DBString; string ScrapDBString = string.Empty;
        DataSet ds = null; ;
        try
        {
            ds = new DataSet();
            // The connection string is chosen per financial year, so finYear selects which
            // database is queried.
            DBString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, finYear);
            using (SqlConnection conn = new SqlConnection(DBString))
            {
                conn.Open();
                try
                {
                    SqlCommand sqlCmd = new SqlCommand("usp_gst_Invoice", conn);
                    sqlCmd.CommandType = CommandType.StoredProcedure;

                    sqlCmd.Parameters.Add(new SqlParameter("@period", period));
                    sqlCmd.Parameters.Add(new SqlParameter("@codeNo", codeno));
                    sqlCmd.Parameters.Add(new SqlParameter("@invoiceId", invid));
                    sqlCmd.Parameters.Add(new SqlParameter("@supplytype", supp_typ));
                    // The procedure is always called with @action set to 1.
                    sqlCmd.Parameters.Add(new SqlParameter("@action", 1));

                    dataConnSQLGST objdata = new dataConnSQLGST();
                    objdata.Fill(sqlCmd, ds);
                    // Tables are renamed only when at least two come back. With one or none, the
                    // names stay unset and later lookups by name will not find them.
                    if (ds.Tables.Count > 1)
                    {
                        ds.Tables[0].TableName = "invoice_dtl";
                        ds.Tables[1].TableName = "invoice_itmdtl";
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                conn.Close();
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return (ds);
    }
    /// <summary>
    /// Returns a merged document with one template copy per page of up to seven items. Example with
    /// 10 items: rows 0 to 6 fill page 1. At row 7, countrow reaches 8, so page 1 gets its totals
    /// and is appended. Rows 7 to 9 then fill slots 1 to 3 of page 2, and the trailing block clears
    /// slots 4 to 7 and appends page 2.
    /// </summary>
    public Aspose.Words.Document PrintInvoiceBOFSTemplateNew(DataRow Drclntdtl, DataRow DrAddressDetail, DataRow DrBankdtl, DataSet ds, string codeno, System.IO.MemoryStream strm)
    {
        Aspose.Words.Document dcmMerge = null; ;
        Aspose.Words.Document dcm = null;
        string strdesc = string.Empty;
        string strRemark = string.Empty;
        int countrow = 1;
        int lstsr = 0;
        int totsr = 0;
        try
        {
            // A new Aspose Document already holds one empty section. It is removed at the end so
            // output starts with the first page.
            dcmMerge = new Aspose.Words.Document();
            // Page sums start at zero, but forward_grand_total is not reset here. Its value on
            // entry becomes the first page's carried-forward figure.
            tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = 0.0M;
            if (ds.Tables.Count > 1)
            {
                // totsr is the index of the last item row. Comparing it to lstsr after the loop
                // shows whether the final partial page holds the last item.
                totsr = ds.Tables["invoice_itmdtl"].Rows.Count - 1;
                for (int j = 0; j < ds.Tables["invoice_itmdtl"].Rows.Count; j++)
                {

                    // A full page has seven items. The finished page gets its totals before the
                    // sums are zeroed, then is appended before dcm is replaced by a fresh copy.
                    if (countrow > 7)
                    {
                        countrow = 1;

                        FillInvoiceBOFSTotal(dcm);
                        tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = 0.0M;
                        dcmMerge.AppendDocument(dcm, ImportFormatMode.KeepSourceFormatting);
                    }
                    if (countrow == 1)
                    {
                        // The stream is read again for every page, so it is rewound first. Without
                        // this, the second load would start at the end of the stream.
                        strm.Position = 0;
                        dcm = new Aspose.Words.Document(strm);
                        FillInvoiceBOFS(dcm, Drclntdtl, DrAddressDetail, DrBankdtl, ds);
                    }
                    // countrow is the slot (1 to 7) on the current page, and j is the row index in
                    // the item table.
                    FillInvoiceBOFSItems(dcm, countrow, ds.Tables["invoice_itmdtl"].Rows[j]);
                    countrow++;
                    lstsr = j;
                }
            }
            // countrow is at most 8 after the loop, so this block finishes the last page,
            // including a full page of exactly seven items, where the clear loop below does
            // nothing.
            if (countrow <= 8)
            {
                // dcm is still null only when no item row was processed. The template is then
                // loaded without header data.
                if (dcm == null)
                {
                    strm.Position = 0;
                    dcm = new Aspose.Words.Document(strm);

                }

                // Removes placeholders for slots countrow through 7 that received no item.
                ClearInvoiceBOFSBlankRow(dcm, countrow);
                // With zero item rows, totsr is -1 and lstsr is 0, so no page is appended. With
                // one table or none, both stay 0, so a header-less page with cleared rows and
                // totals is appended.
                if (lstsr == totsr)
                {
                    FillInvoiceBOFSTotal(dcm);
                    tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = 0.0M;
                    dcmMerge.AppendDocument(dcm, ImportFormatMode.KeepSourceFormatting);
                }

            }

            // Drops the empty section the merged document was created with.
            dcmMerge.RemoveChild(dcmMerge.FirstChild);

            return dcmMerge;

        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    /// <summary>
    /// Fills the page header from client, address and bank rows and the invoice_dtl table. A null
    /// row leaves its fields as empty strings, so the matching placeholders are replaced with
    /// nothing.
    /// </summary>
    private void FillInvoiceBOFS(Aspose.Words.Document doc, DataRow Drclntdtl, DataRow DrAddressDetail, DataRow Drbankdtl, DataSet ds)
    {
        string clientname = string.Empty;
        string clientaddress = string.Empty;
        string clientgstin = string.Empty;
        string cline1 = string.Empty;
        string invoiceno = string.Empty;
        string invoicedate = string.Empty;
        string invoicedate1 = string.Empty;
        string clientstate = string.Empty;
        string clientstatecode = string.Empty;
        string bankno = string.Empty;
        string bankifsc = string.Empty;
        string strbillparty = string.Empty;
        string strbillpartyaddress = string.Empty;
        string strbillpartygst = string.Empty;
        string strbillpartystate = string.Empty;
        string strbillpartycode = string.Empty;
        string strshipparty = string.Empty;
        string strshippartyaddress = string.Empty;
        string strshippartygst = string.Empty;
        string strshippartystate = string.Empty;
        string strshippartycode = string.Empty;
        string strexpno = string.Empty;
        string strexpdt = string.Empty;
        string strtkttype = string.Empty;
        string strtotransname = string.Empty;
        string strtotransid = string.Empty;
        string strvehno = string.Empty;
        string strdorefno = string.Empty;
        string strwbdate = string.Empty;
        string[] strttype = { "Not Part-B", "Road", "Rail", "Air", "Ship" };

        if (Drclntdtl != null)
        {
            string busnm = System.Convert.ToString(Drclntdtl["businessnm"]);
            // When businessnm is empty or DBNull, the name column is used instead.
            clientname = System.Convert.ToString(string.IsNullOrEmpty(busnm) ? Drclntdtl["name"] : Drclntdtl["businessnm"]);
            clientgstin = System.Convert.ToString(Drclntdtl["GSTIN"]);
        }
        if (DrAddressDetail != null)
        {
            clientaddress = System.Convert.ToString(DrAddressDetail["fulladdress"]);
            // The mobile number is appended with a leading comma only when there is address text.
            // Otherwise the address field becomes "Mob. No.: " plus the number.
            if (!string.IsNullOrEmpty(clientaddress.Trim()))
                clientaddress += ", Mob. No.: " + System.Convert.ToString(DrAddressDetail["mobile"]);
            else
                clientaddress += "Mob. No.: " + System.Convert.ToString(DrAddressDetail["mobile"]);
            // Both mail ids are joined with a comma even if empty, so two empty ids give ",".
            cline1 = System.Convert.ToString(DrAddressDetail["mailid1"]) + "," + System.Convert.ToString(DrAddressDetail["mailid2"]);
            clientstate = System.Convert.ToString(DrAddressDetail["state"]);
            clientstatecode = System.Convert.ToString(DrAddressDetail["statecode_gst"]);
        }
        if (Drbankdtl != null)
        {
            bankno = System.Convert.ToString(Drbankdtl["bankno"]);
            bankifsc = System.Convert.ToString(Drbankdtl["IFSCCode"]);
        }
        string invremark = string.Empty;
        if (ds.Tables.Count > 0)
        {
            // Looks up the table by name even though only the table count is checked. If several
            // header rows exist, the last row's values are the ones written.
            foreach (System.Data.DataRow drinvdtl in ds.Tables["invoice_dtl"].Rows)
            {
                invoiceno = System.Convert.ToString(drinvdtl["inum"]);
                invoicedate = System.Convert.ToString(drinvdtl["idt_str"]);
                strexpno = System.Convert.ToString(drinvdtl["sbnum"]);
                strexpdt = System.Convert.ToString(drinvdtl["sbdt"]);
                // An empty shipping-bill date is left empty. Otherwise it must parse as a date
                // under Convert.ToDateTime or an exception is raised.
                if (!string.IsNullOrEmpty(strexpdt.Trim()))
                    strexpdt = System.Convert.ToDateTime(strexpdt).ToString("dd-MMM-yyy");
                strbillparty = System.Convert.ToString(drinvdtl["cname"]);
                // Address parts are joined with single spaces whether or not they are empty, so
                // missing parts leave extra spaces.
                strbillpartyaddress = System.Convert.ToString(drinvdtl["cflat"]) + " " + System.Convert.ToString(drinvdtl["cbuilding"])
                                    + " " + System.Convert.ToString(drinvdtl["croad"]) + " " + System.Convert.ToString(drinvdtl["carea"])
                                    + " " + System.Convert.ToString(drinvdtl["ccity"]) + " " + System.Convert.ToString(drinvdtl["cpincode"])
                                    + " " + System.Convert.ToString(drinvdtl["ccountry"]);
                strbillpartygst = System.Convert.ToString(drinvdtl["ctin"]);
                strbillpartystate = System.Convert.ToString(drinvdtl["state_str"]);
                strbillpartycode = System.Convert.ToString(drinvdtl["state_cd"]);
                strshipparty = System.Convert.ToString(drinvdtl["pos_name"]);
                strshippartyaddress = System.Convert.ToString(drinvdtl["pos_flat"]) + " " + System.Convert.ToString(drinvdtl["pos_building"])
                                    + " " + System.Convert.ToString(drinvdtl["pos_road"]) + " " + System.Convert.ToString(drinvdtl["pos_area"])
                                    + " " + System.Convert.ToString(drinvdtl["pos_city"]) + " " + System.Convert.ToString(drinvdtl["pos_pincode"])
                                    + " " + System.Convert.ToString(drinvdtl["pos_country"]);
                strshippartygst = System.Convert.ToString(drinvdtl["pos_gstin"]);
                strshippartystate = System.Convert.ToString(drinvdtl["pos_str"]);
                strshippartycode = System.Convert.ToString(drinvdtl["pos"]);
                invremark = System.Convert.ToString(drinvdtl["remark"]);
                strtotransname = System.Convert.ToString(drinvdtl["Ew_TransporterName"]);
                strtotransid = System.Convert.ToString(drinvdtl["Ew_TransporterId"]);
                strtkttype = System.Convert.ToString(drinvdtl["Ew_Mode"]);
                // Ew_Mode is used as an index into strttype. For example, "1" gives "Road", and
                // any value outside 0 to 4 throws.
                if (!string.IsNullOrEmpty(strtkttype))
                    strtkttype = strttype[System.Convert.ToInt32(strtkttype)];
                strvehno = System.Convert.ToString(drinvdtl["Ew_VehicleNo"]);
                // The bill-of-lading number and date reuse the shipping-bill number and formatted
                // date.
                strdorefno = strexpno;
                strwbdate = strexpdt;

            }
        }
        // Each value replaces both token forms. The two false arguments make the match
        // case-insensitive and not limited to whole words.
        doc.Range.Replace("[ClientName]", clientname, false, false);
        doc.Range.Replace("«ClientName»", clientname, false, false);
        doc.Range.Replace("[ClientAddress]", clientaddress, false, false);
        doc.Range.Replace("«ClientAddress»", clientaddress, false, false);
        doc.Range.Replace("[ClientMailId]", cline1, false, false);
        doc.Range.Replace("«ClientMailId»", cline1, false, false);
        doc.Range.Replace("[ClientGSTIN]", clientgstin, false, false);
        doc.Range.Replace("«ClientGSTIN»", clientgstin, false, false);
        doc.Range.Replace("[InvoiceNo]", invoiceno, false, false);
        doc.Range.Replace("«InvoiceNo»", invoiceno, false, false);
        doc.Range.Replace("[InvoiceDate]", invoicedate, false, false);
        doc.Range.Replace("«InvoiceDate»", invoicedate, false, false);
        doc.Range.Replace("[Remark]", invremark, false, false);
        doc.Range.Replace("«Remark»", invremark, false, false);
        doc.Range.Replace("[ShippingNo]", strexpno, false, false);
        doc.Range.Replace("«ShippingNo»", strexpno, false, false);
        doc.Range.Replace("[ShippingDate]", strexpdt, false, false);
        doc.Range.Replace("«ShippingDate»", strexpdt, false, false);
        doc.Range.Replace("[ClientState]", clientstate, false, false);
        doc.Range.Replace("«ClientState»", clientstate, false, false);
        doc.Range.Replace("[ClientStateCode]", clientstatecode, false, false);
        doc.Range.Replace("«ClientStateCode»", clientstatecode, false, false);
        doc.Range.Replace("[BankAccNo]", bankno, false, false);
        doc.Range.Replace("«BankAccNo»", bankno, false, false);
        doc.Range.Replace("[BankIFSCCode]", bankifsc, false, false);
        doc.Range.Replace("«BankIFSCCode»", bankifsc, false, false);
        doc.Range.Replace("[BillParty_Name]", strbillparty, false, false);
        doc.Range.Replace("«BillParty_Name»", strbillparty, false, false);
        doc.Range.Replace("[BillParty_Address]", strbillpartyaddress, false, false);
        doc.Range.Replace("«BillParty_Address»", strbillpartyaddress, false, false);
        doc.Range.Replace("[BillParty_GSTIN]", strbillpartygst, false, false);
        doc.Range.Replace("«BillParty_GSTIN»", strbillpartygst, false, false);
        doc.Range.Replace("[BillParty_State]", strbillpartystate, false, false);
        doc.Range.Replace("«BillParty_State»", strbillpartystate, false, false);
        doc.Range.Replace("[BillParty_Code]", strbillpartycode, false, false);
        doc.Range.Replace("«BillParty_Code»", strbillpartycode, false, false);
        doc.Range.Replace("[ShipParty_Name]", strshipparty, false, false);
        doc.Range.Replace("«ShipParty_Name»", strshipparty, false, false);
        doc.Range.Replace("[ShipParty_Address]", strshippartyaddress, false, false);
        doc.Range.Replace("«ShipParty_Address»", strshippartyaddress, false, false);
        doc.Range.Replace("[ShipParty_GSTIN]", strshippartygst, false, false);
        doc.Range.Replace("«ShipParty_GSTIN»", strshippartygst, false, false);
        doc.Range.Replace("[ShipParty_State]", strshippartystate, false, false);
        doc.Range.Replace("«ShipParty_State»", strshippartystate, false, false);
        doc.Range.Replace("[ShipParty_Code]", strshippartycode, false, false);
        doc.Range.Replace("«ShipParty_Code»", strshippartycode, false, false);
        doc.Range.Replace("[Transporter_Mode]", strtkttype, false, false);
        doc.Range.Replace("«Transporter_Mode»", strtkttype, false, false);
        doc.Range.Replace("[Transporter_Name]", strtotransname, false, false);
        doc.Range.Replace("«Transporter_Name»", strtotransname, false, false);
        doc.Range.Replace("[Transporter_ID]", strtotransid, false, false);
        doc.Range.Replace("«Transporter_ID»", strtotransid, false, false);
        doc.Range.Replace("[VehicleNo]", strvehno, false, false);
        doc.Range.Replace("«VehicleNo»", strvehno, false, false);
        doc.Range.Replace("[BillOfLadingNo]", strdorefno, false, false);
        doc.Range.Replace("«BillOfLadingNo»", strdorefno, false, false);
        doc.Range.Replace("[BillOfLadingDate]", strwbdate, false, false);
        doc.Range.Replace("«BillOfLadingDate»", strwbdate, false, false);

    }
    /// <summary>
    /// Writes one item row into slot countrow and adds its quantity, total, discount and taxable
    /// value to the shared page sums that FillInvoiceBOFSTotal prints.
    /// </summary>
    private void FillInvoiceBOFSItems(Aspose.Words.Document doc, int countrow, DataRow drinvitmdtl)
    {

        string sr = string.Empty;
        string desc = string.Empty;
        string qty = string.Empty;
        string um = string.Empty;
        string rt = string.Empty;
        string disc = string.Empty;
        string txamt = string.Empty;
        string hsncd = string.Empty;
        string rt1 = string.Empty;
        sr = System.Convert.ToString(drinvitmdtl["sr"]);
        desc = System.Convert.ToString(drinvitmdtl["desc"]);
        qty = System.Convert.ToString(drinvitmdtl["qty"]);
        um = System.Convert.ToString(drinvitmdtl["itemUnit"]);
        rt = System.Convert.ToString(drinvitmdtl["rate"]);
        disc = System.Convert.ToString(drinvitmdtl["discount"]);
        txamt = System.Convert.ToString(drinvitmdtl["txval"]);
        hsncd = System.Convert.ToString(drinvitmdtl["hsn_sc"]);
        rt = System.Convert.ToString(drinvitmdtl["rate"]);
        // The AMT slot shows the item's total column, while the taxable value goes to the SUPPVAL
        // slot.
        rt1 = System.Convert.ToString(drinvitmdtl["total"]);
        doc.Range.Replace("[SR" + countrow + "]", sr, false, false);
        doc.Range.Replace("«SR" + countrow + "»", sr, false, false);
        doc.Range.Replace("[DESC" + countrow + "]", desc, false, false);
        doc.Range.Replace("«DESC" + countrow + "»", desc, false, false);
        doc.Range.Replace("[HSN" + countrow + "]", hsncd, false, false);
        doc.Range.Replace("«HSN" + countrow + "»", hsncd, false, false);
        doc.Range.Replace("[QTY" + countrow + "]", qty, false, false);
        doc.Range.Replace("«QTY" + countrow + "»", qty, false, false);
        doc.Range.Replace("[UM" + countrow + "]", um, false, false);
        doc.Range.Replace("«UM" + countrow + "»", um, false, false);
        doc.Range.Replace("[RT" + countrow + "]", rt, false, false);
        doc.Range.Replace("«RT" + countrow + "»", rt, false, false);
        doc.Range.Replace("[AMT" + countrow + "]", rt1, false, false);
        doc.Range.Replace("«AMT" + countrow + "»", rt1, false, false);
        doc.Range.Replace("[DISC" + countrow + "]", disc, false, false);
        doc.Range.Replace("«DISC" + countrow + "»", disc, false, false);
        doc.Range.Replace("[SUPPVAL" + countrow + "]", txamt, false, false);
        doc.Range.Replace("«SUPPVAL" + countrow + "»", txamt, false, false);
        // Empty or DBNull values count as 0. Other text is parsed by Convert.ToDecimal, so a
        // non-numeric value throws and leaves the sums partly updated.
        tot_qty += (string.IsNullOrEmpty(qty) ? 0.0M : System.Convert.ToDecimal(qty));
        tot_amt += (string.IsNullOrEmpty(rt1) ? 0.0M : System.Convert.ToDecimal(rt1));
        tot_disc += (string.IsNullOrEmpty(disc) ? 0.0M : System.Convert.ToDecimal(disc));
        tot_txval += (string.IsNullOrEmpty(txamt) ? 0.0M : System.Convert.ToDecimal(txamt));
    }
    /// <summary>
    /// Writes the current page's sums and a running grand total, then stores that total in
    /// forward_grand_total for the next page. Example: page 1 with taxable value 1000 and a carried
    /// value of 0 shows CFGRDT 0 and GRDTOTAL 1000. Page 2 with 500 then shows CFGRDT 1000 and
    /// GRDTOTAL 1500.
    /// </summary>
    private void FillInvoiceBOFSTotal(Aspose.Words.Document doc)
    {
        decimal grdtotal = 0.0M;
        // The page's grand total is its taxable value plus tot_amt1, tot_amt2 and tot_amt3.
        // tot_amt itself is printed but not included.
        grdtotal = tot_txval + tot_amt1 + tot_amt2 + tot_amt3;
        doc.Range.Replace("[TQTY]", tot_qty.ToString(), false, false);
        doc.Range.Replace("«TQTY»", tot_qty.ToString(), false, false);
        doc.Range.Replace("[TAMT]", tot_amt.ToString(), false, false);
        doc.Range.Replace("«TAMT»", tot_amt.ToString(), false, false);
        doc.Range.Replace("[TDISC]", tot_disc.ToString(), false, false);
        doc.Range.Replace("«TDISC»", tot_disc.ToString(), false, false);
        doc.Range.Replace("[TSUPPVAL]", tot_txval.ToString(), false, false);
        doc.Range.Replace("«TSUPPVAL»", tot_txval.ToString(), false, false);
        // The carried-forward figure is printed before this page is added, so it shows the total
        // of earlier pages only.
        doc.Range.Replace("[CFGRDT]", forward_grand_total.ToString(), false, false);
        doc.Range.Replace("«CFGRDT»", forward_grand_total.ToString(), false, false);
        grdtotal = grdtotal + forward_grand_total;
        forward_grand_total = grdtotal;
        doc.Range.Replace("[GRDTOTAL]", grdtotal.ToString(), false, false);
        doc.Range.Replace("«GRDTOTAL»", grdtotal.ToString(), false, false);
        // The amount in words is built from the cumulative grand total, not from this page's sum
        // alone.
        doc.Range.Replace("[GrandTotalinWords]", RupeeInWords(grdtotal), false, false);
        doc.Range.Replace("«GrandTotalinWords»", RupeeInWords(grdtotal), false, false);
    }
    /// <summary>
    /// Blanks the item slots clr_countrow through 7, matching the seven-slot page and the token set
    /// filled by FillInvoiceBOFSItems. A value of 8 clears nothing.
    /// </summary>
    private void ClearInvoiceBOFSBlankRow(Aspose.Words.Document doc, int clr_countrow)
    {
        for (; clr_countrow <= 7; clr_countrow++)
        {
            doc.Range.Replace("[SR" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«SR" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[DESC" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«DESC" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[HSN" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«HSN" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[QTY" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«QTY" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[UM" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«UM" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[RT" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RT" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[AMT" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«AMT" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[DISC" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«DISC" + clr_countrow + "»", string.Empty, false, false);
            doc.Range.Replace("[SUPPVAL" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«SUPPVAL" + clr_countrow + "»", string.Empty, false, false);
        }
    }
    //End Invoice
}
