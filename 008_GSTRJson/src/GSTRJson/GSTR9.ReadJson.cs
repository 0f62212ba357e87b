/*
 * Turns annual-return JSON into rows in in-memory DataTables and writes them to SQL Server. The
 * ReadTable8 to ReadTable18 helpers each take one deserialized section and append one labelled row
 * per section head through AddRowInTable. Tables 17 and 18 also copy each item into a separate
 * items table and add a summed row. ReadJsonGSTR9_8A parses document-level detail into the items
 * table, deletes the matching stored rows, then bulk-inserts. ReadJsonGstr9AutoCal deserializes an
 * auto-calculated return, sends each present section to its ReadTable helper, runs a stored
 * procedure and bulk-copies the summary table. All of them read the class fields sCodeNo and
 * cSource, and ReadJsonGSTR9_8A also branches on exeType.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EvraNia.CommFunctions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GSTRJson
{
    public partial class GSTR9 : GSTR
    {
        /// <summary>
        /// Appends summary rows for table 8 under master id 8. The 8A row depends only on itc_2a
        /// being present, while 8B to 8J are added only for the "RECORDS" source. Row serials run
        /// 1, 2, 3, 5, 6, 7, 8, 10, so serials 4 and 9 (labels 8D and 8I) never come from here.
        /// obj1 itself is dereferenced without a check, so callers must pass a non-null Table8, as
        /// ReadJsonGstr9AutoCal does.
        /// </summary>
        private void ReadTable8(ref DataTable TblGstr9Json, Table8 obj1)
        {
            if (obj1.itc_2a != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 8, 1, null, "8A", obj1.itc_2a.txval, obj1.itc_2a.camt, obj1.itc_2a.samt, obj1.itc_2a.iamt, obj1.itc_2a.csamt, 0, 0, 0, 0, 0,"9");
            // C# string == is an exact, case-sensitive match, so "records" or any other source
            // produces at most the single 8A row.
            if (cSource == "RECORDS")
            {
                // From 8B onward the taxable-value position is passed as 0, and only the four tax
                // amounts come from the JSON.
                if (obj1.itc_tot != null)
                    AddRowInTable(ref TblGstr9Json, sCodeNo, 8, 2, null, "8B", 0, obj1.itc_tot.camt, obj1.itc_tot.samt, obj1.itc_tot.iamt, obj1.itc_tot.csamt, 0, 0, 0, 0, 0,"9");
                if (obj1.itc_inwd_supp != null)
                    AddRowInTable(ref TblGstr9Json, sCodeNo, 8, 3, null, "8C", 0, obj1.itc_inwd_supp.camt, obj1.itc_inwd_supp.samt, obj1.itc_inwd_supp.iamt, obj1.itc_inwd_supp.csamt, 0, 0, 0, 0, 0,"9");
                if (obj1.itc_nt_availd != null)
                    AddRowInTable(ref TblGstr9Json, sCodeNo, 8, 5, null, "8E", 0, obj1.itc_nt_availd.camt, obj1.itc_nt_availd.samt, obj1.itc_nt_availd.iamt, obj1.itc_nt_availd.csamt, 0, 0, 0, 0, 0,"9");
                if (obj1.itc_nt_eleg != null)
                    AddRowInTable(ref TblGstr9Json, sCodeNo, 8, 6, null, "8F", 0, obj1.itc_nt_eleg.camt, obj1.itc_nt_eleg.samt, obj1.itc_nt_eleg.iamt, obj1.itc_nt_eleg.csamt, 0, 0, 0, 0, 0,"9");
                if (obj1.iog_taxpaid != null)
                    AddRowInTable(ref TblGstr9Json, sCodeNo, 8, 7, null, "8G", 0, obj1.iog_taxpaid.camt, obj1.iog_taxpaid.samt, obj1.iog_taxpaid.iamt, obj1.iog_taxpaid.csamt, 0, 0, 0, 0, 0,"9");
                if (obj1.iog_itc_availd != null)
                    AddRowInTable(ref TblGstr9Json, sCodeNo, 8, 8, null, "8H", 0, obj1.iog_itc_availd.camt, obj1.iog_itc_availd.samt, obj1.iog_itc_availd.iamt, obj1.iog_itc_availd.csamt, 0, 0, 0, 0, 0,"9");
                if (obj1.iog_itc_ntavaild != null)
                    AddRowInTable(ref TblGstr9Json, sCodeNo, 8, 10, null, "8J", 0, obj1.iog_itc_ntavaild.camt, obj1.iog_itc_ntavaild.samt, obj1.iog_itc_ntavaild.iamt, obj1.iog_itc_ntavaild.csamt, 0, 0, 0, 0, 0,"9");
            }
        }
        /// <summary>
        /// Appends rows 9A to 9H with serials 1 to 8, one for each non-null head. The three
        /// tax_paid_itc amounts sit in the same positions that ReadTable8 uses for camt, samt and
        /// iamt. txpyble and txpaid_cash follow in the two positions after the cess slot. obj1 must
        /// be non-null.
        /// </summary>
        private void ReadTable9(ref DataTable TblGstr9Json, Table9 obj1)
        {
            if (obj1.iamt != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 9, 1, null, "9A", 0, obj1.iamt.tax_paid_itc_camt, obj1.iamt.tax_paid_itc_samt, obj1.iamt.tax_paid_itc_iamt, 0, obj1.iamt.txpyble, obj1.iamt.txpaid_cash, 0, 0, 0,"9");

            if (obj1.camt != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 9, 2, null, "9B", 0, obj1.camt.tax_paid_itc_camt, obj1.camt.tax_paid_itc_samt, obj1.camt.tax_paid_itc_iamt, 0, obj1.camt.txpyble, obj1.camt.txpaid_cash, 0, 0, 0,"9");
            if (obj1.samt != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 9, 3, null, "9C", 0, obj1.samt.tax_paid_itc_camt, obj1.samt.tax_paid_itc_samt, obj1.samt.tax_paid_itc_iamt, 0, obj1.samt.txpyble, obj1.samt.txpaid_cash, 0, 0, 0,"9");
            // 9D is the only row that fills the cess slot, using tax_paid_itc_csamt. Every other
            // head passes 0 there.
            if (obj1.csamt != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 9, 4, null, "9D", 0, obj1.csamt.tax_paid_itc_camt, obj1.csamt.tax_paid_itc_samt, obj1.csamt.tax_paid_itc_iamt, obj1.csamt.tax_paid_itc_csamt, obj1.csamt.txpyble, obj1.csamt.txpaid_cash, 0, 0, 0,"9");
            if (obj1.intr != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 9, 5, null, "9E", 0, obj1.intr.tax_paid_itc_camt, obj1.intr.tax_paid_itc_samt, obj1.intr.tax_paid_itc_iamt, 0, obj1.intr.txpyble, obj1.intr.txpaid_cash, 0, 0, 0,"9");
            // The fee, penalty and other heads leave all four tax positions at zero and carry only
            // the payable and cash-paid amounts.
            if (obj1.fee != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 9, 6, null, "9F", 0, 0, 0, 0, 0, obj1.fee.txpyble, obj1.fee.txpaid_cash, 0, 0, 0,"9");
            if (obj1.pen != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 9, 7, null, "9G", 0, 0, 0, 0, 0, obj1.pen.txpyble, obj1.pen.txpaid_cash, 0, 0, 0,"9");
            if (obj1.other != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 9, 8, null, "9H", 0, 0, 0, 0, 0, obj1.other.txpyble, obj1.other.txpaid_cash, 0, 0, 0,"9");
        }
        /// <summary>
        /// One Table10 object feeds four master ids, 10 to 13. Each row has serial 1 and a label
        /// equal to its master id, and each is written only when its own section is non-null.
        /// Unlike ReadTable14 to ReadTable16, obj1 itself is not null-checked, so the caller must
        /// supply one.
        /// </summary>
        private void ReadTable10_13(ref DataTable TblGstr9Json, Table10 obj1)
        {
            if (obj1.dbn_amd != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 10, 1, null, "10", obj1.dbn_amd.txval, obj1.dbn_amd.camt, obj1.dbn_amd.samt, obj1.dbn_amd.iamt, obj1.dbn_amd.csamt, 0, 0, 0, 0, 0,"9");
            if (obj1.cdn_amd != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 11, 1, null, "11", obj1.cdn_amd.txval, obj1.cdn_amd.camt, obj1.cdn_amd.samt, obj1.cdn_amd.iamt, obj1.cdn_amd.csamt, 0, 0, 0, 0, 0,"9");
            if (obj1.itc_rvsl != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 12, 1, null, "12", obj1.itc_rvsl.txval, obj1.itc_rvsl.camt, obj1.itc_rvsl.samt, obj1.itc_rvsl.iamt, obj1.itc_rvsl.csamt, 0, 0, 0, 0, 0,"9");
            if (obj1.itc_availd != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 13, 1, null, "13", obj1.itc_availd.txval, obj1.itc_availd.camt, obj1.itc_availd.samt, obj1.itc_availd.iamt, obj1.itc_availd.csamt, 0, 0, 0, 0, 0,"9");
        }
        /// <summary>
        /// Unlike the other helpers, both rows are written whenever obj1 exists. A missing head
        /// contributes 0 instead of suppressing the row. For example, if only camt is present with
        /// txpyble 100 and txpaid 80, row 14A gets 100 and row 14B gets 80 in the CGST position,
        /// with zeros elsewhere.
        /// </summary>
        private void ReadTable14(ref DataTable TblGstr9Json, Table14 obj1)
        {
            if (obj1 == null)
            { return; }
            // Interest goes in the eighth numeric position, after two zero slots, and not among
            // the four tax amounts.
            AddRowInTable(ref TblGstr9Json, sCodeNo, 14, 1, null, "14A", 0, ((obj1.camt != null) ? obj1.camt.txpyble : 0), ((obj1.samt != null) ? obj1.samt.txpyble : 0), ((obj1.iamt != null) ? obj1.iamt.txpyble : 0), ((obj1.csamt != null) ? obj1.csamt.txpyble : 0), 0, 0, (obj1.intr != null) ? obj1.intr.txpyble : 0, 0, 0,"9");
            AddRowInTable(ref TblGstr9Json, sCodeNo, 14, 2, null, "14B", 0, ((obj1.camt != null) ? obj1.camt.txpaid : 0), ((obj1.samt != null) ? obj1.samt.txpaid : 0), ((obj1.iamt != null) ? obj1.iamt.txpaid : 0), ((obj1.csamt != null) ? obj1.csamt.txpaid : 0), 0, 0, (obj1.intr != null) ? obj1.intr.txpaid : 0, 0, 0,"9");
        }
        /// <summary>
        /// Returns without adding anything when obj1 is null. Otherwise it writes up to seven rows,
        /// 15A to 15G with serials 1 to 7. Each row carries the four tax amounts, then intr, pen
        /// and fee in the last three numeric positions. The taxable-value slot and the two slots
        /// before intr are zero.
        /// </summary>
        private void ReadTable15(ref DataTable TblGstr9Json, Table15 obj1)
        {
            if (obj1 == null)
            { return; }
            if (obj1.rfd_clmd != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 15, 1, null, "15A", 0, obj1.rfd_clmd.camt, obj1.rfd_clmd.samt, obj1.rfd_clmd.iamt, obj1.rfd_clmd.csamt, 0, 0, obj1.rfd_clmd.intr, obj1.rfd_clmd.pen, obj1.rfd_clmd.fee,"9");
            if (obj1.rfd_sanc != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 15, 2, null, "15B", 0, obj1.rfd_sanc.camt, obj1.rfd_sanc.samt, obj1.rfd_sanc.iamt, obj1.rfd_sanc.csamt, 0, 0, obj1.rfd_sanc.intr, obj1.rfd_sanc.pen, obj1.rfd_sanc.fee,"9");
            if (obj1.rfd_rejt != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 15, 3, null, "15C", 0, obj1.rfd_rejt.camt, obj1.rfd_rejt.samt, obj1.rfd_rejt.iamt, obj1.rfd_rejt.csamt, 0, 0, obj1.rfd_rejt.intr, obj1.rfd_rejt.pen, obj1.rfd_rejt.fee,"9");
            if (obj1.rfd_pend != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 15, 4, null, "15D", 0, obj1.rfd_pend.camt, obj1.rfd_pend.samt, obj1.rfd_pend.iamt, obj1.rfd_pend.csamt, 0, 0, obj1.rfd_pend.intr, obj1.rfd_pend.pen, obj1.rfd_pend.fee,"9");
            if (obj1.tax_dmnd != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 15, 5, null, "15E", 0, obj1.tax_dmnd.camt, obj1.tax_dmnd.samt, obj1.tax_dmnd.iamt, obj1.tax_dmnd.csamt, 0, 0, obj1.tax_dmnd.intr, obj1.tax_dmnd.pen, obj1.tax_dmnd.fee,"9");
            if (obj1.tax_paid != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 15, 6, null, "15F", 0, obj1.tax_paid.camt, obj1.tax_paid.samt, obj1.tax_paid.iamt, obj1.tax_paid.csamt, 0, 0, obj1.tax_paid.intr, obj1.tax_paid.pen, obj1.tax_paid.fee,"9");
            if (obj1.dmnd_pend != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 15, 7, null, "15G", 0, obj1.dmnd_pend.camt, obj1.dmnd_pend.samt, obj1.dmnd_pend.iamt, obj1.dmnd_pend.csamt, 0, 0, obj1.dmnd_pend.intr, obj1.dmnd_pend.pen, obj1.dmnd_pend.fee,"9");

        }
        /// <summary>
        /// Up to three rows, 16A to 16C, with the same argument layout as ReadTable10_13: taxable
        /// value plus four tax amounts. A null obj1 adds nothing.
        /// </summary>
        private void ReadTable16(ref DataTable TblGstr9Json, Table16 obj1)
        {
            if (obj1 == null)
            { return; }
            if (obj1.comp_supp != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 16, 1, null, "16A", obj1.comp_supp.txval, obj1.comp_supp.camt, obj1.comp_supp.samt, obj1.comp_supp.iamt, obj1.comp_supp.csamt, 0, 0, 0, 0, 0,"9");
            if (obj1.deemed_supp != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 16, 2, null, "16B", obj1.deemed_supp.txval, obj1.deemed_supp.camt, obj1.deemed_supp.samt, obj1.deemed_supp.iamt, obj1.deemed_supp.csamt, 0, 0, 0, 0, 0,"9");
            if (obj1.not_returned != null)
                AddRowInTable(ref TblGstr9Json, sCodeNo, 16, 3, null, "16C", obj1.not_returned.txval, obj1.not_returned.camt, obj1.not_returned.samt, obj1.not_returned.iamt, obj1.not_returned.csamt, 0, 0, 0, 0, 0,"9");
        }
        /// <summary>
        /// Copies each item into the items table under mst_id 17 and RowSrNo 1, and adds one
        /// summary row labelled "17" holding the summed amounts. The summary row is appended even
        /// when obj1 is null, and then every total is 0.
        /// </summary>
        private void ReadTable17(ref DataTable TblGstr9Json, Table17 obj1, ref DataTable TblGstr9JsonItems)
        { 
            double dTotTxVal = 0;
            double dTotIGST = 0;
            double dTotCGST = 0;
            double dTotSGST = 0;
            double dTotCess = 0;

            if (obj1 != null)
            {
                // When obj1 is non-null, its items array is read without a null check, so it must
                // be present, even if empty.
                for (int i = 0; i < obj1.items.Length; i++)
                {
                    DataRow dr = TblGstr9JsonItems.NewRow();
                    dr["codeno"] = sCodeNo;
                    dr["mst_id"] = 17;
                    dr["RowSrNo"] = 1;
                    dr["hsn_sc"] = obj1.items[i].hsn_sc;
                    // Descriptions are capped at 999 characters. A 1,200-character desc keeps
                    // characters 0 to 998, and shorter ones pass through unchanged. desc must be
                    // non-null because its Length is read.
                    dr["desc"] = (obj1.items[i].desc.Length > 999) ? obj1.items[i].desc.Substring(0, 999) : obj1.items[i].desc;
                    dr["uqc"] = obj1.items[i].uqc;
                    dr["qty"] = obj1.items[i].qty;
                    dr["isconcesstional"] = obj1.items[i].isconcesstional;
                    dr["txval"] = obj1.items[i].txval;
                    // The totals are doubles added in item order. Two items with txval 100.5 and
                    // 200 give a dTotTxVal of 300.5 on the "17" row.
                    dTotTxVal += obj1.items[i].txval;
                    dr["rt"] = obj1.items[i].rt;
                    dr["iamt"] = obj1.items[i].iamt;
                    dTotIGST += obj1.items[i].iamt;
                    dr["camt"] = obj1.items[i].camt;
                    dTotCGST += obj1.items[i].camt;
                    dr["samt"] = obj1.items[i].samt;
                    dTotSGST += obj1.items[i].samt;
                    dr["csamt"] = obj1.items[i].csamt;
                    dTotCess += obj1.items[i].csamt;
                    dr["FormType"] = 9;
                    dr["cSource"] = cSource;
                    // This only fills the in-memory items table; no database write happens in this
                    // method.
                    TblGstr9JsonItems.Rows.Add(dr);
                } 
            }
            // The totals are passed in camt, samt, iamt, csamt order so they land in the same
            // positions as every other summary row, even though the loop accumulates IGST first.
            AddRowInTable(ref TblGstr9Json, sCodeNo, 17, 1, null, "17", dTotTxVal, dTotCGST, dTotSGST, dTotIGST, dTotCess, 0, 0, 0, 0, 0, "9");

        }
        /// <summary>
        /// Same shape as ReadTable17, using mst_id 18 and summary label "18". A null obj1 still
        /// yields an all-zero "18" row.
        /// </summary>
        private void ReadTable18(ref DataTable TblGstr9Json, Table18 obj1, ref DataTable TblGstr9JsonItems)
        { 
            double dTotTxVal = 0;
            double dTotIGST =0;
            double dTotCGST =0;
            double dTotSGST =0;
            double dTotCess=0;

            if (obj1 != null)
            {
                for (int i = 0; i < obj1.items.Length; i++)
                {

                    DataRow dr = TblGstr9JsonItems.NewRow();
                    dr["codeno"] = sCodeNo;
                    dr["mst_id"] = 18;
                    dr["RowSrNo"] = 1;
                    dr["hsn_sc"] = obj1.items[i].hsn_sc;
                    dr["desc"] = (obj1.items[i].desc.Length > 999) ? obj1.items[i].desc.Substring(0, 999) : obj1.items[i].desc;
                    dr["uqc"] = obj1.items[i].uqc;
                    dr["qty"] = obj1.items[i].qty;
                    dr["isconcesstional"] = obj1.items[i].isconcesstional;
                    dr["txval"] = obj1.items[i].txval;
                    dTotTxVal += obj1.items[i].txval;
                    dr["rt"] = obj1.items[i].rt;
                    dr["iamt"] = obj1.items[i].iamt;
                    dTotIGST += obj1.items[i].iamt;
                    dr["camt"] = obj1.items[i].camt;
                    dTotCGST += obj1.items[i].camt;
                    dr["samt"] = obj1.items[i].samt;
                    dTotSGST += obj1.items[i].samt;
                    dr["csamt"] = obj1.items[i].csamt;
                    dTotCess += obj1.items[i].csamt;
                    dr["FormType"] = 9;
                    dr["cSource"] = cSource;
                    TblGstr9JsonItems.Rows.Add(dr);
                }
            }
            AddRowInTable(ref TblGstr9Json, sCodeNo, 18, 1, null, "18", dTotTxVal, dTotCGST, dTotSGST, dTotIGST, dTotCess, 0, 0, 0, 0, 0, "9");

        }
         
        /// <summary>
        /// Loads document-level detail (b2b, b2ba, cdn, cdna) into TblGstr9JsonItems, with every
        /// row under mst_id 8 and RowSrNo 1. Then it replaces the stored rows for this code number
        /// and source. When exeType is 45 the input is a JSON array, and each element's "v" value
        /// is parsed as one return; otherwise the whole string is one return. It always returns an
        /// empty string.
        /// </summary>
        private string ReadJsonGSTR9_8A(string JsonGSTR9_8A, DataTable TblGSTR9Json, DataTable TblGstr9JsonItems)
        {
            // Destination for the bulk insert, which is the same table the delete statement below
            // clears.
            string sTblName = "tbl_gst_AnnualGSTR9Details_json"; 
            JArray jArray = new JArray();
            // For any other exeType jArray stays empty, and the loop condition alone makes the
            // body run once.
            if (exeType == 45)
                jArray = JsonConvert.DeserializeObject<JArray>(JsonGSTR9_8A);

            // The condition i == 0 makes the body run once even when jArray is empty, which is the
            // path for any exeType other than 45: the whole input string is then parsed as a
            // single return. With exeType 45 and an empty array the body does not run.
            for (int i = 0; (exeType != 45 && i == 0) || i < jArray.Count; i++)
            {
                // The parameter is overwritten with the element's text so that one deserialize
                // call serves both input modes.
                if (exeType == 45)
                    JsonGSTR9_8A = jArray[i]["v"].ToString();

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Formatting.Indented;
                // Ignoring nulls leaves a property at its default when the JSON holds an explicit
                // null for it.
                settings.NullValueHandling = NullValueHandling.Ignore;

                cls9_8A.GSTR9_8A GSTR9_Obj9_8A = JsonConvert.DeserializeObject<cls9_8A.GSTR9_8A>(JsonGSTR9_8A, settings);

                int y;

                // These running totals restart for each return parsed in the loop and accumulate
                // across all four sections of that return.
                double dTotTxVal = 0;
                double dTotIGST = 0;
                double dTotCGST = 0;
                double dTotSGST = 0;
                double dTotCess = 0;
                double dDBsign = 1;
                y = 0;
                // Each section list is checked for null, but each entry's documents list is read
                // directly, so it must be present.
                while (GSTR9_Obj9_8A.b2b != null && y < GSTR9_Obj9_8A.b2b.Count)
                {
                    string stin = GSTR9_Obj9_8A.b2b[y].stin;
                    string rtnPrd = GSTR9_Obj9_8A.b2b[y].rtnPrd;
                    string filingdt = GSTR9_Obj9_8A.b2b[y].filingdt;
                    for (int j = 0; j < GSTR9_Obj9_8A.b2b[y].documents.Count; j++)
                    {
                        DataRow dr = TblGstr9JsonItems.NewRow();
                        dr["codeno"] = sCodeNo;
                        dr["mst_id"] = 8;
                        dr["RowSrNo"] = 1;
                        // rtnPrd is split into its first two characters as period and the
                        // remainder as entryYear. For example, "ab1234" gives period "ab" and
                        // entryYear "1234". A value shorter than two characters makes Substring
                        // throw.
                        dr["period"] = rtnPrd.Substring(0, 2);
                        dr["entryYear"] = rtnPrd.Substring(2);
                        dr["cntprtyFilingDt"] = filingdt;
                        dr["ctin"] = stin; 

                        dr["inum"] = GSTR9_Obj9_8A.b2b[y].documents[j].inum;
                        dr["idt"] = GSTR9_Obj9_8A.b2b[y].documents[j].idt;
                        dr["val"] = GSTR9_Obj9_8A.b2b[y].documents[j].val;
                        dr["pos"] = GSTR9_Obj9_8A.b2b[y].documents[j].pos;
                        dr["rchrg"] = GSTR9_Obj9_8A.b2b[y].documents[j].rchrg;
                        dr["txval"] = GSTR9_Obj9_8A.b2b[y].documents[j].txval;
                        dr["iamt"] = GSTR9_Obj9_8A.b2b[y].documents[j].iamt;
                        dr["camt"] = GSTR9_Obj9_8A.b2b[y].documents[j].camt;
                        dr["samt"] = GSTR9_Obj9_8A.b2b[y].documents[j].samt;
                        dr["csamt"] = GSTR9_Obj9_8A.b2b[y].documents[j].csamt;
                        // invtype is what tells the four sections apart in the shared items table,
                        // since they all share mst_id 8 and RowSrNo 1.
                        dr["invtype"] = "b2b";
                        dr["iseligible"] = GSTR9_Obj9_8A.b2b[y].documents[j].iseligible;
                        dr["reason"] = GSTR9_Obj9_8A.b2b[y].documents[j].reason;
                        dr["FormType"] = 9;
                        dr["cSource"] = cSource;

                        dTotTxVal += GSTR9_Obj9_8A.b2b[y].documents[j].txval;
                        dTotCGST += GSTR9_Obj9_8A.b2b[y].documents[j].camt;
                        dTotSGST += GSTR9_Obj9_8A.b2b[y].documents[j].samt;
                        dTotIGST += GSTR9_Obj9_8A.b2b[y].documents[j].iamt;
                        dTotCess += GSTR9_Obj9_8A.b2b[y].documents[j].csamt;

                        TblGstr9JsonItems.Rows.Add(dr);
                    }
                    y++;
                }
                y = 0;
                while (GSTR9_Obj9_8A.b2ba != null && y < GSTR9_Obj9_8A.b2ba.Count)
                {
                    string stin = GSTR9_Obj9_8A.b2ba[y].stin;
                    string rtnPrd = GSTR9_Obj9_8A.b2ba[y].rtnPrd;
                    string filingdt = GSTR9_Obj9_8A.b2ba[y].filingdt;
                    for (int j = 0; j < GSTR9_Obj9_8A.b2ba[y].documents.Count; j++)
                    {
                        DataRow dr = TblGstr9JsonItems.NewRow();
                        dr["codeno"] = sCodeNo;
                        dr["mst_id"] = 8;
                        dr["RowSrNo"] = 1;
                        dr["ctin"] = stin;
                        dr["cntprtyFilingDt"] = filingdt;
                        dr["period"] = rtnPrd.Substring(0, 2);
                        dr["entryYear"] = rtnPrd.Substring(2);

                        // Amended rows also keep the original invoice number and date alongside
                        // the revised ones.
                        dr["oinum"] = GSTR9_Obj9_8A.b2ba[y].documents[j].oinum;
                        dr["oidt"] = GSTR9_Obj9_8A.b2ba[y].documents[j].oidt;
                        dr["inum"] = GSTR9_Obj9_8A.b2ba[y].documents[j].inum;
                        dr["idt"] = GSTR9_Obj9_8A.b2ba[y].documents[j].idt;
                        dr["val"] = GSTR9_Obj9_8A.b2ba[y].documents[j].val;
                        dr["pos"] = GSTR9_Obj9_8A.b2ba[y].documents[j].pos;
                        dr["rchrg"] = GSTR9_Obj9_8A.b2ba[y].documents[j].rchrg;
                        dr["txval"] = GSTR9_Obj9_8A.b2ba[y].documents[j].txval;
                        dr["iamt"] = GSTR9_Obj9_8A.b2ba[y].documents[j].iamt;
                        dr["camt"] = GSTR9_Obj9_8A.b2ba[y].documents[j].camt;
                        dr["samt"] = GSTR9_Obj9_8A.b2ba[y].documents[j].samt;
                        dr["csamt"] = GSTR9_Obj9_8A.b2ba[y].documents[j].csamt;
                        dr["invtype"] = "b2ba";
                        dr["iseligible"] = GSTR9_Obj9_8A.b2ba[y].documents[j].iseligible;
                        dr["reason"] = GSTR9_Obj9_8A.b2ba[y].documents[j].reason;
                        dr["FormType"] = 9;
                        dr["cSource"] = cSource;
                        dTotTxVal += GSTR9_Obj9_8A.b2ba[y].documents[j].txval;
                        dTotCGST += GSTR9_Obj9_8A.b2ba[y].documents[j].camt;
                        dTotSGST += GSTR9_Obj9_8A.b2ba[y].documents[j].samt;
                        dTotIGST += GSTR9_Obj9_8A.b2ba[y].documents[j].iamt;
                        dTotCess += GSTR9_Obj9_8A.b2ba[y].documents[j].csamt;

                        TblGstr9JsonItems.Rows.Add(dr);
                    }
                    y++;
                }
                dDBsign = 1.0;
                y = 0;

                // Credit and debit notes are stored signed, so the amounts and totals net against
                // the invoices above.
                while (GSTR9_Obj9_8A.cdn != null && y < GSTR9_Obj9_8A.cdn.Count)
                {
                    for (int j = 0; j < GSTR9_Obj9_8A.cdn[y].documents.Count; j++)
                    {
                        DataRow dr = TblGstr9JsonItems.NewRow();

                        // The sign is reset for every document so that a credit note's -1 does not
                        // carry over to the next one. A note with ntty "C" and txval 500 is stored
                        // as -500 and lowers dTotTxVal by 500. Any other ntty, including "D" or
                        // null, stays positive.
                        dDBsign = 1.0;
                        if (GSTR9_Obj9_8A.cdn[y].documents[j].ntty == "C")
                            dDBsign = -1.0;

                        dr["codeno"] = sCodeNo;
                        dr["mst_id"] = 8;
                        dr["RowSrNo"] = 1;
                        string stin = GSTR9_Obj9_8A.cdn[y].stin;
                        string rtnPrd = GSTR9_Obj9_8A.cdn[y].rtnPrd;
                        string filingdt = GSTR9_Obj9_8A.cdn[y].filingdt;
                        dr["period"] = rtnPrd.Substring(0, 2);
                        dr["cntprtyFilingDt"] = filingdt;
                        dr["entryYear"] = rtnPrd.Substring(2);

                        dr["ctin"] = stin;
                        dr["ntty"] = GSTR9_Obj9_8A.cdn[y].documents[j].ntty;
                        dr["nt_num"] = GSTR9_Obj9_8A.cdn[y].documents[j].nt_num;
                        dr["nt_dt"] = GSTR9_Obj9_8A.cdn[y].documents[j].nt_dt;

                        dr["inum"] = GSTR9_Obj9_8A.cdn[y].documents[j].inum;
                        dr["idt"] = GSTR9_Obj9_8A.cdn[y].documents[j].idt;

                        // val is signed along with the taxable value and the taxes. pos and rchrg
                        // are not set for note rows.
                        dr["val"] = GSTR9_Obj9_8A.cdn[y].documents[j].val * dDBsign;
                        dr["txval"] = GSTR9_Obj9_8A.cdn[y].documents[j].txval * dDBsign;
                        dr["iamt"] = GSTR9_Obj9_8A.cdn[y].documents[j].iamt * dDBsign;
                        dr["camt"] = GSTR9_Obj9_8A.cdn[y].documents[j].camt * dDBsign;
                        dr["samt"] = GSTR9_Obj9_8A.cdn[y].documents[j].samt * dDBsign;
                        dr["csamt"] = GSTR9_Obj9_8A.cdn[y].documents[j].csamt * dDBsign;
                        dr["iseligible"] = GSTR9_Obj9_8A.cdn[y].documents[j].iseligible;
                        dr["reason"] = GSTR9_Obj9_8A.cdn[y].documents[j].reason;
                        dr["invtype"] = "cdn";
                        dr["FormType"] = 9;
                        dr["cSource"] = cSource;
                        dTotTxVal += GSTR9_Obj9_8A.cdn[y].documents[j].txval * dDBsign;
                        dTotCGST += GSTR9_Obj9_8A.cdn[y].documents[j].camt * dDBsign;
                        dTotSGST += GSTR9_Obj9_8A.cdn[y].documents[j].samt * dDBsign;
                        dTotIGST += GSTR9_Obj9_8A.cdn[y].documents[j].iamt * dDBsign;
                        dTotCess += GSTR9_Obj9_8A.cdn[y].documents[j].csamt*dDBsign;

                        TblGstr9JsonItems.Rows.Add(dr);
                    }
                    y++;
                }
                y = 0;
                // As with cdn, the cdna amounts are negated when ntty is "C".
                while (GSTR9_Obj9_8A.cdna != null && y < GSTR9_Obj9_8A.cdna.Count)
                {
                    
                    for (int j = 0; j < GSTR9_Obj9_8A.cdna[y].documents.Count; j++)
                    {
                        DataRow dr = TblGstr9JsonItems.NewRow();
                        dr["codeno"] = sCodeNo;
                        dr["mst_id"] = 8;
                        dr["RowSrNo"] = 1;
                        string stin = GSTR9_Obj9_8A.cdna[y].stin;
                        string rtnPrd = GSTR9_Obj9_8A.cdna[y].rtnPrd;
                        string filingdt = GSTR9_Obj9_8A.cdna[y].filingdt;
                        // The sign comes from the revised note type ntty, not from the original
                        // type ontty.
                        dDBsign = (GSTR9_Obj9_8A.cdna[y].documents[j].ntty == "C") ? -1.0 : 1.0;
                        dr["ctin"] = stin; 
                        dr["cntprtyFilingDt"] = filingdt;
                        dr["period"] = rtnPrd.Substring(0, 2);
                        dr["entryYear"] = rtnPrd.Substring(2);
                        // Amended notes keep the original number, date and type in their own
                        // columns next to the revised values.
                        dr["ont_num"] = GSTR9_Obj9_8A.cdna[y].documents[j].ont_num;
                        dr["ont_dt"] = GSTR9_Obj9_8A.cdna[y].documents[j].ont_dt;
                        dr["ontty"] = GSTR9_Obj9_8A.cdna[y].documents[j].ontty;
                        dr["ntty"] = GSTR9_Obj9_8A.cdna[y].documents[j].ntty;

                        dr["nt_num"] = GSTR9_Obj9_8A.cdna[y].documents[j].nt_num;
                        dr["nt_dt"] = GSTR9_Obj9_8A.cdna[y].documents[j].nt_dt;

                        dr["inum"] = GSTR9_Obj9_8A.cdna[y].documents[j].inum;
                        dr["idt"] = GSTR9_Obj9_8A.cdna[y].documents[j].idt;

                        dr["val"] = GSTR9_Obj9_8A.cdna[y].documents[j].val * dDBsign;
                        dr["txval"] = GSTR9_Obj9_8A.cdna[y].documents[j].txval * dDBsign;
                        dr["iamt"] = GSTR9_Obj9_8A.cdna[y].documents[j].iamt * dDBsign;
                        dr["camt"] = GSTR9_Obj9_8A.cdna[y].documents[j].camt * dDBsign;
                        dr["samt"] = GSTR9_Obj9_8A.cdna[y].documents[j].samt * dDBsign;
                        dr["csamt"] = GSTR9_Obj9_8A.cdna[y].documents[j].csamt * dDBsign;
                        dr["iseligible"] = GSTR9_Obj9_8A.cdna[y].documents[j].iseligible;
                        dr["reason"] = GSTR9_Obj9_8A.cdna[y].documents[j].reason;
                        dr["invtype"] = "cdna";
                        dr["FormType"] = 9;
                        dr["cSource"] = cSource;
                        dTotTxVal += GSTR9_Obj9_8A.cdna[y].documents[j].txval * dDBsign;
                        dTotCGST += GSTR9_Obj9_8A.cdna[y].documents[j].camt * dDBsign;
                        dTotSGST += GSTR9_Obj9_8A.cdna[y].documents[j].samt * dDBsign;
                        dTotIGST += GSTR9_Obj9_8A.cdna[y].documents[j].iamt * dDBsign;
                        dTotCess += GSTR9_Obj9_8A.cdna[y].documents[j].csamt * dDBsign;

                        TblGstr9JsonItems.Rows.Add(dr);
                    }
                    y++;
                }

            }

            // This runs once, after every return has been parsed. It removes the previously stored
            // rows for this code number and source with mst_id 8, RowSrNo 1 and FormType '9', so a
            // rerun replaces those rows instead of adding to them. The delete happens even when
            // nothing was parsed.
            using (SqlConnection con = new SqlConnection(dcn.ConStrg))
            using (SqlCommand cmd = new SqlCommand("delete from tbl_gst_AnnualGSTR9Details_json where CodeNo=@CodeNo and mst_id=8 and RowSrNo=1 and FormType='9' and cSource=@cSource", con))
            {
                // A null code number or source is sent as an empty string, so the query still runs
                // with valid parameters.
                cmd.Parameters.AddWithValue("@CodeNo", sCodeNo ?? "");
                cmd.Parameters.AddWithValue("@cSource", cSource ?? "");
                con.Open();
                cmd.ExecuteNonQuery();
            }

            // The whole items table is handed to BulkInsertInDB with the table name above,
            // including every row appended across all returns in this call.
            BulkInsertInDB(sTblName, TblGstr9JsonItems);

            return "";

        }
        /// <summary>
        /// Deserializes an auto-calculated return and passes each present section to its ReadTable
        /// helper, which appends rows to TblGstr9Json. It then calls the stored procedure and
        /// bulk-copies the accumulated table into tbl_gst_AnnualGSTR9_json. The null checks here
        /// are what satisfy the non-null precondition of ReadTable8 and ReadTable9. Those rows use
        /// the cSource field, while the procedure call below passes the literal "CALRCDS".
        /// </summary>
        private string ReadJsonGstr9AutoCal(string JsonGSTR9, DataTable TblGstr9Json)
        {

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            settings.NullValueHandling = NullValueHandling.Ignore;

            GSTR9AutoCalc GSTR9_Obj2 = JsonConvert.DeserializeObject<GSTR9AutoCalc>(JsonGSTR9, settings);
            if (GSTR9_Obj2.table4 != null)
                ReadTable4(ref TblGstr9Json, GSTR9_Obj2.table4);
            if (GSTR9_Obj2.table5 != null)
                ReadTable5(ref TblGstr9Json, GSTR9_Obj2.table5);
            if (GSTR9_Obj2.table6 != null)
                ReadTable6(ref TblGstr9Json, GSTR9_Obj2.table6);
            if (GSTR9_Obj2.table8 != null)
                ReadTable8(ref TblGstr9Json, GSTR9_Obj2.table8);
            if (GSTR9_Obj2.table9 != null)
                ReadTable9(ref TblGstr9Json, GSTR9_Obj2.table9);

            // The parameter names are given as one "~"-separated list matched in order to the
            // values that follow. The procedure runs before the bulk copy, so any effect it has on
            // stored rows happens before the new rows arrive.
            dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormNo~@cSource",
                    6, sCodeNo, 9, "CALRCDS");

            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(dcn.ConStrg))
            {
                bulkCopy.DestinationTableName = "tbl_gst_AnnualGSTR9_json";
                // SqlBulkCopy measures this timeout in seconds.
                bulkCopy.BulkCopyTimeout = 1000;
                foreach (string strcol in getmap(TblGstr9Json))
                {
                    // Each mapping from getmap is a "source,destination" pair. Only the first two
                    // comma-separated parts are used, as the DataTable column and the database
                    // column.
                    string[] arrytmp = strcol.Split(',');
                    bulkCopy.ColumnMappings.Add(arrytmp[0], arrytmp[1]);
                }
                // The whole table is written, including any rows already in TblGstr9Json before
                // this method added its own.
                bulkCopy.WriteToServer(TblGstr9Json);
                bulkCopy.ColumnMappings.Clear();
                // The mappings are cleared before the copier is closed, so nothing is reused
                // across calls.
                bulkCopy.Close();
            }
            return "";

        }


        /// <summary>
        /// Detailed input takes the same path as auto-calculated input, both delegating to
        /// ReadJson9A with the same arguments.
        /// </summary>
        private string ReadJsonGstr9aDetailed(string JsonGSTR9, DataTable TblGstr9Json, DataTable TblGstr9JsonItems)
        {
            return ReadJson9A(JsonGSTR9, TblGstr9Json, TblGstr9JsonItems);

        }
        /// <summary>
        /// Identical to ReadJsonGstr9aDetailed, so any difference between the two inputs must be
        /// handled inside ReadJson9A.
        /// </summary>
        private string ReadJsonGstr9aAutoCal(string JsonGSTR9, DataTable TblGstr9Json, DataTable TblGstr9JsonItems)
        {
            return ReadJson9A(JsonGSTR9, TblGstr9Json, TblGstr9JsonItems);


        }
    }
}
