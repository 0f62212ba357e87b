using System.Data;
using System.Web;
using RTFDoc;

namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {
        // For ANNEXURE A (form 20; the report page calls it as it calls CreateAnnexureBReport for
        // form 21). The same steps as Annexure-B: landscape at 15800, the title, then the form's
        // rows through SetData_AnnexurA, which prints both annexures. The line under the title is
        // the form's Description from the "form" table, as CreateReport prints it.
        public string CreateAnnexureAReport(string ClientId, DataSet ds)
        {
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "Start print");
            DataTable dtmain = ds.Tables[0];
            dtforms = ds.Tables["form"];
            dtIds.Columns.Add(new DataColumn("Id", typeof(int)));

            CreateRtfFlie("~/BrineVik/WordReports/ADT1.rtf");
            pageorientation = 1;
            TableTotalWidth = 15800;
            objRtf.PageSettings(ref pageorientation, ref LeftMargin,
                          ref RightMargin, ref TopMargin,
                          ref BotMargin, ref FirstPage,
                          ref col136printer, ref samefontforwhole, ref shirnk);

            FontSizeRTF = "14";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            objRtf.Alignment("C");
            objRtf.FontBold(ref bTrue);
            TypeText("Annexure-A");
            objRtf.NewParaGraph(); objRtf.NewParaGraph();
            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            if (dtforms.Rows[0]["Description"].ToString() != "")
            {
                TypeText(dtforms.Rows[0]["Description"].ToString());
                objRtf.NewParaGraph(); objRtf.NewParaGraph();
            }
            objRtf.FontBold(ref bFalse);

            bool IsTaxAnnex3 = false;
            SetData_AnnexurA(ds, dtmain, ref IsTaxAnnex3);
            if (IsTaxAnnex3)
            { objRtf.EndTable(); IsTaxAnnex3 = false; }

            string msgout = GetRtfString();
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "End");
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "*******************");
            return msgout;
        }
    }
}
