/*
 * Renders a Letter of Undertaking form as RTF. It reads field values from _dt, where each row is
 * keyed by a numeric id and holds its text in ElementData (or ElementDataout for address lines).
 * It then writes a sequence of borderless tables through objRtf and rtfFunc: the addressee, the
 * undertaking paragraph with the registered person's details and signing date, fixed clauses, date
 * and place, two witness blocks, and the acceptance section. Layout fields shared with the class
 * are set once at the start and reused by every AddTable call. Each table is closed with EndTable
 * before ColWidth is redefined for the next one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {
        void SetData_LUT(DataSet ds, DataTable _dt, ref bool TableRunning)
        {
            // These class-level layout fields are read by every AddTable call below, so every
            // table in this form gets the same row height, left alignment and no borders.
            ColumnHeight = 200;
            TableAlignment = "L";
            BottomBorder = LeftBorder = RightBorder = TopBorder = false;
            // Starts with a single 10000-wide column. ColWidth is redefined later through DArrwid
            // for two-column tables, and each pair also sums to 10000 (900+9100, 8000+2000,
            // 7000+3000), so all tables share the same total width.
            rtfFunc.DefineArray(ref ColWidth, 10000);

            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The font size is set before any text is printed, so it covers the whole form.
            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // In these calls, format tokens such as "\\L", "\\B" and "\\C" come before the cell
            // text they apply to; one token-and-text pair fills a single-column row.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "TO");
            // An empty row acts as a vertical spacer; the same pattern separates the clauses
            // further down.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "");
            rtfFunc.PrintInTable(ref objRtf, "\\L", "The President of India (hereinafter called the 'President'), acting through the proper officer");
            objRtf.EndTable();
            objRtf.NewParaGraph();

       string PrintData = "";
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
              ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Every field defaults to an empty string, so a missing row in _dt prints as a blank
            // rather than failing on null.
            string RURDetail = "";
            string PersonAddress = "";
            string OwnerMane = "";
            string PinNo = "";
            string Day = "";
            string Year = "";
            string Month = "";
            string State = "";
            string UserPlace = "";
            string DateSigned = "";
            string IsTransporter = "";




            // Each lookup filters _dt by id and uses only the first matching row's ElementData; if
            // no row matches, the empty default stays.
            DataRow[] c__ = _dt.Select("id=1", "");
            if (c__.Length != 0)
            {
                PinNo = c__[0]["ElementData"].ToString();
            }
            c__ = _dt.Select("id=2", "");
            if (c__.Length != 0)
            {
                OwnerMane = c__[0]["ElementData"].ToString();
            }

            c__ = _dt.Select("id=4", "");
            if (c__.Length != 0)
            {
                PersonAddress = c__[0]["ElementData"].ToString();
            }

            c__ = _dt.Select("id=42", "");
            if (c__.Length != 0)
            {
                State = c__[0]["ElementData"].ToString();
            }
            c__ = _dt.Select("id=43", "");
            if (c__.Length != 0)
            {
                DateSigned = c__[0]["ElementData"].ToString();
                // Day, Month and Year are only derived when a signing date is present.
                // Convert.ToDateTime throws on text it cannot parse. For example, "2017-07-15"
                // gives Day "15", Year "2017", and Month from return_monthFull(7).
                if (DateSigned.Trim() != "")
                {
                    Day = Convert.ToDateTime(DateSigned).Day.ToString();
                    Year = Convert.ToDateTime(DateSigned).Year.ToString();
                    Month = new clspcommon().return_monthFull(Convert.ToDateTime(DateSigned).Month);
                }
            }
            c__ = _dt.Select("id=38", "");
            if (c__.Length != 0)
            {
                UserPlace = c__[0]["ElementData"].ToString();
            }


            // The id 39 value is parsed as a date further down and printed as the "Date :" under
            // the undertaker's signature.
            c__ = _dt.Select("id=39", "");
            if (c__.Length != 0)
            {
                IsTransporter = c__[0]["ElementData"].ToString();
            }




            // OwnerMane and PersonAddress are trimmed but PinNo is inserted as stored. With no
            // signing date the sentence reads "on this  day of , ".
            PrintData = "I/We " + OwnerMane.Trim() + " of " + PersonAddress.Trim() + " (address of the registered person) having Goods & Services Tax Identification Number No. "
                 + PinNo + " hereinafter  called  'the undertaker(s) including my/our respective heirs, executors/ administrators, legal representatives/successors and assigns by these presents, hereby jointly and severally undertake on this " +
        Day + " day of " + Month +
                ", " + Year + " to the President";

            rtfFunc.PrintInTable(ref objRtf, "\\L", PrintData);
            objRtf.EndTable();
            objRtf.NewParaGraph();


            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
              ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Clauses (a) to (c) and the closing sentences are fixed text, each followed by a
            // blank spacer row.
            PrintData = "(a) to export the goods or services supplied without payment of integrated tax within time specified in sub-rule (1) of rule 96A";
            rtfFunc.PrintInTable(ref objRtf, "\\L", PrintData );
            // This overload with only an empty string adds a blank row between paragraphs.
            rtfFunc.PrintInTable(ref objRtf, "");
            PrintData = "(b) to observes all the provisions of the Goods and Services Tax Act and rules made thereunder, in respect of export of goods or services;" ;
            rtfFunc.PrintInTable(ref objRtf, "\\L", PrintData );
            rtfFunc.PrintInTable(ref objRtf, "");
            PrintData = "(c) pay the integrated tax, thereon in the event of failure to export the goods or services, along with an amount equal to eighteen percent interest per annum on the amount of tax not paid, from the date of invoice till the date of payment.";
            rtfFunc.PrintInTable(ref objRtf, "\\L",PrintData );
            rtfFunc.PrintInTable(ref objRtf, "");
            PrintData = "I/We declare that this undertaking is given under the orders of the proper officer for the performance of enacts in which the public are interested.";
            rtfFunc.PrintInTable(ref objRtf, "\\L", PrintData );
            rtfFunc.PrintInTable(ref objRtf, "");
            PrintData = "IN THE WITNESS THEREOF these presents have been signed the day hereinbefore written by the undertaker(s)";
            rtfFunc.PrintInTable(ref objRtf, "\\L", PrintData );
            rtfFunc.PrintInTable(ref objRtf, "");
            PrintData = "Signature(s) of undertaker(s).";
            rtfFunc.PrintInTable(ref objRtf, "\\L", PrintData );
            rtfFunc.PrintInTable(ref objRtf, "");
            objRtf.EndTable();



            // Two columns, a narrow 900 label column and a 9100 value column, for the Date and
            // Place lines.
            rtfFunc.DefineArray(ref ColWidth, DArrwid(900, 9100));
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
      ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Reformats the id 39 date as dd/MMM/yyyy (e.g. 2017-07-15 becomes "15/Jul/2017" under
            // an English culture). A blank value is left as is, so an empty date prints nothing.
            if (IsTransporter.Trim() != "") { IsTransporter = Convert.ToDateTime(IsTransporter).ToString("dd/MMM/yyyy"); }
            // The label goes in the first cell and the value in the second, which is bold.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Date : ", "\\B", "\\L", IsTransporter);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Place : ", "\\B", "\\L", UserPlace);


            objRtf.EndTable();
            objRtf.NewParaGraph();

            // Returns to one full-width column for the "Witnesses" heading.
            rtfFunc.DefineArray(ref ColWidth, 10000);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                 ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Witnesses");
            objRtf.EndTable();


            // Witness rows use an 8000 column for name and address and a 2000 column for
            // occupation.
            rtfFunc.DefineArray(ref ColWidth, DArrwid(8000, 2000));
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
      ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "(1) Name and Address", "\\L", "Occupation");
            string PersoneName = "";
            string Add2 = "";
            string Occupation = "";

            c__ = _dt.Select("id=18", "");
            if (c__.Length != 0)
            {
                PersoneName = c__[0]["ElementData"].ToString();
            }

            c__ = _dt.Select("id=19", "");
            if (c__.Length != 0)
            {
                Occupation = c__[0]["ElementData"].ToString();
            }

            // The first witness's address is spread over ids 20 to 27, sorted by id. For each row,
            // ElementDataout wins over ElementData, and a row with both blank is skipped. Each
            // piece is prefixed with a space. For example, rows "12 Main", blank and "City" give "
            // 12 Main City".
            c__ = _dt.Select("id >= 20 and id <=27", "id"); //Address
            Add2 = "";
            if (c__.Length != 0)
            {

                for (int i = 0; i < c__.Length; i++)
                {
                    if (c__[i]["ElementDataout"].ToString().Trim() != "")
                    {
                        Add2 = Add2 + " " + c__[i]["ElementDataout"].ToString().Trim();
                    }
                    else if (c__[i]["ElementData"].ToString().Trim() != "")
                    {
                        Add2 = Add2 + " " + c__[i]["ElementData"].ToString().Trim();
                    }



                }
            }

            // The object[] overload puts the name and the address in one bold cell, separated by
            // Environment.NewLine, and the occupation in the second cell.
            rtfFunc.PrintInTable(ref objRtf, new object[] {
                "\\B","\\L", PersoneName + System.Environment.NewLine +  Add2 , "\\B","\\L", Occupation });
            // A blank two-cell row separates the first witness from the second.
            rtfFunc.PrintInTable(ref objRtf, "", "");

            rtfFunc.PrintInTable(ref objRtf, "\\L", "(2) Name and Address", "\\L", "Occupation");
            // Resetting the three fields keeps the second witness from inheriting the first
            // witness's values when its rows are missing.
            PersoneName = Add2 = Occupation = "";
            c__ = _dt.Select("id=28", "");
            if (c__.Length != 0)
            {
                PersoneName = c__[0]["ElementData"].ToString();
            }
            c__ = _dt.Select("id=29", ""); //Occupation
            if (c__.Length != 0)
            {
                Occupation = c__[0]["ElementData"].ToString();
            }

            // The second witness's address uses ids 30 to 37, with the same ElementDataout-first
            // rule and space prefix as the first.
            c__ = _dt.Select("id >= 30 and id <= 37", "id"); //Address
            Add2 = "";
            if (c__.Length != 0)
            {
                for (int i = 0; i < c__.Length; i++)
                {
                    if (c__[i]["ElementDataout"].ToString().Trim() != "")
                    {
                        Add2 = Add2 + " " + c__[i]["ElementDataout"].ToString().Trim();
                    }
                    else if (c__[i]["ElementData"].ToString().Trim() != "")
                    {
                        Add2 = Add2 + " " + c__[i]["ElementData"].ToString().Trim();
                    }

                }
            }
                        


            rtfFunc.PrintInTable(ref objRtf, new object[] { 
                "\\B","\\L", PersoneName + System.Environment.NewLine +  Add2 , "\\B","\\L", Occupation });
            rtfFunc.PrintInTable(ref objRtf, "", ""  );

            
            objRtf.EndTable();
            // Back to the 900/9100 label/value layout for the second Date and Place block.
            rtfFunc.DefineArray(ref ColWidth, DArrwid(900, 9100));
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                     ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // DateSigned is overwritten with its dd/MMM/yyyy form only after Day, Month and Year
            // were taken from the raw value above, so those parts come from the original text.
            if (DateSigned.Trim() != "") { DateSigned = Convert.ToDateTime(DateSigned).ToString("dd/MMM/yyyy"); }
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Date : ", "\\B", "\\L", DateSigned);
            // This Place prints State (id 42), while the earlier Place line printed UserPlace (id
            // 38).
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Place : ", "\\B", "\\L", State);

            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, 10000);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                 ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The acceptance line reuses the Day, Month and Year of the signing date, so it shows
            // the same gaps when no date was supplied.
            PrintData = "Accepted by me this " + Day + " day of " + Month + " (month) " + Year + " (year)";
            rtfFunc.PrintInTable(ref objRtf, "\\L", PrintData);
            objRtf.EndTable();



            // A 7000/3000 layout. Each row below leaves the wide left cell empty and centers its
            // text in the right cell, which places the signature block on the right.
            rtfFunc.DefineArray(ref ColWidth, DArrwid(7000, 3000));
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
     ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Designation comes from id 41. It is printed in bold above the "(Designation)"
            // caption and the fixed "for and on behalf of the President of India" line.
            string Designation = "";

            c__ = _dt.Select("id=41", "");
            if (c__.Length != 0)
            {
                Designation = c__[0]["ElementData"].ToString();
            }
            PrintData = Designation;
            rtfFunc.PrintInTable(ref objRtf, "", "\\B", "\\C", PrintData);
            PrintData = "(Designation)";
            rtfFunc.PrintInTable(ref objRtf, "", "\\C", PrintData);
            PrintData = "(Designation)";
            rtfFunc.PrintInTable(ref objRtf, "", "\\C", "for and on behalf of the President of India");
            objRtf.EndTable();
        }
    }
}
