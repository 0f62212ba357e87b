/*
 * Turns uploaded documents into header rows in bill and line rows in billitem, and loads them into
 * tempdb staging tables. Procceed picks a reader from its three strings. The Excel and portal
 * readers build EIDtls objects for InsertImport, which validates each one and bulk-inserts the
 * batch only if none failed. The two CSV readers fill the tables directly, flush them in chunks,
 * and then rebuild bill tax totals from item sums with SQL. The constructor must run first,
 * because it copies the table schemas and loads the client GSTIN that the CSV readers check
 * against. Outcomes are reported through HandlerCommon.Resp.
 */
using System;
using System.Data;
using System.Web;
using System.IO;
using Handler;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using GSTExtLib.Sql;
using GstHandler.Repository;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using EvraNia.CommFunctions;

namespace GstHandler.Controller.EInvoice
{
    /// <summary>
    /// Members such as GetImportStru, tempdbBulkInsert, EInvoice_Validator, BlanktoNull and
    /// BlanktoDouble are called unqualified and are not declared here, so they come from
    /// repEInvoice or one of its bases. Instance fields carry state between the steps of one
    /// import, so an instance should serve a single upload.
    /// </summary>
    public class Import : repEInvoice
    {
        /// <summary>
        /// Holds the workbook read by EInvoiceExcel; no other method reads it.
        /// </summary>
        private DataSet ds;
        /// <summary>
        /// Header table for the current import, one row per accepted document; it keeps its rows
        /// across calls and is cleared only by the chunked flushes in the CSV readers.
        /// </summary>
        protected DataTable bill;
        /// <summary>
        /// Line table for the current import; each row points back to its bill row through the same
        /// invid string, period and Typ values.
        /// </summary>
        protected DataTable billitem;

        /// <summary>
        /// Scratch rows kept as fields; each loop iteration replaces them with a fresh NewRow
        /// before filling, so they never carry values from one document to the next.
        /// </summary>
        protected DataRow billrow;
        protected DataRow billitemrow;
        protected DataRow pmnam;
        /// <summary>
        /// The client's own GSTIN, read once in the constructor; the CSV readers reject a buyer
        /// GSTIN equal to it.
        /// </summary>
        protected string _gstin;
        protected Regex regBuyer = new Regex("^(([0-9]{2}[0-9A-Z]{13})|URP)$");
        /// <summary>
        /// Accepts exactly fifteen characters: two digits followed by thirteen uppercase letters or
        /// digits, e.g. "27ABCDE1234F1Z5"; lowercase letters or any extra character fail the match.
        /// </summary>
        protected Regex regBuyerGstin = new Regex("^(([0-9]{2}[0-9A-Z]{13}))$");

        /// <summary>
        /// Builds the bill and billitem schemas from GetImportStru and looks up the client GSTIN
        /// for HandlerCommon.codeno, so codeno must already be set before an instance is created.
        /// </summary>
        public Import()
        {
            GC.Collect();

            // Copy() gives this instance its own tables with the structure's schema, so rows added
            // during an import never touch dsStru.
            var dsStru = GetImportStru();
            bill = dsStru.Tables[0].Copy();
            billitem = dsStru.Tables[1].Copy();

            // Reads the GSTIN column from the client detail row keyed by codeno; the value is
            // stored as text for later equality checks.
            _gstin = new EvraNia.Pridedor().GetClientDetailDro("Name", HandlerCommon.codeno.ToString(), 0)["GSTIN"].ToString();
        }

        /// <summary>
        /// Overload for callers with no period; Period 0 makes the advance-receipt import run its
        /// stored procedure on CIconn rather than conn.
        /// </summary>
        public void Procceed(string soft, string Filetype, string Importtype)
        {
            Procceed(soft, Filetype, Importtype, 0);
        }
        /// <summary>
        /// Dispatch is by exact, case-sensitive string comparison. The first three branches need
        /// Filetype "Excel" and a matching Importtype, while the other soft values ignore both. The
        /// "CRDR" branch does nothing and leaves Resp untouched, and any unmatched combination ends
        /// as an Alert. Only the advance-receipt path uses Period.
        /// </summary>
        public void Procceed(string soft, string Filetype, string Importtype, int Period)
        {
            if (soft == "cleartax" && Filetype == "Excel" && Importtype == "sale")
            {
                // Reads the first uploaded file as CSV text despite the "Excel" file type checked
                // above.
                ClearTaxGstr1SaleCSV();
                //GSTR1
            }
            else if (soft == "cleartax" && Filetype == "Excel" && Importtype == "advrec")
            {
                // Period flows to the stored procedure parameter and also chooses which connection
                // string runs it.
                ClearTaxGstr1advrecCSV(Period);
                //GSTR1
            }
            else if (soft == "cleartax" && Filetype == "Excel" && Importtype == "CRDR")
            {
                //GSTR1
            }
            else if (soft == "einvicePortal")
            {
                // Pulls mismatched signed invoices from storage, not from the uploaded file.
                EinvoicePortal();
                //JSON
            }
            else if (soft == "einvice")
            {
                // Reads the uploaded workbook's "eInvoice" sheet.
                EInvoiceExcel();
            }
            else if (soft == "CSVtoJson")
            {
                // Writes a JSON-style file only; nothing reaches bill or billitem.
                CSVtoJson();
            
            }
            else
            {
                // Reported as an Alert, not an Error, so callers see a warning status for an
                // unknown import choice.
                HandlerCommon.Resp.msg = "Invalid Import File.";
                HandlerCommon.Resp.status = enstatus.Alert;
            }
        }

        /// <summary>
        /// Rewrites the first uploaded file as an array of objects in Locationjson.json under the
        /// logs folder. The first text line gives the keys, and each later line becomes one object
        /// whose keys and values are wrapped in single quotes.
        /// </summary>
        private void CSVtoJson()
        {
            // Reads the whole upload into memory in one go; the reader uses its default encoding
            // detection.
            var fstr = new StreamReader(HttpContext.Current.Request.Files[0].InputStream).ReadToEnd();
            // Splitting on '\n' alone leaves a trailing '\r' on each line of a CRLF file, and that
            // '\r' is stripped field by field later; RemoveEmptyEntries drops blank lines and the
            // final newline.
            var cslines = fstr.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            var tot = cslines.Length;
            // Header names are split on every comma and keep any quotes they had, so the key count
            // equals the comma count plus one.
            var colcs = cslines[0].Split(new[] { ',' });
            string LogFolderPath = HttpContext.Current.Server.MapPath("~/BrineVik/GSTApi/logs");
            if (!Directory.Exists(LogFolderPath))
                Directory.CreateDirectory(LogFolderPath);
            // A fixed name under the logs folder, deleted first so the output holds only this
            // upload.
            string LogFilePath = Path.Combine(LogFolderPath, "Locationjson.json");
            if (File.Exists(LogFilePath))
                File.Delete(LogFilePath);

            // Opens the array; every object is then appended on its own line after a CRLF.
            File.AppendAllText(LogFilePath, "\r\n[");

            // Data starts at the second line and runs to the last split line.
            for (var i = 1; i < cslines.Length; i++)
            {
                // A closing quote followed by a comma marks a field boundary, so quoted fields
                // that contain commas stay whole: "A,B","C" becomes "A,B~"C" and splits into two
                // fields that keep their quotes.
                var curline1 = cslines[i].Replace("\",", "~");
                if (!curline1.Contains("~"))
                    curline1 = cslines[i].Replace("\",", "~").Replace(",\"", "~").Replace(",", "~");

                var curline = curline1.Split(new[] { '~' });
                if (curline.Length == 0) continue;
                // Objects after the first are prefixed with a comma so the array stays
                // comma-separated; i == 1 is the first data line.
                var strjson = ",{";
                if (i == 1)
                    strjson = "{";
                string strarr = "";
                // Fields are matched to keys by position: a line with fewer fields than headers
                // just omits the trailing keys, while a line with more fields throws
                // IndexOutOfRangeException and leaves the file without its closing bracket.
                for (var k = 0; k < curline.Length; k++)
                {
                    // Each pair is written as , 'key' : 'value' with '\r' removed from both sides.
                    strarr +=
                        string.Format(", '{0}' : '{1}'", colcs[k].Replace("\r", ""), curline[k].Replace("\r", ""));
                }
                // Substring(1) drops only the leading comma, e.g. ", 'a' : '1', 'b' : '2'" becomes
                // " 'a' : '1', 'b' : '2'" inside the braces.
                strjson += strarr.Substring(1);
                strjson += "}";
                // Appending per line opens and closes the file each time, so a failure partway
                // leaves the objects written so far on disk.
                File.AppendAllText(LogFilePath, "\r\n" + strjson);
            }
            // Closes the array; the response uses Alert status with a completion text rather than
            // Success.
            File.AppendAllText(LogFilePath, "\r\n]");
            HandlerCommon.Resp.status = enstatus.Alert;
            HandlerCommon.Resp.msg = "Done Ok";
        }

        /// <summary>
        /// Saves the upload under a per-client name, reads the "eInvoice" sheet, and takes the
        /// third row as column names. It then groups consecutive rows that share document type,
        /// number and date into one EIDtls, whose first row supplies the header, value, export and
        /// transport details and whose every row adds one item. The grouped documents go to
        /// InsertImport with source "E". Fewer than four sheet rows only produces "No Record For
        /// Import".
        /// </summary>
        public void EInvoiceExcel()
        {
            // The folder is created on demand, so a fresh deployment needs no setup step.
            string path = HttpContext.Current.Server.MapPath(@"~/BrineVik/excelFiles");
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            // Guards the Files[0] access below; an empty upload surfaces as an exception, not as a
            // Resp message.
            if (HttpContext.Current.Request.Files.Count == 0) throw new Exception("No file(s) received to import !");
            // One file per client code, so a new upload by the same client replaces the saved copy
            // of the previous one.
            string filepath = Path.Combine(path, "Imp_EX_" + HandlerCommon.codeno.ToString() + ".xlsm");
            if (!File.Exists(filepath)) File.Delete(filepath);
            // SaveAs overwrites any existing file at this path.
            HttpContext.Current.Request.Files[0].SaveAs(filepath);
            // The first table is taken to be the requested "eInvoice" sheet.
            ds = COfficeExt.Function.ExcelWork.ReadExcelFile(filepath, new[] { "eInvoice" });
            // Three rows sit above the data, so at least four are needed for one document; exactly
            // three rows go to the else branch.
            if (ds.Tables[0].Rows.Count > 3)
            {
                // Each Delete must remove row 0 at once so that the next index-0 access sees the
                // following row. That holds for rows in the Added state, while Unchanged rows
                // would stay in the collection, marked Deleted, until AcceptChanges. After the two
                // deletes, the former third row sits at index 0.
                ds.Tables[0].Rows[0].Delete();
                ds.Tables[0].Rows[0].Delete();

                // Renames columns from the header row; the bound stops one short, so the last
                // column keeps its original name, blank header cells leave the name as read, and a
                // repeated header text throws DuplicateNameException.
                for (var i = 0; i < ds.Tables[0].Columns.Count - 1; i++)
                {
                    if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0][i].ToString()))
                        ds.Tables[0].Columns[i].ColumnName = ds.Tables[0].Rows[0][i].ToString();
                }

                // The header row is removed once its texts have become column names; AcceptChanges
                // then commits all three removals so the loop sees only data rows.
                ds.Tables[0].Rows[0].Delete();
                ds.Tables[0].AcceptChanges();

                // doc collects finished documents, eItem is the one being filled, and the three
                // strings hold the key of the current group.
                var doc = new List<EIDtls>();
                EIDtls eItem = null;
                string eDoctype = "";
                string eDocno = "";
                string eDocdate = "";
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // Grouping looks only at consecutive rows: rows keyed A, A, B, A give three
                    // documents, A with two items, B with one and a second A with one.
                    if (eDoctype != BlanktoNull(dr["colDoctype"].ToString()) ||
                        eDocno != BlanktoNull(dr["colDocno"].ToString()) ||
                        eDocdate != BlanktoNull(dr["colDocdate"].ToString()))
                    {
                        // The previous document is complete when the key changes; the last one is
                        // added after the loop.
                        if (eItem != null) doc.Add(eItem);
                        //eInvoice Fields
                        eDoctype = BlanktoNull(dr["colDoctype"].ToString());
                        eDocno = BlanktoNull(dr["colDocno"].ToString());
                        eDocdate = BlanktoNull(dr["colDocdate"].ToString());

                        eItem = new EIDtls();
                        // Schema version and tax scheme are fixed values, not read from the sheet.
                        eItem.Version = "1.01";
                        eItem.TranDtls = new EISchema.TranDtls();
                        eItem.TranDtls.TaxSch = "GST";
                        eItem.TranDtls.SupTyp = BlanktoNull(dr["colSupType"].ToString());
                        // GetYesNo turns Yes/Y into "Y" and No/N into "N", leaves blank as null
                        // and passes any other text through unchanged.
                        eItem.TranDtls.RegRev = GetYesNo(dr["colRevCharge"].ToString());
                        eItem.TranDtls.EcmGstin = BlanktoNull(dr["colEcomGstin"].ToString());
                        eItem.TranDtls.IgstOnIntra = GetYesNo(dr["colIgstIntra"].ToString());

                        eItem.DocDtls = new EISchema.DocDtls();
                        // Document type words become codes through GetDOCtyp, e.g. "Tax Invoice"
                        // gives "INV"; unknown text passes through as written.
                        eItem.DocDtls.Typ = GetDOCtyp(dr["colDoctype"].ToString());
                        eItem.DocDtls.No = BlanktoNull(dr["colDocno"].ToString());
                        // The date is formatted as dd/MM/yyyy, and any '-' left in the result is
                        // turned into '/'.
                        eItem.DocDtls.Dt = HandlerCommon.GetDateFormat(
                            BlanktoNull(dr["colDocdate"].ToString()), "dd/MM/yyyy").Replace("-", "/");

                        eItem.BuyerDtls = new EISchema.BuyerDtls();
                        eItem.BuyerDtls.Gstin = BlanktoNull(dr["colBgstin"].ToString());
                        eItem.BuyerDtls.TrdNm = BlanktoNull(dr["colBTradname"].ToString());
                        eItem.BuyerDtls.LglNm = BlanktoNull(dr["colBLegalname"].ToString());
                        eItem.BuyerDtls.Addr1 = BlanktoNull(dr["colBaddr1"].ToString());
                        eItem.BuyerDtls.Addr2 = BlanktoNull(dr["colBaddr2"].ToString());
                        eItem.BuyerDtls.Loc = BlanktoNull(dr["colBLoc"].ToString());
                        // A blank PIN becomes 0, and any other text goes through Convert.ToInt32,
                        // so a value such as "4000 01" throws FormatException and stops the whole
                        // import.
                        eItem.BuyerDtls.Pin = BlanktoNull(dr["colBPin"].ToString()) == null ? 0 : Convert.ToInt32(dr["colBPin"].ToString());
                        // Buyer state and place of supply are upper-cased before the state lookup;
                        // the dispatch and ship lookups below pass the cell text as written.
                        eItem.BuyerDtls.Stcd = StateMaster.GetValue("GC", dr["colBState"].ToString().ToUpper());
                        eItem.BuyerDtls.Pos = StateMaster.GetValue("GC", dr["colPos"].ToString().ToUpper());
                        eItem.BuyerDtls.Ph = BlanktoNull(dr["colBPhno"].ToString());
                        eItem.BuyerDtls.Em = BlanktoNull(dr["colBEmail"].ToString());

                        // Dispatch details are built only when name, first address line or state
                        // is filled; otherwise DispDtls stays null and InsertImport leaves the EW
                        // columns unset.
                        if (dr["colDName"].ToString().Trim() != "" ||
                            dr["colDaddr1"].ToString().Trim() != "" ||
                            dr["colDState"].ToString().Trim() != "")
                        {
                            eItem.DispDtls = new EISchema.DispDtls();
                            eItem.DispDtls.Nm = BlanktoNull(dr["colDName"].ToString());
                            eItem.DispDtls.Addr1 = BlanktoNull(dr["colDaddr1"].ToString());
                            eItem.DispDtls.Addr2 = BlanktoNull(dr["colDaddr2"].ToString());
                            eItem.DispDtls.Loc = BlanktoNull(dr["colDLoc"].ToString());
                            eItem.DispDtls.Pin = BlanktoNull(dr["colDPin"].ToString()) == null ? 0 : Convert.ToInt32(dr["colDPin"].ToString());
                            eItem.DispDtls.Stcd = StateMaster.GetValue("GC", dr["colDState"].ToString());
                        }
                        // Ship-to details follow the same rule, triggered by GSTIN, trade name,
                        // first address line or state.
                        if (dr["colSgstin"].ToString().Trim() != "" ||
                            dr["colSTradname"].ToString().Trim() != "" ||
                            dr["colSaddr1"].ToString().Trim() != "" ||
                            dr["colSState"].ToString().Trim() != "")
                        {
                            eItem.ShipDtls = new EISchema.ShipDtls();
                            eItem.ShipDtls.Gstin = BlanktoNull(dr["colSgstin"].ToString());
                            eItem.ShipDtls.TrdNm = BlanktoNull(dr["colSTradname"].ToString());
                            eItem.ShipDtls.LglNm = BlanktoNull(dr["colSLegalname"].ToString());
                            eItem.ShipDtls.Addr1 = BlanktoNull(dr["colSaddr1"].ToString());
                            eItem.ShipDtls.Addr2 = BlanktoNull(dr["colSaddr2"].ToString());
                            eItem.ShipDtls.Loc = BlanktoNull(dr["colSLoc"].ToString());
                            eItem.ShipDtls.Pin = BlanktoNull(dr["colSPin"].ToString()) == null ? 0 : Convert.ToInt32(dr["colSPin"].ToString());
                            eItem.ShipDtls.Stcd = StateMaster.GetValue("GC", dr["colSState"].ToString());
                        }

                        // Document totals come only from the first row of each group; total cells
                        // on later rows of the same document are not read.
                        eItem.ValDtls = new EISchema.ValDtls();
                        eItem.ValDtls.AssVal = BlanktoDouble(dr["colTotTaxval"].ToString());
                        eItem.ValDtls.CgstVal = BlanktoDouble(dr["colTcgstval"].ToString());
                        eItem.ValDtls.SgstVal = BlanktoDouble(dr["colTsgstval"].ToString());
                        eItem.ValDtls.IgstVal = BlanktoDouble(dr["colTigstval"].ToString());
                        eItem.ValDtls.CesVal = BlanktoDouble(dr["colTcessval"].ToString());
                        eItem.ValDtls.StCesVal = BlanktoDouble(dr["colTstcessval"].ToString());
                        eItem.ValDtls.Discount = BlanktoDouble(dr["colTDiscount"].ToString());
                        eItem.ValDtls.RndOffAmt = BlanktoDouble(dr["colRoundOff"].ToString());
                        eItem.ValDtls.OthChrg = BlanktoDouble(dr["colTOthChrgs"].ToString());
                        eItem.ValDtls.TotInvVal = BlanktoDouble(dr["colTinvoiceval"].ToString());
                        // When the service flag is not Yes/Y, export details are built only if
                        // port, shipping bill number or shipping bill date is filled.
                        if (GetYesNo2(dr["colProdservice"].ToString()) == "N")
                        {
                            if (dr["colPort"].ToString().Trim() != "" ||
                                dr["colShipBilNo"].ToString().Trim() != "" |
                                dr["colShipBilDt"].ToString().Trim() != "")
                            {
                                eItem.ExpDtls = new EISchema.ExpDtls();
                                eItem.ExpDtls.Port = BlanktoNull(dr["colPort"].ToString());
                                eItem.ExpDtls.ShipBNo = BlanktoNull(dr["colShipBilNo"].ToString());
                                eItem.ExpDtls.ForCur = BlanktoNull(dr["colForCur"].ToString());
                                eItem.ExpDtls.CntCode = BlanktoNull(dr["colCntryCode"].ToString());
                                eItem.ExpDtls.RefClm = GetYesNo2(dr["colSupRefund"].ToString());
                                DateTime TmpDt1;
                                // The shipping bill date is stored as dd/MM/yyyy only when it
                                // parses; otherwise ShipBDt is left unset rather than failing the
                                // row.
                                if (HandlerCommon.TryParseDateTime(BlanktoNull(dr["colShipBilDt"].ToString()), out TmpDt1))
                                    eItem.ExpDtls.ShipBDt = TmpDt1.ToString("dd/MM/yyyy");
                            }
                        }
                        else
                        {
                            // When the service flag is Yes/Y, ExpDtls is always created, even if
                            // every export cell is blank.
                            eItem.ExpDtls = new EISchema.ExpDtls();
                            eItem.ExpDtls.Port = BlanktoNull(dr["colPort"].ToString());
                            eItem.ExpDtls.ShipBNo = BlanktoNull(dr["colShipBilNo"].ToString());
                            eItem.ExpDtls.ForCur = BlanktoNull(dr["colForCur"].ToString());
                            eItem.ExpDtls.CntCode = BlanktoNull(dr["colCntryCode"].ToString());
                            eItem.ExpDtls.RefClm = GetYesNo2(dr["colSupRefund"].ToString());
                            DateTime TmpDt1;
                            if (HandlerCommon.TryParseDateTime(BlanktoNull(dr["colShipBilDt"].ToString()), out TmpDt1))
                                eItem.ExpDtls.ShipBDt = TmpDt1.ToString("dd/MM/yyyy");
                        }

                        // Transport details are built when mode or distance is filled.
                        if (dr["colTMode"].ToString().Trim() != "" ||
                            dr["colTDistance"].ToString().Trim() != "")
                        {
                            eItem.EwbDtls = new EISchema.EwbDtls();
                            if (dr["colTDistance"].ToString() != "")
                                eItem.EwbDtls.Distance = Convert.ToInt32(dr["colTDistance"].ToString());
                            eItem.EwbDtls.TransId = BlanktoNull(dr["colTid"].ToString());
                            if (dr["colTMode"].ToString() != "")
                                eItem.EwbDtls.TransMode = Array.IndexOf(EICommon.transMode, dr["colTMode"].ToString().ToUpper()).ToString();
                            eItem.EwbDtls.TransName = BlanktoNull(dr["colTName"].ToString());
                            eItem.EwbDtls.VehNo = BlanktoNull(dr["colTVehNo"].ToString());
                            if (!string.IsNullOrEmpty(dr["colTVehTyp"].ToString()))
                                eItem.EwbDtls.VehType = dr["colTVehTyp"].ToString() == "ODC" ? "O" : dr["colTVehTyp"].ToString() == "Regular" ? "R" : "";
                            eItem.EwbDtls.TransDocNo = BlanktoNull(dr["colTDocNo"].ToString());
                            DateTime TmpDt1;
                            if (HandlerCommon.TryParseDateTime(BlanktoNull(dr["colTDocDt"].ToString()), out TmpDt1))
                                eItem.EwbDtls.TransDocDt = TmpDt1.ToString("dd/MM/yyyy");
                        }



                        // Each new document starts with an empty item list that every row of its
                        // group, the first included, appends to.
                        eItem.ItemList = new List<EISchema.ItemList>();
                    }

                    // Runs for every sheet row, so a document has exactly as many items as rows in
                    // its group.
                    var wlist = new EISchema.ItemList();
                    wlist.SlNo = dr["colProdSlno"].ToString();
                    // GetYesNo2 turns only Yes/Y into "Y" and everything else, blank included,
                    // into "N".
                    wlist.IsServc = GetYesNo2(dr["colProdservice"].ToString());
                    wlist.PrdDesc = dr["colProddesc"].ToString();
                    wlist.HsnCd = dr["colHsn"].ToString();
                    wlist.Qty = BlanktoDouble(dr["colQuantity"].ToString());
                    // The unit text is trimmed and mapped through the unit master before storing.
                    wlist.Unit = Repository.repMaster.Unit.GetValue(dr["colUnit"].ToString().Trim());
                    wlist.UnitPrice = BlanktoDouble(dr["colUnitPrice"].ToString());
                    wlist.TotAmt = BlanktoDouble(dr["colTotal"].ToString());
                    wlist.Discount = BlanktoDouble(dr["colDiscount"].ToString());
                    wlist.AssAmt = BlanktoDouble(dr["colAssValue"].ToString());
                    wlist.PreTaxVal = BlanktoDouble(dr["colPreTaxValue"].ToString());
                    wlist.GstRt = BlanktoDouble(dr["colGstrate"].ToString());
                    wlist.SgstAmt = BlanktoDouble(dr["colSgst"].ToString());
                    wlist.IgstAmt = BlanktoDouble(dr["colIgst"].ToString());
                    wlist.CgstAmt = BlanktoDouble(dr["colCgst"].ToString());
                    wlist.CesRt = BlanktoDouble(dr["colCessrate"].ToString());
                    wlist.CesAmt = BlanktoDouble(dr["colCessadval"].ToString());
                    wlist.CesNonAdvlAmt = BlanktoDouble(dr["colCessnonad"].ToString());
                    wlist.StateCesRt = BlanktoDouble(dr["colStCessrate"].ToString());
                    wlist.StateCesAmt = BlanktoDouble(dr["colStCessadval"].ToString());
                    wlist.StateCesNonAdvlAmt = BlanktoDouble(dr["colStCessnonad"].ToString());
                    wlist.OthChrg = BlanktoDouble(dr["colOthChrgs"].ToString());
                    wlist.TotItemVal = BlanktoDouble(dr["colTolitemval"].ToString());
                    eItem.ItemList.Add(wlist);
                }
                // Adds the final group, which no later key change would flush.
                if (eItem != null) doc.Add(eItem);
                // The bool result is ignored; on validation failure InsertImport has already set
                // Resp, and on success Resp is left as it was.
                InsertImport(doc, "E");
            }
            else
            {
                // Reached when the sheet has three rows or fewer.
                HandlerCommon.Resp.msg = "No Record For Import";
                HandlerCommon.Resp.status = enstatus.Alert;
            }
        }

        /// <summary>
        /// Validates each document with EInvoice_Validator and turns each valid one into a bill row
        /// plus one billitem row per item. The batch is all-or-nothing: any failure returns false
        /// with the messages in Resp.data, and nothing is bulk-inserted, though rows for valid
        /// documents stay in bill and billitem. An empty list returns false without touching Resp.
        /// </summary>
        private bool InsertImport(List<EIDtls> Lobj, string inv_src)
        {
            if (Lobj.Count > 0)
            {
                List<string> msgs = new List<string>();
                // Numbers only accepted documents, starting at 1 on each call: valid, invalid,
                // valid gives invid 1 and 2; this number is the link between a bill row and its
                // item rows.
                int invid = 0;
                foreach (var itm in Lobj)
                {
                    List<string> msglist = EInvoice_Validator(itm);

                    if (msglist.Count > 0)
                    {
                        // The document number heads its own block of messages so the caller can
                        // tell which document each error belongs to.
                        msgs.Add("For Document No. " + itm.DocDtls.No); msgs.AddRange(msglist);
                    }
                    else
                    {
                        invid++;

                        billrow = bill.NewRow();

                        billrow["Codeno"] = HandlerCommon.codeno;
                        // Records the source: "E" from the workbook and "G" from the portal path.
                        billrow["inv_src"] = inv_src;


                        DateTime dt1;
                        // The parse result is not checked, so period, idt and Dt all come from
                        // whatever dt1 holds after the call.
                        HandlerCommon.TryParseDateTime(itm.DocDtls.Dt, out dt1);
                        // The period is the month number without padding, e.g. a March date gives
                        // "3".
                        billrow["period"] = dt1.Month.ToString();
                        billrow["invid"] = invid.ToString();
                        // Workbook documents carry no IRN and get ""; portal documents keep
                        // theirs.
                        billrow["Irn"] = string.IsNullOrEmpty(itm.Irn) ? "" : itm.Irn.ToString();
                        billrow["TaxSch"] = itm.TranDtls.TaxSch;
                        billrow["rchrg"] = itm.TranDtls.RegRev;
                        billrow["SupTyp"] = itm.TranDtls.SupTyp;
                        billrow["Typ"] = itm.DocDtls.Typ;
                        billrow["idt"] = dt1;
                        // idt keeps the DateTime while Dt keeps the dd/MM/yyyy text of the same
                        // date.
                        billrow["Dt"] = dt1.ToString("dd/MM/yyyy");
                        billrow["NO"] = itm.DocDtls.No;
                        // Optional sections are null-checked; when a section is absent its columns
                        // keep their column defaults.
                        if (itm.DispDtls != null)
                        {
                            billrow["EWTradeName"] = itm.DispDtls.Nm;
                            billrow["EWAddress1"] = itm.DispDtls.Addr1;
                            billrow["EWAddress2"] = itm.DispDtls.Addr2;
                            billrow["EWstate"] = itm.DispDtls.Stcd;
                            billrow["EWplace"] = itm.DispDtls.Loc;
                            billrow["EWPincode"] = itm.DispDtls.Pin;
                        }


                        if (itm.BuyerDtls != null)
                        {
                            billrow["ctin"] = itm.BuyerDtls.Gstin;

                            billrow["cname"] = itm.BuyerDtls.TrdNm;

                            billrow["LegalName"] = itm.BuyerDtls.LglNm;

                            billrow["Addr1"] = itm.BuyerDtls.Addr1;

                            billrow["Addr2"] = itm.BuyerDtls.Addr2;

                            billrow["state_cd"] = itm.BuyerDtls.Stcd;
                            // The state name is looked up from the buyer's state code rather than
                            // read from input.
                            billrow["State_Name"] = StateMaster.GetText("GC", itm.BuyerDtls.Stcd);

                            billrow["ccity"] = itm.BuyerDtls.Loc;

                            billrow["cpincode"] = itm.BuyerDtls.Pin;

                            billrow["cmobile"] = itm.BuyerDtls.Ph;

                            billrow["cmail"] = itm.BuyerDtls.Em;

                            // Place of supply comes from the buyer section, so a document without
                            // BuyerDtls has no pos.
                            billrow["pos"] = itm.BuyerDtls.Pos;

                        }

                        if (itm.ShipDtls != null)
                        {
                            billrow["pos_gstin"] = itm.ShipDtls.Gstin;

                            billrow["pos_name"] = itm.ShipDtls.TrdNm;

                            billrow["PAddr1"] = itm.ShipDtls.Addr1;
                            billrow["PAddr2"] = itm.ShipDtls.Addr2;

                            billrow["pos_city"] = itm.ShipDtls.Loc;

                            billrow["pos_pincode"] = itm.ShipDtls.Pin;

                            billrow["pos_state_cd"] = itm.ShipDtls.Stcd;


                        }


                        if (itm.ValDtls != null)
                        {
                            // Amounts arrive as double and are stored as decimal;
                            // Convert.ToDecimal throws OverflowException for NaN, infinity or
                            // values beyond decimal range.
                            billrow["val"] = Convert.ToDecimal(itm.ValDtls.TotInvVal);
                            billrow["txval"] = Convert.ToDecimal(itm.ValDtls.AssVal);
                            billrow["iamt"] = Convert.ToDecimal(itm.ValDtls.IgstVal);

                            billrow["camt"] = Convert.ToDecimal(itm.ValDtls.CgstVal);

                            billrow["samt"] = Convert.ToDecimal(itm.ValDtls.SgstVal);

                            billrow["csamt"] = Convert.ToDecimal(itm.ValDtls.CesVal);

                            billrow["OthChrg"] = Convert.ToDecimal(itm.ValDtls.OthChrg);

                            billrow["discount"] = Convert.ToDecimal(itm.ValDtls.Discount);
                        }

                        if (itm.ExpDtls != null)
                        {
                            billrow["Port"] = itm.ExpDtls.Port;

                            billrow["ShipBNo"] = itm.ExpDtls.ShipBNo;
                            billrow["CountryCode"] = itm.ExpDtls.CntCode;
                            billrow["isRefundClm"] = itm.ExpDtls.RefClm;
                            billrow["crncyCode"] = itm.ExpDtls.ForCur;
                            DateTime TmpDt1;
                            // The dd/MM/yyyy text built earlier is parsed back to a DateTime; when
                            // it does not parse, ShipBDt keeps its default.
                            if (HandlerCommon.TryParseDateTime(itm.ExpDtls.ShipBDt, out TmpDt1))
                                billrow["ShipBDt"] = TmpDt1;
                        }

                        // Transport values are copied as built, so TransMode may be "-1" and
                        // VehType may be "".
                        if (itm.EwbDtls != null)
                        {
                            billrow["TransId"] = itm.EwbDtls.TransId;
                            billrow["TransName"] = itm.EwbDtls.TransName;
                            billrow["TransMode"] = itm.EwbDtls.TransMode;
                            billrow["Distance"] = itm.EwbDtls.Distance;
                            billrow["VehNo"] = itm.EwbDtls.VehNo;
                            billrow["VehType"] = itm.EwbDtls.VehType;
                            billrow["TransDocNo"] = itm.EwbDtls.TransDocNo;
                            billrow["TransDocDt"] = itm.EwbDtls.TransDocDt;
                        }

                        // Each item row repeats the document's period, Typ and invid so the item
                        // can be joined back to its bill row.
                        foreach (EISchema.ItemList wlist in itm.ItemList)
                        {
                            billitemrow = billitem.NewRow();

                            billitemrow["Codeno"] = HandlerCommon.codeno;
                            billitemrow["period"] = dt1.Month.ToString();
                            billitemrow["Typ"] = itm.DocDtls.Typ;
                            billitemrow["invId"] = invid.ToString();
                            billitemrow["IsServc"] = wlist.IsServc;
                            billitemrow["DESC"] = wlist.PrdDesc;
                            billitemrow["hsn_sc"] = wlist.HsnCd;
                            billitemrow["Qty"] = Convert.ToDecimal(wlist.Qty);
                            billitemrow["Unit"] = wlist.Unit;
                            billitemrow["UnitPrice"] = Convert.ToDecimal(wlist.UnitPrice);
                            billitemrow["TotAmt"] = Convert.ToDecimal(wlist.TotAmt);
                            billitemrow["Discount"] = Convert.ToDecimal(wlist.Discount);
                            billitemrow["AssAmt"] = Convert.ToDecimal(wlist.AssAmt);
                            billitemrow["GstRt"] = Convert.ToDecimal(wlist.GstRt);
                            billitemrow["IgstAmt"] = Convert.ToDecimal(wlist.IgstAmt);
                            billitemrow["CgstAmt"] = Convert.ToDecimal(wlist.CgstAmt);
                            billitemrow["SgstAmt"] = Convert.ToDecimal(wlist.SgstAmt);
                            billitemrow["CesRt"] = Convert.ToDecimal(wlist.CesRt);
                            billitemrow["CesAmt"] = Convert.ToDecimal(wlist.CesAmt);
                            billitemrow["CesNonAdvlAmt"] = Convert.ToDecimal(wlist.CesNonAdvlAmt);
                            billitemrow["StateCesRt"] = Convert.ToDecimal(wlist.StateCesRt);
                            billitemrow["StateCesAmt"] = Convert.ToDecimal(wlist.StateCesAmt);
                            billitemrow["StateCesNonAdvlAmt"] = Convert.ToDecimal(wlist.StateCesNonAdvlAmt);
                            billitemrow["OthChrg"] = Convert.ToDecimal(wlist.OthChrg);
                            billitemrow["TotItemVal"] = Convert.ToDecimal(wlist.TotItemVal);

                            billitem.Rows.Add(billitemrow);
                        }

                        // The bill row is added after its items; both tables only grow here until
                        // the batch is written.
                        bill.Rows.Add(billrow);
                    }
                }
                // One failed document blocks the insert of all documents in the batch.
                if (msgs.Count > 0)
                {
                    HandlerCommon.Resp.data = HandlerCommon.SerializeObject(msgs, NullValueHandling.Include);
                    HandlerCommon.Resp.status = enstatus.Error;
                    return false;
                }
                else
                {
                    // Reached only when every document passed validation.
                    tempdbBulkInsert(bill, billitem);
                    return true;
                }
            }
            // Empty input: false, with no response change.
            return false;
        }

        /// <summary>
        /// Reads an uploaded CSV of advance receipts and maps known headers to internal names, with
        /// every other name the code reads added as an empty column. It makes one bill of Typ "ADR"
        /// per voucher number and one item per line, and bulk-inserts in chunks. It then overwrites
        /// each ADR bill's tax totals in tempdb with sums over its items. If no line was rejected,
        /// the stored procedure runs with the given period.
        /// </summary>
        public void ClearTaxGstr1advrecCSV(int Period)
        {
            string fileName = "";
            DataTable tb = new DataTable();

            // Despite the name, fileName holds the whole file text.
            fileName = new StreamReader(HttpContext.Current.Request.Files[0].InputStream).ReadToEnd();
            // If any line ends with a quote followed by '\n', only those line ends split records,
            // so a bare newline inside a quoted field stays in its record; otherwise every '\n'
            // splits records. A '~' in the data also splits.
            if (fileName.Contains("\"\n"))
            {
                fileName = fileName.Replace("\"\n", "\"~");
            }
            else
            {
                fileName = fileName.Replace("\n", "~");
            }

            // Blank records are dropped; record 0 is the header. An empty upload leaves lines
            // empty, and lines[0] throws.
            var lines = fileName.Split(new[] { '~' }, StringSplitOptions.RemoveEmptyEntries);
            var tot = lines.Length;
            var header = lines[0].Split(new[] { ',' });
            if (header.Length == 0)
            {
                HandlerCommon.Resp.msg = "No Record For Import";
                HandlerCommon.Resp.status = enstatus.Alert;
                return;
            }

            // Every internal name read later; any the header did not supply are added as empty
            // columns so row lookups by name never throw.
            string origstr = "colBTradname~colBLegalname~colBaddr1~colBaddr2~colBState~colBLoc~colBPin~colBPhno~colBEmail";
            origstr += "~colbgstin~colDocno~colDocdate~colPos~colTotTaxval";
            origstr += "~colTsgstval~colTcgstval~colTigstval~colTcessval~colTinvoiceval~colRevCharge~colEcomGstin";
            origstr += "~colTCGSTRate~colTSGSTRate~colTIGSTRate";
            origstr += "~colDName~colDaddr1~colDaddr1~colDState~colDLoc~colDPin";
            origstr += "~colSgstin~colSTradname~colSaddr1~colSaddr2~colSLoc~colSPin~colSState";
            origstr += "~colPort~colShipBilNo~colCntryCode~colSupRefund~colForCur~colShipBilDt";
            origstr += "~colProdservice~colProddesc~colHsn~colQuantity~colUnit~colUnitPrice~colTotal~colDiscount~colAssValue~colGstrate~colIgst~colCgst";
            origstr += "~colSgst~colCessrate~colCessadval~colCessnonad~colStCessrate~colStCessadval~colStCessnonad~colOthChrgs~colTolitemval~colSupType";




            // Keys are lowercase header texts, with and without the trailing " *", so both header
            // variants map to the same column name.
            Dictionary<string, string> colnamelst = new Dictionary<string, string>();
            colnamelst.Add("customer billing name", "colbgLegalName");
            colnamelst.Add("customer billing gstin", "colbgstin");
            colnamelst.Add("advance receipt voucher number *", "colDocno");
            colnamelst.Add("advance receipt voucher number", "colDocno");
            colnamelst.Add("advance receipt voucher date *", "colDocdate");
            colnamelst.Add("advance receipt voucher date", "colDocdate");
            colnamelst.Add("is the item a good (g) or service (s)", "colProdservice");
            colnamelst.Add("item unit of measurement", "colunit");
            colnamelst.Add("item description", "colProddesc");
            colnamelst.Add("item quantity", "colQuantity");
            colnamelst.Add("quantity", "colQuantity");
            colnamelst.Add("hsn or sac code", "colHsn");
            colnamelst.Add("hsn/sac", "colHsn");
            colnamelst.Add("state place of supply *", "colPos");
            colnamelst.Add("state place of supply", "colPos");
            colnamelst.Add("item taxable value *", "colTotTaxval");
            colnamelst.Add("item taxable value", "colTotTaxval");
            colnamelst.Add("invoice type", "colSupType");
            colnamelst.Add("is reverse charge applicable?", "colRevCharge");
            colnamelst.Add("is this a nil rated/exempt/nongst item?", "ItemType");
            colnamelst.Add("cgst rate", "colTCGSTRate");
            colnamelst.Add("sgst rate", "colTSGSTRate");
            colnamelst.Add("igst rate", "colTIGSTRate");
            colnamelst.Add("cgst amount", "colTsgstval");
            colnamelst.Add("sgst amount", "colTcgstval");
            colnamelst.Add("igst amount", "colTigstval");
            colnamelst.Add("cess amount", "colTcessval");
            colnamelst.Add("type of export", "BillDes");
            colnamelst.Add("shipping port code - export", "colport");
            colnamelst.Add("shipping bill number - export", "colShipBilNo");
            colnamelst.Add("shipping bill date - export", "colShipBilDt");
            colnamelst.Add("total transaction value", "colTinvoiceval");
            colnamelst.Add("GSTINecom", "colEcomGstin");



            // Setup columns
            for (int i = 0; i < header.Length; i++)
            {
                // Quotes are stripped, then the text is lowercased and trimmed before lookup, e.g.
                // "Advance Receipt Voucher Number *" gives "advance receipt voucher number *" and
                // thus colDocno.
                string key = header[i].Replace("\"", "").ToLower().Trim();
                if (colnamelst.ContainsKey(key) && colnamelst[key] != null)
                {
                    string colName = colnamelst[key];

                    // One column per header, in file order, so column i lines up with field i of
                    // each data line. A second header mapping to a name already taken becomes
                    // "temp" plus its index, and an unknown header becomes "newtemp" plus its
                    // index.
                    if (!tb.Columns.Contains(colName))
                        tb.Columns.Add(colName);
                    else
                        tb.Columns.Add("temp" + i);

                }
                else
                    tb.Columns.Add("newtemp" + i);
            }

            string[] coldat = origstr.Split(new[] { '~' });
            foreach (string dc in coldat)
            {
                // DataColumnCollection.Contains ignores case, so a header mapped to colunit or
                // colport already covers colUnit or colPort here.
                if (!tb.Columns.Contains(dc))
                    tb.Columns.AddRange(new[] { new DataColumn(dc) });
            }

            // The integer RowIndex column comes last and records each row's line position in the
            // file.
            tb.Columns.Add(new DataColumn("RowIndex", typeof(int)));

            // Setup data
            for (var k = 1; k < tot; k++)
            {
                // Same field split as in CSVtoJson: quote-comma pairs first, and plain commas only
                // when no such pair exists on the line.
                var curline1 = lines[k].Replace("\",", "~");
                if (!curline1.Contains("~"))
                    curline1 = lines[k].Replace("\",", "~").Replace(",\"", "~").Replace(",", "~");
                var curline = curline1.Split(new[] { '~' });
                // Lines whose first field is empty are skipped entirely.
                if (curline[0] == "") continue;
                DataRow dataRow = tb.NewRow();
                dataRow["RowIndex"] = k;
                // The copy stops at whichever comes first, the line's field count or the bound on
                // columns.
                for (var i = 0; i < dataRow.Table.Columns.Count - 10; i++)
                {
                    if (i >= curline.Length) break;
                    // Header column
                    if (dataRow.Table.Columns[i].ColumnName == "colDocno")
                    {
                        // Apostrophes and quotes are removed from the voucher number so it can sit
                        // inside the quoted filter strings used later.
                        dataRow[i] = curline[i].Replace("'", "").Replace("\"", "");
                    }
                    else if (dataRow.Table.Columns[i].ColumnName == "colPos")
                    {
                        dataRow[i] = StateMaster.GetValue("GC", curline[i].ToString().Replace("\"", ""));
                    }
                    else if (dataRow.Table.Columns[i].ColumnName == "colTCGSTRate" ||
                             dataRow.Table.Columns[i].ColumnName == "colTSGSTRate" ||
                             dataRow.Table.Columns[i].ColumnName == "colTIGSTRate" ||
                             dataRow.Table.Columns[i].ColumnName == "colTsgstval" ||
                             dataRow.Table.Columns[i].ColumnName == "colTcgstval" ||
                             dataRow.Table.Columns[i].ColumnName == "colTigstval" ||
                             dataRow.Table.Columns[i].ColumnName == "colTcessval" ||
                             dataRow.Table.Columns[i].ColumnName == "colTinvoiceval" ||
                             dataRow.Table.Columns[i].ColumnName == "colTotTaxval")
                    {
                        if (curline[i].ToString().Replace("\"", "") == "")
                            dataRow[i] = 0;
                        else
                            dataRow[i] = curline[i].Replace("\"", "");
                    }
                    // This if/else runs for every column after the chain above. No column here is
                    // named InvNo, so the else branch stores the quote-stripped field text. The
                    // voucher-number and place-of-supply cleanup after the loop is what gives
                    // those two columns their final form.
                    if (dataRow.Table.Columns[i].ColumnName == "InvNo")
                    {
                        dataRow[i] = curline[i].Replace("'", "").Replace("\"", "");
                    }
                    else
                    {
                        dataRow[i] = curline[i].Replace("\"", "");
                    }
                }
                decimal Tsgstval = 0, Tcgstval = 0, Tigstval = 0, Tcessval = 0, Totval = 0, invalue = 0;
                decimal TIGSTRate = 0, TCGSTRate = 0, TSGSTRate = 0, totGstRate = 0;
                decimal.TryParse(dataRow["colTotTaxval"].ToString().Replace("\"", ""), out Totval);
                decimal.TryParse(dataRow["colTcgstval"].ToString().Replace("\"", ""), out Tcgstval);
                decimal.TryParse(dataRow["colTsgstval"].ToString().Replace("\"", ""), out Tsgstval);
                decimal.TryParse(dataRow["colTigstval"].ToString().Replace("\"", ""), out Tigstval);
                decimal.TryParse(dataRow["colTcessval"].ToString().Replace("\"", ""), out Tcessval);
                invalue = Totval + Tcgstval + Tsgstval + Tigstval + Tcessval;

                decimal.TryParse(dataRow["colTIGSTRate"].ToString().Replace("\"", ""), out TIGSTRate);
                decimal.TryParse(dataRow["colTCGSTRate"].ToString().Replace("\"", ""), out TCGSTRate);
                decimal.TryParse(dataRow["colTSGSTRate"].ToString().Replace("\"", ""), out TSGSTRate);
                // The three rates are summed, with unparseable text counted as 0, e.g. CGST 9,
                // SGST 9 and IGST 0 give "18".
                totGstRate = TIGSTRate + TCGSTRate + TSGSTRate;
                dataRow["colGstrate"] = totGstRate.ToString();

                // Repeats the apostrophe and quote removal on the stored value, e.g. '00123
                // becomes 00123.
                dataRow["colDocno"] = dataRow["colDocno"].ToString().Replace("'", "").Replace("\"", "");

                if (dataRow.Table.Columns.Contains("colPos"))
                {
                    // Turns the state name into its code through the state master; later code
                    // reads colPos as a code.
                    dataRow["colPos"] =
                        StateMaster.GetValue("GC", dataRow["colPos"].ToString().Replace("\"", ""));
                }
                tb.Rows.Add(dataRow);
            }

            // When no data line survived, nothing is written and Resp is left as it was.
            if (tb.Rows.Count > 0)
            {
                string invno = "";
                string invdt = "";
                DateTime idt = default(DateTime);
                List<string> msgs = new List<string>();
                int invid = 0;
                int Csize = 0;
                string ermsg = "";
                // Lines are grouped by voucher number across the whole file. A line whose number
                // already has a bill row only adds an item, using the invid and date currently
                // held in invid and idt.
                foreach (DataRow dr in tb.Rows)
                {
                    invno = BlanktoNull(dr["colDocno"].ToString());
                    invdt = BlanktoNull(dr["colDocdate"].ToString());
                    DataView dv = bill.DefaultView;
                    // The filter only sees bills still in the table, so after a chunk flush a
                    // voucher number seen earlier starts a new bill.
                    dv.RowFilter = "No='" + invno + "'";
                    if (dv.Count == 0)
                    {
                        // Csize counts bills created since the last flush; the flush happens
                        // before the 5002nd bill, so chunks hold 5001 bills.
                        if (Csize > 5000)
                        {
                            tempdbBulkInsert(bill, billitem);
                            bill.Clear();
                            billitem.Clear();
                            Csize = 0;
                        }
                        invno = BlanktoNull(dr["colDocno"].ToString());
                        invdt = BlanktoNull(dr["colDocdate"].ToString());
                        if (!string.IsNullOrEmpty(invdt))
                        {
                            // Convert.ToDateTime uses the current culture, and an unparseable date
                            // throws, ending the import; a parsed date is rewritten as day,
                            // abbreviated month name and year.
                            DateTime dt = Convert.ToDateTime(invdt);
                            invdt = dt.ToString("dd-MMM-yyyy");
                        }
                        ermsg = "";
                        // The GSTIN is checked only when one is given; it must match regBuyerGstin
                        // and must differ from the client's own GSTIN, and each problem adds an
                        // HTML line break and a message.
                        if (!string.IsNullOrEmpty(dr["colBgstin"].ToString()))
                            ermsg += String.IsNullOrEmpty(dr["colBgstin"].ToString()) ? "<br/>GSTIN of Supplier is Missing/pattern Invalid...!!!" :
                                regBuyerGstin.IsMatch(dr["colBgstin"].ToString()) ? dr["colBgstin"].ToString() == _gstin ? "<br/>Supplier GSTIN cannot be same as Tax Collector GSTIN !!!" : "" : "<br/>GSTIN of Supplier  is Missing/pattern Invalid...!!!";
                        if (bill.Select("NO='" + invno + "'").Length > 0)
                            ermsg = ermsg + "<br/> Duplicate Invoice No (" + invno + ")   .";

                        if (ermsg != "")
                        {
                            // A rejected voucher is reported and the continue skips its item row.
                            msgs.Add("For Document No. " + invno); msgs.Add(ermsg);

                            continue;
                        }
                        else
                        {
                            // invid counts accepted vouchers over the whole file and is not reset
                            // by flushes, so ids stay unique within one upload; Csize is the
                            // per-chunk count.
                            invid++;
                            Csize++;
                            billrow = bill.NewRow();

                            billrow["Codeno"] = HandlerCommon.codeno;
                            billrow["inv_src"] = "E";


                            // idt also dates the item rows added below for this voucher and for
                            // later lines that join it.
                            HandlerCommon.TryParseDateTime(invdt, out idt);
                            billrow["period"] = idt.Month.ToString();
                            billrow["invid"] = invid.ToString();
                            billrow["TaxSch"] = "GST";
                            billrow["rchrg"] = BlanktoNull(dr["colRevCharge"].ToString());
                            billrow["SupTyp"] = BlanktoNull(dr["colSupType"].ToString());
                            // A fixed Typ, which the SQL update below filters on.
                            billrow["Typ"] = "ADR";
                            billrow["idt"] = idt;
                            billrow["Dt"] = idt.ToString("dd/MM/yyyy");
                            billrow["NO"] = invno;
                            billrow["EWTradeName"] = BlanktoNull(dr["colDName"].ToString());
                            billrow["EWAddress1"] = BlanktoNull(dr["colDaddr1"].ToString());
                            billrow["EWAddress2"] = BlanktoNull(dr["colDaddr1"].ToString());
                            billrow["EWstate"] = StateMaster.GetValue("GC", dr["colDState"].ToString());
                            billrow["EWplace"] = BlanktoNull(dr["colDLoc"].ToString());
                            // A blank PIN becomes 0, and non-numeric text throws FormatException.
                            billrow["EWPincode"] = BlanktoNull(dr["colDPin"].ToString()) == null ? 0 : Convert.ToInt32(dr["colDPin"].ToString());


                            billrow["ctin"] = BlanktoNull(dr["colBgstin"].ToString());

                            billrow["cname"] = BlanktoNull(dr["colbgLegalName"].ToString());

                            billrow["LegalName"] = BlanktoNull(dr["colbgLegalName"].ToString());

                            billrow["Addr1"] = BlanktoNull(dr["colBaddr1"].ToString());

                            billrow["Addr2"] = BlanktoNull(dr["colBaddr2"].ToString());

                            // colPos already holds a state code, so it fills both the state code
                            // and place of supply, and the name is looked up from it.
                            billrow["state_cd"] = dr["colPos"].ToString();

                            billrow["State_Name"] = StateMaster.GetText("GC", dr["colPos"].ToString());

                            billrow["ccity"] = BlanktoNull(dr["colBLoc"].ToString());

                            billrow["cpincode"] = BlanktoNull(dr["colBPin"].ToString()) == null ? 0 : Convert.ToInt32(dr["colBPin"].ToString());

                            billrow["cmobile"] = BlanktoNull(dr["colBPhno"].ToString());

                            billrow["cmail"] = BlanktoNull(dr["colBEmail"].ToString());

                            billrow["pos"] = dr["colPos"].ToString();


                            // Only the invoice value is taken from the file; the other header
                            // totals are filled by the SQL update after the insert.
                            billrow["Val"] = BlanktoDouble(dr["colTinvoiceval"].ToString());

                            billrow["pos_gstin"] = BlanktoNull(dr["colSgstin"].ToString());

                            billrow["pos_name"] = BlanktoNull(dr["colSTradname"].ToString());

                            billrow["PAddr1"] = BlanktoNull(dr["colSaddr1"].ToString());
                            billrow["PAddr2"] = BlanktoNull(dr["colSaddr2"].ToString());

                            billrow["pos_city"] = BlanktoNull(dr["colSLoc"].ToString());

                            billrow["pos_pincode"] = BlanktoNull(dr["colSPin"].ToString()) == null ? 0 : Convert.ToInt32(dr["colSPin"].ToString());

                            billrow["pos_state_cd"] = StateMaster.GetValue("GC", dr["colSState"].ToString());

                            // Export columns are set only when port, shipping bill number or
                            // shipping bill date is present.
                            if ((dr["colPort"].ToString().Trim() != "") ||
                               (dr["colShipBilNo"].ToString().Trim() != "") |
                               (dr["colShipBilDt"].ToString().Trim() != ""))
                            {
                                billrow["Port"] = BlanktoNull(dr["colPort"].ToString());
                                billrow["ShipBNo"] = BlanktoNull(dr["colShipBilNo"].ToString());
                                billrow["CountryCode"] = BlanktoNull(dr["colCntryCode"].ToString());
                                billrow["isRefundClm"] = GetYesNo2(dr["colSupRefund"].ToString());
                                billrow["crncyCode"] = BlanktoNull(dr["colForCur"].ToString());
                                DateTime TmpDt1;
                                if (HandlerCommon.TryParseDateTime(BlanktoNull(dr["colShipBilDt"].ToString()), out TmpDt1))
                                    billrow["ShipBDt"] = TmpDt1;
                            }

                            bill.Rows.Add(billrow);
                        }
                    }

                    // Runs for every accepted line, whether it created the bill or joined an
                    // existing one.
                    billitemrow = billitem.NewRow();

                    billitemrow["Codeno"] = HandlerCommon.codeno;
                    billitemrow["period"] = idt.Month.ToString();
                    billitemrow["Typ"] = "ADR";
                    billitemrow["invId"] = invid.ToString();
                    billitemrow["IsServc"] = GetYesNo2(dr["colProdservice"].ToString());
                    billitemrow["DESC"] = dr["colProddesc"].ToString();
                    billitemrow["hsn_sc"] = dr["colHsn"].ToString();
                    billitemrow["Qty"] = BlanktoDouble(dr["colQuantity"].ToString());
                    billitemrow["Unit"] = Repository.repMaster.Unit.GetValue(dr["colUnit"].ToString().Trim());
                    billitemrow["UnitPrice"] = BlanktoDouble(dr["colUnitPrice"].ToString());
                    billitemrow["TotAmt"] = BlanktoDouble(dr["colTotal"].ToString());
                    billitemrow["Discount"] = BlanktoDouble(dr["colDiscount"].ToString());
                    billitemrow["AssAmt"] = BlanktoDouble(dr["colAssValue"].ToString());
                    // Uses the summed rate computed during parsing.
                    billitemrow["GstRt"] = BlanktoDouble(dr["colGstrate"].ToString());
                    // Item tax amounts come from the line's amount columns, and these values feed
                    // the SQL sums below.
                    billitemrow["IgstAmt"] = BlanktoDouble(dr["colTigstval"].ToString());
                    billitemrow["CgstAmt"] = BlanktoDouble(dr["colTcgstval"].ToString());
                    billitemrow["SgstAmt"] = BlanktoDouble(dr["colTsgstval"].ToString());
                    billitemrow["CesRt"] = BlanktoDouble(dr["colCessrate"].ToString());
                    billitemrow["CesAmt"] = BlanktoDouble(dr["colTcessval"].ToString());
                    billitemrow["CesNonAdvlAmt"] = BlanktoDouble(dr["colCessnonad"].ToString());
                    billitemrow["StateCesRt"] = BlanktoDouble(dr["colStCessrate"].ToString());
                    billitemrow["StateCesAmt"] = BlanktoDouble(dr["colStCessadval"].ToString());
                    billitemrow["StateCesNonAdvlAmt"] = BlanktoDouble(dr["colStCessnonad"].ToString());
                    billitemrow["OthChrg"] = BlanktoDouble(dr["colOthChrgs"].ToString());
                    billitemrow["TotItemVal"] = BlanktoDouble(dr["colTolitemval"].ToString());

                    // Replaces the value from colAssValue, so the stored AssAmt is the line's
                    // taxable value, which the update sums into txval.
                    billitemrow["AssAmt"] = BlanktoDouble(dr["colTotTaxval"].ToString());

                    billitem.Rows.Add(billitemrow);
                }
                // Writes the last partial chunk, including everything when no flush happened.
                tempdbBulkInsert(bill, billitem);

                string qry = "";
                // For this client's ADR bills in tempdb, txval, iamt, camt, samt and csamt become
                // sums over their ADR items; e.g. items with AssAmt 100 and 50 give txval 150. The
                // match is on codeno and invid, so ADR rows already in the table from earlier runs
                // are updated too.
                qry = "UPDATE inv SET inv.txval = itm.txval, ";
                qry += "inv.iamt = itm.iamt, inv.camt = itm.camt, inv.samt = itm.samt, inv.csamt = itm.csamt ";
                qry += "FROM ";
                qry += "( ";
                qry += "SELECT i.codeno, i.invid,typ, sum(AssAmt) as txval,sum(IgstAmt) as iamt,sum(CgstAmt) as camt,sum(SgstAmt) as samt,sum(CesAmt) as csamt ";
                qry += "FROM tempdb.dbo.trans_EI_bill_item i WHERE i.codeno = '" + HandlerCommon.codeno + "' AND i.invId IN( ";
                qry += "SELECT invid FROM tempdb.dbo.trans_EI_bill ";
                qry += "WHERE codeno = '" + HandlerCommon.codeno + "' AND typ = 'ADR' ";
                qry += ") ";
                qry += "AND i.typ = 'ADR' GROUP BY i.codeno, i.invid, i.typ ";
                qry += ") itm ";
                qry += "JOIN tempdb.dbo.trans_EI_bill inv ON itm.codeno = inv.codeno AND itm.invId = inv.invid ";
                qry += "WHERE inv.codeno = '" + HandlerCommon.codeno + "' AND inv.typ = 'ADR' ";
                // Runs on OfficeDB after the bulk insert, because it reads the rows just written.
                new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0).ExecNonQryText(qry);

                {
                    // Rows are already in tempdb at this point; rejected lines only set an Error
                    // status with their messages and skip the stored procedure.
                    if (msgs.Count > 0)
                    {
                        HandlerCommon.Resp.data = HandlerCommon.SerializeObject(msgs, NullValueHandling.Include);
                        HandlerCommon.Resp.status = enstatus.Error;
                    }
                    else
                    {
                        string cstr = "";
                        // A period above zero switches the connection from CIconn to conn.
                        cstr = CtrlComman.CIconn;
                        if (Period > 0)
                        {
                            cstr = CtrlComman.conn;
                        }
                        using (SqlConnection conn = new SqlConnection(cstr))
                        {
                            conn.Open();
                            // Calls the stored procedure with fixed query, invoice and supply type
                            // values, plus the client code and period.
                            SqlCommand cmd = new SqlCommand("usp_clrtax_Import_advrec", conn) { CommandType = CommandType.StoredProcedure };
                            cmd.Parameters.AddWithValue("@QryTyp", "importadvrec");
                            cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                            cmd.Parameters.AddWithValue("@Period", Period);
                            cmd.Parameters.AddWithValue("@inv_type", "AT");
                            cmd.Parameters.AddWithValue("@supp_type", "OUT");
                            // The using block disposes the connection even if the call throws.
                            SqlManager.ExecuteNonQuery(cmd);
                            conn.Close();
                        }

                        HandlerCommon.Resp.msg = "Import Success";
                        HandlerCommon.Resp.status = enstatus.Success;
                    }
                }
            }
        }

        /// <summary>
        /// Same parsing, grouping, validation, flushing and total-rebuilding as the advance-receipt
        /// reader, with invoice-number and invoice-date headers and bills of Typ "INV". It differs
        /// in taking no period, running no stored procedure, and reporting Success as soon as no
        /// line was rejected.
        /// </summary>
        public void ClearTaxGstr1SaleCSV()
        {
            string fileName = "";
            DataTable tb = new DataTable();

            // fileName holds the full file text; record splitting follows the same quote-newline
            // rule as the advance-receipt reader.
            fileName = new StreamReader(HttpContext.Current.Request.Files[0].InputStream).ReadToEnd();
            if (fileName.Contains("\"\n"))
            {
                fileName = fileName.Replace("\"\n", "\"~");
            }
            else
            {
                fileName = fileName.Replace("\n", "~");
            }

            // An empty upload leaves lines empty, and lines[0] throws.
            var lines = fileName.Split(new[] { '~' }, StringSplitOptions.RemoveEmptyEntries);
            var tot = lines.Length;
            var header = lines[0].Split(new[] { ',' });
            if (header.Length == 0)
            {
                HandlerCommon.Resp.msg = "No Record For Import";
                HandlerCommon.Resp.status = enstatus.Alert;
                return;
            }

            // Same list of internal names as in the advance-receipt reader; missing ones become
            // empty columns so lookups by name never throw.
            string origstr = "colBTradname~colBLegalname~colBaddr1~colBaddr2~colBState~colBLoc~colBPin~colBPhno~colBEmail";
            origstr += "~colbgstin~colDocno~colDocdate~colPos~colTotTaxval";
            origstr += "~colTsgstval~colTcgstval~colTigstval~colTcessval~colTinvoiceval~colRevCharge~colEcomGstin";
            origstr += "~colTCGSTRate~colTSGSTRate~colTIGSTRate";
            origstr += "~colDName~colDaddr1~colDaddr1~colDState~colDLoc~colDPin";
            origstr += "~colSgstin~colSTradname~colSaddr1~colSaddr2~colSLoc~colSPin~colSState";
            origstr += "~colPort~colShipBilNo~colCntryCode~colSupRefund~colForCur~colShipBilDt";
            origstr += "~colProdservice~colProddesc~colHsn~colQuantity~colUnit~colUnitPrice~colTotal~colDiscount~colAssValue~colGstrate~colIgst~colCgst";
            origstr += "~colSgst~colCessrate~colCessadval~colCessnonad~colStCessrate~colStCessadval~colStCessnonad~colOthChrgs~colTolitemval~colSupType";




            // Differs from the advance-receipt map only in the document number and date headers.
            Dictionary<string, string> colnamelst = new Dictionary<string, string>();
            colnamelst.Add("customer billing name", "colbgLegalName");
            colnamelst.Add("customer billing gstin", "colbgstin");
            colnamelst.Add("invoice number *", "colDocno");
            colnamelst.Add("invoice number", "colDocno");
            colnamelst.Add("invoice date *", "colDocdate");
            colnamelst.Add("invoice date", "colDocdate");
            colnamelst.Add("is the item a good (g) or service (s)", "colProdservice");
            colnamelst.Add("item unit of measurement", "colunit");
            colnamelst.Add("item description", "colProddesc");
            colnamelst.Add("item quantity", "colQuantity");
            colnamelst.Add("quantity", "colQuantity");
            colnamelst.Add("hsn or sac code", "colHsn");
            colnamelst.Add("hsn/sac", "colHsn");
            colnamelst.Add("state place of supply *", "colPos");
            colnamelst.Add("state place of supply", "colPos");
            colnamelst.Add("item taxable value *", "colTotTaxval");
            colnamelst.Add("item taxable value", "colTotTaxval");
            colnamelst.Add("invoice type", "colSupType");
            colnamelst.Add("is reverse charge applicable?", "colRevCharge");
            colnamelst.Add("is this a nil rated/exempt/nongst item?", "ItemType");
            colnamelst.Add("cgst rate", "colTCGSTRate");
            colnamelst.Add("sgst rate", "colTSGSTRate");
            colnamelst.Add("igst rate", "colTIGSTRate");
            colnamelst.Add("cgst amount", "colTsgstval");
            colnamelst.Add("sgst amount", "colTcgstval");
            colnamelst.Add("igst amount", "colTigstval");
            colnamelst.Add("cess amount", "colTcessval");
            colnamelst.Add("type of export", "BillDes");
            colnamelst.Add("shipping port code - export", "colport");
            colnamelst.Add("shipping bill number - export", "colShipBilNo");
            colnamelst.Add("shipping bill date - export", "colShipBilDt");
            colnamelst.Add("total transaction value", "colTinvoiceval");
            colnamelst.Add("GSTINecom", "colEcomGstin");



            // Setup columns
            for (int i = 0; i < header.Length; i++)
            {
                // Quotes are stripped, then the text is lowercased and trimmed, e.g. "Invoice
                // Number *" gives "invoice number *" and thus colDocno.
                string key = header[i].Replace("\"", "").ToLower().Trim();
                if (colnamelst.ContainsKey(key) && colnamelst[key] != null)
                {
                    string colName = colnamelst[key];

                    // The first header taking a name wins; later ones get "temp" plus index, and
                    // unknown ones get "newtemp" plus index, which keeps columns in file order.
                    if (!tb.Columns.Contains(colName))
                        tb.Columns.Add(colName);
                    else
                        tb.Columns.Add("temp" + i);

                }
                else
                    tb.Columns.Add("newtemp" + i);
            }

            string[] coldat = origstr.Split(new[] { '~' });
            foreach (string dc in coldat)
            {
                // The case-insensitive Contains lets a header-mapped name in another case count as
                // present.
                if (!tb.Columns.Contains(dc))
                    tb.Columns.AddRange(new[] { new DataColumn(dc) });
            }

            tb.Columns.Add(new DataColumn("RowIndex", typeof(int)));

            // Setup data
            for (var k = 1; k < tot; k++)
            {
                // Quote-comma pairs split fields, and plain commas are used only when the line has
                // none.
                var curline1 = lines[k].Replace("\",", "~");
                if (!curline1.Contains("~"))
                    curline1 = lines[k].Replace("\",", "~").Replace(",\"", "~").Replace(",", "~");
                var curline = curline1.Split(new[] { '~' });
                // Lines with an empty first field are skipped.
                if (curline[0] == "") continue;
                DataRow dataRow = tb.NewRow();
                dataRow["RowIndex"] = k;
                // The copy stops at the line's field count or the column bound, whichever comes
                // first.
                for (var i = 0; i < dataRow.Table.Columns.Count - 10; i++)
                {
                    if (i >= curline.Length) break;
                    // Header column
                    if (dataRow.Table.Columns[i].ColumnName == "colDocno")
                    {
                        dataRow[i] = curline[i].Replace("'", "").Replace("\"", "");
                    }
                    else if (dataRow.Table.Columns[i].ColumnName == "colPos")
                    {
                        dataRow[i] = StateMaster.GetValue("GC", curline[i].ToString().Replace("\"", ""));
                    }
                    else if (dataRow.Table.Columns[i].ColumnName == "colTCGSTRate" ||
                             dataRow.Table.Columns[i].ColumnName == "colTSGSTRate" ||
                             dataRow.Table.Columns[i].ColumnName == "colTIGSTRate" ||
                             dataRow.Table.Columns[i].ColumnName == "colTsgstval" ||
                             dataRow.Table.Columns[i].ColumnName == "colTcgstval" ||
                             dataRow.Table.Columns[i].ColumnName == "colTigstval" ||
                             dataRow.Table.Columns[i].ColumnName == "colTcessval" ||
                             dataRow.Table.Columns[i].ColumnName == "colTinvoiceval" ||
                             dataRow.Table.Columns[i].ColumnName == "colTotTaxval")
                    {
                        if (curline[i].ToString().Replace("\"", "") == "")
                            dataRow[i] = 0;
                        else
                            dataRow[i] = curline[i].Replace("\"", "");
                    }
                    // This if/else runs for every column after the chain above and stores the
                    // quote-stripped text; the cleanup after the loop sets the final voucher
                    // number and place of supply.
                    if (dataRow.Table.Columns[i].ColumnName == "InvNo")
                    {
                        dataRow[i] = curline[i].Replace("'", "").Replace("\"", "");
                    }
                    else
                    {
                        dataRow[i] = curline[i].Replace("\"", "");
                    }
                }
                decimal Tsgstval = 0, Tcgstval = 0, Tigstval = 0, Tcessval = 0, Totval = 0, invalue = 0;
                decimal TIGSTRate = 0, TCGSTRate = 0, TSGSTRate = 0, totGstRate = 0;
                decimal.TryParse(dataRow["colTotTaxval"].ToString().Replace("\"", ""), out Totval);
                decimal.TryParse(dataRow["colTcgstval"].ToString().Replace("\"", ""), out Tcgstval);
                decimal.TryParse(dataRow["colTsgstval"].ToString().Replace("\"", ""), out Tsgstval);
                decimal.TryParse(dataRow["colTigstval"].ToString().Replace("\"", ""), out Tigstval);
                decimal.TryParse(dataRow["colTcessval"].ToString().Replace("\"", ""), out Tcessval);
                invalue = Totval + Tcgstval + Tsgstval + Tigstval + Tcessval;

                decimal.TryParse(dataRow["colTIGSTRate"].ToString().Replace("\"", ""), out TIGSTRate);
                decimal.TryParse(dataRow["colTCGSTRate"].ToString().Replace("\"", ""), out TCGSTRate);
                decimal.TryParse(dataRow["colTSGSTRate"].ToString().Replace("\"", ""), out TSGSTRate);
                // Rates are summed with unparseable parts counted as 0, e.g. IGST 18 alone gives
                // "18".
                totGstRate = TIGSTRate + TCGSTRate + TSGSTRate;
                dataRow["colGstrate"] = totGstRate.ToString();

                // Apostrophes and quotes are removed so the number can sit inside the quoted
                // filter strings.
                dataRow["colDocno"] = dataRow["colDocno"].ToString().Replace("'", "").Replace("\"", "");

                if (dataRow.Table.Columns.Contains("colPos"))
                {
                    // Converts the place-of-supply name to its state code.
                    dataRow["colPos"] =
                        StateMaster.GetValue("GC", dataRow["colPos"].ToString().Replace("\"", ""));
                }

                tb.Rows.Add(dataRow);
            }

            // When no line survived, nothing is written and Resp is untouched.
            if (tb.Rows.Count > 0)
            {
                string invno = "";
                string invdt = "";
                DateTime idt = default(DateTime);
                List<string> msgs = new List<string>();
                int invid = 0;

                foreach (DataRow dr in tb.Rows)
                {
                    invno = BlanktoNull(dr["colDocno"].ToString());
                    invdt = BlanktoNull(dr["colDocdate"].ToString());
                    DataView dv = bill.DefaultView;
                    // Grouping is by invoice number across the file, limited to bills not yet
                    // flushed.
                    dv.RowFilter = "No='" + invno + "'";
                    if (dv.Count == 0)
                    {
                        // Flushes on the table's own row count, so each chunk holds 5001 bills;
                        // invid keeps counting across flushes.
                        if (bill.Rows.Count > 5000)
                        {
                            tempdbBulkInsert(bill, billitem);
                            bill.Clear();
                            billitem.Clear();
                        }
                        invno = BlanktoNull(dr["colDocno"].ToString());
                        invdt = BlanktoNull(dr["colDocdate"].ToString());
                        if (!string.IsNullOrEmpty(invdt))
                        {
                            // Culture-dependent parse, and a bad date throws and ends the import.
                            DateTime dt = Convert.ToDateTime(invdt);
                            invdt = dt.ToString("dd-MMM-yyyy");
                        }
                        string ermsg = "";
                        // A given GSTIN must match the fifteen-character pattern and must not
                        // equal the client's own GSTIN.
                        if (!string.IsNullOrEmpty(dr["colBgstin"].ToString()))
                            ermsg += String.IsNullOrEmpty(dr["colBgstin"].ToString()) ? "<br/>GSTIN of Supplier is Missing/pattern Invalid...!!!" :
                                regBuyerGstin.IsMatch(dr["colBgstin"].ToString()) ? dr["colBgstin"].ToString() == _gstin ? "<br/>Supplier GSTIN cannot be same as Tax Collector GSTIN !!!" : "" : "<br/>GSTIN of Supplier  is Missing/pattern Invalid...!!!";
                        if (bill.Select("NO='" + invno + "'").Length > 0)
                            ermsg = ermsg + "<br/> Duplicate Invoice No (" + invno + ")   .";

                        if (ermsg != "")
                        {
                            // A rejected invoice gets a header line plus its messages, and no item
                            // row.
                            msgs.Add("For Document No. " + invno); msgs.Add(ermsg);

                            continue;
                        }
                        else
                        {
                            invid++;
                            billrow = bill.NewRow();

                            billrow["Codeno"] = HandlerCommon.codeno;
                            billrow["inv_src"] = "E";


                            // The parse result is not checked; idt also dates this invoice's item
                            // rows.
                            HandlerCommon.TryParseDateTime(invdt, out idt);
                            billrow["period"] = idt.Month.ToString();
                            billrow["invid"] = invid.ToString();
                            billrow["TaxSch"] = "GST";
                            billrow["rchrg"] = BlanktoNull(dr["colRevCharge"].ToString());
                            billrow["SupTyp"] = BlanktoNull(dr["colSupType"].ToString());
                            // A fixed Typ that the total-rebuilding update filters on.
                            billrow["Typ"] = "INV";
                            billrow["idt"] = idt;
                            billrow["Dt"] = idt.ToString("dd/MM/yyyy");
                            billrow["NO"] = invno;
                            billrow["EWTradeName"] = BlanktoNull(dr["colDName"].ToString());
                            billrow["EWAddress1"] = BlanktoNull(dr["colDaddr1"].ToString());
                            billrow["EWAddress2"] = BlanktoNull(dr["colDaddr1"].ToString());
                            billrow["EWstate"] = StateMaster.GetValue("GC", dr["colDState"].ToString());
                            billrow["EWplace"] = BlanktoNull(dr["colDLoc"].ToString());
                            // Blank PINs become 0, and non-numeric ones throw.
                            billrow["EWPincode"] = BlanktoNull(dr["colDPin"].ToString()) == null ? 0 : Convert.ToInt32(dr["colDPin"].ToString());


                            billrow["ctin"] = BlanktoNull(dr["colBgstin"].ToString());

                            billrow["cname"] = BlanktoNull(dr["colbgLegalName"].ToString());

                            billrow["LegalName"] = BlanktoNull(dr["colbgLegalName"].ToString());

                            billrow["Addr1"] = BlanktoNull(dr["colBaddr1"].ToString());

                            billrow["Addr2"] = BlanktoNull(dr["colBaddr2"].ToString());

                            // colPos holds a code by now; the state name is derived from it.
                            billrow["state_cd"] = dr["colPos"].ToString();

                            billrow["State_Name"] = StateMaster.GetText("GC", dr["colPos"].ToString());

                            billrow["ccity"] = BlanktoNull(dr["colBLoc"].ToString());

                            billrow["cpincode"] = BlanktoNull(dr["colBPin"].ToString()) == null ? 0 : Convert.ToInt32(dr["colBPin"].ToString());

                            billrow["cmobile"] = BlanktoNull(dr["colBPhno"].ToString());

                            billrow["cmail"] = BlanktoNull(dr["colBEmail"].ToString());

                            billrow["pos"] = dr["colPos"].ToString();


                            // Other header totals are filled later from item sums.
                            billrow["Val"] = BlanktoDouble(dr["colTinvoiceval"].ToString());

                            billrow["pos_gstin"] = BlanktoNull(dr["colSgstin"].ToString());

                            billrow["pos_name"] = BlanktoNull(dr["colSTradname"].ToString());

                            billrow["PAddr1"] = BlanktoNull(dr["colSaddr1"].ToString());
                            billrow["PAddr2"] = BlanktoNull(dr["colSaddr2"].ToString());

                            billrow["pos_city"] = BlanktoNull(dr["colSLoc"].ToString());

                            billrow["pos_pincode"] = BlanktoNull(dr["colSPin"].ToString()) == null ? 0 : Convert.ToInt32(dr["colSPin"].ToString());

                            billrow["pos_state_cd"] = StateMaster.GetValue("GC", dr["colSState"].ToString());

                            // Export columns are set only when a port or shipping bill value is
                            // present.
                            if ((dr["colPort"].ToString().Trim() != "") ||
                               (dr["colShipBilNo"].ToString().Trim() != "") |
                               (dr["colShipBilDt"].ToString().Trim() != ""))
                            {
                                billrow["Port"] = BlanktoNull(dr["colPort"].ToString());
                                billrow["ShipBNo"] = BlanktoNull(dr["colShipBilNo"].ToString());
                                billrow["CountryCode"] = BlanktoNull(dr["colCntryCode"].ToString());
                                billrow["isRefundClm"] = GetYesNo2(dr["colSupRefund"].ToString());
                                billrow["crncyCode"] = BlanktoNull(dr["colForCur"].ToString());
                                DateTime TmpDt1;
                                if (HandlerCommon.TryParseDateTime(BlanktoNull(dr["colShipBilDt"].ToString()), out TmpDt1))
                                    billrow["ShipBDt"] = TmpDt1;
                            }

                            bill.Rows.Add(billrow);
                        }
                    }

                    // One item row per accepted line, linked by the current invid.
                    billitemrow = billitem.NewRow();

                    billitemrow["Codeno"] = HandlerCommon.codeno;
                    billitemrow["period"] = idt.Month.ToString();
                    billitemrow["Typ"] = "INV";
                    billitemrow["invId"] = invid.ToString();
                    billitemrow["IsServc"] = GetYesNo2(dr["colProdservice"].ToString());
                    billitemrow["DESC"] = dr["colProddesc"].ToString();
                    billitemrow["hsn_sc"] = dr["colHsn"].ToString();
                    billitemrow["Qty"] = BlanktoDouble(dr["colQuantity"].ToString());
                    billitemrow["Unit"] = Repository.repMaster.Unit.GetValue(dr["colUnit"].ToString().Trim());
                    billitemrow["UnitPrice"] = BlanktoDouble(dr["colUnitPrice"].ToString());
                    billitemrow["TotAmt"] = BlanktoDouble(dr["colTotal"].ToString());
                    billitemrow["Discount"] = BlanktoDouble(dr["colDiscount"].ToString());
                    billitemrow["AssAmt"] = BlanktoDouble(dr["colAssValue"].ToString());
                    // GstRt is the rate summed during parsing.
                    billitemrow["GstRt"] = BlanktoDouble(dr["colGstrate"].ToString());
                    // Tax amounts come from the line's amount columns and are summed into the bill
                    // by the update below.
                    billitemrow["IgstAmt"] = BlanktoDouble(dr["colTigstval"].ToString());
                    billitemrow["CgstAmt"] = BlanktoDouble(dr["colTcgstval"].ToString());
                    billitemrow["SgstAmt"] = BlanktoDouble(dr["colTsgstval"].ToString());
                    billitemrow["CesRt"] = BlanktoDouble(dr["colCessrate"].ToString());
                    billitemrow["CesAmt"] = BlanktoDouble(dr["colTcessval"].ToString());
                    billitemrow["CesNonAdvlAmt"] = BlanktoDouble(dr["colCessnonad"].ToString());
                    billitemrow["StateCesRt"] = BlanktoDouble(dr["colStCessrate"].ToString());
                    billitemrow["StateCesAmt"] = BlanktoDouble(dr["colStCessadval"].ToString());
                    billitemrow["StateCesNonAdvlAmt"] = BlanktoDouble(dr["colStCessnonad"].ToString());
                    billitemrow["OthChrg"] = BlanktoDouble(dr["colOthChrgs"].ToString());
                    billitemrow["TotItemVal"] = BlanktoDouble(dr["colTolitemval"].ToString());

                    // Overrides the value from colAssValue with the line taxable value, which
                    // becomes txval after summing.
                    billitemrow["AssAmt"] = BlanktoDouble(dr["colTotTaxval"].ToString());

                    billitem.Rows.Add(billitemrow);
                }
                // Writes the remaining rows before the update reads them.
                tempdbBulkInsert(bill, billitem);

                string qry = "";
                // Recomputes txval, iamt, camt, samt and csamt of every INV bill for this client
                // in tempdb from the sums of its INV items, matched on codeno and invid.
                qry = "UPDATE inv SET inv.txval = itm.txval, ";
                qry += "inv.iamt = itm.iamt, inv.camt = itm.camt, inv.samt = itm.samt, inv.csamt = itm.csamt ";
                qry += "FROM ";
                qry += "( ";
                qry += "SELECT i.codeno, i.invid,typ, sum(AssAmt) as txval,sum(IgstAmt) as iamt,sum(CgstAmt) as camt,sum(SgstAmt) as samt,sum(CesAmt) as csamt ";
                qry += "FROM tempdb.dbo.trans_EI_bill_item i WHERE i.codeno = '" + HandlerCommon.codeno + "' AND i.invId IN( ";
                qry += "SELECT invid FROM tempdb.dbo.trans_EI_bill ";
                qry += "WHERE codeno = '" + HandlerCommon.codeno + "' AND typ = 'INV' ";
                qry += ") ";
                qry += "AND i.typ = 'INV' GROUP BY i.codeno, i.invid, i.typ ";
                qry += ") itm ";
                qry += "JOIN tempdb.dbo.trans_EI_bill inv ON itm.codeno = inv.codeno AND itm.invId = inv.invid ";
                qry += "WHERE inv.codeno = '" + HandlerCommon.codeno + "' AND inv.typ = 'INV' ";
                new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0).ExecNonQryText(qry);

                {
                    // Rows are already stored; rejections only change the reported status and
                    // message data.
                    if (msgs.Count > 0)
                    {
                        HandlerCommon.Resp.data = HandlerCommon.SerializeObject(msgs, NullValueHandling.Include);
                        HandlerCommon.Resp.status = enstatus.Error;
                    }
                    else
                    {
                        HandlerCommon.Resp.msg = "Import Success";
                        HandlerCommon.Resp.status = enstatus.Success;
                    }
                }
            }
        }

        /// <summary>
        /// Copies IRN, acknowledgement, signed data, e-way bill and status fields from each row of
        /// dt into the GetImportIrnStru schema and bulk-copies them into tempdb.dbo.trans_EI_Detail
        /// over conn. An empty table does nothing. The mapped columns Typ, CnlRsn, CnlRem and
        /// CancelDate are not filled here, so they carry the schema defaults, and SqlBulkCopy needs
        /// every mapped source column to exist in newTable.
        /// </summary>
        public void ImportSignInvoice(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                DataRow dr;
                DataTable newTable = GetImportIrnStru();
                foreach (DataRow rw in dt.Rows)
                {
                    dr = newTable.NewRow();
                    dr["codeno"] = HandlerCommon.codeno;
                    dr["supply_type"] = "out";
                    // ToString turns DBNull source cells into empty strings instead of nulls.
                    dr["Irn"] = rw["Irn"].ToString();
                    dr["AckNo"] = rw["AckNo"].ToString();
                    dr["AckDt"] = rw["AckDt"].ToString();
                    dr["SignedInvoice"] = rw["SignedInvoice"].ToString();
                    // DataRow lookup by name falls back to a case-insensitive match, so the
                    // SignedQrCOde spelling still finds a SignedQRCode column.
                    dr["SignedQRCode"] = rw["SignedQrCOde"].ToString();
                    dr["Status"] = rw["Status"].ToString();
                    dr["Ew_billno"] = rw["EwbNo"].ToString();
                    dr["Ew_billDate"] = rw["EwbDt"].ToString();
                    dr["Ew_validUpto"] = rw["EwbValidTill"].ToString();
                    dr["Remarks"] = rw["Remarks"].ToString();
                    newTable.Rows.Add(dr);
                }

                // The connection string overload lets SqlBulkCopy open and close its own
                // connection.
                using (var cpy = new SqlBulkCopy(CtrlComman.conn))
                {
                    cpy.ColumnMappings.Add("codeno", "codeno");
                    cpy.ColumnMappings.Add("supply_type", "supply_type");
                    cpy.ColumnMappings.Add("Typ", "Typ");
                    cpy.ColumnMappings.Add("Irn", "Irn");
                    cpy.ColumnMappings.Add("AckNo", "AckNo");
                    cpy.ColumnMappings.Add("AckDt", "AckDt");
                    cpy.ColumnMappings.Add("CnlRsn", "CnlRsn");
                    cpy.ColumnMappings.Add("CnlRem", "CnlRem");
                    cpy.ColumnMappings.Add("CancelDate", "CancelDate");
                    cpy.ColumnMappings.Add("SignedInvoice", "SignedInvoice");
                    cpy.ColumnMappings.Add("SignedQRCode", "SignedQRCode");
                    cpy.ColumnMappings.Add("Status", "Status");
                    cpy.ColumnMappings.Add("Ew_billno", "Ew_billno");
                    cpy.ColumnMappings.Add("Ew_billDate", "Ew_billDate");
                    cpy.ColumnMappings.Add("Ew_validUpto", "Ew_validUpto");
                    cpy.ColumnMappings.Add("Remarks", "Remarks");

                    cpy.DestinationTableName = "tempdb.dbo.trans_EI_Detail";

                    // The timeout is in seconds, allowing large batches up to 1000 seconds.
                    cpy.BulkCopyTimeout = 1000;
                    cpy.WriteToServer(newTable);
                    cpy.Close();
                }
            }
        }

        /// <summary>
        /// Decodes each stored mismatched signed invoice into an EIDtls and imports the batch with
        /// source "G". Only after InsertImport succeeds does it run the cleanup of other-year bills
        /// and update the mismatch state, so a failed validation leaves both untouched. No rows
        /// means nothing happens and Resp is unchanged.
        /// </summary>
        public void EinvoicePortal()
        {
            var table = GetPortalMismatch();
            var doc = new List<EIDtls>();
            foreach (DataRow dr in table.Rows)
            {
                // The decoded text must be a JSON object with a "data" property; without one,
                // Property returns null and the next line throws.
                var Xobj = JsonConvert.DeserializeObject<JObject>(ReadSignInvoice(dr["SignedInvoice"].ToString()));
                // The cast throws InvalidCastException if "data" is not an object.
                var Cobj1 = ((JObject)Xobj.Property("data").Value);
                // The payload is re-serialized and deserialized into the same EIDtls shape that
                // the workbook path builds.
                var Cobj = JsonConvert.DeserializeObject<EIDtls>(Cobj1.ToString());
                doc.Add(Cobj);
            }
            if (doc.Count > 0)
            {
                // Logs a marker and the full serialized batch before inserting, so the logged data
                // is what was offered for validation.
                Log(HandlerCommon.codeno, "Get Bills");
                Log(HandlerCommon.codeno, JsonConvert.SerializeObject(doc));
                // The follow-up steps run only when every document passed and the batch was
                // written.
                if (InsertImport(doc, "G")){

                    SetDeleteOtherYearBill();
                    SetPortalMismatch();
                }
            }
        }

        /// <summary>
        /// Yes/Y gives "Y" and No/N gives "N", in any letter case; blank gives null; other text is
        /// returned unchanged, e.g. "Maybe" stays "Maybe".
        /// </summary>
        private string GetYesNo(string val)
        {
            if (string.IsNullOrEmpty(val)) val = null;
            else if (val.ToUpper() == "YES" || val.ToUpper() == "Y")
                val = "Y";
            else if (val.ToUpper() == "NO" || val.ToUpper() == "N")
                val = "N";
            return val;
        }
        /// <summary>
        /// Only Yes/Y, in any letter case, gives "Y"; blank and every other value give "N", e.g.
        /// "X" gives "N".
        /// </summary>
        private string GetYesNo2(string val)
        {
            if (string.IsNullOrEmpty(val)) val = "N";
            else if (val.ToUpper() == "YES" || val.ToUpper() == "Y")
                val = "Y";
            else
                val = "N";
            return val;
        }
        /// <summary>
        /// Case-insensitive mapping from the document type words to INV, CRN, DBN and ADR; blank
        /// gives null, and unmatched text is returned unchanged, e.g. "Invoice" stays "Invoice".
        /// </summary>
        private string GetDOCtyp(string val)
        {
            if (string.IsNullOrEmpty(val)) val = null;
            else if (val.ToUpper() == "TAX INVOICE")
                val = "INV";
            else if (val.ToUpper() == "CREDIT NOTE")
                val = "CRN";
            else if (val.ToUpper() == "DEBIT NOTE")
                val = "DBN";
            else if (val.ToUpper() == "ADVREC")
                val = "ADR";
            return val;
        }
    }
}
