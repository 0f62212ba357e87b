/*
 * Answers a lookup request with JSON. Which query-string keys are present decides whether the
 * state, district or ward list is read through usp_gst_master. If anything throws, the page sends
 * a fixed failure object instead.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Web;
using EvraNia.CommFunctions;
using Newtonsoft.Json;


public partial class BrineVik_Master : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string returndata = "";
        try
        {

            // Without a state key nothing is queried, and the response body is empty.
            if (Request.QueryString["state"] != null)
            {
                string table_name = "state";
                string code = "";

                // District wins over ward when both keys are given. In either case the state value
                // becomes the @code filter, so ?state=27&ward=1 queries "ward" with code "27".
                if (Request.QueryString["district"] != null)
                {
                    table_name = "district";
                    code = Request.QueryString["state"].ToString();
                }
                else if (Request.QueryString["ward"] != null)
                {
                    table_name = "ward";
                    code = Request.QueryString["state"].ToString();
                }

                DataSet ds = new DataSet();
                dataConnSQL objdataconn = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                ds = objdataconn.FillDataset("usp_gst_master", "@QryType~@code", table_name, code);
                // The serialized DataSet uses each table name as a JSON property, so renaming the
                // first table gives output such as {"district":[...]}.
                ds.Tables[0].TableName = table_name;

                JsonSerializerSettings setting = new JsonSerializerSettings();
                setting.Formatting = Newtonsoft.Json.Formatting.None;
                setting.NullValueHandling = NullValueHandling.Include;

                returndata = JsonConvert.SerializeObject(ds, setting);


            }
        }
        catch (Exception)
        {
            returndata = "{ \"status\":\"failed\", \"data\":\"error\"}";
        }


        writeToEnd(returndata);
    }
    /// <summary>
    /// Clears anything already buffered so only this text is sent, then ends the response.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
}
