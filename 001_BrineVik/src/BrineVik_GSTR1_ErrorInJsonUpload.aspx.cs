/*
 * Turns an uploaded GSTR error report (JSON) into rows of an invoice-error table for one code
 * number, period and supply type. Page_Load reads the code number from the session and the year,
 * period and form number from the query string into fields, then calls ReadErrorRpt with the
 * request's form text. ReadErrorRpt first removes the stored errors for that key through
 * deleteOldError. It then deserializes the report and flattens each section into one DataTable.
 * getmap builds same-name column mappings, and SqlBulkCopy writes the table into the year's
 * database.
 */
using System;
using EvraNia.CommFunctions;
using GSTExtLib;
using System.Data;
using System.Xml;
using System.Collections.Specialized;
using System.Data.SqlClient;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


public partial class BrineVik_GSTR1_ErrorInJsonUpload : System.Web.UI.Page
    {

        /// <summary>
        /// Request state shared by Page_Load and ReadErrorRpt; Page_Load must fill these before
        /// ReadErrorRpt runs, because ReadErrorRpt reads them and passes none of them as arguments.
        /// </summary>
        string Codeno, Period, Formno, SupplyType;
        int GstYear;
        NameValueCollection q;
        protected void Page_Load(object sender, EventArgs e)
    {
            // Copies the query string so lookups below read a stable collection; a request without
            // RqType does nothing at all, not even the delete of old errors.
            q = new NameValueCollection(Request.QueryString);
            if (String.IsNullOrEmpty(q["RqType"]))
                return;
            // The session must hold gstCodeNo, because ToString is called on it directly.
            Codeno = Session["gstCodeNo"].ToString();
            // A missing year leaves GstYear at 0, and that value then selects the database for
            // both the delete and the bulk copy.
            if (!String.IsNullOrEmpty(q["year"]))
                GstYear = Convert.ToInt32(q["year"]);
            if (!String.IsNullOrEmpty(q["period"]))
                Period = q["period"];
            if (!String.IsNullOrEmpty(q["formno"]))
                Formno = q["formno"];
            
            // The whole posted form collection is turned back into one string and URL-decoded, and
            // that text is what gets parsed as the error JSON.
            string jsonResponse = Request.Form.ToString();
            jsonResponse = System.Web.HttpUtility.UrlDecode(jsonResponse);

            // Only form number "1" gives "out"; any other value, including a missing formno, gives
            // "in".
            if (Formno == "1")
                SupplyType = "out";
            else
                SupplyType = "in";
            ReadErrorRpt(jsonResponse);
        }
        /// <summary>
        /// Builds and stores the error rows; all rows share codeno and period from the fields, and
        /// most sections also carry SupplyType.
        /// </summary>
        private void ReadErrorRpt(string ErrorJson)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.Formatting = Newtonsoft.Json.Formatting.Indented;
            // With NullValueHandling.Ignore, JSON nulls leave the target properties at their
            // defaults instead of being assigned.
            jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;

            // The delete runs before parsing, so a report that is null or does not pass the status
            // check below still clears the stored errors for this code number, period and supply
            // type.
            deleteOldError(Codeno, GstYear, Period, SupplyType);

            GSTRJson.JsonError jsonError = JsonConvert.DeserializeObject<GSTRJson.JsonError>(ErrorJson, jsonSerializerSettings);
            if (jsonError == null)
                return;
            // Only a report whose status_cd is exactly "PE" and that has an error_report section
            // gets any rows written.
            if (jsonError.status_cd != "PE" || jsonError.error_report == null)
                return;
            
            // Every column is added without a type, so each is a string column, and fields a
            // section doesn't set stay DBNull in the row.
            DataTable tblError = new DataTable("TblInvError");
            tblError.Columns.Add("codeno");
            tblError.Columns.Add("period");
            tblError.Columns.Add("SupplyType");
            tblError.Columns.Add("ctin");
            tblError.Columns.Add("invtype");
            tblError.Columns.Add("inum");
            tblError.Columns.Add("idt");
            tblError.Columns.Add("pos");
            tblError.Columns.Add("ntnum");
            tblError.Columns.Add("ntdt");
            tblError.Columns.Add("ntty");
            tblError.Columns.Add("exp_typ");
            tblError.Columns.Add("ErrorDesc");
            tblError.Columns.Add("ErrorCode");
            tblError.Columns.Add("flag");
            tblError.Columns.Add("rate");
            tblError.AcceptChanges();
            // Reassigned for each section entry, so each row takes the message and code of the
            // entry it was built from.
            string strErrDesc = "", strErrCode = "";
            if (jsonError.error_report.b2b != null)
            {
                // b2b gives one row per invoice, not per entry, and each entry's message and code
                // are copied onto all its invoices; for example, entries with 3 and 1 invoices
                // give 4 rows.
                for (int x = 0; x < jsonError.error_report.b2b.Count; x++)
                {
                    strErrDesc = jsonError.error_report.b2b[x].error_msg;
                    strErrCode = jsonError.error_report.b2b[x].error_cd;

                    for (int i = 0; i < jsonError.error_report.b2b[x].inv.Count; i++)
                    {
                        DataRow dr = tblError.NewRow();
                        dr["codeno"] = Codeno;
                        dr["period"] = Period;
                        dr["SupplyType"] = SupplyType;
                        dr["ErrorDesc"] = strErrDesc;
                        dr["ErrorCode"] = strErrCode;

                        dr["invtype"] = "b2b";
                        dr["ctin"] = jsonError.error_report.b2b[x].ctin;
                        dr["inum"] = jsonError.error_report.b2b[x].inv[i].inum;
                        dr["idt"] = jsonError.error_report.b2b[x].inv[i].idt;
                        dr["pos"] = jsonError.error_report.b2b[x].inv[i].pos;
                        dr["flag"] = jsonError.error_report.b2b[x].inv[i].flag;

                        tblError.Rows.Add(dr);
                    }
                }
            }

            // Like b2b, one row per invoice, but ctin is forced to an empty string and pos comes
            // from the entry rather than the invoice.
            if (jsonError.error_report.b2cl != null)
            {
                for (int x = 0; x < jsonError.error_report.b2cl.Count; x++)
                {
                    strErrDesc = jsonError.error_report.b2cl[x].error_msg;
                    strErrCode = jsonError.error_report.b2cl[x].error_cd;

                    for (int i = 0; i < jsonError.error_report.b2cl[x].inv.Count; i++)
                    {
                        DataRow dr = tblError.NewRow();
                        dr["codeno"] = Codeno;
                        dr["period"] = Period;
                        dr["SupplyType"] = SupplyType;
                        dr["ErrorDesc"] = strErrDesc;
                        dr["ErrorCode"] = strErrCode;

                        dr["invtype"] = "b2cl";
                        dr["ctin"] = "";
                        dr["inum"] = jsonError.error_report.b2cl[x].inv[i].inum;
                        dr["idt"] = jsonError.error_report.b2cl[x].inv[i].idt;
                        dr["pos"] = jsonError.error_report.b2cl[x].pos;
                        dr["flag"] = jsonError.error_report.b2cl[x].inv[i].flag;

                        tblError.Rows.Add(dr);
                    }
                }
            }


            // b2cs has no invoice list, so each entry gives exactly one row, carrying its rt as
            // the rate column.
            if (jsonError.error_report.b2cs != null)
            {
                for (int x = 0; x < jsonError.error_report.b2cs.Count; x++)
                {
                    strErrDesc = jsonError.error_report.b2cs[x].error_msg;
                    strErrCode = jsonError.error_report.b2cs[x].error_cd;

                    DataRow dr = tblError.NewRow();
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["SupplyType"] = SupplyType;
                    dr["ErrorDesc"] = strErrDesc;
                    dr["ErrorCode"] = strErrCode;

                    dr["invtype"] = "b2cs";
                    dr["pos"] = jsonError.error_report.b2cs[x].pos;
                    dr["flag"] = jsonError.error_report.b2cs[x].flag;
                    dr["rate"] = jsonError.error_report.b2cs[x].rt;

                    tblError.Rows.Add(dr);
                }
            }


            // Same one-row-per-entry shape as b2cs, tagged b2csa.
            if (jsonError.error_report.b2csa != null)
            {
                for (int x = 0; x < jsonError.error_report.b2csa.Count; x++)
                {
                    strErrDesc = jsonError.error_report.b2csa[x].error_msg;
                    strErrCode = jsonError.error_report.b2csa[x].error_cd;

                    DataRow dr = tblError.NewRow();
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["SupplyType"] = SupplyType;
                    dr["ErrorDesc"] = strErrDesc;
                    dr["ErrorCode"] = strErrCode;

                    dr["invtype"] = "b2csa";
                    dr["pos"] = jsonError.error_report.b2csa[x].pos;
                    dr["flag"] = jsonError.error_report.b2csa[x].flag;
                    dr["rate"] = jsonError.error_report.b2csa[x].rt;

                    tblError.Rows.Add(dr);
                }
            }

            // cdnr gives one row per note in nt; the note supplies both the invoice fields and the
            // note number, date and type.
            if (jsonError.error_report.cdnr != null)
            {
                for (int x = 0; x < jsonError.error_report.cdnr.Count; x++)
                {
                    strErrDesc = jsonError.error_report.cdnr[x].error_msg;
                    strErrCode = jsonError.error_report.cdnr[x].error_cd;

                    for (int i = 0; i < jsonError.error_report.cdnr[x].nt.Count; i++)
                    {
                        DataRow dr = tblError.NewRow();
                        dr["codeno"] = Codeno;
                        dr["period"] = Period;
                        dr["SupplyType"] = SupplyType;
                        dr["ErrorDesc"] = strErrDesc;
                        dr["ErrorCode"] = strErrCode;

                        dr["invtype"] = "cdnr";
                        dr["ctin"] = jsonError.error_report.cdnr[x].ctin;

                        dr["inum"] = jsonError.error_report.cdnr[x].nt[i].inum;
                        dr["idt"] = jsonError.error_report.cdnr[x].nt[i].idt;
                        dr["ntnum"] = jsonError.error_report.cdnr[x].nt[i].nt_num;
                        dr["ntdt"] = jsonError.error_report.cdnr[x].nt[i].nt_dt;
                        dr["ntty"] = jsonError.error_report.cdnr[x].nt[i].ntty;
                        dr["flag"] = jsonError.error_report.cdnr[x].nt[i].flag;

                        tblError.Rows.Add(dr);
                    }

                }
            }


            // cdnur entries carry their note fields directly, so each entry is one row with no
            // ctin.
            if (jsonError.error_report.cdnur != null)
            {
                for (int x = 0; x < jsonError.error_report.cdnur.Count; x++)
                {
                    strErrDesc = jsonError.error_report.cdnur[x].error_msg;
                    strErrCode = jsonError.error_report.cdnur[x].error_cd;


                    DataRow dr = tblError.NewRow();
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["SupplyType"] = SupplyType;
                    dr["ErrorDesc"] = strErrDesc;
                    dr["ErrorCode"] = strErrCode;

                    dr["invtype"] = "cdnur";

                    dr["inum"] = jsonError.error_report.cdnur[x].inum;
                    dr["idt"] = jsonError.error_report.cdnur[x].idt;
                    dr["ntnum"] = jsonError.error_report.cdnur[x].nt_num;
                    dr["ntdt"] = jsonError.error_report.cdnur[x].nt_dt;
                    dr["ntty"] = jsonError.error_report.cdnur[x].ntty;
                    dr["flag"] = jsonError.error_report.cdnur[x].flag;

                    tblError.Rows.Add(dr);

                }
            }

            // Advance entries give one row each with only pos and flag beyond the shared columns.
            if (jsonError.error_report.at != null)
            {
                for (int x = 0; x < jsonError.error_report.at.Count; x++)
                {
                    strErrDesc = jsonError.error_report.at[x].error_msg;
                    strErrCode = jsonError.error_report.at[x].error_cd;

                    DataRow dr = tblError.NewRow();
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["SupplyType"] = SupplyType;
                    dr["ErrorDesc"] = strErrDesc;
                    dr["ErrorCode"] = strErrCode;

                    dr["invtype"] = "at";
                    dr["pos"] = jsonError.error_report.at[x].pos;
                    dr["flag"] = jsonError.error_report.at[x].flag;

                    tblError.Rows.Add(dr);
                }
            }

            // One row per export invoice; exp_typ comes from the entry and is repeated on each of
            // its invoices, while pos is set to an empty string.
            if (jsonError.error_report.exp != null)
            {
                for (int x = 0; x < jsonError.error_report.exp.Count; x++)
                {
                    strErrDesc = jsonError.error_report.exp[x].error_msg;
                    strErrCode = jsonError.error_report.exp[x].error_cd;

                    for (int i = 0; i < jsonError.error_report.exp[x].inv.Count; i++)
                    {
                        DataRow dr = tblError.NewRow();
                        dr["codeno"] = Codeno;
                        dr["period"] = Period;
                        dr["SupplyType"] = SupplyType;
                        dr["ErrorDesc"] = strErrDesc;
                        dr["ErrorCode"] = strErrCode;

                        dr["invtype"] = "exp";
                        dr["exp_typ"] = jsonError.error_report.exp[x].exp_typ;
                        // These invoice fields are read from the exp entry's own invoice list.
                        dr["inum"] = jsonError.error_report.exp[x].inv[i].inum;
                        dr["idt"] = jsonError.error_report.exp[x].inv[i].idt;
                        dr["pos"] = "";
                        dr["flag"] = jsonError.error_report.exp[x].inv[i].flag;

                        tblError.Rows.Add(dr);

                    }

                }
            }


            // Same shape as the at section, tagged txpd.
            if (jsonError.error_report.txpd != null)
            {
                for (int x = 0; x < jsonError.error_report.txpd.Count; x++)
                {
                    strErrDesc = jsonError.error_report.txpd[x].error_msg;
                    strErrCode = jsonError.error_report.txpd[x].error_cd;

                    DataRow dr = tblError.NewRow();
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["SupplyType"] = SupplyType;
                    dr["ErrorDesc"] = strErrDesc;
                    dr["ErrorCode"] = strErrCode;

                    dr["invtype"] = "txpd";
                    dr["pos"] = jsonError.error_report.txpd[x].pos;
                    dr["flag"] = jsonError.error_report.txpd[x].flag;

                    tblError.Rows.Add(dr);
                }
            }


            // The tds, tdsa, tcs and tcsa rows set no SupplyType, so that column stays DBNull; the
            // counterparty GSTIN goes into ctin.
            if (jsonError.error_report.tds != null)
            {
                for (int x = 0; x < jsonError.error_report.tds.Count; x++)
                {
                    DataRow dr = tblError.NewRow();
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["ErrorDesc"] = jsonError.error_report.tds[x].error_msg;
                    dr["ErrorCode"] = jsonError.error_report.tds[x].error_cd;

                    dr["invtype"] = "tds";
                    dr["ctin"] = jsonError.error_report.tds[x].gstin_ded;
                    tblError.Rows.Add(dr);
                }
            }

            // tdsa rows are stored with invtype "tds", so in the table they cannot be told apart
            // from tds rows.
            if (jsonError.error_report.tdsa != null)
            {
                for (int x = 0; x < jsonError.error_report.tdsa.Count; x++)
                {
                    DataRow dr = tblError.NewRow();
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["ErrorDesc"] = jsonError.error_report.tdsa[x].error_msg;
                    dr["ErrorCode"] = jsonError.error_report.tdsa[x].error_cd;

                    dr["invtype"] = "tds";
                    dr["ctin"] = jsonError.error_report.tdsa[x].gstin_ded;
                    tblError.Rows.Add(dr);
                }
            }


            if (jsonError.error_report.tcs != null)
            {
                for (int x = 0; x < jsonError.error_report.tcs.Count; x++)
                {
                    DataRow dr = tblError.NewRow();
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["ErrorDesc"] = jsonError.error_report.tcs[x].error_msg;
                    dr["ErrorCode"] = jsonError.error_report.tcs[x].error_cd;

                    dr["invtype"] = "tcs";
                    dr["ctin"] = jsonError.error_report.tcs[x].stin;
                    tblError.Rows.Add(dr);
                }
            }


            // tcsa rows are stored with invtype "tcs", in the same way tdsa rows are stored as
            // "tds".
            if (jsonError.error_report.tcsa != null)
            {
                for (int x = 0; x < jsonError.error_report.tcsa.Count; x++)
                {
                    DataRow dr = tblError.NewRow();
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["ErrorDesc"] = jsonError.error_report.tcsa[x].error_msg;
                    dr["ErrorCode"] = jsonError.error_report.tcsa[x].error_cd;

                    dr["invtype"] = "tcs";
                    dr["ctin"] = jsonError.error_report.tcsa[x].stin;
                    tblError.Rows.Add(dr);
                }
            }

            // ISD rows are built only when the form number is "6", even if the report contains an
            // isd section.
            if (Formno == "6" && jsonError.error_report.isd != null)
            {
                for (int x = 0; x < jsonError.error_report.isd.Count; x++)
                {
                    DataRow dr = tblError.NewRow();

                    string cpty = "";
                    // A cpty of two characters or fewer is stored as an empty ctin; for example,
                    // "AB" becomes "", while a longer value is kept as given.
                    if (!String.IsNullOrEmpty(jsonError.error_report.isd[x].cpty) && jsonError.error_report.isd[x].cpty.Length > 2)
                        cpty = jsonError.error_report.isd[x].cpty;
                    

                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["SupplyType"] = SupplyType;
                    dr["ctin"] = cpty;
                    dr["invtype"] = "isd";
                    dr["inum"] = jsonError.error_report.isd[x].docnum;
                    dr["idt"] = jsonError.error_report.isd[x].docdt;
                    dr["pos"] = jsonError.error_report.isd[x].statecd;
                    dr["ntnum"] = jsonError.error_report.isd[x].crdnum;
                    dr["ntdt"] = jsonError.error_report.isd[x].crddt;
                    // Every isd row is tagged with note type "C".
                    dr["ntty"] = "C";
                    dr["ErrorDesc"] = jsonError.error_report.isd[x].error_msg;
                    dr["ErrorCode"] = jsonError.error_report.isd[x].error_cd;

                    tblError.Rows.Add(dr);
                }
            }

            // The bulk copy still runs when no section produced rows; it then writes an empty
            // table.
            tblError.AcceptChanges();

            // The connection is chosen by DB.ID and GstYear, so rows go to the same year-specific
            // database that deleteOldError cleared.
            using (var bulkCopy = new SqlBulkCopy(new EvraNia.Function.Function().GetDatabaseConnection(DB.ID, GstYear).ConnectionStringWithoutCredentials))
            {
                bulkCopy.DestinationTableName = "tbl_gst_InvoiceError";
                // Timeout is in seconds, so large reports have up to 1000 seconds to load.
                bulkCopy.BulkCopyTimeout = 1000;
                string[] colmap = getmap(tblError);
                foreach (string Format in colmap)
                {
                    string[] format = Format.Split(',');
                    // Each pair "name,name" is split on the comma, which relies on no column name
                    // containing a comma.
                    bulkCopy.ColumnMappings.Add(format[0], format[1]);
                }
                bulkCopy.WriteToServer(tblError);           
                bulkCopy.Close();
            }
        }


        /// <summary>
        /// Maps every DataTable column to a destination column of the same name, for example
        /// "inum,inum", so the target table must have each of these columns.
        /// </summary>
        private String[] getmap(DataTable tb)
        {
            String[] Cols = new String[tb.Columns.Count];
            for (int i = 0; i < tb.Columns.Count; i++)
            {
                Cols[i] = tb.Columns[i].ColumnName + "," + tb.Columns[i].ColumnName;
            }
            return Cols;
        }


        private void deleteOldError(string codeno, int AssYear, string period, string supp_type)
        {
            dataConnSQL oDb = new dataConnSQL(DB.ID, AssYear);
            // Parameter names are joined with '~' and matched by position to the values that
            // follow; the "DeleteError" action tells the shared procedure to clear errors for this
            // code number, period and supply type.
            oDb.ExecNonQry("usp_gst_UpdateInvoiceFromGSTIN", "@codeno~@period~@supp_type~@action", codeno, period, supp_type, "DeleteError");
        }
    }
