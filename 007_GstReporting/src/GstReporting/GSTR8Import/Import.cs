/*
 * Validates the TCS and TCS-amendment rows of an uploaded workbook and bulk-loads the accepted
 * ones into a SQL Server staging table. Process calls checkRecord first, which renames the sheets
 * to "TCS" and "TCSA", strips header rows through TableDacorate and names columns by position.
 * Process then checks the TCS rows and then the amendment rows. Each row with errors is passed to
 * inserterror with its sheet name and row number, and each valid row goes into a shared copy of
 * tempTable. That table is also searched for duplicates and is sent to tempdb only when tblError
 * is empty at the end.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using GstReporting.GSTR7Import;
using HtmlAgilityPack;
using System.Net.Sockets;
using Newtonsoft.Json;
using System.Numerics;
using System.Linq;
using System.Web.Script.Serialization;
namespace GstReporting.GSTR8Import
{
    #region TDSTCS
    /// <summary>
    /// Uses the upload state and helpers from Import_comman (Contant_ds, GSTIN, period, Year,
    /// codeno, _impt); Process is the only public member here.
    /// </summary>
    public class Import : Import_comman
    {
        public void Process()
        {
            int startrow, Amdstartrow;
            startrow = Amdstartrow = 0;
            // Unlike the TDS import there is no extra increment here, so in GST mode the first TCS
            // data row is reported as 5 and the first amendment row as 6; in Soft mode both start
            // at 1.
            checkRecord(ref startrow, ref Amdstartrow);
            string errinvno = "";


            System.Data.DataTable new_table = new System.Data.DataTable();

            // Accepted rows are added to this copy, which starts with tempTable's columns and any
            // rows the copy carries.
            new_table = tempTable().Copy();
            string Pos = GSTIN.Substring(0, 2);


            System.Data.DataRow task_row;
            foreach (System.Data.DataRow dr in Contant_ds.Tables["TCS"].Rows)
            {

               

                errinvno = "";
                errinvno = "";
                // The counter advances before any test, so blank rows still take a row number.
                startrow++;
                if (_impt == "GST")
                {
                    // In GST mode the loop stops once the counter passes 15005; rows after that
                    // are neither validated nor reported.
                    if (startrow > 15005)
                    { break; }
                }
                // A row is skipped only when both ctin and amt are blank after trimming.
                if (!(dr["ctin"].ToString().Trim() == "" && dr["amt"].ToString().Trim() == ""))
                {
                    // An empty ctin gives the missing message, a ctin failing regCTIN gives the
                    // pattern message, and a valid ctin equal to the collector's GSTIN gives the
                    // same-GSTIN message.
                    errinvno += string.IsNullOrEmpty(dr["ctin"].ToString()) ? "<br/>GSTIN of Supplier is Missing/pattern Invalid...!!!" : ((regCTIN.IsMatch(dr["ctin"].ToString())) ? ((dr["ctin"].ToString() == GSTIN) ? "<br/>Supplier GSTIN cannot be same as Tax Collector GSTIN !!!" : "") : ("<br/>GSTIN of Supplier  is Missing/pattern Invalid...!!!"));
                    // The first two characters of the supplier GSTIN must match those of the
                    // collector's GSTIN; values shorter than two characters skip this test and are
                    // caught above.
                    errinvno += dr["ctin"].ToString().Length >= 2 && (dr["ctin"].ToString()).Substring(0, 2) != GSTIN.Substring(0, 2) ? ("<br/>Supplier Gstin State Must be same as Tax Collector GSTIN State !!!") : "";
                    double amt = Convert.ToDouble(string.IsNullOrEmpty(dr["amt"].ToString()) ? "0" : dr["amt"]);
                    double iamt = Convert.ToDouble(string.IsNullOrEmpty(dr["iamt"].ToString()) ? "0" : dr["iamt"]);
                    double camt = Convert.ToDouble(string.IsNullOrEmpty(dr["camt"].ToString()) ? "0" : dr["camt"]);
                    double samt = Convert.ToDouble(string.IsNullOrEmpty(dr["samt"].ToString()) ? "0" : dr["samt"]);
                    // The amount must be above zero and the taxes zero or more, all at most
                    // 9999999999999.99.
                    errinvno += amt <= 0 || amt > 9999999999999.99 ? ("Amount Paid to Detuctee is Missing/Invalid...!!!") : ("");
                    errinvno += iamt < 0 || iamt > 9999999999999.99 ? ("Integrated Tax is Missing/Invalid...!!!") : ("");
                    errinvno += camt < 0 || camt > 9999999999999.99 ? ("Central Tax is Missing/Invalid...!!!") : ("");
                    errinvno += samt < 0 || samt > 9999999999999.99 ? ("State Tax is Missing/Invalid...!!!") : ("");
                    // The tax total must equal 1% of the amount after both are formatted to two
                    // decimals, e.g. amt 1000 gives "10.00", so camt 5 and samt 5 pass, but camt 5
                    // and samt 4.99 fail.
                    errinvno += (Convert.ToDouble(amt * 1 / 100).ToString("##0.00") != Convert.ToDouble(iamt + camt + samt).ToString("##0.00") ? "Tax value Must equal to 1%...!!!" : "");
                    if (errinvno != "")
                    {
                        inserterror("TCS", startrow.ToString(), errinvno);
                    }
                    else
                    {
                        // Only accepted rows are searched, so the first valid row for a supplier
                        // GSTIN is kept and each later one is reported as a duplicate.
                        if (new_table.Select("ctin='" + dr["ctin"].ToString() + "'").Length != 0)
                        {
                            errinvno += "<br/> Duplicate GSTIN of Supplier (" + dr["ctin"].ToString() + ")   .";
                           
                        }
                        if (errinvno != "")
                        {
                            inserterror("TCS", startrow.ToString(), errinvno);
                        }
                        else
                        {
                            task_row = new_table.NewRow();
                            task_row["codeno"] = codeno;
                            task_row["period"] = period;
                            // Here fp uses Year unchanged, e.g. period "02" with Year 2018 gives
                            // "022018".
                            task_row["fp"] = period + Year.ToString();
                            task_row["ctin"] = dr["ctin"].ToString(); ;
                            task_row["gname"] = dr["gname"].ToString();
                            task_row["amt"] = amt.ToString();
                            task_row["iamt"] = iamt.ToString();
                            task_row["camt"] = camt.ToString();
                            task_row["samt"] = samt.ToString();
                            // The four supply columns are copied as text without any checks.
                            task_row["supU"] = dr["supU"].ToString();
                            task_row["retsupU"] = dr["retsupU"].ToString();
                            task_row["supR"] = dr["supR"].ToString();
                            task_row["retsupR"] = dr["retsupR"].ToString();
                            task_row["Formno"] = "8";
                            task_row["Nature"] = "tcs";
                            task_row["CallType"] = "E";
                            new_table.Rows.Add(task_row);
                        }
                    }
                }

            }

          

            // Amendment rows are numbered by Amdstartrow and reported under the sheet name "TCS
            // Amend".
            foreach (System.Data.DataRow dr in Contant_ds.Tables["TCSA"].Rows)
            {


                errinvno = "";
                errinvno = "";
                Amdstartrow++;
                if (!(dr["ctin"].ToString().Trim() == "" && dr["amt"].ToString().Trim() == ""))
                {

                    if (_impt == "GST")
                    {
                        if (startrow > 15006)
                        { break; }
                    }

                        errinvno += string.IsNullOrEmpty(dr["ctin"].ToString()) ? "<br/>GSTIN of Supplier is Missing/pattern Invalid...!!!" : ((regCTIN.IsMatch(dr["ctin"].ToString())) ? ((dr["ctin"].ToString() == GSTIN) ? "<br/>GSTIN of Supplier cannot be same as Tax Collector GSTIN !!!" : "") : ("<br/>GSTIN of Supplier  is Missing/pattern Invalid...!!!"));
                    errinvno += dr["ctin"].ToString().Length >= 2 && (dr["ctin"].ToString()).Substring(0, 2) != GSTIN.Substring(0, 2)? ("<br/>Supplier Gstin State Must be same as Tax Collector GSTIN State !!!"):"";

                    // The original supplier GSTIN must share its first two characters with the
                    // collector's GSTIN, just as the new one must.
                    errinvno += dr["Octin"].ToString().Length >= 2 && (dr["Octin"].ToString()).Substring(0, 2) != GSTIN.Substring(0, 2) ? ("<br/>Original GSTIN of Supplier Gstin State Must be same as Tax Collector GSTIN State !!!") : "";

                    errinvno += string.IsNullOrEmpty(dr["Octin"].ToString()) ? "<br/>Original GSTIN of Supplier is Missing/pattern Invalid...!!!" : ((regCTIN.IsMatch(dr["Octin"].ToString())) ? ((dr["Octin"].ToString() == GSTIN) ? "<br/>Original GSTIN of Supplier cannot be same as Tax Collector GSTIN !!!" : "") : ("<br/>Original GSTIN of Supplier is Missing/pattern Invalid...!!!"));
                    // Month and year are only checked for being present; neither is checked
                    // against the return period.
                    errinvno += string.IsNullOrEmpty(dr["month"].ToString()) ? ("<br/>Month is Missing...!!!") : ("");
                    errinvno += string.IsNullOrEmpty(dr["year"].ToString()) ? ("<br/>Year is Missing...!!!") : ("");
                    
                    double amt = Convert.ToDouble(string.IsNullOrEmpty(dr["amt"].ToString()) ? "0" : dr["amt"]);
                    double iamt = Convert.ToDouble(string.IsNullOrEmpty(dr["iamt"].ToString()) ? "0" : dr["iamt"]);
                    double camt = Convert.ToDouble(string.IsNullOrEmpty(dr["camt"].ToString()) ? "0" : dr["camt"]);
                    double samt = Convert.ToDouble(string.IsNullOrEmpty(dr["samt"].ToString()) ? "0" : dr["samt"]);
                    errinvno += amt <= 0 || amt > 9999999999999.99 ? ("Amount Paid to Detuctee is Missing/Invalid...!!!") : ("");
                    errinvno += iamt < 0 || iamt > 9999999999999.99 ? ("Integrated Tax is Missing/Invalid...!!!") : ("");
                    errinvno += camt < 0 || camt > 9999999999999.99 ? ("Central Tax is Missing/Invalid...!!!") : ("");
                    errinvno += samt < 0 || samt > 9999999999999.99 ? ("State Tax is Missing/Invalid...!!!") : ("");
                    // The same 1% rule applies to amendment rows, checked against the new amount.
                    errinvno += (Convert.ToDouble(amt * 1 / 100).ToString("##0.00") != Convert.ToDouble(iamt + camt + samt).ToString("##0.00") ? "Tax value Must equal to 1%...!!!" : "");
                    if (errinvno != "")
                    {
                        inserterror("TCS Amend", Amdstartrow.ToString(), errinvno);
                    }
                    else
                    {
                        // Ofp is the id from getmonthid followed by the year text exactly as
                        // entered.
                        string Ofp = (getmonthid(dr["month"].ToString()) + (dr["year"].ToString()));
                        // A duplicate is the same original GSTIN in the same original period, so
                        // one Octin may appear once for each different Ofp.
                        if (new_table.Select("Octin='" + dr["Octin"].ToString() + "'and  Ofp='" + Ofp + "'").Length != 0)
                        {
                            errinvno = errinvno + "<br/> Duplicate GSTIN of Supplier (" + dr["ctin"].ToString() + ")   .";

                        }
                        if (errinvno != "")
                        {
                            inserterror("TCS Amend", Amdstartrow.ToString(), errinvno);
                        }
                        else
                        {
                            // Amendment rows store the new values together with Octin, Ogname and
                            // Ofp, and are marked with Nature "tcsa".
                            task_row = new_table.NewRow();
                            task_row["codeno"] = codeno;
                            task_row["period"] = period;
                            task_row["fp"] = period + Year.ToString();
                            task_row["ctin"] = dr["ctin"].ToString(); ;
                            task_row["gname"] = dr["gname"].ToString();
                            task_row["amt"] = amt.ToString();
                            task_row["iamt"] = iamt.ToString();
                            task_row["camt"] = camt.ToString();
                            task_row["samt"] = samt.ToString();
                            task_row["supU"] = dr["supU"].ToString();
                            task_row["retsupU"] = dr["retsupU"].ToString();
                            task_row["supR"] = dr["supR"].ToString();
                            task_row["retsupR"] = dr["retsupR"].ToString();
                            task_row["Octin"] = dr["Octin"].ToString();
                            task_row["Ogname"] = dr["Ogname"].ToString();
                            task_row["Ofp"] = Ofp;
                            task_row["Formno"] = "8";
                            task_row["Nature"] = "tcsa";
                            task_row["CallType"] = "E";
                            new_table.Rows.Add(task_row);
                        }
                    }
                }
            }

            // Nothing is written when tblError holds any row at this point; new_table is then
            // discarded.
            if (tblError.Rows.Count == 0)
            {
                using (SqlBulkCopy bc = new SqlBulkCopy(constring()))
                {

                    // Each mapped source column must exist in new_table or WriteToServer throws;
                    // columns never filled here, such as gstate and Sugestflag, go out with the
                    // defaults the new rows hold.
                    bc.ColumnMappings.Add("codeno", "codeno");
                    bc.ColumnMappings.Add("period", "period");
                    bc.ColumnMappings.Add("fp", "fp");
                    bc.ColumnMappings.Add("ctin", "ctin");
                    bc.ColumnMappings.Add("gname", "gname");
                    bc.ColumnMappings.Add("gstate", "gstate");
                    bc.ColumnMappings.Add("amt", "amt");
                    bc.ColumnMappings.Add("iamt", "iamt");
                    bc.ColumnMappings.Add("camt", "camt");
                    bc.ColumnMappings.Add("samt", "samt");

                    bc.ColumnMappings.Add("supU", "supU");
                    bc.ColumnMappings.Add("retsupU", "retsupU");
                    bc.ColumnMappings.Add("supR", "supR");
                    bc.ColumnMappings.Add("retsupR", "retsupR");

                    bc.ColumnMappings.Add("Nature", "Nature");
                    bc.ColumnMappings.Add("CallType", "CallType");
                    bc.ColumnMappings.Add("Sugestflag", "Sugestflag");

                    bc.ColumnMappings.Add("Octin", "Octin");
                    bc.ColumnMappings.Add("Ogname", "Ogname");
                    bc.ColumnMappings.Add("Oamt", "Oamt");
                    bc.ColumnMappings.Add("Ofp", "Ofp");
                    bc.ColumnMappings.Add("Formno", "Formno");
                    bc.DestinationTableName = "tempdb.dbo.tbl_gst_TDS_TCS_Import";
                    // BulkCopyTimeout is in seconds.
                    bc.BulkCopyTimeout = 1000;
                    bc.WriteToServer(new_table);
                    bc.Close();

                }


            }
        }

        /// <summary>
        /// Normalises Contant_ds so Process always finds tables named "TCS" and "TCSA" with fixed
        /// column names, and sets how many header rows were stripped from each.
        /// </summary>
        protected void checkRecord(ref int TCSStartrow, ref int TCSAStartrow)
        {
            if (_impt == "GST")
            {
                // In GST mode at least one of the two expected sheet names must be present, or the
                // import stops with an exception.
                if (!Contant_ds.Tables.Contains("3 TCS") && !Contant_ds.Tables.Contains("4 Amend"))
                {
                    throw new Exception("No records(s) received to import(Invalid Sheet Name)");
                }
                if (Contant_ds.Tables.Contains("3 TCS"))
                {  
                    // The "3 TCS" sheet has 4 header rows, which TableDacorate removes and which
                    // seed the TCS row counter.
                    TCSStartrow = 4;

                    Contant_ds.Tables["3 TCS"].TableName = "TCS";
                    TableDacorate(ref Contant_ds, "TCS", TCSStartrow, 0);
                }
                if (Contant_ds.Tables.Contains("4 Amend"))
                {
                    // The "4 Amend" sheet has 5 header rows, which seed the amendment row counter.
                    TCSAStartrow = 5;
                    Contant_ds.Tables["4 Amend"].TableName = "TCSA";
                    TableDacorate(ref Contant_ds, "TCSA", TCSAStartrow, 0);
                }
            }
            else if (_impt == "Soft")
            {
                // In Soft mode the tables must already be named "TCS" or "TCSA"; no header rows
                // are removed and both counters stay 0.
                if (!Contant_ds.Tables.Contains("TCS") && !Contant_ds.Tables.Contains("TCSA"))
                {
                    throw new Exception("No records(s) received to import(Invalid Sheet Name)");
                }

            }


            string[] TCS ={ "ctin", "gname", "supR", "retsupR", "supU", "retsupU", "amt", "iamt", "camt", "samt"};
            // A missing sheet is added as an empty table with the expected columns, so Process
            // loops over zero rows instead of failing on a missing table.
            if (!Contant_ds.Tables.Contains("TCS")) { Contant_ds.Tables.Add("TCS"); foreach (string c in TCS) { Contant_ds.Tables["TCS"].Columns.Add(c); } }
            // Names are assigned by position, so the sheet needs at least ten columns in this
            // order; supR and retsupR come before supU and retsupU.
            for (int i = 0; i < TCS.Length; i++) { Contant_ds.Tables["TCS"].Columns[i].ColumnName = TCS[i].ToString(); }
            // The amendment sheet is named the same way and needs at least fourteen columns in
            // this order.
            string[] TCSA ={ "month", "year", "Octin", "Ogname", "ctin", "gname", "supR", "retsupR", "supU", "retsupU", "amt", "iamt", "camt", "samt" };
            if (!Contant_ds.Tables.Contains("TCSA")) { Contant_ds.Tables.Add("TCSA"); foreach (string c in TCSA) { Contant_ds.Tables["TCSA"].Columns.Add(c); } }
            for (int i = 0; i < TCSA.Length; i++) { Contant_ds.Tables["TCSA"].Columns[i].ColumnName = TCSA[i].ToString(); }
        }

        /// <summary>
        /// Removes the first startRow rows and the first StartCol columns of the named table in
        /// place.
        /// </summary>
        protected void TableDacorate(ref DataSet ds, string tbName, int startRow, int StartCol)
        {

            // Header rows are removed when the table has at least as many rows as the header
            // count, so a sheet holding headers alone is left with no rows.
            if (ds.Tables[tbName].Rows.Count >= startRow)
            {
                // Rows are removed from the highest index down so each remaining index stays valid
                // after RemoveAt.
                for (int i = startRow - 1; i >= 0; i--)
                {
                    ds.Tables[tbName].Rows.RemoveAt(i);
                }
            }
            if (ds.Tables[tbName].Columns.Count > StartCol)
            {
                // checkRecord passes StartCol 0, so this loop does not run and every column is
                // kept.
                for (int i = StartCol - 1; i >= 0; i--)
                {
                    ds.Tables[tbName].Columns.RemoveAt(i);
                }
            }

        }

    }
    #endregion
}
