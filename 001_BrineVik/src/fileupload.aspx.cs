/*
 * Receives a file upload chosen by the "dispatch" parameter. "tlydaybook" saves the first posted
 * file into a directory that ImportExportHandler creates for the code, year and period. WriteToEnd
 * ends the request, so each failed check stops processing at once.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;

public partial class BrineVik_fileupload : System.Web.UI.Page
{
    NameValueCollection nvc;

    string json;
    string codeNo;

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);
        if (string.IsNullOrEmpty(nvc["dispatch"]))
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }

        codeNo = nvc["CodeNo"];
        // The value is lowercased and trimmed, so "TlyDayBook " still selects the import.
        string action = nvc["dispatch"].ToLower().Trim();

        switch (action)
        {
            case "tlydaybook": processDirectImport(); break;
        }
    }

    private void processDirectImport()
    {
        checkMendatoryValues("year", "period");
        HttpFileCollection files = Request.Files;

        ImportExportHandler dscon = new ImportExportHandler(nvc["CodeNo"], int.Parse(nvc["year"]), int.Parse(nvc["period"]));
        string dir = dscon.CreateTallyDirectory();
        // Path.Combine returns an absolute FileName unchanged, and ".." segments can climb out of
        // dir; the next check catches both. For example, "..\x.txt" resolves to the parent
        // directory and is refused.
        string path = System.IO.Path.Combine(dir, nvc["FileName"]);
        if (!isWithinDirectory(dir, path))
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid file name !\"}";
            WriteToEnd(json);
        }
        // An existing file with the same name is replaced, and only Request.Files[0] is saved.
        if (System.IO.File.Exists(path)) System.IO.File.Delete(path);
        Request.Files[0].SaveAs(path);

        WriteToEnd("done");
    }

    private static bool isWithinDirectory(string dir, string path)
    {
        // An empty dir means the current directory. The trailing separator keeps a sibling such as
        // "tally2" from passing as inside "tally", and the comparison ignores case.
        string baseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir);
        if (!baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            baseFull += System.IO.Path.DirectorySeparatorChar;
        string fullPath = System.IO.Path.GetFullPath(path);
        return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
    }

    private void checkMendatoryValues(params string[] List)
    {
        // The first missing name ends the request, with that name in the message.
        foreach (string item in List)
            if (string.IsNullOrEmpty(nvc[item]))
            {
                json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url. Required parameter [" + item + "] is missing !\"}";
                WriteToEnd(json);
            }
    }

    private void WriteToEnd(string Content)
    {
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }
}
