/*
 * Builds a one-month GSTR-2B reconciliation workbook and sends it to the client as Base64 text.
 * The main method loads the reconciliation rows for the client and year, then has the summary
 * method add the first sheet. That sheet shows each row's IGST, CGST, SGST, CESS and TOTAL for the
 * requested month. It then adds one detail sheet for every row with a non-empty viewDtls. Each
 * detail sheet is handed to a helper picked by the row's id, or drawn by a generic invoice and
 * credit/debit-note layout. All sheet writes go through the shared `sheetno` counter and a row
 * cursor `i`, which the helpers receive by ref and advance. The finished workbook is saved as XLS,
 * kept in Session and written to the response, which then ends.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Web;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    #region "GSTR2B"
    /// <summary>
    /// Reads month `mn` and financial year `year` from queryParams and builds the whole workbook
    /// for that one month. Every step writes into the same `book` and uses `sheetno` to pick the
    /// sheet, so the summary has to be written before any detail sheet.
    /// </summary>
    private void print_Comapre_3B_2b_booksDetails()
    {
        int sno = 0;
        // `mn` is the month number used for both the month label and the detail data fetch. Months
        // 13–15 are also handled below and wrap to January–March of the following year.
        int mn = Convert.ToInt16(queryParams["mn"]);
        int yr = Convert.ToInt16(queryParams["year"]);
        // `newYear` is used only in month labels for the wrapped months 13–15.
        int newYear = Convert.ToInt16(queryParams["year"]) + 1;
        // One DataSet feeds both sheet kinds: the summary writes every row of table 0, and only
        // the rows kept by the viewDtls filter get detail sheets.
        DataSet _ds = get_dataComapre_3B_2b_books(sCodeNo, yr);
        DataSet _ds2 = null;
        DataSet _ds3 = null;
        IWorkbook book = NativeExcel.Factory.CreateWorkbook();
        string excelheading = "GSTR-2B Reconciliation Summary";
        Int32 sheetno = 0;
        int slno = 0;
        int j = 0;
        int k = 0;
        string s = "";
        string s1 = "";
        // log2.txt sits beside the page and is overwritten on each run, so it only ever holds
        // "start" plus the ids of the current export.
        string logpath = Server.MapPath("log2.txt");
        System.IO.File.WriteAllText(logpath, "start" + Environment.NewLine);
        string heading2 = "";
        string width2 = "";
        if (book != null)
        {
            int i = 1;
            String xlCol = "";
            xlCol = "A" + i.ToString();
            // The filter is set on the table's DefaultView, so `dv` lists only rows whose viewDtls
            // is not empty. The summary call below receives the unfiltered DataSet.
            DataView dv = _ds.Tables[0].DefaultView;
            dv.RowFilter = "viewDtls <> ''";
            EvraNia.Coffice LdocType = new EvraNia.Coffice();
            // The client's Name and GSTIN head every sheet. The summary method fetches the same
            // row again on its own.
            DataRow row = LdocType.GetClientDetailDro("Name", sCodeNo, 0);
            string Name = row["Name"].ToString();
            string gstn = row["GSTIN"].ToString();
            // The financial-year tag has the form "F.Y.:Y-(Y+1)", built from the year query value.
            string dt4 = "F.Y.:" + yr.ToString() + "-" + Convert.ToString(yr + 1);
            Name = Name + " (" + dt4 + ")";

            // `sheetno` becomes 1 before the summary sheet exists. The summary method adds a sheet
            // and names the one at this index "Summary".
            sheetno++;

            // `sheetno` is passed by ref but the summary method does not change it, so the first
            // detail sheet below is addressed as 2.
            print_Comapre_3B_2b_books_SummaryMonth(ref book, ref sheetno, _ds);

            //heading
            for (j = 0; j < dv.Count; j++)
            {
                // Each detail id is appended to the log before its sheet is built, so the last id
                // logged shows which row was being drawn when a run stops part-way.
                System.IO.File.AppendAllText(logpath, "id = " + dv[j]["id"].ToString() + Environment.NewLine);

                // The counter is bumped right after each Add so every write in this pass targets
                // the sheet just added.
                book.Worksheets.Add();
                sheetno++;

                // The row cursor restarts at 1 for each new sheet, so the client line is row 1,
                // the report title row 2, and the particular row 3.
                i = 1; xlCol = "A" + i.ToString();
                s1 = "";
                // The sheet name is the row's srno when that is filled in. Otherwise a fixed label
                // is chosen by id, e.g. id P4 with an empty srno gives a sheet named "VIII(a)".
                // Ids not listed keep the empty string set just above.
                if (dv[j]["srno"].ToString() != "") s1 = dv[j]["srno"].ToString();
                else if (dv[j]["id"].ToString() == "P18") s1 = "III(a)";
                else if (dv[j]["id"].ToString() == "P19") s1 = "III(b)";
                else if (dv[j]["id"].ToString() == "P4") s1 = "VIII(a)";
                else if (dv[j]["id"].ToString() == "P5") s1 = "VIII(b)";
                else if (dv[j]["id"].ToString() == "P11") s1 = "VIII(c)";
                else if (dv[j]["id"].ToString() == "P15") s1 = "XVI(a)";
                else if (dv[j]["id"].ToString() == "P16") s1 = "XVI(b)";
                else if (dv[j]["id"].ToString() == "P20") s1 = "XVI(c)";
                else if (dv[j]["id"].ToString() == "P9") s1 = "XVII(a)";
                else if (dv[j]["id"].ToString() == "P10") s1 = "XVII(b)";
                // The client line is merged across columns 1–20 and the title across 1–10, on
                // every sheet.
                book.Worksheets[sheetno].Name = s1;
                book.Worksheets[sheetno].Cells.Font.Name = "Arial";
                book.Worksheets[sheetno].Cells.Font.Size = 9;
                book.Worksheets[sheetno].Cells[xlCol].Value = Name + " (" + gstn + ") ";
                book.Worksheets[sheetno].Cells[xlCol].Font.Bold = true;
                book.Worksheets[sheetno].Range[1, 1, 1, 20].Merge();
                i++; xlCol = "A" + i.ToString();

                book.Worksheets[sheetno].Cells[xlCol].Value = excelheading;
                book.Worksheets[sheetno].Cells[xlCol].Font.Bold = true;
                book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

                i++; xlCol = "A" + i.ToString();
                // The particular text starts as the row's own Particular. For the grouped ids it
                // is wrapped in a fixed explanatory sentence with the original text in brackets.
                // P2 replaces it with a fixed sentence, the same one the summary sheet uses for
                // P2.
                s = dv[j]["Particular"].ToString();
                if (dv[j]["id"].ToString() == "P18" || dv[j]["id"].ToString() == "P19") s = "ITC eligible as per Books of Curent period but shown in ealier period 2B (" + s + ")";
                else if (dv[j]["id"].ToString() == "P4" || dv[j]["id"].ToString() == "P5" || dv[j]["id"].ToString() == "P11") s = "Less : ITC of current period showing in 2B but not claimed in current period in books (" + s + ")";
                else if (dv[j]["id"].ToString() == "P15" || dv[j]["id"].ToString() == "P16" || dv[j]["id"].ToString() == "P20") s = " Invoices/Notes showing in Books of Curent period but Supplier not fill invoice/note details in GSTR 1/2B (" + s + ")";
                else if (dv[j]["id"].ToString() == "P9" || dv[j]["id"].ToString() == "P10") s = " Related to ealier period but shown in 2B of current period (" + s + ")";
                else if (dv[j]["id"].ToString() == "P2") s = "ITC of current period showing in 2B but ineligible (Only sec 17(5) cases)";

                // The particular text goes into row 3. The merge after it repeats the row-2 merge
                // range, so row 3 itself is not merged here.
                book.Worksheets[sheetno].Cells[xlCol].Value = s;
                book.Worksheets[sheetno].Cells[xlCol].Font.Bold = true;
                book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
                // The loop runs exactly once, for k = mn. It keeps the month mapping below in one
                // place for both normal and wrapped month numbers.
                for (k = mn; k <= mn; k++)
                {
                    i++;
                    // `s1` is the two-digit month used for the label. For example, k = 7 gives
                    // "07", k = 11 gives "11", and k = 14 gives "02".
                    if (k < 10) s1 = "0" + k.ToString();
                    else if (k <= 12) s1 = k.ToString();
                    else if (k == 13) s1 = "01";
                    else if (k == 14) s1 = "02";
                    else if (k == 15) s1 = "03";
                    s = "Month : " + getMonthshortSmall(s1);
                    // For months 1–12, `sno` is the month itself and the label takes `yr`. For
                    // 13–15, `sno` becomes 1–3 and the label takes `yr + 1`. So with year Y, k =
                    // 14 gives "Month : <Feb label>,Y+1" and sno 2.
                    if (k < 13)
                    {
                        sno = k;
                        s = s + "," + yr.ToString();
                    }
                    else
                    {
                        if (k == 13) sno = 1;
                        else if (k == 14) sno = 2;
                        else if (k == 15) sno = 3;
                        s = s + "," + newYear.ToString();
                    }

                    // The month label row is merged over columns 1–3 (A–C). The cursor then moves
                    // to the first row a helper or the generic layout may use.
                    xlCol = "A" + i.ToString();


                    book.Worksheets[sheetno].Cells.Font.Name = "Arial";
                    book.Worksheets[sheetno].Cells.Font.Size = 9;
                    book.Worksheets[sheetno].Cells[xlCol].Value = s;
                    book.Worksheets[sheetno].Cells[xlCol].Font.Bold = true;
                    book.Worksheets[sheetno].Range[i, 1, i, 3].Merge();
                    i++;



                    // These colours are shared by the band headers below and by the invoice/note
                    // writer: a grey row shade, a light-blue shade, a light-yellow shade and a
                    // dark-blue band with white text.
                    Color color11 = ColHeadingGrid;
                    Color color22 = Color.FromArgb(242, 242, 242);
                    Color newcolor22 = ColorTranslator.FromHtml("#fce4d6");
                    Color newcolor33 = Color.FromArgb(47, 117, 181);
                    Color newcolor44 = ColorTranslator.FromHtml("#ddebf7");
                    // The dispatch is by exact, case-sensitive id, and the first match wins. Each
                    // helper gets the book, the row cursor and the sheet index by ref, and draws
                    // the whole body itself. Ids not listed here fall through to the generic
                    // layout.
                    if (dv[j]["id"].ToString() == "P57" || dv[j]["id"].ToString() == "P58") print_Comapre_3B_2b_booksDetails_P57(ref book, ref i, ref sheetno, yr, mn, dv[j]["id"].ToString().ToUpper());
                    else if (dv[j]["id"].ToString() == "P1") print_Comapre_3B_2b_booksDetails_P1(ref book, ref i, ref sheetno, yr, mn, dv[j]["id"].ToString().ToUpper(), dv, j);
                    else if (dv[j]["id"].ToString() == "P6" || dv[j]["id"].ToString() == "P21") print_Comapre_3B_2b_booksDetails_P6(ref book, ref i, ref sheetno, yr, mn, dv[j]["id"].ToString().ToUpper(), dv, j);
                    else if (dv[j]["id"].ToString() == "P11") print_Comapre_3B_2b_booksDetails_P11(ref book, ref i, ref sheetno, yr, mn, dv[j]["id"].ToString().ToUpper(), dv, j);
                    else if (dv[j]["id"].ToString() == "P23" || dv[j]["id"].ToString() == "P9" || dv[j]["id"].ToString() == "P10" || dv[j]["id"].ToString() == "P15" || dv[j]["id"].ToString() == "P16" || dv[j]["id"].ToString() == "P18" || dv[j]["id"].ToString() == "P19" || dv[j]["id"].ToString() == "P4" || dv[j]["id"].ToString() == "P5") print_Comapre_3B_2b_booksDetails_P18(ref book, ref i, ref sheetno, yr, mn, dv[j]["id"].ToString().ToUpper(), dv, j);
                    else if (dv[j]["id"].ToString() == "P20") print_Comapre_3B_2b_booksDetails_P20(ref book, ref i, ref sheetno, yr, mn, dv[j]["id"].ToString().ToUpper(), dv, j);
                    else if (dv[j]["id"].ToString() == "P61") print_Comapre_3B_2b_booksDetails_P2(ref book, ref i, ref sheetno, yr, mn, dv[j]["id"].ToString().ToUpper(), dv, j);
                    else if (dv[j]["id"].ToString() == "P2" || dv[j]["id"].ToString() == "P54" || dv[j]["id"].ToString() == "P55") print_Comapre_3B_2b_booksDetails_P55(ref book, ref i, ref sheetno, yr, mn, dv[j]["id"].ToString().ToUpper(), dv, j);
                    else
                    {
                        // P31 gets no GSTN/Record band row. Every other generic id gets a blank
                        // dark-blue block over A–C and an "As per GSTN" band starting at column D.
                        if (dv[j]["id"].ToString() != "P31")
                        {
                            xlCol = "A" + i.ToString();
                            book.Worksheets[sheetno].Cells[xlCol].Value = "";
                            book.Worksheets[sheetno].Cells[xlCol].Font.Bold = true;
                            book.Worksheets[sheetno].Range[i, 1, i, 3].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            book.Worksheets[sheetno].Range[i, 1, i, 3].Merge();
                            book.Worksheets[sheetno].Range[i, 1, i, 3].Interior.Color = newcolor33;
                            book.Worksheets[sheetno].Range[i, 1, i, 3].Font.Color = Color.White;

                            // The GSTN band is merged over columns 4–15 (D–O), or 4–12 (D–L) when
                            // the id is P1.
                            xlCol = "D" + i.ToString();
                            book.Worksheets[sheetno].Cells[xlCol].Value = "As per GSTN";
                            book.Worksheets[sheetno].Cells[xlCol].Font.Bold = true;
                            if (dv[j]["id"].ToString() != "P1")
                            {
                                book.Worksheets[sheetno].Range[i, 4, i, 15].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                                book.Worksheets[sheetno].Range[i, 4, i, 15].Merge();
                                book.Worksheets[sheetno].Range[i, 4, i, 15].Interior.Color = color11;
                            }
                            else
                            {
                                book.Worksheets[sheetno].Range[i, 4, i, 12].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                                book.Worksheets[sheetno].Range[i, 4, i, 12].Merge();
                                book.Worksheets[sheetno].Range[i, 4, i, 12].Interior.Color = color11;
                            }
                            // The "As per Record" band covers columns 17–28 (Q–AB), leaving column
                            // 16 (P) as a gap after the GSTN band. It is left out for P1 and P6.
                            if (dv[j]["id"].ToString() != "P1" && dv[j]["id"].ToString() != "P6")
                            {
                                xlCol = "q" + i.ToString();
                                book.Worksheets[sheetno].Cells[xlCol].Value = "As per Record";
                                book.Worksheets[sheetno].Cells[xlCol].Font.Bold = true;
                                book.Worksheets[sheetno].Range[i, 17, i, 28].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                                book.Worksheets[sheetno].Range[i, 17, i, 28].Merge();
                                book.Worksheets[sheetno].Range[i, 17, i, 28].Interior.Color = newcolor33;
                                book.Worksheets[sheetno].Range[i, 17, i, 28].Font.Color = Color.White;
                            }
                        }
                        // The "Difference" band over columns 29–34 (AC–AH) is drawn for every
                        // generic id, including P31.
                        Color color55 = Color.FromArgb(248, 203, 173);
                        Color color66 = Color.LightYellow;
                        xlCol = "AC" + i.ToString();
                        book.Worksheets[sheetno].Cells[xlCol].Value = "Difference";
                        book.Worksheets[sheetno].Range[i, 29, i, 34].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        book.Worksheets[sheetno].Cells[xlCol].Font.Bold = true;
                        book.Worksheets[sheetno].Range[i, 29, i, 34].Merge();
                        book.Worksheets[sheetno].Range[i, 29, i, 34].Interior.Color = color55;



                        // The detail rows are loaded twice for the same client, year, id and month
                        // number. One call asks for invoices ("INV") and the other for
                        // credit/debit notes ("CDN"). The first table of each result is used.
                        i++;
                        _ds2 = get_dataComapre_3B_2b_booksDetail(sCodeNo, yr, dv[j]["id"].ToString(), sno.ToString(), "INV");
                        _ds3 = get_dataComapre_3B_2b_booksDetail(sCodeNo, yr, dv[j]["id"].ToString(), sno.ToString(), "CDN");
                        DataView dv2 = _ds2.Tables[0].DefaultView;
                        DataView dv3 = _ds3.Tables[0].DefaultView;

                        

                        // P31 lists manual adjustments as a seven-column table (A–G), filled only
                        // from the invoice result. The note result is fetched but not written for
                        // this id.
                        if (dv[j]["id"].ToString() == "P31")
                        {
                            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(10);
                            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(40);
                            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
                            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
                            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
                            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);

                            // The header string is tilde-separated, one entry per column from A to
                            // G, and matches the seven cells written for each row below.
                            set_TableHeading2(ref book, ref i, sheetno, "Add/Less.~Enter Reason for Manual adjustment in GSTR 3B~IGST~CGST~SGST~CESS~Actual Period", false);

                            // Each adjustment row takes the next sheet row. The fourth argument of
                            // the cell writer is 1 for the four tax amounts and 0 for the text
                            // columns (Add/Less, description, actual period).
                            for (slno = 0; slno < dv2.Count; slno++)
                            {
                                i++;
                                xlCol = "a" + i.ToString();

                                s = dv2[slno]["AddLess"].ToString();
                                print_excelValueMultiplesheet(ref book, xlCol, s, 0, false, sheetno);
                                xlCol = "B" + i.ToString();

                                s = dv2[slno]["Description"].ToString();
                                print_excelValueMultiplesheet(ref book, xlCol, s, 0, false, sheetno);
                                xlCol = "c" + i.ToString();

                                s = dv2[slno]["iamt"].ToString();
                                print_excelValueMultiplesheet(ref book, xlCol, s, 1, false, sheetno);
                                xlCol = "d" + i.ToString();

                                s = dv2[slno]["camt"].ToString();
                                print_excelValueMultiplesheet(ref book, xlCol, s, 1, false, sheetno);
                                xlCol = "e" + i.ToString();

                                s = dv2[slno]["samt"].ToString();
                                print_excelValueMultiplesheet(ref book, xlCol, s, 1, false, sheetno);
                                xlCol = "f" + i.ToString();

                                s = dv2[slno]["csamt"].ToString();
                                print_excelValueMultiplesheet(ref book, xlCol, s, 1, false, sheetno);
                                xlCol = "g" + i.ToString();

                                s = dv2[slno]["ActPeriod"].ToString();
                                print_excelValueMultiplesheet(ref book, xlCol, s, 0, false, sheetno);
                            }
                        }
                        else
                        {
                            // ToTable copies the view into a new table, so the source filter here
                            // does not change `dv2` or `dv3`. `dv4` keeps the invoice rows from
                            // source 'gstn', and `dv6` keeps the note rows from source 'gstn'.
                            DataView dv4 = dv2.ToTable().DefaultView;
                            dv4.RowFilter = "source='gstn'";

                            DataView dv5 = dv2.ToTable().DefaultView;
                            dv5.RowFilter = "source='soft'";

                            DataView dv6 = dv3.ToTable().DefaultView;
                            dv6.RowFilter = "source='gstn'";

                            DataView dv7 = dv3.ToTable().DefaultView;
                            dv7.RowFilter = "source='soft'";

                            // The header and width lists are tilde-separated and passed together
                            // to the heading writer. The long form used for ids other than P1 adds
                            // claim, claim period and reason columns, a second voucher block, and
                            // a final block of invoice, taxable and tax values.
                            heading2 = "S.no.~GSTIN~Party~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE";
                            width2 = "5~10~17~15~12~15~15~15~15~15~15~15";

                            if (dv[j]["id"].ToString() == "P1")
                            {
                                heading2 = "S.no.~GSTIN~Party~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE";
                                width2 = "5~10~17~15~12~15~15~15~15~15~15~15";
                            }
                            else
                            {
                                heading2 = "S.no.~GSTIN~Party~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE~CLAIM~Period of claim~Reason of changes in default option~" +
                                    "Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE~CLAIM~Period of claim~Reason of changes in default option~" +
                                     "Invoice Value~Taxable Value~IGST~CGST~SGST~CESS";
                                width2 = "5~10~17~15~12~15~15~15~15~15~15~15~7~12~30~15~12~15~15~15~15~15~15~15~7~12~30~15~15~15~15~15";
                            }

                            set_TableHeading2WithColumnWidth(ref book, ref i, sheetno, heading2, false, width2);

                            // The header row just written is then shaded to match the bands above
                            // it: grey from A–O, dark blue on A–C and Q–AB, and orange on AC–AH.
                            // P1 only gets grey over A–L with the dark-blue A–C.
                            if (dv[j]["id"].ToString() != "P1")
                            {
                                book.Worksheets[sheetno].Range[i, 1, i, 15].Interior.Color = color11;

                                book.Worksheets[sheetno].Range[i, 1, i, 3].Interior.Color = newcolor33;
                                book.Worksheets[sheetno].Range[i, 1, i, 3].Font.Color = Color.White;

                                book.Worksheets[sheetno].Range[i, 17, i, 28].Interior.Color = newcolor33;
                                book.Worksheets[sheetno].Range[i, 17, i, 28].Font.Color = Color.White;

                                book.Worksheets[sheetno].Range[i, 29, i, 34].Interior.Color = color55;
                            }
                            else
                            {
                                book.Worksheets[sheetno].Range[i, 1, i, 12].Interior.Color = color11;

                                book.Worksheets[sheetno].Range[i, 1, i, 3].Interior.Color = newcolor33;
                                book.Worksheets[sheetno].Range[i, 1, i, 3].Font.Color = Color.White;
                            }

                            // The first pass (true) writes the invoice section from the GSTN
                            // invoice rows, and the second pass (false) writes the note section
                            // from the GSTN note rows. Both advance the shared row cursor, so
                            // notes start below the invoices. Each pass also gets the full result
                            // set and its unfiltered view.
                            print_Comapre_3B_2b_booksDetails_InvoiceNote(true, ref book, ref sheetno, ref i, dv4, dv, j, newcolor33, color22, newcolor44, color66, _ds2, dv2);
                            // The note section is skipped when the id is P55.
                            if (dv[j]["id"].ToString() != "P55") print_Comapre_3B_2b_booksDetails_InvoiceNote(false, ref book, ref sheetno, ref i, dv6, dv, j, newcolor33, color22, newcolor44, color66, _ds3, dv3);
                        }
                    }
                }
            }

            // The workbook is saved as legacy XLS into memory. The buffer is sized from the stream
            // length and filled from position 0 after rewinding.
            System.IO.Stream stream1 = new System.IO.MemoryStream();
            book.SaveAs(stream1, XlFileFormat.xlXLS);

            byte[] bytes = new byte[stream1.Length];
            stream1.Position = 0;
            stream1.Read(bytes, 0, (int)stream1.Length);
            stream1.Close();
            // The Base64 text is put in the hidden field and also written to the response. The raw
            // bytes stay in Session under fixed keys with the file name "clt.xls".
            hdnExcelData.Value = Convert.ToBase64String(bytes);

            Session["sFilename"] = "clt.xls"; Session["sXLVal"] = "ExcelReport"; Session["ExcelExcel"] = bytes;

            // Clearing first keeps any page markup out of the response, so the body is only the
            // Base64 text. Response.End stops the request, so nothing after this point in the
            // request runs.
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
        }
    }
    /// <summary>
    /// Adds the "Summary" worksheet at index `sheetno` and fills it with one row per row of `_ds`
    /// table 0. Each row shows its sno, its particular and the five tax columns (C–G) for month
    /// `mn`, read from columns named by tax plus two-digit month.
    /// </summary>
    private void print_Comapre_3B_2b_books_SummaryMonth(ref IWorkbook book, ref Int32 sheetno, DataSet _ds)
    {
        int yr = Convert.ToInt16(queryParams["year"]);
        int mn = Convert.ToInt16(queryParams["mn"]);
        int newYear = Convert.ToInt16(queryParams["year"]) + 1;
        string excelheading = "GSTR-2B Reconciliation Summary";

        if (book != null)
        {
            // The sheet is added here but addressed through the caller's `sheetno`, which the
            // caller has set to 1 before this call.
            book.Worksheets.Add();
            int i = 1;
            String xlCol = "";
            xlCol = "A" + i.ToString();

            EvraNia.Coffice LdocType = new EvraNia.Coffice();
            DataRow row = LdocType.GetClientDetailDro("Name", sCodeNo, 0);
            string Name = row["Name"].ToString();
            string gstn = row["GSTIN"].ToString();
            string dt4 = "F.Y.:" + yr.ToString() + "-" + Convert.ToString(yr + 1);
            Name = Name + " (" + dt4 + ")";

            book.Worksheets[sheetno].Name = "Summary";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[xlCol].Value = Name + " (" + gstn + ") ";
            book.Worksheets[sheetno].Cells[xlCol].Font.Bold = true;
            book.Worksheets[sheetno].Range[1, 1, 1, 20].Merge();

            i++; xlCol = "A" + i.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[xlCol].Value = excelheading;
            book.Worksheets[sheetno].Cells[xlCol].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

            i++;

            //gridWidth
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(85);

            int k = 0, k1 = 0;
            for (k = 4; k <= 16; k++)
            {
                k1 = get_excelCol_forComapre_3B_2b_books(k, "IGST");
                xlCol = Return_excelcol(k1) + "1";
                book.Worksheets[sheetno].Cells[xlCol].ColumnWidth = Convert.ToDouble(15);

                k1 = get_excelCol_forComapre_3B_2b_books(k, "CGST");
                xlCol = Return_excelcol(k1) + "1";
                book.Worksheets[sheetno].Cells[xlCol].ColumnWidth = Convert.ToDouble(15);

                k1 = get_excelCol_forComapre_3B_2b_books(k, "SGST");
                xlCol = Return_excelcol(k1) + "1";
                book.Worksheets[sheetno].Cells[xlCol].ColumnWidth = Convert.ToDouble(15);

                k1 = get_excelCol_forComapre_3B_2b_books(k, "CESS");
                xlCol = Return_excelcol(k1) + "1";
                book.Worksheets[sheetno].Cells[xlCol].ColumnWidth = Convert.ToDouble(15);

                k1 = get_excelCol_forComapre_3B_2b_books(k, "TOTAL");
                xlCol = Return_excelcol(k1) + "1";
                book.Worksheets[sheetno].Cells[xlCol].ColumnWidth = Convert.ToDouble(15);
            }

            // `s2` is the following calendar year, used for January–March, which fall in the
            // second half of the financial year. For example, with year Y, mn = 5 gives "May, Y"
            // and mn = 2 gives "Feb, Y+1".
            String s2 = Convert.ToString(yr + 1);


            // The month heading goes in row 3 starting at C and is passed the column range 3–7
            // (C–G). If mn is outside 1–12, no month heading is written.
            if (mn == 4) print_Comapre_3B_2b_books_SET_GRIDHeading(ref book, sheetno, i, "C" + i.ToString(), "Apr, " + yr.ToString(), 3, 7);
            else if (mn == 5) print_Comapre_3B_2b_books_SET_GRIDHeading(ref book, sheetno, i, "C" + i.ToString(), "May, " + yr.ToString(), 3, 7);
            else if (mn == 6) print_Comapre_3B_2b_books_SET_GRIDHeading(ref book, sheetno, i, "C" + i.ToString(), "Jun, " + yr.ToString(), 3, 7);
            else if (mn == 7) print_Comapre_3B_2b_books_SET_GRIDHeading(ref book, sheetno, i, "C" + i.ToString(), "Jul, " + yr.ToString(), 3, 7);
            else if (mn == 8) print_Comapre_3B_2b_books_SET_GRIDHeading(ref book, sheetno, i, "C" + i.ToString(), "Aug, " + yr.ToString(), 3, 7);
            else if (mn == 9) print_Comapre_3B_2b_books_SET_GRIDHeading(ref book, sheetno, i, "C" + i.ToString(), "Sep, " + yr.ToString(), 3, 7);
            else if (mn == 10) print_Comapre_3B_2b_books_SET_GRIDHeading(ref book, sheetno, i, "C" + i.ToString(), "Oct, " + yr.ToString(), 3, 7);
            else if (mn == 11) print_Comapre_3B_2b_books_SET_GRIDHeading(ref book, sheetno, i, "C" + i.ToString(), "Nov, " + yr.ToString(), 3, 7);
            else if (mn == 12) print_Comapre_3B_2b_books_SET_GRIDHeading(ref book, sheetno, i, "C" + i.ToString(), "Dec, " + yr.ToString(), 3, 7);
            else if (mn == 1) print_Comapre_3B_2b_books_SET_GRIDHeading(ref book, sheetno, i, "C" + i.ToString(), "Jan, " + s2, 3, 7);
            else if (mn == 2) print_Comapre_3B_2b_books_SET_GRIDHeading(ref book, sheetno, i, "C" + i.ToString(), "Feb, " + s2, 3, 7);
            else if (mn == 3) print_Comapre_3B_2b_books_SET_GRIDHeading(ref book, sheetno, i, "C" + i.ToString(), "Mar, " + s2, 3, 7);

            // Row 4 holds the column captions. The "sno" and "Particular" cells each get all four
            // borders drawn one edge at a time.
            i++; xlCol = "A" + i.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[xlCol].Value = "sno";
            book.Worksheets[sheetno].Cells[xlCol].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[xlCol].Font.Bold = true;
            book.Worksheets[sheetno].Cells[i, 1, i, 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[i, 1, i, 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[i, 1, i, 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[i, 1, i, 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

            xlCol = "B" + i.ToString();
            book.Worksheets[sheetno].Cells[xlCol].Value = "Particular";
            book.Worksheets[sheetno].Cells[xlCol].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[xlCol].Font.Bold = true;
            book.Worksheets[sheetno].Cells[i, 2, i, 2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[i, 2, i, 2].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[i, 2, i, 2].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[i, 2, i, 2].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

            // The tax captions are paired by position with the columns: IGST in C, CGST in D, SGST
            // in E, CESS in F and TOTAL in G.
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref book, sheetno, i, "C~D~E~F~G", "IGST~CGST~SGST~CESS~TOTAL", 3, 7);

            string s = "";
            string s1 = "";

            // All rows of the table are written here, including those with an empty viewDtls that
            // get no detail sheet.
            foreach (DataRow dr in _ds.Tables[0].Rows)
            {
                i++;
                xlCol = "A" + i.ToString();
                s = dr["SrNo"].ToString();
                print_excelValueMultiplesheet(ref book, xlCol, s, 0, false, sheetno);
                xlCol = "B" + i.ToString();
                // P2's particular is replaced by a fixed sentence, the same text the detail sheet
                // uses for P2.
                if (dr["id"].ToString() == "P2") s = "ITC of current period showing in 2B but ineligible (Only sec 17(5) cases)";
                else s = dr["Particular"].ToString();
                print_excelValueMultiplesheet(ref book, xlCol, s, 0, false, sheetno);

                // Tax columns are looked up by name with a two-digit month suffix. For example, mn
                // = 4 reads IGST04, CGST04, SGST04, CESS04 and TOTAL04, and mn = 12 reads IGST12
                // and so on. The table must carry these columns for the chosen month.
                s1 = (mn < 10 ? "0" + mn.ToString() : mn.ToString());
                xlCol = "C" + i.ToString();
                s = dr["IGST" + s1].ToString();
                // Amounts are written with format flag 1, while sno and particular use 0.
                print_excelValueMultiplesheet(ref book, xlCol, s, 1, false, sheetno);

                xlCol = "D" + i.ToString();
                s = dr["CGST" + s1].ToString();
                print_excelValueMultiplesheet(ref book, xlCol, s, 1, false, sheetno);

                xlCol = "E" + i.ToString();
                s = dr["SGST" + s1].ToString();
                print_excelValueMultiplesheet(ref book, xlCol, s, 1, false, sheetno);

                xlCol = "F" + i.ToString();
                s = dr["CESS" + s1].ToString();
                print_excelValueMultiplesheet(ref book, xlCol, s, 1, false, sheetno);

                xlCol = "G" + i.ToString();
                s = dr["TOTAL" + s1].ToString();
                print_excelValueMultiplesheet(ref book, xlCol, s, 1, false, sheetno);
            }
        }
    }
    #endregion
}
