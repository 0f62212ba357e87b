/*
 * Answers an AJAX call chosen by the RequestID query value. For 1 it loads two result sets of the
 * Usp_GST_FormMaster procedure, puts them into one DataSet and writes it as JSON: the session's
 * forms (FillGrid) and a list that doesn't depend on the session (FillList). Each helper opens its
 * own connection object and renames the first table of its result, so the JSON carries the tables
 * under TblFrm and TblLst.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Newtonsoft.Json;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
using EvraNia.CommFunctions;

public partial class BrineVik_MRL_AjaxPage : System.Web.UI.Page
{
    NameValueCollection _nC = new NameValueCollection();
    StringBuilder sb = new StringBuilder();

    #region "webconf"

    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }
    protected HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    #endregion 
   
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.NoCache);

        _nC = Request.QueryString;
        // A missing RequestID is null, and Convert.ToInt32 turns null into 0, which matches no
        // case, so nothing is written.
        int reqid = Convert.ToInt32(_nC["RequestID"]);

        switch (reqid)
        {
            case 1:
                DataTable dtGridBind = FillGrid();            // Table : TblFrm
                DataTable dtCmbList = FillList();             // Table : TblLst
                DataSet ds = new DataSet();
                // Copy is needed because each table still belongs to the DataSet its helper
                // filled, and a DataTable can't be added to a second DataSet.
                ds.Tables.Add(dtGridBind.Copy());
                ds.Tables.Add(dtCmbList.Copy());
                // Json.NET writes a DataSet as an object whose property names are the table names,
                // each holding an array of row objects.
                string json = JsonConvert.SerializeObject(ds);
                Response.Write(json);
                break;
        }
    }

    protected DataTable FillGrid()
    {
        EvraNia.CommFunctions.dataConnSQL cConnSql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        // QryType 7, filtered by the session code number; a missing GstCodeNo session value makes
        // ToString throw here.
        DataSet dsResult = cConnSql.FillDataset("Usp_GST_FormMaster", "@QryType~@codeno", new Object[] { 7, Session["GstCodeNo"].ToString() });
        DataTable dtTemp = new DataTable();
        // CreationDate1 holds the date as dd-MMM-yyyy text for display, and the binary document
        // column is removed so it isn't serialized into the JSON.
        dsResult.Tables[0].Columns.Add("CreationDate1");
        dsResult.Tables[0].Columns.Remove("bDocFile");
        for (int i = 0; i < dsResult.Tables[0].Rows.Count; i++)
        {
            DataRow dr = dsResult.Tables[0].Rows[i];
            dr["CreationDate1"] = System.Convert.ToDateTime(dr["CreationDate"]).ToString("dd-MMM-yyyy");
        }
        dsResult.Tables[0].TableName = "TblFrm";
        return dsResult.Tables[0];
    }
    protected DataTable FillList()
    {
        EvraNia.CommFunctions.dataConnSQL cConnSql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        // QryType 6 takes no code number, so the same list comes back for every session.
        DataSet dsResult = cConnSql.FillDataset("Usp_GST_FormMaster", "@QryType", new Object[] { 6 });
        dsResult.Tables[0].TableName = "TblLst";
        return dsResult.Tables[0];
    }
    

}
