/*
 * Builds RTF documents for GST certificates and forms and returns the finished RTF text.
 * create_CACert_D reads applicant details by row id from the first table of the data set. It
 * writes a fixed certificate with those values spliced in, then calls printVerification and
 * printAppendixA. CreateReport picks page settings and a heading from the form id, then hands the
 * body to SetData_forITC01, SetData_LUT or SetData. Both methods run in the same order: set Year
 * and the form table, open the template, apply page settings, write, read the RTF string, log the
 * end. The private helpers look up an element value by id, map a value back through a '~' and '^'
 * delimited list, and build an empty eleven-column table.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using RTFDoc;
using GSTExtLib;
using System.Web.UI.HtmlControls;
using System.Net.Mail;
using System.Web;
using System.Web.Security;
using System.Linq;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using System.Data.SqlClient;


namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {

        #region Form ADT-1
        /// <summary>
        /// Returns the RTF text of the Section 18(1)(d) certificate for one client. ds.Tables[0]
        /// must have columns id and ElementData, and ds must contain a table named "form". Every
        /// block is written to objRtf in document order, so moving a block in the code moves it in
        /// the output.
        /// </summary>
        public string create_CACert_D(string ClientId, System.Data.DataSet ds, int yr)
        {
            // Year is set before any writing, so later calls on this instance see the requested
            // year.
            Year = yr;
            // The log path is resolved through HttpContext.Current, so this method only works
            // inside a web request; outside one, Current is null and the call throws.
            this.WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "Start print");

            DataTable d = ds.Tables[0];
            // dtforms is kept on the instance rather than passed, so later calls on this object
            // read the form table from there.
            dtforms = ds.Tables["form"];
            // Adding a column named Id to a table that already has one throws
            // DuplicateNameException, so dtIds must not yet contain an Id column when this runs.
            dtIds.Columns.Add(new DataColumn("Id", typeof(int)));

            EvraNia.Coffice objCoffice = new EvraNia.Coffice();

            // All writing below follows this call; CreateReport opens the same template path.
            this.CreateRtfFlie("~/BrineVik/WordReports/ADT1.rtf");
            // Orientation 0 is passed by reference together with the shared margin fields; unlike
            // CreateReport, this method never changes it.
            pageorientation = 0;
            objRtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            // Size 14 is used for the title only; the size drops to 10 before the subtitle.
            FontSizeRTF = "14";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            objRtf.Alignment("C");
            // Bold stays on through the title and the long subtitle and is turned off only before
            // the addressee line.
            objRtf.FontBold(ref bTrue);
            TypeText("Certificate under Section 18(1)(d) of the CGST Act");
            objRtf.NewParaGraph();
            objRtf.NewParaGraph();

            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            objRtf.Alignment("L");
            TypeText("Independent Practitioner’s Certificate under the State Goods and Services Tax Act, 2017 (in short “SGST Act”) and the Central Goods and Services Tax Act, 2017 (in short “CGST Act”) in terms of Section 18(1)(d) of the said Acts and Rule 40(1)(d) of the rules issued under such Acts");

            
            objRtf.NewParaGraph();
            objRtf.NewParaGraph();
            objRtf.FontBold(ref bFalse);
            TypeText("Appropriate Addressee");
                        
            objRtf.NewParaGraph();
            TypeText("Name and Address of the Applicant");
            objRtf.NewParaGraph();


            // Header values come from fixed row ids in table 0: id 1 gives GSTIN, 2 the legal
            // name, 3 the trade name, and 6 the registration date. A missing id leaves the value
            // empty, and if an id repeats only the first matching row is used.
            string GSTIN = "";
            string LegalName = "";
            string Trade_Name = "";
            DataRow[] dr = d.Select("id=1");
            if (dr.Length > 0)
            {
                GSTIN = dr[0]["ElementData"].ToString();
            }
            else
            {
                GSTIN = "";
            }

            dr = d.Select("id=2");
            if (dr.Length > 0)
            {
                LegalName = dr[0]["ElementData"].ToString();
            }
            else
            {
                LegalName = "";
            }
            dr = d.Select("id=3");
            if (dr.Length > 0)
            {
                Trade_Name = dr[0]["ElementData"].ToString();
            }
            else
            {
                Trade_Name = "";
            }


            // The registration date comes from row id 6 and is later used in paragraph 2 and in
            // remark (a).
            string DOR ="";
            dr = d.Select("id=6");
            if (dr.Length > 0)
            {
                DOR = dr[0]["ElementData"].ToString();
            }
            else
            {
                DOR = "";
            }
            // An empty date stays empty text; anything else is parsed with the current culture and
            // reformatted. Under an English culture, for example, "2017-07-01" becomes
            // "01-Jul-2017". Text that cannot be parsed makes Convert.ToDateTime throw
            // FormatException and the report stops.
            if (DOR!="")
            {
                DateTime dormain = Convert.ToDateTime(DOR);
                DOR = dormain.ToString("dd-MMM-yyyy");
            }

            //Get Address details For Principle Place of Business
            string Address = getaddrstring(ClientId);
            //Written for Branch Details
            DataTable dtbranch;

            //Bind Data
            TypeText(LegalName);
            // The legal name and the address each get their own paragraph; the same address string
            // is reused inside paragraph 2.
            objRtf.NewParaGraph();
            TypeText(Address);


            objRtf.NewParaGraph();

            objRtf.NewParaGraph();


            // The four border flags are shared fields. No later step in this method sets them
            // again, so every table below is built with these cleared flags.
            BottomBorder = false;
            LeftBorder = false;
            RightBorder = false;
            TopBorder = false;
            // Numbered paragraphs use two columns: 500 wide for the number and 9500 for the text,
            // 10000 in total. The other AddTable arguments are the shared fields as they stand.
            rtfFunc.DefineArray(ref ColWidth, new object[] { (Int16)500, (Int16)9500 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref this.strShowShadow);

            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            // After the "\\L" code, the arguments line up with the columns defined above: the
            // number first, then the text. The agreement date is the date the report is generated,
            // not a stored value.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "1.", "This Certificate is issued in accordance with the terms of our agreement dated " + DateTime.Now.ToString("dd-MMM-yyyy"));
            // Trade name, GSTIN, address and _state are spliced into the sentence as they are, so
            // an empty value leaves a gap in the text.
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "2.", "M/s. " + Trade_Name + @" (hereinafter referred to as the “applicant’) is a registered person vide GSTIN " + GSTIN + " and is having its principal place of business at " + Address + " in the State of " + _state + ". The applicant has the following additional places of business in the State/s of " + _state);

            // Each branch row prints its column 1 as a paragraph with an empty number cell.
            dtbranch = PopulateBranchList(ClientId);

            if(dtbranch.Rows.Count >0)
            {
                for(int ii=0;ii < dtbranch.Rows.Count;ii++)
                {
                    rtfFunc.PrintInTable(ref this.objRtf, "\\L", "", dtbranch.Rows[ii][1].ToString());
                }

            }
            else
            {
                // With no branch rows, two blank lines labelled (a) and (b) are printed instead,
                // to be filled in by hand.
                rtfFunc.PrintInTable(ref this.objRtf, "\\L", "", "(a) ____________________________________________________");
                rtfFunc.PrintInTable(ref this.objRtf, "\\L", "", "(b) ____________________________________________________");
            }
            

            // DOR is the reformatted date from above, or empty if row id 6 was absent.
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "", "The principal place of business and the additional places of business in the State of " + _state  + " have been duly registered with effect from " +DOR + ".");
            // The underscores are blanks in the printed certificate; no data from ds is filled in
            // here.
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "3.", "The applicant has been effecting exempted supplies of_______ (HSN :____) w.e.f. _________up to " + "___________" + ". On and from__________, such exempted supplies have become taxable and the applicant has been discharging the applicable taxes on such supplies.");
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "4.", "In terms of Section 18(1)(d) of the CGST and SGST Acts, where an exempt supply by a registered person becomes taxable supply, the registered person is eligible to avail Input Tax Credit in respect of inputs held in stock and inputs contained in semi-finished or finished goods held in stock relatable to such exempt supplies and on capital goods (as reduced by the prescribed percentage points) exclusively used for such exempt supplies on the day immediately preceding the date on which such exempt supplies become taxable supplies under the CGST / SGST Acts, 2017 i.e. __________ by declaring the same, electronically, on the common portal in Form GST ITC-01 (hereinafter referred to as the “Statement”) The details furnished in the above statement shall be duly certified by a practicing chartered accountant or a cost accountant where the aggregate claim exceeds Rs. 2 Lakhs.");
            
            

            // Each heading and each block of paragraphs is its own table, opened with AddTable and
            // closed with EndTable in matching pairs. The numbered table is closed here so that a
            // one-column heading table can start.
            objRtf.EndTable();


            // Headings use a single column 10000 wide, the same total width as the numbered
            // tables.
            rtfFunc.DefineArray(ref ColWidth, new object[] { (Int16)10000 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref this.strShowShadow);
            // The heading passes "\\B" in the slot the numbered rows use for their number; every
            // heading below repeats this pattern.
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "\\B", "Management’s responsibility for the Statement:");
            objRtf.EndTable();

            rtfFunc.DefineArray(ref ColWidth, new object[] { (Int16)500, (Int16)9500 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref this.strShowShadow);
            // The legal name is spliced in just before the bracketed label that follows it in the
            // text.
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "5.", @"The preparation of the statement and declarations in relation to the stock required in terms of the CGST and SGST Acts and Rules issued under the said Acts, is the responsibility of the Management of " + LegalName+ " [Name of the Applicant] including the preparation and maintenance of all accounting and other relevant supporting records and documents. This responsibility includes the design, implementation and maintenance of internal control relevant to the preparation and presentation of the statements and declaration (including physical verification of stock) and applying an appropriate basis of preparation; and making estimates that are reasonable in the circumstances.");
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "", "The management is also responsible for ensuring that the applicant complies with the requirements of CGST / SGST Act and CGST /SGST Rules.");
            objRtf.EndTable();

            rtfFunc.DefineArray(ref ColWidth, new object[] { (Int16)10000 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref this.strShowShadow);
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "\\B", "Practitioner’s responsibility:");
            objRtf.EndTable();

            rtfFunc.DefineArray(ref ColWidth, new object[] { (Int16)500, (Int16)9500 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref this.strShowShadow);
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "6.", "Pursuant to the requirements of Section 18(1)(d) of the SGST / CGST Act read with Rule 40(1)(d) of the CGST / SGST Rules, 2017, it is our responsibility to provide a reasonable assurance that the amounts declared in Form GST ITC-01 have been accurately drawn from the books of accounts and other relevant documents / records of the applicant and is claimed as input tax credit;");
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "", "We conducted our examination of the Statement in accordance with the Guidance Note on Reports or Certificates for Special Purposes (Revised 2016) issued by the Institute of Chartered Accountants of India. The Guidance Note requires that we comply with the ethical requirements of the Code of Ethics issued by the Institute of Chartered Accountants of India.");
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "", "We have complied with the applicable requirements of the Standard on Quality Control (SQC) 1, Quality Control for Firms that Perform Audits and Reviews of Historical Financial Information, and Other Assurance and Related Services Engagements.");
            objRtf.EndTable();



            rtfFunc.DefineArray(ref ColWidth, new object[] { (Int16)10000 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref this.strShowShadow);
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "\\B", "Opinion");
            objRtf.EndTable();

            rtfFunc.DefineArray(ref ColWidth, new object[] { (Int16)500, (Int16)9500 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref this.strShowShadow);
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "7.", "Based on our examination as above and the information and explanations given to us, in our opinion, subject to our remarks / comments in para 7 infra, the particulars declared by the applicant is provided in Appendix A are true and correct and in conformity with the books of accounts and other relevant documents/ records maintained under the CGST Act and the SGST Act.");
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "8.", "The relevant details of such inputs held in stock, inputs contained in semi-finished or finished goods held in stock and capital goods as on ____________(that is the day preceding the date on which such exempt supplies become taxable supplies under the CGST / SGST Acts, 2017) and the corresponding input tax credit is provided as Appendix A.");
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "9.", "Remarks / comments (Refer Para 5 supra):");
            objRtf.EndTable();

            // The remarks table has three columns of 500, 1000 and 9500. Each row therefore takes
            // an empty first cell, a letter such as (a), and then the text.
            rtfFunc.DefineArray(ref ColWidth, new object[] { (Int16)500,(Int16)1000, (Int16)9500 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref this.strShowShadow);
            // DOR here is the formatted registration date from above; the dotted gaps stay as
            // printed blanks.
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "", "(a)", "Management has conducted physical verification on …….. method and based on review of the observations in that exercise and the treatment of those observations in the books of accounts, it is found that inputs stated to be held in stock on the date immediately preceding "+DOR+", the date on which Management stated to be liable to pay tax under SGST / CGST Act, are verifiable and free of observable differences except to the extent of ……….");
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "", "(b)", "Based on the same exercise subject to derivative data in respect of inputs contained in verified quantities of semi-finished or finished goods held in stock on that date and as certified by the Management are also verifiable and free of observable differences except to the extent of ……");
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "", "(c)", "The input tax credit in respect of capital goods as reduced by the percentage points prescribed under Rule 40 (1) (a) of the CGST / SGST Rules, 2017 is enclosed as Appendix B.");
            objRtf.EndTable();



            rtfFunc.DefineArray(ref ColWidth, new object[] { (Int16)10000 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref this.strShowShadow);
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "\\B", "Restriction on Use");
            objRtf.EndTable();

            rtfFunc.DefineArray(ref ColWidth, new object[] { (Int16)500, (Int16)9500 });
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref this.strShowShadow);
            rtfFunc.PrintInTable(ref this.objRtf, "\\L", "10.", "This certificate is addressed and provided to the ……..of the applicant solely for the purpose of submission to (name of the authority) pursuant to the requirements of Section 18(1)(d) of the SGST / CGST Act read with Rule 40(1)(d) of the CGST / SGST Rules, 2017 and should not be used by any other person or for any other purpose. Accordingly, we do not accept or assume any liability or duty of care for any other purpose or to any other person to whom this certificate is shown or into whose hands it may come without our prior consent in writing.");
            objRtf.EndTable();
            // After the last table is closed, two empty paragraphs separate the certificate body
            // from the verification block.
            objRtf.NewParaGraph();
            objRtf.NewParaGraph();
            // printVerification and printAppendixA write into the same objRtf after all tables are
            // closed, so their output follows the certificate text.
            this.printVerification(ClientId);

            objRtf.NewParaGraph();
            // ds is passed on, so the appendix works from the same data set that was read for the
            // header values.
            this.printAppendixA(ClientId, ds, "d");

            // The RTF text is read only after every write; the end marker and the separator line
            // are logged after it is obtained.
            string st = GetRtfString();
            this.WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "End");
            this.WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "*******************");
            return st;
        }

        #endregion


        #region Report

        /// <summary>
        /// Returns RTF for the form chosen by formid in the first row of ds.Tables[0]. Both that
        /// table and the "form" table need at least one row, because Rows[0] is read without a
        /// check and throws on an empty table.
        /// </summary>
        public string CreateReport(string ClientId, System.Data.DataSet ds, int yr)
        {
            Year = yr;
            this.WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "Start print" + Environment.NewLine);

            DataTable d = ds.Tables[0];
            dtforms = ds.Tables["form"];
            dtIds.Columns.Add(new DataColumn("Id", typeof(int)));

            EvraNia.Coffice objCoffice = new EvraNia.Coffice();

            this.CreateRtfFlie("~/BrineVik/WordReports/ADT1.rtf");
            pageorientation = 0;
            this.WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "Start print" + Environment.NewLine);

            // Orientation is read from RtfPageOrientation in the first form row only if that
            // column exists and its text is not empty. Convert.ToInt16 throws on non-numeric text.
            if (dtforms.Columns.Contains("RtfPageOrientation") && dtforms.Rows[0]["RtfPageOrientation"].ToString() != "")
            {
                pageorientation = Convert.ToInt16(dtforms.Rows[0]["RtfPageOrientation"]);
                if (pageorientation == 1)
                {
                    // Orientation 1 widens TableTotalWidth to 14000; form id 11 also gets
                    // LeftMargin "1".
                    TableTotalWidth = 14000;
                    if (Convert.ToInt32(d.Rows[0]["FormId"]) == 11)
                    {
                        LeftMargin = "1";
                    }
                }
            }

            // Form id 8 overrides anything read above and sets orientation 1 with a width of
            // 15800. For example, a form row with RtfPageOrientation 0 and formid 8 still ends
            // with orientation 1.
            if (d.Rows[0]["formid"].ToString() == "8")
            {
                pageorientation = 1;
                TableTotalWidth = 15800;
            }

            // PageSettings runs only once orientation and margins are final, because it receives
            // them by reference.
            objRtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            FontSizeRTF = "14";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            objRtf.Alignment("C");
            objRtf.FontBold(ref bTrue);

            // Id 8 prints the Form GST ITC – 01 title and id 16 the Letter of Undertaking title,
            // each followed by a size-10 rule reference. Any other id keeps size 14 and prints
            // FormName, then the optional Description in bold.
            if (d.Rows[0]["formid"].ToString() == "8")
            {
                TypeText("Form GST ITC – 01");
                objRtf.NewParaGraph();
                FontSizeRTF = "10";
                objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                objRtf.FontBold(ref bFalse);
                TypeText("[See rule 40(1)]");
                objRtf.NewParaGraph();
                // For form id 8, a non-empty Description is printed in bold at size 10, then three
                // empty paragraphs follow.
                if (dtforms.Rows[0]["Description"].ToString() != "")
                {
                    objRtf.FontBold(ref bTrue);
                    TypeText(dtforms.Rows[0]["Description"].ToString());
                    objRtf.NewParaGraph();
                }
                objRtf.FontBold(ref bFalse);
                objRtf.NewParaGraph();
                objRtf.NewParaGraph();
                objRtf.NewParaGraph();
            }
            else if (d.Rows[0]["formid"].ToString() == "16")
            {
                TypeText("Letter of Undertaking for export of goods or services without payment of integrated tax");
                objRtf.NewParaGraph();
                FontSizeRTF = "10";
                objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                objRtf.FontBold(ref bFalse);
                TypeText("[See rule 96A]");
                objRtf.FontBold(ref bFalse);
                objRtf.NewParaGraph();
                objRtf.NewParaGraph();
            }
            else
            {
                // The default branch never changes the font size, so size 14 stays in effect for
                // whatever SetData writes next.
                TypeText(dtforms.Rows[0]["FormName"].ToString());
                objRtf.NewParaGraph();
                if (dtforms.Rows[0]["Description"].ToString() != "")
                {
                    objRtf.FontBold(ref bTrue);
                    TypeText(dtforms.Rows[0]["Description"].ToString());
                    objRtf.NewParaGraph();
                }
                objRtf.FontBold(ref bFalse);
            }

            // tableRunning starts false and is passed by reference to the chosen writer. If the
            // writer leaves it true, the open table is closed below.
            bool tableRunning = false;
            if (d.Rows[0]["formid"].ToString() == "8")
            {
                SetData_forITC01(ds, d, ref tableRunning);
            }
            else if (d.Rows[0]["formid"].ToString() == "16")
            {
                SetData_LUT(ds, d, ref tableRunning);
            }
            else
            {
                SetData(ds, d, ref tableRunning);
            }

            // Closing any table still open before the string is read keeps every AddTable matched
            // by an EndTable.
            if (tableRunning)
            {
                objRtf.EndTable();
                tableRunning = false;
            }

            // As in create_CACert_D, the string is read after all writing, and the end marker and
            // separator are logged after it.
            string st = GetRtfString();
            this.WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "End");
            this.WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "*******************");
            return st;
        }

        #endregion


        #region ITC_01A_Form



        /// <summary>
        /// Returns ElementData from the row of ds.Tables[0] whose ID equals InputId; for example,
        /// "12" filters on "ID=12". Text that does not parse as an integer, zero, a negative id, or
        /// an id with no row all give an empty string. If an id repeats, the first row in the view
        /// wins.
        /// </summary>
        private string Inputval(System.Data.DataSet ds, string InputId)
        {
            string strinp = "";
            int strinp_id = 0;
            // TryParse leaves strinp_id at 0 on failure, and the check below turns that into an
            // empty result.
            int.TryParse(InputId, out strinp_id);
            if (strinp_id > 0)
            {
                DataView dview = ds.Tables[0].DefaultView;
                // RowFilter is set on the table's shared DefaultView and stays in place after the
                // method returns.
                dview.RowFilter = "ID=" + strinp_id;
                if (dview.Count > 0)
                {
                    strinp = dview[0]["ElementData"].ToString();
                }
            }

            return strinp;
        }


       
        /// <summary>
        /// EnumData is a '~'-separated list of entries, each split on '^'. The entry whose second
        /// part matches sval, ignoring case and outer spaces, supplies its first part. For example,
        /// "01^Goods~02^Services" with sval " services" returns "02". With no match, sval comes
        /// back unchanged.
        /// </summary>
        private string getGridListData(string EnumData, string sval)
        {
            string sret = sval;
            int jj = 0;
            string[] datsp = EnumData.Split('~');
            foreach (string sv1 in datsp)
            {
                string[] sv2 = sv1.Split('^');
                // Entries without a '^' are skipped. The loop does not stop on a match, so when
                // several entries match, the last one wins.
                if (sv2.Length > 1 && sv2[1].Trim().ToLower() == sval.Trim().ToLower())
                {
                    sret = sv2[0];
                }
            }
            return sret;
        }

        /// <summary>
        /// Builds a new, empty table whose eleven columns follow the order in the comment below.
        /// Each column is added by name only, so DataColumnCollection.Add(string) gives every
        /// column the string type.
        /// </summary>
        private System.Data.DataTable getTableStruItc78()
        {
            //GSTIN|inum|idt|desc|UQC|qty|val|ct|st|int|cess
            System.Data.DataTable dt = new System.Data.DataTable()
            {
                Columns = {
                    "GSTIN",
                    "inum",
                    "idt",
                    "desc",
                    "UQC",
                    "qty",
                    "val",
                    "ct",
                    "st",
                    "int",
                    "cess"

                }
            };
            // Each call creates a fresh table, so rows added to one result never appear in
            // another.
            return dt;
        }

        #endregion
    }
}
