/*
 * Answers AJAX requests for the GSTR10 form screen. Page_Load copies the request parameters into
 * nvc, reads the client code from session into codeno, and dispatches on ActionType to one
 * handler. Most handlers call the stored procedure usp_gst_gstr10, passing a QryType, the table
 * layer "tl" and codeno, and reply with a JSON object carrying "status" and a payload. Uploads,
 * document opens and document deletes resolve file names through GetDocPath, which keeps every
 * path inside the client's folder for the year. Export and GridStructure copy a shared workbook
 * template, stamp headers and layout values into it, and then fill it with the procedure's result
 * tables.
 */
using EvraNia.Function;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using ImportExportLibrary;
using Microsoft.Practices.EnterpriseLibrary.Data;
using GSTExtLib.Sql;
using Newtonsoft.Json;
using EvraNia;
using System.Collections.Specialized;
using NativeExcel;
using EvraNia.CommFunctions;

public partial class BrineVik_OnLineForms_GSTR10Ajax : System.Web.UI.Page
{
    /// <summary>
    /// Mutable copy of Request.Params, which combines query string, form, cookie and
    /// server-variable values. It is set in Page_Load, and every handler reads its inputs from it,
    /// so handlers only work after Page_Load has run.
    /// </summary>
    NameValueCollection nvc = null;
    string codeno = string.Empty;
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }
    protected HttpApplication ApplicationInstance
    {
        get { return Context.ApplicationInstance; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Lets the response be cached only on the server, not by browsers or proxies.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        Response.Clear();
        string _ActionType = string.Empty;
        // Request.Params is read-only, so it is copied into a new collection that the handlers can
        // index freely.
        nvc = new System.Collections.Specialized.NameValueCollection(Request.Params);
        // When ActionType is absent, _ActionType stays empty, matches no case in the switch below,
        // and no handler runs.
        if ((object)nvc["ActionType"] != null)
            _ActionType = nvc["ActionType"].ToString();
        try
        {
            // A missing session key makes ToString throw on null. The catch turns that, or any
            // other failure here, into a "Session expired." JSON reply and stops before any
            // handler can run with an empty codeno.
            codeno = Session["GstCodeNo"].ToString();
        }
        catch
        {
            writeToEnd("{ \"status\":\"failed\", \"data\":\"Session expired.\"}");
            return;
        }

        // Matching is case-sensitive and must agree exactly with the client's values, including
        // the mixed-case "OpenDocs", "DeleteDocs" and "GridStructure". Each handler writes its own
        // reply.
        switch (_ActionType)
        {
            case "formload": FormLoad(); break;
            case "gridload": GridLoad(); break;
            case "update": Update(); break;
            case "delete": Delete(); break;
            case "deleteall": Deleteall(); break;
            case "uploadfile": Uploadfile(); break;
            case "import": Import(); break;
            case "export": Export(); break;
            case "OpenDocs": OpenDocs(); break;
            case "DeleteDocs": DeleteDocs(); break;
            case "GridStructure": GridStructure(); break;
        }
    }
    /// <summary>
    /// Builds the form header. It takes the client's identity from the first client-detail row and
    /// the client's default address, then passes both to the procedure's "select" query with tl 1.
    /// The resulting DataSet is returned as JSON, with its first table named GSTR10.
    /// </summary>
    private void FormLoad()
    {
        try
        {
            Int32 _fyear = Convert.ToInt32(nvc["fyear"]);
            Int32 _fmycodeno = 0;
            string _gstinNm = "";
            string _comNm = string.Empty;
            string _statu = string.Empty;
            string _gstno = string.Empty;

            Coffice _CO = new Coffice();
            DataTable _DtFyMyear = _CO.GetClientDetailDro("Name", codeno, _fmycodeno).Table.Copy();
            _DtFyMyear.TableName = "pmnam";
            // When no client row comes back, status, GSTIN, legal name and trade name stay empty
            // strings, and the empty strings are still sent as parameters below.
            if (_DtFyMyear.Rows.Count > 0)
            {

                _statu = _DtFyMyear.Rows[0]["statu"].ToString();
                _gstno = _DtFyMyear.Rows[0]["GSTIN"].ToString();
                _gstinNm = _DtFyMyear.Rows[0]["name"].ToString();
                _comNm = _DtFyMyear.Rows[0]["businessnm"].ToString();
            }
            int _Addid = 0;
            int _Addtyp_id = 0;
            Function _func = new Function();
            DataTable _Dt_Add = _func.GetClientMultiAdd(codeno).Copy();
            _Dt_Add.TableName = "pmadd";
            _Dt_Add.Columns.Add("AddressId_Type");
            for (int _i = 0; _i < _Dt_Add.Rows.Count; _i++)
            {
                // Combines address type and id with "~". For example, AddressTyp "2" with Id "15"
                // gives "2~15".
                _Dt_Add.Rows[_i]["AddressId_Type"] = _Dt_Add.Rows[_i]["AddressTyp"].ToString().Trim() + "~" + _Dt_Add.Rows[_i]["Id"].ToString().Trim();
                // If several rows are flagged default, the last one wins. If none is flagged, both
                // ids stay 0. A DBNull IsDefault makes Convert.ToBoolean throw, which ends in the
                // failed reply.
                if (Convert.ToBoolean(_Dt_Add.Rows[_i]["IsDefault"]))
                {
                    _Addtyp_id = Convert.ToInt32(_Dt_Add.Rows[_i]["AddressTyp"].ToString().Trim());
                    _Addid = Convert.ToInt32(_Dt_Add.Rows[_i]["Id"].ToString().Trim());
                }
            }

            // Looks up the address chosen above. When it returns null, none of the @FCA_
            // parameters are added, and the procedure runs with only identity fields.
            DataRow _Dr_Add = _CO.GetClientDetailAddressDro("Address", codeno, _Addid, _Addtyp_id);

            Database _db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            System.Data.Common.DbCommand _gmd_Save = _db.GetStoredProcCommand("usp_gst_gstr10");
            _db.AddInParameter(_gmd_Save, "@QryType", System.Data.DbType.String, "select");
            _db.AddInParameter(_gmd_Save, "@tl", System.Data.DbType.Int32, 1);
            _db.AddInParameter(_gmd_Save, "@codeno", System.Data.DbType.String, codeno);
             _db.AddInParameter(_gmd_Save, "@GSTN", System.Data.DbType.String, _gstno);
            _db.AddInParameter(_gmd_Save, "@LegalName", System.Data.DbType.String, _gstinNm);
            _db.AddInParameter(_gmd_Save, "@TradeName", System.Data.DbType.String, _comNm);
            if (_Dr_Add != null)
            {

                // Prefixes area with ", " only when area is non-empty.
                string _area = _Dr_Add["area"].ToString().Trim() == "" ? "" : ", " + _Dr_Add["area"].ToString().Trim();
                // Uses area alone when street is blank, and otherwise street followed by the
                // prefixed area. For example, street "MG Road" with area "Fort" gives "MG Road,
                // Fort", and street "" with area "Fort" gives "Fort".
                string _street = (_Dr_Add["street"].ToString().Trim() == "" ? _Dr_Add["area"].ToString().Trim() : _Dr_Add["street"].ToString().Trim() + _area).ToString();
                _db.AddInParameter(_gmd_Save, "@FCA_BuildingNo", System.Data.DbType.String, _Dr_Add["flatno"].ToString().Trim());
                _db.AddInParameter(_gmd_Save, "@FCA_FloorNo", System.Data.DbType.String, _Dr_Add["hno"].ToString().Trim());
                _db.AddInParameter(_gmd_Save, "@FCA_PremiseName", System.Data.DbType.String, _Dr_Add["bunm"].ToString().Trim());
                _db.AddInParameter(_gmd_Save, "@FCA_Street", System.Data.DbType.String, _street);
                _db.AddInParameter(_gmd_Save, "@FCA_City", System.Data.DbType.String, _Dr_Add["city"].ToString().Trim());
                _db.AddInParameter(_gmd_Save, "@FCA_State", System.Data.DbType.String, _Dr_Add["statecode_gst"].ToString().Trim());
                _db.AddInParameter(_gmd_Save, "@FCA_District", System.Data.DbType.String, _Dr_Add["district"].ToString().Trim());
                _db.AddInParameter(_gmd_Save, "@FCA_Pin", System.Data.DbType.String, _Dr_Add["pin"].ToString().Trim());
                _db.AddInParameter(_gmd_Save, "@FCA_Mobile", System.Data.DbType.String, _Dr_Add["mobile"].ToString().Trim());
                _db.AddInParameter(_gmd_Save, "@FCA_Tel_STD", System.Data.DbType.String, _Dr_Add["STD"].ToString().Trim());
                _db.AddInParameter(_gmd_Save, "@FCA_Tel_No", System.Data.DbType.String, _Dr_Add["phone1"].ToString().Trim());
                _db.AddInParameter(_gmd_Save, "@FCA_Email", System.Data.DbType.String, _Dr_Add["mailid1"].ToString().Trim());
                _db.AddInParameter(_gmd_Save, "@FCA_Fax_No", System.Data.DbType.String, _Dr_Add["fax"].ToString().Trim());
            }
            DataSet _dsgstr3 = SqlManager.GetDataSet(_db, _gmd_Save);
            // Throws if the procedure returns no table, which is reported through the catch below.
            _dsgstr3.Tables[0].TableName = "GSTR10";

            JsonSerializerSettings _jsonsetting = new JsonSerializerSettings();
            _jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            _jsonsetting.NullValueHandling = NullValueHandling.Include;

            // Newtonsoft writes a DataSet as an object with one property per table name, each
            // holding an array of row objects. NullValueHandling.Include keeps null-valued
            // properties in that output.
            string convertStr = JsonConvert.SerializeObject(_dsgstr3, _jsonsetting);
            Response.Write("{\"status\":\"success\", \"data\": " + convertStr.ToString() + " }");
        }
        catch (Exception ex)
        {
            // Carriage returns and line feeds in the message are replaced with spaces so the reply
            // stays on one line.
            Response.Write("{\"status\":\"failed\", \"data\": " + ex.Message.ToString().Replace("\r", " ").Replace("\n", " ") + " }");
        }
        // Runs after both the success and the failure branch, ending the request once the reply is
        // written.
        Response.End();

    }
    /// <summary>
    /// Returns the rows of one grid layer. tl comes from the request and becomes 0 when missing or
    /// non-numeric, because int.TryParse leaves its output at 0 on failure.
    /// </summary>
    private void GridLoad()
    {
        string strReturn = "";
        try
        {
            int reportcode = 0;

            int.TryParse(nvc["tl"], out reportcode);
            string connectionString = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();

                SqlCommand cmd = new SqlCommand("usp_gst_gstr10", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QryType", "select"));
                cmd.Parameters.Add(new SqlParameter("@tl", reportcode));
                cmd.Parameters.Add(new SqlParameter("@codeno", codeno));

                DataSet ds = new DataSet();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(ds);
                // Only the first table is renamed "record". Any further tables keep the adapter's
                // default names "Table1", "Table2" and so on, and the client sees those names as
                // JSON keys.
                ds.Tables[0].TableName = "record";

                JsonSerializerSettings _jsonsetting = new JsonSerializerSettings();
                _jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
                _jsonsetting.NullValueHandling = NullValueHandling.Include;

                strReturn = JsonConvert.SerializeObject(ds, _jsonsetting);
                strReturn = "{ \"status\":\"success\", \"data\":" + strReturn + "}";
            }
        }

        catch (Exception ex)
        {
            strReturn = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strReturn);
    }
    /// <summary>
    /// Saves one edited cell. The procedure's "update" query receives the row id, the field name,
    /// the decoded value and a one-letter type code, and replies with the first cell of its result
    /// as autoId.
    /// </summary>
    private void Update()
    {
        string _strReturn = "";
        try
        {
            int autoid = 0;
            int.TryParse(nvc["autoId"], out autoid);
            string _fieldName = nvc["field_Name"];
            // The value is URL-decoded once more after the framework's own decoding. In the
            // received text, a "+" becomes a space and "%41" becomes "A".
            string _fieldValue = System.Web.HttpUtility.UrlDecode(nvc["field_Value"]);
            int tableLayer = 0;
            int.TryParse(nvc["tl"], out tableLayer);
            string _datatype = "";
            // The field name is upper-cased before comparison, so "invoiceDate" is sent as "D",
            // "Qty" as "N", and any other name as "S". A missing field_Name makes ToUpper throw,
            // which gives the failed reply.
            if (_fieldName.ToUpper() == "CAC_CERISSUDATE" || _fieldName.ToUpper() == "DT_REGCANCLE" || _fieldName.ToUpper() == "DT_CANCLEORDER" || _fieldName.ToUpper() == "INVOICEDATE")
                _datatype = "D";
            else if (_fieldName.ToUpper() == "QTY" || _fieldName.ToUpper() == "DRCRNOTEVALUE" || _fieldName.ToUpper() == "CAMT" || _fieldName.ToUpper() == "SAMT" || _fieldName.ToUpper() == "IAMT" || _fieldName.ToUpper() == "CSAMT")
                _datatype = "N";
            else
                _datatype = "S";

            string connectionString = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();

                SqlCommand cmd = new SqlCommand("usp_gst_gstr10", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QryType", "update"));
                cmd.Parameters.Add(new SqlParameter("@tl", tableLayer));
                cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                cmd.Parameters.Add(new SqlParameter("@RowId", autoid));
                cmd.Parameters.Add(new SqlParameter("@FieldName", _fieldName));
                cmd.Parameters.Add(new SqlParameter("@FieldValue", _fieldValue));
                cmd.Parameters.Add(new SqlParameter("@FieldDataType", _datatype));

                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                // An empty result makes Rows[0] throw, so the caller gets the failed reply rather
                // than a success without an id.
                _strReturn = "{ \"status\":\"success\",\"autoId\":" + dt.Rows[0][0].ToString() + "}";
            }
        }
        catch (Exception ex)
        {
            _strReturn = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(_strReturn);
    }
    /// <summary>
    /// Deletes one row, identified by autoId within layer tl for this client. A missing or
    /// non-numeric autoId is sent as 0, and success is reported whenever the call does not throw.
    /// </summary>
    private void Delete()
    {
        string _strReturn = "";
        try
        {
            int autoid = 0;
            int.TryParse(nvc["autoId"], out autoid);

            int tableLayer = 0;
            int.TryParse(nvc["tl"], out tableLayer);

            string connectionString = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();

                // The object initializer adds these four parameters to the new command's existing
                // Parameters collection before ExecuteNonQuery runs it.
                SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_gstr10", cn) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@QryType", "delete"),
                                                                                                                                         new SqlParameter("@tl",tableLayer),
                                                                                                                                         new SqlParameter("@codeno",codeno),
                                                                                                                                         new SqlParameter("@RowId",autoid) } });

            }
            _strReturn = "{ \"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            _strReturn = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(_strReturn);
    }
    /// <summary>
    /// Removes every row of layer tl for this client through the "deleteall" query. No row id is
    /// sent.
    /// </summary>
    private void Deleteall()
    {
        string _strReturn = "";
        try
        {
            int tableLayer = 0;
            int.TryParse(nvc["tl"], out tableLayer);

            string connectionString = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();
                SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_gstr10", cn) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@QryType", "deleteall"),
                                                                                                                                         new SqlParameter("@tl",tableLayer),
                                                                                                                                         new SqlParameter("@codeno",codeno) } });
            }
            _strReturn = "{ \"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            _strReturn = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(_strReturn);
    }
    /// <summary>
    /// Saves the first posted file in the client's folder for the year and then writes the stored
    /// file name into the given field of the given row.
    /// </summary>
    private void Uploadfile()
    {
        string _strReturn = "";
        try
        {
            int _fyear = Convert.ToInt32(2017);
            // Creates the base folder, the year folder and the client folder in turn, so the path
            // that GetDocPath later resolves already exists.
            if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
                Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));

            if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + _fyear.ToString())))
                Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + _fyear.ToString()));

            if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + _fyear.ToString() + "/" + codeno + "")))
                Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + _fyear.ToString() + "/" + codeno + ""));

            int reportcode = 0;
            int.TryParse(nvc["tl"], out reportcode);

            int autoid = 0;
            int.TryParse(nvc["autoId"], out autoid);
            string fldName = nvc["field_Name"];
            // Only the first posted file is stored. A request with no file makes Request.Files[0]
            // throw, which gives the failed reply.
            FileInfo fi = new FileInfo(Request.Files[0].FileName);
            // Names that GstComFun.IsServerScript flags are refused before anything is written.
            if (GstComFun.IsServerScript(fi.Name))
                throw new ArgumentException("Invalid file type.");

            string _path = Server.MapPath("~/pdata/BrineVik/" + _fyear.ToString() + "/" + codeno + "");


            // The stored name depends only on codeno, year and the client file's extension. For
            // example, codeno "C100" with a ".pdf" upload gives "OF_G10_C100_2017.pdf".
            string _newFile = "OF_G10_" + codeno + "_" + _fyear.ToString() + fi.Extension;
            if ((object)nvc["maxlength"] != null)
            {
                // Convert.ToInt16 throws for limits above 32767 or for non-numeric text, which
                // ends in the failed reply.
                int _maxsize = Convert.ToInt16(nvc["maxlength"]);
                int count = Request.Files.Count;
                for (int i = 0; i < count; i++)
                {
                    double bytesize = Request.Files[i].ContentLength;
                    double _msize = 0;
                    // A missing maxlengthin makes ToUpper throw. Any unit other than KB or MB
                    // leaves _msize at 0, so the size check below never fires.
                    switch (nvc["maxlengthin"].ToUpper())
                    {
                        case "KB":
                            // KB is not rounded: 1536 bytes gives 1.5, which fails a limit of 1.
                            _msize = (Math.Round(bytesize)) / 1024;
                            break;
                        case "MB":
                            // MB is rounded to a whole number with Math.Round's default to-even
                            // rule, so 1.5 MB becomes 2 and 2.5 MB becomes 2.
                            _msize = Math.Round((Math.Round(bytesize)) / 1024 / 1024);
                            break;
                    }

                    // Every posted file is checked, not only the first one that gets saved. The
                    // first file over the limit ends the request before anything is saved.
                    if (_msize > _maxsize)
                    {
                        _strReturn = "{ \"status\":\"failed\", \"data\":\"Attachment size should be less than or equal to " + _maxsize + " " + nvc["maxlengthin"].ToUpper() + "\"}";
                        writeToEnd(_strReturn);
                        return;
                    }
                }
            }
            // GetDocPath returns null when the resolved path would fall outside the client folder.
            string fname = GetDocPath(_fyear, _newFile);
            if (fname == null)
                throw new ArgumentException("Invalid file name.");
            // The file is written to disk before the row is updated below.
            Request.Files[0].SaveAs(fname);
            DataSet ds = new DataSet();
            string connectionString = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();
                // Records the stored file name, not the client's original name, as a string ("S")
                // value in the row's field.
                SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_gstr10", cn) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@QryType", "update"),
                                                                                                                                         new SqlParameter("@tl",reportcode),
                                                                                                                                         new SqlParameter("@codeno",codeno),
                                                                                                                                         new SqlParameter("@RowId",autoid),
                                                                                                                                         new SqlParameter("@FieldName",fldName),
                                                                                                                                         new SqlParameter("@FieldValue",_newFile),
                                                                                                                                         new SqlParameter("@FieldDataType","S") } });

                _strReturn = "{ \"status\":\"success\",\"filename\":\"" + _newFile + "\"}";

            }
        }
        catch (Exception ex)
        {
            _strReturn = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(_strReturn);
    }
    /// <summary>
    /// Produces a downloadable .xls for layer tl. It copies the common template, stamps header
    /// styling and layout values, then fills the Data sheet from result table 1 and Sheet1 from a
    /// header row plus the records in table 0. The reply holds a relative URL to the file.
    /// </summary>
    private void Export()
    {
        string strReturn = "";
        try
        {
            string _senname = "Sheet1";
            int tabletype = 0;
            int.TryParse(nvc["tl"], out tabletype);

            string filepath = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(filepath))
                Directory.CreateDirectory(filepath);

            // One file per layer and client, for example "Gstr10_2_C100.xls". File.Copy with
            // overwrite true replaces any earlier export of the same layer for that client.
            string fileName = "Gstr10_" + tabletype + "_" + codeno.ToString() + ".xls";


            string combinefilePath = Path.Combine(filepath, fileName);
            string formatfilepath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTGrdCommonGrid.xls");
            File.Copy(formatfilepath, combinefilePath, true);

            DataSet ds = new DataSet();
            string connectionString = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();

                SqlCommand cmd = new SqlCommand("usp_gst_gstr10", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QryType", "GETExcel"));
                cmd.Parameters.Add(new SqlParameter("@tl", tabletype));
                cmd.Parameters.Add(new SqlParameter("@codeno", codeno));

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(ds);
                ds.Tables[0].TableName = "record";
            }
            if (ds.Tables.Count > 0)
            {
                // Columns.Remove throws if a column is absent, so the "GETExcel" result must
                // contain RowId, Codeno, Action and RowIndex. InvoiceDateUpload is removed only
                // when present.
                ds.Tables[0].Columns.Remove("RowId");
                ds.Tables[0].Columns.Remove("Codeno");
                ds.Tables[0].Columns.Remove("Action");
                ds.Tables[0].Columns.Remove("RowIndex");
                if (ds.Tables[0].Columns.IndexOf("InvoiceDateUpload") != -1)
                    ds.Tables[0].Columns.Remove("InvoiceDateUpload");

                string _structure = "";

                // Header text for layers 2, 3 and 4, holding 14, 12 and 10 columns respectively.
                // Any other tl leaves the string empty, and Split then yields a single empty
                // header.
                switch (tabletype)
                {
                    case 2:_structure = "GSTIN,Registration No.,Trade Name/Legal Name(only in case Of GSTIN),Invoice No,Invoice Date,Goods Type,Discription of input held in stock,UQC,Quantity,Value(as adjusted by Debit/Credit note),Integrated Tax ,Central Tax,State/UT Tax,CESS";break;
                    case 3: _structure = "GSTIN,Registration No.,Trade Name/Legal Name(only in case Of GSTIN),Goods Type,Discription of input held in stock,UQC,Quantity,Value(as adjusted by Debit/Credit note),Integrated Tax ,Central Tax,State/UT Tax,CESS";break;
                    case 4:_structure = "Sr No,Goods Type,Discription of input held in stock,UQC,Quantity,Value(as adjusted by Debit/Credit note),Integrated Tax ,Central Tax,State/UT Tax,CESS";break;
                }
                // The headers become a one-row table with columns Col0, Col1 and so on, so
                // ExcelLib can write them like any other DataTable.
                string[] _strArraySt = _structure.Split(',');
                DataTable _excelstructure = new DataTable();
                for (int i = 0; i < _strArraySt.Length; i++) _excelstructure.Columns.Add(new DataColumn("Col" + i.ToString()));
                DataRow dr1 = _excelstructure.NewRow();
                for (int i = 0; i < _strArraySt.Length; i++) dr1["Col" + i.ToString()] = _strArraySt[i].ToString();
                _excelstructure.Rows.Add(dr1);

                int _frmCol = 1;
                int _frmCol2 = _frmCol;
                int _toCol2 = _frmCol;
                int _frmRow = _frmCol;
                int _toRow = _frmCol;

                IWorkbook Wb = null;
                Wb = Factory.OpenWorkbook(combinefilePath);
                if (Wb != null)
                {
                    // The fixed values written into the Data sheet here and below come from the
                    // template's own layout. Each of layers 2, 3 and 4 writes its own string into
                    // Data!A1, and other layers leave A1 as the template has it.
                    Wb.Worksheets["Data"].Cells["B1"].Value = "1";
                    _frmRow = 1;
                    _toRow = _toCol2 = 1;
                    // The last index of the styled range is the header count minus one. For the
                    // ten headers of layer 4, that is 9.
                    _frmCol2 = _strArraySt.Length - 1;
                    Wb.Worksheets[_senname].Cells[_toRow, _frmRow, _toCol2, _frmCol2].Font.Bold = true;
                    Wb.Worksheets[_senname].Cells[_toRow, _frmRow, _toCol2, _frmCol2].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    if (tabletype == 2)
                        Wb.Worksheets["Data"].Cells["A1"].Value = "6~=Data!$A2:$A$39,8~=Data!$B2:$B$46";
                    if (tabletype == 3)
                        Wb.Worksheets["Data"].Cells["A1"].Value = "4~=Data!$A2:$A$3,6~=Data!$B2:$B$46";
                    if (tabletype == 4)
                        Wb.Worksheets["Data"].Cells["A1"].Value = "2~=Data!$A2:$A$3,4~=Data!$B2:$B$46";
                    
                    // Saves the NativeExcel changes to disk first, because each FillTableInExcel
                    // call below opens the workbook by its path.
                    Wb.SaveAs(combinefilePath);
                }
                ExcelLib xl = new ExcelLib();
                // Needs a second result table from "GETExcel". If the procedure returns only one
                // table, Tables[1] throws and the caller gets the failed reply.
                xl.FillTableInExcel(combinefilePath, ds.Tables[1], "Data", 1, 0);

                xl.FillTableInExcel(combinefilePath, _excelstructure, _senname, 0, 0);

                // Sheet1 receives the header table first and then the records, in this order,
                // using 0 and 1 as the fourth argument respectively.
                xl.FillTableInExcel(combinefilePath, ds.Tables[0], _senname, 1, 0);
                string url = "../excelFiles/" + fileName;

                strReturn = "{ \"status\":\"success\", \"File\":\"" + url + "\"}";
            }
            else
                strReturn = "{\"status\":\"failed\", \"data\":\"The record for the selected period is not available.\"}";
        }
        catch (Exception ex)
        {
            strReturn = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strReturn);
    }
    private void Import()
    {
    }
    /// <summary>
    /// Reads FileName from the query string only, so a name sent in the form body is not seen. When
    /// the file exists, its bytes and name are stored in Session["DocContent"] and
    /// Session["FileNm"], and the reply is plain text "OK" rather than JSON.
    /// </summary>
    public void OpenDocs()
    {
        int _fyear = Convert.ToInt32(2017);
        string filename = Request.QueryString["FileName"].ToString();
        if (filename != "")
        {
            // The name is resolved inside the client's folder for year 2017. A name such as
            // "..\\other.pdf" resolves outside that folder, gets null and produces "Error:No File
            // Found".
            string docPath = GetDocPath(_fyear, filename);
            if (docPath != null && File.Exists(docPath))
            {
                Byte[] a1 = File.ReadAllBytes(docPath);
                Session["DocContent"] = a1; Session["FileNm"] = filename;
                Response.Write("OK");
                return;
            }
        }
        Response.Write("Error:No File Found");
    }
    /// <summary>
    /// Clears or replaces a document field and then removes the named file. Unlike Update,
    /// field_Value is sent as received without further URL decoding, and the value is always typed
    /// "S".
    /// </summary>
    private void DeleteDocs()
    {
        int _fyear = Convert.ToInt32(2017);
        string _strReturn = "";
        try
        {
            int autoid = 0;
            int.TryParse(nvc["autoId"], out autoid);
            string field_Name = nvc["field_Name"];
            string field_Value = (string)nvc["field_Value"];
            string file_name = nvc["file_Name"];

            int tableLayer = 0;
            int.TryParse(nvc["tl"], out tableLayer);


            string datatype = "";
            datatype = "S";

            string connectionString = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();

                SqlCommand cmd = new SqlCommand("usp_gst_gstr10", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QryType", "update"));
                cmd.Parameters.Add(new SqlParameter("@tl", tableLayer));
                cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                cmd.Parameters.Add(new SqlParameter("@RowId", autoid));
                cmd.Parameters.Add(new SqlParameter("@FieldName", field_Name));
                cmd.Parameters.Add(new SqlParameter("@FieldValue", field_Value));
                cmd.Parameters.Add(new SqlParameter("@FieldDataType", datatype));

                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                // The row update runs before the file delete. A file that is already gone, or a
                // name GetDocPath refuses, is skipped silently.
                da.Fill(dt);

                if (!string.IsNullOrEmpty(file_name))
                {
                    string docPath = GetDocPath(_fyear, file_name);
                    if (docPath != null && File.Exists(docPath))
                        File.Delete(docPath);
                }
                _strReturn = "{ \"status\":\"success\",\"autoId\":" + dt.Rows[0][0].ToString() + "}";
            }
        }
        catch (Exception ex)
        {
            // This failure reply carries its text under "msg", not "data" as the other handlers
            // use, so callers must read that key here.
            _strReturn = "{ \"status\":\"failed\", \"msg\":\"" + ex.Message.ToString().Replace("\r", "").Replace("\n", "") + "\"}";
        }
        writeToEnd(_strReturn);
    }
    /// <summary>
    /// Loads the Excel-import settings for a grid from usp_gst_grd_otherforms_excelimport.
    /// Convert.ToInt32 of a missing GridId or FormId yields 0 rather than throwing. The client code
    /// is read straight from session, which holds the same value Page_Load stored in codeno.
    /// </summary>
    private DataSet XlImportPageData()
    {
        Database _db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        System.Data.Common.DbCommand _cmdDash = _db.GetStoredProcCommand("usp_gst_grd_otherforms_excelimport");

        _db.AddInParameter(_cmdDash, "@QryTyp", System.Data.DbType.Int32, 0);
        _db.AddInParameter(_cmdDash, "@codeno", System.Data.DbType.String, Session["GstCodeNo"].ToString());
        _db.AddInParameter(_cmdDash, "@SrNo", System.Data.DbType.Int32, Convert.ToInt32(nvc["GridId"]));
        _db.AddInParameter(_cmdDash, "@FormID", System.Data.DbType.Int32, Convert.ToInt32(nvc["FormId"]));
        _db.AddInParameter(_cmdDash, "@ParentId", System.Data.DbType.Int32, 0);
        _db.AddInParameter(_cmdDash, "@TemplateType", System.Data.DbType.String, nvc["TempType"]);
        DataSet _ds = new DataSet();
        _ds = SqlManager.GetDataSet(_db, _cmdDash);
        _ds.Tables[0].TableName = "tbl_gst_grd_otherforms_excelimport";

        return _ds;
    }
    /// <summary>
    /// Wraps the session's client code in a one-row table named GstCodeNo. It serializes as
    /// {"GstCodeNo":[{"GstCodeNo":"C100"}]} for code C100.
    /// </summary>
    private DataSet ReturnCodeNo()
    {
        //Return Codeno
        DataTable dtGstNo = new DataTable();
        dtGstNo.Columns.Add(new DataColumn("GstCodeNo"));
        DataRow row = dtGstNo.NewRow();
        row["GstCodeNo"] = Session["GstCodeNo"].ToString();
        dtGstNo.Rows.Add(row);
        DataSet _dsGst = new DataSet();
        _dsGst.Tables.Add(dtGstNo);
        _dsGst.Tables[0].TableName = "GstCodeNo";
        return _dsGst;
    }
    /// <summary>
    /// Serializes any DataSet with the same settings the other handlers use and wraps it in a
    /// success envelope under "data".
    /// </summary>
    private string ConvertDsToJson(DataSet dsFoJson)
    {
        string _strReturn = string.Empty;
        JsonSerializerSettings _jsonsetting = new JsonSerializerSettings();
        _jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
        _jsonsetting.NullValueHandling = NullValueHandling.Include;

        _strReturn = JsonConvert.SerializeObject(dsFoJson, _jsonsetting);

        _strReturn = "{ \"status\":\"success\", \"data\": " + _strReturn + " }";
        return _strReturn;
    }
    /// <summary>
    /// Prepares the blank import template for grid GridId and returns its structure. The workbook
    /// is built like Export's but receives no record rows. The JSON reply combines the procedure's
    /// third table, the import settings from XlImportPageData and the client code.
    /// </summary>
    private void GridStructure()
    {
        string strReturn = "";
        try
        {
            string _senname = "Sheet1";
            int tabletype = 0;
            int.TryParse(nvc["GridId"], out tabletype);

            string filepath = HttpContext.Current.Server.MapPath("~/BrineVik/Format");
            if (!Directory.Exists(filepath))
                Directory.CreateDirectory(filepath);

            // The name holds only the grid id, for example "Gstr10_3.xls", so every client writes
            // to the same file in the Format folder.
            string fileName = "Gstr10_" + tabletype + ".xls";


            string combinefilePath = Path.Combine(filepath, fileName);
            string formatfilepath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTGrdCommonGrid.xls");
            File.Copy(formatfilepath, combinefilePath, true);

            DataSet ds = new DataSet();
            string connectionString = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();

                SqlCommand cmd = new SqlCommand("usp_gst_gstr10", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QryType", "GETExcel"));
                cmd.Parameters.Add(new SqlParameter("@tl", tabletype));
                cmd.Parameters.Add(new SqlParameter("@codeno", codeno));

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(ds);
                ds.Tables[0].TableName = "record";
            }
            if (ds.Tables.Count > 0)
            {
                // Same requirement as in Export: the four columns must exist, and
                // InvoiceDateUpload is optional.
                ds.Tables[0].Columns.Remove("RowId");
                ds.Tables[0].Columns.Remove("Codeno");
                ds.Tables[0].Columns.Remove("Action");
                ds.Tables[0].Columns.Remove("RowIndex");
                if (ds.Tables[0].Columns.IndexOf("InvoiceDateUpload") != -1)
                    ds.Tables[0].Columns.Remove("InvoiceDateUpload");
                string _structure = "";

                switch (tabletype)
                {
                    case 2: _structure = "GSTIN,Registration No.,Trade Name/Legal Name(only in case Of GSTIN),Invoice No,Invoice Date,Goods Type,Description of input held in stock,UQC,Quantity,Value(as adjusted by Debit/Credit note),Integrated Tax ,Central Tax,State/UT Tax,CESS"; break;
                    case 3: _structure = "GSTIN,Registration No.,Trade Name/Legal Name(only in case Of GSTIN),Goods Type,Description of input held in stock,UQC,Quantity,Value(as adjusted by Debit/Credit note),Integrated Tax ,Central Tax,State/UT Tax,CESS"; break;
                    case 4: _structure = "Sr No,Goods Type,Description of input held in stock,UQC,Quantity,Value(as adjusted by Debit/Credit note),Integrated Tax ,Central Tax,State/UT Tax,CESS"; break;
                }
                string[] _strArraySt = _structure.Split(',');
                DataTable _excelstructure = new DataTable();
                for (int i = 0; i < _strArraySt.Length; i++) _excelstructure.Columns.Add(new DataColumn("Col" + i.ToString()));
                DataRow dr1 = _excelstructure.NewRow();
                for (int i = 0; i < _strArraySt.Length; i++) dr1["Col" + i.ToString()] = _strArraySt[i].ToString();
                _excelstructure.Rows.Add(dr1);

                int _frmCol = 1;
                int _frmCol2 = _frmCol;
                int _toCol2 = _frmCol;
                int _frmRow = _frmCol;
                int _toRow = _frmCol;

                IWorkbook Wb = null;
                Wb = Factory.OpenWorkbook(combinefilePath);
                if (Wb != null)
                {
                    Wb.Worksheets["Data"].Cells["B1"].Value = "1";
                    _frmCol = 1;
                    _frmRow = _toCol2 = _toRow = 1;
                    _frmCol2 = _strArraySt.Length - 1;
                    // Styles row 1 from column 1 to the header count minus one. Layer-specific
                    // strings then go into Data!A1 exactly as in Export.
                    Wb.Worksheets[_senname].Cells[_frmRow, _frmCol, _toRow, _frmCol2].Font.Bold = true;
                    Wb.Worksheets[_senname].Cells[_frmRow, _frmCol, _toRow, _frmCol2].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    if (tabletype == 2)
                        Wb.Worksheets["Data"].Cells["A1"].Value = "6~=Data!$A2:$A$39,8~=Data!$B2:$B$46";
                    if (tabletype == 3)
                        Wb.Worksheets["Data"].Cells["A1"].Value = "4~=Data!$A2:$A$3,6~=Data!$B2:$B$46";
                    if (tabletype == 4)
                        Wb.Worksheets["Data"].Cells["A1"].Value = "2~=Data!$A2:$A$3,4~=Data!$B2:$B$46";
                    Wb.SaveAs(combinefilePath);
                }
                ExcelLib xl = new ExcelLib();
                // The Data sheet gets result table 1 and Sheet1 gets only the header row. No
                // records are written into this template.
                xl.FillTableInExcel(combinefilePath, ds.Tables[1], "Data", 1, 0);

                xl.FillTableInExcel(combinefilePath, _excelstructure, _senname, 0, 0);

                DataSet _jsonDs = new DataSet();

                // "GETExcel" must return at least three tables here. Each table is copied because
                // a DataTable may belong to only one DataSet, and adding the original to _jsonDs
                // would throw.
                ds.Tables[2].TableName = "tbl_GridStructure";
                _jsonDs.Tables.Add(ds.Tables["tbl_GridStructure"].Copy());
                _jsonDs.Tables.Add(XlImportPageData().Tables[0].Copy());
                _jsonDs.Tables.Add(ReturnCodeNo().Tables[0].Copy());

                strReturn = ConvertDsToJson(_jsonDs);
            }
            else
                strReturn = "{\"status\":\"failed\", \"data\":\"The record for the selected period is not available.\"}";
        }
        catch (Exception ex)
        {
            strReturn = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strReturn);
    }

    /// <summary>
    /// Resolves a file name to an absolute path inside pdata/BrineVik/&lt;year&gt;/&lt;codeno&gt;,
    /// or returns null if it would fall outside. For example, year 2017, codeno "C100" and name
    /// "a.pdf" give "...\\2017\\C100\\a.pdf", while "..\\x.pdf" resolves to the year folder and
    /// returns null.
    /// </summary>
    private string GetDocPath(int fyear, string fileName)
    {
        // GetFullPath collapses "." and ".." segments. Trimming the trailing separator makes the
        // prefix tests below compare like with like.
        string baseDir = Path.GetFullPath(Server.MapPath("~/pdata/BrineVik/" + fyear.ToString())).TrimEnd(Path.DirectorySeparatorChar);
        string clientDir = Path.GetFullPath(Path.Combine(baseDir, codeno ?? string.Empty)).TrimEnd(Path.DirectorySeparatorChar);
        // Rejects a codeno that leads out of the year folder. The comparison ignores case, so
        // paths differing only in letter case count as the same folder.
        if (!clientDir.Equals(baseDir, StringComparison.OrdinalIgnoreCase) && !clientDir.StartsWith(baseDir + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            return null;
        string fullPath = Path.GetFullPath(Path.Combine(clientDir, fileName));
        // The full path must begin with the client folder plus a separator. An empty name resolves
        // to the folder itself and is refused, as is any name climbing above the folder.
        if (!fullPath.StartsWith(clientDir + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            return null;
        return fullPath;
    }

    /// <summary>
    /// Clears anything already buffered so the body holds only content, then ends the response.
    /// Callers treat it as their last step.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
}
