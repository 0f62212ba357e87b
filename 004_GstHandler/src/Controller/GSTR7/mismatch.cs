/*
 * Serves a mismatch screen for one return period. Depending on the request's ActionType, it
 * returns the mismatch data as JSON, applies posted rows and returns the refreshed data, or
 * streams the same data as an Excel download. The constructor pulls financial year, period, nature
 * and page name from HandlerCommon.nvc, and Load then picks one action, so all three paths share
 * those values. Each path gets its data from CommanGSTR78.CM_Mismatch for the current nature. The
 * JSON paths put the result in HandlerCommon.Resp.data, while the export path hands it to the
 * nested MisMatchExcel, which lays out three worksheets in a column layout chosen by the report
 * nature.
 */
using System;
using System.Web;
using System.Data;
using Handler;
using System.Data.OleDb;
using System.IO;
using Newtonsoft.Json;
using GstHandler.Repository;
using NativeExcel;

namespace GstHandler.Controller.GSTR7
{
    /// <summary>
    /// Request inputs are read once in the constructor, so an instance reflects the request values
    /// present when it was created. Load is the entry that acts on them, as required by
    /// ICTRLHandler.
    /// </summary>
    public class mismatch : CtrlComman, ICTRLHandler
    {
        /// <summary>
        /// Page name passed, together with Period, to every CommanGSTR78 this class creates.
        /// </summary>
        protected String pagename;
        /// <summary>
        /// Report nature from the lower-case "nature" key; it is the value every CM_ model call in
        /// this class receives.
        /// </summary>
        protected String nature;
        /// <summary>
        /// Return period parsed from "period". Convert.ToInt32 gives 0 for a null value and throws
        /// FormatException on non-numeric text.
        /// </summary>
        protected int Period;
        /// <summary>
        /// Dispatches on the exact, case-sensitive ActionType value: "load", "update" or "export".
        /// Any other value, or none, does nothing and leaves the response as it was.
        /// </summary>
        public void Load()
        {
            if (Handler.HandlerCommon.nvc["ActionType"] == "load") { loaddata(); }
            else if (Handler.HandlerCommon.nvc["ActionType"] == "update") { Update(); }
            else if (Handler.HandlerCommon.nvc["ActionType"] == "export") { Export(); }
        }
        /// <summary>
        /// Reads every request value the three actions share. The reads run at construction, before
        /// Load, so these keys must already be in HandlerCommon.nvc when the instance is created.
        /// </summary>
        public mismatch()
        {
          
            // Finyear is written on HandlerCommon itself, through the type name, so other code
            // reading HandlerCommon.Finyear sees the year sent in "fyear". The same
            // Convert.ToInt32 rules as Period apply.
            HandlerCommon.Finyear = Convert.ToInt32( HandlerCommon.nvc["fyear"]);
            Period = Convert.ToInt32(HandlerCommon.nvc["period"]);
            nature = HandlerCommon.nvc["nature"].ToString();
            pagename = Handler.HandlerCommon.nvc["pagename"].ToString();
        }

        /// <summary>
        /// Fetches the mismatch DataSet for the current nature and stores it on
        /// HandlerCommon.Resp.data as JSON.
        /// </summary>
        private void loaddata()
        {
            // A fresh model is built on each call from the current Period and pagename, so nothing
            // carries over between load calls.
            CommanGSTR78 omdl = new CommanGSTR78(Period, pagename);
            DataSet ds = omdl.CM_Mismatch(this.nature);
            // Json.NET writes a DataSet as one object whose properties are the table names, each
            // holding an array of row objects. The client therefore sees the same table names the
            // model produced, such as those MisMatchExcel reads.
            HandlerCommon.Resp.data = JsonConvert.SerializeObject(ds);
        }

        /// <summary>
        /// Applies the posted rows to the mismatch data and replies with the refreshed data. The
        /// rows arrive as raw JSON in the request body, not as fields of HandlerCommon.nvc. The
        /// body must be an array of row objects that Json.NET can turn into a DataTable, whose
        /// column types it infers from the first row.
        /// </summary>
        private void Update()
        {
            // Sugestflag is passed to both model calls below; action is passed only to
            // CM_UpdateMismatch.
            String flag = HandlerCommon.nvc["Sugestflag"].ToString();
            String action = HandlerCommon.nvc["action"].ToString();
            String jsondata = String.Empty;
            // The whole input stream is read to the end inside using, so the reader is disposed
            // before deserialization starts. An empty body yields an empty string.
            using (System.IO.StreamReader rdr = new System.IO.StreamReader(HttpContext.Current.Request.InputStream))
            {
                jsondata = rdr.ReadToEnd();
            }
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            settings.NullValueHandling = NullValueHandling.Ignore;
            // An empty body or a literal null gives a null DataTable, and that null is passed on
            // unchanged to tempBulkmismatch.
            DataTable dt = JsonConvert.DeserializeObject<DataTable>(jsondata, settings);

            // Both calls share one model instance built from Period and pagename. The posted table
            // goes to tempBulkmismatch first, then CM_UpdateMismatch runs with the same nature and
            // flag plus action; this order is kept as written.
            CommanGSTR78 omodel = new CommanGSTR78(Period, pagename);
            omodel.tempBulkmismatch(dt, this.nature, flag);
            omodel.CM_UpdateMismatch(this.nature, flag, action);
            // Reloading makes the reply carry the current mismatch data rather than a bare
            // acknowledgement. loaddata builds its own model and overwrites Resp.data.
            loaddata();
        }

        /// <summary>
        /// Builds an .xls workbook from the same DataSet loaddata would return and writes it to the
        /// HTTP response as an attachment. The Nature, upby and title request values shape the
        /// sheets, while the data query uses the nature field set in the constructor.
        /// </summary>
        private void Export()
        {
            // Factory.CreateWorkbook supplies the NativeExcel workbook that MisMatchExcel fills
            // through its ref parameter.
            IWorkbook workbook = Factory.CreateWorkbook();           
            int finyr = Convert.ToInt32(HandlerCommon.nvc["fyear"]);
            int month = Convert.ToInt32(HandlerCommon.nvc["period"]);
            // Read from the capitalised "Nature" key. MisMatchExcel uses it to choose the column
            // layout and to build the report name on row 2 of each sheet.
            String natureofReport = HandlerCommon.nvc["Nature"].ToString();
            String upby = HandlerCommon.nvc["upby"].ToString();
            String title = HandlerCommon.nvc["title"].ToString();

            CommanGSTR78 omodel = new CommanGSTR78(Period, pagename.ToString());
            DataSet ds = omodel.CM_Mismatch(this.nature);
            // MisMatchExcel does all its work in its constructor, adding and filling sheets
            // through the ref workbook, so the object itself is not kept. If CM_Mismatch returns
            // null no sheets are built, but the workbook is still saved and sent.
            if (workbook != null && ds != null)
            {
                new MisMatchExcel(ds, ref workbook, natureofReport, upby, title);
            }

          
            
            
            // The workbook is first saved in xlWorkbookNormal format to a MemoryStream, whose
            // length sizes excelData. Position is reset to 0 so Read starts at the first byte
            // rather than at the end where SaveAs left it.
            System.IO.Stream stream;
            stream = new System.IO.MemoryStream();
            workbook.SaveAs(stream, XlFileFormat.xlWorkbookNormal);
            byte[] excelData = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(excelData, 0, (int)stream.Length);
            stream.Close();

            // Fixed download name sent in Content-Disposition. The attachment disposition makes
            // browsers offer to save the file instead of showing it inline.
            string strThisYear = "Mishmatch.xls";
            // Clear drops anything already buffered, so the download holds only workbook bytes.
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.ContentType = "application/vnd.ms-excel"; ;
            HttpContext.Current.Response.AddHeader("Content-Type", "application/vnd.ms-excel");
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=" + strThisYear);
            // The response body is written by this second SaveAs, which goes straight to the
            // output stream.
            workbook.SaveAs(HttpContext.Current.Response.OutputStream);
            // Response.End stops the request once the file is written, so nothing further from the
            // pipeline is appended to the download. In ASP.NET it does this by raising
            // ThreadAbortException.
            HttpContext.Current.Response.End();


        }

        /// <summary>
        /// Turns the three mismatch tables of a DataSet into three worksheets of a NativeExcel
        /// workbook. The nature passed in selects one of four column layouts, and title heads every
        /// sheet.
        /// </summary>
        public class MisMatchExcel
        {
            /// <summary>
            /// Report nature, upper-cased and compared against TDS, TDSA, TCS and TCSA to pick the
            /// layout. Any other value gets only the three title lines on each sheet.
            /// </summary>
            private string nature = string.Empty;
            private string upby = string.Empty;
            /// <summary>
            /// Text written in bold to cell A1 of each sheet.
            /// </summary>
            private string title = string.Empty;
            /// <summary>
            /// Fields are set before any sheet is built because ShowGSTRNew reads nature and title.
            /// Tables are looked up by name; DataTableCollection returns null for a missing name,
            /// and ShowGSTRNew then fails on dt.Rows under any of the four known natures. Sheet
            /// numbers 1, 2 and 3 are bound to New, MODIFY and OK in that order.
            /// </summary>
            public MisMatchExcel(DataSet ds ,ref IWorkbook book, String _nature,String _upby ,String _title )
            {

                this.nature = _nature;
                this.upby = _upby;
                this.title = _title;
                // Sheets are built in number order 1, 2, 3, and each call adds the worksheet it
                // then addresses by that number.
                ShowGSTRNew(ds.Tables["New"], ref book, 1);
                ShowGSTRNew(ds.Tables["MODIFY"], ref book, 2);
                ShowGSTRNew(ds.Tables["OK"], ref book, 3);                

            }


            /// <summary>
            /// Adds one worksheet and fills sheet sheetno with a title block, a header row and one
            /// row per DataRow of dt. The variable col counts rows, not columns: rows 1 to 3 hold
            /// title, report name and sheet description, row 4 stays empty, row 5 holds headings,
            /// and data starts at row 6. A sheetno outside 1 to 3 gets no tab name or description
            /// but is otherwise filled the same way.
            /// </summary>
            public void ShowGSTRNew(DataTable dt, ref IWorkbook book, int sheetno)
            {

                int i = 0;

                int col = 1;
                string nameofShhet = "";


                // The new worksheet is appended before sheetno is used as an index, so with calls
                // made in order 1, 2, 3 the addressed sheet has already been added.
                book.Worksheets.Add();
                // Each sheet number maps to a tab name and a one-line description that is placed
                // in A3.
                if (sheetno == 1)
                {
                    book.Worksheets[sheetno].Name = "UnMatched";
                    nameofShhet = "New: Invoices that Only found in Software or at GSTN:-";
                }
                if (sheetno == 2)
                {
                    book.Worksheets[sheetno].Name = "Partially Matched";
                    nameofShhet = "Edited: Invoices that found in Software but with some difference in details";
                }
                if (sheetno == 3)
                {
                    book.Worksheets[sheetno].Name = "Matched";
                    nameofShhet = "Matched Records : Invoices That Found in Software and details matched with GSTN";

                }

                // Cell addresses are column letter plus row number, so with col at 1 this is "A1".
                string s = "A" + col.ToString();

                // Cells here is the sheet's whole cell range, so each of these font lines restyles
                // every cell. The last one run, size 9.0, is the size all cells keep, title
                // included.
                book.Worksheets[sheetno].Cells.Font.Name = "Arial";
                book.Worksheets[sheetno].Cells.Font.Size = 10.0;
                book.Worksheets[sheetno].Cells[s].Value = title;
                book.Worksheets[sheetno].Cells[s].Font.Bold = true;
                col++;

                s = "A" + col.ToString();
                book.Worksheets[sheetno].Cells.Font.Name = "Arial";
                book.Worksheets[sheetno].Cells.Font.Size = 9.0;
                // ToUpper makes the report name read, for example, "TDS Mismatch Report" whatever
                // case the request used.
                book.Worksheets[sheetno].Cells[s].Value = nature.ToUpper() + " Mismatch Report";
                book.Worksheets[sheetno].Cells[s].Font.Bold = true;
                col++;

                s = "A" + col.ToString();
                book.Worksheets[sheetno].Cells.Font.Name = "Arial";
                book.Worksheets[sheetno].Cells.Font.Size = 9.0;
                book.Worksheets[sheetno].Cells[s].Value = nameofShhet;
                book.Worksheets[sheetno].Cells[s].Font.Bold = true;



                // Layout for nature TDS: ten columns A to J, from Sr to Action. The two col
                // increments below move from row 3 to row 5, leaving row 4 blank above the
                // headings.
                if (this.nature.ToUpper() == "TDS")
                {
                    // Setting ColumnWidth through a row-1 cell sizes that whole column, in
                    // character-width units.
                    book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(7);
                    book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(20);
                    book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(30);
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(10);
                    col++;

                    col++;
                    s = "a" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Sr";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "b" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "GSTIN";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "c" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Name";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "d" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "State";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "e" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "f" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "IGST Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "g" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "CGST Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "h" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "SGST Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "i" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Month";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "j" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Action";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;


                    // The header row is boxed from column 1 through column 18, which is R. All
                    // four layouts use this fixed span, whatever their count of headings.
                    int lastCol = 18;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;

                    // SplitRow is set to the header row, 5, and freezing panes keeps the title
                    // block and headings in view while the data rows scroll.
                    book.Worksheets[sheetno].SplitRow = col;
                    book.Worksheets[sheetno].FreezePanes = true;



                    // k is the 1-based serial shown in column A and col is the sheet row. For the
                    // third DataRow, k is 3 and col is 8, since data begins at row 6.
                    int k = 0;
                    i = 0;
                    string mm = "";
                    // Each DataRow needs columns ctin, cname, gstate, Amount, iamt, camt, samt, fp
                    // and Action; the DataRow name indexer throws ArgumentException when one is
                    // absent. A DBNull value turns into an empty string, and so into an empty
                    // cell.
                    for (i = 0; i < dt.Rows.Count; i++)
                    {

                        col++;
                        k++;
                        DataRow row = dt.Rows[i];


                        s = "A" + col.ToString();
                        mm = k.ToString();
                        // Every call in this class passes mflag 0 and bold false, so each value,
                        // amounts included, is stored as the string ToString produced, not as a
                        // number.
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "B" + col.ToString();
                        mm = row["ctin"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "C" + col.ToString();
                        mm = row["cname"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "D" + col.ToString();
                        mm = row["gstate"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "E" + col.ToString();
                        mm = row["Amount"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "F" + col.ToString();
                        mm = row["iamt"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "G" + col.ToString();
                        mm = row["camt"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "H" + col.ToString();
                        mm = row["samt"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);




                        // fp is read as MMYYYY. When it is exactly six characters long, the first
                        // two are parsed as the month for CtrlComman.getMonthName and the last
                        // four follow a hyphen, so "072018" gives getMonthName(7) + "-2018". Any
                        // other length, including empty, is shown unchanged. Six characters whose
                        // first two are not digits make Convert.ToInt32 throw FormatException.
                        String s5 = row["fp"].ToString();
                        if (s5.Length == 6)
                        {
                            s5 = CtrlComman.getMonthName(Convert.ToInt32(s5.Substring(0, 2))) + "-" + s5.Substring(2, 4);
                        }
                        s = "I" + col.ToString();
                        mm = s5;
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "J" + col.ToString();
                        mm = row["Action"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);


                    }
                }
                else if (this.nature.ToUpper() == "TDSA")
                {
                    // Layout for TDSA: thirteen columns A to M. The Org GSTIN, Org Amount and Org
                    // Month columns sit beside GSTIN, Amount and Month so both sets show on one
                    // row.
                    book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(7);
                    book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(20);
                    book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(20);
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(30);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(10);
                    // As in the TDS layout, col moves from 3 to 5, so headings sit on row 5 and
                    // data begins on row 6.
                    col++;

                    col++;
                    s = "a" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Sr";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "b" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Org GSTIN";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "c" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "GSTIN";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "d" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Name";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "e" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "State";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "f" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Org Amount";

                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;
                    s = "g" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "h" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "IGST Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "i" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "CGST Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "j" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "SGST Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "k" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Org Month";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "l" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Month";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "m" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Action";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;


                    int lastCol = 18;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;

                    book.Worksheets[sheetno].SplitRow = col;
                    book.Worksheets[sheetno].FreezePanes = true;



                    // Serial and row counters restart for this layout; the third DataRow again
                    // lands on row 8 with Sr 3.
                    int k = 0;
                    i = 0;

                    string mm = "";
                    // Each DataRow needs org_ctin, ctin, cname, gstate, org_Amount, Amount, iamt,
                    // camt, samt, org_fp, fp and Action.
                    for (i = 0; i < dt.Rows.Count; i++)
                    {
                        col++;
                        k++;
                        DataRow row = dt.Rows[i];


                        s = "A" + col.ToString();
                        mm = k.ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);


                        s = "B" + col.ToString();
                        mm = row["org_ctin"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "C" + col.ToString();
                        mm = row["ctin"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "D" + col.ToString();
                        mm = row["cname"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "E" + col.ToString();
                        mm = row["gstate"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "F" + col.ToString();
                        mm = row["org_Amount"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "G" + col.ToString();
                        mm = row["Amount"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "H" + col.ToString();
                        mm = row["iamt"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "I" + col.ToString();
                        mm = row["camt"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "J" + col.ToString();
                        mm = row["samt"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);


                        // org_fp goes through the same six-character MMYYYY conversion as fp and
                        // fills Org Month in column K. Column L then holds the converted fp.
                        String s56 = row["org_fp"].ToString();
                        if (s56.Length == 6)
                        {
                            s56 = CtrlComman.getMonthName(Convert.ToInt32(s56.Substring(0, 2))) + "-" + s56.Substring(2, 4);
                        }

                        s = "K" + col.ToString();
                        mm = s56;
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        String s5 = row["fp"].ToString();
                        if (s5.Length == 6)
                        {
                            s5 = CtrlComman.getMonthName(Convert.ToInt32(s5.Substring(0, 2))) + "-" + s5.Substring(2, 4);
                        }
                        s = "L" + col.ToString();
                        mm = s5;
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "M" + col.ToString();
                        mm = row["Action"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);





                    }
                }

                else if (this.nature.ToUpper() == "TCS")
                {
                    // Layout for TCS: fourteen columns A to N. These are the GSTIN block, then
                    // four gross supply columns from supR, retsupR, supU and retsupU, then the
                    // amount and tax columns, Month and Action. Width 30 on E to H fits the longer
                    // supply headings.
                    book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(7);
                    book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(20);
                    book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(30);
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(30);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(30);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(30);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(30);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(10);
                    col++;

                    col++;
                    s = "a" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Sr";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "b" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "GSTIN";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "c" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Name";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "d" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "State";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "e" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Registered persons Gross supplies";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "f" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Registered persons Gross Returned";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "g" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Unregistered persons Gross supplies";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "h" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Unregistered persons Gross Returned";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "i" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "j" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "IGST Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "k" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "CGST Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "l" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "SGST Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "m" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Month";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "n" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Action";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;


                    int lastCol = 18;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;

                    book.Worksheets[sheetno].SplitRow = col;
                    book.Worksheets[sheetno].FreezePanes = true;



                    int k = 0;
                    i = 0;

                    string mm = "";
                    // Each DataRow needs ctin, cname, gstate, supR, retsupR, supU, retsupU,
                    // Amount, iamt, camt, samt, fp and Action.
                    for (i = 0; i < dt.Rows.Count; i++)
                    {
                        col++;
                        k++;
                        DataRow row = dt.Rows[i];


                        s = "A" + col.ToString();
                        mm = k.ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "B" + col.ToString();
                        mm = row["ctin"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "C" + col.ToString();
                        mm = row["cname"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "D" + col.ToString();
                        mm = row["gstate"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "E" + col.ToString();
                        mm = row["supR"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "F" + col.ToString();
                        mm = row["retsupR"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "G" + col.ToString();
                        mm = row["supU"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "H" + col.ToString();
                        mm = row["retsupU"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "I" + col.ToString();
                        mm = row["Amount"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "J" + col.ToString();
                        mm = row["iamt"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "K" + col.ToString();
                        mm = row["camt"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "L" + col.ToString();
                        mm = row["samt"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);


                        // The Month value in column M uses the same MMYYYY conversion as the other
                        // layouts and is shown unchanged when not six characters long.
                        String s5 = row["fp"].ToString();
                        if (s5.Length == 6)
                        {
                            s5 = CtrlComman.getMonthName(Convert.ToInt32(s5.Substring(0, 2))) + "-" + s5.Substring(2, 4);
                        }
                        s = "M" + col.ToString();
                        mm = s5;
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "N" + col.ToString();
                        mm = row["Action"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);


                    }
                }

                else if (this.nature.ToUpper() == "TCSA")
                {
                    // Layout for TCSA: seventeen columns A to Q. It combines the TCS supply
                    // columns with the Org GSTIN, Org Amount and Org Month columns used in the
                    // TDSA layout.
                    book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(7);
                    book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(20);
                    book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(20);
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(30);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(30);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(30);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(30);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(30);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = System.Convert.ToDouble(10);
                    col++;

                    col++;
                    s = "a" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Sr";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "b" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Org GSTIN";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "c" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "GSTIN";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "d" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Name";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "e" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "State";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "f" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Registered persons Gross supplies";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "g" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Registered persons Gross Returned";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "h" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Unregistered persons Gross supplies";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "i" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Unregistered persons Gross Returned";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "j" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Org Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "k" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "l" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "IGST Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;


                    s = "m" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "CGST Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "n" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "SGST Amount";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;
                    s = "o" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Org Month";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "p" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Month";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;

                    s = "q" + col.ToString();
                    book.Worksheets[sheetno].Cells[s].Value = "Action";
                    book.Worksheets[sheetno].Cells[s].Font.Bold = true;


                    // The seventeen headings, A to Q, fall inside the fixed 18-column border span.
                    int lastCol = 18;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].Cells[col, 1, col, lastCol].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
                    book.Worksheets[sheetno].SplitRow = col;
                    book.Worksheets[sheetno].FreezePanes = true;



                    int k = 0;
                    i = 0;

                    string mm = "";
                    // Each DataRow needs org_ctin, ctin, cname, gstate, supR, retsupR, supU,
                    // retsupU, org_Amount, Amount, iamt, camt, samt, org_fp, fp and Action.
                    for (i = 0; i < dt.Rows.Count; i++)
                    {
                        col++;
                        k++;
                        DataRow row = dt.Rows[i];


                        s = "A" + col.ToString();
                        mm = k.ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "B" + col.ToString();
                        mm = row["org_ctin"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "C" + col.ToString();
                        mm = row["ctin"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "D" + col.ToString();
                        mm = row["cname"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "E" + col.ToString();
                        mm = row["gstate"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "F" + col.ToString();
                        mm = row["supR"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "G" + col.ToString();
                        mm = row["retsupR"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "H" + col.ToString();
                        mm = row["supU"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "I" + col.ToString();
                        mm = row["retsupU"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "J" + col.ToString();
                        mm = row["org_Amount"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "K" + col.ToString();
                        mm = row["Amount"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "L" + col.ToString();
                        mm = row["iamt"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "M" + col.ToString();
                        mm = row["camt"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        s = "N" + col.ToString();
                        mm = row["samt"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        // Org Month goes to column O and Month to column P. Each is converted from
                        // MMYYYY only when it is exactly six characters long.
                        String s56 = row["org_fp"].ToString();
                        if (s56.Length == 6)
                        {
                            s56 = CtrlComman.getMonthName(Convert.ToInt32(s56.Substring(0, 2))) + "-" + s56.Substring(2, 4);
                        }

                        s = "O" + col.ToString();
                        mm = s56;
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);
                        String s5 = row["fp"].ToString();
                        if (s5.Length == 6)
                        {
                            s5 = CtrlComman.getMonthName(Convert.ToInt32(s5.Substring(0, 2))) + "-" + s5.Substring(2, 4);
                        }
                        s = "P" + col.ToString();
                        mm = s5;
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);

                        s = "Q" + col.ToString();
                        mm = row["Action"].ToString();
                        print_excelValueMultiplesheet(ref book, s, mm, 0, false, sheetno);


                    }


                }
            }

            /// <summary>
            /// Writes one value into cell s of worksheet sheet. With mflag 0 the string is stored
            /// as text unchanged. With any other mflag, a blank or whitespace value writes nothing;
            /// otherwise the value goes through Convert.ToDecimal under the current culture and is
            /// stored as a number formatted #,##0.00, so "1234.5" shows as 1,234.50.
            /// </summary>
            private void print_excelValueMultiplesheet(ref IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
            {
                string valueStr = printstr;

                decimal n;
                n = 0;
                if (mflag == 0)
                {
                    book.Worksheets[sheet].Cells[s].Value = valueStr;

                }
                else
                {
                    // The blank check keeps Convert.ToDecimal from running on empty input and
                    // leaves such cells as they were.
                    if (valueStr.Trim() != "")
                    {
                        try
                        {
                            n = Convert.ToDecimal(valueStr);
                            book.Worksheets[sheet].Cells[s].Value = n;
                            book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                        }
                        catch
                        {
                            // The catch handles any conversion failure, including values too large
                            // for decimal. Unparsable text is stored as is, except a lone "-",
                            // which becomes an empty cell, and the same number format is still set
                            // on the cell.
                            if (valueStr.Trim() == "-")
                                book.Worksheets[sheet].Cells[s].Value = "";
                            else
                                book.Worksheets[sheet].Cells[s].Value = valueStr;
                            book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                        }

                    }
                }
                // Bold is applied after the value in either mode, even when the blank check wrote
                // nothing.
                if (bold)
                {
                    book.Worksheets[sheet].Cells[s].Font.Bold = true;
                }

            }
        }






    }
}
