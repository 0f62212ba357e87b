/*
 * Builds the Section 18(1)(b) practitioner's certificate as an RTF string for one client, returned
 * by create_CACert_B. Values keyed by id are read from the first table of the supplied DataSet,
 * the client address is fetched through getaddrstring, and the branch list comes from
 * PopulateBranchList. Output is written through the shared objRtf writer and rtfFunc helpers in
 * strict order: the file is created, page and font settings are applied, then headings and
 * numbered tables are written, and finally the verification block and Appendix A are appended
 * before GetRtfString collects the text. Progress lines go to RepLog.txt under the web application
 * root.
 */
using System;
using System.Linq;
using System.Data;

namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {
        /// <summary>
        /// Creates a new Coffice for each call, asks it for the "Address" row of codeno, and hands
        /// that row to getaddrstring_bydatarow, which produces the returned text.
        /// </summary>
        public string getaddrstring(string codeno)
        {

            EvraNia.Coffice coffice = new EvraNia.Coffice();
            DataRow dr = coffice.GetClientDetailAddressDro("Address", codeno, 0, 0);
            return getaddrstring_bydatarow(dr);
        }
        /// <summary>
        /// Needs to run inside an ASP.NET request, because every WriteLog call resolves RepLog.txt
        /// through HttpContext.Current.Server.MapPath. In ds, Tables[0] must have "id" and
        /// "ElementData" columns, and a table named "form" is stored in dtforms. The returned
        /// string is the finished certificate, ending with the verification block and Appendix A.
        /// </summary>
        public string create_CACert_B(string ClientId, DataSet ds, int yr)
        {


            // Stores the year on the shared Year member before any output is written.
            Year = yr;
            WriteLog(System.Web.HttpContext.Current.Server.MapPath("RepLog.txt"), "Start print");

            DataTable dtf = ds.Tables[0];
            // DataTableCollection's string indexer returns null when ds has no table named "form",
            // so dtforms can be null after this line.
            dtforms = ds.Tables["form"];
            dtIds.Columns.Add(new DataColumn("Id", typeof(int)));
            // This Coffice instance is not used later in this method; address lookups create their
            // own instance inside getaddrstring.
            EvraNia.Coffice coffice = new EvraNia.Coffice();


            // Sets up the RTF output from the application-relative template path, so it has to
            // come before every objRtf call below.
            CreateRtfFlie("~/BrineVik/WordReports/ADT1.rtf");
            pageorientation = 0;

            // PageSettings takes every argument by ref, so pageorientation is reset to 0 first to
            // make the orientation it receives known.
            objRtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            FontSizeRTF = "14";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // The title is centred, bold and size 14; the size drops to 10 and alignment changes
            // to left before the long subtitle, which keeps the bold setting.
            objRtf.Alignment("C");
            objRtf.FontBold(ref bTrue);
            TypeText("Certificate under Section 18(1)(b) of the CGST Act");
            objRtf.NewParaGraph();
            objRtf.NewParaGraph();
            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            objRtf.Alignment("L");
            TypeText("Independent Practitioner’s Certificate under the State Goods and Services Tax Act, 2017 (in short “SGST Act”) and the Central " +
                "Goods and Services Tax Act, 2017 (in short “CGST Act”) in terms of Section 18(1)(b) of the said Acts " +
                "and Rule 40(1)(d) of the rules issued under such Acts");
            objRtf.NewParaGraph();
            objRtf.NewParaGraph();
            // Bold is switched off here, so the addressee lines and all table text after them are
            // written in normal weight unless a row carries its own "\\B" marker.
            objRtf.FontBold(ref bFalse);
            TypeText("Appropriate Addressee");
            objRtf.NewParaGraph();
            TypeText("Name and Address of the Applicant");
            objRtf.NewParaGraph();
            string GSTN = "";
            string pString1 = "";
            string TradeName = "";
            string RecoDT1 = "";
            string strAddr;

            // dtf.Select filters on the id column. When an id matches several rows only the first
            // is used, and a missing id leaves the value as an empty string: id 1 gives the GSTIN,
            // id 2 the applicant name, id 3 the trade name and id 6 the registration date.
            DataRow[] dr = dtf.Select("id=" + 1);
            GSTN = dr.Length > 0 ? dr[0]["ElementData"].ToString() : "";
            dr = dtf.Select("id=" + 2);
            pString1 = dr.Length > 0 ? dr[0]["ElementData"].ToString() : "";
            dr = dtf.Select("id=" + 3);
            TradeName = dr.Length > 0 ? dr[0]["ElementData"].ToString() : "";
            dr = dtf.Select("id=6");
            RecoDT1 = dr.Length > 0 ? dr[0]["ElementData"].ToString() : "";
            // Convert.ToDateTime throws on text it cannot parse, which stops the report. A parsed
            // value is reformatted as a two-digit day, abbreviated month and four-digit year, with
            // the month name following the current culture.
            if (RecoDT1 != "") { DateTime dt = Convert.ToDateTime(RecoDT1); RecoDT1 = dt.ToString("dd-MMM-yyyy"); }
            // The address is looked up once and reused, so the addressee block and paragraph 2
            // print identical text.
            strAddr = getaddrstring(ClientId);
            TypeText(pString1);objRtf.NewParaGraph();
            TypeText(strAddr);objRtf.NewParaGraph();

            objRtf.NewParaGraph();

            // All four outer borders are cleared before the first table. Every later AddTable
            // passes the same border fields, so all tables in the certificate are printed without
            // outer borders.
            BottomBorder = LeftBorder = RightBorder = TopBorder = false;
            // Numbered paragraphs use a narrow number column and a wide text column, 500 + 9500 =
            // 10000. This matches the single 10000 column used for the section headings, so the
            // text lines up across tables.
            rtfFunc.DefineArray(ref ColWidth, new object[] { 500, 9500 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Each PrintInTable array starts with "\\L". In these two-column tables the next entry
            // fills the number cell, and an empty string leaves that cell blank for continuation
            // lines. The agreement date is the server clock at generation time, not a value from
            // ds.
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "1.", "This Certificate is issued in accordance with the terms of our agreement dated " + DateTime.Now.ToString("dd-MMM-yyyy") });
            // The trade name from id 3 is used here, while paragraph 4 and the addressee block use
            // the name from id 2.
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "2.", "M/s. " + TradeName + " (hereinafter referred to as the “Applicant’) is a registered person vide GSTIN " + GSTN + 
                " and is having its principal place of business at "+strAddr+" in the State of "+_state + ". " +
                "The Applicant has the following additional places of business in the State/s of "+_state});
            // Column index 1 of each branch row is printed as its own row under paragraph 2 with a
            // blank number cell. When the client has no branches, two lettered blank lines are
            // printed instead, to be filled in by hand.
            DataTable dt1 = PopulateBranchList(ClientId);
            if (dt1.Rows.Count > 0)
            {
                for (int j = 0; j < dt1.Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "", dt1.Rows[j][1].ToString() });
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "", "(a) ____________________________________________________" });
                rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "", "(b) ____________________________________________________" });
            }
            // RecoDT1 is inserted as it is. When id 6 is absent, the sentence ends with no date
            // before the full stop.
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "", "The principal place of business and the additional places of business in the State of " + _state + " have been registered with effect from " + RecoDT1+"." });
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "3.", "In terms of Section 18(1) (b) of the CGST and SGST Acts, 2017, a tax payer who takes registration under sub-section (3) of section 25 of the CGST Act and SGST Act, is eligible to avail Input Tax Credit in respect of inputs held in stock and inputs contained in semi-finished or finished goods held in stock on the day immediately preceding the date of grant of registration by declaring the same, electronically, on the common portal in Form GST ITC-01 (hereinafter referred to as the “Statement”) The details furnished in the above statement shall be duly certified by a practicing chartered accountant or a cost accountant where the aggregate claim exceeds Rs. 2 Lakhs." });
            // Each table must be closed with EndTable before ColWidth is redefined and the next
            // AddTable opens a table. Every heading and paragraph block below repeats this
            // DefineArray, AddTable, PrintInTable, EndTable sequence.
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, new object[] { 10000 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Section headings use a one-column table, and "\\B" is placed between "\\L" and the
            // heading text; only these heading rows carry it.
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "\\B", "Management’s responsibility for the Statement:" });
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, new object[] { 500, 9500 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // pString1, the id 2 value, is printed just before the bracketed "[Name of the
            // Applicant]" label, so the label appears in the output next to the actual name.
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "4.", "The preparation of the Statement and declarations in relation to the stock required in terms of the CGST and SGST Acts and Rules issued under the said Acts is the responsibility of the Management of " + pString1 + " [Name of the Applicant] including the preparation and maintenance of all accounting and other relevant supporting records and documents. This responsibility includes the design, implementation and maintenance of internal control relevant to the preparation and presentation of the statement and declaration (including physical verification of stock) and applying an appropriate basis of preparation; and making estimates that are reasonable in the circumstances." });
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "", "The management is also responsible for ensuring that the Applicant complies with " +
                "the requirements of CGST / SGST Act and CGST /SGST Rules." });
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, new object[] { 10000 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "\\B", "Practitioner’s responsibility:" });
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, new object[] { 500, 9500 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "5.", "Pursuant to the requirements of Section 18(1)(b) of the SGST / CGST Act read with Rule 40(1)(d) of the CGST / SGST Rules, 2017, it is our responsibility to examine the books of accounts and other relevant documents / records of the Applicant and to provide a reasonable assurance that the amounts declared in Form GST ITC-01 have been accurately drawn from the books of accounts and other relevant documents / records of the Applicant and is claimed as input tax credit;" });
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "", "We conducted our examination of the Statement in accordance with the Guidance Note on Reports or Certificates for Special Purposes (Revised 2016) issued by the Institute of Chartered Accountants of India. The Guidance Note requires that we comply with the ethical requirements of the Code of Ethics issued by the Institute of Chartered Accountants of India." });
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "", "We have complied with the applicable requirements of the Standard on Quality Control (SQC) 1, Quality Control for Firms that Perform Audits and Reviews of Historical Financial Information, and Other Assurance and Related Services Engagements." });
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, new object[] { 10000 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "\\B", "Opinion" });
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, new object[] { 500, 9500 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Paragraph 6 refers to para 8 and Appendix A by fixed number. If rows are added or
            // renumbered, these cross references and the "Refer Para 6" wording in paragraph 8
            // have to be edited by hand.
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "6.", "Based on our examination as above and the information and explanation given to us, in our opinion , subject to our remarks / comments in para 8 infra, the particulars declared by the Applicant provided in Appendix A are true and correct and in conformity with the books of accounts and other relevant documents / records maintained under the CGST Act and the SGST Act." });
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "7.", "The relevant details of inputs held in stock and inputs contained in semi-finished or finished goods held in stock as at __________ (that is the day immediately preceding the date of grant of registration) and the corresponding input tax credit is provided as Appendix A." });
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "8.", "Remarks / comments (Refer Para 6 supra):" });
            objRtf.EndTable();
            // The remarks sub-items need a third column for the "(a)"/"(b)" labels. These widths
            // add up to 11000, more than the 10000 used by the other tables.
            rtfFunc.DefineArray(ref ColWidth, new object[] { 500, 1000, 9500 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The registration date from id 6 appears again here inside the sentence. The dotted
            // gaps are left in the text for manual completion.
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "", "(a)", "The Management has conducted physical verification on …….. method and based on " +
                "review of the observations in that exercise and the treatment of those observations in the books " +
                "of accounts, it is found that inputs stated to be held in stock on the date immediately preceding " + RecoDT1 + ", the " +
                "date on which Management stated to be liable to pay tax under SGST / CGST Act, are verifiable and " +
                "free of observable differences except to the extent of ………."});
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "", "(b)", "Based on the same exercise subject to derivative data in respect of inputs contained in " +
                "verified quantities of semi-finished or finished goods held in stock on that date and as certified by " +
                "Management are also verifiable and free of observable differences except to the extent of ……" });
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, new object[] { 10000 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "\\B", "Restriction on Use" });
            objRtf.EndTable();
            rtfFunc.DefineArray(ref ColWidth, new object[] { 500, 9500 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Paragraph 9 is the last numbered row. The tables end here, and the two empty
            // paragraphs after it separate the tables from the verification block.
            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "9.", "This certificate is addressed and provided to the ……..of the Applicant solely for the purpose of submission to (name of the authority) pursuant to the requirements of Section 18(1)(b) of the SGST / CGST Act read with Rule 40(1)(d) of the CGST / SGST Rules, 2017 and should not be used by any other person or for any other purpose. Accordingly, we do not accept or assume any liability or duty of care for any other purpose or to any other person to whom this certificate is shown or into whose hands it may come without our prior consent in writing." });
            objRtf.EndTable();
            objRtf.NewParaGraph();
            objRtf.NewParaGraph();
            // The verification block and Appendix A are written into the same objRtf stream after
            // the certificate body. The "b" argument tells printAppendixA which certificate
            // variant it is building, and it receives the same ds.
            printVerification(ClientId);
            objRtf.NewParaGraph();
            printAppendixA(ClientId, ds, "b");
            // GetRtfString is called only after every section has been written. Anything written
            // to objRtf after this point would not be included in the returned string.
            string strRtf = GetRtfString();
            // The closing log line and separator mark the end of this run in RepLog.txt. They are
            // written only when every step above finishes without an exception.
            WriteLog(System.Web.HttpContext.Current.Server.MapPath("RepLog.txt"), "End");
            WriteLog(System.Web.HttpContext.Current.Server.MapPath("RepLog.txt"), "*******************");
            return strRtf;
        }
    }
}
