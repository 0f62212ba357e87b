/*
 * Builds one compact JSON document for a filing period from a DataSet of a party's invoices,
 * notes, advances, HSN rows and document counts. It validates each record as it writes and passes
 * each problem to InsertErrorEntry. GetJSON fixes the period fields, loads the GSTIN lookup
 * tables, then calls the Create* writers in a set order on one shared JsonWriter; each writer adds
 * one named section or nothing. The writers share instance state: dicGstin caches isvalidGSTIN
 * answers, UnverifiedGSTIN gathers parties missing from the register table, and InvMarked with
 * MakeErrInvoiceStr adds each failing record once to the inherited ExclueInvoiceList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Newtonsoft.Json;
using System.IO;
using EvraNia.CommFunctions;
using System.Web;
using System.Text.RegularExpressions;

namespace GSTRJson
{
    /// <summary>
    /// Every writer reads the DataSet held by the base class as data and updates the inherited
    /// payloadCount, recCount and ExclueInvoiceList, so results depend on what earlier calls on the
    /// same instance left behind. The period fields below are set only inside GetJSON, which has to
    /// run before any Create* method can produce meaningful output.
    /// </summary>
    public class GSTR1 : GSTR
    {
        /// <summary>
        /// Set by GetJSON to Tables[22]. Its rows carry old-prefixed columns and are only ever
        /// written as deletions with flag D. While it or CDNtoBeDel has any row, GetJSON takes the
        /// deletion path: b2b, b2cl and exp come from these rows, and the normal b2cs, nil, at,
        /// txpd, hsn and doc_issue sections are not written at all.
        /// </summary>
        private DataTable tbltoBeDel;
        /// <summary>
        /// Set by GetJSON to Tables[23]. In this class it only feeds the row-count tests that pick
        /// the deletion path; CreatecdnrDel and CreatecdnurDel read the same table again through
        /// data.Tables[23].
        /// </summary>
        private DataTable CDNtoBeDel;
        /// <summary>
        /// Set by GetJSON to Tables[29] and searched by its gstin column. A matching row with a
        /// non-empty rgdt makes a party count as registered: isvalidGSTIN then returns true
        /// whatever the pattern checks said, and the party writers leave that party out of
        /// UnverifiedGSTIN.
        /// </summary>
        private DataTable tblGstnDb;
        /// <summary>
        /// Filled in GetJSON from tbl_gst_InvalidGstin through a separate connection. isvalidGSTIN
        /// reads its invgstin column only for numbers that passed a pattern and had no registration
        /// date; a match there turns the number invalid.
        /// </summary>
        private DataTable tblInvalidGstin;
        /// <summary>
        /// Holds the result of the last lookup in tblInvalidGstin; it is read only inside
        /// isvalidGSTIN, right after being set.
        /// </summary>
        private DataRow[] invgstnrow;
        /// <summary>
        /// Guard for MakeErrInvoiceStr: while it is true, further calls append nothing, so an
        /// invoice that fails five checks is listed once. Writers set it to false before each
        /// record. GetJSON also clears it between sections, so a mark left by one section's last
        /// record cannot swallow the next section's first failure.
        /// </summary>
        private bool InvMarked = false;
        /// <summary>
        /// The year as passed to GetJSON, kept before the January to March adjustment that moves
        /// the local year forward for fp. It drives the aggregate-turnover lookup, the gt fields,
        /// the HSN rules and the summary generators used for amendments.
        /// </summary>
        private int iyear;
        /// <summary>
        /// Numeric form of the period text, so "04" becomes 4. Createhsn_new compares it with 4,
        /// and the summary generators receive it.
        /// </summary>
        private int iperiod;
        /// <summary>
        /// Assigned only by the two-argument constructor, so it is null after the other
        /// constructors. isQtrPrefApplied and getagrtpy substitute an empty string for null, and
        /// that empty code then matches only a ginfo row whose codeno is blank.
        /// </summary>
        private string Codeno;
        /// <summary>
        /// True when the period falls under the quarterly option. GetJSON then copies it to the
        /// inherited isIFF and writes only b2b, b2ba, cdnr and cdnra. The record groups it does not
        /// write are counted into recCount instead.
        /// </summary>
        private bool isQtrPref = false;
        /// <summary>
        /// Previous-year aggregate turnover read by getagrtpy. Createhsn_new compares it with
        /// 50000000 to choose a minimum HSN length of 4 or 6 digits. It stays 0 when no ginfo row
        /// is found, which selects the 4-digit rule.
        /// </summary>
        private decimal agtto = 0;

        private String ErrInvidsb2b = "";
        /// <summary>
        /// Cache of isvalidGSTIN results. The key is the GSTIN after every non-alphanumeric
        /// character is stripped, and the value is "TRUE" or "FALSE". The cache lives as long as
        /// the instance, so a second GetJSON run reuses answers that were computed against the
        /// earlier lookup tables.
        /// </summary>
        public Dictionary<string, string> dicGstin = new Dictionary<string, string>();
        /// <summary>
        /// Character class that matches anything except ASCII letters and digits. Regex.Replace
        /// with it deletes spaces, hyphens, slashes and the like, so " 27-AB" becomes "27AB".
        /// </summary>
        private string regexStrAmt = "[^0-9a-zA-Z]";
        /// <summary>
        /// Parties seen in b2b, b2ba, cdnr or cdnra that have no registration date in tblGstnDb.
        /// CreateB2b replaces it with a new list; the other writers create it only when it is null.
        /// The note writers add a party once per note, so the list can hold repeats.
        /// </summary>
        private List<string> UnverifiedGSTIN;

        /// <summary>
        /// Exposes the same list object, not a copy. It is null until a writer that has parties to
        /// write has run.
        /// </summary>
        public List<string> ListOfGSTIN
        {
            get { return UnverifiedGSTIN; }
        }

        /// <summary>
        /// Codeno stays null with this form, so the ginfo lookups in GetJSON search for an empty
        /// codeno.
        /// </summary>
        public GSTR1(System.Data.DataSet dataSet) : base(dataSet)
        {
        }

        /// <summary>
        /// Same as the one-argument form, but it also records the party code used for the ginfo
        /// queries and the summary generators.
        /// </summary>
        public GSTR1(System.Data.DataSet dataSet, string codeno) : base(dataSet)
        {
            Codeno = codeno;
        }

        /// <summary>
        /// Static, so every instance reads the same HTTP session. Convert.ToInt16 throws when
        /// GatewayId is not numeric or lies outside the short range. Without an HTTP context or a
        /// GatewayId the property returns 16, and isQtrPrefApplied and getagrtpy pass that value on
        /// to dataConnSQL.
        /// </summary>
        public static int dbid
        {
            get
            {
                if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Session["GatewayId"] != null)
                    return Convert.ToInt16(System.Web.HttpContext.Current.Session["GatewayId"]);
                else
                    return 16;
            }
        }

        /// <summary>
        /// Leaves the DataSet to whatever the base class's parameterless constructor sets. Members
        /// that take their own inputs, such as getagrtpy, GetGstr1Data and
        /// ActiveDelGstinBelongToTransTbl, do not read data; GetJSON reads data.Tables[0] first
        /// thing.
        /// </summary>
        public GSTR1()
        {
        }

        //IFF JSON Code

        public bool isQtrPrefApplied(int year, string period, string strCodeno)
        {
            // The result stays false on every early exit. It becomes true only when a first or
            // second month of a quarter finds Q, in any letter case, in the matching column. Third
            // months of a quarter never query the database.
            bool blnret = false;
            string optforqtr = "";
     
            // For year 2020 the period text is parsed with Convert.ToInt16, so non-numeric text
            // throws there. For later years it is only compared as text, so "4" without a leading
            // zero matches no month and the method returns false.
            blnret = false;

            //Not applicable on 2019-20 and below years
            if (year < 2020)
                return blnret;

            //Not applicable on Apr,2020 to Dec 2020 period
            if (year == 2020 && Convert.ToInt16(period) >= 4 && Convert.ToInt16(period) <= 12)
                return blnret;
            //if not set in ginfo then returns .F. becomes monthly 
            if (period == "01" || period == "02" || period == "04" || period == "05" || period == "07" ||
                period == "08" || period == "10" || period == "11")
            {
                // The connection is chosen by the session-dependent dbid and the year passed in,
                // not by the later year that GetJSON uses for fp.
                dataConnSQL objDB = new dataConnSQL(dbid, year);
                String strSQL = "";

                // Single quotes in the code are doubled before being placed in the literal, and
                // null becomes an empty string, so a quote inside the code stays part of the
                // literal. isnull turns missing options into empty strings, and an empty string
                // never equals Q.
                strSQL = "SELECT isnull(Qtr1Opt,'') as Qtr1Opt, isnull(Qtr2Opt,'') as Qtr2Opt, isnull(Qtr3Opt,'') as Qtr3Opt, isnull(Qtr4Opt,'') as Qtr4Opt FROM tbl_gst_ginfo WHERE codeno='" + (strCodeno ?? "").Replace("'", "''") + "'";
                System.Data.DataSet tblg = new System.Data.DataSet();
                // FillDataset's result replaces the empty DataSet created on the line above; only
                // its first table is read.
                tblg = objDB.FillDataset(strSQL, System.Data.CommandType.Text);

                // Only row 0 is read. With no row, optforqtr stays empty and the result is false.
                // If several rows share the code, whichever row the database returns first
                // decides.
                if (tblg.Tables.Count > 0 && tblg.Tables[0].Rows.Count > 0)
                {
                    // Each month pair maps to one column. For period "07" Qtr2Opt is read, and a
                    // stored value of "q" upper-cases to "Q", which gives true.
                    if (period == "04" || period == "05") //Apr, May
                        optforqtr = tblg.Tables[0].Rows[0]["Qtr1Opt"].ToString();
                    if (period == "07" || period == "08") //Jul, Aug
                        optforqtr = tblg.Tables[0].Rows[0]["Qtr2Opt"].ToString();
                    if (period == "10" || period == "11") //Oct, Nov
                        optforqtr = tblg.Tables[0].Rows[0]["Qtr3Opt"].ToString();
                    if (period == "01" || period == "02") //Jan, Feb
                        optforqtr = tblg.Tables[0].Rows[0]["Qtr4Opt"].ToString();
                }
                if (optforqtr.ToUpper() == "Q")
                    blnret = true;
            }
            return blnret;
        }

        /// <summary>
        /// Order of checks: a cached answer wins first. An empty number after cleaning is accepted
        /// without caching, and a wrong length fails without caching. Otherwise the three patterns
        /// are tried, a registration date in tblGstnDb overrides their outcome, and only a
        /// pattern-valid, unregistered number is tested against the invalid list. The final answer
        /// is cached.
        /// </summary>
        public bool isvalidGSTIN(string GSTIN_n)
        {
            // GSTIN_n must not be null, because Trim is called on it. The cleaned form is used for
            // the length test, the patterns, the invalid list and the cache key, so "27
            // ABCDE1234F1Z5" is treated like "27ABCDE1234F1Z5".
            string strgstin = Regex.Replace(GSTIN_n.Trim(), regexStrAmt, "");
            string sVal = "";

            // Because the key is the cleaned text, different spellings of one number share a
            // single cached answer.
            if (dicGstin.ContainsKey(strgstin))
            {
                dicGstin.TryGetValue(strgstin, out sVal);
                if (sVal.ToUpper() == "TRUE")
                    return true;
                else
                    return false;
            }

            Boolean blnret = true;
            // An empty number, for example one made only of punctuation, counts as valid and is
            // not cached, so the later steps never run for it.
            if (strgstin.Length == 0)
                return true;
            // Exactly 15 characters are required. Shorter and longer numbers both return false
            // here without being cached, so the test repeats on every call for them.
            if (strgstin.Length > 15)
                blnret = false;
            if (strgstin.Length < 15)
                blnret = false;
            if (!blnret)
                return blnret;

            // Each pattern spans exactly 15 characters and the length is already 15, so an
            // unanchored Match still has to cover the whole string. The first shape is 2 digits, 5
            // letters, 4 digits, 1 letter, then 3 letters or digits; "27ABCDE1234F1Z5" passes it.
            // The other two shapes are tried only when this one fails.
            String strCap = "[0-9]{2}[A-Z]{5}[0-9]{4}[A-Z]{1}[A-Z0-9]{3}";
            blnret = Regex.Match(strgstin, strCap).Success;
            if (!blnret)
            {
                // Second shape: 4 digits, 3 letters, 5 digits, then 3 letters or digits, again
                // exactly 15 characters.
                strCap = "[0-9]{4}[A-Z]{3}[0-9]{5}[A-Z0-9]{3}";
                blnret = Regex.Match(strgstin, strCap).Success;
            }
            if (!blnret)
            {
                // Third shape: 2 digits, 4 letters, 5 digits, 1 letter, then 3 letters or digits.
                strCap = "[0-9]{2}[A-Z]{4}[0-9]{5}[A-Z]{1}[A-Z0-9]{3}";
                blnret = Regex.Match(strgstin, strCap).Success;
            }

            // for GST checking of its Validity, Registration Date etc 
            DataRow[] dr = tblGstnDb.Select("gstin='" + GSTIN_n + "'");

            // The register lookup just above uses GSTIN_n as received, not the cleaned text, so it
            // finds a row only when tblGstnDb stores exactly that string. A found row with a
            // non-empty rgdt sets true even when all three patterns failed.
            if (dr.Length != 0 && dr[0]["rgdt"].ToString() != "")
            {
                blnret = true;
            }
            else if (blnret)
            {
                // if it is entered manually in Invalid GSTIN master then its invalid.
                invgstnrow = tblInvalidGstin.Select("invgstin='" + strgstin + "'");
                // Reached only when the number matched a pattern and has no registration date; any
                // row in the invalid list then turns the result false.
                if (invgstnrow.Length != 0)
                    blnret = false;
            }

            if (blnret)
                sVal = "TRUE";
            else
                sVal = "FALSE";

            // Add cannot meet a duplicate key, because a cached key returned at the top. Only
            // numbers that reached the pattern stage are ever cached.
            dicGstin.Add(strgstin, sVal);

            return blnret;
        }

        /// <summary>
        /// Reads Aggr_TurnoverPY for the code from the database for that year. Returns 0 when there
        /// is no row, when the column is null, or when the text does not parse as a decimal.
        /// </summary>
        public decimal getagrtpy(int year, string strCodeno)
        {
            decimal dAgrTo;
            dAgrTo = 0;
            dataConnSQL objDB = new dataConnSQL(dbid, year);
            String strSQL = "";

            // isnull maps a database null to 0 before the value reaches TryParse. Quotes in the
            // code are doubled, as in isQtrPrefApplied.
            strSQL = "SELECT isnull(Aggr_TurnoverPY,0) as Aggr_TurnoverPY FROM tbl_gst_ginfo WHERE codeno='" + (strCodeno ?? "").Replace("'", "''") + "'";
            System.Data.DataSet tblg = new System.Data.DataSet();
            tblg = objDB.FillDataset(strSQL, System.Data.CommandType.Text);

            if (tblg.Tables.Count > 0 && tblg.Tables[0].Rows.Count > 0)
            {
                // TryParse leaves dAgrTo at 0 on failure. ToString formats with the current
                // culture, and TryParse reads the text back with the same culture.
                if (tblg.Tables[0].Rows[0]["Aggr_TurnoverPY"] != null)
                    decimal.TryParse(tblg.Tables[0].Rows[0]["Aggr_TurnoverPY"].ToString(), out dAgrTo);
            }
            return dAgrTo;
        }

        /// <summary>
        /// Sequence: derive fp and the period fields, read the party GSTIN and turnover, reset or
        /// keep the exclusion lists, bind the lookup tables, then write the object. Sections are
        /// appended in a fixed order, and each writer checks its own tables, so an empty table
        /// produces no property. Validation problems never stop generation: the JSON string is
        /// returned alongside whatever InsertErrorEntry collected, including the rows of
        /// Tables[27].
        /// </summary>
        public string GetJSON(int year, string period)
        {
            // fp is the two-character period followed by the year: "07" with 2023 gives "072023".
            // The next step replaces the year for January to March.
            string fp = period + year.ToString();
            // Saved before the increment below, so iyear always holds the year the caller passed.
            iyear = year;
           
            // Uses the original year and the period text; Codeno may be null here.
            isQtrPref = isQtrPrefApplied(year, period, Codeno);

            if (period == "01" || period == "02" || period == "03")
            {
                // January to March go into fp with the following calendar year: period "02" with
                // year 2023 gives "022024", while iyear stays 2023. The incremented local year is
                // also what the supeco test further down compares.
                year = year + 1;
                fp = period + year.ToString();
            }

            // Convert.ToInt16 throws on non-numeric period text, so the period must be numeric by
            // this point.
            iperiod = Convert.ToInt16(period);

            // Row 0 of Tables[0] must exist; every access to it in this method assumes so.
            gstin = this.data.Tables[0].Rows[0]["GSTIN"].ToString();
        
            // Uses iyear and Codeno, so a null Codeno yields the turnover of a blank code or 0.
            agtto = getagrtpy(iyear, Codeno);
          
            // The first two characters of the party's own GSTIN form the supplier state code.
            // Every INTRA or INTER choice, and every choice between IGST and CGST plus SGST,
            // compares a place of supply with this value; for "27ABCDE1234F1Z5" it is "27". A
            // GSTIN of two or fewer characters leaves it empty.
            if (gstin.Length > 2)
                this.SupStateCode = gstin.Substring(0, 2);
            else
                this.SupStateCode = "";

            // Nine slots, indexed by MakeErrInvoiceStr: 0 for invoices, 1 for b2cs states, 2 for
            // notes, 3 and 4 for advance places of supply, 5 for HSN, 6 for documents, and 7 and 8
            // for the two supeco arrays. With bContinueOnError the lists are not reset here, so
            // what an earlier run listed is read back as NOT IN filters.
            if (!this.bContinueOnError)
                this.ExclueInvoiceList = new string[9];
            this.isLargeNoOfInvoices = false;
            // isIFF mirrors the quarterly choice for the base class.
            this.isIFF = this.isQtrPref;

            // Table positions are fixed. GetJSON itself reads up to Tables[30], so the DataSet
            // needs at least 31 tables, and 33 when supeco is written.
            tbltoBeDel = this.data.Tables[22];
            CDNtoBeDel = this.data.Tables[23];
            tblGstnDb = this.data.Tables[29];

            // Row 0, column 0 of Tables[30] is converted to bool; an empty table keeps the false
            // set just above.
            if (this.data.Tables[30].Rows.Count > 0)
            {
                this.isLargeNoOfInvoices = Convert.ToBoolean(this.data.Tables[30].Rows[0][0]);
            }

            // This is a different connection from the GSTIN register: it uses software id
            // SOFTWARE_ID_PRO_QSYS with year 0. The whole invalid list is read again on each
            // GetJSON call.
            dataConnSQL objDBsql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            tblInvalidGstin = objDBsql.FillDataset("select * from tbl_gst_InvalidGstin", System.Data.CommandType.Text).Tables[0];
            // Must run before the first InsertErrorEntry below.
            CreateErrorTable();
            StringBuilder sb = new StringBuilder();

            // The writer wraps a StringWriter over sb. Disposing the writer at the end of the
            // block flushes everything into sb before sb is read.
            using (JsonWriter writer = new JsonTextWriter(new StringWriter(sb)))
            {
                writer.Formatting = Newtonsoft.Json.Formatting.None;
                writer.WriteStartObject();
                // A blank GSTIN is reported but still written, so the document stays well formed
                // and the error travels with it.
                if (data.Tables[0].Rows[0]["GSTIN"].ToString().Trim() == "")
                {
                    InsertErrorEntry("GSTIN of party Not filled", "pinfo", "GSTIN", data.Tables[0].Rows[0]["GSTIN"].ToString(), "S", "", "N");
                }
                InsertPropertyTag(writer, "gstin", data.Tables[0].Rows[0]["GSTIN"].ToString().Trim());
                InsertPropertyTag(writer, "fp", fp);
                // gt and cur_gt are written only when iyear is below 2018.
                if (iyear < 2018)  //only for 2017,2016
                {
                    InsertPropertyTag(writer, "gt", data.Tables[0].Rows[0]["Aggr_TurnoverPY"], "N");
                    InsertPropertyTag(writer, "cur_gt", data.Tables[0].Rows[0]["Aggr_TurnoverAprToJune"], "N");
                }
                // Deletion rows in either table send b2b through CreateB2bDel instead of
                // CreateB2b. Rows.Count ignores the view filters the writers set, so the same test
                // repeated before later sections always gives the same answer.
                if (tbltoBeDel.Rows.Count > 0 || CDNtoBeDel.Rows.Count > 0)
                    CreateB2bDel(writer);
                else
                    CreateB2b(writer);
                // Cleared between sections so a mark left by one writer cannot block the first
                // failing record of the next.
                InvMarked = false;

                // Amended B2B invoices are written on every path: quarterly or monthly, deletion
                // or not.
                CreateB2ba(writer);

                // The monthly path writes the consumer and amendment sections. The quarterly
                // branch below writes none of them and only adds their record counts to recCount.
                if (!isQtrPref)
                {
                    if (tbltoBeDel.Rows.Count > 0 || CDNtoBeDel.Rows.Count > 0)
                        CreateB2cldel(writer);
                    else
                        CreateB2cl(writer);

                    InvMarked = false;
                    CreateB2cla(writer);

                    // b2cs has no deletion counterpart, so it is skipped while any deletion rows
                    // exist; b2csa is still written.
                    if (tbltoBeDel.Rows.Count == 0 && CDNtoBeDel.Rows.Count == 0)
                        CreateB2cs(writer);
                    InvMarked = false;
                    CreateB2csa(writer);
                   
                }
                else
                {
                    //File IFF JSON     
                    DataTable dt = this.data.Tables[1];
                    // DefaultView is the table's one shared view, so the RowFilter set here
                    // remains on Tables[1] after this block. The counts added to recCount are the
                    // b2cl invoices left after the invoice exclusions, the Tables[21] rows left
                    // after the state exclusions, and the amended B2C summary rows.
                    DataView dc = dt.DefaultView;
                    string sTemplate = this.data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
                    dc.RowFilter = "isnull(nature,'')='b2cl'";
                    if (this.bContinueOnError)
                    {
                        if (this.ExclueInvoiceList[0] != null && this.ExclueInvoiceList[0].Trim() != "")
                            dc.RowFilter = dc.RowFilter + " AND invid NOT IN(" + this.ExclueInvoiceList[0].Substring(1) + ")";
                    }

                    recCount = recCount + dc.Count;

                    // recCount is inherited and this method only adds to it, so a second call on
                    // the same instance adds on top of the first.
                    dt = this.data.Tables[21];
                    dc = dt.DefaultView;
                    if (this.bContinueOnError)
                    {
                        if (this.ExclueInvoiceList[1] != null && this.ExclueInvoiceList[1].Trim() != "")
                            dc.RowFilter = dc.RowFilter + " state_code NOT IN(" + this.ExclueInvoiceList[1].Substring(1) + ")";
                    }

                    recCount = recCount + dc.Count;

                    // Generate may return null, which adds nothing.
                    dt = new B2CSASummary(this.Codeno, this.iyear, this.iperiod, 0).Generate();
                    if (dt != null)
                    {
                        dc = dt.DefaultView;
                        recCount = recCount + dc.Count;
                    }
                }

                // Registered notes use CreatecdnrDel while deletion rows exist, and Createcdnr
                // otherwise.
                if (tbltoBeDel.Rows.Count == 0 && CDNtoBeDel.Rows.Count == 0)
                    Createcdnr(writer);
                else
                    CreatecdnrDel(writer);
                InvMarked = false;

                // Amended registered notes are written on every path.
                CreatecdnrA(writer);
                if (!isQtrPref)
                {
                    if (tbltoBeDel.Rows.Count == 0 && CDNtoBeDel.Rows.Count == 0)
                        Createcdnur(writer);
                    else
                        CreatecdnurDel(writer);
                    InvMarked = false;
                    CreatecdnurA(writer);

                }
                else
                {
                    // In quarterly mode, unregistered amended notes are counted rather than
                    // written: these are the rows of Tables[17] whose cgstin is empty or null.
                    System.Data.DataTable dd = this.data.Tables[17];
                    DataView dv = dd.DefaultView;
                    dv.RowFilter = "isnull(cgstin,'')=''";
                    recCount = recCount + dv.Count;
                }
                InvMarked = false;

                if (!isQtrPref)
                {
                    // nil has no deletion counterpart and is written only when there are no
                    // deletion rows. at, txpd, hsn and doc_issue further down follow the same
                    // rule.
                    if (tbltoBeDel.Rows.Count == 0 && CDNtoBeDel.Rows.Count == 0)
                        CreateNil(writer);
                    InvMarked = false;

                    // Exports follow the b2b pattern: the deletion form while deletion rows exist,
                    // the live form otherwise.
                    if (tbltoBeDel.Rows.Count > 0 || CDNtoBeDel.Rows.Count > 0)
                        Createexpdel(writer);
                    else
                        Createexp(writer);
                    InvMarked = false;

                    // Amended exports, amended advances (ata) and amended adjustments (txpda) are
                    // written in every monthly run.
                    Createexpa(writer);

                    if (tbltoBeDel.Rows.Count == 0 && CDNtoBeDel.Rows.Count == 0)
                        Createat(writer);
                    InvMarked = false;

                    // The same writer serves both amendment sections. The second argument picks
                    // the summary type and the property name: ata for AT, txpda for ATPD.
                    Createata(writer, "AT");

                    if (tbltoBeDel.Rows.Count == 0 && CDNtoBeDel.Rows.Count == 0)
                        CreateAtpd(writer);
                    InvMarked = false;

                    Createata(writer, "ATPD");

                    if (tbltoBeDel.Rows.Count == 0 && CDNtoBeDel.Rows.Count == 0)
                        Createhsn_new(writer);
                    InvMarked = false;

                    if (tbltoBeDel.Rows.Count == 0 && CDNtoBeDel.Rows.Count == 0)
                        CreateDocIssued(writer);


                    // The test uses the local year, which was moved forward for January to March.
                    // With iyear 2023, period "01" gives year 2024 and writes supeco, while period
                    // "12" leaves 2023 and does not.
                    bool blndatechkforsupeco = false;
                    if (year > 2023)
                    {
                        blndatechkforsupeco = true;
                    }

                    if (blndatechkforsupeco)
                    {
                        Createsupeco(writer);
                    }

                }
                else
                {
                    //JSON file IFF code begins

                    DataTable dp = this.data.Tables[11];
                    // Quarterly counts from Tables[11], the table CreateB2ba and Createexpa read:
                    // b2cl and exp rows are counted separately. Each new dk.RowFilter replaces the
                    // previous one on the same shared view.
                    DataView dk = dp.DefaultView;
                    dk.RowFilter = "isnull(nature,'')='b2cl'";
                    recCount = recCount + dk.Count;

                    dp = this.data.Tables[11];
                    dk = dp.DefaultView;
                    dk.RowFilter = "isnull(nature,'')='exp'";
                    recCount = recCount + dk.Count;

                    // The AT amendments summary; a null result adds nothing.
                    dp = new AT_ASummary(this.Codeno, this.iyear, this.iperiod, 0, "out", "AT").Generate();
                    if (dp != null)
                    {
                        dk = dp.DefaultView;
                        recCount = recCount + dk.Count;
                    }

                    // HSN rows and document rows are counted in full, with no exclusion or zero
                    // filter.
                    dp = this.data.Tables[19];
                    dk = dp.DefaultView;
                    recCount = recCount + dk.Count;

                    dp = this.data.Tables[20];
                    dk = dp.DefaultView;
                    recCount = recCount + dk.Count;

                }

                InvMarked = false;

                // Closes the root object opened at the start; every section writer leaves the
                // writer back at root level.
                writer.WriteEndObject();
            }

            // Errors stored in Tables[27] are appended after the JSON is complete, so they reach
            // InsertErrorEntry even when no section was written.
            InsertFromError();

            // The string holds the compact JSON however many errors were recorded.
            return sb.ToString();
        }


        /**************************************************************
        ||Fetch GSTRIR1 Data from stored procedure
        ||--------------------------------------*/
        public System.Data.DataSet GetGstr1Data(string codeno, int AssYear, string period, string foropen)
        {
            // Runs usp_gst_GetGstR1Data with codeno, period and the foropen flag against the GST
            // database for AssYear. The filled DataSet is returned without any check of its
            // tables.
            System.Data.DataSet dsm = new System.Data.DataSet();
            dataConnSQL objDB = new dataConnSQL(sSoftwares.SOFT_GST, AssYear);
            dsm = objDB.FillDataset("usp_gst_GetGstR1Data", "@codeno~@period~@forbulkgenerate", new object[] { codeno, period, foropen });
            return dsm;
        }

        public System.Data.DataSet GetGstr1Data(string codeno, int AssYear, string period)
        {
            // Defaults the last parameter to "0".
            return GetGstr1Data(codeno, AssYear, period, "0");
        }

        private void InsertFromError()
        {
            // Each Tables[27] row supplies all twelve InsertErrorEntry arguments from named
            // columns; a missing column throws.
            for (int i = 0; i < this.data.Tables[27].Rows.Count; i++)
            {
                 InsertErrorEntry(this.data.Tables[27].Rows[i]["ErrorDesc"].ToString(), this.data.Tables[27].Rows[i]["TblName"].ToString(), this.data.Tables[27].Rows[i]["PColName"].ToString(), this.data.Tables[27].Rows[i]["ValueEntered"].ToString(), this.data.Tables[27].Rows[i]["DataType"].ToString(), this.data.Tables[27].Rows[i]["PgPath"].ToString(), this.data.Tables[27].Rows[i]["IsEditable"].ToString(), this.data.Tables[27].Rows[i]["invId"].ToString(), this.data.Tables[27].Rows[i]["inum"].ToString(), this.data.Tables[27].Rows[i]["idt"].ToString(), this.data.Tables[27].Rows[i]["gstin"].ToString(), this.data.Tables[27].Rows[i]["cname"].ToString());
            }
        }

        /// <summary>
        /// Writes supeco with two arrays: paytx from Tables[31] and clttx from Tables[32]. Both
        /// tables are first filtered to rows whose summed amounts are positive, and each remaining
        /// row becomes one object with flag N. Rows with an invalid ETIN or unequal CGST and SGST
        /// are still written; they are reported and their rowid goes to exclusion slot 7 or 8.
        /// </summary>
        private void Createsupeco(JsonWriter writer)
        {
            System.Data.DataView dv = new System.Data.DataView();
            DataTable obtable = new System.Data.DataTable();
            DataTable tbTCS = new System.Data.DataTable();

            DataView dv1 = this.data.Tables[31].DefaultView;
            // The five amounts are added with nulls as 0, and only a total above 0 passes: a row
            // with txval 100 and iamt -100 sums to 0 and is dropped. ToTable copies the filtered
            // rows, so later filters on the shared view do not affect tbTDS.
            dv1.RowFilter = "isnull(txval,0)+isnull(iamt,0)+isnull(camt,0)+isnull(samt,0)+isnull(csamt,0)>0";
            DataTable tbTDS = dv1.ToTable();
            dv = new System.Data.DataView();
            DataView dv2 = this.data.Tables[32].DefaultView;
            dv2.RowFilter = "isnull(txval,0)+isnull(iamt,0)+isnull(camt,0)+isnull(samt,0)+isnull(csamt,0)>0";
            // Same filter on Tables[32]; tbTCS gets its own copy.
            tbTCS = dv2.ToTable();

            decimal cgst, sgst;
            cgst = 0;
            sgst = 0;

            writer.WritePropertyName("supeco");
            writer.WriteStartObject();

            writer.WritePropertyName("paytx");
            writer.WriteStartArray();
            foreach (DataRow dr in tbTDS.Rows)
            {
                writer.WriteStartObject();
                InsertPropertyTag(writer, "etin", dr["etin"].ToString());
                // The ETIN is written before it is checked, so an invalid one still appears in the
                // JSON.
                if ((Regex.IsMatch(dr["etin"].ToString().Trim(), ETIN_REGEX_PATTERN) == false))
                {
                    InsertErrorEntry("ETIN is Not valid , in liable to pay tax u/s 9(5)", "SUPECO-9(5)", "etin", dr["etin"].ToString().Trim(), "S", "", "N", dr["rowid"].ToString());
                    MakeErrInvoiceStr(dr["rowid"].ToString(), "paytx");
                }

                // TryParse leaves the value at 0 on failure, so a non-numeric amount compares as
                // 0. camt 9 with samt 9 passes; 9 with 9.01 is reported.
                decimal.TryParse(dr["camt"].ToString(), out cgst);
                decimal.TryParse(dr["samt"].ToString(), out sgst);

                if (cgst != sgst)
                {
                    InsertErrorEntry("CGST is not equal to SGST", "SUPECO-9(5)", "CGST", dr["etin"].ToString().Trim(), "S", "", "N", dr["rowid"].ToString());
                    MakeErrInvoiceStr(dr["rowid"].ToString(), "paytx");
                }
            
                // InsertPropertyTag with "N" writes each amount through ConvertToNum, not as raw
                // text.
                InsertPropertyTag(writer, "suppval", dr["txval"].ToString(), "N");
                InsertPropertyTag(writer, "igst", dr["iamt"].ToString(), "N");
                InsertPropertyTag(writer, "cgst", dr["camt"].ToString(), "N");
                InsertPropertyTag(writer, "sgst", dr["samt"].ToString(), "N");
                InsertPropertyTag(writer, "cess", dr["csamt"].ToString(), "N");
                InsertPropertyTag(writer, "flag", "N");
                writer.WriteEndObject();
            }
            // WriteEnd closes the innermost open container, here the paytx array.
            writer.WriteEnd();

            writer.WritePropertyName("clttx");
            writer.WriteStartArray();
            // Same checks and output as paytx; failures go to slot 8 through the clttx type.
            foreach (DataRow dr in tbTCS.Rows)
            {
                writer.WriteStartObject();

                InsertPropertyTag(writer, "etin", dr["etin"].ToString());
                if ((Regex.IsMatch(dr["etin"].ToString().Trim(), ETIN_REGEX_PATTERN) == false))
                {
                    InsertErrorEntry("ETIN is Not valid , Liable to collect tax u/s 52 (TCS)", "SUPECO-52", "etin", dr["etin"].ToString().Trim(), "S", "", "N", dr["rowid"].ToString());
                    MakeErrInvoiceStr(dr["rowid"].ToString(), "clttx");
                }

                decimal.TryParse(dr["camt"].ToString(), out cgst);
                decimal.TryParse(dr["samt"].ToString(), out sgst);

                if (cgst != sgst)
                {
                    InsertErrorEntry("CGST is not equal to SGST", "SUPECO-52", "CGST", dr["etin"].ToString().Trim(), "S", "", "N", dr["rowid"].ToString());
                    MakeErrInvoiceStr(dr["rowid"].ToString(), "clttx");
                }

                InsertPropertyTag(writer, "suppval", dr["txval"].ToString(), "N");
                InsertPropertyTag(writer, "igst", dr["iamt"].ToString(), "N");
                InsertPropertyTag(writer, "cgst", dr["camt"].ToString(), "N");
                InsertPropertyTag(writer, "sgst", dr["samt"].ToString(), "N");
                InsertPropertyTag(writer, "cess", dr["csamt"].ToString(), "N");
                InsertPropertyTag(writer, "flag", "N");
                writer.WriteEndObject();
            }
            writer.WriteEnd();

            // Closes the supeco object, returning the writer to root level.
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes b2b grouped by party: one object per distinct non-empty ctin, each with an inv
        /// array of that party's invoices and their items. Every invoice is written even when it
        /// fails checks; failures are reported and added to exclusion slot 0, which a
        /// continue-on-error run then filters out. Parties without a registration date are
        /// collected into UnverifiedGSTIN.
        /// </summary>
        private void CreateB2b(JsonWriter writer)
        {
            // Tables[1] holds invoices of every nature. The shared view is filtered to b2b first
            // and then per party, and it keeps the last filter after the method returns.
            DataView dv = this.data.Tables[1].DefaultView;
            // Cleared here, then set by this and the other party writers whenever a party has no
            // registration date.
            this.UnverifiedGstnExist = false;
            DateTime dRgDt;
            DataRow[] dr;

            Boolean blnflag = false;
            string pos = "";
            dv.RowFilter = "ISNULL(nature,'') = 'b2b'";
            if (this.bContinueOnError)
            {
                // The list starts with a comma, so Substring(1) drops it: ",12,15" becomes "12,15"
                // inside NOT IN. The ids are placed without quotes.
                if (this.ExclueInvoiceList[0] != null && this.ExclueInvoiceList[0].Trim() != "")
                    dv.RowFilter = dv.RowFilter + " AND invid NOT IN(" + this.ExclueInvoiceList[0].Substring(1) + ")";
            }
            // Counted after the exclusions but before grouping by party.
            payloadCount = payloadCount + dv.Count;

            // Distinct ctin values of the filtered rows. An empty result leaves b2b out of the
            // document altogether.
            DataTable dt1 = dv.ToTable(true, "ctin");
            if (dt1.Rows.Count > 0)
            {
                writer.WritePropertyName("b2b");
                writer.WriteStartArray();
                string validGstinStr = string.Empty;
                // Always a fresh list here, so parties collected in an earlier run are dropped;
                // the later writers only add to it.
                this.UnverifiedGSTIN = new List<string>();
                foreach (DataRow dr1 in dt1.Rows)
                {
                    if (!string.IsNullOrEmpty(dr1["ctin"].ToString()))
                    {
                        writer.WriteStartObject();
                        InsertPropertyTag(writer, "ctin", dr1["ctin"]);

                        // One lookup per party, so each unregistered party is added once here,
                        // unlike the note writers, which add it once per note.
                        dr = tblGstnDb.Select("gstin='" + dr1["ctin"] + "'");

                        if (dr.Length != 0 && dr[0]["rgdt"].ToString() != "")
                        {
                            dRgDt = Convert.ToDateTime(dr[0]["rgdt"]);
                        }
                        else
                        {
                            validGstinStr = validGstinStr + "'" + dr1["ctin"] + "',";
                            this.UnverifiedGSTIN.Add(dr1["ctin"]+"");
                            dRgDt = new DateTime();
                            this.UnverifiedGstnExist = true;
                        }


                        // Replaces the section filter with one for this party. The exclusion is
                        // appended again because the earlier filter text is gone.
                        dv.RowFilter = String.Format("isnull(nature,'')='b2b' and ctin = '{0}'", dr1["ctin"]);
                        if (this.bContinueOnError)
                        {
                            if (this.ExclueInvoiceList[0] != null && this.ExclueInvoiceList[0].Trim() != "")
                                dv.RowFilter = dv.RowFilter + " AND invid NOT IN(" + this.ExclueInvoiceList[0].Substring(1) + ")";
                        }

                        writer.WritePropertyName("inv");
                        writer.WriteStartArray();
                        for (int i = 0; i < dv.Count; i++)
                        {
                            DataRowView dr2 = dv[i];
                            // Reset per invoice so MakeErrInvoiceStr lists this invoice once,
                            // however many of the checks below fail.
                            InvMarked = false;
                            // Fails only when the number matches neither the GSTIN pattern nor the
                            // UIN pattern.
                            if ((Regex.IsMatch(dr1["ctin"].ToString().Trim(), GSTIN_REGEX_PATTERN) == false) && (Regex.IsMatch(dr1["ctin"].ToString().Trim(), UIN_REGEX_PATTERN) == false))
                            {
                                InsertErrorEntry("GSTIN/UIN in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2b", "ctin", dr1["ctin"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2b");
                            }

                            // A second, independent test through isvalidGSTIN. Both tests can
                            // report the same message for one invoice.
                            if (isvalidGSTIN(dr1["ctin"].ToString()) == false)
                            {
                                InsertErrorEntry("GSTIN/UIN in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2b", "ctin", dr1["ctin"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2b");
                            }

                            // A match with the TAN-based pattern is reported as an error, even
                            // when the earlier tests passed.
                            if (System.Text.RegularExpressions.Regex.IsMatch(dr1["ctin"].ToString().Trim(), GSTIN_TANBASE_REGEX_PATTERN) == true)
                            {
                                InsertErrorEntry("In given invoice party GSTIN format is found TAN based. , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2b", "", dr1["ctin"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2b");
                            }

                            // An empty pos falls back to state_cd. Then 99 is written as 97 and 25
                            // as 26: with pos empty and state_cd "99", the invoice gets pos "97".
                            pos = dr2["pos"].ToString().Trim();
                            if (dr2["pos"] == null || dr2["pos"].ToString().Trim() == "")
                            {
                                pos = dr2["state_cd"].ToString().Trim();
                            }

                            if (pos == "99")
                            {
                                pos = "97";
                            }
                            else if (pos == "25")
                            { pos = "26"; }

                            // Checked after the remap, so only values that are not exactly two
                            // characters long are reported, for example "7".
                            if (pos.Trim().Length != 2)
                            {
                                InsertErrorEntry("State/POS in invoice Not valid/Filled , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2b", "pos", pos, "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2b");
                            }

                            // Invoice numbers must match INUM_REGEX_PATTERN and be at most 16
                            // characters after trimming; a 17-character number is reported by the
                            // second test.
                            if (Regex.IsMatch(dr2["inum"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                            {
                                InsertErrorEntry("Invoice Number in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2b", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2b");
                            }

                            if (dr2["inum"].ToString().Trim().Length > 16)
                            {
                                InsertErrorEntry("Invoice Number in invoice should be less than 16 digit , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2b", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2b");
                            }

                            // A null or empty date is reported; the date is still passed to
                            // ValDate when written.
                            if (String.IsNullOrEmpty(dr2["idt"].ToString()))
                            {
                                InsertErrorEntry("Invoice Date in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2b", "idt", dr2["idt"].ToString(), "D", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2b");
                            }

                            writer.WriteStartObject();

                            // Records with UploadedBy "R" carry an Action. Accept and Reject also
                            // send chksum, and the five actions map to flags A, M, D, R and P; any
                            // other action writes no flag. All other records get flag D only for
                            // Action Delete or inv_status D, and no flag otherwise.
                            if (dr2["UploadedBy"].ToString() == "R")
                            {
                                if (dr2["Action"].ToString().Trim() == "Accept" || dr2["Action"].ToString().Trim() == "Reject")
                                    InsertPropertyTag(writer, "chksum", dr2["chksum"]);

                                if (dr2["Action"].ToString().Trim() == "Accept")
                                    InsertPropertyTag(writer, "flag", "A");
                                else if (dr2["Action"].ToString().Trim() == "Modify")
                                    InsertPropertyTag(writer, "flag", "M");
                                else if (dr2["Action"].ToString().Trim() == "Delete")
                                    InsertPropertyTag(writer, "flag", "D");
                                else if (dr2["Action"].ToString().Trim() == "Reject")
                                    InsertPropertyTag(writer, "flag", "R");
                                else if (dr2["Action"].ToString().Trim() == "Pending")
                                    InsertPropertyTag(writer, "flag", "P");


                            }
                            else
                            {
                                if (dr2["Action"].ToString().Trim() == "Delete")
                                {
                                    InsertPropertyTag(writer, "flag", "D");
                                }
                                else if (dr2["inv_status"].ToString().Trim() == "D")
                                {
                                    InsertPropertyTag(writer, "flag", "D");
                                }
                            }
                            InsertPropertyTag(writer, "inum", dr2["inum"]);
                            InsertPropertyTag(writer, "idt", dr2["idt"], "D");

                            // Reported before the value is written; the negative value is still
                            // written.
                            if (ConvertToNum(dr2["val"]) < 0)
                            {
                                InsertErrorEntry("Invoice Value cannot be negative in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2b", "val", dr2["val"].ToString(), "N", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2b");
                            }

                            InsertPropertyTag(writer, "val", dr2["val"], "N");
                            InsertPropertyTag(writer, "pos", pos);
                            // Only "Y", in any case, gives Y; blank or any other text gives N.
                            if (dr2["rchrg"].ToString().Trim() != "" && dr2["rchrg"].ToString().Trim().ToUpper() == "Y")
                                InsertPropertyTag(writer, "rchrg", "Y");
                            else
                                InsertPropertyTag(writer, "rchrg", "N");

                            // Items come from the DataSet relation named RelInvId. An invoice with
                            // no items is reported unless it is being deleted, through inv_status
                            // D or Action Delete.
                            DataRow[] dritems = dr2.Row.GetChildRows("RelInvId");
                            if (dritems.Length == 0 && dr2["inv_status"].ToString().Trim() != "D" && dr2["Action"].ToString().Trim() != "Delete")
                            {
                                InsertErrorEntry("Invoice does not contains any line item, Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2b", "val", dr2["val"].ToString(), "N", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2b");
                            }

                            // inv_typ follows ctype: SEZ gives SEWP when ex_tp is "01" and SEWOP
                            // otherwise, EOU gives DE, and anything else, including a blank ctype,
                            // gives R. blnflag marks SEZ and EOU and is passed on as isSez, which
                            // relaxes the IGST-on-intrastate item check.
                            blnflag = false;
                            if (dr2["ctype"] != null && dr2["ctype"] + "" != "")
                            {
                                if (Convert.ToString(dr2["ctype"]) == "SEZ")
                                {
                                    if (dr2["ex_tp"].ToString() == "01")
                                        InsertPropertyTag(writer, "inv_typ", "SEWP");
                                    else
                                        InsertPropertyTag(writer, "inv_typ", "SEWOP");
                                    blnflag = true;
                                }
                                else if (Convert.ToString(dr2["ctype"]) == "EOU")
                                {
                                    InsertPropertyTag(writer, "inv_typ", "DE");
                                    blnflag = true;
                                }
                                else
                                {
                                    InsertPropertyTag(writer, "inv_typ", "R");
                                }
                            }
                            else
                            {
                                InsertPropertyTag(writer, "inv_typ", "R");
                            }

                            // The remapped pos is passed, so item tax placement compares the
                            // written pos with SupStateCode.
                            LineItemDetail(writer, dritems, "b2b", pos, dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["invid"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString(), blnflag);

                            writer.WriteEndObject();

                        }
                        // Closes inv; the next call closes the party object, and the call after
                        // the loop closes the b2b array.
                        writer.WriteEnd();
                        writer.WriteEndObject();
                    }
                }
                writer.WriteEnd();
            }
        }

        /// <summary>
        /// Deletion form of b2b, read from tbltoBeDel and grouped by oldctin. Each invoice is
        /// written with flag D and only its old number, date and place of supply. No validation
        /// runs and nothing is added to the exclusion lists.
        /// </summary>
        private void CreateB2bDel(JsonWriter writer)
        {
            DataView dv = tbltoBeDel.DefaultView;

            string pos = "";

            dv.RowFilter = "isnull(oldnature,'')='b2b'";
            DataTable dt1 = dv.ToTable(true, "oldctin");
            if (dt1.Rows.Count > 0)
            {
                // Counted only when at least one party exists; the count is the number of b2b rows
                // in the filtered view.
                payloadCount = payloadCount + dv.Count;

                writer.WritePropertyName("b2b");
                writer.WriteStartArray();
                foreach (DataRow dr1 in dt1.Rows)
                {
                    if (!string.IsNullOrEmpty(dr1["oldctin"].ToString()))
                    {
                        writer.WriteStartObject();
                        InsertPropertyTag(writer, "ctin", dr1["oldctin"]);

                        // This filter omits isnull, so only parties with a real oldctin are
                        // matched, which fits the empty-value skip above.
                        dv.RowFilter = String.Format("isnull(oldnature,'')='b2b' and oldctin = '{0}'", dr1["oldctin"]);

                        writer.WritePropertyName("inv");
                        writer.WriteStartArray();
                        for (int i = 0; i < dv.Count; i++)
                        {
                            DataRowView dr2 = dv[i];

                            // Same pos fallback and remap as the live writer, applied to the old
                            // columns.
                            pos = dr2["oldpos"].ToString().Trim();
                            if (dr2["oldpos"] == null || dr2["oldpos"].ToString().Trim() == "")
                            {
                                pos = dr2["oldstate_cd"].ToString().Trim();
                            }

                            if (pos == "99")
                            {
                                pos = "97";
                            }
                            else if (pos == "25")
                            { pos = "26"; }

                            writer.WriteStartObject();
                            InsertPropertyTag(writer, "flag", "D");
                            InsertPropertyTag(writer, "inum", dr2["oldinum"]);
                            InsertPropertyTag(writer, "idt", dr2["oldidt"], "D");
                            InsertPropertyTag(writer, "pos", pos);

                            writer.WriteEndObject();
                        }
                        writer.WriteEnd();
                        writer.WriteEndObject();
                    }
                }
                writer.WriteEnd();
            }
        }
        /// <summary>
        /// Writes b2cl grouped by pos1: one object per distinct place of supply, holding its
        /// invoices and their items. The checks match CreateB2b except that there are no party
        /// GSTIN checks; failures are reported and added to exclusion slot 0.
        /// </summary>
        private void CreateB2cl(JsonWriter writer)
        {
            DataView dv = this.data.Tables[1].DefaultView;
            string sTemplate = this.data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            String pos = "";

            dv.RowFilter = "isnull(nature,'')='b2cl'";
            if (this.bContinueOnError)
            {
                if (this.ExclueInvoiceList[0] != null && this.ExclueInvoiceList[0].Trim() != "")
                    dv.RowFilter = dv.RowFilter + " AND invid NOT IN(" + this.ExclueInvoiceList[0].Substring(1) + ")";
            }
            payloadCount = payloadCount + dv.Count;
            // Distinct pos1 values after the exclusions; no distinct value means no b2cl property.
            DataTable dt1 = dv.ToTable(true, "pos1");
            if (dt1.Rows.Count > 0)
            {
                writer.WritePropertyName("b2cl");
                writer.WriteStartArray();
                foreach (DataRow dr1 in dt1.Rows)
                {
                    writer.WriteStartObject();
                    // Only 99 is remapped here, to 97. The raw pos1 is kept in pos for the length
                    // test and for LineItemDetail.
                    if (dr1["pos1"].ToString().Trim() == "99")
                    {
                        InsertPropertyTag(writer, "pos", "97");
                    }
                    else
                    {
                        InsertPropertyTag(writer, "pos", dr1["pos1"]);
                    }
                    pos = dr1["pos1"].ToString().Trim();
                    // A null pos1 comes back from the distinct table as DBNull, which formats as
                    // an empty string, and isnull matches it against the same null rows.
                    dv.RowFilter = String.Format("isnull(nature,'')='b2cl' and isnull(pos1,'') = '{0}'", dr1["pos1"]);
                    if (this.bContinueOnError)
                    {
                        if (this.ExclueInvoiceList[0] != null && this.ExclueInvoiceList[0].Trim() != "")
                            dv.RowFilter = dv.RowFilter + " AND invid NOT IN(" + this.ExclueInvoiceList[0].Substring(1) + ")";
                    }

                    writer.WritePropertyName("inv");
                    writer.WriteStartArray();

                    for (int i = 0; i < dv.Count; i++)
                    {
                        DataRowView dr2 = dv[i];

                        writer.WriteStartObject();
                        InvMarked = false;

                        // pos comes from the group, so a bad pos1 reports every invoice in that
                        // group.
                        if (pos.Trim().Length != 2)
                        {
                            InsertErrorEntry("State/POS in invoice Not valid/Filled , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2cl", "pos", pos, "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2cl");
                        }                      
                        if (Regex.IsMatch(dr2["inum"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                        {
                            InsertErrorEntry("Invoice Number in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2cl", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2cl");
                        }

                        if (dr2["inum"].ToString().Trim().Length > 16)
                        {
                            InsertErrorEntry("Invoice Number in invoice should be less than 16 digit , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2cl", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2cl");
                        }
                      
                        if (String.IsNullOrEmpty(dr2["idt"].ToString()))
                        {
                            InsertErrorEntry("Invoice Date in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2cl", "idt", dr2["idt"].ToString(), "D", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2cl");
                        }

                        // Flag D for Action Delete or inv_status D; otherwise no flag.
                        if (dr2["Action"].ToString().Trim() == "Delete")
                        {
                            InsertPropertyTag(writer, "flag", "D");
                        }
                        else if (dr2["inv_status"].ToString().Trim() == "D")
                        {
                            InsertPropertyTag(writer, "flag", "D");
                        }

                        InsertPropertyTag(writer, "inum", dr2["inum"]);
                        InsertPropertyTag(writer, "idt", dr2["idt"], "D");
                        InsertPropertyTag(writer, "val", dr2["val"], "N");

                        // Reported after val is written; the value goes out unchanged.
                        if (ConvertToNum(dr2["val"]) < 0)
                        {
                            InsertErrorEntry("Invoice Value cannot be negative , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2cl", "val", dr2["val"].ToString(), "N", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2cl");
                        }

                        DataRow[] dritems = dr2.Row.GetChildRows("RelInvId");
                        // Any invoice with no items is reported, deleted or not.
                        if (dritems.Length == 0)
                        {
                            InsertErrorEntry("Invoice does not contains any line item, Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2cl", "val", dr2["val"].ToString(), "N", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2cl");
                        }
                       
                        // For b2cl, LineItemDetail writes rt before txval and always places the
                        // tax in iamt.
                        LineItemDetail(writer, dritems, "b2cl", pos.ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["invid"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());

                        writer.WriteEndObject();
                    }
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }
                writer.WriteEnd();
            }
        }

        /// <summary>
        /// Deletion form of b2cl, read from tbltoBeDel and grouped by oldpos1. Each invoice gets
        /// flag D and its old number and date. 99 becomes 97 only when oldpos1 is exactly "99" with
        /// no surrounding spaces.
        /// </summary>
        private void CreateB2cldel(JsonWriter writer)
        {
            DataView dv = tbltoBeDel.DefaultView;
            string sTemplate = this.data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');

            dv.RowFilter = "isnull(oldnature,'')='b2cl'";
            DataTable dt1 = dv.ToTable(true, "oldpos1");
            if (dt1.Rows.Count > 0)
            {
                payloadCount = payloadCount + dv.Count;

                writer.WritePropertyName("b2cl");
                writer.WriteStartArray();
                foreach (DataRow dr1 in dt1.Rows)
                {
                    writer.WriteStartObject();
                    if (dr1["oldpos1"].ToString() == "99")
                    {
                        InsertPropertyTag(writer, "pos", "97");
                    }
                    else
                    {
                        InsertPropertyTag(writer, "pos", dr1["oldpos1"]);
                    }
                    string pos = dr1["oldpos1"].ToString().Trim();
                    dv.RowFilter = String.Format("isnull(oldnature,'')='b2cl' and oldpos1 = '{0}'", dr1["oldpos1"]);

                    writer.WritePropertyName("inv");
                    writer.WriteStartArray();
                    for (int i = 0; i < dv.Count; i++)
                    {
                        DataRowView dr2 = dv[i];

                        writer.WriteStartObject();
                        InsertPropertyTag(writer, "flag", "D");
                        InsertPropertyTag(writer, "inum", dr2["oldinum"]);
                        InsertPropertyTag(writer, "idt", dr2["oldidt"], "D");

                        writer.WriteEndObject();
                    }
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }
                writer.WriteEnd();
            }
        }

     
        /// <summary>
        /// Writes b2cs by netting three tables. Each row of Tables[21] is a total for one state
        /// code and rate, adjusted by matching Tables[28] rows: ntty C subtracts and any other ntty
        /// adds. Rows of Tables[24] whose state and rate appear in neither table are written with
        /// flag D and their own txval. Last, Tables[28] pairs with no Tables[21] row are written
        /// once each, from the adjustments alone.
        /// </summary>
        private void CreateB2cs(JsonWriter writer)
        {
            System.Data.DataTable dt = this.data.Tables[21];
            System.Data.DataTable dti = this.data.Tables[24];
            System.Data.DataTable dtnilExe = this.data.Tables[28];
            DataRow[] drnilExe;
            DataView dv = dt.DefaultView;
            // State codes listed in slot 1 are removed from the view. Slot 1 holds the raw state
            // codes passed by the rate checks in this method, unquoted.
            if (this.bContinueOnError)
            {
                if (this.ExclueInvoiceList[1] != null && this.ExclueInvoiceList[1].Trim() != "")
                    dv.RowFilter = dv.RowFilter + " state_code NOT IN(" + this.ExclueInvoiceList[1].Substring(1) + ")";
            }
            string pos = "";
            decimal rt, amt, amt1;
            rt = 0;
            amt = 0;
            amt1 = 0;
            string sTemplate = this.data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            // The section is opened when any of the three tables has rows, even if no loop ends up
            // writing an object.
            if (dv.Count > 0 || dti.Rows.Count > 0 || dtnilExe.Rows.Count > 0)
            {
                payloadCount = payloadCount + dv.Count;
                writer.WritePropertyName("b2cs");
                writer.WriteStartArray();
                for (int i = 0; i < dv.Count; i++)
                {
                    DataRowView dr = dv[i];
                    InvMarked = false;
                    writer.WriteStartObject();
                    InsertPropertyTag(writer, "typ", "OE");
                    pos = dr["state_code"].ToString().Trim();
                    // INTRA or INTER is decided on the raw state code, before 99 and 25 are
                    // remapped.
                    if (pos.Trim() == this.SupStateCode.Trim())
                    {
                        InsertPropertyTag(writer, "sply_ty", "INTRA");
                    }
                    else
                    {
                        InsertPropertyTag(writer, "sply_ty", "INTER");
                    }
                    // A blank rate skips CheckRate; a failing rate reports the state and adds it
                    // to slot 1.
                    if (dr["Rate"].ToString() != "")
                    {
                        if (!CheckRate(Convert.ToDouble(dr["Rate"])))
                        {
                            InsertErrorEntry("Item Rate in Invoice Not valid POS:" + pos, "b2cs", "Rate", dr["Rate"].ToString(), "N", "", "N");
                            this.MakeErrInvoiceStr(pos, "b2cs");
                        }
                    }

                    InsertPropertyTag(writer, "rt", dr["Rate"], "N");

                    amt = 0;
                    amt1 = (decimal)ConvertToNum(dr["Rate"]);

                    if (pos == "99")
                    {
                        pos = "97";
                    }
                    else if (pos == "25")
                    { pos = "26"; }

                    // The POS pattern check only reports; the state is not added to the exclusion
                    // list here.
                    if (Regex.IsMatch(pos.Trim(), POS_REGEX_PATTERN) == false)
                    {
                        InsertErrorEntry("POS in invoice Not valid (B2CS) For state: " + pos, "b2cs", "pos", pos, "S", "", "N");
                    }

                    InsertPropertyTag(writer, "pos", pos);
                    if (dr["Rate"].ToString().Trim() != "")
                    {
                        // Matching uses the raw state_code and the rate; a blank rate is matched
                        // as Rate=0.
                        drnilExe = dtnilExe.Select("state_code='" + dr["state_code"] + "' and Rate=" + dr["Rate"]);
                    }
                    else
                    {
                        drnilExe = dtnilExe.Select("state_code='" + dr["state_code"] + "' and Rate=0");
                    }

                    // Convert.ToDecimal throws on a database null, so txval has to be filled on
                    // every Tables[21] row.
                    amt = Convert.ToDecimal(dr["txval"]);
                    if (string.IsNullOrEmpty(amt.ToString()))
                        amt = 0;
                    // Netting example: txval 1000 with adjustments C 200 and D 50 gives 1000 - 200
                    // + 50 = 850.
                    if (drnilExe.Length != 0)
                    {
                        for (int iNilExe = 0; iNilExe < drnilExe.Length; iNilExe++)
                        {
                            if (drnilExe[iNilExe]["ntty"].ToString().ToUpper() == "C")
                            {
                                amt -= Convert.ToDecimal(drnilExe[iNilExe]["txval"]);
                            }
                            else
                            {
                                amt += Convert.ToDecimal(drnilExe[iNilExe]["txval"]);
                            }
                        }
                    }

                    // A state and rate whose total nets to exactly 0 is written with flag D.
                    if (amt == 0)
                    {
                        InsertPropertyTag(writer, "flag", "D");
                    }

                    InsertPropertyTag(writer, "txval", Convert.ToString(amt), "N");

                    if (pos.Trim() != this.SupStateCode.Trim())
                    {
                        // The iamt written is the row's own iamt, netted with the adjustments'
                        // iamt the same way as txval.
                        rt = Math.Round(((amt * amt1) / 100), 2, MidpointRounding.AwayFromZero);

                        rt = 0;
                        rt = Convert.ToDecimal(dr["iamt"]);
                        if (drnilExe.Length != 0)
                        {
                            for (int iNilExe = 0; iNilExe < drnilExe.Length; iNilExe++)
                            {
                                if (drnilExe[iNilExe]["ntty"].ToString().ToUpper() == "C")
                                {
                                    rt -= Convert.ToDecimal(drnilExe[iNilExe]["iamt"]);
                                }
                                else
                                {
                                    rt += Convert.ToDecimal(drnilExe[iNilExe]["iamt"]);
                                }
                            }
                        }

                        InsertPropertyTag(writer, "iamt", rt, "N");
                    }
                    else if (pos.Trim() == this.SupStateCode.Trim())
                    {
                        // Intra-state rows write the netted camt twice, once as camt and once as
                        // samt; the row's samt is not read. A netted camt of 45 gives camt 45 and
                        // samt 45.
                        rt = Math.Round(((amt * amt1) / 200), 2, MidpointRounding.AwayFromZero);
                        rt = 0;
                        rt = Convert.ToDecimal(dr["camt"]);
                        if (drnilExe.Length != 0)
                        {
                            for (int iNilExe = 0; iNilExe < drnilExe.Length; iNilExe++)
                            {
                                if (drnilExe[iNilExe]["ntty"].ToString().ToUpper() == "C")
                                {
                                    rt -= Convert.ToDecimal(drnilExe[iNilExe]["camt"]);
                                }
                                else
                                {
                                    rt += Convert.ToDecimal(drnilExe[iNilExe]["camt"]);
                                }
                            }
                        }

                        InsertPropertyTag(writer, "camt", rt, "N");
                        InsertPropertyTag(writer, "samt", rt, "N");
                    }
                    // Cess is written only when the row's own csamt is above 0, and is then
                    // netted. A row with 0 cess writes no csamt even if its adjustments carry
                    // cess.
                    if (ConvertToNum(dr["csamt"]) > 0)
                    {
                        rt = 0;
                        rt = Convert.ToDecimal(dr["csamt"]);
                        if (drnilExe.Length != 0)
                        {
                            for (int iNilExe = 0; iNilExe < drnilExe.Length; iNilExe++)
                            {
                                if (drnilExe[iNilExe]["ntty"].ToString().ToUpper() == "C")
                                {
                                    rt -= Convert.ToDecimal(drnilExe[iNilExe]["csamt"]);
                                }
                                else
                                {
                                    rt += Convert.ToDecimal(drnilExe[iNilExe]["csamt"]);
                                }
                            }
                        }

                        InsertPropertyTag(writer, "csamt", rt, "N");
                    }
                    writer.WriteEndObject();
                }
                //for NilExe Credit Note
                for (int iNilExe = 0; iNilExe < dti.Rows.Count; iNilExe++)
                {
                    // Rows of Tables[24] carry pos, rt and txval. A row is written only when
                    // neither Tables[21] nor Tables[28] has its pos and rate and pos is not blank.
                    // It then goes out with flag D, its own txval and no tax fields.
                    DataRow drnilExeInv = dti.Rows[iNilExe];
                    DataRow[] drInvNilExe;
                    if (drnilExeInv["rt"].ToString().Trim() != "")
                    {
                        drInvNilExe = dt.Select("state_code='" + drnilExeInv["pos"] + "' and Rate=" + drnilExeInv["rt"]);
                    }
                    else
                    {
                        drInvNilExe = dt.Select("state_code='" + drnilExeInv["pos"] + "' and Rate=0");
                    }

                    if (drInvNilExe.Length == 0)
                    {
                        if (drnilExeInv["rt"].ToString().Trim() != "")
                        {
                            drInvNilExe = dtnilExe.Select("state_code='" + drnilExeInv["pos"] + "' and Rate=" + drnilExeInv["rt"]);
                        }
                        else
                        {
                            drInvNilExe = dtnilExe.Select("state_code='" + drnilExeInv["pos"] + "' and Rate=0");
                        }

                        // Both tables were searched with the row's raw pos, so the 99 and 25 remap
                        // below changes only the written value.
                        if (drInvNilExe.Length == 0 && drnilExeInv["pos"].ToString().Trim() != "")
                        {
                            writer.WriteStartObject();
                            InsertPropertyTag(writer, "typ", "OE");
                            pos = drnilExeInv["pos"].ToString().Trim();
                            if (pos.Trim() == this.SupStateCode.Trim())
                            {
                                InsertPropertyTag(writer, "sply_ty", "INTRA");
                            }
                            else
                            {
                                InsertPropertyTag(writer, "sply_ty", "INTER");
                            }
                           

                            InsertPropertyTag(writer, "rt", drnilExeInv["rt"], "N");
                            InsertPropertyTag(writer, "flag", "D");

                            if (pos == "99")
                            {
                                pos = "97";
                            }
                            else if (pos == "25")
                            { pos = "26"; }

                            InsertPropertyTag(writer, "pos", pos);
                            InsertPropertyTag(writer, "txval", drnilExeInv["txval"], "N");
                            writer.WriteEndObject();
                        }
                    }
                }
				// Remembers state and rate pairs already written in the last pass, so three
				// adjustment rows for state 27 at rate 18 give one object, not three.
				System.Data.DataTable dtnilExetemp = new System.Data.DataTable();
                dtnilExetemp.Columns.Add("state_code");
                dtnilExetemp.Columns.Add("Rate");
                string nilExeRate = "";
                for (int iNilExe = 0; iNilExe < dtnilExe.Rows.Count; iNilExe++)
                {
                    DataRow drnilExeInv = dtnilExe.Rows[iNilExe];

                    // A blank rate is keyed as "0", matching how the first pass looked up blank
                    // rates.
                    if (drnilExeInv["Rate"].ToString().Trim() != "")
                    {
                        nilExeRate = drnilExeInv["Rate"].ToString();
                    }
                    else
                    {
                        nilExeRate = "0";
                    }

                    // Pairs that have a Tables[21] row were already netted in the first pass and
                    // are skipped here.
                    if (dt.Select("state_code='" + drnilExeInv["state_code"] + "' and Rate=" + nilExeRate).Length == 0)
                    {
                        if (dtnilExetemp.Select("state_code='" + drnilExeInv["state_code"] + "' and Rate=" + nilExeRate).Length == 0)
                        {
                            writer.WriteStartObject();
                            dtnilExetemp.Rows.Add(drnilExeInv["state_code"].ToString(), nilExeRate);
                            InsertPropertyTag(writer, "typ", "OE");
                            pos = drnilExeInv["state_code"].ToString().Trim();

                            if (pos.Trim() == this.SupStateCode.Trim())
                            {
                                InsertPropertyTag(writer, "sply_ty", "INTRA");
                            }
                            else
                            {
                                InsertPropertyTag(writer, "sply_ty", "INTER");
                            }
                            if (drnilExeInv["Rate"].ToString() != "")
                            {
                                if (!CheckRate(Convert.ToDouble(drnilExeInv["Rate"])))
                                {
                                    InsertErrorEntry("Item Rate in Invoice Not valid POS:" + pos, "b2cs", "Rate", drnilExeInv["Rate"].ToString(), "N", "", "N");
                                    this.MakeErrInvoiceStr(pos, "b2cs");
                                }
                            }

                            InsertPropertyTag(writer, "rt", drnilExeInv["Rate"], "N");
                            amt1 = (decimal)ConvertToNum(drnilExeInv["Rate"]);

							// Selects all adjustments for the pair, including the current row. The
							// sums start at 0, so C 300 and D 100 give txval -200.
							drnilExe = dtnilExe.Select("state_code='" + drnilExeInv["state_code"].ToString() + "' and Rate=" + nilExeRate);

                            if (pos == "99")
                            {
                                pos = "97";
                            }
                            else if (pos == "25")
                            { pos = "26"; }

                            if (Regex.IsMatch(pos.Trim(), POS_REGEX_PATTERN) == false)
                            {
                                InsertErrorEntry("POS in invoice Not valid (B2CS) For state: " + pos, "b2cs", "pos", pos, "S", "", "N");
                            }

                            InsertPropertyTag(writer, "pos", pos);
                            rt = 0;

                            for (int k = 0; k < drnilExe.Length; k++)
                            {
                                if (drnilExe[k]["ntty"].ToString().ToUpper() == "C")
                                {
                                    rt -= Convert.ToDecimal(drnilExe[k]["txval"]);
                                }
                                else
                                {
                                    rt += Convert.ToDecimal(drnilExe[k]["txval"]);
                                }
                            }
                            InsertPropertyTag(writer, "txval", rt.ToString(), "N");

                            // Tax placement follows the raw state compared with SupStateCode, as
                            // in the first pass; CGST is again written as both camt and samt.
                            if (pos.Trim() != this.SupStateCode.Trim())
                            {
                                rt = 0;
                                for (int k = 0; k < drnilExe.Length; k++)
                                {
                                    if (drnilExe[k]["ntty"].ToString().ToUpper() == "C")
                                    {
                                        rt -= Convert.ToDecimal(drnilExe[k]["iamt"]);
                                    }
                                    else
                                    {
                                        rt += Convert.ToDecimal(drnilExe[k]["iamt"]);
                                    }
                                }
                                InsertPropertyTag(writer, "iamt", rt.ToString(), "N");
                            }
                            else if (pos.Trim() == this.SupStateCode.Trim())
                            {
                                rt = 0;
                                for (int k = 0; k < drnilExe.Length; k++)
                                {
                                    if (drnilExe[k]["ntty"].ToString().ToUpper() == "C")
                                    {
                                        rt -= Convert.ToDecimal(drnilExe[k]["camt"]);
                                    }
                                    else
                                    {
                                        rt += Convert.ToDecimal(drnilExe[k]["camt"]);
                                    }
                                }
                                InsertPropertyTag(writer, "camt", rt.ToString(), "N");
                                InsertPropertyTag(writer, "samt", rt.ToString(), "N");
                            }

                            rt = 0;
                            for (int k = 0; k < drnilExe.Length; k++)
                            {
                                if (drnilExe[k]["ntty"].ToString().ToUpper() == "C")
                                {
                                    rt -= Convert.ToDecimal(drnilExe[k]["csamt"]);
                                }
                                else
                                {
                                    rt += Convert.ToDecimal(drnilExe[k]["csamt"]);
                                }
                            }

                            // Unlike in the first pass, csamt is always written here, possibly as
                            // 0.
                            InsertPropertyTag(writer, "csamt", rt.ToString(), "N");

                            writer.WriteEndObject();
                        }
                    }
                }

                writer.WriteEnd();
            }
        }

        /// <summary>
        /// Writes b2cs item by item from the b2cs invoices in Tables[1], one object per child item.
        /// The rate is the sum of the item's rates whose amount is non-zero: irt 18 with a non-zero
        /// iamt gives 18, and crt 9 plus srt 9 with both amounts non-zero also gives 18.
        /// </summary>
        private void CreateB2csold(JsonWriter writer)
        {
            DataView dv = this.data.Tables[1].DefaultView;
            String pos = "";
            decimal amt = 0;
            string sTemplate = this.data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            dv.RowFilter = "isnull(nature,'')='b2cs'";
            if (dv.Count > 0)
            {


                writer.WritePropertyName("b2cs");
                writer.WriteStartArray();
                for (int i = 0; i < dv.Count; i++)
                {
                    DataRowView dr2 = dv[i];

                    DataRow[] dritems = dr2.Row.GetChildRows("RelInvId");
                    foreach (DataRow dr in dritems)
                    {
                        amt = 0;

                        writer.WriteStartObject();
                        InsertPropertyTag(writer, "typ", "OE");
                        pos = dr2["pos"].ToString().Trim();
                        if (dr2["pos"] == null || dr2["pos"].ToString().Trim() == "")
                        {
                            pos = dr2["state_cd"].ToString().Trim();
                        }

                        if (pos.Trim() == this.SupStateCode.Trim())
                        {
                            InsertPropertyTag(writer, "sply_ty", "INTRA");
                        }
                        else
                        {
                            InsertPropertyTag(writer, "sply_ty", "INTER");
                        }
                        if (ConvertToNum(dr["iamt"]) != 0)
                        {
                            amt = (decimal)ConvertToNum(dr["irt"]);
                        }
                        if (ConvertToNum(dr["camt"]) != 0)
                        {
                            amt += (decimal)ConvertToNum(dr["crt"]);
                        }
                        if (ConvertToNum(dr["samt"]) != 0)
                        {
                            amt += (decimal)ConvertToNum(dr["srt"]);
                        }
                        InsertPropertyTag(writer, "rt", amt, "N");
                        if (dr2["Action"].ToString().Trim() == "Delete")
                        {
                            InsertPropertyTag(writer, "flag", "D");
                        }

                        InsertPropertyTag(writer, "pos", pos);
                        InsertPropertyTag(writer, "txval", dr["txval"], "N");
                        if (pos.Trim() != this.SupStateCode.Trim())
                        {
                            InsertPropertyTag(writer, "iamt", dr["iamt"], "N");
                        }
                        else if (pos.Trim() == this.SupStateCode.Trim())
                        {
                            InsertPropertyTag(writer, "camt", dr["camt"], "N");
                            InsertPropertyTag(writer, "samt", dr["samt"], "N");
                        }
                        if (ConvertToNum(dr["CessAmt"]) > 0)
                        {
                            InsertPropertyTag(writer, "csamt", dr["CessAmt"], "N");
                        }
                        writer.WriteEndObject();
                    }
                }
                writer.WriteEnd();
            }
        }

        /// <summary>
        /// Writes exp grouped by ex_tp: "01" gives WPAY, and every other value, blank included,
        /// gives WOPAY. Each invoice carries its number, date, value, shipping bill fields when
        /// present, and items. Failures are reported and added to exclusion slot 0.
        /// </summary>
        private void Createexp(JsonWriter writer)
        {
            DataView dv = this.data.Tables[1].DefaultView;
            dv.RowFilter = "isnull(nature,'')='exp'";
            if (this.bContinueOnError)
            {
                if (this.ExclueInvoiceList[0] != null && this.ExclueInvoiceList[0].Trim() != "")
                    dv.RowFilter = dv.RowFilter + " and invid NOT IN(" + this.ExclueInvoiceList[0].Substring(1) + ")";
            }
            payloadCount = payloadCount + dv.Count;

            // Distinct ex_tp values after the exclusions; none means no exp property.
            DataTable dt1 = dv.ToTable(true, "ex_tp");
            if (dt1.Rows.Count > 0)
            {
				writer.WritePropertyName("exp");
                writer.WriteStartArray();
                foreach (DataRow dr in dt1.Rows)
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("exp_typ");
                    if (dr["ex_tp"].ToString().Trim() == "01")
                    {
                        writer.WriteValue("WPAY");
                    }
                    else if (dr["ex_tp"].ToString().Trim() == "02")
                    {
                        writer.WriteValue("WOPAY");
                    }
                    else
                    {
                        writer.WriteValue("WOPAY");
                    }

                    // isnull lets the blank group collect invoices whose ex_tp is null.
                    dv.RowFilter = String.Format("isnull(nature,'')='exp' and isnull(ex_tp,'') = '{0}'", dr["ex_tp"]);
                    if (this.bContinueOnError)
                    {
                        if (this.ExclueInvoiceList[0] != null && this.ExclueInvoiceList[0].Trim() != "")
                            dv.RowFilter = dv.RowFilter + " and invid NOT IN(" + this.ExclueInvoiceList[0].Substring(1) + ")";
                    }

                    writer.WritePropertyName("inv");
                    writer.WriteStartArray();
                    for (int i = 0; i < dv.Count; i++)
                    {
                        InvMarked = false;
                        DataRowView dr2 = dv[i];
                        writer.WriteStartObject();

                        if (dr2["Action"].ToString().Trim() == "Delete")
                        {
                            InsertPropertyTag(writer, "flag", "D");
                        }
                        else if (dr2["inv_status"].ToString().Trim() == "D")
                        {
                            InsertPropertyTag(writer, "flag", "D");
                        }

                        // dr is the group row, so a blank ex_tp reports every invoice in that
                        // group.
                        if (dr["ex_tp"].ToString().Trim() == "")
                        {
                            InsertErrorEntry("Export Type in invoice Not Selected , For Invoice No: " + dr2["inum"].ToString() + " ,date:" + dr2["idt"].ToString(), "Exp", "ex_tp", dr["ex_tp"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                        }
                        if (Regex.IsMatch(dr2["inum"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                        {
                            InsertErrorEntry("Invoice Number in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Exp", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                        }

                        if (dr2["inum"].ToString().Trim().Length > 16)
                        {
                            InsertErrorEntry("Invoice Number in invoice should be less than 16 digit , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Exp", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                        }

                        if (String.IsNullOrEmpty(dr2["idt"].ToString()))
                        {
                            InsertErrorEntry("Invoice Date in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Exp", "idt", dr2["idt"].ToString(), "D", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                        }
                        InsertPropertyTag(writer, "inum", dr2["inum"]);
                        InsertPropertyTag(writer, "idt", dr2["idt"], "D");
                        InsertPropertyTag(writer, "val", dr2["val"], "N");

                        // Shipping bill fields are written and checked only when sbnum is present.
                        // More than 7 characters, a pattern mismatch or a blank sbdt is reported.
                        if (dr2["sbnum"].ToString().Trim() != "")
                        {
                            if (dr2["sbnum"].ToString().Trim().Length > 7)
                            {
                                InsertErrorEntry("Shipping bill number in invoice Not valid should be upto 7 digit long, Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Exp", "sbnum", dr2["sbnum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                            }

                            if (Regex.IsMatch(dr2["sbnum"].ToString().Trim(), SBNUM_REGEX_PATTERN) == false)
                            {
                                InsertErrorEntry("Shipping bill Number in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Exp", "sbnum", dr2["sbnum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                            }

                            InsertPropertyTag(writer, "sbnum", dr2["sbnum"]);
                            InsertPropertyTag(writer, "sbdt", dr2["sbdt"], "D");


                            if (String.IsNullOrEmpty(dr2["sbdt"].ToString()))
                            {
                                InsertErrorEntry("Shipping bill Date in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Exp", "sbdt", dr2["sbdt"].ToString(), "D", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                            }
                        }
                        // A port code is written as sbpcode. It is reported when it fails
                        // NONEMPTY_REGEX_PATTERN or is longer than 6 characters.
                        if (dr2["portcd"].ToString() != "")
                        {
                            if (Regex.IsMatch(dr2["portcd"].ToString().Trim(), NONEMPTY_REGEX_PATTERN) == false || dr2["portcd"].ToString().Trim().Length > 6)
                            {
                                InsertErrorEntry("Port Code in invoice Not valid should be upto 6 digit length., Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Exp", "portcd", dr2["portcd"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                            }


                            InsertPropertyTag(writer, "sbpcode", dr2["portcd"]);

                        }

                        DataRow[] dritems = dr2.Row.GetChildRows("RelInvId");

                        // Any export with no items is reported, deleted or not.
                        if (dritems.Length == 0)
                        {
                            InsertErrorEntry("Invoice does not contains any line item., Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Exp", "portcd", dr2["portcd"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                        }
                        // Passes an empty pos, so unless SupStateCode is also empty,
                        // LineItemDetail takes the inter-state branch: iamt is written and any
                        // CGST or SGST on an item is reported.
                        LineItemDetail(writer, dritems, "exp", "", dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["invid"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                        writer.WriteEndObject();
                    }
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }
                writer.WriteEnd();
            }
        }

        /// <summary>
        /// Deletion form of exp, read from tbltoBeDel and grouped by oldex_tp. Each invoice gets
        /// flag D, its old number and date, and the old shipping bill and port fields when they are
        /// not blank.
        /// </summary>
        private void Createexpdel(JsonWriter writer)
        {
            DataView dv = this.tbltoBeDel.DefaultView;
            dv.RowFilter = "isnull(oldnature,'')='exp'";
            // Counted before checking for groups, so an empty set adds 0.
            payloadCount = payloadCount + dv.Count;

            DataTable dt1 = dv.ToTable(true, "oldex_tp");
            if (dt1.Rows.Count > 0)
            {
                writer.WritePropertyName("exp");
                writer.WriteStartArray();
                foreach (DataRow dr in dt1.Rows)
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("exp_typ");
                    if (dr["oldex_tp"].ToString().Trim() == "01")
                    {
                        writer.WriteValue("WPAY");
                    }
                    else if (dr["oldex_tp"].ToString().Trim() == "02")
                    {
                        writer.WriteValue("WOPAY");
                    }
                    else
                    {
                        writer.WriteValue("WOPAY");
                    }

                    // No isnull here, so rows whose oldex_tp is null form a group whose filter
                    // matches none of them.
                    dv.RowFilter = String.Format("isnull(oldnature,'')='exp' and oldex_tp = '{0}'", dr["oldex_tp"]);

                    writer.WritePropertyName("inv");
                    writer.WriteStartArray();
                    for (int i = 0; i < dv.Count; i++)
                    {
                        DataRowView dr2 = dv[i];

                        writer.WriteStartObject();
                        InsertPropertyTag(writer, "flag", "D");

                        InsertPropertyTag(writer, "inum", dr2["oldinum"]);
                        InsertPropertyTag(writer, "idt", dr2["oldidt"], "D");
                        if (dr2["oldsbnum"].ToString().Trim() != "")
                        {
                            InsertPropertyTag(writer, "sbnum", dr2["oldsbnum"]);
                            InsertPropertyTag(writer, "sbdt", dr2["oldsbdt"], "D");
                        }
                        if (dr2["oldsbpcode"].ToString().Trim() != "")
                        {
                            InsertPropertyTag(writer, "sbpcode", dr2["oldsbpcode"]);
                        }

                        writer.WriteEndObject();
                    }
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }
                writer.WriteEnd();
            }
        }

        /// <summary>
        /// Writes nil with four sply_ty entries in a fixed order. INTRB2B writes every matching row
        /// of Tables[3]; the other three write only their first matching row. A missing type gets
        /// an entry with zero amounts, so the array always has at least four objects. payloadCount
        /// gains the INTRB2B row count plus one for each other type present.
        /// </summary>
        private void CreateNil(JsonWriter writer)
        {
            DataView dv = this.data.Tables[3].DefaultView;
            dv.RowFilter = "sply_ty='INTRB2B'";
            payloadCount = payloadCount + dv.Count;

            writer.WritePropertyName("nil");
            writer.WriteStartObject();
            writer.WritePropertyName("inv");
            writer.WriteStartArray();
            for (int i = 0; i < dv.Count; i++)
            {
                DataRowView dr = dv[i];

                writer.WriteStartObject();
                InsertPropertyTag(writer, "sply_ty", dr["sply_ty"]);
                InsertPropertyTag(writer, "nil_amt", dr["nil_amt"], "N");
                InsertPropertyTag(writer, "expt_amt", dr["expt_amt"], "N");
                InsertPropertyTag(writer, "ngsup_amt", dr["ngsup_amt"], "N");
                writer.WriteEndObject();
            }
            // With no INTRB2B row a zero entry takes its place, keeping the fixed order.
            if (dv.Count <= 0)
            {
                writer.WriteStartObject();
                InsertPropertyTag(writer, "sply_ty", "INTRB2B");
                InsertPropertyTag(writer, "nil_amt", "0", "N");
                InsertPropertyTag(writer, "expt_amt", "0", "N");
                InsertPropertyTag(writer, "ngsup_amt", "0", "N");
                writer.WriteEndObject();
            }

            // Each later type replaces the filter on the same view and reads only dv[0].
            dv.RowFilter = "sply_ty='INTRB2C'";

            if (dv.Count > 0)
            {
                payloadCount = payloadCount + 1;
                DataRowView dr1 = dv[0];
                writer.WriteStartObject();
                InsertPropertyTag(writer, "sply_ty", dr1["sply_ty"]);
                InsertPropertyTag(writer, "nil_amt", dr1["nil_amt"], "N");
                InsertPropertyTag(writer, "expt_amt", dr1["expt_amt"], "N");
                InsertPropertyTag(writer, "ngsup_amt", dr1["ngsup_amt"], "N");
                writer.WriteEndObject();
            }
            else
            {
                writer.WriteStartObject();
                InsertPropertyTag(writer, "sply_ty", "INTRB2C");
                InsertPropertyTag(writer, "nil_amt", "0", "N");
                InsertPropertyTag(writer, "expt_amt", "0", "N");
                InsertPropertyTag(writer, "ngsup_amt", "0", "N");
                writer.WriteEndObject();
            }

            dv.RowFilter = "sply_ty='INTRAB2B'";

            if (dv.Count > 0)
            {
                payloadCount = payloadCount + 1;
                DataRowView dr2 = dv[0];
                writer.WriteStartObject();
                InsertPropertyTag(writer, "sply_ty", dr2["sply_ty"]);
                InsertPropertyTag(writer, "nil_amt", dr2["nil_amt"], "N");
                InsertPropertyTag(writer, "expt_amt", dr2["expt_amt"], "N");
                InsertPropertyTag(writer, "ngsup_amt", dr2["ngsup_amt"], "N");
                writer.WriteEndObject();
            }
            else
            {
                writer.WriteStartObject();
                InsertPropertyTag(writer, "sply_ty", "INTRAB2B");
                InsertPropertyTag(writer, "nil_amt", "0", "N");
                InsertPropertyTag(writer, "expt_amt", "0", "N");
                InsertPropertyTag(writer, "ngsup_amt", "0", "N");
                writer.WriteEndObject();
            }

            dv.RowFilter = "sply_ty='INTRAB2C'";

            if (dv.Count > 0)
            {
                payloadCount = payloadCount + 1;
                DataRowView dr3 = dv[0];
                writer.WriteStartObject();
                InsertPropertyTag(writer, "sply_ty", dr3["sply_ty"]);
                InsertPropertyTag(writer, "nil_amt", dr3["nil_amt"], "N");
                InsertPropertyTag(writer, "expt_amt", dr3["expt_amt"], "N");
                InsertPropertyTag(writer, "ngsup_amt", dr3["ngsup_amt"], "N");
                writer.WriteEndObject();
            }
            else
            {
                writer.WriteStartObject();
                InsertPropertyTag(writer, "sply_ty", "INTRAB2C");
                InsertPropertyTag(writer, "nil_amt", "0", "N");
                InsertPropertyTag(writer, "expt_amt", "0", "N");
                InsertPropertyTag(writer, "ngsup_amt", "0", "N");
                writer.WriteEndObject();
            }

            writer.WriteEnd();
            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes at from Tables[5] grouped by pos, one object per place of supply with its items,
        /// followed by one flag-D object per row of Tables[25]. It returns before looking at
        /// Tables[25] when Tables[5] has no rows. Failing places of supply go to exclusion slot 3.
        /// </summary>
        private void Createat(JsonWriter writer)
        {
            DataTable dtInvat = this.data.Tables[5];
            DataTable dtInvatDel = this.data.Tables[25];
            if (dtInvat.Rows.Count <= 0)
                return;
            decimal Rate, Amt;
            Amt = 0;
            Rate = Amt;
            DataView dv = dtInvat.DefaultView;
            if (this.bContinueOnError)
            {
                // Slot 3 holds quoted pos values, such as ",'27','29'", because pos is text. The
                // filter is joined with "and" only when one already exists.
                if (this.ExclueInvoiceList[3] != null && this.ExclueInvoiceList[3].Trim() != "")
                    dv.RowFilter = (dv.RowFilter.Trim() == "" ? "" : dv.RowFilter + " and ") + "pos NOT IN(" + this.ExclueInvoiceList[3].Substring(1) + ")";
            }
            // After the exclusions, the method still continues when only deletion rows remain.
            if (dv.Count <= 0 && dtInvatDel.Rows.Count <= 0)
                return;

            payloadCount = payloadCount + dv.Count;

            // Distinct on pos, so each place of supply gives one object listing all its items.
            DataTable st1 = dv.ToTable(true, "pos");
            writer.WritePropertyName("at");
            writer.WriteStartArray();
            foreach (DataRow dr1 in st1.Rows)
            {
                InvMarked = false;
                writer.WriteStartObject();

                // Only the written value changes to 97; the raw pos drives the filter, the INTRA
                // test and the pattern check.
                if (dr1["pos"].ToString() == "99")
                {
                    InsertPropertyTag(writer, "pos", "97");
                }
                else
                {
                    InsertPropertyTag(writer, "pos", dr1["pos"]);
                }
                dv.RowFilter = String.Format("pos = '{0}'", dr1["pos"].ToString());
                if (dr1["pos"].ToString().Trim() == this.SupStateCode.Trim())
                {
                    InsertPropertyTag(writer, "sply_ty", "INTRA");
                }
                else
                {
                    InsertPropertyTag(writer, "sply_ty", "INTER");
                }
                // 99 is exempt from the POS pattern check.
                if (dr1["pos"].ToString().Trim() != "99")
                {                    
                    if (Regex.IsMatch(dr1["pos"].ToString().Trim(), POS_REGEX_PATTERN) == false)
                    {
                        InsertErrorEntry("POS in Schedule Advances Received Not valid ", "AT", "pos", dr1["pos"].ToString().Trim(), "S", "", "N");
                        this.MakeErrInvoiceStr(dr1["pos"].ToString(), "at");
                    }
                }

                // Group total of txval; a group whose advances sum to 0, such as 500 and -500,
                // gets flag D.
                Amt = 0;
                for (int j = 0; j < dv.Count; j++)
                    Amt += (decimal)ConvertToNum(dv[j]["txval"]);
                if (Amt == 0)
                    InsertPropertyTag(writer, "flag", "D");

                writer.WritePropertyName("itms");
                writer.WriteStartArray();
                for (int j = 0; j < dv.Count; j++)
                {

                    DataRowView dr = dv[j];

                    writer.WriteStartObject();
                    Rate = (decimal)ConvertToNum(dr["Rate"]);
                    Amt = (decimal)ConvertToNum(dr["txval"]);

                    InsertPropertyTag(writer, "ad_amt", dr["txval"], "N");

                    // csamt appears only when it is positive.
                    if (ConvertToNum(dr["csamt"]) > 0)
                    {
                        InsertPropertyTag(writer, "csamt", dr["csamt"], "N");
                    }

                    // Tax amounts come from the row, not from the rate: camt and samt for the
                    // supplier's own state, iamt otherwise.
                    if (dr1["pos"].ToString().Trim() == this.SupStateCode.Trim())
                    {
                        Math.Round(((Amt * Rate) / 200), 2, MidpointRounding.AwayFromZero);
                        InsertPropertyTag(writer, "camt", dr["camt"], "N");
                        InsertPropertyTag(writer, "samt", dr["samt"], "N");
                    }
                    else
                    {
                        Math.Round(((Amt * Rate) / 100), 2, MidpointRounding.AwayFromZero);
                        InsertPropertyTag(writer, "iamt", dr["iamt"], "N");
                    }
                    // rt is written last in each item, after the tax amounts.
                    InsertPropertyTag(writer, "rt", dr["Rate"], "N");
                    writer.WriteEndObject();
                }
                writer.WriteEnd();
                writer.WriteEndObject();
            }

            // Deletion objects carry only pos, sply_ty and flag D, with no itms.
            foreach (DataRow dr1 in dtInvatDel.Rows)
            {
                writer.WriteStartObject();

                if (dr1["pos"].ToString() == "99")
                {
                    InsertPropertyTag(writer, "pos", "97");
                }
                else
                {
                    InsertPropertyTag(writer, "pos", dr1["pos"]);
                }
                if (dr1["pos"].ToString().Trim() == this.SupStateCode.Trim())
                {
                    InsertPropertyTag(writer, "sply_ty", "INTRA");
                }
                else
                {
                    InsertPropertyTag(writer, "sply_ty", "INTER");
                }
                InsertPropertyTag(writer, "flag", "D");
                writer.WriteEndObject();
            }

            writer.WriteEnd();
        }

        /// <summary>
        /// Writes txpd from Tables[7] grouped by pos, then one flag-D object per row of Tables[26].
        /// The shape is the same as at, but without the zero-total flag. Returns early when
        /// Tables[7] is empty. Failing places of supply go to exclusion slot 4.
        /// </summary>
        private void CreateAtpd(JsonWriter writer)
        {
            DataTable dtInvatpd = this.data.Tables[7];
            DataTable dtInvatpdDel = this.data.Tables[26];
            if (dtInvatpd.Rows.Count <= 0)
                return;
            decimal Rate, Amt;
            Amt = 0;
            Rate = Amt;
            DataView dv = dtInvatpd.DefaultView;
            if (this.bContinueOnError)
            {
                if (this.ExclueInvoiceList[4] != null && this.ExclueInvoiceList[4].Trim() != "")
                    dv.RowFilter = dv.RowFilter + " pos NOT IN(" + this.ExclueInvoiceList[4].Substring(1) + ")";
            }
            // There is no second emptiness test after the exclusions, so an empty txpd array is
            // still written when every row is excluded.
            payloadCount = payloadCount + dv.Count;

            DataTable st1 = dv.ToTable(true, "pos");
            writer.WritePropertyName("txpd");
            writer.WriteStartArray();
            foreach (DataRow dr1 in st1.Rows)
            {
                InvMarked = false;
                writer.WriteStartObject();


                if (dr1["pos"].ToString() == "99")
                {
                    InsertPropertyTag(writer, "pos", "97");
                }
                else
                {
                    InsertPropertyTag(writer, "pos", dr1["pos"]);
                }

                // As in Createat, only 99 escapes the POS pattern check, and the written pos is
                // remapped to 97.
                if (dr1["pos"].ToString().Trim() != "99")
                {
                    if (Regex.IsMatch(dr1["pos"].ToString().Trim(), POS_REGEX_PATTERN) == false)
                    {
                        InsertErrorEntry("POS in Schedule Advances Adjested Not valid ", "ATPD", "pos", dr1["pos"].ToString().Trim(), "S", "", "N");
                        this.MakeErrInvoiceStr(dr1["pos"].ToString(), "atpd");
                    }
                }

                dv.RowFilter = String.Format("pos = '{0}'", dr1["pos"].ToString());
                if (dr1["pos"].ToString().Trim() == this.SupStateCode.Trim())
                {
                    InsertPropertyTag(writer, "sply_ty", "INTRA");
                }
                else
                {
                    InsertPropertyTag(writer, "sply_ty", "INTER");
                }

                writer.WritePropertyName("itms");
                writer.WriteStartArray();
                for (int j = 0; j < dv.Count; j++)
                {

                    DataRowView dr = dv[j];

                    writer.WriteStartObject();
                    Rate = (decimal)ConvertToNum(dr["Rate"]);
                    Amt = (decimal)ConvertToNum(dr["txval"]);

                    InsertPropertyTag(writer, "ad_amt", dr["txval"], "N");

                    if (ConvertToNum(dr["csamt"]) > 0)
                    {
                        InsertPropertyTag(writer, "csamt", dr["csamt"], "N");
                    }

                    if (dr1["pos"].ToString().Trim() == this.SupStateCode.Trim())
                    {
                        Math.Round(((Amt * Rate) / 200), 2, MidpointRounding.AwayFromZero);
                        InsertPropertyTag(writer, "camt", dr["camt"], "N");
                        InsertPropertyTag(writer, "samt", dr["samt"], "N");
                    }
                    else
                    {
                        Math.Round(((Amt * Rate) / 100), 2, MidpointRounding.AwayFromZero);
                        InsertPropertyTag(writer, "iamt", dr["iamt"], "N");
                    }
                    InsertPropertyTag(writer, "rt", dr["Rate"], "N");
                    writer.WriteEndObject();
                }
                writer.WriteEnd();
                writer.WriteEndObject();
            }

            // Deletion objects follow the at form: pos, sply_ty and flag D.
            foreach (DataRow dr1 in dtInvatpdDel.Rows)
            {
                writer.WriteStartObject();

                if (dr1["pos"].ToString() == "99")
                {
                    InsertPropertyTag(writer, "pos", "97");
                }
                else
                {
                    InsertPropertyTag(writer, "pos", dr1["pos"]);
                }

                if (dr1["pos"].ToString().Trim() == this.SupStateCode.Trim())
                {
                    InsertPropertyTag(writer, "sply_ty", "INTRA");
                }
                else
                {
                    InsertPropertyTag(writer, "sply_ty", "INTER");
                }
                InsertPropertyTag(writer, "flag", "D");
                writer.WriteEndObject();
            }

            writer.WriteEnd();
        }

        /// <summary>
        /// Writes cdnr from the Tables[8] notes that have a non-blank cgstin, grouped by party.
        /// Checks cover the party number, the place of supply, and the note number and date. They
        /// also cover the invoice nature under apiVersion V2.0, or the original invoice number and
        /// date otherwise. Failures are reported and added to exclusion slot 2 by noteid.
        /// </summary>
        private void Createcdnr(JsonWriter writer)
        {
            DataTable dt = this.data.Tables[8];
            DataRow[] dr;
            String pos = "";
            if (dt.Rows.Count <= 0)
                return;
            DataView dv = dt.DefaultView;

            // trim and isnull treat a null cgstin as unregistered, and such notes are left to
            // Createcdnur.
            dv.RowFilter = "trim(isnull(cgstin,'')) <> ''";
            if (this.bContinueOnError)
            {
                if (this.ExclueInvoiceList[2] != null && this.ExclueInvoiceList[2].Trim() != "")
                    dv.RowFilter = dv.RowFilter + " and noteid NOT IN(" + this.ExclueInvoiceList[2].Substring(1) + ")";
            }

            if (dv.Count <= 0)
                return;

            DataTable dt1 = dv.ToTable(true, "cgstin");
            if (dt1.Rows.Count > 0)
            {
                payloadCount = payloadCount + dv.Count;
                writer.WritePropertyName("cdnr");
                writer.WriteStartArray();
                string validGstinStr = string.Empty;
                // Created only if null, so parties added by b2b stay in the list.
                if (this.UnverifiedGSTIN == null)
                    this.UnverifiedGSTIN = new List<string>();
                foreach (DataRow dr1 in dt1.Rows)
                {
                    if (dr1["cgstin"].ToString().Trim() != "")
                    {
                        writer.WriteStartObject();
                        InsertPropertyTag(writer, "ctin", dr1["cgstin"]);
                        dv.RowFilter = String.Format("cgstin = '{0}'", dr1["cgstin"]);
                        if (this.bContinueOnError)
                        {
                            if (this.ExclueInvoiceList[2] != null && this.ExclueInvoiceList[2].Trim() != "")
                                dv.RowFilter = dv.RowFilter + " and noteid NOT IN(" + this.ExclueInvoiceList[2].Substring(1) + ")";
                        }
                        writer.WritePropertyName("nt");
                        writer.WriteStartArray();
                        for (int i = 0; i < dv.Count; i++)
                        {
                            // Looked up per note, so an unregistered party with three notes is
                            // added three times.
                            dr = this.tblGstnDb.Select("gstin='" + dr1["cgstin"] + "'");
                            if (dr.Length != 0 && dr[0]["rgdt"].ToString() != "")
                            {
                                Convert.ToDateTime(dr[0]["rgdt"]);
                            }
                            else
                            {
                                validGstinStr = validGstinStr + "'" + dr1["cgstin"] + "',";
                                this.UnverifiedGSTIN.Add(dr1["cgstin"] + "");
                                this.UnverifiedGstnExist = true;
                            }
                            InvMarked = false;
                            DataRowView dr2 = dv[i];
                            // Note items come through the relation RelInvIdcdnr.
                            DataRow[] dr3 = dr2.Row.GetChildRows("RelInvIdcdnr");

                            // No 99 or 25 remap happens before the length check; under V2.0 only
                            // 99 becomes 97, when the value is written.
                            pos = dr2["pos"].ToString().Trim();
                            if (dr2["pos"] == null || dr2["pos"].ToString().Trim() == "")
                            {
                                pos = dr2["state_cd"].ToString().Trim();
                            }

                            writer.WriteStartObject();

                            if ((Regex.IsMatch(dr1["cgstin"].ToString().Trim(), GSTIN_REGEX_PATTERN) == false) && (Regex.IsMatch(dr1["cgstin"].ToString(), UIN_REGEX_PATTERN) == false))
                            {
                                InsertErrorEntry("GSTIN/UIN in Credit/Debit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "cgstin", dr1["cgstin"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                            }
                            
                            if (isvalidGSTIN(dr1["cgstin"].ToString()) == false)
                            {
                                InsertErrorEntry("GSTIN/UIN in Credit/Debit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "cgstin", dr1["cgstin"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                            }
                            if (pos.Trim().Length != 2)
                            {
                                InsertErrorEntry("State/POS in Debit/Credit Note Not valid/Filled , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "pos", pos, "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                            }

                            if (System.Text.RegularExpressions.Regex.IsMatch(dr1["cgstin"].ToString().Trim(), GSTIN_TANBASE_REGEX_PATTERN) == true)
                            {
                                InsertErrorEntry("In given invoice party GSTIN format is found TAN based. , Invoice No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "", dr1["cgstin"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                            }

                            // The nature code for the note comes from the base helper, using
                            // invNature, ctype and typ. It is checked only under V2.0, where it is
                            // also written as inv_typ.
                            string strInvNature = this.GetInvNatureForGSTN(Convert.ToString(dr2["invNature"]), Convert.ToString(dr2["ctype"]), Convert.ToString(dr2["typ"]));

                            // V2.0 validates the nature; other versions validate the original
                            // invoice number and date instead, matching the fields each version
                            // writes below.
                            if (apiVersion == "V2.0")
                            {
                                if (!IsValidInvNatureForGSTN(strInvNature))
                                {
                                    InsertErrorEntry("Note Nature in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                    this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                                }
                            }
                            else
                            {

                                if (Regex.IsMatch(dr2["inum"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                                {
                                    InsertErrorEntry("Invoice Number in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                    this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                                }

                                if (dr2["inum"].ToString().Trim().Length > 16)
                                {
                                    InsertErrorEntry("Invoice Number in Debit/Credit Note should be less than 16 digit , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                    this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                                }

                                if (String.IsNullOrEmpty(dr2["idt"].ToString()))
                                {
                                    InsertErrorEntry("Invoice Date in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "idt", dr2["idt"].ToString(), "D", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                    this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                                }
                            }

                            // Note numbers follow the invoice number rules: they must match
                            // INUM_REGEX_PATTERN and be at most 16 characters.
                            if (Regex.IsMatch(dr2["nt_num"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                            {
                                InsertErrorEntry("Note Number in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "nt_num", dr2["nt_num"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                            }

                            if (dr2["nt_num"].ToString().Trim().Length > 16)
                            {
                                InsertErrorEntry("Note Number in Debit/Credit Note should be less than 16 digit , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "nt_num", dr2["nt_num"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                            }

                            if (String.IsNullOrEmpty(dr2["nt_dt"].ToString()))
                            {
                                InsertErrorEntry("Notice Date in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "nt_dt", dr2["nt_dt"].ToString(), "D", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                            }

                            // Same flag rules as b2b, except that the non-R branch reads nt_status
                            // instead of inv_status.
                            if (dr2["UploadedBy"].ToString() == "R")
                            {
                                if (dr2["Action"].ToString().Trim() == "Accept" || dr2["Action"].ToString().Trim() == "Reject")
                                    InsertPropertyTag(writer, "chksum", dr2["chksum"]);

                                if (dr2["Action"].ToString().Trim() == "Accept")
                                    InsertPropertyTag(writer, "flag", "A");
                                else if (dr2["Action"].ToString().Trim() == "Modify")
                                    InsertPropertyTag(writer, "flag", "M");
                                else if (dr2["Action"].ToString().Trim() == "Delete")
                                    InsertPropertyTag(writer, "flag", "D");
                                else if (dr2["Action"].ToString().Trim() == "Reject")
                                    InsertPropertyTag(writer, "flag", "R");
                                else if (dr2["Action"].ToString().Trim() == "Pending")
                                    InsertPropertyTag(writer, "flag", "P");


                            }
                            else
                            {
                                if (dr2["Action"].ToString().Trim() == "Delete")
                                {
                                    InsertPropertyTag(writer, "flag", "D");
                                }
                                else if (dr2["nt_status"].ToString().Trim() == "D")
                                {
                                    InsertPropertyTag(writer, "flag", "D");
                                }
                            }
                            // V2.0 writes pos, rchrg as stored and inv_typ. Other versions write
                            // the original invoice number and date, and p_gst, which is Y only
                            // when isPreGst is "1".
                            if (apiVersion == "V2.0")
                            {
                                if (pos == "99")
                                {
                                    pos = "97";
                                }
                                InsertPropertyTag(writer, "pos", pos);
                                InsertPropertyTag(writer, "rchrg", dr2["rchrg"]);
                                InsertPropertyTag(writer, "inv_typ", strInvNature);
                            }
                            else
                            {
                                InsertPropertyTag(writer, "inum", dr2["inum"]);
                                InsertPropertyTag(writer, "idt", dr2["idt"], "D");

                                if (dr2["isPreGst"].ToString() == "1")
                                {
                                    InsertPropertyTag(writer, "p_gst", "Y");
                                }
                                else
                                {
                                    InsertPropertyTag(writer, "p_gst", "N");
                                }
                            }
                            InsertPropertyTag(writer, "val", dr2["val"], "N");
                            InsertPropertyTag(writer, "ntty", dr2["ntty"]);
                            InsertPropertyTag(writer, "nt_num", dr2["nt_num"]);
                            InsertPropertyTag(writer, "nt_dt", dr2["nt_dt"], "D");

                            // expt marks SEZ and EOU parties for the relaxed IGST check in
                            // LineItemDetail.
                            bool expt = false;

                            if (dr2["ctype"] != null && dr2["ctype"] + "" != "")
                            {
                                if (Convert.ToString(dr2["ctype"]) == "SEZ")
                                {
                                    expt = true;
                                }
                                else if (Convert.ToString(dr2["ctype"]) == "EOU")
                                {
                                    expt = true;
                                }
                            }

                            // A note without items is reported unless it is being deleted.
                            if (dr3.Length == 0 && dr2["Action"].ToString().Trim() != "Delete" && dr2["nt_status"].ToString().Trim() != "D")
                            {
                                InsertErrorEntry("Notes does not contains any line item , Invoice No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "etin", dr2["etin"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                            }

                            // For notes, LineItemDetail takes txval from the item's val and writes
                            // csamt only when it is positive.
                            LineItemDetail(writer, dr3, "cdnr", pos, dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["noteid"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString(), expt);

                            writer.WriteEndObject();
                        }
                        writer.WriteEnd();
                        writer.WriteEndObject();
                    }
                }
                writer.WriteEnd();
            }
        }

        /// <summary>
        /// Deletion form of cdnr, read from Tables[23] and grouped by oldcgstin. Parties matching
        /// neither the GSTIN nor the UIN pattern are left out without a report. Each note carries
        /// flag D, the old note type, number and date, plus pos, rchrg and inv_typ under V2.0, or
        /// the old invoice number and date otherwise.
        /// </summary>
        private void CreatecdnrDel(JsonWriter writer)
        {
            DataTable dt = this.data.Tables[23];
            String pos = "";
            if (dt.Rows.Count <= 0)
                return;
            DataView dv = dt.DefaultView;

            dv.RowFilter = "trim(isnull(oldcgstin,'')) <> ''";

            if (dv.Count <= 0)
                return;
            // Counted before the pattern test, so parties skipped below still count.
            payloadCount = payloadCount + dv.Count;

            DataTable dt1 = dv.ToTable(true, "oldcgstin");
            if (dt1.Rows.Count > 0)
            {
                writer.WritePropertyName("cdnr");
                writer.WriteStartArray();
                foreach (DataRow dr1 in dt1.Rows)
                {
                    if (dr1["oldcgstin"].ToString().Trim() != "")
                    {
                        if ((Regex.IsMatch(dr1["oldcgstin"].ToString().Trim(), GSTIN_REGEX_PATTERN) == true) || (Regex.IsMatch(dr1["oldcgstin"].ToString(), UIN_REGEX_PATTERN) == true))
                        {
                            writer.WriteStartObject();
                            InsertPropertyTag(writer, "ctin", dr1["oldcgstin"]);
                            dv.RowFilter = String.Format("oldcgstin = '{0}'", dr1["oldcgstin"]);
                            writer.WritePropertyName("nt");
                            writer.WriteStartArray();
                            for (int i1 = 0; i1 < dv.Count; i1++)
                            {
                                DataRowView dr2 = dv[i1];

                                pos = dr2["oldpos"].ToString().Trim();
                                if (dr2["oldpos"] == null || dr2["oldpos"].ToString().Trim() == "")
                                {
                                    pos = dr2["oldstate_cd"].ToString().Trim();
                                }

                                writer.WriteStartObject();
                                InsertPropertyTag(writer, "flag", "D");


                                // The nature uses oldinvNature together with the current ctype and
                                // typ columns.
                                string strInvNature = this.GetInvNatureForGSTN(Convert.ToString(dr2["oldinvNature"]), Convert.ToString(dr2["ctype"]), Convert.ToString(dr2["typ"]));
                                if (apiVersion == "V2.0")
                                {
                                    if (pos == "99")
                                    {
                                        pos = "97";
                                    }
                                    InsertPropertyTag(writer, "pos", pos);
                                    InsertPropertyTag(writer, "rchrg", dr2["oldrchrg"]);
                                    InsertPropertyTag(writer, "inv_typ", strInvNature);
                                }
                                else
                                {
                                    InsertPropertyTag(writer, "inum", dr2["oldinum"]);
                                    InsertPropertyTag(writer, "idt", dr2["oldidt"], "D");
                                }


                                InsertPropertyTag(writer, "ntty", dr2["oldntty"]);
                                InsertPropertyTag(writer, "nt_num", dr2["oldnt_num"]);
                                InsertPropertyTag(writer, "nt_dt", dr2["oldnt_dt"], "D");

                                writer.WriteEndObject();
                            }

                            writer.WriteEnd();
                            writer.WriteEndObject();
                        }
                    }
                }
                writer.WriteEnd();
            }
        }

        /// <summary>
        /// Writes cdnur from the Tables[8] notes with an empty cgstin, skipping those whose
        /// invNature is b2cs, nil or blank. When no note survives that test, the property is
        /// omitted. Of the note-level checks, only the V2.0 place-of-supply check adds a note to
        /// the exclusion list; the rest only report, while item problems still reach slot 2 through
        /// LineItemDetail.
        /// </summary>
        private void Createcdnur(JsonWriter writer)
        {
            DataTable dt = this.data.Tables[8];
            String pos = "";
            if (dt.Rows.Count <= 0)
                return;
            DataView dv = dt.DefaultView;
            dv.RowFilter = "isnull(cgstin,'')=''";
            if (this.bContinueOnError)
            {
                if (this.ExclueInvoiceList[2] != null && this.ExclueInvoiceList[2].Trim() != "")
                    dv.RowFilter = dv.RowFilter + " and noteid NOT IN(" + this.ExclueInvoiceList[2].Substring(1) + ")";
            }
            if (dv.Count <= 0)
                return;

            // The first pass only looks for one writable note; sSupType becomes Y at the first one
            // found.
            string sSupType = "N";
            for (int i = 0; i < dv.Count; i++)
            {
                DataRowView dr2 = dv[i];

                String invNature = dr2["invNature"].ToString().ToLower();
                if ((invNature == "b2cs") || (invNature == "nil") || (invNature == "") || (invNature == null))
                    continue;
                sSupType = "Y";
                break;
            }

            if (sSupType == "N")
                return;

            // The count covers the whole filtered view.
            payloadCount = payloadCount + dv.Count;
            writer.WritePropertyName("cdnur");
            writer.WriteStartArray();
            for (int i = 0; i < dv.Count; i++)
            {
                DataRowView dr2 = dv[i];

                string invNature = dr2["invNature"].ToString().ToLower();
                if ((invNature == "b2cs") || (invNature == "nil") || (invNature == "") || (invNature == null))
                    continue;
                writer.WriteStartObject();
                // Export notes become EXPWP when typ is "01" and EXPWOP otherwise; every other
                // nature becomes B2CL.
                if (invNature == "exp")
                {
                    if (dr2["typ"].ToString().ToLower() == "01")
                        InsertPropertyTag(writer, "typ", "EXPWP");
                    else
                        InsertPropertyTag(writer, "typ", "EXPWOP");
                }
                else
                {
                    InsertPropertyTag(writer, "typ", "B2CL");
                }
                if (dr2["Action"].ToString().Trim() == "Delete")
                {
                    InsertPropertyTag(writer, "flag", "D");
                }
                else if (dr2["nt_status"].ToString().Trim() == "D")
                {
                    InsertPropertyTag(writer, "flag", "D");
                }

                pos = dr2["pos"].ToString().Trim();
                if (dr2["pos"] == null || dr2["pos"].ToString().Trim() == "")
                {
                    pos = dr2["state_cd"].ToString().Trim();
                }

                // Under V2.0, a place of supply that is not two characters long is reported for
                // non-export notes, and the note is added to slot 2 through the cdnr type.
                if (apiVersion == "V2.0")
                {
                    if (invNature != "exp" && (pos.Trim().Length != 2))
                    {
                        InsertErrorEntry("State/POS in Debit/Credit Note Not valid/Filled , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "pos", pos, "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                        this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                    }
                }
                else
                {

                    // Outside V2.0 the original invoice fields are checked, but only reported.
                    if (Regex.IsMatch(dr2["inum"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                    {
                        InsertErrorEntry("Invoice Number in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNUR", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                    }

                    if (dr2["inum"].ToString().Trim().Length > 16)
                    {
                        InsertErrorEntry("Invoice Number in Debit/Credit Note should be less than 16 digit , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNUR", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                    }

                    if (String.IsNullOrEmpty(dr2["idt"].ToString()))
                    {
                        InsertErrorEntry("Invoice Date in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNUR", "idt", dr2["idt"].ToString(), "D", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                    }
                }

                if (Regex.IsMatch(dr2["nt_num"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                {
                    InsertErrorEntry("Note Number in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNUR", "nt_num", dr2["nt_num"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                }

                if (dr2["nt_num"].ToString().Trim().Length > 16)
                {
                    InsertErrorEntry("Note Number in Debit/Credit Note should be less than 16 digit , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNUR", "nt_num", dr2["nt_num"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                }

                if (String.IsNullOrEmpty(dr2["nt_dt"].ToString()))
                {
                    InsertErrorEntry("Notice Date in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNUR", "nt_dt", dr2["nt_dt"].ToString(), "D", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                }
                // Export notes under V2.0 carry no pos.
                if (apiVersion == "V2.0")
                {
                    if (invNature != "exp")
                    {
                        InsertPropertyTag(writer, "pos", pos);
                    }
                }
                else
                {
                    InsertPropertyTag(writer, "inum", dr2["inum"]);
                    InsertPropertyTag(writer, "idt", dr2["idt"], "D");
                    if (dr2["isPreGst"].ToString() == "1")
                    {
                        InsertPropertyTag(writer, "p_gst", "Y");
                    }
                    else
                    {
                        InsertPropertyTag(writer, "p_gst", "N");
                    }
                }
                InsertPropertyTag(writer, "val", dr2["val"], "N");
                InsertPropertyTag(writer, "ntty", dr2["ntty"]);
                InsertPropertyTag(writer, "nt_num", dr2["nt_num"]);
                InsertPropertyTag(writer, "nt_dt", dr2["nt_dt"], "D");

                DataRow[] dritems = dr2.Row.GetChildRows("RelInvIdcdnr");
                if (dritems.Length == 0 && dr2["Action"].ToString().Trim() != "Delete" && dr2["nt_status"].ToString().Trim() != "D")
                {
                    InsertErrorEntry("Notes does not contains any line item , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNUR", "nt_dt", dr2["nt_dt"].ToString(), "D", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                }

                bool expt = false;

                // pos is passed raw; for cdnur, LineItemDetail always places the tax in iamt.
                LineItemDetail(writer, dritems, "cdnur", pos, dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["noteid"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString(), expt);

                writer.WriteEndObject();

            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Deletion form of cdnur, built from the Tables[23] rows with an empty oldcgstin. Each
        /// note gets flag D, a type from oldinvNature and oldtyp, then pos or the old invoice
        /// fields depending on the version, and the old note fields. Unlike the live writer, no
        /// nature is skipped.
        /// </summary>
        private void CreatecdnurDel(JsonWriter writer)
        {
            DataTable dt = this.data.Tables[23];
            String pos = "";
            if (dt.Rows.Count <= 0)
                return;
            DataView dv = dt.DefaultView;
            dv.RowFilter = "isnull(oldcgstin,'')=''";
            if (dv.Count <= 0)
                return;
            payloadCount = payloadCount + dv.Count;
            writer.WritePropertyName("cdnur");
            writer.WriteStartArray();
            for (int i = 0; i < dv.Count; i++)
            {
                DataRowView dr2 = dv[i];
                string invNature = dr2["oldinvNature"].ToString().ToLower();
                pos = dr2["oldpos"].ToString().Trim();
                if (dr2["oldpos"] == null || dr2["oldpos"].ToString().Trim() == "")
                {
                    pos = dr2["oldstate_cd"].ToString().Trim();
                }

                writer.WriteStartObject();
                InsertPropertyTag(writer, "flag", "D");
                if (invNature == "exp")
                {
                    if (dr2["oldtyp"].ToString().ToLower() == "01")
                        InsertPropertyTag(writer, "typ", "EXPWP");
                    else
                        InsertPropertyTag(writer, "typ", "EXPWOP");
                }
                else
                {
                    InsertPropertyTag(writer, "typ", "B2CL");
                }
                if (apiVersion == "V2.0")
                {
                    if (invNature != "exp")
                    {
                        InsertPropertyTag(writer, "pos", pos);
                    }
                }
                else
                {
                    InsertPropertyTag(writer, "inum", dr2["oldinum"]);
                    InsertPropertyTag(writer, "idt", dr2["oldidt"], "D");
                }

                InsertPropertyTag(writer, "ntty", dr2["oldntty"]);
                InsertPropertyTag(writer, "nt_num", dr2["oldnt_num"]);
                InsertPropertyTag(writer, "nt_dt", dr2["oldnt_dt"], "D");

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes hsn from Tables[10] as one object holding a data array. Values go out as stored:
        /// numbers through ConvertToNum, cess rate and amount fixed at 0, and sply_ty joined from
        /// sale_type and nature in upper case. Nothing is validated or counted.
        /// </summary>
        private void Createhsn(JsonWriter writer)
        {
            DataTable dt = this.data.Tables[10];
            if (dt.Rows.Count <= 0)
                return;
            DataView dv = dt.DefaultView;
            writer.WritePropertyName("hsn");
            writer.WriteStartArray();
            writer.WriteStartObject();
            writer.WritePropertyName("data");
            writer.WriteStartArray();


            for (int i = 0; i < dv.Count; i++)
            {
                DataRowView dr = dv[i];

                writer.WriteStartObject();
                writer.WritePropertyName("num");
                // num is the 1-based position in the view.
                writer.WriteValue(i + 1);
                writer.WritePropertyName("ty");
                writer.WriteValue(dr["ty"].ToString());
                writer.WritePropertyName("hsn_sc");
                writer.WriteValue(dr["hsn_sc"].ToString());

                writer.WritePropertyName("txval");
                writer.WriteValue(ConvertToNum(dr["txval"]));
                writer.WritePropertyName("irt");
                writer.WriteValue(ConvertToNum(dr["irt"]));
                writer.WritePropertyName("iamt");
                writer.WriteValue(ConvertToNum(dr["iamt"]));

                writer.WritePropertyName("crt");
                writer.WriteValue(ConvertToNum(dr["crt"]));
                writer.WritePropertyName("camt");
                writer.WriteValue(ConvertToNum(dr["camt"]));

                writer.WritePropertyName("srt");
                writer.WriteValue(ConvertToNum(dr["srt"]));
                writer.WritePropertyName("samt");
                writer.WriteValue(ConvertToNum(dr["samt"]));

                writer.WritePropertyName("csrt");
                writer.WriteValue(0);
                writer.WritePropertyName("csamt");
                writer.WriteValue(0);
                writer.WritePropertyName("desc");
                writer.WriteValue(dr["desc"].ToString());
                writer.WritePropertyName("uqc");
                writer.WriteValue(dr["itemunit"]);
                writer.WritePropertyName("qty");
                writer.WriteValue(ConvertToNum(dr["qty"]));

                writer.WritePropertyName("sply_ty");
                writer.WriteValue(dr["sale_type"].ToString().ToUpper() + dr["nature"].ToString().ToUpper());
                writer.WriteEndObject();
            }
            writer.WriteEnd();
            writer.WriteEndObject();
            writer.WriteEnd();
        }
        /// <summary>
        /// Writes hsn from Tables[19] with validation. When every row has upload_status D, the
        /// object gets flag D and contains only those rows; otherwise the D rows are skipped. For
        /// iyear after 2020, except period 4 of 2021, iflg is 1. That writes val as 0, treats codes
        /// starting with 99 as services with uqc NA and qty 0, and requires the rate to match a
        /// listed slab.
        /// </summary>
        private void Createhsn_new(JsonWriter writer)
        {
            bool delFlag = false;
            InvMarked = false;
            DataTable dt = this.data.Tables[19];
            if (dt.Rows.Count <= 0)
                return;
            // In a continue-on-error run, any HSN entry listed earlier drops the whole section,
            // since slot 5 holds row numbers rather than a filter.
            if (this.bContinueOnError)
            {
                if (this.ExclueInvoiceList[5] != null && this.ExclueInvoiceList[5].Trim() != "")
                    return;
            }
            DataView dv = dt.DefaultView;
            // With no D rows, or with a mix, delFlag stays false; a mix therefore drops the D
            // rows.
            if (dt.Select("upload_status='D'").Length != 0)
            {
                if (dt.Select("upload_status='D'").Length == dt.Rows.Count)
                    delFlag = true;
            }
            // All rows are counted, including those the delFlag test skips.
            payloadCount = payloadCount + dv.Count;
            int iflg = 0;

            // Examples: iyear 2021 with period 4 gives 0, iyear 2021 with period 5 gives 1, and
            // any iyear up to 2020 gives 0.
            if (this.iyear > 2020)
            {
                if (this.iyear == 2021 && this.iperiod == 4)
                    iflg = 0;
                else
                    iflg = 1;
            }
            else
            {
                iflg = 0;
            }

            writer.WritePropertyName("hsn");
            writer.WriteStartObject();
            if (delFlag == true)
            {
                writer.WritePropertyName("flag");
                writer.WriteValue("D");
            }
            writer.WritePropertyName("data");
            writer.WriteStartArray();

            for (int i = 0; i < dv.Count; i++)
            {
                InvMarked = false;
                DataRowView dr = dv[i];
                if (delFlag == true && dr["upload_status"].ToString().Trim() != "D")
                {
                    continue;
                }
                if (delFlag == false && dr["upload_status"].ToString().Trim() == "D")
                {
                    continue;
                }
               
                writer.WriteStartObject();

                // num is the position in the whole view, so skipped rows leave gaps in the
                // numbering.
                InsertPropertyTag(writer, "num", i + 1, "I");
                // hsn_sc is written when present or when desc is empty. desc is written when
                // present or when hsn_sc is empty. So a row with both values gets both fields, and
                // a row with neither writes hsn_sc "" and desc "".
                if (dr["hsn_sc"].ToString().Trim() != "" || dr["desc"].ToString().Trim() == "")
                {
                    InsertPropertyTag(writer, "hsn_sc", dr["hsn_sc"].ToString().Trim());
                    if (Regex.IsMatch(dr["hsn_sc"].ToString().Trim(), HSN_REGEX_PATTERN) == false)
                    {
                        InsertErrorEntry("HSN Code in hsn summary Not valid ", "HSN", "hsn_sc", dr["hsn_sc"].ToString(), "S", "", "N", dr["sno"].ToString());
                        this.MakeErrInvoiceStr(dr["sno"].ToString(), "hsn");
                    }
                    // Lengths outside 2 to 8 are reported; the turnover rule below may raise the
                    // minimum.
                    if (dr["hsn_sc"].ToString().Trim().Length > 8 || dr["hsn_sc"].ToString().Trim().Length < 2)
                    {
                        InsertErrorEntry("HSN Code in hsn summary Not valid (2 to 8 digit)", "HSN", "hsn_sc", dr["hsn_sc"].ToString(), "S", "", "N", dr["sno"].ToString());
                        this.MakeErrInvoiceStr(dr["sno"].ToString(), "hsn");
                    }
                }

                if (iflg == 1)
                {
                    InsertPropertyTag(writer, "val", "0", "N");
                }
                else
                {
                    InsertPropertyTag(writer, "val", dr["val"].ToString(), "N");
                }

                InsertPropertyTag(writer, "txval", dr["txval"].ToString(), "N");
                InsertPropertyTag(writer, "iamt", dr["iamt"].ToString(), "N");

                InsertPropertyTag(writer, "camt", dr["camt"].ToString(), "N");
                InsertPropertyTag(writer, "samt", dr["samt"].ToString(), "N");

                // Cess is read from CessAmt but written as csamt.
                InsertPropertyTag(writer, "csamt", dr["CessAmt"].ToString(), "N");
                if (dr["hsn_sc"].ToString().Trim() == "" || dr["desc"].ToString().Trim() != "")
                {
                    InsertPropertyTag(writer, "desc", dr["desc"].ToString().Trim());
                    if (dr["desc"].ToString().Trim().Length > 30)
                    {
                        InsertErrorEntry("HSN Description in hsn summary Not valid (up to 30 digit)", "HSN", "hsn_sc", dr["desc"].ToString(), "S", "", "N", dr["sno"].ToString());
                        this.MakeErrInvoiceStr(dr["sno"].ToString(), "hsn");
                    }
                }

                // From iyear 2021 on, a turnover up to 50000000 needs at least 4 digits and a
                // higher turnover at least 6. With agtto 0 from a missing ginfo row, the 4-digit
                // rule applies.
                if (iyear > 2020)
                {
                    if (this.agtto <= 50000000)
                    {
                        if (dr["hsn_sc"].ToString().Trim().Length < 4)
                        {
                            InsertErrorEntry("HSN Code in hsn summary Not valid (4 to 8 digit)", "HSN", "hsn_sc", dr["hsn_sc"].ToString(), "S", "", "N", dr["sno"].ToString());
                            this.MakeErrInvoiceStr(dr["sno"].ToString(), "hsn");
                        }
                    }
                    else
                    {
                        if (dr["hsn_sc"].ToString().Trim().Length < 6)
                        {
                            InsertErrorEntry("HSN Code in hsn summary Not valid (6 to 8 digit)", "HSN", "hsn_sc", dr["hsn_sc"].ToString(), "S", "", "N", dr["sno"].ToString());
                            this.MakeErrInvoiceStr(dr["sno"].ToString(), "hsn");
                        }
                    }
                }

                // When ItemUnit is filled, a service under iflg 1 writes NA. Otherwise a unit
                // longer than 3 characters, or one rejected by CheckUqc, is reported and no uqc is
                // written, while a valid unit is written upper-cased. Separately, NA is reported
                // for any code of two or more characters that does not start with 99.
                if (dr["ItemUnit"].ToString().Trim() != "")
                {
                    if (iflg == 1 && dr["hsn_sc"].ToString().Trim().Length >= 2 && dr["hsn_sc"].ToString().Trim().Substring(0, 2) == "99")
                    {
                        InsertPropertyTag(writer, "uqc", "NA");
                    }
                    else if (dr["ItemUnit"].ToString().Trim().Length > 3)
                    {                       
                        InsertErrorEntry("HSN Unit Code in hsn summary Not valid", "HSN", "ItemUnit", dr["ItemUnit"].ToString(), "S", "", "N", dr["sno"].ToString());
                        this.MakeErrInvoiceStr(dr["sno"].ToString(), "hsn");
                    }
                    else if (!CheckUqc(dr["ItemUnit"].ToString().Trim().ToUpper()))
                    {                        
                        InsertErrorEntry("HSN Unit Code in hsn summary Not valid", "HSN", "ItemUnit", dr["ItemUnit"].ToString(), "S", "", "N", dr["sno"].ToString());
                        this.MakeErrInvoiceStr(dr["sno"].ToString(), "hsn");
                    }
                    else
                    {
                        InsertPropertyTag(writer, "uqc", dr["ItemUnit"].ToString().ToUpper());
                    }

                    if (dr["ItemUnit"].ToString().Trim() == "NA" && dr["hsn_sc"].ToString().Trim().Length >= 2 && dr["hsn_sc"].ToString().Trim().Substring(0, 2) != "99")
                    {
                        InsertErrorEntry("UQC NA applicable in case of service and not for goods", "HSN", "ItemUnit", dr["ItemUnit"].ToString(), "S", "", "N", dr["sno"].ToString());
                        this.MakeErrInvoiceStr(dr["sno"].ToString(), "hsn");
                    }
                }
                else
                {
                    // Without a unit, only services under iflg 1 pass, with NA; every other row is
                    // reported and gets no uqc.
                    if (iflg == 1 && dr["hsn_sc"].ToString().Trim().Length >= 2 && dr["hsn_sc"].ToString().Trim().Substring(0, 2) == "99")
                    {
                        InsertPropertyTag(writer, "uqc", "NA");
                    }
                    else
                    {                       
                        InsertErrorEntry("HSN Unit (UQC) in hsn summary Not filled", "HSN", "ItemUnit", dr["ItemUnit"].ToString(), "S", "", "N", dr["sno"].ToString());
                        this.MakeErrInvoiceStr(dr["sno"].ToString(), "hsn");
                    }
                }

                // Services under iflg 1 always send qty 0, whatever quantity is stored.
                if (iflg == 1 && dr["hsn_sc"].ToString().Trim().Length >= 2 && dr["hsn_sc"].ToString().Trim().Substring(0, 2) == "99")
                {
                    InsertPropertyTag(writer, "qty", "0", "N");
                }
                else
                {
                    InsertPropertyTag(writer, "qty", dr["qty"].ToString(), "N");
                }

                if (iflg == 1)
                {
                    String rt = "0";
                    // A blank rate is reported but not added to the exclusion list, and rt stays
                    // "0".
                    if (dr["rate"].ToString().Trim() == "")
                    {
                        InsertErrorEntry("Item rate in hsn summary Not filled", "HSN", "rate", dr["rate"].ToString(), "S", "", "N", dr["sno"].ToString());
                    }
                    else
                    {
                        // These are the allowed rates. A rate is accepted when its decimal value
                        // equals one slab, so "18.00" matches "18", and the slab text rather than
                        // the stored text is written.
                        String RtSlab = "0,0.1,0.25,1,1.5,3,5,6,7.5,12,18,28";

                        string[] slabRts = RtSlab.Split(',');
                        bool flTemp = false;
                        Decimal arrRt = 0;
                        Decimal tRt = 0;
                        Decimal.TryParse(dr["rate"].ToString().Trim(), out tRt);

                        for (int iflgRt = 0; iflgRt < slabRts.Length; iflgRt++)
                        {
                            arrRt = 0;
                            Decimal.TryParse(slabRts[iflgRt].ToString().Trim(), out arrRt);
                            if (arrRt == tRt)
                            {
                                flTemp = true;
                                rt = slabRts[iflgRt].ToString().Trim();
                                break;
                            }
                        }

                        // A rate outside the slabs is reported but not added to the exclusion
                        // list, and rt stays "0".
                        if (flTemp == false)
                        {
                            InsertErrorEntry("Item rate " + dr["rate"].ToString() + " in hsn summary Not valid in hsn " + dr["hsn_sc"].ToString() + " ", "HSN", "rate", dr["rate"].ToString(), "S", "", "N", dr["sno"].ToString());
                        }
                    }

                    // Decides the number form. "7.5" parses as 7.5 for Double but fails for Int32,
                    // which leaves 0, so the difference of 7.5 writes a decimal. "18" gives 18 and
                    // 18, so rt goes out as an integer.
                    Double.TryParse(rt, out double dummy_1);
                    Int32.TryParse(rt, out int dummy_2);

                    if ((dummy_1 - dummy_2) > 0)
                    {
                        InsertPropertyTag(writer, "rt", rt.ToString(), "N");
                    }
                    else
                    {
                        InsertPropertyTag(writer, "rt", rt.ToString(), "I");
                    }

                    // A zero rate together with any positive IGST, CGST, SGST or cess is reported.
                    if (rt == "0")
                    {
                        decimal tIamt = 0;
                        decimal tCamt = 0;
                        decimal tSamt = 0;
                        decimal tCess = 0;
                        decimal.TryParse(dr["iamt"].ToString(), out tIamt);
                        decimal.TryParse(dr["camt"].ToString(), out tCamt);
                        decimal.TryParse(dr["samt"].ToString(), out tSamt);
                        decimal.TryParse(dr["CessAmt"].ToString(), out tCess);
                        if (tIamt + tCamt + tSamt + tCess > 0)
                        {
                            InsertErrorEntry("Item rate " + dr["rate"].ToString() + " in hsn summary Not valid in hsn " + dr["hsn_sc"].ToString() + " ", "HSN", "rate", dr["rate"].ToString(), "S", "", "N", dr["sno"].ToString());
                        }
                    }
                }

                writer.WriteEndObject();
            }

            writer.WriteEnd();
            writer.WriteEndObject();
        }

        /// <summary>
        /// Exact, case-sensitive lookup in the comma-separated list; the list is split again on
        /// every call.
        /// </summary>
        private Boolean CheckUqcold(String uqc)
        {
            if (Array.IndexOf("BAG,BAL,BDL,BKL,BOU,BOX,BTL,BUN,CAN,CBM,CCM,CMS,CTN,DOZ,DRM,GGK,GMS,GRS,GYD,KGS,KLR,KME,MLT,MTR,MTS,NOS,PAC,PCS,PRS,QTL,ROL,SET,SQF,SQM,SQY,TBS,TGM,THD,TON,TUB,UGS,UNT,YDS,OTH".Split(','), uqc) >= 0)
                return true;
            return false;
        }
        
        /// <summary>
        /// Writes doc_issue from the Tables[20] rows with any positive total, cancelled or net
        /// issued count, grouped by naturofdocID. Returns with no output when no row passes, or
        /// when slot 6 holds entries in a continue-on-error run. Each document row is checked for
        /// serial numbers and non-negative counts; failures are reported and add the nature id to
        /// slot 6.
        /// </summary>
        private void CreateDocIssued(JsonWriter writer)
        {
            DataView dv1 = this.data.Tables[20].DefaultView;
            // isnull treats missing counts as 0, so a row that is empty or all zeros is dropped.
            dv1.RowFilter = "isnull(totno,0)>0 or isnull(cancelled,0) >0 or isnull(netissued,0)>0";
            DataTable tbDocs = dv1.ToTable();

            if (tbDocs.Rows.Count <= 0)
                return;

            DataView dv = tbDocs.DefaultView;
            // Distinct nature ids of the filtered copy; each becomes one doc_det entry with
            // doc_num written as an integer.
            DataTable st1 = dv.ToTable(true, "naturofdocID");
            if (st1.Rows.Count <= 0)
                return;
            if (this.bContinueOnError)
            {
                if (this.ExclueInvoiceList[6] != null && this.ExclueInvoiceList[6].Trim() != "")
                    return;
            }

            // Counts the rows of the filtered copy.
            payloadCount += dv.Count;
            InvMarked = false;

            writer.WritePropertyName("doc_issue");
            writer.WriteStartObject();

            writer.WritePropertyName("doc_det");
            writer.WriteStartArray();
            foreach (DataRow dr1 in st1.Rows)
            {
                writer.WriteStartObject();
                InsertPropertyTag(writer, "doc_num", dr1["naturofdocID"], "I");

                // The filter is applied to the copy's own view, not to Tables[20].
                dv.RowFilter = String.Format("naturofdocID = '{0}'", dr1["naturofdocID"]);

                writer.WritePropertyName("docs");
                writer.WriteStartArray();
                for (int i = 0; i < dv.Count; i++)
                {
                    DataRowView dr = dv[i];

                    writer.WriteStartObject();
                    // num restarts at 1 inside each nature.
                    InsertPropertyTag(writer, "num", i + 1, "I");
                    if (Regex.IsMatch(dr["srfrom"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                    {
                        InsertErrorEntry("In Documents Issued During the Tax Period  Document Nature: " + dr["naturofdocNM"].ToString() + " From Sr No Not Valid ", "docissue", "srfrom", dr["srfrom"].ToString(), "S", "", "N", dr1["naturofdocID"].ToString(), dr["srfrom"].ToString());
                        this.MakeErrInvoiceStr(dr1["naturofdocID"].ToString(), "doc");
                    }
                    if (dr["srfrom"].ToString().Trim().Length > 16)
                    {
                        InsertErrorEntry("In Documents Issued During the Tax Period  Document Nature: " + dr["naturofdocNM"].ToString() + " From Sr No should be less than 16 digit ", "docissue", "srfrom", dr["srfrom"].ToString(), "S", "", "N", dr1["naturofdocID"].ToString(), dr["srfrom"].ToString());
                        this.MakeErrInvoiceStr(dr1["naturofdocID"].ToString(), "doc");
                    }
                    if (Regex.IsMatch(dr["srto"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                    {
                        InsertErrorEntry("In Documents Issued During the Tax Period  Document Nature: " + dr["naturofdocNM"].ToString() + " To Sr No Not Valid ", "docissue", "srto", dr["srto"].ToString(), "S", "", "N", dr1["naturofdocID"].ToString(), dr["srto"].ToString());
                        this.MakeErrInvoiceStr(dr1["naturofdocID"].ToString(), "doc");
                    }

                    if (dr["srto"].ToString().Trim().Length > 16)
                    {
                        InsertErrorEntry("In Documents Issued During the Tax Period  Document Nature: " + dr["naturofdocNM"].ToString() + " To Sr No should be less than 16 digit ", "docissue", "srto", dr["srto"].ToString(), "S", "", "N", dr1["naturofdocID"].ToString(), dr["srto"].ToString());
                        this.MakeErrInvoiceStr(dr1["naturofdocID"].ToString(), "doc");
                    }

                    // A serial of "0" counts as blank, as does an empty one.
                    if (dr["srfrom"].ToString().Trim() == "" || dr["srfrom"].ToString().Trim() == "0")
                    {
                        InsertErrorEntry("In Documents Issued During the Tax Period  Document Nature: " + dr["naturofdocNM"].ToString() + " From Sr No cannot be blank ", "docissue", "srfrom", dr["srfrom"].ToString(), "S", "", "N", dr1["naturofdocID"].ToString(), dr["srfrom"].ToString());
                        this.MakeErrInvoiceStr(dr1["naturofdocID"].ToString(), "doc");
                    }
                    if (dr["srto"].ToString().Trim() == "" || dr["srto"].ToString().Trim() == "0")
                    {
                        InsertErrorEntry("In Documents Issued During the Tax Period  Document Nature: " + dr["naturofdocNM"].ToString() + " To Sr No cannot be blank ", "docissue", "srto", dr["srto"].ToString(), "S", "", "N", dr1["naturofdocID"].ToString(), dr["srto"].ToString());
                        this.MakeErrInvoiceStr(dr1["naturofdocID"].ToString(), "doc");
                    }
                    if (ConvertToNum(dr["totno"]) < 0)
                    {
                        InsertErrorEntry("In Documents Issued During the Tax Period  Document Nature: " + dr["naturofdocNM"].ToString() + " Total Number of Docs should be positive ", "docissue", "totno", dr["totno"].ToString(), "N", "", "N", dr1["naturofdocID"].ToString(), dr["totno"].ToString());
                        this.MakeErrInvoiceStr(dr1["naturofdocID"].ToString(), "doc");
                    }
                    if (ConvertToNum(dr["cancelled"]) < 0)
                    {
                        InsertErrorEntry("In Documents Issued During the Tax Period  Document Nature: " + dr["naturofdocNM"].ToString() + " Cancelled Docs should be positive ", "docissue", "cancelled", dr["cancelled"].ToString(), "N", "", "N", dr1["naturofdocID"].ToString(), dr["cancelled"].ToString());
                        this.MakeErrInvoiceStr(dr1["naturofdocID"].ToString(), "doc");
                    }
                    if (ConvertToNum(dr["netissued"]) < 0)
                    {
                        InsertErrorEntry("In Documents Issued During the Tax Period  Document Nature: " + dr["naturofdocNM"].ToString() + " Net issued of Docs should be positive ", "docissue", "net_issue", dr["netissued"].ToString(), "N", "", "N", dr1["naturofdocID"].ToString(), dr["netissued"].ToString());
                        this.MakeErrInvoiceStr(dr1["naturofdocID"].ToString(), "doc");
                    }

                    // Serials go out as trimmed text; the three counts go out as integers through
                    // ConvertToInt.
                    InsertPropertyTag(writer, "from", dr["srfrom"].ToString());
                    InsertPropertyTag(writer, "to", dr["srto"].ToString());
                    InsertPropertyTag(writer, "totnum", dr["totno"].ToString(), "I");
                    InsertPropertyTag(writer, "cancel", dr["cancelled"].ToString(), "I");
                    InsertPropertyTag(writer, "net_issue", dr["netissued"].ToString(), "I");

                    writer.WriteEndObject();
                }
                writer.WriteEnd();
                writer.WriteEndObject();
            }
            writer.WriteEnd();
            writer.WriteEndObject();
        }

        /// <summary>
        /// Exact, case-sensitive text match. Any other text, including null, returns 1, the same
        /// value as the first case.
        /// </summary>
        private short GetDocNature(String docnature)
        {
            short inat = 1;
            //1-Invoices for outward supply
            //2-Invoices for inward supply from unregistered person
            //3-Revised Invoice
            //4-Debit Note
            //5-Credit Note
            //6-Receipt voucher
            //7-Payment Voucher
            //8-Refund voucher
            //9-Delivery Challan for job work
            //10-delivery Challan for supply on approval
            //11-Delivery Challan in case of liquid gas
            //12-Delivery Challan in cases other than by way of supply (excluding at S no. 9 to 11)
            switch (docnature)
            {
                case "Invoices for outward supply":
                    inat = 1;
                    break;
                case "Invoices for inward supply from unregistered person":
                    inat = 2;
                    break;
                case "Revised Invoice":
                    inat = 3;
                    break;
                case "Debit Note":
                    inat = 4;
                    break;
                case "Credit Note":
                    inat = 5;
                    break;
                case "Receipt voucher":
                    inat = 6;
                    break;
               case "Payment Voucher":
                    inat = 7;
                    break;
                case "Refund voucher":
                    inat = 8;
                    break;
                case "Delivery Challan for job work":
                    inat = 9;
                    break;
                case "Delivery Challan for supply on approval":
                    inat = 10;
                    break;
                case "Delivery Challan in case of liquid gas":
                    inat = 11;
                    break;
                case "Delivery Challan in cases other than by way of supply (excluding at S no. 9 to 11)":
                    inat = 12;
                    break;
                default:
                    inat = 1;
                    break;
            }
            return inat;
        }

        /// <summary>
        /// The overloads fill the missing arguments with empty strings and isSez false, so errors
        /// raised through these forms carry no invoice or party details.
        /// </summary>
        private void LineItemDetail(JsonWriter writer, DataRow[] dritems, String InvType, string pos)
        {
            LineItemDetail(writer, dritems, InvType, pos, "", "", "");
        }

        private void LineItemDetail(JsonWriter writer, DataRow[] dritems, String InvType, string pos, string inum, string idt, string invid)
        {
            LineItemDetail(writer, dritems, InvType, pos, inum, idt, invid, "", "");
        }

        private void LineItemDetail(JsonWriter writer, DataRow[] dritems, String InvType, string pos, string inum, string idt, string invid, string gstin, string cname)
        {
            LineItemDetail(writer, dritems, InvType, pos, inum, idt, invid, gstin, cname, false);
        }

        /// <summary>
        /// Writes the itms array for one record, or nothing when there are no items. Each item is
        /// checked for an invalid rate, negative amounts and tax placed in the wrong component,
        /// with note wording for the cdn types; failures add the record to the exclusion list by
        /// InvType. A different state, or types b2cl, b2cla, cdnur and cdnura, gives the IGST
        /// branch. The same state, for b2b, exp, at and cdnr types and their amendments, gives CGST
        /// and SGST.
        /// </summary>
        private void LineItemDetail(JsonWriter writer, DataRow[] dritems, String InvType, string pos, string inum, string idt, string invid, string gstin, string cname, bool isSez)
        {
            decimal rt, amt;
            rt = 0;
            amt = 0;

            if (dritems.Length == 0)
                return;

            writer.WritePropertyName("itms");
            writer.WriteStartArray();

            for (int i = 0; i < dritems.Length; i++)
            {

                DataRow dr = dritems[i];
                rt = 0;
                writer.WriteStartObject();

                // exp, expa and at items are flat objects; other types wrap the fields in itm_det,
                // with a num beside it.
                if (InvType != "exp" && InvType != "expa" && InvType != "at")
                {
                    InsertPropertyTag(writer, "num", i + 1, "I");
                    writer.WritePropertyName("itm_det");
                    writer.WriteStartObject();
                }


                if (dr["Rate"].ToString() != "")
                {
                    if (!CheckRate(Convert.ToDouble(dr["Rate"])))
                    {
                        if (InvType.ToString() == "cdnur" || InvType.ToString() == "cdnr" || InvType.ToString() == "cdnura" || InvType.ToString() == "cdnra")
                        {
                            InsertErrorEntry("Item Rate in Credit/Debit Not valid Note No:" + inum + " ,Date:" + idt, InvType, "Rate", dr["Rate"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                            this.MakeErrInvoiceStr(invid, InvType);
                        }
                        else
                        {
                            InsertErrorEntry("Item Rate in Invoice Not valid Invoice No:" + inum + " ,Date:" + idt, InvType, "Rate", dr["Rate"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                            this.MakeErrInvoiceStr(invid, InvType);
                        }

                    }
                }


                rt = (decimal)ConvertToNum(dr["Rate"]);
                // b2cl types write rt before txval; all other types write it after txval.
                if (InvType == "b2cl" || InvType == "b2cla")
                { InsertPropertyTag(writer, "rt", dr["Rate"], "N"); }

                // Invoices take txval from the item's txval; the four note types take it from the
                // item's val.
                if (InvType != "cdnr" && InvType != "cdnur" && InvType != "cdnra" && InvType != "cdnura")
                {
                    InsertPropertyTag(writer, "txval", dr["txval"], "N");
                    amt = (decimal)ConvertToNum(dr["txval"]);
                    if (ConvertToNum(dr["txval"]) < 0)
                    {
                        InsertErrorEntry("Item Taxable value cannot be negative Invoice No:" + inum + " ,Date:" + idt, InvType, "val", dr["txval"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                        this.MakeErrInvoiceStr(invid, InvType);
                    }

                }
                else
                {
                    if (ConvertToNum(dr["val"]) < 0)
                    {
                        InsertErrorEntry("Item Taxable value cannot be negative Credit/Debit Note No:" + inum + " ,Date:" + idt, InvType, "val", dr["val"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                        this.MakeErrInvoiceStr(invid, InvType);
                    }
                    amt = (decimal)ConvertToNum(dr["val"]);
                    InsertPropertyTag(writer, "txval", dr["val"], "N");
                }

                if (InvType != "b2cl" && InvType != "b2cla")
                {
                    InsertPropertyTag(writer, "rt", dr["Rate"], "N");
                }
                // Example: pos "29" with SupStateCode "27" enters this branch. So does any b2cl or
                // cdnur item, and any item with a positive iamt, even in the supplier's own state.
                // iamt is written, and CGST or SGST on the item is then reported.
                if ((pos.Trim() != this.SupStateCode.Trim()) || (InvType == "b2cl" || InvType == "cdnur" || InvType == "b2cla" || InvType == "cdnura") || ConvertToNum(dr["iamt"]) > 0)
                {
                    if (ConvertToNum(dr["iamt"]) != 0)
                    {
                        Math.Round(((amt * rt) / 100), 2, MidpointRounding.AwayFromZero);
                    }
                    InsertPropertyTag(writer, "iamt", dr["iamt"], "N");

                    if (ConvertToNum(dr["camt"]) != 0 || ConvertToNum(dr["samt"]) != 0)
                    {
                        if (InvType != "cdnr" && InvType != "cdnur" && InvType != "cdnra" && InvType != "cdnura")
                        {
                            InsertErrorEntry("Invoice is InterState and Tax for CGST and SGST entered, please check Invoice No:" + inum + " ,Date:" + idt, InvType, "samt", dr["samt"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                        }
                        else
                        {
                            InsertErrorEntry("Credit/Debit Note is InterState and Tax for CGST and SGST entered, please check Note No:" + inum + " ,Date:" + idt, InvType, "samt", dr["samt"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                        }

                        this.MakeErrInvoiceStr(invid, InvType);
                    }
                }

                // Same-state items of these types write camt and samt. IGST on them is reported
                // unless the record is SEZ or EOU and both CGST and SGST are 0: an SEZ item with
                // iamt 18 and no CGST passes, while a regular one does not.
                if (InvType == "b2b" || InvType == "exp" || InvType == "at" || InvType == "cdnr" || InvType == "b2ba" || InvType == "expa" || InvType == "ata" || InvType == "cdnra")
                {
                    if (pos.Trim() == this.SupStateCode.Trim())
                    {
                        if (ConvertToNum(dr["samt"]) != 0 || ConvertToNum(dr["camt"]) != 0)
                        {
                            Math.Round(((amt * rt) / 200), 2, MidpointRounding.AwayFromZero);
                        }
                        InsertPropertyTag(writer, "camt", dr["camt"], "N");
                        InsertPropertyTag(writer, "samt", dr["samt"], "N");

                        if (ConvertToNum(dr["iamt"]) != 0)
                        {
                            if (ConvertToNum(dr["camt"]) != 0 || ConvertToNum(dr["samt"]) != 0 || isSez == false)
                            {
                                if (InvType != "cdnr" && InvType != "cdnur" && InvType != "cdnra" && InvType != "cdnura")
                                {
                                    InsertErrorEntry("Invoice is IntraState and Tax for IGST  entered, please check Invoice No:" + inum + " ,Date:" + idt, InvType, "iamt", dr["iamt"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                                }
                                else
                                {
                                    InsertErrorEntry("Credit/Debit Note is IntraState and Tax for IGST entered, please check Note No:" + inum + " ,Date:" + idt, InvType, "iamt", dr["iamt"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                                }
                                this.MakeErrInvoiceStr(invid, InvType);
                            }
                        }
                    }
                }

                // Each negative tax amount is reported separately; MakeErrInvoiceStr lists the
                // record only once while InvMarked stays set.
                if (ConvertToNum(dr["iamt"]) < 0)
                {
                    if (InvType != "cdnr" && InvType != "cdnur" && InvType != "cdnra" && InvType != "cdnura")
                    {
                        InsertErrorEntry("Item IGST value cannot be negative Invoice No:" + inum + " ,Date:" + idt, InvType, "iamt", dr["iamt"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                    }
                    else
                    {
                        InsertErrorEntry("Item IGST value cannot be negative Credit/Debit Note No:" + inum + " ,Date:" + idt, InvType, "iamt", dr["iamt"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                    }

                    this.MakeErrInvoiceStr(invid, InvType);
                }
                if (ConvertToNum(dr["camt"]) < 0)
                {
                    if (InvType != "cdnr" && InvType != "cdnur" && InvType != "cdnra" && InvType != "cdnura")
                    {
                        InsertErrorEntry("Item CGST value cannot be negative Invoice No:" + inum + " ,Date:" + idt, InvType, "camt", dr["camt"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                    }
                    else
                    {
                        InsertErrorEntry("Item CGST value cannot be negative Credit/Debit Note No:" + inum + " ,Date:" + idt, InvType, "camt", dr["camt"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                    }
                    this.MakeErrInvoiceStr(invid, InvType);
                }
                if (ConvertToNum(dr["samt"]) < 0)
                {
                    if (InvType != "cdnr" && InvType != "cdnur" && InvType != "cdnra" && InvType != "cdnura")
                    {
                        InsertErrorEntry("Item SGST value cannot be negative Invoice No:" + inum + " ,Date:" + idt, InvType, "samt", dr["samt"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                    }
                    else
                    {
                        InsertErrorEntry("Item SGST value cannot be negative Credit/Debit Note No:" + inum + " ,Date:" + idt, InvType, "samt", dr["samt"].ToString(), "N", "", "N", invid, inum, idt, gstin, cname);
                    }
                    this.MakeErrInvoiceStr(invid, InvType);
                }
                // Notes write csamt only when it is positive; invoices always write csamt, using 0
                // when CessAmt is not positive.
                if (InvType == "cdnr" || InvType == "cdnur" ||InvType == "cdnra" || InvType == "cdnura")
                {
                    if (ConvertToNum(dr["csamt"]) > 0)
                    {
                        InsertPropertyTag(writer, "csamt", dr["csamt"], "N");
                    }
                }
                else
                {
                    if (ConvertToNum(dr["CessAmt"]) > 0)
                    {
                        InsertPropertyTag(writer, "csamt", dr["CessAmt"], "N");
                    }
                    else
                    {
                        InsertPropertyTag(writer, "csamt", 0, "N");
                    }
                }

                // Closes itm_det for the wrapped types, then the item object.
                if (InvType != "exp" && InvType != "at"&& InvType != "expa" && InvType != "ata")
                {
                    writer.WriteEndObject();
                }

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes raw item fields: type, HSN code and txval; the IGST rate and amount when pos
        /// differs from SupStateCode; CGST and SGST for b2b, exp and at in the same state; and cess
        /// only when positive. There is no validation and no empty-list test.
        /// </summary>
        private void LineItemDetailv2(JsonWriter writer, DataRow[] dritems, String InvType, string pos)
        {
            writer.WritePropertyName("itms");
            writer.WriteStartArray();

            for (int i = 0; i < dritems.Length; i++)
            {
                DataRow dr = dritems[i];
                writer.WriteStartObject();
                if (InvType != "exp" && InvType != "at")
                {
                    writer.WritePropertyName("num");
                    writer.WriteValue(i + 1);
                    writer.WritePropertyName("itm_det");
                    writer.WriteStartObject();
                }
                writer.WritePropertyName("ty");
                writer.WriteValue(dr["ty"].ToString());
                writer.WritePropertyName("hsn_sc");
                writer.WriteValue(dr["hsn_sc"].ToString());
                writer.WritePropertyName("txval");
                writer.WriteValue(ConvertToNum(dr["txval"]));
                if (pos.Trim() != this.SupStateCode.Trim())
                {
                    writer.WritePropertyName("irt");
                    writer.WriteValue(ConvertToNum(dr["irt"]));
                    writer.WritePropertyName("iamt");
                    writer.WriteValue(ConvertToNum(dr["iamt"]));
                }
                if (InvType == "b2b" || InvType == "exp" || InvType == "at")
                {
                    if (pos.Trim() == this.SupStateCode.Trim())
                    {
                        writer.WritePropertyName("crt");
                        writer.WriteValue(ConvertToNum(dr["crt"]));
                        writer.WritePropertyName("camt");
                        writer.WriteValue(ConvertToNum(dr["camt"]));
                        writer.WritePropertyName("srt");
                        writer.WriteValue(ConvertToNum(dr["srt"]));
                        writer.WritePropertyName("samt");
                        writer.WriteValue(ConvertToNum(dr["samt"]));
                    }
                }
                if (ConvertToNum(dr["CessAmt"]) > 0)
                {
                    writer.WritePropertyName("csrt");
                    writer.WriteValue(ConvertToNum(dr["CessRate"]));
                    writer.WritePropertyName("csamt");
                    writer.WriteValue(ConvertToNum(dr["CessAmt"]));
                }
                if (InvType != "exp" && InvType != "at")
                {
                    writer.WriteEndObject();
                }
                writer.WriteEndObject();
            }
            writer.WriteEnd();

        }

        /// <summary>
        /// Writes advance items with the given advance amount on every item. The rate is the sum of
        /// the component rates whose amounts are non-zero: irt 18 alone gives 18, and crt 9 plus
        /// srt 9 gives 18.
        /// </summary>
        private void LineItemDetailat(JsonWriter writer, DataRow[] dritems, String InvType, string pos,object adamt)
        {
            decimal rt;
            rt = 0;

            writer.WritePropertyName("itms");
            writer.WriteStartArray();

            for (int i = 0; i < dritems.Length; i++)
            {

                DataRow dr = dritems[i];
                rt = 0;
                writer.WriteStartObject();

                InsertPropertyTag(writer, "ad_amt", adamt, "N");

                if (ConvertToNum(dr["CessAmt"]) > 0)
                {
                    InsertPropertyTag(writer, "csamt", dr["CessAmt"], "N");
                }

                // The two tests are complementary, so each item carries either camt and samt or
                // iamt.
                if (pos.Trim() == this.SupStateCode.Trim())
                {
                    InsertPropertyTag(writer, "camt", dr["camt"], "N");
                    InsertPropertyTag(writer, "samt", dr["samt"], "N");
                }
                if (pos.Trim() != this.SupStateCode.Trim())
                {
                    InsertPropertyTag(writer, "iamt", dr["iamt"], "N");
                }

                if (ConvertToNum(dr["iamt"]) != 0)
                {
                    rt = (decimal)ConvertToNum(dr["irt"]);
                }
                if (ConvertToNum(dr["camt"]) != 0)
                {
                    rt += (decimal)ConvertToNum(dr["crt"]);
                }
                if (ConvertToNum(dr["samt"]) != 0)
                {
                    rt += (decimal)ConvertToNum(dr["srt"]);
                }

                InsertPropertyTag(writer, "rt", rt, "N");

                writer.WriteEndObject();
            }
            writer.WriteEnd();

        }

        /// <summary>
        /// Writes b2ba from the amended invoices in Tables[11], grouped by party, with the same
        /// checks as b2b plus the original number and date. The exclusion list is not applied to
        /// these rows. Items come through the relation RelInvIdA, and failures add to slot 0.
        /// </summary>
        private void CreateB2ba(JsonWriter writer)
        {
            DataView dv = this.data.Tables[11].DefaultView;
            DataRow[] dr;
            string pos = "";

            dv.RowFilter = "isnull(nature,'')='b2b'";
            DataTable dt1 = dv.ToTable(true, "ctin");
            if (dt1.Rows.Count <= 0)
                return;
            // Counted after the b2b filter, before grouping.
            payloadCount = payloadCount + dv.Count;
            writer.WritePropertyName("b2ba");
            writer.WriteStartArray();
            string validGstinStr = string.Empty;
            if (this.UnverifiedGSTIN == null)
                this.UnverifiedGSTIN = new List<string>();
            foreach (DataRow dr1 in dt1.Rows)
            {
                if (!string.IsNullOrEmpty(dr1["ctin"].ToString()))
                {
                    writer.WriteStartObject();
                    InsertPropertyTag(writer, "ctin", dr1["ctin"]);
                    // Parties without a registration date are added to UnverifiedGSTIN once per
                    // party.
                    dr = this.tblGstnDb.Select("gstin='" + dr1["ctin"] + "'");
                    if (dr.Length != 0 && dr[0]["rgdt"].ToString() != "")
                    {
                      Convert.ToDateTime(dr[0]["rgdt"]);
                    }
                    else
                    {
                        validGstinStr = validGstinStr + "'" + dr1["ctin"] + "',";
                        this.UnverifiedGSTIN.Add(dr1["ctin"] + "");
                        this.UnverifiedGstnExist = true;
                    }

                    dv.RowFilter = String.Format("ctin = '{0}'", dr1["ctin"]);
                    writer.WritePropertyName("inv");
                    writer.WriteStartArray();
                    for (int i = 0; i < dv.Count; i++)
                    {
                        DataRowView dr2 = dv[i];

                        writer.WriteStartObject();

                        if ((Regex.IsMatch(dr1["ctin"].ToString().Trim(), GSTIN_REGEX_PATTERN) == false) && (Regex.IsMatch(dr1["ctin"].ToString().Trim(), UIN_REGEX_PATTERN) == false))
                        {
                            InsertErrorEntry("GSTIN/UIN in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2ba", "ctin", dr1["ctin"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2ba");
                        }

                        if (isvalidGSTIN(dr1["ctin"].ToString()) == false)
                        {
                            InsertErrorEntry("GSTIN/UIN in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2ba", "ctin", dr1["ctin"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2ba");
                        }

                        if (System.Text.RegularExpressions.Regex.IsMatch(dr1["ctin"].ToString().Trim(), GSTIN_TANBASE_REGEX_PATTERN) == true)
                        {
                            InsertErrorEntry("In given invoice party GSTIN format is found TAN based. , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2ba", "", dr1["ctin"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2ba");
                        }

                        if (Regex.IsMatch(dr2["inum"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                        {
                            InsertErrorEntry("Invoice Number in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2ba", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2ba");
                        }

                        if (dr2["inum"].ToString().Trim().Length > 16)
                        {
                            InsertErrorEntry("Invoice Number in invoice should be less than 16 digit , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2ba", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2ba");
                        }

                        if (String.IsNullOrEmpty(dr2["idt"].ToString()))
                        {
                            InsertErrorEntry("Invoice Date in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2ba", "idt", dr2["idt"].ToString(), "D", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2ba");
                        }

                        // The original number follows the invoice number rules, and a blank
                        // original date is reported.
                        if (Regex.IsMatch(dr2["orginum"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                        {
                            InsertErrorEntry("Original Invoice Number in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2ba", "orginum", dr2["orginum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2ba");
                        }

                        if (dr2["orginum"].ToString().Trim().Length > 16)
                        {
                            InsertErrorEntry("Original Invoice Number in invoice should be less than 16 digit , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2ba", "orginum", dr2["orginum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2ba");
                        }

                        if (String.IsNullOrEmpty(dr2["orgidt"].ToString()))
                        {
                            InsertErrorEntry("Original Invoice Date in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2ba", "orgidt", dr2["orgidt"].ToString(), "D", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2ba");
                        }

                        // An empty pos falls back to state_cd; 99 and 25 are remapped just before
                        // writing.
                        pos = dr2["pos"].ToString().Trim();
                        if (dr2["pos"] == null || dr2["pos"].ToString().Trim() == "")
                        {
                            pos = dr2["state_cd"].ToString().Trim();
                        }
                        InsertPropertyTag(writer, "inum", dr2["inum"]);
                        InsertPropertyTag(writer, "idt", dr2["idt"], "D");

                        InsertPropertyTag(writer, "oinum", dr2["orginum"]);
                        InsertPropertyTag(writer, "oidt", dr2["orgidt"], "D");

                        // Only inv_status D sets the flag here; Action is not read.
                        if (dr2["inv_status"].ToString().Trim() == "D")
                        {
                            InsertPropertyTag(writer, "flag", "D");
                        }
                        InsertPropertyTag(writer, "val", dr2["val"], "N");
                        if (pos == "99")
                        {
                            pos = "97";
                        }
                        else if (pos == "25")
                        { pos = "26"; }

                        InsertPropertyTag(writer, "pos", pos);
                        // Only an exact "Y" gives Y here; lower-case "y" gives N.
                        if (dr2["rchrg"].ToString() != "" && dr2["rchrg"].ToString() == "Y")
                            InsertPropertyTag(writer, "rchrg", "Y");
                        else
                            InsertPropertyTag(writer, "rchrg", "N");

                        bool blnflag = false;
                        if (dr2["ctype"] != null && dr2["ctype"] + "" != "")
                        {
                            if (Convert.ToString(dr2["ctype"]) == "SEZ")
                            {
                                if (dr2["ex_tp"].ToString() == "01")
                                    InsertPropertyTag(writer, "inv_typ", "SEWP");
                                else
                                    InsertPropertyTag(writer, "inv_typ", "SEWOP");
                                blnflag = true;
                            }
                            else if (Convert.ToString(dr2["ctype"]) == "EOU")
                            {
                                blnflag = true;
                                InsertPropertyTag(writer, "inv_typ", "DE");
                            }
                            else
                            {
                                InsertPropertyTag(writer, "inv_typ", "R");
                            }
                        }
                        else
                        {
                            InsertPropertyTag(writer, "inv_typ", "R");
                        }

                        // An amended invoice with no items is reported whatever its status.
                        DataRow[] dritems = dr2.Row.GetChildRows("RelInvIdA");
                        if (dritems.Length == 0)
                        {
                            InsertErrorEntry("Invoice does not contains any line item, Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2ba", "val", dr2["val"].ToString(), "N", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2ba");
                        }

                        LineItemDetail(writer, dritems, "b2ba", pos, dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["invid"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString(), blnflag);

                        writer.WriteEndObject();
                    }
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }
            }
            writer.WriteEnd();
        }
       

        /// <summary>
        /// Writes b2cla from the amended b2cl invoices in Tables[11], grouped by pos1, with number,
        /// date, original number and date, value, and items. Only a missing item list is reported
        /// at invoice level.
        /// </summary>
        private void CreateB2cla(JsonWriter writer)
        {
            DataView dv = this.data.Tables[11].DefaultView;
            string sTemplate = this.data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            String pos = "";

            dv.RowFilter = "isnull(nature,'')='b2cl'";

            // Counted before the emptiness test.
            payloadCount = payloadCount + dv.Count;
            DataTable dt1 = dv.ToTable(true, "pos1");
            if (dt1.Rows.Count <= 0)
                return;
            writer.WritePropertyName("b2cla");
            writer.WriteStartArray();
            foreach (DataRow dr1 in dt1.Rows)
            {
                writer.WriteStartObject();
                if (dr1["pos1"].ToString() == "99")
                {
                    InsertPropertyTag(writer, "pos", "97");
                }
                else
                {
                    InsertPropertyTag(writer, "pos", dr1["pos1"].ToString());
                }

                dv.RowFilter = String.Format("isnull(nature,'')='b2cl' and pos1 = '{0}'", dr1["pos1"]);

                writer.WritePropertyName("inv");
                writer.WriteStartArray();
                for (int i = 0; i < dv.Count; i++)
                {
                    DataRowView dr2 = dv[i];
                    writer.WriteStartObject();

                    // The item pos comes from the invoice's own pos or state_cd, not from the
                    // group key, and is not remapped.
                    pos = dr2["pos"].ToString().Trim();
                    if (dr2["pos"] == null || dr2["pos"].ToString().Trim() == "")
                    {
                        pos = dr2["state_cd"].ToString().Trim();
                    }
                    InsertPropertyTag(writer, "inum", dr2["inum"].ToString());
                    InsertPropertyTag(writer, "idt", dr2["idt"].ToString(), "D");

                    InsertPropertyTag(writer, "oinum", dr2["orginum"].ToString());
                    InsertPropertyTag(writer, "oidt", dr2["orgidt"].ToString(), "D");

                    if (dr2["inv_status"].ToString().Trim() == "D")
                    {
                        InsertPropertyTag(writer, "flag", "D");
                    }
                    InsertPropertyTag(writer, "val", dr2["val"].ToString(), "N");

                    DataRow[] dritems = dr2.Row.GetChildRows("RelInvIdA");
                    if (dritems.Length == 0)
                    {
                        InsertErrorEntry("Invoice does not contains any line item, Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "b2cla", "val", dr2["val"].ToString(), "N", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                        this.MakeErrInvoiceStr(dr2["invid"].ToString(), "b2cla");
                    }
                  
                    LineItemDetail(writer, dritems, "b2cla", pos.ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["invid"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());

                    writer.WriteEndObject();
                }
                writer.WriteEnd();
                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes b2csa from the amended B2C summary, grouped by distinct omon, opos and pos;
        /// groups with a blank opos are skipped. Each group lists its items with rate, txval and
        /// cess. Inter-state items get an iamt computed from txval and rate; same-state items get
        /// the stored camt and samt.
        /// </summary>
        private void CreateB2csa(JsonWriter writer)
        {
            DataTable dt1 = new B2CSASummary(Codeno, iyear, iperiod, 0).Generate();
            String pos = "";
            string sTemplate = this.data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            string strOMonth = "";
            decimal rt, amt, amt1;
            amt1 = 0;
            rt = amt = amt1;
            // A null or empty summary returns before any output, leaving no b2csa property.
            if (dt1 == null)
                return;
            DataView dv = dt1.DefaultView;
            if (dv.Count <= 0)
                return;
            payloadCount = payloadCount + dv.Count;

            DataTable dt2 = dv.ToTable(true, "omon", "opos", "pos");
            writer.WritePropertyName("b2csa");
            writer.WriteStartArray();
            foreach (DataRow dr1 in dt2.Rows)
            {
                if (!string.IsNullOrEmpty(dr1["opos"].ToString()))
                {
                    writer.WriteStartObject();
                    InsertPropertyTag(writer, "typ", "OE");
                    pos = dr1["pos"].ToString().Trim();
                    // INTRA is decided on the raw pos, before 99 and 25 are remapped.
                    if (pos.Trim() == this.SupStateCode.Trim())
                    {
                        InsertPropertyTag(writer, "sply_ty", "INTRA");
                    }
                    else
                    {
                        InsertPropertyTag(writer, "sply_ty", "INTER");
                    }

                    if (pos == "99")
                        pos = "97";
                    else if (pos == "25")
                    { pos = "26"; }

                    InsertPropertyTag(writer, "pos", pos);

                    strOMonth = dr1["omon"] + "";

                    InsertPropertyTag(writer, "omon", strOMonth);

                    // Items are filtered by opos and omon only.
                    dv.RowFilter = String.Format("opos='{0}' and omon = '{1}'", dr1["opos"], dr1["omon"]);

                    writer.WritePropertyName("itms");
                    writer.WriteStartArray();
                    for (int i = 0; i < dv.Count; i++)
                    {
                        DataRowView dr = dv[i];

                        writer.WriteStartObject();
                        amt1 = (decimal)ConvertToNum(dr["rt"]);
                        amt = (decimal)ConvertToNum(dr["txval"]);
                        InsertPropertyTag(writer, "rt", dr["rt"], "N");
                        InsertPropertyTag(writer, "txval", dr["txval"], "N");
                        if (pos.Trim() != this.SupStateCode.Trim())
                        {
                            // Rounded to 2 places with midpoints away from zero: txval 1000 at
                            // rate 18 gives 180.00, and txval 12.5 at rate 1 gives 0.125, written
                            // as 0.13.
                            rt = Math.Round(((amt * amt1) / 100), 2, MidpointRounding.AwayFromZero);
                            InsertPropertyTag(writer, "iamt", rt, "N");
                        }
                        if (pos.Trim() == this.SupStateCode.Trim())
                        {
                            rt = Math.Round(((amt * amt1) / 200), 2, MidpointRounding.AwayFromZero);
                            InsertPropertyTag(writer, "camt", dr["camt"], "N");
                            InsertPropertyTag(writer, "samt", dr["samt"], "N");
                        }
                        // csamt is always written, even as 0.
                        InsertPropertyTag(writer, "csamt", dr["csamt"], "N");
                        writer.WriteEndObject();
                    }
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes cdnra from the amended notes in Tables[17] with a non-blank cgstin, grouped by
        /// party. Checks and fields follow Createcdnr, plus the original note number and date.
        /// Items come from the relation RelInvIdcdnrA and are written with the cdnr rules, and
        /// failures add to slot 2.
        /// </summary>
        private void CreatecdnrA(JsonWriter writer)
        {
            DataTable dt = this.data.Tables[17];
            String pos = "";
            DataRow[] dr;
            if (dt.Rows.Count <= 0)
                return;
            DataView dv = dt.DefaultView;
            dv.RowFilter = "trim(isnull(cgstin,'')) <> ''";

            if (dv.Count <= 0)
                return;
            // Counted before grouping.
            payloadCount = payloadCount + dv.Count;


            DataTable dt1 = dv.ToTable(true, "cgstin");
            if (dt1.Rows.Count <= 0)
                return;
            string validGstinStr = string.Empty;
            if (this.UnverifiedGSTIN == null)
                this.UnverifiedGSTIN = new List<string>();
            writer.WritePropertyName("cdnra");
            writer.WriteStartArray();
            foreach (DataRow dr1 in dt1.Rows)
            {
                if (dr1["cgstin"].ToString().Trim() != "")
                {
                    writer.WriteStartObject();
                    InsertPropertyTag(writer, "ctin", dr1["cgstin"]);
                    dv.RowFilter = String.Format("cgstin = '{0}'", dr1["cgstin"]);

                    writer.WritePropertyName("nt");
                    writer.WriteStartArray();

                    for (int i = 0; i < dv.Count; i++)
                    {
                        // Looked up per note, so an unregistered party is added once for each of
                        // its notes.
                        dr = this.tblGstnDb.Select("gstin='" + dr1["cgstin"] + "'");
                        if (dr.Length != 0 && dr[0]["rgdt"].ToString() != "")
                        {
                            Convert.ToDateTime(dr[0]["rgdt"]);
                        }
                        else
                        {
                            validGstinStr = validGstinStr + "'" + dr1["cgstin"] + "',";
                            this.UnverifiedGSTIN.Add(dr1["cgstin"] + "");
                            this.UnverifiedGstnExist = true;
                        }
                        InvMarked = false;
                        DataRowView dr2 = dv[i];
                        DataRow[] dr3 = dr2.Row.GetChildRows("RelInvIdcdnrA");

                        pos = dr2["pos"].ToString().Trim();
                        if (dr2["pos"] == null || dr2["pos"].ToString().Trim() == "")
                        {
                            pos = dr2["state_cd"].ToString().Trim();
                        }
                        writer.WriteStartObject();

                        if ((Regex.IsMatch(dr1["cgstin"].ToString().Trim(), GSTIN_REGEX_PATTERN) == false) && (Regex.IsMatch(dr1["cgstin"].ToString(), UIN_REGEX_PATTERN) == false))
                        {
                            InsertErrorEntry("GSTIN/UIN in Credit/Debit Note Ammend Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "cgstin", dr1["cgstin"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                        }

                        if (isvalidGSTIN(dr1["cgstin"].ToString()) == false)
                        {
                            InsertErrorEntry("GSTIN/UIN in Credit/Debit Note Ammend Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "cgstin", dr1["cgstin"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                        }

                        if (System.Text.RegularExpressions.Regex.IsMatch(dr1["cgstin"].ToString().Trim(), GSTIN_TANBASE_REGEX_PATTERN) == true)
                        {
                            InsertErrorEntry("In given invoice party GSTIN format is found TAN based. , Invoice No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "", dr1["cgstin"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                        }

                        if (pos.Trim().Length != 2)
                        {
                            InsertErrorEntry("State/POS in Debit/Credit Note Ammend Not valid/Filled , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "pos", pos, "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                        }

                        string strInvNature = this.GetInvNatureForGSTN(Convert.ToString(dr2["invNature"]), Convert.ToString(dr2["ctype"]), Convert.ToString(dr2["typ"]));

                        if (apiVersion == "V2.0")
                        {
                            if (!IsValidInvNatureForGSTN(strInvNature))
                            {
                                InsertErrorEntry("Note Nature in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                            }
                        }
                        else
                        {

                            if (Regex.IsMatch(dr2["inum"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                            {
                                InsertErrorEntry("Invoice Number in Debit/Credit Note Ammend Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                            }

                            if (dr2["inum"].ToString().Trim().Length > 16)
                            {
                                InsertErrorEntry("Invoice Number in Debit/Credit Note Ammend should be less than 16 digit , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                            }

                            if (String.IsNullOrEmpty(dr2["idt"].ToString()))
                            {
                                InsertErrorEntry("Invoice Date in Debit/Credit Note Ammend Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "idt", dr2["idt"].ToString(), "D", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                                this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                            }
                        }

                        if (Regex.IsMatch(dr2["nt_num"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                        {
                            InsertErrorEntry("Note Number in Debit/Credit Note Ammend Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "nt_num", dr2["nt_num"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                        }

                        if (dr2["nt_num"].ToString().Trim().Length > 16)
                        {
                            InsertErrorEntry("Note Number in Debit/Credit Note Ammend should be less than 16 digit , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "nt_num", dr2["nt_num"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                        }

                        if (String.IsNullOrEmpty(dr2["nt_dt"].ToString()))
                        {
                            InsertErrorEntry("Notice Date in Debit/Credit Note Ammend Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "nt_dt", dr2["nt_dt"].ToString(), "D", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                        }

                        // The original note number must match the invoice number pattern and be at
                        // most 16 characters; the report shows the amended note's number.
                        if (Regex.IsMatch(dr2["org_nt_num"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                        {
                            InsertErrorEntry("Original Note Number in Debit/Credit Note Ammend Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "nt_num", dr2["nt_num"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                        }

                        if (dr2["org_nt_num"].ToString().Trim().Length > 16)
                        {
                            InsertErrorEntry("Original Note Number in Debit/Credit Note Ammend should be less than 16 digit , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "nt_num", dr2["nt_num"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                        }

                        if (String.IsNullOrEmpty(dr2["org_nt_dt"].ToString()))
                        {
                            InsertErrorEntry("Original Notice Date in Debit/Credit Note Ammend Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "nt_dt", dr2["nt_dt"].ToString(), "D", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                        }

                        // No UploadedBy branch here: only Action Delete or nt_status D gives flag
                        // D.
                        if (dr2["Action"].ToString().Trim() == "Delete")
                        {
                            InsertPropertyTag(writer, "flag", "D");
                        }
                        else if (dr2["nt_status"].ToString().Trim() == "D")
                        {
                            InsertPropertyTag(writer, "flag", "D");
                        }

                        if (apiVersion == "V2.0")
                        {
                            if (pos == "99")
                            {
                                pos = "97";
                            }
                            InsertPropertyTag(writer, "pos", pos);
                            InsertPropertyTag(writer, "rchrg", dr2["rchrg"]);
                            InsertPropertyTag(writer, "inv_typ", strInvNature);
                        }
                        else
                        {
                            InsertPropertyTag(writer, "inum", dr2["inum"]);
                            InsertPropertyTag(writer, "idt", dr2["idt"], "D");

                            if (dr2["isPreGst"].ToString() == "1")
                            {
                                InsertPropertyTag(writer, "p_gst", "Y");
                            }
                            else
                            {
                                InsertPropertyTag(writer, "p_gst", "N");
                            }
                        }
                        InsertPropertyTag(writer, "val", dr2["val"], "N");
                        InsertPropertyTag(writer, "ntty", dr2["ntty"]);
                        InsertPropertyTag(writer, "nt_num", dr2["nt_num"]);
                        InsertPropertyTag(writer, "nt_dt", dr2["nt_dt"], "D");
                        // ont_num and ont_dt come from org_nt_num and org_nt_dt, after the current
                        // note fields.
                        InsertPropertyTag(writer, "ont_num", dr2["org_nt_num"]);
                        InsertPropertyTag(writer, "ont_dt", dr2["org_nt_dt"], "D");

                        bool expt = false;

                        if (dr2["ctype"] != null && dr2["ctype"] + "" != "")
                        {
                            if (Convert.ToString(dr2["ctype"]) == "SEZ")
                            {
                                expt = true;
                            }
                            else if (Convert.ToString(dr2["ctype"]) == "EOU")
                            {
                                expt = true;
                            }
                        }

                        // Unlike Createcdnr, a note without items is reported even when it is
                        // being deleted.
                        if (dr3.Length == 0)
                        {
                            InsertErrorEntry("Notes does not contains any line item , Invoice No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNA", "etin", dr2["etin"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnra");
                        }

                        // Items go through LineItemDetail as cdnr, so item messages and exclusions
                        // use the cdnr type.
                        LineItemDetail(writer, dr3, "cdnr", pos, dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["noteid"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString(), expt);

                        writer.WriteEndObject();
                    }
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes cdnura from the amended notes in Tables[17] with an empty cgstin, skipping only
        /// b2cs natures; nil or blank natures are written as B2CL. Apart from the original note
        /// number and date, the fields and checks follow Createcdnur.
        /// </summary>
        private void CreatecdnurA(JsonWriter writer)
        {
            DataTable dt = this.data.Tables[17];
            String pos = "";
            if (dt.Rows.Count <= 0)
                return;
            DataView dv = dt.DefaultView;
            dv.RowFilter = "isnull(cgstin,'')=''";
           
            if (dv.Count <= 0)
                return;
            // Counted before the loop skips b2cs notes.
            payloadCount = payloadCount + dv.Count;
            writer.WritePropertyName("cdnura");
            writer.WriteStartArray();
            for (int i = 0; i < dv.Count; i++)
            {
                DataRowView dr2 = dv[i];
                DataRow[] dr3 = dr2.Row.GetChildRows("RelInvIdcdnrA");
                string invNature = dr2["invNature"].ToString().ToLower();
                if (invNature == "b2cs")
                {
                    continue;
                }
                writer.WriteStartObject();
                if (invNature == "exp")
                {
                    if (dr2["typ"].ToString().ToLower() == "01")
                        InsertPropertyTag(writer, "typ", "EXPWP");
                    else
                        InsertPropertyTag(writer, "typ", "EXPWOP");
                }
                else
                {
                    InsertPropertyTag(writer, "typ", "B2CL");
                }
                if (dr2["Action"].ToString().Trim() == "Delete")
                {
                    InsertPropertyTag(writer, "flag", "D");
                }
                else if (dr2["nt_status"].ToString().Trim() == "D")
                {
                    InsertPropertyTag(writer, "flag", "D");
                }

                pos = dr2["pos"].ToString().Trim();
                if (dr2["pos"] == null || dr2["pos"].ToString().Trim() == "")
                {
                    pos = dr2["state_cd"].ToString().Trim();
                }

                // As in Createcdnur, only the V2.0 place-of-supply check adds the note to slot 2.
                if (apiVersion == "V2.0")
                {
                    if (invNature != "exp" && (pos.Trim().Length != 2))
                    {
                        InsertErrorEntry("State/POS in Debit/Credit Note Not valid/Filled , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDN", "pos", pos, "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                        this.MakeErrInvoiceStr(dr2["noteid"].ToString(), "cdnr");
                    }
                }
                else
                {
                    if (Regex.IsMatch(dr2["inum"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                    {
                        InsertErrorEntry("Invoice Number in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNURA", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                    }

                    if (dr2["inum"].ToString().Trim().Length > 16)
                    {
                        InsertErrorEntry("Invoice Number in Debit/Credit Note should be less than 16 digit , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNURA", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                    }

                    if (String.IsNullOrEmpty(dr2["idt"].ToString()))
                    {
                        InsertErrorEntry("Invoice Date in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNURA", "idt", dr2["idt"].ToString(), "D", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                    }
                }

                if (Regex.IsMatch(dr2["nt_num"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                {
                    InsertErrorEntry("Note Number in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNURA", "nt_num", dr2["nt_num"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                }

                if (dr2["nt_num"].ToString().Trim().Length > 16)
                {
                    InsertErrorEntry("Note Number in Debit/Credit Note should be less than 16 digit , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNURA", "nt_num", dr2["nt_num"].ToString(), "S", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                }

                if (String.IsNullOrEmpty(dr2["nt_dt"].ToString()))
                {
                    InsertErrorEntry("Notice Date in Debit/Credit Note Not valid , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNURA", "nt_dt", dr2["nt_dt"].ToString(), "D", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                }

                if (apiVersion == "V2.0")
                {
                    if (invNature != "exp")
                    {
                        InsertPropertyTag(writer, "pos", pos);
                    }
                }
                else
                {
                    InsertPropertyTag(writer, "inum", dr2["inum"]);
                    InsertPropertyTag(writer, "idt", dr2["idt"], "D");
                    if (dr2["isPreGst"].ToString() == "1")
                    {
                        InsertPropertyTag(writer, "p_gst", "Y");
                    }
                    else
                    {
                        InsertPropertyTag(writer, "p_gst", "N");
                    }
                }
                InsertPropertyTag(writer, "val", dr2["val"], "N");
                InsertPropertyTag(writer, "ntty", dr2["ntty"]);
                InsertPropertyTag(writer, "nt_num", dr2["nt_num"]);
                InsertPropertyTag(writer, "nt_dt", dr2["nt_dt"], "D");
                InsertPropertyTag(writer, "ont_num", dr2["org_nt_num"]);
                InsertPropertyTag(writer, "ont_dt", dr2["org_nt_dt"], "D");
                if (dr3.Length == 0 && dr2["Action"].ToString().Trim() != "Delete" && dr2["nt_status"].ToString().Trim() != "D")
                {
                    InsertErrorEntry("Notes does not contains any line item , Note No: " + dr2["nt_num"].ToString() + ", Date: " + ValDate(dr2["nt_dt"]), "CDNURA", "nt_dt", dr2["nt_dt"].ToString(), "D", "", "N", dr2["noteid"].ToString(), dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString());
                }

                bool expt = false;

                LineItemDetail(writer, dr3, "cdnura", pos, dr2["nt_num"].ToString(), dr2["nt_dt"].ToString(), dr2["noteid"].ToString(), dr2["cgstin"].ToString(), dr2["cname"].ToString(), expt);

                writer.WriteEndObject();

            }
            writer.WriteEnd();
        }
       
        /// <summary>
        /// Writes expa from the amended exports in Tables[11], grouped by ex_tp. It follows
        /// Createexp and adds the original invoice number and date. Failures go to slot 0, and the
        /// port code check here has no length limit.
        /// </summary>
        private void Createexpa(JsonWriter writer)
        {
            DataView dv = this.data.Tables[11].DefaultView;
            dv.RowFilter = "isnull(nature,'')='exp'";
            // Counted before the emptiness test.
            payloadCount = payloadCount + dv.Count;

            DataTable dt1 = dv.ToTable(true, "ex_tp");
            if (dt1.Rows.Count <= 0)
                return;
            writer.WritePropertyName("expa");
            writer.WriteStartArray();
            foreach (DataRow dr in dt1.Rows)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("exp_typ");
                if (dr["ex_tp"].ToString().Trim() == "01")
                {
                    writer.WriteValue("WPAY");
                }
                else if (dr["ex_tp"].ToString().Trim() == "02")
                {
                    writer.WriteValue("WOPAY");
                }
                else
                {
                    writer.WriteValue("WOPAY");
                }

                dv.RowFilter = String.Format("isnull(nature,'')='exp' and isnull(ex_tp,'') = '{0}'", dr["ex_tp"]);

                writer.WritePropertyName("inv");
                writer.WriteStartArray();
                for (int i = 0; i < dv.Count; i++)
                {
                    InvMarked = false;
                    DataRowView dr2 = dv[i];
                    writer.WriteStartObject();
                    if (dr2["Action"].ToString().Trim() == "Delete")
                    {
                        InsertPropertyTag(writer, "flag", "D");
                    }
                    else if (dr2["inv_status"].ToString().Trim() == "D")
                    {
                        InsertPropertyTag(writer, "flag", "D");
                    }

                    // dr is the group row, so a blank ex_tp reports every invoice in the group.
                    if (dr["ex_tp"].ToString().Trim() == "")
                    {
                        InsertErrorEntry("Export Type in invoice Not Selected , For Invoice No: " + dr2["inum"].ToString() + " ,date:" + dr2["idt"].ToString(), "Expa", "ex_tp", dr["ex_tp"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                        this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                    }

                    if (Regex.IsMatch(dr2["inum"].ToString().Trim(), INUM_REGEX_PATTERN) == false)
                    {
                        InsertErrorEntry("Invoice Number in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Expa", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                        this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                    }

                    if (dr2["inum"].ToString().Trim().Length > 16)
                    {
                        InsertErrorEntry("Invoice Number in invoice should be less than 16 digit , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Expa", "inum", dr2["inum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                        this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                    }

                    if (String.IsNullOrEmpty(dr2["idt"].ToString()))
                    {
                        InsertErrorEntry("Invoice Date in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Expa", "idt", dr2["idt"].ToString(), "D", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                        this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                    }
                    InsertPropertyTag(writer, "inum", dr2["inum"]);
                    InsertPropertyTag(writer, "idt", dr2["idt"], "D");
                    InsertPropertyTag(writer, "val", dr2["val"], "N");

                    if (dr2["sbnum"].ToString().Trim() != "")
                    {
                        if (dr2["sbnum"].ToString().Trim().Length > 7)
                        {
                            InsertErrorEntry("Shipping bill number in invoice Not valid should be upto 7 digit long, Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Expa", "sbnum", dr2["sbnum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                        }

                        if (Regex.IsMatch(dr2["sbnum"].ToString().Trim(), SBNUM_REGEX_PATTERN) == false)
                        {
                            InsertErrorEntry("Shipping bill Number in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Exp", "sbnum", dr2["sbnum"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                        }

                        InsertPropertyTag(writer, "sbnum", dr2["sbnum"]);
                        InsertPropertyTag(writer, "sbdt", dr2["sbdt"], "D");

                        if (String.IsNullOrEmpty(dr2["sbdt"].ToString()))
                        {
                            InsertErrorEntry("Shipping bill Date in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Expa", "sbdt", dr2["sbdt"].ToString(), "D", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                        }
                    }

                    if (dr2["portcd"].ToString() != "")
                    {
                        if (Regex.IsMatch(dr2["portcd"].ToString().Trim(), NONEMPTY_REGEX_PATTERN) == false)
                        {
                            InsertErrorEntry("Port Code in invoice Not valid , Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Expa", "portcd", dr2["portcd"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                            this.MakeErrInvoiceStr(dr2["invid"].ToString(), "exp");
                        }
                        InsertPropertyTag(writer, "sbpcode", dr2["portcd"]);
                    }

                    // oinum and oidt are written last, after the shipping and port fields.
                    InsertPropertyTag(writer, "oinum", dr2["orginum"]);
                    InsertPropertyTag(writer, "oidt", dr2["orgidt"], "D");

                    DataRow[] dritems = dr2.Row.GetChildRows("RelInvIdA");

                    if (dritems.Length == 0)
                    {
                        InsertErrorEntry("Invoice does not contains any line item., Invoice No: " + dr2["inum"].ToString() + ", Date: " + ValDate(dr2["idt"]), "Expa", "portcd", dr2["portcd"].ToString(), "S", "", "N", dr2["invid"].ToString(), dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                        this.MakeErrInvoiceStr(dr2["invid"].ToString(), "expa");
                    }
                    // Items are written with the exp rules: flat objects and an empty pos.
                    LineItemDetail(writer, dritems, "exp", "", dr2["inum"].ToString(), dr2["idt"].ToString(), dr2["invid"].ToString(), dr2["ctin"].ToString(), dr2["cname"].ToString());
                    writer.WriteEndObject();
                }
                writer.WriteEnd();
                writer.WriteEndObject();
            }
            writer.WriteEnd();
            
        }

        /// <summary>
        /// Older expa form. The group tag is ex_tp, with DEPD for anything other than "01" or "02",
        /// and each invoice writes its shipping, pro_ass and original fields directly, with no
        /// checks.
        /// </summary>
        private void Createexpaold(JsonWriter writer)
        {
            DataView dv = this.data.Tables[11].DefaultView;
            dv.RowFilter = "isnull(nature,'')='exp'";
            DataTable dt1 = dv.ToTable(true, "ex_tp");
            if (dt1.Rows.Count <= 0)
                return;
            writer.WritePropertyName("expa");
            writer.WriteStartArray();
            foreach (DataRow dr in dt1.Rows)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("ex_tp");
                if (dr["ex_tp"].ToString().Trim() == "01")
                {
                    writer.WriteValue("WPAY");
                }
                else if (dr["ex_tp"].ToString().Trim() == "02")
                {
                    writer.WriteValue("WOPAY");
                }
                else
                {
                    writer.WriteValue("DEPD");
                }

                dv.RowFilter = String.Format("isnull(nature,'')='exp' and ex_tp = '{0}'", dr["ex_tp"]);

                writer.WritePropertyName("inv");
                writer.WriteStartArray();
                for (int i = 0; i < dv.Count; i++)
                {
                    DataRowView dr2 = dv[i];

                    writer.WriteStartObject();
                    writer.WritePropertyName("inum");
                    writer.WriteValue(dr2["inum"].ToString());
                    writer.WritePropertyName("idt");
                    writer.WriteValue(this.ValDate(dr2["idt"]));
                    writer.WritePropertyName("val");
                    writer.WriteValue(ConvertToNum(dr2["val"]));
                    writer.WritePropertyName("sbnum");
                    writer.WriteValue(dr2["sbnum"].ToString());
                    writer.WritePropertyName("sbdt");
                    writer.WriteValue(this.ValDate(dr2["sbdt"]));
                    writer.WritePropertyName("sbpcode");
                    writer.WriteValue(dr2["sbpcode"].ToString());
                    writer.WritePropertyName("prs");
                    writer.WriteValue(dr2["pro_ass"].ToString());
                    // The order number and date are added only when pro_ass is exactly "Y".
                    if (dr2["pro_ass"].ToString() == "Y")
                    {
                        writer.WritePropertyName("od_num");
                        writer.WriteValue(dr2["pro_ass_no"].ToString());
                        writer.WritePropertyName("od_dt");
                        writer.WriteValue(this.ValDate(dr2["pro_ass_dt"]));
                    }
                    writer.WritePropertyName("oinum");
                    writer.WriteValue(dr2["orginum"].ToString());
                    writer.WritePropertyName("oidt");
                    writer.WriteValue(this.ValDate(dr2["orgidt"]));

                    DataRow[] dritems = dr2.Row.GetChildRows("RelInvIdA");

                    LineItemDetail(writer, dritems, "exp", "");

                    writer.WriteEndObject();
                }
                writer.WriteEnd();
                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes ata or txpda from the AT_ASummary result for invtype, grouped by distinct omon,
        /// pos and inv_status, skipping a blank pos. Each group gets sply_ty, the remapped pos,
        /// flag D when inv_status is D, omon, and its items.
        /// </summary>
        private void Createata(JsonWriter writer, string invtype)
        {
            DataTable dt1 = new AT_ASummary(this.Codeno, this.iyear, this.iperiod, 0, "out", invtype).Generate();
            string pos = "";
            if (dt1 == null)
                return;
            DataView dv = dt1.DefaultView;
            if (dv.Count <= 0)
                return;
        
            decimal rt, amt;
            amt = 0;
            rt = amt;
            payloadCount = payloadCount + dv.Count;
            // inv_status is part of the grouping key, so one pos and month with mixed statuses
            // gives one object per status.
            DataTable dt2 = dv.ToTable(true, "omon", "pos", "inv_status");

            if (invtype == "AT")
            {
                writer.WritePropertyName("ata");
            }
            else
            {
                writer.WritePropertyName("txpda");
            }

            writer.WriteStartArray();
            foreach (DataRow dr1 in dt2.Rows)
            {
                if (!string.IsNullOrEmpty(dr1["pos"].ToString()))
                {
                    writer.WriteStartObject();
                    pos = dr1["pos"].ToString().Trim();
                    // INTRA is decided on the raw pos, before the remap.
                    if (pos.Trim() == this.SupStateCode.Trim())
                    {
                        InsertPropertyTag(writer, "sply_ty", "INTRA");
                    }
                    else
                    {
                        InsertPropertyTag(writer, "sply_ty", "INTER");
                    }

                    if (pos == "99")
                        pos = "97";
                    else if (pos == "25")
                    { pos = "26"; }

                    InsertPropertyTag(writer, "pos", pos);
                    if (dr1["inv_status"].ToString() == "D")
                    {
                        InsertPropertyTag(writer, "flag", "D");
                    }

                    InsertPropertyTag(writer, "omon", dr1["omon"]);

                    // Items are filtered by pos and omon only, so both status objects of one pos
                    // and month list the same items.
                    dv.RowFilter = String.Format("pos='{0}' and omon = '{1}'", dr1["pos"], dr1["omon"]);

                    writer.WritePropertyName("itms");
                    writer.WriteStartArray();
                    for (int i = 0; i < dv.Count; i++)
                    {
                        DataRowView dr = dv[i];
                        writer.WriteStartObject();
                        // amt holds the rate and rt the taxable value; the tax amounts written
                        // come from the stored columns.
                        amt = (decimal)ConvertToNum(dr["rt"]);
                        rt = (decimal)ConvertToNum(dr["txval"]);
                        InsertPropertyTag(writer, "rt", dr["rt"], "N");
                        InsertPropertyTag(writer, "ad_amt", dr["txval"], "N");

                        if (pos.Trim() != this.SupStateCode.Trim())
                        {
                            decimal idamt = Math.Round(((rt * amt) / 100), 2, MidpointRounding.AwayFromZero);
                            InsertPropertyTag(writer, "iamt", dr["iamt"], "N");
                        }

                        if (pos.Trim() == this.SupStateCode.Trim())
                        {
                            decimal ctax = Math.Round(((rt * amt) / 200), 2, MidpointRounding.AwayFromZero);
                            InsertPropertyTag(writer, "camt", dr["camt"], "N");
                            InsertPropertyTag(writer, "samt", dr["samt"], "N");
                        }

                        // csamt is always written for each item.
                        InsertPropertyTag(writer, "csamt", dr["csamt"], "N");
                        writer.WriteEndObject();
                    }
                    writer.WriteEnd();

                    writer.WriteEndObject();
                }
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Older ata form from Tables[13]: one object per row with the original and current
        /// document fields, then items through LineItemDetail as at, with the supply state as pos.
        /// </summary>
        private void Createataold(JsonWriter writer)
        {
            DataTable dt = this.data.Tables[13];
            DataView dv = dt.DefaultView;
            if (dt.Rows.Count <= 0)
                return;

            writer.WritePropertyName("ata");
            writer.WriteStartArray();
                
            for (int i = 0; i < dv.Count; i++)
            {
                DataRowView dr2 = dv[i];
                writer.WriteStartObject();
                writer.WritePropertyName("ocpty");
                writer.WriteValue(dr2["ctin"].ToString());
                writer.WritePropertyName("odoc_num");
                writer.WriteValue(dr2["org_doc_num"].ToString());
                writer.WritePropertyName("org_doc_dt");
                writer.WriteValue(this.ValDate(dr2["org_doc_dt"]));
                writer.WritePropertyName("cpty");
                writer.WriteValue(dr2["ctin"].ToString());
                writer.WritePropertyName("typ");
                writer.WriteValue(dr2["typ"].ToString());
                writer.WritePropertyName("state_cd");
                writer.WriteValue(dr2["supst_cd"].ToString());
                writer.WritePropertyName("doc_num");
                writer.WriteValue(dr2["doc_num"].ToString());
                writer.WritePropertyName("doc_dt");
                writer.WriteValue(this.ValDate(dr2["doc_dt"]));
                writer.WritePropertyName("ad_amt");
                writer.WriteValue(ConvertToNum(dr2["adamt"]));

                DataRow[] dritems = dr2.Row.GetChildRows("RelInvIdAtpda");

                LineItemDetail(writer, dritems, "at", dr2["supst_cd"].ToString());
                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Older txpd form from Tables[15]: one object per child item (relation RelInvIdAtpd),
        /// repeating the parent's fields. It writes IGST when the supply state differs from
        /// SupStateCode and CGST plus SGST otherwise.
        /// </summary>
        private void CreateAtpda(JsonWriter writer)
        {
            DataTable dt = this.data.Tables[15];
            DataView dv = dt.DefaultView;
            if (dt.Rows.Count <= 0)
                return;
            payloadCount = payloadCount + dv.Count;

            writer.WritePropertyName("txpd");
            writer.WriteStartArray();
            for (int i = 0; i < dv.Count; i++)
            {
                DataRowView dr2 = dv[i];

                DataRow[] dritems = dr2.Row.GetChildRows("RelInvIdAtpd");

                foreach (DataRow dr in dritems)
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("cpty");
                    writer.WriteValue(dr2["ctin"].ToString());
                    writer.WritePropertyName("typ");
                    writer.WriteValue(dr2["typ"].ToString());
                    writer.WritePropertyName("idt");
                    writer.WriteValue(this.ValDate(dr2["idt"]));
                    writer.WritePropertyName("inum");
                    writer.WriteValue(dr2["inum"].ToString());
                    writer.WritePropertyName("doc_num");
                    writer.WriteValue(dr2["doc_num"].ToString());
                    writer.WritePropertyName("doc_dt");
                    writer.WriteValue(this.ValDate(dr2["doc_dt"]));
                    if (dr2["supst_cd"].ToString().Trim() != this.SupStateCode.Trim())
                    {
                        writer.WritePropertyName("irt");
                        writer.WriteValue(ConvertToNum(dr["irt"]));
                        writer.WritePropertyName("iamt");
                        writer.WriteValue(ConvertToNum(dr["iamt"]));
                    }
                    else
                    {
                        writer.WritePropertyName("crt");
                        writer.WriteValue(ConvertToNum(dr["crt"]));
                        writer.WritePropertyName("camt");
                        writer.WriteValue(ConvertToNum(dr["camt"]));
                        writer.WritePropertyName("srt");
                        writer.WriteValue(ConvertToNum(dr["srt"]));
                        writer.WritePropertyName("samt");
                        writer.WriteValue(ConvertToNum(dr["samt"]));
                    }
                    if (ConvertToNum(dr["CessAmt"]) > 0)
                    {
                        writer.WritePropertyName("csrt");
                        writer.WriteValue(ConvertToNum(dr["CessRate"]));
                        writer.WritePropertyName("csamt");
                        writer.WriteValue(ConvertToNum(dr["CessAmt"]));
                    }

                    writer.WriteEndObject();
                }
            }
            writer.WriteEnd();
        }

        private void InsertPropertyTag(JsonWriter writer, string TagNm, object Tagvl)
        {
            // An empty type selects the text mode of the four-argument form.
            InsertPropertyTag(writer, TagNm, Tagvl, "");
        }

        private void InsertPropertyTag(JsonWriter writer, string TagNm, object Tagvl, string TagTp)
        {
            writer.WritePropertyName(TagNm);
            if (TagTp == "D")
            {
                writer.WriteValue(this.ValDate(Tagvl));
                return;
            }
            else if (TagTp == "N")
            {
                writer.WriteValue(ConvertToNum(Tagvl));
                return;
            }
            else if (TagTp == "I")
            {
                writer.WriteValue(ConvertToInt(Tagvl));
                return;
            }
            writer.WriteValue(Tagvl.ToString().Trim());
        }

        /// <summary>
        /// Appends the id, with a leading comma, to the slot for invtype, but only while InvMarked
        /// is false; it then sets InvMarked to true. b2b ids 12 and 15 give ",12,15", which is read
        /// back with Substring(1). at and atpd values are quoted because they are pos text: "27"
        /// becomes ",'27'". An unknown invtype appends nothing but still sets InvMarked. A null
        /// slot is treated as empty by string concatenation.
        /// </summary>
        private void MakeErrInvoiceStr(string invid, string invtype)
        {
            if(!InvMarked)
            {
                if (invtype == "b2b" || invtype == "b2cl" || invtype == "exp" || invtype == "b2ba" || invtype == "b2cla"|| invtype == "expa")
                {
                    ExclueInvoiceList[0] = ExclueInvoiceList[0] + "," + invid;
                }
                else if (invtype == "b2cs" || invtype == "b2csa")
                {
                    ExclueInvoiceList[1] = ExclueInvoiceList[1] + "," + invid;
                }
                else if (invtype == "cdn" || invtype == "cdnr" || invtype == "cdnur" || invtype == "cdna" || invtype == "cdnra" || invtype == "cdnura")
                {
                    ExclueInvoiceList[2] = ExclueInvoiceList[2] + "," + invid;
                }
                else if (invtype == "at" || invtype == "ata")
                {
                    ExclueInvoiceList[3] = ExclueInvoiceList[3] + ",'" + invid + "'";
                }
                else if (invtype == "atpd" || invtype == "atpda")
                {
                    ExclueInvoiceList[4] = ExclueInvoiceList[4] + ",'" + invid + "'";
                }
                else if (invtype == "hsn")
                {
                    ExclueInvoiceList[5] = ExclueInvoiceList[5] + "," + invid;
                }
                else if (invtype == "doc")
                {
                    ExclueInvoiceList[6] = ExclueInvoiceList[6] + "," + invid;
                }

                else if (invtype == "paytx")
                {
                    ExclueInvoiceList[7] = ExclueInvoiceList[7] + "," + invid;
                }

                else if (invtype == "clttx")
                {
                    ExclueInvoiceList[8] = ExclueInvoiceList[8] + "," + invid;
                }


                InvMarked = true;
            }
        }

        /// <summary>
        /// Runs usp_gst_del3Bdata_othcomm with action activ_del_gstin against the database chosen
        /// by the dbid parameter, which hides the static dbid property inside this method.
        /// </summary>
        public void ActiveDelGstinBelongToTransTbl(int dbid, string codeno, int AssYear, string period, string supp_type)
        {
            dataConnSQL objDB = new dataConnSQL(dbid, AssYear);
            objDB.ExecNonQry("usp_gst_del3Bdata_othcomm", "@codeno~@period~@suppy_type~@action", new object[] { codeno, period, supp_type, "activ_del_gstin" });
        }
    }
}
