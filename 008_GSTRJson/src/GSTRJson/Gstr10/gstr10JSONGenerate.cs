/*
 * Turns a DataSet into one GSTR10Json object in three passes, after copying the "Gstr10_9",
 * "Gstr10_10" and "Gstr10_11" tables and reading the header fields. The first pass groups the
 * "Gstr10_9" rows by their distinct party and invoice columns and builds one Inv per group, with
 * an Itm for each matching row. The second pass groups the "Gstr10_10" rows by party columns only
 * and builds one Doc per group, with an Itm2 for each matching row. The third pass maps each
 * "Gstr10_11" row to one ItmsSum. Any list whose source table has no rows is set to null, not left
 * empty.
 */
using System;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using System.Web;
using System.Collections.Generic;
using System.Data.SqlClient;
using GSTRJson;

namespace GSTRJson.Gstr10 {
    public class gstr10JSONGenerate {
        public static GSTR10Json Generate(DataSet data) {
            // Copy gives independent tables, so the filtering and views below work on copies
            // rather than on the DataSet's own tables.
            DataTable docData = data.Tables["Gstr10_9"].Copy();
            DataTable b2bData = data.Tables["Gstr10_10"].Copy();
            DataTable summaryData = data.Tables["Gstr10_11"].Copy();

            GSTR10Json obj = new GSTR10Json();

            // The row count is checked on the "GSTR10" table, but both header values are read from
            // row 0 of the table at index 0.
            if (data.Tables["GSTR10"].Rows.Count > 0) {
                obj.gstin = data.Tables[0].Rows[0]["GSTN"].ToString();
                obj.cal_dt = data.Tables[0].Rows[0]["DT_RegCancle"].ToString();
            }

            // ToTable(true, ...) keeps one row per distinct combination of these five columns. For
            // example, three detail rows for the same party and invoice give one Inv holding three
            // items.
            DataTable b2bInvoicesNo = docData.DefaultView.ToTable(true, "GSTIN", "InvoiceNo", "InvoiceDate", "RegistrationNo", "TradeName");
            // Suppliers are grouped on party columns only, so one Doc can gather rows from many
            // documents.
            DataTable b2bSupplier = b2bData.DefaultView.ToTable(true, "GSTIN", "RegistrationNo", "TradeName");

            List<Inv> invList = new List<Inv>();

            for (int i = 0; i < b2bInvoicesNo.Rows.Count; i++) {
                Inv invObj = new Inv();

                // A value that is empty or only whitespace is stored as null; any other value is
                // stored untrimmed, with its spaces kept.
                if (b2bInvoicesNo.Rows[i]["GSTIN"].ToString().Trim() != "") {
                    invObj.ctin = b2bInvoicesNo.Rows[i]["GSTIN"].ToString();
                } else {
                    invObj.ctin = null;
                }

                if (b2bInvoicesNo.Rows[i]["RegistrationNo"].ToString().Trim() != "") {
                    invObj.cxvat = b2bInvoicesNo.Rows[i]["RegistrationNo"].ToString();
                } else {
                    invObj.cxvat = null;
                }

                if (b2bInvoicesNo.Rows[i]["TradeName"].ToString().Trim() != "") {
                    invObj.cname = b2bInvoicesNo.Rows[i]["TradeName"].ToString();
                } else {
                    invObj.cname = null;
                }

                // Invoice number and date are copied as text without the blank-to-null rule, so a
                // DBNull becomes an empty string.
                invObj.inum = b2bInvoicesNo.Rows[i]["InvoiceNo"].ToString();
                invObj.idt = b2bInvoicesNo.Rows[i]["InvoiceDate"].ToString();

                // The detail rows are found again by filtering on the same five key values. isnull
                // maps DBNull to '' so that it matches the empty string that ToString gave for the
                // key. Each single quote is doubled to escape it inside the filter literal, so
                // O'Neil becomes 'O''Neil'.
                DataRow[] dataDetail = docData.Select("isnull(GSTIN,'')='" + b2bInvoicesNo.Rows[i]["GSTIN"].ToString().Replace("'", "''") + "' and isnull(RegistrationNo,'')='" + b2bInvoicesNo.Rows[i]["RegistrationNo"].ToString().Replace("'", "''") + "' and isnull(TradeName,'')='" + b2bInvoicesNo.Rows[i]["TradeName"].ToString().Replace("'", "''") + "' and isnull(InvoiceNo,'')='" + b2bInvoicesNo.Rows[i]["InvoiceNo"].ToString().Replace("'", "''") + "' and isnull(InvoiceDate,'')='" + b2bInvoicesNo.Rows[i]["InvoiceDate"].ToString().Replace("'", "''") + "'");

                // Each key comes from docData itself, so a match is expected. If the filter finds
                // nothing, itms is set to null rather than to an empty list.
                if (dataDetail.Length > 0) {
                    List<Itm> itmList = new List<Itm>();

                    for (int j = 0; j < dataDetail.Length; j++) {
                        Itm itmObj = new Itm();

                        decimal val = 0;
                        // A DataRow indexer yields DBNull rather than null, and DBNull.ToString()
                        // is "". TryParse then fails and leaves 0. Parsing follows the current
                        // culture, so "12.50" gives 12.50 only where '.' is the decimal separator.
                        decimal.TryParse(dataDetail[j]["DrCrNoteValue"] != null ? dataDetail[j]["DrCrNoteValue"].ToString() : "", out val);
                        itmObj.val = val;

                        // Text columns go through without the blank-to-null rule, so a missing
                        // value becomes an empty string.
                        itmObj.goods_ty = dataDetail[j]["GoodsType"].ToString();
                        itmObj.uqc = dataDetail[j]["UQC"].ToString();
                        itmObj.desc = dataDetail[j]["Discription"].ToString();

                        decimal qty = 0;
                        decimal.TryParse(dataDetail[j]["Qty"] != null ? dataDetail[j]["Qty"].ToString() : "", out qty);
                        itmObj.qty = qty;

                        // Each tax amount uses the same fallback: any text that is not a number
                        // becomes 0.
                        decimal igst = 0;
                        decimal.TryParse(dataDetail[j]["iamt"] != null ? dataDetail[j]["iamt"].ToString() : "", out igst);
                        itmObj.igst = igst;

                        decimal cgst = 0;
                        decimal.TryParse(dataDetail[j]["camt"] != null ? dataDetail[j]["camt"].ToString() : "", out cgst);
                        itmObj.cgst = cgst;

                        decimal sgst = 0;
                        decimal.TryParse(dataDetail[j]["samt"] != null ? dataDetail[j]["samt"].ToString() : "", out sgst);
                        itmObj.sgst = sgst;

                        decimal csgst = 0;
                        decimal.TryParse(dataDetail[j]["csamt"] != null ? dataDetail[j]["csamt"].ToString() : "", out csgst);
                        itmObj.csgst = csgst;

                        itmList.Add(itmObj);
                    }

                    invObj.itms = itmList;
                } else {
                    List<Itm> itmList = null;
                    invObj.itms = itmList;
                }

                invList.Add(invObj);
            }

            // A null inv marks the case where docData had no rows. A non-empty table always yields
            // at least one Inv.
            if (b2bInvoicesNo.Rows.Count > 0) {
                obj.inv = invList;
            } else {
                obj.inv = null;
            }

            List<Doc> docList = new List<Doc>();

            // Same pattern as the invoice pass, but it reads b2bData and builds Itm2 items.
            for (int i = 0; i < b2bSupplier.Rows.Count; i++) {
                Doc docObj = new Doc();

                // Only the trimmed value is tested against "", as in the invoice pass.
                if (b2bSupplier.Rows[i]["GSTIN"].ToString().Trim() != "") {
                    docObj.ctin = b2bSupplier.Rows[i]["GSTIN"].ToString();
                } else {
                    docObj.ctin = null;
                }

                if (b2bSupplier.Rows[i]["RegistrationNo"].ToString().Trim() != "") {
                    docObj.cxvat = b2bSupplier.Rows[i]["RegistrationNo"].ToString();
                } else {
                    docObj.cxvat = null;
                }

                if (b2bSupplier.Rows[i]["TradeName"].ToString().Trim() != "") {
                    docObj.cname = b2bSupplier.Rows[i]["TradeName"].ToString();
                } else {
                    docObj.cname = null;
                }

                // The filter matches on the three party columns only, with the same isnull and
                // quote-doubling rules. Every row for a supplier lands in that supplier's single
                // Doc.
                DataRow[] dataDetail = b2bData.Select("isnull(GSTIN,'')='" + b2bSupplier.Rows[i]["GSTIN"].ToString().Replace("'", "''") + "' and isnull(RegistrationNo,'')='" + b2bSupplier.Rows[i]["RegistrationNo"].ToString().Replace("'", "''") + "' and isnull(TradeName,'')='" + b2bSupplier.Rows[i]["TradeName"].ToString().Replace("'", "''") + "'");
                // If no rows match, itms is set to null.
                if (dataDetail.Length > 0) {
                    List<Itm2> itmList = new List<Itm2>();

                    for (int j = 0; j < dataDetail.Length; j++) {
                        Itm2 itmObj = new Itm2();

                        decimal val = 0;
                        // Text that does not parse, including a DBNull that printed as "", leaves
                        // 0 as before.
                        decimal.TryParse(dataDetail[j]["DrCrNoteValue"] != null ? dataDetail[j]["DrCrNoteValue"].ToString() : "", out val);
                        itmObj.val = val;

                        itmObj.goods_ty = dataDetail[j]["GoodsType"].ToString();
                        itmObj.uqc = dataDetail[j]["UQC"].ToString();
                        itmObj.desc = dataDetail[j]["Discription"].ToString();

                        decimal qty = 0;
                        decimal.TryParse(dataDetail[j]["Qty"] != null ? dataDetail[j]["Qty"].ToString() : "", out qty);
                        itmObj.qty = qty;

                        decimal igst = 0;
                        decimal.TryParse(dataDetail[j]["iamt"] != null ? dataDetail[j]["iamt"].ToString() : "", out igst);
                        itmObj.igst = igst;

                        decimal cgst = 0;
                        decimal.TryParse(dataDetail[j]["camt"] != null ? dataDetail[j]["camt"].ToString() : "", out cgst);
                        itmObj.cgst = cgst;

                        decimal sgst = 0;
                        decimal.TryParse(dataDetail[j]["samt"] != null ? dataDetail[j]["samt"].ToString() : "", out sgst);
                        itmObj.sgst = sgst;

                        decimal csgst = 0;
                        decimal.TryParse(dataDetail[j]["csamt"] != null ? dataDetail[j]["csamt"].ToString() : "", out csgst);
                        itmObj.csgst = csgst;

                        itmList.Add(itmObj);
                    }

                    docObj.itms = itmList;
                } else {
                    List<Itm2> itmList = null;
                    docObj.itms = itmList;
                }

                docList.Add(docObj);
            }

            // A null doc marks an empty b2bData table.
            if (b2bSupplier.Rows.Count > 0) {
                obj.doc = docList;
            } else {
                obj.doc = null;
            }

            List<ItmsSum> ItmsSumList = new List<ItmsSum>();

            // Summary rows are mapped one to one, with no grouping or filtering, and keep the
            // table's row order.
            for (int i = 0; i < summaryData.Rows.Count; i++) {
                ItmsSum ItmsSumObj = new ItmsSum();

                int num = 0;
                // SrNo is parsed as an int, so text such as "3.0" or a blank cell fails to parse
                // and gives 0.
                int.TryParse(summaryData.Rows[i]["SrNo"] != null ? summaryData.Rows[i]["SrNo"].ToString() : "", out num);
                ItmsSumObj.num = num;

                ItmsSumObj.goods_ty = summaryData.Rows[i]["GoodsType"].ToString();
                ItmsSumObj.desc = summaryData.Rows[i]["Discription"].ToString();
                ItmsSumObj.uqc = summaryData.Rows[i]["UQC"].ToString();

                decimal qty = 0;
                // The quantity and the amounts below parse as decimals, and any failure gives 0.
                decimal.TryParse(summaryData.Rows[i]["Qty"] != null ? summaryData.Rows[i]["Qty"].ToString() : "", out qty);
                ItmsSumObj.qty = qty;

                decimal val = 0;
                decimal.TryParse(summaryData.Rows[i]["DrCrNoteValue"] != null ? summaryData.Rows[i]["DrCrNoteValue"].ToString() : "", out val);
                ItmsSumObj.val = val;

                decimal csgst = 0;
                decimal.TryParse(summaryData.Rows[i]["csamt"] != null ? summaryData.Rows[i]["csamt"].ToString() : "", out csgst);
                ItmsSumObj.csgst = csgst;

                decimal igst = 0;
                decimal.TryParse(summaryData.Rows[i]["iamt"] != null ? summaryData.Rows[i]["iamt"].ToString() : "", out igst);
                ItmsSumObj.igst = igst;

                decimal cgst = 0;
                decimal.TryParse(summaryData.Rows[i]["camt"] != null ? summaryData.Rows[i]["camt"].ToString() : "", out cgst);
                ItmsSumObj.cgst = cgst;

                decimal sgst = 0;
                decimal.TryParse(summaryData.Rows[i]["samt"] != null ? summaryData.Rows[i]["samt"].ToString() : "", out sgst);
                ItmsSumObj.sgst = sgst;

                ItmsSumList.Add(ItmsSumObj);
            }

            // A null itms_sum marks an empty summary table. Otherwise the list holds exactly one
            // entry per summary row.
            if (summaryData.Rows.Count > 0) {
                obj.itms_sum = ItmsSumList;
            } else {
                obj.itms_sum = null;
            }

            return obj;
        }
    }
}
