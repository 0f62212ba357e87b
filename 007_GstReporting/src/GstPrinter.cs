/*
 * Builds an RTF report for each row of _dr. For every row it parses a JSON "response" column,
 * takes the tables named ITC, Cash and CashOther from its "data" property, and prints their IGST,
 * CGST, SGST and CESS figures as bordered tables. Every figure is read from the row whose HeadName
 * matches a fixed key; none is computed here. Layout goes through the shared rtfDocument field and
 * class-level table settings (Colwidth, borders, merge lists, MergeRowNo), which each AddTable
 * call reads by reference. Each table's settings must therefore be assigned before its AddTable
 * call, and they carry over until changed. The call order is PageSettings once, then AddTable,
 * PrintInTable11 and MoveNextRow for each row, with EndTable closing most tables, and CloseRTFweb
 * last to produce the returned string.
 */
using System;
using RTFDoc;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GstReporting;
using RTFDoc;

namespace GstReporting {
public partial class GstPrinter
{
    /// <summary>
    /// Returns the string CloseRTFweb makes from the finished document. Each row of _dr must have a
    /// "response" column holding JSON text and a "lastcheckdate" column that is empty or parseable
    /// by Convert.ToDateTime; a parse failure on either throws out of the method. cmpname heads
    /// every section, and filepath is handed to rtfDocument.Add before page setup.
    /// </summary>
    public string print_GSTR3BOffset_Liability(string filepath, string extrapara, string cmpname, DataRow[] _dr,int AssYear,string period)
    {
        #region Variable declaration

        // Holds the result of the latest ITC Select. It is reused for every HeadName lookup, so
        // each lookup must reassign it before [0] is read.
        DataRow[] tmpdr = null;
        string FontName;
        // Bold and NotBold are passed by reference to FontBold. NotBold is never set to true, so
        // passing it is how the method turns bold back off.
        bool Bold = false;
        bool NotBold = false;
        string str_msg = "";
        #endregion Variable declaration
        // These three tables are reset to null at the top of every pass. A response that lacks one
        // of them then prints blanks or zeros rather than the previous row's figures.
        DataTable dTable_ITC = null;
        DataTable dTable_Cash = null;
        DataTable dTable_Cashother = null;
        // Row arrays from the Cash and CashOther tables. ds_CashUtilized_Others takes the interest
        // HeadNames and ds_CashUtilized_IntFee the late-fee HeadNames; each array is overwritten
        // by the next lookup.
        DataRow[] ds_CashUtilized = null;
        DataRow[] ds_CashUtilized_Others = null;
        DataRow[] ds_CashUtilized_IntFee = null;
        // rtfDocument is a class field, so each call replaces it with a fresh document that every
        // later call in this method writes into.
        rtfDocument = new RtfDocument();
        #region to avoid page break we should set print control

        // pageorientation is a class field that PageSettings reads by reference, so it must be set
        // before that call. The margin and printer arguments are also class fields not assigned in
        // this method.
        pageorientation = 1;
        // The target path is handed to the document before the page settings, and the two calls
        // keep this order.
        rtfDocument.Add(ref filepath);
        rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);


        #endregion

        #region Heading Start

        // No later Alignment call appears in this method, so this centre setting is the last one
        // made for the whole report.
        rtfDocument.Alignment("C");
        rtfDocument.NewParaGraph();
        FontName = "arial";
        rtfDocument.FontName(ref FontName);
        str_msg = cmpname;
        // FontSizeRTF is a string field. FontSize also receives FontSizeDOS, which this method
        // never assigns.
        FontSizeRTF = "12";
        Bold = true;
        rtfDocument.FontBold(ref Bold);
        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
        rtfDocument.TypeText(ref cmpname);
        // Two paragraph breaks leave an empty line between the company name and the first section
        // title.
        rtfDocument.NewParaGraph();
        rtfDocument.NewParaGraph();
        #endregion

        DataSet response_Ds = null;
        string pastdate = "";
        // One report section per row of _dr. With an empty array, only the company heading written
        // above reaches the document before it is closed.
        for(int a=0;a<_dr.Length;a++)
        {
            response_Ds = null; dTable_Cashother = null;
            dTable_Cash = null; dTable_ITC = null;
       

            // DBNull.ToString gives an empty string, so a null response cell leads to no data and
            // every figure in that section prints as blank or 0.
            string str_res = _dr[a]["response"].ToString();
            // An empty or whitespace-only date is left as it is, so the title ends with "as on "
            // and nothing after it.
            pastdate = _dr[a]["lastcheckdate"].ToString();
            if(pastdate.Trim()!="")
            { 
                // Convert.ToDateTime parses with the current culture, so the text must match that
                // culture's date order.
                DateTime dt=Convert.ToDateTime(pastdate);
                // "hh" is the hour on a 12-hour clock, and "MMM" is the month name abbreviated in
                // the current culture.
                pastdate = dt.ToString("dd-MMM-yyyy hh:mm:ss");
            }
        // Every double quote becomes a single quote, and the Json.NET reader accepts single-quoted
        // names and strings. The cast requires a JSON object at the top level. If deserializing
        // yields null, as it does for empty text, the empty JObject fallback makes the loop run
        // zero times.
        foreach (JProperty child in ((JObject)JsonConvert.DeserializeObject(str_res.Replace("\"", "'")) ?? new JObject()).Children())
        {
             // Only the "data" property is used; every other top-level property of the response is
             // ignored.
             if (child.Name == "data")
             {
                   // Json.NET maps each property of "data" to a DataTable of that name, and each
                   // property's array of objects becomes that table's rows. Column types come from
                   // the JSON values.
                   response_Ds = JsonConvert.DeserializeObject<DataSet>(child.Value.ToString());
             }

        }
        

        // When "data" is absent, response_Ds stays null and all three tables stay null. Every
        // later lookup is then skipped, leaving blank cells in table A and zeros elsewhere.
        if (response_Ds != null)
        {
            if (response_Ds.Tables.Contains("ITC"))
            {
                dTable_ITC = response_Ds.Tables["ITC"];
            }
            if (response_Ds.Tables.Contains("Cash"))
            {
                dTable_Cash = response_Ds.Tables["Cash"];
            }
            if (response_Ds.Tables.Contains("CashOther"))
            {
                dTable_Cashother = response_Ds.Tables["CashOther"];
            }
        }
        if (a > 0)
        {
            
            FontSizeRTF = "12";
            Bold = true;
            rtfDocument.FontBold(ref Bold);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.TypeText(ref cmpname);
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();

        }
        // Typed while bold is still on from the heading; bold is switched off only after this
        // title.
        str_msg = "GSTR3B-Offset Liability detail as on " + pastdate;
        rtfDocument.TypeText(ref str_msg);
        rtfDocument.NewParaGraph();
        rtfDocument.NewParaGraph();
        #region Heading
        
        // Body text in all tables is set to size 9 and not bold.
        rtfDocument.FontBold(ref NotBold);
        FontSizeRTF = "9"; 
        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
        // A single 15800-wide column forms a borderless caption strip. 15800 equals the total
        // width of each bordered table below, for example 3000+2000+6×1500+1800.
        RTFFunc.DefineArray(ref Colwidth, new object[1] { 15800 });
        // Border flags are shared fields read by every AddTable, so each table sets them: false
        // here for captions, true before each bordered table.
        LeftBorder = RightBorder = BottomBorder = TopBorder = false;
        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
        #endregion
        #region (1st part) Credit Utilization in Tax -------------------------------------------------------------------------------------
        // In each PrintInTable11 array, the backslash strings come before the text they apply to.
        // Each table row must supply one text per column in Colwidth; here that is one text for
        // the single caption column.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", @"\B", "Credit Utilization in Tax: " });
        // MoveNextRow ends the caption row and EndTable closes the strip before the nine-column
        // table starts.
        rtfDocument.MoveNextRow();
        rtfDocument.EndTable();
        rtfDocument.NewParaGraph();
        // Nine widths: 3000 for the label, 2000 for the code, six of 1500 and a final 1800,
        // totalling 15800. They pass through DArrwid before DefineArray stores them in Colwidth.
        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 3000, 2000, 1500, 1500, 1500, 1500, 1500, 1500, 1800 }));
        LeftBorder = RightBorder = BottomBorder = TopBorder = true;

        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
        // Nine texts: two blanks, then IGST, CGST, SGST and CESS over columns 3 to 6, then three
        // blanks. Rows B and C at the end of part 2 place their tax figures in these same four
        // columns.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] {        
                                                             @"\L", "", @"\L","", @"\C", "IGST", @"\C", "CGST", @"\C", "SGST", @"\C", "CESS",
                                                             @"\C", "", @"\C", "", @"\C", ""
                                                                                       });
        rtfDocument.MoveNextRow();
        
        if(dTable_ITC!=null)
        {
            // Only the first row matching the HeadName filter is used; further rows with the same
            // HeadName are ignored. A filter on a column that does not exist makes Select throw.
            tmpdr = dTable_ITC.Select("HeadName='Itc_AVBL'", "");
            // The if has no braces, so its body is the single PrintInTable11 call below, and the
            // else pairs with it. Each branch emits nine texts. Cell values are printed as their
            // raw ToString text, not through CDec.
            if(tmpdr.Length !=0)
                
            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             @"\B", @"\L", "Available ITC as per GSTN",
                                                             @"\R", "(A)", @"\C", tmpdr[0]["IGST"].ToString() ,@"\C", tmpdr[0]["CGST"].ToString() , 
                                                             @"\C", tmpdr[0]["SGST"].ToString() ,
                                                             @"\C", tmpdr[0]["CESS"].ToString() ,@"\C", "" , @"\C", "" ,@"\C", ""
                                                                                       });
            else
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             @"\B", @"\L", "Available ITC as per GSTN",
                                                             @"\R", "(A)", @"\C", "" ,@"\C", "" , @"\C", "" ,@"\C", "",
                                                                @"\C", "" ,@"\C", "" ,@"\C", ""
                                                                                       });
        }
        else
            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             @"\B", @"\L", "Available ITC as per GSTN",
                                                             @"\R", "(A)", @"\C", "" ,@"\C", "" , @"\C", "" ,@"\C", "" ,
                                                             @"\C", "" ,@"\C", "" ,@"\C", "" 
                                                                                       });
        // A single MoveNextRow and EndTable close row A, whichever of the three branches printed
        // it.
        rtfDocument.MoveNextRow();
        rtfDocument.EndTable();
        #endregion
        #region (2nd part) Liablity & Utilized table

        // Six widths: 3000+2000+6000+1500+1500+1800=15800. The 6000 equals 4×1500, so the "Paid
        // through ITC of" header spans the four Paid_ columns of the nine-column table beneath it.
        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 3000, 2000, 6000, 1500, 1500, 1800 }));
        
        LeftBorder = RightBorder = BottomBorder = TopBorder = true;
        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
        // First header row, with six texts. Its final blank cell sits over the 1800 column, which
        // every tax row below leaves empty.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             @"\B", @"\L", "Outwards liability",
                                                             @"\B", @"\C", "Payable",
                                                             @"\B", @"\C", "Paid through ITC of",
                                                             @"\B", @"\C", "Total Paid", 
                                                             @"\B", @"\C", "Balance Liability", @"\C", ""

                                                                                       });
        rtfDocument.MoveNextRow();
        // The code row labels Payable as B1, Total Paid as B2 and Balance Liability as B3.
        // B3=B1-B2 is only a label: the method prints the BalLiability value it reads and does no
        // subtraction.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] {  
                                                             @"\L", "", @"\C", "(B1)", @"\C", "", @"\C", "(B2)", 
                                                             @"\C", "(B3=B1-B2)", @"\C", "",
                                                                                       });
        rtfDocument.MoveNextRow();
        rtfDocument.EndTable();
        // The same nine widths as table A, so its IGST..CESS columns line up with the B and C rows
        // at the bottom of this table.
        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 3000, 2000, 1500, 1500, 1500, 1500, 1500, 1500, 1800 }));
        
        LeftBorder = RightBorder = BottomBorder = TopBorder = true;
        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);

        // Every figure defaults to 0 and is only overwritten when both the ITC table and the
        // matching HeadName row exist, so missing data prints as "0", not blank.
        decimal iPayTobal =0, cPayTobal = 0, sPayTobal = 0, cessPayTobal = 0;
        if (dTable_ITC != null)
        {
            tmpdr = dTable_ITC.Select("HeadName='Payable'", "");
            if(tmpdr.Length!=0)
            { 
                // CDec turns each cell's text into a decimal. What a blank or non-numeric cell
                // gives depends on CDec.
                iPayTobal = CDec(tmpdr[0]["IGST"].ToString());
                cPayTobal = CDec(tmpdr[0]["CGST"].ToString());
                sPayTobal = CDec(tmpdr[0]["SGST"].ToString());
                cessPayTobal = CDec(tmpdr[0]["CESS"].ToString());
            }
        }
        decimal ITC_aval = 0, CGST_Aval = 0, SGST_Aval = 0, Cess_Aval = 0;
        if (dTable_ITC != null)
        {
            // The Paid_1 row's IGST, CGST, SGST and CESS columns go into CGST_Aval, SGST_Aval,
            // Cess_Aval and ITC_aval. These are printed in the IGST, CGST, SGST and CESS rows, in
            // that order, as the first "Paid through ITC" column.
            tmpdr = dTable_ITC.Select("HeadName='Paid_1'", "");
            if(tmpdr.Length!=0)
            { 
                CGST_Aval = CDec(tmpdr[0]["IGST"].ToString());
                SGST_Aval = CDec(tmpdr[0]["CGST"].ToString());
                Cess_Aval = CDec(tmpdr[0]["SGST"].ToString());
                ITC_aval = CDec(tmpdr[0]["CESS"].ToString());

            }
        }

        decimal iPayTo = 0, cPayTo = 0, sPayTo = 0, cessPayTo = 0;
        if (dTable_ITC != null)
        {
            // Paid_2, Paid_3 and Paid_4 fill the second, third and fourth "Paid through ITC"
            // columns, with each tax's own column going to that tax's row.
            tmpdr = dTable_ITC.Select("HeadName='Paid_2'", "");
            if(tmpdr.Length!=0)
                {
                iPayTo = CDec(tmpdr[0]["IGST"].ToString());
                cPayTo = CDec(tmpdr[0]["CGST"].ToString());
                sPayTo = CDec(tmpdr[0]["SGST"].ToString());
                cessPayTo = CDec(tmpdr[0]["CESS"].ToString());
            }
        }


        decimal iPayTo1 = 0, cPayTo1 = 0, sPayTo1 = 0, cessPayTo1 = 0;
        if (dTable_ITC != null)
        {
            tmpdr = dTable_ITC.Select("HeadName='Paid_3'", "");
            if(tmpdr.Length!=0)
            { 
                iPayTo1 = CDec(tmpdr[0]["IGST"].ToString());
                cPayTo1 = CDec(tmpdr[0]["CGST"].ToString());
                sPayTo1 = CDec(tmpdr[0]["SGST"].ToString());
                cessPayTo1 = CDec(tmpdr[0]["CESS"].ToString());
            }
        }


        decimal iPayTo2 = 0, cPayTo2 = 0, sPayTo2 = 0, cessPayTo2 = 0;
        if (dTable_ITC != null)
        {
            tmpdr = dTable_ITC.Select("HeadName='Paid_4'", "");
            if(tmpdr.Length!=0)
            { 
                iPayTo2 = CDec(tmpdr[0]["IGST"].ToString());
                cPayTo2 = CDec(tmpdr[0]["CGST"].ToString());
                sPayTo2 = CDec(tmpdr[0]["SGST"].ToString());
                cessPayTo2 = CDec(tmpdr[0]["CESS"].ToString());
            }
        }


        decimal iPayTo3 = 0, cPayTo3 = 0, sPayTo3 = 0, cessPayTo3 = 0;
        if (dTable_ITC != null)
        {
            // TotalPaid feeds the B2 column and BalLiability the B3 column of each tax row.
            tmpdr = dTable_ITC.Select("HeadName='TotalPaid'", "");
            if(tmpdr.Length!=0)
            { 
                iPayTo3 = CDec(tmpdr[0]["IGST"].ToString());
                cPayTo3 = CDec(tmpdr[0]["CGST"].ToString());
                sPayTo3 = CDec(tmpdr[0]["SGST"].ToString());
                cessPayTo3 = CDec(tmpdr[0]["CESS"].ToString());
            }
        }
        
        decimal _balIGST = 0, _balCGST = 0, _balSGST = 0, _balCESS = 0;
        if (dTable_ITC != null)
        {
            tmpdr = dTable_ITC.Select("HeadName='BalLiability'", "");
            if(tmpdr.Length!=0)
            {
                _balIGST = CDec(tmpdr[0]["IGST"].ToString());
                _balCGST = CDec(tmpdr[0]["CGST"].ToString());
                _balSGST = CDec(tmpdr[0]["SGST"].ToString());
                _balCESS = CDec(tmpdr[0]["CESS"].ToString());
            }
        }
        decimal _cashUtilIGST = 0, _cashUtilCGST = 0, _cashUtilSGST = 0, _cashUtilCESS = 0;
        if (dTable_ITC != null)
        {
            // The ITCUtilized row of the ITC table, despite the _cashUtil names, feeds the "Total
            // ITC Utilized" row (B). Its four values sit under the IGST..CESS headers of table A.
            tmpdr = dTable_ITC.Select("HeadName='ITCUtilized'", "");
            if (tmpdr.Length != 0)
            {
                _cashUtilIGST = CDec(tmpdr[0]["IGST"].ToString());
                _cashUtilCGST = CDec(tmpdr[0]["CGST"].ToString());
                _cashUtilSGST = CDec(tmpdr[0]["SGST"].ToString());
                _cashUtilCESS = CDec(tmpdr[0]["CESS"].ToString());
            }
        }
        decimal _balAvailIGST = 0, _balAvailCGST = 0, _balAvailSGST = 0, _balAvailCESS = 0;
        if (dTable_ITC != null)
        {
            // BalanceITC feeds row C, "Balance ITC after utilization".
            tmpdr = dTable_ITC.Select("HeadName='BalanceITC'", "");
            if (tmpdr.Length != 0)
            {
                _balAvailIGST = CDec(tmpdr[0]["IGST"].ToString());
                _balAvailCGST = CDec(tmpdr[0]["CGST"].ToString());
                _balAvailSGST = CDec(tmpdr[0]["SGST"].ToString());
                _balAvailCESS = CDec(tmpdr[0]["CESS"].ToString());
            }
        }
        // Nine texts per tax row: label, Payable, the four Paid_ values, TotalPaid, BalLiability
        // and a blank. decimal.ToString keeps the stored scale and uses the current culture, so
        // 1500.50 prints as "1500.50". With Payable 1000 and TotalPaid 600, the header expects 400
        // in B3, but the cell shows whatever BalLiability holds.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "IGST", @"\R",
            iPayTobal.ToString(),
            @"\R",  CGST_Aval.ToString(),
                                                             @"\R", iPayTo.ToString(),
            @"\R", iPayTo1.ToString(),
                                                             @"\R", iPayTo2.ToString(),
                                                             @"\R", iPayTo3.ToString(),
                                                             @"\R", _balIGST.ToString(),@"\R",""
                                                                                       });
        rtfDocument.MoveNextRow();
        // CGST row: the same nine-cell layout, taking the CGST column of Payable, Paid_2..Paid_4,
        // TotalPaid and BalLiability, and Paid_1's CGST value through SGST_Aval.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "CGST", @"\R", 
            
            cPayTobal.ToString(),
            @"\R", SGST_Aval.ToString(),
                                                             @"\R", cPayTo.ToString(),
            @"\R",  cPayTo1.ToString(),
                                                             @"\R", cPayTo2.ToString(),
                                                             @"\R", cPayTo3.ToString(),
                                                             @"\R", _balCGST.ToString(),@"\R",""
                                                                                       });
        rtfDocument.MoveNextRow();
         RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "SGST", @"\R",
             sPayTobal.ToString(),
             @"\R", Cess_Aval.ToString(),
                                                             @"\R", sPayTo.ToString(),
            @"\R",  sPayTo1.ToString(),
                                                             @"\R",sPayTo2.ToString(),
                                                             @"\R", sPayTo3.ToString(),
                                                             @"\R", _balSGST.ToString(),@"\R",""
                                                                                       });
         rtfDocument.MoveNextRow();
         RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "CESS", @"\R",
             cessPayTobal.ToString(),
             @"\R",ITC_aval.ToString(),
                                                             @"\R",cessPayTo.ToString(),
            @"\R",  cessPayTo1.ToString(),
                                                             @"\R",cessPayTo2.ToString(),
                                                             @"\R", cessPayTo3.ToString(),
                                                             @"\R",_balCESS.ToString(),@"\R",""
                                                                                       });
         rtfDocument.MoveNextRow();
         // "(B)" fills column 2 and the four utilized amounts fill columns 3 to 6, so they read
         // against table A's IGST..CESS headers. The last three cells stay empty.
         RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Total ITC Utilized", @"\R","(B)",
                                                             @"\R", _cashUtilIGST.ToString(),
                                                             @"\R", _cashUtilCGST.ToString(),
                                                             @"\R", _cashUtilSGST.ToString(),
                                                             @"\R", _cashUtilCESS.ToString(),
                                                             @"\R", @"", @"\R", "", @"\R", ""
                                                                                       });
         rtfDocument.MoveNextRow();
         // The C=A-B label implies, for example, A of 5000 IGST minus B of 3200 giving 1800. The
         // cell shows the BalanceITC value exactly as read.
         RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Balance ITC after utilization", @"\R", "(C=A-B)",
                                                             @"\R", _balAvailIGST.ToString(),
                                                             @"\R", _balAvailCGST.ToString(),
                                                             @"\R", _balAvailSGST.ToString(),
                                                             @"\R", _balAvailCESS.ToString(),
                                                             @"\R", @"", @"\R", "", @"\R", ""
                                                                                       });
        rtfDocument.MoveNextRow();
        // Closes the ITC table; the cash section starts its own caption and tables.
        rtfDocument.EndTable();

        #endregion
       
        #region (3rd part) Cash Paid For Payable details
        // Part 3 caption strip, built the same way as the part 1 caption: size 9, not bold, one
        // borderless 15800 column.
        rtfDocument.NewParaGraph();
        rtfDocument.FontBold(ref NotBold);
        FontSizeRTF = "9"; 
        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
        RTFFunc.DefineArray(ref Colwidth, new object[1] { 15800 });
        LeftBorder = RightBorder = BottomBorder = TopBorder = false;
        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", @"\B", "Cash Utilization in Tax: " });
        rtfDocument.MoveNextRow();
        rtfDocument.EndTable();
        rtfDocument.NewParaGraph();

        // The merge lists and MergeRowNo are class fields that AddTable reads by reference, and
        // they keep their values afterwards. On a later pass of the loop, the part 1 and part 2
        // tables are added with the values part 4 left: {1} and 0.
        RTFFunc.DefineArray(ref MergeCols1, new object[] { 1, 2, 4, 6,7, });
        RTFFunc.DefineArray(ref MergeCols2, new object[] { 1, 2, 4, 6,7, });
        MergeRowNo = 1;

        // Seven widths summing to 15800. The two 3000 columns for Reverse Charge and Outward Tax
        // each sit over a pair of 1500 columns (Liability, Utilize Cash) in the nine-column header
        // below.
        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 3000, 2000, 3000, 1500,3000, 1500, 1800 }));
        LeftBorder = RightBorder = BottomBorder = TopBorder = true;
        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             "", @"\B", @"\C", "Available Cash"+System.Environment.NewLine+"As per GSTN",
                                                             @"\B", @"\C", "Reverse Charge",
                                                             @"\B", @"\C", "Cash Balance"+System.Environment.NewLine +"After RC",
                                                             @"\B", @"\C", "Outward Tax", 
                                                             @"\B",@"\C", "Cash Balance"+System.Environment.NewLine+ "After Utilize",                                                                @"\B",@"\C",  "Balance"+System.Environment.NewLine +"Payable "

                                                                                       });
        rtfDocument.MoveNextRow();
        rtfDocument.EndTable();
        // In the nine-column layout, the unsplit cells (blank, Available Cash, both Cash Balance
        // cells and Balance Payable) sit at positions 1, 2, 5, 8 and 9. This list and MergeRowNo 2
        // name those positions.
        RTFFunc.DefineArray(ref MergeCols1, new object[] { 1, 2, 5, 8, 9, });
        RTFFunc.DefineArray(ref MergeCols2, new object[] { 1, 2, 5, 8, 9, });
        MergeRowNo = 2;

        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 3000, 2000, 1500, 1500, 1500, 1500, 1500, 1500, 1800 }));
        LeftBorder = RightBorder = BottomBorder = TopBorder = true;
        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
        // Nine header texts. Liability and Utilize Cash appear twice, first under Reverse Charge
        // and then under Outward Tax.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             "", @"\B", @"\C", 
                                                             "Available Cash"+System.Environment.NewLine+"As per GSTN", @"\B", @"\C", "Liability",
                                                             @"\B", @"\C", "Utilize Cash ", @"\B", @"\C", 
                                                             "Cash Balance"+System.Environment.NewLine+"After RC", @"\B", @"\C", "Liability",
                                                             @"\B", @"\C", "Utilize Cash ",@"\B", @"\C", "Cash Balance"+System.Environment.NewLine+ "After Utilize",
                                                             @"\B",@"\C",  "Balance"+System.Environment.NewLine +"Payable "

                                                                                       });
        rtfDocument.MoveNextRow();
        rtfDocument.EndTable();



        // Eight figures for each of IGST, CGST, SGST, CESS and TOTAL, 40 in all, each defaulting
        // to 0. The names do not follow the HeadNames: out_* holds RCUtilized, bal_* holds
        // OTLiability and cashbal_ut_* holds OTUtilized.
        decimal av_igst = 0, rc_igst = 0, out_igst = 0, cashbal_rc_igst = 0, cashbal_ut_igst = 0, bal_igst = 0, cashbal_aut_igst = 0, balpay_igst = 0;
        decimal av_cgst = 0, rc_cgst = 0, out_cgst = 0, cashbal_rc_cgst = 0, cashbal_ut_cgst = 0, bal_cgst = 0, cashbal_aut_cgst = 0, balpay_cgst = 0;
        decimal av_sgst = 0, rc_sgst = 0, out_sgst = 0, cashbal_rc_sgst = 0, cashbal_ut_sgst = 0, bal_sgst = 0, cashbal_aut_sgst = 0, balpay_sgst = 0;
        decimal av_cess = 0, rc_cess = 0, out_cess = 0, cashbal_rc_cess = 0, cashbal_ut_cess = 0, bal_cess = 0, cashbal_aut_cess = 0, balpay_cess = 0;
        decimal av_total = 0, rc_total = 0, out_total = 0, cashbal_rc_total = 0, cashbal_ut_total = 0, bal_total = 0, cashbal_aut_total = 0, balpay_total = 0;
        // Every Cash lookup also reads a TOTAL column. If that column is missing, DataRow's string
        // indexer throws ArgumentException.
        if (dTable_Cash != null)
        {
            // ds_CashUtilized is overwritten by each HeadName lookup, and only its first row is
            // read.
            ds_CashUtilized = dTable_Cash.Select("HeadName='Cash_AVBL'", "");
            if (ds_CashUtilized.Length != 0)
            {
                av_igst = CDec(ds_CashUtilized[0]["IGST"].ToString());
                av_cgst = CDec(ds_CashUtilized[0]["CGST"].ToString());
                av_sgst = CDec(ds_CashUtilized[0]["SGST"].ToString());
                av_cess = CDec(ds_CashUtilized[0]["CESS"].ToString());
                av_total = CDec(ds_CashUtilized[0]["TOTAL"].ToString());
            }
            ds_CashUtilized = dTable_Cash.Select("HeadName='RCLiability'", "");
            if (ds_CashUtilized.Length != 0)
            {
                rc_igst = CDec(ds_CashUtilized[0]["IGST"].ToString());
                rc_cgst = CDec(ds_CashUtilized[0]["CGST"].ToString());
                rc_sgst = CDec(ds_CashUtilized[0]["SGST"].ToString());
                rc_cess = CDec(ds_CashUtilized[0]["CESS"].ToString());
                rc_total = CDec(ds_CashUtilized[0]["TOTAL"].ToString());
            }
            ds_CashUtilized = dTable_Cash.Select("HeadName='RCUtilized'", "");
            if (ds_CashUtilized.Length != 0)
            {
                out_igst = CDec(ds_CashUtilized[0]["IGST"].ToString());
                out_cgst = CDec(ds_CashUtilized[0]["CGST"].ToString());
                out_sgst = CDec(ds_CashUtilized[0]["SGST"].ToString());
                out_cess = CDec(ds_CashUtilized[0]["CESS"].ToString());
                out_total = CDec(ds_CashUtilized[0]["TOTAL"].ToString());
            }
            ds_CashUtilized = dTable_Cash.Select("HeadName='CashBal_af_rc'", "");
            if (ds_CashUtilized.Length != 0)
            {
                cashbal_rc_igst = CDec(ds_CashUtilized[0]["IGST"].ToString());
                cashbal_rc_cgst = CDec(ds_CashUtilized[0]["CGST"].ToString());
                cashbal_rc_sgst = CDec(ds_CashUtilized[0]["SGST"].ToString());
                cashbal_rc_cess = CDec(ds_CashUtilized[0]["CESS"].ToString());
                cashbal_rc_total = CDec(ds_CashUtilized[0]["TOTAL"].ToString());
            }
            ds_CashUtilized = dTable_Cash.Select("HeadName='OTLiability'", "");
            if (ds_CashUtilized.Length != 0)
            {
                bal_igst = CDec(ds_CashUtilized[0]["IGST"].ToString());
                bal_cgst = CDec(ds_CashUtilized[0]["CGST"].ToString());
                bal_sgst = CDec(ds_CashUtilized[0]["SGST"].ToString());
                bal_cess = CDec(ds_CashUtilized[0]["CESS"].ToString());
                bal_total = CDec(ds_CashUtilized[0]["TOTAL"].ToString());
            }
            ds_CashUtilized = dTable_Cash.Select("HeadName='OTUtilized'", "");
            if (ds_CashUtilized.Length != 0)
            {
                cashbal_ut_igst = CDec(ds_CashUtilized[0]["IGST"].ToString());
                cashbal_ut_cgst = CDec(ds_CashUtilized[0]["CGST"].ToString());
                cashbal_ut_sgst = CDec(ds_CashUtilized[0]["SGST"].ToString());
                cashbal_ut_cess = CDec(ds_CashUtilized[0]["CESS"].ToString());
                cashbal_ut_total = CDec(ds_CashUtilized[0]["TOTAL"].ToString());
            }
            ds_CashUtilized = dTable_Cash.Select("HeadName='CashBal_af_utilize'", "");
            if (ds_CashUtilized.Length != 0)
            {
                cashbal_aut_igst = CDec(ds_CashUtilized[0]["IGST"].ToString());
                cashbal_aut_cgst = CDec(ds_CashUtilized[0]["CGST"].ToString());
                cashbal_aut_sgst = CDec(ds_CashUtilized[0]["SGST"].ToString());
                cashbal_aut_cess = CDec(ds_CashUtilized[0]["CESS"].ToString());
                cashbal_aut_total = CDec(ds_CashUtilized[0]["TOTAL"].ToString());
            }
            ds_CashUtilized = dTable_Cash.Select("HeadName='BalPayable'", "");
            if (ds_CashUtilized.Length != 0)
            {
                balpay_igst = CDec(ds_CashUtilized[0]["IGST"].ToString());
                balpay_cgst = CDec(ds_CashUtilized[0]["CGST"].ToString());
                balpay_sgst = CDec(ds_CashUtilized[0]["SGST"].ToString());
                balpay_cess = CDec(ds_CashUtilized[0]["CESS"].ToString());
                balpay_total = CDec(ds_CashUtilized[0]["TOTAL"].ToString());
            }
        }
        MergeRowNo = 0;
        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
        // The legend describes how the figures relate, but the method computes none of them. With
        // (1)=100 and (3)=30, the legend expects (4)=70. With (2)=30, (3)=30, (5)=90 and (6)=70,
        // it expects (8)=30-30+90-70=20.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             @"\R", "(D)", 
                                                             @"\C", "(1)", 
                                                             @"\C", "(2)",
                                                             @"\C", "(3=1 or 2 w.e.l.)", 
                                                             @"\C", "(4=1-3)",
                                                             @"\C", "(5=B3)", 
                                                             @"\C", "(6=4 or 5 w.e.l.)", 
                                                             @"\C", "(7=4-6)", @"\C", "(8=2-3+5-6)"

                                                                                       });
        rtfDocument.MoveNextRow();
        // Each tax row prints its eight figures in legend order (1) to (8): av, rc, out,
        // cashbal_rc, bal, cashbal_ut, cashbal_aut and balpay.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] {  
                                                             @"\L", "IGST", @"\R",
                                                             av_igst.ToString(),
                                                             @"\R", rc_igst.ToString(),
                                                             @"\R", out_igst.ToString(),
                                                             @"\R", cashbal_rc_igst.ToString(), 
                                                             @"\R", bal_igst.ToString(),
                                                             @"\R", cashbal_ut_igst.ToString(),
                                                             @"\R", cashbal_aut_igst.ToString(),
                                                             @"\R", balpay_igst.ToString()
                                                                                       });
        rtfDocument.MoveNextRow();
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             @"\L", "CGST", @"\R",
                                                             av_cgst.ToString(),
                                                             @"\R", rc_cgst.ToString(),
                                                             @"\R", out_cgst.ToString(),
                                                             @"\R", cashbal_rc_cgst.ToString(), 
                                                             @"\R", bal_cgst.ToString(),
                                                             @"\R", cashbal_ut_cgst.ToString(),
                                                             @"\R", cashbal_aut_cgst.ToString(),
                                                             @"\R", balpay_cgst.ToString()
                                                                                       });
        rtfDocument.MoveNextRow();
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             @"\L", "SGST", @"\R",
                                                             av_sgst.ToString(),
                                                             @"\R", rc_sgst.ToString(),
                                                             @"\R", out_sgst.ToString(),
                                                             @"\R", cashbal_rc_sgst.ToString(), 
                                                             @"\R", bal_sgst.ToString(),
                                                             @"\R", cashbal_ut_sgst.ToString(),
                                                             @"\R", cashbal_aut_sgst.ToString(),
                                                             @"\R", balpay_sgst.ToString()
                                                                                       });
        rtfDocument.MoveNextRow();
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] {  
                                                             @"\L", "CESS", @"\R",
                                                             av_cess.ToString(),
                                                             @"\R", rc_cess.ToString(),
                                                             @"\R", out_cess.ToString(),
                                                             @"\R", cashbal_rc_cess.ToString(), 
                                                             @"\R", bal_cess.ToString(),
                                                             @"\R", cashbal_ut_cess.ToString(),
                                                             @"\R", cashbal_aut_cess.ToString(),
                                                             @"\R", balpay_cess.ToString()
                                                                                       });
        rtfDocument.MoveNextRow();
        // TOTAL figures come from the Cash table's TOTAL column and are not summed from the four
        // tax rows above. Every cell in this row carries the bold marker.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] {  
                                                             @"\B", @"\R", "TOTAL", 
                                                             @"\B", @"\R",
                                                             av_total,
                                                             @"\B", @"\R",
                                                             rc_total.ToString(),
                                                             @"\B", @"\R",
                                                             out_total.ToString(),
                                                             @"\B", @"\R",
                                                             cashbal_rc_total.ToString(), 
                                                             @"\B", @"\R",
                                                             bal_total.ToString(),
                                                             @"\B", @"\R",
                                                             cashbal_ut_total.ToString(),
                                                             @"\B", @"\R",
                                                             cashbal_aut_total.ToString(),
                                                             @"\B", @"\R",
                                                             balpay_total.ToString()
                                                                                       });
        rtfDocument.MoveNextRow();
        // Closes the cash table, and the extra paragraph separates it from the part 4 caption.
        rtfDocument.EndTable();
        rtfDocument.NewParaGraph();
        #endregion

        #region (4th part) Cash Paid For Interest & Late Fees details

        #region To print Heading as "Cash Utilization in Other Lability"
        rtfDocument.NewParaGraph();
        rtfDocument.FontBold(ref NotBold);
        FontSizeRTF = "9";
        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
        RTFFunc.DefineArray(ref Colwidth, new object[1] { 15800 });
        LeftBorder = RightBorder = BottomBorder = TopBorder = false;
        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", @"\B", "Cash Utilization in Other Lability:" });
        rtfDocument.MoveNextRow();
        rtfDocument.EndTable();
        rtfDocument.NewParaGraph();

        #endregion To print Heading as "Cash Utilization in Other Lability"

        #region To print Merged cell as (Interest & Late Fees)
        // Merge list {1} and MergeRowNo 1 for the three-column group header.
        RTFFunc.DefineArray(ref MergeCols1, new object[] { 1});
        RTFFunc.DefineArray(ref MergeCols2, new object[] { 1});
        MergeRowNo = 1;
        // 3000+6500+6300=15800. The 6500 equals 2000+3×1500, covering columns 2 to 5 of the
        // nine-column table (interest). The 6300 equals 3×1500+1800, covering columns 6 to 9 (late
        // fee).
        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 3000, 6500, 6300 }));
        LeftBorder = RightBorder = BottomBorder = TopBorder = true;
        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
        // Three texts: a blank over the label column, then the interest group and the late-fee
        // group.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "", @"\B", @"\C", "Interest Charge", @"\B", @"\C", "Late Fee Charge" });
        rtfDocument.MoveNextRow();
        rtfDocument.EndTable();
        #endregion To print Merged cell as (Interest & Late Fees)

        #region To print Cash Utilization for Others details
        MergeRowNo = 2;
        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 3000, 2000, 1500, 1500, 1500, 1500, 1500, 1500, 1800 }));
        LeftBorder = RightBorder = BottomBorder = TopBorder = true;
        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
        // Nine texts: a blank, then Available Cash, Liability, Utilize and Balance Payable once
        // for interest and again for late fees.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                            "", @"\B", @"\C", "Available Cash"+System.Environment.NewLine+"As per GSTN", 
                                                             @"\B", @"\C", "Liability"+System.Environment.NewLine+"As per..", 
                                                             @"\B", @"\C", "Utilize"+System.Environment.NewLine+"(1 or 2 w.e.l.)",
                                                             @"\B", @"\C","Balance"+System.Environment.NewLine+ "Payable",
                                                             
                                                             @"\B", @"\C", "Available Cash"+System.Environment.NewLine+"As per GSTN", 
                                                             @"\B", @"\C", "Liability"+System.Environment.NewLine+"As per..", 
                                                             @"\B", @"\C", "Utilize"+System.Environment.NewLine+"(1 or 2 w.e.l.)",
                                                             
                                                             @"\B",@"\C",  "Balance"+System.Environment.NewLine +"Payable"

                                                                                       });
        rtfDocument.MoveNextRow();
        // The legend and data rows are added as a further table with the same nine widths and
        // MergeRowNo 0.
        MergeRowNo = 0;
        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
        // Columns 1 to 4 are interest and 5 to 8 are late fees. With an interest liability (2) of
        // 500 and utilization (3) of 300, the legend expects (4)=200; the cell shows the value
        // read.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             @"\R", "(E)", 
                                                             @"\C", "(1)", 
                                                             @"\C", "(2)",
                                                             @"\C", "(3)", 
                                                             @"\C", "(4=2-3)",
                                                             @"\C", "(5)", 
                                                             @"\C", "(6)", 
                                                             @"\C", "(7)", @"\C", "(8=6-7)"
                                                                                       });
        rtfDocument.MoveNextRow();
        #endregion To print Cash Utilization for Others details

        #region To fetch Cash Utilization for Others details

        // The names are reused from part 3 and do not match the HeadNames. The av, rc, out and
        // cashbal_rc names hold interest columns 1 to 4. The bal, cashbal_ut, cashbal_aut and
        // balpay names hold late-fee columns 5 to 8.
        decimal av_igst1 = 0, rc_igst1 = 0, out_igst1 = 0, cashbal_rc_igst1 = 0, cashbal_ut_igst1 = 0, bal_igst1 = 0, cashbal_aut_igst1 = 0, balpay_igst1 = 0;
        decimal av_cgst1 = 0, rc_cgst1 = 0, out_cgst1 = 0, cashbal_rc_cgst1 = 0, cashbal_ut_cgst1 = 0, bal_cgst1 = 0, cashbal_aut_cgst1 = 0, balpay_cgst1 = 0;
        decimal av_sgst1 = 0, rc_sgst1 = 0, out_sgst1 = 0, cashbal_rc_sgst1 = 0, cashbal_ut_sgst1 = 0, bal_sgst1 = 0, cashbal_aut_sgst1 = 0, balpay_sgst1 = 0;
        decimal av_cess1 = 0, rc_cess1 = 0, out_cess1 = 0, cashbal_rc_cess1 = 0, cashbal_ut_cess1 = 0, bal_cess1 = 0, cashbal_aut_cess1 = 0, balpay_cess1 = 0;
        decimal av_total1 = 0, rc_total1 = 0, out_total1 = 0, cashbal_rc_total1 = 0, cashbal_ut_total1 = 0, bal_total1 = 0, cashbal_aut_total1 = 0, balpay_total1 = 0;
        if (dTable_Cashother != null)
        {
            // Interest figures come from the Int_ HeadNames, and each lookup replaces
            // ds_CashUtilized_Others.
            ds_CashUtilized_Others = dTable_Cashother.Select("HeadName='Int_AvblCash_GSTN'", "");
            if (ds_CashUtilized_Others.Length != 0)
            {
                av_igst1 = CDec(ds_CashUtilized_Others[0]["IGST"].ToString());
                av_cgst1 = CDec(ds_CashUtilized_Others[0]["CGST"].ToString());
                av_sgst1 = CDec(ds_CashUtilized_Others[0]["SGST"].ToString());
                av_cess1 = CDec(ds_CashUtilized_Others[0]["CESS"].ToString());
                av_total1 = CDec(ds_CashUtilized_Others[0]["TOTAL"].ToString());
            }
            ds_CashUtilized_Others = dTable_Cashother.Select("HeadName='Int_Liability'", "");
            if (ds_CashUtilized_Others.Length != 0)
            {
                rc_igst1 = CDec(ds_CashUtilized_Others[0]["IGST"].ToString());
                rc_cgst1 = CDec(ds_CashUtilized_Others[0]["CGST"].ToString());
                rc_sgst1 = CDec(ds_CashUtilized_Others[0]["SGST"].ToString());
                rc_cess1 = CDec(ds_CashUtilized_Others[0]["CESS"].ToString());
                rc_total1 = CDec(ds_CashUtilized_Others[0]["TOTAL"].ToString());
            }
            ds_CashUtilized_Others = dTable_Cashother.Select("HeadName='Int_Utilized'", "");
            if (ds_CashUtilized_Others.Length != 0)
            {
                out_igst1 = CDec(ds_CashUtilized_Others[0]["IGST"].ToString());
                out_cgst1 = CDec(ds_CashUtilized_Others[0]["CGST"].ToString());
                out_sgst1 = CDec(ds_CashUtilized_Others[0]["SGST"].ToString());
                out_cess1 = CDec(ds_CashUtilized_Others[0]["CESS"].ToString());
                out_total1 = CDec(ds_CashUtilized_Others[0]["TOTAL"].ToString());
            }
            ds_CashUtilized_Others = dTable_Cashother.Select("HeadName='Int_BalPayable'", "");
            if (ds_CashUtilized_Others.Length != 0)
            {
                cashbal_rc_igst1 = CDec(ds_CashUtilized_Others[0]["IGST"].ToString());
                cashbal_rc_cgst1 = CDec(ds_CashUtilized_Others[0]["CGST"].ToString());
                cashbal_rc_sgst1 = CDec(ds_CashUtilized_Others[0]["SGST"].ToString());
                cashbal_rc_cess1 = CDec(ds_CashUtilized_Others[0]["CESS"].ToString());
                cashbal_rc_total1 = CDec(ds_CashUtilized_Others[0]["TOTAL"].ToString());
            }
            // Late-fee figures come from the Fee_ HeadNames, held in ds_CashUtilized_IntFee.
            ds_CashUtilized_IntFee = dTable_Cashother.Select("HeadName='Fee_AvblCash_GSTN'", "");
            if (ds_CashUtilized_IntFee.Length != 0)
            {
                bal_igst1 = CDec(ds_CashUtilized_IntFee[0]["IGST"].ToString());
                bal_cgst1 = CDec(ds_CashUtilized_IntFee[0]["CGST"].ToString());
                bal_sgst1 = CDec(ds_CashUtilized_IntFee[0]["SGST"].ToString());
                bal_cess1 = CDec(ds_CashUtilized_IntFee[0]["CESS"].ToString());
                bal_total1 = CDec(ds_CashUtilized_IntFee[0]["TOTAL"].ToString());
            }
            ds_CashUtilized_IntFee = dTable_Cashother.Select("HeadName='Fee_Liability'", "");
            if (ds_CashUtilized_IntFee.Length != 0)
            {
                cashbal_ut_igst1 = CDec(ds_CashUtilized_IntFee[0]["IGST"].ToString());
                cashbal_ut_cgst1 = CDec(ds_CashUtilized_IntFee[0]["CGST"].ToString());
                cashbal_ut_sgst1 = CDec(ds_CashUtilized_IntFee[0]["SGST"].ToString());
                cashbal_ut_cess1 = CDec(ds_CashUtilized_IntFee[0]["CESS"].ToString());
                cashbal_ut_total1 = CDec(ds_CashUtilized_IntFee[0]["TOTAL"].ToString());
            }
            ds_CashUtilized_IntFee = dTable_Cashother.Select("HeadName='Fee_Utilized'", "");
            if (ds_CashUtilized_IntFee.Length != 0)
            {
                cashbal_aut_igst1 = CDec(ds_CashUtilized_IntFee[0]["IGST"].ToString());
                cashbal_aut_cgst1 = CDec(ds_CashUtilized_IntFee[0]["CGST"].ToString());
                cashbal_aut_sgst1 = CDec(ds_CashUtilized_IntFee[0]["SGST"].ToString());
                cashbal_aut_cess1 = CDec(ds_CashUtilized_IntFee[0]["CESS"].ToString());
                cashbal_aut_total1 = CDec(ds_CashUtilized_IntFee[0]["TOTAL"].ToString());
            }
            ds_CashUtilized_IntFee = dTable_Cashother.Select("HeadName='Fee_BalPayable'", "");
            if (ds_CashUtilized_IntFee.Length != 0)
            {
                balpay_igst1 = CDec(ds_CashUtilized_IntFee[0]["IGST"].ToString());
                balpay_cgst1 = CDec(ds_CashUtilized_IntFee[0]["CGST"].ToString());
                balpay_sgst1 = CDec(ds_CashUtilized_IntFee[0]["SGST"].ToString());
                balpay_cess1 = CDec(ds_CashUtilized_IntFee[0]["CESS"].ToString());
                balpay_total1 = CDec(ds_CashUtilized_IntFee[0]["TOTAL"].ToString());
            }
        }
        #endregion To fetch Cash Utilization for Others details

        #region To print Cash Utilization for Others details
        // Each tax row prints its eight values in the legend order (1) to (8), interest first and
        // then late fee.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] {
                                                             @"\L", "IGST", @"\R",
                                                             av_igst1.ToString(),
                                                             @"\R", rc_igst1.ToString(),
                                                             @"\R", out_igst1.ToString(),
                                                             @"\R", cashbal_rc_igst1.ToString(), 
                                                             @"\R", bal_igst1.ToString(),
                                                             @"\R", cashbal_ut_igst1.ToString(),
                                                             @"\R", cashbal_aut_igst1.ToString(),
                                                             @"\R", balpay_igst1.ToString()
                                                                                       });
        rtfDocument.MoveNextRow();
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             @"\L", "CGST", @"\R",
                                                             av_cgst1.ToString(),
                                                             @"\R", rc_cgst1.ToString(),
                                                             @"\R", out_cgst1.ToString(),
                                                             @"\R", cashbal_rc_cgst1.ToString(), 
                                                             @"\R", bal_cgst1.ToString(),
                                                             @"\R", cashbal_ut_cgst1.ToString(),
                                                             @"\R", cashbal_aut_cgst1.ToString(),
                                                             @"\R", balpay_cgst1.ToString()
                                                                                       });
        rtfDocument.MoveNextRow();
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             @"\L", "SGST", @"\R",
                                                             av_sgst1.ToString(),
                                                             @"\R", rc_sgst1.ToString(),
                                                             @"\R", out_sgst1.ToString(),
                                                             @"\R", cashbal_rc_sgst1.ToString(), 
                                                             @"\R", bal_sgst1.ToString(),
                                                             @"\R", cashbal_ut_sgst1.ToString(),
                                                             @"\R", cashbal_aut_sgst1.ToString(),
                                                             @"\R", balpay_sgst1.ToString()
                                                                                       });
        rtfDocument.MoveNextRow();
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             @"\L", "CESS", @"\R",
                                                             av_cess1.ToString(),
                                                             @"\R", rc_cess1.ToString(),
                                                             @"\R", out_cess1.ToString(),
                                                             @"\R", cashbal_rc_cess1.ToString(), 
                                                             @"\R", bal_cess1.ToString(),
                                                             @"\R", cashbal_ut_cess1.ToString(),
                                                             @"\R", cashbal_aut_cess1.ToString(),
                                                             @"\R", balpay_cess1.ToString()
                                                                                       });
        rtfDocument.MoveNextRow();
        // TOTAL figures are read from the CashOther TOTAL column, not summed here. Only the label
        // cell carries the bold marker.
        RTFFunc.PrintInTable11(ref rtfDocument, new object[] { 
                                                             @"\B", @"\R", "TOTAL", 
                                                             @"\R", av_total1.ToString(),
                                                             @"\R", rc_total1.ToString(),
                                                             @"\R", out_total1.ToString(),
                                                             @"\R", cashbal_rc_total1.ToString(), 
                                                             @"\R", bal_total1.ToString(),
                                                             @"\R", cashbal_ut_total1.ToString(),
                                                             @"\R", cashbal_aut_total1.ToString(),
                                                             @"\R", balpay_total1.ToString()
                                                                                       });
        rtfDocument.MoveNextRow();
        // Closes the last table of this section before the next row of _dr begins or the document
        // is closed.
        rtfDocument.EndTable();
        #endregion To print Cash Utilization for Others details
        #endregion (4th part) Cash Paid For Interest & Late Fees details
    }
        // rtfDocument is passed by reference, and the string CloseRTFweb returns is the method's
        // result.
        return comanFunc.CloseRTFweb(ref rtfDocument); 
    }
}
}
