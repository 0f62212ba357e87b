/*
 * Produces and reads return data for one filer and period inside a web request. pageLoad chooses
 * by exeType. Type 1 writes either a summary JSON from manual input rows or a per-document JSON
 * from invoice and item tables, checking fields and recording problems through InsertErrorEntry.
 * Type 3 parses stored section JSON into TblInvoice and TblItems and bulk-copies them into three
 * tables. The JSON goes to the session or a temp file, and the reply says OK, returns the JSON, or
 * asks for the error page. Writers and readers share the two tables, one DefaultView and counter
 * fields, so they run one after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;
using System.Collections.Specialized;
using System.Data;
using EvraNia.CommFunctions;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;

namespace GSTRJson
{
    /// <summary>
    /// One instance serves one request. The constructor fixes the filer code, database id, year,
    /// period and exeType. pageLoad must run next, because it creates dcn, and every generate and
    /// read method queries through dcn. Working values live in fields rather than parameters:
    /// counters, running totals, current rows and the two tables. Running two paths on one instance
    /// would therefore mix their data.
    /// </summary>
    public class GSTRAnnx1 : GSTR
    {
        /// <summary>
        /// Private copy of the request parameters. The JSON-body constructor overwrites entries
        /// with the body's top-level properties, and later code reads GSTIN, apiType, forUpload,
        /// ViewOnly, openfile and FormNo from it. A missing key reads as null, so the places that
        /// call Trim on GSTIN or apiType need those keys present.
        /// </summary>
        protected NameValueCollection nC = new NameValueCollection();
        /// <summary>
        /// Only dcn is assigned in this class, in pageLoad, for sSoftwares.SOFT_GST and Year; every
        /// query on the generate and read paths goes through it.
        /// </summary>
        protected dataConnSQL dcn, dcnOffice, dcnData;

        /// <summary>
        /// Year of the data. It selects the database in pageLoad, conn and ReadAnnx1, and it gives
        /// the year part of rtnprd. Stays 0 when no source supplies it.
        /// </summary>
        private int Year;
        string json = "";

        /// <summary>
        /// Filer code passed to every query, quoted into the manual-input SQL text, and stamped as
        /// codeno on each row the Read methods build.
        /// </summary>
        string sCodeNo;
        /// <summary>
        /// Path selector read in pageLoad: 1 generates JSON and 3 reads stored JSON. 0, the value
        /// when nothing supplies it, and any other number do nothing.
        /// </summary>
        int eXeType;
        /// <summary>
        /// Request context used for Session, Response and Server.MapPath; stored content, log
        /// writes and the reply body all go through it.
        /// </summary>
        public HttpContext contxt;
        /// <summary>
        /// Treated as a month number by rtnprd, where values below 4 take the next year. The same
        /// value filters the queries and is stamped as period on each row the Read methods build.
        /// </summary>
        int period;
        /// <summary>
        /// Database id; together with Year it picks the connection in conn and the bulk-copy
        /// connection in ReadAnnx1.
        /// </summary>
        private int DbID;

        /// <summary>
        /// Holds TblInvoice.DefaultView. DefaultView returns one shared view object per table, so a
        /// RowFilter set through dvInvoice, or through a local dvInv taken from DefaultView,
        /// replaces the filter seen by all of them. Each writer therefore sets its own filter
        /// before reading and copies results out with ToTable before refiltering.
        /// </summary>
        DataView dvInvoice;
        public string PostDataString;
        /// <summary>
        /// One row per document. The generate path replaces it with the stored procedure's first
        /// result table. The read path keeps this empty table, gives it columns in CreateTableJson
        /// and fills it in the Read methods.
        /// </summary>
        private DataTable TblInvoice = new DataTable();
        /// <summary>
        /// Item rows linked to TblInvoice by invid and Period. On the generate path it is the
        /// procedure's second result table. B2CJsn sums and deletes rows in it, so the writers that
        /// run after it see the merged items.
        /// </summary>
        private DataTable TblItems = new DataTable();
        /// <summary>
        /// Section and document indexes for the Read methods. Each method resets them before its
        /// loops, so they carry nothing from one method to the next.
        /// </summary>
        int iCnt, iX;

        /// <summary>
        /// Invoice and item rows being filled in the Read methods. Each is added to its table
        /// before the next is created, so the field only ever holds the latest one.
        /// </summary>
        DataRow dInv, dItm;

        /// <summary>
        /// Running sums of the current document's item amounts in the Read methods; they are copied
        /// onto the invoice row and then zeroed. Example: items with txval 100 and 250 leave 350 on
        /// that invoice, and the next document starts again from 0.
        /// </summary>
        double TtxVal = 0, Tigst = 0, Tsgst = 0, Tcgst = 0, Tcess = 0;
        /// <summary>
        /// Settings passed to every section deserialization; it is left at Json.NET defaults.
        /// </summary>
        JsonSerializerSettings _jss = new JsonSerializerSettings();

        /// <summary>
        /// Item index within the current document in the Read methods, reset to 0 for each
        /// document.
        /// </summary>
        int _iTm;


        /// <summary>
        /// GSTIN of the group being read. Only the readers whose groups carry a ctin overwrite it,
        /// so it keeps its last value across methods, which matters in ReadEcom.
        /// </summary>
        string cTin = "";
        /// <summary>
        /// Id counters for invoices and for notes, shared by all Read methods and never reset. Each
        /// use stores the current value plus one and then increments, so the first invoice gets
        /// invid 2 and the next gets 3. Notes count from 2 on their own, so an invoice and a note
        /// can share an invid.
        /// </summary>
        int inId = 1;
        int ntId = 1;
        /// <summary>
        /// Master HSN codes loaded in GenerateJsonAnnx1. The b2b, expwp, expwop and sezwp writers
        /// search it with Select to validate item codes.
        /// </summary>
        DataTable dtHsnGSTR9 = new DataTable();

        /// <summary>
        /// Builds state from query parameters only. year, period and exeType go through Int32.Parse
        /// when present, so non-numeric text throws FormatException here. Absent keys leave those
        /// fields at 0.
        /// </summary>
        public GSTRAnnx1(string CodeNo, NameValueCollection _nC, HttpContext _contxt, int _DbId)
        {
            sCodeNo = CodeNo;
            contxt = _contxt;
            DbID = _DbId;			

            // Entries are copied one by one, so the Set calls made later on this.nC do not touch
            // the caller's collection.
            for (int i = 0; i < _nC.Count; i++)
            {
                this.nC.Add(_nC.Keys[i], _nC[i]);
            }


            if (nC["year"] != null)
            {
                Year = Int32.Parse(nC["year"]);
            }
            if (nC["period"] != null)
            {
                period = Int32.Parse(nC["period"]);
            }
            if (nC["exeType"] != null)
            {
                eXeType = Int32.Parse(nC["exeType"]);
            }
        }

        /// <summary>
        /// Builds state from a JSON body when postStr holds text. year, period and exeType come
        /// from the body, falling back to the query parameters when the body lacks them, and then
        /// every top-level body property is copied into nC. With empty text it reads only the query
        /// parameters, as the first constructor does.
        /// </summary>
        public GSTRAnnx1(string CodeNo, StringBuilder postStr, NameValueCollection _nC, HttpContext _contxt, int _DbId)
        {
            sCodeNo = CodeNo;
            contxt = _contxt;
            DbID = _DbId;

            for (int i = 0; i < _nC.Count; i++)
            {
                this.nC.Add(_nC.Keys[i], _nC[i]);
            }

            if (postStr.ToString() != "")
            {
                // The body must parse as a JSON object; an array or malformed text fails here,
                // before any field is set.
                JObject jsonObjectQry = JsonConvert.DeserializeObject<JObject>(postStr.ToString());

                // A body property wins whenever it exists, even if nC has the same key.
                // Value.ToString gives the token's text, so a JSON number 2020 and a string "2020"
                // both parse to 2020.
                if (jsonObjectQry.Property("year") != null)
                    Year = Int32.Parse(jsonObjectQry.Property("year").Value.ToString());
                else if (nC["year"] != null)
                    Year = Int32.Parse(nC["year"]);

                if (jsonObjectQry.Property("period") != null)
                    period = Int32.Parse(jsonObjectQry.Property("period").Value.ToString());
                else if (nC["period"] != null)
                    period = Int32.Parse(nC["period"]);

                if (jsonObjectQry.Property("exeType") != null)
                    eXeType = Int32.Parse(jsonObjectQry.Property("exeType").Value.ToString());
                else if (nC["exeType"] != null)
                    eXeType = Int32.Parse(nC["exeType"]);

                // Each top-level property is turned into text and split on ':' into a key and a
                // value, which then replace any value of that key in nC. The loop runs once per
                // property and moves to the next token each time.
                JToken tkSingle = jsonObjectQry.First;
                for (int i = 0; i < jsonObjectQry.Count; i++)
                {
                    if (tkSingle != null)
                    {
                        // Example: the property "year": 2020 prints as "year": 2020, loses its
                        // double quotes, and splits at the first colon into year and 2020, so nC
                        // gets year = 2020. Limiting the split to two parts keeps any colons
                        // inside a value, such as a time. A nested object is flattened to its
                        // text, with its braces and quotes removed.
                        string[] _pair = tkSingle.ToString().Replace("{", "").Replace("}", "").Replace("\"", "").Split(new char[] { ':' }, 2);
                        // Set replaces any existing value for the key instead of appending, so the
                        // body's text overrides a query value of the same name.
                        this.nC.Set(_pair[0].Trim(), _pair[1].Trim());
                        tkSingle = tkSingle.Next;
                    }
                }
            }
            else
            {
                if (nC["year"] != null)
                    Year = Int32.Parse(nC["year"]);

                if (nC["period"] != null)
                    period = Int32.Parse(nC["period"]);

                if (nC["exeType"] != null)
                    eXeType = Int32.Parse(nC["exeType"]);
            }
        }

        /// <summary>
        /// Connection string for DbID and Year from the shared function library. When the first
        /// lookup returns null or empty text it asks once more, then returns whatever the second
        /// lookup gives, which can still be empty.
        /// </summary>
        string conn
        {
            get
            {
                string _connStr = null;

                _connStr = new EvraNia.Function.Function().GetDatabaseString(DbID, Year);

                if (string.IsNullOrEmpty(_connStr))
                {
                    _connStr = new EvraNia.Function.Function().GetDatabaseString(DbID, Year);
                }

                return _connStr;
            }
        }

        /// <summary>
        /// Entry point after construction. It creates dcn for Year before dispatching, because
        /// every branch queries through it. With exeType 1, a trimmed apiType of SAVERET1 selects
        /// the summary return and any other value selects the per-document JSON; apiType must be
        /// present, since Trim is called on it directly. With exeType 3, the stored JSON for the
        /// current period is read and saved.
        /// </summary>
        public void pageLoad()
        {
            dcn = new dataConnSQL(sSoftwares.SOFT_GST, Year);

            switch (eXeType)
            {
                case 1:
                    if (nC["apiType"].Trim() == "SAVERET1")
                    {
                        GenerateJsonRet1();
                    }
                    else
                    {
                        GenerateJsonAnnx1();
                    }
                    break;
                case 3:
                    // The read path receives the period as text for its queries; the Read methods
                    // still stamp the int field period on each row they build.
                    ReadAnnx1(period.ToString());
                    break;
            }
        }

        /// <summary>
        /// Summary return built from manual input rows. Each table part becomes an object, and its
        /// sub-objects come from the first row matching a jsontag and tablept pair. A tag with no
        /// row is left out, but the part's object is always written, so an empty part appears as
        /// {}. The checks, output and reply follow the same pattern as GenerateJsonAnnx1.
        /// </summary>
        public void GenerateJsonRet1()
        {
            // Single quotes in the filer code are doubled so the code stays inside one SQL string
            // literal, and a null code becomes empty text. period is an int and goes in as digits.
            // Each tag below is then picked from this single result by RowFilter.
            DataView dv = dcn.FillDataset("select * from tbl_ngst_manualInput where CodeNo='" + (sCodeNo ?? "").Replace("'", "''") + "' and period=" + period.ToString() + " and rettyp='ret1'", CommandType.Text).Tables[0].DefaultView;

            StringBuilder sb = new StringBuilder();
            // The JSON writer writes into sb through this StringWriter; sb is read only after the
            // using block below has closed the writer.
            StringWriter sw = new StringWriter(sb);

            // Runs before the writer starts, ahead of every InsertErrorEntry call below. The row
            // count of tblError is read at the end to choose the reply.
            CreateErrorTable();
            using (JsonWriter writer = new JsonTextWriter(sw))
            {
                writer.Formatting = Newtonsoft.Json.Formatting.None;

                writer.WriteStartObject();

                // A blank GSTIN is recorded as an error, yet the empty value is still written so
                // the JSON keeps its shape. nC must contain GSTIN, as Trim is called on it
                // directly.
                if (nC["GSTIN"].Trim() == "")
                {
                    InsertErrorEntry("GSTIN of party Not filled", "pinfo", "GSTIN", nC["GSTIN"].Trim(), "S");
                }

                writer.WritePropertyName("gstin");
                writer.WriteValue(nC["GSTIN"].Trim());

                writer.WritePropertyName("rtnprd");
                // Month padded to two digits, then the year; months below 4 use Year + 1. Example:
                // with Year 2019, period 2 gives 022020, period 10 gives 102019 and period 12
                // gives 122019.
                string rtnprd = period.ToString().PadLeft(2, '0') + (period < 4 ? (Year + 1).ToString() : Year.ToString());
                writer.WriteValue(rtnprd);

                // isnil is "N" when any manual input row exists, and reset is always "N".
                writer.WritePropertyName("isnil");
                writer.WriteValue(dv.Count > 0 ? "N" : "Y");

                writer.WritePropertyName("reset");
                writer.WriteValue("N");

                writer.WritePropertyName("tbl3a");
                writer.WriteStartObject();

                // Each RowFilter replaces the previous one on the same view, so dv shows only rows
                // with this tag and part. Only dv[0] is used: further rows with the same pair are
                // ignored, and with no row the tag is left out of the object.
                dv.RowFilter = "jsontag='priorliab' and tablept='3A'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("priorliab");
                    writer.WriteStartObject();
                    // When all five amounts are zero, the error is recorded and no fields are set,
                    // so priorliab is written as an empty object.
                    if (ConvertToNum(dv[0]["txval"]) == 0 && ConvertToNum(dv[0]["iamt"]) == 0 && ConvertToNum(dv[0]["camt"]) == 0 && ConvertToNum(dv[0]["samt"]) == 0 && ConvertToNum(dv[0]["csamt"]) == 0)
                    {
                        InsertErrorEntry("Liabilities relating to the period prior to the introduction of current return filing system and any other liability to be paid", "3A", "priorliab", "0", "S");
                    }
                    else
                    {
                        // Table columns map to JSON names: iamt, camt, samt and csamt fill igst,
                        // cgst, sgst and cess. The two arrays are paired by position, so they must
                        // keep the same length and order.
                        SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    }
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='expliab' and tablept='3A'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("expliab");
                    writer.WriteStartObject();
                    // Only txval, iamt and csamt are checked because expliab in 3A carries no cgst
                    // or sgst, matching the three fields written when the check passes.
                    if (ConvertToNum(dv[0]["txval"]) == 0 && ConvertToNum(dv[0]["iamt"]) == 0 && ConvertToNum(dv[0]["csamt"]) == 0)
                    {
                        InsertErrorEntry("Export Liability is mandatory", "3A", "expliab", "0", "S");
                    }
                    else
                    {
                        SetProp(writer, new string[] { "txval", "igst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    }
                    writer.WriteEndObject();
                }
                // Closes tbl3a, which is written even when neither tag matched, leaving an empty
                // object in the JSON.
                writer.WriteEndObject();   //tbl3a

                writer.WritePropertyName("tbl3c");
                writer.WriteStartObject();

                // 3C tags have no all-zero check, so any matching row, even one holding only
                // zeros, is passed to SetProp.
                dv.RowFilter = "jsontag='advrec' and tablept='3C'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("advrec");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='advadj' and tablept='3C'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("advadj");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='rdctn' and tablept='3C'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("rdctn");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                // expliab appears under both 3A and 3C. The tablept in the filter keeps the two
                // rows apart, and this one carries all five amounts.
                dv.RowFilter = "jsontag='expliab' and tablept='3C'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("expliab");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                writer.WriteEndObject(); // 3c

                writer.WritePropertyName("tbl3d");
                writer.WriteStartObject();

                // 3D tags carry only a taxable value, so txval is the only column read for them.
                dv.RowFilter = "jsontag='expnilsup' and tablept='3D'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("expnilsup");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval" }, new string[] { dv[0]["txval"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='nongstsup' and tablept='3D'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("nongstsup");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval" }, new string[] { dv[0]["txval"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='revnt' and tablept='3D'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("revnt");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval" }, new string[] { dv[0]["txval"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='impgsez' and tablept='3D'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("impgsez");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval" }, new string[] { dv[0]["txval"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                writer.WriteEndObject(); // tbl3d

                writer.WritePropertyName("tbl4a");
                writer.WriteStartObject();

                // 4A follows the 3C shape: five amounts from the first matching row, with no zero
                // check.
                dv.RowFilter = "jsontag='elgcrdt' and tablept='4A'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("elgcrdt");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='provcrdt' and tablept='4A'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("provcrdt");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='itcadj' and tablept='4A'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("itcadj");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                writer.WriteEndObject(); // tbl4a

                writer.WritePropertyName("tbl4b");
                writer.WriteStartObject();

                // 4B tags use the same five-amount shape; each is written only when a row with its
                // tag and part exists.
                dv.RowFilter = "jsontag='itcrevinv' and tablept='4B'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("itcrevinv");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='inelgcredits' and tablept='4B'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("inelgcredits");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }


                dv.RowFilter = "jsontag='itcrev' and tablept='4B'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("itcrev");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='itcrevoth' and tablept='4B'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("itcrevoth");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                writer.WriteEndObject(); // tbl4b

                writer.WritePropertyName("tbl4itc");
                writer.WriteStartObject();

                // Rows with tablept 4C are written under the name tbl4itc.
                dv.RowFilter = "jsontag='itccg' and tablept='4C'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("itccg");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='itccs' and tablept='4C'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("itccs");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "txval", "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["txval"].ToString(), dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                writer.WriteEndObject(); // tbl4itc

                writer.WritePropertyName("tbl6");
                writer.WriteStartObject();

                // Part 6 tags carry tax amounts only: txval is not read, and the four values come
                // from iamt, camt, samt and csamt.
                dv.RowFilter = "jsontag='intrlatefiling' and tablept='6'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("intrlatefiling");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='intrlatereport' and tablept='6'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("intrlatereport");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='intrreja' and tablept='6'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("intrreja");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }


                dv.RowFilter = "jsontag='intritcrev' and tablept='6'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("intritcrev");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='intrrev' and tablept='6'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("intrrev");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                dv.RowFilter = "jsontag='othrliab' and tablept='6'";
                if (dv.Count > 0)
                {
                    writer.WritePropertyName("othrliab");
                    writer.WriteStartObject();
                    SetProp(writer, new string[] { "igst", "cgst", "sgst", "cess" }, new string[] { dv[0]["iamt"].ToString(), dv[0]["camt"].ToString(), dv[0]["samt"].ToString(), dv[0]["csamt"].ToString() }, "D");
                    writer.WriteEndObject();
                }

                writer.WriteEndObject(); // tbl6

                // Closes the root object. The using block then disposes the writer, after which
                // everything written is in sb.
                writer.WriteEndObject(); // root
            }

            string _fileName = "";
            // With forUpload 0, the JSON text itself goes into DocContent. Any other value, or
            // none, writes the text to a new temp file, appends it with a timestamp to the anx1
            // log, and stores the file path instead. Code reading DocContent therefore gets either
            // JSON or a path.
            if (nC["forUpload"] != null && nC["forUpload"].Trim() == "0")
            {
                contxt.Session["DocContent"] = sb.ToString();
            }
            else
            {
                _fileName = Path.GetTempFileName();

                File.WriteAllText(_fileName, sb.ToString());

                // The log path is resolved from the current request's location, and every
                // generation appends to the log instead of replacing it.
                File.AppendAllText(contxt.Server.MapPath("../GSTLog/anx1.txt"), Environment.NewLine + DateTime.Now.ToString() + "        " + sb.ToString() + Environment.NewLine + Environment.NewLine);

                contxt.Session["DocContent"] = _fileName;
            }


            // The error page is signalled only when there are error rows and ViewOnly is absent.
            // With ViewOnly set, errors are cleared from the session and the normal reply is sent,
            // so a view-only call never sees OpenErrPage.
            if (tblError.Rows.Count > 0 && nC["ViewOnly"] == null)
            {
                contxt.Session["Gstr1Errortbl"] = tblError;

                // The body is just OpenErrPage; the JSON has already been stored in DocContent
                // above.
                contxt.Response.Write("OpenErrPage");
            }
            else
            {
                contxt.Session.Remove("Gstr1Errortbl");
                // openfile 0 returns the JSON text itself; any other value, or none, returns just
                // OK and leaves the content in DocContent.
                if (nC["openfile"] == "0")
                {
                    contxt.Response.Write(sb.ToString());
                }
                else
                {
                    contxt.Response.Write("OK");
                }
            }
        }

        /// <summary>
        /// Per-document JSON. The procedure's first two result tables become TblInvoice and
        /// TblItems, and the master HSN list is loaded. The section writers then run in a fixed
        /// order, each choosing its documents by docnature. Writers change the shared view's
        /// filter, and B2CJsn changes TblItems, so each writer reads state left by the ones before
        /// it. Output and reply follow the same rules as GenerateJsonRet1.
        /// </summary>
        public void GenerateJsonAnnx1()
        {
            // Called with QryTyp 1. The result needs at least two tables, invoices first and items
            // second, since both are read by index.
            DataSet ds = dcn.FillDataset("usp_ngst_Annx1Json", "@QryTyp~@CodeNo~@period", 1, sCodeNo, period);
            TblInvoice = ds.Tables[0];
            TblInvoice.TableName = "TblInvoice";
            TblItems = ds.Tables[1];
            TblItems.TableName = "TblItems";

            // The same view object the writers also reach through TblInvoice.DefaultView.
            dvInvoice = TblInvoice.DefaultView;

            // The HSN list comes from a separate connection opened with another software id and
            // year 0; every code in tbl_gst_HsnList is loaded once per generation.
            dataConnSQL dcnmaster = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DataSet dsHsnGSTR9 = new DataSet();
            dsHsnGSTR9 = dcnmaster.FillDataset("select HSNCode from tbl_gst_HsnList", CommandType.Text);
            dtHsnGSTR9 = dsHsnGSTR9.Tables[0];

            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);

            CreateErrorTable();
            using (JsonWriter writer = new JsonTextWriter(sw))
            {
                writer.Formatting = Newtonsoft.Json.Formatting.None;
                writer.WriteStartObject();

                if (nC["GSTIN"].Trim() == "")
                {
                    InsertErrorEntry("GSTIN of party Not filled", "pinfo", "GSTIN", nC["GSTIN"].Trim(), "S");
                }

                writer.WritePropertyName("gstin");
                writer.WriteValue(nC["GSTIN"].Trim());

                writer.WritePropertyName("rtnprd");
                // Same rtnprd rule as the summary return. Example: period 3 with Year 2020 gives
                // 032021.
                string rtnprd = period.ToString().PadLeft(2, '0') + (period < 4 ? (Year + 1).ToString() : Year.ToString());
                writer.WriteValue(rtnprd);

                // b2c is always written, as an empty array when there are no b2c rows; every other
                // section is written only when it has rows. This call order fixes the order of the
                // sections in the JSON.
                B2CJsn(writer);
                B2BJsn(writer);
                EXPWOPJsn(writer);
                REVJsn(writer);
                EXPWPJsn(writer);
                SEZWPJsn(writer);
                SEZWOPJsn(writer);
                DEJsn(writer);
                IMPGJsn(writer);
                IMPGSEZJsn(writer);
                IMPSJsn(writer);
            }

            // sb is read only from here on, after the using block has disposed the writer and so
            // flushed all it wrote. The file, session and reply handling below is the same as in
            // GenerateJsonRet1.
            string _fileName = "";
            if (nC["forUpload"] != null && nC["forUpload"].Trim() == "0")
            {
                contxt.Session["DocContent"] = sb.ToString();
            }
            else
            {
                _fileName = Path.GetTempFileName();

                File.WriteAllText(_fileName, sb.ToString());

                File.AppendAllText(contxt.Server.MapPath("../GSTLog/anx1.txt"), Environment.NewLine + DateTime.Now.ToString() + "        " + sb.ToString() + Environment.NewLine + Environment.NewLine);

                contxt.Session["DocContent"] = _fileName;
            }


            if (tblError.Rows.Count > 0 && nC["ViewOnly"] == null)
            {
                contxt.Session["Gstr1Errortbl"] = tblError;

                contxt.Response.Write("OpenErrPage");
            }
            else
            {
                contxt.Session.Remove("Gstr1Errortbl");
                if (nC["openfile"] == "0")
                {
                    contxt.Response.Write(sb.ToString());
                }
                else
                {
                    contxt.Response.Write("OK");
                }
            }
        }

        /// <summary>
        /// Writes b2c with one object per distinct pos. All b2c documents sharing a pos become one
        /// entry: the first document supplies the flags and pos, and the items of all of them are
        /// pooled and summed by rate. When documents in a group differ in sec7act, diffprcnt or
        /// rfndelg, an error is recorded, but the pooled entry is still written.
        /// </summary>
        private void B2CJsn(JsonWriter writer)
        {
            writer.WritePropertyName("b2c");
            writer.WriteStartArray();

            DataView dvInv = TblInvoice.DefaultView;
            // dvInv is the shared default view, so this filter also changes what dvInvoice shows.
            // The distinct pos values are copied out at once, so later filters cannot affect the
            // loop.
            dvInv.RowFilter = "docnature='b2c'";
            // ToTable with true keeps one row per distinct pos. A null pos gives a row whose value
            // prints as empty text, which the isnull filter below matches.
            DataTable dtB2cPOS = dvInv.ToTable(true, "pos");

            for (int i = 0; i < dtB2cPOS.Rows.Count; i++)
            {
                string pos = dtB2cPOS.Rows[i]["pos"].ToString();
                // pos goes into the filter as quoted text, and a null pos is compared as empty
                // text.
                DataRow[] dr = TblInvoice.Select("docnature='b2c' and isnull(pos,'')='" + pos + "'");

                string invIds = "";

                // With more than one document, CheckIsDifer fills invIds with all their ids
                // whether or not it finds a difference, so the items of every document in the
                // group are gathered below. Example: invids 5 and 7 with matching flags give
                // invIds 5,7 and no error; a mismatch gives the same ids plus an error.
                if (dr.Length > 1 && CheckIsDifer(dr, new string[] { "sec7act", "diffprcnt", "rfndelg" }, out invIds))
                {
                    InsertErrorEntry("Multiple State/POS " + pos + " found", "b2c", "pos", pos, "S");
                }
                else if (dr.Length <= 1)
                {
                    // A group of one uses that document's id alone.
                    invIds = dr.Length != 0 ? dr[0]["invid"].ToString() : "";
                }

                // The first document of the group supplies the flag, sec7act, rfndelg, pos and
                // diffprcnt written for the whole entry, and its number and date name the group in
                // error messages.
                DataRow dAnx1Gstr1 = dr[0];

                writer.WriteStartObject();

                if (dAnx1Gstr1["pos"].ToString() == "")
                {
                    InsertErrorEntry("State/POS in invoice Not valid/Filled , Invoice No: " + dAnx1Gstr1["inum"]?.ToString() + ", Date: " + ValDate(dAnx1Gstr1["idt"]), "b2c", "pos", dAnx1Gstr1["pos"].ToString(), "S", "", "N", dAnx1Gstr1["invid"].ToString(), dAnx1Gstr1["inum"].ToString(), dAnx1Gstr1["idt"].ToString(), dAnx1Gstr1["ctin"].ToString(), dAnx1Gstr1["cname"].ToString(), dAnx1Gstr1["Period"].ToString());
                }

                // A flag of D on the first document is written as flag D for the whole pooled
                // entry.
                if (dAnx1Gstr1["flag"].ToString() == "D")
                {
                    SetProp(writer, "flag", "D", "");
                }

                SetProp(writer, new string[] { "sec7act", "pos", "rfndelg" }, new string[] { YN(dAnx1Gstr1["sec7act"].ToString()), dAnx1Gstr1["pos"].ToString(), YN(dAnx1Gstr1["rfndelg"].ToString()) }, "");

                dfpc(dAnx1Gstr1["diffprcnt"], writer);

                // invIds is a comma list, so IN takes the items of every document in the group;
                // the Period filter uses the first document's Period for all of them.
                DataRow[] drItems = TblItems.Select("InvId in(" + invIds + ") and Period=" + dAnx1Gstr1["Period"].ToString());

                if (drItems.Length != 0)
                {
                    writer.WritePropertyName("items");
                    writer.WriteStartArray();

                    for (int i1 = 0; i1 < drItems.Length; i1++)
                    {
                        var refer1Item = drItems[i1];
                        // An item's rate is irt + crt + srt. Example: crt 9 and srt 9 give 18, and
                        // irt 18 alone also gives 18, so items with the same total merge below
                        // whatever the split.
                        var rate1 = ConvertToNum(refer1Item["irt"]) + ConvertToNum(refer1Item["crt"]) + ConvertToNum(refer1Item["srt"]);
                        if ((ConvertToNum(refer1Item["txval"]) + ConvertToNum(refer1Item["iamt"]) + ConvertToNum(refer1Item["samt"]) + ConvertToNum(refer1Item["camt"]) + ConvertToNum(refer1Item["CessAmt"])) == 0)
                        {
                            // The zero check looks at this item before merging, so an item whose
                            // own amounts are all zero is reported even when a later item of the
                            // same rate will be added to it.
                            InsertErrorEntry("Taxable Amount & Tax Amount should not be blank , Invoice No: " + dAnx1Gstr1["inum"]?.ToString() + ", Date: " + ValDate(dAnx1Gstr1["idt"]), "b2c", "pos", dAnx1Gstr1["pos"].ToString(), "S", "", "N", dAnx1Gstr1["invid"].ToString(), dAnx1Gstr1["inum"].ToString(), dAnx1Gstr1["idt"].ToString(), dAnx1Gstr1["ctin"].ToString(), dAnx1Gstr1["cname"].ToString(), dAnx1Gstr1["Period"].ToString());
                        }

                        // Each later item with the same total rate is added into this one and
                        // deleted from TblItems. After a deletion the list is selected again and
                        // i2 steps back, so the item that moved into slot i2 is checked next. This
                        // item stays at slot i1 because only later rows are removed. Example:
                        // rates 18, 18, 12 with txval 100, 50, 200 give two items, 18 at 150 and
                        // 12 at 200.
                        for (int i2 = (i1 + 1); i2 < drItems.Length; i2++)
                        {
                            var refWithItem = drItems[i2];
                            double rateWith = ConvertToNum(refWithItem["irt"]) + ConvertToNum(refWithItem["crt"]) + ConvertToNum(refWithItem["srt"]);
                            if (rate1 == rateWith)
                            {
                                refer1Item["txval"] = ConvertToNum(refer1Item["txval"]) + ConvertToNum(refWithItem["txval"]);
                                refer1Item["iamt"] = ConvertToNum(refer1Item["iamt"]) + ConvertToNum(refWithItem["iamt"]);
                                refer1Item["samt"] = ConvertToNum(refer1Item["samt"]) + ConvertToNum(refWithItem["samt"]);
                                refer1Item["camt"] = ConvertToNum(refer1Item["camt"]) + ConvertToNum(refWithItem["camt"]);
                                refer1Item["CessAmt"] = ConvertToNum(refer1Item["CessAmt"]) + ConvertToNum(refWithItem["CessAmt"]);
                                // Removal changes TblItems itself, and the sums stay written on
                                // refer1Item, so the merged items are what any later reader of the
                                // table sees.
                                TblItems.Rows.Remove(refWithItem);
                                i2--;
                                drItems = TblItems.Select("InvId in(" + invIds + ") and Period=" + dAnx1Gstr1["Period"].ToString());
                            }
                        }

                        writer.WriteStartObject();
                        // rate is written from the summed value computed above, not from a column;
                        // cess comes from CessAmt in a separate call.
                        SetPropV2(writer, new string[] { "txval", "rate", "igst", "sgst", "cgst" }, new string[] { refer1Item["txval"].ToString(), rate1.ToString(), refer1Item["iamt"].ToString(), refer1Item["samt"].ToString(), refer1Item["camt"].ToString() }, "D");
                        SetProp(writer, "cess", refer1Item["CessAmt"].ToString(), "D");
                        writer.WriteEndObject();
                    }

                    writer.WriteEndArray();
                }

                writer.WriteEndObject();
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Returns true when any named column differs, compared as text, between the first row and
        /// a later one, and always returns every row's invId as a comma list. Once a difference is
        /// found the column checks stop, but id collection goes on. Example: rows with invId 3 and
        /// 9 and sec7act True and False give true and 3,9. One row gives false and its id; an empty
        /// array gives false and empty text.
        /// </summary>
        private bool CheckIsDifer(DataRow[] _DrQ, string[] ColNames, out string invIds)
        {
            string[] _Data = new string[ColNames.Length];
            bool _IsDiffr = default(bool);

            invIds = "";

            for (int i1 = 0; i1 < _DrQ.Length; i1++)
            {
                invIds += _DrQ[i1]["invId"].ToString() + ",";
                // The !_IsDiffr condition skips all comparisons after the first difference; the
                // outer loop keeps running, so invIds still lists every row.
                for (int i2 = 0; i2 < ColNames.Length && !_IsDiffr; i2++)
                {
                    if (i1 == 0)
                    {
                        // Row 0 fills the reference values that every later row is compared with.
                        _Data[i2] = _DrQ[i1][ColNames[i2]].ToString();
                    }
                    else if (_Data[i2] != _DrQ[i1][ColNames[i2]].ToString())
                        _IsDiffr = true;
                }
            }

            // Removes the trailing comma, turning 3,9, into 3,9; with no rows the text stays
            // empty.
            if (invIds.Length > 0)
            {
                invIds = invIds.Substring(0, (invIds.Length - 1));
            }

            return _IsDiffr;
        }

        /// <summary>
        /// Groups b2b documents by party GSTIN and then by document type. Each doctyp group writes
        /// its documents into the one "docs" array of the party object.
        /// </summary>
        private void B2BJsn(JsonWriter writer)
        {
            // Filtering through dvInvoice changes the shared default view. The distinct ctin list
            // is copied into dtB2bCtin before the loop refilters the same view for each party.
            dvInvoice.RowFilter = "docnature='b2b'";
            if (dvInvoice.Count > 0)
            {
                writer.WritePropertyName("b2b");
                writer.WriteStartArray();

                // One row per distinct ctin; a party object with ctin and a docs array is written
                // for each.
                DataTable dtB2bCtin = dvInvoice.ToTable(true, "ctin");
                foreach (DataRow dr1 in dtB2bCtin.Rows)
                {
                    writer.WriteStartObject();
                    SetProp(writer, "ctin", dr1["ctin"].ToString(), "");

                    DataView dvInv = TblInvoice.DefaultView;
                    // dvInv is the same view as dvInvoice, so this per-party filter replaces the
                    // b2b one. The outer loop is unaffected because its rows were already copied.
                    // The ctin text goes inside single quotes in the filter.
                    dvInv.RowFilter = "docnature='b2b' and ctin='" + dr1["ctin"].ToString() + "'";
                    // Distinct document types of this party. Each type's documents are appended to
                    // the one docs array in turn, so docs come out grouped by type.
                    DataTable dtB2bDt = dvInv.ToTable(true, "doctyp");

                    writer.WritePropertyName("docs");
                    writer.WriteStartArray();
                    foreach (DataRow dr2 in dtB2bDt.Rows)
                    {
                        DataRow[] dr = TblInvoice.Select("docnature='b2b' and ctin='" + dr1["ctin"].ToString() + "' and doctyp='" + dr2["doctyp"].ToString() + "'");

                        for (int i2 = 0; i2 < dr.Length; i2++)
                        {
                            var refr = dr[i2];

                            // These presence checks record errors only; the document is still
                            // written with whatever values it has.
                            if (refr["ctin"].ToString() == "")
                            {
                                InsertErrorEntry("GSTIN in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "ctin", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            if (refr["doctyp"].ToString() == "")
                            {
                                InsertErrorEntry("Document Type in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "doctyp", refr["doctyp"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            if (refr["pos"].ToString() == "")
                            {
                                InsertErrorEntry("State/POS in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "pos", refr["pos"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            writer.WriteStartObject();

                            // flag is written only when it is D; any other value is left out of
                            // the document object.
                            if (refr["flag"].ToString() == "D")
                            {
                                SetProp(writer, "flag", "D", "");
                            }
                            SetProp(writer, new string[] { "doctyp", "sec7act", "rfndelg", "pos" }, new string[] { refr["doctyp"].ToString(), YN(refr["sec7act"].ToString()), YN(refr["rfndelg"].ToString()), refr["pos"].ToString() }, "");

                            // diffprcnt is written only when set and true, after the flag and the
                            // four header fields.
                            dfpc(dr[i2]["diffprcnt"], writer);
                            writer.WritePropertyName("doc");

                            writer.WriteStartObject();

                            if (refr["inum"].ToString() == "")
                            {
                                InsertErrorEntry("Document No in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "inum", refr["inum"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            // The trimmed number is also matched against INUM_REGEX_PATTERN. This
                            // check runs even when the blank check above has already recorded an
                            // error for the same document.
                            if (!Regex.IsMatch(refr["inum"].ToString().Trim(), INUM_REGEX_PATTERN))
                            {
                                InsertErrorEntry("Document No in invoice Not valid , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "inum", refr["inum"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            if (refr["idt"].ToString() == "")
                            {
                                InsertErrorEntry("Document Date in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "dt", refr["idt"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            if (refr["val"].ToString() == "")
                            {
                                InsertErrorEntry("Document Value in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "val", refr["val"].ToString(), "D", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            // The document date passes through ValDate before it is written; the
                            // number is written as stored.
                            SetProp(writer, new string[] { "num", "dt" }, new string[] { refr["inum"].ToString(), ValDate(refr["idt"].ToString()) }, "");
                            SetProp(writer, "val", refr["val"].ToString(), "D");

                            writer.WriteEndObject();

                            writer.WritePropertyName("items");
                            writer.WriteStartArray();
                            // Items are matched on this document's invid and Period; a document
                            // with no items still gets an empty items array.
                            DataRow[] drItem = TblItems.Select("InvId=" + dr[i2]["invid"].ToString() + " and Period=" + dr[i2]["Period"].ToString());
                            foreach (DataRow dri in drItem)
                            {
                                writer.WriteStartObject();

                                // The five amounts are summed only to detect an all-zero item; the
                                // error is recorded and the item is still written.
                                double taxAmt = ConvertToNum(dri["txval"]) + ConvertToNum(dri["iamt"]) + ConvertToNum(dri["samt"]) + ConvertToNum(dri["camt"]) + ConvertToNum(dri["CessAmt"]);
                                if (taxAmt == 0)
                                {
                                    InsertErrorEntry("Taxable Amount & Tax Amount should not be blank in items , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "Amount", taxAmt.ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                                }

                                var rate = ConvertToNum(dri["irt"]) + ConvertToNum(dri["crt"]) + ConvertToNum(dri["srt"]);

                                // In b2b, hsn is optional: a blank code is neither checked nor
                                // written. A non-blank code must be 4 to 8 characters long and
                                // present in the master list. Example: 12 fails on length, and
                                // 8471 passes only if the list holds it.
                                if (dri["hsn_sc"].ToString().Trim() != "")
                                {
                                    if (dri["hsn_sc"].ToString().Length < 4 || dri["hsn_sc"].ToString().Length > 8 || dtHsnGSTR9.Select("HSNCode='" + dri["hsn_sc"].ToString() + "'").Length == 0)
                                    {
                                        InsertErrorEntry("Invalid HSN , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "ctin", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                                    }

                                    SetProp(writer, "hsn", dri["hsn_sc"].ToString(), "");
                                }

                                // rate is the summed irt + crt + srt. These five values and the
                                // cess below all pass kind D.
                                SetPropV2(writer, new string[] { "txval", "rate", "igst", "sgst", "cgst" }, new string[] { dri["txval"].ToString(), rate.ToString(), dri["iamt"].ToString(), dri["samt"].ToString(), dri["camt"].ToString() }, "D");
                                SetProp(writer, "cess", dri["CessAmt"].ToString(), "D");
                                writer.WriteEndObject();
                            }
                            writer.WriteEndArray();
                            writer.WriteEndObject();
                        }
                    }
                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Writes expwp with one object per document and no grouping by party. rfndelg is written
        /// as Y for every document, whatever the row holds. Each document has doc, sb and items
        /// parts, and the items carry hsn, txval, rate, igst and cess.
        /// </summary>
        private void EXPWPJsn(JsonWriter writer)
        {
            // Select reads the table directly, so the shared view's filter left by earlier writers
            // does not matter here.
            DataRow[] dr = TblInvoice.Select("docnature='expwp'");
            if (dr.Length != 0)
            {
                writer.WritePropertyName("expwp");
                writer.WriteStartArray();

                for (int i1 = 0; i1 < dr.Length; i1++)
                {
                    var refr = dr[i1];

                    writer.WriteStartObject();
                    if (refr["flag"].ToString() == "D")
                    {
                        SetProp(writer, "flag", "D", "");
                    }

                    // doctyp is checked only for blank and is written as stored.
                    if (refr["doctyp"].ToString() == "")
                    {
                        InsertErrorEntry("Document Type in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwp", "doctyp", refr["doctyp"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    SetProp(writer, new string[] { "doctyp", "rfndelg" }, new string[] { refr["doctyp"].ToString(), "Y" }, "");
                    writer.WritePropertyName("doc");
                    writer.WriteStartObject();

                    if (refr["inum"].ToString() == "")
                    {
                        InsertErrorEntry("Document No in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwp", "inum", refr["inum"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    if (refr["idt"].ToString() == "")
                    {
                        InsertErrorEntry("Document Date in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwp", "dt", refr["idt"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    if (refr["val"].ToString() == "")
                    {
                        InsertErrorEntry("Document Value in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwp", "val", refr["val"].ToString(), "D", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    SetProp(writer, new string[] { "num", "dt" }, new string[] { refr["inum"].ToString(), ValDate(refr["idt"].ToString()) }, "");
                    SetProp(writer, "val", refr["val"].ToString(), "D");

                    writer.WriteEndObject();
                    writer.WritePropertyName("sb");
                    writer.WriteStartObject();

                    // The sb part takes num from sbnum, pcode from portcd and dt from sbdt, so
                    // those three columns are the ones checked for blanks.
                    if (refr["sbnum"].ToString() == "")
                    {
                        InsertErrorEntry("Shipping Bill No in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwp", "sbnum", refr["sbnum"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    // The trimmed sbnum must also match SBNUM_REGEX_PATTERN; this runs even after
                    // a blank error for the same field.
                    if (!Regex.IsMatch(refr["sbnum"].ToString().Trim(), SBNUM_REGEX_PATTERN))
                    {
                        InsertErrorEntry("Shipping Bill No in invoice Not valid , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwp", "sbnum", refr["sbnum"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    if (refr["portcd"].ToString() == "")
                    {
                        InsertErrorEntry("Port Code in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwp", "portcd", refr["portcd"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    if (refr["sbdt"].ToString() == "")
                    {
                        InsertErrorEntry("Shipping Date in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwp", "sbdt", refr["sbdt"].ToString(), "D", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    SetProp(writer, new string[] { "num", "pcode", "dt" }, new string[] { refr["sbnum"].ToString(), refr["portcd"].ToString(), ValDate(refr["sbdt"].ToString()) }, "");
                    writer.WriteEndObject();

                    writer.WritePropertyName("items");
                    writer.WriteStartArray();
                    DataRow[] drItem = TblItems.Select("InvId=" + dr[i1]["invid"].ToString() + " and Period=" + dr[i1]["Period"].ToString());
                    foreach (DataRow dri in drItem)
                    {
                        writer.WriteStartObject();
                        // The zero check covers txval, iamt and CessAmt, the amounts this section
                        // writes.
                        double taxAmt = ConvertToNum(dri["txval"]) + ConvertToNum(dri["iamt"]) + ConvertToNum(dri["CessAmt"]);
                        if (taxAmt == 0)
                        {
                            InsertErrorEntry("Taxable Amount & Tax Amount should not be blank in items , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwp", "Amount", taxAmt.ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        var rate = ConvertToNum(dri["irt"]) + ConvertToNum(dri["crt"]) + ConvertToNum(dri["srt"]);

                        string hsn_value = dri["hsn_sc"].ToString().Trim();

                        // Here hsn is required. Blank text fails the length test, and a non-blank
                        // code must be 4 to 8 characters and present in the master list. Example:
                        // 99 fails on length, and an 8-character code passes only if listed.
                        if (hsn_value.Length < 4 || hsn_value.Length > 8 || (hsn_value.Trim().Length == 0) || dtHsnGSTR9.Select("HSNCode='" + hsn_value + "'").Length == 0)
                        {
                            InsertErrorEntry("Invalid HSN , Invoice No: " + dr[i1]["inum"]?.ToString() + ", Date: " + ValDate(dr[i1]["idt"]), "expwp", "hsn", dr[i1]["ctin"].ToString(), "S", "", "N", dr[i1]["invid"].ToString(), dr[i1]["inum"].ToString(), dr[i1]["idt"].ToString(), hsn_value, dr[i1]["cname"].ToString(), dr[i1]["Period"].ToString());
                        }

                        SetProp(writer, "hsn", dri["hsn_sc"].ToString(), "");
                        SetPropV2(writer, new string[] { "txval", "rate", "igst" }, new string[] { dri["txval"].ToString(), rate.ToString(), dri["iamt"].ToString() }, "D");

                        SetProp(writer, "cess", dri["CessAmt"].ToString(), "D");
                        writer.WriteEndObject();
                    }
                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Writes expwop with one object per document. Unlike expwp, rfndelg comes from the row
        /// through YN. Items carry only hsn, txval and rate, so the zero check looks at txval
        /// alone. HSN is required and must be in the master list.
        /// </summary>
        private void EXPWOPJsn(JsonWriter writer)
        {
            DataRow[] dr = TblInvoice.Select("docnature='expwop'");
            if (dr.Length != 0)
            {
                writer.WritePropertyName("expwop");
                writer.WriteStartArray();

                for (int i1 = 0; i1 < dr.Length; i1++)
                {
                    var refr = dr[i1];
                    writer.WriteStartObject();
                    if (refr["doctyp"].ToString() == "")
                    {
                        InsertErrorEntry("Document Type in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "doctyp", refr["doctyp"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    if (refr["flag"].ToString() == "D")
                    {
                        SetProp(writer, "flag", "D", "");
                    }
                    SetProp(writer, new string[] { "doctyp", "rfndelg" }, new string[] { refr["doctyp"].ToString(), YN(refr["rfndelg"].ToString()) }, "");
                    writer.WritePropertyName("doc");
                    writer.WriteStartObject();

                    if (refr["inum"].ToString() == "")
                    {
                        InsertErrorEntry("Document No in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "inum", refr["inum"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    if (refr["idt"].ToString() == "")
                    {
                        InsertErrorEntry("Document Date in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "dt", refr["idt"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    if (refr["val"].ToString() == "")
                    {
                        InsertErrorEntry("Document Value in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "val", refr["val"].ToString(), "D", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    SetProp(writer, new string[] { "num", "dt" }, new string[] { refr["inum"].ToString(), ValDate(refr["idt"].ToString()) }, "");
                    SetProp(writer, "val", refr["val"].ToString(), "D");

                    writer.WriteEndObject();
                    writer.WritePropertyName("sb");
                    writer.WriteStartObject();

                    if (refr["sbnum"].ToString() == "")
                    {
                        InsertErrorEntry("Shipping Bill No in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "sbnum", refr["sbnum"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    if (refr["portcd"].ToString() == "")
                    {
                        InsertErrorEntry("Port Code in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "portcd", refr["portcd"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    if (refr["sbdt"].ToString() == "")
                    {
                        InsertErrorEntry("Shipping Date in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "sbdt", refr["sbdt"].ToString(), "D", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    SetProp(writer, new string[] { "num", "pcode", "dt" }, new string[] { refr["sbnum"].ToString(), refr["portcd"].ToString(), ValDate(refr["sbdt"].ToString()) }, "");
                    writer.WriteEndObject();

                    writer.WritePropertyName("items");
                    writer.WriteStartArray();
                    DataRow[] drItem = TblItems.Select("InvId=" + refr["invid"].ToString() + " and Period=" + refr["Period"].ToString());
                    foreach (DataRow dri in drItem)
                    {
                        writer.WriteStartObject();
                        // Only txval is checked, because this section writes no tax amounts.
                        double taxAmt = ConvertToNum(dri["txval"]);
                        if (taxAmt == 0)
                        {
                            InsertErrorEntry("Taxable Amount should not be blank in items , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "Amount", taxAmt.ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        var rate = ConvertToNum(dri["irt"]) + ConvertToNum(dri["crt"]) + ConvertToNum(dri["srt"]);

                        string hsn_value = dri["hsn_sc"].ToString().Trim();

                        if (hsn_value.Length < 4 || hsn_value.Length > 8 || (hsn_value.Trim().Length == 0) || (dtHsnGSTR9.Select("HSNCode='" + dri["hsn_sc"].ToString() + "'").Length == 0))
                        {
                            InsertErrorEntry("Invalid HSN , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "hsn", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), hsn_value, refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        SetProp(writer, "hsn", dri["hsn_sc"].ToString(), "");
                        SetProp(writer, new string[] { "txval", "rate" }, new string[] { dri["txval"].ToString(), rate.ToString() }, "D");

                        writer.WriteEndObject();
                    }
                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Writes sezwp grouped by party and then by document type, as B2BJsn does. Each document
        /// starts with diffprcnt and flag, then doctyp, rfndelg, pos, clmrfnd, doc and items. Items
        /// carry hsn, txval, rate, igst and cess, and the HSN must be 4 to 8 characters and in the
        /// master list.
        /// </summary>
        private void SEZWPJsn(JsonWriter writer)
        {
            dvInvoice.RowFilter = "docnature='sezwp'";
            if (dvInvoice.Count > 0)
            {
                writer.WritePropertyName("sezwp");
                writer.WriteStartArray();

                // Copied before the per-party filter below replaces this one on the shared view.
                DataTable dtSEZwpCTIN = dvInvoice.ToTable(true, "ctin");
                foreach (DataRow dr1 in dtSEZwpCTIN.Rows)
                {
                    writer.WriteStartObject();
                    SetProp(writer, "ctin", dr1["ctin"].ToString(), "");

                    DataView dvInv = TblInvoice.DefaultView;
                    dvInv.RowFilter = "docnature='sezwp' and ctin='" + dr1["ctin"].ToString() + "'";
                    DataTable dtSEZwpDoct = dvInv.ToTable(true, "doctyp");

                    writer.WritePropertyName("docs");
                    writer.WriteStartArray();
                    foreach (DataRow dr2 in dtSEZwpDoct.Rows)
                    {
                        // Documents of this party and type; the ctin and doctyp values taken from
                        // the copied tables go into quoted filter text.
                        DataRow[] dr = TblInvoice.Select("docnature='sezwp' and ctin='" + dr1["ctin"].ToString() + "' and doctyp='" + dr2["doctyp"].ToString() + "'");

                        for (int i2 = 0; i2 < dr.Length; i2++)
                        {
                            var refr = dr[i2];
                            writer.WriteStartObject();

                            // diffprcnt is written before flag here, unlike b2b, so the property
                            // order in the document object differs.
                            dfpc(refr["diffprcnt"], writer);

                            if (refr["flag"].ToString() == "D")
                            {
                                SetProp(writer, "flag", "D", "");
                            }
                            if (refr["ctin"].ToString() == "")
                            {
                                InsertErrorEntry("GSTIN in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwp", "ctin", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            if (refr["doctyp"].ToString() == "")
                            {
                                InsertErrorEntry("Document Type in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwp", "doctyp", refr["doctyp"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            if (refr["pos"].ToString() == "")
                            {
                                InsertErrorEntry("State/POS in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwp", "pos", refr["pos"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            SetProp(writer, new string[] { "doctyp", "rfndelg", "pos", "clmrfnd" }, new string[] { refr["doctyp"].ToString(), YN(refr["rfndelg"].ToString()), refr["pos"].ToString(), YN(refr["clmrfnd"].ToString()) }, "");
                            writer.WritePropertyName("doc");
                            writer.WriteStartObject();

                            if (refr["inum"].ToString() == "")
                            {
                                InsertErrorEntry("Document No in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwp", "inum", refr["inum"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            if (refr["idt"].ToString() == "")
                            {
                                InsertErrorEntry("Document Date in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwp", "dt", refr["idt"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            if (refr["val"].ToString() == "")
                            {
                                InsertErrorEntry("Document Value in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwp", "val", refr["val"].ToString(), "D", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            SetProp(writer, new string[] { "num", "dt" }, new string[] { dr[i2]["inum"].ToString(), ValDate(dr[i2]["idt"].ToString()) }, "");
                            SetProp(writer, "val", dr[i2]["val"].ToString(), "D");
                            writer.WriteEndObject();

                            writer.WritePropertyName("items");
                            writer.WriteStartArray();
                            DataRow[] drItem = TblItems.Select("InvId=" + dr[i2]["invid"].ToString() + " and Period=" + dr[i2]["Period"].ToString());
                            foreach (DataRow dri in drItem)
                            {
                                writer.WriteStartObject();

                                // The zero check covers txval, iamt and CessAmt, matching the
                                // amounts written for each item.
                                double taxAmt = ConvertToNum(dri["txval"]) + ConvertToNum(dri["iamt"]) + ConvertToNum(dri["CessAmt"]);
                                if (taxAmt == 0)
                                {
                                    InsertErrorEntry("Taxable Amount & Tax Amount should not be blank in items , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "Amount", taxAmt.ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                                }

                                var rate = ConvertToNum(dri["irt"]) + ConvertToNum(dri["crt"]) + ConvertToNum(dri["srt"]);
                                string hsn_value = dri["hsn_sc"].ToString().Trim();

                                if (hsn_value.Length < 4 || hsn_value.Length > 8 || (hsn_value.Trim().Length == 0) || dtHsnGSTR9.Select("HSNCode='" + dri["hsn_sc"].ToString() + "'").Length == 0)
                                {
                                    InsertErrorEntry("Invalid HSN , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwp", "hsn", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), hsn_value, refr["cname"].ToString(), refr["Period"].ToString());
                                }
                                SetProp(writer, "hsn", dri["hsn_sc"].ToString(), "");
                                SetProp(writer, new string[] { "txval", "rate", "igst" }, new string[] { dri["txval"].ToString(), rate.ToString(), dri["iamt"].ToString() }, "D");
                                SetProp(writer, "cess", dri["CessAmt"].ToString(), "D");
                                writer.WriteEndObject();
                            }
                            writer.WriteEndArray();
                            writer.WriteEndObject();
                        }
                    }
                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();

            }
        }

        /// <summary>
        /// Writes sezwop grouped by party only: all of a party's documents share one docs array,
        /// whatever their type. HSN must be 4 to 8 characters but is not looked up in the master
        /// list, and the trimmed code is written. Items carry hsn, txval and rate.
        /// </summary>
        private void SEZWOPJsn(JsonWriter writer)
        {
            DataRow[] dr = TblInvoice.Select("docnature='sezwop'");
            // This Select only decides whether the section is written; dr is reused for each
            // party's documents below.
            if (dr.Length != 0)
            {
                writer.WritePropertyName("sezwop");
                writer.WriteStartArray();

                dvInvoice.RowFilter = "docnature='sezwop'";
                // Distinct parties, copied before any later filter on the shared view.
                DataTable dtSEZwpCTIN = dvInvoice.ToTable(true, "ctin");
                foreach (DataRow dr1 in dtSEZwpCTIN.Rows)
                {
                    // Reassigning dr does not affect the loop, which runs over dtSEZwpCTIN.
                    dr = TblInvoice.Select("docnature='sezwop' and ctin='" + dr1["ctin"].ToString() + "'");
                    writer.WriteStartObject();
                    SetProp(writer, "ctin", dr1["ctin"].ToString(), "");

                    writer.WritePropertyName("docs");
                    writer.WriteStartArray();
                    for (int i1 = 0; i1 < dr.Length; i1++)
                    {
                        var refr = dr[i1];
                        writer.WriteStartObject();
                        if (refr["ctin"].ToString() == "")
                        {
                            InsertErrorEntry("GSTIN in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwop", "ctin", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["doctyp"].ToString() == "")
                        {
                            InsertErrorEntry("Document Type in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwop", "doctyp", refr["doctyp"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["pos"].ToString() == "")
                        {
                            InsertErrorEntry("State/POS in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "sezwop", refr["pos"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["flag"].ToString() == "D")
                        {
                            SetProp(writer, "flag", "D", "");
                        }
                        SetProp(writer, new string[] { "doctyp", "rfndelg", "pos" }, new string[] { refr["doctyp"].ToString(), YN(refr["rfndelg"].ToString()), refr["pos"].ToString() }, "");
                        writer.WritePropertyName("doc");
                        writer.WriteStartObject();

                        if (refr["inum"].ToString() == "")
                        {
                            InsertErrorEntry("Document No in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwop", "inum", refr["inum"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["idt"].ToString() == "")
                        {
                            InsertErrorEntry("Document Date in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwop", "dt", refr["idt"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["val"].ToString() == "")
                        {
                            InsertErrorEntry("Document Value in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwop", "val", refr["val"].ToString(), "D", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        SetProp(writer, new string[] { "num", "dt" }, new string[] { refr["inum"].ToString(), ValDate(refr["idt"].ToString()) }, "");
                        SetProp(writer, "val", refr["val"].ToString(), "D");
                        writer.WriteEndObject(); 

                        writer.WritePropertyName("items");
                        writer.WriteStartArray();

                        DataRow[] drItem = TblItems.Select("InvId=" + refr["invid"].ToString() + " and Period=" + refr["Period"].ToString());
                        foreach (DataRow dri in drItem)
                        {
                            writer.WriteStartObject();
                            double taxAmt = ConvertToNum(dri["txval"]);
                            if (taxAmt == 0)
                            {
                                InsertErrorEntry("Taxable Amount should not be blank in items , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "sezwop", "Amount", taxAmt.ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            var rate = ConvertToNum(dri["irt"]) + ConvertToNum(dri["crt"]) + ConvertToNum(dri["srt"]);
                            string hsn_value = dri["hsn_sc"].ToString().Trim();
                            // Length only: a code of 4 to 8 characters passes without a
                            // master-list lookup. Example: 1234 passes and 123 fails.
                            if (hsn_value.Length < 4 || hsn_value.Length > 8 || (hsn_value.Trim().Length == 0))
                            {
                                InsertErrorEntry("Invalid HSN , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "hsn", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), hsn_value, refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            SetProp(writer, "hsn", hsn_value, "");
                            SetProp(writer, new string[] { "txval", "rate" }, new string[] { dri["txval"].ToString(), rate.ToString() }, "D");

                            writer.WriteEndObject();
                        }
                        writer.WriteEndArray();
                        writer.WriteEndObject();
                    }
                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Writes de grouped by party, with one docs array per ctin. The presence checks run before
        /// each document object opens. The document then carries flag, doctyp, sec7act, rfndelg,
        /// pos, clmrfnd, diffprcnt, doc and items with all six amounts. HSN is checked by length
        /// only.
        /// </summary>
        private void DEJsn(JsonWriter writer)
        {
            DataRow[] dr = TblInvoice.Select("docnature='de'");
            if (dr.Length != 0)
            {
                writer.WritePropertyName("de");
                writer.WriteStartArray();

                dvInvoice.RowFilter = "docnature='de'";
                DataTable dtSEZwpCTIN = dvInvoice.ToTable(true, "ctin");
                foreach (DataRow dr1 in dtSEZwpCTIN.Rows)
                {
                    dr = TblInvoice.Select("docnature='de' and ctin='" + dr1["ctin"].ToString() + "'");
                    writer.WriteStartObject();
                    SetProp(writer, "ctin", dr1["ctin"].ToString(), "");
                    writer.WritePropertyName("docs");
                    writer.WriteStartArray();
                    for (int i2 = 0; i2 < dr.Length; i2++)
                    {
                        var refr = dr[i2];
                        if (refr["ctin"].ToString() == "")
                        {
                            InsertErrorEntry("GSTIN in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "de", "ctin", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["doctyp"].ToString() == "")
                        {
                            InsertErrorEntry("Document Type in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "de", "doctyp", refr["doctyp"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["pos"].ToString() == "")
                        {
                            InsertErrorEntry("State/POS in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "de", refr["pos"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        writer.WriteStartObject();

                        if (refr["flag"].ToString() == "D")
                        {
                            SetProp(writer, "flag", "D", "");
                        }
                        SetProp(writer, new string[] { "doctyp", "sec7act", "rfndelg", "pos", "clmrfnd" }, new string[] { refr["doctyp"].ToString(), YN(refr["sec7act"].ToString()), YN(refr["rfndelg"].ToString()), refr["pos"].ToString(), YN(refr["clmrfnd"].ToString()) }, "");
                        dfpc(dr[i2]["diffprcnt"], writer);
                        writer.WritePropertyName("doc");
                        writer.WriteStartObject();

                        if (refr["inum"].ToString() == "")
                        {
                            InsertErrorEntry("Document No in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "de", "inum", refr["inum"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["idt"].ToString() == "")
                        {
                            InsertErrorEntry("Document Date in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "de", "dt", refr["idt"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["val"].ToString() == "")
                        {
                            InsertErrorEntry("Document Value in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "de", "val", refr["val"].ToString(), "D", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        SetProp(writer, new string[] { "num", "dt" }, new string[] { refr["inum"].ToString(), ValDate(refr["idt"].ToString()) }, "");
                        SetProp(writer, "val", refr["val"].ToString(), "D");
                        writer.WriteEndObject(); // Doc

                        writer.WritePropertyName("items");
                        writer.WriteStartArray();
                        DataRow[] drItem = TblItems.Select("InvId=" + refr["invid"].ToString() + " and Period=" + refr["Period"].ToString());
                        foreach (DataRow dri in drItem)
                        {
                            writer.WriteStartObject();
                            // All five amounts are summed to detect an all-zero item; the error
                            // does not stop the item from being written.
                            double taxAmt = ConvertToNum(dri["txval"]) + ConvertToNum(dri["iamt"]) + ConvertToNum(dri["samt"]) + ConvertToNum(dri["camt"]) + ConvertToNum(dri["CessAmt"]);
                            if (taxAmt == 0)
                            {
                                InsertErrorEntry("Taxable Amount & Tax Amount should not be blank in items , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "de", "Amount", taxAmt.ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            var rate = ConvertToNum(dri["irt"]) + ConvertToNum(dri["crt"]) + ConvertToNum(dri["srt"]);

                            string hsn_value = dri["hsn_sc"].ToString().Trim();

                            if (hsn_value.Length < 4 || hsn_value.Length > 8 || (hsn_value.Trim().Length == 0))
                            {
                                InsertErrorEntry("Invalid HSN , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "hsn", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), hsn_value, refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            SetProp(writer, "hsn", hsn_value, "");
                            // All six values, with cess from CessAmt, go through one SetProp call
                            // here, rather than the SetPropV2 and SetProp pair other writers use.
                            SetProp(writer, new string[] { "txval", "rate", "igst", "sgst", "cgst", "cess" }, new string[] { dri["txval"].ToString(), rate.ToString(), dri["iamt"].ToString(), dri["samt"].ToString(), dri["camt"].ToString(), dri["CessAmt"].ToString() }, "D");
                            writer.WriteEndObject();
                        }
                        writer.WriteEndArray();
                        writer.WriteEndObject();
                    }
                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Writes rev from documents whose docnature is rcm, grouped by party. Each party gets a
        /// type from its ctin length. Each document carries flag, diffprcnt, sec7act, rfndelg, pos
        /// and items, but no doc part with number, date or value.
        /// </summary>
        private void REVJsn(JsonWriter writer)
        {
            DataRow[] dr = TblInvoice.Select("docnature='rcm'");
            if (dr.Length != 0)
            {
                writer.WritePropertyName("rev");
                writer.WriteStartArray();

                dvInvoice.RowFilter = "docnature='rcm'";
                DataTable dtSEZwpCTIN = dvInvoice.ToTable(true, "ctin");
                foreach (DataRow dr1 in dtSEZwpCTIN.Rows)
                {
                    dr = TblInvoice.Select("docnature='rcm' and ctin='" + dr1["ctin"].ToString() + "'");
                    writer.WriteStartObject();
                    SetProp(writer, "ctin", dr1["ctin"].ToString(), "");
                    // type is G when the trimmed ctin is longer than 10 characters, else P.
                    // Example: a 15-character GSTIN gives G, a 10-character id gives P, and an
                    // empty ctin gives P.
                    SetProp(writer, "type", dr1["ctin"].ToString().Trim().Length > 10 ? "G" : "P", "");
                    writer.WritePropertyName("docs");
                    writer.WriteStartArray();
                    for (int i2 = 0; i2 < dr.Length; i2++)
                    {
                        var refr = dr[i2];
                        writer.WriteStartObject();
                        if (refr["ctin"].ToString() == "")
                        {
                            InsertErrorEntry("GSTIN in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "rcm", "ctin", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["pos"].ToString() == "")
                        {
                            InsertErrorEntry("State/POS in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "rcm", "pos", refr["pos"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["flag"].ToString() == "D")
                        {
                            SetProp(writer, "flag", "D", "");
                        }
                        dfpc(dr[i2]["diffprcnt"], writer);
                        SetProp(writer, new string[] { "sec7act", "rfndelg", "pos" }, new string[] { YN(refr["sec7act"].ToString()), YN(refr["rfndelg"].ToString()), refr["pos"].ToString() }, "");

                        writer.WritePropertyName("items");
                        writer.WriteStartArray();
                        DataRow[] drItem = TblItems.Select("InvId=" + refr["invid"].ToString() + " and Period=" + refr["Period"].ToString());
                        foreach (DataRow dri in drItem)
                        {
                            writer.WriteStartObject();
                            double taxAmt = ConvertToNum(dri["txval"]) + ConvertToNum(dri["iamt"]) + ConvertToNum(dri["samt"]) + ConvertToNum(dri["camt"]) + ConvertToNum(dri["CessAmt"]);
                            if (taxAmt == 0)
                            {
                                InsertErrorEntry("Taxable Amount & Tax Amount should not be blank in items , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "rev", "Amount", taxAmt.ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            var rate = ConvertToNum(dri["irt"]) + ConvertToNum(dri["crt"]) + ConvertToNum(dri["srt"]);

                            string hsn_value = dri["hsn_sc"].ToString().Trim();
                            // Length only, 4 to 8 characters, with no master-list lookup.
                            if (hsn_value.Length < 4 || hsn_value.Length > 8 || (hsn_value.Trim().Length == 0))
                            {
                                InsertErrorEntry("Invalid HSN , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "rcm", "hsn", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), hsn_value, refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            SetProp(writer, "hsn", hsn_value, "");
                            SetPropV2(writer, new string[] { "txval", "rate", "igst", "sgst", "cgst" }, new string[] { dri["txval"].ToString(), rate.ToString(), dri["iamt"].ToString(), dri["samt"].ToString(), dri["camt"].ToString() }, "D");
                            SetProp(writer, "cess", dri["CessAmt"].ToString(), "D");
                            writer.WriteEndObject();
                        }
                        writer.WriteEndArray();
                        writer.WriteEndObject();
                    }
                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Writes imps with one object per document and no grouping; rfndelg is always Y. HSN must
        /// be 6 to 8 characters here rather than 4 to 8: 9983 fails while 998314 passes. A document
        /// with no items gets an error row.
        /// </summary>
        private void IMPSJsn(JsonWriter writer)
        {
            DataRow[] dr = TblInvoice.Select("docnature='imps'");
            if (dr.Length != 0)
            {
                writer.WritePropertyName("imps");
                writer.WriteStartArray();

                for (int i1 = 0; i1 < dr.Length; i1++)
                {
                    var refr = dr[i1];

                    writer.WriteStartObject();
                    if (refr["pos"].ToString() == "")
                    {
                        InsertErrorEntry("State/POS in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "imps", "pos", refr["pos"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }

                    if (refr["flag"].ToString() == "D")
                    {
                        SetProp(writer, "flag", "D", "");
                    }

                    SetProp(writer, new string[] { "rfndelg", "pos" }, new string[] { "Y", refr["pos"].ToString() }, "");

                    DataRow[] drItem = TblItems.Select("InvId=" + refr["invid"].ToString() + " and Period=" + refr["Period"].ToString());
                    if (drItem.Length == 0)
                    {
                        // The error is recorded, but the document object is still completed below.
                        InsertErrorEntry("No item found , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "pos", refr["pos"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                    }
                    // dr is non-empty in this branch, so the items property is always written.
                    // With no items it is an empty array, following the error recorded above.
                    if (dr.Length != 0)
                    {
                        writer.WritePropertyName("items");
                        writer.WriteStartArray();

                        for (int i2 = 0; i2 < drItem.Length; i2++)
                        {
                            var refr2 = drItem[i2];
                            writer.WriteStartObject();
                            double taxAmt = ConvertToNum(refr2["txval"]) + ConvertToNum(refr2["iamt"]) + ConvertToNum(refr2["CessAmt"]);
                            if (taxAmt == 0)
                            {
                                InsertErrorEntry("Taxable Amount & Tax Amount should not be blank in items , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "b2b", "Amount", taxAmt.ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            var rate = ConvertToNum(refr2["irt"]) + ConvertToNum(refr2["crt"]) + ConvertToNum(refr2["srt"]);

                            string hsn_value = refr2["hsn_sc"].ToString().Trim();
                            if (hsn_value.Length < 6 || hsn_value.Length > 8 || (hsn_value.Trim().Length == 0))
                            {
                                InsertErrorEntry("Invalid HSN , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "hsn", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), hsn_value, refr["cname"].ToString(), refr["Period"].ToString());
                            }

                            SetProp(writer, "hsn", hsn_value, "");
                            SetProp(writer, new string[] { "txval", "rate", "igst", "cess" }, new string[] { refr2["txval"].ToString(), rate.ToString(), refr2["iamt"].ToString(), refr2["CessAmt"].ToString() }, "D");
                            writer.WriteEndObject();
                        }
                        writer.WriteEndArray();

                    }
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
            }
        }

        private void IMPGJsn(JsonWriter writer)
        {
            DataRow[] dr = TblInvoice.Select("docnature='impg'");
            if (dr.Length != 0)
            {
                writer.WritePropertyName("impg");
                writer.WriteStartArray();

                dvInvoice.RowFilter = "docnature='impg'";
                // Distinct pos values, copied before any later filter on the shared view; a null
                // pos gives a row printed as empty text.
                DataTable dtSEZwpPOS = dvInvoice.ToTable(true, "pos");
                foreach (DataRow dr1 in dtSEZwpPOS.Rows)
                {
                    // A null pos is compared as empty text, so a document with a null pos falls
                    // into the group whose pos text is empty.
                    dr = TblInvoice.Select("docnature='impg' and isnull(pos,'')='" + dr1["pos"].ToString() + "'");
                    writer.WriteStartObject();
                    // pos is written once per group from the distinct value, so the group for a
                    // null pos is written with empty text.
                    SetProp(writer, "pos", dr1["pos"].ToString(), "");
                    writer.WritePropertyName("docs");
                    writer.WriteStartArray();

                    for (int i2 = 0; i2 < dr.Length; i2++)
                    {
                        var refr = dr[i2];
                        writer.WriteStartObject();
                        if (refr["doctyp"].ToString() == "")
                        {
                            InsertErrorEntry("Document Type in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impg", "doctyp", refr["doctyp"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["pos"].ToString() == "")
                        {
                            InsertErrorEntry("State/POS in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impg", "pos", refr["pos"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["flag"].ToString() == "D")
                        {
                            SetProp(writer, "flag", "D", "");
                        }
                        SetProp(writer, "doctyp", refr["doctyp"].ToString() == "I" ? "B" : refr["doctyp"].ToString(), "");

                        writer.WritePropertyName("boe");

                        writer.WriteStartObject();

                        // The boe part is filled from the sbnum, portcd and sbdt columns, so these
                        // checks name those columns even though the JSON part is boe.
                        if (refr["sbnum"].ToString() == "")
                        {
                            InsertErrorEntry("Shipping Bill No in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impg", "sbnum", refr["sbnum"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["portcd"].ToString() == "")
                        {
                            InsertErrorEntry("Port Code in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impg", "portcd", refr["portcd"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["sbdt"].ToString() == "")
                        {
                            InsertErrorEntry("Shipping Date in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impg", "sbdt", refr["sbdt"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["val"].ToString() == "")
                        {
                            InsertErrorEntry("Shipping Date in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impg", "val", refr["val"].ToString(), "D", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        SetProp(writer, new string[] { "num", "pcode", "dt" }, new string[] { refr["sbnum"].ToString(), refr["portcd"].ToString(), ValDate(refr["sbdt"].ToString()) }, "");
                        SetProp(writer, "val", refr["val"].ToString(), "D");

                        writer.WriteEndObject();

                        DataRow[] drItem = TblItems.Select("InvId=" + refr["invid"].ToString() + " and Period=" + refr["Period"].ToString());
                        // No items means an error and no items property at all, where most other
                        // writers emit an empty array.
                        if (drItem.Length == 0)
                        {
                            InsertErrorEntry("Invoice Item in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impg", "", "", "D", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }
                        else
                        {
                            writer.WritePropertyName("items");

                            writer.WriteStartArray();
                            for (int i3 = 0; i3 < drItem.Length; i3++)
                            {
                                var refr2 = drItem[i3];

                                writer.WriteStartObject();
                                double taxAmt = ConvertToNum(refr2["txval"]) + ConvertToNum(refr2["iamt"]) + ConvertToNum(refr2["CessAmt"]);
                                if (taxAmt == 0)
                                {
                                    InsertErrorEntry("Taxable Amount & Tax Amount should not be blank in items , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impg", "Amount", taxAmt.ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                                }

                                var rate = ConvertToNum(refr2["irt"]) + ConvertToNum(refr2["crt"]) + ConvertToNum(refr2["srt"]);

                                string hsn_value = refr2["hsn_sc"].ToString().Trim();
                                // Length only, 4 to 8 characters, with no master-list lookup.
                                if (hsn_value.Length < 4 || hsn_value.Length > 8 || (hsn_value.Trim().Length == 0))
                                {
                                    InsertErrorEntry("Invalid HSN , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impg", "hsn", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), hsn_value, refr["cname"].ToString(), refr["Period"].ToString());
                                }

                                SetProp(writer, "hsn", hsn_value, "");
                                // txval, rate, igst and cess are written; this section writes no
                                // sgst or cgst.
                                SetProp(writer, new string[] { "txval", "rate", "igst", "cess" }, new string[] { refr2["txval"].ToString(), rate.ToString(), refr2["iamt"].ToString(), refr2["CessAmt"].ToString() }, "D");
                                writer.WriteEndObject();
                            }
                            writer.WriteEndArray();
                        }
                        writer.WriteEndObject();
                    }

                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
            }
        }

        private void IMPGSEZJsn(JsonWriter writer)
        {
            DataRow[] dr = TblInvoice.Select("docnature='impgsez'");
            if (dr.Length != 0)
            {
                writer.WritePropertyName("impgsez");
                writer.WriteStartArray();

                dvInvoice.RowFilter = "docnature='impgsez'";
                DataTable dtSEZwpCTIN = dvInvoice.ToTable(true, "ctin");
                foreach (DataRow dr1 in dtSEZwpCTIN.Rows)
                {
                    dr = TblInvoice.Select("docnature='impgsez' and ctin='" + dr1["ctin"].ToString() + "'");
                    writer.WriteStartObject();
                    SetProp(writer, "ctin", dr1["ctin"].ToString(), "");

                    writer.WritePropertyName("docs");
                    writer.WriteStartArray();
                    for (int i2 = 0; i2 < dr.Length; i2++)
                    {
                        var refr = dr[i2];
                        writer.WriteStartObject();
                        if (refr["ctin"].ToString() == "")
                        {
                            InsertErrorEntry("GSTIN in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impgsez", "ctin", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["doctyp"].ToString() == "")
                        {
                            InsertErrorEntry("Document Type in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impgsez", "doctyp", refr["doctyp"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["pos"].ToString() == "")
                        {
                            InsertErrorEntry("State/POS in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impgsez", "pos", refr["pos"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["flag"].ToString() == "D")
                        {
                            SetProp(writer, "flag", "D", "");
                        }
                        SetProp(writer, new string[] { "doctyp", "rfndelg", "pos" }, new string[] { refr["doctyp"].ToString() == "I" ? "B" : refr["doctyp"].ToString(), YN(refr["rfndelg"].ToString()), refr["pos"].ToString() }, "");

                        writer.WritePropertyName("boe");
                        writer.WriteStartObject();

                        if (refr["sbnum"].ToString() == "")
                        {
                            InsertErrorEntry("Shipping Bill No in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impgsez", "sbnum", refr["sbnum"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["portcd"].ToString() == "")
                        {
                            InsertErrorEntry("Port Code in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impgsez", "portcd", refr["portcd"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["sbdt"].ToString() == "")
                        {
                            InsertErrorEntry("Shipping Date in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impgsez", "sbdt", refr["sbdt"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        if (refr["val"].ToString() == "")
                        {
                            InsertErrorEntry("Shipping Value in invoice Not valid/Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impgsez", "val", refr["val"].ToString(), "D", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }

                        SetProp(writer, new string[] { "num", "pcode", "dt" }, new string[] { refr["sbnum"].ToString(), refr["portcd"].ToString(), ValDate(refr["sbdt"].ToString()) }, "");

                        SetProp(writer, "val", refr["val"].ToString(), "D");
                        writer.WriteEndObject(); //b/e

                        DataRow[] drItem = TblItems.Select("InvId=" + refr["invid"].ToString() + " and Period=" + refr["Period"].ToString());
                        if (drItem.Length == 0)
                        {
                            InsertErrorEntry("Invoice Items in invoice Not Filled , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impgsez", "", "", "", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                        }
                        else
                        {
                            writer.WritePropertyName("items");
                            writer.WriteStartArray();

                            for (int itr = 0; itr < drItem.Length; itr++)
                            {
                                var refr2 = drItem[itr];
                                writer.WriteStartObject();
                                double taxAmt = ConvertToNum(refr2["txval"]) + ConvertToNum(refr2["iamt"]) + ConvertToNum(refr2["CessAmt"]);
                                if (taxAmt == 0)
                                {
                                    InsertErrorEntry("Taxable Amount & Tax Amount should not be blank in items , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "impgsez", "Amount", taxAmt.ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), refr["ctin"].ToString(), refr["cname"].ToString(), refr["Period"].ToString());
                                }

                                var rate = ConvertToNum(refr2["irt"]) + ConvertToNum(refr2["crt"]) + ConvertToNum(refr2["srt"]);

                                string hsn_value = refr2["hsn_sc"].ToString().Trim();
                                if (hsn_value.Length < 4 || hsn_value.Length > 8 || (hsn_value.Trim().Length == 0))
                                {
                                    InsertErrorEntry("Invalid HSN , Invoice No: " + refr["inum"]?.ToString() + ", Date: " + ValDate(refr["idt"]), "expwop", "hsn", refr["ctin"].ToString(), "S", "", "N", refr["invid"].ToString(), refr["inum"].ToString(), refr["idt"].ToString(), hsn_value, refr["cname"].ToString(), refr["Period"].ToString());
                                }

                                SetProp(writer, "hsn", hsn_value, "");
                                SetProp(writer, new string[] { "txval", "rate", "igst", "cess" }, new string[] { refr2["txval"].ToString(), rate.ToString(), refr2["iamt"].ToString(), refr2["CessAmt"].ToString() }, "D");
                                writer.WriteEndObject();
                            }
                            writer.WriteEndArray();
                        }
                        writer.WriteEndObject();
                    }

                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Writes diffprcnt as 0.65 when the value is set and converts to true, and writes nothing
        /// otherwise. Convert.ToString turns null or DBNull into empty text, which skips the
        /// conversion. Example: true or a nonzero number writes 0.65, and false or 0 writes
        /// nothing. Text other than True or False throws FormatException.
        /// </summary>
        private void dfpc(object diffprcnt, JsonWriter writer)
        {
            if (Convert.ToString(diffprcnt) != "" && Convert.ToBoolean(diffprcnt))
            {
                SetProp(writer, "diffprcnt", "0.65", "D");
            }
        }

        /// <summary>
        /// Maps a stored flag to Y or N. Empty text gives N; otherwise the text must be one
        /// Convert.ToBoolean accepts, True or False in any case, or FormatException is thrown.
        /// Example: True gives Y, false gives N, and 1 or Y throws. A boolean column's ToString
        /// gives True or False, which fits.
        /// </summary>
        private string YN(string _objV)
        {
            if (_objV != "" && Convert.ToBoolean(_objV))
            {
                return "Y";
            }
            else
            {
                return "N";
            }
        }

        /// <summary>
        /// Adds the five error columns only where missing, so running it on a table that already
        /// has them changes nothing instead of throwing on a duplicate name. The columns get the
        /// default type, string.
        /// </summary>
        private void CreateErrorTable(ref DataTable TblError)
        {
            if (!TblError.Columns.Contains("srno")) { TblError.Columns.Add("srno"); }
            if (!TblError.Columns.Contains("schedule")) { TblError.Columns.Add("schedule"); }
            if (!TblError.Columns.Contains("period")) { TblError.Columns.Add("period"); }
            if (!TblError.Columns.Contains("description")) { TblError.Columns.Add("description"); }
            if (!TblError.Columns.Contains("OtherInfo")) { TblError.Columns.Add("OtherInfo"); }
        }

        /// <summary>
        /// Defines the columns the Read methods fill and the bulk copy maps. Columns are added
        /// without checks, so a second call on the same tables would throw on duplicate names.
        /// ReadAnnx1 calls it once, while both tables are still the empty ones created with the
        /// instance.
        /// </summary>
        private void CreateTableJson()
        {
            // The portal writes dates as dd-MM-yyyy; the date columns read that text day first.
            TblInvoice.Locale = System.Globalization.CultureInfo.GetCultureInfo("en-GB");
            // idt, oidt, nt_dt, ont_dt and uplddt are DateTime columns, so those dates are parsed
            // when assigned, while sb_dt and boe_idt stay text. diffprcnt and the amounts are
            // decimal and take the doubles from the JSON classes.
            TblInvoice.Columns.AddRange(new DataColumn[]
                {
                    new DataColumn("codeno",typeof(string)),
                    new DataColumn("formNo",typeof(string)),
                    new DataColumn("period",typeof(int)),
                    new DataColumn("invtype",typeof(string)),
                    new DataColumn("invid",typeof(int)),
                    new DataColumn("ctin",typeof(string)),
                    new DataColumn("octin",typeof(string)),
                    new DataColumn("doctyp",typeof(string)),
                    new DataColumn("odoctyp",typeof(string)),
                    new DataColumn("diffprcnt",typeof(decimal)),
                    new DataColumn("sec7act",typeof(string)),
                    new DataColumn("rfndelg",typeof(string)),
                    new DataColumn("ActionToFile",typeof(string)),
                    new DataColumn("cfs",typeof(string)),
                    new DataColumn("pos",typeof(string)),
                    new DataColumn("itcent",typeof(string)),
                    new DataColumn("uplddt",typeof(DateTime)),
                    new DataColumn("chksum",typeof(string)),
                    new DataColumn("inum",typeof(string)),
                    new DataColumn("idt",typeof(DateTime)),
                    new DataColumn("oinum",typeof(string)),
                    new DataColumn("oidt",typeof(DateTime)),
                    new DataColumn("val",typeof(decimal)),
                    new DataColumn("txval",typeof(decimal)),
                    new DataColumn("iamt",typeof(decimal)),
                    new DataColumn("supp_type",typeof(string)),
                    new DataColumn("samt",typeof(decimal)),
                    new DataColumn("camt",typeof(decimal)),
                    new DataColumn("clmrfnd",typeof(string)),
                    new DataColumn("ntty",typeof(string)),
                    new DataColumn("nt_num",typeof(string)),
                    new DataColumn("nt_dt",typeof(DateTime)),
                    new DataColumn("ont_num",typeof(string)),
                    new DataColumn("ont_dt",typeof(DateTime)),
                    new DataColumn("csamt",typeof(decimal)),                    
                    new DataColumn("amended",typeof(string)),
                    new DataColumn("aprd",typeof(string)),
                    new DataColumn("invalid",typeof(string)),
                    new DataColumn("amdtyp",typeof(string)),
                    new DataColumn("sup",typeof(string)),
                    new DataColumn("supr",typeof(string)),
                    new DataColumn("nsup",typeof(string)),
                    new DataColumn("sb_dt",typeof(string)),
                    new DataColumn("sb_num",typeof(string)),
                    new DataColumn("sb_pcode",typeof(string)),
                    new DataColumn("boe_inum",typeof(string)),
                    new DataColumn("boe_idt",typeof(string)),
                    new DataColumn("boe_pcode",typeof(string)),
                    new DataColumn("tblref",typeof(string)),
                    new DataColumn("Type",typeof(string))
                });

            // TblItems gets no Locale setting. irt is a text column while crt and srt are decimal,
            // so a whole rate in irt is stored as text and the halves in crt and srt as numbers.
            TblItems.Columns.AddRange(new DataColumn[]{
                    new DataColumn("codeno",typeof(string)),
                    new DataColumn("formNo",typeof(string)),
                    new DataColumn("period",typeof(int)),
                    new DataColumn("invId",typeof(int)),
                    new DataColumn("inv_type",typeof(string)),
                    new DataColumn("hsn_sc",typeof(string)),
                    new DataColumn("txval",typeof(decimal)),
                    new DataColumn("iamt",typeof(decimal)),
                    new DataColumn("irt",typeof(string)),
                    new DataColumn("crt",typeof(decimal)),
                    new DataColumn("srt",typeof(decimal)),
                    new DataColumn("samt",typeof(decimal)),
                    new DataColumn("camt",typeof(decimal)),
                    new DataColumn("csamt",typeof(decimal)),
                    new DataColumn("supp_type",typeof(string)),
                    new DataColumn("doctyp",typeof(string))
                });
        }

        public void ReadAnnx1(string Period)
        {
            string B2b, B2ba, B2c, De, Dea, Ecom, Expwop, Expwp, Impg, ImpgSez, Imps, Mis, Rev, SezWop, SezWopa, SezWp, SezWpa;
            bool _IsGSTR1Saved = false;

            DataTable TblError = new DataTable();
            // This local table gets the five error columns; it is separate from tblError, which
            // the generate path uses.
            CreateErrorTable(ref TblError);

            if (File.Exists(contxt.Server.MapPath("../GstLog/anx1.txt"))) { _IsGSTR1Saved = true; }

            // Rows[0] needs the procedure to return at least one row, and each section column must
            // then hold JSON for the matching Read method.
            DataRow drGst1 = dcn.FillDataset("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO", new object[] { "GETJSON", sCodeNo, Period, nC["FormNo"] }).Tables[0].Rows[0];

            #region cmn json

            B2b = drGst1["B2B"].ToString();
            B2ba = drGst1["B2BA"].ToString();
            B2c = drGst1["B2C"].ToString();
            De = drGst1["DE"].ToString();
            Dea = drGst1["DEA"].ToString();
            Ecom = drGst1["ECOM"].ToString();
            Expwop = drGst1["EXPWOP"].ToString();
            Expwp = drGst1["EXPWP"].ToString();
            Impg = drGst1["IMPG"].ToString();
            ImpgSez = drGst1["IMPGSEZ"].ToString();
            Imps = drGst1["IMPS"].ToString();
            Mis = drGst1["MIS"].ToString();
            Rev = drGst1["REV"].ToString();
            SezWop = drGst1["SEZWOP"].ToString();
            SezWopa = drGst1["SEZWOPA"].ToString();
            SezWp = drGst1["SEZWP"].ToString();
            SezWpa = drGst1["SEZWPA"].ToString();

            #endregion

            // Columns must exist before the Read methods add rows, since they set values by column
            // name.
            CreateTableJson();

            #region ReadML

            // Each Read method appends to the same two tables and advances the shared id counters,
            // so this order fixes the invid values. Example: two b2b invoices take 2 and 3, and a
            // single b2c entry read next takes 4. Each section's text must deserialize to an
            // object with its list present, since Count is read without a null check.
            ReadB2b(B2b);
            ReadB2ba(B2ba);
            ReadB2c(B2c);
            ReadDe(De);
            ReadDea(Dea);
            ReadEcom(Ecom);
            ReadExpwop(Expwop);
            ReadExpwp(Expwp);
            ReadImpg(Impg);
            ReadImpgSez(ImpgSez);
            ReadImps(Imps);
            ReadMis(Mis);
            ReadRev(Rev);
            ReadSezWop(SezWop);
            ReadSezWopa(SezWopa);
            ReadSezWp(SezWp);
            ReadSezWpa(SezWpa);

            #endregion

            #region Set data to Master

            // The view is taken over the newly filled TblInvoice. The two filters below are set on
            // it in turn, and each result is copied out before the next filter.
            dvInvoice = TblInvoice.DefaultView;

            //B2B
            dvInvoice.RowFilter = "doctyp='I'";
            // ToTable copies the filtered rows, so removing the note columns below changes only
            // the copy. A null doctyp matches neither filter, so rows from ReadB2c, ReadEcom,
            // ReadImps and ReadRev, which set no doctyp, reach neither bulk-copy table.
            DataTable DtInvTypeB2B = dvInvoice.ToTable();
            DtInvTypeB2B.Columns.Remove("doctyp");
            DtInvTypeB2B.Columns.Remove("ntty");
            DtInvTypeB2B.Columns.Remove("nt_num");
            DtInvTypeB2B.Columns.Remove("nt_dt");
            DtInvTypeB2B.Columns.Remove("ont_num");
            DtInvTypeB2B.Columns.Remove("ont_dt");

            // Credit and debit notes, doctyp 'C' or 'D', go to the note table. They keep ntty,
            // nt_num and nt_dt, and an amended note's ont_num and ont_dt.
            dvInvoice.RowFilter = "doctyp='C' or doctyp='D'";
            DataTable DtInvTypeCdnr = dvInvoice.ToTable();
            DtInvTypeCdnr.Columns.Remove("doctyp");

            // Runs the procedure through dcn with QryTyp 2, supply type out, this period and form
            // anx1, before any rows are copied.
            dcn.ExecNonQry("usp_ngst_Annx1Json", "@QryTyp~@CodeNo~@supply_type~@period~@formno", 2, sCodeNo, "out", Period, "anx1");

            // SqlBulkCopy opens its own connection from this string and uses it for all three
            // writes.
            String strDbConn = new EvraNia.Function.Function().GetDatabaseConnection(DbID, Year).ConnectionStringWithoutCredentials;
            using (SqlBulkCopy sbc = new SqlBulkCopy(strDbConn))
            {
                sbc.DestinationTableName = "tbl_gst_invoiceb2b_json";
                // Timeout in seconds for each WriteToServer call, here 1000.
                sbc.BulkCopyTimeout = 1000;

                // getmap yields one string per mapping, split at the comma into source column and
                // destination column. Mappings stay on sbc, so they are cleared after each write
                // before the next table's mappings are added.
                foreach (string _Map in getmap(DtInvTypeB2B))
                {
                    string[] _CM = _Map.Split(',');
                    sbc.ColumnMappings.Add(_CM[0], _CM[1]);
                }

                sbc.WriteToServer(DtInvTypeB2B);
                sbc.ColumnMappings.Clear();

                sbc.DestinationTableName = "tbl_gst_cdnr_json";
                sbc.BulkCopyTimeout = 1000;
                foreach (string _Map in getmap(DtInvTypeCdnr))
                {
                    string[] _CM = _Map.Split(',');
                    sbc.ColumnMappings.Add(_CM[0], _CM[1]);
                }

                sbc.WriteToServer(DtInvTypeCdnr);
                sbc.ColumnMappings.Clear();

                //Master Item
                sbc.DestinationTableName = "tbl_gst_GSTN_inv_Item";
                sbc.BulkCopyTimeout = 1000;
                foreach (string _Map in getmap(TblItems))
                {
                    string[] _CM = _Map.Split(',');
                    sbc.ColumnMappings.Add(_CM[0], _CM[1]);
                }

                // TblItems is written whole, including items whose documents went to neither
                // table.
                sbc.WriteToServer(TblItems);
                sbc.ColumnMappings.Clear();
            }

            #endregion
        }

        private void ReadB2b(string _B2B)
        {
            JsonAnx1._b2b.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._b2b.RootObject>(_B2B, _jss);

            iCnt = 0;

            while (iCnt < objRoot.b2b.Count)
            {
                var b2b = objRoot.b2b[iCnt];
                cTin = b2b.ctin;

                iX = 0;
                while (iX < objRoot.b2b[iCnt].docs.Count)
                {
                    dInv = TblInvoice.NewRow();
                    var refer = b2b.docs[iX];

                    dInv["doctyp"] = refer.doctyp;
                    if (refer.doctyp == "I")
                    {
                        // Post-increment plus one: with inId 1 the row gets 2 and inId becomes 2.
                        dInv["invid"] = inId++ + 1;
                        dInv["inum"] = refer.doc.num;
                        dInv["idt"] = refer.doc.dt;
                    }
                    else
                    {
                        dInv["nt_num"] = refer.doc.num;
                        dInv["nt_dt"] = refer.doc.dt;
                        dInv["invid"] = ntId++ + 1;
                    }

                    // ntty repeats the document type, so notes keep C or D after ReadAnnx1 drops
                    // doctyp from the note copy.
                    dInv["ntty"] = dInv["doctyp"].ToString();

                    dInv["codeno"] = sCodeNo;
                    dInv["formno"] = "anx1";
                    dInv["invtype"] = "B2B";
                    dInv["period"] = period;
                    dInv["ctin"] = cTin;
                    dInv["supp_type"] = "out";
                    // diffprcnt arrives as a double and is stored in the decimal column; the flags
                    // are stored as the text the JSON holds.
                    dInv["diffprcnt"] = refer.diffprcnt;
                    dInv["sec7act"] = refer.sec7act;
                    dInv["rfndelg"] = refer.rfndelg;
                    dInv["ActionToFile"] = refer.action;
                    dInv["pos"] = refer.pos;
                    dInv["chksum"] = refer.chksum;
                    dInv["val"] = refer.doc.val;
                    dInv["amended"] = refer.amended;
                    dInv["aprd"] = refer.aprd;
                    dInv["amdtyp"] = refer.amdtyp;

                    _iTm = 0;
                    while (_iTm < refer.items.Count)
                    {
                        var itm = refer.items[_iTm];

                        dItm = TblItems.NewRow();
                        // The item takes the invid just given to its document, which together with
                        // period is the link between the two tables.
                        dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx1";
                        dItm["period"] = period;
                        dItm["supp_type"] = "out";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["inv_type"] = dInv["invtype"].ToString();

                        dItm["hsn_sc"] = itm.hsn;
                        dItm["txval"] = itm.txval;
                        TtxVal += itm.txval;
                        // The rate is split by whether igst is above 0: if so the whole rate goes
                        // to irt, otherwise half each goes to crt and srt. Example: rate 18 with
                        // igst 0 stores 9 and 9, and with igst 36 it stores irt 18. Either way irt
                        // + crt + srt gives back 18, while the unused rate columns stay null.
                        if (itm.igst > 0)
                        {
                            dItm["irt"] = itm.rate;
                        }
                        else
                        {
                            dItm["crt"] = itm.rate / 2;
                            dItm["srt"] = itm.rate / 2;
                        }
                        dItm["iamt"] = itm.igst;
                        Tigst += itm.igst;
                        dItm["samt"] = itm.sgst;
                        Tsgst += itm.sgst;
                        dItm["camt"] = itm.cgst;
                        Tcgst += itm.cgst;
                        dItm["csamt"] = itm.cess;
                        Tcess += itm.cess;

                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    // Totals of all items of the document; a document with no items gets zeros.
                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["samt"] = Tsgst;
                    dInv["camt"] = Tcgst;
                    dInv["csamt"] = Tcess;

                    TblInvoice.Rows.Add(dInv);

                    // Reset so the next document's sums start at 0.
                    TtxVal = 0;
                    Tigst = 0;
                    Tsgst = 0;
                    Tcgst = 0;
                    Tcess = 0;

                    iX++;
                }
                iCnt++;
            }

        }

        /// <summary>
        /// Same flattening as ReadB2b for amended B2B documents. Invoices and notes read their
        /// original number and date from odoc.
        /// </summary>
        private void ReadB2ba(string _B2BA)
        {
            JsonAnx1._b2ba.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._b2ba.RootObject>(_B2BA, _jss);
            iCnt = 0;
            while (iCnt < objRoot.b2ba.Count)
            {
                var b2ba = objRoot.b2ba[iCnt];
                cTin = b2ba.ctin;
                iX = 0;
                while (iX < b2ba.docs.Count)
                {
                    dInv = TblInvoice.NewRow();
                    var refer = b2ba.docs[iX];

                    dInv["doctyp"] = refer.doctyp;
                    dInv["codeno"] = sCodeNo;
                    dInv["formno"] = "anx1";
                    dInv["invtype"] = "B2BA";
                    dInv["period"] = period;
                    dInv["ctin"] = cTin;
                    dInv["supp_type"] = "out";
                    dInv["ntty"] = dInv["doctyp"].ToString();

                    if (refer.doctyp == "I")
                    {
                        dInv["invid"] = inId++ + 1;

                        dInv["inum"] = refer.doc.num;
                        dInv["idt"] = refer.doc.dt;
                        // odoc must be present on every document, since its num and dt are read
                        // directly.
                        dInv["oinum"] = refer.odoc.num;
                        dInv["oidt"] = refer.odoc.dt;
                    }
                    else
                    {
                        dInv["invid"] = ntId++ + 1;

                        dInv["nt_num"] = refer.doc.num;
                        dInv["nt_dt"] = refer.doc.dt;

                        dInv["ont_num"] = refer.odoc.num;
                        dInv["ont_dt"] = refer.odoc.dt;
                    }

                    dInv["val"] = refer.doc.val;
                    // octin, odoctyp and invalid are filled here and by the other amendment
                    // readers; ReadB2b leaves them empty.
                    dInv["octin"] = refer.octin;
                    dInv["odoctyp"] = refer.odoctyp;
                    dInv["invalid"] = refer.invalid;
                    dInv["diffprcnt"] = refer.diffprcnt;
                    dInv["sec7act"] = refer.sec7act;
                    dInv["rfndelg"] = refer.rfndelg;
                    dInv["ActionToFile"] = refer.action;
                    dInv["pos"] = refer.pos;
                    dInv["chksum"] = refer.chksum;
                    dInv["amended"] = refer.amended;
                    dInv["aprd"] = refer.aprd;
                    dInv["amdtyp"] = refer.amdtyp;

                    _iTm = 0;
                    while (_iTm < refer.items.Count)
                    {
                        var itm = refer.items[_iTm];
                        dItm = TblItems.NewRow();
                        dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx1";
                        dItm["period"] = period;
                        dItm["supp_type"] = "out";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["inv_type"] = dInv["invtype"].ToString();

                        dItm["hsn_sc"] = itm.hsn;
                        dItm["txval"] = itm.txval;
                        TtxVal += itm.txval;
                        if (itm.igst > 0)
                        {
                            dItm["irt"] = itm.rate;
                        }
                        else
                        {
                            dItm["crt"] = itm.rate / 2;
                            dItm["srt"] = itm.rate / 2;
                        }
                        dItm["iamt"] = itm.igst;
                        Tigst += itm.igst;
                        dItm["samt"] = itm.sgst;
                        Tsgst += itm.sgst;
                        dItm["camt"] = itm.cgst;
                        Tcgst += itm.cgst;
                        dItm["csamt"] = itm.cess;
                        Tcess += itm.cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["samt"] = Tsgst;
                    dInv["camt"] = Tcgst;
                    dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);

                    TtxVal = 0;
                    Tigst = 0;
                    Tsgst = 0;
                    Tcgst = 0;
                    Tcess = 0;
                    iX++;
                }
                iCnt++;
            }
        }

        /// <summary>
        /// Flattens b2c: each entry becomes one document row with an invid from the invoice counter
        /// and no doctyp or ctin. Its items therefore get empty text as doctyp, and the row reaches
        /// neither bulk-copy table. Item amounts are summed as in ReadB2b.
        /// </summary>
        private void ReadB2c(string _B2C)
        {
            JsonAnx1._b2c.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._b2c.RootObject>(_B2C, _jss);
            iCnt = 0;
            while (iCnt < objRoot.b2c.Count)
            {

                var b2c = objRoot.b2c[iCnt];
                dInv = TblInvoice.NewRow();
                dInv["codeno"] = sCodeNo;
                dInv["formno"] = "anx1";
                dInv["invtype"] = "B2C";
                dInv["period"] = period;
                dInv["supp_type"] = "out";
                dInv["chksum"] = b2c.chksum;
                dInv["diffprcnt"] = b2c.diffprcnt;
                dInv["sec7act"] = b2c.sec7act;
                dInv["invid"] = inId++ + 1;
                dInv["rfndelg"] = b2c.rfndelg;
                dInv["pos"] = b2c.pos;
                _iTm = 0;
                while (_iTm < b2c.items.Count)
                {
                    var itm = b2c.items[_iTm];
                    dItm = TblItems.NewRow();
                    dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                    dItm["codeno"] = sCodeNo;
                    dItm["formNo"] = "anx1";
                    dItm["period"] = period;
                    dItm["supp_type"] = "out";
                    // doctyp is unset on this row, so ToString gives empty text here.
                    dItm["doctyp"] = dInv["doctyp"].ToString();
                    dItm["inv_type"] = dInv["invtype"].ToString();

                    dItm["hsn_sc"] = itm.hsn;
                    dItm["txval"] = itm.txval;
                    TtxVal += itm.txval;
                    if (itm.igst > 0)
                    {
                        dItm["irt"] = itm.rate;
                    }
                    else
                    {

                        dItm["crt"] = itm.rate / 2;
                        dItm["srt"] = itm.rate / 2;
                    }
                    dItm["iamt"] = itm.igst;
                    Tigst += itm.igst;
                    dItm["samt"] = itm.sgst;
                    Tsgst += itm.sgst;
                    dItm["camt"] = itm.cgst;
                    Tcgst += itm.cgst;
                    dItm["csamt"] = itm.cess;
                    Tcess += itm.cess;
                    TblItems.Rows.Add(dItm);
                    _iTm++;
                }
                dInv["txval"] = TtxVal;
                dInv["iamt"] = Tigst;
                dInv["samt"] = Tsgst;
                dInv["camt"] = Tcgst;
                dInv["csamt"] = Tcess;

                TblInvoice.Rows.Add(dInv);
                TtxVal = 0;
                Tigst = 0;
                Tsgst = 0;
                Tcgst = 0;
                Tcess = 0;

                iCnt++;
            }
        }

        /// <summary>
        /// Flattens de like ReadB2b, with invtype DE and clmrfnd stored as well; the invoice or
        /// note split follows doctyp in the same way.
        /// </summary>
        private void ReadDe(string _DE)
        {
            JsonAnx1._de.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._de.RootObject>(_DE, _jss);
            iCnt = 0;
            while (iCnt < objRoot.de.Count)
            {
                var de = objRoot.de[iCnt];
                cTin = de.ctin;
                iX = 0;
                while (iX < de.docs.Count)
                {
                    dInv = TblInvoice.NewRow();
                    var refer = de.docs[iX];
                    dInv["doctyp"] = refer.doctyp;
                    dInv["codeno"] = sCodeNo;
                    dInv["formno"] = "anx1";
                    dInv["invtype"] = "DE";
                    dInv["period"] = period;
                    dInv["ctin"] = cTin;
                    dInv["supp_type"] = "out";
                    dInv["ntty"] = dInv["doctyp"].ToString();

                    if (refer.doctyp == "I")
                    {
                        dInv["invid"] = inId++ + 1;
                        dInv["inum"] = refer.doc.num;
                        dInv["idt"] = refer.doc.dt;
                    }
                    else
                    {
                        dInv["invid"] = ntId++ + 1;
                        dInv["nt_num"] = refer.doc.num;
                        dInv["nt_dt"] = refer.doc.dt;
                    }

                    dInv["val"] = refer.doc.val;
                    dInv["diffprcnt"] = refer.diffprcnt;
                    dInv["sec7act"] = refer.sec7act;
                    dInv["rfndelg"] = refer.rfndelg;
                    dInv["ActionToFile"] = refer.action;
                    dInv["pos"] = refer.pos;
                    dInv["amended"] = refer.amended;
                    dInv["aprd"] = refer.aprd;
                    dInv["amdtyp"] = refer.amdtyp;
                    dInv["chksum"] = refer.chksum;
                    dInv["clmrfnd"] = refer.clmrfnd;
                    _iTm = 0;
                    while (_iTm < refer.items.Count)
                    {
                        var itm = refer.items[_iTm];
                        dItm = TblItems.NewRow();
                        dItm["invid"] = Convert.ToInt32(dInv["invid"]);
                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx1";
                        dItm["period"] = period;
                        dItm["supp_type"] = "out";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["inv_type"] = dInv["invtype"].ToString();
                        dItm["hsn_sc"] = itm.hsn;
                        dItm["txval"] = itm.txval;
                        TtxVal += itm.txval;
                        if (itm.igst > 0)
                        {
                            dItm["irt"] = itm.rate;
                        }
                        else
                        {
                            dItm["crt"] = itm.rate / 2;
                            dItm["srt"] = itm.rate / 2;
                        }
                        dItm["iamt"] = itm.igst;
                        Tigst += itm.igst;
                        dItm["samt"] = itm.sgst;
                        Tsgst += itm.sgst;
                        dItm["camt"] = itm.cgst;
                        Tcgst += itm.cgst;
                        dItm["csamt"] = itm.cess;
                        Tcess += itm.cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }

                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["samt"] = Tsgst;
                    dInv["camt"] = Tcgst;
                    dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);

                    TtxVal = 0;
                    Tigst = 0;
                    Tsgst = 0;
                    Tcgst = 0;
                    Tcess = 0;

                    iX++;
                }
                iCnt++;
            }
        }

        /// <summary>
        /// Flattens dea like ReadB2ba, with invtype DEA and clmrfnd. odoc is read for every
        /// document, so it must be present.
        /// </summary>
        private void ReadDea(string _DEA)
        {
            JsonAnx1._dea.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._dea.RootObject>(_DEA, _jss);
            iCnt = 0;
            while (iCnt < objRoot.dea.Count)
            {
                var dea = objRoot.dea[iCnt];
                cTin = dea.ctin;
                iX = 0;
                while (iX < dea.docs.Count)
                {
                    dInv = TblInvoice.NewRow();
                    var refer = dea.docs[iX];
                    dInv["doctyp"] = refer.doctyp;
                    dInv["codeno"] = sCodeNo;
                    dInv["formno"] = "anx1";
                    dInv["invtype"] = "DEA";
                    dInv["period"] = period;
                    dInv["ctin"] = cTin;
                    dInv["supp_type"] = "out";
                    dInv["ntty"] = dInv["doctyp"].ToString();

                    if (refer.doctyp == "I")
                    {
                        dInv["invid"] = inId++ + 1;
                        dInv["inum"] = refer.doc.num;
                        dInv["idt"] = refer.doc.dt;
                        dInv["oinum"] = refer.odoc.num;
                        dInv["oidt"] = refer.odoc.dt;
                    }
                    else
                    {
                        dInv["invid"] = ntId++ + 1;
                        dInv["nt_num"] = refer.doc.num;
                        dInv["nt_dt"] = refer.doc.dt;
                        dInv["ont_num"] = refer.odoc.num;
                        dInv["ont_dt"] = refer.odoc.dt;
                    }

                    dInv["octin"] = refer.octin;
                    dInv["odoctyp"] = refer.odoctyp;
                    dInv["invalid"] = refer.invalid;
                    dInv["val"] = refer.doc.val;
                    dInv["diffprcnt"] = refer.diffprcnt;
                    dInv["sec7act"] = refer.sec7act;
                    dInv["rfndelg"] = refer.rfndelg;
                    dInv["ActionToFile"] = refer.action;
                    dInv["pos"] = refer.pos;
                    dInv["chksum"] = refer.chksum;
                    dInv["clmrfnd"] = refer.clmrfnd;
                    dInv["amended"] = refer.amended;
                    dInv["aprd"] = refer.aprd;
                    dInv["amdtyp"] = refer.amdtyp;
                    _iTm = 0;
                    while (_iTm < refer.items.Count)
                    {
                        var itm = refer.items[_iTm];
                        dItm = TblItems.NewRow();
                        dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx1";
                        dItm["period"] = period;
                        dItm["supp_type"] = "out";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["inv_type"] = dInv["invtype"].ToString();
                        dItm["hsn_sc"] = itm.hsn;
                        dItm["txval"] = itm.txval;
                        TtxVal += itm.txval;
                        if (itm.igst > 0)
                        {
                            dItm["irt"] = itm.rate;
                        }
                        else
                        {
                            dItm["crt"] = itm.rate / 2;
                            dItm["srt"] = itm.rate / 2;
                        }
                        dItm["iamt"] = itm.igst;
                        Tigst += itm.igst;
                        dItm["samt"] = itm.sgst;
                        Tsgst += itm.sgst;
                        dItm["camt"] = itm.cgst;
                        Tcgst += itm.cgst;
                        dItm["csamt"] = itm.cess;
                        Tcess += itm.cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["samt"] = Tsgst;
                    dInv["camt"] = Tcgst;
                    dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);

                    TtxVal = 0;
                    Tigst = 0;
                    Tsgst = 0;
                    Tcgst = 0;
                    Tcess = 0;

                    iX++;
                }
                iCnt++;
            }
        }

        /// <summary>
        /// Flattens ecom into one summary row per entry, with sup, supr and nsup and the four tax
        /// amounts taken directly. There are no items, no invid, no doctyp and no txval, so these
        /// rows reach neither bulk-copy table.
        /// </summary>
        private void ReadEcom(string _ECOM)
        {

            JsonAnx1._ecom.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._ecom.RootObject>(_ECOM, _jss);
            iCnt = 0;
            while (iCnt < objRoot.ecom.Count)
            {
                var ecom = objRoot.ecom[iCnt];
                dInv = TblInvoice.NewRow();
                dInv["codeno"] = sCodeNo;
                dInv["formno"] = "anx1";
                dInv["invtype"] = "ECOM";
                dInv["period"] = period;
                // ctin is first set from cTin, whatever the last reader left there, and is then
                // replaced by etin two lines below.
                dInv["ctin"] = cTin;
                dInv["supp_type"] = "out";
                dInv["ctin"] = ecom.etin;
                dInv["sup"] = ecom.sup;
                dInv["supr"] = ecom.supr;
                dInv["nsup"] = ecom.nsup;
                dInv["iamt"] = ecom.igst;
                dInv["samt"] = ecom.sgst;
                dInv["camt"] = ecom.cgst;
                dInv["csamt"] = ecom.cess;

                TblInvoice.Rows.Add(dInv);
                iCnt++;
            }
        }

        /// <summary>
        /// Flattens expwop: each entry is one document with no party. Invoices and notes split by
        /// doctyp as in ReadB2b, and the sb part goes into the text columns sb_dt, sb_num and
        /// sb_pcode.
        /// </summary>
        private void ReadExpwop(string _EXPWOP)
        {
            JsonAnx1._expwop.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._expwop.RootObject>(_EXPWOP, _jss);
            iCnt = 0;
            while (iCnt < objRoot.expwop.Count)
            {
                var expwop = objRoot.expwop[iCnt];
                dInv = TblInvoice.NewRow();
                dInv["codeno"] = sCodeNo;
                dInv["formno"] = "anx1";
                dInv["invtype"] = "EXPWOP";
                dInv["period"] = period;
                dInv["supp_type"] = "out";
                dInv["doctyp"] = expwop.doctyp;
                dInv["chksum"] = expwop.chksum;
                dInv["rfndelg"] = expwop.rfndelg;

                dInv["ntty"] = dInv["doctyp"].ToString();

                if (expwop.doctyp == "I")
                {
                    dInv["invid"] = inId++ + 1;
                    dInv["inum"] = expwop.doc.num;
                    dInv["idt"] = expwop.doc.dt;
                }
                else
                {
                    dInv["invid"] = ntId++ + 1;
                    dInv["nt_num"] = expwop.doc.num;
                    dInv["nt_dt"] = expwop.doc.dt;
                }
                // sb must be present on each entry, because its fields are read directly.
                dInv["sb_dt"] = expwop.sb.dt;
                dInv["sb_num"] = expwop.sb.num;
                dInv["sb_pcode"] = expwop.sb.pcode;
                _iTm = 0;
                while (_iTm < expwop.items.Count)
                {
                    var itm = expwop.items[_iTm];
                    dItm = TblItems.NewRow();
                    dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                    dItm["codeno"] = sCodeNo;
                    dItm["formNo"] = "anx1";
                    dItm["period"] = period;
                    dItm["supp_type"] = "out";
                    dItm["doctyp"] = dInv["doctyp"].ToString();
                    dItm["inv_type"] = dInv["invtype"].ToString();
                    dItm["hsn_sc"] = itm.hsn;
                    dItm["txval"] = itm.txval;
                    TtxVal += itm.txval;
                    if (itm.igst > 0)
                    {
                        dItm["irt"] = itm.rate;
                    }
                    else
                    {
                        dItm["crt"] = itm.rate / 2;
                        dItm["srt"] = itm.rate / 2;
                    }

                    dItm["iamt"] = itm.igst;
                    Tigst += itm.igst;
                    dItm["samt"] = itm.sgst;
                    Tsgst += itm.sgst;
                    dItm["camt"] = itm.cgst;
                    Tcgst += itm.cgst;
                    dItm["csamt"] = itm.cess;
                    Tcess += itm.cess;

                    TblItems.Rows.Add(dItm);
                    _iTm++;
                }
                dInv["txval"] = TtxVal;
                dInv["iamt"] = Tigst;
                dInv["samt"] = Tsgst;
                dInv["camt"] = Tcgst;
                dInv["csamt"] = Tcess;
                TblInvoice.Rows.Add(dInv);

                TtxVal = 0;
                Tigst = 0;
                Tsgst = 0;
                Tcgst = 0;
                Tcess = 0;
                iCnt++;
            }
        }

        /// <summary>
        /// Flattens expwp the same way ReadExpwop flattens expwop, with invtype EXPWP.
        /// </summary>
        private void ReadExpwp(string _EXPWP)
        {
            JsonAnx1._expwp.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._expwp.RootObject>(_EXPWP, _jss);
            iCnt = 0;
            while (iCnt < objRoot.expwp.Count)
            {
                var expwp = objRoot.expwp[iCnt];
                dInv = TblInvoice.NewRow();
                dInv["codeno"] = sCodeNo;
                dInv["formno"] = "anx1";
                dInv["invtype"] = "EXPWP";
                dInv["period"] = period;
                dInv["supp_type"] = "out";
                dInv["doctyp"] = expwp.doctyp;
                dInv["chksum"] = expwp.chksum;
                dInv["rfndelg"] = expwp.rfndelg;
                dInv["ntty"] = dInv["doctyp"].ToString();

                if (expwp.doctyp == "I")
                {
                    dInv["invid"] = inId++ + 1;
                    dInv["inum"] = expwp.doc.num;
                    dInv["idt"] = expwp.doc.dt;
                }
                else
                {
                    dInv["invid"] = ntId++ + 1;
                    dInv["nt_num"] = expwp.doc.num;
                    dInv["nt_dt"] = expwp.doc.dt;
                }
                dInv["sb_dt"] = expwp.sb.dt;
                dInv["sb_num"] = expwp.sb.num;
                dInv["sb_pcode"] = expwp.sb.pcode;

                _iTm = 0;
                while (_iTm < expwp.items.Count)
                {
                    var itm = expwp.items[_iTm];
                    dItm = TblItems.NewRow();
                    dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                    dItm["codeno"] = sCodeNo;
                    dItm["formNo"] = "anx1";
                    dItm["period"] = period;
                    dItm["supp_type"] = "out";
                    dItm["doctyp"] = dInv["doctyp"].ToString();
                    dItm["inv_type"] = dInv["invtype"].ToString();
                    dItm["hsn_sc"] = itm.hsn;
                    dItm["txval"] = itm.txval;
                    TtxVal += itm.txval;
                    if (itm.igst > 0)
                    {
                        dItm["irt"] = itm.rate;
                    }
                    else
                    {
                        dItm["crt"] = itm.rate / 2;
                        dItm["srt"] = itm.rate / 2;
                    }
                    dItm["iamt"] = itm.igst;
                    Tigst += itm.igst;
                    dItm["samt"] = itm.sgst;
                    Tsgst += itm.sgst;
                    dItm["camt"] = itm.cgst;
                    Tcgst += itm.cgst;
                    dItm["csamt"] = itm.cess; ;
                    Tcess += itm.cess;

                    TblItems.Rows.Add(dItm);
                    _iTm++;
                }
                dInv["txval"] = TtxVal;
                dInv["iamt"] = Tigst;
                dInv["samt"] = Tsgst;
                dInv["camt"] = Tcgst;
                dInv["csamt"] = Tcess;
                TblInvoice.Rows.Add(dInv);

                TtxVal = 0;
                Tigst = 0;
                Tsgst = 0;
                Tcgst = 0;
                Tcess = 0;
                iCnt++;
            }
        }

        /// <summary>
        /// Flattens impg: pos comes from the group and is copied to every document. Each document
        /// takes its invid from the invoice counter whatever its doctyp. Its boe part fills
        /// boe_inum, boe_idt, boe_pcode and val, so boe must be present.
        /// </summary>
        private void ReadImpg(string _IMPG)
        {
            JsonAnx1._impg.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._impg.RootObject>(_IMPG, _jss);
            iCnt = 0;
            while (iCnt < objRoot.impg.Count)
            {
                var impg = objRoot.impg[iCnt];
                var pos = impg.pos;

                iX = 0;
                while (iX < impg.docs.Count)
                {
                    var refer = impg.docs[iX];
                    dInv = TblInvoice.NewRow();

                    dInv["doctyp"] = refer.doctyp;
                    dInv["codeno"] = sCodeNo;
                    dInv["formno"] = "anx1";
                    dInv["invtype"] = "IMPG";
                    dInv["period"] = period;
                    dInv["pos"] = pos;
                    dInv["supp_type"] = "out";
                    dInv["ntty"] = dInv["doctyp"].ToString();

                    // Unlike the readers that split on doctyp, every impg document uses the
                    // invoice counter, so a C or D document here still gets an invoice id.
                    dInv["invid"] = inId++ + 1;
                    dInv["boe_inum"] = refer.boe.num;
                    dInv["boe_idt"] = refer.boe.dt;
                    dInv["val"] = refer.boe.val;
                    dInv["boe_pcode"] = refer.boe.pcode;
                    dInv["chksum"] = refer.chksum;
                    _iTm = 0;
                    while (_iTm < refer.items.Count)
                    {
                        var itm = refer.items[_iTm];

                        dItm = TblItems.NewRow();
                        dItm["invid"] = Convert.ToInt32(dInv["invid"]);
                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx1";
                        dItm["period"] = period;
                        dItm["supp_type"] = "out";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["inv_type"] = dInv["invtype"].ToString();
                        dItm["hsn_sc"] = itm.hsn;
                        dItm["txval"] = itm.txval;
                        TtxVal += itm.txval;
                        if (itm.igst > 0)
                        {
                            dItm["irt"] = itm.rate;
                        }
                        else
                        {
                            dItm["crt"] = itm.rate / 2;
                            dItm["srt"] = itm.rate / 2;
                        }
                        dItm["iamt"] = itm.igst;
                        Tigst += itm.igst;
                        dItm["samt"] = itm.sgst;
                        Tsgst += itm.sgst;
                        dItm["camt"] = itm.cgst;
                        Tcgst += itm.cgst;
                        dItm["csamt"] = itm.cess;
                        Tcess += itm.cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["samt"] = Tsgst;
                    dInv["camt"] = Tcgst;
                    dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);

                    TtxVal = 0;
                    Tigst = 0;
                    Tsgst = 0;
                    Tcgst = 0;
                    Tcess = 0;

                    iX++;
                }
                iCnt++;
            }
        }

        /// <summary>
        /// Like ReadImpg, but grouped by ctin, with pos and rfndelg read from each document; boe
        /// must be present on every document.
        /// </summary>
        private void ReadImpgSez(string _IMPGSEZ)
        {
            JsonAnx1._impgsez.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._impgsez.RootObject>(_IMPGSEZ, _jss);
            iCnt = 0;

            while (iCnt < objRoot.impgsez.Count)
            {
                var impgsez = objRoot.impgsez[iCnt];
                cTin = impgsez.ctin;

                iX = 0;
                while (iX < impgsez.docs.Count)
                {
                    dInv = TblInvoice.NewRow();
                    var refer = impgsez.docs[iX];

                    dInv["doctyp"] = refer.doctyp;
                    dInv["codeno"] = sCodeNo;
                    dInv["formno"] = "anx1";
                    dInv["invtype"] = "IMPGSEZ";
                    dInv["period"] = period;
                    dInv["ctin"] = cTin;
                    dInv["supp_type"] = "out";
                    dInv["ntty"] = dInv["doctyp"].ToString();

                    dInv["invid"] = inId++ + 1;
                    dInv["boe_inum"] = refer.boe.num;
                    dInv["boe_idt"] = refer.boe.dt;
                    dInv["boe_pcode"] = refer.boe.pcode;
                    dInv["val"] = refer.boe.val;
                    dInv["rfndelg"] = refer.rfndelg;
                    dInv["pos"] = refer.pos;
                    dInv["chksum"] = refer.chksum;
                    _iTm = 0;
                    while (_iTm < refer.items.Count)
                    {
                        var itm = refer.items[_iTm];
                        dItm = TblItems.NewRow();
                        dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx1";
                        dItm["period"] = period;
                        dItm["supp_type"] = "out";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["inv_type"] = dInv["invtype"].ToString();
                        dItm["hsn_sc"] = itm.hsn;
                        dItm["txval"] = itm.txval;
                        TtxVal += itm.txval;
                        if (itm.igst > 0)
                        {
                            dItm["irt"] = itm.rate;
                        }
                        else
                        {
                            dItm["crt"] = itm.rate / 2;
                            dItm["srt"] = itm.rate / 2;
                        }
                        dItm["iamt"] = itm.igst;
                        Tigst += itm.igst;
                        dItm["samt"] = itm.sgst;
                        Tsgst += itm.sgst;
                        dItm["camt"] = itm.cgst;
                        Tcgst += itm.cgst;
                        dItm["csamt"] = itm.cess;
                        Tcess += itm.cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["samt"] = Tsgst;
                    dInv["camt"] = Tcgst;
                    dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);

                    TtxVal = 0;
                    Tigst = 0;
                    Tsgst = 0;
                    Tcgst = 0;
                    Tcess = 0;

                    iX++;
                }
                iCnt++;
            }
        }

        /// <summary>
        /// Flattens imps: the document row gets only rfndelg, chksum, invtype and invid. With no
        /// doctyp it reaches neither bulk-copy table, while its items are still copied with the
        /// rest of TblItems.
        /// </summary>
        private void ReadImps(string _IMPS)
        {
            JsonAnx1._imps.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._imps.RootObject>(_IMPS, _jss);
            iCnt = 0;

            while (iCnt < objRoot.imps.Count)
            {
                var imps = objRoot.imps[iCnt];
                dInv = TblInvoice.NewRow();
                var pos = imps.pos;
                dInv["rfndelg"] = imps.rfndelg;
                dInv["chksum"] = imps.chksum;
                dInv["invtype"] = "IMPS";
                dInv["invid"] = inId++ + 1;

                _iTm = 0;
                while (_iTm < imps.items.Count)
                {
                    var itm = imps.items[_iTm];
                    dItm = TblItems.NewRow();
                    dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                    dItm["codeno"] = sCodeNo;
                    dItm["formNo"] = "anx1";
                    dItm["period"] = period;
                    dItm["supp_type"] = "out";
                    dItm["doctyp"] = dInv["doctyp"].ToString();
                    dItm["inv_type"] = dInv["invtype"].ToString();
                    dItm["hsn_sc"] = itm.hsn;
                    dItm["txval"] = itm.txval;
                    TtxVal += itm.txval;
                    if (itm.igst > 0)
                    {
                        dItm["irt"] = itm.rate;
                    }
                    else
                    {
                        dItm["crt"] = itm.rate / 2;
                        dItm["srt"] = itm.rate / 2;
                    }
                    dItm["iamt"] = itm.igst;
                    Tigst += itm.igst;
                    dItm["samt"] = itm.sgst;
                    Tsgst += itm.sgst;
                    dItm["camt"] = itm.cgst;
                    Tcgst += itm.cgst;
                    dItm["csamt"] = itm.cess;
                    Tcess += itm.cess;
                    TblItems.Rows.Add(dItm);
                    _iTm++;
                }
                dInv["txval"] = TtxVal;
                dInv["iamt"] = Tigst;
                dInv["samt"] = Tsgst;
                dInv["camt"] = Tcgst;
                dInv["csamt"] = Tcess;
                TblInvoice.Rows.Add(dInv);

                TtxVal = 0;
                Tigst = 0;
                Tsgst = 0;
                Tcgst = 0;
                Tcess = 0;

                iCnt++;
            }
        }

        /// <summary>
        /// Flattens mis: ctin and tblref come from the group and go on every document. Invoices and
        /// notes split by doctyp as in ReadB2b; ActionToFile and rfndelg are not set on these rows.
        /// </summary>
        private void ReadMis(string _MIS)
        {
            JsonAnx1._mis.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._mis.RootObject>(_MIS, _jss);
            iCnt = 0;
            while (iCnt < objRoot.mis.Count)
            {
                var mis = objRoot.mis[iCnt];
                cTin = mis.ctin;
                var tblref = mis.tblref;

                iX = 0;
                while (iX < mis.docs.Count)
                {
                    var refer = mis.docs[iX];
                    dInv = TblInvoice.NewRow();
                    dInv["doctyp"] = refer.doctyp;
                    dInv["codeno"] = sCodeNo;
                    dInv["formno"] = "anx1";
                    dInv["invtype"] = "MIS";
                    dInv["period"] = period;
                    dInv["ctin"] = cTin;
                    dInv["supp_type"] = "out";
                    dInv["tblref"] = tblref;

                    if (refer.doctyp == "I")
                    {
                        dInv["invid"] = inId++ + 1;
                        dInv["inum"] = refer.doc.num;
                        dInv["idt"] = refer.doc.dt;
                    }
                    else
                    {
                        dInv["nt_num"] = refer.doc.num;
                        dInv["nt_dt"] = refer.doc.dt;
                        dInv["invid"] = ntId++ + 1;
                    }

                    dInv["val"] = refer.doc.val;
                    dInv["ntty"] = dInv["doctyp"].ToString();
                    dInv["diffprcnt"] = refer.diffprcnt;
                    dInv["sec7act"] = refer.sec7act;
                    dInv["clmrfnd"] = refer.clmrfnd;
                    dInv["pos"] = refer.pos;
                    dInv["chksum"] = refer.chksum;
                    _iTm = 0;
                    while (_iTm < refer.items.Count)
                    {
                        var itm = refer.items[_iTm];
                        dItm = TblItems.NewRow();
                        dItm["invid"] = Convert.ToInt32(dInv["invid"]);
                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx1";
                        dItm["period"] = period;
                        dItm["supp_type"] = "out";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["inv_type"] = dInv["invtype"].ToString();
                        dItm["hsn_sc"] = itm.hsn;
                        dItm["txval"] = itm.txval;
                        TtxVal += itm.txval;
                        if (itm.igst > 0)
                        {
                            dItm["irt"] = itm.rate;
                        }
                        else
                        {
                            dItm["crt"] = itm.rate / 2;
                            dItm["srt"] = itm.rate / 2;
                        }
                        dItm["iamt"] = itm.igst;
                        Tigst += itm.igst;
                        dItm["samt"] = itm.sgst;
                        Tsgst += itm.sgst;
                        dItm["camt"] = itm.cgst;
                        Tcgst += itm.cgst;
                        dItm["csamt"] = itm.cess;
                        Tcess += itm.cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["samt"] = Tsgst;
                    dInv["camt"] = Tcgst;
                    dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);

                    TtxVal = 0;
                    Tigst = 0;
                    Tsgst = 0;
                    Tcgst = 0;
                    Tcess = 0;
                    iX++;
                }
                iCnt++;
            }
        }

        /// <summary>
        /// Flattens rev: each document gets an invid from the invoice counter and no doctyp, and
        /// the group's type goes into the Type column. Lacking doctyp, these rows reach neither
        /// bulk-copy table.
        /// </summary>
        private void ReadRev(string _REV)
        {
            JsonAnx1._rev.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._rev.RootObject>(_REV, _jss);
            iCnt = 0;
            while (iCnt < objRoot.rev.Count)
            {
                var rev = objRoot.rev[iCnt];
                cTin = rev.ctin;
                var type = rev.type;

                iX = 0;
                while (iX < rev.docs.Count)
                {
                    dInv = TblInvoice.NewRow();
                    var refer = rev.docs[iX];
                    dInv["codeno"] = sCodeNo;
                    dInv["formno"] = "anx1";
                    dInv["invtype"] = "REV";
                    dInv["period"] = period;
                    dInv["ctin"] = cTin;
                    dInv["supp_type"] = "out";
                    dInv["Type"] = type;
                    dInv["diffprcnt"] = refer.diffprcnt;
                    dInv["sec7act"] = refer.sec7act;
                    dInv["rfndelg"] = refer.rfndelg;
                    dInv["pos"] = refer.pos;
                    dInv["chksum"] = refer.chksum;

                    dInv["invid"] = inId++ + 1;
                    _iTm = 0;
                    while (_iTm < refer.items.Count)
                    {
                        var itm = refer.items[_iTm];
                        dItm = TblItems.NewRow();
                        dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx1";
                        dItm["period"] = period;
                        dItm["supp_type"] = "out";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["inv_type"] = dInv["invtype"].ToString();
                        dItm["hsn_sc"] = itm.hsn;
                        dItm["txval"] = itm.txval;
                        TtxVal += itm.txval;
                        if (itm.igst > 0)
                        {
                            dItm["irt"] = itm.rate;
                        }
                        else
                        {
                            dItm["crt"] = itm.rate / 2;
                            dItm["srt"] = itm.rate / 2;
                        }
                        dItm["iamt"] = itm.igst;
                        Tigst += itm.igst;
                        dItm["samt"] = itm.sgst;
                        Tsgst += itm.sgst;
                        dItm["camt"] = itm.cgst;
                        Tcgst += itm.cgst;
                        dItm["csamt"] = itm.cess;
                        Tcess += itm.cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["samt"] = Tsgst;
                    dInv["camt"] = Tcgst;
                    dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);

                    TtxVal = 0;
                    Tigst = 0;
                    Tsgst = 0;
                    Tcgst = 0;
                    Tcess = 0;

                    iX++;
                }
                iCnt++;
            }
        }

        /// <summary>
        /// Flattens sezwop by party: ctin comes from the group, and invoices and notes split by
        /// doctyp as in ReadB2b.
        /// </summary>
        private void ReadSezWop(string _SEZWOP)
        {
            JsonAnx1._sezwop.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._sezwop.RootObject>(_SEZWOP, _jss);
            iCnt = 0;
            while (iCnt < objRoot.sezwop.Count)
            {
                var sezwop = objRoot.sezwop[iCnt];
                cTin = sezwop.ctin;

                iX = 0;
                while (iX < sezwop.docs.Count)
                {
                    dInv = TblInvoice.NewRow();
                    var refer = sezwop.docs[iX];
                    dInv["doctyp"] = refer.doctyp;
                    dInv["codeno"] = sCodeNo;
                    dInv["formno"] = "anx1";
                    dInv["invtype"] = "B2BA";
                    dInv["period"] = period;
                    dInv["ctin"] = cTin;
                    dInv["supp_type"] = "out";

                    dInv["ntty"] = dInv["doctyp"].ToString();

                    if (refer.doctyp == "I")
                    {
                        dInv["invid"] = inId++ + 1;
                        dInv["inum"] = refer.doc.num;
                        dInv["idt"] = refer.doc.dt;
                    }
                    else
                    {
                        dInv["invid"] = ntId++ + 1;
                        dInv["nt_num"] = refer.doc.num;
                        dInv["nt_dt"] = refer.doc.dt;
                    }
                    dInv["val"] = refer.doc.val;
                    dInv["rfndelg"] = refer.rfndelg;
                    dInv["ActionToFile"] = refer.action;
                    dInv["pos"] = refer.pos;
                    dInv["amended"] = refer.amended;
                    dInv["aprd"] = refer.aprd;
                    dInv["amdtyp"] = refer.amdtyp;
                    dInv["chksum"] = refer.chksum;
                    _iTm = 0;
                    while (_iTm < refer.items.Count)
                    {
                        var itm = refer.items[_iTm];
                        dItm = TblItems.NewRow();
                        dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx1";
                        dItm["period"] = period;
                        dItm["supp_type"] = "out";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["inv_type"] = dInv["invtype"].ToString();
                        dItm["hsn_sc"] = itm.hsn;
                        dItm["txval"] = itm.txval;
                        TtxVal += itm.txval;

                        if (itm.igst > 0)
                        {
                            dItm["irt"] = itm.rate;
                        }
                        else
                        {
                            dItm["crt"] = itm.rate / 2;
                            dItm["srt"] = itm.rate / 2;
                        }
                        dItm["iamt"] = itm.igst;
                        Tigst += itm.igst;
                        dItm["samt"] = itm.sgst;
                        Tsgst += itm.sgst;
                        dItm["camt"] = itm.cgst;
                        Tcgst += itm.cgst;
                        dItm["csamt"] = itm.cess;
                        Tcess += itm.cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["samt"] = Tsgst;
                    dInv["camt"] = Tcgst;
                    dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);

                    TtxVal = 0;
                    Tigst = 0;
                    Tsgst = 0;
                    Tcgst = 0;
                    Tcess = 0;

                    iX++;
                }
                iCnt++;
            }
        }

        /// <summary>
        /// Flattens sezwopa amendments. ctin is read from each document rather than from the group,
        /// so cTin is left as it was. odoc must be present, as its num and dt are read for both
        /// invoices and notes.
        /// </summary>
        private void ReadSezWopa(string _SEZWOPA)
        {
            JsonAnx1._sezwopa.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._sezwopa.RootObject>(_SEZWOPA, _jss);
            iCnt = 0;
            while (iCnt < objRoot.sezwopa.Count)
            {
                iX = 0;
                while (iX < objRoot.sezwopa[iCnt].docs.Count)
                {
                    var refer = objRoot.sezwopa[iCnt].docs[iX];
                    dInv = TblInvoice.NewRow();
                    dInv["doctyp"] = refer.doctyp;
                    dInv["codeno"] = sCodeNo;
                    dInv["formno"] = "anx1";
                    dInv["invtype"] = "SEZWOPA";
                    dInv["period"] = period;
                    dInv["ctin"] = refer.ctin;
                    dInv["supp_type"] = "out";
                    dInv["ntty"] = dInv["doctyp"].ToString();

                    if (refer.doctyp == "I")
                    {
                        dInv["invid"] = inId++ + 1;
                        dInv["inum"] = refer.doc.num;
                        dInv["idt"] = refer.doc.dt;
                        dInv["oinum"] = refer.odoc.num;
                        dInv["oidt"] = refer.odoc.dt;
                    }
                    else
                    {
                        dInv["invid"] = ntId++ + 1;
                        dInv["nt_num"] = refer.doc.num;
                        dInv["nt_dt"] = refer.doc.dt;
                        dInv["ont_num"] = refer.odoc.num;
                        dInv["ont_dt"] = refer.odoc.dt;
                    }
                    dInv["val"] = refer.doc.val;
                    dInv["octin"] = refer.octin;
                    dInv["odoctyp"] = refer.odoctyp;
                    dInv["invalid"] = refer.invalid;
                    dInv["rfndelg"] = refer.rfndelg;
                    dInv["ActionToFile"] = refer.action;
                    dInv["pos"] = refer.pos;

                    dInv["chksum"] = refer.chksum;
                    dInv["amended"] = refer.amended;
                    dInv["aprd"] = refer.aprd;
                    dInv["amdtyp"] = refer.amdtyp;
                    _iTm = 0;
                    while (_iTm < refer.items.Count)
                    {
                        var itm = refer.items[_iTm];
                        dItm = TblItems.NewRow();
                        dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx1";
                        dItm["period"] = period;
                        dItm["supp_type"] = "out";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["inv_type"] = dInv["invtype"].ToString();

                        dItm["hsn_sc"] = itm.hsn;
                        dItm["txval"] = itm.txval;
                        TtxVal += itm.txval;
                        if (itm.igst > 0)
                        {
                            dItm["irt"] = itm.rate;
                        }
                        else
                        {
                            dItm["crt"] = itm.rate / 2;
                            dItm["srt"] = itm.rate / 2;
                        }
                        dItm["iamt"] = itm.igst;
                        Tigst += itm.igst;
                        dItm["samt"] = itm.sgst;
                        Tsgst += itm.sgst;
                        dItm["camt"] = itm.cgst;
                        Tcgst += itm.cgst;
                        dItm["csamt"] = itm.cess;
                        Tcess += itm.cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["samt"] = Tsgst;
                    dInv["camt"] = Tcgst;
                    dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);

                    TtxVal = 0;
                    Tigst = 0;
                    Tsgst = 0;
                    Tcgst = 0;
                    Tcess = 0;

                    iX++;
                }
                iCnt++;
            }
        }

        /// <summary>
        /// Flattens sezwp by party, storing diffprcnt as well; invoices and notes split by doctyp
        /// as in ReadB2b.
        /// </summary>
        private void ReadSezWp(string _SEZWP)
        {
            JsonAnx1._sezwp.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._sezwp.RootObject>(_SEZWP, _jss);
            iCnt = 0;
            while (iCnt < objRoot.sezwp.Count)
            {
                var sezwp = objRoot.sezwp[iCnt];
                cTin = sezwp.ctin;
                iX = 0;
                while (iX < objRoot.sezwp[iCnt].docs.Count)
                {
                    var refer = objRoot.sezwp[iCnt].docs[iX];
                    dInv = TblInvoice.NewRow();
                    dInv["doctyp"] = refer.doctyp;
                    dInv["codeno"] = sCodeNo;
                    dInv["formno"] = "anx1";
                    dInv["invtype"] = "SEZWP";
                    dInv["period"] = period;
                    dInv["ctin"] = cTin;
                    dInv["supp_type"] = "out";
                    dInv["ntty"] = dInv["doctyp"].ToString();

                    if (refer.doctyp == "I")
                    {
                        dInv["invid"] = inId++ + 1;
                        dInv["inum"] = refer.doc.num;
                        dInv["idt"] = refer.doc.dt;
                    }
                    else
                    {
                        dInv["invid"] = ntId++ + 1;
                        dInv["nt_num"] = refer.doc.num;
                        dInv["nt_dt"] = refer.doc.dt;
                    }
                    dInv["val"] = refer.doc.val;
                    dInv["diffprcnt"] = refer.diffprcnt;
                    dInv["rfndelg"] = refer.rfndelg;
                    dInv["ActionToFile"] = refer.action;
                    dInv["pos"] = refer.pos;

                    dInv["amended"] = refer.amended;
                    dInv["chksum"] = refer.chksum;
                    dInv["aprd"] = refer.aprd;
                    dInv["amdtyp"] = refer.amdtyp;

                    _iTm = 0;
                    while (_iTm < refer.items.Count)
                    {
                        var itm = refer.items[_iTm];
                        dItm = TblItems.NewRow();
                        dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx1";
                        dItm["period"] = period;
                        dItm["supp_type"] = "out";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["inv_type"] = dInv["invtype"].ToString();
                        dItm["hsn_sc"] = itm.hsn;
                        dItm["txval"] = itm.txval;
                        TtxVal += itm.txval;
                        if (itm.igst > 0)
                        {
                            dItm["irt"] = itm.rate;
                        }
                        else
                        {
                            dItm["crt"] = itm.rate / 2;
                            dItm["srt"] = itm.rate / 2;
                        }
                        dItm["iamt"] = itm.igst;
                        Tigst += itm.igst;
                        dItm["samt"] = itm.sgst;
                        Tsgst += itm.sgst;
                        dItm["camt"] = itm.cgst;
                        Tcgst += itm.cgst;
                        dItm["csamt"] = itm.cess;
                        Tcess += itm.cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["samt"] = Tsgst;
                    dInv["camt"] = Tcgst;
                    dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);

                    TtxVal = 0;
                    Tigst = 0;
                    Tsgst = 0;
                    Tcgst = 0;
                    Tcess = 0;

                    iX++;
                }
                iCnt++;
            }
        }

        /// <summary>
        /// Like ReadSezWopa, for sezwpa: ctin comes from each document, odoc must be present, and
        /// invoices and notes split by doctyp.
        /// </summary>
        private void ReadSezWpa(string _SEZWPA)
        {
            JsonAnx1._sezwpa.RootObject objRoot = JsonConvert.DeserializeObject<JsonAnx1._sezwpa.RootObject>(_SEZWPA, _jss);
            iCnt = 0;
            while (iCnt < objRoot.sezwpa.Count)
            {
                var sezwpa = objRoot.sezwpa[iCnt];

                iX = 0;
                while (iX < objRoot.sezwpa[iCnt].docs.Count)
                {
                    var refer = objRoot.sezwpa[iCnt].docs[iX];
                    dInv = TblInvoice.NewRow();
                    dInv["doctyp"] = refer.doctyp;
                    dInv["codeno"] = sCodeNo;
                    dInv["formno"] = "anx1";
                    dInv["invtype"] = "SEZWPA";
                    dInv["period"] = period;
                    dInv["ctin"] = refer.ctin;
                    dInv["supp_type"] = "out";
                    dInv["ntty"] = dInv["doctyp"].ToString();

                    if (refer.doctyp == "I")
                    {
                        dInv["invid"] = inId++ + 1;
                        dInv["inum"] = refer.doc.num;
                        dInv["idt"] = refer.doc.dt;
                        dInv["oinum"] = refer.odoc.num;
                        dInv["oidt"] = refer.odoc.dt;
                    }
                    else
                    {
                        dInv["invid"] = ntId++ + 1;
                        dInv["nt_num"] = refer.doc.num;
                        dInv["nt_dt"] = refer.doc.dt;
                        dInv["ont_num"] = refer.odoc.num;
                        dInv["ont_dt"] = refer.odoc.dt;
                    }

                    dInv["val"] = refer.doc.val;
                    dInv["octin"] = refer.octin;
                    dInv["odoctyp"] = refer.odoctyp;
                    dInv["ActionToFile"] = refer.action;
                    dInv["invalid"] = refer.invalid;
                    dInv["amended"] = refer.amended;
                    dInv["chksum"] = refer.chksum;
                    dInv["aprd"] = refer.aprd;
                    dInv["amdtyp"] = refer.amdtyp;
                    dInv["rfndelg"] = refer.rfndelg;
                    dInv["pos"] = refer.pos;
                    dInv["amdtyp"] = refer.amdtyp;
                    dInv["amdtyp"] = refer.amdtyp;
                    _iTm = 0;
                    while (_iTm < refer.items.Count)
                    {
                        var itm = refer.items[_iTm];
                        dItm = TblItems.NewRow();
                        dItm["invid"] = Convert.ToInt32(dInv["invid"]);

                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx1";
                        dItm["period"] = period;
                        dItm["supp_type"] = "out";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["inv_type"] = dInv["invtype"].ToString();

                        dItm["hsn_sc"] = itm.hsn;
                        dItm["txval"] = itm.txval;
                        TtxVal += itm.txval;

                        if (itm.igst > 0)
                        {
                            dItm["irt"] = itm.rate;
                        }
                        else
                        {
                            dItm["crt"] = itm.rate / 2;
                            dItm["srt"] = itm.rate / 2;
                        }
                        dItm["iamt"] = itm.igst;
                        Tigst += itm.igst;
                        dItm["samt"] = itm.sgst;
                        Tsgst += itm.sgst;
                        dItm["camt"] = itm.cgst;
                        Tcgst += itm.cgst;
                        dItm["csamt"] = itm.cess;
                        Tcess += itm.cess;

                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["samt"] = Tsgst;
                    dInv["camt"] = Tcgst;
                    dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);

                    TtxVal = 0;
                    Tigst = 0;
                    Tsgst = 0;
                    Tcgst = 0;
                    Tcess = 0;
                    iX++;
                }

                iCnt++;
            }
        }

        /// <summary>
        /// Classes Json.NET fills from each section's text. Each section has its own RootObject
        /// whose single list property is named after the section key, and most sections share
        /// cmn.Doc and cmn.Item. Properties missing from the JSON stay null, or 0 for numbers, and
        /// extra JSON properties are ignored under the default settings.
        /// </summary>
        public class JsonAnx1
        {
            public JsonAnx1()
            {
            }
            /// <summary>
            /// Shapes shared across sections. Doc is a union of the fields any grouped document may
            /// carry, so one class serves b2b, the amendments, de, impg, impgsez, mis, rev and the
            /// SEZ sections; each reader uses only the fields its section has.
            /// </summary>
            public class cmn
            {
                public cmn()
                {
                }
                /// <summary>
                /// Number, date and value of a document. dt stays text here and is parsed when
                /// stored in a DateTime column.
                /// </summary>
                public class Doc2
                {
                    public string num { get; set; }
                    public string dt { get; set; }
                    public double val { get; set; }
                    public Doc2() { }
                }
                /// <summary>
                /// One line item. The readers split rate into irt, or into crt and srt, depending
                /// on whether igst is above 0.
                /// </summary>
                public class Item
                {
                    public string hsn { get; set; }
                    public double txval { get; set; }
                    public double rate { get; set; }
                    public double igst { get; set; }
                    public double sgst { get; set; }
                    public double cgst { get; set; }
                    public double cess { get; set; }
                    public Item() { }
                }
                /// <summary>
                /// Original number and date of an amended document, read only by the amendment
                /// readers.
                /// </summary>
                public class Odoc
                {
                    public string num { get; set; }
                    public string dt { get; set; }
                    public Odoc() { }
                }
                /// <summary>
                /// Parts left absent in a section's JSON stay null, so a reader that touches doc,
                /// odoc or boe needs that part present. diffprcnt is a double here and lands in the
                /// decimal diffprcnt column.
                /// </summary>
                public class Doc
                {
                    public string octin { get; set; }
                    public string doctyp { get; set; }
                    public string odoctyp { get; set; }
                    public string invalid { get; set; }
                    public double diffprcnt { get; set; }
                    public string sec7act { get; set; }
                    public string rfndelg { get; set; }
                    public string action { get; set; }
                    public string pos { get; set; }
                    public string amended { get; set; }
                    public string aprd { get; set; }
                    public string amdtyp { get; set; }
                    public string chksum { get; set; }
                    public string clmrfnd { get; set; }
                    public Doc2 doc { get; set; }
                    public Odoc odoc { get; set; }
                    public List<Item> items { get; set; }
                    public Boe boe { get; set; }
                    public string num { get; set; }
                    public string dt { get; set; }
                    public double val { get; set; }
                    public string ctin { get; set; }
                    public Doc() { }
                }
                /// <summary>
                /// Stored as text in the sb_num, sb_pcode and sb_dt columns.
                /// </summary>
                public class Sb
                {
                    public string num { get; set; }
                    public string pcode { get; set; }
                    public string dt { get; set; }
                    public Sb() { }
                }
                /// <summary>
                /// Read by the impg and impgsez readers; val becomes the document value.
                /// </summary>
                public class Boe
                {
                    public string num { get; set; }
                    public string pcode { get; set; }
                    public string dt { get; set; }
                    public double val { get; set; }
                    public Boe() { }
                }
            }
            public class _b2b
            {
                public _b2b()
                {
                }
                public class B2b
                {
                    public string ctin { get; set; }
                    public List<cmn.Doc> docs { get; set; }
                    public B2b() { }
                }

                /// <summary>
                /// The list property name must match the JSON key b2b; with no such key the list
                /// stays null.
                /// </summary>
                public class RootObject
                {
                    public List<B2b> b2b { get; set; }
                    public RootObject() { }
                }

            }

            public class _b2ba
            {
                public _b2ba()
                {
                }
                public class B2ba
                {
                    public string ctin { get; set; }
                    public List<cmn.Doc> docs { get; set; }
                    public B2ba() { }
                }

                public class RootObject
                {
                    public List<B2ba> b2ba { get; set; }
                    public RootObject() { }
                }
            }

            public class _b2c
            {
                public _b2c()
                {
                }
                public class B2c
                {
                    public string chksum { get; set; }
                    public double diffprcnt { get; set; }
                    public string sec7act { get; set; }
                    public string rfndelg { get; set; }
                    public string pos { get; set; }
                    public List<cmn.Item> items { get; set; }
                    public B2c() { }
                }

                public class RootObject
                {
                    public List<B2c> b2c { get; set; }
                    public RootObject() { }
                }
            }

            public class _de
            {
                public _de()
                {
                }
                public class De
                {
                    public string ctin { get; set; }
                    public List<cmn.Doc> docs { get; set; }
                    public De() { }
                }

                public class RootObject
                {
                    public List<De> de { get; set; }
                    public RootObject() { }
                }
            }

            public class _dea
            {
                public _dea()
                {
                }
                public class Dea
                {
                    public string ctin { get; set; }
                    public List<cmn.Doc> docs { get; set; }
                    public Dea() { }
                }

                public class RootObject
                {
                    public List<Dea> dea { get; set; }
                    public RootObject() { }
                }
            }

            public class _ecom
            {
                public _ecom()
                {
                }
                /// <summary>
                /// Summary values for one etin, without documents or items; ReadEcom stores them
                /// directly on one row.
                /// </summary>
                public class Ecom
                {
                    public string chksum { get; set; }
                    public string etin { get; set; }
                    public double sup { get; set; }
                    public double supr { get; set; }
                    public double nsup { get; set; }
                    public double igst { get; set; }
                    public double sgst { get; set; }
                    public double cgst { get; set; }
                    public double cess { get; set; }
                    public Ecom() { }
                }

                public class RootObject
                {
                    public List<Ecom> ecom { get; set; }
                    public RootObject() { }
                }
            }

            public class _expwop
            {
                public _expwop()
                {
                }
                public class Expwop
                {
                    public string doctyp { get; set; }
                    public string chksum { get; set; }
                    public string rfndelg { get; set; }
                    public cmn.Sb sb { get; set; }
                    public cmn.Doc2 doc { get; set; }
                    public List<cmn.Item> items { get; set; }
                    public Expwop() { }
                }
                public class RootObject
                {
                    public List<Expwop> expwop { get; set; }
                    public RootObject() { }
                }
            }

            public class _expwp
            {
                public _expwp()
                {
                }
                public class Expwp
                {
                    public string doctyp { get; set; }
                    public string chksum { get; set; }
                    public string rfndelg { get; set; }
                    public cmn.Doc2 doc { get; set; }
                    public cmn.Sb sb { get; set; }
                    public List<cmn.Item> items { get; set; }
                    public Expwp() { }
                }
                public class RootObject
                {
                    public List<Expwp> expwp { get; set; }
                    public RootObject() { }
                }

            }

            public class _impg
            {
                public _impg()
                {
                }
                public class Impg
                {
                    public string pos { get; set; }
                    public List<cmn.Doc> docs { get; set; }
                    public Impg() { }
                }

                public class RootObject
                {
                    public List<Impg> impg { get; set; }
                    public RootObject() { }
                }
            }

            public class _impgsez
            {
                public _impgsez()
                {
                }
                public class Impgsez
                {
                    public string ctin { get; set; }
                    public List<cmn.Doc> docs { get; set; }
                    public Impgsez() { }
                }

                public class RootObject
                {
                    public List<Impgsez> impgsez { get; set; }
                    public RootObject() { }
                }
            }

            public class _imps
            {
                public _imps()
                {
                }
                public class Imp
                {
                    public string pos { get; set; }
                    public string rfndelg { get; set; }
                    public string chksum { get; set; }
                    public List<cmn.Item> items { get; set; }
                    public Imp() { }
                }
                public class RootObject
                {
                    public List<Imp> imps { get; set; }
                    public RootObject() { }
                }
            }

            public class _mis
            {
                public _mis()
                {
                }
                /// <summary>
                /// tblref is copied onto every document of the group.
                /// </summary>
                public class Mi
                {
                    public string ctin { get; set; }
                    public string tblref { get; set; }
                    public List<cmn.Doc> docs { get; set; }
                    public Mi() { }
                }

                public class RootObject
                {
                    public List<Mi> mis { get; set; }
                    public RootObject() { }

                }
            }

            public class _rev
            {
                public _rev()
                {
                }
                /// <summary>
                /// type is copied to the Type column of each document row.
                /// </summary>
                public class Rev
                {
                    public string ctin { get; set; }
                    public string type { get; set; }
                    public List<cmn.Doc> docs { get; set; }
                    public Rev() { }
                }

                public class RootObject
                {
                    public List<Rev> rev { get; set; }
                    public RootObject() { }
                }
            }

            public class _sezwop
            {
                public _sezwop()
                {
                }
                public class Sezwop
                {
                    public string ctin { get; set; }
                    public List<cmn.Doc> docs { get; set; }
                    public Sezwop() { }
                }

                public class RootObject
                {
                    public List<Sezwop> sezwop { get; set; }
                    public RootObject() { }
                }
            }

            public class _sezwopa
            {
                public _sezwopa()
                {
                }
                /// <summary>
                /// ReadSezWopa takes ctin from each document's own ctin field, not from this one.
                /// </summary>
                public class Sezwopa
                {
                    public string ctin { get; set; }
                    public List<cmn.Doc> docs { get; set; }
                    public Sezwopa() { }
                }

                public class RootObject
                {
                    public List<Sezwopa> sezwopa { get; set; }
                    public RootObject() { }
                }
            }

            public class _sezwp
            {
                public _sezwp()
                {
                }
                public class Sezwp
                {
                    public string ctin { get; set; }
                    public List<cmn.Doc> docs { get; set; }
                    public Sezwp() { }
                }

                public class RootObject
                {
                    public List<Sezwp> sezwp { get; set; }
                    public RootObject() { }
                }
            }

            public class _sezwpa
            {
                public _sezwpa()
                {
                }
                public class Sezwpa
                {
                    public string ctin { get; set; }
                    public List<cmn.Doc> docs { get; set; }
                    public Sezwpa() { }
                }

                public class RootObject
                {
                    public List<Sezwpa> sezwpa { get; set; }
                    public RootObject() { }
                }
            }
        }

    }

}
