/*
 * Builds the RTF text of a practitioner's certificate under Section 18(1)(c) of the CGST and SGST
 * Acts for one client, and returns it as a string. The first table of the supplied DataSet gives
 * the GSTIN, names and liability date by element id. Client helpers supply the address and the
 * branch list. The body is written as a run of tables that alternate between a one-column table
 * for bold section headings and a two-column table for numbered paragraphs. Each AddTable is
 * closed by EndTable before the next one opens. Inherited layout fields are passed by reference
 * throughout, and the verification block and Appendix A are appended before the finished string is
 * collected.
 */
using System;
using System.Data;
using System.Web.UI;
using EvraNia;
using System.Web;
namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {
        /// <summary>
        /// ClientId drives the address, branch, verification and appendix lookups; ds must hold the
        /// element rows in its first table; yr only sets Year. The result is the whole document as
        /// RTF text.
        /// </summary>
        public string create_CACert_C(string ClientId, DataSet ds, int yr)
        {
            // Stores the year in the inherited Year field; nothing else in this method reads it.
            Year = yr;
            // Server.MapPath needs HttpContext.Current, so this method can run only inside a web
            // request; start and end entries bracket each print in the same log file.
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "Start print");
            // Element rows are looked up by their id column and read from ElementData: 1 is the
            // GSTIN, 2 the legal name, 3 the trade name, 6 the liability date.
            DataTable ap = ds.Tables[0];
            // The DataTableCollection name indexer returns null when the set has no table named
            // "form".
            dtforms = ds.Tables["form"];
            // DataColumnCollection.Add throws DuplicateNameException if dtIds already has an Id
            // column, so this line runs once per dtIds instance.
            dtIds.Columns.Add(new DataColumn("Id", System.Type.GetType("System.Int32")));
            Coffice xOffice = new Coffice();


          
                // The template path is given as an application-relative path, and this call comes
                // before any objRtf formatting call.
                CreateRtfFlie("~/BrineVik/WordReports/ADT1.rtf");
        
          
            // Orientation 0 is handed to PageSettings by reference together with the inherited
            // margin and printer settings.
            pageorientation = 0;

            objRtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            // Font size is kept as a string in FontSizeRTF and takes effect only when FontSize is
            // called with it.
            FontSizeRTF = "14";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // The title is centred and bold; bold stays on through the introductory paragraph
            // until it is switched off below.
            objRtf.Alignment("C");
            objRtf.FontBold(ref bTrue);
            TypeText("Certificate under Section 18(1)(c) of the CGST Act");
            objRtf.NewParaGraph();
            objRtf.NewParaGraph();
            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            objRtf.Alignment("L");
            TypeText("Independent Practitioner’s Certificate under the State Goods and Services Tax Act, 2017 (in short “SGST Act”) and the Central Goods and Services Tax Act, 2017 (in short “CGST Act”) in terms of Section 18(1) (c) of the said Acts and Rule 40(1)(d) of the Rules issued under such Acts");
            objRtf.NewParaGraph();
            objRtf.NewParaGraph();
            // Bold goes off here, so the addressee lines and the tables that follow start in plain
            // text unless a cell asks for bold.
            objRtf.FontBold(ref bFalse);
            TypeText("Appropriate Addressee");
            objRtf.NewParaGraph();
            TypeText("Name and Address of the Applicant");
            objRtf.NewParaGraph();

            // The address string is used twice: under the applicant's name and inside paragraph 2.
            string address = getaddrstring(ClientId);

            

            string gstin = "";
            string legalname = "";
            string tradename = "";
            // Select returns an empty array when no row has that id, and each lookup then falls
            // back to an empty string rather than failing.
            DataRow[] dr1 = ap.Select("id=1");

            gstin = dr1.Length > 0 ? dr1[0]["ElementData"].ToString() : "";
            dr1 = ap.Select("id=2");

            legalname = dr1.Length > 0 ? dr1[0]["ElementData"].ToString() : "";

            dr1 = ap.Select("id=3");

            tradename = dr1.Length > 0 ? dr1[0]["ElementData"].ToString() : "";


            string _liab_dt = ""; // Date of Liability
            dr1 = ap.Select("id=6");
            _liab_dt = dr1.Length > 0 ? dr1[0]["ElementData"].ToString() : "";
            // Only a non-empty date is reformatted; an empty value stays empty in every sentence
            // that inserts it.
            if (_liab_dt != "")
            {
                // Convert.ToDateTime parses with the current culture and throws FormatException on
                // text it cannot read. For example, "2017-07-01" becomes "01-Jul-2017" with the
                // month name in the current culture.
                DateTime dt = Convert.ToDateTime(_liab_dt);
                _liab_dt = dt.ToString("dd-MMM-yyyy");
            }

           



            


            // The legal name heads the addressee block, while paragraph 2 uses the trade name.
            TypeText(legalname);

            objRtf.NewParaGraph();
            TypeText(address);

            objRtf.NewParaGraph();
            objRtf.NewParaGraph();


            // All four outer borders are cleared once here, and every AddTable call below reuses
            // these values.
            BottomBorder = LeftBorder = RightBorder = TopBorder = false;
            // Two columns: a narrow one for the paragraph number and a wide one for the text.
            // Their widths add up to 10000, the same as the single-column heading tables.
            rtfFunc.DefineArray(ref ColWidth, 500, 9500);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, (inncol), ref MergeValue, ref TopBotBothBorder, ref CellAlignment, (FontRotateOnMergeRow), ref strShowShadow);
            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // The agreement date is the server's current date at the moment the report is
            // generated, not a value from the DataSet.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "1.", "This Certificate is issued in accordance with the terms of our agreement dated " + DateTime.Now.ToString("dd-MMM-yyyy"));
            // _state is an inherited field that this method does not set, so it must hold the
            // state name before the call.
            rtfFunc.PrintInTable(ref objRtf,"\\L", "2.", "M/s. " + tradename + " (hereinafter referred to as the “applicant’) is a registered person vide GSTIN " + gstin + " and is having its principal place of business at " + address + " in the State of " + _state + ". The applicant has the following additional places of business in the State/s of " + _state);
            // Each branch row prints its second column (index 1) in the text cell with an empty
            // number cell. With no branches, two blank lettered lines are printed for filling in
            // by hand.
            DataTable dboff = PopulateBranchList(ClientId);
            if (dboff.Rows.Count > 0)
            {
                for (int i = 0; i < dboff.Rows.Count; i++)
                {
                    rtfFunc.PrintInTable(ref objRtf, "\\L", "", dboff.Rows[i][1].ToString());
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref objRtf,"\\L", "","(a) ____________________________________________________");
                rtfFunc.PrintInTable(ref objRtf,"\\L", "","(b) ____________________________________________________");
            }

            // This sentence belongs to paragraph 2 and is printed after the branch lines, so the
            // list sits between the two halves of the paragraph.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "", "The principal place of business and the additional places of business in the State of " + _state + " have been duly registered with effect from " + _liab_dt + ".");
            // The dates in paragraph 3 are left as underscores for the practitioner to complete by
            // hand.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "3.", "The applicant has been paying taxes u/s 10 of the CGST / SGST Acts, 2017 w.e.f. ___________ upto _________. On and from __________, the applicant ceases to pay tax u/s 10 of the CGST / SGST Acts, 2017 and has opted / required to pay tax under the normal scheme of taxation.");
            rtfFunc.PrintInTable(ref objRtf, "\\L", "4.", "In terms of Section 18(1) (c) of the CGST and SGST Acts when any registered person ceases to pay tax under section 10, he is eligible to avail Input Tax Credit in respect of inputs held in stock, inputs contained in semi-finished or finished goods held in stock and on capital goods (as reduced by the prescribed percentage points) on the day immediately preceding the date from which he becomes liable to pay tax u/s 9 of the CGST / SGST Acts, 2017, by declaring the same, electronically, on the common portal in Form GST ITC-01(hereinafter referred to as the “Statement”). The details furnished in the above statement shall be duly certified by a practicing chartered accountant or a cost accountant where the aggregate claim exceeds Rs. 2 Lakhs.");
            // Each section closes its two-column table before opening a one-column table for the
            // next heading, because tables are not nested.
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, 10000);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, (inncol), ref MergeValue, ref TopBotBothBorder, ref CellAlignment, (FontRotateOnMergeRow), ref strShowShadow);


            // In the one-column heading tables, the "\\B" argument comes before the heading text.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "\\B","Management’s responsibility for the Statement:");
            objRtf.EndTable();
            // Numbered paragraphs go back to the two-column layout after each heading table.
            rtfFunc.DefineArray(ref ColWidth, 500, 9500);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, (inncol), ref MergeValue, ref TopBotBothBorder, ref CellAlignment, (FontRotateOnMergeRow), ref strShowShadow);

            rtfFunc.PrintInTable(ref objRtf, "\\L", "5.", "The preparation of the statement and declarations in relation to the stock required in terms of the CGST and SGST Acts and Rules issued under the said Acts is the responsibility of the Management of " + legalname + " [Name of the Applicant] including the preparation and maintenance of all accounting and other relevant supporting records and documents. This responsibility includes the design, implementation and maintenance of internal control relevant to the preparation and presentation of the statement and declaration (including physical verification of stock) and applying an appropriate basis of preparation; and making estimates that are reasonable in the circumstances.");
            // An empty number cell continues paragraph 5 as a second, unnumbered row.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "","Management is also responsible for ensuring that the Applicant complies with the requirements of CGST / SGST Act and CGST /SGST Rules.");
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, 10000);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, (inncol), ref MergeValue, ref TopBotBothBorder, ref CellAlignment, (FontRotateOnMergeRow), ref strShowShadow);
            

            rtfFunc.PrintInTable(ref objRtf,"\\L", "\\B","Practitioner’s responsibility:");
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, 500, 9500);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, (inncol), ref MergeValue, ref TopBotBothBorder, ref CellAlignment, (FontRotateOnMergeRow), ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf,"\\L", "6.", "Pursuant to the requirements of Section 18(1)(c) of the SGST / CGST Act read with Rule 40(1)(d) of the CGST / SGST Rules, 2017, it is our responsibility to examine the books of accounts and other relevant documents/ records of the applicant and to provide a reasonable assurance that the amounts declared in the Form GST ITC-01 have been accurately drawn from the books of accounts and other relevant documents / records of the applicant and is claimed as input tax credit;");
            // The two unnumbered rows that follow continue paragraph 6.
            rtfFunc.PrintInTable(ref objRtf,"\\L", "", "We conducted our examination of the Statement in accordance with the Guidance Note on Reports or Certificates for Special Purposes (Revised 2016) issued by the Institute of Chartered Accountants of India. The Guidance Note requires that we comply with the ethical requirements of the Code of Ethics issued by the Institute of Chartered Accountants of India.");
            rtfFunc.PrintInTable(ref objRtf, "\\L", "", "We have complied with the applicable requirements of the Standard on Quality Control (SQC) 1, Quality Control for Firms that Perform Audits and Reviews of Historical Financial Information, and Other Assurance and Related Services Engagements.");
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, 10000);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, (inncol), ref MergeValue, ref TopBotBothBorder, ref CellAlignment, (FontRotateOnMergeRow), ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf,"\\L", "\\B","Opinion");
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, 500, 9500);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, (inncol), ref MergeValue, ref TopBotBothBorder, ref CellAlignment, (FontRotateOnMergeRow), ref strShowShadow);
            // Paragraph 7 refers forward to paragraph 9, which is printed in this same table.
            rtfFunc.PrintInTable(ref objRtf,"\\L", "7.", "Based on our examination as above and the information and explanations given to us, in our opinion, subject to our remarks / comments in para 9 infra, the particulars declared by the applicant provided in Appendix A are true and correct and in conformity with the books of accounts and other relevant documents/ records maintained under the CGST Act and the SGST Act.");
            rtfFunc.PrintInTable(ref objRtf, "\\L", "8.", "The relevant details of inputs held in stock, inputs contained in semi-finished or finished goods held in stock and capital goods as on ------------------ (that is the day immediately preceding the date from which he becomes liable to pay tax u/s 9 of the CGST / SGST Acts, 2017) and the corresponding input tax credit is provided as Appendix A.");
            rtfFunc.PrintInTable(ref objRtf, "\\L", "9.", "Remarks / comments (Refer Para 7 supra):");
            objRtf.EndTable();
            // Three columns here: an empty indent, a letter column and the text. Their widths
            // total 11000, which is wider than the 10000 used by the other tables.
            rtfFunc.DefineArray(ref ColWidth, 500, 1000, 9500);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, (inncol), ref MergeValue, ref TopBotBothBorder, ref CellAlignment, (FontRotateOnMergeRow), ref strShowShadow);
            // The liability date is inserted into remark (a). The dotted gaps are left for manual
            // completion.
            rtfFunc.PrintInTable(ref objRtf,"\\L", "","(a)", "The Management has conducted physical verification on …….. method and based on review of the observations in that exercise and the treatment of those observations in the books of accounts, it is found that inputs stated to be held in stock on the date immediately preceding " + _liab_dt + ", the date on which Management stated to be liable to pay tax under SGST / CGST Act, are verifiable and free of observable differences except to the extent of ……….");
            rtfFunc.PrintInTable(ref objRtf,"\\L", "","(b)", "Based on the same exercise subject to derivative data in respect of inputs contained in verified quantities of semi-finished or finished goods held in stock on that date and as certified by Management are also verifiable and free of observable differences except to the extent of ……");
            rtfFunc.PrintInTable(ref objRtf, "\\L", "", "(c)", "The inputs contained in semi-finished or finished goods held in stock is based on the management certificate furnished to us and verified by us along with the corresponding tax invoices and books of accounts and other relevant records and documents maintained by the applicant.");
            // Remark (d) refers to an Appendix B, but this method only appends Appendix A.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "", "(d)", "The input tax credit in respect of capital goods as reduced by the percentage points prescribed under Rule 40 (1)(a) of the CGST / SGST Rules, 2017 is enclosed as Appendix B.");
            objRtf.EndTable();

            rtfFunc.DefineArray(ref ColWidth, 10000);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, (inncol), ref MergeValue, ref TopBotBothBorder, ref CellAlignment, (FontRotateOnMergeRow), ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf,"\\L", "\\B","Restriction on Use");
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, 500, 9500);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, (inncol), ref MergeValue, ref TopBotBothBorder, ref CellAlignment, (FontRotateOnMergeRow), ref strShowShadow);
            // Paragraph 10 is the last table row, and its table is closed before the verification
            // block is written.
            rtfFunc.PrintInTable(ref objRtf,"\\L", "10.", "This certificate is addressed and provided to the ……..of the applicant solely for the purpose of submission to………. (name of the authority) pursuant to the requirements of Section 18(1)(c) of the SGST / CGST Act read with Rule 40(1)(d) of the CGST / SGST Rules, 2017 and should not be used by any other person or for any other purpose. Accordingly, we do not accept or assume any liability or duty of care for any other purpose or to any other person to whom this certificate is shown or into whose hands it may come without our prior consent in writing.");
            objRtf.EndTable();
              // Two empty paragraphs separate the last table from the verification block.
              objRtf.NewParaGraph();
            objRtf.NewParaGraph();
            // Verification and Appendix A are written into the same objRtf after the certificate
            // text, so their order here is their order in the output.
            this.printVerification(ClientId);
            objRtf.NewParaGraph();
            // The "c" argument and the whole DataSet are passed on to the appendix writer.
            this.printAppendixA(ClientId, ds, "c");
            // The RTF text is taken only after every section, including the appendix, has been
            // written; anything added later would be missing from the result.
            string strRtf = GetRtfString();
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "End");
            // A line of asterisks separates this run's entries from the next run's entries in the
            // shared log file.
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "*******************");
            return strRtf;
        }
    }
}
