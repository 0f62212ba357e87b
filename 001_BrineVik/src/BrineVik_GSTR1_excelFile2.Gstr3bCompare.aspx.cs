/*
 * Builds a comparison workbook of GSTR-3B figures against GSTR-1 and GSTR-2A/2B, or against books,
 * for one financial year. It then either writes the workbook back as base64 text or zips it and
 * passes it to a mailer. The method takes its options from QueryStrings and Session. It first
 * hands off to a single-period or yearly grid method when asked, then loads one DataSet: the first
 * table feeds every sum and month block, and an optional second table holds carried-forward
 * differences. Summary rows are written to one sheet while a row counter rw advances, and rw is
 * passed by reference to each month printer so every block lands below the one before. Along the
 * way the method reads and writes the class-level fields dsQRPM and dt_cry_forwrd_cumltiv, and it
 * leaves the period differences in the diff*Cumm_3 and diff*Cumm_4 fields.
 */
using System;
using System.Data;
using System.IO;
using GSTExtLib;
using EvraNia.CommFunctions;


public partial class BrineVik_GSTR1_excelFile2 : System.Web.UI.Page
{
     #region grid from 2015  GSTR3B

    /// <summary>
    /// Entry point for the comparison export. The single-period grid runs only when gridperiod is
    /// positive and viewdtl is empty. The yearly grid runs when viewdtl is exactly "viewdtlyr".
    /// Every other combination builds the workbook: for example, gridperiod 0 with no viewdtl, or
    /// gridperiod 5 with viewdtl "x".
    /// </summary>
    private void print_Gstr3B_SW_Compr_G1()
    {
        
        int inGridPeriod; 
        
        // int.Parse throws if gridperiod is missing or not numeric, so this parameter is required
        // on every path, including the yearly grid path.
        inGridPeriod = int.Parse(QueryStrings["gridperiod"]);

        // viewdtl is checked for emptiness and then compared with the exact lowercase "viewdtlyr".
        // A value that differs only in case falls through to the workbook path.
        string vwdtl = QueryStrings["viewdtl"];
        //grid summary month
        if (inGridPeriod > 0)
        {
            if (string.IsNullOrEmpty(vwdtl))
            {
                // A positive period with no viewdtl renders the single-period grid and returns
                // before any data load or workbook work.
                print_Gstr3B_SW_Compr_G1Monthone(inGridPeriod);
                return;
            }
        }
        //grid summary year
        if (vwdtl == "viewdtlyr")
        {
            // The yearly grid is chosen whatever gridperiod holds, as long as the single-period
            // branch above did not already return.
            G3B_SW_Compr_G1_Yr();
            return;
        }
        

        // i is the worksheet index used by every Worksheets[i] access and passed to each print
        // helper. It stays at 1 because only one sheet is added.
        int i = 1;

        bool send_mail = false;
        // Only the presence of the sendmail key matters. Any value, even an empty one, switches
        // the final step from a direct download to zip-and-mail.
        if (QueryStrings["sendmail"] != null)
            send_mail = true;

        int vFinyear = int.Parse(QueryStrings["finyear"]);
        // Builds the year span shown in the titles; for example, finyear 2021 gives "2021-2022".
        string sFinyear = vFinyear + "-" + Convert.ToString(vFinyear + 1);
        int vPeriod = int.Parse(QueryStrings["period"]);

        // Session["GstCodeNo"] must be set, because calling ToString on a missing session entry
        // throws.
        string sGstCodeNo = Session["GstCodeNo"].ToString();

        string sfil_opt = QueryStrings["filopt"];
        string suppy_typ = QueryStrings["suppy_typ"];

        // Defaults to "2A". Only the exact value "2B" changes the titles, the section 4 label, the
        // mail attachment name and the redirect page. Any other value gets the 2A wording but is
        // still passed unchanged to the data call.
        string sFrmno = "2A";
        if (!string.IsNullOrEmpty(QueryStrings["frmno"]))
            sFrmno = QueryStrings["frmno"].ToString();

        string sTitle = string.Empty;
        string sTitle1 = string.Empty;

        // The connection is built for the chosen financial year, so the filing-option lookup below
        // reads that year's data.
        EvraNia.CommFunctions.dataConnSQL dbGstSw = new EvraNia.CommFunctions.dataConnSQL(DB.ID,vFinyear);

        // Single quotes in the code are doubled so the value stays inside the SQL string literal.
        // Each quarter option falls back to 'M' when it is null, so a missing option is later
        // treated as not quarterly.
        string sSqlQryGinfo = "select codeno,isnull(Qtr1Opt,'M') Qtr1Opt,isnull(Qtr2Opt,'M') Qtr2Opt,isnull(Qtr3Opt,'M') Qtr3Opt,isnull(Qtr4Opt,'M') Qtr4Opt  from tbl_gst_ginfo where codeno = '" + sGstCodeNo.Replace("'", "''") + "'";
        // dsQRPM is a class-level field. It is read only by the month selection for years 2020 and
        // later, which takes its first row.
        dsQRPM = dbGstSw.FillDataset(sSqlQryGinfo, CommandType.Text);

        System.Data.DataSet ds = new System.Data.DataSet();
        // Only "book" takes the books query. Every other supply type, including "out", goes
        // through the GSTR-1/2A/2B query, which also receives the form number.
        if (suppy_typ == "book")
        {
            ds = new Cls3BCommon1().GetTotSumm_G1G3b_SWData_Book_EX(sGstCodeNo, vFinyear, vPeriod, sfil_opt, suppy_typ);
            // A second table, when returned, becomes the carry-forward source. Otherwise
            // dt_cry_forwrd_cumltiv keeps whatever it already held, and the cumulative rows and
            // the closing previous-year print read that value as it is.
            if (ds.Tables.Count > 1)
                dt_cry_forwrd_cumltiv = ds.Tables[1];
            // sTitle is the red heading in row 2 and is reused in the mail body. sTitle1 becomes
            // the sheet name.
            sTitle = "Comparison of GSTR-3B with Books for the year " + sFinyear + ".";
            sTitle1 = "Compare 3B with Books";
        }
        else
        {
            ds = new Cls3BCommon1().GetTotSumm_G1G3b_SWData_TilMnth_EX(sGstCodeNo, vFinyear, vPeriod, sfil_opt, suppy_typ, sFrmno);
            if (ds.Tables.Count > 1)
                dt_cry_forwrd_cumltiv = ds.Tables[1];

            // Within the non-book path, the form number picks the 2B or 2A wording of both titles.
            if (sFrmno == "2B")
            {
                sTitle = "Comparison of GSTR-3B with GSTR-1 & GSTR-2B for the year " + sFinyear + ".";
                sTitle1 = "Compare 3B with GSTR-1 and 2B";
            }
            else
            {
                sTitle = "Comparison of GSTR-3B with GSTR-1 & GSTR-2A for the year " + sFinyear + ".";
                sTitle1 = "Compare 3B with GSTR-1 and 2A";
            }
        }

        // Each row of this table is tagged by pointnm and mst_id. The summary loop below and every
        // month block filter this same table.
        System.Data.DataTable dt = ds.Tables[0]; // Common To all Below code

       




        // Seven columns, A to G, hold the label, taxable value, IGST, CGST, SGST, CESS and total
        // GST. clmn bounds the merges and header styling; the section 4 heading merges only six.
        int clmn = 7;
        NativeExcel.IWorkbook oWB = NativeExcel.Factory.CreateWorkbook();
        // Rendering, saving and sending all sit inside this check, so no workbook means the method
        // ends without writing a response.
        if (oWB != null)
        {


            // The printed party name is looked up by sCodeNo and the year, not by the session's
            // GstCodeNo.
            string name = ((GSTREFiling.ClsComnFunAll)new GSTREFiling.GSTR9CComman()).GetPrintablePartyName(sCodeNo, vFinyear); 

            string val = "";



            // Adds the sheet that every Worksheets[i] call below writes to.
            oWB.Worksheets.Add();

            int rw = 1;

            // Cell addresses are built as a column letter plus rw, so each rw++ moves every later
            // write down one row.
            string cell = "A" + rw.ToString();

            // Widths are set through the first-row cells but apply to the whole column. Column A
            // is wider because it holds the row labels.
            oWB.Worksheets[i].Cells["A1"].ColumnWidth = Convert.ToDouble(35);
            oWB.Worksheets[i].Cells["B1"].ColumnWidth = Convert.ToDouble(25);
            oWB.Worksheets[i].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
            oWB.Worksheets[i].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
            oWB.Worksheets[i].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
            oWB.Worksheets[i].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
            oWB.Worksheets[i].Cells["G1"].ColumnWidth = Convert.ToDouble(15);

            // All sTitle1 values are at most 29 characters, which keeps the sheet name under
            // Excel's 31-character limit.
            oWB.Worksheets[i].Name = sTitle1;
            oWB.Worksheets[i].Cells[cell].Font.Name = "Arial";
            oWB.Worksheets[i].Cells[cell].Font.Size = 10;
            oWB.Worksheets[i].Cells[cell].Value = name;
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            // Row 1 holds the party name, merged across A to G.
            oWB.Worksheets[i].Range[rw, 1, rw, clmn].Merge();

            rw++;

            cell = "A" + rw.ToString();

            oWB.Worksheets[i].Cells[cell].Font.Name = "Arial";
            oWB.Worksheets[i].Cells[cell].Font.Size = 10;
            oWB.Worksheets[i].Cells[cell].Value = sTitle;
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Range[rw, 1, rw, clmn].Merge();
            // Row 2 holds the title in red. The two increments below leave row 3 empty.
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;

            rw++;

            rw++;
            cell = "A" + rw.ToString();

            oWB.Worksheets[i].Cells[cell].Font.Name = "Arial";
            oWB.Worksheets[i].Cells[cell].Font.Size = 10;
            // Row 4 is the "Grand Total" band, with white text on the ColHeading fill.
            oWB.Worksheets[i].Cells[cell].Value = "Grand Total";
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.White;
            oWB.Worksheets[i].Cells[cell].Interior.Color = ColHeading;

            rw++;
            cell = "A" + rw.ToString();

            oWB.Worksheets[i].Cells[cell].Font.Name = "Arial";
            oWB.Worksheets[i].Cells[cell].Font.Size = 10;
            // Row 5 is the heading for the outward supplies section, merged across all seven
            // columns.
            oWB.Worksheets[i].Cells[cell].Value = "3.1 Details of Outward Supplies";
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Range[rw, 1, rw, clmn].Merge();

            rw++;
            cell = "A" + rw.ToString();

            // Row 6 is the column header row. Each header cell is centred, bold and boxed on all
            // four edges.
            oWB.Worksheets[i].Cells[cell].Value = "Grand Total As Per..";
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            cell = "B" + rw.ToString();

            oWB.Worksheets[i].Cells[cell].Value = "Total Taxable Value";
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            cell = "C" + rw.ToString();

            oWB.Worksheets[i].Cells[cell].Value = "IGST";
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            cell = "D" + rw.ToString();

            oWB.Worksheets[i].Cells[cell].Value = "CGST";
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            cell = "E" + rw.ToString();

            oWB.Worksheets[i].Cells[cell].Value = "SGST";
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            cell = "F" + rw.ToString();

            oWB.Worksheets[i].Cells[cell].Value = "CESS";
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            // Once F is written, the whole A to G header row is wrapped, filled with
            // ColHeadingGrid and given outer borders. The same styling is applied again after G.
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Range[rw, 1, rw, clmn].WrapText = true;
            oWB.Worksheets[i].Range[rw, 1, rw, clmn].Interior.Color = ColHeadingGrid;
            oWB.Worksheets[i].Cells[rw, 1, rw, clmn].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[rw, 1, rw, clmn].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[rw, 1, rw, clmn].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[rw, 1, rw, clmn].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            cell = "G" + rw.ToString();

            oWB.Worksheets[i].Cells[cell].Value = "Total GST";
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[cell].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Range[rw, 1, rw, clmn].WrapText = true;
            oWB.Worksheets[i].Range[rw, 1, rw, clmn].Interior.Color = ColHeadingGrid;
            oWB.Worksheets[i].Cells[rw, 1, rw, clmn].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[rw, 1, rw, clmn].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[rw, 1, rw, clmn].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            oWB.Worksheets[i].Cells[rw, 1, rw, clmn].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            // One set of five sums per source and section. All start at zero, so a source with no
            // matching rows prints 0.00.
            decimal dc_grt_tot_txo = 0;
            decimal dc_grt_tot_igst = 0;
            decimal dc_grt_tot_cgst = 0;
            decimal dc_grt_tot_sgst = 0;
            decimal dc_grt_tot_cess = 0;

            decimal dc_grt_amendTot_txo = 0;
            decimal dc_grt_amendTot_igst = 0;
            decimal dc_grt_amendTot_cgst = 0;
            decimal dc_grt_amendTot_sgst = 0;
            decimal dc_grt_amendTot_cess = 0;

            decimal dc_grt_tot_txo_gstr3b = 0;
            decimal dc_grt_tot_igst_gstr3b = 0;
            decimal dc_grt_tot_cgst_gstr3b = 0;
            decimal dc_grt_tot_sgst_gstr3b = 0;
            decimal dc_grt_tot_cess_gstr3b = 0;

            decimal dc_grt_tot_txo_gstr1 = 0;
            decimal dc_grt_tot_igst_gstr1 = 0;
            decimal dc_grt_tot_cgst_gstr1 = 0;
            decimal dc_grt_tot_sgst_gstr1 = 0;
            decimal dc_grt_tot_cess_gstr1 = 0;

            decimal dc_grt_tot_txo_extpt5_gstr3b = 0;
            decimal dc_grt_tot_igst_extpt5_gstr3b = 0;
            decimal dc_grt_tot_cgst_extpt5_gstr3b = 0;
            decimal dc_grt_tot_sgst_extpt5_gstr3b = 0;
            decimal dc_grt_tot_cess_extpt5_gstr3b = 0;

            decimal dc_grt_tot_txo_extpt5_gstr1 = 0;
            decimal dc_grt_tot_igst_extpt5_gstr1 = 0;
            decimal dc_grt_tot_cgst_extpt5_gstr1 = 0;
            decimal dc_grt_tot_sgst_extpt5_gstr1 = 0;
            decimal dc_grt_tot_cess_extpt5_gstr1 = 0;

            // A single pass over the data table. Each branch needs a distinct pointnm and mst_id
            // pair, so a row adds to at most one set of sums, and rows with other tags are ignored
            // here.
            for (int r = 0; r < dt.Rows.Count; r++)
            {
                // For GSTR3B start
                if (dt.Rows[r]["pointnm"].ToString() == "GSTR3B" && dt.Rows[r]["mst_id"].ToString() == "3B3_1")
                {
                    // Sums GSTR-3B outward rows; for example, two rows with tot_txval 600 and 400
                    // give 1000.
                    dc_grt_tot_txo += CDec(dt.Rows[r]["tot_txval"].ToString());
                    dc_grt_tot_igst += CDec(dt.Rows[r]["igst"].ToString());
                    dc_grt_tot_cgst += CDec(dt.Rows[r]["cgst"].ToString());
                    dc_grt_tot_sgst += CDec(dt.Rows[r]["sgst"].ToString());
                    dc_grt_tot_cess += CDec(dt.Rows[r]["cess"].ToString());
                }
                // GSTR-1 outward rows. In the book path the same tag supplies the figures printed
                // as "GSTR-1(Book)".
                if (dt.Rows[r]["pointnm"].ToString() == "GSTR1" && dt.Rows[r]["mst_id"].ToString() == "3B3_1")
                {
                    dc_grt_tot_txo_gstr1 += CDec(dt.Rows[r]["tot_txval"].ToString());
                    dc_grt_tot_igst_gstr1 += CDec(dt.Rows[r]["igst"].ToString());
                    dc_grt_tot_cgst_gstr1 += CDec(dt.Rows[r]["cgst"].ToString());
                    dc_grt_tot_sgst_gstr1 += CDec(dt.Rows[r]["sgst"].ToString());
                    dc_grt_tot_cess_gstr1 += CDec(dt.Rows[r]["cess"].ToString());
                }
                // Amendment rows count only when the supply type is "out". Other types leave the
                // amendment sums at zero, so the difference below reduces to 3B minus GSTR-1.
                if (suppy_typ == "out")
                {
                    if (dt.Rows[r]["pointnm"].ToString() == "GSTR1Amend" && dt.Rows[r]["mst_id"].ToString() == "3B3_1")
                    {
                        dc_grt_amendTot_txo += CDec(dt.Rows[r]["tot_txval"].ToString());
                        dc_grt_amendTot_igst += CDec(dt.Rows[r]["igst"].ToString());
                        dc_grt_amendTot_cgst += CDec(dt.Rows[r]["cgst"].ToString());
                        dc_grt_amendTot_sgst += CDec(dt.Rows[r]["sgst"].ToString());
                        dc_grt_amendTot_cess += CDec(dt.Rows[r]["cess"].ToString());
                    }
                }

                // Rows tagged 3B4_C feed the Eligible ITC section, kept apart from the outward
                // sums.
                if (dt.Rows[r]["pointnm"].ToString() == "GSTR3B" && dt.Rows[r]["mst_id"].ToString() == "3B4_C")
                {
                    dc_grt_tot_txo_extpt5_gstr3b += CDec(dt.Rows[r]["tot_txval"].ToString());
                    dc_grt_tot_igst_extpt5_gstr3b += CDec(dt.Rows[r]["igst"].ToString());
                    dc_grt_tot_cgst_extpt5_gstr3b += CDec(dt.Rows[r]["cgst"].ToString());
                    dc_grt_tot_sgst_extpt5_gstr3b += CDec(dt.Rows[r]["sgst"].ToString());
                    dc_grt_tot_cess_extpt5_gstr3b += CDec(dt.Rows[r]["cess"].ToString());
                }
                // The comparison side of the ITC section comes from rows tagged GSTR1 under 3B4_C.
                // They are printed later under a GSTR-2A, GSTR-2B or GSTR-2(Book) label.
                if (dt.Rows[r]["pointnm"].ToString() == "GSTR1" && dt.Rows[r]["mst_id"].ToString() == "3B4_C")
                {
                    dc_grt_tot_txo_extpt5_gstr1 += CDec(dt.Rows[r]["tot_txval"].ToString());
                    dc_grt_tot_igst_extpt5_gstr1 += CDec(dt.Rows[r]["igst"].ToString());
                    dc_grt_tot_cgst_extpt5_gstr1 += CDec(dt.Rows[r]["cgst"].ToString());
                    dc_grt_tot_sgst_extpt5_gstr1 += CDec(dt.Rows[r]["sgst"].ToString());
                    dc_grt_tot_cess_extpt5_gstr1 += CDec(dt.Rows[r]["cess"].ToString());
                }
                // For GSTR3B end
            }

            // Total GST adds the four tax heads and leaves out taxable value; for example, IGST
            // 100, CGST 50, SGST 50 and CESS 10 give 210.
            decimal dTotgst = dc_grt_tot_igst + dc_grt_tot_cgst + dc_grt_tot_sgst + dc_grt_tot_cess;
            decimal dTotgst_gstr1 = dc_grt_tot_igst_gstr1 + dc_grt_tot_cgst_gstr1 + dc_grt_tot_sgst_gstr1 + dc_grt_tot_cess_gstr1;
            decimal dTotgstAmend = dc_grt_amendTot_igst + dc_grt_amendTot_cgst + dc_grt_amendTot_sgst + dc_grt_amendTot_cess;
            decimal dTotgst_extpt5_gstr3b = dc_grt_tot_igst_extpt5_gstr3b + dc_grt_tot_cgst_extpt5_gstr3b + dc_grt_tot_sgst_extpt5_gstr3b + dc_grt_tot_cess_extpt5_gstr3b;
            decimal dTotgst_extpt5_gstr1 = dc_grt_tot_igst_extpt5_gstr1 + dc_grt_tot_cgst_extpt5_gstr1 + dc_grt_tot_sgst_extpt5_gstr1 + dc_grt_tot_cess_extpt5_gstr1;

            // Row 7 is the GSTR-3B outward line. It comes after the header row, with no blank row
            // between.
            rw++;
            cell = "A" + rw.ToString();
            val = "GSTR-3B";
            // In every call here, flag 0 marks the label column and flag 1 marks an amount.
            // Amounts are passed as preformatted strings.
            print_excelValueMultiplesheet(ref oWB, cell, val, 0, false, i);


            cell = "B" + rw.ToString();
            // "####0.00" gives two decimals with no digit grouping; for example, 1234567.5 prints
            // as "1234567.50" and -12.3 as "-12.30".
            val = dc_grt_tot_txo.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "C" + rw.ToString();
            val = dc_grt_tot_igst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "D" + rw.ToString();
            val = dc_grt_tot_cgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "E" + rw.ToString();
            val = dc_grt_tot_sgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "F" + rw.ToString();
            val = dc_grt_tot_cess.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "G" + rw.ToString();
            val = dTotgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            rw++;
            cell = "A" + rw.ToString();
            // The source label changes to "GSTR-1(Book)" in the book path; the figures come from
            // the same GSTR1-tagged sums.
            val = suppy_typ == "book" ? "GSTR-1(Book)" : "GSTR-1";
            print_excelValueMultiplesheet(ref oWB, cell, val, 0, false, i);


            cell = "B" + rw.ToString();
            val = dc_grt_tot_txo_gstr1.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "C" + rw.ToString();
            val = dc_grt_tot_igst_gstr1.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "D" + rw.ToString();
            val = dc_grt_tot_cgst_gstr1.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "E" + rw.ToString();
            val = dc_grt_tot_sgst_gstr1.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "F" + rw.ToString();
            val = dc_grt_tot_cess_gstr1.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "G" + rw.ToString();
            val = dTotgst_gstr1.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            // The amendment row exists only for "out", so in that case every later row sits one
            // row lower.
            if (suppy_typ == "out")
            {
                rw++;
                cell = "A" + rw.ToString();
                val = "GSTR-1 Amend(Difference)";
                print_excelValueMultiplesheet(ref oWB, cell, val, 0, false, i);


                cell = "B" + rw.ToString();
                val = dc_grt_amendTot_txo.ToString("####0.00");
                print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


                cell = "C" + rw.ToString();
                val = dc_grt_amendTot_igst.ToString("####0.00");
                print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


                cell = "D" + rw.ToString();
                val = dc_grt_amendTot_cgst.ToString("####0.00");
                print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


                cell = "E" + rw.ToString();
                val = dc_grt_amendTot_sgst.ToString("####0.00");
                print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


                cell = "F" + rw.ToString();
                val = dc_grt_amendTot_cess.ToString("####0.00");
                print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


                cell = "G" + rw.ToString();
                val = dTotgstAmend.ToString("####0.00");
                print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);

            }
            /////////////////////////////////// GSTR 1 Done//////////////////////////////////////////////

            decimal difgt = dc_grt_tot_txo - (dc_grt_tot_txo_gstr1 + dc_grt_amendTot_txo);
            // Each difference is 3B minus (GSTR-1 plus amendment). For example, 3B taxable 1000,
            // GSTR-1 900 and amendment 50 give 50; in the book path the amendment is zero, so the
            // result would be 100.
            decimal difigst = dc_grt_tot_igst - (dc_grt_tot_igst_gstr1 + dc_grt_amendTot_igst);
            decimal difcgst = dc_grt_tot_cgst - (dc_grt_tot_cgst_gstr1 + dc_grt_amendTot_cgst);
            decimal difsgst = dc_grt_tot_sgst - (dc_grt_tot_sgst_gstr1 + dc_grt_amendTot_sgst);
            decimal difcess = dc_grt_tot_cess - (dc_grt_tot_cess_gstr1 + dc_grt_amendTot_cess);
            // The total-GST difference equals the sum of the four tax-head differences, so column
            // G agrees with C to F on the difference row.
            decimal dTotgsti = dTotgst - (dTotgst_gstr1 + dTotgstAmend);

            // The outward differences are kept in class-level fields. diff6Cumm_3 adds all five,
            // taxable value included; for example, 50, 5, 2, 2 and 1 give 60, while column G shows
            // 10.
            diff1Cumm_3 = difgt;
            diff2Cumm_3 = difigst;
            diff3Cumm_3 = difcgst;
            diff4Cumm_3 = difsgst;
            diff5Cumm_3 = difcess;
            diff6Cumm_3 = diff1Cumm_3 + diff2Cumm_3 + diff3Cumm_3 + diff4Cumm_3 + diff5Cumm_3;

            rw++;

            cell = "A" + rw.ToString();
            // The book path prints a plain "Difference" label. The other paths spell out the
            // formula used above.
            val = suppy_typ == "book" ? "Difference" : "(3B - (GSTR-1 + Amend)) Difference";
            print_excelValueMultiplesheet(ref oWB, cell, val, 0, false, i);
            oWB.Worksheets[i].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
            // The label and all six amounts on the difference row are printed in red.
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "B" + rw.ToString();
            val = difgt.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "C" + rw.ToString();
            val = difigst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;

            cell = "D" + rw.ToString();
            val = difcgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "E" + rw.ToString();
            val = difsgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "F" + rw.ToString();
            val = difcess.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "G" + rw.ToString();
            val = dTotgsti.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;

            // Cumulative figures start from this period's differences. diffTotCumm adds only the
            // four tax heads, the same rule as column G.
            decimal difCummgt = diff1Cumm_3;
            decimal difCummigst = diff2Cumm_3;
            decimal difCummcgst = diff3Cumm_3;
            decimal difCummsgst = diff4Cumm_3;
            decimal difCummcess = diff5Cumm_3;
            decimal diffTotCumm = difCummigst + difCummcgst + difCummsgst + difCummcess;
            // Defaults to 0, so an empty carry-forward table adds nothing here or in the ITC
            // section.
            int status_prevpick = 0;
            if (dt_cry_forwrd_cumltiv.Rows.Count > 0)
            {
                try
                {
                    // A DBNull, a non-numeric value or a missing column throws inside the
                    // conversion and is caught, leaving 0; a stored "1" gives 1.
                    status_prevpick = Convert.ToInt16(dt_cry_forwrd_cumltiv.Rows[0]["status_prevpick"]);
                }
                catch (Exception)
                {
                    status_prevpick = 0;
                }
                // Only a value of 1 adds the first carry-forward row. For example, an IGST period
                // difference of 5 plus a carried 20 prints 25.
                if (status_prevpick == 1)
                {
                    difCummgt += CDec(dt_cry_forwrd_cumltiv.Rows[0]["tot_txval"]);
                    difCummigst += CDec(dt_cry_forwrd_cumltiv.Rows[0]["igst"]);
                    difCummcgst += CDec(dt_cry_forwrd_cumltiv.Rows[0]["cgst"]);
                    difCummsgst += CDec(dt_cry_forwrd_cumltiv.Rows[0]["sgst"]);
                    difCummcess += CDec(dt_cry_forwrd_cumltiv.Rows[0]["cess"]);
                    // The total is recomputed after the additions so column G matches the updated
                    // tax heads.
                    diffTotCumm = difCummigst + difCummcgst + difCummsgst + difCummcess;
                }
            }

            rw++;

            cell = "A" + rw.ToString();
            val = "Cumulative Difference";
            // On the cumulative row only the label is red; the amounts keep the helper's default
            // styling.
            print_excelValueMultiplesheet(ref oWB, cell, val, 0, false, i);
            oWB.Worksheets[i].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "B" + rw.ToString();
            val = difCummgt.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);

            cell = "C" + rw.ToString();
            val = difCummigst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "D" + rw.ToString();
            val = difCummcgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);

            cell = "E" + rw.ToString();
            val = difCummsgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "F" + rw.ToString();
            val = difCummcess.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "G" + rw.ToString();
            val = diffTotCumm.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);

            ///////////////////////////////////////// // ebligible Itc ///////////////
            rw++;
            cell = "A" + rw.ToString();

            oWB.Worksheets[i].Cells[cell].Font.Name = "Arial";
            oWB.Worksheets[i].Cells[cell].Font.Size = 10;
            // The Eligible ITC heading merges A to F, one column fewer than the outward section
            // heading.
            oWB.Worksheets[i].Cells[cell].Value = "4 Eligible ITC";
            oWB.Worksheets[i].Cells[cell].Font.Bold = true;
            oWB.Worksheets[i].Range[rw, 1, rw, 6].Merge();

            rw++;
            cell = "A" + rw.ToString();
            // The GSTR-3B ITC line uses the 3B4_C sums collected in the loop.
            val = "GSTR-3B";
            print_excelValueMultiplesheet(ref oWB, cell, val, 0, false, i);


            cell = "B" + rw.ToString();
            val = dc_grt_tot_txo_extpt5_gstr3b.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "C" + rw.ToString();
            val = dc_grt_tot_igst_extpt5_gstr3b.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "D" + rw.ToString();
            val = dc_grt_tot_cgst_extpt5_gstr3b.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "E" + rw.ToString();
            val = dc_grt_tot_sgst_extpt5_gstr3b.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "F" + rw.ToString();
            val = dc_grt_tot_cess_extpt5_gstr3b.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "G" + rw.ToString();
            val = dTotgst_extpt5_gstr3b.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            rw++;

            // The book path always prints "GSTR-2(Book)". Otherwise the form number chooses
            // "GSTR-2B" or "GSTR-2A".
            if (sFrmno == "2B")
            {
                cell = "A" + rw.ToString();
                val = suppy_typ == "book" ? "GSTR-2(Book)" : "GSTR-2B";
            }
            else
            {
                cell = "A" + rw.ToString();
                val = suppy_typ == "book" ? "GSTR-2(Book)" : "GSTR-2A";
            }
            print_excelValueMultiplesheet(ref oWB, cell, val, 0, false, i);


            cell = "B" + rw.ToString();
            val = dc_grt_tot_txo_extpt5_gstr1.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "C" + rw.ToString();
            val = dc_grt_tot_igst_extpt5_gstr1.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "D" + rw.ToString();
            val = dc_grt_tot_cgst_extpt5_gstr1.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "E" + rw.ToString();
            val = dc_grt_tot_sgst_extpt5_gstr1.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "F" + rw.ToString();
            val = dc_grt_tot_cess_extpt5_gstr1.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "G" + rw.ToString();
            val = dTotgst_extpt5_gstr1.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);

            // The ITC difference is plain 3B minus the other side, with no amendment term. The
            // text variables are reused from the outward section.
            difgt = dc_grt_tot_txo_extpt5_gstr3b - dc_grt_tot_txo_extpt5_gstr1;
            difigst = dc_grt_tot_igst_extpt5_gstr3b - dc_grt_tot_igst_extpt5_gstr1;
            difcgst = dc_grt_tot_cgst_extpt5_gstr3b - dc_grt_tot_cgst_extpt5_gstr1;
            difsgst = dc_grt_tot_sgst_extpt5_gstr3b - dc_grt_tot_sgst_extpt5_gstr1;
            difcess = dc_grt_tot_cess_extpt5_gstr3b - dc_grt_tot_cess_extpt5_gstr1;
            dTotgsti = dTotgst_extpt5_gstr3b - dTotgst_extpt5_gstr1;

            // Keeps the ITC differences in their own class-level fields. As above, diff6Cumm_4
            // adds all five, taxable value included.
            diff1Cumm_4 = difgt;
            diff2Cumm_4 = difigst;
            diff3Cumm_4 = difcgst;
            diff4Cumm_4 = difsgst;
            diff5Cumm_4 = difcess;
            diff6Cumm_4 = diff1Cumm_4 + diff2Cumm_4 + diff3Cumm_4 + diff4Cumm_4 + diff5Cumm_4;

            rw++;

            cell = "A" + rw.ToString();
            val = "Difference";
            print_excelValueMultiplesheet(ref oWB, cell, val, 0, false, i);
            oWB.Worksheets[i].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "B" + rw.ToString();
            val = difgt.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "C" + rw.ToString();
            val = difigst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "D" + rw.ToString();
            val = difcgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "E" + rw.ToString();
            val = difsgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "F" + rw.ToString();
            val = difcess.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "G" + rw.ToString();
            val = dTotgsti.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;

            // Clears the cumulative variables before rebuilding them from the ITC differences, so
            // the outward carry-forward does not flow into this section.
            diffTotCumm = 0; difCummcess = 0; difCummsgst = 0; difCummcgst = 0; difCummigst = 0; difCummgt = 0;

            difCummgt = diff1Cumm_4;
            difCummigst = diff2Cumm_4;
            difCummcgst = diff3Cumm_4;
            difCummsgst = diff4Cumm_4;
            difCummcess = diff5Cumm_4;
            diffTotCumm = difCummigst + difCummcgst + difCummsgst + difCummcess;

            // Reuses status_prevpick read from the first carry-forward row. The ITC additions come
            // from the second row, and only when the table has at least two rows; with status 1
            // and a single row, the ITC cumulative equals the period difference.
            if (status_prevpick == 1)
            {
                if (dt_cry_forwrd_cumltiv.Rows.Count > 1)
                {
                    difCummgt += CDec(dt_cry_forwrd_cumltiv.Rows[1]["tot_txval"]);
                    difCummigst += CDec(dt_cry_forwrd_cumltiv.Rows[1]["igst"]);
                    difCummcgst += CDec(dt_cry_forwrd_cumltiv.Rows[1]["cgst"]);
                    difCummsgst += CDec(dt_cry_forwrd_cumltiv.Rows[1]["sgst"]);
                    difCummcess += CDec(dt_cry_forwrd_cumltiv.Rows[1]["cess"]);
                    // The total is recomputed after the additions, again over the four tax heads
                    // only.
                    diffTotCumm = difCummigst + difCummcgst + difCummsgst + difCummcess;
                }
            }

            rw++;

            cell = "A" + rw.ToString();
            val = "Cumulative Difference";
            print_excelValueMultiplesheet(ref oWB, cell, val, 0, false, i);
            oWB.Worksheets[i].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
            oWB.Worksheets[i].Cells[cell].Font.Color = System.Drawing.Color.Red;


            cell = "B" + rw.ToString();
            val = difCummgt.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "C" + rw.ToString();
            val = difCummigst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "D" + rw.ToString();
            val = difCummcgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "E" + rw.ToString();
            val = difCummsgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "F" + rw.ToString();
            val = difCummcess.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            cell = "G" + rw.ToString();
            val = diffTotCumm.ToString("####0.00");
            print_excelValueMultiplesheet(ref oWB, cell, val, 1, false, i);


            ////////////////////   // ebligible Itc end///////////////
            rw++;
            // Moves two rows past the last cumulative row before the month blocks start.
            rw++;

            // Month blocks run newest first, from March back to April, and each call moves rw
            // forward by reference. The choice of months depends on the year and the filing
            // option.
            if (vFinyear < 2020)
            {
                if (sfil_opt.ToLower() == "qtrly")
                {
                    // The quarterly option before 2020 prints one block per quarter, for months 3,
                    // 12 and 9, then 7 for 2017 or 6 for other years.
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 3, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 12, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 9, clmn);

                    if (vFinyear == 2017)
                        print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 7, clmn);
                    else
                        print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 6, clmn);
                }
                else
                {
                    // Any other filing option before 2020 prints all twelve months, from 3 down to
                    // 4.
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 3, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 2, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 1, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 12, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 11, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 10, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 9, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 8, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 7, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 6, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 5, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 4, clmn);
                }
            }
            else if (vFinyear == 2020)
            {

                // For 2020 only the fourth-quarter option is consulted, and the other nine months
                // always print. Reading Rows[0] requires the filing-option query to have returned
                // a row.
                if (dsQRPM.Tables[0].Rows[0]["Qtr4Opt"].ToString().ToUpper() == "Q")
                {
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 3, clmn);
                }
                else
                {
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 3, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 2, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 1, clmn);
                }
                print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 12, clmn);
                print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 11, clmn);
                print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 10, clmn);
                print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 9, clmn);
                print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 8, clmn);
                print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 7, clmn);
                print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 6, clmn);
                print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 5, clmn);
                print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 4, clmn);
            }
            else
            {
     
                // From 2021 on, each quarter is handled on its own. A 'Q' option, in either case,
                // prints only the quarter's last month; otherwise all three months print. For
                // example, Qtr3Opt "q" with the rest 'M' prints 3, 2, 1, 12, 9, 8, 7, 6, 5, 4.
                if (dsQRPM.Tables[0].Rows[0]["Qtr4Opt"].ToString().ToUpper() == "Q")
                {
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 3, clmn);
                }
                else
                {
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 3, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 2, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 1, clmn);
                }
                if (dsQRPM.Tables[0].Rows[0]["Qtr3Opt"].ToString().ToUpper() == "Q")
                {
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 12, clmn);
                }
                else
                {
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 12, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 11, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 10, clmn);
                }
                if (dsQRPM.Tables[0].Rows[0]["Qtr2Opt"].ToString().ToUpper() == "Q")
                {
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 9, clmn);
                }
                else
                {
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 9, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 8, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 7, clmn);
                }
                if (dsQRPM.Tables[0].Rows[0]["Qtr1Opt"].ToString().ToUpper() == "Q")
                {
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 6, clmn);
                }
                else
                {
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 6, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 5, clmn);
                    print_Gstr3B_SW_Compr_G1Month(ref oWB, ref rw, i, dt, 4, clmn);
                }
            }
            // The previous-year carry-forward block goes below the last month block, using the
            // same carry-forward table as the cumulative rows.
            print_CumltivDiffPrevYr(ref oWB, ref rw, i, dt_cry_forwrd_cumltiv, clmn);

            Stream stream = new MemoryStream();
            // Saves in the binary .xls format into memory. The position is reset to 0 before
            // reading, because saving leaves it at the end of the stream.
            oWB.SaveAs(stream, NativeExcel.XlFileFormat.xlWorkbookNormal);
            byte[] xlVal = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(xlVal, 0, ((int)(stream.Length)));
            stream.Close();

            // The filing option is read again only to build the redirect URLs in the mail path.
            string strQueryStr = QueryStrings["filopt"].ToString();

            if (!send_mail)
            {
                // In the download path, the workbook is written as base64 into the hidden field
                // and sent as the whole response body. The raw bytes and file name "clt.xls" are
                // also kept in session, and Response.End stops further page processing.
                hdnExcelData.Value = System.Convert.ToBase64String(xlVal);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = xlVal;
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
                
            }
            else
            {
                #region Create Zip file and Send E-mail
                // The zip is staged under the site with a name unique to this request, and it is
                // removed once it has been read back.
                string strPath = Server.MapPath("~/BrineVik");
                // Guid format "N" gives 32 hex digits with no hyphens, so the name is unique to
                // the request.
                string strFileName = Path.Combine(strPath, "Gstr3B_SW_Compr_G1_" + Guid.NewGuid().ToString("N") + ".zip");
                if (File.Exists(strFileName))
                    File.Delete(strFileName);

                byte[] Buffer = new byte[4096];
                MemoryStream oStrm = new MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream oZipStrm = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(oStrm);
                // Level 9 is SharpZipLib's highest compression setting.
                oZipStrm.SetLevel(9);

                MemoryStream oXLStream = new MemoryStream(xlVal);
                oXLStream.Position = 0;
                // The zip holds one entry, always named Gstr3B_SW_Compr_G1.xls. Only the outer
                // attachment name changes with the form number.
                oZipStrm.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("Gstr3B_SW_Compr_G1.xls"));
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(oXLStream, oZipStrm, Buffer);
                oZipStrm.CloseEntry();
                // Finish writes the zip's central directory without closing oStrm, so the buffer
                // below can still be read.
                oZipStrm.Finish();

                // GetBuffer returns the whole internal buffer, unused capacity included. Trimming
                // Capacity to Length first makes ZipVal exactly the zip bytes; for example, 3,000
                // written bytes in a 4,096-byte buffer become a 3,000-byte array.
                oStrm.Capacity = ((int)(oStrm.Length));
                oStrm.Position = 0;
                byte[] ZipVal = oStrm.GetBuffer();

                // The zip is written, read back and deleted. From here on xlVal holds the zip
                // bytes instead of the workbook bytes.
                File.WriteAllBytes(strFileName, ZipVal);
                xlVal = File.ReadAllBytes(strFileName);
                File.Delete(strFileName);

                EvraNia.CoMailer.MailUtil oMail = new EvraNia.CoMailer.MailUtil(sCodeNo);
                // The subject suffix follows the supply type, and for 2B the non-book wording is
                // replaced.
                string sTitle2 = suppy_typ == "book" ? "Please find Compare 3B with Books" : "Please find Compare 3B with GSTR-1 & 2A";
                if (sFrmno == "2B")
                    sTitle2 = suppy_typ == "book" ? "Please find Compare 3B with Books" : "Please find Compare 3B with GSTR-1 & 2B"; 
                // The subject starts with the company name looked up by sCodeNo.
                oMail.Subject = getCompname(sCodeNo) + " : " + sTitle2;
                oMail.Header = "Dear Sir/Madam,";
                // The body reuses the sheet title, so it carries the same year span.
                string sBody = " Please Check " + sTitle;
                oMail.Body = sBody;
                oMail.Footer = "By BrineVik";

                // The attachment name follows the form number, while the entry inside the zip
                // keeps the G1 name.
                if (sFrmno == "2B")
                  oMail.AddFile(xlVal, "Gstr3B_SW_Compr_2B.zip");
                else
                  oMail.AddFile(xlVal, "Gstr3B_SW_Compr_G1.zip");
                oMail.MailFrom = "BrineVik";

                // The mail object is stored in session before Redirect is called. The target page
                // is chosen by the form number, and the filopt value is carried along in the URL.
                Session["Co_Mail"] = oMail;
                if (sFrmno == "2B")
                {
                    oMail.Redirect("~/BrineVik/Gstr3B_SW_Compr_2B.htm?filopt=" + strQueryStr, "~/BrineVik/Gstr3B_SW_Compr_2B.htm?filopt=" + strQueryStr);
                }
                else
                {
                    oMail.Redirect("~/BrineVik/Gstr3B_SW_Compr_G1.htm?filopt=" + strQueryStr, "~/BrineVik/Gstr3B_SW_Compr_G1.htm?filopt=" + strQueryStr);
                }
                #endregion
            }

        }

    }


    #endregion
}
