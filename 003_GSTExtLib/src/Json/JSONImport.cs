/*
 * Works for the single party code, year, period and branch given to the constructor.
 * CompareJsonData first runs usp_gst_updateInvoiceNature and then returns the DataSet from
 * usp_gst_Gstr1json, choosing a note or voucher mismatch query from Type. Gstr1JsonValidater
 * flattens the b2b section of a gstr1jsonc object into an invoice header table and an item table
 * linked by a running invid. inserterror appends to an error table it builds on first use and can
 * flag the offending source row.
 */
using GSTExtLib.Utility;
using System;
using System.Data;
using System.Linq;

namespace GSTExtLib.Json
{
    public class JsonImport : Util
    {
        private string _codeNo;
        private Int32 _year;
        private Int32 _period;
        private Int32 _branchId;
        private Int32 _branc;
        /// <summary>
        /// Starts with no columns; inserterror tests for that so it builds the XlError layout only
        /// once, on its first call.
        /// </summary>
        DataTable tblError = new DataTable();
        private string _gstin;

        public JsonImport(string CodeNo, Int32 Year, Int32 Period, Int32 BranchId)
        {
            _codeNo = CodeNo;
            _year = Year;
            _period = Period;
            _branchId = BranchId;
        }

        public void CompareJsonData(string SupplyType, string Type, string Source, out DataSet data)
        {
            // Assigned first because an out parameter must have a value before the method returns.
            data = null;

            GSTExtLib.Sql.SqlManager _sqlManager = new GSTExtLib.Sql.SqlManager(DB.ID, _year);

            string _qryType = "createVoucherMismatchRpt";
            // Matching ignores case but not spaces: "creditnote" becomes "Credit Note" and uses
            // the note mismatch query, while an input already reading "Credit Note" keeps the
            // voucher query; a null Type throws here.
            if (Type.ToLower() == "CreditNote".ToLower() || Type.ToLower() == "DebitNote".ToLower())
            {
                if (Type.ToLower() == "CreditNote".ToLower())
                {
                    Type = "Credit Note";
                }

                // After a credit rename Type no longer matches here, so at most one rename
                // happens.
                if (Type.ToLower() == "DebitNote".ToLower())
                {
                    Type = "Debit Note";
                }

                _qryType = "createNoteMismatchRpt";
            }

            // Both procedures use the same SqlManager, built from DB.ID and the year, and run in
            // this order; the renamed Type goes to both.
            _sqlManager.ExecuteNonQuery("usp_gst_updateInvoiceNature"
                , CommandType.StoredProcedure
                , "@action~@codeno~@period~@type~@year~@BranchId"
                , "22", _codeNo, _period, Type, _year, _branchId);

            data = _sqlManager.ExecuteDataSet("usp_gst_Gstr1json"
                , CommandType.StoredProcedure
                , "@Qrtyp~@codeno~@period~@finyear~@supplytype~@type~@src~@BranchId"
                , _qryType, _codeNo, _period, _year, SupplyType, Type, Source, _branchId);
        }

        /// <summary>
        /// Builds the b2b and b2bDet tables with columns added by name only, so all of them are
        /// strings and every value is written as text through ToString.
        /// </summary>
        private void Gstr1JsonValidater(gstr1jsonc jsonList, long invId)
        {
            DataTable dtInvoice = new DataTable("b2b");
            dtInvoice.Columns.Add("codeno");
            dtInvoice.Columns.Add("period");
            dtInvoice.Columns.Add("invid");
            dtInvoice.Columns.Add("ctin");
            dtInvoice.Columns.Add("cname");
            dtInvoice.Columns.Add("etin");
            dtInvoice.Columns.Add("inum");
            dtInvoice.Columns.Add("idt");
            dtInvoice.Columns.Add("val");
            dtInvoice.Columns.Add("pos");
            dtInvoice.Columns.Add("rchrg");
            dtInvoice.Columns.Add("state_cd");
            dtInvoice.Columns.Add("chksum");
            dtInvoice.Columns.Add("nature");
            dtInvoice.Columns.Add("type");
            dtInvoice.Columns.Add("supply_type");
            dtInvoice.Columns.Add("inv_src");
            dtInvoice.Columns.Add("trans");
            dtInvoice.Columns.Add("PreGST");
            dtInvoice.Columns.Add("sbnum");
            dtInvoice.Columns.Add("sbdt");
            dtInvoice.Columns.Add("ex_tp");
            dtInvoice.Columns.Add("PartyType");


            DataTable dtInvoiceDetail = new DataTable("b2bDet");
            dtInvoiceDetail.Columns.Add("codeno");
            dtInvoiceDetail.Columns.Add("period");
            dtInvoiceDetail.Columns.Add("invid");
            dtInvoiceDetail.Columns.Add("num");
            dtInvoiceDetail.Columns.Add("txval");
            dtInvoiceDetail.Columns.Add("irt");
            dtInvoiceDetail.Columns.Add("iamt");
            dtInvoiceDetail.Columns.Add("crt");
            dtInvoiceDetail.Columns.Add("camt");
            dtInvoiceDetail.Columns.Add("srt");
            dtInvoiceDetail.Columns.Add("samt");
            dtInvoiceDetail.Columns.Add("qty");
            dtInvoiceDetail.Columns.Add("csrt");
            dtInvoiceDetail.Columns.Add("csamt");
            dtInvoiceDetail.Columns.Add("type");
            dtInvoiceDetail.Columns.Add("inv_type");
            dtInvoiceDetail.Columns.Add("itemtype");
            dtInvoiceDetail.Columns.Add("supply_type");
            dtInvoiceDetail.Columns.Add("hsn_sc");

            DataRow dr, drInvoiceDetail;
            // Invoice ids continue from invId: with invId 100 and three invoices, the headers and
            // their items get 101, 102 and 103.
            long tmpInvno = invId;

            if (jsonList.b2b != null)
            {
                foreach (var gstr in jsonList.b2b)
                {
                    // Only b2b itself is null-checked; each entry's inv list and each invoice's
                    // itms list must be non-null for these loops.
                    foreach (var invList in gstr.inv)
                    {

                        // Entries with an empty ctin are skipped without using an id, so the
                        // running numbers stay consecutive.
                        if (!string.IsNullOrEmpty(gstr.ctin))
                        {
                            tmpInvno += 1;
                            dr = dtInvoice.NewRow();
                            dr["codeno"] = _codeNo;
                            dr["period"] = _period.ToString();
                            dr["invid"] = Convert.ToString(tmpInvno);
                            dr["ctin"] = gstr.ctin == null ? "" : gstr.ctin.ToString();
                            dr["etin"] = invList.etin == null ? "" : invList.etin.ToString();
                            dr["chksum"] = invList.chksum == null ? "" : invList.chksum.ToString();
                            // inum, idt, pos and rchrg are read without null checks and must be
                            // present; pos fills both pos and state_cd.
                            dr["inum"] = invList.inum.ToString();
                            dr["idt"] = invList.idt.ToString();
                            dr["val"] = invList.val.ToString();
                            dr["pos"] = invList.pos.ToString();
                            dr["rchrg"] = invList.rchrg.ToString();
                            dr["state_cd"] = invList.pos.ToString();
                            // inv_typ maps R to Regular, SEWP or SEWOP to SEZ, and DE to Deemed
                            // Export; any other value or null gives an empty string.
                            dr["PartyType"] = invList.inv_typ == null ? "" :
                                                             invList.inv_typ == "R" ? "Regular" :
                                                             invList.inv_typ == "SEWP" || invList.inv_typ == "SEWOP" ? "SEZ" :
                                                             invList.inv_typ == "DE" ? "Deemed Export" : "";

                            // Only SEWP and SEWOP get an ex_tp code, "01" and "02"; all other
                            // values, including R and DE, get empty text.
                            dr["ex_tp"] = invList.inv_typ == null ? "" :
                                                         invList.inv_typ == "SEWP" ? "01" :
                                                         invList.inv_typ == "SEWOP" ? "02" : "";
                            dr["nature"] = "b2b";
                            dr["type"] = "Sales";
                            dr["supply_type"] = "out";
                            dr["inv_src"] = "J";

                            dtInvoice.Rows.Add(dr);
                            foreach (var itemList in invList.itms)
                            {
                                drInvoiceDetail = dtInvoiceDetail.NewRow();
                                drInvoiceDetail["codeno"] = _codeNo;
                                drInvoiceDetail["period"] = _period.ToString();
                                drInvoiceDetail["invid"] = Convert.ToString(tmpInvno);
                                drInvoiceDetail["num"] = itemList.num.ToString();
                                drInvoiceDetail["txval"] = itemList.itm_det.txval.ToString();
                                // Each rate is kept only when its amount is nonzero: with rt 18,
                                // camt 9, samt 9 and iamt 0, irt is 0, crt and srt are each rt/2 =
                                // 9, and csrt would take the full rt.
                                drInvoiceDetail["irt"] = itemList.itm_det.iamt == 0 ? "0" : itemList.itm_det.rt.ToString();
                                drInvoiceDetail["iamt"] = itemList.itm_det.iamt.ToString();
                                drInvoiceDetail["crt"] = itemList.itm_det.camt == 0 ? "0" : (itemList.itm_det.rt / 2).ToString();
                                drInvoiceDetail["camt"] = itemList.itm_det.camt.ToString();
                                drInvoiceDetail["srt"] = itemList.itm_det.samt == 0 ? "0" : (itemList.itm_det.rt / 2).ToString();
                                drInvoiceDetail["samt"] = itemList.itm_det.samt.ToString();
                                // Quantity is fixed at 1 for every item row.
                                drInvoiceDetail["qty"] = "1";
                                drInvoiceDetail["csrt"] = itemList.itm_det.csamt == 0 ? "0" : itemList.itm_det.rt.ToString();
                                drInvoiceDetail["csamt"] = itemList.itm_det.csamt.ToString();
                                drInvoiceDetail["supply_type"] = "out";
                                drInvoiceDetail["type"] = "Sales";
                                drInvoiceDetail["inv_type"] = "B2";
                                drInvoiceDetail["itemtype"] = "Taxable";

                                dtInvoiceDetail.Rows.Add(drInvoiceDetail);
                            }
                        }
                    }
                }
            }
        }

        public void inserterror(string sheetname, string errorsesc, string errcol, long err_row, string invno, System.Data.DataRow rw)
        {
            // Checks the column count rather than null because the field starts as an empty table;
            // the first call replaces it with the four-column XlError table.
            if (tblError.Columns.Count == 0)
            {
                tblError = new DataTable();
                this.tblError.TableName = "XlError";
                tblError.Columns.Add(new DataColumn("Error_Sheet"));
                tblError.Columns.Add(new DataColumn("Error"));
                tblError.Columns.Add(new DataColumn("Error_Column"));
                tblError.Columns.Add(new DataColumn("Error_Row"));
            }
            DataRow dr = tblError.NewRow();
            dr["Error_Sheet"] = sheetname;
            dr["Error"] = errorsesc;
            dr["Error_Column"] = errcol;
            // A non-empty invoice number takes precedence over the numeric row: invno "INV1" with
            // err_row 5 records "INV1", while an empty invno records "5".
            if (invno != "")
            {
                dr["Error_Row"] = invno;
            }
            else
            {
                dr["Error_Row"] = err_row.ToString();
            }
            // Marking the source row is optional: only the columns its table actually has are set,
            // and Error is overwritten, so the row shows only the latest message while tblError
            // keeps every one.
            if (rw != null)
            {
                if (rw.Table.Columns.Contains("isNotValid"))
                {
                    rw["isNotValid"] = "1";
                }
                if (rw.Table.Columns.Contains("Error"))
                {
                    rw["Error"] = "Error: " + errorsesc;
                }
            }
            tblError.Rows.Add(dr);
        }

    }
}
