/*
 * Fetches GSTR-4 return data from the GST API one section at a time and saves each successful
 * section's JSON to the database through a stored procedure. GetGSTR4Data walks a fixed list of
 * section action codes, makes a new GSTApis with the shared parameters and web URL for each call,
 * and merges every outcome into one GSTAPIResult. An OTP request, an invalid OTP or any other
 * unhandled status stops the loop, while an API error is recorded and the loop goes on.
 */
using EvraNia.CommFunctions;
using GSTREFiling;
using System;

namespace GSTREFiling
{
    class GST4Apis
    {
        private GSTParameters gPara;
        private string webUrl = string.Empty;

        public GST4Apis(GSTParameters gstPara,string _webUrl)
        {
            gPara = gstPara;
            webUrl = _webUrl;
        }

        public GSTAPIResult GetGSTR4Data()
        {
            // Each code is sent as the action with form number 4, and this order decides which
            // sections are fetched before any early stop.
            string[] st = new string[] { "4TXOS", "4TXOSA", "4B2B", "4B2BUR", "4IMPS", "4CDNR", "4CDNUR", "4AT", "4TXP", "4B2BA", "4B2BURA", "4IMPSA","4CDNRA", "4CDNURA", "4ATA", "4TXPA" };

            GSTAPIResult _return = new GSTAPIResult();
            _return.Response = "OK";

            for (int i = 0; i < st.Length; i++)
            {
                GSTApis gstapi = new GSTApis(this.gPara,this.webUrl);
                GSTApis.CallPara _callpara = new GSTApis.CallPara();
                _callpara._apiaction = st[i];
                _callpara._apiformno = "4";
                _callpara._apimethod = "GET";

                GSTApis.CallResult _callresult = gstapi.CallApi(_callpara);

                if (_callresult.Status == GSTApis.CallResultStatus.OTP_REQUESTED)
                {
                    // Setting i to the length ends the loop after this pass, so later sections are
                    // not requested, but sections already saved stay saved.
                    i = st.Length;
                    _return.Status = GSTAPIResultStatus.OTP_REQUESTED;
                }
                else if (_callresult.Status == GSTApis.CallResultStatus.INVALIDOTP)
                {
                    i = st.Length;
                    _return.Status = GSTAPIResultStatus.INVALIDOTP;
                }
                else if (_callresult.Status == GSTApis.CallResultStatus.SUCCESS)
                {
                    dataConnSQL _conn = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt16(gPara.sYear));
                    string _gstjson = "";
                    string Qtyp = "UPJSON";
                    string FormNo = "4";
                    _gstjson=_callresult.Response;

                    // The tilde-separated names match the values by position, and FLD carries the
                    // section code.
                    _conn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson",
                                        Qtyp, gPara.sGstCodeNo, gPara.sPeriod, FormNo, _callpara._apiaction, _gstjson);

                    // The codes in st are distinct, so Add never gets a duplicate key within one
                    // run.
                    _return.res.Add(_callpara._apiaction, "SUCCESS~" + _callresult.Response);
                    // An earlier section's API error is kept in Status; res records each section.
                    if (_return.Status != GSTAPIResultStatus.ERROR)
                        _return.Status = GSTAPIResultStatus.SUCCESS;
                }
                else if (_callresult.Status == GSTApis.CallResultStatus.APIERROR)
                {
                    _return.res.Add(_callpara._apiaction, "ERROR~" + _callresult.Response);
                    _return.Status = GSTAPIResultStatus.ERROR;
                    // Only the last API error's text is kept here.
                    _return.ErrorMessage = _callresult.Response;
                }
                else
                {
                    i = st.Length;
                    _return.Status = GSTAPIResultStatus.ERROR;
                }
            }
            return _return;
        }
    }
}
