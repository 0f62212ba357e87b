/*
 * Builds annual-return JSON for form types 4X and 9A from rows that the stored procedure
 * usp_Gst_GSTR9 returns, and loads the detail sets behind them. Each generator fills a three-table
 * DataSet and recreates the dtJsonError2Show table. It then sets RowFilter on shared DataViews by
 * mst_id and RowSrNo to pick the rows for each JSON section. FillRowsARRAYV2, FillRowsARRAY and
 * FillRows map columns to properties and pass each value to SetProp, which rounds numbers and
 * reports problems through InsertError without stopping output. The JSON is written compactly into
 * a StringBuilder and returned as a string.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using EvraNia.CommFunctions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GSTRJson
{
    public partial class GSTR9 : GSTR
    {
        /// <summary>
        /// Returns the form 4X JSON for sCodeNo as one compact string. The b2bor, b2br, b2bur, imps
        /// and outsupply sections appear only when their filter finds rows, so a party with no
        /// detail rows gets only gstin, fp, version and agg_turnover. The query must return at
        /// least three tables, and the first must hold at least one row, because tables and Rows[0]
        /// are indexed without checks.
        /// </summary>
        public string GenerateGSTR4X(string sCodeNo)
        {
            // FormType is a member, set here before the query so the same value reaches the
            // procedure's @FormType parameter and stays set on the instance after the call.
            FormType = "4X";
            // Query type 35 selects the rows for this form. The three result tables are renamed by
            // position, so the procedure must return party info, summary rows, then detail rows,
            // in that order.
            DataSet ds = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType", new object[] { 35, sCodeNo, FormType });
            ds.Tables[0].TableName = "Pinfo";
            ds.Tables[1].TableName = "AnnualGSTR9";
            ds.Tables[2].TableName = "AnnualGSTR9Details";
            // A fresh error table is made on every call, so errors from an earlier generation are
            // not carried into this one. Its four columns are the message plus the mst_id, rowSrNo
            // and rInfo keys.
            dtJsonError2Show = new DataTable("JsonErrors");
            dtJsonError2Show.Columns.Add("ErrorDesc");
            dtJsonError2Show.Columns.Add("mst_id");
            dtJsonError2Show.Columns.Add("rowSrNo");
            dtJsonError2Show.Columns.Add("rInfo");
            // The filing period is March of the year after Year, written as a two-digit month and
            // a four-digit year: with Year 2017 this gives "032018".
            string fpPerod = "03" + (Year + 1).ToString();
            DataTable dtParty = ds.Tables[0];
            DataTable dtgInfo = ds.Tables[1];
            DataTable dtDetails = ds.Tables[2];
            // Both views are the tables' DefaultView, so every RowFilter set below changes what
            // later code sees; each section therefore sets its own filter before it reads.
            DataView dvAnnualGSTR9 = dtgInfo.DefaultView;
            DataView dvGSTR4XDetails = dtDetails.DefaultView;
            StringBuilder strSB = new StringBuilder();
            StringWriter strW = new StringWriter(strSB);
            // The state list is loaded once and is used only to turn a POS code into a state name
            // inside error messages.
            DataTable dtState = GetStateList();
            using (JsonWriter writer = new JsonTextWriter(strW))
            {
                // Formatting None writes the JSON with no indentation or line breaks.
                writer.Formatting = Newtonsoft.Json.Formatting.None;
                // {                     
                writer.WriteStartObject();
                //    "gstin"
                writer.WritePropertyName("gstin");
                // gstin is taken from the first party row.
                writer.WriteValue(dtParty.Rows[0]["GSTIN"].ToString());
                //"fp": "042017",
                writer.WritePropertyName("fp");
                writer.WriteValue(fpPerod);
                //"version": "2.2",
                writer.WritePropertyName("version");
                writer.WriteValue("2.2");

                // agg_turnover comes from the first summary row with mst_id 3 and RowSrNo 2; when
                // no such row exists, 0 is written instead of failing.
                dvAnnualGSTR9.RowFilter = "mst_id=3 and RowSrNo=2";
                writer.WritePropertyName("agg_turnover");
                writer.WriteValue(dvAnnualGSTR9.Count == 0 ? 0 : ConvertToInt(dvAnnualGSTR9[0]["trnovr"]));

                DataTable dt;
                //#B2B
                //#Registered Regular taxpayer
                dvGSTR4XDetails.RowFilter = "mst_id=4 and RowSrNo=1";
                // Detail rows with mst_id 4 are split by RowSrNo: 1 goes to b2bor, 2 to b2br, 3 to
                // b2bur and 4 to imps. A section is written only when its filter matches
                // something.
                if (dvGSTR4XDetails.Count > 0)
                {
                    //  {
                    //    "ctin": ...,
                    //    "pos": "27",
                    //    "itms": [
                    //      {
                    //        "txval": 5500,
                    //        "rt": 28,
                    //        "iamt": 1540,
                    //        "camt": 0,
                    //        "samt": 0,
                    //        "csamt": 0
                    //      }
                    //    ]
                    //  },
                    writer.WritePropertyName("b2bor");
                    writer.WriteStartArray();
                    dt = new DataTable();
                    // ToTable with distinct true yields one row per ctin and pos pair. Detail rows
                    // (A,27), (A,27) and (B,29) give two party objects, and each is then filled
                    // with all of its matching rows as itms.
                    dt = dvGSTR4XDetails.ToTable(true, "ctin", "pos");
                    // The loop walks this copied table, so narrowing the view's RowFilter inside
                    // the loop does not disturb the iteration.
                    foreach (DataRow drParty in dt.Rows)
                    {
                        writer.WriteStartObject();
                        // The result of CheckGSTIN for the trimmed ctin goes to InsertError, with
                        // the POS state name appended to give the message context.
                        InsertError(4, 1, "", CheckGSTIN(drParty["ctin"].ToString().Trim(), Environment.NewLine + "[POS:" + gststatenamebygstcode(drParty["pos"].ToString(), dtState) + "]"));

                        // A blank POS is reported but the party is not skipped; it is still
                        // written below, where PadLeft turns "" into "00".
                        if (drParty["pos"].ToString().Trim() == "")
                        {
                            // The message names the GSTIN, so a blank POS can be traced to its
                            // party.
                            InsertError(4, 1, "","POS Can not be blank " + Environment.NewLine + "[GSTIN:" + drParty["ctin"].ToString().Trim() + "]");
                        }


                        SetProp(writer, "ctin", drParty["ctin"].ToString().Trim(), "");
                        // PadLeft gives state codes two digits: "7" is written as "07" and "27" is
                        // unchanged.
                        SetProp(writer, "pos", drParty["pos"].ToString().Trim().PadLeft(2, '0'), "");
                        // The filter is rebuilt from the untrimmed ctin and pos values so that it
                        // matches the stored text and selects only this party's rows.
                        dvGSTR4XDetails.RowFilter = "mst_id=4 and RowSrNo=1 and ctin='" + drParty["ctin"].ToString() + "' and pos='" + drParty["pos"].ToString() + "'";

                        // Each item carries taxable value, rate and four tax amounts.
                        // FillRowsARRAYV2 zeroes everything but txval for rows whose Category is
                        // Composition.
                        FillRowsARRAYV2(writer, "itms", dvGSTR4XDetails, 4, new string[] { "txval", "rt", "iamt", "camt", "samt", "csamt" });
                        writer.WriteEndObject();
                    }
                    // WriteEnd closes the innermost open container, which here is the b2bor array.
                    writer.WriteEnd();

                }

                // Setting the filter here also clears the per-party filter left behind by the
                // b2bor loop.
                dvGSTR4XDetails.RowFilter = "mst_id=4 and RowSrNo=2";
                if (dvGSTR4XDetails.Count > 0)
                {
                    // b2br uses the same per-ctin-and-pos layout as b2bor, built from rows with
                    // RowSrNo 2.
                    writer.WritePropertyName("b2br");
                    writer.WriteStartArray();
                    dt = new DataTable();
                    dt = dvGSTR4XDetails.ToTable(true, "ctin", "pos");

                    foreach (DataRow drParty in dt.Rows)
                    {
                        writer.WriteStartObject();
                        // The same GSTIN and POS checks as in b2bor apply, reported under RowSrNo
                        // 2.
                        InsertError(4, 2, "", CheckGSTIN(drParty["ctin"].ToString().Trim(), Environment.NewLine + "[POS:" + gststatenamebygstcode(drParty["pos"].ToString(), dtState) + "]"));
                        if (drParty["pos"].ToString().Trim() == "")
                        {
                            InsertError(4, 2, "","POS Can not be blank " + Environment.NewLine + "[GSTIN:" + drParty["ctin"].ToString().Trim() + "]");
                        }
                        SetProp(writer, "ctin", drParty["ctin"].ToString(), "");
                        SetProp(writer, "pos", drParty["pos"].ToString().Trim().PadLeft(2, '0'), "");
                        dvGSTR4XDetails.RowFilter = "mst_id=4 and RowSrNo=2 and ctin='" + drParty["ctin"].ToString() + "' and pos='" + drParty["pos"].ToString() + "'";
                        FillRowsARRAYV2(writer, "itms", dvGSTR4XDetails, 4, new string[] { "txval", "rt", "iamt", "camt", "samt", "csamt" });
                        writer.WriteEndObject();
                    }
                    writer.WriteEnd();
                }

                dvGSTR4XDetails.RowFilter = "mst_id=4 and RowSrNo=3";
                if (dvGSTR4XDetails.Count > 0)
                {
                    // b2bur entries are keyed by PAN instead of GSTIN and are grouped first by the
                    // reverse-charge flag.
                    writer.WritePropertyName("b2bur");
                    writer.WriteStartArray();
                    DataTable dtByRevCharge = new DataTable();
                    dt = new DataTable();
                    // The outer loop makes one pass per distinct rchrg value; with flags Y and N
                    // both present it runs twice.
                    dt = dvGSTR4XDetails.ToTable(true, "rchrg");
                    foreach (DataRow drByRCharge in dt.Rows)
                    {
                        dvGSTR4XDetails.RowFilter = "mst_id=4 and RowSrNo=3 and rchrg='" + drByRCharge["rchrg"].ToString() + "'";
                        dtByRevCharge = new DataTable();
                        // When the flag is not Y, parties are made distinct by Pan, pos and rchrg.
                        // With Y, sply_ty also splits them, so one PAN with two supply types
                        // yields two entries.
                        if (drByRCharge["rchrg"].ToString() != "Y")
                        {
                            dtByRevCharge = dvGSTR4XDetails.ToTable(true, "Pan", "pos", "rchrg");
                        }
                        else
                        {
                            dtByRevCharge = dvGSTR4XDetails.ToTable(true, "Pan", "pos", "rchrg", "sply_ty");
                        }

                        foreach (DataRow drParty in dtByRevCharge.Rows)
                        {
                            writer.WriteStartObject();

                            // rchrg is written from the outer group value, so every entry in a
                            // group carries the same flag.
                            SetProp(writer, "rchrg", drByRCharge["rchrg"].ToString(), "");
                            if ( drParty["rchrg"].ToString().Trim() == "")
                            {
                                // A blank flag on the party row is reported with the POS for
                                // context.
                                InsertError(4, 3, "", "Reverse Charge Can not be blank " + Environment.NewLine + "[POS:" + drParty["pos"].ToString().Trim() + "]");
                            }

                            if (drParty["pos"].ToString().Trim() == "" )
                            {
                                InsertError(4, 3, "", "POS Can not be blank " + Environment.NewLine + "[PAN:" + drParty["pan"].ToString().Trim() + "]");
                            }
                            // Only a PAN of one to nine characters is reported here; a blank PAN
                            // passes this check, and a ten-character PAN is not checked further.
                            if (drParty["Pan"].ToString().Trim().Length > 0 && drParty["Pan"].ToString().Trim().Length < 10)
                            {
                                InsertError(4, 3, "", "Invalid Pan " + Environment.NewLine + "[PAN:" + drParty["pan"].ToString().Trim() + "]");
                            }


                            // A blank PAN or blank POS is left out of the object rather than
                            // written empty, whereas b2bor writes a blank POS as "00".
                            if (drParty["Pan"].ToString() != "")
                            {
                                SetProp(writer, "cpan", drParty["Pan"].ToString(), "");
                            }
                            if (drParty["pos"].ToString() != "")
                            {
                                SetProp(writer, "pos", drParty["pos"].ToString().Trim().PadLeft(2, '0'), "");
                            }
                            // Entries whose flag is not Y list only txval and rt for each item. Y
                            // entries also carry sply_ty and the four tax amounts.
                            if (drByRCharge["rchrg"].ToString() != "Y")
                            {
                                //"itms":[
                                //{
                                //"txval": 500,
                                //"rt": 5
                                //},
                                //{
                                //"txval": 150,
                                //"rt": 12                            
                                //]
                                dvGSTR4XDetails.RowFilter = "mst_id=4 and RowSrNo=3 and rchrg='N' and Pan='" + drParty["Pan"].ToString() + "' and pos='" + drParty["pos"].ToString() + "'";
                                FillRowsARRAYV2(writer, "itms", dvGSTR4XDetails, 4, new string[] { "txval", "rt" });
                            }
                            else
                            {
                                // sply_ty is written only when it has a value.
                                if (drParty["sply_ty"].ToString() != "")
                                {
                                    SetProp(writer, "sply_ty", drParty["sply_ty"].ToString(), "");
                                }
                                //"itms":[
                                //{
                                //    "rt":5 ,
                                //    "txval":300,
                                //    "iamt":150,
                                //    "camt":0,
                                //    "samt":0,
                                //    "csamt":0
                                //    },{
                                //    "rt":12 ,
                                //    "txval":120,
                                //    "iamt":0,
                                //    "camt":60,
                                //    "samt":60,
                                //    "csamt":0
                                //}]
                                dvGSTR4XDetails.RowFilter = "mst_id=4 and RowSrNo=3 and rchrg='Y' and Pan='" + drParty["Pan"].ToString() + "' and pos='" + drParty["pos"].ToString() + "' and sply_ty='" + drParty["sply_ty"].ToString() + "'";
                                // Reverse-charge items carry the full set: taxable value, rate and
                                // four tax amounts.
                                FillRowsARRAYV2(writer, "itms", dvGSTR4XDetails, 4, new string[] { "txval", "rt", "iamt", "camt", "samt", "csamt" });
                            }
                            writer.WriteEndObject();
                        }
                    }
                    // WriteEnd here closes the b2bur array after all flag groups have been
                    // written.
                    writer.WriteEnd();
                }
                //#Imports
                dvGSTR4XDetails.RowFilter = "mst_id=4 and RowSrNo=4";
                if (dvGSTR4XDetails.Count > 0)
                {
                    writer.WritePropertyName("imps");
                    writer.WriteStartArray();

                    dt = new DataTable();
                    // Imports are grouped by pos alone; each distinct pos gets one object holding
                    // its items.
                    dt = dvGSTR4XDetails.ToTable(true, "pos");
                    foreach (DataRow drImport in dt.Rows)
                    {
                        writer.WriteStartObject();
                       

                        // A blank import POS is reported and then written as "00" by the PadLeft
                        // below.
                        if (drImport["pos"].ToString().Trim() == "" )
                        {
                            InsertError(4, 4, "", "POS Can not be blank");
                        }

                        SetProp(writer, "pos", drImport["pos"].ToString().Trim().PadLeft(2, '0'), "");
                        dvGSTR4XDetails.RowFilter = "mst_id=4 and RowSrNo=4 and pos='" + drImport["pos"].ToString() + "'";
                        // Import items carry only taxable value, rate, integrated tax and cess.
                        FillRowsARRAYV2(writer, "itms", dvGSTR4XDetails, 4, new string[] { "txval", "rt", "iamt", "csamt" });

                        writer.WriteEndObject();
                    }
                    writer.WriteEnd();
                }

                // outsupply is written only when some row with mst_id 6 and RowSrNo 1 exists, and
                // in that case it lists every rate in rtArray.
                dvGSTR4XDetails.RowFilter = "mst_id=6 and RowSrNo=1";
                if (dvGSTR4XDetails.Count > 0)
                {
                    writer.WritePropertyName("outsupply");
                    writer.WriteStartArray();
                    // These rates fix both the order and the count of outsupply entries: five
                    // objects are written whether or not rows exist for each rate.
                    double[] rtArray = {0, 1, 2, 5, 6};
                    for (int i = 0; i < rtArray.Length ; i++)
                    {
                        writer.WriteStartObject();

                        // The filter compares numbers: rtArray[3] gives "rt=5", which matches rows
                        // whose rt equals 5.
                        dvGSTR4XDetails.RowFilter = "mst_id=6 and RowSrNo=1 and rt=" + rtArray[i];
                        SetProp(writer, "rt", rtArray[i].ToString(), "D");
                        // A rate with no rows is written with txval 0, so its entry is still
                        // present.
                        if (dvGSTR4XDetails.Count == 0)
                        {
                            SetProp(writer, "txval", "0", "D");
                        }
                        else
                        {
                            double TotAmt = 0;
                            // txval is the sum over all matching rows: rows of 100 and 250.5 at
                            // rate 5 give 350.5.
                            for(int fq = 0; fq < dvGSTR4XDetails.Count; fq++)
                            {
                                TotAmt = TotAmt + ConvertToNum(dvGSTR4XDetails[fq]["txval"]);
                            }
                            // The total is passed to SetProp as text with type D.
                            SetProp(writer, "txval", TotAmt.ToString(), "D");
                        }

                        writer.WriteEndObject();
                    }
                    writer.WriteEndArray();                    
                }

                // This closes the root object. Leaving the using block then disposes the writer,
                // which flushes its output into strSB.
                writer.WriteEndObject();
            }
            // strSB still holds the text after the writers are disposed, so it can be read here.
            return strSB.ToString();
        }

        /// <summary>
        /// Returns the form 9A JSON for sCodeNo. Unlike GenerateGSTR4X, most sections are fixed:
        /// each summary filter below is read with [0], so the query must return at least one row
        /// for every mst_id and RowSrNo pair used, or the indexing throws. Only table17 and table18
        /// are optional.
        /// </summary>
        public string GenerateGSTR9A(string sCodeNo)
        {
            // Query type 9 with form "9A" loads the data; as in GenerateGSTR4X, the three tables
            // are named by position.
            DataSet ds = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormNo", new object[] { 9, sCodeNo, "9A" });
            ds.Tables[0].TableName = "Pinfo";
            ds.Tables[1].TableName = "AnnualGSTR9";
            ds.Tables[2].TableName = "AnnualGSTR9Details";
            // The error table is recreated, so each call starts with no errors.
            dtJsonError2Show = new DataTable("JsonErrors");
            dtJsonError2Show.Columns.Add("ErrorDesc");
            dtJsonError2Show.Columns.Add("mst_id");
            dtJsonError2Show.Columns.Add("rowSrNo");
            dtJsonError2Show.Columns.Add("rInfo");
            // The period rule is the same as in GenerateGSTR4X: Year 2018 gives "032019".
            string fpPerod = "03" + (Year + 1).ToString();
            DataTable dtParty = ds.Tables[0];
            DataTable dtgInfo = ds.Tables[1];
            DataTable dtDetails = ds.Tables[2];
            DataView dvAnnualGSTR9 = dtgInfo.DefaultView;
            DataView dvGSTR9ADetails = dtDetails.DefaultView;
            StringBuilder strSB = new StringBuilder();
            // The StringWriter is created inline. Disposing the JSON writer at the end of the
            // block closes it, and strSB keeps the text.
            using(JsonWriter writer = new JsonTextWriter(new StringWriter(strSB)))
            {
                writer.Formatting = Newtonsoft.Json.Formatting.None;
                // {                     
                writer.WriteStartObject();
                //    "gstin"
                writer.WritePropertyName("gstin");
                writer.WriteValue(dtParty.Rows[0]["GSTIN"].ToString());
                //"fp": "042017",
                writer.WritePropertyName("fp");                
                writer.WriteValue(fpPerod);
                //	"table5": {
                //"gt": 921705.18
                //},
                writer.WritePropertyName("table5");
                writer.WriteStartObject();
                writer.WritePropertyName("gt");
                dvAnnualGSTR9.RowFilter = "mst_id=5 and RowSrNo=1";
                writer.WriteValue(Convert.ToDouble(dvAnnualGSTR9[0]["trnovr"]));
                // Each WriteEndObject closes the nested table object opened just before its
                // properties.
                writer.WriteEndObject();
                //	"table6": {
                writer.WritePropertyName("table6");
                writer.WriteStartObject();
                //		"tx_trnovr": [
                //{
                //"rt": 5.0,
                //"trnovr": 3954.00,
                //"camt": 2.5,
                //"samt": 2.5
                //},

                dvAnnualGSTR9.RowFilter = "mst_id=6 and RowSrNo=1";
                // tx_trnovr is an array with one object for every row matching mst_id 6 and
                // RowSrNo 1, while exmp below is a single object built from the first RowSrNo 2
                // row.
                FillRowsARRAY(writer, "tx_trnovr", dvAnnualGSTR9, 6, new string[] { "rt", "trnovr", "camt", "samt" });
                dvAnnualGSTR9.RowFilter = "mst_id=6 and RowSrNo=2";
                // FillRows reads only the first row the filter matches; any further matching rows
                // are ignored.
                FillRows(writer, "exmp", dvAnnualGSTR9[0], 6, new string[] { "trnovr", "camt", "samt" });
                //		"exmp": {
                //"trnovr": 0,
                //"camt": 0.0,
                //"samt": 0.0
                //},
                writer.WriteEndObject();
                //	},
                //	"table7": {    
                writer.WritePropertyName("table7");
                writer.WriteStartObject();

                //"b2b": {
                //    "txval": 10.00,
                //    "iamt": 0.00,
                //    "camt": 0.00,
                //    "samt": 0.00,
                //    "csamt": 0.00
                //},

                dvAnnualGSTR9.RowFilter = "mst_id=7 and RowSrNo=1";
                // table7 holds three fixed objects from mst_id 7 rows 1 to 3; imps carries no
                // central or state amounts.
                FillRows(writer, "b2b", dvAnnualGSTR9[0], 7, new string[] { "txval", "iamt", "camt", "samt", "csamt" });
                //"b2bur": {
                //    "txval": "0.00",
                //    "iamt": 15.00,
                //    "camt": 0.00,
                //    "samt": 0.00,
                //    "csamt": 0
                //},
                dvAnnualGSTR9.RowFilter = "mst_id=7 and RowSrNo=2";
                FillRows(writer, "b2bur", dvAnnualGSTR9[0], 7, new string[] { "txval", "iamt", "camt", "samt", "csamt" });
                //"imps": {
                //    "txval": "2.00",
                //    "iamt": 15.00,
                //    "csamt": "0.00"
                //},
                dvAnnualGSTR9.RowFilter = "mst_id=7 and RowSrNo=3";
                FillRows(writer, "imps", dvAnnualGSTR9[0], 7, new string[] { "txval", "iamt", "csamt" });
                writer.WriteEndObject();
                //},
                //	"table8": {
                writer.WritePropertyName("table8");
                writer.WriteStartObject();
                //	  "b2b": {
                //    "txval": 1099.00,
                //    "iamt": 15.00,
                //    "camt": 0.00,
                //    "samt": 0.00,
                //    "csamt": 0.00
                //}
                //},
                dvAnnualGSTR9.RowFilter = "mst_id=8 and RowSrNo=1";
                // table8 follows the same pattern, with b2b and impg from mst_id 8 rows 1 and 2.
                FillRows(writer, "b2b", dvAnnualGSTR9[0], 8, new string[] { "txval", "iamt", "camt", "samt", "csamt" });
                
                dvAnnualGSTR9.RowFilter = "mst_id=8 and RowSrNo=2";
                FillRows(writer, "impg", dvAnnualGSTR9[0], 8, new string[] { "txval", "iamt", "csamt" });

                writer.WriteEndObject();

                writer.WritePropertyName("table9");
                writer.WriteStartObject();
                dvAnnualGSTR9.RowFilter = "mst_id=9 and RowSrNo=1";
                // tx_pay adds interest and late fee, which FillRows reads from the Interest and
                // LateFees columns.
                FillRows(writer, "tx_pay", dvAnnualGSTR9[0], 9, new string[] { "iamt", "camt", "samt", "csamt","intr","fee" });
                writer.WriteEndObject();

                //	"table10": {
                //    "txosa_dn": {
                //        "trnovr": 10.00,
                //        "camt": 0.00,
                //        "samt": 0.00
                //      },
                //    "b2b_dn": {
                //        "trnovr": 10.00,
                //        "iamt": 10.00,
                //        "camt": 0.00,
                //        "samt": 0.00,
                //    "csamt": 0.00
                //      },
                //    "txosa_cn": {
                //        "trnovr": 10.00,
                //        "camt": 0.00,
                //        "samt": 0.00
                //      },
                //    "b2b_cn": {
                //        "trnovr": 10.00,
                //        "iamt": 10.00,
                //        "camt": 0.00,
                //        "samt": 0.00,
                //        "csamt": 0.00
                //      }},
                writer.WritePropertyName("table10");
                writer.WriteStartObject();
                // The four table10 objects come from four separate mst_id values, 10 to 13, each
                // at RowSrNo 1.
                dvAnnualGSTR9.RowFilter = "mst_id=10 and RowSrNo=1";
                FillRows(writer, "txosa_dn", dvAnnualGSTR9[0], 10, new string[] { "trnovr", "camt", "samt" });
                dvAnnualGSTR9.RowFilter = "mst_id=11 and RowSrNo=1";
                FillRows(writer, "b2b_dn", dvAnnualGSTR9[0], 11, new string[] { "trnovr", "iamt", "camt", "samt", "csamt" });

                dvAnnualGSTR9.RowFilter = "mst_id=12 and RowSrNo=1";
                FillRows(writer, "txosa_cn", dvAnnualGSTR9[0], 12, new string[] { "trnovr", "camt", "samt" });

                dvAnnualGSTR9.RowFilter = "mst_id=13 and RowSrNo=1";
                FillRows(writer, "b2b_cn", dvAnnualGSTR9[0], 13, new string[] { "trnovr", "iamt", "camt", "samt", "csamt" });
                writer.WriteEndObject();
                //"table14": {
                //    "pay": {    
                //        "iamt": 9.00,
                //        "camt": 0.00,
                //        "samt": 0.00,
                //        "csamt":0.00
                //      },
                //    "paid": {
                //        "iamt": 80.00,
                //        "camt": 3.00,
                //        "samt": 0.00,
                //        "csamt":0.00
                //      }
                //},
                writer.WritePropertyName("table14");
                writer.WriteStartObject();
                dvAnnualGSTR9.RowFilter = "mst_id=14 and RowSrNo=1";
                // pay and paid come from mst_id 14 rows 1 and 2. The TableNo passed here goes to
                // FillRows and SetProp for error reporting; the filter, not TableNo, chooses the
                // row.
                FillRows(writer, "pay", dvAnnualGSTR9[0], 9, new string[] { "iamt", "camt", "samt", "csamt","intr" });
                dvAnnualGSTR9.RowFilter = "mst_id=14 and RowSrNo=2";
                FillRows(writer, "paid", dvAnnualGSTR9[0], 9, new string[] { "iamt", "camt", "samt", "csamt", "intr" });
                writer.WriteEndObject();
                //"table15": {
                //	"rfd_clmd": {
                //        "iamt": 0.00,
                //        "camt": 400.00,
                //        "samt": 10.00,
                //    "csamt":0.00
                //      },
                //    "rfd_sanc": {
                //        "iamt": 0.00,
                //        "camt": 0.00,
                //        "samt": 49.00,
                //        "csamt":0.00
                //      },
                //    "rfd_rejt": {
                //        "iamt": 0.00,
                //        "camt": 0.00,
                //        "samt": 10.00
                //      },
                //    "rfd_pend": {
                //        "iamt": 0.00,
                //        "camt": 100.00,
                //        "samt": 100.00
                //      },
                //    "tax_dmnd": {
                //        "iamt": 10.00,
                //        "camt": 70.00,
                //        "samt": 80.00,
                //        "csamt":0.00
                //      },
                //    "txpd": {
                //        "iamt": 10.00,
                //        "camt": 5.00,
                //        "samt": 0.00,
                //        "csamt":0.00
                //      },
                //    "dmnd_pend": {
                //        "iamt": 0.00,
                //        "camt": 0.00,
                //        "samt": 0.00,
                //        "csamt":0.00
                //      }
                //},
                writer.WritePropertyName("table15");
                writer.WriteStartObject();
                dvAnnualGSTR9.RowFilter = "mst_id=15 and RowSrNo=1";
                // Each of the seven table15 objects uses one RowSrNo of mst_id 15, in order 1 to
                // 7. Each carries interest, fee and penalty, read from the Interest, LateFees and
                // Penalty columns.
                FillRows(writer, "rfd_clmd", dvAnnualGSTR9[0], 15, new string[] { "iamt", "camt", "samt", "csamt", "intr", "fee", "pen" });
                dvAnnualGSTR9.RowFilter = "mst_id=15 and RowSrNo=2";
                FillRows(writer, "rfd_sanc", dvAnnualGSTR9[0], 15, new string[] { "iamt", "camt", "samt", "csamt", "intr", "fee", "pen" });
                dvAnnualGSTR9.RowFilter = "mst_id=15 and RowSrNo=3";
                FillRows(writer, "rfd_rejt", dvAnnualGSTR9[0], 15, new string[] { "iamt", "camt", "samt", "csamt", "intr", "fee", "pen" });
                dvAnnualGSTR9.RowFilter = "mst_id=15 and RowSrNo=4";
                FillRows(writer, "rfd_pend", dvAnnualGSTR9[0], 15, new string[] { "iamt", "camt", "samt", "csamt", "intr", "fee", "pen" });
                dvAnnualGSTR9.RowFilter = "mst_id=15 and RowSrNo=5";
                FillRows(writer, "tax_dmnd", dvAnnualGSTR9[0], 15, new string[] { "iamt", "camt", "samt", "csamt", "intr", "fee", "pen" });
                dvAnnualGSTR9.RowFilter = "mst_id=15 and RowSrNo=6";
                FillRows(writer, "txpd", dvAnnualGSTR9[0], 15, new string[] { "iamt", "camt", "samt", "csamt", "intr", "fee", "pen" });
                dvAnnualGSTR9.RowFilter = "mst_id=15 and RowSrNo=7";
                FillRows(writer, "dmnd_pend", dvAnnualGSTR9[0], 15, new string[] { "iamt", "camt", "samt", "csamt", "intr", "fee", "pen" });
                writer.WriteEndObject();
                //},
                //"table16": {
                //    "debit": {
                //        "iamt": 0.00,
                //        "camt": 400.00,
                //        "samt": 10.00,
                //        "csamt":0.00
                //      },
                //    "credit": {
                //        "iamt": 0.00,
                //        "camt": 0.00,
                //        "samt": 49.00,
                //        "csamt":0.00
                //      }
                //},
                writer.WritePropertyName("table16");
                writer.WriteStartObject();
                dvAnnualGSTR9.RowFilter = "mst_id=16 and RowSrNo=1";
                // table16 debit and credit come from mst_id 16 rows 1 and 2.
                FillRows(writer, "debit", dvAnnualGSTR9[0], 16, new string[] { "iamt", "camt", "samt", "csamt" });
                dvAnnualGSTR9.RowFilter = "mst_id=16 and RowSrNo=2";
                FillRows(writer, "credit", dvAnnualGSTR9[0], 16, new string[] { "iamt", "camt", "samt", "csamt" });
                writer.WriteEndObject();
                //},
                //"table17": {
                //    "items": [
                //        {
                //            "hsn_sc": "1234",
                //            "desc": "<desc>",
                //            "uqc": "BAG",
                //            "qty": 100.00,
                //            "txval": 1000.00,
                //            "rt": 5,
                //            "iamt": 29.00,
                //            "camt": 2.50,
                //            "samt": 4.00,
                //            "csamt":10.00,
                //            "isconcesstional":"Y"
                //        }
                //    ]
                //},
                dvGSTR9ADetails.RowFilter = "mst_id=17 and RowSrNo=1";

                // table17 and table18 are written only when detail rows exist for them, and their
                // items come from the details view, not the summary view.
                if (dvGSTR9ADetails.Count > 0)
                {
                    writer.WritePropertyName("table17");
                    writer.WriteStartObject();
                    // For these tables FillRowsARRAY reads hsn_sc from HSNCode and qty from
                    // TotQuantity, may leave out uqc and qty, and normalises isconcesstional to Y
                    // or N.
                    FillRowsARRAY(writer, "items", dvGSTR9ADetails, 17, new string[] { "hsn_sc", "uqc", "qty", "txval", "rt", "iamt", "camt", "samt", "csamt", "isconcesstional", "desc" });
                    writer.WriteEndObject();
                }
    
                // table18 uses the same column list and rules as table17, built from mst_id 18
                // detail rows.
                dvGSTR9ADetails.RowFilter = "mst_id=18 and RowSrNo=1";
                if (dvGSTR9ADetails.Count > 0)
                {
                    writer.WritePropertyName("table18");
                    writer.WriteStartObject();
                    FillRowsARRAY(writer, "items", dvGSTR9ADetails, 18, new string[] { "hsn_sc", "uqc", "qty", "txval", "rt", "iamt", "camt", "samt", "csamt", "isconcesstional", "desc" });
                    writer.WriteEndObject();
                }
                //"table18": {
                //    "items": [
                //        {
                //            "hsn_sc": "1234",
                //            "desc": "<desc>",
                //            "uqc": "BAG",
                //            "qty": 100.00,
                //            "txval": 1000.00,
                //            "rt": 5,
                //            "iamt": 29.00,
                //            "camt": 2.50,
                //            "samt": 4.00,
                //            "csamt":10.00,
                //            "isconcesstional":"Y"
                //        }
                //    ]
                //}
                writer.WriteEndObject();
            }
            // Returns the compact JSON text built above.
            return strSB.ToString();
        }

        /// <summary>
        /// Writes PropStart as an array with one object per row of _dvRow, in view order, each
        /// holding the listed columns as rounded numbers. Every row must have rowSrNo and rInfo
        /// columns, which are passed along for error reporting.
        /// </summary>
        private void FillRowsARRAYV2(JsonWriter writer, string PropStart, DataView _dvRow, int TableNo, string[] _Col2Print)
        {
            int i = 0;
            bool bRegCategory;
            bRegCategory = false;
            // The Category check runs once per call; tables without that column never take the
            // composition path.
            if (_dvRow.Table.Columns.Contains("Category"))
            {
                bRegCategory = true;
            }
            // The property name is written even for an empty view, so an empty view yields an
            // empty array rather than a missing key.
            writer.WritePropertyName(PropStart);
            writer.WriteStartArray();
            for (int j = 0; j < _dvRow.Count; j++)
            {
                DataRowView _drRow;
                _drRow = _dvRow[j];

                bool bcomp = false;
                // For a Composition row every listed column except txval is written as 0: a row
                // with txval 500 and iamt 25 yields txval 500 and iamt 0.
                if (bRegCategory && _drRow["Category"].ToString() == "Composition")
                {
                    bcomp = true;
                }
                writer.WriteStartObject();
                for (i = 0; i < _Col2Print.Length; i++)
                {
                    if (bcomp && _Col2Print[i] != "txval")
                    {
                        // The text "0.00" goes through the numeric path of SetProp and is written
                        // as the number 0.
                        SetProp(writer, _Col2Print[i], "0.00", "D", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(),2);
                    }
                    else
                    {
                        // Other rows write each column's own text, which SetProp parses as a
                        // number.
                        SetProp(writer, _Col2Print[i], _drRow[_Col2Print[i]].ToString(), "D", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(),2);
                    }
                }
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Writes PropStart as an array with one object per row. Unlike FillRowsARRAYV2, it maps
        /// several JSON names to other columns, may leave some properties out, and runs validation
        /// that reports through InsertError. An exception while writing a row is caught, and the
        /// loop goes on to the next row.
        /// </summary>
        private void FillRowsARRAY(JsonWriter writer, string PropStart, DataView _dvRow, int TableNo, string[] _Col2Print)
        {
            int i = 0;
            writer.WritePropertyName(PropStart);
            writer.WriteStartArray();

            for (int j = 0; j < _dvRow.Count; j++)
            {
                DataRowView _drRow;
                _drRow = _dvRow[j];
                try
                {
                

                writer.WriteStartObject();

                string c1 = "";
                // For TableNo 6 the rInfo letter picks an itc_typ code: A gives "ip", B "cg", C
                // "is". Any other letter or table leaves it empty, and the code is written only if
                // itc_typ is in the column list.
                if (TableNo == 6)
                {
                    if (_drRow["rInfo"].ToString() == "A")
                    {
                        c1 = "ip";
                    }
                    else if (_drRow["rInfo"].ToString() == "B")
                    {
                        c1 = "cg";
                    }
                    else if (_drRow["rInfo"].ToString() == "C")
                    {
                        c1 = "is";
                    }
                }

                for (i = 0; i < _Col2Print.Length; i++)
                {
                    if (_Col2Print[i] == "itc_typ")
                    {
                        // itc_typ is written as a string, not a number.
                        SetProp(writer, "itc_typ", c1, "S", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(),2);
                    }
                    else if (_Col2Print[i] == "desc" || _Col2Print[i] == "uqc")
                    {
                        // In table 7, desc is filled from the remark column. A blank remark is an
                        // error only when iamt, camt, samt and csamt sum to more than zero;
                        // otherwise a remark over 30 characters is an error. The remark is written
                        // either way.
                        if (TableNo == 7 && _Col2Print[i] == "desc")
                        {
                            if (_drRow["remark"].ToString() == "" && ConvertToNum(_drRow["iamt"]) + ConvertToNum(_drRow["camt"]) + ConvertToNum(_drRow["samt"]) + ConvertToNum(_drRow["csamt"]) > 0)
                            {
                                InsertError(TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(), "Please specify remark in yellow field");
                            }
                            else if (TableNo == 7 && _drRow["remark"].ToString().Trim().Length > 30)
                            {
                                InsertError(TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(), "Value can not be greater than 30 character in " + _Col2Print[i]);
                            }
                            SetProp(writer, _Col2Print[i], _drRow["remark"].ToString(), "", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(), 2);
                        }
                        else if (!((TableNo == 17 || TableNo == 18) && _Col2Print[i] == "uqc" && _drRow["uqc"].ToString() == ""))
                        {
                            // Tables 17 and 18 also leave out uqc when HSNCode starts with "99";
                            // desc is never affected by this check.
                            if (!((TableNo == 17 || TableNo == 18) && _Col2Print[i] == "uqc" && _drRow["HSNCode"].ToString().Trim().Length >= 2 && _drRow["HSNCode"].ToString().Substring(0, 2) == "99"))
                            {
                                // A blank value is reported but still written; in tables 17 and
                                // 18, a desc longer than 1000 characters is reported.
                                if (_drRow[_Col2Print[i]].ToString() == "" )
                                {
                                    InsertError(TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(), "Value can not be blank in " + _Col2Print[i]);
                                }
                                else if (_Col2Print[i]=="desc")
                                {
                                    if (TableNo == 7 && _drRow[_Col2Print[i]].ToString().Trim().Length > 30)
                                    {
                                        InsertError(TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(), "Value can not be greater than 30 character in " + _Col2Print[i]);
                                    }
                                    else if (TableNo == 17 || TableNo == 18)
                                    {
                                        if (_drRow[_Col2Print[i]].ToString().Trim().Length > 1000)
                                        {
                                            InsertError(TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(), "Value can not be greater than 1000 character in " + _Col2Print[i]);
                                        }
                                    }
                                }
                                // A uqc holding a dash is cut at the first dash, so "BAG-BAGS" is
                                // written as "BAG"; other values are written unchanged.
                                SetProp(writer, _Col2Print[i], _Col2Print[i] == "uqc" && _drRow[_Col2Print[i]].ToString().IndexOf("-")>=0 ? _drRow[_Col2Print[i]].ToString().Split('-')[0] : _drRow[_Col2Print[i]].ToString(), "", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(),2);
                            }
                        }
                    }
                    else if (_Col2Print[i] == "isconcesstional")
                    {
                        // isconcesstional becomes "Y" only for exactly "YES" or "Y"; blank, "yes"
                        // or anything else becomes "N".
                        SetProp(writer, _Col2Print[i], (_drRow[_Col2Print[i]].ToString() == "" ? "N" : (_drRow[_Col2Print[i]].ToString() == "YES" || _drRow[_Col2Print[i]].ToString() == "Y" ? "Y" : "N")), "", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(),2);
                    }
                    else if (_Col2Print[i] == "hsn_sc")
                    {
                        // hsn_sc is read from HSNCode; a code over 8 characters is reported but
                        // still written as it is.
                        if (_drRow["HSNCode"].ToString().Trim().Length > 8)
                        {
                            InsertError(TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(), "Value can not be greater than 8 character in " + _Col2Print[i]+ "[" + _drRow["HSNCode"].ToString().Trim() + "]");
                        }

                        SetProp(writer, _Col2Print[i], _drRow["HSNCode"].ToString(), "", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(),2);
                    }
                    else if (_Col2Print[i] == "qty")
                    {
                        // qty comes from TotQuantity. In tables 17 and 18 it is left out when that
                        // value is "0" or blank, or when HSNCode starts with "99".
                        if (!((TableNo == 17 || TableNo == 18) && (_drRow["TotQuantity"].ToString()=="0" || _drRow["TotQuantity"].ToString()=="")))
                        {
                            if (!((TableNo == 17 || TableNo == 18) && (_drRow["HSNCode"].ToString().Trim() != "" && _drRow["HSNCode"].ToString().Trim().Length >= 2 && _drRow["HSNCode"].ToString().Substring(0, 2) == "99")))
                            {
                                // Quantity is written as a rounded number.
                                SetProp(writer, _Col2Print[i], _drRow["TotQuantity"].ToString(), "D", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(),2);
                            }
                        }
                    }
                    else if (_Col2Print[i] == "rt")
                    {
                        // When the table has a TxRate column, that column supplies rt in place of
                        // a column named rt.
                        if (_drRow.DataView.Table.Columns.Contains("TxRate"))
                        {
                            SetProp(writer, _Col2Print[i], _drRow["TxRate"].ToString(), "D", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(),2);
                        }
                        else
                        {
                            SetProp(writer, _Col2Print[i], _drRow[_Col2Print[i]].ToString(), "D", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(), 2);
                        }
                    }
                    else
                    {
                        // Outside table 6, csamt is read from CessAmt. If reading that column
                        // throws, the csamt column is used instead, and continue moves on to the
                        // next property.
                        if (_Col2Print[i] == "csamt" && TableNo != 6)
                        {
                            try
                            {
                                SetProp(writer, _Col2Print[i], _drRow["CessAmt"].ToString(), "D", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(),2);
                                continue;
                            }
                            catch
                            {
                                SetProp(writer, _Col2Print[i], _drRow["csamt"].ToString(), "D", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(),2);
                                continue;
                            }
                        }
                        
                        // A remark column is written under the JSON name desc.
                        if (_Col2Print[i] == "remark")
                        {
                            SetProp(writer, "desc", _drRow["remark"].ToString(), "", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(),2);
                        }
                        else
                        {
                            SetProp(writer, _Col2Print[i], _drRow[_Col2Print[i]].ToString(), "D", TableNo, Convert.ToInt32(_drRow["rowSrNo"]), _drRow["rInfo"].ToString(),2);
                        }
                    }
                }
                writer.WriteEndObject();
                }
                catch (Exception)
                {
                }
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Writes one named object from a single row, mapping some JSON names to other column
        /// names. Each value goes through SetProp as a number, and the row must have rowSrNo and
        /// rInfo for error reporting.
        /// </summary>
        private void FillRows(JsonWriter writer, string PropStart, DataRowView _dRow, int TableNo,string[] _Col2Print)
        {
            int i = 0;
            string cPropName = "";
            string columnName = "";

            writer.WritePropertyName(PropStart);
            writer.WriteStartObject();

            for (i = 0; i < _Col2Print.Length; i++)
            {
                // For example, "intr" reads Interest, "fee" reads LateFees, "pen" reads Penalty,
                // and both txpaid names read PayCash; a name not listed reads the column of the
                // same name.
                if (_Col2Print[i] == "intr")
                {
                    cPropName = "intr";
                    columnName = "Interest";
                }
                else if (_Col2Print[i] == "fee")
                {
                    cPropName = "fee";
                    columnName = "LateFees";
                }
                else if (_Col2Print[i] == "pen")
                {
                    cPropName = "pen";
                    columnName = "Penalty";
                }
                else if (_Col2Print[i] == "txpyble")
                {
                    cPropName = "txpyble";
                    columnName = "TaxPayble";
                }
                else if (_Col2Print[i] == "txpaid" || _Col2Print[i] == "txpaid_cash")
                {
                    cPropName = _Col2Print[i];
                    columnName = "PayCash";
                }
                else if (_Col2Print[i] == "tax_paid_itc_iamt")
                {
                    cPropName = _Col2Print[i];
                    columnName = "iamt";
                }
                else if (_Col2Print[i] == "tax_paid_itc_camt")
                {
                    cPropName = _Col2Print[i];
                    columnName = "camt";
                }
                else if (_Col2Print[i] == "tax_paid_itc_samt")
                {
                    cPropName = _Col2Print[i];
                    columnName = "samt";
                }
                else if (_Col2Print[i] == "tax_paid_itc_csamt")
                {
                    cPropName = _Col2Print[i];
                    columnName = "csamt";
                }
                else 
                {
                    cPropName = _Col2Print[i];
                    columnName = _Col2Print[i];
                }

                // Negative values are reported only for table 8 under the itc_nt_availd object,
                // and they are still written.
                if (TableNo == 8 && PropStart== "itc_nt_availd")
                {
                    if (ConvertToNum(_dRow[columnName]) < 0)
                    {
                        InsertError(TableNo, Convert.ToInt32(_dRow["rowSrNo"]), _dRow["rInfo"].ToString(), "Value can not less then Zero in " + cPropName);
                    }
                }

                // Every value here is written as a number, so a text column would be parsed by
                // ConvertToNum.
                SetProp(writer, cPropName, _dRow[columnName].ToString(), "D", TableNo, Convert.ToInt32(_dRow["rowSrNo"]), _dRow["rInfo"].ToString(), 2);
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// With type "D", the text is parsed with ConvertToNum, rounded and written as a number;
        /// any other type writes the text as a JSON string. Values beyond ±9999999999999.99 are
        /// reported through InsertError but still written, so an error does not stop the document.
        /// </summary>
        private void SetProp(JsonWriter writer, string cPropName, string cPropValue, string _DataType, int TableNo, int rowSrNo, string rInfo, int RoundOffDecimal=2)
        {
            if (_DataType == "D")
            {
                // ConvertToNum turns the text into a double before rounding and the range check.
                double value = ConvertToNum(cPropValue);

                // txval always rounds to two places, whatever RoundOffDecimal the caller passes.
                if (cPropName == "txval")
                {
                    RoundOffDecimal = 2;
                }
                // Math.Round uses its default to-even rule on the double: 10.456 becomes 10.46 at
                // two places.
                if (value != 0)
                {
                    value = Math.Round(value, RoundOffDecimal);
                }

                if (value > 9999999999999.99)
                {
                    InsertError(TableNo, rowSrNo, rInfo, "Value can not greater then 9999999999999.99 in " + cPropName);
                }
                else if (value < -9999999999999.99)
                {
                    InsertError(TableNo, rowSrNo, rInfo, "Value can not less then 9999999999999.99 in " + cPropName);
                }
                writer.WritePropertyName(cPropName);
                writer.WriteValue(value);
            }
            else
            {
                writer.WritePropertyName(cPropName);
                writer.WriteValue(cPropValue);
            }
        }
        /// <summary>
        /// Loads the form data for the sCodeNo member with query type 1 and passes recalc through
        /// to the procedure. The first table is named GSTR9, and a second table, if returned, is
        /// named tblgInfo.
        /// </summary>
        public DataSet GetDetailsGSTR9(int recalc)
        {
            DataSet ds = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@recalc", new object[] { 1, sCodeNo, recalc });
            ds.Tables[0].TableName = "GSTR9";
            // Renaming the second table is guarded because the procedure may return only one
            // table.
            if (ds.Tables.Count > 1)
            {
                ds.Tables[1].TableName = "tblgInfo";
            }
            return ds;
        }
        /// <summary>
        /// Same shape as GetDetailsGSTR9, but with query type 34 for form 4X; the first table is
        /// named GSTR4X.
        /// </summary>
        public DataSet GetDetailsGSTR4X()
        {
            DataSet ds = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType", new object[] { 34, sCodeNo, "4X" });
            ds.Tables[0].TableName = "GSTR4X";
            if (ds.Tables.Count > 1)
            {
                ds.Tables[1].TableName = "tblgInfo";
            }
            return ds;
        }

        /// <summary>
        /// Query type 11 for form 9A; the first table is again named GSTR9, so callers find it
        /// under the same name as in GetDetailsGSTR9.
        /// </summary>
        public DataSet GetDetailsGSTR9A()
        {
            DataSet ds = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType", new object[] { 11, sCodeNo, "9A" });
            ds.Tables[0].TableName = "GSTR9";
            if (ds.Tables.Count > 1)
            {
                ds.Tables[1].TableName = "tblgInfo";
            }
            return ds;
        }
    }
}
