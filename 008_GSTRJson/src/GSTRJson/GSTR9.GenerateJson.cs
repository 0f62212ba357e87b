/*
 * Builds one compact JSON string from three tables returned by a stored procedure for a code
 * number, and gathers validation messages for the HSN detail rows along the way. GenerateGSTR9
 * walks the summary table through a single DataView whose RowFilter changes before each write,
 * emitting gstin, a period string and the objects table4 to table18 in a fixed order; the rows for
 * mst_id 11 to 13 are written inside table10. Before writing the HSN tables it calls ValidateHSN,
 * which checks detail rows against a units file and an HSN master list, rewrites some UQC and
 * quantity values in place, and reports problems through InsertError as HTML text. The other
 * public methods are small lookups over a state list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using EvraNia.CommFunctions;
using GSTExtLib;
using GSTExtLib.Utility;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;
using System.Data;
using System.Data.Common;

namespace GSTRJson
{
    public partial class GSTR9 : GSTR
    {
        /// <summary>
        /// Returns the JSON text for sCodeNo. Every filtered lookup below reads dv[0] or dv[1], so
        /// the procedure must return a matching row for each mst_id/RowSrNo pair used, or indexing
        /// the empty view throws before any JSON is returned.
        /// </summary>
        public string GenerateGSTR9(string sCodeNo)
        {

            // Three parameter names are passed as one '~'-separated string, with their values in
            // the same order in the object array. At least three result tables are expected,
            // because the next lines rename tables 0 to 2 without checking the count.
            DataSet dst = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormNo", new object[] { 33, sCodeNo, "9" });
            dst.Tables[0].TableName = "Pinfo";
            dst.Tables[1].TableName = "AnnualGSTR9";
            dst.Tables[2].TableName = "AnnualGSTR9Details";
            // A new error table is assigned on every call, so the field no longer points at errors
            // collected by an earlier run.
            dtJsonError2Show = new DataTable("JsonErrors");
            dtJsonError2Show.Columns.Add("ErrorDesc");
            dtJsonError2Show.Columns.Add("mst_id");
            dtJsonError2Show.Columns.Add("rowSrNo");
            dtJsonError2Show.Columns.Add("rInfo");

            // The period is "03" followed by the year after Year, for example Year 2018 gives
            // "032019".
            string sFromDate = "03" + (Year + 1).ToString();
            DataTable dtPinfo = dst.Tables[0];
            DataTable dtAnnualGSTR9 = dst.Tables[1];
            DataTable dtAnnualGSTR9Details = dst.Tables[2];
            // This one view of AnnualGSTR9 is reused for every section by resetting RowFilter.
            // Each write must read dv before the next filter is set, since changing the filter
            // changes what dv[0] refers to.
            DataView dv = dtAnnualGSTR9.DefaultView;
            dv.RowFilter = "mst_id=17";
            // The eSource values of rows 17 and 18 are stored before ValidateHSN runs, because
            // ValidateHSN reads Src17_18 to decide whether its Auto Adjust button is offered.
            Src17_18[0] = dv[0]["eSource"].ToString();
            dv.RowFilter = "mst_id=18";
            Src17_18[1] = dv[0]["eSource"].ToString();
            DataView dvHSNRowDtl = dtAnnualGSTR9Details.DefaultView;
            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);

            using (JsonWriter jWriter = new JsonTextWriter(sw))
            {
                jWriter.Formatting = Newtonsoft.Json.Formatting.None;

                jWriter.WriteStartObject();

                jWriter.WritePropertyName("gstin");
                jWriter.WriteValue(dtPinfo.Rows[0]["GSTIN"].ToString());
                jWriter.WritePropertyName("fp");
                jWriter.WriteValue(sFromDate);
                #region table4
                jWriter.WritePropertyName("table4");
                jWriter.WriteStartObject();
                // col_names changes inside this section: rows 1 and 2 use five amount columns,
                // rows 3 and 4 drop camt and samt, and rows 5 onward go back to all five. Each
                // list serves both the isAmountExist test and the FillRows call that follows it.
                string[] col_names = new string[] { };
                dv.RowFilter = "mst_id=4 and RowSrNo=1";
                col_names = new string[] { "txval", "iamt", "camt", "samt", "csamt" };
                // In table4 a sub-object is written only when at least one listed amount is above
                // zero. A row whose amounts are all zero or negative is left out of the JSON
                // entirely; sections from table5 on write their rows without this test.
                if (this.isAmountExist(dv[0], col_names))
                {
                    FillRows(jWriter, "b2c", dv[0], 4, col_names);
                }
                dv.RowFilter = "mst_id=4 and RowSrNo=2";
                if (this.isAmountExist(dv[0], col_names))
                {
                    FillRows(jWriter, "b2b", dv[0], 4, col_names);
                }
                dv.RowFilter = "mst_id=4 and RowSrNo=3";
                col_names = new string[] { "txval", "iamt", "csamt" };
                if (this.isAmountExist(dv[0], col_names))
                {
                    FillRows(jWriter, "exp", dv[0], 4, col_names);
                }
                dv.RowFilter = "mst_id=4 and RowSrNo=4";
                if (this.isAmountExist(dv[0], col_names))
                {
                    FillRows(jWriter, "sez", dv[0], 4, col_names);
                }
                dv.RowFilter = "mst_id=4 and RowSrNo=5";
                col_names = new string[] { "txval", "iamt", "camt", "samt", "csamt" };
                if (this.isAmountExist(dv[0], col_names))
                {
                    FillRows(jWriter, "deemed", dv[0], 4, new string[] { "txval", "iamt", "camt", "samt", "csamt" });
                }
                dv.RowFilter = "mst_id=4 and RowSrNo=6";
                if (this.isAmountExist(dv[0], col_names))
                {
                    FillRows(jWriter, "at", dv[0], 4, col_names);
                }
                dv.RowFilter = "mst_id=4 and RowSrNo=7";
                if (this.isAmountExist(dv[0], col_names))
                {
                    FillRows(jWriter, "rchrg", dv[0], 4, col_names);
                }
                // RowSrNo 8 is not read in table4, so the filter steps straight from 7 to 9.
                dv.RowFilter = "mst_id=4 and RowSrNo=9";
                if (this.isAmountExist(dv[0], col_names))
                {
                    FillRows(jWriter, "cr_nt", dv[0], 4, col_names);
                }
                dv.RowFilter = "mst_id=4 and RowSrNo=10";
                if (this.isAmountExist(dv[0], col_names))
                {
                    FillRows(jWriter, "dr_nt", dv[0], 4, col_names);
                }
                dv.RowFilter = "mst_id=4 and RowSrNo=11";
                if (this.isAmountExist(dv[0], col_names))
                {
                    FillRows(jWriter, "amd_pos", dv[0], 4, col_names);
                }
                dv.RowFilter = "mst_id=4 and RowSrNo=12";
                if (this.isAmountExist(dv[0], col_names))
                {
                    FillRows(jWriter, "amd_neg", dv[0], 4, col_names);
                }
                jWriter.WriteEndObject();
                #endregion
                #region table5
                jWriter.WritePropertyName("table5");
                jWriter.WriteStartObject();
                dv.RowFilter = "mst_id=5 and RowSrNo=1";
                // Every table5 entry is written unconditionally and carries only the txval column.
                FillRows(jWriter, "zero_rtd", dv[0], 5, new string[] { "txval" });
                dv.RowFilter = "mst_id=5 and RowSrNo=2";
                FillRows(jWriter, "sez", dv[0], 5, new string[] { "txval" });
                dv.RowFilter = "mst_id=5 and RowSrNo=3";
                FillRows(jWriter, "rchrg", dv[0], 5, new string[] { "txval" });
                dv.RowFilter = "mst_id=5 and RowSrNo=4";
                FillRows(jWriter, "exmt", dv[0], 5, new string[] { "txval" });
                dv.RowFilter = "mst_id=5 and RowSrNo=5";
                FillRows(jWriter, "nil", dv[0], 5, new string[] { "txval" });
                dv.RowFilter = "mst_id=5 and RowSrNo=6";
                FillRows(jWriter, "non_gst", dv[0], 5, new string[] { "txval" });
                dv.RowFilter = "mst_id=5 and RowSrNo=8";
                FillRows(jWriter, "cr_nt", dv[0], 5, new string[] { "txval" });
                dv.RowFilter = "mst_id=5 and RowSrNo=9";
                FillRows(jWriter, "dr_nt", dv[0], 5, new string[] { "txval" });
                dv.RowFilter = "mst_id=5 and RowSrNo=10";
                FillRows(jWriter, "amd_pos", dv[0], 5, new string[] { "txval" });
                dv.RowFilter = "mst_id=5 and RowSrNo=11";
                FillRows(jWriter, "amd_neg", dv[0], 5, new string[] { "txval" });
                jWriter.WriteEndObject();
                #endregion
                #region table6
                jWriter.WritePropertyName("table6");
                jWriter.WriteStartObject();
                dv.RowFilter = "mst_id=6 and RowSrNo=2";
                // The first four table6 entries pass the whole filtered view to FillRowsARRAY, so
                // every row matching the filter is handed over; the remaining entries use only the
                // first matching row.
                FillRowsARRAY(jWriter, "supp_non_rchrg", dv, 6, new string[] { "itc_typ", "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=6 and RowSrNo=3";
                FillRowsARRAY(jWriter, "supp_rchrg_unreg", dv, 6, new string[] { "itc_typ", "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=6 and RowSrNo=4";
                FillRowsARRAY(jWriter, "supp_rchrg_reg", dv, 6, new string[] { "itc_typ", "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=6 and RowSrNo=5";
                FillRowsARRAY(jWriter, "iog", dv, 6, new string[] { "itc_typ", "iamt", "csamt" });
                dv.RowFilter = "mst_id=6 and RowSrNo=6";
                FillRows(jWriter, "ios", dv[0], 6, new string[] { "iamt", "csamt" });
                dv.RowFilter = "mst_id=6 and RowSrNo=7";
                FillRows(jWriter, "isd", dv[0], 6, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=6 and RowSrNo=8";
                FillRows(jWriter, "itc_clmd", dv[0], 6, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=6 and RowSrNo=11";
                FillRows(jWriter, "tran1", dv[0], 6, new string[] { "camt", "samt" });
                dv.RowFilter = "mst_id=6 and RowSrNo=12";
                FillRows(jWriter, "tran2", dv[0], 6, new string[] { "camt", "samt" });
                dv.RowFilter = "mst_id=6 and RowSrNo=13";
                FillRows(jWriter, "other", dv[0], 6, new string[] { "iamt", "camt", "samt", "csamt" });
                jWriter.WriteEndObject();
                #endregion
                #region table7
                jWriter.WritePropertyName("table7");
                jWriter.WriteStartObject();
                dv.RowFilter = "mst_id=7 and RowSrNo=1";
                FillRows(jWriter, "rule37", dv[0], 7, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=7 and RowSrNo=2";
                FillRows(jWriter, "rule39", dv[0], 7, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=7 and RowSrNo=3";
                FillRows(jWriter, "rule42", dv[0], 7, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=7 and RowSrNo=4";
                FillRows(jWriter, "rule43", dv[0], 7, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=7 and RowSrNo=5";
                FillRows(jWriter, "sec17", dv[0], 7, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=7 and RowSrNo=6";
                FillRows(jWriter, "revsl_tran1", dv[0], 7, new string[] { "camt", "samt" });
                dv.RowFilter = "mst_id=7 and RowSrNo=7";
                FillRows(jWriter, "revsl_tran2", dv[0], 7, new string[] { "camt", "samt" });
                dv.RowFilter = "mst_id=7 and RowSrNo=8";
                // The "other" array is written only when the sum of the four tax columns is
                // non-zero. Unlike isAmountExist, a negative total counts: iamt -5 with the rest 0
                // sums to -5, so the array is written.
                if (this.ConvertToNum(dv[0]["iamt"]) + this.ConvertToNum(dv[0]["camt"]) + this.ConvertToNum(dv[0]["samt"]) + this.ConvertToNum(dv[0]["csamt"]) != 0)
                {
                    FillRowsARRAY(jWriter, "other", dv, 7, new string[] { "desc", "iamt", "camt", "samt", "csamt" });
                }
                jWriter.WriteEndObject();
                #endregion
                #region table8
                jWriter.WritePropertyName("table8");
                jWriter.WriteStartObject();
                dv.RowFilter = "mst_id=8 and RowSrNo=3";
                FillRows(jWriter, "itc_inwd_supp", dv[0], 8, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=8 and RowSrNo=5";
                FillRows(jWriter, "itc_nt_availd", dv[0], 8, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=8 and RowSrNo=6";
                FillRows(jWriter, "itc_nt_eleg", dv[0], 8, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=8 and RowSrNo=7";
                FillRows(jWriter, "iog_taxpaid", dv[0], 8, new string[] { "iamt", "camt", "samt", "csamt" });
                jWriter.WriteEndObject();
                #endregion
                #region table9
                jWriter.WritePropertyName("table9");
                jWriter.WriteStartObject();
                dv.RowFilter = "mst_id=9 and RowSrNo=1";
                FillRows(jWriter, "iamt", dv[0], 9, new string[] { "txpyble" });
                dv.RowFilter = "mst_id=9 and RowSrNo=2";
                FillRows(jWriter, "camt", dv[0], 9, new string[] { "txpyble" });
                dv.RowFilter = "mst_id=9 and RowSrNo=3";
                FillRows(jWriter, "samt", dv[0], 9, new string[] { "txpyble" });
                dv.RowFilter = "mst_id=9 and RowSrNo=4";
                FillRows(jWriter, "csamt", dv[0], 9, new string[] { "txpyble" });
                dv.RowFilter = "mst_id=9 and RowSrNo=5";
                FillRows(jWriter, "intr", dv[0], 9, new string[] { "txpyble" });
                dv.RowFilter = "mst_id=9 and RowSrNo=6";
                FillRows(jWriter, "fee", dv[0], 9, new string[] { "txpyble" });
                dv.RowFilter = "mst_id=9 and RowSrNo=7";
                FillRows(jWriter, "pen", dv[0], 9, new string[] { "txpyble" });
                dv.RowFilter = "mst_id=9 and RowSrNo=8";
                FillRows(jWriter, "other", dv[0], 9, new string[] { "txpyble" });
                jWriter.WriteEndObject();
                #endregion
                #region table10
                jWriter.WritePropertyName("table10");
                jWriter.WriteStartObject();
                dv.RowFilter = "mst_id=10 and RowSrNo=1";
                // table10 also receives the rows for mst_id 11, 12 and 13, each written under its
                // own mst_id into this same object.
                FillRows(jWriter, "dbn_amd", dv[0], 10, new string[] { "txval", "iamt", "camt", "samt", "csamt" });

                dv.RowFilter = "mst_id=11 and RowSrNo=1";
                FillRows(jWriter, "cdn_amd", dv[0], 11, new string[] { "txval", "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=12 and RowSrNo=1";
                FillRows(jWriter, "itc_rvsl", dv[0], 12, new string[] { "iamt", "camt", "samt", "csamt" });
                // When the Pinfo flag is "1", itc_availd takes its amounts from table 8 row 3,
                // which also feeds itc_inwd_supp. It is still passed 13 as its table number;
                // otherwise the row for mst_id 13 is used.
                if (dtPinfo.Rows[0]["gstr9itcInwrdSply_P13"].ToString() == "1")
                {
                    dv.RowFilter = "mst_id=8 and RowSrNo=3";
                }
                else
                {
                    dv.RowFilter = "mst_id=13 and RowSrNo=1";
                }
                FillRows(jWriter, "itc_availd", dv[0], 13, new string[] { "iamt", "camt", "samt", "csamt" });
                jWriter.WriteEndObject();
                #endregion
                #region table14
                jWriter.WritePropertyName("table14");
                jWriter.WriteStartObject();
                // Both rows are selected and sorted by rowSrNo, so dv[0] is row 1, read as the
                // payable side, and dv[1] is row 2, read as the paid side. The Sort stays on the
                // shared view for all later sections.
                dv.RowFilter = "mst_id=14 and rowSrNo in(1,2)";
                dv.Sort = "rowSrNo";
                // Pivots the two source rows into five rows in a fixed order: iamt, camt, samt,
                // csamt, then Interest. Each row holds the payable value in TaxPayble and the paid
                // value in PayCash. The dv14 indexes 0 to 4 below depend on this insertion order,
                // because dtA's default view has no sort or filter.
                DataTable dtA = new DataTable("Tbl14");
                dtA.Columns.Add("rowSrNo");
                dtA.Columns.Add("rInfo");
                dtA.Columns.Add("Desc");
                dtA.Columns.Add("TaxPayble");
                dtA.Columns.Add("PayCash");
                DataRow dr = dtA.NewRow();
                dr["rowSrNo"] = 1;
                dr["TaxPayble"] = dv[0]["iamt"];
                dr["PayCash"] = dv[1]["iamt"];
                dtA.Rows.Add(dr);

                dr = dtA.NewRow();
                dr["rowSrNo"] = 1;
                dr["TaxPayble"] = dv[0]["camt"];
                dr["PayCash"] = dv[1]["camt"];
                dtA.Rows.Add(dr);


                dr = dtA.NewRow();
                dr["rowSrNo"] = 1;
                dr["TaxPayble"] = dv[0]["samt"];
                dr["PayCash"] = dv[1]["samt"];
                dtA.Rows.Add(dr);

                dr = dtA.NewRow();
                dr["rowSrNo"] = 1;
                dr["TaxPayble"] = dv[0]["csamt"];
                dr["PayCash"] = dv[1]["csamt"];
                dtA.Rows.Add(dr);

                dr = dtA.NewRow();
                dr["rowSrNo"] = 1;
                dr["TaxPayble"] = dv[0]["Interest"];
                dr["PayCash"] = dv[1]["Interest"];
                dtA.Rows.Add(dr);

                DataView dv14 = dtA.DefaultView;
                FillRows(jWriter, "iamt", dv14[0], 14, new string[] { "txpaid" });
                FillRows(jWriter, "camt", dv14[1], 14, new string[] { "txpaid" });
                FillRows(jWriter, "samt", dv14[2], 14, new string[] { "txpaid" });
                FillRows(jWriter, "csamt", dv14[3], 14, new string[] { "txpaid" });
                // Interest is emitted only when its payable or paid amount is above zero, and it
                // alone sends both txpyble and txpaid; the four tax heads send txpaid only.
                if (isAmountExist(dv14[4], new string[] { "TaxPayble", "PayCash" }))
                {
                    FillRows(jWriter, "intr", dv14[4], 14, new string[] { "txpyble", "txpaid" });
                }
                jWriter.WriteEndObject();

                #endregion
                #region table15
                jWriter.WritePropertyName("table15");
                jWriter.WriteStartObject();
                dv.RowFilter = "mst_id=15 and RowSrNo=1";
                FillRows(jWriter, "rfd_clmd", dv[0], 15, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=15 and RowSrNo=2";
                FillRows(jWriter, "rfd_sanc", dv[0], 15, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=15 and RowSrNo=3";
                FillRows(jWriter, "rfd_rejt", dv[0], 15, new string[] { "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=15 and RowSrNo=4";
                FillRows(jWriter, "rfd_pend", dv[0], 15, new string[] { "iamt", "camt", "samt", "csamt" });

                dv.RowFilter = "mst_id=15 and RowSrNo=5";
                FillRows(jWriter, "tax_dmnd", dv[0], 15, new string[] { "iamt", "camt", "samt", "csamt", "intr", "fee", "pen" });
                dv.RowFilter = "mst_id=15 and RowSrNo=6";
                FillRows(jWriter, "tax_paid", dv[0], 15, new string[] { "iamt", "camt", "samt", "csamt", "intr", "fee", "pen" });
                dv.RowFilter = "mst_id=15 and RowSrNo=7";
                FillRows(jWriter, "dmnd_pend", dv[0], 15, new string[] { "iamt", "camt", "samt", "csamt", "intr", "fee", "pen" });

                jWriter.WriteEndObject();
                #endregion
                #region table16
                jWriter.WritePropertyName("table16");
                jWriter.WriteStartObject();
                dv.RowFilter = "mst_id=16 and RowSrNo=1";
                FillRows(jWriter, "comp_supp", dv[0], 16, new string[] { "txval" });
                dv.RowFilter = "mst_id=16 and RowSrNo=2";
                FillRows(jWriter, "deemed_supp", dv[0], 16, new string[] { "txval", "iamt", "camt", "samt", "csamt" });
                dv.RowFilter = "mst_id=16 and RowSrNo=3";
                FillRows(jWriter, "not_returned", dv[0], 16, new string[] { "txval", "iamt", "camt", "samt", "csamt" });

                jWriter.WriteEndObject();
                #endregion
                #region table17,18
                // ValidateHSN sets its own filter on dvHSNRowDtl and clears it on return, and it
                // can blank UQC and reset TotQuantity on the rows. Running it first means the
                // table17 and table18 items are written with those edited values.
                ValidateHSN(dvHSNRowDtl); // validate table17 and table18 hsn codes


                // Rows with a zero TxRate get a derived rate: the sum of iamt, camt and samt times
                // 100, divided by TxVal. For example, camt 9, samt 9 and TxVal 100 give 18, which
                // is stored. camt 9, samt 9 and TxVal 200 give 9, which is not in the accepted
                // list, so TxRate stays 0.
                dvHSNRowDtl.RowFilter = "mst_id=17 and RowSrNo=1 and TxRate=0";
                // The loop runs backwards so that if setting TxRate moves a row out of the
                // TxRate=0 filter, the lower indexes still left to visit point at the same rows.
                for (int i = dvHSNRowDtl.Count - 1; i >= 0; i--)
                {
                    double _tRT = System.Convert.ToDouble(((this.ConvertToNum(dvHSNRowDtl[i]["iamt"]) + this.ConvertToNum(dvHSNRowDtl[i]["camt"]) + this.ConvertToNum(dvHSNRowDtl[i]["samt"])) * 100) / this.ConvertToNum(dvHSNRowDtl[i]["TxVal"]));
                    if(_tRT==0 || _tRT==0.1 || _tRT==0.25 || _tRT==3 || _tRT==5 || _tRT==12 || _tRT==18 || _tRT==28)
                    {
                        dvHSNRowDtl[i]["TxRate"] = _tRT;
                    }
                }
                 

                // table17 is written only when at least one RowSrNo 1 row exists for mst_id 17;
                // otherwise the property is left out.
                dvHSNRowDtl.RowFilter = "mst_id=17 and RowSrNo=1";
                if (dvHSNRowDtl.Count > 0)
                {
                    jWriter.WritePropertyName("table17");
                    jWriter.WriteStartObject();
                    FillRowsARRAY(jWriter, "items", dvHSNRowDtl, 17, new string[] { "hsn_sc", "uqc", "qty", "txval", "rt", "iamt", "camt", "samt", "csamt", "isconcesstional" });
                    jWriter.WriteEndObject();
                }

                // Applies the same zero-rate derivation to mst_id 18 and runs backwards for the
                // same reason, before table18 is written.
                dvHSNRowDtl.RowFilter = "mst_id=18 and RowSrNo=1 and TxRate=0";
                for (int i = dvHSNRowDtl.Count - 1; i >= 0; i--)
                {
                    double _tRT = System.Convert.ToDouble(((this.ConvertToNum(dvHSNRowDtl[i]["iamt"]) + this.ConvertToNum(dvHSNRowDtl[i]["camt"]) + this.ConvertToNum(dvHSNRowDtl[i]["samt"])) * 100) / this.ConvertToNum(dvHSNRowDtl[i]["TxVal"]));
                    if (_tRT == 0 || _tRT == 0.1 || _tRT == 0.25 || _tRT == 3 || _tRT == 5 || _tRT == 12 || _tRT == 18 || _tRT == 28)
                    {
                        dvHSNRowDtl[i]["TxRate"] = _tRT;
                    }
                }
                dvHSNRowDtl.RowFilter = "mst_id=18 and RowSrNo=1";
                if (dvHSNRowDtl.Count > 0)
                {
                    jWriter.WritePropertyName("table18");
                    jWriter.WriteStartObject();
                    FillRowsARRAY(jWriter, "items", dvHSNRowDtl, 18, new string[] { "hsn_sc", "uqc", "qty", "txval", "rt", "iamt", "camt", "samt", "csamt", "isconcesstional" });
                    jWriter.WriteEndObject();
                }
                #endregion
                // Closes the root object. The using block then disposes the writer, while sb keeps
                // the text that is returned.
                jWriter.WriteEndObject();
            }
            return sb.ToString();
        }
        /// <summary>
        /// Returns true as soon as one listed column converts to a value above zero, and false when
        /// every value is zero or negative or the array is empty. Each name must be a column of the
        /// row view, or the indexer throws.
        /// </summary>
        private bool isAmountExist(DataRowView dvC, string[] col_names)
        {
            bool returnVal = false;
            for (int i = 0; i < col_names.Length; i++)
            {
                if (this.ConvertToNum(dvC[col_names[i]]) > 0)
                {
                    returnVal = true;
                    break;
                }
            }
            return returnVal;
        }
        /// <summary>
        /// HTML-encodes the string form of a value, so row data embedded in the &lt;br&gt;-marked
        /// error messages shows as text instead of markup.
        /// </summary>
        private static string HtmlText(object value)
        {
            return HttpUtility.HtmlEncode(Convert.ToString(value));
        }
        #region HSN Function
        /// <summary>
        /// Checks every mst_id 17 and 18 detail row and reports each problem through InsertError
        /// with mst_id, -1 and an empty string. A row can raise several messages. Besides
        /// reporting, it writes back to the rows: it blanks UQC for services and sets every
        /// non-positive quantity to "0".
        /// </summary>
        public void ValidateHSN(DataView _dvRowDtl)
        {
            _dvRowDtl.RowFilter = "mst_id=17 or mst_id=18";
           
            
            DataTable dtHSN = new DataTable();
            // The units file is found through HttpContext.Current, so this runs only inside a web
            // request. The first table of the deserialized DataSet is used as the list of valid
            // UQC values.
            using (StreamReader sar = new StreamReader((HttpContext.Current.Server).MapPath("~/BrineVik/Format/units.json")))
                dtHSN = JsonConvert.DeserializeObject<DataSet>(sar.ReadToEnd()).Tables[0];
            DataView dvUQC = dtHSN.DefaultView;

            
            DataTable dtHSNDTL = new DataTable();

            // The HSN master list is loaded once per call, before the row loop, so each row's
            // lookup is an in-memory RowFilter and not a separate query.
            dataConnSQL objCon = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DataSet dstHSN = new DataSet();
            dtHSNDTL = objCon.FillDataset("select HSNCode,HsnDesc as Description,GoodService from tbl_gst_HsnList", CommandType.Text).Tables[0];
            DataView dvHSNDtl = dtHSNDTL.DefaultView;
            
            for (int row = 0; row < _dvRowDtl.Count; row++)
            {
                DataRowView _dr = _dvRowDtl[row];
                // _cesAmt is read from CessAmt below but not used in any of the checks.
                double _Qty = 0, _Taxval = 0, _iAmt = 0, _csAmt = 0, _tRT = 0, _cssAmt = 0, _cesAmt = 0;
                string _sDesc = "";
                _tRT = this.ConvertToNum(_dr["TxRate"]);
                _Qty = this.ConvertToNum(Convert.ToString(_dr["TotQuantity"]).Trim());
                _Taxval = this.ConvertToNum(Convert.ToString(_dr["TxVal"]).Trim());
                _iAmt = this.ConvertToNum(Convert.ToString(_dr["iamt"]).Trim());
                _csAmt = this.ConvertToNum(Convert.ToString(_dr["camt"]).Trim());
                _cssAmt = this.ConvertToNum(Convert.ToString(_dr["samt"]).Trim());
                _cesAmt = this.ConvertToNum(Convert.ToString(_dr["CessAmt"]).Trim());
                _sDesc = Convert.ToString(_dr["desc"]).Trim();
                // Apostrophes are removed because sHSN is placed inside single quotes in the
                // RowFilter expression below.
                string sHSN = _dr["HSNCode"].ToString().Replace("'", "");
                // Goods or service is decided in steps. The default is "G", and a "99" prefix
                // gives "S". A match in the master list then overrides both, so a listed code's
                // GoodService value wins over its prefix.
                string sGorS = "G";
                if (sHSN.Length >= 2 && sHSN.Substring(0, 2) == "99")
                {
                    sGorS = "S";
                }
                dvHSNDtl.RowFilter = "HSNCode='" + sHSN + "'";
                // Only the part of UQC before the first '-' is compared with the Value column, so
                // "KGS-KILOGRAMS" is checked as "KGS".
                dvUQC.RowFilter = "Value='" + _dr["UQC"].ToString().Split('-')[0].Trim() + "'";
                if (dvHSNDtl.Count > 0)
                {
                    sGorS = dvHSNDtl[0]["GoodService"].ToString();
                }
                else
                    if (sHSN.Length > 2 && sHSN.Substring(0, 2) == "99")
                    {
                        sGorS = "S";
                    }

                if (sHSN == "")
                {
                    InsertError(Convert.ToInt32(_dr["mst_id"]), -1, "", "HSN Code can not be blank.<br>Entry Details " 
                        + "<br>[HSNCode:" + HtmlText(_dr["HSNCode"]) + "<br>Description:" + HtmlText(_dr["desc"]) + "<br>UQC:" + HtmlText(_dr["UQC"])
                        + "<br>Quantity:" + HtmlText(_dr["TotQuantity"]));
                }
                else
                    if (sHSN.Trim().Length % 2 != 0)
                    {
                        InsertError(Convert.ToInt32(_dr["mst_id"]), -1, "", "Invalid HSN [" + HtmlText(sHSN) + "].<br>Entry Details "
                            + "<br>[HSNCode:" + HtmlText(_dr["HSNCode"]) + "<br>Description:" + HtmlText(_dr["desc"]) 
                            + "<br>UQC:" + HtmlText(_dr["UQC"]) + "<br>Quantity:" + HtmlText(_dr["TotQuantity"]));
                    }
                // A blank UQC is an error only for goods. A non-blank UQC missing from the units
                // list is always an error. A service whose UQC is blank or valid has it cleared to
                // "", which is written into the row and later reaches the JSON.
                if (_dr["UQC"].ToString() == "" && sGorS == "G")
                {
                    InsertError(Convert.ToInt32(_dr["mst_id"]), -1, "", "UQC can not be blank.<br>Entry Details " 
                        + "<br>[HSNCode:" + HtmlText(_dr["HSNCode"]) + "<br>Description:" + HtmlText(_dr["desc"]) + "<br>UQC:" + HtmlText(_dr["UQC"])
                        + "<br>Quantity:" + HtmlText(_dr["TotQuantity"]));
                }
                else
                    if (_dr["UQC"].ToString() != "" && dvUQC.Count == 0)
                    {
                        InsertError(Convert.ToInt32(_dr["mst_id"]), -1, "", "Invalid UQC [" + HtmlText(_dr["UQC"]) + "].<br>Entry Details "
                            + "<br>[HSNCode:" + HtmlText(_dr["HSNCode"]) + "<br>Description:" + HtmlText(_dr["desc"]) + "<br>UQC:" + HtmlText(_dr["UQC"])
                            + "<br>Quantity:" + HtmlText(_dr["TotQuantity"]));

                    }
                    else
                        if (sGorS == "S")
                        {
                            _dr["UQC"] = "";
                        }
                // Both branches store "0", so any zero or negative quantity is written back as
                // "0", whether the row is a good or a service.
                if (_Qty <= 0)
                {
                    if (sGorS == "S" && _Qty == 0)
                    {
                        _dr["TotQuantity"] = "0";
                    }
                    else
                    {
                        _dr["TotQuantity"] = "0";
                    }
                }
                if (_Taxval == 0)
                {
                    InsertError(Convert.ToInt32(_dr["mst_id"]), -1, "", "Total Value can not be blank.<br>Entry Details "
                            + "<br>[HSNCode:" + HtmlText(_dr["HSNCode"]) + "<br>Description:" + HtmlText(_dr["desc"]) + "<br>UQC:" + HtmlText(_dr["UQC"])
                            + "<br>Quantity:" + HtmlText(_dr["TotQuantity"]));

                }
                // A positive rate with no IGST and no CGST plus SGST is reported as missing tax.
                if (_tRT > 0 && _iAmt == 0 && _csAmt + _cssAmt == 0)
                {
                    InsertError(Convert.ToInt32(_dr["mst_id"]), -1, "", "Tax can not be blank.<br>Entry Details "
                            + "<br>[HSNCode:" + HtmlText(_dr["HSNCode"]) + "<br>Description:" + HtmlText(_dr["desc"]) + "<br>UQC:" + HtmlText(_dr["UQC"])
                            + "<br>Quantity:" + HtmlText(_dr["TotQuantity"]));
                }
                // A zero rate with tax present gets a derived rate, which is kept only if it is
                // one of the listed values. This local _tRT is not written back to the row;
                // GenerateGSTR9 does that step itself afterwards.
                if (_tRT == 0 && _iAmt + _csAmt + _cssAmt > 0)
                {
                    double _trt = System.Convert.ToDouble(((_iAmt + _csAmt + _cssAmt) * 100) / _Taxval);
                    if (_trt == 0 || _trt == 0.1 || _trt == 0.25 || _trt == 3 || _trt == 5 || _trt == 12 || _trt == 18 || _trt == 28)
                    {
                        _tRT = _trt;
                    }
                }
                // The difference is the expected tax at the rate minus the tax entered, each
                // rounded to 2 decimals. With TxVal 1000 at rate 18 the expected tax is 180; camt
                // 80 plus samt 80 gives 160, so the difference is 20. That exceeds the absolute
                // limit of 10 and is reported.
                double _diff = System.Math.Round((_Taxval * (_tRT / 100)), 2) - System.Math.Round((_iAmt + _csAmt + _cssAmt), 2);
                if (System.Math.Abs(_diff) > System.Convert.ToDouble("10"))
                {
                    double _iAmtA = 0, _cAAmt = 0, _sAAmt = 0;
                    // The difference is split into suggested per-column adjustments. With IGST and
                    // CGST/SGST both present it is shared in proportion: diff 30 with iamt 60,
                    // camt 20 and samt 20 gives 18, 6 and 6. With IGST only, it all goes to IGST.
                    // With CGST/SGST only, it is halved, so diff 20 gives 10 and 10.
                    if (_iAmt > 0 && (_csAmt + _cssAmt) > 0)
                    {
                        _iAmtA = ((_diff) / (_iAmt + _csAmt + _cssAmt)) * _iAmt;
                        _cAAmt = ((_diff) / (_iAmt + _csAmt + _cssAmt)) * (_csAmt );
                        _sAAmt = ((_diff) / (_iAmt + _csAmt + _cssAmt)) * (_cssAmt );
                        
                    }
                    else
                        if (_iAmt > 0 && (_csAmt + _cssAmt ) == 0)
                        {
                            _iAmtA = _diff;
                        }
                        else
                            if (_iAmt == 0 && (_csAmt + _cssAmt ) > 0)
                            {
                                
                                _cAAmt = _sAAmt = _diff / 2;
                            }
                    string scMsg = "Tax does not match with Rate.";
                    scMsg += "<br><table style=\"width:99%;\">";
                    scMsg += "<tr><td>HSN Code</td><td>UQC</td><td>Quantity</td><td>Rate</td><td>Diff</td><td>&nbsp;</td></tr>";
                    scMsg += "<tr><td>" + HtmlText(_dr["HSNCode"]) + "</td><td>" + HtmlText(_dr["UQC"])
                        + "</td><td>" + HtmlText(_dr["TotQuantity"]) + "</td><td>" + _tRT.ToString() + "</td><td style=\"color: red;\">" + _diff.ToString("F")
                        + "</td><td><input type=\"button\" onclick=\"";
                    // When the source recorded for the row's table is "L", the button only shows
                    // an alert. Otherwise it calls AutoAdjustHsnTax with itself.
                    if ((Convert.ToInt32(_dr["mst_id"]) == 17 && Src17_18[0] == "L") || (Convert.ToInt32(_dr["mst_id"]) == 18 && Src17_18[1] == "L"))
                    {
                        scMsg += "javascript:alert('Not available for linked data');return false;";
                    }
                    else
                    {
                        scMsg += "return AutoAdjustHsnTax(this)";
                    }
                    // Two hidden inputs follow the button: the three adjustments joined by '~' in
                    // IGST, CGST, SGST order, and the row's mst_id.
                    scMsg += "\" value=\"Auto Adjust\"/>"
                                        + "<input type=\"hidden\" value='" + _iAmtA.ToString() + "~" + _cAAmt.ToString() + "~" + _sAAmt.ToString() + "'/>"
                                        + "<input type=\"hidden\" value='" + Convert.ToInt32(_dr["mst_id"]).ToString() + "'/></td></tr></table>";
                    InsertError(Convert.ToInt32(_dr["mst_id"]), -1, "", scMsg);
                }
                // CGST and SGST are compared exactly, so any difference at all, even a small
                // fraction, is reported.
                if (_csAmt != _cssAmt)
                {
                    InsertError(Convert.ToInt32(_dr["mst_id"]), -1, "", "CGST & SGST Amount should be same.<br>Entry Details "
                        + "<br>[HSNCode:" + HtmlText(_dr["HSNCode"]) + "<br>Description:" + HtmlText(_dr["desc"]) + "<br>UQC:" + HtmlText(_dr["UQC"])
                        + "<br>Quantity:" + HtmlText(_dr["TotQuantity"]));

                }
            }
            // Clears the filter so the caller's next RowFilter starts from the full table.
            _dvRowDtl.RowFilter = "";
        }
        #endregion
        /// <summary>
        /// Returns a copy of the state list, so the shared source table is left unchanged. Rows
        /// with StateCode 99 are dropped, and names are lowercased before ToTitleCase because that
        /// method leaves all-capital words as they are; "TAMIL NADU" becomes "Tamil Nadu".
        /// </summary>
        public DataTable GetStateList()
        {
            TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
            DataTable dt = Util.GetGstStateList().Tables[0].Copy();
            foreach (DataRow d in dt.Select("StateCode=99"))
            {
                dt.Rows.Remove(d);
            }
            dt.AcceptChanges();
            foreach (DataRow d in dt.Rows)
            {
                d["StateName"] = myTI.ToTitleCase(d["StateName"].ToString().ToLower());
            }
            dt.AcceptChanges();
            return dt;
        }
        /// <summary>
        /// Tries an exact StateName match first and returns that row's statecodenum, trimmed. If
        /// nothing matches, it compares names ignoring case and spaces, so "tamilnadu" finds "Tamil
        /// Nadu". It returns "" when neither finds a row.
        /// </summary>
        public string gststateCodeByName(string statename, DataTable tblStateList)
        {
            string scode = "";
            DataRow[] dr = null;
            dr = tblStateList.Select("StateName='" + statename + "'", "");
           
            if (dr.Length > 0)
            {
                scode = dr[0]["statecodenum"].ToString().Trim();
            }
            else
            {
                
                    for (int i = 0; i < tblStateList.Rows.Count; i++)
                    {
                        if (tblStateList.Rows[i]["StateName"].ToString().ToLower().Replace(" ", "").Trim() == statename.ToLower().Replace(" ", "").Trim())
                        {
                            scode = tblStateList.Rows[i]["statecodenum"].ToString();
                            break;
                        }
                    }
                
            }
            return scode;
        }
        /// <summary>
        /// Looks up by exact statecodenum text and returns the trimmed state name of the first
        /// match, or "" when none is found.
        /// </summary>
        public string gststatenamebygstcode(string statecode, DataTable tblStateList)
        {
            string sname = "";
            DataRow[] dr = null;
            dr = tblStateList.Select("statecodenum='" + statecode + "'", "");
            if (dr.Length > 0)
            {
                sname = dr[0]["Statename"].ToString().Trim();
            }
            return sname;
        }
        /// <summary>
        /// Trims the GSTIN and returns a message for a blank value or a length other than 15, with
        /// AddiInfo2Attach appended. A 15-character value returns "", and the extra text is then
        /// not used.
        /// </summary>
        private string CheckGSTIN(string sGSTIN, string AddiInfo2Attach)
        {
            sGSTIN = sGSTIN.Trim();
            string sRet = "";
            if (sGSTIN == "")
            {
                sRet = "GSTIN Can not be Blank";
            }
            else
                if (sGSTIN.Length != 15)
                {
                    sRet = "Invalid GSTIN [" + sGSTIN + "]";
                }
            if (sRet != "")
            {
                sRet += AddiInfo2Attach;
            }
            return sRet;
        }
    }
}
