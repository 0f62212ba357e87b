/*
 * Handles one request about liability, reverse-charge and input tax credit figures stored per code
 * number, period and type. Either constructor copies the request collection and reads year, period
 * and exeType, taking them from a JSON body first when one is posted. pageLoad then creates dcn
 * and dispatches on exeType. Value 2 builds JSON from the self-assessment table into the session,
 * 4 stores an uploaded JSON and turns it into rows for bulk insert, 5 writes summary rows as JSON,
 * and 6 updates one self-assessment row from request values. ReadPMT8 and ComparePMT08 use dcn, so
 * they depend on pageLoad having run, and ReadPMT8 also needs PostDataString set beforehand.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia.CommFunctions;
using Newtonsoft.Json;
using System.Web.SessionState;
using EvraNia.Function;
using Newtonsoft.Json.Linq;
using Ionic.Zlib;

namespace GSTRJson
{
    public class GSTRPmt08 : GSTR
    {
        protected dataConnSQL dcn;
        protected dataConnSQL dcnOffice;
        protected dataConnSQL dcnData;

        /// <summary>
        /// Year picks the database in every method; period filters the stored rows, and
        /// GenerateJsonPMT8 treats 21, 22 and 23 as special values.
        /// </summary>
        int Year, eXeType, period, DbID;
        public HttpContext contxt;
        string sCodeNo;
        public string PostDataString;
        /// <summary>
        /// Private copy of the request values; the JSON-body constructor adds and overrides
        /// entries, and every later method reads keys such as PmtTag, GSTIN, Type and Id from it.
        /// </summary>
        protected NameValueCollection nC = new NameValueCollection();

        /// <summary>
        /// Holds the summary JSON; it stays empty when the summary query returns no rows, so an
        /// empty body is written.
        /// </summary>
        private string json = "";

        JsonSerializerSettings _jss = new JsonSerializerSettings();

        public GSTRPmt08(string CodeNo, NameValueCollection _nC, HttpContext _contxt, int _DbId)
        {   //inititizing variable
            sCodeNo = CodeNo;
            contxt = _contxt;
            DbID = _DbId;
            for (int i = 0; i < _nC.Count; i++)
            {
                // Entries are copied one by one so later Set calls change only this copy, not the
                // caller's collection.
                nC.Add(_nC.Keys[i], _nC[i]);
            }
            if (nC["year"] != null)
            {
                // int.Parse throws on text that is not a whole number; a missing key leaves the
                // field at 0.
                Year = int.Parse(nC["year"]);
            }
            if (nC["period"] != null)
            {
                period = int.Parse(nC["period"]);
            }
            if (nC["exeType"] != null)
            {
                eXeType = int.Parse(nC["exeType"]);
            }
        }


        public GSTRPmt08(string CodeNo, StringBuilder postStr, NameValueCollection _nC, HttpContext _contxt, int _DbId)
        {
            sCodeNo = CodeNo;
            contxt = _contxt;
            DbID = _DbId;
            for (int i = 0; i < _nC.Count; i++)
            {
                nC.Add(_nC.Keys[i], _nC[i]);
            }

            if (postStr.ToString() != "")
            {
                JObject jo = JsonConvert.DeserializeObject<JObject>(postStr.ToString());

                // Each of the three numbers prefers the JSON body and falls back to the request
                // collection; a value found in neither stays 0.
                if (jo.Property("year") != null)
                    Year = int.Parse(jo.Property("year").Value.ToString());
                else
                    if (nC["year"] != null) Year = int.Parse(nC["year"]);

                if (jo.Property("period") != null)
                    period = int.Parse(jo.Property("period").Value.ToString());
                else
                    if (nC["period"] != null) period = int.Parse(nC["period"]);

                if (jo.Property("exeType") != null)
                    eXeType = int.Parse(jo.Property("exeType").Value.ToString());
                else
                    if (nC["exeType"] != null) eXeType = int.Parse(nC["exeType"]);

                // Each top-level property is flattened by stripping braces and quotes and
                // splitting on the first ':', so only simple scalar values survive, and a nested
                // object has its inner text mangled.
                JToken Jtok = jo.First;
                for (int i = 0; i < jo.Count; i++)
                {
                    if (Jtok != null)
                    {
                        string[] sTok = Jtok.ToString().Replace("{", "").Replace("}", "").Replace("\"", "").Split(new char[] { ':' }, 2);
                        // NameValueCollection.Set replaces, so a key already present in the
                        // collection takes the body value when read back.
                        nC.Set(sTok[0].Trim(), sTok[1].Trim());
                        Jtok = Jtok.Next;
                    }
                }
            }
            else
            {
                if (nC["year"] != null) Year = int.Parse(nC["year"]);
                if (nC["period"] != null) period = int.Parse(nC["period"]);
                if (nC["exeType"] != null) eXeType = int.Parse(nC["exeType"]);
            }
        }

        /// <summary>
        /// Connection string for DbID and Year; GenerateJsonPMT8 uses it, while the other methods
        /// build theirs from the GST database for Year.
        /// </summary>
        string conn
        {
            get
            {
                string sConn = null;
                sConn = new Function().GetDatabaseString(DbID, Year);
                if (string.IsNullOrEmpty(sConn))
                {
                    sConn = new Function().GetDatabaseString(DbID, Year);
                }
                return sConn;
            }
        }

        public void pageLoad()
        {
            // dcn must exist before ReadPMT8 and ComparePMT08 run; an exeType other than 2, 4, 5
            // or 6 does nothing.
            dcn = new dataConnSQL(sSoftwares.SOFT_GST, Year);
            switch (eXeType)
            {
                case 2://Generate
                    GenerateJsonPMT8();
                    break;
                case 4://Upload
                    ReadPMT8();
                    break;
                case 5://Summary
                    ComparePMT08();
                    break;
                case 6://Accept
                    AcceptPMT08();
                    break;
            }
        }

        //this function is for Geraate json file 
        public void GenerateJsonPMT8()
        {
            DataTable dt = new DataTable("pmt08");
            using (SqlConnection con = new SqlConnection(conn))
            {
                // Reads the amount rows for this code, period and PmtTag, whose ids 1, 2 and 3
                // feed nonrev, rev and itc below; PmtTag and GSTIN must be in the request
                // collection, because both are trimmed directly.
                SqlDataAdapter dap = new SqlDataAdapter(new SqlCommand("select [id], [iamt], [camt], [samt], [csamt] from tbl_ngst_pmt08_SelfAssessmentLiability_ITCclaimed " +
                " where [codeno]=@codeno and [period]=@period and [type]=@type" +
                "", con)
                { CommandType = CommandType.Text, Parameters = { { "@codeno", sCodeNo }, { "@period", period }, { "@type", nC["PmtTag"].Trim() } } });
                dap.Fill(dt);
            }

            StringBuilder sb = new StringBuilder();
            StringWriter sws = new StringWriter(sb);
            // CreateErrorTable prepares tblError for this run; only an empty GSTIN is recorded in
            // it here.
            CreateErrorTable();

            DataView Dv = dt.DefaultView;

            int nGstType = nC["PmtTag"].Trim() == "FM" ? 2 : 1;
            // rtnprd comes from the period: 21, 22 and 23 map to months 6, 9 and 12 and anything
            // else to 3, then one is subtracted, or two when PmtTag is FM. Period 22 without FM
            // gives "08" plus Year, and period 21 with FM gives "04" plus Year. Any other period
            // without FM gives "02" plus Year+1, because month 3 falls in the next calendar year.
            int nPrd = period == 21 ? 6 : period == 22 ? 9 : period == 23 ? 12 : 3;
            string sPrd = (nPrd - nGstType).ToString().PadLeft(2, '0') + (nPrd < 4 ? (Year + 1).ToString() : Year.ToString());

            // The root object is never ended explicitly; disposing the writer completes the open
            // object, which is why sb is read only after this block.
            using (JsonWriter w = new JsonTextWriter(sws))
            {
                w.Formatting = Newtonsoft.Json.Formatting.None;
                w.WriteStartObject();
                if (nC["GSTIN"].Trim() == "")
                    InsertErrorEntry("GSTIN of party Not filled", "pinfo", "GSTIN", nC["GSTIN"].Trim(), "S", "", "N");

                w.WritePropertyName("gstin");
                w.WriteValue(nC["GSTIN"].Trim());

                w.WritePropertyName("rtnprd");
                w.WriteValue(sPrd);

                w.WritePropertyName("isnil");

                // With no rows the output holds only gstin, rtnprd and isnil Y, and table3 is left
                // out.
                if (Dv.Count == 0)
                {
                    w.WriteValue("Y");
                }
                else
                {
                    w.WriteValue("N");

                    // Each of the three objects is written only when a row with its id exists;
                    // every RowFilter replaces the previous one, and when several rows share an id
                    // only the first is used.
                    w.WritePropertyName("table3");
                    w.WriteStartObject();

                    //Outward non reverse charge
                    Dv.RowFilter = "id=1";
                    if (Dv.Count > 0)
                    {
                        w.WritePropertyName("nonrev");
                        w.WriteStartObject();
                        SetProp(w, new string[] { "igst", "cgst", "sgst", "cess" }, new string[] { Dv[0]["iamt"].ToString(), Dv[0]["camt"].ToString(), Dv[0]["samt"].ToString(), Dv[0]["csamt"].ToString() }, "D");
                        w.WriteEndObject();
                    }

                    //Outward reverse charge
                    Dv.RowFilter = "id=2";
                    if (Dv.Count > 0)
                    {
                        w.WritePropertyName("rev");
                        w.WriteStartObject();
                        SetProp(w, new string[] { "igst", "cgst", "sgst", "cess" }, new string[] { Dv[0]["iamt"].ToString(), Dv[0]["camt"].ToString(), Dv[0]["samt"].ToString(), Dv[0]["csamt"].ToString() }, "D");
                        w.WriteEndObject();
                    }

                    //Input Tax credit claimed
                    Dv.RowFilter = "id=3";
                    if (Dv.Count > 0)
                    {
                        w.WritePropertyName("itc");
                        w.WriteStartObject();
                        SetProp(w, new string[] { "igst", "cgst", "sgst", "cess" }, new string[] { Dv[0]["iamt"].ToString(), Dv[0]["camt"].ToString(), Dv[0]["samt"].ToString(), Dv[0]["csamt"].ToString() }, "D");
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
            }
            // The JSON is kept in the session even when errors are found; a request carrying
            // ViewOnly skips the error page and gets OK.
            contxt.Session["DocContent"] = sb.ToString();
            if (tblError.Rows.Count > 0 && nC["ViewOnly"] == null)
            {
                contxt.Session["Gstr1Errortbl"] = tblError;
                contxt.Response.Write("OpenErrPage");
            }
            else
            {
                contxt.Session.Remove("Gstr1Errortbl");
                contxt.Response.Write("OK");
            }
        }

        //this function is for Upload Json file
        public void ReadPMT8()
        {
            // The raw text is stored through usp_ngst_cmp08 with QType 6 before it is parsed.
            string postString = this.PostDataString;

            dcn.ExecNonQry("usp_ngst_cmp08", "@QType~@CodeNO~@Period~@jSonData~@stype", new object[] { 6, sCodeNo, period, postString, nC["Type"] });

            JsonSerializerSettings _jsonSetting = new JsonSerializerSettings();
            _jsonSetting.Formatting = Newtonsoft.Json.Formatting.Indented;
            _jsonSetting.NullValueHandling = NullValueHandling.Ignore;

            // NullValueHandling.Ignore skips null JSON values, so those amounts keep their default
            // of 0.
            ClsPmt.RootPmt rot = JsonConvert.DeserializeObject<ClsPmt.RootPmt>(postString, _jsonSetting);


            // One table carries both layouts: TblId 3 rows fill iamt to csamt, TblId 4 rows fill
            // the payable and paid columns, and every other column stays DBNull.
            DataTable dtTable3 = new DataTable("Table3");
            dtTable3.Columns.AddRange(new DataColumn[]{
            new DataColumn("codeno",typeof(string))
            ,new DataColumn("period",typeof(int))
            ,new DataColumn("type",typeof(string))
            ,new DataColumn("TblId",typeof(int))
            ,new DataColumn("id",typeof(int))
            ,new DataColumn("iamt",typeof(decimal))
            ,new DataColumn("camt",typeof(decimal))
            ,new DataColumn("samt",typeof(decimal))
            ,new DataColumn("csamt",typeof(decimal))
            //Table4 columns
            ,new DataColumn("OutWardPayble",typeof(decimal))
            ,new DataColumn("pditc_igst",typeof(decimal))
            ,new DataColumn("pditc_cgst",typeof(decimal))
            ,new DataColumn("pditc_sgst",typeof(decimal))
            ,new DataColumn("pditc_cess",typeof(decimal))
            ,new DataColumn("BalancePayable",typeof(decimal))
            ,new DataColumn("PayableRCM",typeof(decimal))
            ,new DataColumn("PayableCash",typeof(decimal))
            ,new DataColumn("PdCashTax",typeof(decimal))
            ,new DataColumn("PdCashInt",typeof(decimal))
            ,new DataColumn("PdCashFees",typeof(decimal))
            });


            DataRow dr = dtTable3.NewRow();
            dr["codeno"] = sCodeNo;
            dr["period"] = period;
            dr["type"] = nC["Type"];
            dr["TblId"] = 3;
            dr["id"] = 1;
            dr["iamt"] = rot.table3.nonrev.igst;
            dr["camt"] = rot.table3.nonrev.cgst;
            dr["samt"] = rot.table3.nonrev.sgst;
            dr["csamt"] = rot.table3.nonrev.cess;
            dtTable3.Rows.Add(dr);

            dr = dtTable3.NewRow();
            dr["codeno"] = sCodeNo;
            dr["period"] = period;
            dr["type"] = nC["Type"];
            dr["TblId"] = 3;
            dr["id"] = 2;
            dr["iamt"] = rot.table3.rev.igst;
            dr["camt"] = rot.table3.rev.cgst;
            dr["samt"] = rot.table3.rev.sgst;
            dr["csamt"] = rot.table3.rev.cess;
            dtTable3.Rows.Add(dr);

            dr = dtTable3.NewRow();
            dr["codeno"] = sCodeNo;
            dr["period"] = period;
            dr["type"] = nC["Type"];
            dr["TblId"] = 3;
            dr["id"] = 3;
            dr["iamt"] = rot.table3.itc.igst;
            dr["camt"] = rot.table3.itc.cgst;
            dr["samt"] = rot.table3.itc.sgst;
            dr["csamt"] = rot.table3.itc.cess;
            dtTable3.Rows.Add(dr);

            dr = dtTable3.NewRow();
            dr["codeno"] = sCodeNo;
            dr["period"] = period;
            dr["type"] = nC["Type"];
            dr["TblId"] = 3;
            // Row 4 is the net of each head, nonrev plus rev minus itc: for example igst 100 + 20
            // - 30 = 90.
            dr["id"] = 4;
            dr["iamt"] = rot.table3.nonrev.igst + rot.table3.rev.igst - rot.table3.itc.igst;
            dr["camt"] = rot.table3.nonrev.cgst + rot.table3.rev.cgst - rot.table3.itc.cgst;
            dr["samt"] = rot.table3.nonrev.sgst + rot.table3.rev.sgst - rot.table3.itc.sgst;
            dr["csamt"] = rot.table3.nonrev.cess + rot.table3.rev.cess - rot.table3.itc.cess;
            dtTable3.Rows.Add(dr);

            double dCashtax = 0, dCashInt = 0, dCashFees = 0;
            double dCashtaxC = 0, dCashIntC = 0, dCashFeesC = 0;
            double dCashtaxS = 0, dCashIntS = 0, dCashFeesS = 0;
            double dCashtaxF = 0, dCashIntF = 0, dCashFeesF = 0;
            // Sums tx, intr and fee per head over every cash entry, so two entries with igst tx 10
            // and 5 give dCashtax 15; pen, oth and tot are not summed.
            for (int i = 0; i < rot.table4.tax_paid.pd_by_cash.Count; i++)
            {
                dCashtax += rot.table4.tax_paid.pd_by_cash[i].igst.tx;
                dCashInt += rot.table4.tax_paid.pd_by_cash[i].igst.intr;
                dCashFees += rot.table4.tax_paid.pd_by_cash[i].igst.fee;

                dCashtaxC += rot.table4.tax_paid.pd_by_cash[i].cgst.tx;
                dCashIntC += rot.table4.tax_paid.pd_by_cash[i].cgst.intr;
                dCashFeesC += rot.table4.tax_paid.pd_by_cash[i].cgst.fee;

                dCashtaxS += rot.table4.tax_paid.pd_by_cash[i].sgst.tx;
                dCashIntS += rot.table4.tax_paid.pd_by_cash[i].sgst.intr;
                dCashFeesS += rot.table4.tax_paid.pd_by_cash[i].sgst.fee;

                dCashtaxF += rot.table4.tax_paid.pd_by_cash[i].cess.tx;
                dCashIntF += rot.table4.tax_paid.pd_by_cash[i].cess.intr;
                dCashFeesF += rot.table4.tax_paid.pd_by_cash[i].cess.fee;
            }
            dr = dtTable3.NewRow();
            dr["codeno"] = sCodeNo;
            dr["period"] = period;
            dr["type"] = nC["Type"];
            dr["TblId"] = 4;
            // TblId 4 rows run igst, cgst, sgst and cess as ids 1 to 4; each row sets only its own
            // credit columns, and the ones it leaves out stay DBNull yet still pass through
            // ConvertToNum.
            dr["id"] = 1;
            dr["OutWardPayble"] = rot.table4.tax_pay.nonrev.igst.tx;
            dr["pditc_igst"] = rot.table4.tax_paid.pditc.igst_igst_amt;
            dr["pditc_cgst"] = rot.table4.tax_paid.pditc.cgst_igst_amt;
            dr["pditc_sgst"] = rot.table4.tax_paid.pditc.sgst_igst_amt;
            // BalancePayable is the outward liability less every credit on the row, and
            // PayableCash adds the reverse-charge liability: outward 100, credits 30 and 20, and
            // reverse charge 10 give 50 and then 60.
            dr["BalancePayable"] = ConvertToNum(dr["OutWardPayble"]) - (ConvertToNum(dr["pditc_igst"]) + ConvertToNum(dr["pditc_cgst"]) + ConvertToNum(dr["pditc_sgst"]) + ConvertToNum(dr["pditc_cess"]));
            dr["PayableRCM"] = rot.table4.tax_pay.rev.igst.tx;
            dr["PayableCash"] = ConvertToNum(dr["BalancePayable"]) + ConvertToNum(dr["PayableRCM"]);
            dr["PdCashTax"] = dCashtax;
            dr["PdCashInt"] = dCashInt;
            dr["PdCashFees"] = dCashFees;
            dtTable3.Rows.Add(dr);

            dr = dtTable3.NewRow();
            dr["codeno"] = sCodeNo;
            dr["period"] = period;
            dr["type"] = nC["Type"];
            dr["TblId"] = 4;
            dr["id"] = 2;
            dr["OutWardPayble"] = rot.table4.tax_pay.nonrev.cgst.tx;
            dr["pditc_igst"] = rot.table4.tax_paid.pditc.igst_cgst_amt;
            dr["pditc_cgst"] = rot.table4.tax_paid.pditc.cgst_cgst_amt;
            dr["BalancePayable"] = ConvertToNum(dr["OutWardPayble"]) - (ConvertToNum(dr["pditc_igst"]) + ConvertToNum(dr["pditc_cgst"]) + ConvertToNum(dr["pditc_sgst"]) + ConvertToNum(dr["pditc_cess"]));
            dr["PayableRCM"] = rot.table4.tax_pay.rev.cgst.tx;
            dr["PayableCash"] = ConvertToNum(dr["BalancePayable"]) + ConvertToNum(dr["PayableRCM"]);
            dr["PdCashTax"] = dCashtaxC;
            dr["PdCashInt"] = dCashIntC;
            dr["PdCashFees"] = dCashFeesC;
            dtTable3.Rows.Add(dr);

            dr = dtTable3.NewRow();
            dr["codeno"] = sCodeNo;
            dr["period"] = period;
            dr["type"] = nC["Type"];
            dr["TblId"] = 4;
            dr["id"] = 3;
            dr["OutWardPayble"] = rot.table4.tax_pay.nonrev.sgst.tx;
            dr["pditc_igst"] = rot.table4.tax_paid.pditc.igst_sgst_amt;
            dr["pditc_sgst"] = rot.table4.tax_paid.pditc.sgst_sgst_amt;
            dr["BalancePayable"] = ConvertToNum(dr["OutWardPayble"]) - (ConvertToNum(dr["pditc_igst"]) + ConvertToNum(dr["pditc_cgst"]) + ConvertToNum(dr["pditc_sgst"]) + ConvertToNum(dr["pditc_cess"]));
            dr["PayableRCM"] = rot.table4.tax_pay.rev.sgst.tx;
            dr["PayableCash"] = ConvertToNum(dr["BalancePayable"]) + ConvertToNum(dr["PayableRCM"]);
            dr["PdCashTax"] = dCashtaxS;
            dr["PdCashInt"] = dCashIntS;
            dr["PdCashFees"] = dCashFeesS;
            dtTable3.Rows.Add(dr);

            dr = dtTable3.NewRow();
            dr["codeno"] = sCodeNo;
            dr["period"] = period;
            dr["type"] = nC["Type"];
            dr["TblId"] = 4;
            dr["id"] = 4;
            dr["OutWardPayble"] = rot.table4.tax_pay.nonrev.cess.tx;
            dr["pditc_cess"] = rot.table4.tax_paid.pditc.cess_cess_amt;
            dr["BalancePayable"] = ConvertToNum(dr["OutWardPayble"]) - (ConvertToNum(dr["pditc_igst"]) + ConvertToNum(dr["pditc_cgst"]) + ConvertToNum(dr["pditc_sgst"]) + ConvertToNum(dr["pditc_cess"]));
            dr["PayableRCM"] = rot.table4.tax_pay.rev.cess.tx;
            dr["PayableCash"] = ConvertToNum(dr["BalancePayable"]) + ConvertToNum(dr["PayableRCM"]);
            dr["PdCashTax"] = dCashtaxF;
            dr["PdCashInt"] = dCashIntF;
            dr["PdCashFees"] = dCashFeesF;
            dtTable3.Rows.Add(dr);

            // Existing rows for this code, period and Type are deleted first so a repeat upload
            // replaces them instead of adding to them; the delete names the table with its
            // database, while the insert goes through dcn.
            using (SqlConnection con = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFT_GST, Year)))
            {
                SqlCommand cmd = new SqlCommand("delete FROM TeltaLix.dbo.tbl_ngst_pmt08Json where codeno=@codeno and Period=@period and Type=@type", con) { CommandType = CommandType.Text };
                cmd.Parameters.AddWithValue("@codeno", sCodeNo ?? "");
                cmd.Parameters.AddWithValue("@period", period);
                cmd.Parameters.AddWithValue("@type", nC["Type"] ?? "");
                con.Open();
                cmd.ExecuteNonQuery();
            }
            BulkInsertInDB("tbl_ngst_pmt08Json", dtTable3, dcn);
        }

        //this function is for showing data in grid
        public void ComparePMT08()
        {
            // QType 7 returns the summary rows; the first table is renamed so Json.NET writes it
            // under the key PMT08.
            DataSet ds = dcn.FillDataset("usp_ngst_cmp08", "@QType~@CodeNo~@Period~@stype", new object[] { 7, sCodeNo, period, nC["Type"] });
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                ds.Tables[0].TableName = "PMT08";
                JsonSerializerSettings _jsonSetting = new JsonSerializerSettings();
                _jsonSetting.Formatting = Newtonsoft.Json.Formatting.None;
                _jsonSetting.NullValueHandling = NullValueHandling.Include;
                this.json = JsonConvert.SerializeObject(ds, _jsonSetting);
            }
            // With no rows this writes the json field's current value, an empty string unless it
            // was set earlier.
            contxt.Response.Write(json);
            contxt.Response.End();
        }

        //this function is for updating data
        public void AcceptPMT08()
        {
            // Updates the one row chosen by code, Period, Type and Id from the request; Period,
            // Type and Id must be present, since each is trimmed directly.
            string sSqlText = "update tbl_ngst_pmt08_SelfAssessmentLiability_ITCclaimed set iamt=@iamt,camt=@camt,samt=@samt,csamt=@csamt" +
                              " where codeno=@codeno and period=@period and type=@type and id=@id";
            using (SqlConnection con = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFT_GST, Year)))
            {
                SqlCommand cmd = new SqlCommand(sSqlText, con) { CommandType = CommandType.Text };
                // A missing amount is written as NULL; a present one is sent as text and converted
                // by SQL Server.
                cmd.Parameters.AddWithValue("@iamt", (object)nC["iamt"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@camt", (object)nC["camt"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@samt", (object)nC["samt"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@csamt", (object)nC["csamt"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@codeno", sCodeNo ?? "");
                cmd.Parameters.AddWithValue("@period", nC["Period"].Trim());
                cmd.Parameters.AddWithValue("@type", nC["Type"].Trim());
                cmd.Parameters.AddWithValue("@id", nC["Id"].Trim());
                con.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Shapes for Json.NET deserialization of an uploaded file; field names match the JSON
        /// keys, and RootPmt is the entry point ReadPMT8 uses.
        /// </summary>
        public class ClsPmt
        {
            public class Nonrev
            {
                public double igst;
                public double cgst;
                public double sgst;
                public double cess;
            }
            public class Rev
            {
                public double igst;
                public double cgst;
                public double sgst;
                public double cess;
            }
            public class Itc
            {
                public double igst;
                public double cgst;
                public double sgst;
                public double cess;
            }

            public class Table3
            {
                public Nonrev nonrev;
                public Rev rev;
                public Itc itc;
            }

            /// <summary>
            /// Igst, Cgst, Sgst and Cess share the same six fields; ReadPMT8 reads tx, intr and fee
            /// from them.
            /// </summary>
            public class Igst
            {
                public double tx;
                public double intr;
                public double pen;
                public double fee;
                public double oth;
                public double tot;
            }
            public class Cgst
            {
                public double tx;
                public double intr;
                public double pen;
                public double fee;
                public double oth;
                public double tot;
            }
            public class Sgst
            {
                public double tx;
                public double intr;
                public double pen;
                public double fee;
                public double oth;
                public double tot;
            }
            public class Cess
            {
                public double tx;
                public double intr;
                public double pen;
                public double fee;
                public double oth;
                public double tot;
            }

            /// <summary>
            /// Liability entries under tax_pay; ReadPMT8 reads only each head's tx from them.
            /// </summary>
            public class Nonrev2
            {
                public string trandate;
                public double liab_id;
                public double trancd;
                public Igst igst;
                public Cgst cgst;
                public Sgst sgst;
                public Cess cess;
            }
            public class Rev2
            {
                public string trandate;
                public int liab_id;
                public int trancd;
                public Igst igst;
                public Cgst cgst;
                public Sgst sgst;
                public Cess cess;
            }
            public class TaxPay
            {
                public Nonrev2 nonrev;
                public Rev2 rev;
            }
            /// <summary>
            /// One cash payment entry; tax_paid.pd_by_cash holds a list of these, and ReadPMT8 sums
            /// over all of them.
            /// </summary>
            public class PdByCash
            {
                public int liab_id;
                public int trancd;
                public string trandate;
                public int debit_id;
                public Sgst sgst;
                public Cgst cgst;
                public Cess cess;
                public Igst igst;
            }
            /// <summary>
            /// ReadPMT8 puts igst_igst, cgst_igst and sgst_igst on the igst row, igst_cgst and
            /// cgst_cgst on the cgst row, igst_sgst and sgst_sgst on the sgst row, and cess_cess on
            /// the cess row.
            /// </summary>
            public class Pditc
            {
                public int liab_id;
                public int trancd;
                public double igst_igst_amt;
                public double igst_cgst_amt;
                public double igst_sgst_amt;
                public double sgst_sgst_amt;
                public double sgst_igst_amt;
                public double cgst_cgst_amt;
                public double cgst_igst_amt;
                public double cess_cess_amt;
            }
            public class TaxPaid
            {
                public List<PdByCash> pd_by_cash;
                public Pditc pditc;
            }
            public class Table4
            {
                public TaxPay tax_pay;
                public TaxPaid tax_paid;
            }

            /// <summary>
            /// gstin, rtnprd and isnil match the keys GenerateJsonPMT8 writes.
            /// </summary>
            public class RootPmt
            {
                public string gstin;
                public string rtnprd;
                public string isnil;
                public string arn;
                public string filingdt;
                public Table3 table3;
                public Table4 table4;
            }
        }
    }
}
