/*
 * Builds GSTR-9 annexure Excel sheets through the NativeExcel workbook API. For each layout, the
 * heading writers, the column-width setters and the row writers each pick their column set from
 * the set_id field, so they must be called with the same set_id value to stay aligned. A row
 * counter passed by reference tracks the current sheet row and is advanced by the callers and the
 * writers. Annexure rows and annual turnover figures are read through stored procedures keyed by
 * the year. One path saves a workbook to memory and returns it as Base64 text in the response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Data.SqlClient;
using System.Drawing;
using NativeExcel;
using GstReporting;
using System.Web.SessionState;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Returns the column count for the current set_id by splitting that layout's tilde-separated
    /// heading list, e.g. set_id 5 gives 4 and any unlisted value falls to the default list of 12.
    /// </summary>
    private int get_MaxColGstr9annex()
    {
        int ret_val=0;

        string sHead="";

        // Each list here matches the heading that set_TableHeading writes for the same set_id,
        // except set_id 7, whose list here has 10 entries against 9 there.
        if(set_id==99)
            sHead="SNO~HSN Code~Description~UQC~Total Quantity~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS";
        else  if (set_id == 0)
            sHead = "SNO~Period~Invoice No~Invoice Date~Note Type~Note No~Note Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS~Invoice Type";
        else if (set_id == 3)
            sHead = "SNO~Period~GSTIN~Invoice No~Invoice Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS~Invoice Type";
        else if (set_id == 4)
            sHead = "SNO~Period~GSTIN~Invoice No~Invoice Date~Note Type~Note No~Note Date~Taxable Value~IGST~CGST~SGST~CESS~POS~Invoice Type";
        else if (set_id == 5)
            sHead = "SNO~Period~Taxable Value~Invoice Type";
        else if (set_id == 6)
            sHead = "SNO~Period~Invoice No~Invoice Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS~Invoice Type";
        else if (set_id == 7)
            sHead = "SNO~Period~Description~Taxpayble~PayCash~PayCash~IGST~CGST~SGST~CESS";
        else if (set_id == 8)
            sHead = "SNO~Period~Invoice No~Invoice Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS~Invoice Type";
        else if (set_id == 9)
            sHead = "SNO~Period~GSTIN~Invoice No~Invoice Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS";
        else if (set_id == 10)
            sHead = "SNO~Period~GSTIN~Party Name~Invoice No~Invoice Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS~Invoice Type";
       
        else  sHead = "SNO~Period~GSTIN~Invoice No~Invoice Date~Taxable Value~IGST~CGST~SGST~CESS~POS~Invoice Type";


        // Splitting on '~' keeps empty fields, so the count equals the number of separators plus
        // one.
        string[] sarr=sHead.Split(new char[] { '~' });
        ret_val = sarr.Length;

        return ret_val;
    }

    /// <summary>
    /// Writes one sheet row per DataRow for set_id 0, 1 or 2, keeps running totals of the amounts,
    /// and after the loop appends a Total row; any other set_id writes nothing.
    /// </summary>
    private void set_TableData_4x(ref IWorkbook book, ref int rrr, int sheetno, DataRow[] _dr, int AssYear)
    {
        clspcommon cls = new clspcommon();
       
       
        string MonthName = "";
        int i = 0;
        decimal rt1 = 0;
        decimal iamt = 0; decimal camt = 0; decimal samt = 0; decimal cessamt = 0;
        decimal txval2 = 0;
   
        string sYearOfMonth = "";
        string binvNo = "";
        // Every value that follows is read again per row; MonthName is only reassigned when Period
        // is non-blank, so a blank Period reuses the previous row's month label, or an empty
        // string on the first row.
        for (i = 0; i < _dr.Length; i++)
        {
            // Serial number starting at 1, prefixed with an apostrophe, the Excel marker for text
            // entry.
            binvNo = "'" + Convert.ToString(i + 1);

            sYearOfMonth = AssYear.ToString();

           
            if (_dr[i]["Period"].ToString().Trim() != "")
            {
                // Periods below 4 are labelled with the following year, so Period 3 with AssYear Y
                // gives Y+1 and Period 4 gives Y; Convert.ToInt16 throws on a non-numeric Period.
                if (Convert.ToInt16(_dr[i]["Period"].ToString()) < 4)
                    sYearOfMonth = Convert.ToString(AssYear + 1);

                // Period 24 is also labelled with the following year.
                if (Convert.ToInt16(_dr[i]["Period"].ToString()) == 24)
                    sYearOfMonth = Convert.ToString(AssYear + 1);


                MonthName = getmontName_short(Convert.ToInt16(_dr[i]["Period"].ToString())) + "-" + sYearOfMonth;
            }
            // The tax rate is the sum of the three component rates, e.g. irt 0, crt 9, srt 9 gives
            // 18.
            rt1 = GstPrintReport.CDec(_dr[i]["irt"].ToString()) + GstPrintReport.CDec(_dr[i]["crt"].ToString()) + GstPrintReport.CDec(_dr[i]["srt"].ToString());

            // When all three component rates are zero, the TxRate column is used instead.
            if (rt1 == 0)
                rt1 = GstPrintReport.CDec(_dr[i]["TxRate"].ToString());

            if (set_id == 0)
            {
                // Eleven tilde-separated fields, matched one for one by the type string in which N
                // and S tag each column; the counter is advanced only after the write.
                set_TableData2(ref book, ref rrr, sheetno, binvNo + "~" + MonthName.ToString() + "~" + _dr[i]["ctin"].ToString() + "~" + _dr[i]["pos"].ToString() + "~" + cls.FormatAmount(_dr[i]["TxVal"].ToString(), true,"") + "~" + cls.FormatAmount(rt1.ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["cessamt"].ToString(), true, "") + "~" + _dr[i]["invtype"].ToString(), "N~S~S~S~N~N~N~N~N~N~S", false);
                txval2 = txval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
                iamt = iamt + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                camt = camt + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                samt = samt + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                cessamt = cessamt + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());

                rrr = rrr + 1;
            }
            else if (set_id == 1)
            {
                // Same as set_id 0, but the third field comes from the pan column instead of ctin.
                set_TableData2(ref book, ref rrr, sheetno, binvNo + "~" + MonthName.ToString() + "~" + _dr[i]["pan"].ToString() + "~" + _dr[i]["pos"].ToString() + "~" + cls.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + cls.FormatAmount(rt1.ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["cessamt"].ToString(), true, "") + "~" + _dr[i]["invtype"].ToString(), "N~S~S~S~N~N~N~N~N~N~S", false);
                txval2 = txval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
                iamt = iamt + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                camt = camt + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                samt = samt + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                cessamt = cessamt + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());

                rrr = rrr + 1;
            }
           
            else if (set_id == 2)
            {

                // Six fields with no IGST or cess, so only the taxable value, CGST and SGST totals
                // are accumulated.
                set_TableData2(ref book, ref rrr, sheetno, binvNo + "~" + MonthName.ToString() + "~" +  cls.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + cls.FormatAmount(rt1.ToString(), true, "") +  "~" + cls.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "N~S~N~N~N~N", false);
                txval2 = txval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
                camt = camt + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                samt = samt + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                rrr = rrr + 1;
            }
        }
        // The Total row leaves blank fields where the rate and text columns sit, so its 11 fields
        // line up with the data rows; the counter is not advanced after this row.
        if ((set_id == 0 || set_id == 1))
            set_TableData2(ref book, ref rrr, sheetno, "~Total~~~" + cls.FormatAmount(txval2.ToString(), true, "") + "~~" + cls.FormatAmount(iamt.ToString(), true, "") + "~" + cls.FormatAmount(camt.ToString(), true, "") + "~" + cls.FormatAmount(samt.ToString(), true, "") + "~" + cls.FormatAmount(cessamt.ToString(), true, "") + "~", "N~S~S~S~N~N~N~N~N~N~S", false);

        else if (set_id == 2)
            set_TableData2(ref book, ref rrr, sheetno, "~Total~" + cls.FormatAmount(txval2.ToString(), true, "") + "~~" + cls.FormatAmount(camt.ToString(), true, "") + "~" + cls.FormatAmount(samt.ToString(), true, ""), "N~S~N~N~N~N", false);


    }
    /// <summary>
    /// Writes one row per DataRow for set_id 0 to 3, using Txrate directly with no period column
    /// and no totals; other set_id values write nothing.
    /// </summary>
    private void set_TableData_4x_1(ref IWorkbook book, ref int rrr, int sheetno, DataRow[] _dr, int AssYear)
    {
        clspcommon cls = new clspcommon();
        int i = 0;

        string ss1 = "";

        for (i = 0; i < _dr.Length; i++)
        {
            ss1 = "'" + Convert.ToString(i + 1);

            if (set_id == 0)
            {
                // Nine fields that follow the set_id 0 heading of set_TableHeading_4x_1: GSTIN,
                // POS, rate, value and four tax amounts.
                set_TableData2(ref book, ref rrr, sheetno, ss1 + "~" + _dr[i]["ctin"].ToString() + "~" + _dr[i]["pos"].ToString() + "~" + cls.FormatAmount(_dr[i]["Txrate"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "N~S~S~N~N~N~N~N~N", false);

                rrr = rrr + 1;
            }
            else if (set_id == 1)
            {
                // Ten fields, with the reverse charge flag and PAN placed before POS.
                set_TableData2(ref book, ref rrr, sheetno, ss1 + "~" + _dr[i]["rchrg"].ToString() + "~" + _dr[i]["pan"].ToString() + "~" + _dr[i]["pos"].ToString() + "~" + cls.FormatAmount(_dr[i]["Txrate"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "N~S~S~S~N~N~N~N~N~N", false);

                rrr = rrr + 1;
            }
           
            else if (set_id == 2)
            {
                // Five fields with IGST as the only tax amount.
                set_TableData2(ref book, ref rrr, sheetno, ss1 + "~" + _dr[i]["pos"].ToString() + "~" + cls.FormatAmount(_dr[i]["Txrate"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "N~S~N~N~N", false);
                rrr = rrr + 1;

            }
            else if (set_id == 3)
            {
                // Seven fields, none of them text, so the type string is all N.
                set_TableData2(ref book, ref rrr, sheetno, ss1 + "~" + cls.FormatAmount(_dr[i]["Txrate"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" + cls.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "N~N~N~N~N~N~N", false);

                rrr = rrr + 1;
            }
        }
    }

    /// <summary>
    /// Same as set_TableHeading2, but also sets each column's width from the matching entry of
    /// colWid.
    /// </summary>
    private void set_TableHeading2WithColumnWidth(ref IWorkbook book, ref int rrr, int sheetno, string sHead, bool issplit, string colWid)
    {
        string sval = "";
        string sCell = "";
        string[] sarr = sHead.Split(new char[] { '~' });
        // colWid needs at least as many entries as sHead, and each must parse as a double, or the
        // loop throws.
        string[] colWidarr = colWid.Split(new char[] { '~' });

        int i = 0;


        for (i = 0; i < sarr.Length; i++)
        {
            // Column letter from the 1-based index plus the current row, e.g. index 0 on row 3
            // gives the first column's letter followed by 3.
            sCell = Return_excelcol(i + 1) + rrr.ToString();
            sval = sarr[i].ToString();
            book.Worksheets[sheetno].Cells[sCell].ColumnWidth = Convert.ToDouble(colWidarr[i]);
            print_excelValueMultiplesheet(ref book, sCell, sval, 0, true, sheetno);
        }
        // The formatting range spans exactly the heading columns on the row just written.
        int icell = sarr.Length;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, icell].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, icell].Interior.Color = ColHeadingGrid;

        book.Worksheets[sheetno].Cells[rrr, 1, rrr, icell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, icell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, icell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, icell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        // Freezing at the heading row keeps it visible while the data scrolls.
        if (issplit)
        {
            book.Worksheets[sheetno].SplitRow = rrr;
            book.Worksheets[sheetno].FreezePanes = true;
        }
    }
    /// <summary>
    /// Writes a tilde-separated heading list across row rrr starting at column 1, then wraps the
    /// text, fills the row with ColHeadingGrid and draws the four outer edges of the range; it does
    /// not advance rrr.
    /// </summary>
    private void set_TableHeading2(ref IWorkbook book, ref int rrr, int sheetno, string sHead, bool issplit)
    {
        string sval = "";
        string sCell = "";
        string[] sarr = sHead.Split(new char[] { '~' });

        int i = 0;


        for (i = 0; i < sarr.Length; i++)
        {
            sCell = Return_excelcol(i + 1) + rrr.ToString();
            sval = sarr[i].ToString();
            print_excelValueMultiplesheet(ref book, sCell, sval, 0, true, sheetno);
        }
        // The count comes from the split list, so the formatting covers every heading even when
        // some are empty.
        int icell = sarr.Length;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, icell].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, icell].Interior.Color = ColHeadingGrid;

        book.Worksheets[sheetno].Cells[rrr, 1, rrr, icell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, icell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, icell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, icell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        // With issplit the panes are frozen at this row.
        if (issplit)
        {
            book.Worksheets[sheetno].SplitRow = rrr;
            book.Worksheets[sheetno].FreezePanes = true;
        }
    }
    /// <summary>
    /// Advances the row counter by one before writing, leaving one row between the previous content
    /// and the heading; each list matches a row layout in set_TableData_4x.
    /// </summary>
    private void set_TableHeading_4x(ref IWorkbook book, ref int rrr, int sheetno)
    {
        rrr = rrr + 1;
        if (set_id == 0)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "sno~Period~GSTIN~POS~Taxable value~Rate of tax~IGST~CGST~SGST~CESS~Invoice Type", true);
        }
        else if (set_id == 1)
        {

            set_TableHeading2(ref book, ref rrr, sheetno, "sno~Period~PAN~POS~Taxable value~Rate of tax~IGST~CGST~SGST~CESS~Invoice Type", true);
        }
  
        else if (set_id == 2)
        {

            set_TableHeading2(ref book, ref rrr, sheetno, "sno~Period~Taxable value~Rate of tax~CGST~SGST", true);
        }

    }
    /// <summary>
    /// Heading lists that match, field for field, the row layouts of set_TableData_4x_1 for set_id
    /// 0 to 3.
    /// </summary>
    private void set_TableHeading_4x_1(ref IWorkbook book, ref int rrr, int sheetno)
    {
        rrr = rrr + 1;
        if (set_id == 0)
        {
            set_TableHeading2(ref book, ref rrr, sheetno,"sno~GSTIN~POS~Rate of tax~Taxable value~IGST~CGST~SGST~CESS", true);
        }
        else if (set_id == 1)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "sno~Rev.chrg~PAN~POS~Rate of tax~Taxable value~IGST~CGST~SGST~CESS", true);
        }
        else if (set_id == 2)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "sno~POS~Rate of tax~Taxable value~IGST", true);
        }
        else if (set_id == 3)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "sno~Rate of tax~Taxable value~IGST~CGST~SGST~CESS", true);
        }

    }
    /// <summary>
    /// Headings for the three 9A layouts; any set_id other than 0, 1 or 2 writes no heading but the
    /// counter has still been advanced.
    /// </summary>
    private void set_TableHeading_9A(ref IWorkbook book, ref int rrr, int sheetno)
    {
        rrr = rrr + 1;
        if (set_id == 0)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "sno~Period~Turnover~Rate of tax~IGST~CGST~SGST~CESS~POS", true);
        }
        
        else if (set_id == 1)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "sno~Period~Invoice No~Invoice Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS", true);

           
        }

        else if (set_id == 2)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "sno~Period~Efor~IGST~CGST~SGST~CESS~Interest~Fees", true);
        }

    }

    /// <summary>
    /// Main annexure heading chosen by set_id; unlisted values, including 1 and 2, fall to the
    /// final default list.
    /// </summary>
    private void set_TableHeading(ref IWorkbook book, ref int rrr, int sheetno)
    {
        rrr = rrr + 1;
        if (set_id == 99)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "SNO~HSN Code~Description~UQC~Total Quantity~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS", true);
        }
        else if (set_id == 0)
        { 
            set_TableHeading2(ref book, ref rrr, sheetno, "SNO~Period~GSTIN~Invoice No~Invoice Date~Note Type~Note No~Note Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS~Invoice Type", true);
        }
        else if (set_id == 3)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "SNO~Period~GSTIN~Invoice No~Invoice Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS~Invoice Type", true);
        }
        else if (set_id == 4)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "SNO~Period~GSTIN~Invoice No~Invoice Date~Note Type~Note No~Note Date~Taxable Value~IGST~CGST~SGST~CESS~POS~Invoice Type", true);
        }
        else if (set_id == 5)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "SNO~Period~Taxable Value~Invoice Type", true);
        }
        else if (set_id == 6)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "SNO~Period~Invoice No~Invoice Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS~Invoice Type", true);


        }
        else if (set_id == 7)
        {

            // This list has 9 entries, while get_MaxColGstr9annex counts 10 for the same set_id.
            set_TableHeading2(ref book, ref rrr, sheetno, "SNO~Period~Description~Taxpayble~PayCash~IGST~CGST~SGST~CESS", true);
          
        }
        else if (set_id == 8)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "SNO~Period~Invoice No~Invoice Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS~Invoice Type", true);
        }
        else if (set_id == 9)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "SNO~Period~GSTIN~Invoice No~Invoice Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS", true);
        }
        else if (set_id == 10)
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "SNO~Period~GSTIN~Party Name~Invoice No~Invoice Date~Taxable Value~Rate of tax~IGST~CGST~SGST~CESS~POS~Invoice Type", true);
        }
        else
        {
            set_TableHeading2(ref book, ref rrr, sheetno, "SNO~Period~GSTIN~Invoice No~Invoice Date~Taxable Value~IGST~CGST~SGST~CESS~POS~Invoice Type", true);
        }
    }

    /// <summary>
    /// Sets the column widths for the main annexure layout from a tilde-separated list chosen by
    /// set_id, with one entry per heading column in most layouts.
    /// </summary>
    private void set_DefineColWidthGSTR9ANNEX(ref IWorkbook book, int sheetno)
    {
        // Initial list, always replaced by one of the branches below, since the chain ends in an
        // unconditional else.
        string s1 = "7~10~7~9~10~9~10~16~6~12~12~12~12~30~10";
        if(set_id==99)
            s1 = "7~10~12~6~12~17~12~12~12~12~12";
        else if (set_id == 0)
            s1 = "7~10~18~7~9~10~9~10~16~6~12~12~12~12~30~10";
        else if (set_id == 3)
            s1 = "7~12~12~12~12~12~12~12~12~12~12~12~12";
        else if (set_id == 4)
            s1 = "7~12~12~12~12~12~12~12~12~12~12~12~12~12~12";
        else if (set_id == 5)
            s1 = "7~12~20~12";
        else if (set_id == 6)
            s1 = "7~12~12~12~12~12~12~12~12~12~12~12";
        else if (set_id == 7)
            s1 = "7~15~15~15~15~15~15~15~15";
        else if (set_id == 8)
            s1 = "7~12~12~12~12~12~12~12~12~12~12~12";
       
        else if (set_id == 9)
            s1 = "7~12~12~12~12~12~12~12~12~12~12~12";

        else
            if (set_id == 10)
                s1 = "7~12~20~40~15~15~15~15~15~15~15~15~15~15";
        else
            s1 = "7~12~20~15~15~15~15~15~15~15~15~15";
        // Widths are applied through the row-1 cell of each column, which sets the width of the
        // whole column.
        string[] s2;
        s2 = s1.Split(new char[] { '~' });
        int icol = 0;
        for (icol = 0; icol < s2.Length; icol++)
        {
            book.Worksheets[sheetno].Cells[Return_excelcol(icol + 1) + "1"].ColumnWidth = Convert.ToDouble(s2[icol].ToString());
        }

    }
    /// <summary>
    /// Column widths for the 9A layouts; set_id values other than 0, 1 or 2 keep the initial
    /// 8-entry list.
    /// </summary>
    private void set_DefineColWidthGSTR9ANNEX_9A(ref IWorkbook book, int sheetno)
    {
        string s1 = "7~10~7~9~10~9~10~16";

        if (set_id == 0)
            s1 = "7~10~10~10~10~10~10~10~10";
        else if (set_id == 1)
            s1 = "7~10~10~10~10~10~10~10~10~10~10";
        else if (set_id == 2)
            s1 = "7~10~10~10~10~10~10~10~10";
        
        string[] s2;
        s2 = s1.Split(new char[] { '~' });
        int icol = 0;
        for (icol = 0; icol < s2.Length; icol++)
        {
            book.Worksheets[sheetno].Cells[Return_excelcol(icol + 1) + "1"].ColumnWidth = Convert.ToDouble(s2[icol].ToString());
        }

    }

    /// <summary>
    /// Column widths for the 4x layouts; set_id 0 and 1 use the same 11 widths as the initial list.
    /// </summary>
    private void set_DefineColWidthGSTR9ANNEX_4x(ref IWorkbook book, int sheetno)
    {
        string s1 = "7~12~20~20~10~10~10~10~10~10~10";
        if (set_id == 0)
            s1 = "7~12~20~20~10~10~10~10~10~10~10";
        else if (set_id == 1)
            s1 = "7~12~20~20~10~10~10~10~10~10~10";

        else if (set_id == 2)
            s1 = "7~10~10~10~10~10";
        
        string[] s2;
        s2 = s1.Split(new char[] { '~' });
        int icol = 0;
        for (icol = 0; icol < s2.Length; icol++)
        {
            book.Worksheets[sheetno].Cells[Return_excelcol(icol + 1) + "1"].ColumnWidth = Convert.ToDouble(s2[icol].ToString());
        }

    }
    /// <summary>
    /// Column widths for the 4x_1 layouts; set_id 0 and any unlisted value use the initial 9-entry
    /// list.
    /// </summary>
    private void set_DefineColWidthGSTR9ANNEX_4x_1(ref IWorkbook book, int sheetno)
    {
        string s1 = "7~20~20~10~10~10~10~10~10";

        if (set_id == 1)
            s1 = "7~20~12~20~10~10~10~10~10~10";
        else if (set_id == 2)
            s1 = "7~20~12~10~10";
        else if(set_id==3)
            s1 = "7~12~12~10~10~10~10";
        string[] s2;
        s2 = s1.Split(new char[] { '~' });
        int icol = 0;
        for (icol = 0; icol < s2.Length; icol++)
        {
            book.Worksheets[sheetno].Cells[Return_excelcol(icol + 1) + "1"].ColumnWidth = Convert.ToDouble(s2[icol].ToString());
        }

    }

    /// <summary>
    /// Runs usp_Gst_GSTR9 with query type 4 for the given code and year and renames its first
    /// result table to annexure.
    /// </summary>
    private DataSet LoadAnnexureGSTR9(string codeno, string Year)
    {
        EvraNia.CommFunctions.dataConnSQL objConn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(Year));
        // Four of the parameters come from the query string; a missing key makes
        // Request.QueryString return null, so ToString throws here.
        DataSet ds = objConn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@mst_id~@RowSrNo~@rInfo~@FormType", new object[] { 4, codeno, Request.QueryString["mst_id"].ToString(), Request.QueryString["RowSrNo"].ToString(), Request.QueryString["rInfo"].ToString(), Request.QueryString["FormType"].ToString() });
        ds.Tables[0].TableName = "annexure";
        return ds;
    }

    /// <summary>
    /// Adds a worksheet, names the sheet at sheetno, and writes a two-line title: the client name
    /// with its GSTIN in brackets in row 1 and a fixed reconciliation caption in row 2.
    /// </summary>
    private void print_compareEWAybillOutWord(ref IWorkbook book, int sheetno, string sheetname)
    {
        int rrr = 1;
        book.Worksheets.Add();
        book.Worksheets[sheetno].Name = sheetname;

        string sPeriodFrom = queryParams["periodfrom"].ToString();
        string sPeriodTo = queryParams["periodto"].ToString();

        EvraNia.Coffice objOffice = new EvraNia.Coffice();
        // Client row looked up by sCodeNo; its Name and GSTIN columns form the title text.
        DataRow drClient = objOffice.GetClientDetailDro("Name", sCodeNo, 0);
        string sName = drClient["Name"].ToString();
        string sGstin = drClient["GSTIN"].ToString();

        string sTitle = sName + " (" + sGstin + ")";
        string sCell = "A" + rrr.ToString();
        // Arial 10 is applied to every cell of the sheet before any value is written.
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[sCell].Value = sTitle;
        book.Worksheets[sheetno].Cells[sCell].Font.Bold = true;
        // The title cells span columns A to J, so each line is merged across ten columns.
        book.Worksheets[sheetno].Range[1, 1, 1, 10].Merge();

        rrr = rrr + 1;
        sCell = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[sCell].Value = "Reconciliation of GSTR with E way Details Month : All";
        book.Worksheets[sheetno].Cells[sCell].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
    }

    /// <summary>
    /// Creates a workbook, fills the sheet at index 1 and sends it back as Base64 text instead of a
    /// binary download.
    /// </summary>
    private void print_compareEWAybill()
    {
        // int.Parse throws when the year parameter is missing or not numeric.
        int AssYear = int.Parse(queryParams["year"]);
        IWorkbook book = NativeExcel.Factory.CreateWorkbook();
        // Nothing is sent when the workbook factory returns null.
        if (book != null)
        {
            print_compareEWAybillOutWord(ref book, 1, "OutWord");

            Stream stream = new MemoryStream();
            // Saved in the Excel 97 binary format into memory and read back into a byte array of
            // the stream's length.
            book.SaveAs(stream, XlFileFormat.xlExcel97);
            byte[] bytes = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(bytes, 0, (int)stream.Length);
            stream.Close();

            // The same bytes go into the hidden field and into Session under ExcelExcel, with a
            // file name and a marker stored beside them.
            hdnExcelData.Value = Convert.ToBase64String(bytes);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = bytes;
            Response.Clear();
            // Only the Base64 text is written; Response.End stops the request, so nothing after
            // this runs.
            Response.Write(hdnExcelData.Value);
            Response.End();
        }
    }

    /// <summary>
    /// Reads one rate-wise annual turnover table for the client code, schedule and period from
    /// usp_gst_AnnualTurnOverViewRateWise, with the connection picked by the year parameter.
    /// </summary>
    private DataTable getAnnualTurnOverDataRateWise(string schedule, string period)
    {
        int AssYear = int.Parse(queryParams["year"]);
        DataTable dt = new DataTable();
        EvraNia.CommFunctions.dataConnSQL objConn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, AssYear);
        string sPeriod = "";
        string sQuarter = "";
        // A quarter value is passed as period "0" plus that quarter, e.g. "q2" gives @period "0"
        // and @quarter "q2"; anything else, e.g. "5", gives @period "5" and an empty quarter.
        if (period == "q1" || period == "q2" || period == "q3" || period == "q4")
        {
            sPeriod = "0";
            sQuarter = period;
        }
        else
        {
            sPeriod = period;
            sQuarter = "";
        }
        // Only the first result table is returned; database errors reach the caller.
        dt = objConn.FillDataset("usp_gst_AnnualTurnOverViewRateWise", "@action~@codeno~@period~@quarter~@schedule", new object[] { "data", sCodeNo, sPeriod, sQuarter, schedule }).Tables[0];
        return dt;
    }

    /// <summary>
    /// Same period and quarter mapping as getAnnualTurnOverDataRateWise, but calls the extended
    /// procedure with an extra filter and returns null on any exception.
    /// </summary>
    private DataTable getAnnualTurnOverDataRateWiseNew(string schedule, string period, string filter)
    {
        // This parse sits outside the try, so a bad year still throws to the caller.
        int AssYear = int.Parse(queryParams["year"]);
        DataTable dt = new DataTable();
        try
        {
            EvraNia.CommFunctions.dataConnSQL objConn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, AssYear);
            string sPeriod = "";
            string sQuarter = "";
            if (period == "q1" || period == "q2" || period == "q3" || period == "q4")
            {
                sPeriod = "0";
                sQuarter = period;
            }
            else
            {
                sPeriod = period;
                sQuarter = "";
            }
            dt = objConn.FillDataset("usp_gst_AnnualTurnOverViewRateWiseExtended", "@action~@codeno~@period~@quarter~@schedule~@filter", new object[] { "data", sCodeNo, sPeriod, sQuarter, schedule, filter }).Tables[0];
        }
        catch
        {
            // Any failure, connection or procedure, yields null instead of an empty table, so
            // callers must check for null before reading rows.
            dt = null;
        }
        return dt;
    }
}
