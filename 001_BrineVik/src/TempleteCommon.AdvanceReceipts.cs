/*
 * Turns stored advance receipt data into one merged RTF printout by filling a Word template
 * through Aspose.Words text replacement. PrintAdvRecvTemplateNew drives the work. It loads the
 * client, address and bank rows once, then loads each receipt's data and stamps a fresh copy of
 * the template for each page of up to seven item rows, appending every finished page to one output
 * document. FillAdvRecv fills the header tags, and FillAdvRecvItems fills one numbered item slot
 * and adds its amounts to the class's running page totals. FillAdvRecvTotal writes those totals
 * and carries the grand total forward. The caller resets the page totals after each
 * FillAdvRecvTotal, but resets the carried-forward total only once per receipt.
 */
using Aspose.Words;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;

public partial class TempleteCommon
{
    /// <summary>
    /// Blanks the unused item slots of a seven-row page: every column tag for slot clr_countrow and
    /// for each slot after it up to 7 is replaced by an empty string, so 5 clears slots 5, 6 and 7
    /// and 8 touches nothing.
    /// </summary>
    private void ClearCDNBlankRow(Aspose.Words.Document doc, int clr_countrow)
    {
        // The parameter doubles as the loop counter; being passed by value, the caller's variable
        // is unchanged.
        for (; clr_countrow <= 7; clr_countrow++)
        {
            // Each search string includes its closing bracket or guillemet, so "[RT1]" cannot
            // match inside "[RT11]", the first tax column's rate tag for slot 1.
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
            doc.Range.Replace("[TXAMT" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«TXAMT" + clr_countrow + "»", string.Empty, false, false);
            // Tax-column tags put the column number before the slot number, e.g. slot 3 of the
            // second tax column is "[RT23]".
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
            doc.Range.Replace("[RTotal" + clr_countrow + "]", string.Empty, false, false);
            doc.Range.Replace("«RTotal" + clr_countrow + "»", string.Empty, false, false);
        }
    }
    /// <summary>
    /// get data for cdn and c dn
    /// </summary>
    private DataSet GetCDNData(int finYear, int period, string codeno, int cdnid, string supp_typ)
    {
        // Runs the print stored procedure with action Get_CDNPrint and the given period, code, id
        // and supply type, and returns whatever result sets it yields; any failure propagates to
        // the caller.
        DataSet ds = new DataSet();
        try
        {
            // The connection string is obtained for the given financial year, so finYear decides
            // which database string is used.
            string strConn = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, finYear);
            using (SqlConnection conn = new SqlConnection(strConn))
            {
                conn.Open();
                try
                {
                    SqlCommand cmd = new SqlCommand("usp_gst_getTmpltPrntData", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@period", period));
                    cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                    cmd.Parameters.Add(new SqlParameter("@cdnid", cdnid));
                    cmd.Parameters.Add(new SqlParameter("@supply_type", supp_typ));
                    cmd.Parameters.Add(new SqlParameter("@action", "Get_CDNPrint"));
                    new dataConnSQLGST().Fill(cmd, ds);
                    // Tables are renamed only when at least two result sets come back; otherwise
                    // the DataSet keeps its default table names.
                    if (ds.Tables.Count > 1)
                    {
                        ds.Tables[0].TableName = "CDN_dtl";
                        ds.Tables[1].TableName = "CDN_itmdtl";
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
        return ds;
    }
    /// <summary>
    /// Get Adv Recv Report
    /// </summary>
    public byte[] PrintAdvRecvTemplateNew(int finYear, string codeno, string[] invIds_periods, string supp_typ)
    {
        // Builds one RTF byte array covering every receipt in invIds_periods, each entry written
        // as "id~period", e.g. "15~4" gives receipt 15 in period 4; a missing '~' or a non-numeric
        // part makes the parse throw.
        Document doc = null;
        byte[] rptbyts = null;
        int countrow = 1;
        int j = 0;
        byte[] Tmpltbyts = null;
        MemoryStream s_Mem = null;
        int invId = 0;
        int Period = 0;
        try
        {
            EvraNia.Coffice co = new EvraNia.Coffice();
            DataRow drclntdtl = co.GetClientDetailDro("Name", codeno, 0);
            // j is reused: first as the default address type passed as the address lookup's last
            // argument, then as the default bank id passed as the bank lookup's third argument.
            j = this.GetClientDefAddType(finYear, codeno);
            DataRow drAddressDetail = co.GetClientDetailAddressDro("Address", codeno, 0, j);
            j = this.GetDefaultBankid(finYear, codeno);
            DataRow drbankdtl = co.GetClientDetailAddressDro("Bank", codeno, j, 0);

            for (int i = 0; i < invIds_periods.Length; i++)
            {
                string[] invId_Period = invIds_periods[i].Split('~');
                invId = int.Parse(invId_Period[0]);
                Period = int.Parse(invId_Period[1]);
                DataSet ds = GetAdvRecvData(finYear, Period, codeno, invId, supp_typ);
                // The template bytes, the stream over them and the output document are created on
                // the first receipt only and reused for all later ones.
                if (Tmpltbyts == null)
                    Tmpltbyts = this.GetCurrentTemplateBytes(codeno, "AdvRecv");

                if (s_Mem == null)
                    s_Mem = new MemoryStream(Tmpltbyts);

                if (doc == null)
                    doc = new Aspose.Words.Document();

                Document loopDoc = null;
                countrow = 1;

                // All running totals, including the carried-forward grand total, restart at zero
                // for each receipt, so grand totals never run across receipts.
                forward_grand_total = tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = 0;
                int flg_invend = 0;
                int lstpg = 0;
                if (ds.Tables.Count > 1)
                {
                    string action = string.Empty;
                    string[] cols = new string[3];
                    // The cess total comes from the third result table's first row and the party's
                    // state code from the first table; myGSTINstcode stays -1 when the client's
                    // GSTIN is blank.
                    decimal cessamt = Convert.ToDecimal(ds.Tables[2].Rows[0]["cessAmt"]);
                    int bemstcode = Convert.ToInt32(ds.Tables[0].Rows[0]["partyStateCode"]);
                    int myGSTINstcode = -1;
                    if (!string.IsNullOrEmpty(Convert.ToString(drclntdtl["GSTIN"]).Trim()))
                        myGSTINstcode = Convert.ToInt32(Convert.ToString(drclntdtl["GSTIN"]).Trim().Substring(0, 2));

                    // Picks the three tax column headings and the action that tells
                    // FillAdvRecvItems which fields fill them: no cess gives SGST/UGST, CGST,
                    // IGST; cess within the same state gives SGST/UGST, CGST, CESS; cess across
                    // states gives the combined heading, IGST, CESS.
                    if (cessamt <= 0)
                    {
                        cols[0] = "SGST/UGST"; cols[1] = "CGST"; cols[2] = "IGST"; action = "CessNo";
                    }
                    else if (cessamt > 0)
                    {
                        if (myGSTINstcode == bemstcode)//cess yes
                        {
                            cols[0] = "SGST/UGST"; cols[1] = "CGST"; cols[2] = "CESS"; action = "CessYes_SameState";
                        }
                        else
                        {
                            cols[0] = "CGST/SGST/UGST"; cols[1] = "IGST"; cols[2] = "CESS"; action = "CessYes_DifferentState";
                        }
                    }

                    // lstpg is the index of the last item row and flg_invend the index of the last
                    // row placed; they are compared after the loop to decide whether the final
                    // page is closed and appended.
                    lstpg = ds.Tables[1].Rows.Count - 1;
                    for (int roww = 0; roww < ds.Tables[1].Rows.Count; roww++)
                    {
                        // countrow is the next free slot on the current page. With 10 items, rows
                        // 0–6 take slots 1–7 and countrow reaches 8. Row 7 then sees countrow > 7,
                        // which totals and appends page one and restarts at slot 1, so rows 7–9
                        // end with countrow at 4.
                        if (countrow > 7)
                        {
                            countrow = 1;
                            FillAdvRecvTotal(loopDoc);
                            // Only the page totals restart here; forward_grand_total is kept so
                            // the next page can show the amount carried forward.
                            tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = 0;
                            doc.AppendDocument(loopDoc, ImportFormatMode.KeepSourceFormatting);
                        }

                        if (countrow == 1)
                        {
                            // The shared stream is rewound so each page loads the template from
                            // its start, since the previous load already read through it.
                            s_Mem.Position = 0;
                            loopDoc = new Aspose.Words.Document(s_Mem);
                            // Header tags are filled whenever a page is created, so every page
                            // repeats the receipt header.
                            FillAdvRecv(loopDoc, drclntdtl, drAddressDetail, drbankdtl, ds);
                        }
                        FillAdvRecvItems(loopDoc, countrow, ds.Tables[1].Rows[roww], action, cols);
                        countrow += 1;
                        flg_invend = roww;
                    }

                }

                // After the loop countrow lies between 1 and 8 and is handed to
                // ClearAdvRecvBlankRow as the first unfilled slot of the last page.
                if (countrow <= 8)
                {
                    // When no item row was placed, a page is loaded from the template here without
                    // its header tags being filled.
                    if (loopDoc == null)
                    {
                        s_Mem.Position = 0;
                        loopDoc = new Aspose.Words.Document(s_Mem);
                    }
                    this.ClearAdvRecvBlankRow(loopDoc, countrow);
                    // With fewer than two result tables, both values stay 0 and a page with zero
                    // totals is appended; with an empty item table lstpg is -1, so that page is
                    // not appended.
                    if (flg_invend == lstpg)
                    {
                        FillAdvRecvTotal(loopDoc);
                        tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = 0;
                        doc.AppendDocument(loopDoc, ImportFormatMode.KeepSourceFormatting);
                    }
                }
            }
            // Removes the empty section the output document was created with.
            doc.RemoveChild(doc.FirstChild);

            string filenm = "AdvRecv_" + HttpContext.Current.Session.SessionID + ".rtf";
            // The merged document is saved to a file under the site with a name of this session's
            // own (servicepage's printdownloadcdn_templete reads it back). That file is then read
            // back as the returned bytes, and null is returned if it is not there.
            string savPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + filenm);
            // HttpContext.Current must exist here, so this method only works within a web request
            // that has a session.
            doc.Save(savPath, Aspose.Words.SaveFormat.Rtf);

            if (File.Exists(savPath))
                rptbyts = File.ReadAllBytes(savPath);
            return rptbyts;

        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    /// <summary>
    /// Fills one page's header tags. Client values come from the three lookup rows, and any row
    /// that is null leaves its tags empty. Receipt values come from the first result table, and if
    /// it holds several rows the last one's values are used.
    /// </summary>
    private void FillAdvRecv(Document doc, DataRow Drclntdtl, DataRow DrAddressDetail, DataRow Drbankdtl, DataSet ds)
    {
        string cname = string.Empty;
        string caddress = string.Empty;
        string cGstin = string.Empty;
        string cemail = string.Empty;
        string doc_num = string.Empty;
        string doc_dt = string.Empty;
        string BankAccno = string.Empty;
        string bankode = string.Empty;
        string name = string.Empty;
        string billadd = string.Empty;
        string gstin = string.Empty;
        string stname = string.Empty;
        string strcod = string.Empty;
        string remark = string.Empty;
        string Transporter_Name = string.Empty, Transporter_ID = string.Empty, Transporter_Mode = string.Empty, VehicleNo = string.Empty, BillOfLadingNo = string.Empty, BillOfLadingDate = string.Empty;
        string[] modes = new[] { "Not Part-B", "Road", "Rail", "Air", "Ship" };

        if (Drclntdtl != null)
        {
            string businessnm = Convert.ToString(Drclntdtl["businessnm"]);
            // The business name is used when present; the plain name only when the business name
            // is null or empty.
            cname = Convert.ToString(string.IsNullOrEmpty(businessnm) == true ? Drclntdtl["name"] : Drclntdtl["businessnm"]);
            cGstin = Convert.ToString(Drclntdtl["GSTIN"]);
        }
        if (DrAddressDetail != null)
        {
            caddress = Convert.ToString(DrAddressDetail["fulladdress"]);

            // The mobile number follows the address after ", " when the address is not blank, and
            // stands alone as "Mob. No.: ..." when it is.
            if (!string.IsNullOrEmpty(caddress.Trim()))
                caddress = caddress + ", Mob. No.: " + Convert.ToString(DrAddressDetail["mobile"]);
            else
                caddress = caddress + "Mob. No.: " + Convert.ToString(DrAddressDetail["mobile"]);
            // Both mail ids are joined by a comma even when one is empty, leaving a stray leading
            // or trailing comma.
            cemail = (Convert.ToString(DrAddressDetail["mailid1"]) + "," + Convert.ToString(DrAddressDetail["mailid2"]));
        }
        if (Drbankdtl != null)
        {
            BankAccno = Convert.ToString(Drbankdtl["bankno"]);
            bankode = Convert.ToString(Drbankdtl["IFSCCode"]);
        }
        if (ds.Tables.Count > 0)
        {
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                string pos_stcode = Convert.ToString(dr["pos_state_str"]);
                name = Convert.ToString(dr["cname"]);
                billadd = Convert.ToString(dr["cflat"]) + " " + Convert.ToString(dr["cbuilding"]) + " " + Convert.ToString(dr["croad"]) + " " + Convert.ToString(dr["carea"]) + " " + Convert.ToString(dr["ccity"]) + " " + Convert.ToString(dr["cpincode"]) + " " + Convert.ToString(dr["ccountry"]);
                gstin = Convert.ToString(dr["ctin"]);
                // The place-of-supply state string is shown, falling back to the supplier state
                // string when it is empty.
                stname = string.IsNullOrEmpty(pos_stcode) == true ? Convert.ToString(dr["supst_state_str"]) : pos_stcode;
                strcod = Convert.ToString(dr["partyStateCode"]);
                doc_num = Convert.ToString(dr["doc_num"]);
                doc_dt = Convert.ToString(dr["doc_dt"]);
                remark = Convert.ToString(dr["remark"]);
                Transporter_ID = Convert.ToString(dr["Ew_TransporterId"]);
                Transporter_Mode = Convert.ToString(dr["Ew_Mode"]);
                // Ew_Mode is an index into modes: 0 gives "Not Part-B", 1 "Road" and so on up to 4
                // "Ship"; a value outside 0–4 throws.
                if (!string.IsNullOrEmpty(Transporter_Mode))
                    Transporter_Mode = modes[Convert.ToInt32(Transporter_Mode)];
                Transporter_Name = Convert.ToString(dr["Ew_TransporterName"]);
                VehicleNo = Convert.ToString(dr["Ew_VehicleNo"]);

                BillOfLadingNo = Convert.ToString(dr["sbnum"]);
                BillOfLadingDate = Convert.ToString(dr["sbdt"]);
                if (!string.IsNullOrEmpty(BillOfLadingDate.Trim()))
                    BillOfLadingDate = Convert.ToDateTime(BillOfLadingDate).ToString("dd-MMM-yyy");
            }
        }
        // Replace is called with case-insensitive, not-whole-word matching, so tags match whatever
        // their capitalization in the template.
        doc.Range.Replace("[ClientName]", cname, false, false);
        doc.Range.Replace("«ClientName»", cname, false, false);
        doc.Range.Replace("[ClientAddress]", caddress, false, false);
        doc.Range.Replace("«ClientAddress»", caddress, false, false);
        doc.Range.Replace("[ClientMailId]", cemail, false, false);
        doc.Range.Replace("«ClientMailId»", cemail, false, false);
        doc.Range.Replace("[ClientGSTIN]", cGstin, false, false);
        doc.Range.Replace("«ClientGSTIN»", cGstin, false, false);
        doc.Range.Replace("[BankAccNo]", BankAccno, false, false);
        doc.Range.Replace("«BankAccNo»", BankAccno, false, false);
        doc.Range.Replace("[BankIFSCCode]", bankode, false, false);
        doc.Range.Replace("«BankIFSCCode»", bankode, false, false);

        // These tags carry the billed party's details from the receipt row, separate from the
        // client's own tags above; the leading bracket keeps "[Name]" from matching inside
        // "[ClientName]".
        doc.Range.Replace("[Name]", name, false, false);
        doc.Range.Replace("«Name»", name, false, false);
        doc.Range.Replace("[Address]", billadd, false, false);
        doc.Range.Replace("«Address»", billadd, false, false);
        doc.Range.Replace("[GSTIN]", gstin, false, false);
        doc.Range.Replace("«GSTIN»", gstin, false, false);
        doc.Range.Replace("[VoucherNo]", doc_num, false, false);
        doc.Range.Replace("«VoucherNo»", doc_num, false, false);
        doc.Range.Replace("[VoucherDate]", doc_dt, false, false);
        doc.Range.Replace("«VoucherDate»", doc_dt, false, false);
        doc.Range.Replace("[StateName]", stname, false, false);
        doc.Range.Replace("«StateName»", stname, false, false);
        doc.Range.Replace("[StateCode]", strcod, false, false);
        doc.Range.Replace("«StateCode»", strcod, false, false);
        doc.Range.Replace("[Remark]", remark, false, false);
        doc.Range.Replace("«Remark»", remark, false, false);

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
    }

    /// <summary>
    /// Fills slot countrow with one item row and adds its amounts to the shared page totals, so it
    /// must run exactly once per item between page resets.
    /// </summary>
    private void FillAdvRecvItems(Document doc, int countrow, DataRow drcdnitmdtl, string action, string[] cols)
    {
        string srno = string.Empty;
        string desc = string.Empty;
        string qty = string.Empty;
        string uqc = string.Empty;
        string rate = string.Empty;
        string disc = string.Empty;
        string amt = string.Empty;
        string txblAmt = string.Empty;
        string hsn = string.Empty;
        string c1rt = string.Empty, c1amt = string.Empty, c2rt = string.Empty, c2amt = string.Empty, c3rt = string.Empty, c3amt = string.Empty;
        decimal qtym = 0;
        decimal totalm = 0;
        decimal discountm = 0;
        decimal txblAmtm = 0;
        decimal gstamt1m = 0;
        decimal gstamt2m = 0;
        decimal gstamt3m = 0;
        decimal totm = 0;
        srno = Convert.ToString(drcdnitmdtl["srno"]);
        desc = Convert.ToString(drcdnitmdtl["desc"]);
        qty = Convert.ToString(drcdnitmdtl["qty"]);
        uqc = Convert.ToString(drcdnitmdtl["itemUnit"]);
        rate = Convert.ToString(drcdnitmdtl["rate"]);
        disc = Convert.ToString(drcdnitmdtl["discount"]);
        amt = Convert.ToString(drcdnitmdtl["total"]);
        txblAmt = Convert.ToString(drcdnitmdtl["txval"]);
        hsn = Convert.ToString(drcdnitmdtl["hsn_sc"]);

        doc.Range.Replace("[SR" + countrow + "]", srno, false, false);
        doc.Range.Replace("«SR" + countrow + "»", srno, false, false);
        doc.Range.Replace("[DESC" + countrow + "]", desc, false, false);
        doc.Range.Replace("«DESC" + countrow + "»", desc, false, false);
        doc.Range.Replace("[HSN" + countrow + "]", hsn, false, false);
        doc.Range.Replace("«HSN" + countrow + "»", hsn, false, false);
        doc.Range.Replace("[QTY" + countrow + "]", qty, false, false);
        doc.Range.Replace("«QTY" + countrow + "»", qty, false, false);
        doc.Range.Replace("[UM" + countrow + "]", uqc, false, false);
        doc.Range.Replace("«UM" + countrow + "»", uqc, false, false);
        doc.Range.Replace("[RT" + countrow + "]", rate, false, false);
        doc.Range.Replace("«RT" + countrow + "»", rate, false, false);
        doc.Range.Replace("[AMT" + countrow + "]", amt, false, false);
        doc.Range.Replace("«AMT" + countrow + "»", amt, false, false);
        doc.Range.Replace("[DISC" + countrow + "]", disc, false, false);
        doc.Range.Replace("«DISC" + countrow + "»", disc, false, false);
        doc.Range.Replace("[TXAMT" + countrow + "]", txblAmt, false, false);
        doc.Range.Replace("«TXAMT" + countrow + "»", txblAmt, false, false);

        // Column headings are replaced on every call, but after a page's first row their tags are
        // gone and these calls change nothing.
        doc.Range.Replace("[COL1]", cols[0], false, false);
        doc.Range.Replace("«COL1»", cols[0], false, false);
        doc.Range.Replace("[COL2]", cols[1], false, false);
        doc.Range.Replace("«COL2»", cols[1], false, false);
        doc.Range.Replace("[COL3]", cols[2], false, false);
        doc.Range.Replace("«COL3»", cols[2], false, false);

        // The action chosen by the caller selects the source field for each tax column; for
        // cross-state cess the first column stays blank, and an unknown action leaves all three
        // blank, which counts as zero below.
        if (action == "CessNo")
        {
            c1rt = Convert.ToString(drcdnitmdtl["srt"]); c1amt = Convert.ToString(drcdnitmdtl["samt"]);
            c2rt = Convert.ToString(drcdnitmdtl["crt"]); c2amt = Convert.ToString(drcdnitmdtl["camt"]);
            c3rt = Convert.ToString(drcdnitmdtl["irt"]); c3amt = Convert.ToString(drcdnitmdtl["iamt"]);
        }
        else if (action == "CessYes_SameState")
        {
            c1rt = Convert.ToString(drcdnitmdtl["srt"]); c1amt = Convert.ToString(drcdnitmdtl["samt"]);
            c2rt = Convert.ToString(drcdnitmdtl["crt"]); c2amt = Convert.ToString(drcdnitmdtl["camt"]);
            c3rt = Convert.ToString(drcdnitmdtl["CessRate"]); c3amt = Convert.ToString(drcdnitmdtl["CessAmt"]);
        }
        else if (action == "CessYes_DifferentState")
        {
            c1rt = string.Empty; c1amt = string.Empty;
            c2rt = Convert.ToString(drcdnitmdtl["irt"]); c2amt = Convert.ToString(drcdnitmdtl["iamt"]);
            c3rt = Convert.ToString(drcdnitmdtl["CessRate"]); c3amt = Convert.ToString(drcdnitmdtl["CessAmt"]);
        }

        doc.Range.Replace("[RT1" + countrow + "]", c1rt, false, false);
        doc.Range.Replace("«RT1" + countrow + "»", c1rt, false, false);
        doc.Range.Replace("[AMT1" + countrow + "]", c1amt, false, false);
        doc.Range.Replace("«AMT1" + countrow + "»", c1amt, false, false);
        doc.Range.Replace("[RT2" + countrow + "]", c2rt, false, false);
        doc.Range.Replace("«RT2" + countrow + "»", c2rt, false, false);
        doc.Range.Replace("[AMT2" + countrow + "]", c2amt, false, false);
        doc.Range.Replace("«AMT2" + countrow + "»", c2amt, false, false);
        doc.Range.Replace("[RT3" + countrow + "]", c3rt, false, false);
        doc.Range.Replace("«RT3" + countrow + "»", c3rt, false, false);
        doc.Range.Replace("[AMT3" + countrow + "]", c3amt, false, false);
        doc.Range.Replace("«AMT3" + countrow + "»", c3amt, false, false);


        // The text values are converted back to decimal for the totals; an empty value counts as
        // 0, while non-numeric text makes Convert.ToDecimal throw.
        qtym = string.IsNullOrEmpty(qty) == true ? 0 : Convert.ToDecimal(qty);
        totalm = string.IsNullOrEmpty(amt) == true ? 0 : Convert.ToDecimal(amt);
        discountm = string.IsNullOrEmpty(disc) == true ? 0 : Convert.ToDecimal(disc);
        txblAmtm = string.IsNullOrEmpty(txblAmt) == true ? 0 : Convert.ToDecimal(txblAmt);
        gstamt1m = string.IsNullOrEmpty(c1amt) == true ? 0 : Convert.ToDecimal(c1amt);
        gstamt2m = string.IsNullOrEmpty(c2amt) == true ? 0 : Convert.ToDecimal(c2amt);
        gstamt3m = string.IsNullOrEmpty(c3amt) == true ? 0 : Convert.ToDecimal(c3amt);

        tot_qty = tot_qty + qtym;
        tot_amt = tot_amt + totalm;
        tot_disc = tot_disc + discountm;
        tot_txval = tot_txval + txblAmtm;
        tot_amt1 = tot_amt1 + gstamt1m;
        tot_amt2 = tot_amt2 + gstamt2m;
        tot_amt3 = tot_amt3 + gstamt3m;

        // The row total is the taxable value plus the three tax amounts, e.g. 1000 + 90 + 90 + 0
        // gives 1180; quantity, gross amount and discount are not included.
        totm = txblAmtm + gstamt1m + gstamt2m + gstamt3m;
        doc.Range.Replace("[RTotal" + countrow + "]", (totm).ToString(), false, false);
        doc.Range.Replace("«RTotal" + countrow + "»", (totm).ToString(), false, false);
    }

    /// <summary>
    /// Writes the current page totals, then folds this page's grand total into forward_grand_total,
    /// so it must run once per page, before the caller resets the page totals.
    /// </summary>
    private void FillAdvRecvTotal(Document doc)
    {

        decimal tot_RTotal = 0;
        // The page grand total mirrors the row totals: taxable value plus the three tax columns,
        // summed over this page only.
        tot_RTotal = tot_txval + tot_amt1 + tot_amt2 + tot_amt3;
        doc.Range.Replace("[TQTY]", tot_qty.ToString(), false, false);
        doc.Range.Replace("«TQTY»", tot_qty.ToString(), false, false);
        doc.Range.Replace("[TAMT]", tot_amt.ToString(), false, false);
        doc.Range.Replace("«TAMT»", tot_amt.ToString(), false, false);
        doc.Range.Replace("[TDISC]", tot_disc.ToString(), false, false);
        doc.Range.Replace("«TDISC»", tot_disc.ToString(), false, false);
        doc.Range.Replace("[TTXAMT]", tot_txval.ToString(), false, false);
        doc.Range.Replace("«TTXAMT»", tot_txval.ToString(), false, false);
        doc.Range.Replace("[TCOL1]", (tot_amt1).ToString(), false, false);
        doc.Range.Replace("«TCOL1»", (tot_amt1).ToString(), false, false);
        doc.Range.Replace("[TCOL2]", (tot_amt2).ToString(), false, false);
        doc.Range.Replace("«TCOL2»", (tot_amt2).ToString(), false, false);
        doc.Range.Replace("[TCOL3]", (tot_amt3).ToString(), false, false);
        doc.Range.Replace("«TCOL3»", (tot_amt3).ToString(), false, false);
        doc.Range.Replace("[RGRDT]", (tot_RTotal).ToString(), false, false);
        doc.Range.Replace("«RGRDT»", (tot_RTotal).ToString(), false, false);

        // CFGRDT shows the total carried from earlier pages of the same receipt, read before this
        // page is added to it.
        doc.Range.Replace("[CFGRDT]", forward_grand_total.ToString(), false, false);
        doc.Range.Replace("«CFGRDT»", forward_grand_total.ToString(), false, false);

        // Example: page one totals 700, so it shows CFGRDT 0 and GRDT 700; page two totals 300 and
        // shows CFGRDT 700 and GRDT 1000.
        tot_RTotal = tot_RTotal + forward_grand_total;
        forward_grand_total = tot_RTotal;
        doc.Range.Replace("[GRDT]", (tot_RTotal).ToString(), false, false);
        doc.Range.Replace("«GRDT»", (tot_RTotal).ToString(), false, false);

        // The words are built from the running grand total, not the page total, so only the last
        // page's wording covers the whole receipt.
        doc.Range.Replace("[GrandTotalinWords]", RupeeInWords(tot_RTotal), false, false);
        doc.Range.Replace("«GrandTotalinWords»", RupeeInWords(tot_RTotal), false, false);
    }
}
