/*
 * Pulls GSTR-1 amendment, document-issue and e-commerce supply sections from the GST return
 * portal's JSON API and rewraps each one as a small JSON string keyed by section name. The file
 * also holds the many field-only classes that portal replies are deserialized into. B2CSA and
 * B2CLA first fetch a section summary into B2CSARoot, then request each processed invoice by its
 * key and join the first record of every reply into one array. DOC_ISSUE, clttx and paytx each
 * make a single request. Every request method writes into strResponse, which these methods share
 * rather than declare, so it holds only the latest reply and two calls running at once would
 * overwrite each other's text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using NativeExcel;
using System.IO.Compression;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using System.Web;
using ImportExportLibrary;

namespace GSTREFiling
{
    public partial class GstOnlineActivity
    {
        #region _Gstr1AmendmentAndOtherSections

        /// <summary>
        /// Builds the B2CSA section as "{"b2csa":[...]}" from one summary request plus one detail
        /// request per processed invoice. The result always holds one element per summary row, and
        /// none are skipped. Parse and navigation failures are not caught here, so they reach the
        /// caller.
        /// </summary>
        private string B2CSA()
        {
            // The summary request returns only the rows listed for the period; the full record of
            // each row comes from the per-row requests in the loop below.
            strResponse = GetWebResponse("https://return.gst.gov.in/returns/auth/api/gstr1/invoice?rtn_prd=" + _PeriodYear + "&sec_name=B2CSA&uploaded_by=OE", ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr1/b2cs/amendment/summary", CcCookies, null, null, null);
            // The _jss serializer settings apply only to this typed read; the per-row replies
            // below are parsed untyped, so they do not use them.
            B2CSARoot root = JsonConvert.DeserializeObject<B2CSARoot>(strResponse, _jss);
            strResponse = "";
            string strJson = "";
            // If the summary lists no rows, the loop never runs and the method returns
            // "{"b2csa":[]}".
            for (int i = 0; i < root.data.processedInvoice.Count; i++)
            {
                ProcessedInvoice invoice = root.data.processedInvoice[i];
                // The row key joins pos, typ and omon with underscores, so pos "P", typ "T" and
                // omon "M" give "P_T_M". Unlike B2CLA, these parts are not URL-encoded before they
                // go into the query string.
                string key = invoice.pos + "_" + invoice.typ + "_" + invoice.omon;
                // The row key goes into the inum query parameter, so the same endpoint returns a
                // single amended row instead of the section summary.
                strResponse = GetWebResponse("https://return.gst.gov.in/returns/auth/api/gstr1/invoice?inum=" + key + "&rtn_prd=" + _PeriodYear + "&sec_name=B2CSA&uploaded_by=OE", ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr1/b2cs/amendment/summary", CcCookies, null, null, null);
                JObject jObj = (JObject)JsonConvert.DeserializeObject(strResponse);
                JToken token;
                // The payload is the value of the last top-level property when the reply starts
                // with "status", and otherwise the value of the first one. For
                // {"status":1,"data":{...}}, token becomes the data object.
                if (((JProperty)jObj.First).Name == "status")
                    token = jObj.Last.First;
                else
                    token = jObj.First.First;
                // Three steps down from token reach the first element of the array held by the
                // payload's first property. Each element is followed by a comma, so the string
                // stays a plain comma-separated list.
                strJson = strJson + token.First.First.First.ToString() + ",";
            }
            // Removes the one trailing comma left by the loop; an empty list has no comma to
            // remove.
            if (strJson.Length > 0)
                strJson = strJson.Substring(0, strJson.Length - 1);
            // The elements are spliced in as raw JSON text and are not re-serialized, so they keep
            // exactly the form the portal sent.
            return "{\"b2csa\":[" + strJson + "]}";
        }

        /// <summary>
        /// Builds the B2CLA section as "{"b2cla":[...]}". An invoice whose detail reply carries
        /// error code RETWEB_04 is reported through setError and left out, so the array can be
        /// shorter than the summary.
        /// </summary>
        private string B2CLA()
        {
            // The summary request uses the same endpoint as B2CSA without the uploaded_by
            // parameter, and its reply is read with the same B2CSARoot shape.
            strResponse = GetWebResponse("https://return.gst.gov.in/returns/auth/api/gstr1/invoice?rtn_prd=" + _PeriodYear + "&sec_name=B2CLA", ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr1/b2cl/amendment/summary", CcCookies, null, null, null);
            // ProcessedInvoice carries inum as well as pos, typ and omon, so one class serves the
            // summaries of both sections.
            B2CSARoot root = JsonConvert.DeserializeObject<B2CSARoot>(strResponse, _jss);
            strResponse = "";
            string strJson = "";
            for (int i = 0; i < root.data.processedInvoice.Count; i++)
            {
                ProcessedInvoice invoice = root.data.processedInvoice[i];
                // URL-encoding keeps characters such as "/" or "&" in an invoice number from
                // breaking the query string; "A/1" becomes "A%2f1".
                string invoiceNo = HttpUtility.UrlEncode(invoice.inum);
                // The key is the encoded invoice number, an underscore and _AssYear2W, so invoice
                // "A1" with _AssYear2W of Y is requested as "A1_Y".
                strResponse = GetWebResponse("https://return.gst.gov.in/returns/auth/api/gstr1/invoice?inum=" + invoiceNo + "_" + _AssYear2W.ToString() + "&rtn_prd=" + _PeriodYear + "&sec_name=B2CLA", ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr1/b2cl/amendment/edit", CcCookies, null, null, null);
                // This is a plain text search over the raw reply, done before any parsing, so a
                // missing invoice is caught without reading its JSON.
                if (strResponse.IndexOf("\"errorCode\":\"RETWEB_04\"") >= 0)
                {
                    setError("B2CLA", "No Invoices found for the provided Inputs for Invoice:" + invoice.inum, _PeriodYear);
                }
                else
                {
                    JObject jObj = (JObject)JsonConvert.DeserializeObject(strResponse);
                    // Both branches go five steps down: the chosen top-level property, its value,
                    // that value's first property, its array, and the first element. This is the
                    // same record that B2CSA reaches through token.
                    if (((JProperty)jObj.First).Name == "status")
                        strJson = strJson + jObj.Last.First.First.First.First.ToString() + ",";
                    else
                        strJson = strJson + jObj.First.First.First.First.First.ToString() + ",";
                }
            }
            // Removes the trailing comma. If every invoice was skipped or none were listed, the
            // method returns "{"b2cla":[]}".
            if (strJson.Length > 0)
                strJson = strJson.Substring(0, strJson.Length - 1);
            return "{\"b2cla\":[" + strJson + "]}";
        }

        /// <summary>
        /// Fetches the document-issue section with one request that uses the fixed key DOC and
        /// wraps it as "{"doc_issue":...}".
        /// </summary>
        private string DOC_ISSUE()
        {
            strResponse = "";
            // Every exception here is swallowed. Callers then get an empty string rather than a
            // partial or raw reply.
            try
            {
                // The inum value DOC stands in for an invoice key, because this section has a
                // single record per period.
                strResponse = GetWebResponse("https://return.gst.gov.in/returns/auth/api/gstr1/invoice?inum=DOC&rtn_prd=" + _PeriodYear + "&sec_name=DOC", ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr1/document/summary", CcCookies, null, null, null);
                JObject jObj = (JObject)JsonConvert.DeserializeObject(strResponse);
                // Unlike B2CSA, this always takes the last top-level property and does not check
                // whether the reply starts with "status". It then returns the value of that
                // payload's first property.
                strResponse = "{\"doc_issue\":" + jObj.Last.First.First.First.ToString() + "}";
            }
            catch
            {
                strResponse = "";
            }
            return strResponse;
        }

        /// <summary>
        /// Fetches supplies reported through e-commerce operators for one GSTIN with
        /// uploaded_by=clttx, wrapped as "{"SUPECOM_14A":...}". It returns an empty string when
        /// there is no usable reply.
        /// </summary>
        private string clttx(string GSTIN)
        {
            strResponse = "";
            try
            {
                // The GSTIN is put into the ctin parameter as given, without encoding.
                strResponse = GetWebResponse("https://return.gst.gov.in/returns/auth/api/gstr1/invoice?ctin=" + GSTIN + "&rtn_prd=" + _PeriodYear + "&sec_name=supeco&uploaded_by=clttx", ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr1/document/summary", CcCookies, null, null, null);
                // Any reply whose text contains "error" in any letter case gives an empty string,
                // even when the word only appears inside a data value.
                if (strResponse.ToLower().Contains("error"))
                {
                    strResponse = "";
                }
                else
                {
                    JObject jObj = (JObject)JsonConvert.DeserializeObject(strResponse);
                    // The payload is the value of the first property inside the last top-level
                    // property, which is the same path DOC_ISSUE uses.
                    strResponse = "{\"SUPECOM_14A\":" + jObj.Last.First.First.First.ToString() + "}";
                }
            }
            catch
            {
                strResponse = "";
            }
            return strResponse;
        }

        /// <summary>
        /// Same request and parsing as clttx, but with uploaded_by=paytx, and the result is wrapped
        /// under the key SUPECOM_14B.
        /// </summary>
        private string paytx(string GSTIN)
        {
            strResponse = "";
            try
            {
                // Only the uploaded_by value and the output key differ from clttx, so any change
                // to the parsing should be made in both methods.
                strResponse = GetWebResponse("https://return.gst.gov.in/returns/auth/api/gstr1/invoice?ctin=" + GSTIN + "&rtn_prd=" + _PeriodYear + "&sec_name=supeco&uploaded_by=paytx", ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr1/document/summary", CcCookies, null, null, null);
                if (strResponse.ToLower().Contains("error"))
                {
                    strResponse = "";
                }
                else
                {
                    JObject jObj = (JObject)JsonConvert.DeserializeObject(strResponse);
                    // As in clttx, this takes the value of the first property inside the last
                    // top-level property.
                    strResponse = "{\"SUPECOM_14B\":" + jObj.Last.First.First.First.ToString() + "}";
                }
            }
            catch
            {
                strResponse = "";
            }
            return strResponse;
        }

        #endregion


        #region _Gstr1A

        #region _Parent

        /// <summary>
        /// Counterparty entry with a GSTIN and trade name, as listed in a summary's cpty_sum array.
        /// </summary>
        public class Cpty4
        {
            public string ctin;
            public string trade_name;
        }

        /// <summary>
        /// Summary payload holding both counterparty totals and processed invoice rows. An array
        /// that is missing from the JSON stays null, not empty.
        /// </summary>
        public class CptyRoot4
        {
            public int rc;
            public Cpty4[] cpty_sum;
            public pInv[] processedInvoice;
        }

        /// <summary>
        /// Minimal invoice or note row. ctin and stin both identify a party, and nt_num is set only
        /// for notes.
        /// </summary>
        public class pInv
        {
            public string inum;
            public string idt;
            public string ctin;
            public string stin;
            public string nt_num;

        }

        /// <summary>
        /// Top-level reply wrapper, with status as a number and the payload under data.
        /// </summary>
        public class CptyRootData4
        {
            public int status;
            public CptyRoot4 data;

        }


        /// <summary>
        /// Counterparty entry that carries a filing status in cfs and a per-party record count in
        /// rc.
        /// </summary>
        public class Cpty4A
        {
            public string stin;
            public string cfs;
            public int rc;
            public string cname;
        }

        public class CptyRoot4A
        {
            public int rc;
            public Cpty4A[] cpty;
        }

        /// <summary>
        /// Wrapper for the counterparty list above, with the same status/data layout as
        /// CptyRootData4.
        /// </summary>
        public class CptyRootData4A
        {
            public int status;
            public CptyRoot4A data;
        }


        #endregion

        #region _GSTR4DataSummery
        /// <summary>
        /// Here status is a string, unlike the int status in the other wrappers, so a numeric JSON
        /// status is read as its text.
        /// </summary>
        public class GSTR4DataSummery
        {
            public string status;
            public GSTR4DataSummeryData data;

        }
        /// <summary>
        /// Debit entries and liability details of one return period for one GSTIN.
        /// </summary>
        public class GSTR4DataSummeryData
        {
            public allTax[] dbtdtl;
            public liabDetls liabDetl;
            public string gstin;
            public string ret_period;

            /// <summary>
            /// Amounts are kept as strings, so they must be parsed before any arithmetic; tot is
            /// read from the reply and is not computed here.
            /// </summary>
            public class AmountDetail
            {
                public string tx;
                public string intr;
                public string pen;
                public string fee;
                public string oth;
                public string tot;
            }
            /// <summary>
            /// A debit transaction with one AmountDetail for each tax head. Both trancd and tran_cd
            /// exist, so whichever key the reply uses gets bound.
            /// </summary>
            public class allTax
            {
                public string debit_id;
                public string trandate;
                public string trancd;
                public string tran_cd;
                public AmountDetail igst;
                public AmountDetail cgst;
                public AmountDetail sgst;
                public AmountDetail cess;
            }
            /// <summary>
            /// Splits the liability into rev and nonRev entries, both of the allTax shape.
            /// </summary>
            public class liabDetls
            {
                public allTax rev;
                public allTax nonRev;
            }
        }

        #endregion








        /// <summary>
        /// Counterparty entry with filing status and record count; its fields match Cpty4A, but it
        /// is declared as a separate private type.
        /// </summary>
        private class Cpty
        {
            public string stin;
            public string cfs;
            public int rc;
            public string cname;
        }

        /// <summary>
        /// Counterparty list with a total record count in rc.
        /// </summary>
        private class CptyRoot
        {
            public int rc;
            public Cpty[] cpty;
        }



        /// <summary>
        /// Per-counterparty totals inside a section summary. chksum is a text value that is kept as
        /// received.
        /// </summary>
        private class CptySum
        {
            public string ctin;
            public string chksum;
            public int ttl_rec;
            public double ttl_val;
            public double ttl_tax;
            public double ttl_igst;
            public double ttl_sgst;
            public double ttl_cgst;
            public double ttl_cess;
        }


        /// <summary>
        /// Per-section totals. The nullable fields apply only to some sections and stay null when
        /// their key is missing, which sets them apart from a real zero.
        /// </summary>
        private class SecSum
        {
            public string sec_nm;
            public string chksum;
            public int ttl_rec;
            public double ttl_val;
            public double ttl_tax;
            public double ttl_igst;
            public double ttl_sgst;
            public double ttl_cgst;
            public double ttl_cess;
            /// <summary>
            /// Document counts come as three separate values; nothing here checks that
            /// net_doc_issued equals issued minus cancelled.
            /// </summary>
            public int? ttl_doc_issued;
            public int? ttl_doc_cancelled;
            public int? net_doc_issued;
            public double? ttl_expt_amt;
            public double? ttl_ngsup_amt;
            public double? ttl_nilsup_amt;


            /// <summary>
            /// Counterparty breakdown of the section totals; it stays null for sections that give
            /// none.
            /// </summary>
            public CptySum[] cpty_sum;
        }

        /// <summary>
        /// Per-counterparty counts of records in error, processed and pending.
        /// </summary>
        private class CptyCnt
        {
            public string ctin;
            public int err_cnt;
            public int proc_cnt;
            public int pen_cnt;
            public string trade_name;
            public string txp_typ;
        }

        /// <summary>
        /// Per-section record counts, with an optional per-counterparty breakdown.
        /// </summary>
        private class SecCount
        {
            public string sec_name;
            public int err_cnt;
            public int pen_cnt;
            public int proc_cnt;
            public CptyCnt[] cpty_cnts;
        }

        /// <summary>
        /// Return summary payload for one GSTIN and period, holding section totals, section counts
        /// and a flag for the B2B record limit.
        /// </summary>
        private class Data
        {
            public string gstin;
            public string ret_period;
            public string chksum;
            public string time;
            public SecSum[] sec_sum;
            public SecCount[] sec_count;
            /// <summary>
            /// A bool field reads false when the key is absent, so a missing flag looks the same as
            /// "limit not reached".
            /// </summary>
            public bool b2bLimitReached;

        }

        /// <summary>
        /// Error block of a portal reply, with an error code, message and HTTP status.
        /// </summary>
        public class  Error
        {
 
                public string errorCode;
                public string message;
                public int httpStatusCode;
                /// <summary>
                /// Declared as List&lt;object&gt;, so Json.NET fills these lists with JToken values
                /// and not typed objects.
                /// </summary>
                public List<object> stackTrace;
                public List<object> suppressedExceptions;
                public string detailMessage;
                
        }


        /// <summary>
        /// Summary reply wrapper that can carry either data or error; a consumer has to check which
        /// one is non-null.
        /// </summary>
        private class Gstr1RootSum
        {
            public int status;
            public Data data;
            public Error error;
        }




        /// <summary>
        /// Counterparty totals with the same fields as CptySum, used by the C1 reply shape.
        /// </summary>
        private class C1CptySum
        {
            public string ctin;
            public string chksum;
            public int ttl_rec;
            public double ttl_val;
            public double ttl_tax;
            public double ttl_igst;
            public double ttl_sgst;
            public double ttl_cgst;
            public double ttl_cess;
        }


        /// <summary>
        /// A flat summary where section totals, identity fields and counts share one object and are
        /// not nested per section.
        /// </summary>
        private class C1Data
        {
            public string sec_nm;
            public string chksum;
            public int ttl_rec;
            public double ttl_val;
            public double ttl_tax;
            public double ttl_igst;
            public double ttl_sgst;
            public double ttl_cgst;
            public double ttl_cess;
            public string gstin;
            public string ret_period;
            public List<SecCount> sec_count;
            public List<C1CptySum> cpty_sum;
        }

        /// <summary>
        /// Wrapper holding a C1Data payload under data.
        /// </summary>
        private class C1RootObject
        {
            public int status;
            public C1Data data;
        }








        /// <summary>
        /// List row for an invoice that carries original invoice fields in oinum and oidt next to
        /// its own inum and idt.
        /// </summary>
        private class C2ProcessedInvoice
        {
            public string inum;
            public string idt;
            public string oinum;
            public string oidt;
            public Double val;
            public Double invtxval;
            public Double inviamt;
            public Double invcamt;
            public Double invsamt;
            public Double invcsamt;
            public string ctin;
            public string flag;
        }

        /// <summary>
        /// Holds the processed invoice list; it is null if the key is absent.
        /// </summary>
        private class C2Data
        {
            public List<C2ProcessedInvoice> processedInvoice;
        }

        private class C2RootObject
        {
            public int status;
            public C2Data data;
        }





        /// <summary>
        /// Per-rate amounts of one invoice item.
        /// </summary>
        private class C3ItmDet
        {
            public double rt;
            public double txval;
            public double camt;
            public double samt;
            public double csamt;
            public double iamt;
        }

        private class C3Itm
        {
            public int num;
            public C3ItmDet itm_det;
        }

        /// <summary>
        /// Full B2B invoice with its items, place of supply, reverse-charge marker and checksum.
        /// </summary>
        private class C3Inv
        {
            public string inum;
            public string idt;
            public double val;
            public string pos;
            public string rchrg;
            public string inv_typ;
            public List<C3Itm> itms;
            public string updby;
            public string cflag;
            public string flag;
            public string chksum;
        }

        private class C3B2b
        {
            public string ctin;
            public List<C3Inv> inv;
        }

        private class C3Data
        {
            public List<C3B2b> b2b;
            public string editable;
        }

        private class C3RootObject
        {
            public int status;
            public C3Data data;
        }





        /// <summary>
        /// Groups the shapes for a reply that may hold invoice rows, B2B, credit/debit note and
        /// amended B2B sections at once, plus an error block.
        /// </summary>
        public class nonfile
        {
            public class ItmDet
            {
                public double rt;
                public double txval;
                public double camt;
                public double samt;
                public double csamt;
                public double iamt;
            }

            public class Itm
            {
                public int num;
                public ItmDet itm_det;
            }

            public class Inv
            {
                public string inum;
                public string idt;
                public double val;
                public string pos;
                public string rchrg;
                public string inv_typ;
                public Itm[] itms;
                public string updby;
                public string cflag;
                public string flag;
                public string chksum;
                public string oinum;
                public string oidt;
            }

            public class B2b
            {
                public string ctin;
                public Inv[] inv;
            }

            /// <summary>
            /// Wide row type that combines invoice, note, original-invoice, item and HSN fields, so
            /// a single class can bind rows from several section lists; fields missing from a row
            /// keep their default values.
            /// </summary>
            public class ProcessedInvoice
            {
                public string inum;
                public string idt;
                public double val;
                public double invtxval;
                public double inviamt;
                public double invcamt;
                public double invsamt;
                public double invcsamt;
                public string ctin;
                public string flag;
                public string ntty;
                public string nt_num;
                public string nt_dt;
                public string d_flag;
                public string oinum;
                public string oidt;
                public double rt;
                public double txval;
                public double iamt;
                public double camt;
                public double samt;
                public double csamt;
                public int num;
                public string hsn_sc;
                public string uqc;
                public double qty;
            }

            /// <summary>
            /// Credit or debit note whose number and date are in nt_num and nt_dt; ntty holds its
            /// type as text.
            /// </summary>
            public class Nt
            {
                public double val;
                public string pos;
                public string rchrg;
                public string inv_typ;
                public Itm[] itms;
                public string ntty;
                public string nt_num;
                public string nt_dt;
                public string d_flag;
                public string updby;
                public string cflag;
                public string flag;
                public string chksum;
            }

            public class Cdnr
            {
                public string ctin;
                public Nt[] nt;
            }

            public class B2ba
            {
                public string ctin;
                public Inv[] inv;
            }

            public class Data
            {
                public ProcessedInvoice[] processedInvoice;
                public B2b[] b2b;
                public Cdnr[] cdnr;
                public B2ba[] b2ba;
                public string editable;
            }

            /// <summary>
            /// Top-level wrapper that can carry data or error, like Gstr1RootSum.
            /// </summary>
            public class nonFileRoot
            {
                public int status;
                public Data data;
                public Error error;
            }
        }



        /// <summary>
        /// B2CL list row, with place of supply and per-head tax totals.
        /// </summary>
        private class B2CLProcessedInvoice
        {
            public string inum;
            public string idt;
            public double val;
            public string pos;
            public double invtxval;
            public double inviamt;
            public double invcamt;
            public double invsamt;
            public double invcsamt;
        }

        private class B2CLData
        {
            public List<B2CLProcessedInvoice> processedInvoice;
        }

        private class B2CLRootObject
        {
            public int status;
            public B2CLData data;
        }





        /// <summary>
        /// Note list row that carries both the original note fields in ont_num and ont_dt and the
        /// linked invoice in inum and idt.
        /// </summary>
        private class C1CDNProcessedInvoice
        {
            public string inum;
            public string idt;
            public double val;
            public string ntty;
            public string nt_num;
            public string nt_dt;
            public double invtxval;
            public double inviamt;
            public double invcamt;
            public double invsamt;
            public double invcsamt;
            public string ctin;
            public string flag;
            public string typ;
            public string ont_num;
            public string ont_dt;
        }

        private class C1CDNData
        {
            public List<C1CDNProcessedInvoice> processedInvoice;
        }

        private class C1CDNRootObject
        {
            public int status;
            public C1CDNData data;
        }





        /// <summary>
        /// Per-rate amounts of one note item.
        /// </summary>
        private class C2CDNItmDet
        {
            public double rt;
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;
        }

        private class C2CDNItm
        {
            public int num;
            public C2CDNItmDet itm_det;
        }

        private class C2CDNNt
        {
            public string inum;
            public string idt;
            public double val;
            public List<C2CDNItm> itms;
            public string ntty;
            public string nt_num;
            public string nt_dt;
            public string p_gst;
            public string updby;
            public string cflag;
            public string flag;
            public string chksum;
            public string pos;
            public string rchrg;
            public string inv_typ;
            public string d_flag;
        }

        private class C2CDNCdnr
        {
            public string ctin;
            public List<C2CDNNt> nt;
        }

        private class C2CDNData
        {
            public List<C2CDNCdnr> cdnr;
            public string editable;
        }

        private class C2CDNRootObject
        {
            public int status;
            public C2CDNData data;
        }




        /// <summary>
        /// Export list row with shipping bill number and date and an export type.
        /// </summary>
        private class C1ExpProcessedInvoice
        {
            public string inum;
            public string idt;
            public double val;
            public string sbnum;
            public string sbdt;
            public double invtxval;
            public double inviamt;
            public double invcamt;
            public double invsamt;
            public double invcsamt;
            public string exp_typ;
            public string oinum;
            public string oidt;
        }

        private class C1ExpData
        {
            public List<C1ExpProcessedInvoice> processedInvoice;
        }

        private class C1ExpRoot
        {
            public int status;
            public C1ExpData data;
        }






        /// <summary>
        /// Export item with integrated tax only; it has no central, state or cess fields.
        /// </summary>
        private class C2ExpItm
        {
            public double rt;
            public double iamt;
            public double txval;
        }

        private class C2ExpInv
        {
            public string inum;
            public string idt;
            public double val;
            public List<C2ExpItm> itms;
            public string sbnum;
            public string sbpcode;
            public string sbdt;
            public string flag;
            public string chksum;
        }

        private class C2ExpExp
        {
            public List<C2ExpInv> inv;
            public string exp_typ;
        }

        private class C2ExpData
        {
            public List<C2ExpExp> exp;
            public string editable;
        }

        private class C2ExpRoot
        {
            public int status;
            public C2ExpData data;
        }



        /// <summary>
        /// Row shared by the B2CSA and B2CLA summaries above: B2CSA reads pos, typ and omon to
        /// build its row key, and B2CLA reads inum.
        /// </summary>
        private class ProcessedInvoice
        {
            public string pos;
            public string omon;
            public string typ;
            public string sply_ty;
            public double invtxval;
            public double inviamt;
            public double invcamt;
            public double invsamt;
            public double invcsamt;
            /// <summary>
            /// Bound only when the reply has this key; otherwise it stays 0.
            /// </summary>
            public double invadamt;
            public string inum;
            public string idt;
            public string oinum;
            public string oidt;
            public double val;
        }

        private class B2CSAData
        {
            public List<ProcessedInvoice> processedInvoice;
        }

        /// <summary>
        /// Summary wrapper read in both B2CSA and B2CLA; a missing data or processedInvoice leads
        /// to an exception in their loops.
        /// </summary>
        private class B2CSARoot
        {
            public int status;
            public B2CSAData data;
        }

        #region _FileJson2ProcessGSTR1
        private partial class FileJson2ProcessGSTR1
        {
            /// <summary>
            /// Reply payload that carries one or more URLs, a date, time and timestamp, and a
            /// record count.
            /// </summary>
            public class FileJsonData
            {
                public int status;
                public string msg;
                public string[] url;
                public string date;
                public string time;
                public string timeStamp;
                public int rc;
            }

            public class FileJson
            {
                public int status;
                public FileJsonData data;
            }


            /// <summary>
            /// Per-rate amounts of an item, nested under itm_det.
            /// </summary>
            public class ItmDet
            {
                public double rt;
                public double txval;
                public double iamt;
                public double samt;
                public double camt;
                public double csamt;
            }

            /// <summary>
            /// Item that accepts amounts either nested in itm_det or flat on the item itself,
            /// whichever the JSON gives; the other set stays at its defaults.
            /// </summary>
            public class Itm
            {
                public double num;
                public ItmDet itm_det;
                public double samt;
                public double txval;
                public double rt;
                public double camt;
                public double iamt;
                public double csamt;
            }

            public class Inv
            {
                public List<Itm> itms;
                public string oinum;
                public double val;
                public string inv_typ;
                public string flag;
                public string updby;
                public string pos;
                public string idt;
                public string rchrg;
                public string inum;
                public string cflag;
                public string oidt;
                public string chksum;
            }

            /// <summary>
            /// B2B counterparty with its filing flags and invoice list.
            /// </summary>
            public class B2b
            {
                public string ctin;
                public string cfs;
                /// <summary>
                /// Typed as object, so a string, number or nested value can all be bound without a
                /// type error.
                /// </summary>
                public object cname;
                public string cfs3b;
                public string fldtr1;
                public string flprdr1;
                public List<Inv> inv;
            }



            /// <summary>
            /// Same field set as Itm, but used by Inv2, which also covers export and amended
            /// invoices.
            /// </summary>
            public class Itm2
            {
                public double rt;
                public double txval;
                public double iamt;
                public double csamt;
                public double samt;
                public double camt;
                public double num;
                public ItmDet itm_det;
            }

            public class Inv2
            {
                public List<Itm2> itms;
                public double val;
                public string flag;
                public string idt;
                public string inum;
                public string chksum;
                public string sbnum;
                public string sbdt;
                public string sbpcode;
                public string oinum;
                public string inv_typ;
                public string pos;
                public string rchrg;
                public string oidt;
            }

            public class Exp
            {
                public List<Inv2> inv;
                public string exp_typ;
            }

            /// <summary>
            /// One B2CS row of rate-wise totals per place of supply and supply type.
            /// </summary>
            public class B2cs
            {
                public double csamt;
                public double samt;
                public double rt;
                public string flag;
                public string pos;
                public double txval;
                public string typ;
                public double camt;
                public string chksum;
                public double iamt;
                public string sply_ty;
            }

            /// <summary>
            /// Amended B2CS row; omon, pos and typ are the same parts that B2CSA joins into its
            /// request key.
            /// </summary>
            public class B2csa
            {
                public List<Itm> itms;
                public string flag;
                public string pos;
                public string omon;
                public string typ;
                public string chksum;
                public string sply_ty;
            }

            /// <summary>
            /// Rate-wise advance adjustment amounts in ad_amt; it has no txval or cess fields.
            /// </summary>
            public class Itm3
            {
                public double rt;
                public double iamt;
                public double ad_amt;
                public double samt;
                public double camt;
            }

            public class Txpd
            {
                public List<Itm3> itms;
                public string flag;
                public string pos;
                public string chksum;
                public string sply_ty;
            }

            public class Datum
            {
                public double csamt;
                public double samt;
                public double rt;
                public double val;
                public string uqc;
                public double qty;
                public double txval;
                public double num;
                public double camt;
                public string hsn_sc;
                public double iamt;
                public string desc;
            }

            public class Hsn
            {
                public string flag;
                public List<Datum> data;
                public string chksum;
            }

            public class Itm4
            {
                public double rt;
                public double iamt;
                public double ad_amt;
                public double samt;
                public double camt;
            }

            public class At
            {
                public List<Itm4> itms;
                public string flag;
                public string pos;
                public string chksum;
                public string sply_ty;
                public double diff_percent;
            }

            public class Inv3
            {
                public double expt_amt;
                public double nil_amt;
                public double ngsup_amt;
                public string sply_ty;
            }

            public class Nil
            {
                public List<Inv3> inv;
                public string flag;
                public string chksum;
            }

            /// <summary>
            /// One document series entry inside the document-issue section.
            /// </summary>
            public class DocDet
            {
                /// <summary>
                /// Kept as List&lt;object&gt;, so each document entry binds as a raw JToken.
                /// </summary>
                public List<object> docs;
                public int doc_num;
            }

            public class DocIssue
            {
                public string flag;
                public List<DocDet> doc_det;
                public string chksum;
            }
            public class B2cl
            {
                public List<Inv> inv;
                public string pos;
            }
            public class B2cla
            {
                public List<Inv> inv;
                public string pos;
            }
            public class Expa
            {
                public List<Inv2> inv;
                public string exp_typ;
            }

            /// <summary>
            /// Amended B2B counterparty, whose invoices use the Inv2 shape with original invoice
            /// fields.
            /// </summary>
            public class B2ba
            {
                public List<Inv2> inv;
                public string cfs;
                public string ctin;
                public string cfs3b;
                public string fldtr1;
                public string flprdr1;
            }
            public class Ata
            {
                public List<Itm4> itms;
                public string flag;
                public string pos;
                public string omon;
                public string chksum;
                public string sply_ty;
            }



            public class Itm5
            {
                public double rt;
                public double iamt;
                public double ad_amt;
                public double samt;
                public double camt;
            }

            public class Txpda
            {
                public List<Itm5> itms;
                public string flag;
                public string pos;
                public string omon;
                public string chksum;
                public string sply_ty;
            }


            public class ItmDet3
            {
                public double rt;
                public double txval;
                public double iamt;
                public double samt;
                public double camt;
                public double csamt;
            }

            public class Itm6
            {
                public double num;
                public ItmDet3 itm_det;
            }

            /// <summary>
            /// Note record that carries original note fields in ont_num and ont_dt for amendments,
            /// as well as the linked invoice.
            /// </summary>
            public class Nt
            {
                public List<Itm6> itms;
                public double val;
                public string flag;
                public string updby;
                public string ntty;
                public string idt;
                public string nt_num;
                public string cflag;
                public string inum;
                public string nt_dt;
                public string p_gst;
                public string chksum;
                public string ont_num;
                public string ont_dt;
                public string rchrg;
            }

            public class Cdnr
            {
                public string cfs;
                public string cfs3b;
                public string fldtr1;
                public string flprdr1;
                public string ctin;
                public List<Nt> nt;
            }

            /// <summary>
            /// Adds no members, so a Cdn binds the same keys as Cdnr.
            /// </summary>
            public class Cdn:Cdnr
            {
            }

            /// <summary>
            /// Amended note group per counterparty, with fewer filing flags than Cdnr.
            /// </summary>
            public class Cdnra
            {
                public string cfs;
                public List<Nt> nt;
                public string ctin;
            }

            /// <summary>
            /// Amended unregistered-party note, with original note fields and items of the Itm
            /// shape.
            /// </summary>
            public class Cdnura
            {
                public List<Itm> itms;
                public double val;
                public string flag;
                public string ont_num;
                public string nt_num;
                public string typ;
                public string inum;
                public string nt_dt;
                public string p_gst;
                public string ont_dt;
                public string ntty;
                public string idt;
                public string chksum;
            }

            public class Cdnur
            {
                public List<Itm> itms;
                public double val;
                public string flag;
                public string idt;
                public string ntty;
                public string nt_num;
                public string typ;
                public string inum;
                public string nt_dt;
                public string chksum;
                public string pos;
                public string d_flag;
            }

            /// <summary>
            /// Deduction entry that has both gstin_ded and gstin_deductor, so either key in the
            /// JSON gets bound.
            /// </summary>
            public class Td
            {
                public double amt_ded;
                public string deductor_name;
                public double samt;
                public string month;
                public string gstin_ded;
                public double camt;
                public double iamt;
                public string gstin_deductor;
            }
            
            /// <summary>
            /// Import entry with bill of entry details and supplier GSTIN. benum is an int, so a
            /// non-numeric bill number in the JSON cannot bind.
            /// </summary>
            public class Impgsez
            {
                public string refdt;
                public int benum;
                public string portcd;
                public string bedt;
                public double txval;
                public double iamt;
                public double csamt;
                /// <summary>
                /// amd is typed as object, so any JSON value, including null, can be bound.
                /// </summary>
                public object amd;
                public string sgstin;
                public string tdname;
            }

            /// <summary>
            /// Same fields as Impgsez, but sgstin and tdname are object instead of string, so a
            /// non-string value binds here without error.
            /// </summary>
            public class Impg
            {
                public string refdt;
                public int benum;
                public string portcd;
                public string bedt;
                public double txval;
                public double iamt;
                public double csamt;
                public object amd;
                /// <summary>
                /// Declared as object, so a null or a non-string value binds here without a type
                /// error.
                /// </summary>
                public object sgstin;
                public object tdname;
            }
        }
        #endregion

        #endregion


    }
}
