/*
 * Serves the ICEGATE form through two entry points. Load answers "load" with the data from
 * GetICEGATE (nulls kept) and "GetStruct" with a scripted list of page steps. LoadPartyOut accepts
 * a posted JSON body and passes it to the inherited saveICEGATE. Each month's steps in the script
 * end with a log call whose URL carries ActionType=SaveICEGATE and that month's index as Period.
 * LoadPartyOut matches that action case-insensitively, so the script's output flows back into the
 * save path.
 */
using GstHandler.Repository;
using Handler;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web;
using System.IO;

using System;
using System.Collections.Generic;


namespace GstHandler.Controller.OnLineForms
{
    public class ICEGATE : repOtherForm, ICTRLHandler, ICTRLPartyOut
    {

        public void Load()
        {
            switch (HandlerCommon.nvc["ActionType"].ToString())
            {
                case "load": HandlerCommon.Resp.data = HandlerCommon.SerializeObject(GetICEGATE(), NullValueHandling.Include); break;
                case "GetStruct": GetStruct(); break;
                default: HandlerCommon.Resp.status = enstatus.Fail; HandlerCommon.Resp.msg = "Invalid Request"; break;
            }
        }

        public void LoadPartyOut()
        {
            if (HandlerCommon.nvc["ActionType"].ToString().ToLower() == "saveicegate")
            {
                Saveicegate();
            }
            else
            {
                HandlerCommon.Resp.status = enstatus.Fail;
                HandlerCommon.Resp.msg = "Invalid Request";
            }
        }

        private void Saveicegate()
        {
            // A missing or empty query value becomes an empty string. Within this method these
            // values only feed the log lines.
            string codeno = string.IsNullOrEmpty(HandlerCommon.nvc["codeno"]) ? "" : HandlerCommon.nvc["codeno"].ToString();
            string finyear = string.IsNullOrEmpty(HandlerCommon.nvc["Finyear"]) ? "" : HandlerCommon.nvc["Finyear"].ToString();
            string Period = string.IsNullOrEmpty(HandlerCommon.nvc["Period"]) ? "" : HandlerCommon.nvc["Period"].ToString();
            string bodyStr = "";
            // The raw request body is read to the end and parsed as a JObject. Malformed JSON
            // throws before saveICEGATE runs, but after the body has already been logged.
            using (StreamReader reader = new StreamReader(HttpContext.Current.Request.InputStream))
            {
                bodyStr = reader.ReadToEnd();
            }
            Log(codeno, "come in with parameter codeno=" + codeno + ", finyear=" + finyear + " and period=" + Period);
            Log(codeno, bodyStr);
            JObject jObject = JsonConvert.DeserializeObject<JObject>(bodyStr);
            Log(codeno, "saveICEGATE function called");
            saveICEGATE(jObject);
        }
        private void GetStruct()
        {
            D_Object m = new Handler.D_Object();
            // The script ends with logout, window close and the completion message. The serializer
            // below drops null properties from it.
            m.Logout = true;
            m.CloseWindow = true; m.msg = "Proccess Complete";
            m.Menu1 = "Services"; m.Menu2 = "Refunds"; m.Menu3 = "Track status of invoice data to be shared with ICEGATE";
            m.bind = new List<Handler.D_Bind>();
            // One pass runs per month index from 1 to 12, read from the inherited month array. The
            // year option is clicked on every pass. For Finyear 2017, indexes 4 to 6 add nothing
            // more, so nine months are read that year and twelve in any other year.
            for (int i = 1; i <= 12; i++)
            {
                m.Add(D_en_searchBy.Xpath, "//select[@name='fin']/option[contains(.,'" + HandlerCommon.Finyear.ToString() + "')]", D_en_Act.Click);
                if (!(HandlerCommon.Finyear == 2017 && (i >= 4 && i <= 6)))
                {
                    m.Add(D_en_searchBy.Xpath, "//select[@name='mon']/option[contains(.,'" + month[i].ToString() + "')]", D_en_Act.Click);
                    m.Add(D_en_searchBy.Xpath, "//button[contains(.,'Search')]", D_en_Act.Click);
                    m.Add(D_en_searchBy.SingleCSS, "LOADER", D_en_Act.AngularWaitHide, "Please wait...");
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table", D_en_Act.Exists);
                    // The jump attribute and the value "14" attach to the existence check just
                    // added, so these calls must stay directly after that Add.
                    m.LastBindAttrC("jump");
                    m.LastBindAttrI("14");
                    // Rows 1 to 4 of the result table, columns 1 to 3, are read into named values:
                    // a count, an amount and a cess amount for each row.
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table/tbody/tr[1]/td[1]", D_en_Act.GetText,"gsttotinv_count");
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table/tbody/tr[1]/td[2]", D_en_Act.GetText,"gsttotinv_Amount");
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table/tbody/tr[1]/td[3]", D_en_Act.GetText,"gsttotinv_CessAmount");
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table/tbody/tr[2]/td[1]", D_en_Act.GetText, "gstsentinv_count");
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table/tbody/tr[2]/td[2]", D_en_Act.GetText, "gstsentinv_Amount");
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table/tbody/tr[2]/td[3]", D_en_Act.GetText, "gstsentinv_CessAmount");
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table/tbody/tr[3]/td[1]", D_en_Act.GetText, "igFailinv_count");
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table/tbody/tr[3]/td[2]", D_en_Act.GetText, "igFailinv_Amount");
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table/tbody/tr[3]/td[3]", D_en_Act.GetText, "igFailinv_CessAmount");
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table/tbody/tr[4]/td[1]", D_en_Act.GetText, "igrejinv_count");
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table/tbody/tr[4]/td[2]", D_en_Act.GetText, "igrejinv_Amount");
                    m.Add(D_en_searchBy.Xpath, "//div[@ng-if='invTblFlag']//table/tbody/tr[4]/td[3]", D_en_Act.GetText, "igrejinv_CessAmount");
                    m.Add("", D_en_Act.Log);
                    // The callback carries codeno, Finyear and the month index i as Period, which
                    // are the query values Saveicegate reads and logs.
                    m.LastBindAttrURL("BrineVik/WebDriverService.ashx?pg=ICEGATE&ActionType=SaveICEGATE&codeno=" + HandlerCommon.codeno + "&Finyear=" + HandlerCommon.Finyear.ToString() + "&Period=" + i.ToString());
                    // Going back and then waiting for the loader to hide returns to the search
                    // form before the next pass selects its year and month.
                    m.Add("", D_en_Act.Back);
                    m.Add(D_en_searchBy.SingleCSS, "LOADERHIDE", D_en_Act.AngularWaitHide);
                }
            }
            JsonSerializerSettings settings = new JsonSerializerSettings() { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Ignore };
            HandlerCommon.Resp.data = JsonConvert.SerializeObject(m, settings);
        }
    }
}
