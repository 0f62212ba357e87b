/*
 * Builds a GST REG-20 enrolment form as an RTF document from the tables of a DataSet and returns
 * whatever the closing call on the document produces. The single method writes the form top to
 * bottom: title tables, a two-column block of taxpayer fields, an eleven-row table of earlier
 * registrations, then section headings each followed by a helper call that receives the matching
 * DataTable, and finally the declaration and signature block. All layout settings (column widths,
 * borders, margins, font) live in instance fields that every AddTable call reads by reference. A
 * setting changed before one table therefore carries over to every later table until it is set
 * again. The output file at filepath is deleted first and then reattached as the document target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RTFDoc;
using System.Data;
using System.IO;
using System.Data.OleDb;
namespace GstReporting
{
  public partial class GstPrinter
    {
      /// <summary>
      /// Expects the DataSet to contain the tables named below; pmnam, onlineact and tblgst are
      /// read through Rows without a null check, so a missing one throws. Only row 0 of tblgst,
      /// pmnam and onlineact is read. Fields that are absent because tblgst has no rows print as
      /// blank cells rather than failing.
      /// </summary>
      public string Print_REG20(String filepath, DataSet ds)
      {

          // join is scratch text for the value cell of the row being printed; it is overwritten or
          // cleared before each labelled row, so its value does not carry from one row to the
          // next.
          string join="";
          // In section 9, firstrecord holds the registration number column while join holds the
          // formatted date column.
          string firstrecord;
          DataTable tblpmnam=ds.Tables["pmnam"];
          // statu comes from the first pmnam row and is passed to both the proprietor helper and
          // the signatory helper; it stays empty when pmnam has no rows.
          string statu = "";
          if (tblpmnam.Rows.Count > 0)
          {
              statu=tblpmnam.Rows[0]["statu"].ToString();
          }
          DataTable tblgst = ds.Tables["tblgst"];
          DataTable tblgst1 = ds.Tables["AddressDetail"];
          DataTable tblgst1A = ds.Tables["AddressDetailAdd"];
          DataTable tblgst2Goods=ds.Tables["tblgoods"];
          DataTable tblgst2Services=ds.Tables["tblservices"];
          // tblpr and propdata feed two sections: the proprietor details and the primary
          // authorized signatory.
          DataTable tblgst3MainDetail = ds.Tables["tblpr"];
          DataTable tblgst3Proprty = ds.Tables["propdata"];
          DataTable tblgst4 = ds.Tables["onlineact"];
          DataTable tblgstPmBank = ds.Tables["pmbank"];
          DataTable tblgst6 = ds.Tables["tbladditionalSignatory"];
          DataTable tblgststate = ds.Tables["state"];
          // The additional signatory table is stored on the instance instead of being passed as an
          // argument, and it is assigned before any of the helpers below run.
          _tbladditionalSignatory = tblgst6;
          // returndate and returnplace are instance fields, reset here so values from an earlier
          // call on the same instance cannot reach the signature block when onlineact is empty.
          returndate = returnplace = "";
          // Only the first onlineact row supplies the return date and place.
          if(tblgst4.Rows.Count>0)
          {

              // A blank ReturnDate stays blank. Otherwise the text is parsed with
              // Convert.ToDateTime under the current culture and printed as day/month/year: a
              // stored 5 March 2018 prints as 05/03/2018. Text that does not parse throws
              // FormatException.
              returndate = tblgst4.Rows[0]["ReturnDate"].ToString().Trim() == "" ? "" : Convert.ToDateTime( tblgst4.Rows[0]["ReturnDate"].ToString()).ToString("dd/MM/yyyy");
              returnplace = tblgst4.Rows[0]["returnplace"].ToString();
          }
          //files deleting
          if (File.Exists(filepath))
          {
              // The target file is removed before the document is attached to the same path, so
              // each call starts from an empty output file.
              File.Delete(filepath);
          }

          rtfDocument = new RtfDocument();
          // filepath is passed by ref, so this call may change the variable; nothing after this
          // line reads filepath again.
          rtfDocument.Add(ref filepath);
          join = "";
	 
           string state = "";
           // Margins are set as strings just before PageSettings reads them; the other page
           // arguments are instance fields used with whatever values they currently hold.
           LeftMargin = "0.6"; RightMargin = "0.6"; TopMargin = "0.4"; BotMargin = "0.4";
          rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
          
          // A single column of width 10800 is used for full-width rows. The multi-column tables
          // below split the same 10800 total, for example 3000+7800 or 600+5700+2500+2000.
          RTFFunc.DefineArray(ref Colwidth, 10800);
          // The title tables are drawn without borders. Borders are switched on once, before the
          // taxpayer section, and this method never switches them off again.
          LeftBorder = RightBorder = BottomBorder = TopBorder = false;
          FontSizeRTF = "10"; rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
          // AddTable reads Colwidth, the border flags and the other layout fields at this point,
          // so any of them must be set before this call to affect the table. Each AddTable is
          // paired with an EndTable below, and every printed row is followed by MoveNextRow.
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          FontName = "Arial";
          rtfDocument.FontName(ref FontName);
          // Format codes such as \B and \C come before the text they apply to. The verbatim @"\B"
          // here and the escaped "\\B" used elsewhere are the same two characters.
          RTFFunc.PrintInTable11(ref rtfDocument, @"\B", @"\C", "Government of India / 'State' Government");

          // MoveNextRow closes the current row, so the next PrintInTable11 writes into a fresh row
          // of the same table.
          rtfDocument.MoveNextRow();
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Department of -------");
          rtfDocument.MoveNextRow();
          

          rtfDocument.EndTable();

          



          // Three empty paragraphs leave vertical space between the heading block and the form
          // title table.
          rtfDocument.NewParaGraph();
          rtfDocument.NewParaGraph();
          rtfDocument.NewParaGraph();
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Form GST REG-20");

          rtfDocument.MoveNextRow();
          RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "[See Rule ------]");
          rtfDocument.MoveNextRow();

          
          

          rtfDocument.EndTable();
          rtfDocument.NewParaGraph();
          rtfDocument.NewParaGraph();
          // The size is set to 10 again right before the bordered table, so this table does not
          // depend on what the previous font call left.
          FontSizeRTF = "10"; rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
          // From here on every table in the method gets all four borders, because nothing below
          // resets these flags.
          LeftBorder = RightBorder = BottomBorder = TopBorder = true;
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Application for Enrolment of Existing Taxpayer");

          rtfDocument.MoveNextRow();

          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Taxpayer Details");
          rtfDocument.MoveNextRow();
          rtfDocument.EndTable();

          // Two columns are used here: 3000 for the label and 7800 for the value, which add up to
          // the same 10800 full width.
          RTFFunc.DefineArray(ref Colwidth,new clspcommon().DArrwid(3000, 7800));
          // The font size drops to 9 for the taxpayer fields, and this method does not change it
          // again afterwards.
          FontSizeRTF = "9"; rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          // Each field below follows the same pattern: it takes the column from tblgst row 0 if a
          // row exists, or else prints an empty value cell.
          join = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["GstProvisionalId"].ToString() : "";
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "1. Provisional ID","\\L", "\\B", join);
          rtfDocument.MoveNextRow();

          // Codeno is stored on the instance and is not printed by this method.
          Codeno = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["Codeno"].ToString() : "";
          join = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["LegalNamePAN"].ToString() : "";
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "2. Legal Name (As per PAN )", "\\L", "\\B", join);
          rtfDocument.MoveNextRow();
          join = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["LegalName"].ToString() : "";
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "3. Legal Name (As per State/Center)", "\\L", "\\B", join);
          rtfDocument.MoveNextRow();
          join = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["TradeName"].ToString() : "";
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "4. Trade Name", "\\L", "\\B", join);
          rtfDocument.MoveNextRow();

          join = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["BusPAN"].ToString() : "";
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "5. PAN of the Business", "\\L", "\\B", join);
          rtfDocument.MoveNextRow();
          join = "";
          state = "";
          if (tblgst.Rows.Count > 0)
          {
              // The GstStatus code is trimmed and then mapped to a constitution name. One-digit
              // codes also match with a leading zero, so "5" and "05" both give Partnership.
              // Two-digit codes match only exactly: " 14 " gives Private Limited Company, but
              // "014" matches nothing.
              string status = tblgst.Rows[0]["GstStatus"].ToString();
              if (status.Trim() == "1" || status.Trim() == "01")
              {
                  state = "Proprietorship";
              }
              if (status.Trim() == "3" || status.Trim() == "03")
              {
                  state = "Hindu Undivided Family";
              }
              if (status.Trim() == "5" || status.Trim() == "05")
              {
                  state = "Partnership";
              }
              if (status.Trim() == "6" || status.Trim() == "06")
              {
                  state = "LLP";
              }
              if (status.Trim() == "14" )
              {
                  state = "Private Limited Company";
              }
              if (status.Trim() == "12")
              {
                  state = "Public Limited Company";
              }
              if (status.Trim() == "11")
              {
                  state = "Unlimited Company";
              }
              if (status.Trim() == "13")
              {
                  state = "Public Sector Undertaking";
              }
              if (status.Trim() == "15")
              {
                  state = "Statutory Body";
              }
              if (status.Trim() == "16")
              {
                  state = "Local Authority";
              }
              if (status.Trim() == "17")
              {
                  state = "Government Department";
              }
          }
          // An unmatched or missing status leaves state empty, so the Constitution cell prints
          // blank rather than the raw code.
          join = state;
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "6. Constitution", "\\L", "\\B", join);
          rtfDocument.MoveNextRow();
          join = "";
          
          state = "";
          if (tblgst.Rows.Count > 0)
          {
              // RegStateCode is replaced by its StateName when the state table has a matching
              // StateCode. A code with no match is printed as the code itself, and a blank code
              // prints blank.
              state = tblgst.Rows[0]["RegStateCode"].ToString();
              if (state.Trim() != "")
              {
                  // Single quotes are doubled so the code stays a valid string literal inside the
                  // DataTable.Select filter; for example, O'X becomes StateCode='O''X'.
                  DataRow[] res = tblgststate.Select("StateCode='" + state.Replace("'", "''") + "'", "");
                  if (res.Length!=0)
                  {
                      state = res[0]["StateName"].ToString();
                  }
              }




          }
          join = state;
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "7. State", "\\L", "\\B", state);
          rtfDocument.MoveNextRow();
          // The comparison is exact and untrimmed, so only the text "1" selects the
          // commissionerate rows 7A to 7C. Any other value, including the case where tblgst has no
          // row, prints the ward and center jurisdiction rows instead.
          if (tblgst.Rows.Count > 0 && tblgst.Rows[0]["SrvTaxReg"].ToString() == "1")
          {
              DataRow[] res = null;
              // One list, fetched for the year held in nAssyearg, resolves all three codes by
              // itemcode; commissionerate, division and range are all looked up in this same
              // table.
              DataTable commi = new clspcommon().getCommissionarateListAll(nAssyearg);
              join = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["CommissionerateCode"].ToString() : "";
              if (join.Trim()!="")
              {

                  // When a code has no match in the list, the raw code from tblgst is printed
                  // unchanged.
                  res = commi.Select("itemcode='" + join.Replace("'", "''") + "'", "");
                  if (res.Length != 0)
                  {
                      join = res[0]["itemname"].ToString();
                  }
              }
              RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "7A Commissionerate Code", "\\L", "\\B", join);
              rtfDocument.MoveNextRow();
              join = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["DivisionCode"].ToString() : "";
              if (join.Trim() != "")
              {

                  res = commi.Select("itemcode='" + join.Replace("'", "''") + "'", "");
                  if (res.Length != 0)
                  {
                      join = res[0]["itemname"].ToString();
                  }
              }
              RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "7B. Division Code", "\\L", "\\B", join);
              rtfDocument.MoveNextRow();
              join = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["RangeCode"].ToString() : "";
              if (join.Trim() != "")
              {

                  res = commi.Select("itemcode='" + join.Replace("'", "''") + "'", "");
                  if (res.Length != 0)
                  {
                      join = res[0]["itemname"].ToString();
                  }
              }
              RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "7C. Range", "\\L", "\\B", join);
              rtfDocument.MoveNextRow();
          }
          else
          {


              // Ward/circle and center jurisdiction are printed exactly as stored, without any
              // lookup.
              join = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["RegWardSectorCircle"].ToString() : "";
              RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "7A Sector, Circle, Ward, etc. as applicable", "\\L", "\\B", join);
              rtfDocument.MoveNextRow();
              join = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["RegSectorWard"].ToString() : "";
              RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "7B. Center Jurisdiction", "\\L", "\\B", join);
              rtfDocument.MoveNextRow();




          }
          
          // Item 8 is fixed text; no data column decides it.
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "8. Reason of liability to obtain Registration", "\\L", "\\B", "Registration under earlier law");
          rtfDocument.MoveNextRow();
          



          rtfDocument.EndTable();

          // The width goes back to one full-width column for the section 9 heading.
          RTFFunc.DefineArray(ref Colwidth, 10800);
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "9. Existing Registrations");
          rtfDocument.MoveNextRow();
          
          

          rtfDocument.EndTable();


          // Four columns, 600+5700+2500+2000 = 10800, hold the serial number, type, registration
          // number and date.
          RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid( 600, 5700, 2500, 2000));
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Sr. No.", "\\B", "\\L", "Type of Registration", "\\B", "\\L", "Registration Number", "\\B", "\\L", "Date of Registration");
          rtfDocument.MoveNextRow();
          // Both cells are cleared before each registration row. This way a row prints blank when
          // tblgst has no rows, instead of repeating the previous row's values.
          join =firstrecord= "";
          if (tblgst.Rows.Count > 0)
          {
             // Each of the eleven rows reads a Detail/Date column pair from tblgst row 0. A
             // non-blank date is reparsed and printed as dd/MM/yyyy, a blank date stays blank, and
             // text that does not parse as a date throws.
             firstrecord=tblgst.Rows[0]["StateVatRegDetail"].ToString();
              join=tblgst.Rows[0]["StateVatRegDate"].ToString();
              if (join.Trim() != "")
              {
                  join = Convert.ToDateTime(join).ToString("dd/MM/yyyy");
              }
          }
      
          // The serial numbers are fixed text, 1 to 11, in print order; they are not taken from
          // the data.
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "1","\\L", "State VAT Registration", "\\B", "\\L", firstrecord, "\\B", "\\L", join);
          rtfDocument.MoveNextRow();
          join = firstrecord = "";
          if (tblgst.Rows.Count > 0)
          {
              firstrecord = tblgst.Rows[0]["CstRegDetail"].ToString();
              join = tblgst.Rows[0]["CstRegDate"].ToString();
              if (join.Trim() != "")
              {
                  join = Convert.ToDateTime(join).ToString("dd/MM/yyyy");
              }
          }
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "2", "\\L", "CST Registration No.", "\\B", "\\L", firstrecord, "\\B", "\\L", join);
          rtfDocument.MoveNextRow();
          join = firstrecord = "";
          if (tblgst.Rows.Count > 0)
          {
              firstrecord = tblgst.Rows[0]["ServiceTaxRegDetail"].ToString();
              join = tblgst.Rows[0]["ServiceTaxRegDate"].ToString();
              if (join.Trim() != "")
              {
                  join = Convert.ToDateTime(join).ToString("dd/MM/yyyy");
              }
          }
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "3", "\\L", "Service Tax Registration", "\\B", "\\L", firstrecord, "\\B", "\\L", join);
          rtfDocument.MoveNextRow();
          join = firstrecord = "";
          if (tblgst.Rows.Count > 0)
          {
              firstrecord = tblgst.Rows[0]["CentralExciseRegDetail"].ToString();
              join = tblgst.Rows[0]["CentralExciseRegDate"].ToString();
              if (join.Trim() != "")
              {
                  join = Convert.ToDateTime(join).ToString("dd/MM/yyyy");
              }
          }
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "4", "\\L", "Central Excise Registration", "\\B", "\\L", firstrecord, "\\B", "\\L", join);
          rtfDocument.MoveNextRow();
          join = firstrecord = "";
          if (tblgst.Rows.Count > 0)
          {
              firstrecord = tblgst.Rows[0]["IecregDetail"].ToString();
              join = tblgst.Rows[0]["IecregDate"].ToString();
              if (join.Trim() != "")
              {
                  join = Convert.ToDateTime(join).ToString("dd/MM/yyyy");
              }
          }
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "5", "\\L", "IEC No.(Importer Exporter Code Number)", "\\B", "\\L", firstrecord, "\\B", "\\L", join);
          rtfDocument.MoveNextRow();
          join = firstrecord = "";
          if (tblgst.Rows.Count > 0)
          {
              firstrecord = tblgst.Rows[0]["CinregDetail"].ToString();
              join = tblgst.Rows[0]["CinRegDate"].ToString();
              if (join.Trim() != "")
              {
                  join = Convert.ToDateTime(join).ToString("dd/MM/yyyy");
              }
          }
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "6", "\\L", "Corporate (CIN) / Foreign Company Registration Number", "\\B", "\\L", firstrecord, "\\B", "\\L", join);
          rtfDocument.MoveNextRow();
          join = firstrecord = "";
          if (tblgst.Rows.Count > 0)
          {
              firstrecord = tblgst.Rows[0]["LLPregDetail"].ToString();
              join = tblgst.Rows[0]["LLPRegDate"].ToString();
              if (join.Trim() != "")
              {
                  join = Convert.ToDateTime(join).ToString("dd/MM/yyyy");
              }
          }
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "7", "\\L", "LLP / Foreign LLP Identification Number ", "\\B", "\\L", firstrecord, "\\B", "\\L", join);
          rtfDocument.MoveNextRow();
          join = firstrecord = "";
          if (tblgst.Rows.Count > 0)
          {
              firstrecord = tblgst.Rows[0]["EntryTaxregDetail"].ToString();
              join = tblgst.Rows[0]["EntryTaxRegDate"].ToString();
              if (join.Trim() != "")
              {
                  join = Convert.ToDateTime(join).ToString("dd/MM/yyyy");
              }
          }
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "8", "\\L", "Entry Tax Registration Number", "\\B", "\\L", firstrecord, "\\B", "\\L", join);
          rtfDocument.MoveNextRow();
          join = firstrecord = "";
          if (tblgst.Rows.Count > 0)
          {
              firstrecord = tblgst.Rows[0]["ETaxregDetail"].ToString();
              join = tblgst.Rows[0]["ETaxRegDate"].ToString();
              if (join.Trim() != "")
              {
                  join = Convert.ToDateTime(join).ToString("dd/MM/yyyy");
              }
          }
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "9", "\\L", "Entertainment Tax Registration Number", "\\B", "\\L", firstrecord, "\\B", "\\L", join);
          rtfDocument.MoveNextRow();
          join = firstrecord = "";
          if (tblgst.Rows.Count > 0)
          {
              firstrecord = tblgst.Rows[0]["HotelregDetail"].ToString();
              join = tblgst.Rows[0]["HotelRegDate"].ToString();
              if (join.Trim() != "")
              {
                  join = Convert.ToDateTime(join).ToString("dd/MM/yyyy");
              }
          }
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "10", "\\L", "Hotel and Luxury Registration Number", "\\B", "\\L", firstrecord, "\\B", "\\L", join);
          rtfDocument.MoveNextRow();
          join = firstrecord = "";
          if (tblgst.Rows.Count > 0)
          {
              firstrecord = tblgst.Rows[0]["ExciseDetail"].ToString();
              join = tblgst.Rows[0]["ExciseDate"].ToString();
              if (join.Trim() != "")
              {
                  join = Convert.ToDateTime(join).ToString("dd/MM/yyyy");
              }
          }
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "11", "\\L", "Registration under Duty of Excise on Medicinal & Toilet Preparation Act", "\\B", "\\L", firstrecord, "\\B", "\\L", join);
          rtfDocument.MoveNextRow();

          rtfDocument.EndTable();



          // The line-removal arrays and the width are reset before each section heading. Each
          // heading then starts from the same layout, whatever earlier tables left in these shared
          // fields.
          RTFFunc.DefineArray(ref LeftLineRemove, 0);
          RTFFunc.DefineArray(ref RightLineRemove, 0);
          RTFFunc.DefineArray(ref Colwidth, 10800);
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "10. Details of Principal Place of Business");
          rtfDocument.MoveNextRow();
          rtfDocument.EndTable();


          // The principal place of business rows come from the AddressDetail table and are written
          // after the section 10 heading table has been closed.
          Print_Principal_Place_of_Business(tblgst1);















          RTFFunc.DefineArray(ref Colwidth, 10800);
          RTFFunc.DefineArray(ref LeftLineRemove, 0);
          RTFFunc.DefineArray(ref RightLineRemove, 0);
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "11. Details of Additional Places of Business");
          rtfDocument.MoveNextRow();
          rtfDocument.EndTable();
          // The additional places come from AddressDetailAdd and follow the section 11 heading.
          Print_Additional_Place_of_Business(tblgst1A);








          RTFFunc.DefineArray(ref Colwidth, 10800);
          RTFFunc.DefineArray(ref LeftLineRemove, 0);
          RTFFunc.DefineArray(ref RightLineRemove, 0);
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "12. Details of Goods/ Services supplied by the Business");
          rtfDocument.MoveNextRow();
          rtfDocument.EndTable();
          // Goods and services reach one helper as two separate tables.
          Print_Details_of_Good_Services_supplied(tblgst2Goods, tblgst2Services);










          RTFFunc.DefineArray(ref Colwidth, 10800);
          RTFFunc.DefineArray(ref LeftLineRemove, 0);
          RTFFunc.DefineArray(ref RightLineRemove, 0);
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "13. Total Bank Accounts maintained by you for conducting Business");
          rtfDocument.MoveNextRow();
          rtfDocument.EndTable();
          // The bank account section is built from the pmbank table.
          Print_TotalBank(tblgstPmBank);










          RTFFunc.DefineArray(ref Colwidth, 10800);
          RTFFunc.DefineArray(ref LeftLineRemove, 0);
          RTFFunc.DefineArray(ref RightLineRemove, 0);
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "14. Details of Proprietor/all Partners/Karta/Managing Directors and whole time Director/Members of Managing Committee of Associations/Board of Trustees etc.");
          rtfDocument.MoveNextRow();
          rtfDocument.EndTable();

          // The proprietor details get the tblpr and propdata tables plus the statu value read
          // from pmnam.
          Print_DetailsofProprietor(tblgst3MainDetail, tblgst3Proprty, statu);










          RTFFunc.DefineArray(ref Colwidth, 10800);
          RTFFunc.DefineArray(ref LeftLineRemove, 0);
          RTFFunc.DefineArray(ref RightLineRemove, 0);
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "15. Details of Primary Authorized Signatory");
          rtfDocument.MoveNextRow();
          rtfDocument.EndTable();



          // The signatory helper also receives PropAuthorised from tblgst row 0, or an empty
          // string when tblgst has no rows.
          Print_DetailsofPrimaryAuthorizedSignatory(tblgst3MainDetail, tblgst3Proprty, statu, tblgst.Rows.Count > 0 ? tblgst.Rows[0]["PropAuthorised"].ToString() : "");





          RTFFunc.DefineArray(ref Colwidth, 10800);
          RTFFunc.DefineArray(ref LeftLineRemove, 0);
          RTFFunc.DefineArray(ref RightLineRemove, 0);
          // The document list, Aadhaar consent and declaration share one full-width table, and
          // each heading and paragraph is its own row.
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "List of Documents Uploaded");
          rtfDocument.MoveNextRow();

          join= "A customized list of documents required to be uploaded as per the field values in the form should be auto-populated with provision to upload relevant document against each entry in the list. (Refer instruction)";
          // The long paragraph fills the single full-width cell with the \J code in front of it.
          RTFFunc.PrintInTable11(ref rtfDocument, "\\J",join);
          rtfDocument.MoveNextRow();
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "16. Aadhaar Verification");
          rtfDocument.MoveNextRow();

          join = "I on behalf of the holders of Aadhaar numbers provided in the form, give consent to “Goods and Services Tax Network” to obtain details from UIDAI for the purpose of authentication. “Goods and Services Tax Network” has informed me that identity information would only be used for validating identity of the Aadhaar holder and will be shared with Central Identities Data Repository only for the purpose of authentication.";
          RTFFunc.PrintInTable11(ref rtfDocument, "\\J", join);
          rtfDocument.MoveNextRow();
          RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "17. Declaration");
          rtfDocument.MoveNextRow();

          join = "I, hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom.";
          RTFFunc.PrintInTable11(ref rtfDocument, "\\J", join);
          rtfDocument.MoveNextRow();
          // An empty row leaves space between the declaration text and the signature caption.
          RTFFunc.PrintInTable11(ref rtfDocument, "");
          rtfDocument.MoveNextRow();

          // The newline is part of the cell text, so it adds a line break after the caption inside
          // the same cell.
          RTFFunc.PrintInTable11(ref rtfDocument, "\\R", "Digital Signature/E-Sign" + Environment.NewLine);
          rtfDocument.MoveNextRow();

          rtfDocument.EndTable();


          // Four columns, 3500+4300+1000+2000 = 10800, hold the signatory label and value, then
          // the Place/Date label and value.
          RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid( 3500, 4300, 1000, 2000));
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          // A return date that formats as 01/01/1900 is replaced by today's date in the same
          // dd/MM/yyyy form. A blank date stays blank.
          if (returndate == "01/01/1900")
          {
              returndate = DateTime.Now.ToString("dd/MM/yyyy");
          }

          // NameofAuthorizedSignatory and DesignationofAuthorizedSignatory are not assigned in
          // this method. They print whatever the instance holds after the signatory helper above
          // has run.
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Name of the Authorized Signatory", "\\B", "\\L", NameofAuthorizedSignatory, "\\L", "Place", "\\B", "\\L", returnplace);
          rtfDocument.MoveNextRow();
          RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Designation of Authorized Signatory", "\\B", "\\L", DesignationofAuthorizedSignatory, "\\L", "Date", "\\B", "\\L", returndate);
          rtfDocument.MoveNextRow();

          rtfDocument.EndTable();

          // The document is closed through comanFunc, and that call's return value becomes the
          // method's result.
          return comanFunc.CloseRTFweb(ref rtfDocument);
      }
    }
}
