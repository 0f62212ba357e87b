/*
 * Builds printable invoices as RTF for one client code: either a batch of invoices listed in a
 * JSON array, returned as file bytes, or a single invoice, returned as RTF text. getTemplateFlag()
 * picks the engine. A value of 1 routes to the RTFDoc builder, which writes the header, item rows
 * and totals through FillInvoiceRTF, FillInvoiceItemsRTF and FillInvoiceTotalRTF; any other value
 * fills each invoice into an Aspose.Words copy of a stored template and appends it to one merged
 * document. Each method loads the client's name, address and default bank rows and the round-off
 * setting once, then fetches each invoice's DataSet and writes the header once, before the first
 * item row. The methods share instance state: the tot_* totals and forward_grand_total are zeroed
 * per invoice, RtfDocument and the page fields hold the RTF being built, and _codeno is set for
 * GetCompanyLogo. The result is written to a file under ~/BrineVik/Format and read back from disk.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Web;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json.Linq;
using EvraNia;
using Aspose.Words;
using RTFDoc;
using EvraNia.CommFunctions;

public partial class TempleteCommon
{
    /// <summary>
    /// Renders every invoice listed in jarray into one RTFDoc document and returns the saved file's
    /// bytes. It is reached from PrintInvoiceTemplateNew when getTemplateFlag() returns 1. Each
    /// token needs "period" and "invid" entries; int.Parse throws if either is missing or is not a
    /// number. Invoices are written in array order, one after another, into the same RtfDocument.
    /// </summary>
    public byte[] PrintInvoiceTemplateRTF(int finYear, string codeno, string supp_typ, Newtonsoft.Json.Linq.JArray jarray)
    {
        // Kept in a field so that GetCompanyLogo can query this client's logo without taking a
        // parameter.
        _codeno = codeno;
        int i = 0;
        byte[] return_xls_value = null;
        int j = 1;
        string n_status = string.Empty;
        int user_id = 0;

        string path = "";

        // A fresh builder is created for each call, so content from an earlier call is not carried
        // into this file.
        RtfDocument = new RTFDoc.RTF();
        RtfDocument.Add(ref path);

        // These margin strings are passed by ref to PageSettings for every invoice below, so they
        // apply to each page set up in this call.
        LeftMargin = "0.6";
        RightMargin = "0.6";
        TopMargin = "0.4";
        BotMargin = "0.4";
        try
        {
            EvraNia.Coffice co = new Coffice();

            // The client name, address and bank rows are fetched once and reused for every invoice
            // in the array. user_id holds the default address type and then the default bank id,
            // and each feeds the lookup that follows it.
            DataRow dr_client_name = co.GetClientDetailDro("Name", codeno, 0);
            user_id = GetClientDefAddType(finYear, codeno);
            DataRow dr_client_address = co.GetClientDetailAddressDro("Address", codeno, 0, user_id); //Client Details
            user_id = GetDefaultBankid(finYear, codeno);
            DataRow dr_bank = co.GetClientDetailAddressDro("Bank", codeno, user_id, 0);
            // Reads RoundOffVchValue from the first row of the first table, so an empty result
            // throws here before any invoice is written. When the value is true, the stored
            // invoice value "val" is passed to the total writer.
            bool invoiceroundoff = Convert.ToBoolean(GetInvValRoundoff(finYear, codeno).Tables[0].Rows[0]["RoundOffVchValue"]);
            printBillofSupply = false;
            foreach (JToken jt in jarray)
            {
                // These values are reset for each invoice so that nothing from the previous
                // invoice carries over. The bill-of-supply flag is cleared, i counts the invoices
                // handled so far, j restarts the item serial at 1 and forward_grand_total restarts
                // at 0.
                printBillofSupply = false;
                i++; j = 1; forward_grand_total = 0;

                int period = int.Parse(jt["period"].ToString());
                int Invid = int.Parse(jt["invid"].ToString());

                //Get Invoice Details
                DataSet ds_invoice = GetInvoiceData(finYear, period, codeno, Invid, supp_typ);

                Decimal MaterialAmount = 0;

                Decimal GSTIntraAmount = 0, GSTInterAmount = 0, GSTStAmount = 0, GSTCessAmount = 0;

                // Adds up csamtqty, CessAmt, iamt, camt and samt over all item rows.
                // Convert.ToString gives an empty string for null or DBNull, so a blank cell
                // counts as 0 instead of making Convert.ToDecimal throw.
                foreach (DataRow dro_itm in ds_invoice.Tables["invoice_itmdtl"].Rows)
                {
                    MaterialAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["csamtqty"])) ? 0 : Convert.ToDecimal(dro_itm["csamtqty"]);

                    GSTCessAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["CessAmt"])) ? 0 : Convert.ToDecimal(dro_itm["CessAmt"]);
                    GSTIntraAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["iamt"])) ? 0 : Convert.ToDecimal(dro_itm["iamt"]);
                    GSTInterAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["camt"])) ? 0 : Convert.ToDecimal(dro_itm["camt"]);
                    GSTStAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["samt"])) ? 0 : Convert.ToDecimal(dro_itm["samt"]);

                }

                // The header fields come from the first invoice_dtl row, so an invoice with no
                // header row throws here.
                string p_ctype = ds_invoice.Tables["invoice_dtl"].Rows[0]["ctype"].ToString(); ;
                string p_nature_disp = ds_invoice.Tables["invoice_dtl"].Rows[0]["nature_disp"].ToString();
                string p_nature = ds_invoice.Tables["invoice_dtl"].Rows[0]["nature"].ToString();
                bool IsExpSez = false;
                // Export or SEZ status is recognised only when getChecktaxinvoice() is true. It
                // needs nature EXP, nature_disp DEX or ctype SEZ; values are compared in upper
                // case, so "exp" also matches.
                if (getChecktaxinvoice())
                    if (p_nature.ToUpper() == "EXP" || p_nature_disp.ToUpper() == "DEX" || p_ctype.ToUpper() == "SEZ") IsExpSez = true;


                // A bill of supply is chosen when the five sums total zero or less and the invoice
                // is not export/SEZ. Example: iamt 0, camt 9 and samt 9 give 18, so the invoice is
                // a tax invoice. With all five sums at 0, nature EXP and the check enabled,
                // IsExpSez is true, so it is still a tax invoice.
                if ((GSTCessAmount + GSTIntraAmount + GSTInterAmount + GSTStAmount + MaterialAmount) <= 0 && IsExpSez == false)
                {
                    printBillofSupply = true;
                }

                // From the second invoice on, the previous invoice's table is closed with EndTable
                // before page settings for the next invoice are issued. Font and alignment are set
                // only in the first-invoice branch and are not repeated here.
                if (i > 1)
                {
                    RtfDocument.EndTable();
                    FirstPage = false;

                    // Orientation is chosen per invoice: 0 for a bill of supply and 1 for a tax
                    // invoice, so a mixed batch switches between the two.
                    if (printBillofSupply) pageorientation = 0; else pageorientation = 1;
                    FirstPage = false;

                    RtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin,
                            ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
                }
                else
                {
                    // Only the first invoice sets the document font and centre alignment; later
                    // invoices rely on those settings staying in effect.
                    if (printBillofSupply) pageorientation = 0; else pageorientation = 1;
                    RtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin,
                                ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

                    FontSizeRTF = "11";
                    RtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    RtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    FontName = "Arial";
                    RtfDocument.FontName(ref FontName);
                    RtfDocument.Alignment("C");
                }


                // The running totals are zeroed before the items so that totals left from the
                // previous invoice do not reach this one.
                tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = tot_amt4 = tot_amt5 = 0;
                // Items and totals are written only when the DataSet has more than one table.
                // Otherwise the invoice gets page settings but no content.
                if (ds_invoice.Tables.Count > 1)
                {
                    string note = string.Empty;
                    string[] row_heading = new string[5];
                    // The reverse-charge flag "rchrg" becomes "Yes" only for y or Y after
                    // trimming; any other value, including a blank, becomes "No". The result is
                    // passed to both the header writer and the total writer.
                    n_status = Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["rchrg"]).ToLower().Trim() == "y" ? "Yes" : "No";
                    // The place of supply falls back to state_cd when pos is blank. If both are
                    // blank or not whole numbers, Convert.ToInt32 throws and the whole batch
                    // stops.
                    string GSTPOSRCompie = string.IsNullOrEmpty(Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["pos"])) ? Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["state_cd"])
                        : Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["pos"]);


                    int _GSTPOSRCompie = Convert.ToInt32(GSTPOSRCompie);
                    int _GSTINCompie = 0;
                    // The first two characters of the trimmed client GSTIN are parsed as an
                    // integer. A GSTIN shorter than two characters, or one starting with
                    // non-digits, throws.
                    if (!string.IsNullOrEmpty(Convert.ToString(dr_client_name["GSTIN"]).Trim()))
                        _GSTINCompie = Convert.ToInt32(Convert.ToString
                            (dr_client_name["GSTIN"]).Trim().Substring(0, 2));


                    row_heading[0] = "SGST/UGST";
                    row_heading[1] = "CGST";
                    row_heading[2] = "IGST";
                    row_heading[3] = "CESS";
                    row_heading[4] = "Qty. CESS";

                    // Walks the item rows in table order. j is the serial number passed to each
                    // row and also marks the first pass, where the header is written exactly once;
                    // with zero item rows no header is written, but totals still are.
                    for (int k = 0; k < ds_invoice.Tables["invoice_itmdtl"].Rows.Count; k++)
                    {
                        if (j == 1)
                        {
                            FillInvoiceRTF(dr_client_name, dr_client_address, dr_bank, ds_invoice,
                               n_status);
                        }


                        FillInvoiceItemsRTF(j, ds_invoice.Tables["invoice_itmdtl"].Rows[k], note);
                        j++;
                    }

                    // With round-off on, the stored invoice value val is passed to the total
                    // writer. If val is not a valid decimal, TryParse leaves 0 and 0 is passed.
                    if (invoiceroundoff)
                    {
                        Decimal val = 0;
                        string value = Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["val"]);
                        Decimal.TryParse(value, out val);
                        FillInvoiceTotalRTF(n_status, val, invoiceroundoff);
                    }
                    else
                        FillInvoiceTotalRTF(n_status);
                }
                tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = 0;
            }

            // Each session writes to its own file name under the web root (servicepage's
            // printdownloadcdn_templete reads it back). The file is then read back as the return
            // value.
            string file_name = "invoice_" + HttpContext.Current.Session.SessionID + ".rtf";
            string o_filepath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + file_name);
            // closeRTFWeb returns the finished RTF text. File.WriteAllText replaces any file left
            // at this path by an earlier print in the same session.
            string rtfstr = CloseRTFweb(ref RtfDocument);
            System.IO.File.WriteAllText(o_filepath, rtfstr);
            if (File.Exists(o_filepath))
                return_xls_value = File.ReadAllBytes(o_filepath);
            return return_xls_value;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Finishes the builder by calling closeRTFWeb with fixed values (0, 0, false, true) and
    /// returns its RTF string. The flags are locals, so anything closeRTFWeb writes back through
    /// ref is dropped.
    /// </summary>
    string CloseRTFweb(ref RTF ObjRtf)
    {
        byte shirink = 0;
        byte margin_add = 0;
        bool forHTML = false;
        bool other = true;
        return ObjRtf.closeRTFWeb(ref shirink, ref margin_add, ref forHTML, ref other);
    }
    /// <summary>
    /// For each of four template folders (invoice, BillSupply, AdvanceReceived, CDNote), replaces
    /// Template1.docx with a copy of LogoT/logoTemplate1.docx when that file exists. Each folder
    /// has its own try with an empty catch, so a failed copy in one folder still lets the others
    /// run and raises nothing to the caller.
    /// </summary>
    private void setlogofILE()
    {
        string FromPath = "";
        string FileName = "logoTemplate1.docx";
        string LogoPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/invoice/LogoT/" + FileName);
        try
        {
            if (File.Exists(LogoPath))
            {
                FileName = "Template1.docx";
                FromPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/invoice/" + FileName);
                // The existing target is deleted first because File.Copy without the overwrite
                // argument throws when the destination already exists.
                if (File.Exists(FromPath))
                    File.Delete(FromPath);
                File.Copy(LogoPath, FromPath);
            }
        }
        catch { }

        FromPath = "";
        FileName = "logoTemplate1.docx";
        LogoPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/BillSupply/LogoT/" + FileName);
        try
        {
            if (File.Exists(LogoPath))
            {
                FileName = "Template1.docx";
                FromPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/BillSupply/" + FileName);
                if (File.Exists(FromPath))
                    File.Delete(FromPath);
                File.Copy(LogoPath, FromPath);
            }
        }
        catch { }


        FromPath = "";
        FileName = "logoTemplate1.docx";
        LogoPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/AdvanceReceived/LogoT/" + FileName);
        try
        {
            if (File.Exists(LogoPath))
            {
                FileName = "Template1.docx";
                FromPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/AdvanceReceived/" + FileName);
                if (File.Exists(FromPath))
                    File.Delete(FromPath);
                File.Copy(LogoPath, FromPath);
            }
        }
        catch { }



        FromPath = "";
        FileName = "logoTemplate1.docx";
        LogoPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/CDNote/LogoT/" + FileName);
        try
        {
            if (File.Exists(LogoPath))
            {
                FileName = "Template1.docx";
                FromPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/CDNote/" + FileName);
                if (File.Exists(FromPath))
                    File.Delete(FromPath);
                File.Copy(LogoPath, FromPath);
            }
        }
        catch { }
    }

    /// <summary>
    /// Entry point for batch printing. When ~/BrineVik/logoprint.txt exists, the logo templates are
    /// copied into place first; a template flag of 1 then hands the whole job to
    /// PrintInvoiceTemplateRTF. Otherwise every invoice in jarray is rendered from an Aspose.Words
    /// template and appended into one document, which is saved as RTF and returned as bytes.
    /// </summary>
    public byte[] PrintInvoiceTemplateNew(int finYear, string codeno, string supp_typ, Newtonsoft.Json.Linq.JArray jarray)
    {
        _codeno = codeno;

        String FilePath = @"~/BrineVik/logoprint.txt";
        string path = HttpContext.Current.Server.MapPath(FilePath);
        if (File.Exists(path))
            setlogofILE();

        int TempFlg = getTemplateFlag();
        if (TempFlg == 1) return PrintInvoiceTemplateRTF(finYear, codeno, supp_typ, jarray);

        Aspose.Words.Document doc = null;
        byte[] return_xls_value = null;
        int j = 1;
        string n_status = string.Empty;
        int user_id = 0;
        byte[] templatedata = null;
        // Template bytes and streams are loaded lazily, at most once per call for each kind (INV
        // and BillSupply). They are then reused for every invoice of that kind in the batch.
        MemoryStream templatestream = null;
        byte[] templatedataBS = null;
        MemoryStream templatestreamBS = null;

        EvraNia.Coffice co = new Coffice();

        DataRow dr_client_name = co.GetClientDetailDro("Name", codeno, 0);
        user_id = GetClientDefAddType(finYear, codeno);
        DataRow dr_client_address = co.GetClientDetailAddressDro("Address", codeno, 0, user_id); //Client Details
        user_id = GetDefaultBankid(finYear, codeno);
        DataRow dr_bank = co.GetClientDetailAddressDro("Bank", codeno, user_id, 0);
        bool invoiceroundoff = Convert.ToBoolean(GetInvValRoundoff(finYear, codeno).Tables[0].Rows[0]["RoundOffVchValue"]);

        foreach (JToken jt in jarray)
        {
            j = 1; forward_grand_total = 0;

            int period = int.Parse(jt["period"].ToString());
            int Invid = int.Parse(jt["invid"].ToString());

            //Get Invoice Details
            DataSet ds_invoice = GetInvoiceData(finYear, period, codeno, Invid, supp_typ);

            Decimal MaterialAmount = 0;
            Decimal GSTIntraAmount = 0, GSTInterAmount = 0, GSTStAmount = 0, GSTCessAmount = 0;

            // These are the same column sums as in the RTF path; blank cells count as 0.
            foreach (DataRow dro_itm in ds_invoice.Tables["invoice_itmdtl"].Rows)
            {
                MaterialAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["csamtqty"])) ? 0 : Convert.ToDecimal(dro_itm["csamtqty"]);
                GSTCessAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["CessAmt"])) ? 0 : Convert.ToDecimal(dro_itm["CessAmt"]);
                GSTIntraAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["iamt"])) ? 0 : Convert.ToDecimal(dro_itm["iamt"]);
                GSTInterAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["camt"])) ? 0 : Convert.ToDecimal(dro_itm["camt"]);
                GSTStAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["samt"])) ? 0 : Convert.ToDecimal(dro_itm["samt"]);

            }

            string ctype = ds_invoice.Tables["invoice_dtl"].Rows[0]["ctype"].ToString(); ;
            string nature_disp = ds_invoice.Tables["invoice_dtl"].Rows[0]["nature_disp"].ToString();
            string nature = ds_invoice.Tables["invoice_dtl"].Rows[0]["nature"].ToString();
            bool IsExpSez = false;
            if (getChecktaxinvoice())
                if (nature.ToUpper() == "EXP" || nature_disp.ToUpper() == "DEX" || ctype.ToUpper() == "SEZ") IsExpSez = true;


            // A bill of supply, chosen by the same rule as the RTF path, is built by
            // PrintInvoiceBOFSTemplateNew from the BillSupply template and appended directly; none
            // of the item or total steps below run for it.
            if ((GSTCessAmount + GSTIntraAmount + GSTInterAmount + GSTStAmount + MaterialAmount) <= 0 && IsExpSez == false)
            {

                // new Document() starts with one empty section. Each invoice is appended after it,
                // and RemoveChild(FirstChild) after the loop drops that section so the output
                // begins with the first invoice.
                if (doc == null)
                    doc = new Aspose.Words.Document();

                if (templatedataBS == null)
                    templatedataBS = GetCurrentTemplateBytes(codeno, "BillSupply");
                if (templatestreamBS == null)
                    templatestreamBS = new MemoryStream(templatedataBS);

                var doctBS = PrintInvoiceBOFSTemplateNew(dr_client_name, dr_client_address, dr_bank, ds_invoice, codeno, templatestreamBS);

                // KeepSourceFormatting keeps the appended invoice's own style formatting rather
                // than adopting the destination's styles of the same name.
                doc.AppendDocument(doctBS, Aspose.Words.ImportFormatMode.KeepSourceFormatting);
            }
            else
            {
                if (templatedata == null)
                    templatedata = GetCurrentTemplateBytes(codeno, "INV");
                if (templatestream == null)
                    templatestream = new MemoryStream(templatedata);


                if (doc == null)
                    doc = new Aspose.Words.Document();

                Aspose.Words.Document doctadd = null;
                // Totals are zeroed for each tax invoice so that the item fills and
                // FillInvoiceTotal do not pick up amounts from the previous invoice.
                tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = tot_amt4 = tot_amt5 = 0;
                int itemindex = 0, itemlastindex = 0;

                if (ds_invoice.Tables.Count > 1)
                {
                    string note = string.Empty;
                    string[] row_heading = new string[5];
                    n_status = Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["rchrg"]).ToLower().Trim() == "y" ? "Yes" : "No";
                    string GSTPOSRCompie = string.IsNullOrEmpty(Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["pos"])) ? Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["state_cd"])
                        : Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["pos"]);


                    int _GSTPOSRCompie = Convert.ToInt32(GSTPOSRCompie);

                    row_heading[0] = "SGST/UGST";
                    row_heading[1] = "CGST";
                    row_heading[2] = "IGST";
                    row_heading[3] = "CESS";
                    row_heading[4] = "Qty. CESS";
                    // itemlastindex is the index of the last item row, or -1 for an invoice with
                    // no items; the check after the loop compares it with the last index reached.
                    itemlastindex = ds_invoice.Tables["invoice_itmdtl"].Rows.Count - 1;
                    for (int k = 0; k < ds_invoice.Tables["invoice_itmdtl"].Rows.Count; k++)
                    {
                        if (j == 1)
                        {
                            // The stream is rewound before each load because building a Document
                            // reads the stream to its end. Without this, the second tax invoice in
                            // the batch would start reading at the end of the stream.
                            templatestream.Position = 0;
                            doctadd = new Aspose.Words.Document(templatestream);
                            string UPI_id = GetUPI_id(finYear, codeno);
                            FillInvoice(doctadd, dr_client_name, dr_client_address, dr_bank, ds_invoice,
                                 n_status, UPI_id);

                        }

                        FillInvoiceItems(doctadd, j, ds_invoice.Tables["invoice_itmdtl"].Rows[k], note, row_heading);
                        j++;
                        itemindex = k;
                    }
                }
                // If no item row was filled (no items, or the DataSet has only one table), a fresh
                // copy of the template is loaded so the blank-row cleanup and totals still have a
                // document to work on.
                if (doctadd == null)
                {
                    templatestream.Position = 0;
                    doctadd = new Aspose.Words.Document(templatestream);
                }
                //Blank rows Delete
                ClearInvoiceBlankRow(doctadd, j);

                // Totals are written and the invoice is appended only when the last index reached
                // equals the last row index. Example: 3 items leave itemindex 2 and itemlastindex
                // 2, so the invoice is appended; 0 items leave itemindex 0 against itemlastindex
                // -1, so nothing is appended for that invoice.
                if (itemindex == itemlastindex)
                {
                    if (invoiceroundoff)
                    {
                        Decimal val = 0;
                        string value = Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["val"]);
                        Decimal.TryParse(value, out val);
                        FillInvoiceTotal(doctadd, n_status, val, invoiceroundoff);
                    }
                    else
                        FillInvoiceTotal(doctadd, n_status);
                    tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = 0;

                    doc.AppendDocument(doctadd, Aspose.Words.ImportFormatMode.KeepSourceFormatting);
                }
            }

        }

        //Remove Blank page
        doc.RemoveChild(doc.FirstChild);

        // The file name is built from the session id, so each later print in the same session
        // replaces this file. Unlike the single-invoice methods, this method does not delete the
        // file after reading it.
        string file_name = "invoice_" + HttpContext.Current.Session.SessionID + ".rtf";

        string mydocument_file = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + file_name);

        doc.Save(mydocument_file, SaveFormat.Rtf);

        // If the saved file is not found, null is returned.
        if (File.Exists(mydocument_file))
            return_xls_value = File.ReadAllBytes(mydocument_file);

        return return_xls_value;
    }

    /// <summary>
    /// Renders one invoice, identified by period and invid, with the RTFDoc builder and returns RTF
    /// text instead of bytes. Page settings and fonts are applied once, up front, always with
    /// orientation 1. The temporary file gets a GUID name and is deleted after it is read back.
    /// </summary>
    public string PrintInvoiceTemplateNewSingleRTF(int finYear, string codeno, string supp_typ, int period, int invid)
    {
        _codeno = codeno;
        int j = 1;
        string n_status = string.Empty;
        int user_id = 0;

        string path = "";

        RtfDocument = new RTFDoc.RTF();
        RtfDocument.Add(ref path);

        LeftMargin = "0.6";
        RightMargin = "0.6";
        TopMargin = "0.4";
        BotMargin = "0.4";
        pageorientation = 1;
        RtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin,
                   ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

        FontSizeRTF = "11";
        RtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
        RtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
        FontName = "Arial";
        RtfDocument.FontName(ref FontName);
        RtfDocument.Alignment("C");
        try
        {
            EvraNia.Coffice co = new Coffice();

            DataRow dr_client_name = co.GetClientDetailDro("Name", codeno, 0);
            user_id = GetClientDefAddType(finYear, codeno);
            DataRow dr_client_address = co.GetClientDetailAddressDro("Address", codeno, 0, user_id); //Client Details
            user_id = GetDefaultBankid(finYear, codeno);
            DataRow dr_bank = co.GetClientDetailAddressDro("Bank", codeno, user_id, 0);
            bool invoiceroundoff = Convert.ToBoolean(GetInvValRoundoff(finYear, codeno).Tables[0].Rows[0]["RoundOffVchValue"]);

            // forward_grand_total is an instance field, so it is zeroed here rather than relying
            // on a value left by an earlier print on the same object.
            j = 1; forward_grand_total = 0;
            //Get Invoice Details
            DataSet ds_invoice = GetInvoiceData(finYear, period, codeno, invid, supp_typ);

            Decimal MaterialAmount = 0;

            Decimal GSTIntraAmount = 0, GSTInterAmount = 0, GSTStAmount = 0, GSTCessAmount = 0;

            foreach (DataRow dro_itm in ds_invoice.Tables["invoice_itmdtl"].Rows)
            {
                MaterialAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["csamtqty"])) ? 0 : Convert.ToDecimal(dro_itm["csamtqty"]);
                GSTCessAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["CessAmt"])) ? 0 : Convert.ToDecimal(dro_itm["CessAmt"]);
                GSTIntraAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["iamt"])) ? 0 : Convert.ToDecimal(dro_itm["iamt"]);
                GSTInterAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["camt"])) ? 0 : Convert.ToDecimal(dro_itm["camt"]);
                GSTStAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["samt"])) ? 0 : Convert.ToDecimal(dro_itm["samt"]);
            }

            tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = tot_amt4 = tot_amt5 = 0;
            if (ds_invoice.Tables.Count > 1)
            {
                string note = string.Empty;
                string[] row_heading = new string[5];
                n_status = Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["rchrg"]).ToLower().Trim() == "y" ? "Yes" : "No";
                string GSTPOSRCompie = string.IsNullOrEmpty(Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["pos"])) ? Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["state_cd"])
                    : Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["pos"]);


                int _GSTPOSRCompie = Convert.ToInt32(GSTPOSRCompie);
                int _GSTINCompie = 0;
                if (!string.IsNullOrEmpty(Convert.ToString(dr_client_name["GSTIN"]).Trim()))
                    _GSTINCompie = Convert.ToInt32(Convert.ToString
                        (dr_client_name["GSTIN"]).Trim().Substring(0, 2));


                row_heading[0] = "SGST/UGST";
                row_heading[1] = "CGST";
                row_heading[2] = "IGST";
                row_heading[3] = "CESS";
                row_heading[4] = "Qty. CESS";
                // As in the batch path, the header is written on the first item only. With no item
                // rows the RTF gets totals but no header or items.
                for (int k = 0; k < ds_invoice.Tables["invoice_itmdtl"].Rows.Count; k++)
                {
                    if (j == 1)
                    {
                        FillInvoiceRTF(dr_client_name, dr_client_address, dr_bank, ds_invoice,
                           n_status);
                    }


                    FillInvoiceItemsRTF(j, ds_invoice.Tables["invoice_itmdtl"].Rows[k], note);
                    j++;
                }

                if (invoiceroundoff)
                {
                    Decimal val = 0;
                    string value = Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["val"]);
                    Decimal.TryParse(value, out val);
                    FillInvoiceTotalRTF(n_status, val, invoiceroundoff);
                }
                else
                    FillInvoiceTotalRTF(n_status);
            }


            // The GUID name gives each call its own file, and that file is deleted as soon as its
            // text has been read back.
            string file_name = "invoice_" + Guid.NewGuid().ToString("N") + ".rtf";
            string o_filepath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + file_name);
            string rtfstr = CloseRTFweb(ref RtfDocument);
            System.IO.File.WriteAllText(o_filepath, rtfstr);
            if (File.Exists(o_filepath))
            {
                // If the file cannot be found after writing, the RTF text from closeRTFWeb is
                // returned unchanged.
                rtfstr = File.ReadAllText(o_filepath);
                File.Delete(o_filepath);
            }
            return rtfstr;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }



    /// <summary>
    /// Loads the company logo for the client code held in _codeno, so one of the print methods must
    /// set that field first. It calls usp_EW_gst_pinfo with QType 6 and returns the CmpLogo column
    /// of the first row. It returns null when the first column is empty or DBNull, and an empty
    /// result set throws at Rows[0].
    /// </summary>
    private byte[] GetCompanyLogo()
    {
        string codeno = "";
        codeno = _codeno;
        Database db = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand cmd;

        cmd = db.GetStoredProcCommand("usp_EW_gst_pinfo");
        db.AddInParameter(cmd, "@QType", DbType.Int16, 6);
        db.AddInParameter(cmd, "@Codeno", DbType.String, codeno);
        DataSet dscorp = new dataConnSQLGST().FillDataset(db, 99, 0, cmd);

        byte[] fileBind = null;
        if ((dscorp.Tables[0].Rows[0][0].ToString() ?? "") == "")
            fileBind = null;
        else
            fileBind = (byte[])dscorp.Tables[0].Rows[0]["CmpLogo"];
        return fileBind;
    }
    /// <summary>
    /// Get Invoice Details 
    /// </summary>
    public string PrintInvoiceTemplateNewSingle(int finYear, string codeno, string supp_typ, int period, int invid)
    {

        // Single-invoice counterpart of PrintInvoiceTemplateNew that returns RTF text. A flag of 1
        // routes to PrintInvoiceTemplateNewSingleRTF; otherwise the invoice is filled from an
        // Aspose.Words template. logoprint.txt is not checked here, so setlogofILE is not called
        // on this path.
        int TempFlg = getTemplateFlag();
        if (TempFlg == 1) return PrintInvoiceTemplateNewSingleRTF(finYear, codeno, supp_typ, period, invid);
        Aspose.Words.Document doc = null;
        int j = 1;
        string n_status = string.Empty;
        int user_id = 0;
        byte[] templatedata = null;
        MemoryStream templatestream = null;
        byte[] templatedataBS = null;
        MemoryStream templatestreamBS = null;

        // Set once a bill of supply has been appended, so that the tax-invoice branch below is
        // skipped.
        bool bsdone = false;

        try
        {
            EvraNia.Coffice co = new Coffice();

            DataRow dr_client_name = co.GetClientDetailDro("Name", codeno, 0);
            user_id = GetClientDefAddType(finYear, codeno);
            DataRow dr_client_address = co.GetClientDetailAddressDro("Address", codeno, 0, user_id); //Client Details
            user_id = GetDefaultBankid(finYear, codeno);
            DataRow dr_bank = co.GetClientDetailAddressDro("Bank", codeno, user_id, 0);
            bool invoiceroundoff = Convert.ToBoolean(GetInvValRoundoff(finYear, codeno).Tables[0].Rows[0]["RoundOffVchValue"]);

            j = 1; forward_grand_total = 0;
            //Get Invoice Details
            DataSet ds_invoice = GetInvoiceData(finYear, period, codeno, invid, supp_typ);

            Decimal MaterialAmount = 0;
            Decimal GSTIntraAmount = 0, GSTInterAmount = 0, GSTStAmount = 0, GSTCessAmount = 0;

            foreach (DataRow dro_itm in ds_invoice.Tables["invoice_itmdtl"].Rows)
            {
                MaterialAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["csamtqty"])) ? 0 : Convert.ToDecimal(dro_itm["csamtqty"]);
                GSTCessAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["CessAmt"])) ? 0 : Convert.ToDecimal(dro_itm["CessAmt"]);
                GSTIntraAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["iamt"])) ? 0 : Convert.ToDecimal(dro_itm["iamt"]);
                GSTInterAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["camt"])) ? 0 : Convert.ToDecimal(dro_itm["camt"]);
                GSTStAmount += string.IsNullOrEmpty(Convert.ToString(dro_itm["samt"])) ? 0 : Convert.ToDecimal(dro_itm["samt"]);

            }

            // Here the bill of supply is chosen on the sums alone, without the export/SEZ test
            // used by the batch method. An export invoice whose sums total 0 therefore prints as a
            // bill of supply.
            if ((GSTCessAmount + GSTIntraAmount + GSTInterAmount + GSTStAmount + MaterialAmount) <= 0)
            {

                if (doc == null)
                    doc = new Aspose.Words.Document();

                if (templatedataBS == null)
                    templatedataBS = GetCurrentTemplateBytes(codeno, "BillSupply");
                if (templatestreamBS == null)
                    templatestreamBS = new MemoryStream(templatedataBS);

                var doctBS = PrintInvoiceBOFSTemplateNew(dr_client_name, dr_client_address, dr_bank, ds_invoice, codeno, templatestreamBS);

                doc.AppendDocument(doctBS, Aspose.Words.ImportFormatMode.KeepSourceFormatting);

                bsdone = true;
            }

            if (!bsdone)
            {
                if (templatedata == null)
                {
                    if (!bsdone)
                        templatedata = GetCurrentTemplateBytes(codeno, "INV");
                    else
                        templatedata = GetCurrentTemplateBytes(codeno, "BillSupply");
                }
                if (templatestream == null)
                    templatestream = new MemoryStream(templatedata);


                if (doc == null)
                    doc = new Aspose.Words.Document();

                Aspose.Words.Document doctadd = null;
                tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = tot_amt4 = tot_amt5 = 0;
                int itemindex = 0, itemlastindex = 0;
                if (ds_invoice.Tables.Count > 1)
                {
                    string note = string.Empty;
                    string[] row_heading = new string[5];
                    n_status = Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["rchrg"]).ToLower().Trim() == "y" ? "Yes" : "No";
                    string GSTPOSRCompie = string.IsNullOrEmpty(Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["pos"])) ? Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["state_cd"])
                        : Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["pos"]);


                    int _GSTPOSRCompie = Convert.ToInt32(GSTPOSRCompie);
                    int _GSTINCompie = 0;
                    if (!string.IsNullOrEmpty(Convert.ToString(dr_client_name["GSTIN"]).Trim()))
                        _GSTINCompie = Convert.ToInt32(Convert.ToString
                            (dr_client_name["GSTIN"]).Trim().Substring(0, 2));


                    row_heading[0] = "SGST/UGST";
                    row_heading[1] = "CGST";
                    row_heading[2] = "IGST";
                    row_heading[3] = "CESS";
                    row_heading[4] = "Qty. CESS";
                    itemlastindex = ds_invoice.Tables["invoice_itmdtl"].Rows.Count - 1;
                    for (int k = 0; k < ds_invoice.Tables["invoice_itmdtl"].Rows.Count; k++)
                    {
                        if (j == 1)
                        {
                            templatestream.Position = 0;
                            doctadd = new Aspose.Words.Document(templatestream);
                            string UPI_id = GetUPI_id(finYear, codeno);
                            FillInvoice(doctadd, dr_client_name, dr_client_address, dr_bank, ds_invoice,
                                 n_status, UPI_id);
                        }

                        FillInvoiceItems(doctadd, j, ds_invoice.Tables["invoice_itmdtl"].Rows[k], note, row_heading);
                        j++;
                        itemindex = k;
                    }
                }

                if (doctadd == null)
                {
                    templatestream.Position = 0;
                    doctadd = new Aspose.Words.Document(templatestream);
                }
                //Blank rows Delete
                ClearInvoiceBlankRow(doctadd, j);

                // Same last-index rule as in PrintInvoiceTemplateNew: the totals are written and
                // the invoice is appended only when every item row was reached.
                if (itemindex == itemlastindex)
                {
                    if (invoiceroundoff)
                    {
                        Decimal val = 0;
                        string value = Convert.ToString(ds_invoice.Tables["invoice_dtl"].Rows[0]["val"]);
                        Decimal.TryParse(value, out val);
                        FillInvoiceTotal(doctadd, n_status, val, invoiceroundoff);
                    }
                    else
                        FillInvoiceTotal(doctadd, n_status);
                    tot_qty = tot_amt = tot_disc = tot_txval = tot_amt1 = tot_amt2 = tot_amt3 = 0;
                    doc.AppendDocument(doctadd, Aspose.Words.ImportFormatMode.KeepSourceFormatting);
                }
            }

            //Remove Blank page
            doc.RemoveChild(doc.FirstChild);

            // The GUID file name keeps this request's file apart from any other, including other
            // requests in the same session.
            string file_name = "invoice_" + Guid.NewGuid().ToString("N") + ".rtf";

            string mydocument_file = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + file_name);


            doc.Save(mydocument_file, SaveFormat.Rtf);
            string rtfstr = "";
            if (File.Exists(mydocument_file))
            {
                rtfstr = File.ReadAllText(mydocument_file);
                // Each request has its own file; deleting it right after reading keeps it from
                // staying under the web root.
                File.Delete(mydocument_file);
            }

            // Returns an empty string if the saved file is not found.
            return rtfstr;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }



    /// <summary>
    /// Convert Decimal from Object
    /// </summary>
    /// <param name="value"> Value in Object</param>
    /// <returns>Decimal Value</returns>
    private decimal CDec(object value)
    {
        // Parses value + "", which turns null into an empty string, so null and unparsable input
        // both give 0. The number is then rounded to two places by formatting it with "0.00" and
        // parsing it back in the same culture; for example, 12.346 becomes 12.35 and "abc" becomes
        // 0.
        decimal d = 0;
        decimal.TryParse(value + "", out d);
        return Convert.ToDecimal(d.ToString("0.00"));
    }


}
