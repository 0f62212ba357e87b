/*
 * Prints into an RTF document the invoice numbers and the debit/credit note numbers from one table
 * of a DataSet, each next to its current record and the matching rows in another table, under
 * headings about numbers already used. PrintRTF writes the page setup and the company name, then
 * an invoice section and, when there are matching notes, a note section. Each section loops over
 * its source rows and builds a DataTable.Select filter from the number plus GSTIN or name. It
 * prints one numbered line per entry, with one row for each match. Table layout lives in instance
 * fields that AddTable reads by reference, and each table is closed with EndTable before the next
 * one is added.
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
    public class ClsGSTR2_duplicateInvoice
        {
        #region "Declaration"

        private string ClintID;
        private int AssYear;
        private int Period;
        private RTF mrtf;
        private bool fontbold;
        private bool italic;
        private byte fb;
        private bool uLine;
        private bool line;
        private short pageorientation;
        private bool FirstPage = true;
        private bool col136printer; //Column136CharacterPrinter
        private short samefontforwhole = 16;
        private byte shirnk;
        /// <summary>
        /// The four border flags, the short arrays below and the other layout fields are passed by
        /// reference to every AddTable call, so whatever they hold at that moment shapes the table.
        /// </summary>
        private Boolean TopBorder;
        private Boolean BottomBorder;
        private Boolean LeftBorder;
        private Boolean RightBorder;
        private short MergeRowNo;
        /// <summary>
        /// Page margins are kept as strings because PageSettings takes them by reference in that
        /// form.
        /// </summary>
        private string LeftMargin = ".5";
        private string RightMargin = ".5";
        private string TopMargin = ".5";
        private string BotMargin = ".5";

        private short CellLeftMargin;
        private short CellRightMargin;
        private short CellTopMargin;
        private short CellBottomMargin;
        private bool inncol;
        private byte TopBotBothBorder;
        private bool FontRotateOnMergeRow;
        private string TypeText;
        private string TypeTableText;

        /// <summary>
        /// All arrays start empty. colwidth, LeftLineRemove, RightLineRemove and TopLineDisplay are
        /// refilled through DefineArray before tables are added, while MergeCols1 and MergeCols2
        /// are never refilled here and reach AddTable empty.
        /// </summary>
        private short[] colwidth = new short[0];
        private short[] LeftLineRemove = new short[0];
        private short[] RightLineRemove = new short[0];
        private short[] TopLineDisplay = new short[0];
        private short[] BottomLineDisplay = new short[0];
        private short[] MergeCols1 = new short[0];
        private short[] MergeCols2 = new short[0];



        private short[] RemoveTopBorder = new short[0];

        private string[] Arr;

        private string fontsize = "";
        private string FontSize = "12";
        private bool FontBold = true;
        /// <summary>
        /// ColumnHeight, TableAlignment, ColDataAlignment and KeepRowtogether keep these starting
        /// values for every table in this class, since nothing here reassigns them.
        /// </summary>
        private short ColumnHeight = 100;
        private string TableAlignment = "L";
        private string ColDataAlignment = "C";
        private bool FontUnderline;
        private bool KeepRowtogether = true;
        private string MergeValue = "";

        private string CellAlignment = "";

        private string strShowShadow = "";

        private byte DosFont = 13;


        /// <summary>
        /// One RTFFunctions instance serves every DefineArray and PrintInTable call made by this
        /// object.
        /// </summary>
        private RTFFunctions rtfFunc = new RTFFunctions();
        /// <summary>
        /// The constructor replaces this empty DataSet with the caller's, so it is only a default.
        /// </summary>
        private DataSet dsVat = new DataSet();
        private int iyear;
        private string sPeriod;
        #endregion

        /// <summary>
        /// Stores a reference to ds, not a copy, so changes the caller makes before PrintRTF are
        /// seen; year and period go to iyear and sPeriod.
        /// </summary>
        public ClsGSTR2_duplicateInvoice(DataSet ds,int year,string period)
            {
            dsVat = ds;
            iyear = year;
            sPeriod = period;
            }

        /// <summary>
        /// Builds the report on mrtf in a fixed order: page settings, company name, invoice heading
        /// and tables, then the optional note section. dsVat must hold at least seven tables,
        /// because index 6 is read before any entry row is printed.
        /// </summary>
        public void PrintRTF(RTF mrtf,string cmpname)

            {
            string param;
            string Fontname = "";

            // pageorientation and the margin strings must be set before PageSettings, which takes
            // them by reference.
            pageorientation = 0;
            mrtf.Alignment("L");
            param = "GSTR2duplicate.rtf";
            mrtf.Add(ref param);
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            mrtf.Alignment("C");
            mrtf.NewParaGraph();
            fontsize = "10";

           
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            Fontname = "arial";
            mrtf.FontName(ref Fontname);

            // The size and bold settings are applied before TypeText so the company name is typed
            // with them, after the font was switched to arial.
            param = cmpname;
            fontsize = "12";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref param);

            mrtf.NewParaGraph();
           
            mrtf.NewParaGraph();
            param = "Invoice number of following invoices already used in preceding / current months:";
            fontsize = "12";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref param);
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            clspcommon dc = new clspcommon();
            // Each table used is copied, so the Select calls below work on copies separate from
            // dsVat. Indexes 0, 1, 2, 4, 5 and 6 are read, and any index past the DataSet's table
            // count throws IndexOutOfRangeException.
            DataTable dt = dsVat.Tables[0].Copy();
            DataTable dt1 = dsVat.Tables[1].Copy();
            DataTable dt2 = dsVat.Tables[2].Copy();
            DataTable dt4 = dsVat.Tables[4].Copy();
            DataTable dt5 = dsVat.Tables[5].Copy();
            DataTable dt6 = dsVat.Tables[6].Copy();
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            // All four borders are turned on and each line array is reset to a single 0 entry,
            // replacing whatever an earlier table left in these fields.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            this.rtfFunc.DefineArray(ref this.LeftLineRemove, new object[] { (short)0 });
            this.rtfFunc.DefineArray(ref this.RightLineRemove, new object[] { (short)0 });
            this.rtfFunc.DefineArray(ref this.TopLineDisplay, new object[] { (short)0 });
            // The band widths match the nine-column table below, before DArrwid is applied. 500 +
            // 5200 + 5100 = 10800, and the nine widths also sum to 10800. The current-period cells
            // add up to 1000 + 1200 + 2000 + 1000 = 5200, and the other group adds up to 1000 +
            // 1100 + 2000 + 1000 = 5100.
            this.rtfFunc.DefineArray(ref this.colwidth, dc.DArrwid(new object[] { (short)500, (short)5200, (short)5100 }));
            mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "\\C","\\B", "Current Period Detail", "\\C", "\\B","Preceding / Current Period Detail" });
            // The band table is ended so that the nine column widths can define a new table.
            mrtf.EndTable();
            this.rtfFunc.DefineArray(ref this.colwidth, dc.DArrwid(new object[] { (short)500, (short)1000,(short)1200, (short)2000,(short)1000, (short)1000,(short)1100, (short)2000,(short)1000}));
            
            mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // The nine header cells are a serial number, four cells for the current record
            // (number, date, party, nature) and four for each match (period, date, party, nature).
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "sno", "\\C", "Invoice"+System.Environment.NewLine+" No.", "\\C", "Invoice"+System.Environment.NewLine+" Date", "\\C", "GSTIN/Name", "\\C", "Invoice"+System.Environment.NewLine+"Nature","\\C","Original"+System.Environment.NewLine+"Period" , "\\C", "Invoice"+System.Environment.NewLine+" Date", "\\C", "GSTIN/Name", "\\C", "Invoice"+System.Environment.NewLine + "Nature" });
            // SNo counts printed entries, not rows of dt1; it advances only when an entry's first
            // line is printed.
            int irow = 0,j=0,SNo=1;
            DataRow[] drInvoice = null, pinvInvoices = null;
            string idt="",opdt="",irt="",opgt="", period = "", inum = "", ctin = "", cname = "";


            // Each row of Tables[1] supplies one invoice number and party to look up in the other
            // two tables.
            for (irow = 0; irow < dt1.Rows.Count; irow++)
                {
                string Isduplicate = dt1.Rows[irow]["flag"].ToString();
                    ctin = dt1.Rows[irow]["ctin"].ToString();
                    cname = dt1.Rows[irow]["cname"].ToString();
                    // Builds the Select filter from the invoice number, narrowed by ctin when that
                    // is not blank, otherwise by cname, otherwise by number alone. For example,
                    // number 17 with a blank ctin and cname AB'C gives inum='17' and cname =
                    // 'AB''C'; the quote is doubled so the filter expression stays valid.
                    inum = "inum='" + dt1.Rows[irow]["inum"].ToString() + "'";
                    if (ctin.Trim() != "")
                    {
                        inum = inum + " and ctin = '" + ctin + "'";
                    }
                    else if (cname.Trim() != "")
                    {
                        inum = inum + " and cname = '" + cname.Replace("'","''") + "'";
                    }

                    // dt supplies the current record, and only its first match is used. dt2
                    // supplies every matching row, ordered by its period column.
                    drInvoice = dt.Select(inum, "");
                    pinvInvoices = dt2.Select(inum, "period");
                    // An entry prints only when it has a current record and at least one match in
                    // dt2. With no matches the inner loop never runs, nothing is printed and SNo
                    // stays unchanged.
                    if(drInvoice.Length>0)
                        {
                        // The date is read as text, reparsed by Convert.ToDateTime under the
                        // current culture and printed as day/month/year; text that does not parse
                        // throws FormatException.
                        idt = Convert.ToDateTime(drInvoice[0]["idt"].ToString()).ToString("dd/MM/yyyy");
                        // The party cell shows the GSTIN and falls back to the name when the GSTIN
                        // is blank; the match rows below follow the same rule.
                        irt = drInvoice[0]["ctin"].ToString();
                        if(irt.Trim()=="")
                            {
                            irt = drInvoice[0]["cname"].ToString();
                            }
                        for (j = 0; j < pinvInvoices.Length; j++)
                            {
                            opdt = Convert.ToDateTime(pinvInvoices[j]["idt"].ToString()).ToString("dd/MM/yyyy");
                            opgt = pinvInvoices[j]["ctin"].ToString();
                            if(opgt.Trim()=="")
                                {
                                opgt = pinvInvoices[j]["cname"].ToString();
                                }

                            // Period must be numeric text that fits a short, because
                            // Convert.ToInt16 runs on it before return_monthFull produces the
                            // printed period text.
                            period =dc.return_monthFull( Convert.ToInt16(pinvInvoices[j]["Period"].ToString()));
                            // The first match carries the serial number and the four
                            // current-record cells. Later matches of the same entry leave those
                            // five cells blank, so two matches give one numbered line and one
                            // continuation line.
                            if (j == 0)
                                {
                                this.rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", SNo.ToString(), "\\C", drInvoice[0]["inum"].ToString(), "\\L", idt, "\\L", irt, "\\L", drInvoice[0]["nature"].ToString(), "\\L", period, "\\L", opdt, "\\L", opgt, "\\L", pinvInvoices[j]["nature"].ToString() });
                                SNo = SNo + 1;
                                }
                            else
                                {
                                this.rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "", "\\C", "", "\\L", "", "\\L", "", "\\L", "", "\\L", period, "\\L", opdt, "\\L", opgt, "\\L", pinvInvoices[j]["nature"].ToString() });
                                }
                            }
                        }
                }
            // Ends the invoice table, which has held the header row and every entry row since the
            // AddTable above.
            mrtf.EndTable();
            // The whole note section, heading included, is skipped when dt5 has no rows, even if
            // dt4 has rows.
            if (dt5.Rows.Count > 0)
                {
                mrtf.NewParaGraph();
                mrtf.NewParaGraph();
                param = "Note number of following debit/credit notes already used in preceding months:";
                fontsize = "12";
                fontbold = true;
                mrtf.FontBold(ref fontbold);
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.TypeText(ref param);
                mrtf.EndTable();
                mrtf.NewParaGraph();
                mrtf.NewParaGraph();
                fontsize = "9";
                mrtf.FontSize(ref fontsize, ref fb);
                LeftBorder = RightBorder = TopBorder = BottomBorder = true;
                this.rtfFunc.DefineArray(ref this.LeftLineRemove, new object[] { (short)0 });
                this.rtfFunc.DefineArray(ref this.RightLineRemove, new object[] { (short)0 });
                this.rtfFunc.DefineArray(ref this.TopLineDisplay, new object[] { (short)0 });
                this.rtfFunc.DefineArray(ref this.colwidth, dc.DArrwid(new object[] { (short)500, (short)5200, (short)5100 }));
                mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "\\C", "\\B", "Current Period Detail", "\\C", "\\B", "Preceding Period Detail" });
                mrtf.EndTable();
                // Uses the same nine widths as the invoice table, so the note columns line up
                // under the same layout.
                this.rtfFunc.DefineArray(ref this.colwidth, dc.DArrwid(new object[] { (short)500, (short)1000, (short)1200, (short)2000, (short)1000, (short)1000, (short)1100, (short)2000, (short)1000 }));

                mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "sno", "\\C", "Note" + System.Environment.NewLine + " No.", "\\C", "Note" + System.Environment.NewLine + " Date", "\\C", "GSTIN/Name", "\\C", "Note" + System.Environment.NewLine + "Nature", "\\C", "Original"+System.Environment.NewLine +"Period", "\\C", "Note" + System.Environment.NewLine + " Date", "\\C", "GSTIN/Name", "\\C", "Note" + System.Environment.NewLine + "Nature" });
                // As in the invoice section, the note rows below stay in the header's table.



                irow = j = 0;
                // Numbering restarts at 1 for notes, and the row arrays are cleared so no invoice
                // match carries into the first note.
                SNo = 1;
                drInvoice = null; pinvInvoices = null;
                idt = opdt = irt = opgt = period = inum = ctin = cname = "";


                for (irow = 0; irow < dt4.Rows.Count; irow++)
                    {
                    // Note rows use cgstin, nt_num, nt_dt and rsn where invoices use ctin, inum,
                    // idt and nature; the filter is built by the same GSTIN-then-name rule.
                    ctin = dt4.Rows[irow]["cgstin"].ToString();
                    cname = dt4.Rows[irow]["cname"].ToString();
                    inum = "nt_num='" + dt4.Rows[irow]["nt_num"].ToString() + "'";
                    if (ctin.Trim() != "")
                        {
                        inum = inum + " and cgstin = '" + ctin + "'";
                        }
                    else if (cname.Trim() != "")
                        {
                        inum = inum + " and cname = '" + cname.Replace("'","''") + "'";
                        }

                    // The current record is looked up in dt4, the same table the loop reads, while
                    // the matches come from dt5 ordered by period.
                    drInvoice = dt4.Select(inum, "");
                    pinvInvoices = dt5.Select(inum, "period");
                    if (drInvoice.Length > 0)
                        {
                        idt = Convert.ToDateTime(drInvoice[0]["nt_dt"].ToString()).ToString("dd/MM/yyyy");
                        irt = drInvoice[0]["cgstin"].ToString();
                        if (irt.Trim() == "")
                            {
                            irt = drInvoice[0]["cname"].ToString();
                            }
                        for (j = 0; j < pinvInvoices.Length; j++)
                            {
                            // The match's note date goes through the same culture-dependent parse
                            // as above and must be valid date text.
                            opdt = Convert.ToDateTime(pinvInvoices[j]["nt_dt"].ToString()).ToString("dd/MM/yyyy");
                            opgt = pinvInvoices[j]["cgstin"].ToString();
                            if (opgt.Trim() == "")
                                {
                                opgt = pinvInvoices[j]["cname"].ToString();
                                }

                            period =dc.return_monthFull( Convert.ToInt16(pinvInvoices[j]["Period"].ToString()));
                            if (j == 0)
                                {
                                // rsn fills the nature cells for both the current note and its
                                // match.
                                this.rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", SNo.ToString(), "\\C", drInvoice[0]["nt_num"].ToString(), "\\L", idt, "\\L", irt, "\\L", drInvoice[0]["rsn"].ToString(), "\\L", period, "\\L", opdt, "\\L", opgt, "\\L", pinvInvoices[j]["rsn"].ToString() });
                                SNo = SNo + 1;
                                }
                            else
                                {
                                this.rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "", "\\C", "", "\\L", "", "\\L", "", "\\L", "", "\\L", period, "\\L", opdt, "\\L", opgt, "\\L", pinvInvoices[j]["rsn"].ToString() });
                                }
                            }
                        }
                    }
                // Closes the note table and adds two paragraphs after it.
                mrtf.EndTable();
                mrtf.NewParaGraph();
                mrtf.NewParaGraph();
                }
            }

        }

    }
