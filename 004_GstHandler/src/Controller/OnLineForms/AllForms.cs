/*
 * Handles online GST form requests for the entry in HandlerCommon.nvc["ActionType"]: a validation
 * query, a download that stores form data pulled through GSTBackGround, or an upload that builds a
 * binding object for the client. The download path reads form metadata from
 * Usp_Gst_Forms_AllFormat. It then turns the returned JSON into a DataSet whose tables are named
 * by JSON path joined with "~" and linked through RowId and PerRowId. Parent and item tables are
 * joined, columns are matched to form elements through each metadata row's DownKey, and the result
 * is bulk-copied to Tbl_Gst_Forms_AllFormat_data. The obj field is shared state that UploadForm
 * creates and Setbind fills, so Setbind only works after UploadForm has set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using EvraNia;
using Handler;
using GstHandler.Repository;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Dynamic;
using EvraNia.CommFunctions;


namespace GstHandler.Controller.OnLineForms
{
    /// <summary>
    /// Request handler whose entry point is Load; every input is read from HandlerCommon.nvc,
    /// HandlerCommon.codeno and HandlerCommon.Finyear, and output goes to HandlerCommon.Resp.data.
    /// </summary>
    public class AllForms : CtrlComman, ICTRLHandler
    {
        /// <summary>
        /// Response object built by UploadForm; Setbind appends to its bind list, so it must be
        /// created and its list set before any Setbind call.
        /// </summary>
        Rootobj obj;
       
         /// <summary>
         /// Chooses the action by exact, case-sensitive match on ActionType; any other value leaves
         /// the response untouched, and a missing ActionType throws on ToString.
         /// </summary>
         public void Load()
         {
             if (HandlerCommon.nvc["ActionType"].ToString() == "Downvalidate")
             {
                 // Query type 14 returns a single table that is sent back to the client as a JSON
                 // array of row objects.
                 DataTable dt = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0).FillDataset("Usp_Gst_Forms_AllFormat", "@QryTyp~@codeno~@FinYear~@FormId~@SrNo", new object[] { 14, HandlerCommon.codeno, HandlerCommon.Finyear.ToString(), HandlerCommon.nvc["FormId"].ToString(), HandlerCommon.nvc["SNo"].ToString() }).Tables[0];
                 HandlerCommon.Resp.data = JsonConvert.SerializeObject(dt).ToString();
             }
             else if (HandlerCommon.nvc["ActionType"].ToString() == "DownForm")
             {
                 DownloadForm();
             }
             else if (HandlerCommon.nvc["ActionType"].ToString() == "UploadForm")
             {
                 UploadForm();
             }
          }
          
          #region DownLoadForm
          
          /// <summary>
          /// Fetches form metadata, asks GSTBackGround for the form's JSON, and stores the values
          /// for FormId 11, 4, 19 and 17; other form ids pass the empty-result check but store
          /// nothing.
          /// </summary>
          private void DownloadForm()
          {
              // Query type 15 must return at least three tables, which are renamed so fillForm and
              // fillGrid can find them by name: mandatory elements, single-value form elements and
              // grid elements.
              DataSet ds = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0).FillDataset("Usp_Gst_Forms_AllFormat", "@QryTyp~@codeno~@FinYear~@FormId~@SrNo", new object[] { 15, HandlerCommon.codeno, HandlerCommon.Finyear.ToString(), HandlerCommon.nvc["FormId"].ToString(), HandlerCommon.nvc["SNo"].ToString() });
              ds.Tables[0].TableName = "Mandetory";
              ds.Tables[1].TableName = "Form";
              ds.Tables[2].TableName = "formGrid";

              // GSTIN is optional in the request; an empty string stands in so the GSTBackGround
              // constructor gets a non-null value.
              if (HandlerCommon.nvc["GSTIN"] == null)
                  HandlerCommon.nvc["GSTIN"] = "";

              // Form 19 needs its from and to dates passed to onlineform, so they are appended to
              // the mandatory table as two extra name/data rows.
              if (HandlerCommon.nvc["FormId"].ToString() == "19")
              {
                  DataRow drm = ds.Tables[0].NewRow();
                  drm["ElementName"] = "fdt";
                  drm["ElementData"] = HandlerCommon.nvc["fdt"];
                  ds.Tables[0].Rows.Add(drm);
                  drm = ds.Tables[0].NewRow();
                  drm["ElementName"] = "tdt";
                  drm["ElementData"] = HandlerCommon.nvc["tdt"];
                  ds.Tables[0].Rows.Add(drm);
              }

              GSTBackGround objGS = new GSTBackGround(HandlerCommon.codeno, HandlerCommon.nvc["GSTIN"].ToString(), "other", HandlerCommon.Finyear, 0);

              // The whole metadata DataSet, including the added date rows, goes to onlineform; a
              // blank return is treated as no data.
              string RetData = objGS.onlineform(HandlerCommon.nvc["FormId"], ds);

              if (RetData == "")
              {
                  throw new Exception("No record Found");
              }
              DataSet XDT = new DataSet();


              // Form 11 returns a JSON array. The section tables it yields (m2jw, jw2m and table5A
              // to 5C with their items) are each joined to their item rows. They are keyed by the
              // ParentID that the matching formGrid metadata rows carry.
              if (HandlerCommon.nvc["FormId"].ToString() == "11")
              {
                  JArray JA = (JArray)JsonConvert.DeserializeObject(RetData);

                  // Starting with PerRowId 0 makes each top-level object its own parent id, so the
                  // first array element gets RowId 1 and PerRowId 1 in "Main".
                  ConvetJsonArray(ref XDT, "Main", 0, JA);
                  XDT.Dispose();

                  Dictionary<string, DataTable> Dic = new Dictionary<string, DataTable>();
                  // Tables.Contains-style checks are needed because the converters add no table
                  // for an empty JSON object or array, and the DataTableCollection name indexer
                  // returns null for a missing table.
                  if (XDT.Tables["Main~m2jw"] != null && XDT.Tables["Main~m2jw"].Rows.Count > 0)
                  {
                      // Only the m2jw rows get the JWT flag from SetDefaultField before being
                      // stored under ParentID "6".
                      Dic.Add("6", SetDefaultField(JoinTwoTable(XDT, "Main~m2jw", "Main~m2jw~itms", "RowId", "PerRowId"), "6", objGS));
                  }

                  if (XDT.Tables["Main~jw2m"] != null && XDT.Tables["Main~jw2m"].Rows.Count > 0)
                  {
                      Dic.Add("20", JoinTwoTable(XDT, "Main~jw2m", "Main~jw2m~itms", "RowId", "PerRowId"));
                  }
                  // For these sections, both the parent table and its items table must exist
                  // before Rows is read.
                  if (XDT.Tables["Main~table5A"] != null && XDT.Tables["Main~table5A~items"] != null && XDT.Tables["Main~table5A~items"].Rows.Count > 0)
                  {
                      Dic.Add("51", JoinTwoTable(XDT, "Main~table5A", "Main~table5A~items", "RowId", "PerRowId"));
                  }
                  if (XDT.Tables["Main~table5B"] != null && XDT.Tables["Main~table5B~items"] != null && XDT.Tables["Main~table5B~items"].Rows.Count > 0)
                  {
                      Dic.Add("64", JoinTwoTable(XDT, "Main~table5B", "Main~table5B~items", "RowId", "PerRowId"));
                  }
                  if (XDT.Tables["Main~table5C"] != null && XDT.Tables["Main~table5C~items"] != null && XDT.Tables["Main~table5C~items"].Rows.Count > 0)
                  {
                      Dic.Add("77", JoinTwoTable(XDT, "Main~table5C", "Main~table5C~items", "RowId", "PerRowId"));
                  }
                  // An empty dictionary means no section had data, so no bulk copy is attempted.
                  if (Dic.Count > 0)
                  {
                      fillGrid(Dic, ds);
                  }

              }
              else if (HandlerCommon.nvc["FormId"].ToString() == "4")
              {
                  JArray JA = (JArray)JsonConvert.DeserializeObject(RetData);
                  ConvetJsonArray(ref XDT, "Main", 0, JA);
                  XDT.Dispose();

                  Dictionary<string, DataTable> Dic = new Dictionary<string, DataTable>();
                  if (XDT.Tables["Main~cfd_c"] != null && XDT.Tables["Main~cfd_c"].Rows.Count > 0)
                  {
                      Dic.Add("6", XDT.Tables["Main~cfd_c"]);
                  }
                  if (XDT.Tables["Main~cfd"] != null && XDT.Tables["Main~cfd"].Rows.Count > 0)
                  {
                      Dic.Add("14", XDT.Tables["Main~cfd"]);
                  }
                  if (XDT.Tables["Main~cfd_s"] != null && XDT.Tables["Main~cfd_s"].Rows.Count > 0)
                  {
                      Dic.Add("32", XDT.Tables["Main~cfd_s"]);
                  }
                  if (XDT.Tables["Main~stock_c"] != null && XDT.Tables["Main~stock_c"].Rows.Count > 0)
                  {
                      Dic.Add("67", XDT.Tables["Main~stock_c"]);
                  }
                  if (XDT.Tables["Main~stock_s"] != null && XDT.Tables["Main~stock_s"].Rows.Count > 0)
                  {
                      Dic.Add("86", XDT.Tables["Main~stock_s"]);
                  }
                  if (XDT.Tables["Main~stock_t"] != null && XDT.Tables["Main~stock_t"].Rows.Count > 0)
                  {
                      Dic.Add("85", XDT.Tables["Main~stock_t"]);
                  }

                  if (Dic.Count > 0)
                  {
                      fillGrid(Dic, ds);
                  }

              }
              else if (HandlerCommon.nvc["FormId"].ToString() == "19")
              {

                  // Form 19 returns a single JSON object, so "Main" has exactly one row, with
                  // RowId 1 and PerRowId 0.
                  JObject JO = (JObject)JsonConvert.DeserializeObject(RetData);
                  ConvetJsonObject(ref XDT, "Main", 0, JO);
                  XDT.Dispose();
                  Dictionary<string, DataTable> Dic = new Dictionary<string, DataTable>();
                  // The header values go through fillForm, which reads the single-value "Form"
                  // metadata, while the liability section below goes through fillGrid.
                  if (XDT.Tables["Main"] != null && XDT.Tables["Main"].Rows.Count > 0 && XDT.Tables["Main~ovtp"] != null)
                  {
                      // JoinTwoTable drops a Main row that has no ovtp child. In that case dtm is
                      // empty and no "cp" value is set.
                      DataTable dtm = SetDefaultField(JoinTwoTable(XDT, "Main", "Main~ovtp", "RowId", "PerRowId"), "0", objGS);
                      // The cp column is added after the join, so it holds a value set here rather
                      // than one from the JSON.
                      dtm.Columns.Add("cp");
                      dtm.AcceptChanges();
                      if (dtm.Rows.Count > 0)
                          dtm.Rows[0]["cp"] = "Voluntary";
                      dtm.AcceptChanges();
                      Dic.Add("0", dtm);

                      if (Dic.Count > 0)
                      {
                          fillForm(Dic, ds);
                      }
                      // The dictionary is reused for the liability section; clearing it keeps the
                      // header table from being written a second time by fillGrid.
                      Dic.Clear();

                  }

                  // Liability rows are joined to their tp items and stored under ParentID "27",
                  // where SetDefaultField prefixes the fromm/fromy/tom/toy values.
                  if (XDT.Tables["Main~lbltydtls~act"] != null && XDT.Tables["Main~lbltydtls~act"].Rows.Count > 0)
                  {
                      Dic.Add("27", SetDefaultField(JoinTwoTable(XDT, "Main~lbltydtls~act", "Main~lbltydtls~act~tp", "RowId", "PerRowId"), "27", objGS));
                      if (Dic.Count > 0)
                      {
                          fillGrid(Dic, ds);
                      }

                  }


              }
              else if (HandlerCommon.nvc["FormId"].ToString() == "17")
              {
                  // For form 17 only the address table is passed on to repGSTR10.Insert, and no
                  // metadata mapping or bulk copy is done.
                  JArray JA = (JArray)JsonConvert.DeserializeObject(RetData);

                  ConvetJsonArray(ref XDT, "Main", 0, JA);
                  XDT.Dispose();

                  repGSTR10 objRep = new repGSTR10();

                  objRep.Insert(XDT.Tables["Main~addr"]);
                  

              }

          }

          /// <summary>
          /// Adjusts joined rows before storage according to the current FormId, changing DT in
          /// place and also returning it. ParentID chooses which column set is prefixed for form
          /// 19.
          /// </summary>
          private DataTable SetDefaultField(DataTable DT,string ParentID,GSTBackGround obj)
          {
              // For form 11 a JWT column is added. It is "Y" only when the first two characters of
              // the GSTIN held in obj.dic equal the row's jw_stcd and tx_i is not "0". With a
              // GSTIN starting "27", jw_stcd "27" and tx_i "18", the result is "Y"; with tx_i "0"
              // it is "N".
              if (HandlerCommon.nvc["FormId"].ToString() == "11")
              {
                  DT.Columns.Add("JWT");
                  DT.AcceptChanges();
                  foreach (DataRow dr1 in DT.Rows)
                  {
                      // Substring(0, 2) needs a GSTIN of at least two characters in obj.dic.
                      string userGSTIN = obj.dic["GSTIN"].ToString().Substring(0, 2);
                      string downstin = dr1["jw_stcd"].ToString();
                      string JWT = dr1["tx_i"].ToString();
                      if (userGSTIN == downstin && JWT != "0")
                      {
                          dr1["JWT"] = "Y";
                      }
                      else
                      {
                          dr1["JWT"] = "N";
                      }
                  }
                      DT.AcceptChanges();
              }
              // Each period value gets a "string:" prefix, so a frommonth of "04" is stored as
              // "string:04". Running this twice on the same table would prefix twice.
              if (HandlerCommon.nvc["FormId"].ToString() == "19")
              {
                  foreach (DataRow dr2 in DT.Rows)
                  {
                      if (ParentID == "0")
                      {
                          
                              dr2["frommonth"] = "string:" + dr2["frommonth"].ToString();
                              dr2["fromyear"] = "string:" + dr2["fromyear"].ToString();
                              dr2["tomonth"] = "string:" + dr2["tomonth"].ToString();
                              dr2["toyear"] = "string:" + dr2["toyear"].ToString();
                          
                      }
                      else
                      {   
                              dr2["fromm"] = "string:" + dr2["fromm"].ToString();
                              dr2["fromy"] = "string:" + dr2["fromy"].ToString();
                              dr2["tom"] = "string:" + dr2["tom"].ToString();
                              dr2["toy"] = "string:" + dr2["toy"].ToString();
                      }
                  }
                  DT.AcceptChanges();
              }

              return DT;
          }

          /// <summary>
          /// Builds one bulk row per data row for each "Form" metadata row whose ParentID is a key
          /// of D and whose DownKey names a column of the data table. It then writes them with
          /// bulkInsertData.
          /// </summary>
          private void fillForm(Dictionary<string, DataTable> D,  DataSet ds)
          {
              DataTable bulk = new DataTable();
              bulk.Columns.Add("Id");
              bulk.Columns.Add("ElementName");
              bulk.Columns.Add("ElementData");
              bulk.Columns.Add("IsComplex");
              bulk.Columns.Add("RowIndex");

              foreach (DataRow daRow in ds.Tables["Form"].Rows)
              {
                  if (D.ContainsKey(daRow["ParentID"].ToString()))
                  {
                      // The data always comes from the "0" entry, whichever ParentID matched, so D
                      // must contain key "0" when this is called.
                      DataTable dtm = D["0"];
                      if (dtm.Columns.Contains(daRow["DownKey"].ToString()))
                      {
                          foreach (DataRow dr in dtm.Rows)
                          {
                              DataRow dw = bulk.NewRow();
                              dw["Id"] = daRow["Id"].ToString();
                              dw["ElementName"] = daRow["ElementName"].ToString();
                              string elementDt = dr[daRow["DownKey"].ToString()].ToString();
                              dw["ElementData"] = elementDt;
                              
                              // Single-value elements are all stored at row index 0.
                              dw["RowIndex"] = "0";
                              dw["IsComplex"] = daRow["IsComplexChild"].ToString();
                              bulk.Rows.Add(dw);
                          }
                      }
                  }
              }
              // The FinYear column receives the request's assYear value, not
              // HandlerCommon.Finyear.
              bulkInsertData(bulk, HandlerCommon.nvc["FormId"].ToString(), HandlerCommon.nvc["assYear"].ToString(), HandlerCommon.nvc["periodtype"].ToString(), HandlerCommon.nvc["period"].ToString(), HandlerCommon.nvc["SNo"].ToString());
              bulk.Dispose();

          }
          /// <summary>
          /// Like fillForm, but it reads "formGrid" metadata and takes each data table from D by
          /// the metadata row's own ParentID, so several sections can be written in one bulk copy.
          /// </summary>
          private void fillGrid(Dictionary<string, DataTable> D, DataSet ds)
          {
              DataTable bulk = new DataTable();
              bulk.Columns.Add("Id");
              bulk.Columns.Add("ElementName");
              bulk.Columns.Add("ElementData");
              bulk.Columns.Add("IsComplex");
              bulk.Columns.Add("RowIndex");

              foreach (DataRow daRow in ds.Tables["formGrid"].Rows)
              {
                  if (D.ContainsKey(daRow["ParentID"].ToString()))
                  {
                      DataTable dtm = D[daRow["ParentID"].ToString()];
                      if (dtm.Columns.Contains(daRow["DownKey"].ToString()))
                      {
                          foreach (DataRow dr in dtm.Rows)
                          {
                              DataRow dw = bulk.NewRow();
                              dw["Id"] = daRow["Id"].ToString();
                              dw["ElementName"] = daRow["ElementName"].ToString();
                              string elementDt = dr[daRow["DownKey"].ToString()].ToString();
                              // For the form 11 m2jw section, every "b" character is removed from
                              // goods_ty, so "ab1b" becomes "a1".
                              if (HandlerCommon.nvc["FormId"].ToString() == "11" && daRow["ParentID"].ToString() == "6" && daRow["DownKey"].ToString() == "goods_ty")
                              {
                                  elementDt = elementDt.Replace("b", "");
                              }
                              dw["ElementData"] = elementDt;
                              
                              // RowId is 1-based from the JSON conversion, so RowId "3" is stored
                              // as RowIndex 2. In joined tables it is the item row's RowId,
                              // because JoinTwoTable copies child columns over parent ones.
                              dw["RowIndex"] = Convert.ToInt32(dr["RowId"].ToString()) - 1;
                              dw["IsComplex"] = daRow["IsComplexChild"].ToString();
                              bulk.Rows.Add(dw);
                          }
                          

                      }
                  }
              }
              bulkInsertData(bulk, HandlerCommon.nvc["FormId"].ToString(), HandlerCommon.nvc["assYear"].ToString(), HandlerCommon.nvc["periodtype"].ToString(), HandlerCommon.nvc["period"].ToString(), HandlerCommon.nvc["SNo"].ToString());

              bulk.Dispose();

          }
          /// <summary>
          /// Adds the key columns to the element rows and copies them into
          /// Tbl_Gst_Forms_AllFormat_data. Every row gets the same codeno, form, year, period and
          /// serial values.
          /// </summary>
          public void bulkInsertData(DataTable dt, string FormID, string FinYear, string PeroidType, string PeroidId, string SrNo)
          {
              // These six column names must not already exist in dt; fillForm and fillGrid build
              // dt with only the five element columns.
              dt.Columns.AddRange(new DataColumn[] { 
                new DataColumn("codeno"), 
                new DataColumn("FormID"), 
                new DataColumn("FinYear"), 
                new DataColumn("PeroidType"), 
                new DataColumn("PeroidId"),
                new DataColumn("SrNo")});


              dt.AcceptChanges();
              foreach (DataRow row in dt.Rows)
              {
                  row["codeno"] = HandlerCommon.codeno.ToString();
                  row["FormID"] = FormID.ToString() ?? "";
                  row["FinYear"] = FinYear.ToString();
                  row["PeroidType"] = PeroidType.ToString();
                  row["PeroidId"] = PeroidId.ToString();
                  row["SrNo"] = SrNo.ToString();
              }

              // Explicit name mappings let the column order of dt differ from the destination
              // table's.
              using (SqlBulkCopy s = new SqlBulkCopy(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
              {
                  s.ColumnMappings.Add("codeno", "codeno");
                  s.ColumnMappings.Add("FormID", "FormID");
                  s.ColumnMappings.Add("FinYear", "FinYear");
                  s.ColumnMappings.Add("PeroidType", "PeroidType");
                  s.ColumnMappings.Add("PeroidId", "PeroidId");
                  s.ColumnMappings.Add("SrNo", "SrNo");
                  s.ColumnMappings.Add("Id", "Id");
                  s.ColumnMappings.Add("ElementName", "ElementName");
                  s.ColumnMappings.Add("ElementData", "ElementData");
                  s.ColumnMappings.Add("IsComplex", "IsComplex");
                  s.ColumnMappings.Add("RowIndex", "RowIndex");

                  s.DestinationTableName = "Tbl_Gst_Forms_AllFormat_data";
                  // The timeout is in seconds.
                  s.BulkCopyTimeout = 1000;
                  s.WriteToServer(dt);
                  s.Close();
              }

          }
          
          /// <summary>
          /// Inner-joins a parent and child table of ds on parentColumn = childColumn and returns a
          /// new table with both column sets. A parent row with no child gives no output row. A
          /// parent row with three children gives three rows.
          /// </summary>
          protected DataTable JoinTwoTable(DataSet ds, string parentTable, string childTable, string parentColumn, string childColumn)
          {
              string relname = "ParentChild";

              DataRelation DlcCustomer;
              // A count suffix gives each relation a unique name, such as "ParentChild0" then
              // "ParentChild1", because one DataSet can be joined several times. The relation
              // stays in ds after the call.
              DlcCustomer = new DataRelation(relname + ds.Relations.Count, ds.Tables[parentTable].Columns[parentColumn], ds.Tables[childTable].Columns[childColumn]);
              ds.Relations.Add(DlcCustomer);

              string ReltationName = ds.Relations[0].DataSet.DataSetName;

              // The schema is the parent's columns plus any child columns not already present,
              // since Merge of the empty child clone adds missing columns.
              DataTable dSource = ds.Tables[parentTable].Copy().Clone();
              dSource.Merge(ds.Tables[childTable].DefaultView.ToTable().Clone());
              foreach (DataRow row in ds.Tables[parentTable].Rows)
              {
                  DataRow mr = null;
                  foreach (DataRow joinrow in row.GetChildRows(DlcCustomer))
                  {
                      mr = dSource.NewRow();
                      // The parent's copy of the link column is skipped; the child loop sets it
                      // anyway.
                      foreach (DataColumn cols in row.Table.Columns)
                      {
                          if (cols.ColumnName != childColumn)
                          {
                              mr[cols.ColumnName] = row[cols.ColumnName];
                          }

                      }

                      // Child values are written last, so a column name shared by both tables,
                      // such as RowId, keeps the child's value.
                      foreach (DataColumn cols in joinrow.Table.Columns)
                      {
                          mr[cols.ColumnName] = joinrow[cols.ColumnName];
                      }

                      dSource.Rows.Add(mr);
                  }
              }

              return dSource;
          }
          /// <summary>
          /// Appends one row for a JSON object to the table named tbl_Name, creating the table if
          /// needed. Nested objects and arrays become rows of tables named tbl_Name + "~" +
          /// property name, whose PerRowId is this row's RowId. Returns the new row, or null for an
          /// empty object.
          /// </summary>
          protected DataRow ConvetJsonObject(ref DataSet ds, string tbl_Name, int PerRowId, JObject JO)
          {
              if (JO.Count > 0)
              {
                  int rowIndx = 1;
                  // RowId continues from the rows already in the table, so repeated objects in one
                  // table get RowIds 1, 2, 3.
                  if (ds.Tables.Contains(tbl_Name))
                  {
                      rowIndx = ds.Tables[tbl_Name].Rows.Count + 1;
                  }
                  DataTable Dt = new DataTable(tbl_Name);
                  Dt.Columns.Add("RowId");
                  Dt.Columns.Add("PerRowId");
                  Dt.AcceptChanges();
                  DataRow dr = Dt.NewRow();

                  dr["RowId"] = rowIndx;
                  dr["PerRowId"] = PerRowId;

                  // Each property becomes a column; the cell for a nested object or array holds
                  // the name of the sub-table where its rows went.
                  foreach (JProperty prop in JO.Children())
                  {
                      string name = prop.Name;

                      if (!Dt.Columns.Contains(name))
                      {
                          dr.Table.Columns.Add(name);
                      }

                      string subTbl_Name = tbl_Name + "~" + name;
                      // Exact type checks are used, so only plain JObject, JArray and JValue
                      // tokens are handled; a JSON null is a JValue and is stored as an empty
                      // string.
                      if (prop.Value.GetType() == typeof(JObject))
                      {
                          dr[name] = subTbl_Name;
                          JObject job = (JObject)prop.Value;
                          ConvetJsonObject(ref ds, subTbl_Name, rowIndx, job);
                      }
                      else if (prop.Value.GetType() == typeof(JArray))
                      {
                          dr[name] = subTbl_Name;

                          JArray JA = (JArray)prop.Value;
                          ConvetJsonArray(ref ds, subTbl_Name, rowIndx, JA);
                      }
                      else if (prop.Value.GetType() == typeof(JValue))
                      {
                          dr[name] = prop.Value.ToString();
                      }
                  }

                  Dt.Rows.Add(dr);
                  // Merge also adds columns this object has that earlier rows lacked, so objects
                  // with different properties share one table with the union of their columns.
                  if (ds.Tables.Contains(Dt.TableName))
                  {
                      ds.Tables[Dt.TableName].Merge(Dt);
                  }
                  else
                  {
                      ds.Tables.Add(Dt);
                  }

                  return dr;

              }

              return null;

          }

          /// <summary>
          /// Appends the elements of a JSON array to the table named tbl_Name. For [{a:1,
          /// itms:[{x:1},{x:2}]}] with PerRowId 0, "Main" gets one row with RowId 1, PerRowId 1 and
          /// itms "Main~itms". "Main~itms" gets two rows, RowId 1 and 2, each with PerRowId 1. An
          /// empty array adds no table.
          /// </summary>
          protected void ConvetJsonArray(ref DataSet ds, string tbl_Name, int PerRowId, JArray JO)
          {
              if (JO.Count > 0)
              {

                  int rowIndx = 1; ;
                  if (ds.Tables.Contains(tbl_Name))
                  {
                      rowIndx = ds.Tables[tbl_Name].Rows.Count + 1;
                  }

                  DataTable Dt = new DataTable(tbl_Name);
                  Dt.Columns.Add("RowId");
                  Dt.Columns.Add("PerRowId");
                  Dt.AcceptChanges();



                  for (int i = 0; i < JO.Count; i++)
                  {
                      DataRow dr = Dt.NewRow();
                      dr["RowId"] = rowIndx;
                      dr["PerRowId"] = PerRowId;

                      // The sub-table name is used only for nested-array elements, for example
                      // "Main~Row2" for the second element.
                      string subTbl_Name = tbl_Name + "~Row" + rowIndx.ToString();

                      // Object elements are added to the same table by ConvetJsonObject rather
                      // than as rows of Dt. Dt stays empty for them, and its final merge only
                      // makes sure the table exists.
                      if (JO[i].GetType() == typeof(JObject))
                      {

                          // At top level, where PerRowId is 0, each object's parent id is its own
                          // array position; at nested levels it keeps the enclosing row's RowId.
                          int prid = rowIndx;
                          if (PerRowId != 0)
                              prid = PerRowId;

                          JObject job = (JObject)JO[i];
                          ConvetJsonObject(ref ds, tbl_Name, prid, job);
                      }
                      else if (JO[i].GetType() == typeof(JArray))
                      {

                          if (!Dt.Columns.Contains("ArrObject1"))
                          {
                              Dt.Columns.Add("ArrObject1");
                          }
                          dr["ArrObject1"] = subTbl_Name;

                          JArray JAA = (JArray)JO[i];

                          ConvetJsonArray(ref ds, subTbl_Name, PerRowId, JAA);
                          Dt.Rows.Add(dr);
                      }
                      else if (JO[i].GetType() == typeof(JValue))
                      {

                          // Scalar elements are stored one per row in the ArrField1 column.
                          if (!Dt.Columns.Contains("ArrField1"))
                          {
                              Dt.Columns.Add("ArrField1");
                          }
                          dr["ArrField1"] = JO[i].ToString();

                          Dt.Rows.Add(dr);
                      }
                      // rowIndx counts every element, including objects that ConvetJsonObject
                      // numbers on its own.
                      rowIndx++;


                  }


                  if (ds.Tables.Contains(Dt.TableName))
                  {
                      ds.Tables[Dt.TableName].Merge(Dt);
                  }
                  else
                  {
                      ds.Tables.Add(Dt);
                  }


              }
          }
          #endregion
        #region UploadForm

          /// <summary>
          /// Builds the response object from query type 60. Table 0's first row supplies the flags,
          /// menus and message; every Form row, plus the grid rows under each "btngrid" row, adds a
          /// bind entry.
          /// </summary>
          private void UploadForm()
          {
              obj = new Rootobj();

              DataSet ds = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0).FillDataset("Usp_Gst_Forms_AllFormat", "@QryTyp~@codeno~@FinYear~@FormId~@SrNo", new object[] { 60, HandlerCommon.codeno, HandlerCommon.Finyear.ToString(), HandlerCommon.nvc["FormId"].ToString(), HandlerCommon.nvc["SNo"].ToString()});
              ds.Tables[0].TableName = "Rootobj";
              ds.Tables[1].TableName = "Form";
              ds.Tables[2].TableName = "formGrid";
              DataView dv = ds.Tables[2].DefaultView;

              // Table 0 must have at least one row, and login, logout and CloseWindow must convert
              // to booleans.
              obj.login = Convert.ToBoolean(ds.Tables[0].Rows[0]["login"]);
              obj.Menu1 = ds.Tables[0].Rows[0]["menu1"].ToString();
              obj.Menu2 = ds.Tables[0].Rows[0]["menu2"].ToString();
              obj.Menu3 = ds.Tables[0].Rows[0]["menu3"].ToString();
              obj.msg = ds.Tables[0].Rows[0]["msg"].ToString();
              obj.Logout = Convert.ToBoolean(ds.Tables[0].Rows[0]["logout"]);
              obj.CloseWindow = Convert.ToBoolean(ds.Tables[0].Rows[0]["CloseWindow"]);
              obj.bind = new List<bind>();
              foreach (System.Data.DataRow dr in ds.Tables["Form"].Rows)
              {
                  // For a grid button, its formGrid rows are emitted in RowIndex then InputOrder
                  // order. The button row itself is added between row groups. RowIndex values 0,
                  // 0, 1 give grid0a, grid0b, button, grid1. A button with no grid rows adds
                  // nothing.
                  if (dr["DataType"].ToString().Equals("btngrid"))
                  {
                      string id = dr["ID"].ToString();
                      string p = "ParentID=" + id.ToString();
                      // RowFilter and Sort change the shared DefaultView each time; ToTable takes
                      // a filtered copy so the loop is not affected by the next filter.
                      dv.RowFilter = p;
                      dv.Sort = "RowIndex,InputOrder";
                      DataTable grid = dv.ToTable();
                      int rowIndex = 0;
                      for (int i = 0; i < grid.Rows.Count; i++)
                      {
                          if (i > 0 && rowIndex != Convert.ToInt32(grid.Rows[i]["RowIndex"]))
                          {
                              Setbind(dr);

                          }
                          rowIndex = Convert.ToInt32(grid.Rows[i]["RowIndex"]);
                          Setbind(grid.Rows[i]);
                      }

                  }
                  else
                  {
                      Setbind(dr);
                  }
              }

              // Nulls are included, so a bind whose T came from DBNull is sent as null rather than
              // omitted.
              HandlerCommon.Resp.data = HandlerCommon.SerializeObject(obj, NullValueHandling.Include);

          }

          /// <summary>
          /// Converts one metadata row, from either "Form" or "formGrid", into a bind entry and
          /// appends it to obj.bind. The row must have all the listed columns, and FT and CT must
          /// be convertible to integers.
          /// </summary>
          private void Setbind(System.Data.DataRow dr)
          {
              bind bi = new bind();
              bi.B = dr["B"].ToString();
              bi.S = dr["S"].ToString();
              bi.C = dr["C"].ToString();
              bi.A = dr["A"].ToString();
              bi.V = dr["V"].ToString();

              bi.FT = Convert.ToInt32(dr["FT"]);
              bi.CT = Convert.ToInt32(dr["CT"]);

              bi.U = dr["U"].ToString();
              bi.EM = dr["EM"].ToString();
              bi.IO = dr["IO"].ToString();
              // T is kept as null for a database null, unlike the other string fields, which
              // become empty strings.
              bi.T = dr["T"] == DBNull.Value ? null : dr["T"].ToString();
              bi.I = dr["I"].ToString();

              obj.bind.Add(bi);
          }
        #endregion

        /// <summary>
        /// Shape serialized as the upload response.
        /// </summary>
        public class Rootobj
        {
            public string Menu1;
            public string Menu2;
            public string Menu3;
            public List<bind> bind;
            public bool Logout;
            public string msg;
            public bool CloseWindow;
            public bool login = true;
        }

        /// <summary>
        /// One entry per form element or grid cell in Rootobj.bind; UploadForm fills every field
        /// except IF.
        /// </summary>
        public class bind
        {
            public string B;
            public string S;
            public string C;
            public string A;
            public string V;
            public string T;
            public string I;
            public int FT;
            public int CT;
            public string U;
            public string EM;
            public string IF;
            public string IO;
        }
    }
}
