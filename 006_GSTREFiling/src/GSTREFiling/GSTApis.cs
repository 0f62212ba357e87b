using System;
using System.IO;
using System.Net;
using System.Text;

namespace GSTREFiling
{
    /// <summary>
    /// One call to the GST API service at the given address (a setting of the caller: the web
    /// app or the GSP gateway, never a fixed host). The call is made in the gateway's form,
    /// action=gstr_get or gstr_post with the section as action2, and the reply is sorted the way
    /// the web app's own GSTApis sorts it.
    /// </summary>
    public class GSTApis
    {
        public class CallPara
        {
            public string _apiaction = "";
            public string _apiformno = "";
            public string _apimethod = "GET";
            public string _apidata = "";
        }

        public enum CallResultStatus
        {
            SUCCESS,
            OTP_REQUESTED,
            INVALIDOTP,
            APIERROR,
            REQERROR,
        }

        public class CallResult
        {
            public CallResultStatus Status;
            public string Response = "";
        }

        private GSTParameters gPara;
        private string webUrl = string.Empty;

        public GSTApis(GSTParameters gstPara, string _webUrl)
        {
            gPara = gstPara;
            webUrl = _webUrl ?? "";
        }

        public CallResult CallApi(CallPara _callpara)
        {
            bool bPost = _callpara._apimethod.ToUpper() == "POST" || _callpara._apimethod.ToUpper() == "PUT";
            string sUrl = webUrl + (webUrl.IndexOf('?') < 0 ? "?" : (webUrl.EndsWith("?") || webUrl.EndsWith("&") ? "" : "&"));
            sUrl += "action=" + (bPost ? "gstr_post" : "gstr_get");
            sUrl += "&gstin=" + Uri.EscapeDataString(gPara.sGSTIN);
            sUrl += "&action2=" + Uri.EscapeDataString(_callpara._apiaction);
            sUrl += "&form=" + Uri.EscapeDataString(_callpara._apiformno);
            sUrl += "&ret_period=" + gPara.sRetPeriod;
            sUrl += "&gstuid=" + Uri.EscapeDataString(gPara.sGSTUID);
            if (gPara.sGSTIN.Length >= 2)
                sUrl += "&stateid=" + gPara.sGSTIN.Substring(0, 2);
            sUrl += "&codeno=" + Uri.EscapeDataString(gPara.sGstCodeNo ?? "");
            if (gPara.sOTP != "")
                sUrl += "&otp=" + Uri.EscapeDataString(gPara.sOTP);

            CallResult _result = new CallResult();
            string sOut;
            try
            {
                HttpWebRequest wReq = (HttpWebRequest)WebRequest.Create(sUrl);
                wReq.Method = bPost ? "POST" : "GET";
                wReq.Timeout = 900000;
                if (bPost && !string.IsNullOrEmpty(_callpara._apidata))
                {
                    byte[] paramAsBytes = Encoding.UTF8.GetBytes(_callpara._apidata);
                    wReq.ContentType = "application/json";
                    wReq.ContentLength = paramAsBytes.Length;
                    using (Stream requestStream = wReq.GetRequestStream())
                        requestStream.Write(paramAsBytes, 0, paramAsBytes.Length);
                }
                using (HttpWebResponse wResp = (HttpWebResponse)wReq.GetResponse())
                using (StreamReader sr = new StreamReader(wResp.GetResponseStream()))
                    sOut = sr.ReadToEnd();
            }
            catch (Exception ex)
            {
                _result.Status = CallResultStatus.REQERROR;
                _result.Response = "ReqError:" + ex.Message;
                return _result;
            }

            _result.Response = sOut;
            string sLower = sOut.ToLower();
            if (sLower.Contains("request otp") || sLower.Contains("not a valid gsp") || sOut == "REQTOKEN")
                _result.Status = CallResultStatus.OTP_REQUESTED;
            else if (sLower.Contains("invalid otp") || sOut == "INVALIDOTP")
                _result.Status = CallResultStatus.INVALIDOTP;
            else if (sLower.StartsWith("error") || sOut.StartsWith("ReqError"))
                _result.Status = CallResultStatus.APIERROR;
            else
                _result.Status = CallResultStatus.SUCCESS;
            return _result;
        }
    }
}
