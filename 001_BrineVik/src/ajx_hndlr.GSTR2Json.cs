using System.IO;

public partial class BrineVik_GSTR1_ajx_hndlr
{
    /// <summary>
    /// GSTR-2 JSON ("generatejson2", "generatejson2file") or GSTR-4 JSON ("generatejson4") of the
    /// period, from the page handler's data, answered as GSTR4X_JSON answers: the JSON goes to a
    /// temp file named in Session["DocContent2"] and the answer is "SUCCESS".
    /// </summary>
    private void GSTR2_JSON()
    {
        year = int.Parse(nvc["year"]);
        period = int.Parse(nvc["period"]);
        string jsonText = _action == "generatejson4"
            ? new GSTRJson.GSTR4(_handler.GetDataGSTR4(codeNo, year, period)).GetJsonGSTR4(year, period, GSTExtLib.DB.ID, codeNo)
            : new GSTRJson.GSTR2(_handler.GetDataGSTR2(codeNo, year, period)).GetJsonGSTR2(year, period);
        string fileName = Path.GetTempFileName();
        File.WriteAllText(fileName, jsonText);
        Session["DocContent2"] = fileName;
        Response.Clear();
        Response.Write("SUCCESS");
        Response.End();
    }
}
