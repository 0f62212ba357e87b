/*
 * Builds the GSTR-4 JSON return as one compact string, writing each section through a Newtonsoft
 * JsonWriter from tables in the inherited data set and, where present, an amendment data set.
 * GetJsonGSTR4 drives the run: it maps the requested period to a month and year and writes gstin
 * and fp. If the marked-delete tables have rows, it writes only the deletion sections; otherwise
 * it writes every regular section in turn, using a deletion variant whenever TblB2BDel or
 * TblcdnDel has rows. All section writers share the writer, the formno switch, the error table
 * filled through InsertErrorEntry, the TotalRec2Upload counter and the yesNoData flags, which are
 * flattened into YesNoString at the end. The constructors must run first so that gstin and
 * SupStateCode are set before any writer compares a place of supply against them.
 */
#region Using Directives

using EvraNia;
using EvraNia.CommFunctions;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

#endregion Using Directives
namespace GSTRJson
{
    /// <summary>
    /// Section writers called here but not defined in this class, such as CreateB2b, CreateCDN and
    /// CreateTxi, come from GSTR2 or its bases. This class adds the GSTR-4 entry point and its own
    /// amendment and advance writers.
    /// </summary>
    public class GSTR4 : GSTR2
    {
        private DataTable tbltoBeDel;
        private DataTable CDNtoBeDel;
        private bool InvMarked;
        /// <summary>
        /// Year exactly as passed to GetJsonGSTR4, kept while the local Year is remapped. It is the
        /// fallback year for txosa entries and the year suffix of omon in CreateTxPdA.
        /// </summary>
        private int iyear;
        private int iperiod;
        private string ErrInvidsb2b = "";
        private string TempString = "";
        /// <summary>
        /// Copy of the GSTIN read in the constructor; CreateCdnurA_ uses its first two characters
        /// as the place of supply when a note has none.
        /// </summary>
        private string _GSTIN;
        /// <summary>
        /// Tilde-separated Y/N section flags, all "N" until GetJsonGSTR4 rebuilds the string from
        /// yesNoData after writing the JSON.
        /// </summary>
        public string YesNoString = "N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N";
        private GSTR1 gstr1dt;
        /// <summary>
        /// Used when there is no amendment data set; DataA becomes an empty set, so the amendment
        /// writers read only from data.
        /// </summary>
        public GSTR4(DataSet DsGst) : base(DsGst)
        {
            
            // Table 0 of data must have at least one row with a GSTIN column; an empty table makes
            // the row indexer throw.
            this.gstin = _GSTIN = data.Tables[0].Rows[0]["GSTIN"].ToString();
            // The state code is the first two characters only when the GSTIN is longer than two; a
            // value of exactly two characters leaves it empty.
            if (_GSTIN.Length > 2)
            {
                this.SupStateCode = gstin.Substring(0, 2);
            }
            else
            {
                this.SupStateCode = "";
            }
            // An empty DataA makes every DataA.Tables.Contains check in the amendment writers
            // fail, so those writers use data's tables instead.
            DataA = new DataSet();
        }

        /// <summary>
        /// Same setup as the first constructor, but amendment tables come from DsAmand and take
        /// precedence over tables of the same name in data.
        /// </summary>
        public GSTR4(DataSet DsGst, DataSet DsAmand) : base(DsGst)
        {
            
            this.gstin = _GSTIN = data.Tables[0].Rows[0]["GSTIN"].ToString();

            if (_GSTIN.Length > 2)
            {
                this.SupStateCode = gstin.Substring(0, 2);
            }
            else
            {
                this.SupStateCode = "";
            }

            DataA = DsAmand;
        }
        #region "GSTR4"


        /// <summary>
        /// This function creates JSON for GSTR-4
        /// </summary>
        /// <param name="Year">Tax year</param>
        /// <param name="Period">Tax Period 1 to 12 and 13 to 16 for quarters</param>
        /// <returns>Returns JSON String</returns>
        public string GetJsonGSTR4(int Year, int Period, int iDBId, string sCodeNo)
        {
            // A new flag object on every call, so flags set by an earlier run of this instance
            // don't leak into this one's YesNoString.
            yesNoData = new yesNo();
            // formno 4 selects the GSTR-4 property names in the shared writers, for example "ata"
            // instead of "txi" and "ad_amt" instead of "adamt".
            formno = 4;
            this.iyear = Year;
            this.GlobalCheckZero = false;
            // Created before any section writer runs, because the writers log their validation
            // problems through InsertErrorEntry as they go.
            CreateErrorTable();

            dataConnSQL dql = new dataConnSQL(iDBId, Year);
            // Parameter names joined by "~" pair in order with the value array. Table 0 feeds the
            // txos section and table 1 feeds txosa, so the result must contain both tables.
            DataSet ds6 = dql.FillDataset("usp_gst_GSTR4_Outward", "@QType~@codeno~@Period", new object[] { 2, sCodeNo, Period });
            DataTable dt6 = ds6.Tables[0];
            DataTable dtAmand = ds6.Tables[1];
            // Codes above 20 are shifted down by 8, so 21 to 24 become 13 to 16 and go through the
            // same quarter mapping below; for example, 22 becomes 14, then month 09.
            if (Period > 20)
            {
                Period = Period - 8;
            }

            {
                string fp = Period.ToString().PadLeft(2, '0') +  Year.ToString();
                // Quarter codes turn into the last month of that quarter: 13→06, 14→09, 15→12, and
                // 16→03 of the following year. Monthly values 1 to 12 pass through unchanged. For
                // example, Period 16 with Year Y gives fp "03" followed by Y+1.
                switch (Period)
                {

                    case 13:
                        Period = 06;
                        break;
                    case 14:
                        Period = 09;
                        break;
                    case 15:
                        Period = 12;
                        break;
                    case 16:
                        Period = 03;
                        Year += 1;
                        break;
                }
                // The mapped year and month are stored in the inherited fields before any section
                // writer is called.
                this.iG2Year = Year;
                this.iG2Period = Period;
                // fp is rebuilt after the mapping as the zero-padded two-digit month followed by
                // the year; Period 6 with Year Y gives "06" followed by Y.
                fp = Period.ToString().PadLeft(2, '0') +  Year.ToString();  
            
                var json = new StringBuilder();
                using (JsonWriter writer = new JsonTextWriter(new StringWriter(json)))
                {
                    // No indentation, so the returned string is a single line of JSON.
                    writer.Formatting = Newtonsoft.Json.Formatting.None;
                    writer.WriteStartObject();
          
                    int count = 0;
                    writer.WritePropertyName("gstin");
                    writer.WriteValue(data.Tables[0].Rows[0]["GSTIN"].ToString());

                    string dataConverter = "";

                    string dodo = data.Tables[0].Rows[0]["aggr_turnoverpy"].ToString();
                    if (dodo.IndexOf(".") > 0)
                    {
                        dataConverter = dodo.Substring(0, dodo.ToString().IndexOf("."));
                    }
                    else
                    {
                        dataConverter = dodo.ToString();
                    }
                    int.TryParse(dataConverter, out count);

                    dataConverter = "";
                    dodo = data.Tables[0].Rows[0]["aggr_turnoveraprtojune"].ToString();
                    if (dodo.IndexOf(".") > 0)
                    {
                        dataConverter = dodo.Substring(0, dodo.ToString().IndexOf("."));
                    }
                    else
                    {
                        dataConverter = dodo.ToString();
                    }
                    int.TryParse(dataConverter, out count);

                    writer.WritePropertyName("fp");
                    writer.WriteValue(fp);

                    // When invoices or notes are marked for deletion, the return carries only
                    // those deletion sections, and none of the regular sections or txos/txosa are
                    // written.
                    if (data.Tables["TblMarkDInv"].Rows.Count > 0 || data.Tables["TblMarkDCDN"].Rows.Count > 0)
                    { 
                        if (data.Tables["TblMarkDInv"].Rows.Count > 0)
                        {
                            this.CreateB2bDelCP(writer);
                        }
                        if (data.Tables["TblMarkDCDN"].Rows.Count > 0)
                        {
                            this.CreatecdnrDelCP(writer);
                        }
                    }
                    else
                    {
                        // Each of the following sections is written either as its deletion variant
                        // or as its normal form, depending on whether TblB2BDel or TblcdnDel has
                        // rows.
                        if (data.Tables["TblB2BDel"].Rows.Count > 0 || data.Tables["TblcdnDel"].Rows.Count > 0)
                        {
                            this.CreateB2bDel(writer);
                        }
                        else
                        {
                            this.CreateB2b(writer);
                        }


                        // Amendment sections such as b2ba are written after their base section in
                        // both branches, regardless of the deletion tables.
                        this.CreateB2ba(writer);

                        if (data.Tables["TblB2BDel"].Rows.Count > 0 || data.Tables["TblcdnDel"].Rows.Count > 0)
                        {
                            this.CreateB2burDel(writer);
                        }
                        else
                        {
                            this.CreateB2bur(writer);
                        }

                        this.CreateB2bura(writer);

                        if (data.Tables["TblB2BDel"].Rows.Count > 0 || data.Tables["TblcdnDel"].Rows.Count > 0)
                        {
                            this.CreateImp_GS_Del(writer, "S");
                        }
                        else
                        {
                            this.CreateImp_s(writer);
                        }  
                        
                        this.CreateImp_sA(writer);
             
                        if (data.Tables["TblB2BDel"].Rows.Count > 0 || data.Tables["TblcdnDel"].Rows.Count > 0)
                        {
                            this.CreatecdnrDel(writer);
                        }
                        else
                        {
                            this.CreateCDN(writer);
                        }
                        
                        this.CreateCDNA(writer);

                        // The test is written in negated form here, but it makes the same choice
                        // as the other sections: normal cdnur when both deletion tables are empty,
                        // otherwise the deletion variant.
                        if (data.Tables["TblB2BDel"].Rows.Count == 0 && data.Tables["TblcdnDel"].Rows.Count == 0)
                        {
                            this.CreateCdnur(writer);
                        }
                        else
                        {
                            this.CreatecdnurDel(writer);
                        }

                        this.CreateCdnurA(writer);

                        // Advances received (txi/ata) and their amendments come next, followed by
                        // tax paid and its amendments (CreateTxPd, then CreateTxPdA).
                        this.CreateTxi(writer);

                        this.CreateTxiAA(writer);
                        //*** GSTR4 AD and ADJ

                        this.CreateTxPd(writer);
                        this.CreateTxPdA(writer);

                        // Counts the txos items written so far; it decides both when to open the
                        // txos wrapper and whether it needs closing.
                        int i = 0;
                        
                        foreach (DataRow dr in dt6.Rows)
                        {
                            // Rows with an empty gstrate are skipped entirely.
                            if (!string.IsNullOrEmpty(dr["gstrate"].ToString()))
                            {
                                Decimal rt;
                                rt = default(decimal);
                                double dataconv = 0;

                                // A turnover that fails to parse stays 0, so the row is then
                                // dropped by the positive-turnover check below.
                                double.TryParse(dr["OriginalTurnover"].ToString(), out dataconv);
                                string dataConvert = "";
                                // The turnover is cut at the decimal point in its string form,
                                // with no rounding; for example, 1234.56 becomes "1234" and is
                                // written as 1234.
                                if (dataconv.ToString().IndexOf(".") > 0)
                                {
                                    dataConvert = dataconv.ToString().Substring(0, dataconv.ToString().IndexOf("."));
                                }
                                else
                                {
                                    dataConvert = dataconv.ToString();
                                }

                                int trnovr = 0;
                                int.TryParse(dataConvert, out trnovr);

                                Decimal.TryParse(dr["gstrate"].ToString(), out rt);
                                // Only rows with positive turnover are written. The txos object
                                // and its itms array open on the first such row, so a table with
                                // no positive turnover writes no txos property at all.
                                if (dataconv > 0)
                                {
                                    if (i <= 0)
                                    {
                                        yesNoData.txos = "Y";
                                        writer.WritePropertyName("txos");
                                        writer.WriteStartObject();
                                        writer.WritePropertyName("itms");
                                        writer.WriteStartArray();
                                    }
                                    i++;

                                    writer.WriteStartObject();
                                    SetPropValue(writer, "rt", rt, "N");
                                    writer.WritePropertyName("trnovr");
                                    writer.WriteValue(trnovr);

                                    SetPropValue(writer, "camt", dr["CGSTAmount"], "N");
                                    SetPropValue(writer, "samt", dr["SGSTAmount"], "N");

                                    writer.WriteEndObject();
                                }
                            }
                        }

                        // The array and object are closed only if the first written row opened
                        // them.
                        if (i > 0)
                        {
                            writer.WriteEndArray();
                            writer.WriteEndObject();
                        }

                        // i is reset here, but the txosa part below doesn't read it.
                        i = 0;
                        DataView dv;
                        DataTable dt;
                        dv = dtAmand.DefaultView;
                        // One txosa entry is written for each distinct Qtr and AmdYear pair in the
                        // amendment table.
                        dt = dv.ToTable(true, new string[] { "Qtr", "AmdYear" });

                        if (dt.Rows.Count > 0)
                        {
                            writer.WritePropertyName("txosa");
                            writer.WriteStartArray();
                            yesNoData.txosa = "Y";
                            foreach (DataRow dr in dt.Rows)
                            {
                                // Narrows the same DefaultView to the current pair. The values are
                                // joined in without quotes, so the filter relies on both columns
                                // being numeric.
                                dv.RowFilter = "Qtr=" + dr["Qtr"].ToString() + " and AmdYear=" + dr["AmdYear"].ToString();

                                writer.WriteStartObject();
                                writer.WritePropertyName("itms");
                                writer.WriteStartArray();

                                int Qtr = 0;
                                int.TryParse(dr["Qtr"].ToString(), out Qtr);
                                // The Year parameter is reused here because fp is already written.
                                // An AmdYear that fails to parse or is 0 falls back to the
                                // original year argument.
                                int.TryParse(dr["AmdYear"].ToString(), out Year);
                                if (Year == 0)
                                {
                                    Year = iyear;
                                }

                                // Qtr codes 21 to 24 map to month 06, 09, 12, and 03 of the
                                // following year, as for Period; other values are used as they
                                // are. For example, Qtr 24 with AmdYear Y gives "03" followed by
                                // Y+1.
                                switch (Qtr)
                                {

                                    case 21:
                                        Qtr = 06;
                                        break;
                                    case 22:
                                        Qtr = 09;
                                        break;
                                    case 23:
                                        Qtr = 12;
                                        break;
                                    case 24:
                                        Qtr = 03;
                                        Year += 1;
                                        break;
                                }

                                fp = Qtr.ToString().PadLeft(2, '0') + Year.ToString();
                                
                                foreach (DataRowView v in dv)
                                {
                                    if (!string.IsNullOrEmpty(v["gstrate"].ToString()))
                                    {
                                        Decimal rt;
                                        rt = default(decimal);
                                        double dataconv = 0;

                                        // Revised turnover is truncated the same way as in txos,
                                        // but unlike txos, rows with zero turnover are still
                                        // written here.
                                        double.TryParse(v["RevisedTurnover"].ToString(), out dataconv);
                                        string dataConvert = "";
                                        if (dataconv.ToString().IndexOf(".") > 0)
                                        {
                                            dataConvert = dataconv.ToString().Substring(0, dataconv.ToString().IndexOf("."));
                                        }
                                        else
                                        {
                                            dataConvert = dataconv.ToString();
                                        }

                                        int trnovr = 0;
                                        int.TryParse(dataConvert, out trnovr);

                                        Decimal.TryParse(v["gstrate"].ToString(), out rt);
                                        writer.WriteStartObject();
                                        SetPropValue(writer, "rt", rt, "N");
                                        writer.WritePropertyName("trnovr");
                                        writer.WriteValue(trnovr);

                                        SetPropValue(writer, "camt", ConvertToNum(v["CGSTRevAmount"]), "N");
                                        SetPropValue(writer, "samt", ConvertToNum(v["SGSTRevAmount"]), "N");
                                        writer.WriteEndObject();
                                    }
                                }

                                writer.WriteEndArray();
                                // omon follows the itms array inside the same entry and holds the
                                // month and year of the amended period.
                                SetPropValue(writer, "omon", fp);
                                writer.WriteEndObject();
                            }

                            writer.WriteEndArray();
                        }
                    }

                    // Flags are joined in a fixed order, and the string always ends with three
                    // constant "N" entries. It is rebuilt in both branches, so flags for sections
                    // that were not written keep their yesNo defaults.
                    YesNoString = yesNoData.blank + "~";

                    YesNoString = YesNoString + yesNoData.b2b_NRC + "~";
                    YesNoString = YesNoString + yesNoData.b2b_RC + "~";
                    YesNoString = YesNoString + yesNoData.b2bur + "~";
                    YesNoString = YesNoString + yesNoData.imp_s + "~";
                    YesNoString = YesNoString + yesNoData.b2ba_NRC + "~";
                    YesNoString = YesNoString + yesNoData.b2ba_RC + "~";
                    YesNoString = YesNoString + yesNoData.b2bura + "~";
                    YesNoString = YesNoString + yesNoData.imp_sa + "~";
                    YesNoString = YesNoString + yesNoData.cdnr_cdnur + "~";
                    YesNoString = YesNoString + yesNoData.cdnra_cdnura + "~";

                    YesNoString = YesNoString + yesNoData.txos + "~";
                    YesNoString = YesNoString + yesNoData.txosa + "~";
                    YesNoString = YesNoString + yesNoData.AT_TXPD + "~";
                    YesNoString = YesNoString + yesNoData.ATA_TXPDA + "~N~N~N";

                }
                return json.ToString();
            }
        }

        /// <summary>
        /// Writes amended advances received, grouped by place of supply and supply type, then
        /// appends a deletion entry for each row of TblATDel. The array is named "ata" for form 4
        /// and "txi" otherwise. If data has no TblATDel table, nothing is written even when TblATA
        /// has rows.
        /// </summary>
        protected void CreateTxiAA(JsonWriter writer)
        {
            DataTable dt1 = data.Tables["TblATA"];

            if (!data.Tables.Contains("TblATDel"))
            {
                return;
            }

            DataTable dt1_cpz = data.Tables["TblATDel"];

            // A missing TblATA leaves dt1 null, and an empty one skips the section; either way no
            // property name is written.
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                var dv = dt1.DefaultView;
                // One JSON entry is written for each distinct pair of pos and InterIntra.
                var pos = dv.ToTable(true, "pos", "InterIntra");
                if (formno == 4)
                {
                    writer.WritePropertyName("ata");
                }
                else
                {
                    writer.WritePropertyName("txi");
                }

                yesNoData.ATA_TXPDA = "Y";
                writer.WriteStartArray();
                foreach (DataRow dr in pos.Rows)
                {
                    writer.WriteStartObject();
                    SetPropValue(writer, "pos", dr["pos"]);
                    // This runs only when the grouped table has an omon column. A month code of 21
                    // to 24 becomes 06, 09, 12 or 03, and 24 also adds one to the year; any
                    // shorter value makes Substring throw.
                    if (dr.Table.Columns.Contains("omon"))
                    {
                        string OriginalInvoicePeriod = dr["omon"].ToString();
                        string month = OriginalInvoicePeriod.Substring(0, 2);
                        string year = OriginalInvoicePeriod.Substring(2);
                        switch (month)
                        {
                            case "21":
                                month = "06";
                                break;
                            case "22":
                                month = "09";
                                break;
                            case "23":
                                month = "12";
                                break;
                            case "24":
                                month = "03";
                                int y = Convert.ToInt16(year) + 1;
                                year = y.ToString();
                                break;
                        }
                        OriginalInvoicePeriod = month + year;
                        SetPropValue(writer, "pos", OriginalInvoicePeriod);
                    }
                      
                    // An invalid place of supply is logged but the entry is still written; the
                    // value "99" is exempt from the pattern check.
                    if (dr["pos"].ToString() != "99" && !Regex.IsMatch(dr["pos"].ToString().Trim(), POS_REGEX_PATTERN))
                    {
                        InsertErrorEntry("POS in Schedule Advances Received Not valid ", "ATA", "pos", dr["pos"].ToString().Trim(), "S", "", "N");
                    }

                    SetPropValue(writer, "sply_ty", dr["InterIntra"].ToString().ToUpper());

                    // Narrows the view to the rows of this group so that their rates become its
                    // itms.
                    dv.RowFilter = string.Format("pos = '{0}' and InterIntra='{1}'", dr["pos"].ToString(), dr["InterIntra"].ToString());

                    writer.WritePropertyName("itms");
                    writer.WriteStartArray();
                    for (int i = 0; i <= dv.Count - 1; i++)
                    {
                        // Each written item adds one to the shared upload counter.
                        TotalRec2Upload = TotalRec2Upload + 1;
                        var drrv = dv[i];
                        writer.WriteStartObject();
                        SetPropValue(writer, "rt", drrv["Rate"], "N");
                        // A non-positive taxable value is logged but the item is still written.
                        if (ConvertToNum(drrv["txval"]) <= 0)
                        {
                            InsertErrorEntry("Taxable Amount can not be less then or equal to Zero", "AT", "txval", drrv["txval"].ToString().Trim(), "N", "", "N");
                        }
                        
                        if (formno == 4)
                        {
                            SetPropValue(writer, "ad_amt", drrv["txval"], "N");
                        }
                        else
                        {
                            SetPropValue(writer, "adamt", drrv["txval"], "N");
                        }
                        SetPropValue(writer, "csamt", ConvertToNum(drrv["csamt"]), "N", true);
                        // The comparison is case-sensitive: only the exact lowercase "intra"
                        // writes camt and samt; any other value, including "INTRA", writes iamt.
                        if (dr["InterIntra"].ToString() == "intra")
                        {
                            SetPropValue(writer, "camt", drrv["camt"], "N");
                            SetPropValue(writer, "samt", drrv["samt"], "N");
                        }
                        else
                        {
                            SetPropValue(writer, "iamt", drrv["iamt"], "N");
                        }

                        // Item numbers restart at 1 in each group.
                        SetPropValue(writer, "num", ((i + 1)), "I");
                        writer.WriteEndObject();
                    }

                    // Closes the itms array of the group.
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }

                // Deletion entries go into the same array after the regular groups. Each one
                // carries only pos, a supply type derived by comparing pos with SupStateCode, and
                // flag "D".
                foreach (DataRow dr in dt1_cpz.Rows)
                {
                    writer.WriteStartObject();
                    SetPropValue(writer, "pos", dr["pos"]);
                    if (dr["pos"].ToString().Trim() == SupStateCode.Trim())
                    {
                        SetPropValue(writer, "sply_ty", "INTRA");
                    }
                    else
                    {
                        SetPropValue(writer, "sply_ty", "INTER");
                    }
                    SetPropValue(writer, "flag", "D");
                    
                    writer.WriteEndObject();
                }

                writer.WriteEnd();
            }
        }
        #endregion GSTR 4



        #region "GSTR1a"
        /// <summary>
        /// Writes the cdnura section from TblcdnurA, one entry per amended note, with that note's
        /// items taken through the Relcdnura relation. It sets the cdnra_cdnura flag only when
        /// there is at least one note.
        /// </summary>
        protected void CreateCdnurA(JsonWriter writer)
        {
            DataTable dt = new DataTable();
            DataTable dtItemA = new DataTable();

            if (data.Tables.Contains("TblcdnurA"))
            {
                dt = data.Tables["TblcdnurA"];
                dtItemA = data.Tables["TblcdnuraItem"];
            }

            // A TblcdnurA in the amendment set replaces the one from data.
            if (DataA.Tables.Contains("TblcdnurA"))
            {
                dt = DataA.Tables["TblcdnurA"];
                dtItemA = data.Tables["TblcdnuraItem"];
            }
            // When neither set has the table, dt is the empty new table, so no cdnura property is
            // written.
            if (dt.Rows.Count > 0)
            {
                yesNoData.cdnra_cdnura = "Y";    
                writer.WritePropertyName("cdnura");
                

                writer.WriteStartArray();

                foreach (DataRow v in dt.Rows)
                {
                    writer.WriteStartObject();
                    SetPropValue(writer, "ntty", v["ntty"]);
                    SetPropValue(writer, "nt_num", v["nt_num"]);
                    SetPropValue(writer, "nt_dt", ValDate(v["nt_dt"]));

                    // The reason field is written only for forms other than 4.
                    if (formno != 4)
                    {
                        SetPropValue(writer, "rsn", v["rsn"]);
                    }

                    SetPropValue(writer, "inum", v["inum"]);
                    SetPropValue(writer, "idt", v["idt"],"D");

                    SetPropValue(writer, "val", v["val"].ToString(), "N");

                    // The supply type is INTRA when the note's pos equals its own state_cd, not
                    // the supplier's code from the constructor.
                    if (v["pos"].ToString() == v["state_cd"].ToString())
                    {
                        SetPropValue(writer, "sply_ty", "INTRA");
                    }
                    else
                    {
                        SetPropValue(writer, "sply_ty", "INTER");
                    }

                    // A missing original invoice type is logged, but typ is still written, as an
                    // empty string.
                    if(string.IsNullOrEmpty(v["invNature"].ToString()))
                    {
                        InsertErrorEntry("Original Invoice Type Required ", "cdnura", "typ", v["invNature"].ToString(), "S", "", "N", "", "", "", "", "");
                    }

                    SetPropValue(writer, "typ", v["invNature"].ToString().ToUpper());

                    SetPropValue(writer, "ont_num", v["org_nt_num"]);
                    SetPropValue(writer, "ont_dt", v["org_nt_dt"], "D");
                    SetPropValue(writer, "p_gst", "N");

                    writer.WritePropertyName("itms");
                    writer.WriteStartArray();
                    // The dataset holding dt must define a relation named Relcdnura; otherwise
                    // GetChildRows throws.
                    foreach (DataRow dr1 in v.GetChildRows("Relcdnura"))
                    {
                        writer.WriteStartObject();

                        writer.WritePropertyName("itm_det");
                        writer.WriteStartObject();
                        double rt = Convert.ToDouble(dr1["irt"]) + Convert.ToDouble(dr1["crt"]) + Convert.ToDouble(dr1["srt"]);
                        SetPropValue(writer, "rt", rt, "N");
                        SetPropValue(writer, "txval", dr1["val"], "N");
                        SetPropValue(writer, "iamt", dr1["iamt"], "N");
                        SetPropValue(writer, "camt", dr1["camt"], "N");
                        SetPropValue(writer, "samt", dr1["samt"], "N");
                        SetPropValue(writer, "csamt", dr1["csamt"], "N");
                        writer.WriteEndObject();

                        // Every item gets num "1", regardless of how many items a note has.
                        SetPropValue(writer, "num", "1", "N");
                        writer.WriteEndObject();
                    }

                    writer.WriteEnd();
                    writer.WriteEndObject();
                }

                writer.WriteEnd();
            }
        }

        /// <summary>
        /// Validates each unregistered amended note and writes its header fields under cdnura,
        /// without any itms. Each failed check is logged through InsertErrorEntry, and the note is
        /// still written. Unlike CreateCdnurA, it counts notes into TotalRec2Upload and doesn't set
        /// a yesNoData flag.
        /// </summary>
        protected void CreateCdnurA_(JsonWriter writer)
        {
            DataTable dt = new DataTable();

            if (data.Tables.Contains("TblcdnurA"))
            {
                dt = data.Tables["TblcdnurA"];
            }
            
            if (DataA.Tables.Contains("TblcdnurA"))
            {
                dt = DataA.Tables["TblcdnurA"];
            }

            if (dt.Rows.Count <= 0)
                return;
            if (dt.Rows.Count == 0)
                return;

            DataView dv;
            dv = dt.DefaultView;
            writer.WritePropertyName("cdnura");
            writer.WriteStartArray();

            for (int i = 0; i <= dv.Count - 1; i++)
            {
                DataRowView drv = dv[i];
                TotalRec2Upload = TotalRec2Upload + 1;
                writer.WriteStartObject();
                
                string POS = drv["pos"].ToString();
                // A blank place of supply falls back to the first two characters of the GSTIN
                // taken in the constructor.
                if (POS.Trim() == "")
                {
                    POS = _GSTIN.Substring(0, 2);
                }

                // Overwrites the shared SupStateCode with each note's state_cd, so any writer
                // called afterwards compares against the last note's value.
                SupStateCode = drv["state_cd"].ToString();

                if (POS.Trim().Length != 2)
                {
                    InsertErrorEntry("State/POS in invoice Not valid/Filled , Note No: " + drv["nt_num"].ToString() + ", Date: " + ValDate(drv["nt_dt"]), "b2b", "pos", POS, "S", "", "N", drv["noteid"].ToString(), drv["nt_num"].ToString(), ValDate(drv["nt_dt"]), drv["cgstin"].ToString(),drv["cname"].ToString());
                }

                // Invoice and note numbers are each checked against INUM_REGEX_PATTERN and
                // separately against a 16-character limit.
                if (!Regex.IsMatch(drv["inum"].ToString().Trim(), INUM_REGEX_PATTERN))
                {
                    InsertErrorEntry("Invoice Number in Debit/Credit Note Not valid , Note No: " + drv["nt_num"]?.ToString() + ", Date: " + ValDate(drv["nt_dt"]), "CDNUR", "inum", drv["inum"].ToString(), "S", "", "N", drv["noteid"].ToString(), drv["nt_num"].ToString(), ValDate(drv["nt_dt"]), drv["cgstin"].ToString(), drv["cname"].ToString());
                }

                if (drv["inum"].ToString().Trim().Length > 16)
                {
                    InsertErrorEntry("Invoice Number in Debit/Credit Note should be less than 16 digit , Note No: " + drv["nt_num"]?.ToString() + ", Date: " + ValDate(drv["nt_dt"]), "CDNUR", "inum", drv["inum"].ToString(), "S", "", "N", drv["noteid"].ToString(), drv["nt_num"].ToString(), ValDate(drv["nt_dt"]), drv["cgstin"].ToString(), drv["cname"].ToString());
                }
                
                if (string.IsNullOrEmpty(drv["idt"].ToString()))
                {
                    InsertErrorEntry("Invoice Date in Debit/Credit Note Not valid , Note No: " + drv["nt_num"]?.ToString() + ", Date: " + ValDate(drv["nt_dt"]), "CDNUR", "idt", drv["idt"].ToString(), "D", "", "N", drv["noteid"].ToString(), drv["nt_num"].ToString(), ValDate(drv["nt_dt"]), drv["cgstin"].ToString(), drv["cname"].ToString());
                }

                if (!Regex.IsMatch(drv["nt_num"].ToString().Trim(), INUM_REGEX_PATTERN))
                {
                    InsertErrorEntry("Note Number in Debit/Credit Note Not valid , Note No: " + drv["nt_num"]?.ToString() + ", Date: " + ValDate(drv["nt_dt"]), "CDNUR", "nt_num", drv["nt_num"].ToString(), "S", "", "N", drv["noteid"].ToString(), drv["nt_num"].ToString(), ValDate(drv["nt_dt"]), drv["cgstin"].ToString(), drv["cname"].ToString());
                }

                if (drv["nt_num"].ToString().Trim().Length > 16)
                {
                    InsertErrorEntry("Note Number in Debit/Credit Note should be less than 16 digit , Note No: " + drv["nt_num"]?.ToString() + ", Date: " + ValDate(drv["nt_dt"]), "CDNUR", "nt_num", drv["nt_num"].ToString(), "S", "", "N", drv["noteid"].ToString(), drv["nt_num"].ToString(), ValDate(drv["nt_dt"]), drv["cgstin"].ToString(), drv["cname"].ToString());
                }
                                
                if (string.IsNullOrEmpty(drv["nt_dt"].ToString()))
                {
                    InsertErrorEntry("Notice Date in Debit/Credit Note Not valid , Note No: " + drv["nt_num"]?.ToString() + ", Date: " + ValDate(drv["nt_dt"]), "CDNUR", "nt_dt", drv["nt_dt"].ToString(), "D", "", "N", drv["noteid"].ToString(), drv["nt_num"].ToString(), ValDate(drv["nt_dt"]), drv["cgstin"].ToString(), drv["cname"].ToString());
                }

                if (drv["ntty"].ToString() == "")
                {
                    InsertErrorEntry("Note Type in Debit/Credit Note can not be blank , Note No: " + drv["nt_num"]?.ToString() + ", Date: " + ValDate(drv["nt_dt"]), "CDNUR", "ntty", drv["ntty"].ToString(), "S", "", "N", drv["noteid"].ToString(), drv["nt_num"].ToString(), ValDate(drv["nt_dt"]), drv["cgstin"].ToString(), drv["cname"].ToString());
                }
                // A note value that is zero or negative is logged as an error.
                if (ConvertToNum(drv["val"]) <= 0.00)
                {
                    InsertErrorEntry("Notice value can not be less then or equal to Zero in Debit/Credit , Note No: " + drv["nt_num"]?.ToString() + ", Date: " + ValDate(drv["nt_dt"]), "CDNUR", "val", drv["val"].ToString(), "D", "", "N", drv["noteid"].ToString(), drv["nt_num"].ToString(), ValDate(drv["nt_dt"]), drv["cgstin"].ToString(), drv["cname"].ToString());
                }
                if (drv["rsn"].ToString() == "")
                {
                    InsertErrorEntry("Reason for Debit / Credit Note can not be blank , Note No: " + drv["nt_num"]?.ToString() + ", Date: " + ValDate(drv["nt_dt"]), "CDNUR", "rsn", drv["rsn"].ToString(), "S", "", "N", drv["noteid"].ToString(), drv["nt_num"].ToString(), ValDate(drv["nt_dt"]), drv["cgstin"].ToString(), drv["cname"].ToString());
                }

                // rtin, filled from the constructor's GSTIN, is written only for forms other than
                // 4.
                if (formno != 4)
                {
                    SetPropValue(writer, "rtin", _GSTIN);
                }
                SetPropValue(writer, "ntty", drv["ntty"].ToString());
                SetPropValue(writer, "nt_num", drv["nt_num"]);
                SetPropValue(writer, "nt_dt", ValDate(drv["nt_dt"]));
                SetPropValue(writer, "rsn", drv["rsn"].ToString());
                SetPropValue(writer, "inum", drv["inum"].ToString());

                SetPropValue(writer, "idt", drv["idt"],"D");

                SetPropValue(writer, "val", drv["val"].ToString(), "N");

                if (drv["pos"].ToString() == drv["state_cd"].ToString())
                {
                    SetPropValue(writer, "sply_ty", "INTRA");
                }
                else
                {
                    SetPropValue(writer, "sply_ty", "INTER");
                }
                // Child rows through Relcdnur are used only to read the first item's goodservice
                // value.
                DataRow[] dr1 = drv.Row.GetChildRows("Relcdnur");
                string type = "B2BUR";
                // IMPS is chosen only when invNature is exactly "imp", the note has items, and the
                // first item's goodservice is "S"; every other case is B2BUR.
                if (drv["invNature"].ToString() == "imp" && dr1.Length > 0 && dr1[0]["goodservice"].ToString() == "S")
                {
                    type = "IMPS";
                }
                // The same type value is written as "typ" for form 4 and as "inv_typ" for other
                // forms.
                if (formno == 4)
                {
                    SetPropValue(writer, "typ", type);
                }
                else
                {
                    SetPropValue(writer, "inv_typ", type);
                }
                writer.WriteEndObject();
            }

            writer.WriteEnd();
        }
        #endregion"GSTR1a"
        /// <summary>
        /// Writes amended tax-paid advances under txpda, one entry per row of Tbltxpda, with that
        /// row's items taken through the Reltxpda relation. It sets the same ATA_TXPDA flag that
        /// CreateTxiAA sets.
        /// </summary>
        protected void CreateTxPdA(JsonWriter writer)
        {
            DataTable dt = new DataTable();
            DataTable dtItem = new DataTable();

            if (data.Tables.Contains("Tbltxpda"))
            {
                dt = data.Tables["Tbltxpda"];
                dtItem = data.Tables["TbltxpdaItem"];
            }

            // Tbltxpda from the amendment set takes precedence over the one in data.
            if (DataA.Tables.Contains("Tbltxpda"))
            {
                dt = DataA.Tables["Tbltxpda"];
                dtItem = data.Tables["TbltxpdaItem"];
            }

            if (dt.Rows.Count > 0)
            {
                yesNoData.ATA_TXPDA = "Y";
                writer.WritePropertyName("txpda");
              
                writer.WriteStartArray();

                foreach (DataRow v in dt.Rows)
                {
                    writer.WriteStartObject();
                    SetPropValue(writer, "pos", v["pos"]);
                    SetPropValue(writer, "sply_ty", v["interintra"].ToString().ToUpper());
                    var Period = v["orgInvoicePeriod"].ToString();
                    // omon is orgInvoicePeriod minus 7, followed by the original year with no zero
                    // padding; for example, 13 gives "6" followed by iyear. An empty or
                    // non-numeric value makes Convert.ToInt32 throw.
                    Period = (Convert.ToInt32(Period) - 7).ToString();
                    SetPropValue(writer, "omon", Period + iyear.ToString());

                    writer.WritePropertyName("itms");
                    writer.WriteStartArray();

                    // The dataset holding dt must define a relation named Reltxpda.
                    DataRow[] dr1 = v.GetChildRows("Reltxpda");
                    var i = 0;
                    foreach (DataRow dr in dr1)
                    {
                        writer.WriteStartObject();

                        // The rate is the sum of irt, crt and srt, as in cdnura; a DBNull in any
                        // of them throws.
                        double rt = Convert.ToDouble(dr["irt"]) + Convert.ToDouble(dr["crt"]) + Convert.ToDouble(dr["srt"]);
                        SetPropValue(writer, "rt", rt, "N");
                        
                        SetPropValue(writer, "ad_amt", dr["txval"], "N");
                        SetPropValue(writer, "iamt", dr["iamt"], "N");
                        SetPropValue(writer, "camt", dr["camt"], "N");
                        SetPropValue(writer, "samt", dr["samt"], "N");
                        // The cess amount comes from the cessamt column.
                        SetPropValue(writer, "csamt", dr["cessamt"], "N");
                        // Every item is numbered 1.
                        SetPropValue(writer, "num", Convert.ToInt16(1), "I");
                        writer.WriteEndObject();
                        i++;
                    }

                    writer.WriteEnd();
                    writer.WriteEndObject();
                }

                writer.WriteEnd();
            }
        }

        /// <summary>
        /// Writes txpda by grouping the item rows by place of supply, then appends a deletion entry
        /// for each row of TblATPDDel. It adds each header row to TotalRec2Upload and does not set
        /// any yesNoData flag.
        /// </summary>
        protected void CreateTxPdA_(JsonWriter writer)
        {
            DataTable dt = new DataTable();
            DataTable dtItem = new DataTable();

            if (data.Tables.Contains("Tbltxpda"))
            {
                dt = data.Tables["Tbltxpda"];
                dtItem = data.Tables["TbltxpdaItem"];
            }

            if (DataA.Tables.Contains("Tbltxpda"))
            {
                dt = DataA.Tables["Tbltxpda"];
                dtItem = data.Tables["TbltxpdaItem"];
            }

            
            // Without any header rows the method returns before touching the writer.
            if (dt.Rows.Count <= 0)
                return;

            // The deletion rows always come from data, never from DataA.
            DataTable dt1_cpz = data.Tables["TblATPDDel"];
            if (dt.Rows.Count <= 0)
                return;

            var dvitms = dtItem.DefaultView;
            var i = 0;
            DataTable dt1 = dt;

            if (dt1 != null && dt1.Rows.Count > 0)
            {
                writer.WritePropertyName("txpda");
                writer.WriteStartArray();

                foreach (DataRow dr in dt1.Rows)
                {
                    TotalRec2Upload = TotalRec2Upload + 1;
                    writer.WriteStartObject();
                    SetPropValue(writer, "pos", dr["pos"]);

                    // An invalid place of supply is logged but the entry is still written; "99" is
                    // exempt from the check.
                    if (dr["pos"].ToString() != "99" && !Regex.IsMatch(dr["pos"].ToString().Trim(), POS_REGEX_PATTERN))
                    {
                        InsertErrorEntry("POS in Schedule Advances Adjested Not valid ", "ATPD", "pos", dr["pos"].ToString().Trim(), "S", "", "N");
                    }

                    // The filter matches on pos only, so two header rows with the same pos but
                    // different supply types list the same items.
                    dvitms.RowFilter = string.Format("pos = '{0}' ", dr["pos"].ToString()); ;
                    SetPropValue(writer, "sply_ty", dr["InterIntra"].ToString().ToUpper());


                    writer.WritePropertyName("itms");
                    writer.WriteStartArray();
                    // Item numbers restart at 1 for each header row, and a non-positive taxable
                    // value is logged but still written.
                    for (i = 0; i <= dvitms.Count - 1; i++)
                    {
                        var drrv = dvitms[i];
                        writer.WriteStartObject();
                        if (ConvertToNum(drrv["txval"]) <= 0)
                        {
                            InsertErrorEntry("Taxable Amount can not be less then or equal to Zero", "ATPD", "txval", drrv["txval"].ToString().Trim(), "N", "", "N");
                        }
                        if (formno == 4)
                        {
                            SetPropValue(writer, "ad_amt", drrv["txval"], "N");
                        }
                        else
                        {
                            SetPropValue(writer, "adamt", drrv["txval"], "N");
                        }
                        // Only the exact lowercase "intra" writes camt and samt; every other value
                        // writes iamt.
                        if (dr["InterIntra"].ToString() == "intra")
                        {
                            SetPropValue(writer, "camt", drrv["camt"], "N");
                            SetPropValue(writer, "samt", drrv["samt"], "N");
                        }
                        else
                        {
                            SetPropValue(writer, "iamt", drrv["iamt"], "N");
                        }
                        SetPropValue(writer, "num", (i + 1), "I");
                        writer.WriteEndObject();
                    }

                    writer.WriteEnd();
                    writer.WriteEndObject();
                }


                // Deletion entries follow the regular entries in the same array. Each one carries
                // pos, a supply type from comparing pos with SupStateCode, and flag "D".
                foreach (DataRow dr in dt1_cpz.Rows)
                {
                    writer.WriteStartObject();
                    SetPropValue(writer, "pos", dr["pos"]);
                    if (dr["pos"].ToString().Trim() == SupStateCode.Trim())
                    {
                        SetPropValue(writer, "sply_ty", "INTRA");
                    }
                    else
                    {
                        SetPropValue(writer, "sply_ty", "INTER");
                    }
                    SetPropValue(writer, "flag", "D");

                    writer.WriteEndObject();
                }

                writer.WriteEnd();
            }
        }
    }
}
