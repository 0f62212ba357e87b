/*
 * Validates the TDS and TDS-amendment rows of an uploaded workbook and bulk-loads the accepted
 * ones into a SQL Server staging table. Process first calls checkRecord, which finds or renames
 * the sheets to "TDS" and "TDSA", strips header rows through TableDacorate and names columns by
 * position. Process then walks the TDS sheet and then the TDSA sheet. Each non-blank row either
 * has its messages passed to inserterror with a row number or becomes a new row in a copy of
 * tempTable. That shared new_table is also the index for duplicate checks, and it is written to
 * tempdb only if tblError has no rows at the end.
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

namespace GstReporting.GSTR7Import
{
    #region TDSTCS
    /// <summary>
    /// Relies on members of Import_comman for the uploaded DataSet (Contant_ds), the filer's GSTIN,
    /// period, Year, codeno and the import mode in _impt; Process is the only public member here.
    /// </summary>
    public class Import : Import_comman
    {
        public void Process()
        {
            // These counters become the row numbers handed to inserterror, so they track sheet
            // position rather than the number of accepted rows.
            int startrow, Amdstartrow;
            startrow = Amdstartrow = 0;
            int mstsYear = Year;
            int iper = Convert.ToInt32(period);
            // Periods 1 to 3 move the year forward by one, e.g. Year 2018 with period "02" gives
            // mstsYear 2019, and that year is then used for fp and the amendment checks.
            if (iper < 4) { mstsYear++; }
            // regyear is built from the adjusted year and is used below to accept or reject the
            // amendment year column.
            regyear = getYearRegx(mstsYear);
            checkRecord(ref startrow, ref Amdstartrow);
            // In GST mode checkRecord sets startrow to 3, so after this increment and the one at
            // the top of the loop the first TDS data row is reported as 5; in Soft mode it is
            // reported as 2.
            startrow++;
            Amdstartrow++;
            string errinvno = "";


            System.Data.DataTable new_table = new System.Data.DataTable();

            // Rows are added to this copy, so new_table starts with tempTable's columns and
            // whatever rows the copy carries.
            new_table = tempTable().Copy();
            string Pos = GSTIN.Substring(0, 2);


            System.Data.DataRow task_row;
            foreach (System.Data.DataRow dr in Contant_ds.Tables["TDS"].Rows)
            {

               

                errinvno = "";
                errinvno = "";
                // The counter advances before the blank-row test so skipped rows still keep later
                // row numbers aligned with the sheet.
                startrow++;
                // A row is skipped silently only when both ctin and amt are blank after trimming;
                // any other row is validated.
                if (!(dr["ctin"].ToString().Trim() == "" && dr["amt"].ToString().Trim() == ""))
                {

                    // An empty ctin gives the missing message, a ctin failing regCTIN gives the
                    // pattern message, and a matching ctin equal to the filer's own GSTIN gives
                    // the same-GSTIN message.
                    errinvno += string.IsNullOrEmpty(dr["ctin"].ToString()) ? "<br/>GSTIN of Deductee is Missing/pattern Invalid...!!!" : ((regCTIN.IsMatch(dr["ctin"].ToString())) ? ((dr["ctin"].ToString() == GSTIN) ? "<br/>GSTIN of Deductor and GSTIN of Deductee not be Same !!!" : "") : ("<br/>gstin_ded is Missing/pattern Invalid...!!!"));
                    // This length test is separate from regCTIN, so a non-empty ctin that is not
                    // 15 characters long adds a second message that includes the value itself.
                    if (!string.IsNullOrEmpty(dr["ctin"].ToString()) && dr["ctin"].ToString().Length != 15)
                    {
                        errinvno = errinvno + "GSTIN pattern Invalid...!!!" + dr["ctin"].ToString();

                    }
                    double amt = Convert.ToDouble(string.IsNullOrEmpty(dr["amt"].ToString()) ? "0" : dr["amt"]);
                    double iamt = Convert.ToDouble(string.IsNullOrEmpty(dr["iamt"].ToString()) ? "0" : dr["iamt"]);
                    double camt = Convert.ToDouble(string.IsNullOrEmpty(dr["camt"].ToString()) ? "0" : dr["camt"]);
                    double samt = Convert.ToDouble(string.IsNullOrEmpty(dr["samt"].ToString()) ? "0" : dr["samt"]);
                    // The paid amount must be strictly positive, while the three tax amounts may
                    // be zero; every value above 9999999999999.99 is rejected.
                    errinvno += amt <= 0 || amt > 9999999999999.99 ? ("Amount Paid to Detuctee is Missing/Invalid...!!!") : ("");
                    errinvno += iamt < 0 || iamt > 9999999999999.99 ? ("Integrated Tax is Missing/Invalid...!!!") : ("");
                    errinvno += camt < 0 || camt > 9999999999999.99 ? ("Central Tax is Missing/Invalid...!!!") : ("");
                    errinvno += samt < 0 || samt > 9999999999999.99 ? ("State Tax is Missing/Invalid...!!!") : ("");
                    if (errinvno != "")
                    {
                        inserterror("TDS", startrow.ToString(), errinvno);
                    }
                    else
                    {
                        // Only rows already accepted into new_table are searched, so the first
                        // valid row for a ctin is kept and each later row with that ctin is
                        // reported as a duplicate.
                        if (new_table.Select("ctin='" + dr["ctin"].ToString() + "'").Length != 0)
                        {
                            errinvno += "<br/> Duplicate GSTIN of Deductee (" + dr["ctin"].ToString() + ")   .";
                           
                        }
                        if (errinvno != "")
                        {
                            inserterror("TDS", startrow.ToString(), errinvno);
                        }
                        else
                        {
                            task_row = new_table.NewRow();
                            task_row["codeno"] = codeno;
                            task_row["period"] = period;
                            // fp joins the period text and the adjusted year, e.g. period "02"
                            // with mstsYear 2019 gives "022019".
                            task_row["fp"] = period + mstsYear.ToString();
                            task_row["ctin"] = dr["ctin"].ToString(); ;
                            task_row["amt"] = amt.ToString();
                            task_row["iamt"] = iamt.ToString();
                            task_row["camt"] = camt.ToString();
                            task_row["gname"] = dr["gname"].ToString();
                            task_row["samt"] = samt.ToString();
                            task_row["Formno"] = "7";
                            task_row["Nature"] = "tds";
                            task_row["CallType"] = "E";
                            new_table.Rows.Add(task_row);
                        }
                    }
                }

            }

          

            // Amendment rows use their own counter, Amdstartrow, so their reported numbers follow
            // positions in the TDSA sheet.
            foreach (System.Data.DataRow dr in Contant_ds.Tables["TDSA"].Rows)
            {


                errinvno = "";
                errinvno = "";
                Amdstartrow++;
                if (!(dr["ctin"].ToString().Trim() == "" && dr["amt"].ToString().Trim() == ""))
                {

                    errinvno += string.IsNullOrEmpty(dr["ctin"].ToString()) ? "<br/>GSTIN of Deductee is Missing/pattern Invalid...!!!" : ((regCTIN.IsMatch(dr["ctin"].ToString())) ? ((dr["ctin"].ToString() == GSTIN) ? "<br/>GSTIN of Deductor and GSTIN of Deductee not be Same !!!" : "") : ("<br/>gstin_ded is Missing/pattern Invalid...!!!"));
                    // Octin gets the same three-way check as ctin, with its own messages.
                    errinvno += string.IsNullOrEmpty(dr["Octin"].ToString()) ? "<br/>Original GSTIN of Deductee is Missing/pattern Invalid...!!!" : ((regCTIN.IsMatch(dr["Octin"].ToString())) ? ((dr["Octin"].ToString() == GSTIN) ? "<br/>GSTIN of Deductor and Original GSTIN of Deductee not be Same !!!" : "") : ("<br/>Original GSTIN of Deductee is Missing/pattern Invalid...!!!"));

                    // IndexOf returns -1 for a month name not in months, so mono becomes 0 and the
                    // row gets the month error; otherwise mono is the 1-based position.
                    int mono = Array.IndexOf(months, dr["month"].ToString().ToUpper()) + 1;
                    if (mono <= 0)
                    {
                        errinvno = errinvno + "<br/>Month is Missing/Invalid...!!!";

                    }
                    else
                    {
                        // A seven-character year such as "2018-19" is reduced to a single year and
                        // written back into the row, so the later checks and Ofp use the reduced
                        // value.
                        if (dr["year"].ToString().Length == 7)
                        {
                            int tempyr = Convert.ToInt32(dr["year"].ToString().Substring(0, 4));
                            // With "2018-19", a month number above 3 keeps 2018 and a month number
                            // of 1 to 3 gives 2019.
                            dr["year"] = mono > 3 ? tempyr.ToString() : Convert.ToString(tempyr + 1);
                        }
                        if (!regyear.IsMatch(dr["year"].ToString()))
                        {
                            errinvno = errinvno + "<br/>Year is Missing/Invalid...!!!";
                        }
                        else if (mstsYear == Convert.ToInt32(dr["year"].ToString()) && mono >= iper)
                        {
                            // The amended month must come before the return's own period in the
                            // same year, e.g. mstsYear 2019 with iper 2 rejects month number 2 or
                            // later and accepts month number 1.
                            errinvno = errinvno + "<br/>Month is Missing/Invalid...!!!";
                        }
                        else if (Convert.ToInt32(dr["year"].ToString()) == 2018 && mono < 10)
                        {
                            // For year 2018 only month numbers 10 to 12 are accepted.
                            errinvno = errinvno + "<br/>Month is Missing/Invalid...!!!";
                        }
                    }
                    double Oamt = Convert.ToDouble(string.IsNullOrEmpty(dr["Oamt"].ToString()) ? "0" : dr["Oamt"]);
                    double amt = Convert.ToDouble(string.IsNullOrEmpty(dr["amt"].ToString()) ? "0" : dr["amt"]);
                    double iamt = Convert.ToDouble(string.IsNullOrEmpty(dr["iamt"].ToString()) ? "0" : dr["iamt"]);
                    double camt = Convert.ToDouble(string.IsNullOrEmpty(dr["camt"].ToString()) ? "0" : dr["camt"]);
                    double samt = Convert.ToDouble(string.IsNullOrEmpty(dr["samt"].ToString()) ? "0" : dr["samt"]);
                    // The original amount follows the same rule as the paid amount: it must be
                    // above zero and at most 9999999999999.99.
                    errinvno += Oamt <= 0 || Oamt > 9999999999999.99 ? ("Original Amount Paid to Detuctee is Missing/Invalid...!!!") : ("");
                    errinvno += amt <= 0 || amt > 9999999999999.99 ? ("Amount Paid to Detuctee is Missing/Invalid...!!!") : ("");
                    errinvno += iamt < 0 || iamt > 9999999999999.99 ? ("Integrated Tax is Missing/Invalid...!!!") : ("");
                    errinvno += camt < 0 || camt > 9999999999999.99 ? ("Central Tax is Missing/Invalid...!!!") : ("");
                    errinvno += samt < 0 || samt > 9999999999999.99 ? ("State Tax is Missing/Invalid...!!!") : ("");
                    if (errinvno != "")
                    {
                        inserterror("TDSA", Amdstartrow.ToString(), errinvno);
                    }
                    else
                    {
                        // Ofp is the month id from getmonthid followed by the year, after any
                        // reduction of a range-style year above.
                        string Ofp = (getmonthid(dr["month"].ToString()) + (dr["year"].ToString()));
                        // A duplicate here is the same original GSTIN in the same original period,
                        // so one Octin can appear once for each different Ofp.
                        if (new_table.Select("Octin='" + dr["Octin"].ToString() + "'and  Ofp='" + Ofp + "'").Length != 0)
                        {
                            errinvno = errinvno + "<br/> Duplicate Original GSTIN of Detuctee (" + dr["Octin"].ToString() + ")   .";

                        }
                        if (errinvno != "")
                        {
                            inserterror("TDSA", Amdstartrow.ToString(), errinvno);
                        }
                        else
                        {
                            // Amendment rows carry both the new values and the original Octin,
                            // Ogname, Oamt and Ofp, and are marked with Nature "tdsa".
                            task_row = new_table.NewRow();
                            task_row["codeno"] = codeno;
                            task_row["period"] = period;
                            task_row["fp"] = period + mstsYear.ToString();
                            task_row["ctin"] = dr["ctin"].ToString(); ;
                            task_row["gname"] = dr["gname"].ToString();
                            task_row["amt"] = amt.ToString();
                            task_row["iamt"] = iamt.ToString();
                            task_row["camt"] = camt.ToString();
                            task_row["samt"] = samt.ToString();
                            task_row["Octin"] = dr["Octin"].ToString();
                            task_row["Ogname"] = dr["Ogname"].ToString();
                            task_row["Oamt"] = Oamt.ToString();
                            task_row["Ofp"] = Ofp;
                            task_row["Formno"] = "7";
                            task_row["Nature"] = "tdsa";
                            task_row["CallType"] = "E";
                            new_table.Rows.Add(task_row);
                        }
                    }
                }
            }

            // Rows are written only when tblError has no rows at this point; otherwise new_table
            // is discarded and nothing reaches the database.
            if (tblError.Rows.Count == 0)
            {
                using (SqlBulkCopy bc = new SqlBulkCopy(constring()))
                {

                    // Each mapped source column must exist in new_table or WriteToServer throws;
                    // columns this class never fills, such as gstate, supU and Sugestflag, go out
                    // with the defaults the new rows hold.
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
        /// Normalises Contant_ds so that Process can always read tables named "TDS" and "TDSA" with
        /// fixed column names, and sets the number of header rows that were stripped.
        /// </summary>
        protected void checkRecord(ref int TDSStartrow, ref int TDSAStartrow)
        {
            if (_impt == "GST")
            {
                // In GST mode at least one of the two sheet names must be present, or the whole
                // import stops with an exception.
                if (!Contant_ds.Tables.Contains("3 TDS") && !Contant_ds.Tables.Contains("4 Amend"))
                {
                    throw new Exception("No records(s) received to import(Invalid Sheet Name)");
                }
                if (Contant_ds.Tables.Contains("3 TDS"))
                {
                    // The "3 TDS" sheet has 3 header rows, which TableDacorate removes and Process
                    // counts when numbering rows.
                    TDSStartrow = 3;
                    Contant_ds.Tables["3 TDS"].TableName = "TDS";
                    TableDacorate(ref Contant_ds, "TDS", TDSStartrow, 0);
                }
                if (Contant_ds.Tables.Contains("4 Amend"))
                {
                    // The "4 Amend" sheet has 4 header rows, so its first data row is reported as
                    // 6.
                    TDSAStartrow = 4;
                    Contant_ds.Tables["4 Amend"].TableName = "TDSA";
                    TableDacorate(ref Contant_ds, "TDSA", TDSAStartrow, 0);
                }
            }
            else if (_impt == "Soft")
            {
                // In Soft mode the tables must already be called "TDS" or "TDSA", no header rows
                // are removed and both counters stay 0.
                if (!Contant_ds.Tables.Contains("TDS") && !Contant_ds.Tables.Contains("TDSA"))
                {
                    throw new Exception("No records(s) received to import(Invalid Sheet Name)");
                }

            }


            string[] TDS ={ "ctin", "gname", "amt", "iamt", "camt", "samt" };
            // A missing sheet is added as an empty table with the expected columns, so the loops
            // in Process see zero rows instead of a missing table.
            if (!Contant_ds.Tables.Contains("TDS")) { Contant_ds.Tables.Add("TDS"); foreach (string c in TDS) { Contant_ds.Tables["TDS"].Columns.Add(c); } }
            // Renaming is by position, so the sheet must have at least six columns in this order;
            // extra columns keep their names.
            for (int i = 0; i < TDS.Length; i++) { Contant_ds.Tables["TDS"].Columns[i].ColumnName = TDS[i].ToString(); }
            // The amendment sheet's twelve columns are named the same way; rejectby is named here
            // but never read by Process.
            string[] TDSA ={"month", "year", "Octin", "Ogname", "Oamt","ctin", "gname", "rejectby", "amt", "iamt", "camt", "samt" };
            if (!Contant_ds.Tables.Contains("TDSA")) { Contant_ds.Tables.Add("TDSA"); foreach (string c in TDSA) { Contant_ds.Tables["TDSA"].Columns.Add(c); } }
            for (int i = 0; i < TDSA.Length; i++) { Contant_ds.Tables["TDSA"].Columns[i].ColumnName = TDSA[i].ToString(); }
        }

        /// <summary>
        /// Removes the first startRow rows and the first StartCol columns of the named table in
        /// place.
        /// </summary>
        protected void TableDacorate(ref DataSet ds, string tbName, int startRow, int StartCol)
        {

            // When the row count is less than startRow, nothing is removed.
            if (ds.Tables[tbName].Rows.Count >= startRow)
            {
                // Removal runs from the highest index down so that earlier indices are still valid
                // after each RemoveAt.
                for (int i = startRow - 1; i >= 0; i--)
                {
                    ds.Tables[tbName].Rows.RemoveAt(i);
                }
            }
            if (ds.Tables[tbName].Columns.Count > StartCol)
            {
                // Process always passes StartCol 0, so this loop does not run and no columns are
                // removed.
                for (int i = StartCol - 1; i >= 0; i--)
                {
                    ds.Tables[tbName].Columns.RemoveAt(i);
                }
            }

        }

    }
    #endregion
}
