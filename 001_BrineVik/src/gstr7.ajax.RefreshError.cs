using System;

public partial class BrineVik_GSTR7_gstr7_ajax
{
    /// <summary>
    /// Builds the GSTR-1 JSON of the period again, as GST_ajax_jsonHandler.GetGstr1Str does, so
    /// that the error list kept in Session["Gstr1Errortbl"] (read by the export and the bulk
    /// replace of this page) shows the errors left after the bulk fixes; with none left it is
    /// removed.
    /// </summary>
    private void refresherror()
    {
        GSTRJson.GSTR1 gstr1 = new GSTRJson.GSTR1(new GstFun().GetGstr1Data(sCodeNo, Convert.ToInt32(Year), Period), sCodeNo);
        gstr1.GetJSON(Convert.ToInt32(Year), Period);
        if (gstr1.tblError.Rows.Count > 0)
            Session["Gstr1Errortbl"] = gstr1.tblError;
        else
            Session.Remove("Gstr1Errortbl");
        SendResponse("{\"status\":\"success\"}");
    }
}
