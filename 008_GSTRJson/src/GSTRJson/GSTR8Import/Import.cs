/*
 * Imports a GSTR-8 JSON document for one tax collector. Process deserializes the inherited
 * ContantJson into RootObject, checks its gstin and fp against the inherited GSTIN and period, and
 * fetches a starting table from usp_gst_TDS_TCS_Import with QryTyp tempDelete. Each tcs entry,
 * then each tcsa entry, is validated, including a rule that supplier GSTINs share the collector's
 * state prefix. Failures go to inserterror and passing entries become rows in the shared table,
 * which also acts as the duplicate set. The table is bulk copied into
 * tempdb.dbo.tbl_gst_TDS_TCS_Import only when tblError holds no rows.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using EvraNia.CommFunctions;
using System.Web;

namespace GSTRJson.GSTR8Import
{
    public class Import : Import_comman
    {
        /// <summary>
        /// Header problems and an empty final table are thrown as exceptions. Problems with single
        /// entries are only recorded through inserterror, and any recorded error prevents the load.
        /// </summary>
        public void Process()
        {
            string Errorlist = "";
            var Bjson = JsonConvert.DeserializeObject<JSClass.RootObject>(ContantJson); ;
            string Jgstin = Bjson.gstin == null ? "" : Bjson.gstin.ToString();
            // A five-character period gets one leading zero, so "42024" becomes "042024" and the
            // month is read as "04".
            string Jfp = Bjson.fp == null ? "" : Bjson.fp.Length == 5 ? "0" + Bjson.fp.ToString() : Bjson.fp.ToString();
            //checking  GSTIN  and Period .
            if (Jgstin == "") { throw new Exception("GSTIN in Json GSTR-8 required....!!!"); }
            if (Jfp == "") { throw new Exception("Period in Json GSTR-8 required....!!!"); }
            // Characters 2 to 5 are read as the year. A padded period shorter than six characters
            // makes Substring throw, and non-digit characters make Convert.ToInt32 throw.
            int Jyer = Convert.ToInt32(Jfp.Substring(2, 4));
            string Jmth = Jfp.Substring(0, 2);
            string JgstState = Jgstin.Substring(0, 2);

            // Only the month part of fp is compared with the inherited period; the year is not
            // matched here.
            if (Jmth != period)
            {
                throw new Exception("Period in Json GSTR-8 (" + Jmth + ") not match with current period (" + period.ToString() + ")");
            }
            // The collector GSTIN match ignores case, while the supplier comparisons below compare
            // with plain equality.
            if (Jgstin.ToUpper() != GSTIN.ToUpper())
            {
                throw new Exception("GSTIN in Json GSTR-8 (" + Jgstin.ToString() + ") not match with current party GSTIN (" + GSTIN.ToString() + ")");
            }

            DataTable tbl = new DataTable();

            // Names are joined with "~" and values copied into strval from the same enumeration,
            // so each name keeps its value's position: "@QryTyp~@codeno" with {"tempDelete",
            // codeno}.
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
            // The first result table supplies the row schema and the rows that count as existing
            // suppliers in the duplicate checks.
            tbl = dcngst.FillDataset("usp_gst_TDS_TCS_Import", strParm, strval).Tables[0];

            // 1-based position in the current list, used only in labels such as "TCS :inv(2)"; it
            // restarts for tcsa.
            int Jlpi = 0;
            if (Bjson.tcs != null)
            {
                foreach (var data in Bjson.tcs)
                {
                    {
                        Errorlist = "";
                        Errorlist = "";
                        Jlpi += 1;
                        // Checks run in order: empty, then the regCTIN pattern, then equality with
                        // the collector's GSTIN, giving at most one message for the supplier
                        // GSTIN.
                        Errorlist += string.IsNullOrEmpty(data.stin) ? "<br/>GSTIN of Supplier is Missing/pattern Invalid...!!!" : regCTIN.IsMatch(data.stin.ToString()) == true ? data.stin == Jgstin ? "<br/>Supplier GSTIN cannot be same as Tax Collector GSTIN !!!" : "" : "<br/>GSTIN of Supplier  is Missing/pattern Invalid...!!!";
                        // The first two characters of stin must equal those of the collector's
                        // GSTIN, e.g. a supplier starting 27 under a collector starting 29 is
                        // rejected. The null guard skips this rule for a missing stin, which the
                        // line above already reports, so a bad pattern and a state mismatch can
                        // both be listed.
                        Errorlist += (data.stin ?? "").Length >= 2 && data.stin.Substring(0, 2) != Jgstin.Substring(0, 2) ? "<br/>Supplier Gstin State Must be same as Tax Collector GSTIN State !!!" : "";
                        // The amount must be above zero and at most 9999999999999.99, so an entry
                        // without an amount (read as 0) fails. The tax fields below only have to
                        // be non-negative within the same upper bound.
                        Errorlist += data.amt <= 0 || data.amt > 9999999999999.99 ? "Amount is Missing/Invalid...!!!" : "";
                        Errorlist += data.iamt < 0 || data.iamt > 9999999999999.99 ? "Integrated Tax is Missing/Invalid...!!!" : "";
                        Errorlist += data.camt < 0 || data.camt > 9999999999999.99 ? "Central Tax is Missing/Invalid...!!!" : "";
                        Errorlist += data.samt < 0 || data.samt > 9999999999999.99 ? "State Tax is Missing/Invalid...!!!" : "";

                        if (Errorlist != "")
                        { inserterror("TCS :inv(" + Jlpi.ToString() + ")", data.stin, Errorlist); }
                        else
                        {
                            // Reached only when the field checks pass. A supplier already in tbl,
                            // from the procedure or an earlier tcs entry, is rejected, so the
                            // first occurrence wins.
                            if (tbl.Select("ctin='" + EscapeFilterValue(data.stin) + "'").Length > 0)
                            {
                                Errorlist += "<br/> Duplicate GSTIN of Supplier (" + data.stin + ")   .";
                            }

                            if (Errorlist != "")
                            {
                                inserterror("TCS :inv(" + Jlpi.ToString() + ")", data.stin, Errorlist);
                            }
                            else
                            {
                                DataRow dr = tbl.NewRow();
                                dr["codeno"] = codeno;
                                dr["period"] = Jmth;
                                dr["fp"] = Jfp;
                                dr["ctin"] = data.stin.ToString();
                                dr["amt"] = data.amt.ToString();
                                dr["iamt"] = data.iamt.ToString();
                                dr["camt"] = data.camt.ToString();
                                dr["samt"] = data.samt.ToString();
                                // Only GSTR-8 rows fill supU, retsupU, supR and retsupR; these
                                // four values are copied as their ToString text without any range
                                // check.
                                dr["supU"] = data.supU.ToString();
                                dr["retsupU"] = data.retsupU.ToString();
                                dr["supR"] = data.supR.ToString();
                                dr["retsupR"] = data.retsupR.ToString();
                                // Formno 8 with Nature tcs or tcsa separates these rows from
                                // GSTR-7 rows in the same destination table.
                                dr["Formno"] = "8";
                                dr["Nature"] = "tcs";
                                dr["CallType"] = "J";
                                tbl.Rows.Add(dr);

                            }
                        }
                    }
                }
            }

            Jlpi = 0;
            if (Bjson.tcsa != null)
            {
                foreach (var data in Bjson.tcsa)
                {
                    {
                        Errorlist = "";
                        Errorlist = "";
                        Jlpi += 1;
                        Errorlist += string.IsNullOrEmpty(data.stin.ToString()) ? "<br/>GSTIN of Supplier is Missing/pattern Invalid...!!!" : regCTIN.IsMatch(data.stin.ToString()) == true ? data.stin == Jgstin ? "<br/>GSTIN of Supplier cannot be same as Tax Collector GSTIN !!!" : "" : "<br/>GSTIN of Supplier  is Missing/pattern Invalid...!!!";
                        Errorlist += (data.stin ?? "").Length >= 2 && data.stin.Substring(0, 2) != Jgstin.Substring(0, 2) ? "<br/>Supplier Gstin State Must be same as Tax Collector GSTIN State !!!" : "";
                        // The original supplier GSTIN must also share the collector's
                        // two-character state prefix, and it then gets the same three-step check
                        // as stin.
                        Errorlist += (data.ostin ?? "").Length >= 2 && data.ostin.Substring(0, 2) != Jgstin.Substring(0, 2) ? "<br/>Original GSTIN of Supplier Gstin State Must be same as Tax Collector GSTIN State !!!" : "";
                        Errorlist += string.IsNullOrEmpty(data.ostin.ToString()) ? "<br/>Original GSTIN of Supplier is Missing/pattern Invalid...!!!" : regCTIN.IsMatch(data.ostin.ToString()) == true ? data.ostin.ToString() == Jgstin ? "<br/>Original GSTIN of Supplier cannot be same as Tax Collector GSTIN !!!" : "" : "<br/>Original GSTIN of Supplier is Missing/pattern Invalid...!!!";
                        // ofp only has to be non-empty; its format is not checked.
                        Errorlist += string.IsNullOrEmpty(data.ofp.ToString()) ? "<br/>ofp is Missing...!!!" : "";
                        Errorlist += data.amt <= 0 || data.amt > 9999999999999.99 ? "Amount is Missing/Invalid...!!!" : "";
                        Errorlist += data.iamt < 0 || data.iamt > 9999999999999.99 ? "Integrated Tax is Missing/Invalid...!!!" : "";
                        Errorlist += data.camt < 0 || data.camt > 9999999999999.99 ? "Central Tax is Missing/Invalid...!!!" : "";
                        Errorlist += data.samt < 0 || data.samt > 9999999999999.99 ? "State Tax is Missing/Invalid...!!!" : "";

                        if (Errorlist != "")
                        { inserterror("TCSA :inv(" + Jlpi.ToString() + ")", data.stin.ToString(), Errorlist); }
                        else
                        {
                            // A duplicate here means the same original supplier and original
                            // period together, so a supplier can be amended for several periods.
                            // tcs rows leave Octin unset and never match this filter.
                            if (tbl.Select("Octin='" + EscapeFilterValue(data.ostin.ToString()) + "'and  Ofp='" + EscapeFilterValue(data.ofp) + "'").Length > 0)
                            {
                                Errorlist += "<br/> Duplicate GSTIN of Supplier (" + data.ostin.ToString() + ")   .";
                            }

                            if (Errorlist != "")
                            {
                                inserterror("TCSA :inv(" + Jlpi.ToString() + ")", data.stin.ToString(), Errorlist);
                            }
                            else
                            {
                                // Amendment rows keep the revised supplier in ctin and the
                                // original one in Octin and Ofp. No original amount is read, so
                                // Oamt stays unset.
                                DataRow dr = tbl.NewRow();
                                dr["codeno"] = codeno;
                                dr["period"] = Jmth;
                                dr["fp"] = Jfp;
                                dr["ctin"] = data.stin.ToString();
                                dr["amt"] = data.amt.ToString();
                                dr["iamt"] = data.iamt.ToString();
                                dr["camt"] = data.camt.ToString();
                                dr["samt"] = data.samt.ToString();
                                dr["supU"] = data.supU.ToString();
                                dr["retsupU"] = data.retsupU.ToString();
                                dr["supR"] = data.supR.ToString();
                                dr["retsupR"] = data.retsupR.ToString();
                                dr["Octin"] = data.ostin.ToString();
                                dr["Ofp"] = data.ofp.ToString();
                                dr["Formno"] = "8";
                                dr["Nature"] = "tcsa";
                                dr["CallType"] = "J";

                                tbl.Rows.Add(dr);
                            }
                        }
                    }
                }
            }



            // A single row in tblError skips the bulk copy, so a partly valid document loads
            // nothing.
            if (tblError.Rows.Count == 0)
            {
                // Reached without errors but with nothing to load, e.g. when tcs and tcsa are both
                // absent and the procedure returned no rows.
                if (tbl.Rows.Count == 0) { throw new Exception("No record Found."); }


                // Mapping is by identical column names, so all twenty names must exist in tbl and
                // in the destination. WriteToServer copies every row in tbl, including any the
                // procedure returned.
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
                    // The timeout is in seconds, so the copy may run about sixteen and a half
                    // minutes before failing.
                    bulkCopy.BulkCopyTimeout = 1000;
                    bulkCopy.WriteToServer(tbl);
                    bulkCopy.Close();
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays one literal inside the Select filter, e.g.
        /// O'K becomes O''K. Null comes back as null, which concatenates as an empty string.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
