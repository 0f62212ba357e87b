/*
 * Turns spreadsheet-imported GST data into the tables and lookup strings the rest of the import
 * works with. insertITCR reshapes an ITC reversal sheet into numbered rows and writes them as XML
 * to a per-client log file inside the web application. The port, HSN and state lookups each load a
 * master table from the database on first use and keep it in a field. They then memoise every
 * answer, hits and misses alike, in a dictionary, so a repeated key skips both the query and the
 * normalisation. The default-date helpers build "01-month-year" strings from a return period and
 * financial year, reading the client's registration month once and caching it. The voucher helpers
 * filter a voucher table through its DefaultView by document type, total the matching inventory
 * rows per Voucher_Id, and write the totals back or flag or remove vouchers; a filter they set
 * stays on DefaultView after they return.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using EvraNia.CommFunctions;
using System.Text.RegularExpressions;
using System.Web;

namespace Gst_XLimport
{
    #region Import

    public partial class ClsXLimport
    {
        /// <summary>
        /// Builds the ITC reversal output from an imported sheet. A row is kept only when its IGST,
        /// CGST, SGST and Cess, each parsed by checkDec, add up to more than zero. Each kept row
        /// gets the given client code and period, prefix "F", src "E" and a running number. The
        /// result is written to a per-client XML log file, and any earlier file for the same client
        /// is replaced.
        /// </summary>
        public void insertITCR(int xlsrc, ref DataTable tblitcr, string codeNo, string Period, string SupplyType, string assyear)
        {
            // Sheet headers are matched case-insensitively and renamed to the names the output
            // uses. A header that is not in this list keeps its own name. The loop only renames,
            // so the column collection does not change size while it is being walked.
            foreach (DataColumn dc in tblitcr.Columns)
            {
                if (dc.ColumnName.ToLower() == "Client_Id".ToLower()) { dc.ColumnName = "codeno"; }
                if (dc.ColumnName.ToLower() == "RowIndex".ToLower()) { dc.ColumnName = "mstr_Id"; }
                if (dc.ColumnName.ToLower() == "Period".ToLower()) { dc.ColumnName = "period"; }
                if (dc.ColumnName.ToLower() == "FinYear".ToLower()) { dc.ColumnName = "mstr_prefix"; }
                if (dc.ColumnName.ToLower() == "supplytype".ToLower()) { dc.ColumnName = "src"; }
                if (dc.ColumnName.ToLower() == "addreduce".ToLower()) { dc.ColumnName = "eff_liability"; }
                if (dc.ColumnName.ToLower() == "IGST_amt".ToLower()) { dc.ColumnName = "igst"; }
                if (dc.ColumnName.ToLower() == "CGST_amt".ToLower()) { dc.ColumnName = "cgst"; }
                if (dc.ColumnName.ToLower() == "SGST_amt".ToLower()) { dc.ColumnName = "sgst"; }
                if (dc.ColumnName.ToLower() == "Cess_Amt".ToLower()) { dc.ColumnName = "cess"; }
            }

            // These are added to the source table so that the clone below carries them as well.
            tblitcr.Columns.Add("sno");
            tblitcr.Columns.Add("mstr_des");

            DataTable tblitcrSheet;
            tblitcrSheet = new DataTable();
            // Clone copies only the columns, not the rows. desc is dropped from the output schema,
            // so the written XML has no desc column, while the source rows still hold it for the
            // check further down.
            tblitcrSheet = tblitcr.Clone();
            tblitcrSheet.Columns.Remove("desc");

            // i counts every source row, skipped ones included, so sno and mstr_id keep each row's
            // position in the sheet. If rows 1 and 3 have amounts and row 2 totals zero, the
            // output holds sno 1 and 3.
            int i = 1;
            foreach (DataRow dr in tblitcr.Rows)
            {
                // dr["IGST"] reaches the column renamed to "igst" because DataRow column lookup
                // falls back to a case-insensitive match. A row whose four amounts total zero or
                // less is left out of the output, but it still advances i.
                if ((checkDec((dr["IGST"] ?? "").ToString()) + checkDec((dr["CGST"] ?? "").ToString()) + checkDec((dr["SGST"] ?? "").ToString()) + checkDec((dr["Cess"] ?? "").ToString()))
                    > 0)
                {
                    DataRow drfinal = tblitcrSheet.NewRow();

                    drfinal["codeno"] = codeNo;
                    drfinal["Period"] = Period;
                    drfinal["mstr_prefix"] = "F";
                    drfinal["src"] = "E";
                    drfinal["mstr_id"] = i.ToString();
                    drfinal["sno"] = i.ToString();


                    drfinal["eff_liability"] = (dr["eff_liability"] ?? "").ToString();

                    // The trimmed text replaces the copy made just above. An empty value stays
                    // empty and skips the mapping below.
                    drfinal["eff_liability"] = dr["eff_liability"].ToString().Trim();

                    if (dr["eff_liability"].ToString() != "")
                    {

                        // The match ignores case and surrounding spaces, so " TO BE ADDED "
                        // becomes "Add". Any other non-empty wording is written as an empty string
                        // rather than passed through.
                        if (dr["eff_liability"].ToString().ToLower().Trim() == "To be added".ToLower())
                        {
                            drfinal["eff_liability"] = "Add";
                        }
                        else if (dr["eff_liability"].ToString().ToLower().Trim() == "To be reduced".ToLower())
                        {
                            drfinal["eff_liability"] = "Reduce";
                        }

                        else
                        {

                            drfinal["eff_liability"] = "";
                        }

                    }




                    // The amounts are stored as checkDec parses them, not as the raw cell text.
                    drfinal["IGST"] = checkDec((dr["IGST"] ?? "").ToString());
                    drfinal["CGST"] = checkDec((dr["CGST"] ?? "").ToString());
                    drfinal["SGST"] = checkDec((dr["SGST"] ?? "").ToString());
                    drfinal["Cess"] = checkDec((dr["Cess"] ?? "").ToString());
                    // The value is written back to the source row so that the comparison below
                    // sees a string.
                    dr["desc"] = (dr["desc"] ?? "").ToString();
                    // This is an exact, case-sensitive match on the description text. That row
                    // gets prefix "O", the description and a fixed mstr_id of "100" in place of
                    // its running number, while its sno keeps the running number.
                    if (dr["desc"].ToString() == "(g) Any other liability (Specify)")
                    {
                        drfinal["mstr_prefix"] = "O";
                        drfinal["mstr_des"] = "(g) Any other liability (Specify)";
                        drfinal["mstr_id"] = "100";
                    }

                    tblitcrSheet.Rows.Add(drfinal);
                }
                i++;
            }
            // MapPath uses the current HTTP request, so this method only works while a request is
            // being served. The log folder is created on first use.
            string path = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // The file is named after the client code. The old file is deleted first, so a run
            // that keeps no rows leaves no file behind instead of stale data.
            string filepath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/ITCR_" + codeNo + ".txt");
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
            if (tblitcrSheet.Rows.Count > 0)
            {

                // WriteXml writes the rows as XML even though the file has a .txt extension.
                tblitcrSheet.WriteXml(filepath);
            }
        }
        /// <summary>
        /// Looks up a port code and returns "LocationCode~LocationDesc~State" from the first
        /// matching port row, or "" when nothing matches. Answers are cached per code, and the port
        /// table is loaded only once for this instance.
        /// </summary>
        private string isPortValid(string assyear, string PortCode)
        {
            string sqlstree = "";
            string rtnvalue = "";
            if (dic_port.ContainsKey(PortCode))
            {
                dic_port.TryGetValue(PortCode, out rtnvalue);
                return rtnvalue;
            }

            new DataSet();
            // The port table is queried only while the tblPort field is still empty, so later
            // lookups reuse the rows already loaded.
            if (tblPort.Rows.Count == 0)
            {
                new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(assyear));
                try
                {
                    sqlstree = "select * from tbl_gst_tmp_portDetail";
                    dcngst = new dataConnSQL(GSTExtLib.DB.ID , Convert.ToInt32(assyear));
                    tblPort = dcngst.FillDataset(sqlstree, CommandType.Text).Tables[0];
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            DataRow[] foundRows;
            // Quotes are doubled so that a code containing an apostrophe cannot break the filter
            // expression. A null LocationCode is compared as an empty string.
            foundRows = tblPort.Select("isnull(LocationCode,'') = '" + PortCode.Replace("'", "''") + "'");
            if (foundRows.Length != 0)
            {
                rtnvalue = foundRows[0]["LocationCode"].ToString() + "~" + foundRows[0]["LocationDesc"].ToString() + "~" + foundRows[0]["State"].ToString();
            }
            // A miss is cached as "", so an unknown code is not searched again. The ContainsKey
            // check above keeps Add from seeing a duplicate key.
            dic_port.Add(PortCode, rtnvalue);
            return rtnvalue;

        }
        /// <summary>
        /// Checks an HSN/SAC code and returns "Detail~Type" from the first code that starts with
        /// it. It returns "~" when the length is valid but nothing matches, and "" when the length
        /// is rejected.
        /// </summary>
        public string ishsncodevalid(string assyear, string hsn)
        {
            // The code is cleaned with regexAmount before the cache check and the search, so
            // inputs that differ only in removed characters share one cache entry.
            hsn = Regex.Replace(hsn, regexAmount, "");
            string sqlstree = "";
            string rtnvalue = "";

            if (dicHsn.ContainsKey(hsn))
            {
                dicHsn.TryGetValue(hsn, out rtnvalue);
                return rtnvalue;
            }

            // Codes longer than 8 characters, shorter than 2, or of length 3, 5 or 7, are rejected
            // without a lookup. Only even lengths from 2 to 8 are searched.
            if (hsn.Length > 8)
            {
                rtnvalue = "";
            }
            else if (hsn.Length < 2 || hsn.Length == 3 || hsn.Length == 5 || hsn.Length == 7)
            {
                rtnvalue = "";
            }
            else
            {

                // The HSN/SAC list is loaded once, on the first code that passes the length check,
                // and then kept in tblhsn.
                if (tblhsn.Rows.Count == 0)
                {
                    new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(assyear));
                    try
                    {
                        sqlstree = "select * from dbo.view_gst_HSNSACList";
                        dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(assyear));
                        tblhsn = dcngst.FillDataset(sqlstree, CommandType.Text).Tables[0];
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                DataRow[] foundRows;
                // This is a prefix match, so "8471" matches any code beginning with 8471. Only the
                // first row that Select returns is used.
                foundRows = tblhsn.Select("isnull(code,'') like '" + hsn.Replace("'", "''") + "%'");
                if (foundRows.Length != 0)
                {
                    // Any "~" inside Detail is replaced with a space, so the result has exactly
                    // one "~" separating the description from the type.
                    rtnvalue = foundRows[0]["Detail"].ToString().Replace("~", " ") + "~" + foundRows[0]["Type"].ToString();
                }
                else
                {
                    // A valid-length code with no match gives "~", which is kept distinct from the
                    // "" returned for a rejected length.
                    rtnvalue = "~";
                }
            }

            // Both rejected and looked-up results are cached under the cleaned code.
            dicHsn.Add(hsn, rtnvalue);
            return rtnvalue;
        }

        /// <summary>
        /// Gives the default date for an amendment row. It uses the row's original financial year
        /// and month when the table has them; otherwise it falls back to getdefdate for the current
        /// period.
        /// </summary>
        private string getdefdateamd(string Period, string year, DataRow _drat)
        {
            string dmyr, ModMonth, defdate;
            dmyr = "";
            defdate = "";
            ModMonth = "";
            // DataColumnCollection.Contains ignores case, so this check also finds a column named
            // OrgMonth.
            if (_drat.Table.Columns.Contains("orgmonth"))
            {
                dmyr = _drat["OrgFyear"].ToString();
                ModMonth = _drat["OrgMonth"].ToString();
                // The code needs more than four characters of year and at least three of month. It
                // then keeps the first four and the first three characters respectively; shorter
                // values use the period-based default.
                if (dmyr.Length > 4 && ModMonth.Length >= 3)
                {
                    dmyr = dmyr.Substring(0, 4);
                    ModMonth = ModMonth.Substring(0, 3);
                    // Jan to Mar belong to the second calendar year of a financial year starting
                    // in April. For example, OrgFyear "2019-20" with OrgMonth "February" gives
                    // "01-Feb-2020", and "October" gives "01-Oct-2019". The month is written as
                    // text, unlike the numeric months that getdefdate produces.
                    if (ModMonth.ToUpper().Trim() == "JAN".ToUpper() || ModMonth.ToUpper().Trim() == "FEB".ToUpper() || ModMonth.ToUpper().Trim() == "MAR".ToUpper())
                    {
                        defdate = "01-" + ModMonth + "-" + (Convert.ToInt16(dmyr) + 1).ToString();
                    }
                    else
                    {
                        defdate = "01-" + ModMonth + "-" + dmyr;
                    }
                }

                else
                {
                    defdate = getdefdate(Period, year);
                }
            }
            else
            {
                defdate = getdefdate(Period, year);

            }
            return defdate;


        }


        /// <summary>
        /// Returns the two-digit default start month for annual period 13, based on the client's
        /// GST registration date.
        /// </summary>
        private string getDefmonth(string year)
        {
            string month, sqlstree, _year;
            string gstinmonth;
            month = "";
            sqlstree = "";
            _year = "";
            gstinmonth = "";
            // _regMonth keeps the first answer for this instance, and that answer is returned
            // whatever year is passed later.
            if (_regMonth.Length > 0)
            {
                month = _regMonth;
            }
            else
            {
                // The query converts the registration date to a financial year. A date in February
                // 2018 gives regmonth 2 and regyear 2017, and a null date gives 0 for both.
                sqlstree = "select case when GSTIN_Date is not null then month(GSTIN_Date) else 0 end as regmonth, ";
                sqlstree = sqlstree + " case when GSTIN_Date is not null then case when month(GSTIN_Date) in (1,2,3) then year(GSTIN_Date)-1 else year(GSTIN_Date) end else 0 end  as regyear ";
                sqlstree = sqlstree + " from tbl_gst_ginfo where codeno='" + (_CodeNo ?? "").Replace("'", "''") + "'";
                dcngst = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year));
                DataSet dsutc = dcngst.FillDataset(sqlstree, CommandType.Text);
                if (dsutc.Tables[0].Rows.Count > 0)
                {
                    gstinmonth = dsutc.Tables[0].Rows[0]["regmonth"].ToString();
                    _year = dsutc.Tables[0].Rows[0]["regyear"].ToString();
                    month = gstinmonth;
                }

                // A "0" month means there is no registration date, and an empty one means there is
                // no registration row. The default is then "04", or "07" for year 2017 and earlier.
                if (month == "0" || month == "")
                {
                    if (Convert.ToInt32(year) > 2017)
                        month = "04";
                    else
                        month = "07";
                }
                else
                {
                    // The registration month is used only when registration falls in the requested
                    // financial year. With GSTIN_Date in February 2018, year "2017" gives "02" and
                    // year "2018" gives the default "04".
                    if (Convert.ToInt32(_year) == Convert.ToInt32(year))
                    {
                        month = gstinmonth;
                    }
                    else
                    {
                        if (Convert.ToInt32(year) > 2017)
                            month = "04";
                        else
                            month = "07";
                    }
                }
                // A single-digit month is padded, so "9" becomes "09".
                if (month.Length == 1)
                {
                    month = "0" + month;
                }
            }
            _regMonth = month;

            return month;
        }
        /// <summary>
        /// Turns a period code and financial start year into "01-month-year". Periods 1 to 12 are
        /// months, 13 is the annual return, and 21 to 24 are quarters. Any other value returns "".
        /// </summary>
        private string getdefdate(string Period, string year)
        {
            string retvalue = "";
            // Months 1 to 3 fall in the calendar year after the financial start year, so Period
            // "02" with year "2019" gives "01-02-2020". The Period text is inserted exactly as
            // given, so "2" gives "01-2-2020".
            if (Convert.ToInt32(Period) >= 1 && Convert.ToInt32(Period) <= 3)
            {
                retvalue = "01-" + Period + "-" + (Convert.ToInt32(year) + 1).ToString();
            }
            else if (Convert.ToInt32(Period) >= 4 && Convert.ToInt32(Period) <= 12)
            {
                retvalue = "01-" + Period + "-" + Convert.ToInt32(year).ToString();
            }
            else if (Convert.ToInt32(Period) == 13)
            {
                string month;
                month = getDefmonth(year);

                if (Convert.ToInt32(month) >= 1 && Convert.ToInt32(month) <= 3)
                    retvalue = "01-" + month + "-" + (Convert.ToInt32(year) + 1).ToString();
                else if (Convert.ToInt32(month) >= 4 && Convert.ToInt32(month) <= 12)
                    retvalue = "01-" + month + "-" + Convert.ToInt32(year).ToString();

                // An _AnnPeriodXL value from 1 to 12 overrides the registration month and is
                // padded to two digits. A value of 5 with year "2019" gives "01-05-2019", and a
                // value of 2 gives "01-02-2020".
                if (_AnnPeriodXL > 0 && _AnnPeriodXL <= 12)
                {

                    if (_AnnPeriodXL >= 1 && _AnnPeriodXL <= 3)
                    {
                        retvalue = "01-" + _AnnPeriodXL.ToString().PadLeft(2, '0') + "-" + (Convert.ToInt32(year) + 1).ToString();

                    }
                    else
                    {
                        retvalue = "01-" + _AnnPeriodXL.ToString().PadLeft(2, '0') + "-" + Convert.ToInt32(year).ToString();

                    }
                }
            }
            else if (Convert.ToInt32(Period) >= 21)
            {
                if (Period == "21")
                {
                    retvalue = "01-04-" + Convert.ToInt32(year).ToString();
                }
                if (Period == "22")
                {
                    retvalue = "01-07-" + Convert.ToInt32(year).ToString();
                }
                if (Period == "23")
                {
                    retvalue = "01-10-" + Convert.ToInt32(year).ToString();
                }
                if (Period == "24")
                {
                    retvalue = "01-01-" + (Convert.ToInt32(year) + 1).ToString();
                }
            }

            return retvalue;
        }
        /// <summary>
        /// Resolves a free-text state name to "StateName~StateCodeNum~StateCodeChr" from the state
        /// master, or to "" when it cannot be found. Results are cached under the exact input text.
        /// </summary>
        public string getgststatebyName(string stateName, string year)
        {
            string sqlstree = "";
            // stateCode starts as the input. Each alias check below tests the original stateName
            // and may overwrite stateCode, so when several checks match, the last one wins.
            string stateCode = stateName;
            string rtnvalue = "";
            if (dic_statebyName.ContainsKey(stateName))
            {
                dic_statebyName.TryGetValue(stateName, out rtnvalue);
                return rtnvalue;
            }

            // Most of these checks ignore case and many also ignore spaces. For example, "West
            // Bengol" becomes "WEST BENGAL" and "m.p" becomes "MADHYA PRADESH". Two-letter
            // abbreviations such as "up" or "wb" are mapped here, before the letter-code fallback
            // further down.
            if (stateName.ToLower() == "ANDAMAN AND NICOBAR".ToLower())
            {
                stateCode = "ANDAMAN AND NICOBAR ISLANDS";
            }
            if (stateName.Replace(" ", "").ToLower() == "ANDAMANANDNICOBAR".ToLower())
            {
                stateCode = "ANDAMAN AND NICOBAR ISLANDS";
            }
           
            if (stateName.ToLower() == "Orissa".ToLower())
            {
                stateCode = "ODISHA";
            }
            if (stateName.ToLower() == "pondicherry".ToLower())
            {
                stateCode = "PUDUCHERRY";
            }
            if (stateName.ToLower() == "Jammu & Kashmir".ToLower())
            {
                stateCode = "JAMMU AND KASHMIR";
            }
            if (stateName.ToLower() == "Jammu".ToLower())
            {
                stateCode = "JAMMU AND KASHMIR";
            }
            if (stateName.ToLower() == "Kashmir".ToLower())
            {
                stateCode = "JAMMU AND KASHMIR";
            }
            if (stateName.Replace(" ", "").ToLower() == "Jammu&Kashmir".ToLower())
            {
                stateCode = "JAMMU AND KASHMIR";
            }
            if (stateName.Replace(" ", "").ToLower() == "Jammu&Kasmir".ToLower())
            {
                stateCode = "JAMMU AND KASHMIR";
            }
            if (stateName.ToLower() == "jk".ToLower())
            {
                stateCode = "JAMMU AND KASHMIR";
            }
            if (stateName.ToLower() == "j.k.".ToLower())
            {
                stateCode = "JAMMU AND KASHMIR";
            }
            if (stateName.ToLower() == "j.k".ToLower())
            {
                stateCode = "JAMMU AND KASHMIR";
            }
            if (stateName.ToLower() == "j,k".ToLower())
            {
                stateCode = "JAMMU AND KASHMIR";
            }
            if (stateName.Replace(" ", "").ToLower() == "Uttranchal".ToLower())
            {
                stateCode = "UTTARAKHAND";
            }
            if (stateName.Replace(" ", "").ToLower() == "CHATTISGARH".ToLower())
            {
                stateCode = "CHHATTISGARH";
            }
            if (stateName.Replace(" ", "").ToLower() == "chhatisgarh".ToLower())
            {
                stateCode = "CHHATTISGARH";
            }
            if (stateName.Replace(" ", "").ToLower() == "Wb".ToLower())
            {
                stateCode = "WEST BENGAL";
            }
            if (stateName.Replace(" ", "").ToLower() == "West Bengol".Replace(" ", "").ToLower())
            {
                stateCode = "WEST BENGAL";
            }
            if (stateName.Replace(" ", "").ToLower() == "mp".ToLower())
            {
                stateCode = "MADHYA PRADESH";
            }
            if (stateName.Replace(" ", "").ToLower() == "m.p.".ToLower())
            {
                stateCode = "MADHYA PRADESH";
            }
            if (stateName.Replace(" ", "").ToLower() == "m.p".ToLower())
            {
                stateCode = "MADHYA PRADESH";
            }
            if (stateName.Replace(" ", "").ToLower() == "Madhyapradesh".ToLower())
            {
                stateCode = "MADHYA PRADESH";
            }

            if (stateName.Replace(" ", "").ToLower() == "up".ToLower())
            {
                stateCode = "UTTAR PRADESH";
            }
            if (stateName.Replace(" ", "").ToLower() == "u.p.".ToLower())
            {
                stateCode = "UTTAR PRADESH";
            }
            if (stateName.Replace(" ", "").ToLower() == "u.p".ToLower())
            {
                stateCode = "UTTAR PRADESH";
            }
            if (stateName.Replace(" ", "").ToLower() == "utterPradesh".ToLower())
            {
                stateCode = "UTTAR PRADESH";
            }
            if (stateName.Replace(" ", "").ToLower() == "varanasi".ToLower())
            {
                stateCode = "UTTAR PRADESH";
            }

            if (stateName.Replace(" ", "").ToUpper() == "Uttar Pardesh".Replace(" ", "").ToUpper())
            {
                stateCode = "UTTAR PRADESH";
            }
            if (stateName.Replace(" ", "").ToLower() == "hp".ToLower())
            {
                stateCode = "HIMACHAL PRADESH";
            }
            if (stateName.Replace(" ", "").ToLower() == "ap".ToLower())
            {
                stateCode = "ANDHRA PRADESH";
            }
            if (stateName.Replace(" ", "").ToUpper() == "Andra Pradesh".Replace(" ", "").ToUpper())
            {
                stateCode = "ANDHRA PRADESH";
            }
            if (stateName.Replace(" ", "").ToUpper() == "kerela".Replace(" ", "").ToUpper())
            {
                stateCode = "KERALA";
            }
            if (stateName.Replace(" ", "").ToLower() == "Rajshthan".ToLower())
            {
                stateCode = "RAJASTHAN";
            }
            if (stateName.Replace(" ", "").ToLower() == "Maharastra".ToLower())
            {
                stateCode = "MAHARASHTRA";
            }
            if (stateName.Replace(" ", "").ToLower() == "Mharastra".ToLower())
            {
                stateCode = "MAHARASHTRA";
            }

            if (stateName.Replace(" ", "").ToLower() == "Uttranchal".ToLower())
            {
                stateCode = "UTTARAKHAND";
            }
            if (stateName.Replace(" ", "").ToLower() == "telengana".ToLower())
            {
                stateCode = "TELANGANA";
            }
            if (stateName.ToLower() == "TamilNadu".ToLower())
            {
                stateCode = "Tamil Nadu";
            }
            // These Daman checks test stateCode after aliasing, not the raw input. Years up to
            // 2019 keep the separate "DAMAN AND DIU", and later years map the same spellings to
            // the merged territory name.
            if (Convert.ToInt32(year) <= 2019)
            {
                if (stateCode.Replace(" ", "").ToUpper() == "Daman&Diu".ToUpper())
                {
                    stateCode = "DAMAN AND DIU";
                }
                if (stateCode.ToUpper() == ("DAMAN AND DIU"))
                {
                    stateCode = "DAMAN AND DIU";
                }
                if (stateCode.Replace(" ", "").ToUpper() == "DAMANANDDIU")
                {
                    stateCode = "DAMAN AND DIU";
                }
                if (stateCode.Replace(" ", "").ToUpper() == ("DAMANANDDIU"))
                {
                    stateCode = "DAMAN AND DIU";
                }
            }
            else
            {
                if (stateCode.Replace(" ", "").ToUpper() == "Daman&Diu".ToUpper())
                {
                    stateCode = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                }
                if (stateCode.ToUpper() == ("DAMAN AND DIU"))
                {
                    stateCode = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                }
                if (stateCode.Replace(" ", "").ToUpper() == "DAMANANDDIU")
                {
                    stateCode = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                }
                if (stateCode.Replace(" ", "").ToUpper() == ("DAMANANDDIU"))
                {
                    stateCode = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                }
               
            }
            // Contains is case-sensitive here. The upper-case "DAMAN AND DIU" set above for years
            // up to 2019 is not matched, while text still holding "Daman" in this casing is mapped
            // to the merged name in any year.
            if (stateCode.Contains("Daman"))
            {
                stateCode = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
            }
            // The Dadra spellings map to the merged name in every year.
            if (stateCode.Replace(" ", "").ToUpper() == "Dadra&NagarHaveli".ToUpper())
            {
                stateCode = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
            }
            if (stateCode.Replace(" ", "").ToUpper() == "DADRAANDNAGARHAVELI")
            {
                stateCode = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
            }
            if (stateCode.Replace(" ", "").ToUpper() == ("THE DADRA AND NAGAR HAVELI AND DAMAN AND DIU").Replace(" ", "").ToUpper())
            {
                stateCode = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
            }
            // The state master is read from a separate database, identified by the software id and
            // year 0. It is loaded once into tblstate, which getgststatenamebycode shares.
            if (tblstate.Rows.Count == 0)
            {
                new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                try
                {
                    sqlstree = "select * from tbl_gst_tmp_stateMaster";
                    dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                    tblstate = dcngst.FillDataset(sqlstree, CommandType.Text).Tables[0];
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            DataRow[] foundRows;
            // An exact name match comes first, and the first matching row supplies all three
            // fields.
            foundRows = tblstate.Select("StateName='" + stateCode.Trim().Replace("'", "''") + "'");
            if (foundRows.Length != 0)
            {
                stateCode = foundRows[0]["StateName"].ToString() + "~" + foundRows[0]["StateCodeNum"].ToString() + "~" + foundRows[0]["StateCodeChr"].ToString();
            }
            else
            {
                // When no name matches, an input of exactly two characters is tried as a letter
                // state code. Anything else that did not match returns "".
                if (stateCode.Trim().Length == 2)
                {
                    foundRows = tblstate.Select("StateCodeChr='" + stateCode.Trim().Replace("'", "''") + "'");
                    if (foundRows.Length != 0)
                    {
                        stateCode = foundRows[0]["StateName"].ToString() + "~" + foundRows[0]["StateCodeNum"].ToString() + "~" + foundRows[0]["StateCodeChr"].ToString();
                    }
                    else
                    {
                        stateCode = "";
                    }
                }
                else
                {
                    stateCode = "";
                }
            }


            // The key is the original input, so different spellings of the same state get separate
            // cache entries.
            dic_statebyName.Add(stateName, stateCode);

            return stateCode;
        }

        /// <summary>
        /// Resolves a numeric or letter state code to a state name. The Daman and Dadra names are
        /// adjusted according to the year, and "" is returned when the code is not found.
        /// </summary>
        public string getgststatenamebycode(string statecode, string year)
        {
            string sqlstree = "";
            string stateName = "";
            // The cache is keyed by code only, so a cached name is adjusted again for the year
            // passed in on every hit before it is returned.
            if (dic_statenamebycode.ContainsKey(statecode))
            {
                dic_statenamebycode.TryGetValue(statecode, out stateName);
                {


                    if (Convert.ToInt32(year) <= 2019)
                    {

                        if (stateName.Replace(" ", "").ToUpper() == "Daman&Diu".ToUpper())
                        {
                            stateName = "DAMAN AND DIU";
                        }
                        if (stateName.ToUpper() == ("DAMAN AND DIU"))
                        {
                            stateName = "DAMAN AND DIU";
                        }
                        if (stateName.Replace(" ", "").ToUpper() == "DAMANANDDIU")
                        {
                            stateName = "DAMAN AND DIU";
                        }
                        if (stateName.Replace(" ", "").ToUpper() == ("DAMANANDDIU"))
                        {
                            stateName = "DAMAN AND DIU";
                        }
                    }
                    else
                    {

                        if (stateName.Replace(" ", "").ToUpper() == ("DAMANANDDIU"))
                        {
                            stateName = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                        }
                        if (stateName.Replace(" ", "").ToUpper() == "Daman&Diu".ToUpper())
                        {
                            stateName = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                        }
                    }

                    if (stateName.Replace(" ", "").ToUpper() == "DADRAANDNAGARHAVELI")
                    {
                        stateName = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                    }
                    if (stateName.Replace(" ", "").ToUpper() == "Dadra&NagarHaveli".ToUpper())
                    {
                        stateName = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                    }
                    return stateName;
                }
            }

            if (tblstate.Rows.Count == 0)
            {
                new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                try
                {
                    sqlstree = "select * from tbl_gst_tmp_stateMaster";
                    dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                    tblstate = dcngst.FillDataset(sqlstree, CommandType.Text).Tables[0];
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            DataRow[] foundRows;
            // The numeric state code is tried first and the letter code second. No match leaves
            // the name as "", which is then cached.
            foundRows = tblstate.Select("StateCodeNum='" + statecode.Trim().Replace("'", "''") + "'");
            if (foundRows.Length != 0)
            {
                stateName = foundRows[0]["StateName"].ToString();
            }
            else
            {
                foundRows = tblstate.Select("StateCodeChr='" + statecode.Trim().Replace("'", "''") + "'");
                if (foundRows.Length != 0)
                {
                    stateName = foundRows[0]["StateName"].ToString();
                }
            }

            // These fix two master spellings by exact upper-case comparison.
            if (stateName == "TAMILNADU")
            {
                stateName = "TAMIL NADU";
            }
            if (stateName == "JAMMU & KASHMIR")
            {
                stateName = "JAMMU AND KASHMIR";
            }
            if (Convert.ToInt32(year) <= 2019)
            {

                if (stateName.Replace(" ", "").ToUpper() == "Daman&Diu".ToUpper())
                {
                    stateName = "DAMAN AND DIU";
                }
                if (stateName.ToUpper() == ("DAMAN AND DIU"))
                {
                    stateName = "DAMAN AND DIU";
                }
                if (stateName.Replace(" ", "").ToUpper() == "DAMANANDDIU")
                {
                    stateName = "DAMAN AND DIU";
                }
                if (stateName.Replace(" ", "").ToUpper() == ("DAMANANDDIU"))
                {
                    stateName = "DAMAN AND DIU";
                }
            }
            else
            {

                if (stateName.Replace(" ", "").ToUpper() == "Daman&Diu".ToUpper())
                {
                    stateName = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                }
                if (stateName.ToUpper() == ("DAMAN AND DIU"))
                {
                    stateName = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                }
                if (stateName.Replace(" ", "").ToUpper() == "DAMANANDDIU")
                {
                    stateName = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                }
                if (stateName.Replace(" ", "").ToUpper() == ("DAMANANDDIU"))
                {
                    stateName = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                }
               
            }
            if (stateName.Replace(" ", "").ToUpper() == "Dadra&NagarHaveli".ToUpper())
            {
                stateName = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
            }
            if (stateName.Replace(" ", "").ToUpper() == "DADRAANDNAGARHAVELI")
            {
                stateName = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
            }



            // The name is cached after the adjustment made for the year of the first call.
            dic_statenamebycode.Add(statecode, stateName);
            return stateName;
        }

        /// <summary>
        /// Marks reverse charge on purchase vouchers that have no GSTIN and no flag yet but do
        /// carry tax in their inventory lines.
        /// </summary>
        private void setpur_revcharge(DataTable tblvoucher, DataTable tblinventory)
        {
            DataView view = tblvoucher.DefaultView;
            view.RowFilter = "isnull(GSTIN,'')='' and isnull(IndRevCharge,'')=''";
            if (view.Count > 0)
            {
                // The ids are collected first because setting IndRevCharge drops a row from the
                // filtered view. Changing it inside the first loop would shift the view's indices
                // and skip vouchers.
                string[] purRCIds = new string[view.Count];
                for (int j = 0; j < view.Count; j++)
                {
                    // A voucher is flagged only when its inventory IGST, CGST, SGST and Cess total
                    // more than zero. The others get "" and are passed over in the second loop.
                    if ((checkDec(tblinventory.Compute("sum(IGST_Amt)+sum(CGST_Amt)+sum(SGST_Amt)+sum(Cess_Amt)", "Voucher_Id=" + view[j]["VOUCHER_Id"].ToString()).ToString() + "")) > 0)
                    {
                        purRCIds[j] = view[j]["VOUCHER_Id"].ToString();
                    }
                    else { purRCIds[j] = ""; }
                }


                for (int l = 0; l < purRCIds.Length; l++)
                {
                    if (purRCIds[l].ToString() != "")
                    {
                        DataRow[] foundRows;
                        // Select searches the whole table rather than the filtered view, so it
                        // finds the row whatever filter is in place.
                        foundRows = tblvoucher.Select("voucher_id=" + purRCIds[l].ToString());

                        if (foundRows.Length != 0)
                        {
                            foundRows[0]["IndRevCharge"] = "Y";

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes vouchers of one document type whose inventory Amount totals zero. For each such
        /// voucher it removes the voucher row and the first ledger row with the same voucher_id.
        /// </summary>
        private void removezerovalueexminvoice(DataTable tblvoucher, DataTable tblinventory, DataTable tblledger, string tbltype)
        {
            DataView view = tblvoucher.DefaultView;
            // A type "x" selects the vouchers whose VOUCHERNUMBER begins with "x-".
            tbltype = tbltype + "-%";
            view.RowFilter = "VOUCHERNUMBER like '" + tbltype + "' ";


            // The ids are copied out first because removing rows while walking the filtered view
            // would shift its positions.
            string[] Ids = new string[view.Count];
            for (int j = 0; j < view.Count; j++)
            {

                Ids[j] = view[j]["VOUCHER_Id"].ToString() ?? "";
            }


            for (int l = 0; l < Ids.Length; l++)
            {
                // The inventory rows of a removed voucher are left in place; only the voucher row
                // and one ledger row are deleted.
                if (checkDec(tblinventory.Compute("sum(Amount)", "Voucher_Id=" + Ids[l]).ToString() + "") == 0)
                {
                    DataRow[] foundRows;
                    foundRows = tblvoucher.Select("voucher_id=" + Ids[l]);
                    tblvoucher.Rows.Remove(foundRows[0]);
                    foundRows = tblledger.Select("voucher_id=" + Ids[l]);
                    tblledger.Rows.Remove(foundRows[0]);
                }
            }
        }

        /// <summary>
        /// Sets invValue on amendment vouchers whose inum begins with the type followed by "-". The
        /// value is their inventory taxes plus taxable value: txval 1000, camt 90 and samt 90 give
        /// "1180.00".
        /// </summary>
        private void setinvoicevalues_amd(DataTable tblvoucher, DataTable tblinventory, string tbltype)
        {
            decimal amt = 0;
            DataView view = tblvoucher.DefaultView;
            tbltype = tbltype + "-%";
            view.RowFilter = "inum like '" + tbltype + "' ";

            if (view.Count > 0)
            {

                // invValue is not part of the row filter, so writing it does not change the view,
                // and the loop can walk the view directly.
                for (int i = 0; i < view.Count; i++)
                {
                    amt = checkDec(tblinventory.Compute("sum(iamt)+sum(camt)+sum(samt)+sum(txval)+sum(CessAmt)", "Voucher_Id=" + view[i]["VOUCHER_Id"].ToString()).ToString() + "");
                    DataRow[] foundRows;
                    foundRows = tblvoucher.Select("voucher_id=" + view[i]["VOUCHER_Id"].ToString());
                    if (foundRows.Length != 0)
                    {
                        foundRows[0]["invValue"] = amt.ToString("0.00");

                    }
                }
            }

        }
        /// <summary>
        /// Sets VAL on vouchers whose docNature equals the type exactly. This is a full-text match,
        /// not a prefix match as in the other setters.
        /// </summary>
        private void setinvoicevalues_new(DataTable tblvoucher, DataTable tblinventory, string tbltype)
        {
            decimal amt = 0;
            DataView view = tblvoucher.DefaultView;
            view.RowFilter = "docNature = '" + tbltype + "' ";

            if (view.Count > 0)
            {

                for (int i = 0; i < view.Count; i++)
                {
                    // Only "b2c" adds the taxes to the value. With Amount 1000 and IGST 180, a b2c
                    // voucher gets "1180.00" and any other type gets "1000.00".
                    if (tbltype == "b2c")
                    {
                        amt = checkDec(tblinventory.Compute("sum(IGST_Amt)+sum(CGST_Amt)+sum(SGST_Amt)+sum(Amount)+sum(Cess_Amt)", "Voucher_Id=" + view[i]["VOUCHER_Id"].ToString()).ToString() + "");
                    }
                    else {
                        amt = checkDec(tblinventory.Compute("sum(Amount)", "Voucher_Id=" + view[i]["VOUCHER_Id"].ToString()).ToString() + "");
                    }
                        DataRow[] foundRows;
                    foundRows = tblvoucher.Select("voucher_id=" + view[i]["VOUCHER_Id"].ToString());
                    if (foundRows.Length != 0)
                    {
                        foundRows[0]["VAL"] = amt.ToString("0.00");

                    }
                }
            }

        }

        /// <summary>
        /// Sets VAL to the tax-inclusive inventory total. With a type, only vouchers numbered with
        /// that type and "-" are updated; with no type, every voucher row is.
        /// </summary>
        public void setinvoicevalues(DataTable tblvoucher, DataTable tblinventory, string tbltype = "")
        {
            decimal amt = 0;
            DataView view = tblvoucher.DefaultView;
            if (tbltype.Length > 0)
            {
                tbltype = tbltype + "-%";
                view.RowFilter = "VOUCHERNUMBER like '" + tbltype + "' ";

                if (view.Count > 0)
                {

                    for (int i = 0; i < view.Count; i++)
                    {
                        // A single space is written and flushed to the current HTTP response for
                        // each voucher, so output reaches the client while the loop runs. This
                        // needs a live request.
                        HttpContext.Current.Response.Write(" ");
                        HttpContext.Current.Response.Flush();
                        amt = checkDec(tblinventory.Compute("sum(IGST_Amt)+sum(CGST_Amt)+sum(SGST_Amt)+sum(Amount)+sum(Cess_Amt)", "Voucher_Id=" + view[i]["VOUCHER_Id"].ToString()).ToString() + "");
                        DataRow[] foundRows;
                        foundRows = tblvoucher.Select("voucher_id=" + view[i]["VOUCHER_Id"].ToString());
                        if (foundRows.Length != 0)
                        {
                            foundRows[0]["VAL"] = amt.ToString("0.00");

                        }
                    }
                }
            }
            else
            {
                // With no type, the loop walks the table rows directly, so any filter left on
                // DefaultView by an earlier call does not limit it.
                for (int i = 0; i < tblvoucher.Rows.Count; i++)
                {
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                    amt = checkDec(tblinventory.Compute("sum(IGST_Amt)+sum(CGST_Amt)+sum(SGST_Amt)+sum(Amount)+sum(Cess_Amt)", "Voucher_Id=" + tblvoucher.Rows[i]["VOUCHER_Id"].ToString()).ToString() + "");
                    tblvoucher.Rows[i]["VAL"] = amt.ToString("0.00");
                }
            }
        }

        /// <summary>
        /// Sets VAL to the tax-inclusive inventory total for vouchers numbered "b2cs-". It works
        /// like setinvoicevalues("b2cs") but does not flush to the response, and it leaves rows in
        /// place rather than combining any.
        /// </summary>
        public void MergeB2csByPos(DataTable tblinventory, DataTable tblvoucher)
        {
            decimal amt = 0;
            string tbltype = "b2cs";
            DataView view = tblvoucher.DefaultView;
            if (tbltype.Length > 0)
            {
                tbltype = tbltype + "-%";
                view.RowFilter = "VOUCHERNUMBER like '" + tbltype + "' ";

                if (view.Count > 0)
                {

                    for (int i = 0; i < view.Count; i++)
                    {
                        amt = checkDec(tblinventory.Compute("sum(IGST_Amt)+sum(CGST_Amt)+sum(SGST_Amt)+sum(Amount)+sum(Cess_Amt)", "Voucher_Id=" + view[i]["VOUCHER_Id"].ToString()).ToString() + "");
                        DataRow[] foundRows;
                        foundRows = tblvoucher.Select("voucher_id=" + view[i]["VOUCHER_Id"].ToString());
                        if (foundRows.Length != 0)
                        {
                            foundRows[0]["VAL"] = amt.ToString("0.00");

                        }
                    }
                }
            }
        }
    }
    #endregion
}
