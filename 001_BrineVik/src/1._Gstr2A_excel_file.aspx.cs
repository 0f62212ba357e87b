/*
 * Builds a reconciliation grid from the rows in ds.Tables[0], grouped by each distinct invid and
 * period pair. For each pair it picks the first row with source 'soft' and the first with source
 * 'gstn', and writes one output row for each side. It then compares their amounts and their
 * period, note number, place of supply and date, and may add a "Difference" row below them. The
 * "filter" query parameter decides which of these rows are written. Shared locals are cleared
 * between each group of rows so that values from one row do not leak into the next.
 */
using EvraNia;
using GstReporting;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page
{
    /// <summary>
    /// Returns a table in which each group holds a records row, then a GSTR-2A row, then an
    /// optional Difference row. Every row is added with the same sixteen values in the same order.
    /// </summary>
    DataTable print_GSTR_2B_Recon_recordwiseDetailsNotexlsx(int sheetno, string nature, DataSet ds)
    {
        string cFsStatus = "";
        string reverse_charge_status = "";
        string Matching_Criteria = "";
        string Period = "";
        string Note_No = "", Note_Date = "", Place_of_supply = "", Source = "", SrNo = "";
        string Invoice_Type = "";
        decimal IGST = 0, CGST = 0, SGST = 0, CESS = 0, Taxable_Value = 0;
        decimal Note_Value = 0;
        DataTable dt2 = new DataTable();

        // Column order must match the argument order of every dt2.Rows.Add call below, because the
        // rows are added by position. The decimal columns need decimal values or values that
        // convert to decimal.
        dt2.Columns.Add("Sr");
        dt2.Columns.Add("Source");
        dt2.Columns.Add("Period");
        dt2.Columns.Add("Note No");
        dt2.Columns.Add("Place of supply");
        dt2.Columns.Add("Note Date");
        dt2.Columns.Add("Note Type");
        dt2.Columns.Add("Note Value", typeof(decimal));
        dt2.Columns.Add("Taxable Value", typeof(decimal));
        dt2.Columns.Add("IGST", typeof(decimal));
        dt2.Columns.Add("CGST", typeof(decimal));
        dt2.Columns.Add("SGST", typeof(decimal));
        dt2.Columns.Add("CESS", typeof(decimal));
        dt2.Columns.Add("CFS");
        dt2.Columns.Add("RC");
        dt2.Columns.Add("Remark/Matching Criteria");
        string temp1 = "", temp2 = "", temp3 = "", temp4 = "", temp5 = "";
        string matchlevel_id = "";// for comparison of two amount
        string matchlevel_desc = "";
        int i_rec = 0, i_matchingexists = 0;
        // int.Parse throws if "year" or "period" is missing or not numeric, so the method fails
        // before any rows are built.
        int fy_year = int.Parse(QueryParams["year"]), period_month = int.Parse(QueryParams["period"]);
        string Client_gstIn = "" + QueryParams["ctin"], client_Name = "" + QueryParams["cname"];
        string trcd = "";
        string per1 = trcd, per2 = trcd;
        string idate_soft = trcd, idate_gstn = trcd;
        string pos_soft = trcd, pos_gstn = trcd;
        string inum_soft = trcd, inum_gstn = trcd;
        string temp_value = "";
        Coffice obj = new Coffice();
        DataRow dr = obj.GetClientDetailDro("Name", sCodeNo, 0);
        string c_name = dr["Name"].ToString();
        string gstNo = dr["GSTIN"].ToString();
        // Per-invoice soft, gstn and difference totals. They hold a single row's figures, not
        // sums, because only the first matching row of each source is read.
        decimal IGST_soft_Total = 0, CGST_soft_Total = 0, SGST_soft_Total = 0, CESS_soft_Total = 0, Taxable_Value_soft_Total = 0, Note_Value_soft_Total = 0;
        decimal IGST_gstn_Total = 0, CGST_gstn_Total = 0, SGST_gstn_Total = 0, CESS_gstn_Total = 0, Taxable_Value_gstn_Total = 0, Note_Value_gstn_Total = 0;
        decimal IGST_diff_Total = 0, CGST_diff_Total = 0, SGST_diff_Total = 0, CESS_diff_Total = 0, Taxable_Value_diff_Total = 0, Note_Value_diff_Total = 0;

        int iEntryNoCnt_soft = 0;
        DataRow[] rows_c = null;
        string WhereCondition = "";
        WhereCondition = "";
        rows_c = null;
        DataView view = ds.Tables[0].DefaultView;
        // Passing true to ToTable keeps only distinct (invid, period) pairs. Each pair yields one
        // group of output rows, in the order the pairs first appear.
        DataTable distinctValues = view.ToTable(true, "invid", "period");
        string invid = "", period = "";

        for (int i1 = 0; i1 < distinctValues.Rows.Count; i1++)
        {

            // Clears the text and amount fields, so a side with no matching row is written with
            // blank text and zero amounts.
            string remark_top = "";
            Matching_Criteria = remark_top; reverse_charge_status = remark_top; cFsStatus = remark_top; Invoice_Type = remark_top; Note_Date = remark_top;
            Place_of_supply = remark_top; Note_No = remark_top; Period = remark_top; Source = remark_top;
            decimal Note_Value_concatenate = 0;
            CESS = Note_Value_concatenate; SGST = Note_Value_concatenate; CGST = Note_Value_concatenate; IGST = Note_Value_concatenate;
            Taxable_Value = Note_Value_concatenate; Note_Value = Note_Value_concatenate;
            invid = distinctValues.Rows[i1]["invid"].ToString();
            period = distinctValues.Rows[i1]["period"].ToString();
            //------============== Soft ==============----------------------
            if (period.Trim() == "")
                WhereCondition = "invid = " + invid + " and source = 'soft'";
            else
                WhereCondition = "invid = " + invid + " and period = " + period + " and source = 'soft'";
            // When the pair's period is blank, the filter leaves out period and matches rows for
            // that invid in any period.
            rows_c = ds.Tables[0].Select(WhereCondition, "");
            // The serial number advances once per pair, even when filter 4 suppresses the records
            // row. Only the records row shows it; the GSTR-2A and Difference rows get a blank Sr.
            iEntryNoCnt_soft++;
            SrNo = iEntryNoCnt_soft.ToString();
            if (int.Parse(QueryParams["filter"]) != 4)
            {
                Source = "As per Records";
            }

            // Zeroing the totals here makes a missing side count as zero in the difference. For
            // example, records 1000 with no GSTR-2A row gives a difference of -1000.
            IGST_soft_Total = Note_Value_concatenate;
            CGST_soft_Total = Note_Value_concatenate;
            SGST_soft_Total = Note_Value_concatenate;
            CESS_soft_Total = Note_Value_concatenate;
            Taxable_Value_soft_Total = Note_Value_concatenate;
            Note_Value_soft_Total = Note_Value_concatenate;

            IGST_gstn_Total = Note_Value_concatenate;
            CGST_gstn_Total = Note_Value_concatenate;
            SGST_gstn_Total = Note_Value_concatenate;
            CESS_gstn_Total = Note_Value_concatenate;
            Taxable_Value_gstn_Total = Note_Value_concatenate;
            Note_Value_gstn_Total = Note_Value_concatenate;

            IGST_diff_Total = Note_Value_concatenate;
            CGST_diff_Total = Note_Value_concatenate;
            SGST_diff_Total = Note_Value_concatenate;
            CESS_diff_Total = Note_Value_concatenate;
            Taxable_Value_diff_Total = Note_Value_concatenate;
            Note_Value_diff_Total = Note_Value_concatenate;
            // i_rec and i_matchingexists flag whether a soft or gstn row was found in this group.
            // The later field comparisons run only when both are 1.
            i_rec = 0;
            i_matchingexists = 0;
            int ix = 0;
            // With filter 4, no records row is written and the soft totals stay zero.
            if (int.Parse(QueryParams["filter"]) != 4)
            {
                if (rows_c.Length > 0)
                {
                    i_rec = 1;
                    // per1, inum_soft, pos_soft and idate_soft are not cleared between groups.
                    // They are compared only when i_rec is set for the current group, so stale
                    // values from an earlier group are never used in a comparison.
                    per1 = rows_c[ix]["swperiod"].ToString();
                    Period = getMonthshortFirstThree(per1) + "," + rows_c[ix]["source_year"].ToString();
                    Note_No = rows_c[ix]["inum"].ToString();
                    inum_soft = Note_No;
                    Place_of_supply = gststatenamebygstcode(rows_c[ix]["pos"].ToString());
                    pos_soft = rows_c[ix]["pos"].ToString();
                    temp_value = rows_c[ix]["idt"].ToString();
                    // Convert.ToDateTime throws on a non-empty value it cannot parse. A blank date
                    // is left blank.
                    if (temp_value.Trim() != "")
                        temp_value = Convert.ToDateTime(temp_value).ToString("dd/MMM/yyyy");
                    idate_soft = temp_value;
                    Note_Date = temp_value;
                    Invoice_Type = GetDebitCredit(rows_c[ix]["ntty"].ToString());
                    Note_Value = CDec(rows_c[ix]["val"].ToString());
                    Note_Value_soft_Total = Note_Value;
                    Taxable_Value = CDec(rows_c[ix]["txval"].ToString());
                    Taxable_Value_soft_Total = Taxable_Value;
                    IGST = CDec(rows_c[ix]["iamt"].ToString());
                    IGST_soft_Total = IGST;
                    CGST = CDec(rows_c[ix]["camt"].ToString());
                    CGST_soft_Total = CGST;
                    SGST = CDec(rows_c[ix]["samt"].ToString());
                    SGST_soft_Total = SGST;
                    CESS = CDec(rows_c[ix]["csamt"].ToString());
                    CESS_soft_Total = CESS;
                    cFsStatus = getYesNo(rows_c[ix]["CFS"].ToString());
                    reverse_charge_status = getYesNo(rows_c[ix]["rchrg"].ToString());
                    Matching_Criteria = rows_c[ix]["remark"].ToString();
                    dt2.Rows.Add(SrNo, Source, Period, Note_No, Place_of_supply, Note_Date, Invoice_Type, Note_Value,
                            Taxable_Value, IGST, CGST, SGST, CESS, cFsStatus, reverse_charge_status, Matching_Criteria);
                }
                else
                {
                    // When there is no soft row, a placeholder row is still written, with the
                    // serial number, the source label and zero amounts.
                    dt2.Rows.Add(SrNo, Source, Period, Note_No, Place_of_supply, Note_Date, Invoice_Type, Note_Value,
                            Taxable_Value, IGST, CGST, SGST, CESS, cFsStatus, reverse_charge_status, Matching_Criteria);
                }
            }
            // Clears the records row's fields before the GSTR-2A side is read, so they cannot
            // appear on the GSTR-2A row.
            Matching_Criteria = remark_top; reverse_charge_status = remark_top; cFsStatus = remark_top; Invoice_Type = remark_top; Note_Date = remark_top;
            Place_of_supply = remark_top; Note_No = remark_top; Period = remark_top; Source = remark_top;
            Note_Value_concatenate = 0;
            CESS = Note_Value_concatenate; SGST = Note_Value_concatenate; CGST = Note_Value_concatenate; IGST = Note_Value_concatenate;
            Taxable_Value = Note_Value_concatenate; Note_Value = Note_Value_concatenate;

            //------============== Gstn ==============----------------------
            if (period.Trim() == "")
                WhereCondition = "invid = " + invid + " and source = 'gstn'";
            else
                WhereCondition = "invid = " + invid + " and period = " + period + " and source = 'gstn'";
            rows_c = ds.Tables[0].Select(WhereCondition, "");
            SrNo = "";
            // With filter 3, no GSTR-2A row is written and the Source label stays blank.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                Source = "As per GSTR-2A";
            }
            matchlevel_id = "";
            matchlevel_desc = "";

            if (int.Parse(QueryParams["filter"]) != 3)
            {

                if (rows_c.Length > 0)
                {
                    ix = 0;
                    i_matchingexists = 1;
                    // matchlevel_desc is taken only from the gstn row. If no gstn row exists it
                    // stays empty, which is not "ok", so a Difference row can still follow.
                    matchlevel_id = rows_c[ix]["matchlevel"].ToString();
                    matchlevel_desc = rows_c[ix]["matchlevel_desc"].ToString();
                    per2 = rows_c[ix]["swperiod"].ToString();
                    Period = getMonthshortFirstThree(per2) + "," + rows_c[ix]["source_year"].ToString();
                    temp_value = rows_c[ix]["inum"].ToString();
                    inum_gstn = temp_value;
                    Note_No = temp_value;
                    Place_of_supply = gststatenamebygstcode(rows_c[ix]["pos"].ToString());
                    pos_gstn = rows_c[ix]["pos"].ToString();
                    temp_value = rows_c[ix]["idt"].ToString();
                    if (temp_value.Trim() != "") temp_value = Convert.ToDateTime(temp_value).ToString("dd/MMM/yyyy");
                    idate_gstn = temp_value;
                    Note_Date = temp_value;
                    Invoice_Type = GetDebitCredit(rows_c[ix]["ntty"].ToString());
                    // The total and the displayed amount are read from the same column, so they
                    // are equal for the gstn side.
                    Note_Value_gstn_Total = CDec(rows_c[ix]["val"].ToString());
                    Note_Value = CDec(rows_c[ix]["val"].ToString());

                    Taxable_Value_gstn_Total = CDec(rows_c[ix]["txval"].ToString());
                    Taxable_Value = CDec(rows_c[ix]["txval"].ToString());

                    IGST_gstn_Total = CDec(rows_c[ix]["iamt"].ToString());
                    IGST = CDec(rows_c[ix]["iamt"].ToString());

                    CGST_gstn_Total = CDec(rows_c[ix]["camt"].ToString());
                    CGST = CDec(rows_c[ix]["camt"].ToString());

                    SGST_gstn_Total = CDec(rows_c[ix]["samt"].ToString());
                    SGST = CDec(rows_c[ix]["samt"].ToString());

                    CESS_gstn_Total = CDec(rows_c[ix]["csamt"].ToString());
                    CESS = CDec(rows_c[ix]["csamt"].ToString());

                    cFsStatus = getYesNo(rows_c[ix]["CFS"].ToString());
                    reverse_charge_status = getYesNo(rows_c[ix]["rchrg"].ToString());
                    Matching_Criteria = rows_c[ix]["remark"].ToString();

                    dt2.Rows.Add(SrNo, Source, Period, Note_No, Place_of_supply, Note_Date, Invoice_Type, Note_Value,
                              Taxable_Value, IGST, CGST, SGST, CESS, cFsStatus, reverse_charge_status, Matching_Criteria);
                }
                else
                {

                    dt2.Rows.Add(SrNo, Source, Period, Note_No, Place_of_supply, Note_Date, Invoice_Type, Note_Value,
                              Taxable_Value, IGST, CGST, SGST, CESS, cFsStatus, reverse_charge_status, Matching_Criteria);
                }
            }
            //----------------- Difference -------------------
            Note_Value_diff_Total = Note_Value_gstn_Total - Note_Value_soft_Total;
            // Each difference is gstn minus soft. For example, a soft taxable value of 800 and a
            // gstn value of 850 gives 50.
            Taxable_Value_diff_Total = Taxable_Value_gstn_Total - Taxable_Value_soft_Total;
            IGST_diff_Total = IGST_gstn_Total - IGST_soft_Total;
            CGST_diff_Total = CGST_gstn_Total - CGST_soft_Total;
            SGST_diff_Total = SGST_gstn_Total - SGST_soft_Total;
            CESS_diff_Total = CESS_gstn_Total - CESS_soft_Total;
            //--------------------------------------------
            temp1 = "";
            // Each text check runs only when both sides exist and matchlevel_desc, after trimming
            // and lowercasing, is not "ok". Otherwise temp1 to temp5 stay blank.
            if (i_matchingexists > 0 && i_rec > 0 && matchlevel_desc.Trim().Trim().ToLower() != "ok")
            {
                temp1 = fnMatchLevelText(matchlevel_id);
            }
            temp2 = "";
            if (i_matchingexists > 0 && i_rec > 0 && matchlevel_desc.Trim().Trim().ToLower() != "ok")
                temp2 = per2 == per1 ? "" : "Mismatch";
            temp3 = "";
            if (i_matchingexists > 0 && i_rec > 0 && matchlevel_desc.Trim().Trim().ToLower() != "ok")
                temp3 = inum_gstn == inum_soft ? "" : "Mismatch";
            temp4 = "";
            if (i_matchingexists > 0 && i_rec > 0 && matchlevel_desc.Trim().Trim().ToLower() != "ok")
                temp4 = pos_gstn == pos_soft ? "" : "Mismatch";
            temp5 = "";
            if (i_matchingexists > 0 && i_rec > 0 && matchlevel_desc.Trim().Trim().ToLower() != "ok")
                temp5 = idate_gstn == idate_soft ? "" : "Mismatch";

            // A group whose match level reads "ok" (for example "OK ") never gets a Difference
            // row, even if its amounts differ.
            if (matchlevel_desc.Trim().Trim().ToLower() != "ok")
            {
                // A Difference row is added if any field check reports "Mismatch", temp1 is
                // non-empty, or any of the six amount differences is non-zero. If one side is
                // missing and the other side's amounts are all zero and the text checks are blank,
                // no row is added.
                if (temp1.Trim() != "" || temp2.Trim() != "" || temp3.Trim() != "" || temp4.Trim() != ""
                || temp5.Trim() != "" || Note_Value_diff_Total != 0 || Taxable_Value_diff_Total != 0 || IGST_diff_Total != 0 ||
                CGST_diff_Total != 0 || SGST_diff_Total != 0 || CESS_diff_Total != 0)
                {
                    // The Difference row is written only when both sides are shown, that is, when
                    // filter is neither 3 nor 4.
                    if (int.Parse(QueryParams["filter"]) != 4 && int.Parse(QueryParams["filter"]) != 3)
                    {
                        // Clears the GSTR-2A values, so the Difference row carries no period, note
                        // number, date, type or flags, only amounts and a remark.
                        Matching_Criteria = remark_top; reverse_charge_status = remark_top; cFsStatus = remark_top; Invoice_Type = remark_top; Note_Date = remark_top;
                        Place_of_supply = remark_top; Note_No = remark_top; Period = remark_top; Source = remark_top;
                        Note_Value_concatenate = 0;
                        CESS = Note_Value_concatenate; SGST = Note_Value_concatenate; CGST = Note_Value_concatenate; IGST = Note_Value_concatenate;
                        Taxable_Value = Note_Value_concatenate; Note_Value = Note_Value_concatenate;
                        SrNo = "";
                        Source = "Difference";
                        // The Difference row's amounts are the six gstn-minus-soft differences.
                        Note_Value = Note_Value_diff_Total;
                        Taxable_Value = Taxable_Value_diff_Total;
                        IGST = IGST_diff_Total;
                        CGST = CGST_diff_Total;
                        SGST = SGST_diff_Total;
                        CESS = CESS_diff_Total;
                        // Only the match-level text becomes the remark. The period, note, place
                        // and date mismatches decide whether the row appears but are not written
                        // into it.
                        Matching_Criteria = temp1;
                        dt2.Rows.Add(SrNo, Source, Period, Note_No, Place_of_supply, Note_Date, Invoice_Type, Note_Value,
                            Taxable_Value, IGST, CGST, SGST, CESS, cFsStatus, reverse_charge_status, Matching_Criteria);
                    }
                }
            }
        }

        // If ds.Tables[0] has no rows, the table is returned with its columns and no data rows.
        return dt2;
    }

}
