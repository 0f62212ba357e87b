/*
 * Converts a workbook that has already been loaded into a DataSet, one DataTable per sheet, into
 * two output tables. "auditdata" holds the numbered tables of parts 1 to 5, and "certificatedata"
 * holds the part 6 certificate rows. ConvertExlDataInto9CTbl first picks the expected sheet names
 * and cell layouts from the file extension and the financial year. It throws if the sheets, GSTIN,
 * financial year or header answers don't fit. It then fetches a template for each part through
 * GetGstr9cDataByPart_Data_ex and MakeTableLike9C, filters it by mst_id, writes in the cell values
 * read through GetValueFromExlTbl, and merges each filled section into one accumulating table.
 * Cell-level problems go to Write9CError with the sheet name and the cell's label, and for xlsx
 * files the class members place_9c and date_9c are also set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using Excel;
using System.Windows.Forms;

namespace GSTREFiling
{
    public partial class GSTR9CComman:ClsComnFunAll
    {
        /// <summary>
        /// Returns a DataSet with "auditdata" as table 0 and "certificatedata" as table 1. fileextn
        /// must be exactly "xlsx" or "xlsm", lowercase and without a dot, because every branch
        /// compares with ==. finYear drives every layout choice through three bands: below 2020,
        /// 2020 to 2021, and 2022 onward. It must equal the first four characters of the financial
        /// year written in the workbook, and gstin must equal the workbook's GSTIN ignoring case.
        /// codeno is stamped onto template rows and certificate rows, while source reaches only the
        /// certificate rows.
        /// </summary>
        public DataSet ConvertExlDataInto9CTbl(string fileextn,DataSet dsexl,string codeno,int finYear,string gstin,string source)
        {
            // Cell descriptors handed to GetValueFromExlTbl, rebuilt for every sheet. Element 1 is
            // the label that Write9CError reports. After it, each entry lines up with one value
            // the code takes from the returned array. So { "0", "A", "2", "4", "5", "6", "7" }
            // feeds five columns, { "0", "A", "3", "5", "7" } three, and { "0", "A", "6" } only
            // one.
            string[][] oExlStruc = null;
            // Sheet names the workbook must contain. The check starts at idxTbl, so the leading
            // empty strings are placeholders that are never looked up.
            string[] tblName = null;
            // The 34 column names onto which the certificate template is projected. Every
            // certificate row has exactly these columns plus the five default-valued columns
            // appended later.
            string[] cerParamter = new string[] { "pronoun", "bal_sheet_date", "acc_typ", "beg_date", "end_date", "cash_from_date", "cash_to_date", "taxpayer_name", "doc_stat", "place", "signatory", "mem_no", "date", "add_type", "pick_frm_mstr", "bno", "fno", "building", "road", "city", "district", "state", "pin_code", "gstin", "name", "ishave", "isagree", "qual_type", "value", "audit_typ", "audit_date", "pan", "bea_mem_no", "info_stat" };
            // Result container. dt9c is added to it first and the certificate table second, which
            // fixes their indices 0 and 1.
            DataSet dsout = new DataSet();
            // Accumulates every filled section of parts 1 to 5 through Merge. It starts with no
            // columns and takes its schema from the first table merged into it.
            DataTable dt9c = new DataTable();
            DataSet dsData = new DataSet();
            // One view variable reused for every filter. It points at whichever table was filtered
            // most recently, and its RowFilter is blanked before it is re-pointed.
            DataView dv = new DataView();
            DataTable dt = new DataTable();
            // Template for the part currently being read. It is replaced for parts 2, 3, 4 and 5
            // and finally reused for the projected certificate template.
            DataTable tbl = new DataTable();
            // Copy of the sheet currently being read, so reads never touch the caller's tables.
            // After part 5 it still holds "PT V", and the PAN lookup and the xlsx signatory block
            // depend on that.
            DataTable dt5 = new DataTable();
            DataRow dr = null;
            // GSTIN exactly as written on the header sheet. It is compared with the gstin
            // parameter without regard to case.
            string tbl5gstin = string.Empty;
            // Year parsed from the workbook, distinct from the finYear parameter it is checked
            // against. It stays 0 when the sheet value is empty or shorter than four characters,
            // and 0 then fails the comparison with any real year.
            int finyear = 0;
            // First holds the raw Yes/No answer, then "Y" or "N". It stays empty from 2020 onward
            // because the question is only read for earlier years, and it flows into the part 1
            // row, the certificate template call and the liable_to_audit column.
            string isNegligTaxable = string.Empty;
            // 1 for a "Y" answer, 2 for "N", and 0 from 2020 onward. It chooses between the two
            // Part B sheets and is passed to the certificate template, and it becomes the part_b
            // default.
            int partbtype = 0;

            // Receives tables 1 to 3 of the certificate template. Merge appends their rows and
            // adds any column the table lacks, so one table holds the union of their schemas.
            DataTable certdt = new DataTable();
            DataColumn column = new DataColumn();
            // idxTbl is the first tblName index checked and tblCount the exclusive bound. tblCount
            // is also the minimum number of sheets the workbook must contain.
            int idxTbl = 0;
            int tblCount = 0;
            try
            {
                // The xlsx layout uses one fixed list of 13 sheet names whatever the year, with no
                // "Home" or Part B sheets.
                if(fileextn == "xlsx")
                {
                    tblName = new string[] { "PT II (5)", "PT II (6)", "PT II (7)", "PT II (8)", "PT III (9)", "PT III (10)", "PT III (11)", "PT IV (12)", "PT IV(13)", "PT IV (14)", "PT IV (15)", "PT IV (16)", "PT V" };
                    idxTbl = 0; tblCount = 13;
                }
                else if (fileextn == "xlsm")
                {
                    if (finYear < 2020)
                    {
                        // Before 2020 the xlsm layout adds "Home" and the two Part B sheets. Index
                        // 0 is a placeholder, so 16 names are checked while at least 17 sheets are
                        // required in total.
                        tblName = new string[] { "", "Home", "PT II (5)", "PT II (6)", "PT II (7)", "PT II (8)", "PT III (9)", "PT III (10)", "PT III (11)", "PT IV (12)", "PT IV(13)", "PT IV (14)", "PT IV (15)", "PT IV (16)", "PT V", "Part B (i)", "Part B (ii)" };
                        idxTbl = 1; tblCount = 17;
                    }
                    else if (finYear <= 2021)
                    {
                        // For 2020 and 2021 the Part B sheets are gone and two placeholders lead
                        // the list. Indices 2 to 14, thirteen names, are checked, and at least 15
                        // sheets are required.
                        tblName = new string[] { "", "","Home", "PT II (5)", "PT II (6)", "PT II (7)", "PT II (8)", "PT III (9)", "PT III (10)", "PT III (11)", "PT IV (12)", "PT IV(13)", "PT IV (14)", "PT IV (15)", "PT IV (16)", "PT V"};
                        idxTbl = 2; tblCount = 15;
                    }
                    else
                    {
                        // The list from 2022 is the same as for 2020-2021. These years differ only
                        // in the cell layouts chosen further down.
                        tblName = new string[] { "", "", "Home", "PT II (5)", "PT II (6)", "PT II (7)", "PT II (8)", "PT III (9)", "PT III (10)", "PT III (11)", "PT IV (12)", "PT IV(13)", "PT IV (14)", "PT IV (15)", "PT IV (16)", "PT V" };
                        idxTbl = 2; tblCount = 15;
                    }
                }
                // Rejects a null DataSet or one with too few sheets before any name is looked up.
                // With an extension other than xlsx or xlsm, tblName stays null and tblCount stays
                // 0, so neither this check nor the name loop rejects anything.
                if (dsexl == null || dsexl.Tables.Count < tblCount)
                {
                    throw new Exception("Please select valid 9c excel file!");
                }
                // Every expected sheet must exist under its name. Extra sheets in the workbook are
                // ignored.
                for(int i=idxTbl;i<tblCount;i++)
                {
                    if(!dsexl.Tables.Contains(tblName[i]))
                    {
                        throw new Exception("Please select valid 9c excel file!");
                    }
                }

                // Header values are read from the first data sheet: "PT II (5)" in xlsx files and
                // "Home" in xlsm files.
                if (fileextn == "xlsx")
                {
                    dt5 = dsexl.Tables["PT II (5)"].Copy();
                    // xlsx header descriptors, in order: GSTIN, financial year, Name of Act, and
                    // the audit-person question. The question at index 3 is read only when finYear
                    // is below 2020.
                    oExlStruc = new string[][] { 
        new string[] { "0", "GSTIN:", "1" },
        new string[] { "0", "Financial Year:", "1" },
        new string[] { "5", "Name of Act, if you are liable to audit under any Act:", "6" },
        new string[] { "0", "Is the person making reconciliation statement (FORM GSTR-9C) is same person who had conducted the audit of mentioned GSTIN:", "4" } };
                }
                else if (fileextn == "xlsm")
                {
                    // In xlsm files the header answers live on "Home". Its descriptors all start
                    // with "1" and end with "3", unlike the xlsx ones.
                    dt5 = dsexl.Tables["Home"].Copy();
                    if (finYear < 2020)
                    {
                        oExlStruc = new string[][] {
        new string[] {"1", "GSTIN*", "3" },
        new string[] {"1", "Financial Year*", "3" },
        new string[] {"1", "Name of Act, if you are liable to audit under any Act.", "3" },
        new string[] {"1", "Is the person making reconciliation statement (FORM GSTR-9C) is same person who had conducted the audit of mentioned GSTIN*", "3" } };
                    }
                    else {
                        // From 2020 the xlsm header has no audit-person question, so there are
                        // only three descriptors. Index 3 is never requested for those years.
                        oExlStruc = new string[][] {
        new string[] {"1", "GSTIN*", "3" },
        new string[] {"1", "Financial Year*", "3" },
        new string[] {"1", "Name of Act, if you are liable to audit under any Act.", "3" } };
                    }
                }
                // Only element 0 of each returned array is used for header cells. Convert.ToString
                // turns an empty cell into "", which then fails the GSTIN comparison.
                tbl5gstin = Convert.ToString(GetValueFromExlTbl(dt5, oExlStruc[0])[0]);
                string tbl5fint = Convert.ToString(GetValueFromExlTbl(dt5, oExlStruc[1])[0]);
                // Only the first four characters are kept. For example, "2019-20" becomes "2019"
                // and then 2019, which must equal finYear. A shorter or empty value leaves finyear
                // at 0.
                if (!IsNullOrEmpty_comm(tbl5fint) && tbl5fint.Length >= 4)
                {
                    tbl5fint = tbl5fint.Substring(0, 4);
                    finyear = TryConvertToInt(tbl5fint);
                }
                // The Yes/No answer is read only before 2020, because that is the only band whose
                // descriptor arrays have a fourth entry in the xlsm layout.
                if (finYear < 2020)
                {
                    isNegligTaxable = Convert.ToString(GetValueFromExlTbl(dt5, oExlStruc[3])[0]);
                }
                // Case-insensitive match of the caller's GSTIN with the sheet's. A mismatch stops
                // the whole import before any part is read.
                if (gstin.ToLower() != tbl5gstin.ToLower())
                {
                    throw new Exception("GSTIN is not matched!");
                }
                // Convert.ToInt32 on an int returns it unchanged, so this simply compares the
                // parameter with the parsed sheet year.
                if (finYear != Convert.ToInt32(finyear))
                {
                    throw new Exception("Financial Year is not matched!");
                }

                if (finYear < 2020)
                {
                    // The answer must be "yes" or "no" in any letter case; anything else, blank
                    // included, throws. For example, "YES" gives "Y" and partbtype 1, and "no"
                    // gives "N" and partbtype 2.
                    if (isNegligTaxable.ToLower() != "yes" && isNegligTaxable.ToLower() != "no")
                    {
                        throw new Exception("Please define : Is the person making reconciliation statement (FORM GSTR-9C) is same person who had conducted the audit of mentioned GSTIN. 'Yes or No'");
                    }

                    isNegligTaxable = (isNegligTaxable.ToLower() == "yes" ? "Y" : "N");
                    partbtype = (isNegligTaxable == "Y" ? 1 : 2);
                }
                // Name of Act may be at most 30 characters. Unlike most cell checks, a longer
                // value throws here instead of going to Write9CError.
                string tbl5name = Convert.ToString(GetValueFromExlTbl(dt5, oExlStruc[2])[0]);
                if (tbl5name.Length > 30)
                {
                    throw new Exception("Name of Act, not more than 30 characters!");
                }
                // Template for part 2, turned into tbl by MakeTableLike9C. The part 1 row and
                // tables 5 to 8 are all built from its schema and rows.
                dsData = GetGstr9cDataByPart_Data_ex(finYear, 2, "", "");
                tbl = MakeTableLike9C(dsData, codeno, gstin, "M");
                // Clone copies the template's columns without its rows, so the part 1 row is the
                // only row in dt.
                dt = tbl.Clone();
                dr = dt.NewRow();
                // The part 1 row carries mst_id "4", id 5 and part 1, plus the Name of Act and the
                // Y/N answer. The answer is an empty string from 2020 onward.
                dr["codeno"] = codeno; 
                dr["mst_id"] = "4";
                dr["id"] = 5;
                dr["part"] = 1;
                dr["act_name"] = tbl5name;
                dr["liable_to_audit"] = isNegligTaxable;
                dt.Rows.Add(dr);

                // First merge into dt9c. dt9c takes its columns from this table, and every later
                // section merges into the same schema.
                dt9c.Merge(dt);
                if (fileextn == "xlsx")
                {
                    // Table 5 descriptors for labels A to R, one value each. The trailing entry is
                    // "6" in xlsx files and "7" in xlsm files.
                    oExlStruc = new string[][] { 
        new string[] { "0", "A", "6" },
        new string[] { "0", "B", "6" },
        new string[] { "0", "C", "6" },
        new string[] { "0", "D", "6" },
        new string[] { "0", "E", "6" },
        new string[] { "0", "F", "6" },
        new string[] { "0", "G", "6" },
        new string[] { "0", "H", "6" },
        new string[] { "0", "I", "6" },
        new string[] { "0", "J", "6" },
        new string[] { "0", "K", "6" },
        new string[] { "0", "L", "6" },
        new string[] { "0", "M", "6" },
        new string[] { "0", "N", "6" },
        new string[] { "0", "O", "6" },
        new string[] { "0", "P", "6" },
        new string[] { "0", "Q", "6" },
        new string[] { "0", "R", "6" } };
                }
                else if (fileextn == "xlsm")
                {
                    // In xlsx files dt5 already holds "PT II (5)" from the header step. Only xlsm
                    // files need to switch from "Home" to it here.
                    dt5 = dsexl.Tables["PT II (5)"].Copy();
                    oExlStruc = new string[][] { 
        new string[] { "0", "A", "7" },
        new string[] { "0", "B", "7" },
        new string[] { "0", "C", "7" },
        new string[] { "0", "D", "7" },
        new string[] { "0", "E", "7" },
        new string[] { "0", "F", "7" },
        new string[] { "0", "G", "7" },
        new string[] { "0", "H", "7" },
        new string[] { "0", "I", "7" },
        new string[] { "0", "J", "7" },
        new string[] { "0", "K", "7" },
        new string[] { "0", "L", "7" },
        new string[] { "0", "M", "7" },
        new string[] { "0", "N", "7" },
        new string[] { "0", "O", "7" },
        new string[] { "0", "P", "7" },
        new string[] { "0", "Q", "7" },
        new string[] { "0", "R", "7" } };
                }
                // Tables 5 to 8 are read only when the part 2 template has rows. Without rows,
                // part 2 contributes just the part 1 row already merged.
                if (tbl.Rows.Count > 0)
                {
                    // Blanking the old view's filter leaves that view unfiltered. The template's
                    // DefaultView then gets a one-mst_id filter, and ToTable copies the matching
                    // rows into a new table, so writing into dt never changes tbl.
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    dv.RowFilter = "mst_id='5'";
                    dt = dv.ToTable();
                    // Table 5 needs at least 18 mst_id 5 template rows. Rows match descriptors by
                    // position: row 0 takes label A and row 17 takes R. With fewer rows the whole
                    // table is skipped and nothing of it is merged.
                    if (dt.Rows.Count > 17)
                    {
                        // Labels A, P, Q and R are mandatory. An empty cell (DBNull) is passed to
                        // Write9CError with the sheet name and label, and if that call returns,
                        // the DBNull is still stored.
                        object oval = GetValueFromExlTbl(dt5, oExlStruc[0])[0];
                        if (oval == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[0][1], "Amount is required!");
                        }
                        dt.Rows[0]["val"] = oval;
                        // Labels B to O are optional and stored exactly as read, DBNull included.
                        dt.Rows[1]["val"] = GetValueFromExlTbl(dt5, oExlStruc[1])[0];
                        dt.Rows[2]["val"] = GetValueFromExlTbl(dt5, oExlStruc[2])[0];
                        dt.Rows[3]["val"] = GetValueFromExlTbl(dt5, oExlStruc[3])[0];
                        dt.Rows[4]["val"] = GetValueFromExlTbl(dt5, oExlStruc[4])[0];
                        dt.Rows[5]["val"] = GetValueFromExlTbl(dt5, oExlStruc[5])[0];
                        object cgst = GetValueFromExlTbl(dt5, oExlStruc[6])[0];
                        dt.Rows[6]["val"] = cgst;
                        dt.Rows[7]["val"] = GetValueFromExlTbl(dt5, oExlStruc[7])[0];
                        dt.Rows[8]["val"] = GetValueFromExlTbl(dt5, oExlStruc[8])[0];
                        dt.Rows[9]["val"] = GetValueFromExlTbl(dt5, oExlStruc[9])[0];
                        dt.Rows[10]["val"] = GetValueFromExlTbl(dt5, oExlStruc[10])[0];
                        dt.Rows[11]["val"] = GetValueFromExlTbl(dt5, oExlStruc[11])[0];
                        dt.Rows[12]["val"] = GetValueFromExlTbl(dt5, oExlStruc[12])[0];
                        dt.Rows[13]["val"] = GetValueFromExlTbl(dt5, oExlStruc[13])[0];
                        dt.Rows[14]["val"] = GetValueFromExlTbl(dt5, oExlStruc[14])[0];
                        object ittot = GetValueFromExlTbl(dt5, oExlStruc[15])[0];
                        if (ittot == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[15][1], "Amount is required!");
                        }
                        dt.Rows[15]["val"] = ittot;
                        object sgstutgst = GetValueFromExlTbl(dt5, oExlStruc[16])[0];
                        if (sgstutgst == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[16][1], "Amount is required!");
                        }
                        dt.Rows[16]["val"] = sgstutgst;
                        object igst = GetValueFromExlTbl(dt5, oExlStruc[17])[0];
                        if (igst == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[17][1], "Amount is required!");
                        }
                        dt.Rows[17]["val"] = igst;
                        // Table 5 is merged only inside the row-count guard.
                        dt9c.Merge(dt);
                    }

                    // Table 6 holds up to ten free-text reasons under labels A to J, with the same
                    // layout in both file types.
                    dt5 = dsexl.Tables["PT II (6)"].Copy();
                    oExlStruc = new string[][] { 
        new string[] { "0", "A", "2" },
        new string[] { "0", "B", "2" },
        new string[] { "0", "C", "2" },
        new string[] { "0", "D", "2" },
        new string[] { "0", "E", "2" },
        new string[] { "0", "F", "2" },
        new string[] { "0", "G", "2" },
        new string[] { "0", "H", "2" },
        new string[] { "0", "I", "2" },
        new string[] { "0", "J", "2" } };
                    // Same reset, re-point and filter sequence as for table 5, now selecting the
                    // mst_id 6 rows.
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    dv.RowFilter = "mst_id='6'";
                    dt = dv.ToTable();
                    // Rows 0 to 9 are indexed directly, so the template must supply at least ten
                    // mst_id 6 rows.
                    for (int i = 0; i < 10; i++)
                    {
                        // An empty cell becomes "" through Convert.ToString, and the text passes
                        // through ReplaceUnknownChars before it is stored. The length check runs
                        // on that result, so 1000 characters pass and 1001 are reported.
                        string val = ReplaceUnknownChars(Convert.ToString(GetValueFromExlTbl(dt5, oExlStruc[i])[0]));
                        dt.Rows[i]["reason"] = val;
                        if (val.Length > 1000)
                        {
                            Write9CError(dt5.TableName, oExlStruc[i][1], "Table-6, Reasons for Un - Reconciled ifference in Annual Gross Turnover, not more than 1000 characters!");
                        }
                    }
                    // Filtering the just-filled copy on reason<>'' drops rows whose reason came
                    // out empty. For example, text only under A and C yields two merged rows.
                    dv.RowFilter = "";
                    dv = dt.DefaultView;
                    dv.RowFilter = "mst_id='6' and reason<>''";
                    dt = dv.ToTable();
                    dt9c.Merge(dt);

                    dt5 = dsexl.Tables["PT II (7)"].Copy();
                    // Table 7 has seven single-value labels, A to G, with the same trailing entry
                    // in both file types.
                    oExlStruc = new string[][] { 
        new string[] { "0", "A", "6" },
        new string[] { "0", "B", "6" },
        new string[] { "0", "C", "6" },
        new string[] { "0", "D", "6" },
        new string[] { "0", "E", "6" },
        new string[] { "0", "F", "6" },
        new string[] { "0", "G", "6" } };
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    dv.RowFilter = "mst_id='7'";
                    dt = dv.ToTable();
                    // Needs at least seven mst_id 7 template rows. Labels A, E, F and G (rows 0,
                    // 4, 5 and 6) are mandatory, while B to D are optional.
                    if (dt.Rows.Count > 6)
                    {
                        object val0 = GetValueFromExlTbl(dt5, oExlStruc[0])[0];
                        if (val0 == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[0][1], "Amount is required!");
                        }
                        dt.Rows[0]["val"] = val0;
                        dt.Rows[1]["val"] = GetValueFromExlTbl(dt5, oExlStruc[1])[0];
                        dt.Rows[2]["val"] = GetValueFromExlTbl(dt5, oExlStruc[2])[0];
                        dt.Rows[3]["val"] = GetValueFromExlTbl(dt5, oExlStruc[3])[0];
                        object val1 = GetValueFromExlTbl(dt5, oExlStruc[4])[0];
                        if (val1 == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[4][1], "Amount is required!");
                        }
                        dt.Rows[4]["val"] = val1;
                        object val2 = GetValueFromExlTbl(dt5, oExlStruc[5])[0];
                        if (val2 == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[5][1], "Amount is required!");
                        }
                        dt.Rows[5]["val"] = val2;
                        object totamt = GetValueFromExlTbl(dt5, oExlStruc[6])[0];
                        if (totamt == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[6][1], "Amount is required!");
                        }
                        dt.Rows[6]["val"] = totamt;
                    }
                    // This merge sits outside the row-count guard. With fewer than seven template
                    // rows, the filtered rows are merged unfilled.
                    dt9c.Merge(dt);


                    // Table 8 repeats the table 6 pattern for its own mst_id and message: ten
                    // reasons, a 1000-character limit, and only non-empty reasons kept.
                    dt5 = dsexl.Tables["PT II (8)"].Copy();
                    oExlStruc = new string[][] { 
        new string[] { "0", "A", "2" },
        new string[] { "0", "B", "2" },
        new string[] { "0", "C", "2" },
        new string[] { "0", "D", "2" },
        new string[] { "0", "E", "2" },
        new string[] { "0", "F", "2" },
        new string[] { "0", "G", "2" },
        new string[] { "0", "H", "2" },
        new string[] { "0", "I", "2" },
        new string[] { "0", "J", "2" } };
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    dv.RowFilter = "mst_id='8'";
                    dt = dv.ToTable();
                    // Rows 0 to 9 are indexed directly, so at least ten mst_id 8 template rows
                    // must exist.
                    for (int i = 0; i < 10; i++)
                    {
                        string val = ReplaceUnknownChars(Convert.ToString(GetValueFromExlTbl(dt5, oExlStruc[i])[0]));
                        dt.Rows[i]["reason"] = val;
                        if (val.Length > 1000)
                        {
                            Write9CError(dt5.TableName, oExlStruc[i][1], "Table-8, Reasons for Un - Reconciled difference in Taxable Turnover, not more than 1000 characters!");
                        }
                    }
                    dv.RowFilter = "";
                    dv = dt.DefaultView;
                    dv.RowFilter = "mst_id='8' and reason<>''";
                    dt = dv.ToTable();
                    dt9c.Merge(dt);
                }
                // The "PT III (9)" sheet is copied whatever the template holds. The template check
                // below decides only whether its values are stored.
                dt5 = dsexl.Tables["PT III (9)"].Copy();
                if (fileextn == "xlsx")
                {
                    // xlsx layout for table 9: labels A to K carry five values each and L to R
                    // four each, 18 descriptors in all.
                    oExlStruc = new string[][] { 
        new string[] { "0", "A", "2", "4", "5", "6", "7" },
        new string[] { "0", "B", "2", "4", "5", "6", "7" },
        new string[] { "0", "C", "2", "4", "5", "6", "7" },
        new string[] { "0", "D", "2", "4", "5", "6", "7" },
        new string[] { "0", "E", "2", "4", "5", "6", "7" },
        new string[] { "0", "F", "2", "4", "5", "6", "7" },
        new string[] { "0", "G", "2", "4", "5", "6", "7" },
        new string[] { "0", "H", "2", "4", "5", "6", "7" },
        new string[] { "0", "I", "2", "4", "5", "6", "7" },
        new string[] { "0", "J", "2", "4", "5", "6", "7" },
        new string[] { "0", "K", "2", "4", "5", "6", "7" },
        new string[] { "0", "L", "4", "5", "6", "7" },
        new string[] { "0", "M", "4", "5", "6", "7" },
        new string[] { "0", "N", "4", "5", "6", "7" },
        new string[] { "0", "O", "4", "5", "6", "7" },
        new string[] { "0", "P", "4", "5", "6", "7" },
        new string[] { "0", "Q", "4", "5", "6", "7" },
        new string[] { "0", "R", "4", "5", "6", "7" } };
                }
                else if (fileextn == "xlsm")
                {
                    if (finYear < 2020)
                    {

                        // xlsm before 2020 uses the same 18 labels as xlsx. Only the last trailing
                        // entry differs: "8" instead of "7".
                        oExlStruc = new string[][] {
        new string[] { "0", "A", "2", "4", "5", "6", "8" },
        new string[] { "0", "B", "2", "4", "5", "6", "8" },
        new string[] { "0", "C", "2", "4", "5", "6", "8" },
        new string[] { "0", "D", "2", "4", "5", "6", "8" },
        new string[] { "0", "E", "2", "4", "5", "6", "8" },
        new string[] { "0", "F", "2", "4", "5", "6", "8" },
        new string[] { "0", "G", "2", "4", "5", "6", "8" },
        new string[] { "0", "H", "2", "4", "5", "6", "8" },
        new string[] { "0", "I", "2", "4", "5", "6", "8" },
        new string[] { "0", "J", "2", "4", "5", "6", "8" },
        new string[] { "0", "K", "2", "4", "5", "6", "8" },
        new string[] { "0", "L", "4", "5", "6", "8" },
        new string[] { "0", "M", "4", "5", "6", "8" },
        new string[] { "0", "N", "4", "5", "6", "8" },
        new string[] { "0", "O", "4", "5", "6", "8" },
        new string[] { "0", "P", "4", "5", "6", "8" },
        new string[] { "0", "Q", "4", "5", "6", "8" },
        new string[] { "0", "R", "4", "5", "6", "8" } };


                    }
                    else if (finYear <= 2021)
                    {

                        // xlsm for 2020-2021 inserts K1 after K as another five-value row. That
                        // gives twelve five-value descriptors (indices 0 to 11) and 19 in total.
                        oExlStruc = new string[][] { 
        new string[] { "0", "A", "2", "4", "5", "6", "8" },
        new string[] { "0", "B", "2", "4", "5", "6", "8" },
        new string[] { "0", "C", "2", "4", "5", "6", "8" },
        new string[] { "0", "D", "2", "4", "5", "6", "8" },
        new string[] { "0", "E", "2", "4", "5", "6", "8" },
        new string[] { "0", "F", "2", "4", "5", "6", "8" },
        new string[] { "0", "G", "2", "4", "5", "6", "8" },
        new string[] { "0", "H", "2", "4", "5", "6", "8" },
        new string[] { "0", "I", "2", "4", "5", "6", "8" },
        new string[] { "0", "J", "2", "4", "5", "6", "8" },
        new string[] { "0", "K", "2", "4", "5", "6", "8" },
        new string[] { "0", "K1", "2", "4", "5", "6", "8" },
        new string[] { "0", "L", "4", "5", "6", "8" },
        new string[] { "0", "M", "4", "5", "6", "8" },
        new string[] { "0", "N", "4", "5", "6", "8" },
        new string[] { "0", "O", "4", "5", "6", "8" },
        new string[] { "0", "P", "4", "5", "6", "8" },
        new string[] { "0", "Q", "4", "5", "6", "8" },
        new string[] { "0", "R", "4", "5", "6", "8" } };


                    }
                    else if (finYear >= 2022)
                    {

                        // xlsm from 2022 also inserts B1 after B. That gives thirteen five-value
                        // descriptors (0 to 12), followed by L to R at indices 13 to 19.
                        oExlStruc = new string[][] {
        new string[] { "0", "A", "2", "4", "5", "6", "8" },
        new string[] { "0", "B", "2", "4", "5", "6", "8" },
        new string[] { "0", "B1", "2", "4", "5", "6", "8" },
        new string[] { "0", "C", "2", "4", "5", "6", "8" },
        new string[] { "0", "D", "2", "4", "5", "6", "8" },
        new string[] { "0", "E", "2", "4", "5", "6", "8" },
        new string[] { "0", "F", "2", "4", "5", "6", "8" },
        new string[] { "0", "G", "2", "4", "5", "6", "8" },
        new string[] { "0", "H", "2", "4", "5", "6", "8" },
        new string[] { "0", "I", "2", "4", "5", "6", "8" },
        new string[] { "0", "J", "2", "4", "5", "6", "8" },
        new string[] { "0", "K", "2", "4", "5", "6", "8" },
        new string[] { "0", "K1", "2", "4", "5", "6", "8" },
        new string[] { "0", "L", "4", "5", "6", "8" },
        new string[] { "0", "M", "4", "5", "6", "8" },
        new string[] { "0", "N", "4", "5", "6", "8" },
        new string[] { "0", "O", "4", "5", "6", "8" },
        new string[] { "0", "P", "4", "5", "6", "8" },
        new string[] { "0", "Q", "4", "5", "6", "8" },
        new string[] { "0", "R", "4", "5", "6", "8" } };


                    }
                }
                // irow1 will mark the last five-value descriptor and irow2 the last optional
                // four-value one. The three descriptors after irow2 are the mandatory rows.
                int irow1 = 0;
                int irow2 = 0;
                // Template for part 3, which supplies tables 9, 10 and 11. All three are read only
                // when it has rows.
                dsData = GetGstr9cDataByPart_Data_ex(finYear, 3, "", "");
                tbl = MakeTableLike9C(dsData, codeno, gstin, "M");
                if (tbl.Rows.Count > 0)
                {
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    dv.RowFilter = "mst_id='9'";
                    dt = dv.ToTable();
                    // Table 9 needs at least 18 mst_id 9 rows. Template rows and descriptors are
                    // matched by index.
                    if (dt.Rows.Count > 17)
                    {
                        // The offsets follow the labels inserted in the xlsm layouts. Before 2020,
                        // irow1 is 10 and irow2 is 14; K1 adds one from 2020 (11, 15) and B1
                        // another from 2022 (12, 16). For 2022, rows 0-12 take five values, rows
                        // 13-16 (L to O) four, and rows 17-19 (P, Q, R) are mandatory.
                        irow1 = 10;
                        irow2 = 14;
                        if (finYear >= 2020)
                        {
                            irow1 += 1;
                            irow2 += 1;
                        }
                        if (finYear >= 2022)
                        {
                            irow1 += 1;
                            irow2 += 1;
                        }
                        object[] dataobj = null;
                        // For five-value rows, returned values 0 to 4 go to txval, cgst, sgst,
                        // igst and cess in that order.
                        for (int i = 0; i <= irow1; i++)
                        {
                            dataobj = GetValueFromExlTbl(dt5, oExlStruc[i]);
                            dt.Rows[i]["txval"] = dataobj[0];
                            dt.Rows[i]["cgst"] = dataobj[1];
                            dt.Rows[i]["sgst"] = dataobj[2];
                            dt.Rows[i]["igst"] = dataobj[3];
                            dt.Rows[i]["cess"] = dataobj[4];
                        }
                        // Four-value rows set no txval; returned values 0 to 3 go to cgst, sgst,
                        // igst and cess.
                        for (int i = irow1 + 1; i <= irow2; i++)
                        {
                            dataobj = GetValueFromExlTbl(dt5, oExlStruc[i]);
                            dt.Rows[i]["cgst"] = dataobj[0];
                            dt.Rows[i]["sgst"] = dataobj[1];
                            dt.Rows[i]["igst"] = dataobj[2];
                            dt.Rows[i]["cess"] = dataobj[3];
                        }
                        // Each of the last three rows needs all four amounts. Every missing amount
                        // is reported separately with that row's label, so a fully blank P row
                        // produces four messages.
                        dataobj = GetValueFromExlTbl(dt5, oExlStruc[irow2 + 1]);
                        if (dataobj[0] == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[irow2 + 1][1], "CGST is required!");
                        }
                        if (dataobj[1] == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[irow2 + 1][1], "SGST is required!");
                        }
                        if (dataobj[2] == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[irow2 + 1][1], "IGST is required!");
                        }
                        if (dataobj[3] == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[irow2 + 1][1], "CESS is required!");
                        }
                        // The values are stored after the checks, DBNull included, if Write9CError
                        // returns.
                        dt.Rows[irow2 + 1]["cgst"] = dataobj[0];
                        dt.Rows[irow2 + 1]["sgst"] = dataobj[1];
                        dt.Rows[irow2 + 1]["igst"] = dataobj[2];
                        dt.Rows[irow2 + 1]["cess"] = dataobj[3];
                        // Second mandatory row, with the same four checks.
                        dataobj = GetValueFromExlTbl(dt5, oExlStruc[irow2 + 2]);
                        if (dataobj[0] == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[irow2 + 2][1], "CGST is required!");
                        }
                        if (dataobj[1] == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[irow2 + 2][1], "SGST is required!");
                        }
                        if (dataobj[2] == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[irow2 + 2][1], "IGST is required!");
                        }
                        if (dataobj[3] == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[irow2 + 2][1], "CESS is required!");
                        }
                        dt.Rows[irow2 + 2]["cgst"] = dataobj[0];
                        dt.Rows[irow2 + 2]["sgst"] = dataobj[1];
                        dt.Rows[irow2 + 2]["igst"] = dataobj[2];
                        dt.Rows[irow2 + 2]["cess"] = dataobj[3];
                        // Third mandatory row, with the same four checks.
                        dataobj = GetValueFromExlTbl(dt5, oExlStruc[irow2 + 3]);
                        if (dataobj[0] == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[irow2 + 3][1], "CGST is required!");
                        }
                        if (dataobj[1] == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[irow2 + 3][1], "SGST is required!");
                        }
                        if (dataobj[2] == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[irow2 + 3][1], "IGST is required!");
                        }
                        if (dataobj[3] == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[irow2 + 3][1], "CESS is required!");
                        }
                        dt.Rows[irow2 + 3]["cgst"] = dataobj[0];
                        dt.Rows[irow2 + 3]["sgst"] = dataobj[1];
                        dt.Rows[irow2 + 3]["igst"] = dataobj[2];
                        dt.Rows[irow2 + 3]["cess"] = dataobj[3];
                        // Table 9 is merged only when the template had at least 18 mst_id 9 rows.
                        dt9c.Merge(dt);
                    }

                    // Table 10 follows the table 6 pattern: ten reason labels, a 1000-character
                    // limit, and empty reasons dropped before merging.
                    dt5 = dsexl.Tables["PT III (10)"].Copy();
                    oExlStruc = new string[][] { 
        new string[] { "0", "A", "2" },
        new string[] { "0", "B", "2" },
        new string[] { "0", "C", "2" },
        new string[] { "0", "D", "2" },
        new string[] { "0", "E", "2" },
        new string[] { "0", "F", "2" },
        new string[] { "0", "G", "2" },
        new string[] { "0", "H", "2" },
        new string[] { "0", "I", "2" },
        new string[] { "0", "J", "2" } };
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    dv.RowFilter = "mst_id='10'";
                    dt = dv.ToTable();
                    // Rows 0 to 9 are indexed directly, so at least ten mst_id 10 template rows
                    // must exist.
                    for (int i = 0; i < 10; i++)
                    {
                        string val = ReplaceUnknownChars(Convert.ToString(GetValueFromExlTbl(dt5, oExlStruc[i])[0]));
                        dt.Rows[i]["reason"] = val;
                        if (val.Length > 1000)
                        {
                            Write9CError(dt5.TableName, oExlStruc[i][1], "Table-10, Reasons for Un - Reconciled Payment of Tax, not more than 1000 characters!");
                        }
                    }
                    dv.RowFilter = "";
                    dv = dt.DefaultView;
                    dv.RowFilter = "mst_id='10' and reason<>''";
                    dt = dv.ToTable();
                    dt9c.Merge(dt);

                    // Table 11 is laid out like table 9 but shorter: five-value labels up to G,
                    // then four-value labels H to K.
                    dt5 = dsexl.Tables["PT III (11)"].Copy();
                    if (fileextn == "xlsx")
                    {
                        // xlsx layout: A to G (indices 0 to 6) with five values, and H to K (7 to
                        // 10) with four.
                        oExlStruc = new string[][]
                     {
        new string[] { "0", "A", "2", "4", "5", "6", "7" },
        new string[] { "0", "B", "2", "4", "5", "6", "7" },
        new string[] { "0", "C", "2", "4", "5", "6", "7" },
        new string[] { "0", "D", "2", "4", "5", "6", "7" },
        new string[] { "0", "E", "2", "4", "5", "6", "7" },
        new string[] { "0", "F", "2", "4", "5", "6", "7" },
        new string[] { "0", "G", "2", "4", "5", "6", "7" },
        new string[] { "0", "H", "4", "5", "6", "7" },
        new string[] { "0", "I", "4", "5", "6", "7" },
        new string[] { "0", "J", "4", "5", "6", "7" },
        new string[] { "0", "K", "4", "5", "6", "7" } };
                    }
                    else if (fileextn == "xlsm")
                    {
                        if (finYear < 2020)
                        {
                            // xlsm before 2020 matches the xlsx labels. The only difference is the
                            // last trailing entry, "8" instead of "7".
                            oExlStruc = new string[][] {
        new string[] { "0", "A", "2", "4", "5", "6", "8" },
        new string[] { "0", "B", "2", "4", "5", "6", "8" },
        new string[] { "0", "C", "2", "4", "5", "6", "8" },
        new string[] { "0", "D", "2", "4", "5", "6", "8" },
        new string[] { "0", "E", "2", "4", "5", "6", "8" },
        new string[] { "0", "F", "2", "4", "5", "6", "8" },
        new string[] { "0", "G", "2", "4", "5", "6", "8" },
        new string[] { "0", "H", "4", "5", "6", "8" },
        new string[] { "0", "I", "4", "5", "6", "8" },
        new string[] { "0", "J", "4", "5", "6", "8" },
        new string[] { "0", "K", "4", "5", "6", "8" } };
                        }
                        else if (finYear <= 2021)
                        {
                            // 2020-2021 inserts G1 after G as a five-value row, for twelve
                            // descriptors.
                            oExlStruc = new string[][] { 
        new string[] { "0", "A", "2", "4", "5", "6", "8" },
        new string[] { "0", "B", "2", "4", "5", "6", "8" },
        new string[] { "0", "C", "2", "4", "5", "6", "8" },
        new string[] { "0", "D", "2", "4", "5", "6", "8" },
        new string[] { "0", "E", "2", "4", "5", "6", "8" },
        new string[] { "0", "F", "2", "4", "5", "6", "8" },
        new string[] { "0", "G", "2", "4", "5", "6", "8" },
        new string[] { "0", "G1", "2", "4", "5", "6", "8" },
        new string[] { "0", "H", "4", "5", "6", "8" },
        new string[] { "0", "I", "4", "5", "6", "8" },
        new string[] { "0", "J", "4", "5", "6", "8" },
        new string[] { "0", "K", "4", "5", "6", "8" } };
                        }
                        else if (finYear >= 2022)
                        {
                            // From 2022, A1 is inserted after A as well, for thirteen descriptors.
                            oExlStruc = new string[][] { 
        new string[] { "0", "A", "2", "4", "5", "6", "8" },
        new string[] { "0", "A1", "2", "4", "5", "6", "8" },
        new string[] { "0", "B", "2", "4", "5", "6", "8" },
        new string[] { "0", "C", "2", "4", "5", "6", "8" },
        new string[] { "0", "D", "2", "4", "5", "6", "8" },
        new string[] { "0", "E", "2", "4", "5", "6", "8" },
        new string[] { "0", "F", "2", "4", "5", "6", "8" },
        new string[] { "0", "G", "2", "4", "5", "6", "8" },
        new string[] { "0", "G1", "2", "4", "5", "6", "8" },
        new string[] { "0", "H", "4", "5", "6", "8" },
        new string[] { "0", "I", "4", "5", "6", "8" },
        new string[] { "0", "J", "4", "5", "6", "8" },
        new string[] { "0", "K", "4", "5", "6", "8" } };
                        }
                    }
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    dv.RowFilter = "mst_id='11'";
                    dt = dv.ToTable();
                    // Table 11 needs at least eleven mst_id 11 template rows and has no mandatory
                    // cells.
                    if (dt.Rows.Count > 10)
                    {
                        // irow1 and irow2 are 6/10 before 2020, 7/11 for 2020-2021 and 8/12 from
                        // 2022. In the xlsm layouts these are the indices of G (or G1) and of K.
                        irow1 = 6;
                        irow2 = 10;
                        if (finYear >= 2020)
                        {
                            irow1 += 1;
                            irow2 += 1;
                        }
                        if (finYear >= 2022)
                        {
                            irow1 += 1;
                            irow2 += 1;
                        }
                        object[] dataobj = null;
                        // Same value-to-column order as table 9: txval, cgst, sgst, igst, cess.
                        for (int i = 0; i <= irow1; i++)
                        {
                            dataobj = GetValueFromExlTbl(dt5, oExlStruc[i]);
                            dt.Rows[i]["txval"] = dataobj[0];
                            dt.Rows[i]["cgst"] = dataobj[1];
                            dt.Rows[i]["sgst"] = dataobj[2];
                            dt.Rows[i]["igst"] = dataobj[3];
                            dt.Rows[i]["cess"] = dataobj[4];
                        }
                        // H to K set cgst, sgst, igst and cess from returned values 0 to 3.
                        for (int i = irow1 + 1; i <= irow2; i++)
                        {
                            dataobj = GetValueFromExlTbl(dt5, oExlStruc[i]);
                            dt.Rows[i]["cgst"] = dataobj[0];
                            dt.Rows[i]["sgst"] = dataobj[1];
                            dt.Rows[i]["igst"] = dataobj[2];
                            dt.Rows[i]["cess"] = dataobj[3];
                        }
                        // Merged only inside the row-count guard.
                        dt9c.Merge(dt);
                    }
                }

                // Template for part 4, which supplies tables 12 to 16. All five are read only when
                // it has rows.
                dsData = GetGstr9cDataByPart_Data_ex(finYear, 4, "", "");
                tbl = MakeTableLike9C(dsData, codeno, gstin, "M");
                if (tbl.Rows.Count > 0)
                {
                    dt5 = dsexl.Tables["PT IV (12)"].Copy();
                    if (fileextn == "xlsx")
                    {
                        // Table 12 has six single-value labels, A to F. The trailing entry is "6"
                        // in xlsx files and "7" in xlsm files, as for table 5.
                        oExlStruc = new string[][] { 
        new string[] { "0", "A", "6" },
        new string[] { "0", "B", "6" },
        new string[] { "0", "C", "6" },
        new string[] { "0", "D", "6" },
        new string[] { "0", "E", "6" },
        new string[] { "0", "F", "6" }};
                    }
                    else if (fileextn == "xlsm")
                    {
                        oExlStruc = new string[][] { 
        new string[] { "0", "A", "7" },
        new string[] { "0", "B", "7" },
        new string[] { "0", "C", "7" },
        new string[] { "0", "D", "7" },
        new string[] { "0", "E", "7" },
        new string[] { "0", "F", "7" }};
                    }
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    dv.RowFilter = "mst_id='12'";
                    dt = dv.ToTable();
                    // Needs at least six mst_id 12 rows. Labels A, D, E and F (rows 0, 3, 4 and 5)
                    // are mandatory; B and C are optional.
                    if (dt.Rows.Count > 5)
                    {
                        object val0 = GetValueFromExlTbl(dt5, oExlStruc[0])[0];
                        if (val0 == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[0][1], "Amount is required!");
                        }
                        dt.Rows[0]["val"] = val0;
                        object val1 = GetValueFromExlTbl(dt5, oExlStruc[1])[0];
                        dt.Rows[1]["val"] = val1;
                        object val2 = GetValueFromExlTbl(dt5, oExlStruc[2])[0];
                        dt.Rows[2]["val"] = val2;
                        object val3 = GetValueFromExlTbl(dt5, oExlStruc[3])[0];
                        if (val3 == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[3][1], "Amount is required!");
                        }
                        dt.Rows[3]["val"] = val3;
                        object val4 = GetValueFromExlTbl(dt5, oExlStruc[4])[0];
                        if (val4 == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[4][1], "Amount is required!");
                        }
                        dt.Rows[4]["val"] = val4;
                        object val5 = GetValueFromExlTbl(dt5, oExlStruc[5])[0];
                        if (val5 == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[5][1], "Amount is required!");
                        }
                        dt.Rows[5]["val"] = val5;
                        // Table 12 is merged only inside the guard.
                        dt9c.Merge(dt);
                    }

                    // Table 13 holds reasons and follows the table 6 pattern: ten labels, a
                    // 1000-character limit, and empty reasons dropped.
                    dt5 = dsexl.Tables["PT IV(13)"].Copy();
                    oExlStruc = new string[][] { 
        new string[] { "0", "A", "2" },
        new string[] { "0", "B", "2" },
        new string[] { "0", "C", "2" },
        new string[] { "0", "D", "2" },
        new string[] { "0", "E", "2" },
        new string[] { "0", "F", "2" },
        new string[] { "0", "G", "2" },
        new string[] { "0", "H", "2" },
        new string[] { "0", "I", "2" },
        new string[] { "0", "J", "2" } };
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    dv.RowFilter = "mst_id='13'";
                    dt = dv.ToTable();
                    // Rows 0 to 9 are indexed directly, so at least ten mst_id 13 template rows
                    // must exist.
                    for (int i = 0; i < 10; i++)
                    {
                        string val = ReplaceUnknownChars(Convert.ToString(GetValueFromExlTbl(dt5, oExlStruc[i])[0]));
                        dt.Rows[i]["reason"] = val;
                        if (val.Length > 1000)
                        {
                            Write9CError(dt5.TableName, oExlStruc[i][1], "Table-13, Reasons for Un - Reconciled difference in ITC, not more than 1000 characters!");
                        }
                    }
                    dv.RowFilter = "";
                    dv = dt.DefaultView;
                    dv.RowFilter = "mst_id='13' and reason<>''";
                    dt = dv.ToTable();
                    dt9c.Merge(dt);

                    dt5 = dsexl.Tables["PT IV (14)"].Copy();
                    // Table 14 has labels A to Q3 (indices 0 to 19) with three values each, and R,
                    // S and T (20 to 22) with one value each. The layout is the same for both file
                    // types and all years.
                    oExlStruc = new string[][] { 
        new string[] { "0","A", "3", "5", "7"},
        new string[] { "0","B", "3", "5", "7"},
         new string[] { "0","C", "3", "5", "7"},
         new string[] { "0","D", "3", "5", "7"},
         new string[] { "0","E", "3", "5", "7"},
         new string[] { "0","F", "3", "5", "7"},
         new string[] { "0","G", "3", "5", "7"},
         new string[] { "0","H", "3", "5", "7"},
         new string[] { "0","I", "3", "5", "7"},
         new string[] { "0","J", "3", "5", "7"},
         new string[] { "0","K", "3", "5", "7"},
         new string[] { "0","L", "3", "5", "7"},
         new string[] { "0","M", "3", "5", "7"},
         new string[] { "0","N", "3", "5", "7"},
         new string[] { "0","O", "3", "5", "7"},
         new string[] { "0","P", "3", "5", "7"},
         new string[] { "0","Q", "3", "5", "7"},
        new string[] { "0","Q1", "3", "5", "7"},
        new string[] { "0","Q2", "3", "5", "7"},
        new string[] { "0","Q3", "3", "5", "7"},
        

         new string[] { "0","R", "7"},
         new string[] { "0","S", "7"},
         new string[] { "0","T", "7"} };
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    // Rows of mst_id 14 are matched to descriptors by index.
                    dv.RowFilter = "mst_id='14'";
                    dt = dv.ToTable();
                    if (dt.Rows.Count > 12)
                    {
                        object[] dataval = null;
                        // For rows 0 to 19, returned values 0 to 2 go to val, itcamt and
                        // elgitc_avl.
                        for (int i = 0; i <= 19; i++)
                        {
                            dataval = GetValueFromExlTbl(dt5, oExlStruc[i]);
                            dt.Rows[i]["val"] = dataval[0];
                            dt.Rows[i]["itcamt"] = dataval[1];
                            dt.Rows[i]["elgitc_avl"] = dataval[2];
                        }
                        // R, S and T set only elgitc_avl. R (row 20) and T (row 22) are mandatory,
                        // and S (row 21) is optional.
                        object val20 = GetValueFromExlTbl(dt5, oExlStruc[20])[0];
                        if (val20 == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[20][1], "Amount of eligible ITC availed is required!");
                        }
                        dt.Rows[20]["elgitc_avl"] = val20;

                        object val21 = GetValueFromExlTbl(dt5, oExlStruc[21])[0];
                        dt.Rows[21]["elgitc_avl"] = val21;

                        object val22 = GetValueFromExlTbl(dt5, oExlStruc[22])[0];
                        if (val22 == DBNull.Value)
                        {
                            Write9CError(dt5.TableName, oExlStruc[22][1], "Amount of eligible ITC availed is required!");
                        }
                        dt.Rows[22]["elgitc_avl"] = val22;


                        // Table 14 is merged only inside the guard.
                        dt9c.Merge(dt);
                    }


                    // Table 15 holds reasons and follows the table 6 pattern with its own message.
                    dt5 = dsexl.Tables["PT IV (15)"].Copy();
                    oExlStruc = new string[][] { 
        new string[] { "0", "A", "2" },
        new string[] { "0", "B", "2" },
        new string[] { "0", "C", "2" },
        new string[] { "0", "D", "2" },
        new string[] { "0", "E", "2" },
        new string[] { "0", "F", "2" },
        new string[] { "0", "G", "2" },
        new string[] { "0", "H", "2" },
        new string[] { "0", "I", "2" },
        new string[] { "0", "J", "2" } };
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    dv.RowFilter = "mst_id='15'";
                    dt = dv.ToTable();
                    // Rows 0 to 9 are indexed directly, so at least ten mst_id 15 template rows
                    // must exist.
                    for (int i = 0; i < 10; i++)
                    {
                        string val = ReplaceUnknownChars(Convert.ToString(GetValueFromExlTbl(dt5, oExlStruc[i])[0]));
                        dt.Rows[i]["reason"] = val;
                        if (val.Length > 1000)
                        {
                            Write9CError(dt5.TableName, oExlStruc[i][1], "Table-15, Reasons for Un - Reconciled difference in ITC, not more than 1000 characters!");
                        }
                    }
                    dv.RowFilter = "";
                    dv = dt.DefaultView;
                    dv.RowFilter = "mst_id='15' and reason<>''";
                    dt = dv.ToTable();
                    dt9c.Merge(dt);

                    // Table 16 has six optional single values, A to F, stored as read with no
                    // mandatory cells.
                    dt5 = dsexl.Tables["PT IV (16)"].Copy();
                    oExlStruc = new string[][] { 
        new string[] { "0", "A", "2" },
        new string[] { "0", "B", "2" },
        new string[] { "0", "C", "2" },
        new string[] { "0", "D", "2" },
        new string[] { "0", "E", "2" },
        new string[] { "0", "F", "2" } };
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    dv.RowFilter = "mst_id='16'";
                    dt = dv.ToTable();
                    // Needs at least six mst_id 16 rows, and is merged only in that case.
                    if (dt.Rows.Count > 5)
                    {
                        dt.Rows[0]["val"] = GetValueFromExlTbl(dt5, oExlStruc[0])[0];
                        dt.Rows[1]["val"] = GetValueFromExlTbl(dt5, oExlStruc[1])[0];
                        dt.Rows[2]["val"] = GetValueFromExlTbl(dt5, oExlStruc[2])[0];
                        dt.Rows[3]["val"] = GetValueFromExlTbl(dt5, oExlStruc[3])[0];
                        dt.Rows[4]["val"] = GetValueFromExlTbl(dt5, oExlStruc[4])[0];
                        dt.Rows[5]["val"] = GetValueFromExlTbl(dt5, oExlStruc[5])[0];
                        dt9c.Merge(dt);
                       
                    }
                }

                // "PT V" is copied whatever the part 5 template holds. It stays in dt5 for the PAN
                // and the xlsx signatory block further down.
                dt5 = dsexl.Tables["PT V"].Copy();
                if (fileextn == "xlsx")
                {
                    // xlsx layout: 15 labels, A to O, with five values each. These descriptors
                    // start with "1" rather than "0".
                    oExlStruc = new string[][] { 
        new string[] { "1", "A", "3", "5", "6", "7", "8" },
        new string[] { "1", "B", "3", "5", "6", "7", "8" },
        new string[] { "1", "C", "3", "5", "6", "7", "8" },
        new string[] { "1", "D", "3", "5", "6", "7", "8" },
        new string[] { "1", "E", "3", "5", "6", "7", "8" },
        new string[] { "1", "F", "3", "5", "6", "7", "8" },
        new string[] { "1", "G", "3", "5", "6", "7", "8" },
        new string[] { "1", "H", "3", "5", "6", "7", "8" },
        new string[] { "1", "I", "3", "5", "6", "7", "8" },
        new string[] { "1", "J", "3", "5", "6", "7", "8" },
        new string[] { "1", "K", "3", "5", "6", "7", "8" },
        new string[] { "1", "L", "3", "5", "6", "7", "8" },
        new string[] { "1", "M", "3", "5", "6", "7", "8" },
        new string[] { "1", "N", "3", "5", "6", "7", "8" },
        new string[] { "1", "O", "3", "5", "6", "7", "8" } };
                }
                else if (fileextn == "xlsm")
                {
                    if (finYear < 2020)
                    {
                        // xlsm before 2020 uses the same 15 labels. Only the last trailing entry
                        // differs: "9" instead of "8".
                        oExlStruc = new string[][] {
        new string[] { "1", "A", "3", "5", "6", "7", "9" },
        new string[] { "1", "B", "3", "5", "6", "7", "9" },
        new string[] { "1", "C", "3", "5", "6", "7", "9" },
        new string[] { "1", "D", "3", "5", "6", "7", "9" },
        new string[] { "1", "E", "3", "5", "6", "7", "9" },
        new string[] { "1", "F", "3", "5", "6", "7", "9" },
        new string[] { "1", "G", "3", "5", "6", "7", "9" },
        new string[] { "1", "H", "3", "5", "6", "7", "9" },
        new string[] { "1", "I", "3", "5", "6", "7", "9" },
        new string[] { "1", "J", "3", "5", "6", "7", "9" },
        new string[] { "1", "K", "3", "5", "6", "7", "9" },
        new string[] { "1", "L", "3", "5", "6", "7", "9" },
        new string[] { "1", "M", "3", "5", "6", "7", "9" },
        new string[] { "1", "N", "3", "5", "6", "7", "9" },
        new string[] { "1", "O", "3", "5", "6", "7", "9" } };

                    }
                    else if (finYear <= 2021)
                    {
                        // 2020-2021 inserts G1 after G, for 16 descriptors.
                        oExlStruc = new string[][] {
        new string[] { "1", "A", "3", "5", "6", "7", "9" },
        new string[] { "1", "B", "3", "5", "6", "7", "9" },
        new string[] { "1", "C", "3", "5", "6", "7", "9" },
        new string[] { "1", "D", "3", "5", "6", "7", "9" },
        new string[] { "1", "E", "3", "5", "6", "7", "9" },
        new string[] { "1", "F", "3", "5", "6", "7", "9" },
        new string[] { "1", "G", "3", "5", "6", "7", "9" },
        new string[] { "1", "G1", "3", "5", "6", "7", "9" },
        new string[] { "1", "H", "3", "5", "6", "7", "9" },
        new string[] { "1", "I", "3", "5", "6", "7", "9" },
        new string[] { "1", "J", "3", "5", "6", "7", "9" },
        new string[] { "1", "K", "3", "5", "6", "7", "9" },
        new string[] { "1", "L", "3", "5", "6", "7", "9" },
        new string[] { "1", "M", "3", "5", "6", "7", "9" },
        new string[] { "1", "N", "3", "5", "6", "7", "9" },
        new string[] { "1", "O", "3", "5", "6", "7", "9" } };

                    }
                    else if (finYear >= 2022)
                    {
                        // From 2022, A1 is also inserted after A, for 17 descriptors.
                        oExlStruc = new string[][] { 
        new string[] { "1", "A", "3", "5", "6", "7", "9" },
        new string[] { "1", "A1", "3", "5", "6", "7", "9" },
        new string[] { "1", "B", "3", "5", "6", "7", "9" },
        new string[] { "1", "C", "3", "5", "6", "7", "9" },
        new string[] { "1", "D", "3", "5", "6", "7", "9" },
        new string[] { "1", "E", "3", "5", "6", "7", "9" },
        new string[] { "1", "F", "3", "5", "6", "7", "9" },
        new string[] { "1", "G", "3", "5", "6", "7", "9" },
        new string[] { "1", "G1", "3", "5", "6", "7", "9" },
        new string[] { "1", "H", "3", "5", "6", "7", "9" },
        new string[] { "1", "I", "3", "5", "6", "7", "9" },
        new string[] { "1", "J", "3", "5", "6", "7", "9" },
        new string[] { "1", "K", "3", "5", "6", "7", "9" },
        new string[] { "1", "L", "3", "5", "6", "7", "9" },
        new string[] { "1", "M", "3", "5", "6", "7", "9" },
        new string[] { "1", "N", "3", "5", "6", "7", "9" },
        new string[] { "1", "O", "3", "5", "6", "7", "9" } };

                    }
                }

                // Template for part 5. Unlike the earlier parts, the guard below checks the
                // template DataSet's first table rather than tbl.
                dsData = GetGstr9cDataByPart_Data_ex(finYear, 5, "", "");
                tbl = MakeTableLike9C(dsData, codeno, gstin, "M");
                if (dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0)
                {
                    dv.RowFilter = "";
                    dv = tbl.DefaultView;
                    // Part 5 rows carry mst_id 'P5' rather than a plain number.
                    dv.RowFilter = "mst_id='P5'";
                    dt = dv.ToTable();
                    // irow1 is the last descriptor index: 14 before 2020, 15 for 2020-2021 and 16
                    // from 2022. These match the 15, 16 and 17 xlsm descriptors.
                    irow1 = 14;
                    if (finYear >= 2020)
                    {
                        irow1 += 1;
                    }
                    if (finYear >= 2022)
                    {
                        irow1 += 1;
                    }
                    // Needs at least 14 P5 rows before any value is written or merged.
                    if (dt.Rows.Count > 13)
                    {
                        for (int i = 0; i <= irow1; i++)
                        {
                            // Here the order is val, igst, cgst, sgst, cess, so igst comes second.
                            // Tables 9 and 11 instead put cgst right after txval.
                            object[] dataval = GetValueFromExlTbl(dt5, oExlStruc[i]);
                            dt.Rows[i]["val"] = dataval[0];
                            dt.Rows[i]["igst"] = dataval[1];
                            dt.Rows[i]["cgst"] = dataval[2];
                            dt.Rows[i]["sgst"] = dataval[3];
                            dt.Rows[i]["cess"] = dataval[4];
                        }

                        dt9c.Merge(dt);
                    }
                }
                // dt9c now belongs to dsout, and callers find parts 1 to 5 under the name
                // "auditdata".
                dsout.Tables.Add(dt9c);
                dsout.Tables[0].TableName = "auditdata";


                DataSet dsCert = new DataSet();
                // The certificate template is chosen by finYear, the Y/N answer and partbtype.
                // Tables 1 to 3 of the result are combined, so all three must exist. dsCert is
                // also kept for every GetCertificateValueByText lookup below.
                dsCert = Get9cPart6CertificDDLTmplt_ex(finYear, 6, "", isNegligTaxable, partbtype);
                certdt.Merge(dsCert.Tables[1]);
                certdt.Merge(dsCert.Tables[2]);
                certdt.Merge(dsCert.Tables[3]);
                // The view has no filter here, so every merged row is projected.
                dv = certdt.DefaultView;
                // ToTable(false, cerParamter) keeps every row, without removing duplicates, and
                // only the 34 named columns in that order. Each name has to exist in the merged
                // tables.
                tbl = dv.ToTable(false, cerParamter);

                // Each appended column has a default value, so every row created later by NewRow
                // already holds codeno without it being set explicitly.
                column = new DataColumn("codeno", typeof(string));
                column.DefaultValue = codeno;
                tbl.Columns.Add(column);

                // Every certificate row defaults to part 6.
                column = new DataColumn("part", typeof(int));
                column.DefaultValue = 6;
                tbl.Columns.Add(column);
                // The Y/N answer becomes the default liable_to_audit, which is empty from 2020
                // onward.
                column = new DataColumn("liable_to_audit", typeof(string));
                column.DefaultValue = isNegligTaxable;
                tbl.Columns.Add(column);

                // partbtype (0, 1 or 2) becomes the default part_b.
                column = new DataColumn("part_b", typeof(int));
                column.DefaultValue = partbtype;
                tbl.Columns.Add(column);
                // The caller's source string is carried only by certificate rows.
                column = new DataColumn("source", typeof(string));
                column.DefaultValue = source;
                tbl.Columns.Add(column);

                dt = new DataTable();
                // Only the schema is kept. Clone copies the columns and their default values but
                // no template rows, so certificatedata holds just the rows added below.
                dt = tbl.Clone();

                string[] panRow = null;
                // The PAN label differs between the file types only by the trailing asterisk in
                // xlsm files.
                if (fileextn == "xlsx")
                {
                    panRow = new string[] { "1", "PAN details for digital signature", "4" };
                }
                else if (fileextn == "xlsm")
                {
                    panRow = new string[] { "1", "PAN details for digital signature*", "4" };
                }
                // PAN is read from dt5, which still holds "PT V" at this point in both file types.
                object oPan = GetValueFromExlTbl(dt5, panRow)[0];
                // PAN format is checked against regexPAN only before 2020. The value is stored as
                // read in the auditor row of either file type.
                if (finYear <2020 && (!IsRegexMatched(oPan, regexPAN)))
                {
                    Write9CError(dt5.TableName, panRow[1], "PAN details for digital signature is not valid!");
                }
                if (fileextn == "xlsx")
                {
                    // xlsx signatory, address, place and date descriptors, all located by label on
                    // the PT V sheet. Place and Date are read but not stored in the row.
                    oExlStruc = new string[][] { 
                    new string[]{ "1", "Name of the signatory", "4" },
                    new string[]{ "1", "Membership No", "4"},
                    new string[]{ "3", "Building No /Flat No", "4"},
                    new string[]{ "5", "Floor Number", "6" },
                    new string[]{ "3", "Name of the Premises/Building", "4" },
                    new string[]{ "5", "Road/Street", "6"},
                    new string[]{ "3", "City/Town/Locality/Village", "4" },
                    new string[]{ "5", "District", "6" },
                    new string[]{ "3", "State", "4"},
                    new string[]{ "5", "Pin Code", "6" },
                    new string[]{ "1", "Place", "4"},
                    new string[]{ "1", "Date", "4"} };
                    // xlsx files produce exactly one certificate row, with add_type "auditor" and
                    // pick_frm_mstr "0".
                    dr = dt.NewRow();
                    dr["add_type"] = "auditor";
                    dr["pick_frm_mstr"] = "0";
                    // Signatory is required, at most 99 characters, and must match
                    // regexAlphNumDotSpc. Each failed rule is reported as a separate message.
                    object sign = GetValueFromExlTbl(dt5, oExlStruc[0])[0];
                    if (sign == DBNull.Value)
                    {
                        Write9CError(dt5.TableName, oExlStruc[0][1], "Name of the signatory is required!");
                    }
                    if (TryConvertToString(sign).Length > 99)
                    {
                        Write9CError(dt5.TableName, oExlStruc[0][1], "Name of the signatory not more than 99 characters!");
                    }
                    if (!IsRegexMatched(sign, regexAlphNumDotSpc))
                    {
                        Write9CError(dt5.TableName, oExlStruc[0][1], "Name of the signatory not valid!");
                    }
                    dr["signatory"] = sign;
                    // Membership number is required, at most 8 characters, and must match
                    // regexInt.
                    object mem = GetValueFromExlTbl(dt5, oExlStruc[1])[0];
                    if (mem == DBNull.Value)
                    {
                        Write9CError(dt5.TableName, oExlStruc[1][1], "Membership No is required!");
                    }
                    if (TryConvertToString(mem).Length > 8)
                    {
                        Write9CError(dt5.TableName, oExlStruc[1][1], "Membership No not more than 8 characters!");
                    }
                    if (!IsRegexMatched(mem, regexInt))
                    {
                        Write9CError(dt5.TableName, oExlStruc[1][1], "Membership No can be numeric only!");
                    }
                    dr["mem_no"] = mem;
                    dr["pan"] = oPan;



                    // Building number, road, city and district are required; floor and building
                    // name are optional. All six are limited to 60 characters.
                    object bno = GetValueFromExlTbl(dt5, oExlStruc[2])[0];
                    if (bno == DBNull.Value)
                    {
                        Write9CError(dt5.TableName, oExlStruc[2][1], "Building No /Flat No is required!");
                    }
                    if (TryConvertToString(bno).Length > 60)
                    {
                        Write9CError(dt5.TableName, oExlStruc[2][1], "Building No /Flat No not more than 60 characters!");
                    }
                    dr["bno"] = bno;
                    dr["fno"] = GetValueFromExlTbl(dt5, oExlStruc[3])[0];
                    if (TryConvertToString(dr["fno"]).Length > 60)
                    {
                        Write9CError(dt5.TableName, oExlStruc[3][1], "floor number not more than 60 characters!");
                    }
                    dr["building"] = GetValueFromExlTbl(dt5, oExlStruc[4])[0];
                    if (TryConvertToString(dr["building"]).Length > 60)
                    {
                        Write9CError(dt5.TableName, oExlStruc[4][1], "building name not more than 60 characters!");
                    }
                    object road = GetValueFromExlTbl(dt5, oExlStruc[5])[0];
                    if (road == DBNull.Value)
                    {
                        Write9CError(dt5.TableName, oExlStruc[5][1], "Road/Street is required!");
                    }
                    if (TryConvertToString(road).Length > 60)
                    {
                        Write9CError(dt5.TableName, oExlStruc[5][1], "Road/Street not more than 60 characters!");
                    }
                    dr["road"] = road;
                    object city = GetValueFromExlTbl(dt5, oExlStruc[6])[0];
                    if (city == DBNull.Value)
                    {
                        Write9CError(dt5.TableName, oExlStruc[6][1], "City/Town/Locality/Village is required!");
                    }
                    if (TryConvertToString(city).Length > 60)
                    {
                        Write9CError(dt5.TableName, oExlStruc[6][1], "City/Town/Locality/Village not more than 60 characters!");
                    }
                    dr["city"] = city;
                    object dist = GetValueFromExlTbl(dt5, oExlStruc[7])[0];
                    if (dist == DBNull.Value)
                    {
                        Write9CError(dt5.TableName, oExlStruc[7][1], "District is required!");
                    }
                    if (TryConvertToString(dist).Length > 60)
                    {
                        Write9CError(dt5.TableName, oExlStruc[7][1], "District is not more than 60 characters!");
                    }
                    dr["district"] = dist;

                    // The state text is replaced by what GetCertificateValueByText returns for it
                    // from dsCert. On this path only an empty cell is reported.
                    string[] states = oExlStruc[8];
                    object state = GetValueFromExlTbl(dt5, states)[0];
                    if (state == DBNull.Value)
                    {
                        Write9CError(dt5.TableName, states[1], "State is required!");
                    }
                    dr["state"] = GetCertificateValueByText(dsCert, Convert.ToString(state));

                    string[] pincode = oExlStruc[9];
                    // Pin code is required and must match regexPinCode6.
                    object oPinCode = GetValueFromExlTbl(dt5, pincode)[0];
                    if (oPinCode == DBNull.Value)
                    {
                        Write9CError(dt5.TableName, pincode[1], "Pin Code is required!");
                    }
                    if (!IsRegexMatched(oPinCode, regexPinCode6))
                    {
                        Write9CError(dt5.TableName, pincode[1], "Pin Code is not valid!");
                    }
                    dr["pin_code"] = oPinCode;
                    // The row is added before Place and Date are read, because those two go to
                    // class members rather than into the row.
                    dt.Rows.Add(dr);
                    object place = GetValueFromExlTbl(dt5, oExlStruc[10])[0];
                    if (place == DBNull.Value)
                    {
                        Write9CError(dt5.TableName, oExlStruc[10][1], "Place is required!");
                    }
                    if (TryConvertToString(place).Length > 60)
                    {
                        Write9CError(dt5.TableName, oExlStruc[10][1], "Place is not more than 60 characters!");
                    }
                    // place_9c and date_9c are set only on the xlsx path. Place is required and
                    // limited to 60 characters.
                    place_9c = Convert.ToString(place);
                    object oDate = GetValueFromExlTbl(dt5, oExlStruc[11])[0];
                    if (oDate == DBNull.Value)
                    {
                        Write9CError(dt5.TableName, oExlStruc[11][1], "Date is required!");
                    }
                    // Date is required and must match regexDate. It is then converted using the
                    // dd/MM/yyyy format.
                    if (!IsRegexMatched(oDate, regexDate))
                    {
                        Write9CError(dt5.TableName, oExlStruc[11][1], "Date is not valid!");
                    }
                    date_9c = TryConvertToDate(oDate, "dd/MM/yyyy");

                }
                else if (fileextn == "xlsm")
                {
                    // The xlsm certificate is built only before 2020. From 2020 neither this block
                    // nor the qualification loop runs, so certificatedata comes back with its
                    // columns but no rows.
                    Dictionary<string, string[]> strucs = null;
                    int irowcount = 0;
                    List<object[]> qualifObj = null;
                    if (finYear <2020)
                    {
                        // partbtype selects the sheet: 1 (answer Yes) uses "Part B (i)" and 2
                        // (answer No) uses "Part B (ii)". Each strucs entry is read with
                        // GetFixedValueFromExlTbl, and its element 2 is the label used in
                        // messages.
                        if (partbtype == 1)
                        {
                            dt5 = dsexl.Tables["Part B (i)"].Copy();
                            strucs = new Dictionary<string, string[]>();
                            strucs.Add("pronoun", new string[] { "4", "1", "have examined the—" });
                            strucs.Add("bal_sheet_date", new string[] { "6", "3", "(a) balance sheet as on*" });
                            strucs.Add("acc_typ", new string[] { "8", "3", "(b) the *(profit & loss)" });
                            strucs.Add("beg_date", new string[] { "9", "3", "for the period beginning from*" });
                            strucs.Add("end_date", new string[] { "10", "3", "to ending on*" });
                            strucs.Add("cash_from_date", new string[] { "13", "3", "(c) the cash flow statement for the period beginning:from *" });
                            strucs.Add("cash_to_date", new string[] { "14", "3", "to ending on*" });
                            strucs.Add("taxpayer_name", new string[] { "18", "4", "Name*" });
                            strucs.Add("doc_stat", new string[] { "40", "1", "(has maintained the books of accounts)" });
                            strucs.Add("gstin", new string[] { "26", "3", "GSTIN*" });
                            strucs.Add("ishave", new string[] { "49", "6", "have been/have not been" });
                            strucs.Add("isagree", new string[] { "51", "8", "in agreement/not in agreement" });
                            strucs.Add("info_stat", new string[] { "46", "3", "information status" });
                            strucs.Add("address_bno", new string[] { "20", "4", "Building N/Flat No*" });
                            strucs.Add("address_fno", new string[] { "20", "6", "Floor Number" });
                            strucs.Add("address_building", new string[] { "21", "4", "Name of the Premises/Buildig" });
                            strucs.Add("address_road", new string[] { "21", "6", "Road/Street*" });
                            strucs.Add("address_city", new string[] { "22", "4", "City/Town/Locality/Village*" });
                            strucs.Add("address_district", new string[] { "22", "6", "District*" });
                            strucs.Add("address_state", new string[] { "23", "4", "State*" });
                            strucs.Add("address_pin_code", new string[] { "23", "6", "Pin Code*" });
                            strucs.Add("principal_bno", new string[] { "28", "4", "Building No/Flat No*" });
                            strucs.Add("principal_fno", new string[] { "28", "6", "Floor Number" });
                            strucs.Add("principal_building", new string[] { "29", "4", "Name of the Premises/Building" });
                            strucs.Add("principal_road", new string[] { "29", "6", "Road/Street*" });
                            strucs.Add("principal_city", new string[] { "30", "4", "City/Town/Locality/Village*" });
                            strucs.Add("principal_district", new string[] { "30", "6", "District*" });
                            strucs.Add("principal_state", new string[] { "31", "4", "State*" });
                            strucs.Add("principal_pin_code", new string[] { "31", "6", "Pin Code*" });
                            strucs.Add("additional_bno", new string[] { "33", "4", "Building No/Flat No*" });
                            strucs.Add("additional_fno", new string[] { "33", "6", "Floor Number" });
                            strucs.Add("additional_building", new string[] { "34", "4", "Name of the Premises/Building" });
                            strucs.Add("additional_road", new string[] { "34", "6", "Road/Street*" });
                            strucs.Add("additional_city", new string[] { "35", "4", "City/Town/Locality/Village*" });
                            strucs.Add("additional_district", new string[] { "35", "6", "District*" });
                            strucs.Add("additional_state", new string[] { "36", "4", "State*" });
                            strucs.Add("additional_pin_code", new string[] { "36", "6", "Pin Code*" });

                            // irowcount is passed to GetListValFromExlTbl for the qualification
                            // list: 65 for Part B (i) and 53 for Part B (ii).
                            irowcount = 65;
                        }
                        else if (partbtype == 2)
                        {
                            // Part B (ii) has no gstin, ishave, isagree or info_stat entries. It
                            // adds the membership number, audit type, audit date, and the
                            // conducted-by name and address.
                            dt5 = dsexl.Tables["Part B (ii)"].Copy();
                            strucs = new Dictionary<string, string[]>();
                            strucs.Add("pronoun", new string[] { "4", "1", "report that the audit of the books of accounts and the financial statements of" });
                            strucs.Add("bal_sheet_date", new string[] { "26", "3", "(a) balance sheet as on*" });
                            strucs.Add("acc_typ", new string[] { "28", "3", "(b) the *(profit & loss)" });
                            strucs.Add("beg_date", new string[] { "29", "3", "for the period beginning from*" });
                            strucs.Add("end_date", new string[] { "30", "3", "to ending on*" });
                            strucs.Add("cash_from_date", new string[] { "33", "3", "(c) the cash flow statement for the period beginning:from *" });
                            strucs.Add("cash_to_date", new string[] { "34", "3", "to ending on*" });
                            strucs.Add("taxpayer_name", new string[] { "6", "3", "Name*" });
                            strucs.Add("doc_stat", new string[] { "40", "1", "(has maintained the books of accounts)" });
                            strucs.Add("bea_mem_no", new string[] { "22", "2", "bearing membership number*" });
                            strucs.Add("audit_typ", new string[] { "22", "4", "in pursuance of the provisions of the*" });
                            strucs.Add("audit_date", new string[] { "24", "3", "annex hereto a copy of their audit report dated" });
                            strucs.Add("conductedby_name", new string[] { "15", "3", "conducted by Name*" });
                            strucs.Add("address_bno", new string[] { "8", "3", "Building N/Flat No*" });
                            strucs.Add("address_fno", new string[] { "8", "5", "Floor Number" });
                            strucs.Add("address_building", new string[] { "9", "3", "Name of the Premises/Buildig" });
                            strucs.Add("address_road", new string[] { "9", "5", "Road/Street*" });
                            strucs.Add("address_city", new string[] { "10", "3", "City/Town/Locality/Village*" });
                            strucs.Add("address_district", new string[] { "10", "5", "District*" });
                            strucs.Add("address_state", new string[] { "11", "3", "State*" });
                            strucs.Add("address_pin_code", new string[] { "11", "5", "Pin Code*" });
                            strucs.Add("conductedby_bno", new string[] { "17", "3", "Building No/Flat No*" });
                            strucs.Add("conductedby_fno", new string[] { "17", "5", "Floor Number" });
                            strucs.Add("conductedby_building", new string[] { "18", "3", "Name of the Premises/Building" });
                            strucs.Add("conductedby_road", new string[] { "18", "5", "Road/Street*" });
                            strucs.Add("conductedby_city", new string[] { "19", "3", "City/Town/Locality/Village*" });
                            strucs.Add("conductedby_district", new string[] { "19", "5", "District*" });
                            strucs.Add("conductedby_state", new string[] { "20", "3", "State*" });
                            strucs.Add("conductedby_pin_code", new string[] { "20", "5", "Pin Code*" });
                            irowcount = 53;
                        }

                        // Qualification entries are collected as a list of value arrays and turned
                        // into rows at the end. An empty list is reported once under
                        // "Qualification".
                        qualifObj = GetListValFromExlTbl(dt5, new string[] { "1", "1", "2", "6" }, irowcount, "number");
                        if (qualifObj.Count <= 0)
                        {
                            Write9CError(dt5.TableName, "Qualification", "Qualification is required!");
                        }
                        int irow = 0;
                        // The auditor block has no fixed position. irow receives the position
                        // where the "Auditor's details" label was found, and the following lines
                        // are addressed relative to it. For example, 40 puts Place at 41,
                        // signatory at 42, membership at 43 and date at 44, then building and
                        // floor at 45, premises and road at 46, city and district at 47, and state
                        // and pin at 48.
                        GetValueFromExlTbl(dt5, new string[] { "1", "Auditor's details", "1" }, out irow);
                        irow += 1;
                        strucs.Add("place", new string[] { irow.ToString(), "3", "Place*" });
                        irow += 1;
                        strucs.Add("signatory", new string[] { irow.ToString(), "3", "Name of the signatory*" });
                        irow += 1;
                        strucs.Add("mem_no", new string[] { irow.ToString(), "3", "Membership No*" });
                        irow += 1;
                        strucs.Add("date", new string[] { irow.ToString(), "3", "Date*" });
                        irow += 1;
                        strucs.Add("auditor_bno", new string[] { irow.ToString(), "4", "Building No/lat No*" });
                        strucs.Add("auditor_fno", new string[] { irow.ToString(), "6", "Floor Number" });
                        irow += 1;
                        strucs.Add("auditor_building", new string[] { irow.ToString(), "4", "Name of the Premises/Building" });
                        strucs.Add("auditor_road", new string[] { irow.ToString(), "6", "Road/Street*" });
                        irow += 1;
                        strucs.Add("auditor_city", new string[] { irow.ToString(), "4", "City/Town/Locality/Village*" });
                        strucs.Add("auditor_district", new string[] { irow.ToString(), "6", "District*" });
                        irow += 1;
                        strucs.Add("auditor_state", new string[] { irow.ToString(), "4", "State*" });
                        strucs.Add("auditor_pin_code", new string[] { irow.ToString(), "6", "Pin Code*" });

                        // The first row created is the statement itself, with add_type "" set
                        // further down.
                        dr = dt.NewRow();
                        // Pronoun, acc_typ and doc_stat are stored as the value
                        // GetCertificateValueByText returns for the cell text. Text that yields
                        // nothing is reported as missing, just like an empty cell.
                        object oabipranoun = GetFixedValueFromExlTbl(dt5, strucs["pronoun"]);
                        dr["pronoun"] = GetCertificateValueByText(dsCert, Convert.ToString(oabipranoun));
                        if (IsNullOrEmpty_comm(oabipranoun) || IsNullOrEmpty_comm(dr["pronoun"]))
                        {
                            Write9CError(dt5.TableName, "", strucs["pronoun"][2] + " is required!");
                        }

                        // The balance sheet, beginning and end dates are required and checked
                        // against regexDate, but stored as read rather than converted.
                        object oabiprbaldate = GetFixedValueFromExlTbl(dt5, strucs["bal_sheet_date"]);
                        if (IsNullOrEmpty_comm(oabiprbaldate))
                        {
                            Write9CError(dt5.TableName, "", strucs["bal_sheet_date"][2] + " is required!");
                        }
                        if (!IsRegexMatched(oabiprbaldate, regexDate))
                        {
                            Write9CError(dt5.TableName, "", strucs["bal_sheet_date"][2] + " is not valid!");
                        }
                        dr["bal_sheet_date"] = oabiprbaldate;

                        object oabiaccountty = GetFixedValueFromExlTbl(dt5, strucs["acc_typ"]);
                        dr["acc_typ"] = GetCertificateValueByText(dsCert, Convert.ToString(oabiaccountty));
                        if (IsNullOrEmpty_comm(oabiaccountty) || IsNullOrEmpty_comm(dr["acc_typ"]))
                        {
                            Write9CError(dt5.TableName, "", strucs["acc_typ"][2] + " is required!");
                        }

                        object oabipbegdate = GetFixedValueFromExlTbl(dt5, strucs["beg_date"]);
                        if (IsNullOrEmpty_comm(oabipbegdate))
                        {
                            Write9CError(dt5.TableName, "", strucs["beg_date"][2] + " is required!");
                        }
                        if (!IsRegexMatched(oabipbegdate, regexDate))
                        {
                            Write9CError(dt5.TableName, "", strucs["beg_date"][2] + " is not valid!");
                        }
                        dr["beg_date"] = oabipbegdate;


                        object oabiendate = GetFixedValueFromExlTbl(dt5, strucs["end_date"]);
                        if (IsNullOrEmpty_comm(oabiendate))
                        {
                            Write9CError(dt5.TableName, "", strucs["end_date"][2] + " is required!");
                        }
                        if (!IsRegexMatched(oabiendate, regexDate))
                        {
                            Write9CError(dt5.TableName, "", strucs["end_date"][2] + " is not valid!");
                        }
                        dr["end_date"] = oabiendate;

                        // Cash flow dates are optional: they are checked only when present, then
                        // converted with dd/MM/yyyy.
                        object cash_from_date = GetFixedValueFromExlTbl(dt5, strucs["cash_from_date"]);
                        if (!IsNullOrEmpty_comm(cash_from_date) && !IsRegexMatched(cash_from_date, regexDate))
                        {
                            Write9CError(dt5.TableName, "", strucs["cash_from_date"][2] + " is not valid!");
                        }
                        dr["cash_from_date"] = TryConvertToDate(cash_from_date, "dd/MM/yyyy");

                        object cash_to_date = GetFixedValueFromExlTbl(dt5, strucs["cash_to_date"]);
                        if (!IsNullOrEmpty_comm(cash_to_date) && !IsRegexMatched(cash_to_date, regexDate))
                        {
                            Write9CError(dt5.TableName, "", strucs["cash_to_date"][2] + " is not valid!");
                        }
                        dr["cash_to_date"] = TryConvertToDate(cash_to_date, "dd/MM/yyyy");

                        // Taxpayer name is required, at most 99 characters, and must match
                        // regexAlphNumDotSpc. Its messages use the label "Taxpayer Name".
                        object oabitaxpayername = GetFixedValueFromExlTbl(dt5, strucs["taxpayer_name"]);
                        if (IsNullOrEmpty_comm(oabitaxpayername))
                        {
                            Write9CError(dt5.TableName, "Taxpayer Name", strucs["taxpayer_name"][2] + " is required!");
                        }
                        if (TryConvertToString(oabitaxpayername).Length > 99)
                        {
                            Write9CError(dt5.TableName, "Taxpayer Name", strucs["taxpayer_name"][2] + " is not more than 99 characters!");
                        }
                        if (!IsRegexMatched(oabitaxpayername, regexAlphNumDotSpc))
                        {
                            Write9CError(dt5.TableName, "Taxpayer Name", strucs["taxpayer_name"][2] + " is not valid!");
                        }
                        dr["taxpayer_name"] = oabitaxpayername;

                        object oabidocstatu = GetFixedValueFromExlTbl(dt5, strucs["doc_stat"]);
                        dr["doc_stat"] = GetCertificateValueByText(dsCert, Convert.ToString(oabidocstatu));
                        if (IsNullOrEmpty_comm(oabidocstatu) || IsNullOrEmpty_comm(dr["doc_stat"]))
                        {
                            Write9CError(dt5.TableName, "", strucs["doc_stat"][2] + " is required!");
                        }

                        // Place is required, limited to 60 characters, and on this path stored on
                        // the statement row.
                        object oabiplace = GetFixedValueFromExlTbl(dt5, strucs["place"]);
                        if(IsNullOrEmpty_comm(oabiplace))
                        {
                            Write9CError(dt5.TableName, "", strucs["place"][2] + " is required!");
                        }
                        if (TryConvertToString(oabiplace).Length > 60)
                        {
                            Write9CError(dt5.TableName, "", strucs["place"][2] + " is not more than 60 characters!");
                        }
                        dr["place"] = oabiplace;
                        // The date is converted before the required check. If the converted value
                        // is empty, the field is reported as required even when the cell held
                        // text; the regexDate check then runs on the raw value.
                        object oabidate = GetFixedValueFromExlTbl(dt5, strucs["date"]);
                        dr["date"] = TryConvertToDate(oabidate,"dd/MM/yyyy");
                        if (IsNullOrEmpty_comm(oabidate) || IsNullOrEmpty_comm(dr["date"]))
                        {
                            Write9CError(dt5.TableName, "", strucs["date"][2] + " is required!");
                        }
                        if (!IsRegexMatched(oabidate, regexDate))
                        {
                            Write9CError(dt5.TableName, "", strucs["date"][2] + " is not valid!");
                        }
                        dr["add_type"] = "";


                        // Part B (i) reads the taxpayer GSTIN from the sheet and checks only its
                        // format against regexGSTIN. It is not compared with the gstin parameter.
                        if (partbtype == 1)
                        {
                            object oabipgstin = GetFixedValueFromExlTbl(dt5, strucs["gstin"]);
                            if (IsNullOrEmpty_comm(oabipgstin))
                            {
                                Write9CError(dt5.TableName, "", strucs["gstin"][2] + " is required!");
                            }
                            if (!IsRegexMatched(oabipgstin, regexGSTIN))
                            {
                                Write9CError(dt5.TableName, "", strucs["gstin"][2] + " is not valid!");
                            }
                            dr["gstin"] = oabipgstin;

                            // ishave, isagree and info_stat go through the same lookup as pronoun.
                            // An empty or unmatched answer is reported as required.
                            object oabiishave = GetFixedValueFromExlTbl(dt5, strucs["ishave"]);
                            dr["ishave"] = GetCertificateValueByText(dsCert, Convert.ToString(oabiishave));
                            if (IsNullOrEmpty_comm(oabiishave) || IsNullOrEmpty_comm(dr["ishave"]))
                            {
                                Write9CError(dt5.TableName, "", strucs["ishave"][2] + " is required!");
                            }

                            object oabiisagree = GetFixedValueFromExlTbl(dt5, strucs["isagree"]);
                            dr["isagree"] = GetCertificateValueByText(dsCert, Convert.ToString(oabiisagree));
                            if (IsNullOrEmpty_comm(oabiisagree) || IsNullOrEmpty_comm(dr["isagree"]))
                            {
                                Write9CError(dt5.TableName, "", strucs["isagree"][2] + " is required!");
                            }
                            object oabiinfostat = GetFixedValueFromExlTbl(dt5, strucs["info_stat"]);
                            dr["info_stat"] = GetCertificateValueByText(dsCert, Convert.ToString(oabiinfostat));
                            if (IsNullOrEmpty_comm(oabiinfostat) || IsNullOrEmpty_comm(dr["info_stat"]))
                            {
                                Write9CError(dt5.TableName, "", strucs["info_stat"][2] + " is required!");
                            }
                        }
                        else if (partbtype == 2)
                        {
                            // Part B (ii) has no GSTIN cell, so the caller's gstin is stored.
                            dr["gstin"] = gstin;
                            object oconductedBy = GetFixedValueFromExlTbl(dt5, strucs["conductedby_name"]);
                            if (IsNullOrEmpty_comm(oconductedBy))
                            {
                                Write9CError(dt5.TableName, "Conducted by", strucs["conductedby_name"][2] + " is required!");
                            }
                            if (TryConvertToString(oconductedBy).Length > 99)
                            {
                                Write9CError(dt5.TableName, "Conducted by", strucs["conductedby_name"][2] + " is not more than 99 characters!");
                            }
                            if (!IsRegexMatched(oconductedBy, regexAlphNumDotSpc))
                            {
                                Write9CError(dt5.TableName, "Conducted by", strucs["conductedby_name"][2] + " is not valid!");
                            }
                            // The conducted-by name is required, at most 99 characters and must
                            // match regexAlphNumDotSpc, and it is stored in the name column.
                            dr["name"] = oconductedBy;

                            // Audit type is required and at most 99 characters. The audit date is
                            // required, checked against regexDate and stored as read. The bearing
                            // membership number is required, at most 8 characters and digits only
                            // per regexInt.
                            object oaudittype = GetFixedValueFromExlTbl(dt5, strucs["audit_typ"]);
                            if (IsNullOrEmpty_comm(oaudittype))
                            {
                                Write9CError(dt5.TableName, "", strucs["audit_typ"][2] + " is required!");
                            }
                            if (TryConvertToString(oaudittype).Length > 99)
                            {
                                Write9CError(dt5.TableName, "", strucs["audit_typ"][2] + " is not more than 99 characters!");
                            }
                            dr["audit_typ"] = oaudittype;
                            object oauditdate = GetFixedValueFromExlTbl(dt5, strucs["audit_date"]);
                            if(IsNullOrEmpty_comm(oauditdate))
                            {
                                Write9CError(dt5.TableName, "", strucs["audit_date"][2] + " is required!");
                            }
                            if (!IsRegexMatched(oauditdate, regexDate))
                            {
                                Write9CError(dt5.TableName, "", strucs["audit_date"][2] + " is not valid!");
                            }
                            dr["audit_date"] = oauditdate;
                            object oabsipbeamemno = GetFixedValueFromExlTbl(dt5, strucs["bea_mem_no"]);
                            if (IsNullOrEmpty_comm(oabsipbeamemno))
                            {
                                Write9CError(dt5.TableName, "", strucs["bea_mem_no"][2] + " is required!");
                            }
                            if (TryConvertToString(oabsipbeamemno).Length > 8)
                            {
                                Write9CError(dt5.TableName, "", strucs["bea_mem_no"][2] + " is not more than 8 characters!");
                            }
                            if (!IsRegexMatched(oabsipbeamemno, regexInt))
                            {
                                Write9CError(dt5.TableName, "", strucs["bea_mem_no"][2] + " can be numeric only!");
                            }
                            dr["bea_mem_no"] = oabsipbeamemno;
                        }

                        // The statement row is added after all of its checks have run.
                        dt.Rows.Add(dr);

                        // Auditor's Details
                        dr = dt.NewRow();
                        // Auditor row on the pre-2020 xlsm path. The signatory and membership
                        // rules match the xlsx path, and the PAN read from "PT V" is attached
                        // here.
                        dr["add_type"] = "auditor";
                        dr["pick_frm_mstr"] = "0";

                        object oauditor_signatory = GetFixedValueFromExlTbl(dt5, strucs["signatory"]);
                        if (IsNullOrEmpty_comm(oauditor_signatory))
                        {
                            Write9CError(dt5.TableName, "", strucs["signatory"][2] + " is required!");
                        }
                        if (!IsRegexMatched(oauditor_signatory, regexAlphNumDotSpc))
                        {
                            Write9CError(dt5.TableName, "", strucs["signatory"][2] + " is not valid!");
                        }
                        if(TryConvertToString(oauditor_signatory).Length>99)
                        {
                            Write9CError(dt5.TableName, "", strucs["signatory"][2] + " is not more than 99 charactres!");
                        }
                        dr["signatory"] = oauditor_signatory;
                        object oauditor_mem_no = GetFixedValueFromExlTbl(dt5, strucs["mem_no"]);
                        if (IsNullOrEmpty_comm(oauditor_mem_no))
                        {
                            Write9CError(dt5.TableName, "", strucs["mem_no"][2] + " is required!");
                        }
                        if (TryConvertToString(oauditor_mem_no).Length > 8)
                        {
                            Write9CError(dt5.TableName, "", strucs["mem_no"][2] + " is not more than 8 charactres!");
                        }
                        if (!IsRegexMatched(oauditor_mem_no, regexInt))
                        {
                            Write9CError(dt5.TableName, "", strucs["mem_no"][2] + " can be numeric only!");
                        }
                        dr["mem_no"] = oauditor_mem_no;
                        dr["pan"] = oPan;

                        // Auditor address fields follow the 60-character limits. Building number,
                        // road, city, district, state and pin are required.
                        object oauditorbnoat = GetFixedValueFromExlTbl(dt5, strucs["auditor_bno"]);
                        if (IsNullOrEmpty_comm(oauditorbnoat))
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_bno"][2] + " is required!");
                        }
                        if (TryConvertToString(oauditorbnoat).Length > 60)
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_bno"][2] + " is not more than 60 charactres!");
                        }
                        dr["bno"] = oauditorbnoat;
                        dr["fno"] = GetFixedValueFromExlTbl(dt5, strucs["auditor_fno"]);
                        if (TryConvertToString(dr["fno"]).Length > 60)
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_fno"][2] + " is not more than 60 charactres!");
                        }
                        dr["building"] = GetFixedValueFromExlTbl(dt5, strucs["auditor_building"]);
                        if (TryConvertToString(dr["building"]).Length > 60)
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_building"][2] + " is not more than 60 charactres!");
                        }
                        object oauditorroadat = GetFixedValueFromExlTbl(dt5, strucs["auditor_road"]);
                        if (IsNullOrEmpty_comm(oauditorroadat))
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_road"][2] + " is required!");
                        }
                        if (TryConvertToString(oauditorroadat).Length > 60)
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_road"][2] + " is not more than 60 charactres!");
                        }
                        dr["road"] = oauditorroadat;
                        object oauditorcityat = GetFixedValueFromExlTbl(dt5, strucs["auditor_city"]);
                        if (IsNullOrEmpty_comm(oauditorcityat))
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_city"][2] + " is required!");
                        }
                        if (TryConvertToString(oauditorcityat).Length > 60)
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_city"][2] + " is not more than 60 charactres!");
                        }
                        dr["city"] = oauditorcityat;
                        object oauditordistrictat = GetFixedValueFromExlTbl(dt5, strucs["auditor_district"]);
                        if (IsNullOrEmpty_comm(oauditordistrictat))
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_district"][2] + " is required!");
                        }
                        if (TryConvertToString(oauditordistrictat).Length > 60)
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_district"][2] + " is not more than 60 charactres!");
                        }
                        dr["district"] = oauditordistrictat;
                        object oauditor_state = GetFixedValueFromExlTbl(dt5, strucs["auditor_state"]);
                        // The state is mapped before the check, so unmatched text counts as
                        // missing.
                        dr["state"] = GetCertificateValueByText(dsCert, Convert.ToString(oauditor_state));
                        if (IsNullOrEmpty_comm(oauditor_state) || IsNullOrEmpty_comm(dr["state"]))
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_state"][2] + " is required!");
                        }
                        object oauditorpincodeat = GetFixedValueFromExlTbl(dt5, strucs["auditor_pin_code"]);
                        if (IsNullOrEmpty_comm(oauditorpincodeat))
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_pin_code"][2] + " is required!");
                        }
                        if (!IsRegexMatched(oauditorpincodeat, regexPinCode6))
                        {
                            Write9CError(dt5.TableName, "Auditor", strucs["auditor_pin_code"][2] + " is not valid!");
                        }
                        dr["pin_code"] = oauditorpincodeat;

                        // Registered Address
                        dt.Rows.Add(dr);
                        // Registered address row, with add_type "address" and pick_frm_mstr "0".
                        // It follows the same field rules and reports under "Taxpayer Address*".
                        dr = dt.NewRow();
                        dr["add_type"] = "address";
                        dr["pick_frm_mstr"] = "0";

                        object oaddress_bno = GetFixedValueFromExlTbl(dt5, strucs["address_bno"]);
                        if (IsNullOrEmpty_comm(oaddress_bno))
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_bno"][2] + " is required!");
                        }
                        if (TryConvertToString(oaddress_bno).Length > 60)
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_bno"][2] + " is not more than 60 characters!");
                        }
                        dr["bno"] = oaddress_bno;
                        dr["fno"] = GetFixedValueFromExlTbl(dt5, strucs["address_fno"]);
                        if (TryConvertToString(dr["fno"]).Length > 60)
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_fno"][2] + " is not more than 60 characters!");
                        }
                        dr["building"] = GetFixedValueFromExlTbl(dt5, strucs["address_building"]);
                        if (TryConvertToString(dr["building"]).Length > 60)
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_building"][2] + " is not more than 60 characters!");
                        }
                        object oaddress_road = GetFixedValueFromExlTbl(dt5, strucs["address_road"]);
                        if (IsNullOrEmpty_comm(oaddress_road))
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_road"][2] + " is required!");
                        }
                        if (TryConvertToString(oaddress_road).Length > 60)
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_road"][2] + " is not more than 60 characters!");
                        }
                        dr["road"] = oaddress_road;
                        object oaddress_city = GetFixedValueFromExlTbl(dt5, strucs["address_city"]);
                        if (IsNullOrEmpty_comm(oaddress_city))
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_city"][2] + " is required!");
                        }
                        if (TryConvertToString(oaddress_city).Length > 60)
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_city"][2] + " is not more than 60 characters!");
                        }
                        dr["city"] = oaddress_city;
                        object oaddress_district = GetFixedValueFromExlTbl(dt5, strucs["address_district"]);
                        if (IsNullOrEmpty_comm(oaddress_district))
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_district"][2] + " is required!");
                        }
                        if (TryConvertToString(oaddress_district).Length > 60)
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_district"][2] + " is not more than 60 characters!");
                        }
                        dr["district"] = oaddress_district;
                        object oaddress_state = GetFixedValueFromExlTbl(dt5, strucs["address_state"]);
                        // The state is mapped through the certificate lookup before the check, so
                        // unmatched text counts as missing.
                        dr["state"] = GetCertificateValueByText(dsCert, Convert.ToString(oaddress_state));

                        if (IsNullOrEmpty_comm(oaddress_state) || IsNullOrEmpty_comm(dr["state"]))
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_state"][2] + " is required!");
                        }
                        object oaddress_pincode = GetFixedValueFromExlTbl(dt5, strucs["address_pin_code"]);
                        if (IsNullOrEmpty_comm(oaddress_pincode))
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_pin_code"][2] + " is required!");
                        }
                        if (!IsRegexMatched(oaddress_pincode, regexPinCode6))
                        {
                            Write9CError(dt5.TableName, "Taxpayer Address*", strucs["address_pin_code"][2] + " is not valid!");
                        }
                        dr["pin_code"] = oaddress_pincode;
                        dt.Rows.Add(dr);


                        // Place of business
                        if (partbtype == 1)
                        {

                            // Principal place of business row, written only for Part B (i), with
                            // the same required fields and limits.
                            dr = dt.NewRow();
                            dr["add_type"] = "principal";
                            dr["pick_frm_mstr"] = "0";
                            object oprincipal_bno = GetFixedValueFromExlTbl(dt5, strucs["principal_bno"]);
                            if (IsNullOrEmpty_comm(oprincipal_bno))
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_bno"][2] + " is required!");
                            }
                            if (TryConvertToString(oprincipal_bno).Length > 60)
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_bno"][2] + " is not more than 60 characters!");
                            }
                            dr["bno"] = oprincipal_bno;
                            dr["fno"] = GetFixedValueFromExlTbl(dt5, strucs["principal_fno"]);
                            if (TryConvertToString(dr["fno"]).Length > 60)
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_fno"][2] + " is not more than 60 characters!");
                            }
                            dr["building"] = GetFixedValueFromExlTbl(dt5, strucs["principal_building"]);
                            if (TryConvertToString(dr["building"]).Length > 60)
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_building"][2] + " is not more than 60 characters!");
                            }
                            object oprincipal_road = GetFixedValueFromExlTbl(dt5, strucs["principal_road"]);
                            if (IsNullOrEmpty_comm(oprincipal_road))
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_road"][2] + " is required!");
                            }
                            if (TryConvertToString(oprincipal_road).Length > 60)
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_road"][2] + " is not more than 60 characters!");
                            }
                            dr["road"] = oprincipal_road;
                            object oprincipal_city = GetFixedValueFromExlTbl(dt5, strucs["principal_city"]);
                            if (IsNullOrEmpty_comm(oprincipal_city))
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_city"][2] + " is required!");
                            }
                            if (TryConvertToString(oprincipal_city).Length > 60)
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_city"][2] + " is not more than 60 characters!");
                            }
                            dr["city"] = oprincipal_city;
                            object oprincipal_district = GetFixedValueFromExlTbl(dt5, strucs["principal_district"]);
                            if (IsNullOrEmpty_comm(oprincipal_district))
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_district"][2] + " is required!");
                            }
                            if (TryConvertToString(oprincipal_district).Length > 60)
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_district"][2] + " is not more than 60 characters!");
                            }
                            dr["district"] = oprincipal_district;
                            object oprincipal_state = GetFixedValueFromExlTbl(dt5, strucs["principal_state"]);
                            dr["state"] = GetCertificateValueByText(dsCert, Convert.ToString(oprincipal_state));
                            if (IsNullOrEmpty_comm(oprincipal_state) || IsNullOrEmpty_comm(dr["state"]))
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_state"][2] + " is required!");
                            }
                            object oprincipal_pincode = GetFixedValueFromExlTbl(dt5, strucs["principal_pin_code"]);
                            if (IsNullOrEmpty_comm(oprincipal_pincode))
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_pin_code"][2] + " is required!");
                            }
                            if (!IsRegexMatched(oprincipal_pincode, regexPinCode6))
                            {
                                Write9CError(dt5.TableName, "Principal place of business*", strucs["principal_pin_code"][2] + " is not valid!");
                            }
                            dr["pin_code"] = oprincipal_pincode;
                            dt.Rows.Add(dr);

                            // The additional place of business is optional as a whole. All eight
                            // cells are read first, and the row is validated and added only if at
                            // least one of them is non-empty.
                            object oadditional_bno = GetFixedValueFromExlTbl(dt5, strucs["additional_bno"]);
                            object oadditional_fno = GetFixedValueFromExlTbl(dt5, strucs["additional_fno"]);
                            object oadditional_building = GetFixedValueFromExlTbl(dt5, strucs["additional_building"]);
                            object oadditional_road = GetFixedValueFromExlTbl(dt5, strucs["additional_road"]);
                            object oadditional_city = GetFixedValueFromExlTbl(dt5, strucs["additional_city"]);
                            object oadditional_district = GetFixedValueFromExlTbl(dt5, strucs["additional_district"]);
                            object oadditional_state = GetFixedValueFromExlTbl(dt5, strucs["additional_state"]);
                            // The state is replaced by its mapped value before the emptiness test,
                            // so the test and the length check both see the mapped value.
                            oadditional_state = GetCertificateValueByText(dsCert, Convert.ToString(oadditional_state));
                            object oadditional_pincode = GetFixedValueFromExlTbl(dt5, strucs["additional_pin_code"]);
                            if (!(IsNullOrEmpty_comm(oadditional_bno) && IsNullOrEmpty_comm(oadditional_fno) && IsNullOrEmpty_comm(oadditional_building) && IsNullOrEmpty_comm(oadditional_road) && IsNullOrEmpty_comm(oadditional_city) && IsNullOrEmpty_comm(oadditional_district) && IsNullOrEmpty_comm(oadditional_state) && IsNullOrEmpty_comm(oadditional_pincode)))
                            {

                                if (IsNullOrEmpty_comm(oadditional_bno))
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_bno"][2] + " is required!");
                                }
                                if (TryConvertToString(oadditional_bno).Length > 60)
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_bno"][2] + " is not more than 60 characters!");
                                }
                                if (TryConvertToString(oadditional_fno).Length > 60)
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_fno"][2] + " is not more than 60 characters!");
                                }
                                if (TryConvertToString(oadditional_building).Length > 60)
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_building"][2] + " is not more than 60 characters!");
                                }
                                if (IsNullOrEmpty_comm(oadditional_road))
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_road"][2] + " is required!");
                                }
                                if (TryConvertToString(oadditional_road).Length > 60)
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_road"][2] + " is not more than 60 characters!");
                                }
                                if (IsNullOrEmpty_comm(oadditional_city))
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_city"][2] + " is required!");
                                }
                                if (TryConvertToString(oadditional_city).Length > 60)
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_city"][2] + " is not more than 60 characters!");
                                }
                                if (IsNullOrEmpty_comm(oadditional_district))
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_district"][2] + " is required!");
                                }
                                if (TryConvertToString(oadditional_district).Length > 60)
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_district"][2] + " is not more than 60 characters!");
                                }
                                if (IsNullOrEmpty_comm(oadditional_state) || IsNullOrEmpty_comm(dr["state"]))
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_state"][2] + " is required!");
                                }
                                if (TryConvertToString(oadditional_state).Length > 60)
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_state"][2] + " is not more than 60 characters!");
                                }
                                if (IsNullOrEmpty_comm(oadditional_pincode))
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_pin_code"][2] + " is required!");
                                }
                                if (!IsRegexMatched(oadditional_pincode, regexPinCode6))
                                {
                                    Write9CError(dt5.TableName, "Additional place of business", strucs["additional_pin_code"][2] + " is not valid!");
                                }

                                // The additional row stores the values already read, including the
                                // mapped state.
                                dr = dt.NewRow();
                                dr["add_type"] = "additional";
                                dr["bno"] = oadditional_bno;
                                dr["fno"] = oadditional_fno;
                                dr["building"] = oadditional_building;
                                dr["road"] = oadditional_road;
                                dr["city"] = oadditional_city;
                                dr["district"] = oadditional_district;
                                dr["state"] = oadditional_state;
                                dr["pin_code"] = oadditional_pincode;
                                dt.Rows.Add(dr);
                            }
                        }
                        if (partbtype == 2)
                        {
                            // Part B (ii) adds a "conductedby" address row with the same
                            // 60-character limits and required fields.
                            dr = dt.NewRow();
                            dr["add_type"] = "conductedby";
                            object oconductedBy_bno = GetFixedValueFromExlTbl(dt5, strucs["conductedby_bno"]);
                            if (IsNullOrEmpty_comm(oconductedBy_bno))
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_bno"][2] + " is required!");
                            }
                            if (TryConvertToString(oconductedBy_bno).Length > 60)
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_bno"][2] + " is not more than 60 characters!");
                            }
                            dr["bno"] = oconductedBy_bno;
                            dr["fno"] = GetFixedValueFromExlTbl(dt5, strucs["conductedby_fno"]);
                            if (TryConvertToString(dr["fno"]).Length > 60)
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_fno"][2] + " is not more than 60 characters!");
                            }
                            dr["building"] = GetFixedValueFromExlTbl(dt5, strucs["conductedby_building"]);
                            if (TryConvertToString(dr["building"]).Length > 60)
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_building"][2] + " is not more than 60 characters!");
                            }
                            object oroad = GetFixedValueFromExlTbl(dt5, strucs["conductedby_road"]);
                            if (IsNullOrEmpty_comm(oroad))
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_road"][2] + " is required!");
                            }
                            if (TryConvertToString(oroad).Length > 60)
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_road"][2] + " is not more than 60 characters!");
                            }
                            dr["road"] = oroad;
                            object ocity = GetFixedValueFromExlTbl(dt5, strucs["conductedby_city"]);
                            if (IsNullOrEmpty_comm(ocity))
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_city"][2] + " is required!");
                            }
                            if (TryConvertToString(ocity).Length > 60)
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_city"][2] + " is not more than 60 characters!");
                            }
                            dr["city"] = ocity;
                            object odistrict = GetFixedValueFromExlTbl(dt5, strucs["conductedby_district"]);
                            if (IsNullOrEmpty_comm(odistrict))
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_district"][2] + " is required!");
                            }
                            if (TryConvertToString(odistrict).Length > 60)
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_district"][2] + " is not more than 60 characters!");
                            }
                            dr["district"] = odistrict;
                            object ostate = GetFixedValueFromExlTbl(dt5, strucs["conductedby_state"]);
                            // The state is mapped before the check, so unmatched text counts as
                            // missing.
                            dr["state"] = GetCertificateValueByText(dsCert, Convert.ToString(ostate));
                            if (IsNullOrEmpty_comm(ostate) || IsNullOrEmpty_comm(dr["state"]))
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_state"][2] + " is required!");
                            }
                            object opincode = GetFixedValueFromExlTbl(dt5, strucs["conductedby_pin_code"]);
                            if (IsNullOrEmpty_comm(opincode))
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_pin_code"][2] + " is required!");
                            }
                            if (!IsRegexMatched(opincode, regexPinCode6))
                            {
                                Write9CError(dt5.TableName, "conducted by", strucs["conductedby_pin_code"][2] + " is required!");
                            }
                            dr["pin_code"] = opincode;

                            dt.Rows.Add(dr);
                        }
                    }
                    // qualifObj is set only on the pre-2020 xlsm path. Each list entry becomes one
                    // row with add_type "qualification".
                    if (qualifObj != null)
                    {
                        for (int i = 0; i < qualifObj.Count; i++)
                        {
                            // Element 0 of each entry is mapped through the certificate lookup
                            // into qual_type, and element 1 is the text stored in value. Messages
                            // number entries from 1, so the third entry is reported as "S.No.=3".
                            object[] dataobj = qualifObj[i];

                            object oquali0 = dataobj[0];
                            object oquali1 = dataobj[1];
                            dr = dt.NewRow();
                            dr["add_type"] = "qualification";
                            dr["qual_type"] = GetCertificateValueByText(dsCert, Convert.ToString(oquali0));
                            if (IsNullOrEmpty_comm(oquali0) || IsNullOrEmpty_comm(dr["qual_type"]))
                            {
                                Write9CError(dt5.TableName, "Qualification", "S.No.=" + (i + 1).ToString() + ", Qualification Type is required!");
                            }
                            if (IsNullOrEmpty_comm(oquali1))
                            {
                                Write9CError(dt5.TableName, "Qualification", "S.No.=" + (i + 1).ToString() + ", Qualification Value is required!");
                            }
                            // The qualification text is required and limited to 1000 characters.
                            if (TryConvertToString(oquali1).Length > 1000)
                            {
                                Write9CError(dt5.TableName, "Qualification", "S.No.=" + (i + 1).ToString() + ", Qualification Value is not more than 1000 characters!");
                            }
                            dr["value"] = oquali1;
                            dt.Rows.Add(dr);
                        }
                    }


                }
                // The certificate rows become table 1, named "certificatedata". For xlsx files
                // this is the single auditor row.
                dsout.Tables.Add(dt);
                dsout.Tables[1].TableName = "certificatedata";

                return dsout;
            }
            catch (Exception ex)
            {
                // Every exception, including the validation messages thrown above, reaches the
                // caller with its type and message unchanged. throw ex restarts the stack trace at
                // this method.
                throw ex;
            }
        }


    }
}
