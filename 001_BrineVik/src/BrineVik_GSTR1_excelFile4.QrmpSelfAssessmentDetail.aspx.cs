/*
 * Builds one worksheet of a QRMP self-assessment Excel workbook for a single month. It shows how
 * input tax credit and cash balances were applied against IGST, CGST, SGST and cess. The caller
 * supplies the workbook and two DataTables keyed by a HeadName column. print_QRMP_selfAssDetail
 * picks one row per head, copies its per-tax amounts into fixed cells, and passes each sheet row
 * to set_TableData3 as tilde-separated strings. A running row counter, passed by reference into
 * set_TableData3, threads through the whole sheet, so the blocks must be written in the order
 * shown. No figures are computed here: every total and balance is printed as read from the tables.
 */
using System;
using System.Web;
using System.Web.UI;
using Microsoft.VisualBasic;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Web.UI.HtmlControls;
using System.CodeDom;
using System.Linq;
using System.Web.Services;
using Ionic.Zip;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Practices.EnterpriseLibrary.Data;

public partial class BrineVik_GSTR1_excelFile4  : System.Web.UI.Page 
{
  /// <summary>
  /// Adds a sheet and fills it from top to bottom: header rows, the ITC block (rows A1, A2, A), the
  /// outward-liability block (B1, B2, B3 per tax, then B and C), and the cash block (columns 1 to 8
  /// per tax plus a TOTAL row). dtITC and dtCash may be null. Each head is looked up with
  /// DataTable.Select, and only the first matching row is used, so any later duplicates of a head
  /// are ignored. When a table is present it needs a HeadName column plus IGST, CGST, SGST and CESS
  /// columns, and dtCash also needs TOTAL, because a DataRow lookup by a missing column name
  /// throws.
  /// </summary>
  public void print_QRMP_selfAssDetail(ref NativeExcel.IWorkbook book, string extrapara, string cmpname, int AssYear, string period, DataTable dtITC, DataTable dtCash, DataTable dtCashOther, int nMon, string tradename)
  {

    DataRow[] dr = null;
    DataRow[] dr1 = null;
    book.Worksheets.Add();
    int missingRow = 1;
    string cellref = "A" + missingRow.ToString();
    int maxcolhd = 10;
    // The financial-year label spans two calendar years: AssYear 2023 gives "F.Y.:2023-2024",
    // which feeds the title written in the third header row.
    string vfinyear = "F.Y.:" + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
    var comptname = "QRMP-Self Assessment for " + vfinyear;

    // i stays 1 for the whole method, so every write below goes to Worksheets[1], and the sheet
    // just added is expected to sit at that index.
    int i = 1;
    // nMon 1 names the sheet for the first month. Any other value, including 0 or 3, falls to
    // "Second Month" and asks getPeriodQRMP_selfAss for period index 2.
    if (nMon == 1)
      book.Worksheets[i].Name = "First Month (" + getPeriodQRMP_selfAss(AssYear, period, 1) + ")";
    else
      book.Worksheets[i].Name = "Second Month (" + getPeriodQRMP_selfAss(AssYear, period, 2) + ")";

    book.Worksheets[i].Cells.Font.Name = "Arial";
    book.Worksheets[i].Cells.Font.Size = 9;

    // Rows 1 to 3 hold the trade name, register name and title. missingRow is the 1-based sheet
    // row from which every later cell reference is built.
    cellref = "A" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "Trade Name : " + tradename;
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Range[1, 1, 1, maxcolhd].Merge();

    missingRow = missingRow + 1;
    cellref = "A" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "Register Name : " + cmpname;
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Range[1, 1, 1, maxcolhd].Merge();

    missingRow = missingRow + 1;
    cellref = "A" + missingRow.ToString();
    book.Worksheets[i].Cells.Font.Name = "Arial";
    book.Worksheets[i].Cells.Font.Size = 9;

    book.Worksheets[i].Cells[cellref].Value = comptname;
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Range[2, 1, 2, 10].Merge();

    // Widths are set once through row-1 cells. Column A is widest because it carries the row
    // labels, while the amounts sit in B to J.
    book.Worksheets[i].Cells["A1"].ColumnWidth = Convert.ToDouble(40);
    book.Worksheets[i].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
    book.Worksheets[i].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
    book.Worksheets[i].Cells["D1"].ColumnWidth = Convert.ToDouble(12);
    book.Worksheets[i].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
    book.Worksheets[i].Cells["f1"].ColumnWidth = Convert.ToDouble(12);
    book.Worksheets[i].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
    book.Worksheets[i].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
    book.Worksheets[i].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
    book.Worksheets[i].Cells["J1"].ColumnWidth = Convert.ToDouble(10);

    missingRow = missingRow + 1;
    cellref = "A" + missingRow.ToString();
    // Column captions for the ITC block: C to F carry the four tax heads, in the same order as the
    // amounts placed in the tilde strings below.
    book.Worksheets[i].Cells[cellref].Value = "Credit Utilization in Tax:";
    cellref = "B" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "";
    cellref = "C" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "IGST";
    cellref = "D" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "CGST";
    cellref = "E" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "SGST";
    cellref = "F" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "CESS";
    cellref = "G" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "";
    cellref = "H" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "";
    cellref = "I" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "";
    // The caption row is bolded and wrapped across A to J so the narrow amount columns can show
    // their captions.
    book.Worksheets[i].Range[missingRow, 1, missingRow, maxcolhd].Font.Bold = true;
    book.Worksheets[i].Range[missingRow, 1, missingRow, maxcolhd].WrapText = true;
    missingRow = missingRow + 1;

    // Each ITC line is a tilde-separated string whose fields map left to right onto columns A to
    // I: label, reference code, IGST, CGST, SGST, CESS, then three blanks. The second string gives
    // one S or N code per field and the third gives one T or F per field. N appears only where an
    // amount taken from the table sits.
    if (dtITC != null)
    {
      dr = dtITC.Select("HeadName='Itc_Gstn'", "");
      // When the head is missing, or dtITC is null, the row still prints its label and code but
      // with blank amounts and all-S codes. This differs from the tax rows further down, which
      // fall back to 0.
      if (dr.Length > 0)
      {
        set_TableData3(ref book, ref missingRow, i, "Opening ITC as per GSTN~(A1)~" + dr[0]["IGST"].ToString() + "~" + dr[0]["CGST"].ToString() + "~" + dr[0]["SGST"].ToString() + "~" + dr[0]["CESS"].ToString() + "~~~", "S~S~N~N~N~N~S~S~S", "T~F~F~F~F~F~F~F~F");
      }
      else
        set_TableData3(ref book, ref missingRow, i, "Opening ITC as per GSTN~(A1)~~~~~~~", "S~S~S~S~S~S~S~S~S", "T~F~F~F~F~F~F~F~F");
    }
    else
      set_TableData3(ref book, ref missingRow, i, "Opening ITC as per GSTN~(A1)~~~~~~~", "S~S~S~S~S~S~S~S~S", "T~F~F~F~F~F~F~F~F");

    // missingRow is passed by ref, so any change set_TableData3 makes to it shows up here. The
    // reference code just written in column B is then right-aligned before the counter moves on.
    cellref = "B" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
    missingRow = missingRow + 1;

    if (dtITC != null)
    {
      dr = dtITC.Select("HeadName='Itc_Soft'", "");
      if (dr.Length > 0)
      {
        set_TableData3(ref book, ref missingRow, i, "Current Period ITC~(A2)~" + dr[0]["IGST"].ToString() + "~" + dr[0]["CGST"].ToString() + "~" + dr[0]["SGST"].ToString() + "~" + dr[0]["CESS"].ToString() + "~~~", "S~S~N~N~N~N~S~S~S", "T~F~F~F~F~F~F~F~F");
      }
      else
        set_TableData3(ref book, ref missingRow, i, "Current Period ITC~(A2)~~~~~~~", "S~S~S~S~S~S~S~S~S", "T~F~F~F~F~F~F~F~F");
    }
    else
      set_TableData3(ref book, ref missingRow, i, "Current Period ITC~(A2)~~~~~~~", "S~S~S~S~S~S~S~S~S", "T~F~F~F~F~F~F~F~F");

    cellref = "B" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
    missingRow = missingRow + 1;

    if (dtITC != null)
    {
      // Total available (A) is read from the Itc_AVBL head as stored, not added up from the A1 and
      // A2 rows.
      dr = dtITC.Select("HeadName='Itc_AVBL'", "");
      if (dr.Length > 0)
      {
        set_TableData3(ref book, ref missingRow, i, "Total ITC Available~(A)~" + dr[0]["IGST"].ToString() + "~" + dr[0]["CGST"].ToString() + "~" + dr[0]["SGST"].ToString() + "~" + dr[0]["CESS"].ToString() + "~~~", "S~S~N~N~N~N~S~S~S", "T~F~F~F~F~F~F~F~F");
      }
      else
        set_TableData3(ref book, ref missingRow, i, "Total ITC Available~(A)~~~~~~~", "S~S~S~S~S~S~S~S~S", "T~F~F~F~F~F~F~F~F");
    }
    else
      set_TableData3(ref book, ref missingRow, i, "Total ITC Available~(A)~~~~~~~", "S~S~S~S~S~S~S~S~S", "T~F~F~F~F~F~F~F~F");

    cellref = "B" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
    missingRow = missingRow + 1;

    // Two-row heading for the outward block. C to F are merged under one caption because they hold
    // the four amounts paid from credit, G holds the total paid and H the remaining liability.
    cellref = "A" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "Outwards liability";
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    cellref = "B" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "Payable";
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    cellref = "C" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "Paid through ITC of";
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Range[missingRow, 3, missingRow, 6].Merge();
    book.Worksheets[i].Range[missingRow, 3, missingRow, 6].Font.Bold = true;
    cellref = "G" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "Total Paid";
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Font.Bold = true;

    cellref = "H" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "Balance Liability";
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Font.Bold = true;

    book.Worksheets[i].Range[missingRow, 1, missingRow, maxcolhd].WrapText = true;

    // The second heading row carries only reference codes. B3=B1-B2 is a caption: the H column
    // value comes from the BalLiability head and is not subtracted here.
    missingRow = missingRow + 1;
    cellref = "B" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "(B1)";
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Font.Bold = false;
    cellref = "G" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "(B2)";
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Font.Bold = false;

    cellref = "H" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "(B3=B1-B2)";
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Font.Bold = false;
    missingRow = missingRow + 1;

    // One set of variables per head, numbered by position: 1 Payable, 2 to 5 Paid_1 to Paid_4, 7
    // TotalPaid, 8 BalLiability, 9 ITCUtilized, 10 BalanceITC. Each stays 0 when its head is
    // absent, so a missing head prints as 0 rather than blank.
    decimal igst1 = 0, cgst1 = 0, sgst1 = 0, cess1 = 0, total1 = 0;
    decimal igst2 = 0, cgst2 = 0, sgst2 = 0, cess2 = 0, total2 = 0;
    decimal igst3 = 0, cgst3 = 0, sgst3 = 0, cess3 = 0, total3 = 0;
    decimal igst4 = 0, cgst4 = 0, sgst4 = 0, cess4 = 0, total4 = 0;
    decimal igst5 = 0, cgst5 = 0, sgst5 = 0, cess5 = 0, total5 = 0;
    decimal igst7 = 0, cgst7 = 0, sgst7 = 0, cess7 = 0, total7 = 0;
    decimal igst8 = 0, cgst8 = 0, sgst8 = 0, cess8 = 0, total8 = 0;
    decimal igst9 = 0, cgst9 = 0, sgst9 = 0, cess9 = 0, total9 = 0;
    decimal igst10 = 0, cgst10 = 0, sgst10 = 0, cess10 = 0, total10 = 0;


    // Every amount is parsed through CDec from the cell's string form. The table lists heads as
    // rows with taxes as columns, and the tax rows below turn that sideways so each head becomes a
    // sheet column.
    if (dtITC != null)
    {
      dr = dtITC.Select("HeadName='Payable'", "");
      if (dr.Length > 0)
      {
        igst1 = (CDec(dr[0]["IGST"].ToString()));
        cgst1 = (CDec(dr[0]["CGST"].ToString()));
        sgst1 = (CDec(dr[0]["SGST"].ToString()));
        cess1 = (CDec(dr[0]["CESS"].ToString()));
      }
    }

    if (dtITC != null)
    {
      // Paid_1 to Paid_4 fill columns C to F of each tax row, under the merged "Paid through ITC
      // of" caption.
      dr = dtITC.Select("HeadName='Paid_1'", "");
      if (dr.Length > 0)
      {
        igst2 = (CDec(dr[0]["IGST"].ToString()));
        cgst2 = (CDec(dr[0]["CGST"].ToString()));
        sgst2 = (CDec(dr[0]["SGST"].ToString()));
        cess2 = (CDec(dr[0]["CESS"].ToString()));
      }
    }

    if (dtITC != null)
    {
      dr = dtITC.Select("HeadName='Paid_2'", "");
      if (dr.Length > 0)
      {
        igst3 = (CDec(dr[0]["IGST"].ToString()));
        cgst3 = (CDec(dr[0]["CGST"].ToString()));
        sgst3 = (CDec(dr[0]["SGST"].ToString()));
        cess3 = (CDec(dr[0]["CESS"].ToString()));
      }
    }

    if (dtITC != null)
    {
      dr = dtITC.Select("HeadName='Paid_3'", "");
      if (dr.Length > 0)
      {
        igst4 = (CDec(dr[0]["IGST"].ToString()));
        cgst4 = (CDec(dr[0]["CGST"].ToString()));
        sgst4 = (CDec(dr[0]["SGST"].ToString()));
        cess4 = (CDec(dr[0]["CESS"].ToString()));
      }
    }

    if (dtITC != null)
    {
      dr = dtITC.Select("HeadName='Paid_4'", "");
      if (dr.Length > 0)
      {
        igst5 = (CDec(dr[0]["IGST"].ToString()));
        cgst5 = (CDec(dr[0]["CGST"].ToString()));
        sgst5 = (CDec(dr[0]["SGST"].ToString()));
        cess5 = (CDec(dr[0]["CESS"].ToString()));
      }
    }

    if (dtITC != null)
    {
      // TotalPaid is read as stored for column G, not summed from the four Paid heads.
      dr = dtITC.Select("HeadName='TotalPaid'", "");
      if (dr.Length > 0)
      {
        igst7 = (CDec(dr[0]["IGST"].ToString()));
        cgst7 = (CDec(dr[0]["CGST"].ToString()));
        sgst7 = (CDec(dr[0]["SGST"].ToString()));
        cess7 = (CDec(dr[0]["CESS"].ToString()));
      }
    }

    if (dtITC != null)
    {
      dr = dtITC.Select("HeadName='BalLiability'", "");
      if (dr.Length > 0)
      {
        igst8 = (CDec(dr[0]["IGST"].ToString()));
        cgst8 = (CDec(dr[0]["CGST"].ToString()));
        sgst8 = (CDec(dr[0]["SGST"].ToString()));
        cess8 = (CDec(dr[0]["CESS"].ToString()));
      }
    }

    if (dtITC != null)
    {
      // ITCUtilized and BalanceITC are not part of the per-tax grid. They feed the two summary
      // rows B and C, laid out across C to F like the A rows.
      dr = dtITC.Select("HeadName='ITCUtilized'", "");
      if (dr.Length > 0)
      {
        igst9 = (CDec(dr[0]["IGST"].ToString()));
        cgst9 = (CDec(dr[0]["CGST"].ToString()));
        sgst9 = (CDec(dr[0]["SGST"].ToString()));
        cess9 = (CDec(dr[0]["CESS"].ToString()));
      }
    }


    if (dtITC != null)
    {
      dr = dtITC.Select("HeadName='BalanceITC'", "");
      if (dr.Length > 0)
      {
        igst10 = (CDec(dr[0]["IGST"].ToString()));
        cgst10 = (CDec(dr[0]["CGST"].ToString()));
        sgst10 = (CDec(dr[0]["SGST"].ToString()));
        cess10 = (CDec(dr[0]["CESS"].ToString()));
      }
    }



    // Each tax row reads one tax column across every head. For IGST with Payable 500, Paid_1 300,
    // Paid_2 to Paid_4 0, TotalPaid 300 and BalLiability 200, the string becomes
    // "IGST~500~300~0~0~0~300~200~". That lands 500 in B, 300 in C, 300 in G and 200 in H. In this
    // block each row is written first and the counter is incremented after.
    set_TableData3(ref book, ref missingRow, i, "IGST~" + igst1.ToString() + "~" + igst2.ToString() + "~" + igst3.ToString() + "~" + igst4.ToString() + "~" + igst5.ToString() + "~" + igst7.ToString() + "~" + igst8.ToString() + "~", "S~N~N~N~N~N~N~N~S", "F~F~F~F~F~F~F~F~F");
    missingRow = missingRow + 1;
    set_TableData3(ref book, ref missingRow, i, "CGST~" + cgst1.ToString() + "~" + cgst2.ToString() + "~" + cgst3.ToString() + "~" + cgst4.ToString() + "~" + cgst5.ToString() + "~" + cgst7.ToString() + "~" + cgst8.ToString() + "~", "S~N~N~N~N~N~N~N~S", "F~F~F~F~F~F~F~F~F");
    missingRow = missingRow + 1;
    set_TableData3(ref book, ref missingRow, i, "SGST~" + sgst1.ToString() + "~" + sgst2.ToString() + "~" + sgst3.ToString() + "~" + sgst4.ToString() + "~" + sgst5.ToString() + "~" + sgst7.ToString() + "~" + sgst8.ToString() + "~", "S~N~N~N~N~N~N~N~S", "F~F~F~F~F~F~F~F~F");
    missingRow = missingRow + 1;
    set_TableData3(ref book, ref missingRow, i, "CESS~" + cess1.ToString() + "~" + cess2.ToString() + "~" + cess3.ToString() + "~" + cess4.ToString() + "~" + cess5.ToString() + "~" + cess7.ToString() + "~" + cess8.ToString() + "~", "S~N~N~N~N~N~N~N~S", "F~F~F~F~F~F~F~F~F");
    missingRow = missingRow + 1;
    // Total ITC Utilized follows the A-row layout again, so its reference code sits in B and is
    // right-aligned after the write.
    set_TableData3(ref book, ref missingRow, i, "Total ITC Utilized~(B)~" + igst9.ToString() + "~" + cgst9.ToString() + "~" + sgst9.ToString() + "~" + cess9.ToString() + "~~~", "S~S~N~N~N~N~S~S~S", "F~F~F~F~F~F~F~F~F");

    cellref = "B" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
    missingRow = missingRow + 1;
    // The C=A-B caption is text only: the figures come straight from the BalanceITC head, not from
    // subtracting the B row from the A row.
    set_TableData3(ref book, ref missingRow, i, "Balance ITC after utilization~(C=A-B)~" + igst10.ToString() + "~" + cgst10.ToString() + "~" + sgst10.ToString() + "~" + cess10.ToString() + "~~~", "S~S~N~N~N~N~S~S~S", "F~F~F~F~F~F~F~F~F");
    cellref = "B" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
    missingRow = missingRow + 1;

    // The cash block starts with a caption merged across A to J.
    cellref = "A" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Value = "Cash Utilization in Tax: ";
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Range[missingRow, 1, missingRow, maxcolhd].Merge();
    missingRow = missingRow + 1;

    cellref = "B" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "Available Cash";
    cellref = "C" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "Reverse Charge";
    book.Worksheets[i].Range[missingRow, 3, missingRow, 4].Merge();
    cellref = "E" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "Cash Balance After RC";

    cellref = "F" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "Outward Tax";
    book.Worksheets[i].Range[missingRow, 6, missingRow, 7].Merge();

    cellref = "H" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "Cash Balance After Utilize";
    cellref = "I" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "Balance Payable";

    book.Worksheets[i].Range[missingRow, 1, missingRow, maxcolhd].WrapText = true;
    missingRow = missingRow + 1;

    // Second heading row splits each merged pair into Liability and Utilize Cash, so C/D and F/G
    // line up with caption numbers 2/3 and 5/6.
    cellref = "C" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "Liability";

    cellref = "D" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "Utilize Cash";

    cellref = "F" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "Liability";

    cellref = "G" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].Font.Bold = true;
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "Utilize Cash";
    book.Worksheets[i].Range[missingRow, 1, missingRow, maxcolhd].WrapText = true;
    missingRow = missingRow + 1;

    // Row of numbered captions linking the cash columns: D sits in A, then 1 to 8 in B to I. The
    // captions state the relations the source figures follow, and column 5 points back to B3 of
    // the outward block. Nothing here evaluates them.
    cellref = "a" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight; ;
    book.Worksheets[i].Cells[cellref].Value = "(D)";

    cellref = "b" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "(1)";

    cellref = "c" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "(2)";

    cellref = "d" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "(3=1 or 2 w.e.l.)";

    cellref = "e" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "(4=1-3) ";

    cellref = "f" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "(5=B3)";

    cellref = "g" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "(6=4 or 5 w.e.l.) ";


    cellref = "h" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    book.Worksheets[i].Cells[cellref].Value = "(7=4-6)";


    cellref = "i" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
    // Worked example of the arithmetic captions: with 1 = 1000 and 3 = 300, column 4 is 1000 - 300
    // = 700. With 6 = 500, column 7 is 700 - 500 = 200. With 2 = 300 and 5 = 500, column 8 is 300
    // - 300 + 500 - 500 = 0.
    book.Worksheets[i].Cells[cellref].Value = "(8=2-3+5-6)";

    // Variables 1 to 5 match caption columns 1 to 5. OTUtilized, CashBal_af_utilize and BalPayable
    // are numbered 7, 8 and 9 but print in caption columns 6, 7 and 8. Each head also has a total
    // slot.
    decimal cash_AVBLig1 = 0, cash_AVBLcg1 = 0, cash_AVBLsg1 = 0, cash_AVBLcess1 = 0, cash_AVBLtotal1 = 0;
    decimal cash_RCig2 = 0, cash_RCcg2 = 0, cash_RCsg2 = 0, cash_RCcess2 = 0, cash_RCtotal2 = 0;
    decimal cash_RCUig3 = 0, cash_RCUcg3 = 0, cash_RCUsg3 = 0, cash_RCUcess3 = 0, cash_RCUtotal3 = 0;
    decimal cash_AFRCig4 = 0, cash_AFRCcg4 = 0, cash_AFRCsg4 = 0, cash_AFRCcess4 = 0, cash_AFRCtotal4 = 0;
    decimal OTig5 = 0, OTcg5 = 0, OTsg5 = 0, OTcess5 = 0, OTtotal5 = 0;
    decimal OTUig7 = 0, OTUcg7 = 0, OTUsg7 = 0, OTUcess7 = 0, OTUtotal7 = 0;
    decimal cash_AFUig8 = 0, cash_AFUcg8 = 0, cash_AFUsg8 = 0, cash_AFUcess8 = 0, cash_AFUtotal8 = 0;
    decimal BalPayableig9 = 0, BalPayablecg9 = 0, BalPayablesg9 = 0, BalPayablecess9 = 0, BalPayabletotal9 = 0;

    // Unlike dtITC, dtCash is checked once for all eight heads. A null table or an absent head
    // leaves zeros, so the cash grid always prints numbers.
    if (dtCash != null)
    {
      dr1 = dtCash.Select("HeadName='Cash_AVBL'", "");
      if (dr1.Length > 0)
      {
        cash_AVBLig1 = (CDec(dr1[0]["IGST"].ToString()));
        cash_AVBLcg1 = (CDec(dr1[0]["CGST"].ToString()));
        cash_AVBLsg1 = (CDec(dr1[0]["SGST"].ToString()));
        cash_AVBLcess1 = (CDec(dr1[0]["CESS"].ToString()));
        // The TOTAL column is read from the table for each head and feeds the bold TOTAL row. It
        // is not summed from the tax columns.
        cash_AVBLtotal1 = (CDec(dr1[0]["TOTAL"].ToString()));
      }
      dr1 = dtCash.Select("HeadName='RCLiability'", "");
      if (dr1.Length > 0)
      {
        cash_RCig2 = (CDec(dr1[0]["IGST"].ToString()));
        cash_RCcg2 = (CDec(dr1[0]["CGST"].ToString()));
        cash_RCsg2 = (CDec(dr1[0]["SGST"].ToString()));
        cash_RCcess2 = (CDec(dr1[0]["CESS"].ToString()));
        cash_RCtotal2 = (CDec(dr1[0]["TOTAL"].ToString()));
      }
      dr1 = dtCash.Select("HeadName='RCUtilized'", "");
      if (dr1.Length > 0)
      {
        cash_RCUig3 = (CDec(dr1[0]["IGST"].ToString()));
        cash_RCUcg3 = (CDec(dr1[0]["CGST"].ToString()));
        cash_RCUsg3 = (CDec(dr1[0]["SGST"].ToString()));
        cash_RCUcess3 = (CDec(dr1[0]["CESS"].ToString()));
        cash_RCUtotal3 = (CDec(dr1[0]["TOTAL"].ToString()));
      }
      dr1 = dtCash.Select("HeadName='CashBal_af_rc'", "");
      if (dr1.Length > 0)
      {
        cash_AFRCig4 = (CDec(dr1[0]["IGST"].ToString()));
        cash_AFRCcg4 = (CDec(dr1[0]["CGST"].ToString()));
        cash_AFRCsg4 = (CDec(dr1[0]["SGST"].ToString()));
        cash_AFRCcess4 = (CDec(dr1[0]["CESS"].ToString()));
        cash_AFRCtotal4 = (CDec(dr1[0]["TOTAL"].ToString()));
      }
      dr1 = dtCash.Select("HeadName='OTLiability'", "");
      if (dr1.Length > 0)
      {
        OTig5 = (CDec(dr1[0]["IGST"].ToString()));
        OTcg5 = (CDec(dr1[0]["CGST"].ToString()));
        OTsg5 = (CDec(dr1[0]["SGST"].ToString()));
        OTcess5 = (CDec(dr1[0]["CESS"].ToString()));
        OTtotal5 = (CDec(dr1[0]["TOTAL"].ToString()));
      }
      dr1 = dtCash.Select("HeadName='OTUtilized'", "");
      if (dr1.Length > 0)
      {
        OTUig7 = (CDec(dr1[0]["IGST"].ToString()));
        OTUcg7 = (CDec(dr1[0]["CGST"].ToString()));
        OTUsg7 = (CDec(dr1[0]["SGST"].ToString()));
        OTUcess7 = (CDec(dr1[0]["CESS"].ToString()));
        OTUtotal7 = (CDec(dr1[0]["TOTAL"].ToString()));
      }
      dr1 = dtCash.Select("HeadName='CashBal_af_utilize'", "");
      if (dr1.Length > 0)
      {
        cash_AFUig8 = (CDec(dr1[0]["IGST"].ToString()));
        cash_AFUcg8 = (CDec(dr1[0]["CGST"].ToString()));
        cash_AFUsg8 = (CDec(dr1[0]["SGST"].ToString()));
        cash_AFUcess8 = (CDec(dr1[0]["CESS"].ToString()));
        cash_AFUtotal8 = (CDec(dr1[0]["TOTAL"].ToString()));
      }
      dr1 = dtCash.Select("HeadName='BalPayable'", "");
      if (dr1.Length > 0)
      {
        BalPayableig9 = (CDec(dr1[0]["IGST"].ToString()));
        BalPayablecg9 = (CDec(dr1[0]["CGST"].ToString()));
        BalPayablesg9 = (CDec(dr1[0]["SGST"].ToString()));
        BalPayablecess9 = (CDec(dr1[0]["CESS"].ToString()));
        BalPayabletotal9 = (CDec(dr1[0]["TOTAL"].ToString()));
      }
    }


    // In this block the counter moves before each write, the opposite of the ITC block, because
    // missingRow still points at the caption row. Dropping this first increment would write the
    // IGST row over the captions.
    missingRow = missingRow + 1;
    // Fields run from A to I: the label, then caption columns 1 to 8, with every amount field
    // marked N. Unlike the outward rows, there is no trailing blank field.
    set_TableData3(ref book, ref missingRow, i, "IGST~" + cash_AVBLig1.ToString() + "~" + cash_RCig2.ToString() + "~" + cash_RCUig3.ToString() + "~" + cash_AFRCig4.ToString() + "~" + OTig5.ToString() + "~" + OTUig7.ToString() + "~" + cash_AFUig8.ToString() + "~" + BalPayableig9.ToString(), "S~N~N~N~N~N~N~N~N", "F~F~F~F~F~F~F~F~F");

    missingRow = missingRow + 1;
    set_TableData3(ref book, ref missingRow, i, "CGST~" + cash_AVBLcg1.ToString() + "~" + cash_RCcg2.ToString() + "~" + cash_RCUcg3.ToString() + "~" + cash_AFRCcg4.ToString() + "~" + OTcg5.ToString() + "~" + OTUcg7.ToString() + "~" + cash_AFUcg8.ToString() + "~" + BalPayablecg9.ToString(), "S~N~N~N~N~N~N~N~N", "F~F~F~F~F~F~F~F~F");

    missingRow = missingRow + 1;
    set_TableData3(ref book, ref missingRow, i, "SGST~" + cash_AVBLsg1.ToString() + "~" + cash_RCsg2.ToString() + "~" + cash_RCUsg3.ToString() + "~" + cash_AFRCsg4.ToString() + "~" + OTsg5.ToString() + "~" + OTUsg7.ToString() + "~" + cash_AFUsg8.ToString() + "~" + BalPayablesg9.ToString(), "S~N~N~N~N~N~N~N~N", "F~F~F~F~F~F~F~F~F");

    missingRow = missingRow + 1;
    set_TableData3(ref book, ref missingRow, i, "CESS~" + cash_AVBLcess1.ToString() + "~" + cash_RCcess2.ToString() + "~" + cash_RCUcess3.ToString() + "~" + cash_AFRCcess4.ToString() + "~" + OTcess5.ToString() + "~" + OTUcess7.ToString() + "~" + cash_AFUcess8.ToString() + "~" + BalPayablecess9.ToString(), "S~N~N~N~N~N~N~N~N", "F~F~F~F~F~F~F~F~F");

    missingRow = missingRow + 1;
    // The TOTAL row is the only row that passes T for all nine fields. Its figures are the stored
    // TOTAL values of each head.
    set_TableData3(ref book, ref missingRow, i, "TOTAL~" + cash_AVBLtotal1.ToString() + "~" + cash_RCtotal2.ToString() + "~" + cash_RCUtotal3.ToString() + "~" + cash_AFRCtotal4.ToString() + "~" + OTtotal5.ToString() + "~" + OTUtotal7.ToString() + "~" + cash_AFUtotal8.ToString() + "~" + BalPayabletotal9.ToString(), "S~N~N~N~N~N~N~N~N", "T~T~T~T~T~T~T~T~T");


    // The last step right-aligns column A of the TOTAL row. The counter is left on that row, not
    // moved past it.
    cellref = "a" + missingRow.ToString();
    book.Worksheets[i].Cells[cellref].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
  }
}
