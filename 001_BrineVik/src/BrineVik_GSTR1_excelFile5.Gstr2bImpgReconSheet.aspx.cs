/*
 * Builds the IMPG sheet of a GSTR-2B reconciliation workbook: a company title, a filter and month
 * heading, a frozen header row, and then one block per distinct invoice and period pair. Each
 * block compares the bill-of-entry row held in the records (source SOFT) with the row reported in
 * GSTR-2B (source gstn), both taken from the first table returned by
 * Reconciliation_SummaryPartyWiseIMPG. A block has a records line and a GSTR-2B line, and a red
 * Difference line unless the match description reads "ok". Every cell is addressed through
 * book.Worksheets[sheetno] and the running nRow counter, so the order of the writes decides where
 * each value lands.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;
using NativeExcel;
using GstReporting;
using EvraNia;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
	/// <summary>
	/// Writes the whole IMPG sheet into the workbook passed by reference. It reads the year,
	/// period, filter, pFrom and pTo query parameters. ColHeadingGrid, getMonth, CDec,
	/// print_excelValueMultiplesheet and fnMatchLevelTextIMPG are page members it calls without
	/// defining here.
	/// </summary>
	void print_GSTR_2B_Recon_partywise_IMPG(ref IWorkbook book, int sheetno)
    {
        // The pale fill is applied to the records and GSTR-2B data lines of each block.
        // backgrounddtlgreen is declared but never applied in this method.
        Color ColHeadingGrid_SUBTOTAL = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
		Color backgrounddtlgreen = System.Drawing.ColorTranslator.FromHtml("#e2efda");  
        // year and period must be integer strings, or int.Parse throws. A year value Y later
        // becomes the heading text "F.Y.:Y-(Y+1)".
        int sfyear = int.Parse(QueryParams["year"]);
        int sfperiod = int.Parse(QueryParams["period"]);
        DataSet dset = Reconciliation_SummaryPartyWiseIMPG();
        string strdisplay = "";
        string strheading = "GSTR-2B Reconciliation Summary (IMPG)";
        string strfilter = "";
        // Maps the filter code to a label appended to the heading; an unknown code leaves
        // strfilter empty, and the heading keeps no parenthesised filter. For example, MATCH gives
        // "GSTR-2B Reconciliation Summary (IMPG) (Matched)".
        if (QueryParams["filter"].ToString() == "PARTLY") strfilter = "Partly Matched";
        if (QueryParams["filter"].ToString() == "MATCH") strfilter = "Matched";
        if (QueryParams["filter"].ToString() == "UNMATCH") strfilter = "UnMatched";
        if (QueryParams["filter"].ToString() == "NOTREC") strfilter = "Not in Records";
        if (QueryParams["filter"].ToString() == "NOTG2B") strfilter = "Not in GSTR-2B";

        if (strfilter.Trim() != "") strheading = strheading + " (" + strfilter + ")";

        // A period of 0 means every month, so the heading ends with "Month : All". Otherwise it
        // names one month, or a From-To range.
        if (sfperiod != 0)
        {
            clspcommon clsp = new clspcommon();
            int ipFrom = 0;
            int ipTo = 0;
            // A missing pFrom or pTo, or the literal "undefined" that a script may send, leaves
            // that bound at 0.
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") ipFrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") ipTo = int.Parse(QueryParams["pTo"]);
            // The single-month name from period is used only when both bounds are 0. If just one
            // bound is set, the range branch still runs and passes 0 for the other bound to
            // Return_MonName.
            if (ipFrom == 0 && ipTo == 0) strheading = strheading + "  Month : " + clsp.Return_MonName(sfperiod);
            else
            {
                strheading = strheading + "  Month : " + clsp.Return_MonName(ipFrom) + "-" + clsp.Return_MonName(ipTo);

            }
        }
        else strheading += "  Month : All";
        // The sheet has nine columns (A to I): serial number, source, period, BOE number, BOE
        // date, taxable value, IGST, cess and remark.
        int nCols = 9;

        // A worksheet is appended to the book, but the rest of the method addresses the sheet by
        // the sheetno index. The caller's sheetno must therefore point at the sheet meant for
        // IMPG.
        book.Worksheets.Add();
        string sRange = "A1";
        Coffice olc = new Coffice();
        // Loads the client row for this.sCodeNo; it must carry Name and GSTIN columns for the
        // title line.
        DataRow dr = olc.GetClientDetailDro("Name", this.sCodeNo,0);
        string strCompanyname = dr["Name"].ToString();
        string strgstin = dr["GSTIN"].ToString();
        string strsfy = "F.Y.:" + sfyear.ToString() + "-" + Convert.ToString(sfyear + 1);
        strCompanyname = strCompanyname + " (" + strsfy + ")";


        book.Worksheets[sheetno].Name = "IMPG";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[sRange].Value = strCompanyname + " (" + strgstin + ") ";
        book.Worksheets[sheetno].Cells[sRange].Font.Bold = true;
        // The title in A1 is merged across eleven columns (A to K). The heading on row 2 spans
        // only the nine data columns and is centred.
        book.Worksheets[sheetno].Range[1, 1, 1, 11].Merge();

        sRange = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[sRange].Value = strheading;
        book.Worksheets[sheetno].Cells[sRange].Font.Bold = true;

        // nRow is the write cursor for the rest of the sheet. Row 3 becomes the column header, and
        // data starts on row 4.
        int nRow = 2;
        book.Worksheets[sheetno].Range[nRow, 1, nRow, nCols].Merge();
        book.Worksheets[sheetno].Cells[nRow, 1, nRow, nCols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        nRow++;
        // Widths are set through row-1 cells, but they apply to the whole column.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(7);  //S.No
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15); //Source
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(10); //Period
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10); //BOE NO
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12); //BOE DATE
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(12); //TAXABLE Value
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12); //IGST
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12); //CESS
        
        book.Worksheets[sheetno].Cells["i1"].ColumnWidth = Convert.ToDouble(30); //Remark
        // Header labels go on row 3, one bold label per column from A to I.
        sRange = "A" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sRange].Value = "sno";
        book.Worksheets[sheetno].Cells[sRange].Font.Bold = true;
        sRange = "B" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sRange].Value = "Source";
        book.Worksheets[sheetno].Cells[sRange].Font.Bold = true;

        sRange = "C" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sRange].Value = "Period";
        book.Worksheets[sheetno].Cells[sRange].Font.Bold = true;


        sRange = "D" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sRange].Value = "BOE NO";
        book.Worksheets[sheetno].Cells[sRange].Font.Bold = true;

        sRange = "E" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sRange].Value = "BOE DATE";
        book.Worksheets[sheetno].Cells[sRange].Font.Bold = true;

        sRange = "F" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sRange].Value = "Taxable Value";
        book.Worksheets[sheetno].Cells[sRange].Font.Bold = true;


        sRange = "G" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sRange].Value = "IGST";
        book.Worksheets[sheetno].Cells[sRange].Font.Bold = true;

        sRange = "H" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sRange].Value = "CESS";
        book.Worksheets[sheetno].Cells[sRange].Font.Bold = true;


        sRange = "I" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sRange].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[sRange].Font.Bold = true;


        book.Worksheets[sheetno].Cells[sRange].Font.Bold = true;
        // The header row wraps long labels such as "Remark/Matching Criteria" within the fixed
        // widths, and it is filled and outlined across all nine columns.
        book.Worksheets[sheetno].Range[nRow, 1, nRow, nCols].WrapText = true;
        book.Worksheets[sheetno].Range[nRow, 1, nRow, nCols].Interior.Color = ColHeadingGrid;


        book.Worksheets[sheetno].Cells[nRow, 1, nRow, nCols].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[nRow, 1, nRow, nCols].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

        book.Worksheets[sheetno].Cells[nRow, 1, nRow, nCols].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[nRow, 1, nRow, nCols].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        
        // The split is placed at the header row and frozen, so the title, heading and column
        // labels stay in view while the data scrolls.
        book.Worksheets[sheetno].SplitRow = nRow;
        book.Worksheets[sheetno].FreezePanes = true;

        nRow++;

        // ToTable with distinct set to true yields one row per unique (invid, PERIOD) pair. Each
        // pair drives exactly one block, even when SOFT and gstn rows share it.
        DataTable dtInvoices = dset.Tables[0].DefaultView.ToTable(true, "invid", "PERIOD");
        int nIndex = 0;
        int i = 0;
        DataRow[] drs = null;
        // The ndiff* values hold amount differences. The sdiff* strings hold the fields compared
        // for mismatch. nrecord and nbnkering are 0/1 flags that record whether a SOFT or a gstn
        // row was found for the current pair.
        decimal ndiffval = 0, ndiffiamt = 0, ndiffcsamt = 0;
        string sdiffpbd_rec = "", sdiffpbd_bnk = "", sdiffdate_rec = "", sdiffdate_bnk = "", sdiffperiod_rec = "", sdiffperiod_bnk = "", rec_matchlevel="", rec_perioddesc="";
        int nrecord = 0, nbnkering=0;
        int nSrNo = 0;
        
        decimal tval = 0, tiamt = 0, tcsamt = 0, gtval = 0, gtiamt = 0, gtcsamt = 0;
        i = 0;
        // For each pair, the steps run in a fixed order: the records line, then the GSTR-2B line,
        // then an optional Difference line, then a row advance.
        for (i = 0; i < dtInvoices.Rows.Count; i++)
        {
            
            // Every per-pair total, compare string and flag is cleared here. Without this, a pair
            // that lacks one side would inherit the previous pair's values in its Difference line.
            ndiffval = ndiffiamt = ndiffcsamt = gtval = gtiamt = gtcsamt = 0;
            tcsamt = tiamt = tval = 0;
            sdiffperiod_rec =  sdiffperiod_bnk =  "";
            sdiffpbd_rec =  sdiffpbd_bnk =  "";
            sdiffdate_rec = sdiffdate_bnk = "";
            rec_matchlevel="";
            rec_perioddesc = "";
            nrecord = nbnkering = 0;
            

            {
            // invid is quoted as text, and period is inserted unquoted, so it is compared as a
            // number. When either key is blank, the fallback picks SOFT rows whose invid is '0'.
            if (dtInvoices.Rows[i]["period"].ToString() != "" && dtInvoices.Rows[i]["invid"].ToString() != "")
                drs = dset.Tables[0].Select("invid= '" + dtInvoices.Rows[i]["invid"].ToString() + "' and period = " + dtInvoices.Rows[i]["period"].ToString() + " and source = 'SOFT'", "");
            else
                drs = dset.Tables[0].Select("invid= '0' and source = 'SOFT'", "");



            // The serial number and the "As per Records" label are written even when no SOFT row
            // matches. In that case the line shows only these two cells.
            nSrNo++;
            sRange = "A" + nRow.ToString();
            book.Worksheets[sheetno].Cells[sRange].Value = nSrNo.ToString();

            sRange = "B" + nRow.ToString();
            book.Worksheets[sheetno].Cells[sRange].Value = "As per Records"; 
            
            // Only the first matching SOFT row (index 0) is printed. Any further rows for the same
            // pair are ignored.
            if (drs.Length > 0)
            {
                nIndex = 0;
               
                {
                   
                    sRange = "C" + nRow.ToString();
                    // Convert.ToInt16 throws if period or source_year is empty or not numeric, so
                    // matched rows must carry both.
                    strdisplay = getMonth(Convert.ToInt16(drs[nIndex]["period"].ToString()), Convert.ToInt16(drs[nIndex]["source_year"].ToString())); 
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 0, false, sheetno);
                    nrecord = 1;
                    // The records row's swperiod is kept in sdiffperiod_bnk, and the GSTR-2B row's
                    // swperiod in sdiffperiod_rec. Only their inequality is tested later, so which
                    // variable holds which side does not change the result.
                    sdiffperiod_bnk = drs[nIndex]["swperiod"].ToString();
                    
                    sRange = "D" + nRow.ToString();
                    strdisplay = drs[nIndex]["BOENUM"].ToString(); 
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 0, false, sheetno);
                    sdiffpbd_rec = drs[nIndex]["BOENUM"].ToString();
                    // The BOE date is compared later through the boedtstr text column, not through
                    // the BOEDT value formatted for display below.
                    sdiffdate_rec = drs[nIndex]["boedtstr"].ToString();

                    sRange = "E" + nRow.ToString();
                    strdisplay = drs[nIndex]["BOEDT"].ToString();
                    // BOEDT is shown as dd/MM/yyyy when present. A blank value is printed as an
                    // empty cell.
                    if (strdisplay.Trim() != "") strdisplay = Convert.ToDateTime(strdisplay).ToString("dd/MM/yyyy");
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 0, false, sheetno);

                    sRange = "F" + nRow.ToString();
                    strdisplay = drs[nIndex]["txval"].ToString(); 
                    // The fourth argument is 1 for the amount columns F to H and 0 for text
                    // columns. The same amounts are also kept as decimals in tval, tiamt and
                    // tcsamt for the Difference line.
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    tval = CDec(drs[nIndex]["txval"].ToString());

                    sRange = "G" + nRow.ToString();
                    strdisplay = drs[nIndex]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    tiamt = CDec(drs[nIndex]["iamt"].ToString());

                    sRange = "h" + nRow.ToString();
                    strdisplay = drs[nIndex]["csamt"].ToString(); 
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    tcsamt = CDec(drs[nIndex]["csamt"].ToString());

                    sRange = "i" + nRow.ToString();
                    strdisplay = drs[nIndex]["remark"].ToString(); 
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 0, false, sheetno);

                    // The fill covers columns A to H (nCols-1), leaving the remark column
                    // unfilled.
                    book.Worksheets[sheetno].Range[nRow, 1, nRow, nCols-1].Interior.Color = ColHeadingGrid_SUBTOTAL;
                    nRow++;

                    // This records-side description is used only when no GSTR-2B row is found. A
                    // matched gstn row overwrites it.
                    rec_perioddesc = drs[nIndex]["matchlevel_desc"].ToString(); 
                }

            }
            // With no SOFT row, the cursor still moves down one row, so the GSTR-2B line always
            // lands on the row after the records line.
            if (drs.Length == 0)
                nRow++;

            // drs is reused for the GSTR-2B side. Unlike the records fallback, blank keys here
            // select gstn rows whose invid is null.
            if (dtInvoices.Rows[i]["period"].ToString() != "" && dtInvoices.Rows[i]["invid"].ToString() != "")
                drs = dset.Tables[0].Select("invid= '" + dtInvoices.Rows[i]["invid"].ToString() + "' and period = " + dtInvoices.Rows[i]["period"].ToString() + " and source = 'gstn'","");
            else
                drs = dset.Tables[0].Select("invid is null and source = 'gstn'", "");

               
            
            sRange = "B" + nRow.ToString();
            book.Worksheets[sheetno].Cells[sRange].Value = "As per GSTR-2B"; 

                

                //As per Returns
             if (drs.Length > 0)
                {
                nIndex = 0;
                {
                    
                    sRange = "C" + nRow.ToString();
                    // The GSTR-2B line shows its month from swperiod, while the records line uses
                    // period. Both use source_year.
                    strdisplay = getMonth(Convert.ToInt16(drs[nIndex]["swperiod"].ToString()), Convert.ToInt16(drs[nIndex]["source_year"].ToString()));
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 0, false, sheetno);
                    nbnkering = 1;
                    sdiffperiod_rec = drs[nIndex]["swperiod"].ToString();
                    // matchlevel from the GSTR-2B row is the code later turned into the remark
                    // text of the Difference line.
                    rec_matchlevel = drs[nIndex]["matchlevel"].ToString();

                    sRange = "D" + nRow.ToString();
                    strdisplay = drs[nIndex]["BOENUM"].ToString();
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 0, false, sheetno);
                    sdiffpbd_bnk = drs[nIndex]["BOENUM"].ToString();
                    sdiffdate_bnk = drs[nIndex]["boedtstr"].ToString();
                    
                    sRange = "E" + nRow.ToString();
                    strdisplay = drs[nIndex]["BOEDT"].ToString();
                    if (strdisplay.Trim() != "") strdisplay = Convert.ToDateTime(strdisplay).ToString("dd/MM/yyyy");
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 0, false, sheetno);

                    sRange = "F" + nRow.ToString();
                    strdisplay = drs[nIndex]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    gtval = CDec(drs[nIndex]["txval"].ToString());

                    sRange = "G" + nRow.ToString();
                    strdisplay = drs[nIndex]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    gtiamt = CDec(drs[nIndex]["iamt"].ToString());

                    sRange = "h" + nRow.ToString();
                    strdisplay = drs[nIndex]["csamt"].ToString();
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    gtcsamt = CDec(drs[nIndex]["csamt"].ToString());

                    sRange = "i" + nRow.ToString();
                    strdisplay = drs[nIndex]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 0, false, sheetno);

                    book.Worksheets[sheetno].Range[nRow, 1, nRow, nCols-1].Interior.Color = ColHeadingGrid_SUBTOTAL;
                    nRow++;

                    rec_perioddesc = drs[nIndex]["matchlevel_desc"].ToString();
                }

                }
            // As on the records side, a missing gstn row still consumes a row, so a block always
            // spans at least two rows.
            if (drs.Length == 0) nRow++;



            // Any description other than "ok", in any letter case and ignoring surrounding spaces,
            // adds a Difference line. This includes an empty description when neither side was
            // found.
            if (rec_perioddesc.Trim().Trim().ToLower() != "ok")
            {
                sRange = "B" + nRow.ToString();
                book.Worksheets[sheetno].Cells[sRange].Value = "Difference";
                book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                book.Worksheets[sheetno].Cells[sRange].Font.Italic = true;
                book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;

                // With both sides present, the Difference line compares field by field. With only
                // the records side, it shows the negated records amounts. With only the GSTR-2B
                // side, or neither, it shows the GSTR-2B amounts, which are 0.00 when neither was
                // found.
                if (nrecord > 0 && nbnkering > 0)
                {
                    sRange = "C" + nRow.ToString();
                    // Columns C, D and E show "Mismatch" only where the period, BOE number or BOE
                    // date text differ. Equal fields stay blank.
                    if (sdiffperiod_rec != sdiffperiod_bnk)
                    {
                        book.Worksheets[sheetno].Cells[sRange].Value = "Mismatch";
                        book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                        book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }

                    sRange = "D" + nRow.ToString();
                    if (sdiffpbd_rec != sdiffpbd_bnk)
                    {
                        book.Worksheets[sheetno].Cells[sRange].Value = "Mismatch";
                        book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                        book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }




                    sRange = "E" + nRow.ToString();
                    if (sdiffdate_rec != sdiffdate_bnk)
                    {
                        book.Worksheets[sheetno].Cells[sRange].Value = "Mismatch";
                        book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                        book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }




                    // Differences are GSTR-2B minus records. For example, a GSTR-2B taxable value
                    // of 1000 against a records value of 950 gives 50.00, and 900 against 950
                    // gives -50.00.
                    ndiffval = gtval - tval;
                    ndiffiamt = gtiamt - tiamt;
                    ndiffcsamt = gtcsamt - tcsamt;


                    sRange = "f" + nRow.ToString();
                    // A zero difference prints as an empty cell rather than 0.00. This keeps only
                    // real gaps visible.
                    if (ndiffval != 0) strdisplay = ndiffval.ToString("#####0.00"); else strdisplay = "";
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;

                    sRange = "G" + nRow.ToString();
                    if (ndiffiamt != 0) strdisplay = ndiffiamt.ToString("#####0.00"); else strdisplay = "";
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;

                    sRange = "h" + nRow.ToString();
                    if (ndiffcsamt != 0) strdisplay = ndiffcsamt.ToString("#####0.00"); else strdisplay = "";
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;

                    sRange = "i" + nRow.ToString();
                    // The remark column translates the GSTR-2B match level code into text through
                    // fnMatchLevelTextIMPG. The remark is written only in the both-sides case.
                    strdisplay = fnMatchLevelTextIMPG(rec_matchlevel);
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 0, false, sheetno);
                    book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignLeft;

                }
                else if (nrecord > 0)
                {
                    // When only the records side exists, each amount is shown negated, as if
                    // GSTR-2B reported zero. For example, tval 500 prints -500.00. Zero amounts
                    // print 0.00 here, because this branch has no blank-on-zero rule.
                    decimal nval = 0;
                    nval = tval * -1;
                    sRange = "f" + nRow.ToString();
                        strdisplay =  nval.ToString("#####0.00") ; 
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;

                    nval = tiamt * -1;
                    sRange = "G" + nRow.ToString();
                    strdisplay =  nval.ToString("#####0.00");
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;


                    nval = tcsamt * -1;
                    sRange = "h" + nRow.ToString();
                        strdisplay = nval.ToString("#####0.00"); 
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;
                }
                else
                {
                    // When only GSTR-2B exists, its amounts are shown as they are, as if the
                    // records held zero. When neither side exists, the totals remain at their
                    // reset value and print 0.00.
                    sRange = "f" + nRow.ToString();
                    strdisplay = gtval.ToString("#####0.00") ;
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;


                    sRange = "G" + nRow.ToString();
                    strdisplay = gtiamt.ToString("#####0.00");
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;


                    sRange = "h" + nRow.ToString();
                    strdisplay = gtcsamt.ToString("#####0.00"); 
                    print_excelValueMultiplesheet(ref book, sRange, strdisplay, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[sRange].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignRight;

                }
            }

            // The cursor advances after every block, past the Difference line when one was
            // written. When none was written, it leaves an empty row that separates matched
            // blocks.
            nRow++;
            }
        }

    }
}
