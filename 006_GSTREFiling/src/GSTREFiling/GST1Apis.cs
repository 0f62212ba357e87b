using EvraNia.CommFunctions;
using System;

namespace GSTREFiling
{
    /// <summary>
    /// Pulls a return's sections from the portal one call at a time, as GST4Apis does for form 4,
    /// and stores each successful reply through usp_gst_GSTR1GSTN under the form number the web
    /// app reads it back with (1, 2, 2b, 3b); also saves a prepared return.
    /// </summary>
    public class GST1Apis
    {
        private GSTParameters gPara;
        private string webUrl = string.Empty;

        public GST1Apis(GSTParameters gstPara, string _webUrl)
        {
            gPara = gstPara;
            webUrl = _webUrl;
        }

        public GSTAPIResult GetGSTR1Data()
        {
            return GetSections("1", "1", new string[] { "B2B", "B2BA", "B2CL", "B2CLA", "B2CS", "B2CSA", "CDNR", "CDNRA", "CDNUR", "CDNURA", "EXP", "EXPA", "AT", "ATA", "TXP", "TXPA", "NIL", "HSNSUM", "DOCISS" });
        }

        public GSTAPIResult GetGSTR2Data()
        {
            return GetGSTR2Data("2a");
        }

        /// <summary>
        /// "2a" the inward supplies statement (stored as form 2), "2b" the ITC statement, "3b" the
        /// summary return.
        /// </summary>
        public GSTAPIResult GetGSTR2Data(string sForm)
        {
            if (sForm == "2b")
                return GetSections("2b", "2b", new string[] { "GET2B" });
            if (sForm == "3b")
                return GetSections("3b", "3b", new string[] { "RETSUM" });
            return GetSections("2a", "2", new string[] { "B2B", "B2BA", "CDN", "CDNA", "ISD", "ISDA", "TDS", "TCS", "IMPG", "IMPGSEZ" });
        }

        /// <summary>
        /// The client's quarterly-filing (QRMP) option for the year.
        /// </summary>
        public GSTAPIResult GetQRMPData()
        {
            return GetSections("QRMP", "QRMP", new string[] { "OPTIN" });
        }

        public GSTAPIResult SaveGstr1(string Jsontext)
        {
            return SaveReturn("1", Jsontext);
        }

        public GSTAPIResult SaveGstr3B(string Jsontext)
        {
            return SaveReturn("3b", Jsontext);
        }

        private GSTAPIResult SaveReturn(string FormNo, string Jsontext)
        {
            GSTApis gstapi = new GSTApis(this.gPara, this.webUrl);
            GSTApis.CallPara _callpara = new GSTApis.CallPara();
            _callpara._apiaction = "RETSAVE";
            _callpara._apiformno = FormNo;
            _callpara._apimethod = "POST";
            _callpara._apidata = Jsontext;
            GSTApis.CallResult _callresult = gstapi.CallApi(_callpara);

            GSTAPIResult _return = new GSTAPIResult();
            _return.Response = _callresult.Response;
            if (_callresult.Status == GSTApis.CallResultStatus.SUCCESS)
                _return.Status = GSTAPIResultStatus.Success;
            else if (_callresult.Status == GSTApis.CallResultStatus.OTP_REQUESTED)
                _return.Status = GSTAPIResultStatus.OTPNeeded;
            else if (_callresult.Status == GSTApis.CallResultStatus.INVALIDOTP)
                _return.Status = GSTAPIResultStatus.OTPIncorrect;
            else
            {
                _return.Status = GSTAPIResultStatus.Error;
                _return.ErrorMessage = _callresult.Response;
            }
            return _return;
        }

        /// <summary>
        /// An OTP prompt, a wrong OTP or a failed request stops the run; an error reply on one
        /// section is recorded and the next section is still asked for.
        /// </summary>
        private GSTAPIResult GetSections(string ApiFormNo, string FormNo, string[] st)
        {
            GSTAPIResult _return = new GSTAPIResult();
            _return.Response = "OK";

            for (int i = 0; i < st.Length; i++)
            {
                GSTApis gstapi = new GSTApis(this.gPara, this.webUrl);
                GSTApis.CallPara _callpara = new GSTApis.CallPara();
                _callpara._apiaction = st[i];
                _callpara._apiformno = ApiFormNo;
                _callpara._apimethod = "GET";

                GSTApis.CallResult _callresult = gstapi.CallApi(_callpara);

                if (_callresult.Status == GSTApis.CallResultStatus.OTP_REQUESTED)
                {
                    _return.Status = GSTAPIResultStatus.OTPNeeded;
                    break;
                }
                else if (_callresult.Status == GSTApis.CallResultStatus.INVALIDOTP)
                {
                    _return.Status = GSTAPIResultStatus.OTPIncorrect;
                    break;
                }
                else if (_callresult.Status == GSTApis.CallResultStatus.SUCCESS)
                {
                    dataConnSQL _conn = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt16(gPara.sYear));
                    _conn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson",
                                        "UPJSON", gPara.sGstCodeNo, gPara.sPeriod, FormNo, _callpara._apiaction, _callresult.Response);
                    _return.res.Add(_callpara._apiaction, "SUCCESS~" + _callresult.Response);
                    if (_return.Status != GSTAPIResultStatus.Error)
                        _return.Status = GSTAPIResultStatus.Complete;
                }
                else if (_callresult.Status == GSTApis.CallResultStatus.APIERROR)
                {
                    _return.res.Add(_callpara._apiaction, "ERROR~" + _callresult.Response);
                    _return.Status = GSTAPIResultStatus.Error;
                    _return.ErrorMessage = _callresult.Response;
                }
                else
                {
                    _return.res.Add(_callpara._apiaction, "ERROR~" + _callresult.Response);
                    _return.Status = GSTAPIResultStatus.Error;
                    _return.ErrorMessage = _callresult.Response;
                    break;
                }
            }
            return _return;
        }
    }
}
