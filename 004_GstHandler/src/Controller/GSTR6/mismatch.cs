using System;
using System.IO;
using Newtonsoft.Json;
using System.Web;
using Handler;
using System.Data;
using System.Collections.Generic;

namespace GstHandler.Controller.GSTR6
{
    /// <summary>
    /// Routes a request by its ActionType and works on shared HandlerCommon state: parameters come
    /// from HandlerCommon.nvc and the outcome goes into HandlerCommon.Resp.
    /// </summary>
    public class mismatch : Repository.repGSTR6, ICTRLHandler
    {
        public void Load()
        {
            // ActionType is lowercased before matching, so "Update" and "UPDATE" both reach
            // Update. Every case except load returns at once, so only load reaches the listing
            // code after the switch. An unknown value sets an error status with the message
            // "Invalid Request".
            switch (HandlerCommon.nvc["ActionType"].ToString().ToLower())
            {
                case "load":
                    break;
                case "update":
                    Update();
                    return;
                case "updname":
                    CM_UpdateGSTNName();
                    return;
                default:
                    HandlerCommon.Resp.status = enstatus.error;
                    HandlerCommon.Resp.msg = "Invalid Request";
                    return;
            }

            // A missing or empty Matchfilter is set to "D" in the shared collection itself, so the
            // default is visible to anything that reads nvc later in the same request.
            if (String.IsNullOrEmpty(HandlerCommon.nvc["Matchfilter"]))
            {
                HandlerCommon.nvc["Matchfilter"] = "D";
            }
            // Requests for invtype ITCRVSL are rewritten to ITCRVSL1. Both adjustments are made
            // before CM_Mismatch is called.
            if(HandlerCommon.nvc["invtype"].ToString() == "ITCRVSL")
            {
                HandlerCommon.nvc["invtype"] = "ITCRVSL1";
            }
            // The result of CM_Mismatch is serialized to a JSON string and stored as the response
            // data.
            HandlerCommon.Resp.data = JsonConvert.SerializeObject(CM_Mismatch());
        }

        /// <summary>
        /// Saves edits in one of two ways, chosen by invtype. ISD posts a JSON object, and every
        /// other type posts an encoded body holding a DataSet.
        /// </summary>
        private void Update()
        {
            string input = "";
            if (HandlerCommon.nvc["invtype"] == "ISD")
            {
                // The ISD branch passes the string values of the _sw and _get properties of the
                // posted JSON to CM_UpdateISDData and never reads the raw stream.
                var jObject = HandlerCommon.PostJson;
                CM_UpdateISDData(jObject.Property("_sw").Value.ToString(), jObject.Property("_get").Value.ToString());
                return;
            }
            
            // Any other type reads the whole request body as text. Disposing the reader at the end
            // of the using block also closes the input stream.
            using (StreamReader sr = new StreamReader(HttpContext.Current.Request.InputStream))
            {
                input = sr.ReadToEnd();
            }
            // The body is URL-decoded before parsing, so %xx sequences become characters and '+'
            // becomes a space. A JSON value holding a literal plus sign must therefore arrive
            // encoded as %2B.
            input = HttpUtility.UrlDecode(input);
            // Newtonsoft reads a DataSet from a JSON object whose property names are table names
            // and whose values are arrays of row objects. For example, {"data":[{...},{...}]}
            // gives one table named data with two rows.
            var dc = JsonConvert.DeserializeObject<DataSet>(input);
            // Only the table named data is used. tempBulkmismatch receives it before
            // CM_UpdateMismatch is called.
            tempBulkmismatch(dc.Tables["data"]);
            CM_UpdateMismatch();
        }
    }

    /// <summary>
    /// Describes the posted return layout as nested classes whose public field names match the JSON
    /// keys Newtonsoft binds. The Field* attributes declare required fields, lengths, patterns and
    /// value ranges on those fields.
    /// </summary>
    [Serializable]
    public class GetSchema
    {
        public GetSchema()
        {

        }

        /// <summary>
        /// Amounts are nullable, so a key left out of the JSON stays null rather than becoming
        /// zero.
        /// </summary>
        public class ItmDet
        {
            public double? csamt;
            public double? samt;
            public double? rt;
            public double? txval;
            public double? camt;
            public double? iamt;
        }

        public class Itm
        {
            public int? num;
            public ItmDet itm_det;
        }

        public class Inv
        {
            public string nt_num;
            /// <summary>
            /// The date pattern expects dd-mm-yyyy with a year from 1900 to 2099. Because the group
            /// is followed by *, an empty string also matches the pattern, so emptiness is rejected
            /// only by FieldRequired.
            /// </summary>
            [FieldRequired]
            [FieldPattern(Pattern = @"^((0[1-9]|[12][0-9]|3[01])[-](0[1-9]|1[012])[-]((19|20)\d\d))*$", Message = "Invalid Invoice Date.")]
            public string nt_dt;
            public string inum;
            [FieldRequired]
            [FieldPattern(Pattern = @"^((0[1-9]|[12][0-9]|3[01])[-](0[1-9]|1[012])[-]((19|20)\d\d))*$", Message = "Invalid Invoice Date.")]
            public string idt;
            public string ntty;
            public string cfs;
            public string cfp;
            public string inv_typ;
            public string pos;
            public string rchrg;
            public string chksum;
            public string p_gst;
            public string d_flag;
            public string flag;
            public string updby;
            public string tabname;
            public string rsn;
            /// <summary>
            /// Each amount is declared to lie between 0 and 99999999999.99, which puts negative
            /// values outside the range.
            /// </summary>
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "val should be between {1} to {2}.")]
            public double? val;
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "txval should be between {1} to {2}.")]
            public double? txval;
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "camt should be between {1} to {2}.")]
            public double? camt;
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "samt should be between {1} to {2}.")]
            public double? samt;
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "iamt should be between {1} to {2}.")]
            public double? iamt;
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "csamt should be between {1} to {2}.")]
            public double? csamt;
            public string srctyp;
            /// <summary>
            /// irn must be exactly 64 letters or digits.
            /// </summary>
            [FieldLengthInRange(MinLength = 64, MaxLength = 64)]
            [FieldPattern(Pattern = @"^[a-zA-Z0-9]+$", Message = "Invalid Invoice Referrence Number.")]
            public string irn;
            /// <summary>
            /// This pattern also checks the calendar. Day 31 is allowed only in months 01, 03, 05,
            /// 07, 08, 10 and 12, and day 30 in any month but 02. Day 29 is allowed in February
            /// only when the year's last two digits are a multiple of four other than 00, or when
            /// the whole year is a multiple of 400.
            /// </summary>
            [FieldPattern(Pattern = @"^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid IRN Generated Date.")]
            public string irngendate;
            public List<Itm> itms;

            /// <summary>
            /// oidt and ont_dt use the same date pattern as idt and nt_dt but carry no
            /// FieldRequired, so they may be left out.
            /// </summary>
            public string oinum;
            [FieldPattern(Pattern = @"^((0[1-9]|[12][0-9]|3[01])[-](0[1-9]|1[012])[-]((19|20)\d\d))*$", Message = "Invalid Invoice Date.")]
            public string oidt;
            public string ont_num;
            [FieldPattern(Pattern = @"^((0[1-9]|[12][0-9]|3[01])[-](0[1-9]|1[012])[-]((19|20)\d\d))*$", Message = "Invalid Invoice Date.")]
            public string ont_dt;
            public string opd;
            public string ostin;
            public string editable;
        }

        /// <summary>
        /// inv and pinv share the Inv type. ctin must be exactly 15 letters or digits.
        /// </summary>
        public class B2b
        {
            public List<Inv> inv;
            public List<Inv> pinv;
            public string cfs;
            [FieldRequired(Message = "Counter party GSTIN is Mandatory.")]
            [FieldLengthInRange(MinLength = 15, MaxLength = 15)]
            [FieldPattern(Pattern = @"^[a-zA-Z0-9]+$", Message = "Invalid Counter party GSTIN.")]
            public string ctin;
        }

        /// <summary>
        /// Cdn keeps its entries in nt using the same Inv type, which is why nt_num and nt_dt are
        /// declared on Inv.
        /// </summary>
        public class Cdn
        {
            [FieldRequired(Message = "Counter party GSTIN is Mandatory.")]
            [FieldLengthInRange(MinLength = 15, MaxLength = 15)]
            [FieldPattern(Pattern = @"^[a-zA-Z0-9]+$", Message = "Invalid Counter party GSTIN.")]
            public string ctin;
            public string cfs;
            public List<Inv> nt;
        }

        public class Doclst
        {
            public string chksum;
            public string isd_docty;
            public string docnum;
            public string docdt;
            public string crdnum;
            public string crddt;
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "iamti in doclist should be between {1} to {2}.")]
            public double? iamti;
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "iamts in doclist should be between {1} to {2}.")]
            public double? iamts;
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "iamtc in doclist should be between {1} to {2}.")]
            public double? iamtc;
            /// <summary>
            /// samts is the only non-nullable amount here, so a missing samts key deserializes as 0
            /// rather than null.
            /// </summary>
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "samts in doclist should be between {1} to {2}.")]
            public double samts;
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "samti in doclist should be between {1} to {2}.")]
            public double? samti;
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "camti in doclist should be between {1} to {2}.")]
            public double? camti;
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "camtc in doclist should be between {1} to {2}.")]
            public double? camtc;
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999.99, Message = "csamt in doclist should be between {1} to {2}.")]
            public double? csamt;
            public string cpty;
            public string statecd;
            public string rdocnum;
            public string rdocdt;
            public string odocnum;
            public string odocdt;
            public string rcrdnum;
            public string rcrddt;
            public string ocrdnum;
            public string ocrddt;
        }

        public class Isdlst
        {
            /// <summary>
            /// typ must be present and, through FieldFixValues, equal "R".
            /// </summary>
            [FieldRequired(Message = "Document Type is Mandatory.")]
            [FieldFixValues(FixValue = "R", Message = "Invalid Document Type ")]
            public string typ;
            [FieldRequired(Message = "Counter Party is Mandatory.")]
            [FieldLengthInRange(MinLength = 15, MaxLength = 15)]
            [FieldPattern(Pattern = @"^[a-zA-Z0-9]+$", Message = "Invalid Counter Party .")]
            public string cpty;
            public string statecd;
            public List<Doclst> doclst;
            /// <summary>
            /// rcpty follows the same 15-character alphanumeric rule as cpty but is optional.
            /// </summary>
            [FieldLengthInRange(MinLength = 15, MaxLength = 15)]
            [FieldPattern(Pattern = @"^[a-zA-Z0-9]+$", Message = "Invalid Revised counter party.")]
            public string rcpty;
            public string rstatecd;
            public string goliveflag;
            public double? tiamti;
            public double? tiamts;
            public double? tiamtc;
            public double? tsamts;
            public double? tsamti;
            public double? tcamti;
            public double? tcamtc;
            public double? tcsamt;
        }

        /// <summary>
        /// elglst and inelglst are separate lists of the same Isdlst type, so both lists share one
        /// set of field rules.
        /// </summary>
        public class Isd
        {
            public List<Isdlst> elglst;
            public List<Isdlst> inelglst;
        }

        /// <summary>
        /// b2ba, cdna and isda reuse the B2b, Cdn and Isd types, so the same field rules apply to
        /// both groups of sections.
        /// </summary>
        public class Root
        {
            /// <summary>
            /// gstin must be 15 characters in this order: two digits, five letters, four digits,
            /// one letter, one digit 1-9 or letter, one of Z, 1-9 or A-J in either case, then one
            /// letter or digit.
            /// </summary>
            [FieldRequired(Message = "Supplier GSTIN is Mandatory.")]
            [FieldPattern(Pattern = @"^([0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1})$", Message = "Invalid Supplier GSTIN .")]
            public string gstin;
            /// <summary>
            /// fp is six digits: a month from 01 to 12 followed by a year from 1900 to 2099. The
            /// doubled ^ matches the same as a single one.
            /// </summary>
            [FieldRequired(Message = "Financial Period is Mandatory.")]
            [FieldPattern(Pattern = @"^^((0[1-9]|1[012])((19|20)\d\d))$", Message = "Invalid Financial Period .")]
            public string fp;
            public List<B2b> b2b;
            public List<Cdn> cdn;
            public Isd isd;
            public List<B2b> b2ba;
            public List<Cdn> cdna;
            public Isd isda;
        }
    }
}
