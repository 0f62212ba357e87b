/*
 * Handles e-invoice IRN requests, choosing one of three actions from ActionType: returning the
 * result of GetBillOldNotGenerate, saving IRN details posted as JSON, or importing them from an
 * uploaded Excel sheet. update and Import read their input straight from the current HTTP request
 * and report through the shared HandlerCommon.Resp. When any item fails, the status is set to
 * missing and the data is a serialized list of messages. update checks and saves each posted
 * object on its own, adding an e-way record for invoices. Import checks every sheet row first and
 * bulk-copies rows only when none failed, then collects the errors reported back for each
 * document.
 */
using Handler;
using COfficeExt.Function;
using GstHandler.Repository;
using GstHandler.Controller.EWay;
using GstHandler.Controller.GSTR2;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Web;

namespace GstHandler.Controller.EInvoice
{
    /// <summary>
    /// Calls such as InsertEinvoice, CheckDuplicateIRN, GetImportIrnStru and GetImportIrnSet are
    /// inherited from repEInvoice.
    /// </summary>
    public class IRNUpdate : repEInvoice, ICTRLHandler
    {
        /// <summary>
        /// The three action names match case-sensitively; any other ActionType value gives an
        /// Invalid Request error response.
        /// </summary>
        public void Load()
        {
            switch (HandlerCommon.nvc["ActionType"].ToString())
            {
                case "load":
                    // Null values are kept in the serialized output.
                    HandlerCommon.Resp.data = HandlerCommon.SerializeObject(GetBillOldNotGenerate(), NullValueHandling.Include);
                    break;
                case "update":
                    update();
                    break;
                case "Import":
                    Import();
                    break;
                default:
                    HandlerCommon.Resp.status = enstatus.error;
                    HandlerCommon.Resp.msg = "Invalid Request";
                    break;
            }
        }
        public void update()
        {
           // Reads the whole request body, which must be a JSON array of GDObject.
           var json = "";
            using (var stream = new StreamReader(HttpContext.Current.Request.InputStream))
            {
                json = stream.ReadToEnd();
            }
            var vList = JsonConvert.DeserializeObject<List<GDObject>>(json);
            var rList = new List<string>();
            // Each document is handled on its own. A failing one only adds messages and the loop
            // goes on, so good documents are already saved even when the response reports
            // problems.
            foreach (var vEINV in vList)
            {
                var msg = Validator.Validate(vEINV) as List<string>;
                if (msg.Count > 0)
                {
                    rList.Add("For Document No. "+ vEINV.inum);
                    rList.AddRange(msg); 
                }else if (CheckDuplicateIRN(vEINV.Irn, vEINV.AckNo) == 0)
                {
                    // Reached only when validation passed and CheckDuplicateIRN returned 0. The
                    // acknowledgement date is rewritten as yyyy-MM-dd HH:mm:ss before storing.
                    DateTime dt = new DateTime();
                    HandlerCommon.TryParseDateTime(vEINV.AckDt, out dt);
                    vEINV.AckDt = dt.ToString("yyyy-MM-dd HH:mm:ss");
                    // Signed invoice and QR code are blanked, so neither is stored from the posted
                    // body.
                    vEINV.SignedInvoice = "";
                    vEINV.SignedQRCode = "";
                    InsertEinvoice(vEINV);
                    // Eway Active
                    if (vEINV.Typ == "INV")
                    {
                        // Only documents of Typ INV also get an outward e-way record with the same
                        // document number and period; other types do not.
                        var vEGD = new EGDObject();
                        vEGD.inum = vEINV.inum;
                        vEGD.period = vEINV.period;
                        vEGD.supply_type = "out";
                        vEGD.inv_status = inv_status.I;
                        var rep = new repEWay();
                        rep.InsertEway(vEGD);
                    }
                }
                else
                {
                    // An IRN or AckNo already on record is reported rather than inserted.
                    rList.Add("For Document No. " + vEINV.inum);
                    rList.Add("Duplicate IRN OR  AckNo");
                }
            }
            // Any message at all makes the whole call report missing, even if other documents were
            // saved.
            if (rList.Count > 0)
            {
                HandlerCommon.Resp.data = HandlerCommon.SerializeObject(rList, NullValueHandling.Include);
                HandlerCommon.Resp.status = enstatus.missing;
            }
            else
            {
                HandlerCommon.Resp.msg = "Process Complete";
                HandlerCommon.Resp.status = enstatus.success;
            }
        }
        void Import()
        {
            GC.Collect();
            // Uploads go to the excelFiles folder under the app root, which is created on first
            // use.
            string dirname = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(dirname))
            {
                Directory.CreateDirectory(dirname);
            }
            // Throws when the request carries no file.
            if (HttpContext.Current.Request.Files.Count == 0)
            {
                throw new Exception(@"No file(s) received to import !");
            }
            // The file name depends only on codeno, so each codeno always maps to the same path.
            var path = Path.Combine(dirname, "Imp_EX_" + HandlerCommon.codeno.ToString() + ".xlsx");
            if (!File.Exists(path))
            {
                File.Delete(path);
            }
            HttpContext.Current.Request.Files[0].SaveAs(path);
            // Only the sheet named IRNGenByMe is read. Its first table needs the columns Ack No,
            // Ack Date, Doc No, Doc Date, Doc Type, Status, IRN and SignedQrCOde, spelled exactly
            // as here.
            var ds = ExcelWork.ReadExcelFile(path, new string[] { "IRNGenByMe" });
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr;
                var msgs = new List<string>();
                // dt holds the rows to bulk copy and is filled only from rows that pass every
                // check.
                var dt = GetImportIrnStru();
                foreach (DataRow vrow in ds.Tables[0].Rows)
                {
                    var emsg = new List<string>();
                    // Ack No must be exactly 15 characters and IRN exactly 64; the other fields
                    // are checked only for presence or an allowed value.
                    if (string.IsNullOrEmpty(vrow["Ack No"].ToString()))
                    {
                        emsg.Add(@"Ack No is mandatory...!!!");
                    }
                    else if (vrow["Ack No"].ToString().Length != 15)
                    {
                        emsg.Add(@"Ack No is Invalid ...!!!");
                    }
                    if (string.IsNullOrEmpty(vrow["Ack Date"].ToString()))
                    {
                        emsg.Add(@"Ack Date is mandatory...!!!");
                    }
                    if (string.IsNullOrEmpty(vrow["Doc No"].ToString()))
                    {
                        emsg.Add(@"Doc No is mandatory...!!!");
                    }
                    if (string.IsNullOrEmpty(vrow["Doc Date"].ToString()))
                    {
                        emsg.Add(@"Doc Date is mandatory...!!!");
                    }
                    // Doc Type must be one of three exact labels; anything else, blank included,
                    // is reported.
                    if (vrow["Doc Type"].ToString() != "Tax Invoice" && vrow["Doc Type"].ToString() != "Credit Note" && vrow["Doc Type"].ToString() != "Debit Note")
                    {
                        emsg.Add(@"Doc Type is mandatory...!!!");
                    }
                    if (string.IsNullOrEmpty(vrow["Ack Date"].ToString()))
                    {
                        emsg.Add(@"Ack Date is mandatory...!!!");
                    }
                    // Status must be exactly ACT or CNL.
                    if (vrow["Status"].ToString() != "ACT" && vrow["Status"].ToString() != "CNL")
                    {
                        emsg.Add(@"Status is Invalid ...!!!");
                    }
                    if (string.IsNullOrEmpty(vrow["IRN"].ToString()))
                    {
                        emsg.Add(@"IRN is mandatory...!!!");
                    }
                    else if (vrow["IRN"].ToString().Length != 64)
                    {
                        emsg.Add(@"IRN is Invalid ...!!!");
                    }
                    if (string.IsNullOrEmpty(vrow["SignedQrCOde"].ToString()))
                    {
                        emsg.Add(@"SignedQrCOde is mandatory...!!!");
                    }
                    // All field errors of a row are listed under one Doc No header.
                    if (emsg.Count > 0)
                    {
                        msgs.Add("For Document No. " + vrow["Doc No"].ToString());
                        msgs.AddRange(emsg);
                    }
                    else
                    {
                        DateTime dtinv_inv;
                        dtinv_inv = default(DateTime);
                        // Doc Date is parsed only after the basic checks pass, so a bad date is
                        // reported only when every other field is fine.
                        if (!HandlerCommon.TryParseDateTime(vrow["Doc Date"].ToString(), out dtinv_inv))
                        {
                            emsg.Add(@"Doc Date is Invalid...!!!...!!!");
                        }
                        if (emsg.Count > 0)
                        {
                            msgs.Add("For Document No. " + vrow["Doc No"].ToString());
                            msgs.AddRange(emsg);
                        }
                        else
                        {
                            var typ = vrow["Doc Type"].ToString();
                            // Maps the label to a code: Credit Note gives CRN, Debit Note gives
                            // DRN, and Tax Invoice, the only other value that gets this far, gives
                            // INV.
                            typ = typ == "Credit Note" ? "CRN" : typ == "Debit Note" ? "DRN" : "INV";
                            dr = dt.NewRow();
                            dr["codeno"] = HandlerCommon.codeno;
                            dr["inum"] = vrow["Doc No"].ToString();
                            // period keeps only the month number of Doc Date, so a March date
                            // gives "3".
                            dr["period"] = dtinv_inv.Month.ToString();
                            dr["supply_type"] = "out";
                            dr["Typ"] = typ;
                            dr["Irn"] = vrow["IRN"].ToString();
                            dr["AckNo"] = vrow["Ack No"].ToString();
                            // Ack Date is stored as the sheet's text, unlike update, which
                            // reformats it.
                            dr["AckDt"] = vrow["Ack Date"].ToString();
                            dr["SignedQRCode"] = vrow["SignedQrCOde"].ToString();
                            dr["Status"] = vrow["Status"].ToString();
                            dt.Rows.Add(dr);
                        }
                    }
                }
                // Nothing is written unless every row passed, so at this stage a sheet is imported
                // completely or not at all.
                if (msgs.Count == 0)
                {
                    // Columns are mapped by identical names. CnlRsn, CnlRem, CancelDate and
                    // SignedInvoice are never set in the loop above, so they keep whatever the
                    // structure gives new rows.
                    using (SqlBulkCopy objbulk = new SqlBulkCopy(CtrlComman.conn))
                    {
                        objbulk.ColumnMappings.Add("codeno", "codeno");
                        objbulk.ColumnMappings.Add("inum", "inum");
                        objbulk.ColumnMappings.Add("period", "period");
                        objbulk.ColumnMappings.Add("supply_type", "supply_type");
                        objbulk.ColumnMappings.Add("Typ", "Typ");
                        objbulk.ColumnMappings.Add("Irn", "Irn");
                        objbulk.ColumnMappings.Add("AckNo", "AckNo");
                        objbulk.ColumnMappings.Add("AckDt", "AckDt");
                        objbulk.ColumnMappings.Add("CnlRsn", "CnlRsn");
                        objbulk.ColumnMappings.Add("CnlRem", "CnlRem");
                        objbulk.ColumnMappings.Add("CancelDate", "CancelDate");
                        objbulk.ColumnMappings.Add("SignedInvoice", "SignedInvoice");
                        objbulk.ColumnMappings.Add("SignedQRCode", "SignedQRCode");
                        objbulk.ColumnMappings.Add("Status", "Status");

                        // Rows are written to a tempdb table before GetImportIrnSet is called,
                        // which returns rows with inum and error columns.
                        objbulk.DestinationTableName = "tempdb.dbo.trans_EI_Detail";
                        objbulk.BulkCopyTimeout = 1000;
                        objbulk.WriteToServer(dt);
                        objbulk.Close();
                    }
                    var dtr = GetImportIrnSet();
                    // When no error rows come back, the method ends without setting Resp here.
                    if (dtr.Rows.Count > 0)
                    {
                        // A header is added each time inum differs from the previous row, starting
                        // from "0". One document's errors therefore share a header only when they
                        // come back one after another.
                        var preErrNo = "0";
                        foreach (DataRow itm in dtr.Rows)
                        {
                            if (itm["inum"].ToString() != preErrNo)
                            {
                                preErrNo = itm["inum"].ToString();
                                msgs.Add("For Document No. " + preErrNo);
                            }
                            msgs.Add(itm["error"].ToString());
                        }
                        HandlerCommon.Resp.data = HandlerCommon.SerializeObject(msgs, NullValueHandling.Include);
                        HandlerCommon.Resp.status = enstatus.missing;
                        return;
                    }
                }
                else
                {
                    HandlerCommon.Resp.data = HandlerCommon.SerializeObject(msgs, NullValueHandling.Include);
                    HandlerCommon.Resp.status = enstatus.missing;
                    return;
                }
            }
            else
            {
                // A sheet with no rows throws instead of returning a response.
                throw new Exception(@"New Record Found");
            }
        }
    }
}
