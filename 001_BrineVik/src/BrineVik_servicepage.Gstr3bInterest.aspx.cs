  /*
   * Serves a GST interest report screen, as handlers on a partial page class. One handler builds
   * an Excel workbook of the client's consolidated interest figures and either returns it as
   * base64 text or hands it to a mailer. The others delete or update rows of tbl_gst_Intrst_Rpt,
   * or return report data as JSON. Each handler reads its inputs from requestParams and the client
   * code from Session, then calls CommonFunctions. That call gets the financial year as an int,
   * next to GSTExtLib.DB.ID. Replies are JSON status strings passed to writeToEnd, or raw base64
   * on the export path. CommonFunctions is a shared field that each handler sets to a new
   * ClsComnFunAll before it is used.
   */
  using System;
  using System.Data;
  using System.Web;
  using System.Web.Security;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.WebControls.WebParts;
  using System.Web.UI.HtmlControls;
  using System.Xml;
  using System.IO;
  using EvraNia;
using System.Drawing;
using GSTRJson;
using Newtonsoft.Json.Linq;
using System.Web.Services;
using Newtonsoft.Json;

  public partial class BrineVik_servicepage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
  {
      /// <summary>
      /// Builds the interest sheet from the dataset returned by usp_gst_g3bIntrst_reports. Table 0
      /// gives one row per period and table 1 gives one totals row. The workbook is serialized to
      /// .xls bytes, which are then either written out as base64 or attached to a mail, depending
      /// on the "action" parameter.
      /// </summary>
      private void export3bintrst()
      {
          // Holds the base64 text on success or a failed-status JSON after an exception; it is
          // only sent through writeToEnd when the method reaches its end.
          string info = "";
          // Read outside the try, so if the session entry is missing, the resulting exception is
          // not turned into a failed-status reply.
          String codeNo = Session["gstcodeno"].ToString();
          try
          {
              CommonFunctions = new GSTREFiling.ClsComnFunAll();
              // Name/value pairs for the stored procedure. The request values go in as they stand,
              // and "finyear" is also converted to an int to pick the year passed to
              // FillDataset_Comm.
              object[,] sparam = { { "action", "get_ConsointrstXL" }, {"codeno",codeNo}, 
                                     {"year",requestParams["finyear"]}, {"isonNet",requestParams["isonNet"]}, 
                                     {"FormNo",requestParams["FormNo"]} };
              DataSet ds = CommonFunctions.FillDataset_Comm("usp_gst_g3bIntrst_reports",
                  GSTExtLib.DB.ID, Convert.ToInt32(requestParams["finyear"]), sparam);

              var head1 = Color.FromArgb(41, 117, 181);
              var head2 = Color.FromArgb(181, 199, 231);
              var head3 = Color.FromArgb(255, 217, 102);
              var white = Color.White;
              var columnHeading = Color.FromArgb(212, 208, 200);

              // Created even when table 0 is empty; in that case the layout block is skipped and
              // the workbook is saved as it was created.
              NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
              string cell = "";
              // The sheet's column count: columns A to Y, which is 25. The title merges, the row
              // alignment and the bold ranges all span columns 1 to LRnum.
              int LRnum = 25;
              // i is the first data row (5), below the two title rows and the two heading rows.
              // sheet is the 1-based worksheet index used after Worksheets.Add. j is recomputed
              // for each written row.
              int i = 5, sheet = 1, j = 1;
              string year1 = requestParams["finyear"].ToString();
              string hif = "-";
              // Builds the year span for the title; for example, a finyear of 2021 gives nx = 2022
              // and year2 = "2021-2022". A non-numeric finyear throws here and yields the failed
              // reply.
              int nx = int.Parse(requestParams["finyear"].ToString()) + 1;
              string year2 = year1 + hif + nx.ToString();
              // All layout and data writing happens only when table 0 has period rows; table 1 is
              // looked at only inside this block.
              if (ds.Tables[0].Rows.Count > 0)
              {
                  book.Worksheets.Add();
                  book.Worksheets[sheet].Name = "Interest Report";
                 
                  EvraNia.Coffice cof = new Coffice();
                  // Gets the client record for the code, and only its businessnm is used in the
                  // second title line, as "name(code)".
                  DataRow drow = cof.GetClientDetailDro("Name", codeNo);
                  var compname = Convert.ToString(drow["businessnm"]);
                  string str2 = "Interest Calculation Report For F.Y. " + year2;
                  cell = "A1";
                  book.Worksheets[sheet].Cells.Font.Name = "Arial";
                  book.Worksheets[sheet].Cells.Font.Size = 10;
                  book.Worksheets[sheet].Cells[cell].Value = str2;
                  book.Worksheets[sheet].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                  book.Worksheets[sheet].Cells[cell].Font.Bold = true;
                  // Merges row 1 across all 25 columns so the centred title spans the whole table;
                  // row 2 gets the same treatment below.
                  book.Worksheets[sheet].Range[1, 1, 1, LRnum].Merge();
                  str2 = compname + "(" + codeNo + ")";
                  cell = "A2";
                  book.Worksheets[sheet].Cells.Font.Name = "Arial";
                  book.Worksheets[sheet].Cells.Font.Size = 10;
                  book.Worksheets[sheet].Cells[cell].Value = str2;
                  book.Worksheets[sheet].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                  book.Worksheets[sheet].Cells[cell].Font.Bold = true;
                  book.Worksheets[sheet].Range[2, 1, 2, LRnum].Merge();
                  
              

                  // Widths are set through row-3 cells, but ColumnWidth applies to the whole
                  // column, so data rows get the same widths.
                  book.Worksheets[sheet].Cells["A3"].ColumnWidth = Convert.ToDouble(15);
                  book.Worksheets[sheet].Cells["B3"].ColumnWidth = Convert.ToDouble(15);
                  book.Worksheets[sheet].Cells["C3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["D3"].ColumnWidth = Convert.ToDouble(10);
                  book.Worksheets[sheet].Cells["E3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["F3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["G3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["H3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["I3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["J3"].ColumnWidth = Convert.ToDouble(15);
                  book.Worksheets[sheet].Cells["K3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["L3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["M3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["N3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["O3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["P3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["Q3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["R3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["S3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["T3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["U3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["V3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["W3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["X3"].ColumnWidth = Convert.ToDouble(18);
                  book.Worksheets[sheet].Cells["Y3"].ColumnWidth = Convert.ToDouble(18);

                  book.Worksheets[sheet].Cells["A3"].Value = "Period";
                  book.Worksheets[sheet].Cells["B3"].Value = "Due Date";
                  book.Worksheets[sheet].Cells["C3"].Value = "Return Filing Date";
                  book.Worksheets[sheet].Cells["D3"].Value = "No. of Days";
                  string regoptt = "";
                  // The registration option of the first period row decides the wording of the
                  // tax-due and interest-paid headings for the whole sheet.
                  regoptt = ds.Tables[0].Rows[0]["RegOpt"].ToString();
                  if (regoptt == "Composition_Scheme")
                  {
                      book.Worksheets[sheet].Cells["E3"].Value = "Tax due";
                      book.Worksheets[sheet].Cells["F3"].Value = "Tax due";
                      book.Worksheets[sheet].Cells["G3"].Value = "Tax due";
                      book.Worksheets[sheet].Cells["H3"].Value = "Tax due";
                      book.Worksheets[sheet].Cells["I3"].Value = "Tax due";
                  }
                  else
                  {
                      book.Worksheets[sheet].Cells["E3"].Value = "Tax due (Gross / Net tax liability)";
                      book.Worksheets[sheet].Cells["F3"].Value = "Tax due (Gross / Net tax liability)";
                      book.Worksheets[sheet].Cells["G3"].Value = "Tax due (Gross / Net tax liability)";
                      book.Worksheets[sheet].Cells["H3"].Value = "Tax due (Gross / Net tax liability)";
                      book.Worksheets[sheet].Cells["I3"].Value = "Tax due (Gross / Net tax liability)";
                  }
                  book.Worksheets[sheet].Cells["J3"].Value = "Interest rate";
                  book.Worksheets[sheet].Cells["K3"].Value = "Interest as calculated";
                  book.Worksheets[sheet].Cells["L3"].Value = "Interest as calculated";
                  book.Worksheets[sheet].Cells["M3"].Value = "Interest as calculated";
                  book.Worksheets[sheet].Cells["N3"].Value = "Interest as calculated";
                  book.Worksheets[sheet].Cells["O3"].Value = "Interest as calculated";
                  if (regoptt == "Composition_Scheme")
                  {
                      book.Worksheets[sheet].Cells["P3"].Value = "Interest paid";
                      book.Worksheets[sheet].Cells["Q3"].Value = "Interest paid";
                      book.Worksheets[sheet].Cells["R3"].Value = "Interest paid";
                      book.Worksheets[sheet].Cells["S3"].Value = "Interest paid";
                      book.Worksheets[sheet].Cells["T3"].Value = "Interest paid";
                  }
                  else
                  {
                      book.Worksheets[sheet].Cells["P3"].Value = "Interest (paid as GSTR 3B)";
                      book.Worksheets[sheet].Cells["Q3"].Value = "Interest (paid as GSTR 3B)";
                      book.Worksheets[sheet].Cells["R3"].Value = "Interest (paid as GSTR 3B)";
                      book.Worksheets[sheet].Cells["S3"].Value = "Interest (paid as GSTR 3B)";
                      book.Worksheets[sheet].Cells["T3"].Value = "Interest (paid as GSTR 3B)";
                  }
                  book.Worksheets[sheet].Cells["U3"].Value = "Differential Interest ";
                  book.Worksheets[sheet].Cells["V3"].Value = "Differential Interest ";
                  book.Worksheets[sheet].Cells["W3"].Value = "Differential Interest ";
                  book.Worksheets[sheet].Cells["X3"].Value = "Differential Interest ";
                  book.Worksheets[sheet].Cells["Y3"].Value = "Differential Interest ";

                  book.Worksheets[sheet].Range[3, 5, 3,9 ].Merge();
                  book.Worksheets[sheet].Range[3, 5, 3, 9].WrapText = true;
                  book.Worksheets[sheet].Range[3, 5, 3, 9].Autofit();
                  book.Worksheets[sheet].Range[3, 5, 3, 9].Font.Bold = true;
                  if (regoptt == "Composition_Scheme")
                      book.Worksheets[sheet].Cells["E3"].Value = "Tax due";
                  else
                      book.Worksheets[sheet].Cells["E3"].Value = "Tax due (Gross / Net tax liability)";
                  book.Worksheets[sheet].Range[3, 11, 3, 15].Merge();
                  book.Worksheets[sheet].Range[3, 11, 3, 15].WrapText = true;
                  book.Worksheets[sheet].Range[3, 11, 3, 15].Autofit();
                  book.Worksheets[sheet].Range[3, 11, 3, 15].Font.Bold = true;
                  book.Worksheets[sheet].Range[3, 16, 3, 20].Merge();
                  book.Worksheets[sheet].Range[3, 16, 3, 20].WrapText = true;
                  book.Worksheets[sheet].Range[3, 16, 3, 20].Autofit();
                  book.Worksheets[sheet].Range[3, 16, 3, 20].Font.Bold = true;
                  book.Worksheets[sheet].Range[3, 21, 3, 25].Merge();
                  book.Worksheets[sheet].Range[3, 21, 3, 25].WrapText = true;
                  book.Worksheets[sheet].Range[3, 21, 3, 25].Autofit();
                  book.Worksheets[sheet].Range[3, 21, 3, 25].Font.Bold = true;

                  // Replaces the "Interest rate" text set earlier, so J3 ends as "Interest" and J4
                  // stays blank.
                  book.Worksheets[sheet].Cells["J3"].Value = "Interest";

                  // Centres both the single headings (A–D, J) and the merged group headings across
                  // the full row-3 width.
                  book.Worksheets[sheet].Range[3, 1, 3, LRnum].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;


                  book.Worksheets[sheet].Cells["A4"].Value = "";
                  book.Worksheets[sheet].Cells["B4"].Value = "";
                  book.Worksheets[sheet].Cells["C4"].Value = "";
                  book.Worksheets[sheet].Cells["D4"].Value = "";
                  book.Worksheets[sheet].Cells["E4"].Value = "IGST";
                  book.Worksheets[sheet].Cells["F4"].Value = "CGST";
                  book.Worksheets[sheet].Cells["G4"].Value = "SGST";
                  book.Worksheets[sheet].Cells["H4"].Value = "Cess";
                  book.Worksheets[sheet].Cells["I4"].Value = "Total";
                  book.Worksheets[sheet].Cells["J4"].Value = "";
                  book.Worksheets[sheet].Cells["K4"].Value = "IGST";
                  book.Worksheets[sheet].Cells["L4"].Value = "CGST";
                  book.Worksheets[sheet].Cells["M4"].Value = "SGST";
                  book.Worksheets[sheet].Cells["N4"].Value = "Cess";
                  book.Worksheets[sheet].Cells["O4"].Value = "Total";
                  book.Worksheets[sheet].Cells["P4"].Value = "IGST";
                  book.Worksheets[sheet].Cells["Q4"].Value = "CGST";
                  book.Worksheets[sheet].Cells["R4"].Value = "SGST";
                  book.Worksheets[sheet].Cells["S4"].Value = "Cess";
                  book.Worksheets[sheet].Cells["T4"].Value = "Total";
                  book.Worksheets[sheet].Cells["U4"].Value = "IGST";
                  book.Worksheets[sheet].Cells["V4"].Value = "CGST";
                  book.Worksheets[sheet].Cells["W4"].Value = "SGST";
                  book.Worksheets[sheet].Cells["X4"].Value = "Cess";
                  book.Worksheets[sheet].Cells["Y4"].Value = "Total";
                  // cell still holds "A2" from the title step, so this bolds the company line
                  // again.
                  book.Worksheets[sheet].Cells[cell].Font.Bold = true;
                  book.Worksheets[sheet].Range[3, 1, 4, LRnum].Font.Bold = true;
                  // Freezes the panes below row 4 so the two heading rows stay visible while
                  // scrolling through the period rows.
                  book.Worksheets[sheet].SplitRow = 4;
                  book.Worksheets[sheet].FreezePanes = true;
                  // Writes one sheet row per table-0 row in order: the first period goes to row 5,
                  // the second to row 6, and so on.
                  for (int zx = 0; zx < ds.Tables[0].Rows.Count; zx++)
                  {
                      DataRow dr = ds.Tables[0].Rows[zx];
                      // The sheet row is the base row plus the zero-based table index; for
                      // example, zx = 3 gives j = 8.
                      j = i + zx;
                      
                      book.Worksheets[sheet].Cells["A" + j].Value = dr["period_nm"].ToString();
                      if (dr["dueDate"] != null) book.Worksheets[sheet].Cells["B" + j].Value =  dr["dueDate"].ToString();
                      if (dr["FilingDate"] != null) book.Worksheets[sheet].Cells["C" + j].Value = dr["FilingDate"].ToString();
                      if (dr["noofdays"] != null) book.Worksheets[sheet].Cells["D" + j].Value =  dr["noofdays"].ToString();
                      // Amount columns go through print_excelValueCommasep, which writes a
                      // formatted decimal and leaves the cell empty for blank, "0" and "0.00"
                      // values, so zero amounts show as empty cells.
                      if (!string.IsNullOrEmpty(dr["igst_lib"].ToString()))
                          print_excelValueCommasep(ref book, "E" + j, dr["igst_lib"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cgst_lib"].ToString()))
                          print_excelValueCommasep(ref book, "F" + j, dr["cgst_lib"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["sgst_lib"].ToString()))
                          print_excelValueCommasep(ref book, "G" + j, dr["sgst_lib"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cess_lib"].ToString()))
                          print_excelValueCommasep(ref book, "H" + j, dr["cess_lib"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["total_lib"].ToString()))
                          print_excelValueCommasep(ref book, "I" + j, dr["total_lib"].ToString(), sheet);
                      // The rate is written as text, not through the numeric helper, so it gets no
                      // number format.
                      if (dr["intrate"] != null) book.Worksheets[sheet].Cells["J" + j].Value = dr["intrate"].ToString();
                      if (!string.IsNullOrEmpty(dr["igst_int"].ToString()))
                          print_excelValueCommasep(ref book, "K" + j, dr["igst_int"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cgst_int"].ToString()))
                          print_excelValueCommasep(ref book, "L" + j, dr["cgst_int"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["sgst_int"].ToString()))
                          print_excelValueCommasep(ref book, "M" + j, dr["sgst_int"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cess_int"].ToString()))
                          print_excelValueCommasep(ref book, "N" + j, dr["cess_int"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["total_int"].ToString()))
                          print_excelValueCommasep(ref book, "O" + j, dr["total_int"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["igst_int_paid"].ToString()))
                          print_excelValueCommasep(ref book, "P" + j, dr["igst_int_paid"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cgst_int_paid"].ToString()))
                          print_excelValueCommasep(ref book, "Q" + j, dr["cgst_int_paid"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["sgst_int_paid"].ToString()))
                          print_excelValueCommasep(ref book, "R" + j, dr["sgst_int_paid"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cess_int_paid"].ToString()))
                          print_excelValueCommasep(ref book, "S" + j, dr["cess_int_paid"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["total_int_paid"].ToString()))
                          print_excelValueCommasep(ref book, "T" + j, dr["total_int_paid"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["igst_int_bal"].ToString()))
                          print_excelValueCommasep(ref book, "U" + j, dr["igst_int_bal"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cgst_int_bal"].ToString()))
                          print_excelValueCommasep(ref book, "V" + j, dr["cgst_int_bal"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["sgst_int_bal"].ToString()))
                          print_excelValueCommasep(ref book, "W" + j, dr["sgst_int_bal"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cess_int_bal"].ToString()))
                          print_excelValueCommasep(ref book, "X" + j, dr["cess_int_bal"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["total_int_bal"].ToString()))
                          print_excelValueCommasep(ref book, "Y" + j, dr["total_int_bal"].ToString(), sheet);
                      // Right-aligns the numeric part of the row, columns E to Y; the text columns
                      // A to D keep the default alignment.
                      book.Worksheets[sheet].Range[j, 5, j, LRnum].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
                  }
                  // Table 1 gives the totals row, and only its first row is used. It is written
                  // directly under the last period row.
                  if (ds.Tables[1].Rows.Count > 0)
                  {
                      DataRow dr = ds.Tables[1].Rows[0];
                      // With 12 period rows, for example, the totals row lands on 5 + 12 = 17.
                      j = i + ds.Tables[0].Rows.Count;

                      if (dr["period_nm"] != null) book.Worksheets[sheet].Cells["A" + j].Value = dr["period_nm"].ToString();
                      if (dr["dueDate"] != null) book.Worksheets[sheet].Cells["B" + j].Value =  dr["dueDate"].ToString();
                      if (dr["FilingDate"] != null) book.Worksheets[sheet].Cells["C" + j].Value = dr["FilingDate"].ToString();
                      if (dr["noofdays"] != null) book.Worksheets[sheet].Cells["D" + j].Value =  dr["noofdays"].ToString();
                      if (!string.IsNullOrEmpty(dr["igst_lib"].ToString()))
                          print_excelValueCommasep(ref book, "E" + j, dr["igst_lib"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cgst_lib"].ToString()))
                          print_excelValueCommasep(ref book, "F" + j, dr["cgst_lib"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["sgst_lib"].ToString()))
                          print_excelValueCommasep(ref book, "G" + j, dr["sgst_lib"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cess_lib"].ToString()))
                          print_excelValueCommasep(ref book, "H" + j, dr["cess_lib"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["total_lib"].ToString()))
                          print_excelValueCommasep(ref book, "I" + j, dr["total_lib"].ToString(), sheet);
                      if (dr["intrate"] != null) book.Worksheets[sheet].Cells["J" + j].Value = dr["intrate"].ToString();
                      if (!string.IsNullOrEmpty(dr["igst_int"].ToString()))
                          print_excelValueCommasep(ref book, "K" + j, dr["igst_int"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cgst_int"].ToString()))
                          print_excelValueCommasep(ref book, "L" + j, dr["cgst_int"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["sgst_int"].ToString()))
                          print_excelValueCommasep(ref book, "M" + j, dr["sgst_int"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cess_int"].ToString()))
                          print_excelValueCommasep(ref book, "N" + j, dr["cess_int"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["total_int"].ToString()))
                          print_excelValueCommasep(ref book, "O" + j, dr["total_int"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["igst_int_paid"].ToString()))
                          print_excelValueCommasep(ref book, "P" + j, dr["igst_int_paid"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cgst_int_paid"].ToString()))
                          print_excelValueCommasep(ref book, "Q" + j, dr["cgst_int_paid"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["sgst_int_paid"].ToString()))
                          print_excelValueCommasep(ref book, "R" + j, dr["sgst_int_paid"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cess_int_paid"].ToString()))
                          print_excelValueCommasep(ref book, "S" + j, dr["cess_int_paid"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["total_int_paid"].ToString()))
                          print_excelValueCommasep(ref book, "T" + j, dr["total_int_paid"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["igst_int_bal"].ToString()))
                          print_excelValueCommasep(ref book, "U" + j, dr["igst_int_bal"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cgst_int_bal"].ToString()))
                          print_excelValueCommasep(ref book, "V" + j, dr["cgst_int_bal"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["sgst_int_bal"].ToString()))
                          print_excelValueCommasep(ref book, "W" + j, dr["sgst_int_bal"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["cess_int_bal"].ToString()))
                          print_excelValueCommasep(ref book, "X" + j, dr["cess_int_bal"].ToString(), sheet);
                      if (!string.IsNullOrEmpty(dr["total_int_bal"].ToString()))
                          print_excelValueCommasep(ref book, "Y" + j, dr["total_int_bal"].ToString(), sheet);
                      book.Worksheets[sheet].Range[j, 5, j, LRnum].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
                      // Bolds from column D onwards, so the totals row stands out from the period
                      // rows.
                      book.Worksheets[sheet].Range[j, 4, j, LRnum].Font.Bold = true;
                  }
              }
              string year = requestParams["finyear"].ToString();
              byte[] bytes = null;
              if (book != null)
              {
                  Stream strm = new MemoryStream();
                  // Saves in the older .xls format into memory, which matches the
                  // "interestCal.xls" name used for the session entry and the mail attachment.
                  book.SaveAs(strm, NativeExcel.XlFileFormat.xlExcel9795);
                  bytes = new byte[strm.Length];
                  strm.Position = 0;
                  // The position is reset to 0 before reading, because SaveAs leaves the stream at
                  // its end and a read from there would return no bytes.
                  strm.Read(bytes, 0, (int)strm.Length);
                  strm.Close();
                  info = Convert.ToBase64String(bytes);
              }

              // The bytes and file name are stored in session under these keys on both the
              // download path and the mail path.
              Session["ExcelExcel"] = bytes;
              Session["sFilename"] = "interestCal.xls";
              // The action value decides the delivery: "export3bintrst_mail" prepares a mail with
              // the sheet attached, and any other value returns base64 text.
              if (requestParams["action"].ToString() == "export3bintrst_mail")
              {
                  //mail
                  EvraNia.CoMailer.MailUtil mailer = new EvraNia.CoMailer.MailUtil(codeNo);
                  int xyear = 0;
                  int.TryParse(requestParams["finyear"].ToString(), out xyear);
                  // Turns the start year into a two-digit end year for the subject line; for
                  // example, 2021 gives 2021 + 1 - 2000 = 22, shown as "2021-22". If finyear does
                  // not parse, xyear stays 0 and this gives -1999.
                  xyear = xyear + 1 - 2000;
                  var str2 = getCompnameWithGSTN(codeNo) + " : " + "Kindly find attachment of GST Interest calculation sheet for the period of " + requestParams["finyear"].ToString() + "-" + xyear.ToString();
                  var subj = "GST Interest calculation sheet for the period of " + requestParams["finyear"].ToString() + "-" + xyear.ToString();
                  mailer.Subject = subj;
                  mailer.Header = "Dear Sir/Madam,";
                  mailer.Body = str2;
                  mailer.Footer = "By BrineVik";
                  mailer.AddFile(bytes, "interestCal.xls");
                  mailer.MailFrom = "BrineVik";
                  // The configured mailer is placed in session under "Co_Mail" before the redirect
                  // to the report page.
                  Session["Co_Mail"] = mailer;
                  mailer.Redirect("~/BrineVik/Gstr3bInterestrpt.htm", "~/BrineVik/Gstr3bInterestrpt.htm");

              }
              else
              {
                 
                  // Clears any buffered output so the body holds only the base64 text.
                  // Response.End then stops the request, so writeToEnd below is not reached on
                  // this path.
                  Response.Clear();
                  Response.Write(Convert.ToBase64String(bytes));
                  Response.End();
                  return;
              }
          }
          catch (Exception gstrex)
          {
          
              // The exception message is placed inside the JSON string as it stands.
              info = "{ \"status\":\"failed\", \"data\":\"" + gstrex.Message + "\" }";
          }

          writeToEnd(info);
      }

      /// <summary>
      /// Writes a numeric amount into cell s of the given sheet with a thousands-separated,
      /// two-decimal format. For example, "1234.5" shows as 1,234.50.
      /// </summary>
      private void print_excelValueCommasep(ref NativeExcel.IWorkbook book, string s, string printstr,int sheet)
      {
          string item = printstr;
          decimal d_1 = new decimal(0);
          // Blank and zero-valued strings are skipped, so the cell keeps whatever it held before,
          // which is empty on a new sheet. Values such as "0.0" or "0.000" pass this test and are
          // written as 0.00.
          if (item.Trim() != "" && item.Trim() != "0" && item.Trim() != "0.00")
          {
              // Convert.ToDecimal uses the current culture, and text that is not numeric throws a
              // FormatException. That exception propagates to export3bintrst's catch and produces
              // the failed reply.
              d_1 = Convert.ToDecimal(item);
              book.Worksheets[sheet].Cells[s].Value = d_1;
              book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
          }
      }

      /// <summary>
      /// Builds the display name used in the mail body. It prefers businessnm and falls back to
      /// Name, then appends the GSTIN in parentheses when both the name and the GSTIN are
      /// non-empty. For example, the name "N" and the GSTIN "G" give "N (G)", and an empty GSTIN
      /// gives just "N".
      /// </summary>
      private string getCompnameWithGSTN(string codeNo)
      {
          EvraNia.Coffice cof = new Coffice();
          DataRow drow = cof.GetClientDetailDro("Name", codeNo);
          string compname = "";
          if (drow["businessnm"].ToString() != "")
              compname = drow["businessnm"].ToString();
          else
              compname = drow["Name"].ToString();

          string gstn = "";
          if (drow["GSTIN"].ToString() != "")
              gstn = drow["GSTIN"].ToString();

          if (compname != "" && gstn != "")
              compname = compname + " (" + gstn + ")";
          return compname;
      }

      /// <summary>
      /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
      /// a'b becomes a''b. A null value is returned as null.
      /// </summary>
      private static string escapeSql(string value)
      {
          return value == null ? value : value.Replace("'", "''");
      }

      /// <summary>
      /// Deletes the client's interest-report rows for the requested FormNo from the database of
      /// the given financial year, then replies with a success or failed status.
      /// </summary>
      private void delete_ConsointrstMaster()
      {
          string info = "";

          try
          {
              int fyear;
              int period;
              // Either conversion throws on a missing or non-numeric value, which produces the
              // failed reply.
              fyear = Convert.ToInt32(requestParams["finyear"]);
              period = Convert.ToInt32(requestParams["period"]);
              string codeno = Session["GstCodeNo"].ToString();
              string formno = requestParams["FormNo"].ToString();

              string str1 = "";
              str1 = "delete from tbl_gst_Intrst_Rpt ";
              // The session code and FormNo are quote-escaped before being placed into the WHERE
              // clause.
              str1 = str1 + "where  codeno='" + escapeSql(codeno) + "' and FormNo='" + escapeSql(formno) + "' ";
              CommonFunctions = new GSTREFiling.ClsComnFunAll();
              CommonFunctions.ExecNonQryText_Comm(str1, GSTExtLib.DB.ID, fyear);

                info = "{\"status\":\"success\"}";
           
          }
          catch (Exception gstrex)
          {
              
              info = "{\"status\":\"failed\", \"data\":\"" + gstrex.Message + "\"}";
          }

          writeToEnd(info);
      }
      /// <summary>
      /// Updates one period's row in tbl_gst_Intrst_Rpt from a JSON object in the request body.
      /// Only the due date, the filing date and the four liability amount properties become column
      /// assignments; any other property is ignored.
      /// </summary>
      private void save_intrst_itmrow()
      {
          string info = "";

          try
          {
              int fyear, period;
              fyear = Convert.ToInt32(requestParams["finyear"]);
              period = Convert.ToInt32(requestParams["period"]);
              string codeno = Session["GstCodeNo"].ToString();
              string formno = requestParams["FormNo"].ToString();
              string indata = string.Empty;
              // Reads the whole raw POST body; the edited values arrive there as JSON, while the
              // keys that select the row come from requestParams.
              using (StreamReader inputStream = new StreamReader(Request.InputStream))
              {
                  indata = inputStream.ReadToEnd();
              }
              // The cast requires the body to be a JSON object; an array or an empty body throws
              // and leads to the failed reply.
              JObject json = (JObject)JsonConvert.DeserializeObject(indata);
              string str1 = "";

              // "set dateformat dmy" makes SQL Server read the quoted date strings day first, so
              // the date columns must be sent in day/month/year order.
              str1 = "set dateformat dmy; update tbl_gst_Intrst_Rpt set ";
             
              // Each accepted property adds the text "name='value' ,"; for example,
              // {"igst_lib":"1500"} adds " igst_lib='1500' ,".
              foreach (JToken seg1 in json.Children())
              {
                  var tojp = (JProperty)seg1;
                  string paramname = string.Empty;
                  // The "@" prefix is only used in the comparison below; the SQL text itself uses
                  // the bare property name.
                  paramname = "@" + tojp.Name;
                  // The else below belongs to the inner if. A value equal to the marker literal
                  // sets the column to NULL, and any other value is quote-escaped and written as a
                  // string literal.
                  if (paramname == "@dueDate" || paramname == "@FilingDate" || paramname == "@igst_lib" || paramname == "@cgst_lib" || paramname == "@sgst_lib" || paramname == "@cess_lib")
                      if (tojp.Value.ToString() == "#27&;")
                          str1 = str1 + " " + tojp.Name + " =NULL ,";
                      else
                          str1 = str1 + " " + tojp.Name + "='" + escapeSql((string)tojp.Value) + "' ,";
              }
              // The row is chosen by client code, numeric period and FormNo. Period is an int
              // here, so it is concatenated without quotes.
              str1 = str1 + "where  codeno='" + escapeSql(codeno) + "' and Period=" + period + " and FormNo='" + escapeSql(formno) + "' ";
              // Removes the comma left by the last assignment. If no property was accepted, there
              // is no comma to remove and the text goes straight from "set" to "where" with no
              // assignments.
              str1 = str1.Replace(",where", " where");
              CommonFunctions = new GSTREFiling.ClsComnFunAll();
              CommonFunctions.ExecNonQryText_Comm(str1, GSTExtLib.DB.ID, fyear);
              info = "{\"status\":\"success\"}";
          }
          catch (Exception gstrex)
          {
              
              info = "{\"status\":\"failed\", \"data\":\"" + gstrex.Message + "\"}";
          }

          writeToEnd(info);
      }

      /// <summary>
      /// Returns the master interest data for the client as JSON, using the financial year from the
      /// request to choose the database.
      /// </summary>
      private void get_ConsointrstMaster()
      {
          string info = "";
          try
          {
              int fyear;
              int period;
              fyear = Convert.ToInt32(requestParams["finyear"]);
              period = Convert.ToInt32(requestParams["period"]);
              string codeno = Session["GstCodeNo"].ToString();
              string formno = requestParams["FormNo"].ToString();           
              CommonFunctions = new GSTREFiling.ClsComnFunAll();
              // Sends only the action, the client code and a fixed period of "1"; the parsed
              // period and the FormNo are not passed to the procedure.
              object[,] sparam = { { "action", "get_ConsointrstMaster" }, { "codeno", codeno }, {"period","1"} };
              DataSet ds = CommonFunctions.FillDataset_Comm("usp_gst_g3bIntrst_reports",
                      GSTExtLib.DB.ID, fyear, sparam);

              // Compact output, with null fields kept, so every column appears in each serialized
              // row.
              JsonSerializerSettings settings = new JsonSerializerSettings();
              settings.Formatting = Newtonsoft.Json.Formatting.None;
              settings.NullValueHandling = NullValueHandling.Include;

              // Json.NET writes a DataSet as an object keyed by table name, with each table as an
              // array of row objects. That object becomes the "data" member of the status
              // envelope.
              info = JsonConvert.SerializeObject(ds, settings);
              info = "{\"status\":\"success\",\"data\":" + info + "}";
              
          }
          catch (Exception gstrex)
          {
              info = "{\"status\":\"failed\", \"data\":\"" + gstrex.Message + "\"}";
          }

          writeToEnd(info);
      }

      /// <summary>
      /// Returns the period-wise interest calculation for one client, form and period as JSON, in
      /// the same envelope as get_ConsointrstMaster.
      /// </summary>
      private void get_Consointrst()
      {
          string info = "";
          try
          {
              int fyear;
              int period;
              fyear = Convert.ToInt32(requestParams["finyear"]);
              period = Convert.ToInt32(requestParams["period"]);
              string codeno = Session["GstCodeNo"].ToString();
              string formno = requestParams["FormNo"].ToString();
              // The net-credit option must be an integer string; anything else throws and produces
              // the failed reply.
              int usenetCrBalnce = Convert.ToInt32(requestParams["isonNet"]);
              CommonFunctions = new GSTREFiling.ClsComnFunAll();
              // Unlike the export, this passes the parsed int year and period and the string
              // FormNo, plus the period.
              object[,] sparam = { { "action", "get_Consointrst" }, {"codeno", codeno},{"year",fyear},{"isonNet",usenetCrBalnce },
                                  {"FormNo",formno},{"period", period} };
              DataSet ds = CommonFunctions.FillDataset_Comm("usp_gst_g3bIntrst_reports",
                      GSTExtLib.DB.ID, fyear, sparam);

              JsonSerializerSettings settings = new JsonSerializerSettings();
              settings.Formatting = Newtonsoft.Json.Formatting.None;
              settings.NullValueHandling = NullValueHandling.Include;

              info = JsonConvert.SerializeObject(ds, settings);
              info = "{\"status\":\"success\",\"data\":" + info + "}";
             
          }
          catch (Exception gstrex)
          {
              info = "{\"status\":\"failed\", \"data\":\"" + gstrex.Message + "\"}";
          }

          writeToEnd(info);
      }
      
  }
