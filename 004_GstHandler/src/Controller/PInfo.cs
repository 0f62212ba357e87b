/*
 * Handles party-information requests for a GST handler, with all per-request state shared through
 * HandlerCommon: nvc holds the incoming values, codeno names the party, and Resp carries the
 * status, message and data back. Load and LoadPartyOut read ActionType and route to bank lookup,
 * certificate upload, certificate download or a JSON import. ReadBackGRound turns a nested portal
 * payload into a RootPermanentInfo, choosing sections by form number, while ReadChrome takes a
 * body already in that shape; both end in repPartInfo.SavePermanentInfo. Certificate PDFs live
 * under ~/PData/MISC/<codeno>/, and BulkTransfer moves older files into that layout and registers
 * each one through DMSFunction.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using EvraNia.CommFunctions;
using Handler;
using GstHandler.Repository;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace GstHandler.Controller
{
    /// <summary>
    /// Implements both the ICTRLHandler entry point (Load) and the ICTRLPartyOut entry point
    /// (LoadPartyOut). It declares no fields, so every method works only on HandlerCommon statics
    /// and the members it reaches without qualification (repPartInfo, Log).
    /// </summary>
    public class PInfo : CtrlComman, ICTRLHandler, ICTRLPartyOut
    {
        /// <summary>
        /// Routes on ActionType with an exact, case-sensitive match, so "getbank" falls through to
        /// the default branch here. Each action writes into HandlerCommon.Resp rather than
        /// returning a value. Anything unmatched marks the response failed with "Invalid Request".
        /// </summary>
        public void Load()
        {
            switch (HandlerCommon.nvc["ActionType"].ToString())
            {
                case "GetBank":
                    // Serializes whatever repPartInfo.GetBank returns into a JSON string for
                    // Resp.data. Calling ToString on that string gives the same text back.
                    HandlerCommon.Resp.data = JsonConvert.SerializeObject(repPartInfo.GetBank()).ToString();
                    break;
                case "SaveCertificate":
                    SaveCertificate();
                    break;
                case "GetCertificate":
                    GetCertificate();
                    break;
                case "GetARNCertificate":
                    GetARNCertificate();
                    break;
                default:
                    HandlerCommon.Resp.status = Handler.enstatus.failed;
                    HandlerCommon.Resp.msg = "Invalid Request";
                    break;
            }
        }

        /// <summary>
        /// Second entry point, offering only certificate upload and the raw-body import. ActionType
        /// is lowercased first, so "SaveCertificate", "SAVECERTIFICATE" and "savecertificate" all
        /// reach SaveCertificate. The download actions are reachable only through Load.
        /// </summary>
        public void LoadPartyOut()
        {
            switch (HandlerCommon.nvc["ActionType"].ToString().ToLower())
            {
                case "savecertificate":
                    SaveCertificate();
                    break;
                case "readchrome":
                    ReadChrome();
                    break;
                default:
                    HandlerCommon.Resp.status = Handler.enstatus.failed;
                    HandlerCommon.Resp.msg = "Invalid Request";
                    break;
            }
        }
        /// <summary>
        /// Builds a two-part JSON payload for the dty taken from the request. Both lists come from
        /// GSTREFiling.ImportInfo for the same dty.
        /// </summary>
        private void SaveLoad()
        {
            string dty = HandlerCommon.nvc["dty"].ToString();

            GSTREFiling.ImportInfo o = new GSTREFiling.ImportInfo();
            JsonSerializerSettings js = new JsonSerializerSettings();
            js.Formatting = Formatting.None;
            // Null properties are left out of the output and no indentation is added, which keeps
            // the payload compact.
            js.NullValueHandling = NullValueHandling.Ignore;
            string data = JsonConvert.SerializeObject(o.GetRecodedic(dty), js);
            string data1 = JsonConvert.SerializeObject(o.GetRecodelistChrome(dty), js);
            // Both pieces are already JSON, so joining them as text gives one object, for example
            // {"grid" : [...],"ddl" : [...]}, without a second serialization pass.
            HandlerCommon.Resp.data = "{\"grid\" : " + data + ",\"ddl\" : " + data1 + "}";
        }

        /// <summary>
        /// Maps a portal JSON object into one RootPermanentInfo and saves it. JO is expected to
        /// carry ARNINFO, gstindetail, formNo and data. PStatus is set from the gstindetail "sts"
        /// value whenever gstindetail is non-empty. An empty JO does nothing: no log, no save, and
        /// PStatus keeps the value the caller passed in.
        /// </summary>
        public void ReadBackGRound(JObject JO, ref string PStatus)
        {
            if (JO.Count > 0)
            {
                // Logs the full incoming payload under the current codeno before any mapping, so
                // the raw input stays on record even if a later step throws.
                Log(HandlerCommon.codeno, JO.ToString());
                RootPermanentInfo pe = new RootPermanentInfo();

                // The ARN block is built only when ARNINFO is present and its subdt is non-empty.
                // Otherwise pe.A stays unset and the number and form fields are ignored.
                if (!HandlerCommon.IsNullOrEmpty(JO["ARNINFO"]))
                {
                    JObject jArn = (JObject)JO.Property("ARNINFO").Value;
                    string arndt = HandlerCommon.JOVal(jArn, "subdt", false);
                    if (arndt != "")
                    {
                        pe.A = new ARN();
                        pe.A.arnno = HandlerCommon.JOVal(jArn, "arn", false);
                        DateTime dtarn;
                        // The boolean result is not checked. The parsed value is reformatted as
                        // dd-MMM-yyyy, so a submission date of 5 March 2021 is stored as
                        // "05-Mar-2021", with the month abbreviation taken from the current
                        // culture.
                        HandlerCommon.TryParseDateTime(arndt, out dtarn);
                        pe.A.subdt = dtarn.ToString("dd-MMM-yyyy");
                        pe.A.frmno = HandlerCommon.JOVal(jArn, "frmno", false);
                    }
                }

                // When gstindetail has no properties, gstin, dty, rgdt and the trade name are left
                // unset, PStatus is untouched, and bnk stays the empty array created just below.
                JObject gst = (JObject)JO.Property("gstindetail").Value;
                JArray bnk = new JArray();
                string tnm = "";
                if (gst.Count > 0)
                {
                    pe.gstin = HandlerCommon.JOVal(gst, "gstin", false);
                    pe.dty = HandlerCommon.JOVal(gst, "dty", false);
                    pe.rgdt = HandlerCommon.JOVal(gst, "rgdt", false);
                    PStatus = HandlerCommon.JOVal(gst, "sts", false);
                    // Any dty that contains the phrase "Tax Collector" anywhere is cut down to
                    // exactly "Tax Collector". Other dty values pass through unchanged, and RegOpt
                    // later copies this normalized value.
                    if (pe.dty.Contains("Tax Collector"))
                    {
                        pe.dty = "Tax Collector";
                    }
                    tnm = HandlerCommon.JOVal(gst, "tradeNam", false);
                    // Profile bank details are taken only when the bankdtl text has no "errorCode"
                    // in it. Traces: a valid array is assigned to bnk; a missing bankdtl gives ""
                    // and so sets bnk to null; an error payload leaves bnk as the earlier empty
                    // array.
                    if ((!HandlerCommon.IsNullOrEmpty(gst["bankdtl"]) ? gst.Property("bankdtl").Value.ToString() : "").Contains("errorCode") == false)
                    { bnk = !HandlerCommon.IsNullOrEmpty(gst["bankdtl"]) ? (JArray)gst.Property("bankdtl").Value : null; }
                }
                // formNo is read from the top level of JO, not from gstindetail, and selects both
                // how data is unwrapped and which sections are mapped.
                string frmno = HandlerCommon.JOVal(JO, "formNo", false);
                Log(HandlerCommon.codeno, "tradeName found = " + tnm);
                // Maps the form number to a mode. "APLTD" or "ATDFC" gives 7, "APLTC" or "ATCFC"
                // gives 8, and every other value, including "APLFC" and an empty string, gives 1.
                // These three values are the only ones Frm can hold.
                int Frm = frmno == "APLTD" || frmno == "ATDFC" ? 7 : frmno == "APLTC" || frmno == "ATCFC" ? 8 : 1;
                // Only two form numbers have their sections nested one level deeper. For "ATDFC"
                // the sections sit under applnVO, and for "APLFC" under newRegVO. All other forms
                // read them directly from data.
                JObject jd = (JObject)JO.Property("data").Value;
                if (frmno == "ATDFC")
                { jd = (JObject)jd.Property("applnVO").Value; }
                if (frmno == "APLFC") { jd = (JObject)jd.Property("newRegVO").Value; }
                // Each section variable is null when HandlerCommon.IsNullOrEmpty reports that key
                // as absent or empty. Every later block tests its variable first, so any section
                // may be missing without stopping the rest of the mapping.
                JObject jb = !HandlerCommon.IsNullOrEmpty(jd["bzdtls"]) ? (JObject)jd.Property("bzdtls").Value : null;
                JObject jr = !HandlerCommon.IsNullOrEmpty(jd["rgdtls"]) ? (JObject)jd.Property("rgdtls").Value : null;
                JArray jo = !HandlerCommon.IsNullOrEmpty(jd["opdtls"]) ? (JArray)jd.Property("opdtls").Value : null;
                JArray ja = !HandlerCommon.IsNullOrEmpty(jd["asgdtls"]) ? (JArray)jd.Property("asgdtls").Value : null;
                JObject jp = !HandlerCommon.IsNullOrEmpty(jd["ppbzdtls"]) ? (JObject)jd.Property("ppbzdtls").Value : null;
                JArray jr2 = !HandlerCommon.IsNullOrEmpty(jd["adbzdtls"]) ? (JArray)jd.Property("adbzdtls").Value : null;
                JObject jg = !HandlerCommon.IsNullOrEmpty(jd["gdssvcdtls"]) ? (JObject)jd.Property("gdssvcdtls").Value : null;
                JArray jbk = !HandlerCommon.IsNullOrEmpty(jd["bkacdtls"]) ? (JArray)jd.Property("bkacdtls").Value : null;
                JObject jai = !HandlerCommon.IsNullOrEmpty(jd["arepdtls"]) ? (JObject)jd.Property("arepdtls").Value : null;
                JObject jddo = !HandlerCommon.IsNullOrEmpty(jd["ddo"]) ? (JObject)jd.Property("ddo").Value : null;
                Log(HandlerCommon.codeno, "FRM = " + Frm);
                // Without bzdtls no PermanentInfo is created at all, but promoters, signatories,
                // addresses, goods, banks and DDO are still mapped and saved.
                if (jb != null)
                {
                    // In mode 1 the business details sit one level down, under bzdtls.bzdtlsbz,
                    // and carry their own state, district, jurisdiction, name and PAN fields.
                    if (Frm == 1)
                    {
                        pe.PI = new PermanentInfo();
                        JObject jrb = (JObject)jb.Property("bzdtlsbz").Value;
                        pe.PI.BusComDt = HandlerCommon.JOVal(jrb, "cmbzdt", false);
                        pe.PI.RegLiaDt = HandlerCommon.JOVal(jrb, "librgdt", false);
                        pe.PI.RegStateCode = HandlerCommon.JOVal(jrb, "stcd", false);
                        // Both lists are fetched once for the registration state and then searched
                        // by code. An empty or unknown state code simply makes the searches below
                        // find nothing.
                        JArray ja2 = GSTBackGround.GetDistrict(pe.PI.RegStateCode);
                        JArray ja3 = GSTBackGround.GetWard(pe.PI.RegStateCode);
                        if (!HandlerCommon.IsNullOrEmpty(jrb["dst"]))
                        {
                            // Takes the first list entry whose "c" equals the given dst code and
                            // stores its "n" value as the district. If no entry matches,
                            // RegDistrictCode is left unset rather than falling back to the raw
                            // code.
                            JObject js2 = HandlerCommon.SearchListFristObject(ja2, "c", HandlerCommon.JOVal(jrb, "dst", false));
                            if (!HandlerCommon.IsNullOrEmpty(js2))
                            {
                                pe.PI.RegDistrictCode = js2.Property("n").Value.ToString();
                            }
                        }
                        if (!HandlerCommon.IsNullOrEmpty(jrb["sj"]))
                        {
                            JObject js3 = (JObject)jrb.Property("sj").Value;
                            // The ward is matched against sj.stjdno in the same way as the
                            // district. Again, a failed match leaves RegSectorWard unset.
                            JObject js2 = HandlerCommon.SearchListFristObject(ja3, "c", HandlerCommon.JOVal(js3, "stjdno", false));
                            if (!HandlerCommon.IsNullOrEmpty(js2))
                            {
                                pe.PI.RegSectorWard = js2.Property("n").Value.ToString();
                            }
                        }
                        // These three codes default to empty strings, so a payload without cj
                        // yields "" rather than null for each of them.
                        pe.PI.CommissionerateCode = "";
                        pe.PI.DivisionCode = "";
                        pe.PI.RangeCode = "";
                        if (!HandlerCommon.IsNullOrEmpty(jrb["cj"]))
                        {
                            JObject jp1 = (JObject)jrb.Property("cj").Value;
                            pe.PI.CommissionerateCode = HandlerCommon.JOVal(jp1, "comrtcd", false);
                            pe.PI.DivisionCode = HandlerCommon.JOVal(jp1, "divsncd", false);
                            pe.PI.RangeCode = HandlerCommon.JOVal(jp1, "rangecd", false);
                        }
                        pe.PI.LegalName = HandlerCommon.JOVal(jrb, "lgnmbzst", false);
                        pe.PI.LegalNamePAN = HandlerCommon.JOVal(jrb, "lgnmbzpan", false);
                        // The trade name from gstindetail wins whenever it is non-empty. The trdnm
                        // value inside the business details is used only when gstindetail gave
                        // none.
                        if (tnm == "")
                        {
                            pe.PI.TradeName = HandlerCommon.JOVal(jrb, "trdnm", false);
                        }
                        else { pe.PI.TradeName = tnm; }
                        pe.PI.BusPAN = "";
                        if (!HandlerCommon.IsNullOrEmpty(jrb["pan"]))
                        {
                            JObject jp1 = (JObject)jrb.Property("pan").Value;
                            pe.PI.BusPAN = HandlerCommon.JOVal(jp1, "num", false);
                        }
                        // Only an exact "Y" counts as true. "N", an empty value and any other text
                        // all give 0.
                        pe.PI.IsRegCTP = HandlerCommon.JOVal(jrb, "iscasdl", false) == "Y" ? 1 : 0;
                        pe.PI.IsComposition = HandlerCommon.JOVal(jrb, "isopcmp", false) == "Y" ? 1 : 0;
                        pe.PI.RegReason = HandlerCommon.JOVal(jrb, "rslibrg", false);
                        // Both branches of this test give the cobz text, so GstStatus always
                        // equals the raw cobz value. IsPropiter stores that same value on the root
                        // object.
                        pe.PI.GstStatus = HandlerCommon.JOVal(jrb, "cobz", false) == "" ? "" : HandlerCommon.JOVal(jrb, "cobz", false);
                        pe.IsPropiter = HandlerCommon.JOVal(jrb, "cobz", false);
                        // All six registration flags are reset to 0 before the exrgdtls loop. As a
                        // result, only the types actually listed in exrgdtls end up as 1.
                        pe.PI.IsStateVatReg = 0;
                        pe.PI.IsCstReg = 0;
                        pe.PI.IsCentralExcise = 0;
                        pe.PI.IsServiceTax = 0;
                        pe.PI.IsCinReg = 0;
                        pe.PI.IsIecReg = 0;
                        // RegOpt and GSTIN_Date copy the root dty (already normalized) and rgdt,
                        // so they stay unset when gstindetail was empty.
                        pe.PI.RegOpt = pe.dty;
                        pe.PI.GSTIN_Date = pe.rgdt;
                        if (!HandlerCommon.IsNullOrEmpty(jb["exrgdtls"]))
                        {
                            // Each exrgdtls entry sets one flag and copies its id and dtreg. If a
                            // type appears twice, the later entry overwrites the earlier detail
                            // and date. Types that are not listed in the switch are skipped.
                            foreach (JObject ja11 in ((JArray)jb.Property("exrgdtls").Value).Children())
                            {
                                switch (HandlerCommon.JOVal(ja11, "ty", false))
                                {
                                    case "svat":
                                        pe.PI.IsStateVatReg = 1;
                                        pe.PI.StateVatRegDetail = HandlerCommon.JOVal(ja11, "id", false);
                                        pe.PI.StateVatRegDate = HandlerCommon.JOVal(ja11, "dtreg", false);
                                        break;
                                    case "cst":
                                        pe.PI.IsCstReg = 1;
                                        pe.PI.CstRegDetail = HandlerCommon.JOVal(ja11, "id", false);
                                        pe.PI.CstRegDate = HandlerCommon.JOVal(ja11, "dtreg", false);
                                        break;
                                    case "ce":
                                        pe.PI.IsCentralExcise = 1;
                                        pe.PI.CentralExciseRegDetail = HandlerCommon.JOVal(ja11, "id", false);
                                        pe.PI.CentralExciseRegDate = HandlerCommon.JOVal(ja11, "dtreg", false);
                                        break;
                                    case "svtax":
                                        pe.PI.IsServiceTax = 1;
                                        pe.PI.ServiceTaxRegDetail = HandlerCommon.JOVal(ja11, "id", false);
                                        pe.PI.ServiceTaxRegDate = HandlerCommon.JOVal(ja11, "dtreg", false);
                                        break;
                                    case "iec":
                                        pe.PI.IsIecReg = 1;
                                        pe.PI.IecregDetail = HandlerCommon.JOVal(ja11, "id", false);
                                        pe.PI.IecregDate = HandlerCommon.JOVal(ja11, "dtreg", false);
                                        break;
                                    case "cin":
                                        pe.PI.IsCinReg = 1;
                                        pe.PI.CinregDetail = HandlerCommon.JOVal(ja11, "id", false);
                                        pe.PI.CinRegDate = HandlerCommon.JOVal(ja11, "dtreg", false);
                                        break;
                                    // These four types are recognized but stored nowhere, so they
                                    // leave PermanentInfo unchanged.
                                    case "llpin":
                                        break;
                                    case "exact":
                                        break;
                                    case "seact":
                                        break;
                                    case "othr":
                                        break;
                                }
                            }
                        }
                        // When arepdtls is present, both rep indicators are set to the string "1".
                        // Each optional sub-object (pan, uid, tlphno, fxno) defaults to "" so that
                        // missing parts never leave nulls.
                        if (jai != null)
                        {
                            pe.PI.IsRegAutohrizedRep = "1";
                            pe.PI.IsAuth = "1";
                            pe.PI.TypeOfAuthorizedRep = HandlerCommon.JOVal(jai, "typAR", false);
                            pe.PI.AuthoRepEnrollmentId = HandlerCommon.JOVal(jai, "enrolmentId", false);
                            pe.PI.AuthoRepFirstName = HandlerCommon.JOVal(jai, "fn", false);
                            pe.PI.AuthoRepMiddleName = HandlerCommon.JOVal(jai, "mn", false);
                            pe.PI.AuthoRepLastName = HandlerCommon.JOVal(jai, "ln", false);
                            pe.PI.AuthoRepDesig_Status = HandlerCommon.JOVal(jai, "sts", false);
                            pe.PI.AuthoRepMobileNo = HandlerCommon.JOVal(jai, "mbno", false);
                            pe.PI.AuthoRepEmail = HandlerCommon.JOVal(jai, "em", false);
                            pe.PI.AuthoRepPAN = "";
                            pe.PI.AuthoRepAadhaar = "";
                            pe.PI.AuthoRepPhoneSTD = "";
                            pe.PI.AuthoRepPhone = "";
                            pe.PI.AuthoRepFaxSTD = "";
                            pe.PI.AuthoRepFax = "";
                            if (!HandlerCommon.IsNullOrEmpty(jai["pan"]))
                            {
                                JObject jp1 = (JObject)jai.Property("pan").Value;
                                pe.PI.AuthoRepPAN = HandlerCommon.JOVal(jp1, "num", false);
                            }
                            if (!HandlerCommon.IsNullOrEmpty(jai["uid"]))
                            {
                                JObject jp1 = (JObject)jai.Property("uid").Value;
                                pe.PI.AuthoRepAadhaar = HandlerCommon.JOVal(jp1, "num", false);
                            }
                            if (!HandlerCommon.IsNullOrEmpty(jai["tlphno"]))
                            {
                                JObject jp1 = (JObject)jai.Property("tlphno").Value;
                                pe.PI.AuthoRepPhoneSTD = HandlerCommon.JOVal(jp1, "stdCd", false);
                                pe.PI.AuthoRepPhone = HandlerCommon.JOVal(jp1, "telNum", false);
                            }
                            if (!HandlerCommon.IsNullOrEmpty(jai["fxno"]))
                            {
                                JObject jp1 = (JObject)jai.Property("fxno").Value;
                                pe.PI.AuthoRepFaxSTD = HandlerCommon.JOVal(jp1, "stdCd", false);
                                pe.PI.AuthoRepFax = HandlerCommon.JOVal(jp1, "fxNum", false);
                            }
                        }
                        else
                        {
                            // With no arepdtls, both indicators become the string "2" and none of
                            // the authorized-rep fields are filled.
                            pe.PI.IsRegAutohrizedRep = "2";
                            pe.PI.IsAuth = "2";
                        }
                    }
                    else if (Frm == 7 || Frm == 8)
                    {
                        // Modes 7 and 8 read business fields straight from bzdtls but take the
                        // state code, legal name and PAN from rgdtls. The same dtliabty value
                        // fills both RegLiaDt and dtliabty.
                        pe.PI = new PermanentInfo();
                        pe.PI.RegLiaDt = HandlerCommon.JOVal(jb, "dtliabty", false);
                        pe.PI.dtliabty = HandlerCommon.JOVal(jb, "dtliabty", false);
                        pe.PI.RegStateCode = HandlerCommon.JOVal(jr, "stcd", false);

                        // District and ward lookups run only for a non-empty state code. Their
                        // codes come from bzdtls dtcd and stjdno, where mode 1 uses dst and
                        // sj.stjdno instead.
                        if (pe.PI.RegStateCode != "")
                        {
                            JArray ja2 = GSTBackGround.GetDistrict(pe.PI.RegStateCode);
                            JArray ja3 = GSTBackGround.GetWard(pe.PI.RegStateCode);
                            JObject js2 = HandlerCommon.SearchListFristObject(ja2, "c", HandlerCommon.JOVal(jb, "dtcd", false));
                            if (!HandlerCommon.IsNullOrEmpty(js2))
                            {
                                pe.PI.RegDistrictCode = js2.Property("n").Value.ToString();
                            }
                            js2 = HandlerCommon.SearchListFristObject(ja3, "c", HandlerCommon.JOVal(jb, "stjdno", false));
                            if (!HandlerCommon.IsNullOrEmpty(js2))
                            {
                                pe.PI.RegSectorWard = js2.Property("n").Value.ToString();
                            }
                        }
                        pe.PI.CommissionerateCode = "";
                        pe.PI.DivisionCode = "";
                        pe.PI.RangeCode = "";
                        if (!HandlerCommon.IsNullOrEmpty(jb["cj"]))
                        {
                            JObject jp1 = (JObject)jb.Property("cj").Value;
                            pe.PI.CommissionerateCode = HandlerCommon.JOVal(jp1, "comrtcd", false);
                            pe.PI.DivisionCode = HandlerCommon.JOVal(jp1, "divsncd", false);
                            pe.PI.RangeCode = HandlerCommon.JOVal(jp1, "rangecd", false);
                        }
                        pe.PI.TradeName = HandlerCommon.JOVal(jb, "trdnm", false);
                        // In these modes the casual-dealer flag is fixed at 0, composition is
                        // fixed at 1 and the reason is blank, whatever the payload says.
                        pe.PI.IsRegCTP = 0;
                        pe.PI.IsComposition = 1;
                        pe.PI.RegReason = "";
                        pe.PI.GstStatus = HandlerCommon.JOVal(jb, "cobz", false) == "" ? "" : HandlerCommon.JOVal(jb, "cobz", false);
                        pe.IsPropiter = HandlerCommon.JOVal(jb, "cobz", false);
                        pe.PI.RegOpt = pe.dty;
                        pe.PI.GSTIN_Date = pe.rgdt;
                        // The legal names and BusPAN are filled only when rgdtls exists. BusPAN
                        // comes from the aspan string rather than from a nested pan object.
                        if (jr != null)
                        {
                            pe.PI.LegalName = HandlerCommon.JOVal(jr, "lgbznm", false);
                            pe.PI.LegalNamePAN = HandlerCommon.JOVal(jr, "lgbznm", false);
                            pe.PI.BusPAN = HandlerCommon.JOVal(jr, "aspan", false);
                        }
                    }
                }

                // Promoters and partners are mapped only in mode 1. Each opdtls entry becomes one
                // PromoterOrPartners, kept in the source order.
                if (jo != null && Frm == 1)
                {
                    pe.PP = new List<PromoterOrPartners>();
                    foreach (JObject jdt in jo.Children())
                    {
                        PromoterOrPartners ps = new PromoterOrPartners();
                        ps.prFName = HandlerCommon.JOVal(jdt, "fn", false);
                        ps.prMName = HandlerCommon.JOVal(jdt, "mn", false);
                        ps.prLName = HandlerCommon.JOVal(jdt, "ln", false);
                        ps.prFFName = HandlerCommon.JOVal(jdt, "fhfn", false);
                        ps.prFMName = HandlerCommon.JOVal(jdt, "fhmn", false);
                        ps.prFLName = HandlerCommon.JOVal(jdt, "fhln", false);
                        DateTime dt;
                        // A parsed date of birth is stored with DateTime.ToString in its default
                        // culture format, not the dd-MMM-yyyy form used for the ARN date.
                        if (HandlerCommon.TryParseDateTime(HandlerCommon.JOVal(jdt, "dob", false), out dt))
                        {
                            ps.prDob = dt.ToString();
                        }
                        // Any resulting year before 1900 clears prDob to null. A date such as
                        // 01-01-1899 is therefore dropped even when it parsed.
                        if (dt.Year < 1900)
                            ps.prDob = null;
                        ps.prMobile = HandlerCommon.JOVal(jdt, "mbno", false);
                        ps.prEmail = HandlerCommon.JOVal(jdt, "em", false);
                        ps.PRdesign = HandlerCommon.JOVal(jdt, "dg", false);
                        // These contact and ID fields default to "", and each is overwritten only
                        // when its nested object is present.
                        ps.prStd = "";
                        ps.prPhone = "";
                        ps.PRPAN = "";
                        ps.prDin = "";
                        ps.prAadhar = "";
                        if (!HandlerCommon.IsNullOrEmpty(jdt["tlphno"]))
                        {
                            JObject js1 = (JObject)jdt.Property("tlphno").Value;
                            ps.prStd = HandlerCommon.JOVal(js1, "stdCd", false);
                            ps.prPhone = HandlerCommon.JOVal(js1, "telNum", false);
                        }
                        if (!HandlerCommon.IsNullOrEmpty(jdt["pan"]))
                        {
                            JObject js1 = (JObject)jdt.Property("pan").Value;
                            ps.PRPAN = HandlerCommon.JOVal(js1, "num", false);
                        }
                        if (!HandlerCommon.IsNullOrEmpty(jdt["din"]))
                        {
                            JObject js1 = (JObject)jdt.Property("din").Value;
                            ps.prDin = HandlerCommon.JOVal(js1, "num", false);
                        }
                        if (!HandlerCommon.IsNullOrEmpty(jdt["uid"]))
                        {
                            JObject js1 = (JObject)jdt.Property("uid").Value;
                            ps.prAadhar = HandlerCommon.JOVal(js1, "num", false);
                        }
                        ps.prpassport = HandlerCommon.JOVal(jdt, "ppno", false);
                        // Residential address fields are copied one-to-one except the city. The
                        // city is looked up in the state's district list by the dst code and falls
                        // back to the raw code itself, so an unmatched code "X" is stored as "X".
                        if (!HandlerCommon.IsNullOrEmpty(jdt["rsad"]))
                        {
                            JObject js1 = (JObject)jdt.Property("rsad").Value;
                            ps.PRAdd = HandlerCommon.JOVal(js1, "bno", false);
                            ps.prFloor = HandlerCommon.JOVal(js1, "flno", false);
                            ps.prBuldName = HandlerCommon.JOVal(js1, "bnm", false);
                            ps.prRoad = HandlerCommon.JOVal(js1, "st", false);
                            ps.prArea = HandlerCommon.JOVal(js1, "loc", false);
                            ps.PRState = HandlerCommon.JOVal(js1, "stcd", false);
                            JObject js2 = HandlerCommon.SearchListFristObject(GSTBackGround.GetDistrict(ps.PRState), "c", HandlerCommon.JOVal(js1, "dst", false));
                            if (!HandlerCommon.IsNullOrEmpty(js2))
                            {
                                ps.PRcity = js2.Property("n").Value.ToString();
                            }
                            else
                            {
                                ps.PRcity = HandlerCommon.JOVal(js1, "dst", false);
                            }
                            ps.PRpin = HandlerCommon.JOVal(js1, "pncd", false);
                        }
                        // As elsewhere, only an exact "Y" sets these flags to 1.
                        ps.prCitizen = HandlerCommon.JOVal(jdt, "iscitind", false) == "Y" ? 1 : 0;
                        ps.prAuthorised = HandlerCommon.JOVal(jdt, "isasg", false) == "Y" ? 1 : 0;
                        ps.prGender = HandlerCommon.JOVal(jdt, "gd", false);
                        pe.PP.Add(ps);
                    }
                }
                // Frm can only be 1, 7 or 8, so the mode test always holds and signatories are
                // mapped whenever asgdtls is present.
                if (ja != null && (Frm == 1 || Frm == 7 || Frm == 8))
                {
                    pe.AUT = new List<AuthorizedSignatory>();
                    foreach (JObject jdt in ja.Children())
                    {
                        AuthorizedSignatory ps = new AuthorizedSignatory();
                        ps.FirstName = HandlerCommon.JOVal(jdt, "fn", false);
                        ps.MiddleName = HandlerCommon.JOVal(jdt, "mn", false);
                        ps.LastName = HandlerCommon.JOVal(jdt, "ln", false);
                        ps.FatherFirstName = HandlerCommon.JOVal(jdt, "fhfn", false);
                        ps.FatherMiddleName = HandlerCommon.JOVal(jdt, "fhmn", false);
                        ps.FatherLastName = HandlerCommon.JOVal(jdt, "fhln", false);
                        DateTime dt;
                        // Unlike the promoter mapping, the signatory birth date has no year-1900
                        // cutoff. An unparsed value leaves BirthDate unset.
                        if (HandlerCommon.TryParseDateTime(HandlerCommon.JOVal(jdt, "dob", false), out dt))
                        {
                            ps.BirthDate = dt.ToString();
                        }
                        ps.Mobile = HandlerCommon.JOVal(jdt, "mbno", false);
                        ps.EMail = HandlerCommon.JOVal(jdt, "em", false);
                        ps.Designation = HandlerCommon.JOVal(jdt, "dg", false);
                        ps.Std = "";
                        ps.Phone = "";
                        ps.PAN = "";
                        ps.DIN = "";
                        ps.Aadhaar = "";
                        if (!HandlerCommon.IsNullOrEmpty(jdt["tlphno"]))
                        {
                            JObject js1 = (JObject)jdt.Property("tlphno").Value;
                            ps.Std = HandlerCommon.JOVal(js1, "stdCd", false);
                            ps.Phone = HandlerCommon.JOVal(js1, "telNum", false);
                        }
                        if (!HandlerCommon.IsNullOrEmpty(jdt["pan"]))
                        {
                            JObject js1 = (JObject)jdt.Property("pan").Value;
                            ps.PAN = HandlerCommon.JOVal(js1, "num", false);
                        }
                        if (!HandlerCommon.IsNullOrEmpty(jdt["din"]))
                        {
                            JObject js1 = (JObject)jdt.Property("din").Value;
                            ps.DIN = HandlerCommon.JOVal(js1, "num", false);
                        }
                        if (!HandlerCommon.IsNullOrEmpty(jdt["uid"]))
                        {
                            JObject js1 = (JObject)jdt.Property("uid").Value;
                            ps.Aadhaar = HandlerCommon.JOVal(js1, "num", false);
                        }
                        ps.Passport = HandlerCommon.JOVal(jdt, "ppno", false);
                        if (!HandlerCommon.IsNullOrEmpty(jdt["rsad"]))
                        {
                            JObject js1 = (JObject)jdt.Property("rsad").Value;
                            ps.FlatNo = HandlerCommon.JOVal(js1, "bno", false);
                            ps.Floor = HandlerCommon.JOVal(js1, "flno", false);
                            ps.Building = HandlerCommon.JOVal(js1, "bnm", false);
                            ps.Road = HandlerCommon.JOVal(js1, "st", false);
                            ps.VillageArea = HandlerCommon.JOVal(js1, "loc", false);
                            ps.StateCode = HandlerCommon.JOVal(js1, "stcd", false);
                            // Uses the same district lookup with raw-code fallback as the promoter
                            // address, keyed on this signatory's own state code.
                            JObject js2 = HandlerCommon.SearchListFristObject(GSTBackGround.GetDistrict(ps.StateCode), "c", HandlerCommon.JOVal(js1, "dst", false));
                            if (!HandlerCommon.IsNullOrEmpty(js2))
                            {
                                ps.CityDistrict = js2.Property("n").Value.ToString();
                            }
                            else
                            {
                                ps.CityDistrict = HandlerCommon.JOVal(js1, "dst", false);
                            }
                            ps.PIN = HandlerCommon.JOVal(js1, "pncd", false);
                        }
                        ps.IndianCitizen = HandlerCommon.JOVal(jdt, "iscitind", false) == "Y" ? 1 : 0;
                        // ispas marks the primary signatory. Nothing here checks how many entries
                        // carry "Y".
                        ps.IsPrimarySignatory = HandlerCommon.JOVal(jdt, "ispas", false) == "Y" ? 1 : 0;
                        ps.Gender = HandlerCommon.JOVal(jdt, "gd", false);
                        pe.AUT.Add(ps);
                    }
                }
                // ADD is created in every case, so the save receives an empty list, not null, when
                // there is no principal or additional place of business.
                pe.ADD = new List<Addresses>();
                // The principal place of business becomes the first entry in ADD. Additional
                // places are appended after it, and only in mode 1.
                if (jp != null && (Frm == 1 || Frm == 7 || Frm == 8))
                {
                    Addresses ads = new Addresses();
                    ads.addressid = 0;
                    // The address id, type and owner are fixed literal values, shared by every
                    // address built in this method.
                    ads.addresstyp = "9";
                    ads.addressof = "";
                    if (!HandlerCommon.IsNullOrEmpty(jp["add"]))
                    {
                        JObject jaa = (JObject)jp.Property("add").Value;
                        // Payload keys are crossed over on purpose: bno goes to flatno, flno goes
                        // to hno, and loc fills both area and city.
                        ads.flatno = HandlerCommon.JOVal(jaa, "bno", false);
                        ads.bunm = HandlerCommon.JOVal(jaa, "bnm", false);
                        ads.hno = HandlerCommon.JOVal(jaa, "flno", false);
                        ads.street = HandlerCommon.JOVal(jaa, "st", false);
                        ads.area = HandlerCommon.JOVal(jaa, "loc", false);
                        ads.postoffice = "";
                        ads.city = HandlerCommon.JOVal(jaa, "loc", false);
                        ads.taluka = "";
                        // The display state name comes from StateMaster.GetText for the stcd code,
                        // while statecode keeps the raw code.
                        ads.state = StateMaster.GetText("GC", HandlerCommon.JOVal(jaa, "stcd", false));
                        ads.statecode = HandlerCommon.JOVal(jaa, "stcd", false);

                        JArray ja3 = GSTBackGround.GetDistrict(ads.statecode);
                        JArray ja4 = GSTBackGround.GetWard(ads.statecode);
                        // The district name is resolved through the same district-list lookup used
                        // for PermanentInfo. An unmatched code leaves district unset here, with no
                        // raw-code fallback.
                        JObject js2 = HandlerCommon.SearchListFristObject(ja3, "c", HandlerCommon.JOVal(jaa, "dst", false));
                        if (!HandlerCommon.IsNullOrEmpty(js2))
                        {
                            ads.district = js2.Property("n").Value.ToString();
                        }
                        ads.pin = HandlerCommon.JOVal(jaa, "pncd", false);
                    }
                    // Phone and fax are read from their own nested objects and stay unset when
                    // those objects are missing. Mobile and email are read directly from contdtls.
                    if (!HandlerCommon.IsNullOrEmpty(jp["contdtls"]))
                    {
                        JObject jcd = (JObject)jp.Property("contdtls").Value;
                        if (!HandlerCommon.IsNullOrEmpty(jcd["tlphno"]))
                        {
                            JObject js1 = (JObject)jcd.Property("tlphno").Value;
                            ads.stdcode = HandlerCommon.JOVal(js1, "stdCd", false);
                            ads.phone1 = HandlerCommon.JOVal(js1, "telNum", false);
                        }
                        ads.mobile = HandlerCommon.JOVal(jcd, "mbno", false);
                        ads.mailid1 = HandlerCommon.JOVal(jcd, "em", false);
                        if (!HandlerCommon.IsNullOrEmpty(jcd["fxno"]))
                        {
                            JObject js1 = (JObject)jcd.Property("fxno").Value;
                            ads.fax = HandlerCommon.JOVal(js1, "fxNum", false);
                        }
                    }
                    // Every field the payload does not supply gets a fixed value. That includes
                    // the country "INDIA", a fixed title and both default and deleted flags set to
                    // false.
                    ads.phone2 = "";
                    ads.mailid2 = "";
                    ads.webaddress = "";
                    ads.changedt = null;
                    ads.oldadrid = 0;
                    ads.old_id = 0;
                    ads.policestationname = "";
                    ads.policestationadd = "";
                    ads.policecity = "";
                    ads.policestate = "0";
                    ads.policepin = "";
                    ads.country = "INDIA";
                    ads.is_samereadd = "false";
                    ads.is_eimport = false;
                    ads.addrstitle = "Ytyty";
                    ads.isdefault = false;
                    ads.isdeleted = false;
                    ads.Address = "";
                    ads.NaturePremises = HandlerCommon.JOVal(jp, "psnt", false);
                    // All thirteen activity flags start as "0" and switch to "1" only for codes
                    // found in ntbz.
                    string valt = "0";
                    string OTHR = valt;
                    string exp = valt;
                    string wco = valt;
                    string ose = valt;
                    string sre = valt;
                    string lbu = valt;
                    string oso = valt;
                    string sos = valt;
                    string bwh = valt;
                    string whd = valt;
                    string rbu = valt;
                    string wbu = valt;
                    string fmf = valt;
                    // Activity codes are read only in mode 1. In modes 7 and 8 every flag stays
                    // "0", so NatureBusActivity comes out as "0000000000NN000NNNNNNNNNN".
                    if (Frm == 1 && !HandlerCommon.IsNullOrEmpty(jp["ntbz"]))
                    {
                        foreach (var st in ((JArray)jp.Property("ntbz").Value).Children())
                        {
                            // The code "ESE" sets the ose flag. Unknown codes are ignored, and a
                            // repeated code just sets the same flag again.
                            switch (st.ToString())
                            {
                                case "FMF": fmf = "1"; break;
                                case "WBU": wbu = "1"; break;
                                case "RBU": rbu = "1"; break;
                                case "WHD": whd = "1"; break;
                                case "BWH": bwh = "1"; break;
                                case "SOS": sos = "1"; break;
                                case "OSO": oso = "1"; break;
                                case "LBU": lbu = "1"; break;
                                case "SRE": sre = "1"; break;
                                case "ESE": ose = "1"; break;
                                case "WCO": wco = "1"; break;
                                case "OTH": OTHR = "1"; break;
                                case "EXP": exp = "1"; break;
                            }
                        }
                    }
                    // Builds a fixed 25-character string: ten flags, "NN", three flags, then ten
                    // "N". For example, ntbz ["FMF","EXP"] gives "1000000000NN001NNNNNNNNNN".
                    // Changing the order here changes the meaning of every position after it.
                    ads.NatureBusActivity = fmf + wbu + rbu + whd + bwh + sos + oso + lbu + sre + ose + "NN" + wco + OTHR + exp +
                                            "NNNNNNNNNN";
                    pe.ADD.Add(ads);
                }
                // Each adbzdtls entry becomes its own Addresses, mapped exactly like the principal
                // place and appended in source order.
                if (jr2 != null && Frm == 1)
                {
                    foreach (JObject jdt in jr2.Children())
                    {
                        Addresses ads = new Addresses();
                        ads.addressid = 0;
                        ads.addresstyp = "9";
                        ads.addressof = "";
                        if (!HandlerCommon.IsNullOrEmpty(jdt["add"]))
                        {
                            JObject jaa = (JObject)jdt.Property("add").Value;
                            ads.flatno = HandlerCommon.JOVal(jaa, "bno", false);
                            ads.bunm = HandlerCommon.JOVal(jaa, "bnm", false);
                            ads.hno = HandlerCommon.JOVal(jaa, "flno", false);
                            ads.street = HandlerCommon.JOVal(jaa, "st", false);
                            ads.area = HandlerCommon.JOVal(jaa, "loc", false);
                            ads.postoffice = "";
                            ads.city = HandlerCommon.JOVal(jaa, "loc", false);
                            ads.taluka = "";
                            ads.state = StateMaster.GetText("GC", HandlerCommon.JOVal(jaa, "stcd", false));
                            ads.statecode = HandlerCommon.JOVal(jaa, "stcd", false);

                            JArray ja3 = GSTBackGround.GetDistrict(ads.statecode);
                            JArray ja4 = GSTBackGround.GetWard(ads.statecode);
                            JObject js2 = HandlerCommon.SearchListFristObject(ja3, "c", HandlerCommon.JOVal(jaa, "dst", false));
                            if (!HandlerCommon.IsNullOrEmpty(js2))
                            {
                                ads.district = js2.Property("n").Value.ToString();
                            }
                            ads.pin = HandlerCommon.JOVal(jaa, "pncd", false);
                        }
                        if (!HandlerCommon.IsNullOrEmpty(jdt["contdtls"]))
                        {
                            JObject jcd = (JObject)jdt.Property("contdtls").Value;
                            if (!HandlerCommon.IsNullOrEmpty(jcd["tlphno"]))
                            {
                                JObject js1 = (JObject)jcd.Property("tlphno").Value;
                                ads.stdcode = HandlerCommon.JOVal(js1, "stdCd", false);
                                ads.phone1 = HandlerCommon.JOVal(js1, "telNum", false);
                            }
                            ads.mobile = HandlerCommon.JOVal(jcd, "mbno", false);
                            ads.mailid1 = HandlerCommon.JOVal(jcd, "em", false);
                            if (!HandlerCommon.IsNullOrEmpty(jcd["fxno"]))
                            {
                                JObject js1 = (JObject)jcd.Property("fxno").Value;
                                ads.fax = HandlerCommon.JOVal(js1, "fxNum", false);
                            }

                        }
                        ads.phone2 = "";
                        ads.mailid2 = "";
                        ads.webaddress = "";
                        ads.changedt = null;
                        ads.oldadrid = 0;
                        ads.old_id = 0;
                        ads.policestationname = "";
                        ads.policestationadd = "";
                        ads.policecity = "";
                        ads.policestate = "0";
                        ads.policepin = "";
                        ads.country = "INDIA";
                        ads.is_samereadd = "false";
                        ads.is_eimport = false;
                        ads.addrstitle = "Ytyty";
                        ads.isdefault = false;
                        ads.isdeleted = false;
                        ads.Address = "";
                        ads.NaturePremises = HandlerCommon.JOVal(jdt, "psnt", false);
                        string valt = "0";
                        string OTHR = valt;
                        string exp = valt;
                        string wco = valt;
                        string ose = valt;
                        string sre = valt;
                        string lbu = valt;
                        string oso = valt;
                        string sos = valt;
                        string bwh = valt;
                        string whd = valt;
                        string rbu = valt;
                        string wbu = valt;
                        string fmf = valt;
                        // Additional places always read their ntbz codes, because this whole loop
                        // runs only in mode 1.
                        if (!HandlerCommon.IsNullOrEmpty(jdt["ntbz"]))
                        {
                            foreach (var st in ((JArray)jdt.Property("ntbz").Value).Children())
                            {
                                switch (st.ToString())
                                {
                                    case "FMF": fmf = "1"; break;
                                    case "WBU": wbu = "1"; break;
                                    case "RBU": rbu = "1"; break;
                                    case "WHD": whd = "1"; break;
                                    case "BWH": bwh = "1"; break;
                                    case "SOS": sos = "1"; break;
                                    case "OSO": oso = "1"; break;
                                    case "LBU": lbu = "1"; break;
                                    case "SRE": sre = "1"; break;
                                    case "ESE": ose = "1"; break;
                                    case "WCO": wco = "1"; break;
                                    case "OTH": OTHR = "1"; break;
                                    case "EXP": exp = "1"; break;
                                }
                            }
                        }
                        // Uses the same 25-character layout as the principal address, so both
                        // kinds of entry line up position for position.
                        ads.NatureBusActivity = fmf + wbu + rbu + whd + bwh + sos + oso + lbu + sre + ose + "NN" + wco + OTHR + exp +
                                                "NNNNNNNNNN";
                        pe.ADD.Add(ads);
                    }

                }

                // Goods, services and bank accounts are mapped only in mode 1. In modes 7 and 8,
                // GS and Bank are never assigned.
                if (Frm == 1)
                {
                    if (jg != null)
                    {
                        // GS is created whenever gdssvcdtls exists, so it can end up as an empty
                        // list when neither array is present.
                        pe.GS = new List<GoodsOrServices>();
                        if (!HandlerCommon.IsNullOrEmpty(jg["bzgddtls"]))
                        {
                            foreach (JObject jd1 in ((JArray)jg.Property("bzgddtls").Value).Children())
                            {
                                GoodsOrServices gs = new GoodsOrServices();
                                gs.Type = "G";
                                gs.DescGoods = HandlerCommon.JOVal(jd1, "hsncd", false);
                                // The HSN code is the first four characters of hsncd when it is
                                // longer than three. For example, "84713010" gives "8471" and "85"
                                // stays "85". The full value stays in DescGoods.
                                gs.HSNCode = gs.DescGoods.Length > 3 ? gs.DescGoods.Substring(0, 4) : gs.DescGoods;
                                pe.GS.Add(gs);
                            }
                        }
                        if (!HandlerCommon.IsNullOrEmpty(jg["bzsdtls"]))
                        {
                            foreach (JObject jd1 in ((JArray)jg.Property("bzsdtls").Value).Children())
                            {
                                GoodsOrServices gs = new GoodsOrServices();
                                gs.Type = "S";
                                //Servicescode and Servicedesc
                                gs.HSNCode = HandlerCommon.JOVal(jd1, "saccd", false);
                                // For services both fields come straight from the payload, with no
                                // truncation.
                                gs.DescGoods = HandlerCommon.JOVal(jd1, "sdes", false);
                                pe.GS.Add(gs);
                            }
                        }
                    }
                    // Bank accounts from bkacdtls take priority. The profile bank list from
                    // gstindetail is used only when bkacdtls is absent.
                    if (jbk != null)
                    {
                        Log(HandlerCommon.codeno, "come in bank details save");
                        pe.Bank = new List<Banks>();
                        foreach (JObject jd1 in jbk.Children())
                        {
                            Banks bnks = new Banks();
                            bnks.bank = HandlerCommon.JOVal(jd1, "bknm", false);
                            bnks.bankno = HandlerCommon.JOVal(jd1, "acno", false);
                            bnks.banktype = HandlerCommon.JOVal(jd1, "acty", false);
                            bnks.IFSCCode = HandlerCommon.JOVal(jd1, "ifsc", false);
                            // The bank address joins the bank name and branch address with a
                            // comma, so "X" and "Y" give "X,Y", and two empty values give ",".
                            bnks.bankad = HandlerCommon.JOVal(jd1, "bknm", false) + "," + HandlerCommon.JOVal(jd1, "brad", false);
                            pe.Bank.Add(bnks);
                        }
                    }
                    else if (bnk != null)
                    {
                        // Reached with an empty bnk when gstindetail was empty or bankdtl carried
                        // "errorCode", which produces an empty Bank list. A missing bankdtl makes
                        // bnk null, so this branch is skipped and Bank stays unset.
                        Log(HandlerCommon.codeno, "come in bank details of profile page save");
                        pe.Bank = new List<Banks>();
                        foreach (JObject jd1 in bnk.Children())
                        {
                            Banks bnks = new Banks();
                            bnks.bank = HandlerCommon.JOVal(jd1, "bknm", false);
                            bnks.bankno = HandlerCommon.JOVal(jd1, "acno", false);
                            bnks.banktype = HandlerCommon.JOVal(jd1, "acty", false);
                            bnks.IFSCCode = HandlerCommon.JOVal(jd1, "ifsc", false);
                            bnks.bankad = HandlerCommon.JOVal(jd1, "bknm", false) + "," + HandlerCommon.JOVal(jd1, "brad", false);
                            pe.Bank.Add(bnks);
                        }
                    }
                }
                // DDO details are mapped only in modes 7 and 8. A ddo section arriving in mode 1
                // is ignored.
                if (jddo != null)
                {
                    if (Frm == 7 || Frm == 8)
                    {
                        pe.DDO = new DDOs();
                        pe.DDO.DDOnm = HandlerCommon.JOVal(jddo, "fn", false);
                        pe.DDO.DDOMName = HandlerCommon.JOVal(jddo, "mn", false);
                        pe.DDO.DDOLName = HandlerCommon.JOVal(jddo, "ln", false);
                        pe.DDO.DDOFFName = HandlerCommon.JOVal(jddo, "fhfn", false);
                        pe.DDO.DDOFMName = HandlerCommon.JOVal(jddo, "fhmn", false);
                        pe.DDO.DDOFLName = HandlerCommon.JOVal(jddo, "fhln", false);
                        // The DDO date of birth is kept as the raw payload string, unlike the
                        // parsed dates used for promoters and signatories.
                        pe.DDO.DDODob = HandlerCommon.JOVal(jddo, "dob", false);
                        pe.DDO.DDOMobile = HandlerCommon.JOVal(jddo, "mbno", false);
                        pe.DDO.DDOEmail = HandlerCommon.JOVal(jddo, "em", false);
                        pe.DDO.DDOdesign = HandlerCommon.JOVal(jddo, "dg", false);
                        pe.DDO.DDOStd = "";
                        pe.DDO.DDOPhone = "";
                        pe.DDO.DDOPAN = "";
                        pe.DDO.DDODin = "";
                        pe.DDO.DDOAadhar = "";
                        if (!HandlerCommon.IsNullOrEmpty(jddo["tlphno"]))
                        {
                            JObject js1 = (JObject)jddo.Property("tlphno").Value;
                            pe.DDO.DDOStd = HandlerCommon.JOVal(js1, "stdCd", false);
                            pe.DDO.DDOPhone = HandlerCommon.JOVal(js1, "telNum", false);
                        }
                        if (!HandlerCommon.IsNullOrEmpty(jddo["pan"]))
                        {
                            JObject js1 = (JObject)jddo.Property("pan").Value;
                            pe.DDO.DDOPAN = HandlerCommon.JOVal(js1, "num", false);
                        }
                        if (!HandlerCommon.IsNullOrEmpty(jddo["uid"]))
                        {
                            JObject js1 = (JObject)jddo.Property("uid").Value;
                            pe.DDO.DDOAadhar = HandlerCommon.JOVal(js1, "num", false);
                        }
                        if (!HandlerCommon.IsNullOrEmpty(jddo["rsad"]))
                        {
                            JObject js1 = (JObject)jddo.Property("rsad").Value;
                            pe.DDO.DDOAdd = HandlerCommon.JOVal(js1, "bno", false);
                            // DDOFloor is always blank, and the city stores the raw dst code with
                            // no district lookup.
                            pe.DDO.DDOFloor = "";
                            pe.DDO.DDOBuldName = HandlerCommon.JOVal(js1, "bnm", false);
                            pe.DDO.DDORoad = HandlerCommon.JOVal(js1, "st", false);
                            pe.DDO.DDOArea = HandlerCommon.JOVal(js1, "loc", false);
                            pe.DDO.DDOState = HandlerCommon.JOVal(js1, "stcd", false);
                            pe.DDO.DDOcity = HandlerCommon.JOVal(js1, "dst", false);

                            pe.DDO.DDOpin = HandlerCommon.JOVal(js1, "pncd", false);
                        }
                        // DDOCitizen is the string "1" or "0", while DDOAuthorised is the integer
                        // 1 or 0.
                        pe.DDO.DDOCitizen = HandlerCommon.JOVal(jddo, "iscitind", false) == "Y" ? "1" : "0";
                        pe.DDO.DDOAuthorised = HandlerCommon.JOVal(jddo, "isasg", false) == "Y" ? 1 : 0;
                        pe.DDO.DDOGender = HandlerCommon.JOVal(jddo, "gd", false);
                    }
                }
                // Hands the assembled object to repPartInfo in a single call, after every section
                // has been filled.
                repPartInfo.SavePermanentInfo(pe);
            }

        }

        /// <summary>
        /// Imports a request body that is already in RootPermanentInfo shape. It then applies the
        /// same RegOpt, GSTIN_Date and ARN date handling as ReadBackGRound and saves through the
        /// same call.
        /// </summary>
        public void ReadChrome()
        {
            string data = "";
            // The reader wraps the request input stream and is disposed when the using block ends.
            // The whole body is read into memory as one string.
            using (StreamReader reader = new StreamReader(HttpContext.Current.Request.InputStream))
            {
                data = reader.ReadToEnd();
            }


            JsonSerializerSettings js = new JsonSerializerSettings();
            js.Formatting = Formatting.None;
            js.NullValueHandling = NullValueHandling.Ignore;

            RootPermanentInfo o = JsonConvert.DeserializeObject<RootPermanentInfo>(data);
            // Mirrors the mapping step, so RegOpt and GSTIN_Date always follow the root dty and
            // rgdt, whatever the body held for them.
            o.PI.RegOpt = o.dty;
            o.PI.GSTIN_Date = o.rgdt;
            // The ARN date is reformatted only when both the ARN object and its subdt are present,
            // for example giving "05-Mar-2021".
            if (o.A != null && o.A.subdt != null)
            {
                DateTime dtarn;
                HandlerCommon.TryParseDateTime(o.A.subdt, out dtarn);
                o.A.subdt = dtarn.ToString("dd-MMM-yyyy");
            }

            repPartInfo.SavePermanentInfo(o);
        }

        /// <summary>
        /// Stores the first uploaded file as the party's GST certificate. The file goes to
        /// ~/PData/MISC/&lt;codeno&gt;/GST_Cert_&lt;codeno&gt;_.pdf and is then recorded through
        /// DMSFunction.
        /// </summary>
        private void SaveCertificate()
        {

            if (HttpContext.Current.Request.Files.Count > 0)
            {

                NameValueCollection frm = HttpContext.Current.Request.Form;
                string formno = frm["Formno"].ToString().Trim().Replace(" ", "").Replace("-", "");
                string Description = frm["Description"].ToString().Trim();
                string Date = frm["Date"].ToString().Trim();
                // MapPath resolves the application-relative MISC folder. The folder and the codeno
                // subfolder are each created on first use.
                string Extpath = HttpContext.Current.Server.MapPath("~\\PData\\MISC");
                if (!Directory.Exists(Extpath))
                {
                    Directory.CreateDirectory(Extpath);
                }
                Extpath = Path.Combine(Extpath, HandlerCommon.codeno);
                if (!Directory.Exists(Extpath))
                {
                    Directory.CreateDirectory(Extpath);
                }
                // The file name depends only on codeno, so codeno "C100" always maps to
                // GST_Cert_C100_.pdf, and each party keeps at most one certificate.
                string filename = "GST_Cert_" + HandlerCommon.codeno + "_.pdf";
                string IO = Path.Combine(Extpath, filename);
                // Any earlier certificate is deleted before saving, so the new upload replaces it.
                if (File.Exists(IO))
                {
                    File.Delete(IO);
                }

                // Only the first uploaded file is saved. Any further files in the request are
                // ignored.
                HttpContext.Current.Request.Files[0].SaveAs(IO);
                DMSFunction d = new DMSFunction();
                // Records the stored file in the document registry with fixed literal arguments.
                // Only codeno and the file name vary from call to call.
                d.InsertDocDetailGst(HandlerCommon.codeno, "1001", "1900", "MISC", filename, "", "N",0,"GstCert",0);
                // Only msg is set on success. Resp.status keeps whatever value it already held.
                HandlerCommon.Resp.msg = "Done";
                return;
            }
            else
            {
                HandlerCommon.Resp.status = Handler.enstatus.failed;
                HandlerCommon.Resp.msg = "No file";
                return;
            }


        }

        /// <summary>
        /// Checks for or streams the stored GST certificate. A non-empty codeno in the request
        /// replaces HandlerCommon.codeno before anything else runs.
        /// </summary>
        private void GetCertificate()
        {
            if (!string.IsNullOrEmpty(HandlerCommon.nvc["codeno"]))
            {
                HandlerCommon.codeno = HandlerCommon.nvc["codeno"].ToString();
            }
            // IsFolderName must accept codeno before it is used as a folder name. Otherwise the
            // request fails with "Invalid Request" and touches no files.
            if (!IsFolderName(HandlerCommon.codeno))
            {
                HandlerCommon.Resp.status = Handler.enstatus.failed;
                HandlerCommon.Resp.msg = "Invalid Request";
                return;
            }
            // The folders are created even on this read path, so a valid codeno with no upload
            // leaves an empty folder behind and returns "No file".
            string Extpath = HttpContext.Current.Server.MapPath("~\\PData\\MISC");
            if (!Directory.Exists(Extpath))
            {
                Directory.CreateDirectory(Extpath);
            }
            Extpath = Path.Combine(Extpath, HandlerCommon.codeno);
            if (!Directory.Exists(Extpath))
            {
                Directory.CreateDirectory(Extpath);
            }
            string filename = "GST_Cert_" + HandlerCommon.codeno + "_.pdf";
            string IO = Path.Combine(Extpath, filename);
            if (File.Exists(IO))
            {
                // Any non-empty isdownload value streams the file. Without it, an existing file
                // leaves Resp unchanged, which lets callers test for existence.
                if (!string.IsNullOrEmpty(HandlerCommon.nvc["isdownload"]))
                {
                    byte[] bytes = File.ReadAllBytes(IO);
                    // Clears any buffered output, sends the PDF as an attachment under its stored
                    // name, and then ends the response. No later handler code adds to the reply.
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.ContentType = "Application/pdf";
                    HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + filename + "\"");
                    HttpContext.Current.Response.Flush();
                    HttpContext.Current.Response.BinaryWrite(bytes);
                    HttpContext.Current.Response.End();
                }
            }
            else
            {
                HandlerCommon.Resp.status = Handler.enstatus.failed;
                HandlerCommon.Resp.msg = "No file";
            }
        }

        /// <summary>
        /// Works exactly like GetCertificate, but for the file named
        /// GST_ARNCert_&lt;codeno&gt;_.pdf in the same folder.
        /// </summary>
        private void GetARNCertificate()
        {
            if (!string.IsNullOrEmpty(HandlerCommon.nvc["codeno"]))
            {
                HandlerCommon.codeno = HandlerCommon.nvc["codeno"].ToString();
            }
            if (!IsFolderName(HandlerCommon.codeno))
            {
                HandlerCommon.Resp.status = Handler.enstatus.failed;
                HandlerCommon.Resp.msg = "Invalid Request";
                return;
            }
            string Extpath = HttpContext.Current.Server.MapPath("~\\PData\\MISC");
            if (!Directory.Exists(Extpath))
            {
                Directory.CreateDirectory(Extpath);
            }
            Extpath = Path.Combine(Extpath, HandlerCommon.codeno);
            if (!Directory.Exists(Extpath))
            {
                Directory.CreateDirectory(Extpath);
            }
            string filename = "GST_ARNCert_" + HandlerCommon.codeno + "_.pdf";
            string IO = Path.Combine(Extpath, filename);
            if (File.Exists(IO))
            {
                if (!string.IsNullOrEmpty(HandlerCommon.nvc["isdownload"]))
                {
                    byte[] bytes = File.ReadAllBytes(IO);
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.ContentType = "Application/pdf";
                    HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + filename + "\"");
                    HttpContext.Current.Response.Flush();
                    HttpContext.Current.Response.BinaryWrite(bytes);
                    HttpContext.Current.Response.End();
                }
            }
            else
            {
                HandlerCommon.Resp.status = Handler.enstatus.failed;
                HandlerCommon.Resp.msg = "No file";
            }
        }

        /// <summary>
        /// Accepts a name only if it is non-null, contains none of the platform's invalid file-name
        /// characters, and is not "." or "..". For example, "C100" passes, while "..", "a/b" and
        /// null fail.
        /// </summary>
        private static bool IsFolderName(string name)
        {
            return name != null
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name != "."
                && name != "..";
        }

        /// <summary>
        /// Moves legacy certificates from RootPath\PData\BrineVik\2017\&lt;codeno&gt;\ into the
        /// MISC layout and registers each one. Nothing happens unless both source folders exist.
        /// </summary>
        public void BulkTransfer(string RootPath)
        {
            string partipath = Path.Combine(RootPath, "PData\\BrineVik");
            if (Directory.Exists(partipath))
            {
                partipath = Path.Combine(partipath, "2017");
                if (Directory.Exists(partipath))
                {

                    DirectoryInfo dir = new DirectoryInfo(partipath);
                    DirectoryInfo[] subdirs = dir.GetDirectories("*");
                    // Each subfolder name is taken as a codeno. Subfolders without the expected
                    // source PDF are skipped.
                    foreach (DirectoryInfo subdir in subdirs)
                    {
                        string codeno = subdir.Name;
                        // The source name pattern is GSTREG06_Cert_<codeno>_.pdf. It is renamed to
                        // GST_Cert_<codeno>_.pdf, so GetCertificate and SaveCertificate find it
                        // under the same name.
                        string Sourcepdf = Path.Combine(Path.Combine(partipath, codeno), "GSTREG06_Cert_" + codeno + "_.pdf");
                        if (File.Exists(Sourcepdf))
                        {
                            string Destpath = Path.Combine(RootPath, "PData\\MISC");
                            if (!Directory.Exists(Destpath))
                            {
                                Directory.CreateDirectory(Destpath);
                            }
                            Destpath = Path.Combine(Destpath, codeno);
                            if (!Directory.Exists(Destpath))
                            {
                                Directory.CreateDirectory(Destpath);
                            }
                            Destpath = Path.Combine(Destpath, "GST_Cert_" + codeno + "_.pdf");
                            // File.Move removes the source. It throws an IOException if the
                            // destination already exists, which stops the rest of the batch.
                            File.Move(Sourcepdf, Destpath);
                            DMSFunction d = new DMSFunction();
                            // Uses the same registry call and arguments as SaveCertificate, so
                            // moved files are recorded the same way as uploaded ones.
                            d.InsertDocDetailGst(codeno, "1001", "1900", "MISC", "GST_Cert_" + codeno + "_.pdf", "", "N", 0, "GstCert", 0);
                        }
                    }
                }
            }

        }


    }
}
