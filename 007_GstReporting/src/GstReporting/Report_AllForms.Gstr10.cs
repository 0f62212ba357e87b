/*
 * Renders the body of a GSTR-10 report into the shared RTF writer objRtf from a DataSet. The
 * report has a seven-item identity table, then point 8, the tax table of point 9, the interest and
 * late-fee table of point 10, and the verification block. SetData_GSTR10 is the entry point and
 * calls the print_Gstr10_ methods in that order. Every table is opened through AddTable with the
 * inherited layout fields (widths, borders, merge columns, MergeRowNo) passed by reference, so
 * each method sets only what it needs and otherwise inherits what the previous one left. The data
 * comes from table 0, "tblstate", "grd_5" and "grd_6".
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {
        #region "GSTR10"
        /// <summary>
        /// Looks up a state name by building the DataTable.Select filter "StateCode=" plus the
        /// code, unquoted, and returns StateName from the first matching row, or an empty string
        /// when nothing matches. A code shorter than two characters after trimming gets a leading
        /// zero, so "7" becomes the filter "StateCode=07", and an empty code becomes "0". The only
        /// caller passes non-blank codes only.
        /// </summary>
        private string getStatename(string FCA_State, DataTable dtstate)
        {
            string strreturn = "";
            FCA_State = FCA_State.Trim().Length < 2 ? "0" + FCA_State : FCA_State;
            DataRow[] rstate = dtstate.Select("StateCode=" + FCA_State, "");
            if (rstate.Length > 0)
            {
                strreturn = rstate[0]["StateName"].ToString();
            }
            return strreturn;
        }

        /// <summary>
        /// Writes items 1 to 7 as a bordered three-column table of item number, caption and value,
        /// then calls points 8, 9 and 10 and the verification, with a new paragraph between each.
        /// GSTIN_main is printed as passed in; every other value comes from the first row of
        /// ds.Tables[0]. The layout fields set here stay in place for the methods called
        /// afterwards, which change only the fields they need.
        /// </summary>
        private void SetData_GSTR10(DataSet ds, string GSTIN_main)
        {
            // ColumnHeight and TableAlignment are set only here in this file, and every later
            // AddTable call in the print_Gstr10_ methods reuses them, so changing them changes the
            // whole report body.
            ColumnHeight = 200;
            TableAlignment = "L";
            BottomBorder = LeftBorder = RightBorder = TopBorder = true;
            // The widths 500 + 4300 + 6000 add up to 10800, which matches the heading tables (500
            // + 10300) and the declaration table used in the other methods.
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 4300, 6000));

            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Font size 10 is set after this table is opened. print_Gstr10_Point9 later lowers it
            // to 9.
            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            string LegalName, TradeName;
            LegalName = TradeName = "";

            string buildingno, reg_date, cancle_date, cad_no_order;
            buildingno = "";
            reg_date = "";
            cancle_date = "";
            cad_no_order = "";

            // When table 0 is empty, items 2 to 7 print blank. print_Gstr10_Verification then
            // prints a blank name as well.
            if (ds.Tables[0].Rows.Count > 0)
            {
                LegalName = ds.Tables[0].Rows[0]["LegalName"].ToString();
                TradeName = ds.Tables[0].Rows[0]["TradeName"].ToString();

                // The address is built piece by piece. FCA_BuildingNo is taken as it is. Floor,
                // premise, street and city are each appended after one space, but only when they
                // are not blank after trimming. The pin follows " - " and the state name comes
                // last. For example, building "12", blank floor and premise, street "S", city "C"
                // and pin "P" give "12 S C - P", plus a space and the state name when FCA_State is
                // set.
                buildingno = ds.Tables[0].Rows[0]["FCA_BuildingNo"].ToString();
                if (ds.Tables[0].Rows[0]["FCA_FloorNo"].ToString().Trim() != "")
                { buildingno += " " + ds.Tables[0].Rows[0]["FCA_FloorNo"].ToString(); }
                if (ds.Tables[0].Rows[0]["FCA_PremiseName"].ToString().Trim() != "")
                { buildingno += " " + ds.Tables[0].Rows[0]["FCA_PremiseName"].ToString(); }
                if (ds.Tables[0].Rows[0]["FCA_Street"].ToString().Trim() != "")
                { buildingno += " " + ds.Tables[0].Rows[0]["FCA_Street"].ToString(); }
                if (ds.Tables[0].Rows[0]["FCA_City"].ToString().Trim() != "")
                { buildingno += " " + ds.Tables[0].Rows[0]["FCA_City"].ToString(); }
                if (ds.Tables[0].Rows[0]["FCA_Pin"].ToString().Trim() != "")
                { buildingno += " - " + ds.Tables[0].Rows[0]["FCA_Pin"].ToString(); }
                // The state code is resolved through the "tblstate" table of the same DataSet. If
                // no row matches, getStatename returns an empty string, and the address still gets
                // a trailing space.
                if (ds.Tables[0].Rows[0]["FCA_State"].ToString().Trim() != "")
                { buildingno += " " + getStatename(ds.Tables[0].Rows[0]["FCA_State"].ToString(), ds.Tables["tblstate"]); }
                


                // The two dates and the order reference are printed exactly as their ToString()
                // text. No date format is applied here, so how they look depends on the column's
                // type and the current culture.
                reg_date = ds.Tables[0].Rows[0]["DT_RegCancle"].ToString();
                cancle_date = ds.Tables[0].Rows[0]["DT_CancleOrder"].ToString();
                cad_no_order = ds.Tables[0].Rows[0]["RefNoCancleOrder"].ToString();
                
            }
            // Each call below writes one row of the three-column table opened above: the item
            // number, the caption and the value, each preceded by its marker strings. Items 2 to 7
            // use the values collected from table 0.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "1.", "\\L", "GSTN", "\\B", "\\L", GSTIN_main);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "2.", "\\L", "Legal name", "\\B", "\\L", LegalName);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "3.", "\\L", "Trade Name, if any", "\\B", "\\L", TradeName);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "4.", "\\L", "Address for future correspondence", "\\B", "\\L", buildingno);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "5.", "\\L", "Effective date of cancellation of registration" + Environment.NewLine + "(Date of closure of business or the date from which registration is to be cancelled)", "\\B", "\\L", reg_date);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "6.", "\\L", "Reference number of cancellation order", "\\B", "\\L", cad_no_order);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "7.", "\\L", "Date of cancellation order", "\\B", "\\L", cancle_date);
            // Every AddTable in this file is paired with an EndTable before the next AddTable, and
            // each section starts a new paragraph before opening its first table.
            objRtf.EndTable();
            objRtf.NewParaGraph();
            
            // This call order fixes the order of the sections on the page. It also fixes the order
            // in which the shared layout fields change. print_Gstr10_Point9 lowers the font to 9
            // and clears the merge settings when it finishes, and print_Gstr10_Point10 and
            // print_Gstr10_Verification never set the font back.
            print_Gstr10_Point8(ds);
            objRtf.NewParaGraph();
            print_Gstr10_Point9(ds);

            
            objRtf.NewParaGraph();
            print_Gstr10_Point10(ds);
            
            objRtf.NewParaGraph();
            print_Gstr10_Verification(ds);
        }

        /// <summary>
        /// Prints section 11 as a series of borderless tables: a numbered heading, the declaration
        /// text, a signature line, the name, a designation line and the date. Borders are switched
        /// off first because print_Gstr10_Point10 leaves them on. The merge settings are not
        /// touched here; this method relies on the resets done at the start of
        /// print_Gstr10_Point10.
        /// </summary>
        private void print_Gstr10_Verification(DataSet ds)
        {
            /*
11.	
        Verification
    I hereby solemnly affirm and declare that the information given hereinabove is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom.
        Signature of authorized signatory
        Name   --
        Designation/Status ---
        Date ----    
             */
            BottomBorder = LeftBorder = RightBorder = TopBorder = false;
            // This uses the same two-column heading layout as points 9 and 10: a 500-wide number
            // column and a 10300-wide caption column.
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 10300));

            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "11.", "\\L", "Verification");
            objRtf.EndTable();
            objRtf.NewParaGraph();

            // A single 10800-wide column holds the declaration paragraph, matching the combined
            // width of the heading table above.
            rtfFunc.DefineArray(ref ColWidth, 10800);
            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, "\\J", "I hereby solemnly affirm and declare that the information given hereinabove is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom.");
            objRtf.EndTable();
            objRtf.NewParaGraph();

            // The widths 2000 and 9000 set here are reused unchanged by this AddTable and the next
            // three, for the signature, name, designation and date rows.
            rtfFunc.DefineArray(ref ColWidth, DArrwid(2000, 9000));
            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref objRtf, "\\L", "Signature of authorized signatory", "");            
            objRtf.EndTable();
            objRtf.NewParaGraph();

            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Like SetData_GSTR10, this prints a blank name when table 0 has no rows.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Name", "\\L", "\\B", ds.Tables[0].Rows.Count > 0 ? ds.Tables[0].Rows[0]["LegalName"].ToString() : "");
            objRtf.EndTable();objRtf.NewParaGraph();
            
            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Designation/Status", "");
            objRtf.EndTable();objRtf.NewParaGraph();
            
            // The date is the local date at print time, not a value from ds. In a custom format
            // string "/" stands for the current culture's date separator, so under a culture with
            // another separator the printed date uses that separator instead.
            string strtoday = DateTime.Today.ToString("dd/MM/yyyy");
            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, "", "\\B", "\\R", "Date -" + strtoday);
            objRtf.EndTable();

            
            
        }
        /// <summary>
        /// Prints section 10. It writes a borderless numbered heading, then a bordered three-column
        /// table with a caption row, a row of column numbers 1 to 3, and one row for each row of
        /// grd_6 in table order. Unlike point 9, it adds no fixed rows and computes no totals, so
        /// any description or total lines must already exist as rows in grd_6. An empty grd_6
        /// leaves only the two header rows.
        /// </summary>
        private void print_Gstr10_Point10(DataSet ds)
        {
            /*
10.	
        Interest, late fee payable and paid
    Description	Amount payable	Amount Paid
            1
            2
            3
        Due to delay in discharge of tax liability
        Due to delay in filing the final return within the prescribed period
        Others	
        Total	
             */
            clspcommon objcom = new clspcommon();
            // grd_6 must be present in ds, because its Rows collection is read directly in the
            // loop below.
            DataTable grd = ds.Tables["grd_6"];
            // The merge arrays and MergeRowNo are cleared before the first AddTable, so no merge
            // settings from earlier sections carry into these tables.
            rtfFunc.DefineArray(ref Mergecol1, 0);
            rtfFunc.DefineArray(ref Mergecol2, 0);
            MergeRowNo = 0;
            BottomBorder = LeftBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 10300));
            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "10.", "\\L", "Interest, late fee payable and paid");
            objRtf.EndTable();

            // Borders are switched on only for the amount table. print_Gstr10_Verification turns
            // them off again.
            BottomBorder = LeftBorder = RightBorder = TopBorder = true;

            // The widths 6000 + 2000 + 2000 give one wide description column and two amount
            // columns.
            rtfFunc.DefineArray(ref ColWidth, DArrwid(6000, 2000, 2000));
            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Description", "\\C", "Amount payable", "\\C", "Amount Paid");
            rtfFunc.PrintInTable(ref objRtf, "\\C", "1", "\\C", "2", "\\C", "3");
            for (int i = 0; i < grd.Rows.Count; i++)
            {
                // Amounts are passed to FormatAmount as the raw column text. Point 9 does it
                // differently: it first converts each value to decimal and fixes two decimal
                // places.
                rtfFunc.PrintInTable(ref objRtf,
                    "\\C", grd.Rows[i]["Description"].ToString(),
                    "\\B", "\\R", objcom.FormatAmount(grd.Rows[i]["AmountPayable"].ToString(), true, ""),
                    "\\B", "\\R", objcom.FormatAmount(grd.Rows[i]["AmountPaid"].ToString(), true, ""));
            }
            objRtf.EndTable();
        }

        /// <summary>
        /// Prints section 9. It writes a borderless numbered heading, a two-table header, a row of
        /// column numbers 1 to 10, then four fixed rows for Central, State/Union territory,
        /// Integrated tax and Cess, and a Total row. Values come from grd_5, looked up by srno 1 to
        /// 4, and any other rows in grd_5 are ignored. When an srno has no row, that row prints
        /// zeros.
        /// </summary>
        private void print_Gstr10_Point9(DataSet ds)
        {
            /*
9.	
        Amount of tax payable and paid (based on Table 8)
    Sr.No.	Description	ITC reversible/T ax payable	Tax paid along with application for cancellation of registration (GST REG-16)	Balance tax payable (3-4)	Amount paid through debit to electronic cash ledger	Amount paid through debit to electronic credit ledger
                        Central tax	State/ Union territory tax	Integrated tax	Cess
                        1	2	3	4	5	6	7	8	9	10
                        1.	Central Tax						
                        2.	State/ Union territory Tax						
                        3.	Integrated Tax						
                        4.	Cess						
                        		Total						
             */
            clspcommon objcom = new clspcommon();
            DataTable grd = ds.Tables["grd_5"];

            rtfFunc.DefineArray(ref Mergecol1, 0);
            rtfFunc.DefineArray(ref Mergecol2, 0);
            MergeRowNo = 0;
            BottomBorder = LeftBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 10300));
            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "9.", "\\L", "Amount of tax payable and paid (based on Table 8)");
            objRtf.EndTable();

            // The font is lowered to 9 for the wide tax tables and is not restored when this
            // method returns.
            FontSizeRTF = "9";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            BottomBorder = LeftBorder = RightBorder = TopBorder = true;
            // The first header table has seven columns. Its last column is 4800 wide, which spans
            // the four 1200-wide sub-columns of the next table (4 × 1200 = 4800), so both header
            // tables total 15500.
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 5400, 1200, 1200, 1200, 1200, 4800));
            // Columns 1 to 6 are listed in both merge arrays. MergeRowNo is 1 for this table and 2
            // for the next one, which keeps the same arrays, and the captions of those six columns
            // are printed in both header tables.
            rtfFunc.DefineArray(ref Mergecol1, 1, 2, 3, 4, 5, 6);
            rtfFunc.DefineArray(ref Mergecol2, 1, 2, 3, 4, 5, 6);
            MergeRowNo = 1;
            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref objRtf,
                "\\L", "Sr.No.",
                "\\L", "Description",
                "\\C", "ITC reversible/T ax payable",
                "\\C", "Tax paid along with application for cancellation of registration (GST REG-16)",
                "\\C", "Balanc e tax payable (3-4)",
                "\\C", "Amount paid through debit to electronic cash ledger",
                "\\C", "Amount paid through debit to electronic credit ledger"
                );
            objRtf.EndTable();

            MergeRowNo = 2;
            // The ten columns are Sr.No., the description, four amount columns, and the four
            // sub-columns under the credit-ledger heading. This ColWidth is kept for the data
            // table opened after MergeRowNo goes back to 0.
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 5400, 1200, 1200, 1200, 1200, 1200, 1200, 1200, 1200));
            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref objRtf,
                "\\L", "Sr.No.",
                "\\L", "Description",
                "\\C", "ITC reversible/T ax payable",
                "\\C", "Tax paid along with application for cancellation of registration (GST REG-16)",
                "\\C", "Balance tax payabl e (3-4)",
                "\\C", "Amount paid through debit to electronic cash ledger", "\\C", "Central tax", "\\C", "State/ Union territory tax", "\\C", "Integrated tax",
                "\\C", "Cess");
            rtfFunc.PrintInTable(ref objRtf, 
                "\\C", "1",
                "\\C", "2",
                "\\C", "3",
                "\\C", "4",
                "\\C", "5",
                "\\C", "6",
                "\\C", "7",
                "\\C", "8",
                "\\C", "9",
                "\\C", "10");
            objRtf.EndTable();
            // MergeRowNo is 0 for the data table, while Mergecol1 and Mergecol2 still list columns
            // 1 to 6 until they are cleared after this table ends.
            MergeRowNo = 0;
            objRtf.AddTable(
                ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                ref Mergecol1, ref Mergecol2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue,
                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            decimal dec_ITCReversible;
            decimal dec_ITCReversible_tot;
            decimal dec_TaxPaid_GSTReg16;
            decimal dec_TaxPaid_GSTReg16_tot;
            decimal dec_BalanceTaxPayable;
            decimal dec_BalanceTaxPayable_tot;
            decimal dec_AmtPaidThroughDr;
            decimal dec_AmtPaidThroughDr_tot;
            decimal dec_camt;
            decimal dec_samt;
            decimal dec_iamt;
            decimal dec_csamt;
            decimal dec_camt_tot;
            decimal dec_samt_tot;
            decimal dec_iamt_tot;
            decimal dec_csamt_tot;

            // Each _tot variable adds up one column across the four fixed rows and is printed in
            // the Total row. For example, camt of 100 for srno 1 and 50 for srno 3, with srno 2
            // and 4 absent, prints 100.00, 0.00, 50.00 and 0.00 in that column and 150.00 as its
            // total.
            dec_ITCReversible_tot =
                dec_TaxPaid_GSTReg16_tot =
                dec_BalanceTaxPayable_tot =
                dec_AmtPaidThroughDr_tot =
                dec_camt_tot =
                dec_samt_tot =
                dec_iamt_tot =
                dec_csamt_tot = 0;

            // The per-row values are zeroed before every lookup because they are only assigned
            // when a row is found. Without this reset, a missing srno would print the previous
            // row's figures again, though it would not add them to the totals.
            dec_AmtPaidThroughDr = dec_BalanceTaxPayable = dec_TaxPaid_GSTReg16 = dec_ITCReversible =
                dec_camt = dec_samt = dec_iamt = dec_csamt = 0;
            // Only the first row with this srno is used, and any further rows with the same srno
            // are ignored. Each cell is read as text and converted with GstPrinter.CDec.
            DataRow[] drarr = grd.Select("srno=1", "");
            if (drarr.Length > 0)
            {
                dec_ITCReversible = GstPrinter.CDec(drarr[0]["ITCReversible"].ToString());
                dec_TaxPaid_GSTReg16 = GstPrinter.CDec(drarr[0]["TaxPaid_GSTReg16"].ToString());
                dec_BalanceTaxPayable = GstPrinter.CDec(drarr[0]["BalanceTaxPayable"].ToString());
                dec_AmtPaidThroughDr = GstPrinter.CDec(drarr[0]["AmtPaidThroughDr"].ToString());

                dec_camt = GstPrinter.CDec(drarr[0]["camt"].ToString());
                dec_samt = GstPrinter.CDec(drarr[0]["samt"].ToString());
                dec_iamt = GstPrinter.CDec(drarr[0]["iamt"].ToString());
                dec_csamt = GstPrinter.CDec(drarr[0]["csamt"].ToString());

                dec_ITCReversible_tot += dec_ITCReversible;
                dec_TaxPaid_GSTReg16_tot += dec_TaxPaid_GSTReg16;
                dec_BalanceTaxPayable_tot += dec_BalanceTaxPayable;
                dec_AmtPaidThroughDr_tot += dec_AmtPaidThroughDr;

                dec_camt_tot += dec_camt;
                dec_samt_tot += dec_samt;
                dec_iamt_tot += dec_iamt;
                dec_csamt_tot += dec_csamt;

            }

            // Each amount is first formatted with "####0.00", which always gives two decimal
            // places and at least one integer digit without grouping. For example, 1234.5 becomes
            // "1234.50" and 0 becomes "0.00". That text is then passed to FormatAmount.
            rtfFunc.PrintInTable(ref objRtf, 
                        "\\C", "1.",
                        "\\L", "Central Tax",
                        "\\B", "\\R", objcom.FormatAmount(dec_ITCReversible.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_TaxPaid_GSTReg16.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_BalanceTaxPayable.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_AmtPaidThroughDr.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_camt.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_samt.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_iamt.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_csamt.ToString("####0.00"), true, ""));

            // The same reset, lookup, print and accumulate steps repeat for srno 2, 3 and 4. A
            // change to one block usually has to be made in all four.
            dec_AmtPaidThroughDr = dec_BalanceTaxPayable = dec_TaxPaid_GSTReg16 = dec_ITCReversible =
                dec_camt = dec_samt = dec_iamt = dec_csamt = 0;
            drarr = grd.Select("srno=2", "");
            if (drarr.Length > 0)
            {
                dec_ITCReversible = GstPrinter.CDec(drarr[0]["ITCReversible"].ToString());
                dec_TaxPaid_GSTReg16 = GstPrinter.CDec(drarr[0]["TaxPaid_GSTReg16"].ToString());
                dec_BalanceTaxPayable = GstPrinter.CDec(drarr[0]["BalanceTaxPayable"].ToString());
                dec_AmtPaidThroughDr = GstPrinter.CDec(drarr[0]["AmtPaidThroughDr"].ToString());

                dec_camt = GstPrinter.CDec(drarr[0]["camt"].ToString());
                dec_samt = GstPrinter.CDec(drarr[0]["samt"].ToString());
                dec_iamt = GstPrinter.CDec(drarr[0]["iamt"].ToString());
                dec_csamt = GstPrinter.CDec(drarr[0]["csamt"].ToString());

                dec_ITCReversible_tot += dec_ITCReversible;
                dec_TaxPaid_GSTReg16_tot += dec_TaxPaid_GSTReg16;
                dec_BalanceTaxPayable_tot += dec_BalanceTaxPayable;
                dec_AmtPaidThroughDr_tot += dec_AmtPaidThroughDr;

                dec_camt_tot += dec_camt;
                dec_samt_tot += dec_samt;
                dec_iamt_tot += dec_iamt;
                dec_csamt_tot += dec_csamt;

            }

            rtfFunc.PrintInTable(ref objRtf,            
                        "\\C", "2.",
                        "\\L", "State/ Union territory Tax",
                        "\\B", "\\R", objcom.FormatAmount(dec_ITCReversible.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_TaxPaid_GSTReg16.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_BalanceTaxPayable.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_AmtPaidThroughDr.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_camt.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_samt.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_iamt.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_csamt.ToString("####0.00"), true, ""));

            dec_AmtPaidThroughDr = dec_BalanceTaxPayable = dec_TaxPaid_GSTReg16 = dec_ITCReversible =
                dec_camt = dec_samt = dec_iamt = dec_csamt = 0;
            drarr = grd.Select("srno=3", "");
            if (drarr.Length > 0)
            {
                dec_ITCReversible = GstPrinter.CDec(drarr[0]["ITCReversible"].ToString());
                dec_TaxPaid_GSTReg16 = GstPrinter.CDec(drarr[0]["TaxPaid_GSTReg16"].ToString());
                dec_BalanceTaxPayable = GstPrinter.CDec(drarr[0]["BalanceTaxPayable"].ToString());
                dec_AmtPaidThroughDr = GstPrinter.CDec(drarr[0]["AmtPaidThroughDr"].ToString());

                dec_camt = GstPrinter.CDec(drarr[0]["camt"].ToString());
                dec_samt = GstPrinter.CDec(drarr[0]["samt"].ToString());
                dec_iamt = GstPrinter.CDec(drarr[0]["iamt"].ToString());
                dec_csamt = GstPrinter.CDec(drarr[0]["csamt"].ToString());

                dec_ITCReversible_tot += dec_ITCReversible;
                dec_TaxPaid_GSTReg16_tot += dec_TaxPaid_GSTReg16;
                dec_BalanceTaxPayable_tot += dec_BalanceTaxPayable;
                dec_AmtPaidThroughDr_tot += dec_AmtPaidThroughDr;

                dec_camt_tot += dec_camt;
                dec_samt_tot += dec_samt;
                dec_iamt_tot += dec_iamt;
                dec_csamt_tot += dec_csamt;

            }

            rtfFunc.PrintInTable(ref objRtf,            
                        "\\C", "3.",
                        "\\L", "Integrated Tax",
                        "\\B", "\\R", objcom.FormatAmount(dec_ITCReversible.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_TaxPaid_GSTReg16.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_BalanceTaxPayable.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_AmtPaidThroughDr.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_camt.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_samt.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_iamt.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_csamt.ToString("####0.00"), true, ""));

            dec_AmtPaidThroughDr = dec_BalanceTaxPayable = dec_TaxPaid_GSTReg16 = dec_ITCReversible =
                dec_camt = dec_samt = dec_iamt = dec_csamt = 0;
            drarr = grd.Select("srno=4", "");
            if (drarr.Length > 0)
            {
                dec_ITCReversible = GstPrinter.CDec(drarr[0]["ITCReversible"].ToString());
                dec_TaxPaid_GSTReg16 = GstPrinter.CDec(drarr[0]["TaxPaid_GSTReg16"].ToString());
                dec_BalanceTaxPayable = GstPrinter.CDec(drarr[0]["BalanceTaxPayable"].ToString());
                dec_AmtPaidThroughDr = GstPrinter.CDec(drarr[0]["AmtPaidThroughDr"].ToString());

                dec_camt = GstPrinter.CDec(drarr[0]["camt"].ToString());
                dec_samt = GstPrinter.CDec(drarr[0]["samt"].ToString());
                dec_iamt = GstPrinter.CDec(drarr[0]["iamt"].ToString());
                dec_csamt = GstPrinter.CDec(drarr[0]["csamt"].ToString());

                dec_ITCReversible_tot += dec_ITCReversible;
                dec_TaxPaid_GSTReg16_tot += dec_TaxPaid_GSTReg16;
                dec_BalanceTaxPayable_tot += dec_BalanceTaxPayable;
                dec_AmtPaidThroughDr_tot += dec_AmtPaidThroughDr;

                dec_camt_tot += dec_camt;
                dec_samt_tot += dec_samt;
                dec_iamt_tot += dec_iamt;
                dec_csamt_tot += dec_csamt;

            }

            rtfFunc.PrintInTable(ref objRtf,            
                        "\\C", "4.",
                        "\\L", "Cess",
                        "\\B", "\\R", objcom.FormatAmount(dec_ITCReversible.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_TaxPaid_GSTReg16.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_BalanceTaxPayable.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_AmtPaidThroughDr.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_camt.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_samt.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_iamt.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_csamt.ToString("####0.00"), true, ""));


            
            //TOTAL
            rtfFunc.PrintInTable(ref objRtf,
                        "\\C", "",
                        "\\B", "\\R", "Total",
                        "\\B", "\\R", objcom.FormatAmount(dec_ITCReversible_tot.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_TaxPaid_GSTReg16_tot.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_BalanceTaxPayable_tot.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_AmtPaidThroughDr_tot.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_camt_tot.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_samt_tot.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_iamt_tot.ToString("####0.00"), true, ""),
                        "\\B", "\\R", objcom.FormatAmount(dec_csamt_tot.ToString("####0.00"), true, ""));
            
            objRtf.EndTable();

            // The merge arrays and MergeRowNo are cleared on exit, so tables opened later are not
            // merged on columns 1 to 6.
            rtfFunc.DefineArray(ref Mergecol1, 0);
            rtfFunc.DefineArray(ref Mergecol2, 0);
            MergeRowNo = 0;
        }

        #endregion
    }
}
