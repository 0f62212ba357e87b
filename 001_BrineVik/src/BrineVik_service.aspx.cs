/*
 * Serves GSTR-3B data to page requests. Each public handler reads year and period from
 * requestParams and the taxpayer code from Session["GstCodeNo"] (in some handlers, from the
 * request when the session has none), runs a stored procedure through
 * ClsComnFunAll.FillDataset_Comm, and sends the reply through writeToEnd. The offset-liability
 * handler builds an object, serializes it, and prunes zero-valued sections and fields from the
 * JSON. It then saves that JSON to a temp file and keeps the file path in session. The validation
 * handler filters named point tables and merges the rows that fail into one error table. The
 * consolidated summary pivots rows keyed by point_nm into one wide row per period.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Specialized;
using GSTREFiling;
using GSTExtLib;
using System.Web.Security;
using System.IO;
using System.Xml;
using GSTRJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing;


public partial class BrineVik_servicepage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    // this function will send data used to generate GSTR3B OFFSET LIB
    private void GetGSTR3BOffsetLibJson()
    {
        // Unlike the other handlers, this one replies with plain "SUCCESS" or "FAILED" rather than
        // a JSON envelope, because the JSON itself is written to a file.
        string retmsg = string.Empty;
        try
        {
            // This handler reads the key "year", where the other handlers read "finyear".
            int finyear = Convert.ToInt32(requestParams["year"]);
            int period = Convert.ToInt32(requestParams["period"]);
            // A missing GstCodeNo makes ToString throw; the catch below then turns that into
            // "FAILED".
            string codeno = Session["GstCodeNo"].ToString();

            DataSet offsetlibds = Get3BOffsetLib_JsonTbl(finyear, period, codeno);
            // GetObjG3B_OffSetLib object is used to generate json
            GSTR3B_OffSetLib obj = new GSTR3B_OffSetLib();
            // The typed object returned here is checked directly in the first pass below, so the
            // zero tests for pditc and pdcash use its fields rather than the parsed JSON.
            GSTRJson.G3B_OffSetLib offsetlibobj = obj.GetObjG3B_OffSetLib(codeno, finyear, period, offsetlibds);

            // Including nulls keeps every property of the object in the output, so each one shows
            // up as a JProperty in the passes below.
            JsonSerializerSettings settings = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = NullValueHandling.Include };
            string jsonLibStr = JsonConvert.SerializeObject(offsetlibobj, settings);

            // Names to drop are collected first and removed only after the loop, since removing a
            // property from jsonObj while its Children() are being enumerated would break the
            // enumeration. The array grows by one slot per name through Array.Resize.
            string[] JArrTobeRemoved = new string[] { };

            // The string is parsed back into a JObject so that properties can be removed by name.
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(jsonLibStr);
            var children = ((JToken)jsonObj).Children();
            foreach (var child in children)
            {
                var property = (JProperty)child;
                // The whole pditc section is dropped only when all eight listed amounts are zero.
                // For example, if only i_pdc is 10, the section stays and its zero fields are
                // trimmed in the second pass.
                if (property.Name == "pditc")
                {
                    if (offsetlibobj.pditc.i_pdi == 0 && offsetlibobj.pditc.i_pdc == 0 && offsetlibobj.pditc.i_pds == 0 &&
                        offsetlibobj.pditc.c_pdi == 0 && offsetlibobj.pditc.c_pdc == 0 &&
                        offsetlibobj.pditc.s_pdi == 0 && offsetlibobj.pditc.s_pds == 0 && offsetlibobj.pditc.cs_pdcs == 0)
                    {
                        Array.Resize(ref JArrTobeRemoved, JArrTobeRemoved.Length + 1);
                        JArrTobeRemoved[JArrTobeRemoved.Length - 1] = property.Name;
                    }
                }
                else if (property.Name == "pdcash" && offsetlibobj.pdcash.Count == 0)
                {
                    Array.Resize(ref JArrTobeRemoved, JArrTobeRemoved.Length + 1);
                    JArrTobeRemoved[JArrTobeRemoved.Length - 1] = property.Name;
                }
            }

            foreach (var removeFromJson in JArrTobeRemoved)
            {
                jsonObj.Remove(removeFromJson);
            }

            // Second pass: the same list is reused, emptied, to trim zero-valued fields inside
            // pditc.
            JArrTobeRemoved = new string[] { };
            var children1 = ((JToken)jsonObj).Children();
            foreach (var child in children1)
            {
                var property = (JProperty)child;
                if (property.Name == "pditc")
                {
                    // Fields are removed from pditcData, which is then assigned back to the
                    // property, so the property's children are never changed while they are being
                    // enumerated.
                    var pditcData = property.Value.ToObject<JObject>();
                    var pditcObjectDetails = ((JToken)pditcData).Children();

                    foreach (var childpditc in pditcObjectDetails)
                    {
                        var pitcProperty = (JProperty)childpditc;
                        // liab_ldg_id and trans_typ are always kept. Every other field is removed
                        // when its text parses to zero. A value that fails TryParse leaves
                        // pditcValue at 0 and is removed as well. For example, i_pdi 0 is removed
                        // and c_pdc 125.50 is kept.
                        if (pitcProperty.Name != "liab_ldg_id" && pitcProperty.Name != "trans_typ")
                        {
                            decimal pditcValue = 0;
                            decimal.TryParse(pitcProperty.Value.ToString(), out pditcValue);
                            if (pditcValue == 0)
                            {
                                Array.Resize(ref JArrTobeRemoved, JArrTobeRemoved.Length + 1);
                                JArrTobeRemoved[JArrTobeRemoved.Length - 1] = pitcProperty.Name;
                            }
                        }
                    }

                    foreach (var removePitcFromJson in JArrTobeRemoved)
                    {
                        pditcData.Remove(removePitcFromJson);
                    }

                    property.Value = pditcData;
                }
            }

            // Third pass: each object in the pdcash array gets the same per-field trimming, and
            // the trimmed objects are collected into a new array.
            var pdcashchildren = ((JToken)jsonObj).Children();
            foreach (var child in pdcashchildren)
            {
                var property = (JProperty)child;
                if (property.Name == "pdcash")
                {
                    var newarry = new JArray();
                    var pdcashdata = property.Value.ToObject<JArray>();
                    for (int i = 0; i < pdcashdata.Count; i++)
                    {
                        var pdcashobj = (JObject)pdcashdata[i];
                        // The removal list is reset for every array element, so names found in one
                        // element are not removed from the next.
                        JArrTobeRemoved = new string[] { };
                        var pdcashobjDetails = ((JToken)pdcashobj).Children();

                        foreach (var childpdcash in pdcashobjDetails)
                        {
                            var pdcashProperty = (JProperty)childpdcash;
                            if (pdcashProperty.Name != "liab_ldg_id" && pdcashProperty.Name != "trans_typ")
                            {
                                decimal pdcashValue = 0;
                                decimal.TryParse(pdcashProperty.Value.ToString(), out pdcashValue);
                                if (pdcashValue == 0)
                                {
                                    Array.Resize(ref JArrTobeRemoved, JArrTobeRemoved.Length + 1);
                                    JArrTobeRemoved[JArrTobeRemoved.Length - 1] = pdcashProperty.Name;
                                }
                            }
                        }
                        foreach (var removepdcashFromJson in JArrTobeRemoved)
                        {
                            pdcashobj.Remove(removepdcashFromJson);
                        }
                        newarry.Add(pdcashobj);
                    }

                    // The property is replaced only when at least one element was collected. The
                    // first pass has already removed an empty pdcash.
                    if (newarry.Count > 0)
                        property.Value = newarry;
                }

            }

            // Re-serialized with default settings, which gives compact output.
            jsonLibStr = JsonConvert.SerializeObject(jsonObj);

            // GetTempFileName creates an empty, uniquely named file, and WriteAllText overwrites
            // it. Only the path is kept in session, under DocContentRETOFFSET, for a later step in
            // the same session.
            string filepath = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(filepath, jsonLibStr);
            Session["DocContentRETOFFSET"] = filepath;

            retmsg = "SUCCESS";
        }
        catch (Exception)
        {
            // Any exception here (bad parameters, a missing session code, a serialization error)
            // gives the same "FAILED" text, with no detail.
            retmsg = "FAILED";
        }

        writeToEnd(retmsg);
    }

    /// <summary>
    /// Runs usp_gst_Gstr_3B with the action get_3boffsetlib_jsontbl and renames the first returned
    /// table to "offsetlib". When no table comes back, the dataset is returned as it is.
    /// </summary>
    private DataSet Get3BOffsetLib_JsonTbl(int finYear, int period, string codeno)
    {
        DataSet ds = new DataSet();
        // CommonFunctions is a field shared by the handlers. Each method assigns a fresh
        // ClsComnFunAll to it before calling it.
        CommonFunctions = new ClsComnFunAll();
        object[,] wherecndarray = new object[,]{

                                    {"period", period}, {"codeno", codeno}, {"action", "get_3boffsetlib_jsontbl"}};

        ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finYear, wherecndarray);
        if (ds.Tables.Count >= 1)
            ds.Tables[0].TableName = "offsetlib";
        
        return ds;
    }
    // to get gstr3 table data of challan
    public void GetGstr_3_ChallanData()
    {
        // Returns the challan register rows for one period as JSON, wrapped in a status envelope.
        int finYear = 0, period = 0;
        string codeno = string.Empty, retmsg = string.Empty;
        DataSet ds = new DataSet();

        try
        {
            finYear =  Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            // The codeno sent in the request is used only when the session holds no GstCodeNo;
            // otherwise the session value wins. When both are missing, ToString on null throws,
            // and the failed envelope carries that exception message.
            if (requestParams["codeno"] != null && Session["GstCodeNo"] == null)
                codeno = requestParams["codeno"];
            else
                codeno = Session["GstCodeNo"].ToString();

            CommonFunctions = new ClsComnFunAll();
            object[,] wherecndarray = new object[,]{{"Period",period},
                            {"DrCode",codeno},
                            {"AssYear",finYear},
                            {"QryType",3}};

            // This procedure is called with 0 for the two positional arguments that the other
            // calls fill with DB.ID and the year. The year is passed instead as the AssYear
            // parameter, and QryType is fixed at 3.
            ds = CommonFunctions.FillDataset_Comm("uspGetChallanRegister", 0, 0, wherecndarray);

            JsonSerializerSettings settings = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = NullValueHandling.Include };

            // Json.NET writes a DataSet as an object keyed by table name, each holding an array of
            // row objects. That text is then spliced unquoted into "data".
            retmsg = JsonConvert.SerializeObject(ds, settings);
            retmsg = "{\"status\":\"success\",\"data\":" + retmsg + "}";

        }
        catch (Exception ex)
        {
            // The exception message is placed between quotes exactly as it is.
            retmsg = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(retmsg);
    }



    public void CheckAmtDiff_Sw_Gstn()
    {
        // Replies with data 1 when the GTot_Sw and GTot_Gstn totals of the first returned row
        // differ, and with 0 otherwise.
        string retmsg = string.Empty;
        
        DataSet ds = new DataSet();
        int finyear = 0;
        int period = 0;
        string codeno = string.Empty;
        int retcount = 0;

        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();

            CommonFunctions = new ClsComnFunAll();
            object[,] wherecndarray = new object[,]{                                    
                                    {"period", period}, 
                                    {"codeno", codeno}, 
                                    {"action", "diff_3b_sw_get"}};

            ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finyear, wherecndarray);

            // When the procedure returns no table, retcount stays 0 and the reply reports no
            // difference.
            if (ds.Tables.Count > 0)
            {
                // Both totals go through Convert.ToInt32, which rounds to whole numbers before
                // they are compared. For example, 100.4 and 100.3 both become 100, so the reply is
                // 0.
                int grandtotblnce_sw = Convert.ToInt32(ds.Tables[0].Rows[0]["GTot_Sw"]);
                int grandtotblnce_gstn = Convert.ToInt32(ds.Tables[0].Rows[0]["GTot_Gstn"]);
                if (grandtotblnce_sw != grandtotblnce_gstn)
                   retcount = 1;
            }
            retmsg = "{\"status\":\"success\",\"data\":" + retcount + "}";

        }
        catch (Exception ex)
        {
            retmsg = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(retmsg);

    }


    public void GetInwardSuppInvIARC()
    {
        // Returns the rows from the get_revschrg_det action as JSON, under the same codeno rule as
        // the challan handler.
        int finyear = 0;
        int period = 0;
        string codeno = string.Empty;
        string retmsg = string.Empty;
        DataSet ds = new DataSet();
        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            if (requestParams["codeno"] != null && Session["GstCodeNo"] == null)
                codeno = requestParams["codeno"];
            else
                codeno = Session["GstCodeNo"].ToString();

            CommonFunctions = new ClsComnFunAll();
            object[,] wherecndarray = new object[,]{
                                    {"period", period}, 
                                    {"codeno", codeno}, 
                                    {"action", "get_revschrg_det"}};

            ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finyear, wherecndarray);
            // The renamed table name becomes the key of the row array inside "data".
            if (ds.Tables.Count > 0)
              ds.Tables[0].TableName = "inv_inwars_iarc";

            JsonSerializerSettings settings = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = NullValueHandling.Include };

            retmsg = JsonConvert.SerializeObject(ds, settings);
            retmsg = "{\"status\":\"success\",\"data\":" + retmsg + "}";

        }
        catch (Exception ex)
        {
            retmsg = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(retmsg);

    } 


    public void Get3BTableYesNo()
    {
        // Returns the get_tbl_yesno rows together with a "yesnovalue" string made of one flag
        // character per row, in row order.
        int finyear = 0;
        int period = 0;
        string codeno = string.Empty;
        string retmsg = string.Empty;
        DataSet ds = new DataSet();
        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            if (requestParams["codeno"] != null && Session["GstCodeNo"] == null)
                codeno = requestParams["codeno"];
            else
                codeno = Session["GstCodeNo"].ToString();

            CommonFunctions = new ClsComnFunAll();
            object[,] wherecndarray = new object[,]{
                                    {"period", period}, 
                                    {"codeno", codeno}, 
                                    {"action", "get_tbl_yesno"}};

            ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finyear, wherecndarray);
            // With no table returned, yesnovalue is the empty string.
            string tblValue = "";
            if (ds.Tables.Count >= 1)
            {
                ds.Tables[0].TableName = "tblYesNo";
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    if (dr["tablevalue"] != DBNull.Value)
                    {
                        if (!string.IsNullOrEmpty(dr["tablevalue"].ToString()) && Convert.ToDouble(dr["tablevalue"].ToString()) > 0)
                            tblValue = tblValue + "1";
                        else
                            tblValue = tblValue + "0";
                    }
                    else
                    {
                        tblValue = tblValue + "0";
                    }
                }
            }

            JsonSerializerSettings settings = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = NullValueHandling.Include };

            retmsg = JsonConvert.SerializeObject(ds, settings);
            retmsg = "{\"status\":\"success\",\"yesnovalue\":\"" + tblValue + "\",\"data\":" + retmsg + "}";

        }
        catch (Exception ex)
        {
            retmsg = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(retmsg);
    }

        #region Added on 03-03-2023 For getting GSTR3B Validation Data
        public void GetGstr3BDataForValidation()
        {
            // Loads the full GSTR-3B dataset and replies either with the rows that fail the checks
            // or with a success status.
            string retmsg = string.Empty;
            DataSet ds = new DataSet();
            try
            {


                ds = GetGstr_3B_List_DataEx();

               
                JsonSerializerSettings settings = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = NullValueHandling.Include };

                // This serialization of the whole dataset is replaced in both branches below, so
                // the reply never carries the full data.
                retmsg = JsonConvert.SerializeObject(ds, settings);

                // to check errors and if any error then return those errors
                DataTable dterror = CheckValidationInGstr3BData(ds);
                // Any error row gives the status "validationerror" with the error table as data.
                // Otherwise "data" holds the fixed text "No Error".
                if (dterror.Rows.Count > 0)
                {
                    retmsg = JsonConvert.SerializeObject(dterror, settings);
                    retmsg = "{\"status\":\"validationerror\", \"data\":" + retmsg + "}";
                }
                else
                {
                    retmsg = "{\"status\":\"success\",\"data\":\"No Error\"}";
                }

            }
            catch (Exception ex)
            {
                retmsg = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }

            writeToEnd(retmsg);
        }

    

    private DataTable CheckValidationInGstr3BData(DataSet ds)
    {
        #region Validation in Point 3.1
        // finyear and period are read from requestParams again here, because they decide which
        // point 4 rule applies.
        int finyear = 0;
        int period = 0;
        finyear = Convert.ToInt32(requestParams["finyear"]);
        period = Convert.ToInt32(requestParams["period"]);

        // Filters run on a copy, so setting RowFilter never changes the caller's tables.
        DataSet dscopy = ds.Copy();
        // The predefined columns fix the names and types of the error table. Merge later matches
        // the filtered rows to them by column name.
        DataTable dterror = new DataTable();
        dterror.Columns.Add("mst_id", typeof(string));
        dterror.Columns.Add("id", typeof(int));
        dterror.Columns.Add("descrip", typeof(string));
        dterror.Columns.Add("t3_2id", typeof(int));
        dterror.Columns.Add("sno", typeof(int));
        dterror.Columns.Add("tot_txval", typeof(decimal));
        dterror.Columns.Add("pos", typeof(string));
        dterror.Columns.Add("igst", typeof(decimal));
        dterror.Columns.Add("cgst", typeof(decimal));
        dterror.Columns.Add("sgst", typeof(decimal));
        dterror.Columns.Add("cess", typeof(decimal));
        dterror.Columns.Add("inter_s_sup", typeof(decimal));
        dterror.Columns.Add("intra_s_sup", typeof(decimal));
        dterror.Columns.Add("StateCode", typeof(string));
        dterror.Columns.Add("point_name", typeof(string));
        dterror.Columns.Add("error_desc", typeof(string));

        // Only the five named point tables are checked; any other table in the dataset is skipped.
        foreach (DataTable dv1 in dscopy.Tables)
        {
            if (dv1.TableName == "point_3_1" || dv1.TableName == "point_3_2" || dv1.TableName == "point_4" || dv1.TableName == "point_5"
                || dv1.TableName == "point_5_1")
            {
                DataTable dvcopy = dv1.Copy();
                // Each check assigns a new RowFilter to the same view, so every check sees all
                // rows of the table. One row can therefore be reported more than once, each time
                // with a different message.
                DataView dv = dvcopy.DefaultView;

                string point_name = "";
                string errmsg = "";
                if (dv1.TableName == "point_3_1")
                {
                    point_name = "3.1";

                        // when negative amount is present
                        dv.RowFilter = "isnull(tot_txval,0)<0 or isnull(igst,0)<0 or isnull(cgst,0)<0 or isnull(sgst,0)<0 or isnull(cess,0)<0";
                        errmsg = "Amount cannot be Negative in point 3.1";
                        // merge the data into dterror with error message
                        Write3BGSTNValidateErr(point_name, errmsg, dv, ref dterror);


                        // when tax value is present and no tax amt
                        dv.RowFilter = "id in(1,4) and isnull(tot_txval,0)>0 and ((isnull(igst,0)+isnull(cgst,0)+isnull(sgst,0)+isnull(cess,0))<=0)";
                        errmsg = "When taxable value is declared, Tax amount cannot be zero at point 3.1 (a) or 3.1 (d)";
                        // merge the data into dterror with error message
                        Write3BGSTNValidateErr(point_name, errmsg, dv, ref dterror);


                        // when tax amt is present and no tax value
                        dv.RowFilter = "id in(1,4) AND ((isnull(igst,0)+isnull(cgst,0)+isnull(sgst,0)+isnull(cess,0))>0) AND ISNULL(tot_txval,0)<=0";
                        errmsg = "When tax amount is declared, Taxable value cannot be zero at point 3.1 (a) or 3.1 (d)";
                        // merge the data into dterror with error message
                        Write3BGSTNValidateErr(point_name, errmsg, dv, ref dterror);
                }
                else if (dv1.TableName == "point_3_2")
                {
                    point_name = "3.2";

                        // when negative amount is present
                        dv.RowFilter = "isnull(tot_txval,0)<0 or isnull(igst,0)<0";
                        errmsg = "Amount cannot be Negative in point 3.2";
                        // merge the data into dterror with error message
                        Write3BGSTNValidateErr(point_name, errmsg, dv, ref dterror);

                }
                else if (dv1.TableName == "point_4")
                {
                    point_name = "4";
                        bool condition = false;

                    // condition is true for any finyear after 2022, or for 2022 with period 1 to
                    // 3. When true, 3B4_A rows are exempt from the negative check as well as
                    // 3B4_C. For example, finyear 2022 with period 4 leaves only 3B4_C exempt.
                    if (finyear > 2022) condition = true;
                    if (finyear == 2022 && period >= 1 && period <= 3) condition = true;

                    if (condition == false)
                        dv.RowFilter = "mst_id<>'3B4_C' and (isnull(igst,0)<0 or isnull(cgst,0)<0 or isnull(sgst,0)<0 or isnull(cess,0)<0)";
                    else
                        dv.RowFilter = "mst_id not in ('3B4_C','3B4_A') and (isnull(igst,0)<0 or isnull(cgst,0)<0 or isnull(sgst,0)<0 or isnull(cess,0)<0)";

                        errmsg = "Amount cannot be Negative in point 4";
                        // merge the data into dterror with error message
                        Write3BGSTNValidateErr(point_name, errmsg, dv, ref dterror);

                }
                else if (dv1.TableName == "point_5")
                {
                    point_name = "5";

                    // when negative amount is present
                    dv.RowFilter = "isnull(inter_s_sup,0)<0 or isnull(intra_s_sup,0)<0";

                    errmsg = "Amount cannot be Negative in point 5";
                    // merge the data into dterror with error message
                    Write3BGSTNValidateErr(point_name, errmsg, dv, ref dterror);
                }
                else if (dv1.TableName == "point_5_1")
                {
                    point_name = "5.1";

                    // when negative amount is present
                    dv.RowFilter = "isnull(igst,0)<0 or isnull(cgst,0)<0 or isnull(sgst,0)<0 or isnull(cess,0)<0";
                    errmsg = "Amount cannot be Negative in point 5.1";
                    // merge the data into dterror with error message
                    Write3BGSTNValidateErr(point_name, errmsg, dv, ref dterror); 
                }
            }

        }

        // The error table is returned even when empty, and the caller tests its row count.
        dterror.TableName = "dt3Berror";
        return dterror;
        #endregion

    }

    /// <summary>
    /// Copies the rows that pass the view's current filter, tags each one with the point name and
    /// message, and merges them into dterror. When no row matches, dterror is left untouched.
    /// </summary>
    public void Write3BGSTNValidateErr(string point_name, string errmsg, DataView dv, ref DataTable dterror)
    {
        // ToTable takes a snapshot of the filtered rows, so the caller can set the next RowFilter
        // on dv without changing the rows already taken.
        DataTable errordt = dv.ToTable();
        if (errordt.Rows.Count > 0)
        {
            // A column added with a DefaultValue is filled with that value in the rows already
            // present, which is how every snapshot row gets the same point name and message.
            DataColumn dc = new DataColumn("point_name", typeof(string));
            dc.DefaultValue = point_name;
            errordt.Columns.Add(dc);

            dc = new DataColumn("error_desc", typeof(string));
            dc.DefaultValue = errmsg;
            errordt.Columns.Add(dc);

            dterror.Merge(errordt);


        }
    }

        #endregion

    #region Added on 11062024 for Consolidated Offset Summary Report (3B)
    public void GetConsoliOffsetSumm3BData()
    {
        // Returns the two consolidated offset summary tables for the year as JSON.
        string retmsg = string.Empty;
        DataSet ds = new DataSet();
        int finyear = 0;
        int period = 0;
        string codeno = string.Empty;
        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();

            ds = GetConsoliOffsetSumm3BData_Ex(finyear, period, codeno);

            JsonSerializerSettings settings = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = NullValueHandling.Include };

            retmsg = JsonConvert.SerializeObject(ds, settings);
            retmsg = "{\"status\":\"success\",\"data\":" + retmsg + "}";
        }
        catch (Exception ex)
        {
            retmsg = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        // This call comes after the try/catch, so the access is logged on success and on failure
        // alike. When reading the session failed, codeno is still the empty string.
        EvraNia.UserPermission.AddCodeAccessLog(7, 16, codeno);
        writeToEnd(retmsg);
    }



    /// <summary>
    /// Fetches the rows once and builds two result tables from the same dataset. Any exception is
    /// rethrown, and the calling handler turns it into a failed envelope.
    /// </summary>
    public DataSet GetConsoliOffsetSumm3BData_Ex(int finYear, int period, string codeno)
    {
        DataSet dsreturn = new DataSet();
        DataSet ds = new DataSet();
        try
        {
            CommonFunctions = new ClsComnFunAll();
            object[,] wherecndarray = new object[,]{
                                    {"period", period},
                                    {"codeno", codeno},
                                    {"year", finYear},
                                    {"action", "get_ConsoliOffsetSumm3B"}};

            // The year is passed both as the positional argument and as the "year" parameter.
            ds = CommonFunctions.FillDataset_Comm("usp_gst_g3breports_comm", DB.ID, finYear, wherecndarray);


            DataTable dtreturn1 = SetTableColumnAccToConsoliReport_1(ds);
            DataTable dtreturn2 = BuildConsoliTable(ds);

            dtreturn1.TableName = "tbl3B_ConsoliOffsetSumm_1";
            dtreturn2.TableName = "tbl3B_ConsoliOffsetSumm_2";
            
            dsreturn.Tables.Add(dtreturn1);
            dsreturn.Tables.Add(dtreturn2);

        }
        catch (Exception ex)
        {
            throw ex;
        }
        return dsreturn;
    }



    /// <summary>
    /// Pivots the first table, which holds one row per point_nm and period, into one row per
    /// period. Each point's amounts go into the prefixed columns of that period's row.
    /// </summary>
    private DataTable SetTableColumnAccToConsoliReport_1(DataSet ds)
    {
        DataTable dt = new DataTable();

        DataColumn[] dcarray = new DataColumn[]
            {
                new DataColumn("period",typeof(string))
                ,new DataColumn("period_nm",typeof(string))

                ,new DataColumn("librc_tot_txval",typeof(decimal))
                ,new DataColumn("librc_igst",typeof(decimal))
                ,new DataColumn("librc_cgst",typeof(decimal))
                ,new DataColumn("librc_sgst",typeof(decimal))
                ,new DataColumn("librc_cess",typeof(decimal))

                ,new DataColumn("librc_tot_txval_31a",typeof(decimal))
                ,new DataColumn("librc_igst_31a",typeof(decimal))
                ,new DataColumn("librc_cgst_31a",typeof(decimal))
                ,new DataColumn("librc_sgst_31a",typeof(decimal))
                ,new DataColumn("librc_cess_31a",typeof(decimal))

                ,new DataColumn("librc_tot_txval_31b",typeof(decimal))
                ,new DataColumn("librc_igst_31b",typeof(decimal))
                ,new DataColumn("librc_cgst_31b",typeof(decimal))
                ,new DataColumn("librc_sgst_31b",typeof(decimal))
                ,new DataColumn("librc_cess_31b",typeof(decimal))

                ,new DataColumn("librc_tot_txval_31c",typeof(decimal))
                ,new DataColumn("librc_igst_31c",typeof(decimal))
                ,new DataColumn("librc_cgst_31c",typeof(decimal))
                ,new DataColumn("librc_sgst_31c",typeof(decimal))
                ,new DataColumn("librc_cess_31c",typeof(decimal))

                ,new DataColumn("librc_tot_txval_31d",typeof(decimal))
                ,new DataColumn("librc_igst_31d",typeof(decimal))
                ,new DataColumn("librc_cgst_31d",typeof(decimal))
                ,new DataColumn("librc_sgst_31d",typeof(decimal))
                ,new DataColumn("librc_cess_31d",typeof(decimal))

                ,new DataColumn("librc_tot_txval_31e",typeof(decimal))
                ,new DataColumn("librc_igst_31e",typeof(decimal))
                ,new DataColumn("librc_cgst_31e",typeof(decimal))
                ,new DataColumn("librc_sgst_31e",typeof(decimal))
                ,new DataColumn("librc_cess_31e",typeof(decimal))

                ,new DataColumn("pdcridt_igst",typeof(decimal))
                ,new DataColumn("pdcridt_cgst",typeof(decimal))
                ,new DataColumn("pdcridt_sgst",typeof(decimal))
                ,new DataColumn("pdcridt_cess",typeof(decimal))

                ,new DataColumn("pdcash_igst",typeof(decimal))
                ,new DataColumn("pdcash_cgst",typeof(decimal))
                ,new DataColumn("pdcash_sgst",typeof(decimal))
                ,new DataColumn("pdcash_cess",typeof(decimal))

                ,new DataColumn("due_date",typeof(string))
                ,new DataColumn("filing_date",typeof(string))

            };

        dt.Columns.AddRange(dcarray);

        // The caller must supply at least one table, because Tables[0] is read without a check.
        DataTable dtds = ds.Tables[0].Copy();
        DataView dv = dtds.DefaultView;
        // Fixes the row order of the result to periods 4 through 12, then 1 through 3, whatever
        // order the query returned.
        int[] period_arr = { 4, 5, 6, 7, 8, 9, 10, 11, 12, 1, 2, 3 };
        foreach (int periodVal in period_arr)
        {
            DataTable dttemp = null;
            // A period gets a row only when a 'Liability (Including RC)' row exists for it. Rows
            // of the other points for a period without one are left out.
            dv.RowFilter = "point_nm ='Liability (Including RC)' and period=" + periodVal;
            dttemp = dv.ToTable();

            if (dttemp.Rows.Count > 0)
            {
                DataRow dr1 = null;
                dr1 = dt.NewRow();
                dr1["period"] = periodVal;

                // When several rows match a filter, each one overwrites the same columns, so the
                // last row wins. period_nm comes from the period number and that row's qtrMode.
                foreach (DataRow dr in dttemp.Rows)
                {
                    dr1["librc_tot_txval"] = dr["tot_txval"];
                    dr1["librc_igst"] = dr["igst"];
                    dr1["librc_cgst"] = dr["cgst"];
                    dr1["librc_sgst"] = dr["sgst"];
                    dr1["librc_cess"] = dr["cess"];
                    dr1["period_nm"] = GetMonthNameByVal(periodVal.ToString(),dr["qtrMode"].ToString());
                }

                dv.RowFilter = "point_nm='Liability (Including RC) 3.1a' and period=" + periodVal;
                dttemp = dv.ToTable();
                foreach (DataRow dr in dttemp.Rows)
                {

                    dr1["librc_tot_txval_31a"] = dr["tot_txval"];
                    dr1["librc_igst_31a"] = dr["igst"];
                    dr1["librc_cgst_31a"] = dr["cgst"];
                    dr1["librc_sgst_31a"] = dr["sgst"];
                    dr1["librc_cess_31a"] = dr["cess"];
                }

                dv.RowFilter = "point_nm='Liability (Including RC) 3.1b' and period=" + periodVal;
                dttemp = dv.ToTable();
                foreach (DataRow dr in dttemp.Rows)
                {

                    dr1["librc_tot_txval_31b"] = dr["tot_txval"];
                    dr1["librc_igst_31b"] = dr["igst"];
                    dr1["librc_cgst_31b"] = dr["cgst"];
                    dr1["librc_sgst_31b"] = dr["sgst"];
                    dr1["librc_cess_31b"] = dr["cess"];
                }


                dv.RowFilter = "point_nm='Liability (Including RC) 3.1c' and period=" + periodVal;
                dttemp = dv.ToTable();
                foreach (DataRow dr in dttemp.Rows)
                {

                    dr1["librc_tot_txval_31c"] = dr["tot_txval"];
                    dr1["librc_igst_31c"] = dr["igst"];
                    dr1["librc_cgst_31c"] = dr["cgst"];
                    dr1["librc_sgst_31c"] = dr["sgst"];
                    dr1["librc_cess_31c"] = dr["cess"];
                }


                dv.RowFilter = "point_nm='Liability (Including RC) 3.1d' and period=" + periodVal;
                dttemp = dv.ToTable();
                foreach (DataRow dr in dttemp.Rows)
                {

                    dr1["librc_tot_txval_31d"] = dr["tot_txval"];
                    dr1["librc_igst_31d"] = dr["igst"];
                    dr1["librc_cgst_31d"] = dr["cgst"];
                    dr1["librc_sgst_31d"] = dr["sgst"];
                    dr1["librc_cess_31d"] = dr["cess"];
                }

                dv.RowFilter = "point_nm='Liability (Including RC) 3.1e' and period=" + periodVal;
                dttemp = dv.ToTable();
                foreach (DataRow dr in dttemp.Rows)
                {

                    dr1["librc_tot_txval_31e"] = dr["tot_txval"];
                    dr1["librc_igst_31e"] = dr["igst"];
                    dr1["librc_cgst_31e"] = dr["cgst"];
                    dr1["librc_sgst_31e"] = dr["sgst"];
                    dr1["librc_cess_31e"] = dr["cess"];
                }

                // The credit and cash groups copy only the four tax columns; these point rows
                // carry no taxable value.
                dv.RowFilter = "point_nm='Paid by credit' and period=" + periodVal;
                dttemp = dv.ToTable();
                foreach (DataRow dr in dttemp.Rows)
                {
     
                    dr1["pdcridt_igst"] = dr["igst"];
                    dr1["pdcridt_cgst"] = dr["cgst"];
                    dr1["pdcridt_sgst"] = dr["sgst"];
                    dr1["pdcridt_cess"] = dr["cess"];
                }

                dv.RowFilter = "point_nm='Paid by cash' and period=" + periodVal;
                dttemp = dv.ToTable();
                foreach (DataRow dr in dttemp.Rows)
                {

                    dr1["pdcash_igst"] = dr["igst"];
                    dr1["pdcash_cgst"] = dr["cgst"];
                    dr1["pdcash_sgst"] = dr["sgst"];
                    dr1["pdcash_cess"] = dr["cess"];
                }

                // The due and filing dates are read from the igst column of their point rows.
                dv.RowFilter = "point_nm='Due Date' and period=" + periodVal;
                dttemp = dv.ToTable();
                foreach (DataRow dr in dttemp.Rows)
                {
                    dr1["due_date"] = dr["igst"];
                }


                dv.RowFilter = "point_nm='Filing Date' and period=" + periodVal;
                dttemp = dv.ToTable();
                foreach (DataRow dr in dttemp.Rows)
                {
                    dr1["filing_date"] = dr["igst"];
                }

                // The row is added only after every point group has been copied. Columns with no
                // matching point row stay DBNull.
                dt.Rows.Add(dr1);
            }
        }


        return dt;
    }


    #endregion
}
