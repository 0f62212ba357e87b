/*
 * An ASP.NET page that reads an action code from the query string on load and runs the matching
 * report builder. For the duplicate-invoice action it fetches two datasets for a period range and
 * builds a two-sheet workbook with NativeExcel. It sends the workbook back as Base64 text and also
 * keeps its bytes in session state. The outward sheet has a title, a two-part header, then each
 * reused invoice number grouped with every matching record from another period, followed by the
 * same layout for debit/credit notes. Rows are placed with a running counter passed by ref to
 * set_TableData2, together with tilde-separated values and a matching tilde-separated format
 * string.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Profile;
using System.Security;
using System.Data.SqlClient;
using System.Collections.Specialized;
using NativeExcel;
using System.Drawing;
using System.Security.Cryptography;
using System.Security.Permissions;

public partial class BrineVik_GSTR1_excelFile2 : System.Web.UI.Page
{
    /// <summary>
    /// Receives the Base64 text of the generated workbook, and that same text becomes the entire
    /// response body.
    /// </summary>
    protected HiddenField hdnExcelData;
    NameValueCollection QueryStrings;
    int GlobalIsoptQtr;
     System.Drawing.Color ColHeadingBack;
     System.Drawing.Color ColHeading;
     System.Drawing.Color ColHeading3;
     /// <summary>
     /// Fill colour for table header rows; Page_Load assigns it on every request before any sheet
     /// builder reads it.
     /// </summary>
     System.Drawing.Color ColHeadingGrid;
     System.Drawing.Color ColGrossNet;

    string sCodeNo
    {
        // Calls ToString directly on the session lookup, so a session without a gstCodeNo entry
        // throws NullReferenceException.
        get { return Session["gstCodeNo"].ToString(); }
    }

    protected new DefaultProfile Profile
    {
        // The cast throws InvalidCastException if the current profile is not a DefaultProfile.
        get { return (DefaultProfile)Context.Profile; }
    }

    protected new HttpApplication ApplicationInstance
    {
        get { return Context.ApplicationInstance; }
    }
    decimal diff1Cumm_3;
    decimal diff2Cumm_3;
    decimal diff3Cumm_3;
    decimal diff4Cumm_3;
    decimal diff5Cumm_3;
    decimal diff6Cumm_3;

    decimal diff1Cumm_4;
    decimal diff2Cumm_4;
    decimal diff3Cumm_4;
    decimal diff4Cumm_4;
    decimal diff5Cumm_4;
    decimal diff6Cumm_4;

    private bool printExFlag = false;

    decimal tt1;
    decimal tt2;
    decimal tt3;
    decimal tt4;
    decimal tt5;
    decimal tt6;
    decimal tt7;
    decimal tt8;
    decimal tt9;
    decimal tt10;

    bool isNewFormatPrint = false;

    /// <summary>
    /// Per-request running totals, zeroed at the start of Page_Load so no value carries over from
    /// an earlier postback of the same page instance.
    /// </summary>
    decimal totalTurn13 = 0;
    decimal totalCentralTax13 = 0;
    decimal totalStateTax13 = 0;

    #region "QRCode"

    DataSet dsQRPM = null;

    #endregion

    #region "QRCode"

    /// <summary>
    /// Sets the colours, collects action and invtype from the query string, then dispatches on
    /// action; a missing or unknown action matches no branch and nothing is built.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        totalTurn13 = totalCentralTax13 = totalStateTax13 = 0;
        ColHeading = System.Drawing.Color.FromArgb(41, 117, 181);
        ColHeadingGrid = System.Drawing.Color.FromArgb(181, 199, 231);
        ColGrossNet = System.Drawing.Color.FromArgb(255, 217, 102);
        ColHeadingBack = System.Drawing.Color.White;
        ColHeading3 = System.Drawing.Color.FromArgb(212, 208, 200);
        // NameValueCollection returns null for absent keys, which is why every read below is
        // guarded by a null check.
        QueryStrings = new NameValueCollection(Request.QueryString);
        if (QueryStrings["UtilInstal"] != null)
            UtilInstal = QueryStrings["UtilInstal"].ToString();

        // Both default to empty strings so the ToUpper comparisons below cannot hit a null when
        // the parameter is missing.
        invtype = "";
        action = "";
        string tmptype = "";
        if (QueryStrings["tmptype"] != null)
            tmptype = QueryStrings["tmptype"].ToString();


        if (Request.QueryString.Count > 0)
        {

            if (QueryStrings["action"] != null)
                action = QueryStrings["action"];

            if (QueryStrings["invtype"] != null)
                invtype = QueryStrings["invtype"];

        }

        if (action == "Gstr3B_SW_Compr_G1")
        {
            print_Gstr3B_SW_Compr_G1();
        }

        else if (action == "23")
        {
            ShowExcelB2BDateStatewiseSEZ();
        }
        else if (action == "24")
        {
            ShowExcelB2BDateStatewiseSEZYear();
        }
        else if (action.ToUpper() == "25")
        {

            print_GSTR9A();
        }

        else if (action.ToUpper() == "PrintGSTR1duplicateInvoice".ToUpper())
        {

            #region "PrintGSTR1duplicateInvoice"

            // Matched case-insensitively by upper-casing both sides, so any capitalisation of
            // PrintGSTR1duplicateInvoice selects this branch.
            PrintGSTR1duplicateInvoice();

            #endregion
        }



    }


    /// <summary>
    /// Builds the Outwards and Inwards duplicate-number sheets for the requested period range and
    /// writes the workbook as Base64 text, ending the response.
    /// </summary>
    private void PrintGSTR1duplicateInvoice()
    {

        string compCode = Session["GstCodeNo"].ToString();
        Int16 year_1 = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        // Convert.ToInt16 throws FormatException for non-numeric text and OverflowException past
        // 32767; a missing parameter fails earlier on ToString with NullReferenceException.
        int periodfrom = Convert.ToInt16(Request.QueryString["periodfrom"].ToString());
        int periodto = Convert.ToInt16(Request.QueryString["periodto"].ToString());

        // dsVat drives the outward sheet and dsVat1 the inward sheet; both cover the same
        // periodfrom..periodto range.
        DataSet dsVat = getDuplicateDataGstr1_Range(periodfrom, periodto);
        DataSet dsVat1 = getDuplicateDataGstr2_Range(periodfrom, periodto);


        EvraNia.Coffice Cof = new EvraNia.Coffice();
        DataRow drCmpdata = Cof.GetClientDetailDro("Name", compCode, 0);

        string cmpname = drCmpdata["Name"].ToString();

        NativeExcel.IWorkbook book = (NativeExcel.IWorkbook)NativeExcel.Factory.CreateWorkbook();
        // Only dsVat is null-checked; dsVat1 is handed to the inward builder as it is.
        if (book != null && dsVat != null)
        {
            // Each builder appends a worksheet and then addresses it by the index passed in, so
            // the outward sheet must be built first as sheet 1 and the inward one second as sheet
            // 2.
            duplicateInvoiceGSTR1(dsVat, ref book, 1, cmpname);
            duplicateInvoiceGSTR2(dsVat1, ref book, 2, cmpname);


            // Renaming happens after both builders, so it replaces the "gstr1" name given to sheet
            // 1 inside duplicateInvoiceGSTR1.
            book.Worksheets[1].Name = "Outwards";
            book.Worksheets[2].Name = "Inwards";

            System.IO.Stream stream1 = new System.IO.MemoryStream();
            book.SaveAs(stream1, NativeExcel.XlFileFormat.xlOpenXMLWorkbook);
            byte[] sb = new byte[stream1.Length];

            // SaveAs leaves the stream positioned at its end; rewinding to 0 lets Read copy the
            // whole workbook into sb.
            stream1.Position = 0;
            stream1.Read(sb, 0, (int)stream1.Length);
            stream1.Close();

            // Base64 lets the binary workbook travel as plain text in the hidden field and in the
            // response.
            hdnExcelData.Value = Convert.ToBase64String(sb);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = sb;

            // Clear drops any page output already buffered and End stops the rest of the page
            // lifecycle, so the client receives only the Base64 text.
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();


        }
    }

    /// <summary>
    /// Maps a period number to a month name: 1 to 12 index the array, 13 to 15 map to January to
    /// March, 0 returns an empty string from slot 0, values above 15 return "", and negative values
    /// throw IndexOutOfRangeException because they pass the nm &lt;= 12 test.
    /// </summary>
    private string return_monthFull(int nm)
    {
        string[] s = new string[] { "", "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

        if (nm <= 12)
            return s[nm];
        else if (nm == 13)
            return "January";
        else if (nm == 14)
            return "February";
        else if (nm == 15)
            return "March";

        return "";
    }


    /// <summary>
    /// Writes one sheet listing invoice numbers, and then note numbers, that appear both in the
    /// current range and in other periods, each current record beside all of its other-period
    /// matches.
    /// </summary>
    private void duplicateInvoiceGSTR1(DataSet dsVat, ref NativeExcel.IWorkbook book, int sheetno, string cmpname)
    {
        int r = 0;
        book.Worksheets.Add();
        string t;

        int inCols = 10;
        t = "Invoice number of following invoices already used in other / current months:";
        book.Worksheets[sheetno].Name = "gstr1";

        // Row 1 holds the company name in bold, merged across all ten columns; row 2 holds the
        // section title.
        r = 1;
        string cl = "A" + r.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = ("Arial");
        book.Worksheets[sheetno].Cells.Font.Size = 15;
        book.Worksheets[sheetno].Cells[cl].Value = cmpname;
        book.Worksheets[sheetno].Cells[cl].Font.Bold = true;
        book.Worksheets[sheetno].Cells[cl].HorizontalAlignment = XlHAlign.xlHAlignLeft;
        book.Worksheets[sheetno].Range[r, 1, r, inCols].Merge();


        r = r + 1;
        cl = "A" + r.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = ("Arial");
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[cl].Value = t;
        book.Worksheets[sheetno].Cells[cl].Font.Bold = true;
        r = r + 1;

        // Tables 0 to 2 serve the invoice section: 0 holds current invoices looked up by inum, 1
        // lists the duplicated inums that drive the loop, 2 holds other-period matches. Tables 4
        // to 6 mirror this for notes keyed by nt_num.
        DataTable dt = dsVat.Tables[0];
        DataTable dt2 = dsVat.Tables[1];
        DataTable dt1 = dsVat.Tables[2];
        DataTable dtb2aAct = dsVat.Tables[3];

        DataTable dt22 = dsVat.Tables[4];
        DataTable dt12 = dsVat.Tables[5];
        DataTable dt2a = dsVat.Tables[6];
        DataTable dtb2aAct2 = dsVat.Tables[7];


        // Setting ColumnWidth through a row 1 cell sizes the whole column, fixing widths for A to
        // J.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(11);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);

        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(11);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(8);





        cl = "A" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "";
        book.Worksheets[sheetno].Cells[cl].Font.Bold = true;

        cl = "B" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "Current Period Detail";
        book.Worksheets[sheetno].Cells[cl].Font.Bold = true;
        book.Worksheets[sheetno].Cells[cl].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[cl].Font.Bold = true;
        // Columns 2 to 6 (B to F) are merged under the current-period caption; columns 7 to 10 (G
        // to J) are merged under the other-period caption in the next block.
        book.Worksheets[sheetno].Range[r, 2, r, 5 + 1].Merge();

        cl = "g" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "Other / Current Period Detail";
        book.Worksheets[sheetno].Cells[cl].Font.Bold = true;
        book.Worksheets[sheetno].Cells[cl].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[cl].Font.Bold = true;
        book.Worksheets[sheetno].Range[r, 5 + 2, r, inCols].Merge();

        r = r + 1;

        cl = "A" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "sno";

        cl = "B" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "Invoice No";

        cl = "C" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "Period";

        cl = "D" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "Invoice Date";

        cl = "E" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "GSTIN/Name";

        cl = "F" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "Invoice Nature";

        cl = "G" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "Period";

        cl = "H" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "Invoice Date";

        cl = "I" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "GSTIN/Name";

        cl = "J" + r.ToString();
        book.Worksheets[sheetno].Cells[cl].Value = "Invoice Nature";




        // The header row gets wrapping, the grid fill colour and a continuous outer box border.
        book.Worksheets[sheetno].Range[r, 1, r, inCols].WrapText = true;
        book.Worksheets[sheetno].Range[r, 1, r, inCols].Interior.Color = ColHeadingGrid;

        book.Worksheets[sheetno].Cells[r, 1, r, inCols].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[r, 1, r, inCols].Borders[XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[r, 1, r, inCols].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[r, 1, r, inCols].Borders[XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        int ii = 0;
        // Serial number shown in column A; it advances once per duplicated number, not once per
        // output row.
        int ii2 = 1;
        DataRow[] dr = null;
        DataRow[] dr2 = null;
        string fdt = "";
        string ggstin = "";
        string inv_nature = "";

        string tdt = "";
        string tgst = "";
        string inv_nature_t = "";

        ii = 0;
        for (; ii < dt2.Rows.Count; ii++)
        {
            dr = dt.Select("inum='" + dt2.Rows[ii]["inum"].ToString() + "'");
            // Other-period matches are sorted by period so each group lists them in period order.
            dr2 = dt1.Select("inum='" + dt2.Rows[ii]["inum"].ToString() + "'", "period");

            // A duplicated number with no current record is skipped, and one with no other-period
            // match also writes nothing because rows are only written inside the dr2 loop.
            if (dr.Length > 0)
            {
                // The stored date is parsed and reformatted as dd/MM/yyyy; an empty or unparsable
                // value throws FormatException.
                fdt = System.Convert.ToDateTime(dr[0]["idt"].ToString()).ToString("dd/MM/yyyy");
                ggstin = dr[0]["ctin"].ToString();
                // When the record has no GSTIN, the customer name fills the column instead.
                if (ggstin.Trim() == "")
                    ggstin = dr[0]["cname"].ToString();

                // Period 14 yields "February, " followed by the year column's value.
                inv_nature = return_monthFull(System.Convert.ToInt16(dr[0]["Period"].ToString())) + ", " + dr[0]["year"].ToString();

                int j2 = 0;
                for (; j2 < dr2.Length; j2++)
                {
                    tdt = System.Convert.ToDateTime(dr2[j2]["idt"].ToString()).ToString("dd/MM/yyyy");
                    tgst = dr2[j2]["ctin"].ToString();
                    if (tgst.Trim() == "")
                        tgst = dr2[j2]["cname"].ToString();

                    inv_nature_t = return_monthFull(System.Convert.ToInt16(dr2[j2]["Period"].ToString())) + ", " + dr2[j2]["year"].ToString();


                    // r is advanced before each write so every match lands on a fresh row;
                    // set_TableData2 receives r by ref.
                    r = r + 1;
                    // The first match carries the serial number and the current-period details in
                    // columns A to F; for a number with three matches, one full row is followed by
                    // two continuation rows.
                    if (j2 == 0)
                    {
                        set_TableData2(ref book, ref r, sheetno, ii2.ToString() + "~" + dr[0]["inum"].ToString() + "~" + inv_nature + "~" + fdt + "~" + ggstin + "~" + dr[0]["nature"].ToString() + "~" + inv_nature_t + "~" + tdt + "~" + tgst + "~" + dr2[j2]["nature"].ToString(), "S~S~S~S~S~S~S~S~S~S", false);
                        book.Worksheets[sheetno].Range[r, 1, r, inCols].WrapText = true;

                        ii2++;
                    }
                    else
                    {

                        // Six leading tildes produce six empty fields, so continuation rows fill
                        // only columns G to J and sit under their group's first row.
                        set_TableData2(ref book, ref r, sheetno, "~~~~~~" + inv_nature_t + "~" + tdt + "~" + tgst + "~" +
                            dr2[j2]["nature"].ToString(), "S~S~S~S~S~S~S~S~S~S", false);
                        book.Worksheets[sheetno].Range[r, 1, r, inCols].WrapText = true;
                    }
                }
            }
        }

        // The notes block, including its title and header, is written only when at least one
        // duplicated note number exists.
        if (dt12.Rows.Count > 0)
        {
            r = r + 1;
            r = r + 1;
            t = "Note number of following debit/credit notes already used in other months:";

            cl = "A" + r.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = ("Arial");
            book.Worksheets[sheetno].Cells.Font.Size = 10;
            book.Worksheets[sheetno].Cells[cl].Value = t;
            book.Worksheets[sheetno].Cells[cl].Font.Bold = true;
            book.Worksheets[sheetno].Cells[cl].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            book.Worksheets[sheetno].Range[r, 1, r, inCols].Merge();



            // The extra increment leaves a blank row between the notes title and its header band.
            r = r + 1;

            r = r + 1;
            cl = "A" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "";
            book.Worksheets[sheetno].Cells[cl].Font.Bold = true;

            cl = "B" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "Current Period Detail";
            book.Worksheets[sheetno].Cells[cl].Font.Bold = true;
            book.Worksheets[sheetno].Cells[cl].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[cl].Font.Bold = true;
            book.Worksheets[sheetno].Range[r, 2, r, 5 + 1].Merge();

            cl = "G" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "Other / Current Period Detail";
            book.Worksheets[sheetno].Cells[cl].Font.Bold = true;
            book.Worksheets[sheetno].Cells[cl].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[cl].Font.Bold = true;
            book.Worksheets[sheetno].Range[r, 5 + 2, r, inCols].Merge();

            r = r + 1;

            cl = "A" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "sno";

            cl = "B" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "Note No";

            cl = "C" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "Period";

            cl = "D" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "Note Date";

            cl = "E" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "GSTIN/Name";

            cl = "F" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "Note Nature";

            cl = "G" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "Period";

            cl = "H" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "Note Date";

            cl = "I" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "GSTIN/Name";

            cl = "J" + r.ToString();
            book.Worksheets[sheetno].Cells[cl].Value = "Note Nature";




            book.Worksheets[sheetno].Range[r, 1, r, inCols].WrapText = true;
            book.Worksheets[sheetno].Range[r, 1, r, inCols].Interior.Color = ColHeadingGrid;

            book.Worksheets[sheetno].Cells[r, 1, r, inCols].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[r, 1, r, inCols].Borders[XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[r, 1, r, inCols].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[r, 1, r, inCols].Borders[XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            ii = 0;
            ii2 = 1;
            dr = null;
            dr2 = null;
            // Working values are cleared and the serial counter restarts at 1, so note numbering
            // is independent of invoice numbering.
            tdt = tgst = inv_nature_t = inv_nature = fdt = ggstin = "";

            ii = 0;
            for (; ii < dt12.Rows.Count; ii++)
            {

                // Current notes and their other-period matches are paired by nt_num, using the
                // same skip rules as the invoice section.
                dr = dt22.Select("nt_num='" + dt12.Rows[ii]["nt_num"].ToString() + "'");
                dr2 = dt2a.Select("nt_num='" + dt12.Rows[ii]["nt_num"].ToString() + "'", "period");

                if (dr.Length > 0)
                {
                    fdt = System.Convert.ToDateTime(dr[0]["nt_dt"].ToString()).ToString("dd/MM/yyyy");
                    ggstin = dr[0]["cgstin"].ToString();
                    if (ggstin.Trim() == "")
                        ggstin = dr[0]["cname"].ToString();

                    inv_nature = return_monthFull(System.Convert.ToInt16(dr[0]["Period"].ToString())) + ", " + dr[0]["year"].ToString();

                    int j2 = 0;
                    for (; j2 < dr2.Length; j2++)
                    {
                        tdt = System.Convert.ToDateTime(dr2[j2]["nt_dt"].ToString()).ToString("dd/MM/yyyy");
                        tgst = dr2[j2]["cgstin"].ToString();
                        if (tgst.Trim() == "")
                            tgst = dr2[j2]["cname"].ToString();

                        // Unlike the invoice section, the other-period column for notes shows only
                        // the month name, with no year appended.
                        inv_nature_t = return_monthFull(System.Convert.ToInt16(dr2[j2]["Period"].ToString()));


                        r = r + 1;

                        if (j2 == 0)
                        {
                            // Column F and column J take the note's rsn value where the invoice
                            // rows used nature.
                            set_TableData2(ref book, ref r, sheetno, ii2.ToString() + "~" + dr[0]["nt_num"].ToString() + "~" + inv_nature + "~" + fdt + "~" + ggstin + "~" + dr[0]["rsn"].ToString() + "~" + inv_nature_t + "~" + tdt + "~" + tgst + "~" + dr2[j2]["rsn"].ToString(), "S~S~S~S~S~S~S~S~S~S", false);
                            book.Worksheets[sheetno].Range[r, 1, r, inCols].WrapText = true;

                            ii2++;
                        }
                        else
                        {

                            set_TableData2(ref book, ref r, sheetno, "~~~~~~" + inv_nature_t + "~" + tdt + "~" + tgst + "~"
                                + dr2[j2]["rsn"].ToString(), "S~S~S~S~S~S~S~S~S~S", false);
                            book.Worksheets[sheetno].Range[r, 1, r, inCols].WrapText = true;
                        }
                    }
                }
            }
        }

    }

    #endregion
}
