/*
 * Renders parts of a report into an RTF document through table-layout fields shared across the
 * class. One method writes a seven-column block of etin rows with tax amounts, one writes a
 * verification paragraph and a borderless signature table, and one turns a month number into its
 * English name. Both printing methods end the open table, set the border flags and line arrays
 * held on the instance, and then call AddTable, which reads those fields by reference.
 * PrintInTable then writes rows into that table. The z1 to z7 fields carry cell text from the
 * assignments to the print call and keep their last values after each method returns.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using GSTRJson;
using RTFDoc;
using ImportExportLibrary;
using GSTExtLib;
using Microsoft.Practices.EnterpriseLibrary.Data;


namespace GstReporting
    {
    public partial class ClsGSTR1_New:GSTR
        {
        /// <summary>
        /// Writes the rows of dtp14 under the label nature, choosing borders by row count and by
        /// sec. Zero rows print one fully bordered row holding only the label. One row prints one
        /// fully bordered row with values. More rows print the label only on the first row, and the
        /// borders depend on sec: "52" and "95" each get their own layout, and any other value
        /// keeps a top-bordered table. Each amount column is cast straight to decimal, so a DBNull
        /// or non-decimal value there throws InvalidCastException.
        /// </summary>
        private void Printecom14_details(string nature, DataTable dtp14, RTF mrtf,string sec)
            {
            if (dtp14.Rows.Count > 0)
                {


                z1 = nature;

                // A single row gets its own fully bordered table and returns early, so the per-row
                // border switching below never runs for it.
                if (dtp14.Rows.Count == 1)
                    {
                    // The open table is closed first so that the border flags and arrays set next
                    // go into a fresh table; AddTable reads these fields at the moment it is
                    // called, so they must be assigned before it.
                    mrtf.EndTable();
                    LeftBorder = RightBorder = true;

                    TopBorder = BottomBorder = true;
                    this.rtfFunc.DefineArray(ref this.TopLineDisplay, new object[] { (short)0 });
                    this.rtfFunc.DefineArray(ref this.BottomLineDisplay, new object[] { (short)0 });
                    // Every table this method adds passes the same seven colwidth values,
                    // whichever branch adds it.
                    this.rtfFunc.DefineArray(ref this.colwidth, new object[] { (short)6000, (short)8000, (short)10000, (short)11500, (short)13000, (short)14500, (short)16000});
                    mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                    z2 = dtp14.Rows[0]["etin"].ToString();

                    // Each amount is unboxed as decimal and formatted with exactly two decimals
                    // under the current culture; for example 1234.5 becomes "1234.50" and 7
                    // becomes "7.00".
                    z3 = ((decimal)dtp14.Rows[0]["txval"]).ToString("0.00");
                    z4 = ((decimal)dtp14.Rows[0]["iamt"]).ToString("0.00");
                    z5 = ((decimal)dtp14.Rows[0]["camt"]).ToString("0.00");
                    z6 = ((decimal)dtp14.Rows[0]["samt"]).ToString("0.00");
                    z7 = ((decimal)dtp14.Rows[0]["csamt"]).ToString("0.00");
                    // Against seven column widths, the nine entries hold the seven cell values
                    // plus the "\\L" placed ahead of nature and etin and the "\\R" placed ahead of
                    // the five amounts.
                    this.rtfFunc.PrintInTable(ref mrtf, new object[] {"\\L", z1, z2, "\\R", z3, z4, z5, z6, z7});


                    return;
                    }

                // With two or more rows, sec "52" opens one table with side borders only and lists
                // columns 2 to 7 in TopLineDisplay and BottomLineDisplay, leaving column 1 out.
                // This one table then stays open for every row of the loop below.
                if (sec == "52")
                    {
                    mrtf.EndTable();
                    LeftBorder = RightBorder = true;

                    TopBorder = BottomBorder = false;


                    this.rtfFunc.DefineArray(ref colwidth, new object[] { (short)6000, (short)8000, (short)10000, (short)11500, (short)13000, (short)14500, (short)16000 });


                    this.rtfFunc.DefineArray(ref TopLineDisplay, new object[] { (short)2, (short)3, (short)4, (short)5, (short)6, (short)7 });

                    this.rtfFunc.DefineArray(ref BottomLineDisplay, new object[] { (short)2, (short)3, (short)4, (short)5, (short)6, (short)7 });

                    mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                   
                    }
                else
                    {
                    // Any sec other than "52", including "95", opens with top, left and right
                    // borders and no bottom border. For "95" this table holds only row 0, because
                    // later rows replace it.
                    mrtf.EndTable();
                    LeftBorder = RightBorder = TopBorder = true;

                    BottomBorder = false;


                    this.rtfFunc.DefineArray(ref colwidth, new object[] { (short)6000, (short)8000, (short)10000, (short)11500, (short)13000, (short)14500, (short)16000 });

                    this.rtfFunc.DefineArray(ref TopLineDisplay, new object[] { (short)0 });

                    this.rtfFunc.DefineArray(ref BottomLineDisplay, new object[] { (short)2,(short)3, (short)4, (short)5, (short)6, (short)7 });

                    mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                    }


                for (int i = 0; i < dtp14.Rows.Count; i++)
                    {
                    z2 = z3 = z4 = z5 = z6 = z7 = "" ;
                    // Only the first row shows nature, and later rows leave column 1 empty so the
                    // label appears once per block; with three rows column 1 reads nature, "", "".
                    if (i > 0)
                        {
                        z1 = "";
                        
                        }

                    
                    // For "95", each row after the first ends the current table and opens a new
                    // one with side borders only, listing columns 2 to 7; "52" instead keeps its
                    // single table for all rows.
                    if(sec =="95" && i>0)
                        {
                        mrtf.EndTable();
                        LeftBorder = RightBorder = true;

                        TopBorder = BottomBorder = false;


                        this.rtfFunc.DefineArray(ref colwidth, new object[] { (short)6000, (short)8000, (short)10000, (short)11500, (short)13000, (short)14500, (short)16000 });


                        this.rtfFunc.DefineArray(ref TopLineDisplay, new object[] { (short)2, (short)3, (short)4, (short)5, (short)6, (short)7 });

                        this.rtfFunc.DefineArray(ref BottomLineDisplay, new object[] { (short)2, (short)3, (short)4, (short)5, (short)6, (short)7 });

                        mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                      
                        }

                     z2 = dtp14.Rows[i]["etin"].ToString();

                      z3 = ((decimal)dtp14.Rows[i]["txval"]).ToString("0.00");
                    z4 = ((decimal)dtp14.Rows[i]["iamt"]).ToString("0.00");
                    z5 = ((decimal)dtp14.Rows[i]["camt"]).ToString("0.00");
                    z6 = ((decimal)dtp14.Rows[i]["samt"]).ToString("0.00");
                    z7 = ((decimal)dtp14.Rows[i]["csamt"]).ToString("0.00");
                    // For "95", the last row ends the table opened above and adds one with left,
                    // right and bottom borders and no top border, closing the block. With three
                    // rows, row 0 uses the top-bordered table, row 1 a side-bordered one and row 2
                    // the bottom-bordered one.
                    if (sec == "95" && i == (dtp14.Rows.Count - 1))
                        {
                        mrtf.EndTable();
                        LeftBorder = RightBorder = BottomBorder = true;

                        TopBorder = false;


                        this.rtfFunc.DefineArray(ref colwidth, new object[] { (short)6000, (short)8000, (short)10000, (short)11500, (short)13000, (short)14500, (short)16000 });


                        this.rtfFunc.DefineArray(ref TopLineDisplay, new object[] { (short)2, (short)3, (short)4, (short)5, (short)6, (short)7 });

                        this.rtfFunc.DefineArray(ref BottomLineDisplay, new object[] { (short)0});

                        mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

                        }

                    this.rtfFunc.PrintInTable(ref mrtf, new object[] {"\\L", z1, z2, "\\R", z3, z4, z5, z6, z7 });

                    }

                }

            else
                {
                // An empty dtp14 still prints one fully bordered row carrying just the label, so
                // the section appears in the report. The eight entries hold one "\\L" and seven
                // cells, all blank after the label.
                mrtf.EndTable();
                LeftBorder = RightBorder =true;

                TopBorder = BottomBorder = true;
                this.rtfFunc.DefineArray(ref this.TopLineDisplay, new object[] { (short)0 });
                this.rtfFunc.DefineArray(ref this.BottomLineDisplay, new object[] { (short)0 });
                this.rtfFunc.DefineArray(ref this.colwidth, new object[] { (short)6000, (short)8000, (short)10000, (short)11500, (short)13000, (short)14500, (short)16000 });
                mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                z2 = z3 = z4 = z5 = z6 =z7 = "";
                z1 = nature;
                this.rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, z2, z3, z4, z5, z6, z7 });
                }


            }

        /// <summary>
        /// Writes a bold, left-aligned "Verification" heading and a fixed declaration paragraph,
        /// then a three-column table of signature lines. data.Tables[0] must have a first row with
        /// AuthSignatury, ReturnPlace and AuthDesig, and a table named dtOtherDetails must have a
        /// first row with ReturnDate; a missing table or row throws. The border flags and the
        /// LeftLineRemove and RightLineRemove arrays stay set on the instance afterwards. Any later
        /// AddTable that does not redefine them therefore reuses these values.
        /// </summary>
        private void PrintDeclaration(RTF mrtf)
            {
            fontsize = "12";
            fontbold=true;
            
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L");

            TypeText = "Verification";

            mrtf.TypeText(ref TypeText);
            
            mrtf.NewParaGraph();
            TypeText = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed there from and in case of any reduction in output tax liability the benefit thereof has been/will be passed on to the recipient of supply.";
            mrtf.TypeText(ref TypeText);

            mrtf.NewParaGraph(); mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            
            // Bold is switched off before the table so the signature rows are not typed in the
            // heading's bold weight.
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            // All four border flags are cleared, and columns 1 to 4 are listed in both line-remove
            // arrays, before AddTable reads them.
            this.LeftBorder = false;
            this.BottomBorder = false;
            this.RightBorder = false;
            this.TopBorder = false;
            this.rtfFunc.DefineArray(ref this.colwidth, new object[] { (short)1000, (short)12000, (short)16000 });
            this.rtfFunc.DefineArray(ref this.LeftLineRemove, new object[] { (short)1, (short)2, (short)3, (short)4});
            this.rtfFunc.DefineArray(ref this.RightLineRemove, new object[] { (short)1, (short)2, (short)3, (short)4 });
            this.rtfFunc.DefineArray(ref this.TopLineDisplay, new object[] { (short)0 });
            mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
          
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "\\L","\\B","", "\\L", "Signatures" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "\\L", "\\B", "", "\\L", "" });
            // Only the signatory name is trimmed; ReturnPlace and AuthDesig are printed as stored.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "\\L", "\\B", "","\\L", data.Tables[0].Rows[0]["AuthSignatury"].ToString().Trim()});
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "Place:", "\\L","\\B",data.Tables[0].Rows[0]["ReturnPlace"].ToString(), "\\L", "(Name of Authorized)" }); 
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "Signatory", "\\L", ".................","" }); 
              rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "","", data.Tables[0].Rows[0]["AuthDesig"].ToString() }); 
                // ReturnDate is read from the table named dtOtherDetails rather than table 0;
                // DataSet.Tables returns null for an unknown name, so this line throws
                // NullReferenceException when that table is absent.
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "Date:", "\\B",data.Tables["dtOtherDetails"].Rows[0]["ReturnDate"].ToString(),"\\L", ""  });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "/Status", "\\B", ".................", "\\L","(Designation)" }); 
          

            // Ends the signature table so that text written after this method is not placed inside
            // it.
            mrtf.EndTable();
            mrtf.NewParaGraph();

            }

        /// <summary>
        /// Maps 1 to 12 to English month names by switching on the number's string form. Any other
        /// value, such as 0, 13 or a negative, matches no case and returns an empty string; for
        /// example 9 gives "September".
        /// </summary>
        private string getmonthname(int iperiod)
            {
            string sMonthname = "";

            switch (iperiod.ToString())
                {
                case "1":
                    sMonthname = "January";
                    break;
                case "2":
                    sMonthname = "February";
                    break;
                case "3":
                    sMonthname = "March";
                    break;
                case "4":
                    sMonthname = "April";
                    break;
                case "5":
                    sMonthname = "May";
                    break;
                case "6":
                    sMonthname = "June";
                    break;
                case "7":
                    sMonthname = "July";
                    break;
                case "8":
                    sMonthname = "August";
                    break;
                case "9":
                    sMonthname = "September";
                    break;
                case "10":
                    sMonthname = "October";
                    break;
                case "11":
                    sMonthname = "November";
                    break;
                case "12":
                    sMonthname = "December";
                    break;



                }
            return sMonthname;
            }


        }
    }
