using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class BrineVik_GSTApi_uploaddoc : System.Web.UI.Page
{
    private static string BASE_URL = "https://ext.digio.in:444/client/raw";
    private static string CLIENT_ID = "YOUR_CLIENT_ID";
    private static string CLIENT_SECRET = "YOUR_CLIENT_SECRET";

    NameValueCollection nvc;

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);         //This setting can be used to prevent Back button access to pages

        nvc = new NameValueCollection(Request.Params);

        try
        {
            // A missing or unknown dispatch value matches no case, so the page renders its normal
            // output.
            switch (nvc["dispatch"])
            {
                case "upload":
                    uploadDocument();
                    break;
                case "download":
                    downloadDocument();
                    break;
            }
        }
        catch (System.Threading.ThreadAbortException)
        {
            // Response.End in writeToEnd aborts the thread with this exception, so it is rethrown
            // here; otherwise the general catch below would overwrite the finished response with
            // an error.
            throw;
        }
        catch (Exception ex)
        {
            writeToEnd("{ \"status\":\"error\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }");
        }
    }

    private void downloadDocument()
    {
        string document_id = nvc["id"];
        string name = nvc["name"];

        // Basic auth code starts
        byte[] authBytes = System.Text.Encoding.ASCII.GetBytes(CLIENT_ID + ":" + CLIENT_SECRET);
        // Basic auth code ends

        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BASE_URL + "/download?document_id=" + HttpUtility.UrlEncode(document_id));

        // Basic auth code starts
        request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(authBytes));
        // Basic auth code ends

        request.Method = "GET";
        string responseText = string.Empty;

        // Execute the request; wrapped in using() to auto-dispose of IDisposable objects in .NET < 4.5
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        {
            // Read response into a string; wrapped in using() to auto-dispose of IDisposable objects in .NET < 4.5
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                responseText = reader.ReadToEnd();
            }
        }

        // The downloaded body is URL-encoded before it is sent on, so the client has to URL-decode
        // it.
        responseText = HttpUtility.UrlEncode(responseText);

        writeToEnd(responseText);
    }

    private void uploadDocument()
    {
        string data = string.Empty;
        // Read data sent from client into string
        using (StreamReader reader = new StreamReader(Request.InputStream))
        {
            data = reader.ReadToEnd();
        }

        // This local nvc hides the field, so email and json come from the form-encoded request
        // body, not from Request.Params.
        NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(data);
        string json = nvc["json"];
        string email = nvc["email"];

        // Prepare JSON request
        string requestString = "{";
        // Both values are escaped so that quotes or backslashes in them cannot break the
        // hand-built JSON.
        requestString += "\"signer\":\"" + HttpUtility.JavaScriptStringEncode(email) + "\",";
        requestString += "\"content\":\"" + HttpUtility.JavaScriptStringEncode(json) + "\",";
        requestString += "\"format\":\"json\"";
        requestString += "}";
        byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(requestString);

        // Basic auth code starts
        byte[] authBytes = System.Text.Encoding.ASCII.GetBytes(CLIENT_ID + ":" + CLIENT_SECRET);
        // Basic auth code ends

        // Send data
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BASE_URL + "/upload");

        // Basic auth code starts
        request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(authBytes));

        request.ContentType = "application/json";
        request.Method = "POST";
        // The request body must be written before GetResponse sends the request.
        using (Stream reqStream = request.GetRequestStream())
        {
            reqStream.Write(requestBytes, 0, requestBytes.Length);
            reqStream.Close();
        }

        string responseText = string.Empty;

        // Execute the request; wrapped in using() to auto-dispose of IDisposable objects in .NET < 4.5
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        {
            // Read response into a string; wrapped in using() to auto-dispose of IDisposable objects in .NET < 4.5
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                responseText = reader.ReadToEnd();
            }
        }

        writeToEnd(responseText);
    }

    private void writeToEnd(string Content)
    {
        // This discards any buffered page output, so the client receives only Content.
        Response.Clear();
        Response.Write(Content);
        // This ends page processing immediately, so no code after a writeToEnd call runs.
        Response.End();
    }
}
