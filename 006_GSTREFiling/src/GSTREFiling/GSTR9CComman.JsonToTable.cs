// GSTR9CComman.Conv9CSummJsonToTable, which GSTR9CComman.FileImport.cs and the 9C page of the web
// app call. It turns a GSTR-9C JSON (an uploaded file, flag "J", or the return read from the
// portal, flag "G") into the "auditdata" and "certificatedata"
// tables that Insert9CdataInTables saves: the reverse of GetSaveJson9C, filling the master rows of
// each part as ConvertExlDataInto9CTbl does for the Excel files. Rate, expense and head lines are
// found by their label (GetTblLikeDescripFrom9CJson on the master rows' "descrip").
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using GSTRJson_Save9C;

namespace GSTREFiling
{
    public partial class GSTR9CComman : ClsComnFunAll
    {
        public DataSet Conv9CSummJsonToTable(string codeno, int finYear, Save9CJson json9c, string source)
        {
            if (_FinYear <= 0)
            {
                _FinYear = finYear;
            }
            AuditedData aud = json9c.gstr9cdata.audited_data;
            string gstin = aud.gstin;
            string isauditor = Convert.ToString(aud.isauditor).ToUpper();
            // Part B (i) when the same person audited, Part B (ii) otherwise; only returns before
            // 2020 carry the certificate (as in ConvertExlDataInto9CTbl).
            int partbtype = finYear < 2020 ? (isauditor == "Y" ? 1 : 2) : 0;

            DataTable dt9c = new DataTable();
            DataTable tbl;

            // Part II: tables 5 to 8.
            tbl = JsonPartRows(finYear, 2, codeno, gstin);
            if (tbl != null)
            {
                Table5 t5 = aud.table5;
                JsonValRows(dt9c, tbl, "5", source, new double[] { t5.turnovr, t5.unbil_rev_beg, t5.unadj_adv_end, t5.dmd_sup, t5.crd_nts_issued, t5.trd_dis, t5.turnovr_apr_jun, t5.unbil_rev_end, t5.unadj_adv_beg, t5.crd_note_acc, t5.adj_dta, t5.turnovr_comp, t5.adj_turn_sec, t5.adj_turn_fef, t5.adj_turn_othrsn, t5.annul_turn_adj, t5.annul_turn_decl, t5.unrec_turnovr });
                JsonReasonRows(dt9c, tbl, "6", source, aud.table6.rsn);
                Table7 t7 = aud.table7;
                JsonValRows(dt9c, tbl, "7", source, new double[] { t7.annul_turn_adj, t7.othr_turnovr, t7.zero_sup, t7.rev_sup, t7.tax_turn_adj, t7.tax_turn_annul, t7.unrec_tax_turn });
                JsonReasonRows(dt9c, tbl, "8", source, aud.table8.rsn);
            }

            // Part III: tables 9 to 11.
            tbl = JsonPartRows(finYear, 3, codeno, gstin);
            if (tbl != null)
            {
                Table9 t9 = aud.table9;
                DataTable dt = RowsOf(tbl, "9");
                // The heads follow the year's rate rows ("Others" from 2020, "6%" from 2022), as
                // GetSaveJson9C reads them.
                int h = 11 + (finYear >= 2020 ? 1 : 0) + (finYear >= 2022 ? 1 : 0);
                if (dt.Rows.Count > h + 6)
                {
                    JsonRateRows(dt, t9.rate);
                    JsonTaxRow(dt.Rows[h], t9.inter.cgst, t9.inter.sgst, t9.inter.igst, t9.inter.cess);
                    JsonTaxRow(dt.Rows[h + 1], t9.late_fee.cgst, t9.late_fee.sgst, t9.late_fee.igst, t9.late_fee.cess);
                    JsonTaxRow(dt.Rows[h + 2], t9.pen.cgst, t9.pen.sgst, t9.pen.igst, t9.pen.cess);
                    JsonTaxRow(dt.Rows[h + 3], t9.oth.cgst, t9.oth.sgst, t9.oth.igst, t9.oth.cess);
                    JsonTaxRow(dt.Rows[h + 4], t9.tot_amt_payable.cgst, t9.tot_amt_payable.sgst, t9.tot_amt_payable.igst, t9.tot_amt_payable.cess);
                    JsonTaxRow(dt.Rows[h + 5], t9.tot_amt_paid.cgst, t9.tot_amt_paid.sgst, t9.tot_amt_paid.igst, t9.tot_amt_paid.cess);
                    JsonTaxRow(dt.Rows[h + 6], t9.unrec_amt.cgst, t9.unrec_amt.sgst, t9.unrec_amt.igst, t9.unrec_amt.cess);
                    JsonMerge(dt9c, dt, source);
                }
                JsonReasonRows(dt9c, tbl, "10", source, aud.table10.rsn);
                Table11 t11 = aud.table11;
                dt = RowsOf(tbl, "11");
                h = 7 + (finYear >= 2020 ? 1 : 0) + (finYear >= 2022 ? 1 : 0);
                if (dt.Rows.Count > h + 3)
                {
                    JsonRateRows(dt, t11.rate);
                    JsonTaxRow(dt.Rows[h], t11.inter.cgst, t11.inter.sgst, t11.inter.igst, t11.inter.cess);
                    JsonTaxRow(dt.Rows[h + 1], t11.late_fee.cgst, t11.late_fee.sgst, t11.late_fee.igst, t11.late_fee.cess);
                    JsonTaxRow(dt.Rows[h + 2], t11.pen.cgst, t11.pen.sgst, t11.pen.igst, t11.pen.cess);
                    JsonTaxRow(dt.Rows[h + 3], t11.oth.cgst, t11.oth.sgst, t11.oth.igst, t11.oth.cess);
                    JsonMerge(dt9c, dt, source);
                }
            }

            // Part IV: tables 12 to 16.
            tbl = JsonPartRows(finYear, 4, codeno, gstin);
            if (tbl != null)
            {
                Table12 t12 = aud.table12;
                JsonValRows(dt9c, tbl, "12", source, new double[] { t12.itc_avail, t12.itc_book_earl, t12.itc_book_curr, t12.itc_avail_audited, t12.itc_claim, t12.unrec_itc });
                JsonReasonRows(dt9c, tbl, "13", source, aud.table13.rsn);
                Table14 t14 = aud.table14;
                DataTable dt = RowsOf(tbl, "14");
                if (dt.Rows.Count > 22)
                {
                    foreach (Item item in t14.items)
                    {
                        DataRow dr = RowByJsonDesc(dt, item.desc);
                        if (dr == null) { continue; }
                        dr["val"] = item.val;
                        dr["itcamt"] = item.itc_amt;
                        dr["elgitc_avl"] = item.itc_avail;
                    }
                    dt.Rows[20]["elgitc_avl"] = t14.tot_elig_itc.itc_avail;
                    dt.Rows[21]["elgitc_avl"] = t14.itc_claim.itc_avail;
                    dt.Rows[22]["elgitc_avl"] = t14.unrec_itc.itc_avail;
                    JsonMerge(dt9c, dt, source);
                }
                JsonReasonRows(dt9c, tbl, "15", source, aud.table15.rsn);
                Table16 t16 = aud.table16;
                JsonValRows(dt9c, tbl, "16", source, new double[] { t16.cgst, t16.sgst, t16.igst, t16.cess, t16.inter, t16.pen });
            }

            // Part V: table 17 (stored under 'P5'), one line per rate or head.
            tbl = JsonPartRows(finYear, 5, codeno, gstin);
            if (tbl != null)
            {
                DataTable dt = RowsOf(tbl, "P5");
                if (dt.Rows.Count > 13)
                {
                    foreach (TaxPay tp in aud.add_liab.tax_pay)
                    {
                        DataRow dr = RowByJsonDesc(dt, tp.desc);
                        if (dr == null) { continue; }
                        dr["val"] = tp.val;
                        dr["igst"] = tp.igst;
                        dr["cgst"] = tp.cgst;
                        dr["sgst"] = tp.sgst;
                        dr["cess"] = tp.cess;
                    }
                    JsonMerge(dt9c, dt, source);
                }
            }

            // Part I: the single row of the act name and the audit answer (mst_id "4", id 5, as
            // ConvertExlDataInto9CTbl stores it).
            if (dt9c.Columns.Count == 0)
            {
                foreach (string col in new string[] { "codeno", "mst_id", "GSTIN", "liable_to_audit", "act_name", "source" })
                    dt9c.Columns.Add(col, typeof(string));
                dt9c.Columns.Add("id", typeof(int));
                dt9c.Columns.Add("part", typeof(int));
            }
            DataRow drp1 = dt9c.NewRow();
            drp1["codeno"] = codeno;
            drp1["GSTIN"] = gstin;
            drp1["mst_id"] = "4";
            drp1["id"] = 5;
            drp1["part"] = 1;
            drp1["act_name"] = aud.act_name;
            drp1["liable_to_audit"] = isauditor;
            drp1["source"] = source;
            dt9c.Rows.InsertAt(drp1, 0);
            foreach (DataRow dr in dt9c.Rows)
            {
                dr["codeno"] = codeno;
                dr["GSTIN"] = gstin;
            }
            if (dt9c.Columns.Contains("descrip")) { dt9c.Columns.Remove("descrip"); }

            DataSet dsout = new DataSet();
            dsout.Tables.Add(dt9c);
            dsout.Tables[0].TableName = "auditdata";
            DataTable certdt = JsonCertificateRows(json9c, codeno, finYear, isauditor, partbtype, source);
            dsout.Tables.Add(certdt);
            dsout.Tables[1].TableName = "certificatedata";
            return dsout;
        }

        /// <summary>The master rows of a part with their labels; null when the part has none.</summary>
        private DataTable JsonPartRows(int finYear, int part, string codeno, string gstin)
        {
            DataSet dsData = GetGstr9cDataByPart_Data_ex(finYear, part, "", "");
            if (dsData.Tables.Count == 0 || dsData.Tables[0].Rows.Count == 0) { return null; }
            return MakeTableLike9C(dsData, codeno, gstin, "M", true);
        }

        private static DataTable RowsOf(DataTable tbl, string mst_id)
        {
            DataView dv = tbl.DefaultView;
            dv.RowFilter = "mst_id='" + mst_id + "'";
            DataTable dt = dv.ToTable();
            dv.RowFilter = "";
            return dt;
        }

        private void JsonMerge(DataTable dt9c, DataTable dt, string source)
        {
            foreach (DataRow dr in dt.Rows)
            {
                dr["source"] = source;
            }
            dt9c.Merge(dt);
        }

        /// <summary>Single-value rows, in the order GetSaveJson9C reads them.</summary>
        private void JsonValRows(DataTable dt9c, DataTable tbl, string mst_id, string source, double[] vals)
        {
            DataTable dt = RowsOf(tbl, mst_id);
            if (dt.Rows.Count < vals.Length) { return; }
            for (int i = 0; i < vals.Length; i++)
            {
                dt.Rows[i]["val"] = vals[i];
            }
            JsonMerge(dt9c, dt, source);
        }

        /// <summary>Reasons fill the reason rows in turn; rows left blank are not kept.</summary>
        private void JsonReasonRows(DataTable dt9c, DataTable tbl, string mst_id, string source, List<Rsn> rsn)
        {
            DataTable dt = RowsOf(tbl, mst_id);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dt.Rows[i]["reason"] = (rsn != null && i < rsn.Count) ? ReplaceUnknownChars(Convert.ToString(rsn[i].desc)) : "";
            }
            DataView dv = dt.DefaultView;
            dv.RowFilter = "mst_id='" + mst_id + "' and reason<>''";
            JsonMerge(dt9c, dv.ToTable(), source);
        }

        private void JsonRateRows(DataTable dt, List<Rate> rates)
        {
            foreach (Rate r in rates)
            {
                DataRow dr = RowByJsonDesc(dt, r.desc);
                if (dr == null) { continue; }
                dr["txval"] = r.tax_val;
                JsonTaxRow(dr, r.cgst, r.sgst, r.igst, r.cess);
            }
        }

        private static void JsonTaxRow(DataRow dr, double cgst, double sgst, double igst, double cess)
        {
            dr["cgst"] = cgst;
            dr["sgst"] = sgst;
            dr["igst"] = igst;
            dr["cess"] = cess;
        }

        /// <summary>
        /// The row whose label is the one of the JSON code ("12RC" is "12% (RC)", "PURCHS" is
        /// "Purchases"); "0.10" is the code "0.1". Codes of no row of the year (the zero "6" line
        /// before 2022) give null.
        /// </summary>
        private DataRow RowByJsonDesc(DataTable dt, string jsondesc)
        {
            string code = Convert.ToString(jsondesc).Trim();
            decimal num;
            if (code.Contains(".") && decimal.TryParse(code, NumberStyles.Number, CultureInfo.InvariantCulture, out num))
            {
                code = code.TrimEnd('0');
            }
            string descrip = GetTblLikeDescripFrom9CJson(code);
            if (descrip == "") { return null; }
            foreach (DataRow dr in dt.Rows)
            {
                if (string.Equals(Convert.ToString(dr["descrip"]).Trim(), descrip, StringComparison.OrdinalIgnoreCase))
                    return dr;
            }
            return null;
        }

        /// <summary>
        /// The certificate rows (returns before 2020): the main row, the auditor, the taxpayer's
        /// address, the principal and additional places (Part B (i)) or the other auditor (Part B
        /// (ii)), and the qualifications. Choices given in the JSON as text are stored as the
        /// template's values for that text, as the Excel import does.
        /// </summary>
        private DataTable JsonCertificateRows(Save9CJson json9c, string codeno, int finYear, string isauditor, int partbtype, string source)
        {
            string[] cerParamter = new string[] { "pronoun", "bal_sheet_date", "acc_typ", "beg_date", "end_date", "cash_from_date", "cash_to_date", "taxpayer_name", "doc_stat", "place", "signatory", "mem_no", "date", "add_type", "pick_frm_mstr", "bno", "fno", "building", "road", "city", "district", "state", "pin_code", "gstin", "name", "ishave", "isagree", "qual_type", "value", "audit_typ", "audit_date", "pan", "bea_mem_no", "info_stat" };
            DataTable dt = new DataTable();
            foreach (string col in cerParamter)
                dt.Columns.Add(col, typeof(string));
            DataColumn column = new DataColumn("codeno", typeof(string));
            column.DefaultValue = codeno;
            dt.Columns.Add(column);
            column = new DataColumn("part", typeof(int));
            column.DefaultValue = 6;
            dt.Columns.Add(column);
            column = new DataColumn("liable_to_audit", typeof(string));
            column.DefaultValue = isauditor;
            dt.Columns.Add(column);
            column = new DataColumn("part_b", typeof(int));
            column.DefaultValue = partbtype;
            dt.Columns.Add(column);
            column = new DataColumn("source", typeof(string));
            column.DefaultValue = source;
            dt.Columns.Add(column);
            if (finYear >= 2020) { return dt; }

            DataSet dsCert = Get9cPart6CertificDDLTmplt_ex(finYear, 6, "", isauditor, partbtype);
            Func<string, string> valueOf = txt => dsCert.Tables.Count > 0 ? GetCertificateValueByText(dsCert, txt) : "";
            CertData cd = json9c.gstr9cdata.certificate.cert_data;
            AddLiab liab = json9c.gstr9cdata.audited_data.add_liab;

            DataRow dr = dt.NewRow();
            dr["add_type"] = "";
            dr["pronoun"] = valueOf(cd.pronoun);
            dr["bal_sheet_date"] = cd.bal_sheet_date;
            dr["acc_typ"] = valueOf(cd.acc_typ);
            dr["beg_date"] = cd.beg_date;
            dr["end_date"] = cd.end_date;
            // GetSaveJson9C sends "DD/MM/YYYY" for a cash flow date left empty.
            dr["cash_from_date"] = cd.cash_from_date == "DD/MM/YYYY" ? "" : cd.cash_from_date;
            dr["cash_to_date"] = cd.cash_to_date == "DD/MM/YYYY" ? "" : cd.cash_to_date;
            dr["taxpayer_name"] = cd.taxpayer_name;
            dr["doc_stat"] = valueOf(cd.doc_stat);
            dr["place"] = cd.place;
            dr["date"] = cd.date;
            if (partbtype == 1)
            {
                CertDatapartb1 b1 = cd.cert_textpartb1;
                dr["gstin"] = b1.gstin;
                dr["ishave"] = valueOf(b1.ishave);
                dr["isagree"] = valueOf(b1.isagree);
                dr["info_stat"] = b1.info_stat;
            }
            else
            {
                CertDatapartb2 b2 = cd.cert_textpartb2;
                dr["gstin"] = json9c.gstr9cdata.audited_data.gstin;
                dr["name"] = b2.conducted_by.name;
                dr["audit_typ"] = b2.audit_typ;
                dr["audit_date"] = b2.audit_date;
                dr["bea_mem_no"] = b2.member_no;
            }
            dt.Rows.Add(dr);

            AuditAddr au = cd.audit_addr;
            dr = JsonAddressRow(dt, "auditor", au.bno, au.fno, au.building, au.road, au.city, au.district, valueOf(au.state), au.pin_code);
            dr["signatory"] = cd.signatory;
            dr["mem_no"] = cd.mem_no;
            dr["pan"] = liab.pan_no;

            Addr ad = cd.addr;
            JsonAddressRow(dt, "address", ad.bno, ad.fno, ad.building, ad.road, ad.city, ad.district, valueOf(ad.state), ad.pin_code);
            List<Qualification> quals;
            if (partbtype == 1)
            {
                PrincipalAddr pr = cd.cert_textpartb1.principal_addr;
                JsonAddressRow(dt, "principal", pr.bno, pr.fno, pr.building, pr.road, pr.city, pr.district, valueOf(pr.state), pr.pin_code);
                AddAddr aa = cd.cert_textpartb1.add_addr;
                if (!IsNullOrEmpty_comm(aa.bno))
                {
                    JsonAddressRow(dt, "additional", aa.bno, aa.fno, aa.building, aa.road, aa.city, aa.district, valueOf(aa.state), aa.pin_code);
                }
                quals = cd.cert_textpartb1.qualifications;
            }
            else
            {
                Addr cb = cd.cert_textpartb2.conducted_by.addr;
                JsonAddressRow(dt, "conductedby", cb.bno, cb.fno, cb.building, cb.road, cb.city, cb.district, valueOf(cb.state), cb.pin_code);
                quals = cd.cert_textpartb2.qualifications;
            }
            foreach (Qualification q in quals)
            {
                dr = dt.NewRow();
                dr["add_type"] = "qualification";
                dr["qual_type"] = q.qual_type;
                dr["value"] = q.value;
                dt.Rows.Add(dr);
            }
            return dt;
        }

        private static DataRow JsonAddressRow(DataTable dt, string add_type, string bno, string fno, string building, string road, string city, string district, string state, int pin_code)
        {
            DataRow dr = dt.NewRow();
            dr["add_type"] = add_type;
            dr["pick_frm_mstr"] = "0";
            dr["bno"] = bno;
            dr["fno"] = fno;
            dr["building"] = building;
            dr["road"] = road;
            dr["city"] = city;
            dr["district"] = district;
            dr["state"] = state;
            dr["pin_code"] = pin_code == 0 ? "" : pin_code.ToString();
            dt.Rows.Add(dr);
            return dr;
        }
    }
}
