/*
 * Imports a GSTR-7 JSON document for one party. Process deserializes the inherited ContantJson
 * text into RootObject and checks its gstin and fp against the inherited GSTIN and period. It then
 * fetches a starting table from usp_gst_TDS_TCS_Import with QryTyp tempDelete. Each tds entry,
 * then each tdsa entry, is validated: failures go to inserterror with a 1-based position label,
 * and passing entries become rows in that same table, which also serves as the duplicate set. The
 * table is bulk copied into tempdb.dbo.tbl_gst_TDS_TCS_Import only when the inherited tblError
 * holds no rows.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using EvraNia.CommFunctions;
using System.Web;




namespace GSTRJson.GSTR7Import
{
    public class Import : Import_comman
    {
        /// <summary>
        /// Throws on a missing or mismatched GSTIN or period, on a period that cannot be parsed,
        /// and when no row is left to load. Problems with single entries are reported through
        /// inserterror instead of being thrown, and any recorded error blocks the whole bulk copy.
        /// </summary>
        public void Process()
        {
            string Errorlist = "";
            var Bjson = JsonConvert.DeserializeObject<JSClass.RootObject>(ContantJson); ;
            string Jgstin = Bjson.gstin == null ? "" : Bjson.gstin.ToString();
            // A five-character period gets one leading zero so the month always sits in the first
            // two characters, e.g. "42024" becomes "042024"; periods of any other length are kept
            // as given.
            string Jfp = Bjson.fp == null ? "" : Bjson.fp.Length == 5 ? "0" + Bjson.fp.ToString() : Bjson.fp.ToString();
            //checking  GSTIN  and Period .
            if (Jgstin == "") { throw new Exception("GSTIN in Json GSTR-7 required....!!!"); }
            if (Jfp == "") { throw new Exception("Period in Json GSTR-7 required....!!!"); }
            // Characters 2 to 5 are read as the year, so "042024" gives 2024. A padded period
            // shorter than six characters makes Substring throw, and non-digit characters make
            // Convert.ToInt32 throw.
            int Jyer = Convert.ToInt32(Jfp.Substring(2, 4));
            string Jmth = Jfp.Substring(0, 2);
            string JgstState = Jgstin.Substring(0, 2);
            // Only the two-digit month is compared with the inherited period, so the year part of
            // fp is not matched here.
            if (Jmth != period)
            {
                throw new Exception("Period in Json GSTR-7 (" + Jmth + ") not match with current period (" + period.ToString() + ")");
            }
            // This comparison ignores case, while the deductee checks below compare with plain
            // equality.
            if (Jgstin.ToUpper() != GSTIN.ToUpper())
            {
                throw new Exception("GSTIN in Json GSTR-7 (" + Jgstin.ToString() + ") not match with current party GSTIN (" + GSTIN.ToString() + ")");
            }

            DataTable tbl = new DataTable();

            // Parameter names are joined with "~" into strParm and their values are copied into
            // strval from the same enumeration, so names and values stay paired by position, e.g.
            // "@QryTyp~@codeno" with {"tempDelete", codeno}.
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@QryTyp", "tempDelete");
            dicParam.Add("@codeno", codeno.ToString());
            strParm = "";
            string[] strval = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> p in dicParam)
            {
                if (strParm == "")
                    strParm = p.Key.ToString();
                else
                    strParm += "~" + p.Key.ToString();
                strval[lpi] = p.Value;
                lpi++;
            }
            dcngst = new dataConnSQL(DBID, Convert.ToInt32(Year));
            // The first result table gives the column schema for the rows added below. Together
            // with those rows, it is also the set searched for duplicate deductees.
            tbl = dcngst.FillDataset("usp_gst_TDS_TCS_Import", strParm, strval).Tables[0];

            // Position within the current list, used only in error labels such as "TDS :inv(3)";
            // it restarts at zero for tdsa.
            int Jlpi = 0;
            if (Bjson.tds != null)
            {
                foreach (var data in Bjson.tds)
                {
                    {
                        Errorlist = "";
                        Errorlist = "";
                        Jlpi += 1;
                        // Checks run in order: null or empty, then the regCTIN pattern, then
                        // equality with the deductor's GSTIN, so each entry gets at most one
                        // deductee message.
                        Errorlist += string.IsNullOrEmpty(data.gstin_ded) ? "<br/>GSTIN of GSTIN of Deductee is Missing/pattern Invalid...!!!" : regCTIN.IsMatch(data.gstin_ded.ToString()) == true ? data.gstin_ded == Jgstin ? "<br/>GSTIN of Deductee cannot be same as GSTIN of Deductor !!!" : "" : "<br/>GSTIN of Deductee  is Missing/pattern Invalid...!!!"; ;
                        // The amount must be above zero and at most 9999999999999.99, so a JSON
                        // entry without an amount (read as 0) is rejected. The three tax fields
                        // below may be zero but not negative.
                        Errorlist += data.amt_ded <= 0 || data.amt_ded > 9999999999999.99 ? "Amount is Missing/Invalid...!!!" : "";
                        Errorlist += data.iamt < 0 || data.iamt > 9999999999999.99 ? "Integrated Tax is Missing/Invalid...!!!" : "";
                        Errorlist += data.camt < 0 || data.camt > 9999999999999.99 ? "Central Tax is Missing/Invalid...!!!" : "";
                        Errorlist += data.samt < 0 || data.samt > 9999999999999.99 ? "State Tax is Missing/Invalid...!!!" : "";

                        if (Errorlist != "")
                        { inserterror("TDS :inv(" + Jlpi.ToString() + ")", data.gstin_ded, Errorlist); }
                        else
                        {
                            // Runs only after the field checks pass. A deductee already in tbl,
                            // whether returned by the procedure or added from an earlier tds
                            // entry, is rejected, so the first occurrence wins.
                            if (tbl.Select("ctin='" + EscapeFilterValue(data.gstin_ded) + "'").Length > 0)
                            {
                                Errorlist += "<br/> Duplicate GSTIN of Deductee (" + data.gstin_ded + ")   .";
                            }

                            if (Errorlist != "")
                            { inserterror("TDS :inv(" + Jlpi.ToString() + ")", data.gstin_ded, Errorlist); }
                            else
                            {
                                // Amounts are stored as their ToString text, which follows the
                                // current culture's number formatting.
                                DataRow dr = tbl.NewRow();
                                dr["codeno"] = codeno;
                                dr["period"] = Jmth;
                                dr["fp"] = Jfp;
                                dr["ctin"] = data.gstin_ded.ToString();
                                dr["amt"] = data.amt_ded.ToString();
                                dr["iamt"] = data.iamt.ToString();
                                dr["camt"] = data.camt.ToString();
                                dr["samt"] = data.samt.ToString();
                                // Formno, Nature and CallType tag every row from this loop; Octin,
                                // Oamt and Ofp are left unset on tds rows.
                                dr["Formno"] = "7";
                                dr["Nature"] = "tds";
                                dr["CallType"] = "J";
                                tbl.Rows.Add(dr);

                            }
                        }
                    }
                }
            }

            Jlpi = 0;
            if (Bjson.tdsa != null)
            {
                foreach (var data in Bjson.tdsa)
                {
                    {
                        Errorlist = "";
                        Errorlist = "";
                        Jlpi += 1;
                        Errorlist += string.IsNullOrEmpty(data.gstin_ded.ToString()) ? "<br/>GSTIN of Detuctee is Missing/pattern Invalid...!!!" : regCTIN.IsMatch(data.gstin_ded.ToString()) == true ? data.gstin_ded == Jgstin ? "<br/>GSTIN of Detuctee cannot be same as GSTIN of Detuctor !!!" : "" : "<br/>GSTIN of Detuctee  is Missing/pattern Invalid...!!!";
                        // The original deductee GSTIN goes through the same three-step check as
                        // the current one. omonth only has to be non-empty, with no format check.
                        Errorlist += string.IsNullOrEmpty(data.ogstin_ded.ToString()) ? "<br/>Original GSTIN of Detuctee is Missing/pattern Invalid...!!!" : regCTIN.IsMatch(data.ogstin_ded.ToString()) == true ? data.ogstin_ded.ToString() == Jgstin ? "<br/>Original GSTIN of Detuctee cannot be same as GSTIN of Detuctor!!!" : "" : "<br/>Original GSTIN of Detuctee is Missing/pattern Invalid...!!!";
                        Errorlist += string.IsNullOrEmpty(data.omonth.ToString()) ? "<br/>omonth is Missing...!!!" : "";
                        Errorlist += data.oamt_ded <= 0 || data.oamt_ded > 9999999999999.99 ? "Original Amount is Missing/Invalid...!!!" : "";
                        Errorlist += data.amt_ded <= 0 || data.amt_ded > 9999999999999.99 ? "Amount is Missing/Invalid...!!!" : "";
                        Errorlist += data.iamt < 0 || data.iamt > 9999999999999.99 ? "Integrated Tax is Missing/Invalid...!!!" : "";
                        Errorlist += data.camt < 0 || data.camt > 9999999999999.99 ? "Central Tax is Missing/Invalid...!!!" : "";
                        Errorlist += data.samt < 0 || data.samt > 9999999999999.99 ? "State Tax is Missing/Invalid...!!!" : "";

                        if (Errorlist != "")
                        { inserterror("TDSA :inv(" + Jlpi.ToString() + ")", data.gstin_ded.ToString(), Errorlist); }
                        else
                        {
                            // An amendment is a duplicate when tbl already holds a row with the
                            // same original deductee and the same original month, so one deductee
                            // may be amended for different months. tds rows leave Octin unset and
                            // never match this filter.
                            if (tbl.Select("Octin='" + EscapeFilterValue(data.ogstin_ded.ToString()) + "'and  Ofp='" + EscapeFilterValue(data.omonth) + "'").Length > 0)
                            {
                                Errorlist += "<br/> Duplicate Original GSTIN of Detuctee (" + data.ogstin_ded.ToString() + ")   .";
                            }

                            if (Errorlist != "")
                            {
                                inserterror("TDSA :inv(" + Jlpi.ToString() + ")", data.gstin_ded.ToString(), Errorlist);
                            }
                            else
                            {
                                // Amendment rows carry the revised values in ctin and amt and the
                                // original ones in Octin, Oamt and Ofp.
                                DataRow dr = tbl.NewRow();
                                dr["codeno"] = codeno;
                                dr["period"] = Jmth;
                                dr["fp"] = Jfp;
                                dr["ctin"] = data.gstin_ded.ToString();
                                dr["amt"] = data.amt_ded.ToString();
                                dr["iamt"] = data.iamt.ToString();
                                dr["camt"] = data.camt.ToString();
                                dr["samt"] = data.samt.ToString();
                                dr["Octin"] = data.ogstin_ded.ToString();
                                dr["Oamt"] = data.oamt_ded.ToString();
                                dr["Ofp"] = data.omonth.ToString();
                                dr["Formno"] = "7";
                                dr["Nature"] = "tdsa";
                                dr["CallType"] = "J";
                                tbl.Rows.Add(dr);
                            }
                        }
                    }
                }
            }




            // Loading is all-or-nothing: any row in tblError skips the bulk copy entirely, even
            // though valid rows were built.
            if (tblError.Rows.Count == 0)
            {
                // With no errors recorded, an empty table means neither the procedure nor the JSON
                // supplied a row, e.g. when tds and tdsa are both absent.
                if (tbl.Rows.Count == 0) { throw new Exception("No record Found."); }




                // Columns are mapped by identical names, so each of the twenty names below must
                // exist both in tbl and in the destination, or WriteToServer throws. Every row in
                // tbl is written, including any the procedure returned.
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(constr))
                {

                    bulkCopy.ColumnMappings.Add("codeno", "codeno");
                    bulkCopy.ColumnMappings.Add("period", "period");
                    bulkCopy.ColumnMappings.Add("fp", "fp");
                    bulkCopy.ColumnMappings.Add("ctin", "ctin");
                    bulkCopy.ColumnMappings.Add("gstate", "gstate");
                    bulkCopy.ColumnMappings.Add("amt", "amt");
                    bulkCopy.ColumnMappings.Add("iamt", "iamt");
                    bulkCopy.ColumnMappings.Add("camt", "camt");
                    bulkCopy.ColumnMappings.Add("samt", "samt");
                    bulkCopy.ColumnMappings.Add("supU", "supU");
                    bulkCopy.ColumnMappings.Add("retsupU", "retsupU");
                    bulkCopy.ColumnMappings.Add("supR", "supR");
                    bulkCopy.ColumnMappings.Add("retsupR", "retsupR");
                    bulkCopy.ColumnMappings.Add("Nature", "Nature");
                    bulkCopy.ColumnMappings.Add("CallType", "CallType");
                    bulkCopy.ColumnMappings.Add("Sugestflag", "Sugestflag");
                    bulkCopy.ColumnMappings.Add("Octin", "Octin");
                    bulkCopy.ColumnMappings.Add("Oamt", "Oamt");
                    bulkCopy.ColumnMappings.Add("Ofp", "Ofp");
                    bulkCopy.ColumnMappings.Add("Formno", "Formno");
                    bulkCopy.DestinationTableName = "tempdb.dbo.tbl_gst_TDS_TCS_Import";
                    bulkCopy.BulkCopyTimeout = 1000;
                    bulkCopy.WriteToServer(tbl);
                    bulkCopy.Close();
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays one string literal inside a
        /// DataTable.Select filter, e.g. O'K becomes O''K. Null comes back as null, which
        /// concatenates as an empty string.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
