/*
 * Builds the GSTR-9C save payload for one code number and financial year. It reads seven numbered
 * data parts, maps their rows by position into the Save9CJson tree, and checks the certificate
 * fields as it goes. Part 1 gives the act name and the audit flag, and parts 2 to 5 fill Tables 5
 * to 17 of the audited data. Part 6 supplies the certificate fields, addresses and qualifications,
 * and part 7 lists the uploaded documents. Each table is cut from a part's first DataTable with a
 * RowFilter on its DefaultView and copied with ToTable, so the order of rows from the data source
 * decides which field gets which value. Two checks throw; every other check calls Write9CError,
 * and the caller gets the payload plus an out array with the auditor mode, an additional-address
 * flag and dterr_9c.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace GSTREFiling
{
    public partial class GSTR9CComman : ClsComnFunAll
    {
        /// <summary>
        /// Returns the filled payload. outValues[0] is 1 when the part-1 audit flag is Y and 2
        /// otherwise. outValues[1] is 1 only when the mode-1 path finds any additional-place
        /// address field, and stays 0 in mode 2. outValues[2] holds dterr_9c. codeno and finYear
        /// select the stored data; gstin is copied into audited_data as given and is not compared
        /// with the GSTIN on the certificate row.
        /// </summary>
        public GSTRJson_Save9C.Save9CJson GetSaveJson9C(string codeno, int finYear,string gstin,out object[] outValues)
        {
            try
            {
                // The nested members (gstr9cdata.audited_data with its tables, certificate,
                // cert_text, dcupdtls) are read and written below without being created here, so
                // the Save9CJson constructor has to provide them before any of these assignments
                // can work.
                GSTRJson_Save9C.Save9CJson jSave = new GSTRJson_Save9C.Save9CJson();

                // These defaults stay empty when part 1 returns no row. The flag is then empty, so
                // the mode computed below becomes 2 and nothing throws.
                string actName = string.Empty;
                string isAuditors = string.Empty;
                string udins = string.Empty;
                // ds, dv and dtable are reused by every part and every table; each section
                // overwrites all three, so no value from an earlier section is read later except
                // through ds from the part-6 fetch.
                DataSet ds = new DataSet();
                DataView dv = new DataView();
                DataTable dtable = new DataTable();

                 // The array is assigned before any data access so that every slot has a value.
                 // Slots 0 and 1 start at 0 and slot 2 at dterr_9c; the later code overwrites slot
                 // 0 always and slot 1 only in mode 1.
                 outValues = new object[3] { 0, 0, dterr_9c };
               
                // Only the first row of part 1 is read: it carries the act name, the
                // liable_to_audit flag and udin.
                ds = GetGstr9cPart1Data_ex(finYear, 1, codeno);
                // Both checks inside this block run only when part 1 has a table with at least one
                // row. Without that row the act name and flag stay empty and no exception is
                // thrown.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    actName = Convert.ToString(ds.Tables[0].Rows[0]["act_name"]);
                    // The flag is upper-cased here so that the single comparison with "Y" below
                    // needs no further handling of case; "y" and "Y" both select mode 1.
                    isAuditors = Convert.ToString(ds.Tables[0].Rows[0]["liable_to_audit"]).ToUpper();
                    udins = Convert.ToString(ds.Tables[0].Rows[0]["udin"]);
                    
                    // Any flag other than y or n, in either case, stops the whole build by
                    // throwing. Because of this check the mode below can only come from Y, N, or
                    // the empty default used when part 1 had no row.
                    if (isAuditors.ToLower() != "y" && isAuditors.ToLower() != "n")
                    { throw new Exception("Please define : Is the person making reconciliation statement (FORM GSTR-9C) is same person who had conducted the audit of mentioned GSTIN. 'Yes or No'"); }
                    // Act names over 30 characters also throw, so a name of 31 characters never
                    // reaches audited_data.act_name.
                    if (actName.Length > 30)
                    { throw new Exception("Name of Act, not more than 30 characters!"); }
                }

                // Mode 1 means the flag is Y. N gives mode 2, and so does the empty flag left when
                // part 1 had no row. The mode decides which certificate part (b1 or b2) is filled
                // further down, and it is also passed to the part-6 fetch.
                int auditors = isAuditors == "Y" ? 1 : 2;
                outValues[0] = auditors;

                // Each reasons table below replaces this list with a fresh one before adding
                // entries, so no table ever holds reasons from another table.
                List<GSTRJson_Save9C.Rsn> rsn = new List<GSTRJson_Save9C.Rsn>();

                #region Audited Data Table-5 to 16

                //1.Reconcilition Stmt

                GSTRJson_Save9C.AuditedData auditedData;
                auditedData = jSave.gstr9cdata.audited_data;
                auditedData.gstin = gstin;
                // The filing period is "03" followed by the year after finYear. For example,
                // finYear 2021 adds to 2022 and gives "032022"; the integer is added before the
                // concatenation because it is in parentheses.
                auditedData.fp = "03"+(finYear+1);
                auditedData.act_name = actName;
                // isauditor receives the upper-cased flag text ("Y", "N" or empty), not the
                // numeric mode.
                auditedData.isauditor = isAuditors;

                //Table-5
                
                ds = GetGstr9cDataByPart_Data_ex(finYear, 2, codeno,"");
                // Part 2 holds Tables 5 to 8. When it returns no table or no rows, none of these
                // four tables is touched, and they keep whatever values jSave was created with.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    //Table-5
                    dv.RowFilter = "";
                    // DefaultView is the one view the table shares, so a RowFilter set on it stays
                    // until the next reset. ToTable copies the matching rows, in view order, into
                    // a new DataTable, and the positional reads below index that copy.
                    dv = ds.Tables[0].DefaultView;
                    // mst_id is compared as text. Rows are then read by position, so the source
                    // must return the Table-5 rows in the field order used below.
                    dv.RowFilter = "mst_id='5'";
                    dtable = dv.ToTable();

                    GSTRJson_Save9C.Table5 table5 = auditedData.table5;
                    // At least 18 rows are needed. With 17 or fewer, no Table-5 field is set at
                    // all; partial filling never happens.
                    if (dtable.Rows.Count > 17)
                    {
                        // Row 0 maps to turnovr and row 17 to unrec_turnovr. Inserting or
                        // reordering a source row shifts every field after it, because no row
                        // carries its own field key here.
                        table5.turnovr = TryConvertToDouble(dtable.Rows[0]["val"]);
                        table5.unbil_rev_beg = TryConvertToDouble(dtable.Rows[1]["val"]);
                        table5.unadj_adv_end = TryConvertToDouble(dtable.Rows[2]["val"]);
                        table5.dmd_sup = TryConvertToDouble(dtable.Rows[3]["val"]);
                        table5.crd_nts_issued = TryConvertToDouble(dtable.Rows[4]["val"]);
                        table5.trd_dis = TryConvertToDouble(dtable.Rows[5]["val"]);
                        table5.turnovr_apr_jun = TryConvertToDouble(dtable.Rows[6]["val"]);
                        table5.unbil_rev_end = TryConvertToDouble(dtable.Rows[7]["val"]);
                        table5.unadj_adv_beg = TryConvertToDouble(dtable.Rows[8]["val"]);
                        table5.crd_note_acc = TryConvertToDouble(dtable.Rows[9]["val"]);
                        table5.adj_dta = TryConvertToDouble(dtable.Rows[10]["val"]);
                        table5.turnovr_comp = TryConvertToDouble(dtable.Rows[11]["val"]);
                        table5.adj_turn_sec = TryConvertToDouble(dtable.Rows[12]["val"]);
                        table5.adj_turn_fef = TryConvertToDouble(dtable.Rows[13]["val"]);
                        table5.adj_turn_othrsn = TryConvertToDouble(dtable.Rows[14]["val"]);
                        table5.annul_turn_adj = TryConvertToDouble(dtable.Rows[15]["val"]);
                        table5.annul_turn_decl = TryConvertToDouble(dtable.Rows[16]["val"]);
                        table5.unrec_turnovr = TryConvertToDouble(dtable.Rows[17]["val"]);
                    }
                    //Table-6
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    // Rows whose reason is empty are removed by the filter before numbering, so a
                    // table with only blank reasons yields an empty list.
                    dv.RowFilter = "mst_id='6' and reason<>''";
                    dtable = dv.ToTable();
                    rsn = new List<GSTRJson_Save9C.Rsn>();
                    for (int i = 0; i < dtable.Rows.Count; i++)
                    {
                        var rsn1 = new GSTRJson_Save9C.Rsn();
                        // Numbers follow the filtered rows, not the stored ones. For example,
                        // reasons found in the 2nd, 5th and 6th stored rows become RSN1, RSN2 and
                        // RSN3.
                        rsn1.number = "RSN" + (i + 1);
                        // ReplaceUnknownChars runs before the length check, so the 1000-character
                        // limit applies to the replaced text, not to the stored text.
                        rsn1.desc = ReplaceUnknownChars(Convert.ToString(dtable.Rows[i]["reason"]));
                        rsn.Add(rsn1);

                        // A reason that is too long is still kept in the list. Only a message
                        // carrying its 1-based position is passed to Write9CError.
                        if (rsn1.desc.Length > 1000)
                        { Write9CError("Table-6", "S.No." + (i + 1), "Reasons for Un - Reconciled ifference in Annual Gross Turnover, not more than 1000 characters!"); }
                    }
                    // The list is assigned even when it is empty, which replaces any list Table-6
                    // started with.
                    auditedData.table6.rsn = rsn;

                    //Table-7
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    dv.RowFilter = "mst_id='7'";
                    dtable = dv.ToTable();
                    GSTRJson_Save9C.Table7 table7 = auditedData.table7;
                    // Table-7 needs at least 7 rows, read as rows 0 to 6; with fewer rows no
                    // Table-7 field is set.
                    if (dtable.Rows.Count > 6)
                    {
                        table7.annul_turn_adj = TryConvertToDouble(dtable.Rows[0]["val"]);
                        table7.othr_turnovr = TryConvertToDouble(dtable.Rows[1]["val"]);
                        table7.zero_sup = TryConvertToDouble(dtable.Rows[2]["val"]);
                        table7.rev_sup = TryConvertToDouble(dtable.Rows[3]["val"]);
                        table7.tax_turn_adj = TryConvertToDouble(dtable.Rows[4]["val"]);
                        table7.tax_turn_annul = TryConvertToDouble(dtable.Rows[5]["val"]);
                        table7.unrec_tax_turn = TryConvertToDouble(dtable.Rows[6]["val"]);
                    }

                    //Table-8
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    // Same reason pattern as Table-6, now for mst_id 8. The message passed on does
                    // not state the limit, but the limit checked is the same 1000 characters.
                    dv.RowFilter = "mst_id='8' and reason<>''";
                    dtable = dv.ToTable();
                    rsn = new List<GSTRJson_Save9C.Rsn>();
                    for (int i = 0; i < dtable.Rows.Count; i++)
                    {
                        var rsn1 = new GSTRJson_Save9C.Rsn();
                        rsn1.number = "RSN" + (i + 1);
                        rsn1.desc = ReplaceUnknownChars(Convert.ToString(dtable.Rows[i]["reason"]));
                        rsn.Add(rsn1);

                        if (rsn1.desc.Length > 1000)
                        { Write9CError("Table-8", "S.No." + (i + 1), "Reasons for Un - Reconciled difference in taxable turnover!"); }
                    }
                    auditedData.table8.rsn = rsn;
                }

                //6.Reconcilition Tax Payable

                //Table-9

                //9(iii)(inter) Demand and Refund
                //9(iv)(late) Late fee payable and paid
                //9(v)(pen) Penalty payable and paid
                //9(vi)(oth) Other Demands and refund
                //9(vii)(tot_amt_payable) Total amount payable
                //9(viii)(tot_amt_paid) Total amount paid

                ds = GetGstr9cDataByPart_Data_ex(finYear, 3, codeno, "");
                // Part 3 supplies Tables 9, 10 and 11. Each of them is read only when this part
                // has a table with rows.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    //Table-9
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    dv.RowFilter = "mst_id='9'";
                    dtable = dv.ToTable();

                    // Table-9 collects one Rate entry per tax rate, followed by fixed adjustment
                    // rows that are read by index.
                    GSTRJson_Save9C.Table9 table9 = auditedData.table9;
                    List<GSTRJson_Save9C.Rate> rate = new List<GSTRJson_Save9C.Rate>();
                    // The minimum number of rows grows with the year: more than 17 for 2019, more
                    // than 18 for 2020 and 2021, and more than 19 from 2022. This matches the
                    // extra Others row from 2020 and the extra "6" rate row from 2022.
                    if (dtable.Rows.Count > 17 + (finYear >= 2020 ? 1 : 0) + (finYear >= 2022 ? 1 : 0))
                    {
                        // Each entry's position in the list is also its row index. From 2022 the
                        // list gains "6" after "5RC", which moves every later rate one row down.
                        string rates = "5,5RC,12,12RC,18,18RC,28,28RC,3,0.25,0.10";// row seq as per NIC "12" then "12RC"
                        if (finYear >= 2022)
                        { rates = "5,5RC,6,12,12RC,18,18RC,28,28RC,3,0.25,0.10"; }
                        string[] rateArray = rates.Split(',');
                        // The loop reads rows 0 to the rate count minus one: 11 rows before 2022
                        // and 12 rows from 2022.
                        for (int i = 0; i < rateArray.Length; i++)
                        {
                            var rateSample = new GSTRJson_Save9C.Rate();
                            rateSample.desc = rateArray[i];
                            // Every rate row supplies five columns, txval, cgst, sgst, igst and
                            // cess; txval goes into tax_val.
                            rateSample.tax_val = TryConvertToDouble(dtable.Rows[i]["txval"]);
                            rateSample.cgst = TryConvertToDouble(dtable.Rows[i]["cgst"]);
                            rateSample.sgst = TryConvertToDouble(dtable.Rows[i]["sgst"]);
                            rateSample.igst = TryConvertToDouble(dtable.Rows[i]["igst"]);
                            rateSample.cess = TryConvertToDouble(dtable.Rows[i]["cess"]);

                            // The "0.10" rate is kept only when its five amounts add up to more
                            // than zero. A row of zeros, or one whose amounts sum to zero or less,
                            // is left out of the list.
                            if (rateSample.desc == "0.10")
                            {
                                if ((rateSample.tax_val + rateSample.cgst + rateSample.sgst + rateSample.igst + rateSample.cess) > 0)
                                { rate.Add(rateSample); }
                            }
                            else
                            { rate.Add(rateSample); }
                        }

                        // An extra "6" entry with all amounts zero is appended after the loop when
                        // the year's rate list has no "6", so it is then the last item in the rate list.
                        var rateSample0 = new GSTRJson_Save9C.Rate();
                        rateSample0.desc = "6";
                        rateSample0.tax_val = TryConvertToDouble("0");
                        rateSample0.cgst = TryConvertToDouble("0");
                        rateSample0.sgst = TryConvertToDouble("0");
                        rateSample0.igst = TryConvertToDouble("0");
                        rateSample0.cess = TryConvertToDouble("0");
                        // Before 2022 this gives 11 or 12 entries, depending on whether "0.10" was
                        // kept. From 2022 the array already holds "6", so the list has 11 or 12
                        // entries with no added zero entry.
                        if (!rateArray.Contains("6"))
                        { rate.Add(rateSample0); }


                        table9.rate = rate;

                        // Rate rows beyond the first eleven (from 2020 also the "Others" row the
                        // year's layout stores after the rates) are dropped from this copy, so the
                        // adjustment rows of Table-9 then sit at positions 11 to 17, after the
                        // rate rows. Row 17 holds the unreconciled amount.
                        for (int r = 11; r < rateArray.Length + (finYear >= 2020 ? 1 : 0); r++)
                        { dtable.Rows.RemoveAt(11); }
                        // The loop above removes no rows for 2019 (bound 11), one row for 2020 and
                        // 2021 (bound 12), and two from 2022 (bound 13), each RemoveAt(11) pulling
                        // the next row up. The count check leaves at least 18 rows, so indexes 11
                        // to 17 exist.
                        table9.inter.cgst = TryConvertToDouble(dtable.Rows[11]["cgst"]);
                        table9.inter.sgst = TryConvertToDouble(dtable.Rows[11]["sgst"]);
                        table9.inter.igst = TryConvertToDouble(dtable.Rows[11]["igst"]);
                        table9.inter.cess = TryConvertToDouble(dtable.Rows[11]["cess"]);

                        table9.late_fee.cgst = TryConvertToDouble(dtable.Rows[12]["cgst"]);
                        table9.late_fee.sgst = TryConvertToDouble(dtable.Rows[12]["sgst"]);
                        table9.late_fee.igst = TryConvertToDouble(dtable.Rows[12]["igst"]);
                        table9.late_fee.cess = TryConvertToDouble(dtable.Rows[12]["cess"]);

                        table9.pen.cgst = TryConvertToDouble(dtable.Rows[13]["cgst"]);
                        table9.pen.sgst = TryConvertToDouble(dtable.Rows[13]["sgst"]);
                        table9.pen.igst = TryConvertToDouble(dtable.Rows[13]["igst"]);
                        table9.pen.cess = TryConvertToDouble(dtable.Rows[13]["cess"]);

                        table9.oth.cgst = TryConvertToDouble(dtable.Rows[14]["cgst"]);
                        table9.oth.sgst = TryConvertToDouble(dtable.Rows[14]["sgst"]);
                        table9.oth.igst = TryConvertToDouble(dtable.Rows[14]["igst"]);
                        table9.oth.cess = TryConvertToDouble(dtable.Rows[14]["cess"]);

                        table9.tot_amt_payable.cgst = TryConvertToDouble(dtable.Rows[15]["cgst"]);
                        table9.tot_amt_payable.sgst = TryConvertToDouble(dtable.Rows[15]["sgst"]);
                        table9.tot_amt_payable.igst = TryConvertToDouble(dtable.Rows[15]["igst"]);
                        table9.tot_amt_payable.cess = TryConvertToDouble(dtable.Rows[15]["cess"]);

                        table9.tot_amt_paid.cgst = TryConvertToDouble(dtable.Rows[16]["cgst"]);
                        table9.tot_amt_paid.sgst = TryConvertToDouble(dtable.Rows[16]["sgst"]);
                        table9.tot_amt_paid.igst = TryConvertToDouble(dtable.Rows[16]["igst"]);
                        table9.tot_amt_paid.cess = TryConvertToDouble(dtable.Rows[16]["cess"]);

                        // Row 17 gives unrec_amt. tot_amt_payable and tot_amt_paid come from rows
                        // 15 and 16 above, and all these rows read only the four tax columns, not
                        // txval.
                        table9.unrec_amt.cgst = TryConvertToDouble(dtable.Rows[17]["cgst"]);
                        table9.unrec_amt.sgst = TryConvertToDouble(dtable.Rows[17]["sgst"]);
                        table9.unrec_amt.igst = TryConvertToDouble(dtable.Rows[17]["igst"]);
                        table9.unrec_amt.cess = TryConvertToDouble(dtable.Rows[17]["cess"]);
                    }

                    //Table-10
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    // Table-10 reasons follow the Table-6 pattern: empty reasons are filtered out,
                    // the rest are numbered RSN1 onward, and any reason over 1000 characters is
                    // reported but kept.
                    dv.RowFilter = "mst_id='10' and reason<>''";
                    dtable = dv.ToTable();
                    rsn = new List<GSTRJson_Save9C.Rsn>();
                    for (int i = 0; i < dtable.Rows.Count; i++)
                    {
                        var rsn1 = new GSTRJson_Save9C.Rsn();
                        rsn1.number = "RSN" + (i + 1);
                        rsn1.desc = ReplaceUnknownChars(Convert.ToString(dtable.Rows[i]["reason"]));
                        rsn.Add(rsn1);

                        if (rsn1.desc.Length > 1000)
                        { Write9CError("Table-10", "S.No." + (i + 1), "Reasons for un-reconciled payment of amount!"); }
                    }
                    auditedData.table10.rsn = rsn;

                    //Table-11
                    //9(iii)(inter) Demand and Refund
                    //9(iv)(late) Late fee payable and paid
                    //9(v)(pen) Penalty payable and paid
                    //9(vi)(oth) Other Demands and refund

                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    dv.RowFilter = "mst_id='11'";
                    dtable = dv.ToTable();

                    GSTRJson_Save9C.Table11 table11 = auditedData.table11;
                    rate = new List<GSTRJson_Save9C.Rate>();
                    // Table-11 needs more than 10 rows for 2019, more than 11 for 2020 and 2021,
                    // and more than 12 from 2022.
                    if (dtable.Rows.Count > 10 + (finYear >= 2020 ? 1 : 0) + (finYear >= 2022 ? 1 : 0))
                    {
                        // Unlike Table-9 there are no RC rows, and the last rate is written "0.1".
                        // Every rate, including "0.1", is added whatever its amounts.
                        string rates = "5,12,18,28,3,0.25,0.1";
                        if (finYear >= 2022)
                        { rates = "5,6,12,18,28,3,0.25,0.1"; }
                        string[] rateArray = rates.Split(',');
                        for (int i = 0; i < rateArray.Length; i++)
                        {
                            var rateSample = new GSTRJson_Save9C.Rate();
                            rateSample.desc = rateArray[i];
                            rateSample.tax_val = TryConvertToDouble(dtable.Rows[i]["txval"]);
                            rateSample.cgst = TryConvertToDouble(dtable.Rows[i]["cgst"]);
                            rateSample.sgst = TryConvertToDouble(dtable.Rows[i]["sgst"]);
                            rateSample.igst = TryConvertToDouble(dtable.Rows[i]["igst"]);
                            rateSample.cess = TryConvertToDouble(dtable.Rows[i]["cess"]);
                            rate.Add(rateSample);
                        }

                        // A zero "6" entry is appended here as well, when the list has no "6".
                        var rateSample0 = new GSTRJson_Save9C.Rate();
                        rateSample0.desc = "6";
                        rateSample0.tax_val = TryConvertToDouble("0");
                        rateSample0.cgst = TryConvertToDouble("0");
                        rateSample0.sgst = TryConvertToDouble("0");
                        rateSample0.igst = TryConvertToDouble("0");
                        rateSample0.cess = TryConvertToDouble("0");
                        // Before 2022 the list then has 8 entries, with the zero "6" last. From
                        // 2022 it also has 8 entries, with "6" second and read from row 1.
                        if (!rateArray.Contains("6"))
                        { rate.Add(rateSample0); }

                        table11.rate = rate;

                        // Rate rows beyond the first seven (from 2020 also the "Others" row after
                        // the rates) are dropped from this copy, so the interest, late fee,
                        // penalty and other rows of Table-11 are then at positions 7 to 10.
                        for (int r = 7; r < rateArray.Length + (finYear >= 2020 ? 1 : 0); r++)
                        { dtable.Rows.RemoveAt(7); }
                        // The removal loop above deletes nothing for 2019 (bound 7), one row for
                        // 2020 and 2021 (bound 8), and two rows from 2022 (bound 9). In every case
                        // inter, late_fee, pen and oth then come from rows 7 to 10.
                        table11.inter.cgst = TryConvertToDouble(dtable.Rows[7]["cgst"]);
                        table11.inter.sgst = TryConvertToDouble(dtable.Rows[7]["sgst"]);
                        table11.inter.igst = TryConvertToDouble(dtable.Rows[7]["igst"]);
                        table11.inter.cess = TryConvertToDouble(dtable.Rows[7]["cess"]);

                        table11.late_fee.cgst = TryConvertToDouble(dtable.Rows[8]["cgst"]);
                        table11.late_fee.sgst = TryConvertToDouble(dtable.Rows[8]["sgst"]);
                        table11.late_fee.igst = TryConvertToDouble(dtable.Rows[8]["igst"]);
                        table11.late_fee.cess = TryConvertToDouble(dtable.Rows[8]["cess"]);

                        table11.pen.cgst = TryConvertToDouble(dtable.Rows[9]["cgst"]);
                        table11.pen.sgst = TryConvertToDouble(dtable.Rows[9]["sgst"]);
                        table11.pen.igst = TryConvertToDouble(dtable.Rows[9]["igst"]);
                        table11.pen.cess = TryConvertToDouble(dtable.Rows[9]["cess"]);

                        table11.oth.cgst = TryConvertToDouble(dtable.Rows[10]["cgst"]);
                        table11.oth.sgst = TryConvertToDouble(dtable.Rows[10]["sgst"]);
                        table11.oth.igst = TryConvertToDouble(dtable.Rows[10]["igst"]);
                        table11.oth.cess = TryConvertToDouble(dtable.Rows[10]["cess"]);
                    }
                }

                //Table-12

                ds = GetGstr9cDataByPart_Data_ex(finYear, 4, codeno, "");
                // Part 4 supplies Tables 12 to 16, the input tax credit reconciliation and its
                // reasons.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    //Table-12
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    dv.RowFilter = "mst_id='12'";
                    dtable = dv.ToTable();
                    GSTRJson_Save9C.Table12 table12 = auditedData.table12;

                    // Table-12 needs at least 6 rows, mapped in order from itc_avail in row 0 to
                    // unrec_itc in row 5.
                    if (dtable.Rows.Count > 5)
                    {
                        table12.itc_avail = TryConvertToDouble(dtable.Rows[0]["val"]);
                        table12.itc_book_earl = TryConvertToDouble(dtable.Rows[1]["val"]);
                        table12.itc_book_curr = TryConvertToDouble(dtable.Rows[2]["val"]);
                        table12.itc_avail_audited = TryConvertToDouble(dtable.Rows[3]["val"]);
                        table12.itc_claim = TryConvertToDouble(dtable.Rows[4]["val"]);
                        table12.unrec_itc = TryConvertToDouble(dtable.Rows[5]["val"]);
                    }
                    //Table-13
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    // Table-13 reasons use the same filtered numbering and 1000-character check as
                    // Table-6.
                    dv.RowFilter = "mst_id='13' and reason<>''";
                    dtable = dv.ToTable();
                    rsn = new List<GSTRJson_Save9C.Rsn>();
                    for (int i = 0; i < dtable.Rows.Count; i++)
                    {
                        var rsn1 = new GSTRJson_Save9C.Rsn();
                        rsn1.number = "RSN" + (i + 1);
                        rsn1.desc = ReplaceUnknownChars(Convert.ToString(dtable.Rows[i]["reason"]));
                        rsn.Add(rsn1);

                        if (rsn1.desc.Length > 1000)
                        { Write9CError("Table-13", "S.No." + (i + 1), "Reasons for un - reconciled difference in ITC !"); }
                    }
                    auditedData.table13.rsn = rsn;

                    //Table-14
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    dv.RowFilter = "mst_id='14'";
                    dtable = dv.ToTable();

                    GSTRJson_Save9C.Table14 table14 = auditedData.table14;
                    List<GSTRJson_Save9C.Item> items = new List<GSTRJson_Save9C.Item>();

                    // Table-14 needs at least 23 rows: 20 item rows in the order of the code
                    // array, then three total rows at positions 20, 21 and 22.
                    if (dtable.Rows.Count > 22)
                    {
                        // Each code's position in the array is its row index, so the codes must
                        // stay in the same order as the source rows.
                        string[] itemArray = { "PURCHS", "FRTCAR", "POFUEL", "IMPGDS", "RNTEXP", "GDSLST", "RYLTES", "EMPCST", "CONCHR", "BNKCHR", "ENTCHR", "STNEXP", "RPRMNT", "OTRMIS", "CAPGDS", "ANEXP1", "ANEXP2", "ANEXP3", "ANEXP4", "ANEXP5" };
                        for (int i = 0; i < itemArray.Length; i++)
                        {
                            var itemSample = new GSTRJson_Save9C.Item();
                            itemSample.desc = itemArray[i];
                            // Each item takes three columns: val, itcamt into itc_amt, and
                            // elgitc_avl into itc_avail.
                            itemSample.val = TryConvertToDouble(dtable.Rows[i]["val"]);
                            itemSample.itc_amt = TryConvertToDouble(dtable.Rows[i]["itcamt"]);
                            itemSample.itc_avail = TryConvertToDouble(dtable.Rows[i]["elgitc_avl"]);

                            // The last three codes are optional. They are dropped when val,
                            // itc_amt and itc_avail sum to exactly zero, but kept when the sum is
                            // negative. The "0.10" rate in Table-9 differs: it needs a positive
                            // sum.
                            if (itemSample.desc == "ANEXP3" || itemSample.desc == "ANEXP4" || itemSample.desc == "ANEXP5")
                            {
                                if ((itemSample.val + itemSample.itc_amt + itemSample.itc_avail) != 0)
                                { items.Add(itemSample); }
                            }
                            else
                            { items.Add(itemSample); }
                        }
                        table14.items = items;

                        // Only elgitc_avl is read from the three total rows; their val and itcamt
                        // columns are not used.
                        table14.tot_elig_itc.itc_avail = TryConvertToDouble(dtable.Rows[20]["elgitc_avl"]);
                        table14.itc_claim.itc_avail = TryConvertToDouble(dtable.Rows[21]["elgitc_avl"]);
                        table14.unrec_itc.itc_avail = TryConvertToDouble(dtable.Rows[22]["elgitc_avl"]);
                    }

                    //Table-15
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    // Table-15 reasons follow the same pattern as Table-13, including the
                    // identical error text.
                    dv.RowFilter = "mst_id='15' and reason<>''";
                    dtable = dv.ToTable();
                    rsn = new List<GSTRJson_Save9C.Rsn>();
                    for (int i = 0; i < dtable.Rows.Count; i++)
                    {
                        var rsn1 = new GSTRJson_Save9C.Rsn();
                        rsn1.number = "RSN" + (i + 1);
                        rsn1.desc = ReplaceUnknownChars(Convert.ToString(dtable.Rows[i]["reason"]));
                        rsn.Add(rsn1);

                        if (rsn1.desc.Length > 1000)
                        { Write9CError("Table-15", "S.No." + (i + 1), "Reasons for un - reconciled difference in ITC !"); }
                    }
                    auditedData.table15.rsn = rsn;

                    //Table-16
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    dv.RowFilter = "mst_id='16'";
                    dtable = dv.ToTable();

                    GSTRJson_Save9C.Table16 table16 = auditedData.table16;
                    // Table-16 needs at least 6 rows. Each row's val goes to one field, from cgst
                    // in row 0 to pen in row 5.
                    if (dtable.Rows.Count > 5)
                    {
                        table16.cgst = TryConvertToDouble(dtable.Rows[0]["val"]);
                        table16.sgst = TryConvertToDouble(dtable.Rows[1]["val"]);
                        table16.igst = TryConvertToDouble(dtable.Rows[2]["val"]);
                        table16.cess = TryConvertToDouble(dtable.Rows[3]["val"]);
                        table16.inter = TryConvertToDouble(dtable.Rows[4]["val"]);
                        table16.pen = TryConvertToDouble(dtable.Rows[5]["val"]);
                    }
                }
                #endregion

                //Table-17 , 18 Annexure

                ds = GetGstr9cDataByPart_Data_ex(finYear, 5, codeno, "");
                // Part 5 supplies Table-17, the additional liability, under mst_id "P5" rather
                // than a plain number.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    //Table-17
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    dv.RowFilter = "mst_id='P5'";
                    dtable = dv.ToTable();

                    GSTRJson_Save9C.AddLiab table17 = auditedData.add_liab;
                    List<GSTRJson_Save9C.TaxPay> tax_pay = new List<GSTRJson_Save9C.TaxPay>();

                    // Table-17 needs at least 15 rows for 2019, 16 for 2020 and 2021, and 17 from
                    // 2022.
                    if (dtable.Rows.Count > 14 + (finYear >= 2020 ? 1 : 0) + (finYear >= 2022 ? 1 : 0))
                    {
                        // Seven or eight rate heads come first, then eight non-rate heads from INP
                        // to OTH. The removal index used below depends on exactly eight heads
                        // following the rates.
                        string taxs = "5,12,18,28,3,0.25,0.1,INP,INT,LAT,PEN,ANO,ERP,OUD,OTH";
                        if (finYear >= 2022)
                        { taxs = "5,6,12,18,28,3,0.25,0.1,INP,INT,LAT,PEN,ANO,ERP,OUD,OTH"; }
                        string[] taxArray = taxs.Split(',');
                        // From 2020 the "Others" row stored after the rate rows is dropped from
                        // this copy, so the heads from INP on keep their rows.
                        if (finYear >= 2020)
                        { dtable.Rows.RemoveAt(taxArray.Length - 8); }
                        // The removal above deletes row 7 for 2020 and 2021 (15 minus 8) and row 8
                        // from 2022 (16 minus 8), the first row after the rates; 2019 keeps all
                        // rows. The count check then leaves at least 15 or 16 rows, one for each
                        // head read here.
                        for (int i = 0; i < taxArray.Length; i++)
                        {
                            var taxSample = new GSTRJson_Save9C.TaxPay();
                            taxSample.desc = taxArray[i];
                            // Each head takes val plus the four tax columns. The rate heads and
                            // the non-rate heads share the same columns.
                            taxSample.val = TryConvertToDouble(dtable.Rows[i]["val"]);
                            taxSample.igst = TryConvertToDouble(dtable.Rows[i]["igst"]);
                            taxSample.cgst = TryConvertToDouble(dtable.Rows[i]["cgst"]);
                            taxSample.sgst = TryConvertToDouble(dtable.Rows[i]["sgst"]);
                            taxSample.cess = TryConvertToDouble(dtable.Rows[i]["cess"]);
                            tax_pay.Add(taxSample);
                        }

                        // A zero "6" entry is appended after the mapped rows, when the list has no "6".
                        var taxSample0 = new GSTRJson_Save9C.TaxPay();
                        taxSample0.desc = "6";
                        taxSample0.val = TryConvertToDouble("0");
                        taxSample0.igst = TryConvertToDouble("0");
                        taxSample0.cgst = TryConvertToDouble("0");
                        taxSample0.sgst = TryConvertToDouble("0");
                        taxSample0.cess = TryConvertToDouble("0");
                        // Before 2022 this leaves 16 entries, with "6" after OTH. From 2022 the 16
                        // entries already include "6" as the second head, read from row 1.
                        if (!taxArray.Contains("6"))
                        { tax_pay.Add(taxSample0); }

                        // tax_pay is assigned only when the count check passes; otherwise Table-17
                        // keeps the list it started with.
                        table17.tax_pay = tax_pay;
                    }
                }

                // Every certificate field starts as empty text, so a missing part-6 row leaves the
                // field empty in the payload rather than null.
                string line0 = string.Empty;
                string other_member_no = line0;
                string info_stat = line0;
                string place = line0;
                string doc_stat = line0;
                string audit_date = line0;
                string audit_typ = line0;
                string isagree = line0;
                string ishave = line0;
                string name = line0;
                string gstin_ = line0;
                string date = line0;
                string taxpayer_name = line0;
                string cash_to_date = line0;
                string cash_from_date = line0;
                string end_date = line0;
                string beg_date = line0;
                string acc_typ = line0;
                string bal_sheet_date = line0;
                string fno = line0;
                string building = line0;
                string road = line0;
                string city = line0;
                string district = line0;
                string state = line0;
                string pin_code = line0;
                string member_no = line0;
                string signatory2 = line0;
                string single_pronoun = line0;
                string me_us = line0;
                string my_our = line0;
                string bno = string.Empty;
                // pan starts empty and, from the first reset on, also serves as the empty string
                // copied into the address fields between row kinds.
                string pan = bno;

                // Part 6 also receives the flag text and the mode. Its first table holds several
                // row kinds told apart by add_type: blank for the general fields, then auditor,
                // address, qualification, principal, additional and conductedby.
                ds = Get9cPart6CertificDDLTmplt_Rpt_ex(finYear, 6, codeno, isAuditors, auditors);

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    // The row with an empty add_type carries the general certificate fields, and
                    // only its first row is read.
                    dv.RowFilter = "add_type=''";
                    dtable = dv.ToTable();

                    // Without a general row, every field below stays empty and none of its checks
                    // run, yet the empty values still flow into the payload and the certificate
                    // sentences.
                    if (dtable.Rows.Count > 0)
                    {
                        DataRow drow = dtable.Rows[0];
                        single_pronoun = Convert.ToString(drow["pronoun_txt"]);
                        // An empty pronoun is reported but still used. The generated sentences
                        // then read, for example, "1.  have examined the-".
                        if (IsNullOrEmpty_comm(single_pronoun))
                        { Write9CError("Certificate", "pronoun", "Auditor status either I or We not selected!"); }

                        // my_our and me_us are not stored as fields; they appear only inside the
                        // generated sentences, lower-cased there.
                        my_our = Convert.ToString(drow["my_our_txt"]);  //not in json
                        me_us = Convert.ToString(drow["me_us_txt"]);    //not in json
                       
                        // TryConvertToDate is asked for dd/MM/yyyy text. The required check and
                        // the regexDate check run independently, so one bad date can raise two
                        // messages.
                        bal_sheet_date = TryConvertToDate(drow["bal_sheet_date"], "dd/MM/yyyy");
                        if (IsNullOrEmpty_comm(bal_sheet_date))
                        { Write9CError("Certificate", "bal_sheet_date", "balance sheet date is required!"); }
                        if (!IsRegexMatched(bal_sheet_date, regexDate))
                        { Write9CError("Certificate", "bal_sheet_date", "balance sheet date is not valid!"); }

                        acc_typ = Convert.ToString(drow["acc_typ_txt"]);
                        if (IsNullOrEmpty_comm(acc_typ))
                        { Write9CError("Certificate", "acc_typ", "Select P& L or Income & ependiture account from given combo box!"); }

                        beg_date = TryConvertToDate(drow["beg_date"], "dd/MM/yyyy");
                        if (IsNullOrEmpty_comm(beg_date))
                        { Write9CError("Certificate", "beg_date", "Audited Financial Statement start date blank!"); }
                        if (!IsRegexMatched(beg_date, regexDate))
                        { Write9CError("Certificate", "beg_date", "Audited Financial Statement start date not valid!"); }

                        end_date = TryConvertToDate(drow["end_date"], "dd/MM/yyyy");
                        if (IsNullOrEmpty_comm(end_date))
                        { Write9CError("Certificate", "end_date", "Audited Financial Statement end date blank!"); }
                        if (!IsRegexMatched(end_date, regexDate))
                        { Write9CError("Certificate", "end_date", "Audited Financial Statement end date not valid!"); }

                        // Cash-flow dates are optional: only a non-empty value is checked. An
                        // empty one is later replaced by the literal "DD/MM/YYYY" in both the data
                        // and the text.
                        cash_from_date = TryConvertToDate(drow["cash_from_date"], "dd/MM/yyyy");
                        if (!IsNullOrEmpty_comm(cash_from_date))
                        { if (!IsRegexMatched(cash_from_date, regexDate))
                            { Write9CError("Certificate", "cash_from_date", "Cash flow statement from date is not valid!"); }
                        }

                        cash_to_date = TryConvertToDate(drow["cash_to_date"], "dd/MM/yyyy");
                        if (!IsNullOrEmpty_comm(cash_to_date))
                        {
                            if (!IsRegexMatched(cash_to_date, regexDate))
                            { Write9CError("Certificate", "cash_to_date", "Cash flow statement to date is not valid!"); }
                        }

                        taxpayer_name = Convert.ToString(drow["taxpayer_name"]);
                        if (IsNullOrEmpty_comm(taxpayer_name))
                        { Write9CError("Certificate", "taxpayer_name", "Taxpayer Name is required!"); }
                        // Length checks go through TryConvertToString. A 100-character name is
                        // reported, while a 99-character name passes.
                        if (TryConvertToString(taxpayer_name).Length > 99)
                        { Write9CError("Certificate", "taxpayer_name", "Taxpayer Name is not more than 99 characters!"); }
                        if (!IsRegexMatched(taxpayer_name, regexAlphNumDotSpc))
                        { Write9CError("Certificate", "taxpayer_name", "Taxpayer Name is not valid!"); }

                        // This GSTIN comes from the certificate row, not from the gstin parameter.
                        // It is used only in the mode-1 data and the mode-1 sentence.
                        gstin_ = Convert.ToString(drow["gstin"]);
                        if (IsNullOrEmpty_comm(gstin_))
                        { Write9CError("Certificate", "gstin", "Gstin is required!"); }
                        if (!IsRegexMatched(gstin_, regexGSTIN))
                        { Write9CError("Certificate", "gstin", "Gstin is not valid!"); }

                       
                        // doc_stat is checked for both modes and is inserted verbatim as the start
                        // of section 2's second line.
                        doc_stat = Convert.ToString(drow["doc_stat_txt"]);
                        if (IsNullOrEmpty_comm(doc_stat))
                        { Write9CError("Certificate", "doc_stat", "Books of account maintained or not maintained related check box blank!"); }

                        // These three answers feed only the mode-1 certificate. In mode 2 they
                        // stay empty and are never checked.
                        if (auditors == 1)
                        {
                            ishave = Convert.ToString(drow["ishave_txt"]);
                            if (IsNullOrEmpty_comm(ishave))
                            { Write9CError("Certificate", "ishave", "Books of account kept or not is required!"); }

                            isagree = Convert.ToString(drow["isagree_txt"]);
                            if (IsNullOrEmpty_comm(isagree))
                            { Write9CError("Certificate", "isagree", "Cash flow Statement in agreement or not with books is required!"); }

                            info_stat = Convert.ToString(drow["info_stat"]);
                            if (IsNullOrEmpty_comm(info_stat))
                            { Write9CError("Certificate", "info_stat", "Information and explanations have optained or not is required!"); }
                        }

                        // place and date are read for both modes. They go into add_liab, cert_data
                        // and the signature.
                        place = Convert.ToString(drow["place"]);
                        if (IsNullOrEmpty_comm(place))
                        { Write9CError("Certificate", "place", "Place is required!"); }
                        if (TryConvertToString(place).Length > 60)
                        { Write9CError("Certificate", "place", "Place is not more than 60 characters!"); }

                        date = TryConvertToDate(drow["date"], "dd/MM/yyyy");
                        if (IsNullOrEmpty_comm(date))
                        { Write9CError("Certificate", "date", "Date is required!"); }
                        if (!IsRegexMatched(date, regexDate))
                        { Write9CError("Certificate", "date", "Date is not valid!"); }

                        // Mode 2 reads the name, act, report date and membership number of the
                        // auditor who conducted the other audit.
                        if (auditors == 2)
                        {
                            name = Convert.ToString(drow["name"]);
                            if (IsNullOrEmpty_comm(name))
                            { Write9CError("Certificate", "name", "Other Auditor name is blank!"); }
                            if (TryConvertToString(name).Length > 99)
                            { Write9CError("Certificate", "name", "Other Auditor name is not more than 99 characters!"); }
                            if (!IsRegexMatched(name, regexAlphNumDotSpc))
                            { Write9CError("Certificate", "name", "Other Auditor name is Invalid!"); }

                            audit_typ = Convert.ToString(drow["audit_typ"]);
                            if (IsNullOrEmpty_comm(audit_typ))
                            { Write9CError("Certificate", "audit_typ", "Name of act under which other audit done is blank!"); }
                            if (TryConvertToString(audit_typ).Length > 99)
                            { Write9CError("Certificate", "audit_typ", "Name of act under which other audit done is not more than 99 characters!"); }


                            audit_date = TryConvertToDate(drow["audit_date"], "dd/MM/yyyy");
                            if (IsNullOrEmpty_comm(audit_date))
                            { Write9CError("Certificate", "audit_date", "Other audit date is blank!"); }
                            if (!IsRegexMatched(audit_date, regexDate))
                            { Write9CError("Certificate", "audit_date", "Other audit date is invalid!"); }

                            // The length and digit checks run on the raw value, and leading zeros
                            // are removed only afterwards. So an 8-character value such as
                            // "00012345" passes the limit before RemovePrefixZero is applied.
                            other_member_no = Convert.ToString(drow["bea_mem_no"]);
                            if (IsNullOrEmpty_comm(other_member_no))
                            { Write9CError("Certificate", "member_no", "Other auditor membership no. is required!"); }
                            if (TryConvertToString(other_member_no).Length > 8)
                            { Write9CError("Certificate", "member_no", "Other auditor membership no. is not more than 8 characters!"); }
                            if (!IsRegexMatched(other_member_no, regexInt))
                            { Write9CError("Certificate", "member_no", "Other auditor membership no. can be numeric only!"); }
                            other_member_no = RemovePrefixZero(other_member_no);
                        }

                    }
                    // table18 is taken from the same add_liab member that Table-17 filled. place
                    // and date are set here even when the general row was missing, as empty text.
                    GSTRJson_Save9C.AddLiab table18 = auditedData.add_liab;
                    table18.place = place;
                    table18.date = date;



                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    // The auditor row supplies the GST auditor's address, name, membership number
                    // and PAN, all trimmed before any check.
                    dv.RowFilter = "add_type='auditor'";
                    dtable = dv.ToTable();

                    if (dtable.Rows.Count > 0)
                    {
                        DataRow drow = dtable.Rows[0];
                        bno = Convert.ToString(drow["bno"]).Trim();
                        fno = Convert.ToString(drow["fno"]).Trim();
                        building = Convert.ToString(drow["building"]).Trim();
                        road = Convert.ToString(drow["road"]).Trim();
                        city = Convert.ToString(drow["city"]).Trim();
                        district = Convert.ToString(drow["district"]).Trim();
                        state = Convert.ToString(drow["state_txt"]).Trim();
                        pin_code = Convert.ToString(drow["pin_code"]).Trim();

                        // Building number, road, city, district, state and PIN are required; floor
                        // and building name are only length-checked, so they may be empty.
                        if (IsNullOrEmpty_comm(bno))
                        { Write9CError("Certificate", "bno", "Building No /Flat No (GST auditor) is required!"); }
                        if (TryConvertToString(bno).Length > 60)
                        { Write9CError("Certificate", "bno", "Building No /Flat No (GST auditor) is not more than 60 characters!"); }

                        if (TryConvertToString(fno).Length > 60)
                        { Write9CError("Certificate", "fno", "floor number (GST auditor) is not more than 60 characters!"); }

                        if (TryConvertToString(building).Length > 60)
                        { Write9CError("Certificate", "building", "building name (GST auditor) is not more than 60 characters!"); }

                        if (IsNullOrEmpty_comm(road))
                        { Write9CError("Certificate", "road", "Road/Street (GST auditor) is required!"); }
                        if (TryConvertToString(road).Length > 60)
                        { Write9CError("Certificate", "road", "Road/Street (GST auditor) is not more than 60 characters!"); }

                        if (IsNullOrEmpty_comm(city))
                        { Write9CError("Certificate", "city", "City/Town/Locality/Village (GST auditor) is required!"); }
                        if (TryConvertToString(city).Length > 60)
                        { Write9CError("Certificate", "city", "City/Town/Locality/Village (GST auditor) is not more than 60 characters!"); }

                        if (IsNullOrEmpty_comm(district))
                        { Write9CError("Certificate", "district", "District (GST auditor) is required!"); }
                        if (TryConvertToString(district).Length > 60)
                        { Write9CError("Certificate", "district", "District (GST auditor) is not more than 60 characters!"); }

                        if (IsNullOrEmpty_comm(state))
                        { Write9CError("Certificate", "state", "State (GST auditor) is required!"); }

                        if (IsNullOrEmpty_comm(pin_code))
                        { Write9CError("Certificate", "pin_code", "Pin Code (GST auditor) is required!"); }
                        if (!IsRegexMatched(pin_code, regexPinCode6))
                        { Write9CError("Certificate", "pin_code", "Pin Code (GST auditor) is not valid!"); }

                        // signatory2 is the GST auditor's name. It goes into add_liab, cert_data
                        // and the signature.
                        signatory2 = Convert.ToString(drow["signatory"]).Trim();

                        if (IsNullOrEmpty_comm(signatory2))
                        { Write9CError("Certificate", "signatory", "GST auditor name is Blank!"); }
                        if (TryConvertToString(signatory2).Length > 99)
                        { Write9CError("Certificate", "signatory", "GST auditor name is not more than 99 characters!"); }
                        if (!IsRegexMatched(signatory2, regexAlphNumDotSpc))
                        { Write9CError("Certificate", "signatory", "GST auditor name is invalid!"); }


                        member_no = Convert.ToString(drow["mem_no"]).Trim();

                        if (IsNullOrEmpty_comm(member_no))
                        { Write9CError("Certificate", "mem_no", "GST auditor membership number is blank!"); }
                        if (TryConvertToString(member_no).Length > 8)
                        { Write9CError("Certificate", "mem_no", "GST auditor membership number is not more than 8 characters!"); }
                        if (!IsRegexMatched(member_no, regexInt))
                        { Write9CError("Certificate", "mem_no", "GST auditor membership number is Invalid!"); }
                        // The membership number is checked for length and digits before its
                        // leading zeros are removed, as for the other auditor above.
                        member_no = RemovePrefixZero(member_no);

                        // PAN has no required check; an empty value faces only the regexPAN check.
                        pan = Convert.ToString(drow["pan"]).Trim();
                        if (!IsRegexMatched(pan, regexPAN))
                        { Write9CError("Certificate", "pan_no", "GST auditor PAN number is invalid!"); }

                    }

                    // These assignments run whenever part 6 had rows. A missing auditor row
                    // therefore leaves every address field empty, and pin_code is converted from
                    // empty text.
                    table18.audit_addr.bno = bno;
                    table18.audit_addr.fno = fno;
                    table18.audit_addr.building = building;
                    table18.audit_addr.road = road;
                    table18.audit_addr.city = city;
                    table18.audit_addr.district = district;
                    table18.audit_addr.state = state;
                    // pin_code is checked as text but stored as the number TryConvertToInt
                    // returns.
                    table18.audit_addr.pin_code = TryConvertToInt(pin_code);
                    table18.signatory = signatory2;
                    table18.mem_no = member_no;
                    table18.pan_no = pan;

                }

                // Fields are joined with ", " even when empty, so an empty floor and building
                // leave ", , " gaps. If all eight fields are empty the result is ", , , , , , , ".
                // This also runs when part 6 had no rows.
                string audit_addr = string.Empty;
                audit_addr = bno + ", ";
                audit_addr = audit_addr + fno + ", ";
                audit_addr = audit_addr + building + ", ";
                audit_addr = audit_addr + road + ", ";
                audit_addr = audit_addr + city + ", ";
                audit_addr = audit_addr + district + ", ";
                audit_addr = audit_addr + state + ", ";
                audit_addr = audit_addr + pin_code;

                //Table-18 (a) Common To Both Auditors, (b) Auditor Only, (c) Principal of business only, (d) Qualification

                var signature = new GSTRJson_Save9C.Signature();
                // One signature object is built for both modes and attached to whichever
                // certificate text part is filled below.
                signature.line0 = "(Signature and stamp/Seal of the Auditor)";
                signature.place = place;
                signature.nameOfTheSignatory = signatory2;
                signature.membershipNo = member_no;
                signature.date = date;
                signature.fullAddress = audit_addr;

                // cert_data is filled for both modes. The signatory, membership number and
                // audit_addr here are the GST auditor's, read from the auditor row.
                GSTRJson_Save9C.Certificate certificate = jSave.gstr9cdata.certificate;
                GSTRJson_Save9C.CertData cert_data = certificate.cert_data;
                cert_data.pronoun = single_pronoun;
                cert_data.bal_sheet_date = bal_sheet_date;
                cert_data.acc_typ = acc_typ;
                cert_data.beg_date = beg_date;
                cert_data.end_date = end_date;
                // An empty cash-flow date becomes the literal "DD/MM/YYYY", the same placeholder
                // the sentences use.
                cert_data.cash_from_date = IsNullOrEmpty_comm(cash_from_date) ? "DD/MM/YYYY" : cash_from_date;
                cert_data.cash_to_date = IsNullOrEmpty_comm(cash_to_date) ? "DD/MM/YYYY" : cash_to_date;
                cert_data.taxpayer_name = taxpayer_name;
                cert_data.doc_stat = doc_stat;

                cert_data.place = place;
                cert_data.signatory = signatory2;
                cert_data.mem_no = member_no;
                cert_data.date = date;

                GSTRJson_Save9C.AuditAddr cert_data_audit_addr = cert_data.audit_addr;
                cert_data_audit_addr.bno = bno;
                cert_data_audit_addr.fno = fno;
                cert_data_audit_addr.building = building;
                cert_data_audit_addr.road = road;
                cert_data_audit_addr.city = city;
                cert_data_audit_addr.district = district;
                cert_data_audit_addr.state = state;
                cert_data_audit_addr.pin_code = TryConvertToInt(pin_code);

                // The address variables, member_no and signatory2 are reset before the next row
                // kind, so a missing row cannot take over the previous row's values. Strings
                // already stored above keep their text, because this only changes the local
                // variables.
                pan = string.Empty;
                pin_code = pan;
                state = pan;
                district = pan;
                city = pan;
                road = pan;
                building = pan;
                fno = pan;
                bno = pan;
                member_no = pan;
                signatory2 = pan;

                dv.RowFilter = "";
                // The taxpayer address comes from the row whose add_type is address. Both modes'
                // sentences use it through add.
                dv = ds.Tables[0].DefaultView;
                dv.RowFilter = "add_type='address'";
                dtable = dv.ToTable();

                if (dtable.Rows.Count > 0)
                {
                    DataRow drow = dtable.Rows[0];
                    bno = Convert.ToString(drow["bno"]).Trim();
                    fno = Convert.ToString(drow["fno"]).Trim();
                    building = Convert.ToString(drow["building"]).Trim();
                    road = Convert.ToString(drow["road"]).Trim();
                    city = Convert.ToString(drow["city"]).Trim();
                    district = Convert.ToString(drow["district"]).Trim();
                    state = Convert.ToString(drow["state_txt"]).Trim();
                    pin_code = Convert.ToString(drow["pin_code"]).Trim();

                    // Same required fields and 60-character limits as the auditor address, with
                    // messages that carry no suffix.
                    if (IsNullOrEmpty_comm(bno))
                    { Write9CError("Certificate", "bno", "Building No /Flat No is required!"); }
                    if (TryConvertToString(bno).Length > 60)
                    { Write9CError("Certificate", "bno", "Building No /Flat No is not more than 60 characters!"); }

                    if (TryConvertToString(fno).Length > 60)
                    { Write9CError("Certificate", "fno", "floor number is not more than 60 characters!"); }

                    if (TryConvertToString(building).Length > 60)
                    { Write9CError("Certificate", "building", "building name is not more than 60 characters!"); }

                    if (IsNullOrEmpty_comm(road))
                    { Write9CError("Certificate", "road", "Road/Street is required!"); }
                    if (TryConvertToString(road).Length > 60)
                    { Write9CError("Certificate", "road", "Road/Street is not more than 60 characters!"); }

                    if (IsNullOrEmpty_comm(city))
                    { Write9CError("Certificate", "city", "City/Town/Locality/Village is required!"); }
                    if (TryConvertToString(city).Length > 60)
                    { Write9CError("Certificate", "city", "City/Town/Locality/Village is not more than 60 characters!"); }

                    if (IsNullOrEmpty_comm(district))
                    { Write9CError("Certificate", "district", "District is required!"); }
                    if (TryConvertToString(district).Length > 60)
                    { Write9CError("Certificate", "district", "District is not more than 60 characters!"); }

                    if (IsNullOrEmpty_comm(state))
                    { Write9CError("Certificate", "state", "State is required!"); }

                    if (IsNullOrEmpty_comm(pin_code))
                    { Write9CError("Certificate", "pin_code", "Pin Code is required!"); }
                    if (!IsRegexMatched(pin_code, regexPinCode6))
                    { Write9CError("Certificate", "pin_code", "Pin Code is not valid!"); }
                }
                string add = string.Empty;
                add = bno + ", ";
                add = add + fno + ", ";
                add = add + building + ", ";
                add = add + road + ", ";
                add = add + city + ", ";
                add = add + district + ", ";
                add = add + state + ", ";
                // add keeps the ", " separators for empty fields, as in audit_addr above.
                add = add + pin_code;

                GSTRJson_Save9C.Addr cert_data_addr = cert_data.addr;
                cert_data_addr.bno = bno;
                cert_data_addr.fno = fno;
                cert_data_addr.building = building;
                cert_data_addr.road = road;
                cert_data_addr.city = city;
                cert_data_addr.district = district;
                cert_data_addr.state = state;
                // The taxpayer address is stored in cert_data.addr for both modes; add is used
                // only in the sentences.
                cert_data_addr.pin_code = TryConvertToInt(pin_code);

                dv.RowFilter = "";
                dv = ds.Tables[0].DefaultView;
                dv.RowFilter = "add_type='qualification'";
                dtable = dv.ToTable();

                // A row counts only when qual_typeNm is non-empty. The S.No. in messages is the
                // row's position among all qualification rows, skipped rows included.
                var quals = new List<GSTRJson_Save9C.Qualification>();
                for (int i = 0; i < dtable.Rows.Count; i++)
                {
                    if (!IsNullOrEmpty_comm(dtable.Rows[i]["qual_typeNm"]))
                    {
                        var qual = new GSTRJson_Save9C.Qualification();

                        // qual_type is read from a different column than the one tested above, so
                        // a row can pass the filter and still be reported as missing its type.
                        qual.qual_type = Convert.ToString(dtable.Rows[i]["qual_type"]);
                        qual.value = ReplaceUnknownChars(Convert.ToString(dtable.Rows[i]["value"]));
                        // The qualification is added before it is checked, so an invalid entry
                        // stays in the list and only a message is recorded.
                        quals.Add(qual);

                        if (IsNullOrEmpty_comm(qual.qual_type))
                        { Write9CError("Certificate", "Qualification", "S.No.=" + (i + 1) + ", Qualification Type is required!"); }
                        if (IsNullOrEmpty_comm(qual.value))
                        { Write9CError("Certificate", "Qualification", "S.No.=" + (i + 1) + ", Qualification Value is required!"); }
                        if (TryConvertToString(qual.value).Length > 1000)
                        { Write9CError("Certificate", "Qualification", "S.No.=" + (i + 1) + ", Qualification Value is not more than 1000 characters!"); }
                    }
                }

                // Mode 1 fills cert_data.cert_textpartb1 and the matching cert_text part, while
                // mode 2 below fills the b2 pair. Exactly one block runs, because auditors is
                // always 1 or 2.
                if (auditors == 1)
                {
                    GSTRJson_Save9C.CertTextPartb1 cert_text_partb1 = certificate.cert_text.cert_text_partb1;
                    GSTRJson_Save9C.CertDatapartb1 cert_data_partb1 = cert_data.cert_textpartb1;

                    cert_data_partb1.ishave = ishave;
                    cert_data_partb1.isagree = isagree;
                    cert_data_partb1.info_stat = info_stat;

                    // Only mode 1 carries the certificate-row GSTIN into the data.
                    cert_data_partb1.gstin = gstin_;

                    // A reset before the principal row keeps the taxpayer address values out of it
                    // when that row is missing.
                    pan = string.Empty;
                    pin_code = pan;
                    state = pan;
                    district = pan;
                    city = pan;
                    road = pan;
                    building = pan;
                    fno = pan;
                    bno = pan;
                    member_no = pan;
                    signatory2 = pan;

                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    // The principal place of business is required in mode 1. Its missing fields
                    // are reported with the "(Principal place of business)" suffix.
                    dv.RowFilter = "add_type='principal'";
                    dtable = dv.ToTable();

                    if (dtable.Rows.Count > 0)
                    {
                        DataRow drow = dtable.Rows[0];
                        bno = Convert.ToString(drow["bno"]).Trim();
                        fno = Convert.ToString(drow["fno"]).Trim();
                        building = Convert.ToString(drow["building"]).Trim();
                        road = Convert.ToString(drow["road"]).Trim();
                        city = Convert.ToString(drow["city"]).Trim();
                        district = Convert.ToString(drow["district"]).Trim();
                        state = Convert.ToString(drow["state_txt"]).Trim();
                        pin_code = Convert.ToString(drow["pin_code"]).Trim();

                        if (IsNullOrEmpty_comm(bno))
                        { Write9CError("Certificate", "bno", "Building No /Flat No (Principal place of business) is required!"); }
                        if (TryConvertToString(bno).Length > 60)
                        { Write9CError("Certificate", "bno", "Building No /Flat No (Principal place of business) is not more than 60 characters!"); }

                        if (TryConvertToString(fno).Length > 60)
                        { Write9CError("Certificate", "fno", "floor number (Principal place of business) is not more than 60 characters!"); }

                        if (TryConvertToString(building).Length > 60)
                        { Write9CError("Certificate", "building", "building name (Principal place of business) is not more than 60 characters!"); }

                        if (IsNullOrEmpty_comm(road))
                        { Write9CError("Certificate", "road", "Road/Street (Principal place of business) is required!"); }
                        if (TryConvertToString(road).Length > 60)
                        { Write9CError("Certificate", "road", "Road/Street (Principal place of business) is not more than 60 characters!"); }

                        if (IsNullOrEmpty_comm(city))
                        { Write9CError("Certificate", "city", "City/Town/Locality/Village (Principal place of business) is required!"); }
                        if (TryConvertToString(city).Length > 60)
                        { Write9CError("Certificate", "city", "City/Town/Locality/Village (Principal place of business) is not more than 60 characters!"); }

                        if (IsNullOrEmpty_comm(district))
                        { Write9CError("Certificate", "district", "District (Principal place of business) is required!"); }
                        if (TryConvertToString(district).Length > 60)
                        { Write9CError("Certificate", "district", "District (Principal place of business) is not more than 60 characters!"); }

                        if (IsNullOrEmpty_comm(state))
                        { Write9CError("Certificate", "state", "State (Principal place of business) is required!"); }

                        if (IsNullOrEmpty_comm(pin_code))
                        { Write9CError("Certificate", "pin_code", "Pin Code (Principal place of business) is required!"); }
                        if (!IsRegexMatched(pin_code, regexPinCode6))
                        { Write9CError("Certificate", "pin_code", "Pin Code (Principal place of business) is not valid!"); }
                    }
                    // add1 is built even when the principal row is missing; it then consists of
                    // separators only.
                    string add1 = string.Empty;
                    add1 = bno + ", ";
                    add1 = add1 + fno + ", ";
                    add1 = add1 + building + ", ";
                    add1 = add1 + road + ", ";
                    add1 = add1 + city + ", ";
                    add1 = add1 + district + ", ";
                    add1 = add1 + state + ", ";
                    add1 = add1 + pin_code;

                    GSTRJson_Save9C.PrincipalAddr principal_addr = cert_data_partb1.principal_addr;
                    principal_addr.bno = bno;
                    principal_addr.fno = fno;
                    principal_addr.building = building;
                    principal_addr.road = road;
                    principal_addr.city = city;
                    principal_addr.district = district;
                    principal_addr.state = state;
                    principal_addr.pin_code = TryConvertToInt(pin_code);

                    // A second reset keeps the principal address out of the additional address
                    // when no additional row exists.
                    pan = string.Empty;
                    pin_code = pan;
                    state = pan;
                    district = pan;
                    city = pan;
                    road = pan;
                    building = pan;
                    fno = pan;
                    bno = pan;
                    member_no = pan;
                    signatory2 = pan;

                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    dv.RowFilter = "add_type='additional'";
                    dtable = dv.ToTable();

                    if (dtable.Rows.Count > 0)
                    {
                        DataRow drow = dtable.Rows[0];
                        bno = Convert.ToString(drow["bno"]).Trim();
                        fno = Convert.ToString(drow["fno"]).Trim();
                        building = Convert.ToString(drow["building"]).Trim();
                        road = Convert.ToString(drow["road"]).Trim();
                        city = Convert.ToString(drow["city"]).Trim();
                        district = Convert.ToString(drow["district"]).Trim();
                        state = Convert.ToString(drow["state_txt"]).Trim();
                        pin_code = Convert.ToString(drow["pin_code"]).Trim();

                        // The additional place is optional. Its fields are checked only when at
                        // least one of the eight is non-empty, and then all the required ones must
                        // be present.
                        if (!IsNullOrEmpty_comm(bno) || !IsNullOrEmpty_comm(fno) || !IsNullOrEmpty_comm(building) || !IsNullOrEmpty_comm(road) || !IsNullOrEmpty_comm(city) || !IsNullOrEmpty_comm(district) || !IsNullOrEmpty_comm(state) || !IsNullOrEmpty_comm(pin_code))
                        {
                            if (IsNullOrEmpty_comm(bno))
                            { Write9CError("Certificate", "bno", "Building No /Flat No (Additional place of business) is required!"); }
                            if (TryConvertToString(bno).Length > 60)
                            { Write9CError("Certificate", "bno", "Building No /Flat No (Additional place of business) is not more than 60 characters!"); }

                            if (TryConvertToString(fno).Length > 60)
                            { Write9CError("Certificate", "fno", "floor number (Additional place of business) is not more than 60 characters!"); }

                            if (TryConvertToString(building).Length > 60)
                            { Write9CError("Certificate", "building", "building name (Additional place of business) is not more than 60 characters!"); }

                            if (IsNullOrEmpty_comm(road))
                            { Write9CError("Certificate", "road", "Road/Street (Additional place of business) is required!"); }
                            if (TryConvertToString(road).Length > 60)
                            { Write9CError("Certificate", "road", "Road/Street (Additional place of business) is not more than 60 characters!"); }

                            if (IsNullOrEmpty_comm(city))
                            { Write9CError("Certificate", "city", "City/Town/Locality/Village (Additional place of business) is required!"); }
                            if (TryConvertToString(city).Length > 60)
                            { Write9CError("Certificate", "city", "City/Town/Locality/Village (Additional place of business) is not more than 60 characters!"); }

                            if (IsNullOrEmpty_comm(district))
                            { Write9CError("Certificate", "district", "District (Additional place of business) is required!"); }
                            if (TryConvertToString(district).Length > 60)
                            { Write9CError("Certificate", "district", "District (Additional place of business) is not more than 60 characters!"); }

                            if (IsNullOrEmpty_comm(state))
                            { Write9CError("Certificate", "state", "State (Additional place of business) is required!"); }

                            if (IsNullOrEmpty_comm(pin_code))
                            { Write9CError("Certificate", "pin_code", "Pin Code (Additional place of business) is required!"); }
                            if (!IsRegexMatched(pin_code, regexPinCode6))
                            { Write9CError("Certificate", "pin_code", "Pin Code (Additional place of business) is not valid!"); }
                        }
                    }
                    // With no additional place, add2 is ", , , , , , , ", and that text still
                    // appears in sentence (C).
                    string add2 = string.Empty;
                    add2 = bno + ", ";
                    add2 = add2 + fno + ", ";
                    add2 = add2 + building + ", ";
                    add2 = add2 + road + ", ";
                    add2 = add2 + city + ", ";
                    add2 = add2 + district + ", ";
                    add2 = add2 + state + ", ";
                    add2 = add2 + pin_code;

                    GSTRJson_Save9C.AddAddr add_addr = cert_data_partb1.add_addr;
                    add_addr.bno = bno;
                    add_addr.fno = fno;
                    add_addr.building = building;
                    add_addr.road = road;
                    add_addr.city = city;
                    add_addr.district = district;
                    add_addr.state = state;
                    add_addr.pin_code = TryConvertToInt(pin_code);

                    // Slot 1 reports whether an additional place was given: 0 when all eight
                    // fields are empty, 1 when any field has text.
                    if ((IsNullOrEmpty_comm(bno) && IsNullOrEmpty_comm(fno) && IsNullOrEmpty_comm(building) && IsNullOrEmpty_comm(road) && IsNullOrEmpty_comm(city) && IsNullOrEmpty_comm(district) && IsNullOrEmpty_comm(state) && IsNullOrEmpty_comm(pin_code)))
                        outValues[1] = 0;
                    else
                        outValues[1] = 1;

                    // The same quals list object is attached to both the data part and the text
                    // part, so a later change to one shows in the other.
                    cert_data_partb1.qualifications = quals;

                    // The sentences are assembled from the values read above; an empty value
                    // leaves a gap in the sentence instead of stopping the build.
                    cert_text_partb1.section1.line0 = "1. " + single_pronoun + " have examined the-";
                    cert_text_partb1.section1.line1 = "(a) balance sheet as on " + bal_sheet_date;
                    cert_text_partb1.section1.line2 = "(b) the " + acc_typ + " for the period beginning from " + beg_date + " to ending on " + end_date + " and";
                    // The taxpayer's name, address and certificate-row GSTIN end sentence (c), and
                    // empty cash dates show as "DD/MM/YYYY".
                    cert_text_partb1.section1.line3 = "(c) the cash flow statement for the period beginning from " + (IsNullOrEmpty_comm(cash_from_date) ? "DD/MM/YYYY" : cash_from_date) + " to ending on " + (IsNullOrEmpty_comm(cash_to_date) ? "DD/MM/YYYY" : cash_to_date) + ", attached herewith, of M/s " + taxpayer_name + " (Name), " + add + " (Address), " + gstin_ + " (GSTIN).";
                    // The pronoun is lower-cased here unless it is I, so "We" becomes "we"
                    // mid-sentence while "I" stays unchanged.
                    cert_text_partb1.section2.line0 = "2. Based on " + my_our.ToLower() + " audit " + (single_pronoun.ToLower() == "i" ? "I" : single_pronoun.ToLower()) + " report that the said registered person-";
                    cert_text_partb1.section2.line1 = doc_stat + " as required by the IGST/CGST/State/UTGST Act, 2017 and the rules/notifications made/issued thereunder:";
                    cert_text_partb1.section3.sec_3a.line0 = "3.(a) " + single_pronoun + " report the following observations/ comments / discrepancies /inconsistencies; if any:";
                    cert_text_partb1.section3.sec_3b.line0 = "3.(b) " + single_pronoun + " further report that, -";
                    cert_text_partb1.section3.sec_3b.line1 = "(A) " + single_pronoun + " " + info_stat + " the information and explanations which, to the best of " + my_our.ToLower() + " knowledge and belief, were necessary for the purpose of the audit.";
                    cert_text_partb1.section3.sec_3b.line2 = "(B) In " + my_our.ToLower() + " opinion, proper books of account " + ishave + " kept by the registered person so far as appears from " + my_our.ToLower() + " examination of the books.";
                    // Sentence (C) always names both addresses. With no additional place, add2 is
                    // bare separators and sits directly before "additional place of business".
                    cert_text_partb1.section3.sec_3b.line3 = "(C) " + single_pronoun + " certify that the balance sheet, the " + acc_typ + " and the cash flow Statement are " + isagree + " with the books of account maintained at the Principal place of business at " + add1 + " and " + add2 + " additional place of business within the State.";

                    cert_text_partb1.section4.line0 = "4. The documents required to be furnished under section 35 (5) of the CGST Act/SGST Act and Reconciliation Statement required to be furnished under section 44(2) of the CGST Act/SGST Act is annexed herewith in Form No. GSTR-9C";
                    // my_our and me_us are lower-cased where they are inserted, so their stored
                    // case does not matter.
                    cert_text_partb1.section5.line0 = "5. In " + my_our.ToLower() + " opinion and to the best of " + my_our.ToLower() + " information and according to explanations given to " + me_us.ToLower() + ", the particulars given in the said Form No.GSTR-9C are true and fair subject to following observations/qualifications, if any:";
                    cert_text_partb1.qualifications = quals;
                    cert_text_partb1.signature = signature;
                }
                // Mode 2 takes the other auditor's details from the general row and that auditor's
                // address from the conductedby row.
                if (auditors == 2)
                {
                    GSTRJson_Save9C.CertTextPartb2 cert_text_partb2 = certificate.cert_text.cert_text_partb2;
                    GSTRJson_Save9C.CertDatapartb2 cert_data_partb2 = cert_data.cert_textpartb2;

                    cert_data_partb2.audit_typ = audit_typ;
                    cert_data_partb2.audit_date = audit_date;
                    // member_no here is the other auditor's number after RemovePrefixZero, not the
                    // GST auditor's number.
                    cert_data_partb2.member_no = other_member_no;

                    pan = string.Empty;
                    pin_code = pan;
                    state = pan;
                    district = pan;
                    city = pan;
                    road = pan;
                    building = pan;
                    fno = pan;
                    bno = pan;
                    member_no = pan;
                    signatory2 = pan;
                    // A reset before the conductedby row keeps the taxpayer address out of it when
                    // that row is missing.
                    dv.RowFilter = "";
                    dv = ds.Tables[0].DefaultView;
                    dv.RowFilter = "add_type='conductedby'";
                    dtable = dv.ToTable();

                    if (dtable.Rows.Count > 0)
                    {
                        DataRow drow = dtable.Rows[0];
                        bno = Convert.ToString(drow["bno"]).Trim();
                        fno = Convert.ToString(drow["fno"]).Trim();
                        building = Convert.ToString(drow["building"]).Trim();
                        road = Convert.ToString(drow["road"]).Trim();
                        city = Convert.ToString(drow["city"]).Trim();
                        district = Convert.ToString(drow["district"]).Trim();
                        state = Convert.ToString(drow["state_txt"]).Trim();
                        pin_code = Convert.ToString(drow["pin_code"]).Trim();

                        // Same required fields and limits as the other address kinds, with the
                        // "(Other auditor)" suffix.
                        if (IsNullOrEmpty_comm(bno))
                        { Write9CError("Certificate", "bno", "Building No /Flat No (Other auditor) is required!"); }
                        if (TryConvertToString(bno).Length > 60)
                        { Write9CError("Certificate", "bno", "Building No /Flat No (Other auditor) is not more than 60 characters!"); }

                        if (TryConvertToString(fno).Length > 60)
                        { Write9CError("Certificate", "fno", "floor number (Other auditor) is not more than 60 characters!"); }

                        if (TryConvertToString(building).Length > 60)
                        { Write9CError("Certificate", "building", "building name (Other auditor) is not more than 60 characters!"); }

                        if (IsNullOrEmpty_comm(road))
                        { Write9CError("Certificate", "road", "Road/Street (Other auditor) is required!"); }
                        if (TryConvertToString(road).Length > 60)
                        { Write9CError("Certificate", "road", "Road/Street (Other auditor) is not more than 60 characters!"); }

                        if (IsNullOrEmpty_comm(city))
                        { Write9CError("Certificate", "city", "City/Town/Locality/Village (Other auditor) is required!"); }
                        if (TryConvertToString(city).Length > 60)
                        { Write9CError("Certificate", "city", "City/Town/Locality/Village (Other auditor) is not more than 60 characters!"); }

                        if (IsNullOrEmpty_comm(district))
                        { Write9CError("Certificate", "district", "District (Other auditor) is required!"); }
                        if (TryConvertToString(district).Length > 60)
                        { Write9CError("Certificate", "district", "District (Other auditor) is not more than 60 characters!"); }

                        if (IsNullOrEmpty_comm(state))
                        { Write9CError("Certificate", "state", "State (Other auditor) is required!"); }

                        if (IsNullOrEmpty_comm(pin_code))
                        { Write9CError("Certificate", "pin_code", "Pin Code (Other auditor) is required!"); }
                        if (!IsRegexMatched(pin_code, regexPinCode6))
                        { Write9CError("Certificate", "pin_code", "Pin Code (Other auditor) is not valid!"); }
                    }
                    // add3 is built even when the conductedby row is missing; it then consists of
                    // separators only.
                    string add3 = string.Empty;
                    add3 = bno + ", ";
                    add3 = add3 + fno + ", ";
                    add3 = add3 + building + ", ";
                    add3 = add3 + road + ", ";
                    add3 = add3 + city + ", ";
                    add3 = add3 + district + ", ";
                    add3 = add3 + state + ", ";
                    add3 = add3 + pin_code;

                    GSTRJson_Save9C.ConductedBy conducted_by = cert_data_partb2.conducted_by;
                    // The name comes from the general row, while the address comes from the
                    // conductedby row.
                    conducted_by.name = name;
                    conducted_by.addr.bno = bno;
                    conducted_by.addr.fno = fno;
                    conducted_by.addr.building = building;
                    conducted_by.addr.road = road;
                    conducted_by.addr.city = city;
                    conducted_by.addr.district = district;
                    conducted_by.addr.state = state;
                    conducted_by.addr.pin_code = TryConvertToInt(pin_code);

                    // As in mode 1, one quals list object is shared by the data part and the text
                    // part.
                    cert_data_partb2.qualifications = quals;

                    // The opening sentence puts the taxpayer name and address, the other auditor's
                    // name and address, that auditor's membership number, the act and the report
                    // date into one line.
                    cert_text_partb2.section1.line0 = single_pronoun + " report that the audit of the books of accounts and the financial statements of M/s. " + taxpayer_name + ", " + add + " (Name and address of the assessee with GSTIN) was conducted by M/s. " + name + ", " + add3 + " (full name and address of auditor along with status), bearing membership number " + other_member_no + " in pursuance of the provisions of the " + audit_typ + " Act, and " + single_pronoun + " annex hereto a copy of their audit report dated " + audit_date + " along with a copy of each of :-";
                    cert_text_partb2.section1.line1 = "(a) balance sheet as on " + bal_sheet_date;
                    cert_text_partb2.section1.line2 = "(b) the " + acc_typ + " for the period beginning from " + beg_date + " to ending on " + end_date;
                    // The cash-flow period uses the same "DD/MM/YYYY" placeholder for empty dates
                    // as mode 1.
                    cert_text_partb2.section1.line3 = "(c) the cash flow statement for the period beginning from " + (IsNullOrEmpty_comm(cash_from_date) ? "DD/MM/YYYY" : cash_from_date) + " to ending on " + (IsNullOrEmpty_comm(cash_to_date) ? "DD/MM/YYYY" : cash_to_date) + " and";
                    cert_text_partb2.section1.line4 = "(d) documents declared by the said Act to be part of, or annexed to, the " + acc_typ + " and balance sheet.";
                    cert_text_partb2.section2.line0 = "2. " + single_pronoun + " report that the said registered person-";
                    cert_text_partb2.section2.line1 = doc_stat + " as required by the IGST/CGST/State/UTGST Act, 2017 and the rules/notifications made/issued thereunder";
                    cert_text_partb2.section3.line0 = "3. The documents required to be furnished under section 35 (5) of the CGST Act/SGST Act and Reconciliation Statement required to be furnished under section 44(2) of the CGST Act/SGST Act is annexed herewith in Form No.GSTR-9C.";
                    // Like mode 1, the last sentence lower-cases my_our and me_us where they are
                    // inserted.
                    cert_text_partb2.section4.line0 = "4. In " + my_our.ToLower() + " opinion and to the best of " + my_our.ToLower() + " information and according to examination of books of account including other relevant documents and explanations given to " + me_us.ToLower() + ", the particulars given in the said Form No.9C are true and fair subject to the following observations/qualifications, if any:";
                    cert_text_partb2.qualifications = quals;
                    cert_text_partb2.signature = signature;

                }

                #region Upload Docs

                GSTRJson_Save9C.Dcupdtls uploaded_docs = jSave.dcupdtls;

                // Part 7 lists the uploaded documents. mst_id values 1 to 4 map to balance_sheet,
                // profitloss, otherdoc1 and otherdoc2.
                ds = Get9CUploadDocAll_ex(finYear, codeno, 7);
                dv.RowFilter = "";
                dv = ds.Tables[0].DefaultView;
                dv.RowFilter = "mst_id='1'";
                dtable = dv.ToTable();

                //balance_sheet
                List<GSTRJson_Save9C.BalanceSheet> balance_sheet = new List<GSTRJson_Save9C.BalanceSheet>();
                for (int i = 0; i < dtable.Rows.Count; i++)
                {
                    var balance_sheet1 = new GSTRJson_Save9C.BalanceSheet();
                    // Each document entry pairs the doc_id_gstn column with the doc_name column;
                    // no other column is read.
                    balance_sheet1.doc_id = Convert.ToString(dtable.Rows[i]["doc_id_gstn"]);
                    balance_sheet1.doc_nam = Convert.ToString(dtable.Rows[i]["doc_name"]);
                    balance_sheet.Add(balance_sheet1);
                }
                // An empty list is assigned when no document of that kind exists, so the field
                // never keeps its starting value.
                uploaded_docs.balance_sheet = balance_sheet;

                //profitloss
                dv.RowFilter = "";
                dv = ds.Tables[0].DefaultView;
                // The same filter-and-copy pattern repeats for mst_id 2, 3 and 4, each building
                // its own list type.
                dv.RowFilter = "mst_id='2'";
                dtable = dv.ToTable();

                List<GSTRJson_Save9C.Profitloss> profitloss = new List<GSTRJson_Save9C.Profitloss>();
                for (int i = 0; i < dtable.Rows.Count; i++)
                {
                    var profitloss1 = new GSTRJson_Save9C.Profitloss();
                    profitloss1.doc_id = Convert.ToString(dtable.Rows[i]["doc_id_gstn"]);
                    profitloss1.doc_nam = Convert.ToString(dtable.Rows[i]["doc_name"]);
                    profitloss.Add(profitloss1);
                }
                uploaded_docs.profitloss = profitloss;

                //otherdoc1
                dv.RowFilter = "";
                dv = ds.Tables[0].DefaultView;
                dv.RowFilter = "mst_id='3'";
                dtable = dv.ToTable();

                List<GSTRJson_Save9C.Otherdoc1> otherdoc1 = new List<GSTRJson_Save9C.Otherdoc1>();
                for (int i = 0; i < dtable.Rows.Count; i++)
                {
                    var otherdoc11 = new GSTRJson_Save9C.Otherdoc1();
                    otherdoc11.doc_id = Convert.ToString(dtable.Rows[i]["doc_id_gstn"]);
                    otherdoc11.doc_nam = Convert.ToString(dtable.Rows[i]["doc_name"]);
                    otherdoc1.Add(otherdoc11);
                }
                uploaded_docs.otherdoc1 = otherdoc1;

                //otherdoc2 
                dv.RowFilter = "";
                dv = ds.Tables[0].DefaultView;
                dv.RowFilter = "mst_id='4'";
                dtable = dv.ToTable();

                List<GSTRJson_Save9C.Otherdoc2> otherdoc2 = new List<GSTRJson_Save9C.Otherdoc2>();
                for (int i = 0; i < dtable.Rows.Count; i++)
                {
                    var otherdoc21 = new GSTRJson_Save9C.Otherdoc2();
                    otherdoc21.doc_id = Convert.ToString(dtable.Rows[i]["doc_id_gstn"]);
                    otherdoc21.doc_nam = Convert.ToString(dtable.Rows[i]["doc_name"]);
                    otherdoc2.Add(otherdoc21);
                }
                uploaded_docs.otherdoc2 = otherdoc2;
                #endregion

                // Slot 2 is assigned dterr_9c again here, after all the Write9CError calls above
                // have run.
                outValues[2] = dterr_9c;
                return jSave;

            }
            catch (Exception ex)
            {
                // Every exception reaches the caller, including the two thrown for the audit flag
                // and the act name, so no partly built payload is returned.
                throw ex;
            }

        }
    }
}
