/*
 * Builds a JSON summary text for one code and period from the result tables of a stored procedure.
 * JsonConstruct appends text to one string: every add call leaves a trailing comma, and each end
 * call trims it and closes the brace or bracket. GSTR3Summery_New.getJson fills a DataSet, keeps
 * it in a field so getVal can read from it, then reads tables by fixed index and writes each
 * section in a fixed nesting order. The other classes hold decimal tax amounts and string type
 * fields, and their nested lists start out initialised.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GSTRJson
{
    public class ItcNet
    {
        public decimal iamt;
        public decimal camt;
        public decimal samt;
        public decimal csamt;
    }

    public class ItcInelg
    {
        public string ty;
        public decimal iamt;
        public decimal camt;
        public decimal samt;
        public decimal csamt;
    }

    /// <summary>
    /// Every collection field starts as an empty list and itc_net starts as a new ItcNet, so a new
    /// instance can be filled without null checks.
    /// </summary>
    public class ItcElg
    {
        public List<ItcAvl> itc_avl = new List<ItcAvl>();
        public List<ItcRev> itc_rev = new List<ItcRev>();
        public ItcNet itc_net = new ItcNet();
        public List<ItcInelg> itc_inelg = new List<ItcInelg>();
    }

    public class IsupDetail
    {
        public string ty;
        public decimal inter;
        public decimal intra;
    }
    public class InwardSup
    {
        public List<IsupDetail> isup_details = new List<IsupDetail>();
    }

    public class IntrDetails
    {
        public decimal iamt;
        public decimal camt;
        public decimal samt;
        public decimal csamt;
    }

    public class LtfeeDetails
    {
        public decimal camt;
        public decimal samt;
    }
  
    public class IntrLtfee
    {
        public IntrDetails intr_details = new IntrDetails();
    }

    //Generic Json File
    public class JsonConstruct
    {
        /// <summary>
        /// Holds all output written so far. Each member appends to the end of it or trims the end,
        /// so every addClass or addArray must be closed by its matching endClass or endArray before
        /// ToString is called.
        /// </summary>
        private string jCons;

        /// <summary>
        /// Opens the root object; ToString adds the matching closing brace.
        /// </summary>
        public JsonConstruct()
        {
            jCons = "{";
        }

        /// <summary>
        /// Writes `"name" : {` and leaves it open with no comma, so the first key follows straight
        /// after the brace.
        /// </summary>
        public void addClass(string sName)
        {
            jCons = jCons + "\"" + sName + "\" : {";
        }

        /// <summary>
        /// Opens an object with no name, as an element inside an array that is already open.
        /// </summary>
        public void addClass()
        {
            jCons += "{";
        }

        /// <summary>
        /// Writes one anonymous object for each row. tagString and columnString are parallel
        /// '~'-separated lists, and the value in column i is written under tag i. For example, tags
        /// "txrt~iamt" with columns "tx_r~iamt" write each row's tx_r value under the key txrt.
        /// tagArr must have at least as many entries as columnArr, or indexing it throws.
        /// </summary>
        public void addClassArray(object data, string tagString, string columnString)
        {
            System.Data.DataView dv = new System.Data.DataView();

            if (data.GetType() == typeof(System.Data.DataTable))
            {
                dv = ((System.Data.DataTable)data).DefaultView;
            }

            if (data.GetType() == typeof(System.Data.DataView))
            {
                dv = (System.Data.DataView)data;
            }

            string[] columnArr = columnString.Split('~');
            string[] tagArr = tagString.Split('~');

            // Each row ends with `} ,`, and the endArray that follows strips the last comma.
            foreach (System.Data.DataRowView dr in dv)
            {
                addClass();

                for (int i = 0; i < columnArr.Length; i++)
                {
                    // When a column is missing from the table, that key is skipped silently, so
                    // the object has no entry for it.
                    if (dv.Table.Columns.Contains(columnArr[i]))
                        addObjValue(tagArr[i], dr[columnArr[i]]);
                }

                endClass();
            }
        }
        /// <summary>
        /// Writes the first row's values straight into the object that is already open and adds no
        /// braces of its own, so the caller wraps the call with addClass and endClass. With an
        /// empty view, the result is `"x" : {} ,`, because endClass finds no comma to trim.
        /// </summary>
        public void addClassObj(object data, string tagString, string columnString)
        {
            System.Data.DataView dv = new System.Data.DataView();

            if (data.GetType() == typeof(System.Data.DataTable))
            {
                dv = ((System.Data.DataTable)data).DefaultView;
            }

            if (data.GetType() == typeof(System.Data.DataView))
            {
                dv = (System.Data.DataView)data;
            }

            string[] columnArr = columnString.Split('~');
            string[] tagArr = tagString.Split('~');

            if (dv.Count > 0)
            {
                System.Data.DataRowView dr = dv[0];
                for (int i = 0; i < columnArr.Length; i++)
                {
                    if (dv.Table.Columns.Contains(columnArr[i]))
                        addObjValue(tagArr[i], dr[columnArr[i]]);
                }
            }

        }

        /// <summary>
        /// Opens a named array. Its elements come from addClass() or addClassArray, and endArray
        /// closes it.
        /// </summary>
        public void addArray(string sName)
        {
            jCons = jCons + "\"" + sName + "\" : [";
        }

        /// <summary>
        /// Every value is quoted through ToString, so the decimal 0 becomes "0" and a DBNull cell
        /// becomes "". A null value throws. The trailing " ," stays in place for the next end call
        /// or key.
        /// </summary>
        public void addObjValue(string sKey, object sValue)
        {
            jCons = jCons + "\"" + sKey + "\": \"" + sValue.ToString() + "\" ,";
        }

        /// <summary>
        /// Only the comma is removed and the space before it stays. So `[{..} ,` becomes `[{..} ]
        /// ,`, and an empty array becomes `[] ,`.
        /// </summary>
        public void endArray()
        {
            if (jCons.EndsWith(","))
            {
                jCons = jCons.Remove(jCons.Length - 1);
            }

            jCons += "] ,";
        }

        public void endClass()
        {
            if (jCons.EndsWith(","))
            {
                jCons = jCons.Remove(jCons.Length - 1);
            }

            jCons += "} ,";
        }

        /// <summary>
        /// Changes jCons by appending the root brace, so a second call would add another brace. If
        /// the builder was never used past the constructor, the result is "{}".
        /// </summary>
        public override string ToString()
        {
            if (jCons.EndsWith(","))
            {
                jCons = jCons.Remove(jCons.Length - 1);
            }

            jCons += "}";
            return jCons;
        }

    }

    public class GSTR3Summery_New
    {
        string codeNo;
        string period;
        string year;
        DataSet dsData;
        /// <summary>
        /// Passed to the connection helper together with the year parsed as an integer.
        /// </summary>
        int dbid;

        public GSTR3Summery_New(string _codeNo, string _period, string _year, int _dbid)
        {
            codeNo = _codeNo;
            period = _period;
            year = _year;
            dsData = new DataSet();
            dbid = _dbid;
        }

        public string getVal(int tbl, int rows, string column)
        {
            return getVal(tbl, rows, column, "");
        }

        /// <summary>
        /// Returns the cell as text, or defVal when the table or row index is out of range. For
        /// example, getVal(2, 0, "nil_to", 0) gives "0" when fewer than three tables came back. A
        /// column name missing from an existing row throws instead.
        /// </summary>
        public string getVal(int tbl, int rows, string column, object defVal)
        {
            if (dsData.Tables.Count > tbl && dsData.Tables[tbl].Rows.Count > rows)
                defVal = dsData.Tables[tbl].Rows[rows][column].ToString();

            return defVal.ToString();
        }

        public string getJson()
        {
            // Convert.ToInt32 throws on a year that is not numeric, before any query runs.
            EvraNia.CommFunctions.dataConnSQL obj = new EvraNia.CommFunctions.dataConnSQL(dbid, Convert.ToInt32(year));

            // Parameter names are passed as one '~'-separated string paired with the value array.
            // This local variable shadows the field.
            DataSet dsData = obj.FillDataset("usp_gst_GSTR3Summary_New", "@CodeNo~@PeriodId", new object[] { codeNo, period});

            // Copies the result into the field, because getVal reads only this.dsData.
            this.dsData = dsData;

            JsonConstruct json = new JsonConstruct();

            // When the first table is missing or empty, none of the sections below are written and
            // only "{}" is returned.
            if (dsData != null && dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0)
            {
                // "tod" is an array that holds a single object built from tables 0, 1 and 2.
                json.addArray("tod");
                json.addClass();
                json.addObjValue("txble_to", getVal(0, 0, "txval", 0));

                if (this.dsData.Tables.Count > 1)
                {
                    DataView dv = this.dsData.Tables[1].DefaultView;

                    // The same view is filtered again for each type, and the first matching row
                    // supplies txval. A type with no row leaves its key out.
                    dv.RowFilter = "txtype='zrsp_to'";
                    if (dv.Count > 0)
                        json.addObjValue("zrsp_to", dv[0]["txval"]);

                    dv.RowFilter = "txtype='zrswp_to'";
                    if (dv.Count > 0)
                        json.addObjValue("zrswp_to", dv[0]["txval"]);

                    dv.RowFilter = "txtype='exp_to'";
                    if (dv.Count > 0)
                        json.addObjValue("exp_to", dv[0]["txval"]);
                }

                json.addObjValue("nil_to", getVal(2, 0, "nil_to", 0));
                json.addObjValue("exmptd_to", getVal(2, 0, "exmptd_to", 0));
                json.addObjValue("non_to", getVal(2, 0, "non_to", 0));

                // net_to is written as "0" in every case.
                json.addObjValue("net_to", 0);
                
                json.endClass();
                json.endArray();


                //out supplies
                json.addClass("osup");
                // "osup", opened on the line above, now contains the "inter" object, which is
                // closed after ecomm_sup.
                json.addClass("inter");
                json.addArray("tax_sup");

                if (this.dsData.Tables.Count > 3)
                {
                    // Here tags and columns are the same, so each key matches its column name.
                    json.addClassArray(this.dsData.Tables[3], "tx_r~iamt~txval~cess", "tx_r~iamt~txval~cess");
                }

                json.endArray();

                json.addClass("rev_sup");

                // rev_sup is a single object built from the first row of table 4, with tx_r fixed
                // to "-". It stays empty when there is no row.
                if (this.dsData.Tables.Count > 4 && dsData.Tables[4].Rows.Count > 0)
                {
                    DataRow dr = dsData.Tables[4].Rows[0];
                    json.addObjValue("tx_r", "-");
                    json.addObjValue("iamt", dr["iamt"]);
                    json.addObjValue("txval", dr["txval"]);
                    json.addObjValue("cess", dr["cess"]);
                }

                json.endClass();

                json.addArray("zr_sup_wp");
                if (this.dsData.Tables.Count > 5)
                {
                    json.addClassArray(this.dsData.Tables[5], "tx_r~iamt~txval~cess", "tx_r~iamt~txval~cess");
                }

                json.endArray();

                json.addArray("ecomm_sup");
                if (this.dsData.Tables.Count > 6)
                {
                    json.addClassArray(this.dsData.Tables[6], "etin~tx_r~iamt~txval~cess", "etin~tx_r~iamt~txval~cess");
                }

                json.endArray();

                json.endClass();

                // The intra block mirrors inter but has camt and samt instead of iamt, and has no
                // zr_sup_wp.
                json.addClass("intra");
                json.addArray("tax_sup");

                if (this.dsData.Tables.Count > 7)
                {
                    json.addClassArray(this.dsData.Tables[7], "tx_r~camt~txval~samt~cess", "tx_r~camt~txval~samt~cess");
                }

                json.endArray();

                json.addClass("rev_sup");

                if (this.dsData.Tables.Count > 8 && this.dsData.Tables[8].Rows.Count > 0)
                {
                    DataRow dr = this.dsData.Tables[8].Rows[0];
                    json.addObjValue("tx_r", "-");
                    json.addObjValue("camt", dr["camt"]);
                    json.addObjValue("samt", dr["samt"]);
                    json.addObjValue("txval", dr["txval"]);
                    json.addObjValue("cess", dr["cess"]);
                }

                json.endClass();

                json.addArray("ecomm_sup");
                if (this.dsData.Tables.Count > 9)
                {
                    json.addClassArray(this.dsData.Tables[9], "etin~tx_r~camt~txval~samt~cess", "etin~tx_r~camt~txval~samt~cess");
                }

                json.endArray();

                json.endClass();


                //out amend
                json.addClass("out_amend");
                json.addClass("inter");
                json.addArray("tax_sup");

                // The amendment arrays write diff_val and csamt columns, where the earlier ones
                // used txval and cess.
                if (this.dsData.Tables.Count > 10)
                {
                    json.addClassArray(this.dsData.Tables[10], "tx_r~iamt~diff_val~csamt", "tx_r~iamt~diff_val~csamt");
                }

                json.endArray();

                json.addArray("zr_sup_wp");
                if (this.dsData.Tables.Count > 11)
                {
                    json.addClassArray(this.dsData.Tables[11], "tx_r~iamt~diff_val~csamt", "tx_r~iamt~diff_val~csamt");
                }

                json.endArray();

                json.addArray("ecomm_sup");
                if (this.dsData.Tables.Count > 12)
                {
                    json.addClassArray(this.dsData.Tables[12], "etin~tx_r~iamt~diff_val~csamt", "etin~tx_r~iamt~diff_val~csamt");
                }

                json.endArray();

                json.endClass();



                json.addClass("intra");
                json.addArray("tax_sup");

                if (this.dsData.Tables.Count > 13)
                {
                    json.addClassArray(this.dsData.Tables[13], "tx_r~camt~diff_val~samt~csamt", "tx_r~camt~diff_val~samt~csamt");
                }

                json.endArray();

                json.addArray("ecomm_sup");

                if (this.dsData.Tables.Count > 14)
                {
                    json.addClassArray(this.dsData.Tables[14], "etin~tx_r~camt~diff_val~samt~csamt", "etin~tx_r~camt~diff_val~samt~csamt");
                }

                json.endArray();

                json.endClass();

                // Closes out_amend, so out_amend sits inside osup. The next call closes osup.
                json.endClass();

                json.endClass();


                //Inward Supplies
                json.addClass("i_sup");

                json.addClass("txpy_rc");
                json.addArray("inter_det");
                // Column tx_r is written under the key txrt. Tables 15 to 22 and 28 are indexed
                // without a count check.
                json.addClassArray(this.dsData.Tables[15], "txrt~iamt~txval~cess", "tx_r~iamt~txval~cess");
                json.endArray();
                json.addArray("intra_det");
                json.addClassArray(this.dsData.Tables[16], "txrt~camt~samt~txval~cess", "tx_r~camt~samt~txval~cess");
                json.endArray();
                json.endClass();

                json.addClass("txamend_rc");
                json.addArray("inter_det");
                json.addClassArray(this.dsData.Tables[17], "txrt~iamt~txval~cess", "tx_r~iamt~txval~cess");
                json.endArray();
                json.addArray("intra_det");
                json.addClassArray(this.dsData.Tables[18], "txrt~camt~samt~txval~cess", "tx_r~camt~samt~txval~cess");
                json.endArray();
                json.endClass();

                json.endClass();


                //Miscellaneous
                json.addClass("mis");
                // A single view of table 19 serves every misc tag. Each tag's object is written
                // even when the filter matches nothing, in which case it is empty.
                DataView dvMis = dsData.Tables[19].DefaultView;

                string sTag;

                sTag = "itc_clm";
                // The filter string is concatenated from the fixed tag value, so it selects rows
                // whose sName equals that literal.
                dvMis.RowFilter = "sName='" + sTag + "'";
                json.addClass(sTag);
                json.addClassObj(dvMis, "iamt~camt~samt~cess", "iamt~camt~samt~cess");
                json.endClass();

                sTag = "tax_liab";
                dvMis.RowFilter = "sName='" + sTag + "'";
                json.addClass(sTag);
                json.addClassObj(dvMis, "iamt~camt~samt~cess", "iamt~camt~samt~cess");
                json.endClass();

                sTag = "rclm_idn";
                dvMis.RowFilter = "sName='" + sTag + "'";
                json.addClass(sTag);
                json.addClassObj(dvMis, "iamt~camt~samt~cess", "iamt~camt~samt~cess");
                json.endClass();

                sTag = "rclm_cn";
                dvMis.RowFilter = "sName='" + sTag + "'";
                json.addClass(sTag);
                json.addClassObj(dvMis, "iamt~camt~samt~cess", "iamt~camt~samt~cess");
                json.endClass();
                
                sTag = "neg_tax_liab";
                dvMis.RowFilter = "sName='" + sTag + "'";
                json.addClass(sTag);
                json.addClassObj(dvMis, "iamt~camt~samt~cess", "iamt~camt~samt~cess");
                json.endClass();

                sTag = "adv_tx";
                dvMis.RowFilter = "sName='" + sTag + "'";
                json.addClass(sTag);
                json.addClassObj(dvMis, "iamt~camt~samt~cess", "iamt~camt~samt~cess");
                json.endClass();

                sTag = "itc_rvl";
                dvMis.RowFilter = "sName='" + sTag + "'";
                json.addClass(sTag);
                json.addClassObj(dvMis, "iamt~camt~samt~cess", "iamt~camt~samt~cess");
                json.endClass();

                json.endClass();

                json.addClass("itc_cr");

                json.addArray("itc_det");
                // Columns map to different tags: iamt becomes itx, cessamt becomes cstx, igstavbl
                // becomes i_itc, and so on, in list order.
                json.addClassArray(dsData.Tables[20], "ty~txval~itx~ctx~stx~cstx~i_itc~c_itc~s_itc~cs_itc", "ty~txval~iamt~camt~samt~cessamt~igstavbl~cgstavbl~sgstavbl~cessavbl");
                json.endArray();

                json.addArray("itc_det_amm");
                // The amendment array reads table 22, and the txval column is written under
                // diff_val.
                json.addClassArray(dsData.Tables[22], "ty~diff_val~itx~ctx~stx~cstx~i_itc~c_itc~s_itc~cs_itc", "ty~txval~iamt~camt~samt~cessamt~igstavbl~cgstavbl~sgstavbl~cessavbl");
                json.endArray();

                json.endClass();

                // Table 28 supplies both credit blocks. Unlike the misc tags, tcs_cr and tds_cr
                // appear only when a matching ent_type row exists.
                DataView dTcs = dsData.Tables[28].DefaultView;

                sTag = "tcs";
                dTcs.RowFilter = "ent_type='" + sTag + "'";

                if (dTcs.Count > 0)
                {
                    json.addClass("tcs_cr");
                    sTag = "tcs_det";
                    json.addClass(sTag);
                    // Column iamt goes to itx, camt to ctx and samt to stx, taken from the first
                    // matching row.
                    json.addClassObj(dTcs, "itx~ctx~stx", "iamt~camt~samt");
                    json.endClass();

                    json.endClass();
                }

                sTag = "tds";
                dTcs.RowFilter = "ent_type='" + sTag + "'";
                if (dTcs.Count > 0)
                {
                    json.addClass("tds_cr");
                    sTag = "tds_det";
                    json.addClass(sTag);
                    json.addClassObj(dTcs, "itx~ctx~stx", "iamt~camt~samt");
                    json.endClass();

                    json.endClass();
                }

            }

            // Closes the root object. Every section above was already closed by its own end call.
            return json.ToString();
        }


    }

    /// <summary>
    /// ItcAvl and ItcRev have the same fields as ItcInelg, and ItcElg holds them in its itc_avl and
    /// itc_rev lists.
    /// </summary>
    public class ItcAvl
    {
        public string ty;
        public decimal iamt;
        public decimal camt;
        public decimal samt;
        public decimal csamt;
    }

    public class ItcRev
    {
        public string ty;
        public decimal iamt;
        public decimal camt;
        public decimal samt;
        public decimal csamt;
    }
}
