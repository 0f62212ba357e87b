/*
 * Writes GST return detail rows and a closing totals row into a NativeExcel workbook. The page's
 * set_id field selects the column layout. For each DataRow, set_TableData or set_TableData_9A
 * builds one tilde-separated string of cell values and a parallel tilde-separated string of N/S
 * codes, one code per field, and passes both to set_TableData2 with the shared row cursor rrr.
 * Running decimal sums collected during the loop feed the totals row. set_TableData also starts a
 * new worksheet after every 65530 source rows, while set_TableData_9A writes everything to the one
 * given sheet.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using GstReporting;
using GstHandler;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Web.Script.Serialization;
using GSTRJson;
using System.Security.Cryptography;

using NativeExcel;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Walks _dr in order and writes one row per element in the layout chosen by set_id: 99, 0, 3,
    /// 4, 5, 6, 7, 8, 9 and 10 have their own branches, and any other value falls to a generic
    /// invoice layout. rrr is passed by ref, so the caller's cursor moves one row per data row.
    /// sheetno is a value copy, so a sheet added here is not reported back, except through the book
    /// the caller holds. After the loop, a totals row is written at the current cursor with the
    /// final flag set to true.
    /// </summary>
    private void set_TableData(ref IWorkbook book, ref int rrr, int sheetno,System.Data.DataRow[] _dr,int AssYear)
    {
        // One helper instance formats every amount cell; its FormatAmount is always called with
        // true and an empty third argument.
        clspcommon _rptHelper = new clspcommon();
        string idt="";string nt="";
        string yearr="",periodd="";int year;
        int i=0;
        // oval1 holds the per-row combined rate. totoval2 to totoval6 accumulate the amount
        // columns; totoval1 is used only by the set_id 7 branch.
        decimal oval1=0,totoval1=0,totoval2=0,totoval3=0,totoval4=0,totoval5=0,totoval6=0;
        // Supplier details are fetched once before the loop, whatever the layout, but only the
        // set_id 10 branch reads them, to look up a party name by ctin.
        System.Data.DataTable dt2 = get_suppdetail();
         for ( i = 0; i < _dr.Length; i++)
         {
             // Roll-over: when i reaches 65530, 131060 and so on (never at i = 0), a new worksheet
             // is added, sheetno moves to it, the cursor resets to row 1, and column widths and
             // the heading are written before data continues one row below the heading. With 65531
             // rows, rows 0 to 65529 go to the first sheet and row 65530 starts the second.
             if (i > 0 && i % 65530 == 0)
             {
                 book.Worksheets.Add();
                 sheetno++;
                 rrr = 1;
                 set_DefineColWidthGSTR9ANNEX(ref  book,sheetno);
                 set_TableHeading(ref  book,ref  rrr,sheetno);
                 rrr = rrr + 1;
             } 
             // yearr is not a year: it holds the 1-based row serial with a leading apostrophe,
             // e.g. "'1" for the first row. periodd starts as AssYear in text form and is replaced
             // below for every layout except 99, which never writes it.
             yearr = "'" + Convert.ToString(i + 1); periodd = AssYear.ToString();
            
             // The HSN layout (99) has no period column, so entryyear and Period are not read for
             // it.
             if (set_id != 99)
             {
                 // An empty entryyear falls back to AssYear. A non-numeric value, or one outside
                 // Int16 range, makes Convert.ToInt16 throw and aborts the whole export.
                 if (_dr[i]["entryyear"].ToString().Trim() != "")
                     year = Convert.ToInt16(_dr[i]["entryyear"].ToString());
                 else
                     year = AssYear;

                 // An empty Period gives an empty period cell instead of an error.
                 if (_dr[i]["Period"].ToString().Trim() != "")
                 {
                     // Periods 1 to 3 belong to the following calendar year, so the year is
                     // bumped. For example, entryyear empty and Period "2" gives year AssYear + 1,
                     // while Period "7" keeps AssYear.
                     if (Convert.ToInt16(_dr[i]["Period"].ToString()) < 4)
                         year = year + 1;

                     // The label is the short month name from getmontName_short, a dash, then the
                     // year, such as getmontName_short(2) + "-" + (AssYear+1) for the example
                     // above.
                     periodd = getmontName_short(Convert.ToInt16(_dr[i]["Period"].ToString())) + "-" + year.ToString();
                 }
                 else
                     periodd = "";
             }

            // The HSN row has eleven fields. The quantity uses the custom format "####", which
            // rounds to a whole number and yields an empty string for zero (12.6 gives "13"). The
            // seventh field is always the literal "0.00".
            if (set_id == 99)//HSN Wise
            {
                set_TableData2(ref book, ref rrr, sheetno, yearr + "~" + _dr[i]["HSNcode"].ToString() + "~" + _dr[i]["desc"].ToString() + "~" + _dr[i]["UQC"].ToString() + "~" + GstPrintReport.CDec(_dr[i]["TotQuantity"].ToString()).ToString("####") +"~"+
                    _rptHelper.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + 0.ToString("##############0.00") + "~" + _rptHelper.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~"
                    +_rptHelper.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "N~S~S~S~N~N~N~N~N~N~N", false);

                // Only TxVal and the four tax amounts are summed. Quantity is not totalled.
                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
                totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());

                rrr = rrr + 1;
            }
            else if(set_id==0)//B2B
            { 
                idt=_dr[i]["idt"].ToString();
                nt = _dr[i]["nt_dt"].ToString();
               
                // The combined rate is the sum of the irt, crt and srt columns. In this B2B
                // branch, and in set_id 6, there is no fallback when that sum is zero.
                oval1=GstPrintReport.CDec(_dr[i]["irt"].ToString())+GstPrintReport.CDec(_dr[i]["crt"].ToString())+GstPrintReport.CDec(_dr[i]["srt"].ToString());
   
                // Sixteen fields, in order: serial, period, ctin, inum, invoice date, ntty,
                // nt_num, nt_dt, taxable value, rate, the four tax amounts, pos, invtype.
                set_TableData2(ref book, ref rrr,sheetno,yearr + "~" + periodd.ToString() + "~" + _dr[i]["ctin"].ToString() + "~"+_dr[i]["inum"].ToString() +"~"+ idt +"~"+ 
                    _dr[i]["ntty"].ToString()+"~"+_dr[i]["nt_num"].ToString()+"~"+nt+"~"+ _rptHelper.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(oval1.ToString(), true, "") + "~"
                    +_rptHelper.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["camt"].ToString(),true,"")+"~"+ _rptHelper.FormatAmount(_dr[i]["samt"].ToString(),true,"")+"~"+
                   _rptHelper.FormatAmount( _dr[i]["cessamt"].ToString(),true,"")+"~"+_dr[i]["pos"].ToString()+"~"+_dr[i]["invtype"].ToString(), "N~S~S~S~S~S~S~S~N~N~N~N~N~N~S~S", false);

                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
                totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());

                rrr = rrr + 1;
            }
            else if (set_id == 3) //B2CL
            { idt = _dr[i]["idt"].ToString();

                // When irt, crt and srt all add to zero, TxRate is used instead. For example, 0 +
                // 0 + 0 with TxRate 18 gives a rate cell of 18. set_id 8, 9 and 10 use the same
                // fallback.
                oval1 = GstPrintReport.CDec(_dr[i]["irt"].ToString()) + GstPrintReport.CDec(_dr[i]["crt"].ToString()) + GstPrintReport.CDec(_dr[i]["srt"].ToString());

                if (oval1 == 0)
                    oval1 = GstPrintReport.CDec(_dr[i]["TxRate"].ToString());
                
                set_TableData2(ref book, ref rrr,sheetno,yearr + "~" + periodd + "~" + _dr[i]["ctin"].ToString()+"~"+_dr[i]["inum"].ToString()+"~"+
                    idt +"~"+_rptHelper.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(oval1.ToString(), true, "") + "~"
                    + _rptHelper.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~"
                   +_rptHelper.FormatAmount(_dr[i]["cessamt"].ToString(), true, "")+"~"+_dr[i]["pos"].ToString()+"~"+_dr[i]["invtype"].ToString(), "N~S~S~S~S~N~N~N~N~N~N~S~S", false);

                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
                totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());

                rrr = rrr + 1;
            }
            else if (set_id == 4)
            {
                // Same fields as B2B but with no rate column, so oval1 is not computed here and
                // the amounts shift one column left.
                idt = _dr[i]["idt"].ToString();
                nt = _dr[i]["nt_dt"].ToString();
              

                set_TableData2(ref book, ref rrr,sheetno,yearr + "~" + periodd + "~" + _dr[i]["ctin"].ToString() + "~" + _dr[i]["inum"].ToString() + "~" + idt + "~"+
                    _dr[i]["ntty"].ToString()+"~"+_dr[i]["nt_num"].ToString()+"~"+nt+"~"+ _rptHelper.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~"   + _rptHelper.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~"
                    + _rptHelper.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["cessamt"].ToString(), true, "")+"~"+
                    _dr[i]["pos"].ToString()+"~"+_dr[i]["invtype"].ToString(), "N~S~S~S~S~S~S~S~N~N~N~N~N~S~S", false);

                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
                totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());

                rrr = rrr + 1;
            }
            else if (set_id == 5)//Exports
            {
                // Only four fields are written: serial, period, taxable value formatted "###0.00"
                // directly rather than through FormatAmount, and invtype. Only TxVal is totalled.
                set_TableData2(ref book, ref rrr,sheetno,yearr + "~" + periodd + "~" + GstPrintReport.CDec(_dr[i]["TxVal"].ToString()).ToString("###0.00") + "~" + _dr[i]["invtype"].ToString(), "N~S~N~S", false);
                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
                rrr = rrr + 1;
            }
            else if (set_id == 6)// B2CS
            {
                idt = _dr[i]["idt"].ToString();
                // Unlike set_id 3, 8, 9 and 10, this branch has no TxRate fallback, so a row with
                // zero component rates shows a zero rate.
                oval1 = GstPrintReport.CDec(_dr[i]["irt"].ToString()) + GstPrintReport.CDec(_dr[i]["crt"].ToString()) + GstPrintReport.CDec(_dr[i]["srt"].ToString());

                set_TableData2(ref book, ref rrr,sheetno,yearr + "~" + periodd + "~" +_dr[i]["inum"].ToString()+"~" +
                     idt +"~"+_rptHelper.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(oval1.ToString(), true, "") + "~"
                    + _rptHelper.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" + 
                    _rptHelper.FormatAmount(_dr[i]["cessamt"].ToString(), true, "") + "~" + _dr[i]["pos"].ToString() + "~" + _dr[i]["invtype"].ToString(), "N~S~S~S~N~N~N~N~N~N~S~S", false);


                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
                totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());
                
                rrr = rrr + 1;
            }
            else if (set_id == 7) //NIL 
            { 

                // Nine fields: serial, period, desc, taxpayble, paycash and the four tax amounts.
                // This layout has no invoice, date or rate columns.
                set_TableData2(ref book, ref rrr,sheetno,yearr + "~" + periodd + "~" + _dr[i]["desc"].ToString() + "~" + _rptHelper.FormatAmount(_dr[i]["taxpayble"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["paycash"].ToString(), true, "") + "~" +
                     _rptHelper.FormatAmount( _dr[i]["iamt"].ToString(),true,"")+"~"+_rptHelper.FormatAmount(_dr[i]["camt"].ToString(), true, "")+
                     "~" + _rptHelper.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" +
                    _rptHelper.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "N~S~S~N~N~N~N~N~N", false);

                // This layout maps the accumulators differently: totoval2 holds taxpayble,
                // totoval3 paycash, totoval4 to totoval6 the IGST-style iamt, camt and samt, and
                // totoval1 cessamt. The totals row below reads them in that order.
                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["taxpayble"].ToString());
                totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["paycash"].ToString());
                totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                totoval1 = totoval1 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());
                rrr = rrr + 1;
            }
            else if (set_id == 8) //CDNUR 
            {
                idt = _dr[i]["idt"].ToString();

                oval1 = GstPrintReport.CDec(_dr[i]["irt"].ToString()) + GstPrintReport.CDec(_dr[i]["crt"].ToString()) + GstPrintReport.CDec(_dr[i]["srt"].ToString());
                if (oval1 == 0)
                    oval1 = GstPrintReport.CDec(_dr[i]["TxRate"].ToString());
                
                set_TableData2(ref book, ref rrr,sheetno,yearr + "~" + periodd + "~" + _dr[i]["inum"].ToString() + "~" +
                    idt + "~" + _rptHelper.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(oval1.ToString(), true, "") + "~"
                   + _rptHelper.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" +
                   _rptHelper.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["cessamt"].ToString(), true, "") + "~" + _dr[i]["pos"].ToString() + "~" +
                    _dr[i]["invtype"].ToString(), "N~S~S~S~N~N~N~N~N~N~S~S", false);

                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
                totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());
                rrr = rrr + 1;
            }
            else if (set_id == 9) //CDNR 
            {
                idt = _dr[i]["idt"].ToString();
                
                oval1=GstPrintReport.CDec(_dr[i]["irt"].ToString())+GstPrintReport.CDec(_dr[i]["crt"].ToString())+GstPrintReport.CDec(_dr[i]["srt"].ToString());
                 // Credit/debit note rows without invtype: twelve fields ending with pos.
                 if(oval1==0)
                     oval1=GstPrintReport.CDec(_dr[i]["TxRate"].ToString());

                 set_TableData2(ref book, ref rrr, sheetno, yearr + "~" + periodd + "~" + _dr[i]["ctin"].ToString() + "~" + _dr[i]["inum"].ToString() + "~" + idt + "~"
                      + _rptHelper.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(oval1.ToString(), true, "") + "~"
                      + _rptHelper.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" +
                      _rptHelper.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["cessamt"].ToString(), true, "") + "~" + _dr[i]["pos"].ToString(), "N~S~S~S~S~N~N~N~N~N~N~S", false);

               totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
               totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
               totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
               totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
               totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());
                rrr = rrr + 1;
            }
            else if (set_id == 10) //AT
            {
                idt = _dr[i]["idt"].ToString(); 
                oval1=GstPrintReport.CDec(_dr[i]["irt"].ToString())+GstPrintReport.CDec(_dr[i]["crt"].ToString())+GstPrintReport.CDec(_dr[i]["srt"].ToString());

                if (oval1==0)
                    oval1=GstPrintReport.CDec(_dr[i]["TxRate"].ToString());

                // Party name is looked up in the supplier table fetched before the loop, using
                // this row's ctin, and is inserted as the fourth field after ctin.
                set_TableData2(ref book, ref rrr,sheetno,yearr + "~" + periodd + "~" + _dr[i]["ctin"].ToString() + "~"+get_supp_partyname(dt2,_dr[i]["ctin"].ToString())+"~"+ _dr[i]["inum"].ToString() +"~"+ 
                    idt + "~" + _rptHelper.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(oval1.ToString(), true, "") + "~"
                    + _rptHelper.FormatAmount( _dr[i]["iamt"].ToString(),true,"")+"~"+ _rptHelper.FormatAmount( _dr[i]["camt"].ToString(),true,"")+"~"+
                    _rptHelper.FormatAmount( _dr[i]["samt"].ToString(),true,"")+"~"+ _rptHelper.FormatAmount( _dr[i]["cessamt"].ToString(),true,"")+"~"+_dr[i]["pos"].ToString()+"~"+
                    _dr[i]["invtype"].ToString(), "N~S~S~S~S~S~N~N~N~N~N~N~S~S", false);

                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
                totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());
                rrr = rrr + 1;
            }
            else
            {
               // Any set_id not matched above, including values such as 1 or 2, is written in this
               // generic layout of twelve fields with no rate column.
               idt = _dr[i]["idt"].ToString(); 
                
                set_TableData2(ref book, ref rrr,sheetno,yearr + "~" + periodd + "~" + _dr[i]["ctin"].ToString() + "~"+ _dr[i]["inum"].ToString() +"~"+ 
                    idt + "~" + _rptHelper.FormatAmount(_dr[i]["TxVal"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~"
                    + _rptHelper.FormatAmount( _dr[i]["camt"].ToString(),true,"")+"~"+ _rptHelper.FormatAmount( _dr[i]["samt"].ToString(),true,"")+"~"+
                    _rptHelper.FormatAmount( _dr[i]["cessamt"].ToString(),true,"")+"~"+_dr[i]["pos"].ToString()+"~"+
                    _dr[i]["invtype"].ToString(), "N~S~S~S~S~N~N~N~N~N~S~S", false);


                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["TxVal"].ToString());
                totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());
                rrr = rrr + 1;
            }
          
         }
         // Each totals row starts with an empty serial field, then "Total", then empty fields so
         // that each sum lands under its data column. For B2B, "~Total" plus seven tildes puts
         // totoval2 in the ninth field, the taxable value column, and the "~~" after it leaves the
         // rate column blank. The last argument is true here and false for data rows.
         if (set_id == 99)
         {
             // HSN totals skip the quantity column, place taxable value in field six, leave the
             // fixed "0.00" column blank, then write the four tax sums.
             set_TableData2(ref book, ref rrr,sheetno,"~Total" + "~~~~" +  _rptHelper.FormatAmount(totoval2.ToString(), true, "") + "~~" +
                _rptHelper.FormatAmount(totoval3.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval4.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval5.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval6.ToString(), true, "") + "~~"
                , "N~S~S~S~S~N~S~N~N~N~N~S~S", true);
         }
         else if (set_id == 0)
         {
             
             set_TableData2(ref book, ref rrr, sheetno,"~Total" + "~~~~~~~" +  _rptHelper.FormatAmount(totoval2.ToString(), true, "") + "~~" +
                _rptHelper.FormatAmount(totoval3.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval4.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval5.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval6.ToString(), true, "") + "~~",
                "N~S~S~S~S~S~S~S~N~N~N~N~N~N~S~S", true);
         }
         else if (set_id == 3)
         {
             set_TableData2(ref book, ref rrr,sheetno,"~Total" + "~~~~" +  _rptHelper.FormatAmount(totoval2.ToString(), true, "") + "~~" +
                _rptHelper.FormatAmount(totoval3.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval4.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval5.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval6.ToString(), true, "") + "~~"
                , "N~S~S~S~S~N~S~N~N~N~N~S~S", true);
         }
         else if (set_id == 4)
         {
             // No rate column in this layout, so a single tilde separates taxable value from the
             // tax sums.
             set_TableData2(ref book, ref rrr,sheetno,"~Total" + "~~~~~~~" +  _rptHelper.FormatAmount(totoval2.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval3.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval4.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval5.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval6.ToString(), true, "") + "~~"
                , "N~S~S~S~S~S~S~S~N~N~N~N~N~S~S", true);
         }
         else if (set_id == 5)
         {
             // Three fields: blank serial, "Total", and the taxable value sum in the third field,
             // under the data rows' value column.
             set_TableData2(ref book, ref rrr,sheetno,"~Total" + "~" +  _rptHelper.FormatAmount(totoval2.ToString(), true, "") + "~", "N~S~N~S", true);
         }
         else if (set_id == 6)
         {
             // These totals use "###0.00" instead of FormatAmount. For example, 1234.5 gives
             // "1234.50" and 0 gives "0.00".
             set_TableData2(ref book, ref rrr, sheetno,"~Total" + "~~~" +  totoval2.ToString("###0.00") + "~~" +
                  totoval3.ToString("###0.00") + "~" +  totoval4.ToString("###0.00") + "~" +
                  totoval5.ToString("###0.00") + "~" +  totoval6.ToString("###0.00") + "~~",  "N~S~S~S~N~S~N~N~N~N~S~S", true);
         }
         else if (set_id == 7)
         {
             // "Total" sits in the third field, under desc, because this layout's amounts begin at
             // field four. The six sums follow in the order set during accumulation, ending with
             // cess from totoval1.
             set_TableData2(ref book, ref rrr,sheetno,"~~Total" + "~" +  _rptHelper.FormatAmount(totoval2.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval3.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval4.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval5.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval6.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval1.ToString(), true, ""), "S~S~S~S~N~N~N~N~N~N", true);
         }
         else if (set_id == 8)
         {
             set_TableData2(ref book, ref rrr,sheetno,"~Total" + "~~~" +  _rptHelper.FormatAmount(totoval2.ToString(), true, "") + "~~" +
                 _rptHelper.FormatAmount(totoval3.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval4.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval5.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval6.ToString(), true, "") + "~~", "S~S~S~S~S~N~S~N~N~N~N~S~S", true);
         }
         else if (set_id == 9)
         {
             set_TableData2(ref book, ref rrr,sheetno,"~Total" + "~~~~" +  _rptHelper.FormatAmount(totoval2.ToString(), true, "") + "~~" +
                 _rptHelper.FormatAmount(totoval3.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval4.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval5.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval6.ToString(), true, "") + "~", "S~S~S~S~S~N~S~N~N~N~N~S", true);
         }
         else if (set_id == 10)
         {
             set_TableData2(ref book, ref rrr,sheetno,"~Total" + "~~~~~" +  _rptHelper.FormatAmount(totoval2.ToString(), true, "") + "~~" +
                 _rptHelper.FormatAmount(totoval3.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval4.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval5.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval6.ToString(), true, "") + "~",  "S~S~S~S~S~S~N~S~N~N~N~N~S", true);
         }
         else
         {
             // The generic layout has no rate column, so the tax sums follow taxable value
             // directly.
             set_TableData2(ref book, ref rrr,sheetno,"~Total" + "~~~~" +  _rptHelper.FormatAmount(totoval2.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval3.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval4.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval5.ToString(), true, "") + "~" +
                 _rptHelper.FormatAmount(totoval6.ToString(), true, "") + "~~", "S~S~S~S~S~N~N~N~N~N~S~S", true);
         }
    }
    /// <summary>
    /// Variant for three other layouts keyed by set_id 0, 1 and 2. Period is required on every row,
    /// with no empty-value fallback, and entryyear is not read. There is no worksheet roll-over, so
    /// all rows go to the given sheet. For any other set_id, nothing at all is written, not even a
    /// totals row.
    /// </summary>
    private void set_TableData_9A(ref IWorkbook book, ref int rrr, int sheetno, System.Data.DataRow[] _dr, int AssYear)
    {
        clspcommon _rptHelper = new clspcommon();
        string idt = ""; string year = "", period = "", yearr = "";
        int i = 0;
        decimal oval1 = 0, totoval1 = 0, totoval2 = 0, totoval3 = 0, totoval4 = 0, totoval5 = 0, totoval6 = 0;
         for (i = 0; i < _dr.Length; i++)
        {
            yearr = "'" + Convert.ToString(i + 1);

            // Year starts as AssYear and is bumped for periods 1 to 3 and for period 24. For
            // example, Period 24 gives getmontName_short(24) + "-" + (AssYear+1), and Period 6
            // keeps AssYear. Each of the three conversions throws on an empty or non-numeric
            // Period.
            year = AssYear.ToString();
            if (Convert.ToInt16(_dr[i]["Period"].ToString()) < 4) year = Convert.ToString(AssYear + 1);

            if (Convert.ToInt16(_dr[i]["Period"].ToString()) == 24) year = Convert.ToString(AssYear + 1);

            period = getmontName_short(Convert.ToInt16(_dr[i]["Period"].ToString())) + "-" + year;

            // The combined rate is computed for every row, but only set_id 0 and 1 write it, and
            // this method has no TxRate fallback.
            oval1 = GstPrintReport.CDec(_dr[i]["irt"].ToString()) + GstPrintReport.CDec(_dr[i]["crt"].ToString()) + GstPrintReport.CDec(_dr[i]["srt"].ToString());
            if (set_id == 0)
            {

                // Turnover layout: serial, period, trnovr, rate, four tax amounts and pos. trnovr,
                // not a taxable value, is what totoval2 sums here.
                set_TableData2(ref book, ref rrr,sheetno,yearr + "~" + period.ToString() + "~" +
                    _rptHelper.FormatAmount(_dr[i]["trnovr"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(oval1.ToString(), true, "") + "~"
                   + _rptHelper.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" +
                    _rptHelper.FormatAmount(_dr[i]["cessamt"].ToString(), true, "") + "~" + _dr[i]["pos"].ToString(), "N~S~N~N~N~N~N~N~S", false);

                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["trnovr"].ToString());
                totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());

                rrr = rrr + 1;
            }
            else if (set_id == 1)
            {
                // A non-empty invoice date is parsed with Convert.ToDateTime under the current
                // culture and rewritten as "dd/MMM/yyyy". An empty value is written as empty, and
                // an unparsable one throws.
                idt = _dr[i]["idt"].ToString();
                if (idt.Trim() != "")
                    idt = Convert.ToDateTime(idt).ToString("dd/MMM/yyyy");

                set_TableData2(ref book, ref rrr,sheetno,yearr + "~" + period.ToString() + "~" + _dr[i]["inum"].ToString() + "~" +
                    idt + "~" +   _rptHelper.FormatAmount(_dr[i]["txval"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(oval1.ToString(), true, "") + "~"
                    + _rptHelper.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" +
                    _rptHelper.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["cessamt"].ToString(), true, "") + "~" + _dr[i]["pos"].ToString(),
                    "N~S~S~S~N~N~N~N~N~N~S", false);

                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["txval"].ToString());
                totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());
                rrr = rrr + 1;
            }
            else if (set_id == 2)
            {
                // Interest and Fees are written as raw text, without FormatAmount, but are still
                // summed through CDec into totoval1 and totoval2.
                set_TableData2(ref book, ref rrr,sheetno,yearr + "~" + period.ToString() + "~" + _dr[i]["desc"].ToString() + "~" + 
                     _rptHelper.FormatAmount(_dr[i]["iamt"].ToString(), true, "") + "~" +
                    _rptHelper.FormatAmount(_dr[i]["camt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["samt"].ToString(), true, "") + "~" + _rptHelper.FormatAmount(_dr[i]["cessamt"].ToString(), true, "") + "~" +
                    _dr[i]["interest"].ToString() + "~" + _dr[i]["Fees"].ToString(), "N~S~S~N~N~N~N~N~N", false);

                totoval3 = totoval3 + GstPrintReport.CDec(_dr[i]["iamt"].ToString());
                totoval4 = totoval4 + GstPrintReport.CDec(_dr[i]["camt"].ToString());
                totoval5 = totoval5 + GstPrintReport.CDec(_dr[i]["samt"].ToString());
                totoval6 = totoval6 + GstPrintReport.CDec(_dr[i]["cessamt"].ToString());
                totoval1 = totoval1 + GstPrintReport.CDec(_dr[i]["interest"].ToString());
                totoval2 = totoval2 + GstPrintReport.CDec(_dr[i]["Fees"].ToString());
                rrr = rrr + 1;
            }
        }

        // The three totals checks are separate ifs, but because set_id is one value at most one of
        // them matches. For set_id 0, totoval2 lands in the third field, under trnovr.
        if (set_id == 0)
            set_TableData2(ref book, ref rrr, sheetno, "~Total" + "~" +
               _rptHelper.FormatAmount(totoval2.ToString(), true, "") + "~~" + _rptHelper.FormatAmount(totoval3.ToString(), true, "") + "~" +
               _rptHelper.FormatAmount(totoval4.ToString(), true, "") + "~" + _rptHelper.FormatAmount(totoval5.ToString(), true, "") + "~" + _rptHelper.FormatAmount(totoval6.ToString(), true, "") + "~", "S~S~N~N~N~N~N~N~S", true);

        // Blank fields for serial alignment, inum and date put the taxable value sum fifth, then a
        // blank rate column and the four tax sums.
        if (set_id == 1)
            set_TableData2(ref book, ref rrr, sheetno, "~Total" + "~~~" +
        _rptHelper.FormatAmount(totoval2.ToString(), true, "") + "~~" + _rptHelper.FormatAmount(totoval3.ToString(), true, "") + "~" +
        _rptHelper.FormatAmount(totoval4.ToString(), true, "") + "~" + _rptHelper.FormatAmount(totoval5.ToString(), true, "") + "~" + _rptHelper.FormatAmount(totoval6.ToString(), true, "") + "~", "S~S~S~S~N~N~N~N~N~N~S", true);

        // Tax sums start in the fourth field, under desc's neighbour, followed by interest
        // (totoval1) and fees (totoval2), matching the data row order.
        if (set_id == 2)
            set_TableData2(ref book, ref rrr, sheetno, "~Total" + "~~"
               + _rptHelper.FormatAmount(totoval3.ToString(), true, "") + "~" + _rptHelper.FormatAmount(totoval4.ToString(), true, "") + "~" + _rptHelper.FormatAmount(totoval5.ToString(), true, "") + "~" + _rptHelper.FormatAmount(totoval6.ToString(), true, "") + "~" +
                _rptHelper.FormatAmount(totoval1.ToString(), true, "") + "~" + _rptHelper.FormatAmount(totoval2.ToString(), true, ""), "S~S~S~N~N~N~N~N~N", true);
    }
    
}
