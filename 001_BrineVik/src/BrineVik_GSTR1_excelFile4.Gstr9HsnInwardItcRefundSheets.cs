/*
 * Fills four GSTR-9 worksheets of an already opened NativeExcel workbook from a DataSet, one
 * public method per worksheet: indexes 12, 9, 3 and 2 of book.Worksheets. Each method writes the
 * same header block from the first row of ds.Tables[0], a period string built from AssYear,
 * today's date and the class members gstr9filed, gstr9arndata and gstr9arn. It then shades that
 * block black on light yellow. The HSN sheet goes on to write its own bordered detail rows and a
 * totals row from ds.Tables[3]. The other three pass ds.Tables[1] to row helpers, one call per
 * fixed form row whose number is hard-coded.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using NativeExcel;


using ICSharpCode.SharpZipLib.Zip;
using GSTRJson;
using System.Web.Script.Serialization;
using Ionic.Zip;
using Microsoft.Practices.EnterpriseLibrary.Data;
using GstReporting;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Writes the HSN-wise detail sheet at worksheet 12: the header block, then one bordered row
    /// per row of ds.Tables[3] starting at row 9, then a bold totals row directly below the last
    /// detail row. Columns B to L carry HSNCode, DESC, uqc, totQuantity, txval, an empty G, txrate,
    /// iamt, camt, samt and CessAmt. The DataSet needs at least four tables and Tables[3] needs all
    /// of those columns, otherwise the indexers throw. Non-numeric text in a numeric column throws
    /// from the decimal conversion.
    /// </summary>
    public void print_GSTR9POINT18_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
        {
            // Scratch value shared by every numeric column of a detail row; each column sets it
            // before writing it to its cell.
            decimal dec = new decimal();

            // Index into book.Worksheets that this method writes; the sibling methods use 9, 3 and
            // 2, so each must match the template's sheet order.
            int worksheetnumber = 12;
            System.Data.DataTable dt = ds.Tables[0];
            System.Data.DataTable dt1 = ds.Tables[1];

            // Source of the detail rows; reading index 3 means the DataSet must contain at least
            // four tables for this indexer to succeed.
            System.Data.DataTable dtbill1 = ds.Tables[3];
            string GSTIN = "", Legalname = "", Tradename = ""; string gstr9period = "";
            GSTIN = ""; Legalname = "" ; Tradename = "";
            // Financial-year label derived from AssYear alone, for example AssYear 2019 gives
            // "2019-2020".
            gstr9period = AssYear.ToString() + "-" + System.Convert.ToString(AssYear+ 1);
            // With an empty Tables[0] the three identity cells are still written, as empty
            // strings, so the header never holds leftover text.
            if (dt.Rows.Count > 0)
            {
                // Only the first row is read; any further rows in Tables[0] are ignored, and a
                // missing column name throws.
                GSTIN = dt.Rows[0]["GSTIN"].ToString();
                Legalname = dt.Rows[0]["LegalNamePAN"].ToString();
                Tradename = dt.Rows[0]["TradeName"].ToString();
               
            }
            // Header cells use fixed A1 addresses that must match the template layout; this sheet
            // and the point-15 sheet put the trade name and ARN in column G, while the point-5 and
            // point-6 sheets use column H.
            string cell = "C4";
            book.Worksheets[worksheetnumber].Cells[cell].Value = GSTIN;
            cell = "E4";
            book.Worksheets[worksheetnumber].Cells[cell].Value = Legalname;
            cell = "G4";
            book.Worksheets[worksheetnumber].Cells[cell].Value = Tradename;
            cell = "C5";
            book.Worksheets[worksheetnumber].Cells[cell].Value = gstr9period;
           
            cell = "E6";
            // The report date is the server's current date formatted day/month/year, independent
            // of AssYear.
            book.Worksheets[worksheetnumber].Cells[cell].Value = System.DateTime.Today.ToString("dd/MM/yyyy");
            cell = "E5";
            // gstr9filed, gstr9arndata and gstr9arn are class members that must be set before this
            // method runs; the method only copies them into E5, C6 and G5.
            book.Worksheets[worksheetnumber].Cells[cell].Value =gstr9filed;
            cell = "C6";
            book.Worksheets[worksheetnumber].Cells[cell].Value = gstr9arndata;
            cell = "G5";
            book.Worksheets[worksheetnumber].Cells[cell].Value = gstr9arn;
            // Styles the whole header block in one range call; the last argument (12 here, 10 on
            // the point-15 sheet, 8 on the point-5 and point-6 sheets) sets how far right the
            // shading reaches.
            book.Worksheets[worksheetnumber].Range[3, 2, 6, 12].Font.Color = Color.Black;
            book.Worksheets[worksheetnumber].Range[3, 2, 6, 12].Interior.Color = Color.LightYellow;
            int i = 0; int n;

            n = 0;
            // Running totals for the totals row; quantity and rate get no total and are left blank
            // in that row.
            decimal total_txval = 0, total_igst = 0, total_cgst = 0, total_sgst=0,total_cess=0;
            GstReporting.clspcommon clspcommon = new GstReporting.clspcommon();
            // The loop increments LineNo1 before writing, so the first detail row lands on row 9;
            // with three source rows the details fill rows 9 to 11 and the totals row lands on 12.
            int LineNo1 = 8;
            for (i = 0; i < dtbill1.Rows.Count; i++)
            {
                n = n + 1;
                LineNo1 = LineNo1 + 1;
                cell = "B" + LineNo1.ToString();
                // HSNCode is written as a string, not as a number, whatever type the column has in
                // the table.
                book.Worksheets[worksheetnumber].Cells[cell].Value = dtbill1.Rows[i]["HSNCode"].ToString();
                // Every written cell, blank or not, gets all four edges set to a continuous line,
                // so the detail rows and the totals row form one closed grid.
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle= XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle= XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle= XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle= XlLineStyle.xlContinuous;

                cell = "C" + LineNo1.ToString();
                // Description and unit columns are copied as text with no trimming or blank check.
                book.Worksheets[worksheetnumber].Cells[cell].Value = dtbill1.Rows[i]["DESC"].ToString();
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle= XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle= XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle= XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle= XlLineStyle.xlContinuous;
                
                cell = "D" + LineNo1.ToString();
                book.Worksheets[worksheetnumber].Cells[cell].Value = dtbill1.Rows[i]["uqc"].ToString();
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle= XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle= XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle= XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                cell = "E" + LineNo1.ToString();
                // A blank quantity becomes 0; otherwise ".0000" is stripped before parsing, so
                // "12.0000" becomes "12" and parses as 12, while "12.5000" has no ".0000" in it
                // and parses as 12.5.
                if (dtbill1.Rows[i]["totQuantity"].ToString().Trim() != "")
                    dec = decimal.Parse(dtbill1.Rows[i]["totQuantity"].ToString().Trim().Replace(".0000", ""));
                else
                    dec = 0;
                // Quantity is written as a decimal value rather than text, so the cell is numeric
                // in the sheet.
                book.Worksheets[worksheetnumber].Cells[cell].Value = dec;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                cell = "F" + LineNo1.ToString();
                // dec is reset to 0 before each guarded column; without the reset a blank txval
                // would write the quantity left over from column E.
                dec = 0;
                if (dtbill1.Rows[i]["txval"].ToString().Trim() != "")
                    dec = System.Convert.ToDecimal(dtbill1.Rows[i]["txval"].ToString());
                book.Worksheets[worksheetnumber].Cells[cell].Value = dec;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                cell = "G" + LineNo1.ToString();
                // Column G is written as an empty string on every detail row but is still bordered
                // to keep the grid continuous.
                book.Worksheets[worksheetnumber].Cells[cell].Value = "";
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                
                cell = "H" + LineNo1.ToString();

                dec = 0;
                // Same blank-to-zero pattern for the rate; Convert.ToDecimal parses with the
                // current culture, so decimal separators in the data must match the server
                // culture.
                if (dtbill1.Rows[i]["txrate"].ToString().Trim() != "")
                    dec = System.Convert.ToDecimal(dtbill1.Rows[i]["txrate"].ToString());
                book.Worksheets[worksheetnumber].Cells[cell].Value = dec;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                cell = "I" + LineNo1.ToString();
                dec = 0;
                if (dtbill1.Rows[i]["iamt"].ToString().Trim() != "")
                    dec = System.Convert.ToDecimal(dtbill1.Rows[i]["iamt"].ToString());
                book.Worksheets[worksheetnumber].Cells[cell].Value = dec;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                cell = "J" + LineNo1.ToString();
                dec = 0;
                if (dtbill1.Rows[i]["camt"].ToString().Trim() != "")
                    dec = System.Convert.ToDecimal(dtbill1.Rows[i]["camt"].ToString());
                book.Worksheets[worksheetnumber].Cells[cell].Value = dec;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                cell = "K" + LineNo1.ToString();
                dec = 0;
                if (dtbill1.Rows[i]["samt"].ToString().Trim() != "")
                    dec = System.Convert.ToDecimal(dtbill1.Rows[i]["samt"].ToString());
                book.Worksheets[worksheetnumber].Cells[cell].Value = dec;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                cell = "L" + LineNo1.ToString();
                dec = 0;
                if (dtbill1.Rows[i]["CessAmt"].ToString().Trim() != "")
                    dec = System.Convert.ToDecimal(dtbill1.Rows[i]["CessAmt"].ToString());
                book.Worksheets[worksheetnumber].Cells[cell].Value = dec;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                // Totals are built from the raw column text through CDec rather than from the dec
                // values written above, so how blanks and formats count toward the totals depends
                // on CDec, not on the guards in this loop.
                total_txval = total_txval + CDec(dtbill1.Rows[i]["txval"].ToString());
                total_cgst = total_cgst + CDec(dtbill1.Rows[i]["camt"].ToString());
                total_sgst = total_sgst + CDec(dtbill1.Rows[i]["samt"].ToString());
                total_igst = total_igst + CDec(dtbill1.Rows[i]["iamt"].ToString());
                total_cess = total_cess + CDec(dtbill1.Rows[i]["CessAmt"].ToString());

            }
            // The totals row sits one below the last detail row; with no detail rows it is row 9
            // and every total is 0.
            LineNo1 = LineNo1 + 1;

            cell = "B" + LineNo1.ToString();
            book.Worksheets[worksheetnumber].Cells[cell].Value = "";
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            cell = "C" + LineNo1.ToString();
            // Only the "Total" label and the five amount cells are bold; the blank cells in this
            // row are written and bordered so the grid stays closed.
            book.Worksheets[worksheetnumber].Cells[cell].Value = "Total";
            book.Worksheets[worksheetnumber].Cells[cell].Font.Bold = true;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            cell = "D" + LineNo1.ToString();
            book.Worksheets[worksheetnumber].Cells[cell].Value = "";
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            
            cell = "E" + LineNo1.ToString();
            book.Worksheets[worksheetnumber].Cells[cell].Value = "";
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            cell = "f" + LineNo1.ToString();
            // The taxable-value total goes under the txval column of the detail rows.
            book.Worksheets[worksheetnumber].Cells[cell].Value = total_txval;
            book.Worksheets[worksheetnumber].Cells[cell].Font.Bold = true;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
           
            cell = "G" + LineNo1.ToString();
            book.Worksheets[worksheetnumber].Cells[cell].Value = "";
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            // The rate column stays blank in the totals row because rates are not summed.
            cell = "H" + LineNo1.ToString();
            book.Worksheets[worksheetnumber].Cells[cell].Value = "";
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
          
            cell = "I" + LineNo1.ToString();
            // IGST, CGST, SGST and cess totals go in I, J, K and L, the same columns as their
            // detail values.
            book.Worksheets[worksheetnumber].Cells[cell].Value = total_igst;
            book.Worksheets[worksheetnumber].Cells[cell].Font.Bold = true;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
  
            cell = "J" + LineNo1.ToString();
            book.Worksheets[worksheetnumber].Cells[cell].Value = total_cgst;

            book.Worksheets[worksheetnumber].Cells[cell].Font.Bold = true;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            cell = "K" + LineNo1.ToString();
            book.Worksheets[worksheetnumber].Cells[cell].Value = total_sgst;
            book.Worksheets[worksheetnumber].Cells[cell].Font.Bold = true;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            cell = "L" + LineNo1.ToString();
            book.Worksheets[worksheetnumber].Cells[cell].Value = total_cess;
            book.Worksheets[worksheetnumber].Cells[cell].Font.Bold = true;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[worksheetnumber].Cells[cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

       }
    /// <summary>
    /// Writes the point-15 sheet at worksheet 9: the header block, then rows 10 to 16, each filled
    /// by one print_GSTR9_Point15New call with ds.Tables[1] as source. Each call passes the target
    /// row, the sheet index, the table, a row key from 15A to 15G, the letter for the form item and
    /// its caption. Tables[2] and Tables[3] are read into locals, so the DataSet must hold at least
    /// four tables.
    /// </summary>
    public void print_GSTR9POINT15_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
        {
           int worksheetnumber = 9;

            System.Data.DataTable dt = ds.Tables[0];
            System.Data.DataTable dt1 = ds.Tables[1];
            System.Data.DataTable dt2 = ds.Tables[2];
            System.Data.DataTable dt3 = ds.Tables[3];

            string GSTIN = "", Legalname = "", Tradename = ""; string gstr9period = "";
            GSTIN = ""; Legalname = "" ; Tradename = "";
            // Same period label as the other sheets, for example AssYear 2020 gives "2020-2021".
            gstr9period = AssYear.ToString() + "-" + System.Convert.ToString(AssYear+ 1);
            if (dt.Rows.Count > 0)
            {
                GSTIN = dt.Rows[0]["GSTIN"].ToString();
                Legalname = dt.Rows[0]["LegalNamePAN"].ToString();
                Tradename = dt.Rows[0]["TradeName"].ToString();
               
            }
            string cell = "C4";
            book.Worksheets[worksheetnumber].Cells[cell].Value = GSTIN;
            cell = "E4";
            book.Worksheets[worksheetnumber].Cells[cell].Value = Legalname;
            cell = "G4";
            book.Worksheets[worksheetnumber].Cells[cell].Value = Tradename;
            cell = "C5";
            book.Worksheets[worksheetnumber].Cells[cell].Value = gstr9period;
           
            cell = "E6";
            book.Worksheets[worksheetnumber].Cells[cell].Value = System.DateTime.Today.ToString("dd/MM/yyyy");
            cell = "E5";
            book.Worksheets[worksheetnumber].Cells[cell].Value =gstr9filed;
            cell = "C6";
            book.Worksheets[worksheetnumber].Cells[cell].Value = gstr9arndata;
            cell = "G5";
            book.Worksheets[worksheetnumber].Cells[cell].Value = gstr9arn;
            // Header shading uses 10 as its last range argument on this sheet.
            book.Worksheets[worksheetnumber].Range[3, 2, 6, 10].Font.Color = Color.Black;
            book.Worksheets[worksheetnumber].Range[3, 2, 6, 10].Interior.Color = Color.LightYellow;

            // Row numbers are literal and consecutive, so adding an item means renumbering every
            // later call to keep it aligned with the template rows; key and letter travel
            // together, such as "15A" with "A".
            print_GSTR9_Point15New(ref book, 10, worksheetnumber, dt1, "15A", "A", "Total Refund claimed");
            print_GSTR9_Point15New(ref book, 11, worksheetnumber, dt1, "15B", "B", "Total Refund sanctioned");
            print_GSTR9_Point15New(ref book, 12, worksheetnumber, dt1, "15C", "C", "Total Refund Rejected");
            print_GSTR9_Point15New(ref book, 13, worksheetnumber, dt1, "15D", "D", "Total Refund Pending");
            print_GSTR9_Point15New(ref book, 14, worksheetnumber, dt1, "15E", "E", "Total demand of taxes");
            print_GSTR9_Point15New(ref book, 15, worksheetnumber, dt1, "15F", "F", "Total taxes paid in respect of E above");
            print_GSTR9_Point15New(ref book, 16, worksheetnumber, dt1, "15G", "G", "Total demands pending out of E above");
          
        }
    /// <summary>
    /// Writes the point-6 input-tax-credit sheet at worksheet 3: the header block, then rows 10 to
    /// 31 through print_GSTR9_Point678New with ds.Tables[1]. Single-line items pass an empty
    /// sub-caption, the item letter, the full caption and 0 in the second-to-last argument. The
    /// grouped items B, C, D and E pass the sub-row caption, the group letter held in cell2, the
    /// group heading held in subhead and 1. The final argument is 6 on every call.
    /// </summary>
    public void print_GSTR9POINT6_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
        {
            int worksheetnumber = 3;

            System.Data.DataTable dt = ds.Tables[0];
            System.Data.DataTable dt1 = ds.Tables[1];
            System.Data.DataTable dt2 = ds.Tables[2];
            System.Data.DataTable dt3 = ds.Tables[3];

            string GSTIN = "", Legalname = "", Tradename = ""; string gstr9period = "";
            GSTIN = ""; Legalname = "" ; Tradename = "";
            gstr9period = AssYear.ToString() + "-" + System.Convert.ToString(AssYear+ 1);
            if (dt.Rows.Count > 0)
            {
                GSTIN = dt.Rows[0]["GSTIN"].ToString();
                Legalname = dt.Rows[0]["LegalNamePAN"].ToString();
                Tradename = dt.Rows[0]["TradeName"].ToString();
               
            }
            string cell = "C4";
            book.Worksheets[worksheetnumber].Cells[cell].Value = GSTIN;
            cell = "E4";
            book.Worksheets[worksheetnumber].Cells[cell].Value = Legalname;
            // Trade name and ARN go to column H on this sheet, not G.
            cell = "H4";
            book.Worksheets[worksheetnumber].Cells[cell].Value = Tradename;
            cell = "C5";
            book.Worksheets[worksheetnumber].Cells[cell].Value = gstr9period;
           
            cell = "E6";
            book.Worksheets[worksheetnumber].Cells[cell].Value = System.DateTime.Today.ToString("dd/MM/yyyy");
            cell = "E5";
            book.Worksheets[worksheetnumber].Cells[cell].Value =gstr9filed;
            cell = "C6";
            book.Worksheets[worksheetnumber].Cells[cell].Value = gstr9arndata;
            cell = "H5";
            book.Worksheets[worksheetnumber].Cells[cell].Value = gstr9arn;
            book.Worksheets[worksheetnumber].Range[3, 2, 6, 8].Font.Color = Color.Black;
            book.Worksheets[worksheetnumber].Range[3, 2, 6, 8].Interior.Color = Color.LightYellow;

          // The 6A caption contains Environment.NewLine, so the text written for this row spans
          // two lines.
          print_GSTR9_Point678New(ref book, 10, worksheetnumber, dt1, "6A","", "","A", "Total amount of input tax credit availed through FORM" + System.Environment.NewLine + "GSTR-3B (sum total of Table 4A of FORM GSTR-3B)",0, 6); 
           
            // cell2 and subhead hold the current group letter and heading; each group reassigns
            // both before its calls, so a call moved above its group's assignments would receive
            // the previous group's heading.
            string cell2 = "B"; string subhead = "Inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs)";
            
          // Group B spans rows 11 to 13 with keys 6BA, 6BB and 6BC for Inputs, Capital Goods and
          // Input Services; the key's last letter picks the sub-row.
          print_GSTR9_Point678New(ref book, 11, worksheetnumber, dt1, "6BA", "", "Inputs", cell2, subhead,1, 6); 
           print_GSTR9_Point678New(ref book, 12, worksheetnumber, dt1, "6BB", "", "Capital Goods", cell2, subhead, 1, 6);
           print_GSTR9_Point678New(ref book, 13, worksheetnumber, dt1, "6BC", "", "Input Services", cell2, subhead,1, 6);
      
            // Group C repeats B's three-row shape on rows 14 to 16 with keys 6CA to 6CC.
            subhead = "Inward supplies received from unregistered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed";
            cell2 = "C";
            print_GSTR9_Point678New(ref book, 14, worksheetnumber, dt1, "6CA", "", "Inputs", cell2, subhead,1, 6);
            print_GSTR9_Point678New(ref book, 15, worksheetnumber, dt1, "6CB", "", "Capital Goods", cell2, subhead, 1, 6);
            print_GSTR9_Point678New(ref book, 16, worksheetnumber, dt1, "6CC", "", "Input Services", cell2, subhead,1, 6);
		   
           // Group D repeats the same shape on rows 17 to 19 with keys 6DA to 6DC.
           subhead = "Inward supplies received from registered persons liable to reverse charge (other than B above) on which tax is paid and ITC availed";
           cell2 = "D";
           print_GSTR9_Point678New(ref book, 17, worksheetnumber, dt1, "6DA", "", "Inputs", cell2, subhead, 1, 6);
           print_GSTR9_Point678New(ref book, 18, worksheetnumber, dt1, "6DB", "", "Capital Goods", cell2, subhead, 1, 6);
           print_GSTR9_Point678New(ref book, 19, worksheetnumber, dt1, "6DC", "", "Input Services", cell2, subhead, 1, 6);
     
           
		   // Group E has only two sub-rows, Inputs and Capital Goods on rows 20 and 21, and unlike
		   // B to D it passes "A" and "B" as the second text argument.
		   subhead = "Import of goods (including supplies from SEZs)";
           cell2 = "E";
           print_GSTR9_Point678New(ref book, 20, worksheetnumber, dt1, "6EA", "A", "Inputs", cell2, subhead,1, 6); 
           print_GSTR9_Point678New(ref book, 21, worksheetnumber, dt1, "6EB", "B", "Capital Goods", cell2, subhead,1, 6); 
            // From 6F on, the calls return to the single-line form with 0 in the second-to-last
            // argument, running consecutively to 6O on row 31.
            print_GSTR9_Point678New(ref book, 22, worksheetnumber, dt1, "6F", "","", "F", "Import of services (excluding inward supplies from SEZs)",0, 6); 
            print_GSTR9_Point678New(ref book, 23, worksheetnumber, dt1, "6G", "","", "G", "Input Tax credit received from ISD",0, 6); 
            print_GSTR9_Point678New(ref book, 24, worksheetnumber, dt1, "6H", "","", "H", "Amount of ITC reclaimed (other than B above) under the provisions of the Act",0, 6); 
            // Sub-total and difference rows such as 6I, 6J, 6N and 6O get no arithmetic in this
            // method; they go through the same helper call as the data rows.
            print_GSTR9_Point678New(ref book, 25, worksheetnumber, dt1, "6I", "","", "I", "Sub-total (B to H above)",0, 6); 
            print_GSTR9_Point678New(ref book, 26, worksheetnumber, dt1, "6J", "","", "J", "Difference (I - A above)",0, 6); 
            print_GSTR9_Point678New(ref book, 27, worksheetnumber, dt1, "6K", "","", "K", "Transition Credit through TRAN-I (including revisions if any)",0, 6); 
            print_GSTR9_Point678New(ref book, 28, worksheetnumber, dt1, "6L", "","", "L", "Transition Credit through TRAN-II",0, 6); 
            print_GSTR9_Point678New(ref book, 29, worksheetnumber, dt1, "6M", "","", "M", "Any other ITC availed but not specified above",0, 6); 
            print_GSTR9_Point678New(ref book, 30, worksheetnumber, dt1, "6N", "","", "N", "Sub-total (K to M above)",0, 6); 
            print_GSTR9_Point678New(ref book, 31, worksheetnumber, dt1, "6O", "","", "O", "Total ITC availed (I + N above)",0, 6); 
          
        }
    /// <summary>
    /// Writes the point-5 sheet at worksheet 2: the header block, then rows 10 to 23 through
    /// print_GSTR9_Point5NEW, with keys 5A to 5N, matching letters and captions, and ds.Tables[1]
    /// as source. As with the other sheets, four tables must be present in the DataSet.
    /// </summary>
    public void print_GSTR9POINT5_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
        {
            int worksheetnumber = 2;

            System.Data.DataTable dt = ds.Tables[0];
            System.Data.DataTable dt1 = ds.Tables[1];
            System.Data.DataTable dt2 = ds.Tables[2];
            System.Data.DataTable dt3 = ds.Tables[3];

            string GSTIN = "", Legalname = "", Tradename = ""; string gstr9period = "";
            GSTIN = ""; Legalname = "" ; Tradename = "";
            gstr9period = AssYear.ToString() + "-" + System.Convert.ToString(AssYear+ 1);
            if (dt.Rows.Count > 0)
            {
                GSTIN = dt.Rows[0]["GSTIN"].ToString();
                Legalname = dt.Rows[0]["LegalNamePAN"].ToString();
                Tradename = dt.Rows[0]["TradeName"].ToString();
               
            }
            string cell = "C4";
            book.Worksheets[worksheetnumber].Cells[cell].Value = GSTIN;
            cell = "E4";
            book.Worksheets[worksheetnumber].Cells[cell].Value = Legalname;
            // Trade name and ARN use column H on this sheet, as on the point-6 sheet.
            cell = "H4";
            book.Worksheets[worksheetnumber].Cells[cell].Value = Tradename;
            cell = "C5";
            book.Worksheets[worksheetnumber].Cells[cell].Value = gstr9period;
           
            cell = "E6";
            book.Worksheets[worksheetnumber].Cells[cell].Value = System.DateTime.Today.ToString("dd/MM/yyyy");
            cell = "E5";
            book.Worksheets[worksheetnumber].Cells[cell].Value =gstr9filed;
            cell = "C6";
            book.Worksheets[worksheetnumber].Cells[cell].Value = gstr9arndata;
            cell = "H5";
            book.Worksheets[worksheetnumber].Cells[cell].Value = gstr9arn;
            book.Worksheets[worksheetnumber].Range[3, 2, 6, 8].Font.Color = Color.Black;
            book.Worksheets[worksheetnumber].Range[3, 2, 6, 8].Interior.Color = Color.LightYellow;
            
          // Each call pairs a row number with a key; rows run from 10 to 23 with no gaps, so the
          // template's item order A to N must match these numbers.
          print_GSTR9_Point5NEW(ref book, 10, worksheetnumber, dt1, "5A", "A", "Zero rated supply (Export) without payment of tax");
            
          
          print_GSTR9_Point5NEW(ref book, 11, worksheetnumber, dt1, "5B", "B", "Supply to SEZs without payment of tax");
            
          print_GSTR9_Point5NEW(ref book, 12, worksheetnumber, dt1, "5C", "C", "Supplies on which tax is to be paid by the recipient on reverse charge basis");
            
          print_GSTR9_Point5NEW(ref book, 13, worksheetnumber, dt1, "5D", "D", "Exempted");
         
          print_GSTR9_Point5NEW(ref book, 14, worksheetnumber, dt1, "5E", "E", "Nil Rated");
            
          print_GSTR9_Point5NEW(ref book, 15, worksheetnumber, dt1, "5F", "F", "Non-GST supply");
           
          // Summary rows 5G, 5L, 5M and 5N are written by the same helper as ordinary rows; this
          // method computes none of them.
          print_GSTR9_Point5NEW(ref book, 16, worksheetnumber, dt1, "5G", "G", "Sub-total (A to F above)");
           
          print_GSTR9_Point5NEW(ref book, 17, worksheetnumber, dt1, "5H", "H", "Credit Notes issued in respect of transactions specified in A to F above (-)");
            
          print_GSTR9_Point5NEW(ref book, 18, worksheetnumber, dt1, "5I", "I", "Debit Notes issued in respect of transactions specified in A to F above (+)");
           
          print_GSTR9_Point5NEW(ref book, 19, worksheetnumber, dt1, "5J", "J", "Supplies declared through Amendments (+)");
           
          print_GSTR9_Point5NEW(ref book, 20, worksheetnumber, dt1, "5K", "K", "Supplies reduced through Amendments (-)");
           
          print_GSTR9_Point5NEW(ref book, 21, worksheetnumber, dt1, "5L", "L", "Sub-Total (H to K above)");
           
          print_GSTR9_Point5NEW(ref book, 22, worksheetnumber, dt1, "5M", "M", "Turnover on which tax is not to be paid (G + L above)");
            
          // The 5N caption refers to items 4N and 4G; this method passes only the caption and key,
          // and reads nothing from that other table section itself.
          print_GSTR9_Point5NEW(ref book, 23, worksheetnumber, dt1, "5N", "N", "Total Turnover (including advances) (4N + 5M - 4G above)"); 
        }

}
