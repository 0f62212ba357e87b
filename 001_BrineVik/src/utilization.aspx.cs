/*
 * Serves an ASP.NET endpoint that reads, edits and saves GST utilization figures (ITC, cash and
 * other-cash heads) for one client code, year and period, and answers with JSON text. Page_Load
 * copies the request parameters into fields, resolves the client code from the session or the
 * query, and dispatches on the action parameter to one handler. Handlers open a connection chosen
 * by year and run SQL or stored procedures against the utilization and client-option tables. They
 * answer through writeToEnd, which clears the response, writes the text and ends the request. The
 * manual-mode columns of dbo.syn_cd_tbl_gst_pinfo decide whether Utilization rebuilds the rows,
 * either before they are read or after manual mode is switched off.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Specialized;
using System.IO;

public partial class BrineVik_utilization : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {

    /// <summary>
    /// Response text shared by the load, save and manual-flag handlers. Each of them sets it on
    /// both its success and failure paths and writes it once, after the connection block has
    /// closed.
    /// </summary>
    string json = string.Empty;
    string codeNo = string.Empty;
    string formNo = string.Empty;
    string _action = string.Empty;
    /// <summary>
    /// Copy of Request.Params, which merges the query string, form fields, cookies and server
    /// variables, so a value is found however the client sends it.
    /// </summary>
    private NameValueCollection nvc;
    int year = 0;
    /// <summary>
    /// Month number of the period, 0 when absent. GetEditManuallyQRMP builds a date from it for
    /// Form3B, so there it must lie between 1 and 12, or the DateTime constructor throws.
    /// </summary>
    int period = 0;
    string callId;
    /// <summary>
    /// Typed access to the request's profile; the cast throws if the context profile is not a
    /// DefaultProfile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected System.Web.HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }
    protected void Page_Load (object sender, EventArgs e) {
        // HttpCacheability.Server lets the output cache keep the response on the server, while
        // clients are told not to cache it.
        Response.Cache.SetCacheability(HttpCacheability.Server);

        nvc = new NameValueCollection(Request.Params);
        // TryParse leaves the field at 0 on a missing or non-numeric value instead of throwing.
        int.TryParse(nvc["year"], out year);
        int.TryParse(nvc["period"], out period);
        _action = nvc["action"];
        formNo = nvc["formNo"];
        // writeToEnd calls Response.End, which aborts the request, so a missing action stops here
        // and the switch never runs.
        if (string.IsNullOrEmpty(_action))
            writeToEnd("Invalid use of url !");

        // The session value takes precedence. The codeno parameter is read only when the session
        // holds no GstCodeNo.
        if (Session["GstCodeNo"] == null)
            codeNo = nvc["codeno"];
        else
            codeNo = Session["GstCodeNo"].ToString();
        callId = nvc["callId"];
        // An action that matches no case writes nothing here, and the page then renders normally.
        switch (_action) {
            case "getData":
                GetUtilizedData();
                break;
            case "setEdit":
                SetEditManually();
                break;
            case "setEditx":
                SetEditManuallyX();
                break;
            case "setEditx_v2":
                SetEditManuallyX_v2();
                break;
            case "getEditx":
                GetEditManuallyQRMP();
                break;
            case "updateEditx":
                updateEditManuallyQRMP();
                break;
            case "saveDtl":
                SaveDetail();
                break;
        }
    }

    /// <summary>
    /// Writes one request-supplied value into one column of one utilization row, picked by code,
    /// period, head and form.
    /// </summary>
    private void updateEditManuallyQRMP() {
        // The head defaults to Paid_1 when the request gives none or an empty one.
        string head = "Paid_1";
        if (!string.IsNullOrEmpty(nvc["head"]))
            head = nvc["head"];
        string txt = null;
        // Doubling ']' keeps the column name inside the [ ] quoting, so a field "a]b" becomes
        // [a]]b]. Appending "" turns a missing field into an empty string rather than null.
        string field = (nvc["field"] + "").Replace("]", "]]");
        string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection connection = new SqlConnection(constr)) {
            connection.Open();

            // RCLiability rows live in the cash table; every other head is updated in the ITC
            // table.
            if (head == "RCLiability")
                txt = "update dbo.tbl_gst_CashUtilization set [" + field + "]=@value where [codeno]=@codeno and [period]=@period and [headname]=@headname and [formno]=@formno;";
            else
                txt = "update dbo.tbl_gst_ITCUtilization set [" + field + "]=@value where [codeno]=@codeno and [period]=@period and [headname]=@headname and [formno]=@formno;";
            // @value is the raw request string, or DBNull when the parameter is absent, so a
            // missing value stores NULL.
            SqlCommand comm = new SqlCommand(txt, connection) {
                Parameters = {
                    {"@codeno", codeNo},
                    {"@period", period},
                    {"@headname", head},
                    {"@formno", formNo},
                    {"@value", (object)nvc["value"] ?? DBNull.Value}
                }
            };
            comm.ExecuteNonQuery();

            connection.Close();
        }
        // Success is reported whatever number of rows the update touched, including none.
        writeToEnd("{ \"status\":\"success\" }");
    }

    /// <summary>
    /// Returns the edit and link flags of a period as JSON. For Form3B it first evaluates the
    /// Rule86B turnover test and may store an automatic 3B_RULE86B option, which is then read back
    /// in the same call.
    /// </summary>
    private void GetEditManuallyQRMP() {
        string txt = null;
        string res = null;
        string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection connection = new SqlConnection(constr)) {
            connection.Open();
            SqlCommand comm;
            SqlDataAdapter adap;
            object o;

            // Both flags stay false unless the form is Form3B and the report has a row for the
            // period's month.
            bool hasExcessData = false;
            bool isOnePercentSlabOk = false;
            // tbl_gst_ClientOptions.type = 3B_RULE86B
            if (formNo.ToUpper() == "Form3B".ToUpper()) {
                // check 3B_RULE86B
                DataTable dt = new DataTable("Rule86B");
                // The result holds rows keyed by a PrdName month name, which are matched below
                // against the month name of the period.
                comm = new SqlCommand("EXEC usp_gst_g3breports_comm @codeno=@CodeNo,@action=N'get_Rule86B'", connection);
                comm.Parameters.Add("@CodeNo", codeNo);
                adap = new SqlDataAdapter(comm);
                adap.Fill(dt);
                // The year 2000 only anchors the date. ToString("MMMM") gives the full month name
                // in the current culture, so period 4 yields "April" under an English culture. A
                // period outside 1 to 12 throws here.
                DateTime tempDate = new DateTime(2000, period, 1);
                string prdName = tempDate.ToString("MMMM");
                DataView dv = dt.DefaultView;
                dv.RowFilter = string.Format("PrdName = '{0}'", prdName);
                // Without a row for the month, both flags stay false, and the block below writes
                // no option row.
                if (dv.Count > 0) {
                    DataRow dr = dv[0].Row;
                    decimal taxAmt = new decimal(0);
                    decimal taxableTurnover = new decimal(0);
                    decimal PaidByCr = new decimal(0);
                    decimal PaidByCash = new decimal(0);
                    // A null or non-numeric column leaves its target at 0, because null + "" is an
                    // empty string that TryParse rejects.
                    decimal.TryParse(dr["taxableTurnover"] + "", out taxAmt);
                    decimal.TryParse(dr["tax"] + "", out taxableTurnover);
                    decimal.TryParse(dr["PaidByCr"] + "", out PaidByCr);
                    decimal.TryParse(dr["PaidByCash"] + "", out PaidByCash);
                    // Example: taxAmt 6000000 exceeds 5000000, so hasExcessData is true. With
                    // taxableTurnover 300000 and PaidByCash 2400, the ratio is 0.008, under 0.01,
                    // so the one-percent alert is raised.
                    hasExcessData = taxAmt > 5000000;
                    // A taxableTurnover of 0 or less gives a ratio of 0 instead of dividing by
                    // zero. That ratio also passes the under-1% test whenever hasExcessData holds.
                    decimal cashRatio = taxableTurnover > 0 ? (PaidByCash / taxableTurnover) : 0;
                    if (hasExcessData && cashRatio < 0.01m) {
                        isOnePercentSlabOk = true;
                    }
                }

                string rule86bAppl = "No";
                // A 'Yes' row of type 3B_RULE86B_UPDATEDBYUSER marks a manual choice for the
                // period. SetEditManuallyX_v2 writes it when the option is switched on and also
                // when it is switched off.
                comm = new SqlCommand("SELECT [Value] FROM dbo.tbl_gst_ClientOptions Where [codeno]=@CodeNo AND [periodQuarter]=@Period AND [type]='3B_RULE86B_UPDATEDBYUSER' And [Value]='Yes';", connection);
                comm.Parameters.Add("@CodeNo", codeNo);
                comm.Parameters.Add("@Period", period);
                o = comm.ExecuteScalar();
                if (o != null && o != System.DBNull.Value && o.ToString() == "Yes")
                    rule86bAppl = "Yes";

                // The automatic value is written only when no manual choice exists, so a choice
                // the user made is never overwritten here. Deleting before inserting keeps a
                // single 3B_RULE86B row for the period.
                if (hasExcessData && rule86bAppl == "No") {
                    comm = new SqlCommand("DELETE FROM dbo.tbl_gst_ClientOptions where [codeno]=@codeno and [periodQuarter]=@period and [type]='3B_RULE86B'", connection);
                    comm.Parameters.Add("@CodeNo", codeNo);
                    comm.Parameters.Add("@Period", period);
                    comm.ExecuteNonQuery();
                    comm = new SqlCommand("INSERT INTO dbo.tbl_gst_ClientOptions( [codeno], [periodQuarter], [type], [value] ) VALUES(@CodeNo, @Period, '3B_RULE86B', '1');", connection);
                    comm.Parameters.Add("@CodeNo", codeNo);
                    comm.Parameters.Add("@Period", period);
                    comm.ExecuteNonQuery();
                }
            }

            // Only the presence of each head matters. The count of rows across all five heads also
            // decides the 3BSA defaults below.
            txt ="SELECT codeno, HeadName FROM dbo.tbl_gst_ITCUtilization WHERE [codeno]=@codeno AND [period]=@period AND [headname] IN('Itc_AVBL', 'edit_1', 'link_itc', 'link_itc2B', 'link_payable') AND [formno]=@formno;";
            comm = new SqlCommand(txt, connection);
            comm.Parameters.Add("@codeno", codeNo);
            comm.Parameters.Add("@period", period);
            comm.Parameters.Add("@formno", formNo);
            DataTable di = new DataTable();
            adap = new SqlDataAdapter(comm);
            adap.Fill(di);
            DataView dvi = di.DefaultView;
            JObject r = new JObject();
            r.Add("status", "success");
            // Each RowFilter assignment replaces the previous one on the same view, so Count
            // reflects one head at a time.
            dvi.RowFilter = "HeadName = 'edit_1'";
            r.Add("edit", dvi.Count > 0);
            dvi.RowFilter = "HeadName = 'link_itc'";
            r.Add("link_itc", dvi.Count > 0);
            dvi.RowFilter = "HeadName = 'link_itc2B'";
            r.Add("link_itc2B", dvi.Count > 0);
            dvi.RowFilter = "HeadName = 'link_payable'";
            r.Add("link_payable", dvi.Count > 0);
            // The connection is closed here but used again below. SqlDataAdapter.Fill opens a
            // closed connection for its query and closes it again afterwards.
            connection.Close();

            // Clearing the filter makes Count cover every fetched row, Itc_AVBL included.
            dvi.RowFilter = "";
            // For a 3BSA call on a period with none of the five heads stored, the links default to
            // ITC and payable on, and 2B off.
            if (!string.IsNullOrEmpty(callId) && callId.ToUpper() == "3BSA" && dvi.Count == 0) {
                r["link_itc"] = true;
                r["link_itc2B"] = false;
                r["link_payable"] = true;
            }

            txt = "select [type],[value] from dbo.tbl_gst_ClientOptions where [codeno]=@codeno and [periodQuarter]=@period and [type] in('3B_RULE86B');";
            comm = new SqlCommand(txt, connection);
            comm.Parameters.Add("@codeno", codeNo);
            comm.Parameters.Add("@period", period);
            comm.Parameters.Add("@formno", formNo);
            DataTable dt3 = new DataTable();
            adap = new SqlDataAdapter(comm);
            adap.Fill(dt3);
            DataView dv3 = dt3.DefaultView;
            // appl86B is true when a 3B_RULE86B option with value '1' exists for the period,
            // whether it was written automatically above or set by the user.
            dv3.RowFilter = "[type] = '3B_RULE86B' And [value] = '1'";
            r.Add("appl86B", dv3.Count > 0);
            // rule86BAppl carries the turnover test result, not the stored option, so the two
            // flags can differ after a manual choice.
            r.Add("rule86BAppl", hasExcessData);
            r.Add("dispOnePrcntAlert", isOnePercentSlabOk);
            res = JsonConvert.SerializeObject(r);
        }
        writeToEnd(res);
    }

    /// <summary>
    /// For the ITC dispatch, sets or clears one edit, link or Rule86B head for the period. The head
    /// decides which statements are collected in txt, and they run as one batch at the end.
    /// </summary>
    private void SetEditManuallyX_v2() {
        // Any other dispatch value writes no response here.
        if (nvc["dispatch"] == "itc") {
            // The edit parameter must be present. "true" in any case turns the head on; any other
            // text turns it off.
            bool edit = nvc["edit"].ToLower() == "true";
            string head = nvc["head"];
            string txt = null;
            string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection connection = new SqlConnection(constr)) {
                connection.Open();
                if (head == "edit_1") {
                    // Turning edit_1 on copies the CGST and SGST of the Paid_1 row into a new
                    // edit_1 row. If there is no Paid_1 row, nothing is inserted.
                    if (edit)
                        txt = "INSERT INTO dbo.tbl_gst_ITCUtilization([codeno],[period],[headname],[formno],[cgst],[sgst]) select [codeno],[period],@headname,[formno],[cgst],[sgst] from dbo.tbl_gst_ITCUtilization where [codeno]=@codeno and [period]=@period and [headname]='Paid_1' and [formno]=@formno;";
                    else
                        txt = "DELETE FROM dbo.tbl_gst_ITCUtilization where [codeno]=@codeno and [period]=@period and [headname]=@headname and [formno]=@formno;";
                } else if (head == "Rule86B") {
                    // Both branches end by storing 3B_RULE86B_UPDATEDBYUSER = 'Yes', deleting
                    // first so one row remains. That row stops GetEditManuallyQRMP from writing
                    // its automatic 3B_RULE86B value for this period.
                    if (edit) {
                        txt = "INSERT INTO dbo.tbl_gst_ClientOptions([codeno], [periodQuarter], [type], [value]) values(@codeno, @period, '3B_RULE86B', '1');";
                        txt += "DELETE FROM dbo.tbl_gst_ClientOptions WHERE [codeno]=@codeno AND [periodQuarter]=@period AND [type]='3B_RULE86B_UPDATEDBYUSER';";
                        txt += "INSERT INTO dbo.tbl_gst_ClientOptions([codeno], [periodQuarter], [type], [value]) values(@codeno, @period, '3B_RULE86B_UPDATEDBYUSER', 'Yes');";
                    } else {
                        txt = "DELETE FROM dbo.tbl_gst_ClientOptions where [codeno]=@codeno and [periodQuarter]=@period and [type]='3B_RULE86B';";
                        txt += "DELETE FROM dbo.tbl_gst_ClientOptions WHERE [codeno]=@codeno AND [periodQuarter]=@period AND [type]='3B_RULE86B_UPDATEDBYUSER';";
                        txt += "INSERT INTO dbo.tbl_gst_ClientOptions([codeno], [periodQuarter], [type], [value]) values(@codeno, @period, '3B_RULE86B_UPDATEDBYUSER', 'Yes');";
                    }
                } else {
                    txt = string.Empty;
                    // The three ITC link heads exclude each other. Both ITC link rows and the cash
                    // link_liability row are removed first, and then at most one source is
                    // inserted. link_itcNone only clears them.
                    if (head == "link_itc" || head == "link_itc2B" || head == "link_itcNone") {
                        txt += "DELETE FROM dbo.tbl_gst_ITCUtilization Where Codeno = @CodeNo And Period=@Period And FormNo=@formno And headname in('link_itc','link_itc2B');";
                        txt += "DELETE FROM dbo.tbl_gst_CashUtilization Where Codeno = @CodeNo And Period=@Period And FormNo=@formno And headname in('link_liability');";
                        if (edit) {
                            if (head == "link_itc") {
                                txt += "INSERT INTO dbo.tbl_gst_ITCUtilization([codeno], [period], [headname], [formno], [IGST], [CGST], [SGST], [CESS]) ";
                                // Takes rounded totals from GSTR2Summary: the 'tiitc' row feeds
                                // the ITC link row, and the 'tloi' row feeds the cash liability
                                // row. IsNull turns missing amounts into 0. If no summary row has
                                // the tag, no row is inserted.
                                txt += "SELECT @codeno, @period, 'link_itc', @formno, Round(IsNull(iamt,0),0), Round(IsNull(camt,0),0), Round(IsNull(samt,0),0), Round(IsNull(csamt,0),0) FROM tbl_Gst_GSTR2Summary GSTN Where GSTN.codeno=@codeno AND GSTN.period=@period And GSTN.tag = 'tiitc';";

                                txt += "INSERT INTO dbo.tbl_gst_CashUtilization([codeno], [period], [headname], [formno], [IGST], [CGST], [SGST], [CESS]) ";
                                txt += "SELECT @codeno, @period, 'link_liability', @formno, Round(IsNull(iamt,0),0), Round(IsNull(camt,0),0), Round(IsNull(samt,0),0), Round(IsNull(csamt,0),0) FROM tbl_Gst_GSTR2Summary GSTN Where GSTN.codeno=@codeno AND GSTN.period=@period And GSTN.tag = 'tloi'; --'rcl_i';";
                            } else if (head == "link_itc2B") {
                                // The 2B path reads its figures now, before the batch runs, and
                                // embeds them in the batch text as literals.
                                SqlCommand cc = new SqlCommand("usp_gst_gstr2B", connection);
                                cc.CommandType = System.Data.CommandType.StoredProcedure;
                                cc.Parameters.Add("@codeno", codeNo);
                                cc.Parameters.Add("@period", period);
                                cc.Parameters.Add("@itcavl", "Y");
                                cc.Parameters.Add("@action", "get_2b_itcsumm_net");
                                SqlDataAdapter a = new SqlDataAdapter(cc);
                                DataTable dt = new DataTable();
                                a.Fill(dt);
                                decimal ovAmt = new decimal(0);
                                decimal igst = new decimal(0);
                                decimal cgst = new decimal(0);
                                decimal sgst = new decimal(0);
                                decimal cess = new decimal(0);
                                // With no result row, all four amounts stay 0, and a link_itc2B
                                // row of zeros is still inserted.
                                if (dt != null && dt.Rows.Count > 0) {
                                    DataRow dr = dt.Rows[0];
                                    decimal.TryParse(dr["txval"] + "", out ovAmt);
                                    decimal.TryParse(dr["igst"] + "", out igst);
                                    decimal.TryParse(dr["cgst"] + "", out cgst);
                                    decimal.TryParse(dr["sgst"] + "", out sgst);
                                    decimal.TryParse(dr["cess"] + "", out cess);
                                }

                                txt += "INSERT INTO dbo.tbl_gst_ITCUtilization([codeno], [period], [headname], [formno], [IGST], [CGST], [SGST], [CESS]) ";
                                // Example: igst 1500.25, cgst 0, sgst 0 and cess 10 append "SELECT
                                // @codeno, @period, 'link_itc2B', @formno, 1500.25,0,0,10;".
                                txt += "SELECT @codeno, @period, 'link_itc2B', @formno, " + igst + ","+ cgst + "," + sgst + ","+ cess + ";";
                                 // SUM over no matching rows returns one row of NULLs. The parses
                                 // then fail, every amount becomes 0, and link_liability is
                                 // written with zeros.
                                 cc = new SqlCommand("SELECT SUM(txval) [txval], SUM(igst) [igst], SUM(cgst) [cgst], SUM(sgst) [sgst], SUM(cess) [cess] FROM dbo.tbl_gst_2bCal Where CodeNo=@codeno AND FinYear=@year AND Period=@period AND mst_id='3B4_A' AND id_str='A_3' And [part]='III';", connection);
                                cc.CommandType = System.Data.CommandType.Text;
                                cc.Parameters.Add("@codeno", codeNo);
                                cc.Parameters.Add("@year", year);
                                cc.Parameters.Add("@period", period);
                                a = new SqlDataAdapter(cc);
                                dt = new DataTable();
                                a.Fill(dt);
                                ovAmt = new decimal(0);
                                igst = new decimal(0);
                                cgst = new decimal(0);
                                sgst = new decimal(0);
                                cess = new decimal(0);
                                if (dt != null && dt.Rows.Count > 0) {
                                    DataRow dr = dt.Rows[0];
                                    decimal.TryParse(dr["txval"] + "", out ovAmt);
                                    decimal.TryParse(dr["igst"] + "", out igst);
                                    decimal.TryParse(dr["cgst"] + "", out cgst);
                                    decimal.TryParse(dr["sgst"] + "", out sgst);
                                    decimal.TryParse(dr["cess"] + "", out cess);
                                }
                                txt += "INSERT INTO dbo.tbl_gst_CashUtilization([codeno], [period], [headname], [formno], [IGST], [CGST], [SGST], [CESS]) ";
                                txt += "SELECT @codeno, @period, 'link_liability', @formno, " + igst + "," + cgst + "," + sgst + "," + cess + ";";

                            }
                        }

                    } else if (head == "link_payable") {
                        // link_payable is independent of the ITC links. Only its own row is
                        // replaced, from the GSTR1Summary row tagged 'taxl_os'.
                        txt += "DELETE FROM dbo.tbl_gst_ITCUtilization Where Codeno = @CodeNo And Period=@Period And FormNo=@formno And headname in('link_payable');";
                        if (edit) {
                            txt += "INSERT INTO dbo.tbl_gst_ITCUtilization([codeno], [period], [headname], [formno], [IGST], [CGST], [SGST], [CESS]) ";
                            txt += "SELECT @codeno, @period, 'link_payable', @formno, Round(IsNull(iamt,0),0), Round(IsNull(camt,0),0), Round(IsNull(samt,0),0), Round(IsNull(csamt,0),0) FROM tbl_Gst_GSTR1Summary GSTN Where GSTN.codeno=@codeno AND GSTN.period=@period And GSTN.tag = 'taxl_os';";
                        }
                    }
                }


                // All heads share one parameter set. A statement that does not reference a
                // parameter ignores it.
                SqlCommand comm = new SqlCommand(txt, connection) {
                    Parameters = {
                        {"@codeno", codeNo},
                        {"@period", period},
                        {"@headname", head},
                        {"@formno", formNo}
                    }
                };
                comm.ExecuteNonQuery();

                connection.Close();
            }
            // The response echoes the resulting edit state as a JSON boolean.
            writeToEnd("{ \"status\":\"success\", \"edit\":" + edit.ToString().ToLower() + " }");
        }
    }

    /// <summary>
    /// Toggles only the edit_1 head: on copies Paid_1's CGST and SGST into a new edit_1 row, and
    /// off deletes edit_1. It does the same as the edit_1 branch of SetEditManuallyX_v2, and writes
    /// no response for a dispatch other than "itc".
    /// </summary>
    private void SetEditManuallyX() {
        if (nvc["dispatch"] == "itc") {
            // The edit parameter must be present. "true" in any case inserts the row; any other
            // text deletes it.
            bool edit = nvc["edit"].ToLower() == "true";
            string txt = null;
            string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection connection = new SqlConnection(constr)) {
                connection.Open();

                if (edit)
                    txt = "insert into dbo.tbl_gst_ITCUtilization([codeno],[period],[headname],[formno],[cgst],[sgst]) select [codeno],[period],@headname,[formno],[cgst],[sgst] from dbo.tbl_gst_ITCUtilization where [codeno]=@codeno and [period]=@period and [headname]='Paid_1' and [formno]=@formno;";
                else
                    txt = "delete from dbo.tbl_gst_ITCUtilization where [codeno]=@codeno and [period]=@period and [headname]=@headname and [formno]=@formno;";
                SqlCommand comm = new SqlCommand(txt, connection) {
                    Parameters = {
                        {"@codeno", codeNo},
                        {"@period", period},
                        {"@headname", "edit_1"},
                        {"@formno", formNo}
                    }
                };
                comm.ExecuteNonQuery();

                connection.Close();
            }
            writeToEnd("{ \"status\":\"success\", \"edit\":" + edit.ToString().ToLower() + " }");
        }
    }

    /// <summary>
    /// Routes the save by dispatch. A value other than "itc", "cash" or "form3b" (exact case)
    /// writes no response here.
    /// </summary>
    private void SaveDetail() {
        if (nvc["dispatch"] == "itc") {
            SaveDetailITCUtilize();
        } else if (nvc["dispatch"] == "cash") {
            SaveDetailCashUtilize();
        } else if (nvc["dispatch"] == "form3b") {
            SaveDetailForm3BUtilize();
        }
    }

    /// <summary>
    /// Saves ITC, cash and other-cash utilization from a JSON body in one transaction, then
    /// recomputes totals. A failure at any step rolls all of it back.
    /// </summary>
    private void SaveDetailForm3BUtilize() {
        string os = string.Empty;
        // The body is the JSON document itself, not a form field, so it is read from the raw input
        // stream.
        using (StreamReader sReader = new StreamReader(Request.InputStream)) {
            os = sReader.ReadToEnd();
        }
        // An empty body deserializes to null. The first data access inside the try then throws,
        // and the catch reports it as a failed save.
        UtilizedForm3B data = JsonConvert.DeserializeObject<UtilizedForm3B>(os);
        string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection sqlConn = new SqlConnection(constr)) {
            sqlConn.Open();
            // Every command below is given this transaction, because SqlClient refuses to run a
            // command without it on a connection that has an open local transaction.
            using (SqlTransaction transaction = sqlConn.BeginTransaction()) {
                try {
                    // Add ITC
                    SqlCommand comm = null;
                    SqlDataAdapter adap = null;
                    SqlParameter para = null;
                    DataRow dr = null;

                    // The rows returned for action "stru" are edited in memory and written back by
                    // adap.Update through the UpdateCommand below, matched by RowId.
                    comm = new SqlCommand("usp_gst_ITCUtilization", sqlConn, transaction);
                    comm.CommandType = CommandType.StoredProcedure;
                    comm.Parameters.Add(new SqlParameter("@Action", "stru"));
                    comm.Parameters.Add(new SqlParameter("@CodeNo", codeNo));
                    comm.Parameters.Add(new SqlParameter("@Finyear", year));
                    comm.Parameters.Add(new SqlParameter("@Period", period));
                    comm.Parameters.Add(new SqlParameter("@FormNo", formNo));
                    comm.Parameters.Add(new SqlParameter("@callId", callId));

                    adap = new SqlDataAdapter(comm);
                    // Each parameter takes its value from the same-named column of the row being
                    // saved.
                    adap.UpdateCommand = new SqlCommand("UPDATE tbl_gst_ITCUtilization SET IGST = @IGST, CGST = @CGST, SGST = @SGST, CESS = @CESS WHERE RowId=@RowId", sqlConn, transaction);
                    para = adap.UpdateCommand.Parameters.Add("@IGST", SqlDbType.Decimal, 20, "IGST");
                    para = adap.UpdateCommand.Parameters.Add("@CGST", SqlDbType.Decimal, 20, "CGST");
                    para = adap.UpdateCommand.Parameters.Add("@SGST", SqlDbType.Decimal, 20, "SGST");
                    para = adap.UpdateCommand.Parameters.Add("@CESS", SqlDbType.Decimal, 20, "CESS");
                    para = adap.UpdateCommand.Parameters.Add("@RowId", SqlDbType.BigInt, int.MaxValue, "RowId");
                    // Using the original RowId makes the WHERE clause match the row as it was
                    // fetched.
                    para.SourceVersion = DataRowVersion.Original;

                    DataTable dt = new DataTable();
                    adap.Fill(dt);

                    // Select(...)[0] throws IndexOutOfRangeException when a head row is missing.
                    // The catch turns this into a rollback and a failed response.
                    dr = dt.Select("HeadName = 'Paid_1'")[0];
                    // Each credit head sets only its own tax columns: Paid_1 IGST/CGST/SGST,
                    // Paid_2 IGST/CGST, Paid_3 IGST/SGST, Paid_4 CESS. The other columns keep the
                    // values the procedure returned.
                    dr["IGST"] = data.Itc.FullCredit.IGST;
                    dr["CGST"] = data.Itc.FullCredit.CGST;
                    dr["SGST"] = data.Itc.FullCredit.SGST;

                    dr = dt.Select("HeadName = 'Paid_2'")[0];
                    dr["IGST"] = data.Itc.CentralCredit.IGST;
                    dr["CGST"] = data.Itc.CentralCredit.CGST;

                    dr = dt.Select("HeadName = 'Paid_3'")[0];
                    dr["IGST"] = data.Itc.StateCredit.IGST;
                    dr["SGST"] = data.Itc.StateCredit.SGST;

                    dr = dt.Select("HeadName = 'Paid_4'")[0];
                    dr["CESS"] = data.Itc.CessCredit.CESS;

                    // Update sends one UPDATE for each modified row, so only the four edited head
                    // rows reach the table.
                    adap.Update(dt);

                    // Add Cash
                    comm = new SqlCommand("usp_gst_CashUtilization", sqlConn, transaction);
                    comm.CommandType = CommandType.StoredProcedure;
                    comm.Parameters.Add(new SqlParameter("@Action", "stru"));
                    comm.Parameters.Add(new SqlParameter("@CodeNo", codeNo));
                    comm.Parameters.Add(new SqlParameter("@Finyear", year));
                    comm.Parameters.Add(new SqlParameter("@Period", period));
                    comm.Parameters.Add(new SqlParameter("@FormNo", formNo));
                    comm.Parameters.Add(new SqlParameter("@callId", callId));

                    adap = new SqlDataAdapter(comm);
                    adap.UpdateCommand = new SqlCommand("UPDATE tbl_gst_CashUtilization SET IGST = @IGST, CGST = @CGST, SGST = @SGST, CESS = @CESS WHERE RowId=@RowId", sqlConn, transaction);
                    para = adap.UpdateCommand.Parameters.Add("@IGST", SqlDbType.Decimal, 20, "IGST");
                    para = adap.UpdateCommand.Parameters.Add("@CGST", SqlDbType.Decimal, 20, "CGST");
                    para = adap.UpdateCommand.Parameters.Add("@SGST", SqlDbType.Decimal, 20, "SGST");
                    para = adap.UpdateCommand.Parameters.Add("@CESS", SqlDbType.Decimal, 20, "CESS");
                    para = adap.UpdateCommand.Parameters.Add("@RowId", SqlDbType.BigInt, int.MaxValue, "RowId");
                    para.SourceVersion = DataRowVersion.Original;

                    DataTable dtCash = new DataTable();
                    adap.Fill(dtCash);

                    // Only the reverse-charge and other-tax utilized heads come from the body. Any
                    // other rows of the cash table are left as fetched.
                    dr = dtCash.Select("HeadName = 'RCUtilized'")[0];
                    dr["IGST"] = data.Cash.RCUtilized.IGST;
                    dr["CGST"] = data.Cash.RCUtilized.CGST;
                    dr["SGST"] = data.Cash.RCUtilized.SGST;
                    dr["CESS"] = data.Cash.RCUtilized.CESS;

                    dr = dtCash.Select("HeadName = 'OTUtilized'")[0];
                    dr["IGST"] = data.Cash.OTUtilized.IGST;
                    dr["CGST"] = data.Cash.OTUtilized.CGST;
                    dr["SGST"] = data.Cash.OTUtilized.SGST;
                    dr["CESS"] = data.Cash.OTUtilized.CESS;

                    adap.Update(dtCash);

                    // Add CashOther
                    comm = new SqlCommand("usp_gst_CashUtilizationOther", sqlConn, transaction);
                    comm.CommandType = CommandType.StoredProcedure;
                    comm.Parameters.Add(new SqlParameter("@Action", "stru"));
                    comm.Parameters.Add(new SqlParameter("@CodeNo", codeNo));
                    comm.Parameters.Add(new SqlParameter("@Finyear", year));
                    comm.Parameters.Add(new SqlParameter("@Period", period));
                    comm.Parameters.Add(new SqlParameter("@FormNo", formNo));
                    comm.Parameters.Add(new SqlParameter("@callId", callId));

                    adap = new SqlDataAdapter(comm);
                    adap.UpdateCommand = new SqlCommand("UPDATE tbl_gst_CashUtilizationOther SET IGST = @IGST, CGST = @CGST, SGST = @SGST, CESS = @CESS WHERE RowId=@RowId", sqlConn, transaction);
                    para = adap.UpdateCommand.Parameters.Add("@IGST", SqlDbType.Decimal, 20, "IGST");
                    para = adap.UpdateCommand.Parameters.Add("@CGST", SqlDbType.Decimal, 20, "CGST");
                    para = adap.UpdateCommand.Parameters.Add("@SGST", SqlDbType.Decimal, 20, "SGST");
                    para = adap.UpdateCommand.Parameters.Add("@CESS", SqlDbType.Decimal, 20, "CESS");
                    para = adap.UpdateCommand.Parameters.Add("@RowId", SqlDbType.BigInt, int.MaxValue, "RowId");
                    para.SourceVersion = DataRowVersion.Original;

                    DataTable dtCashOther = new DataTable();
                    adap.Fill(dtCashOther);

                    // Interest utilized fills all four taxes; the fee row below carries only CGST
                    // and SGST.
                    dr = dtCashOther.Select("HeadName = 'Int_Utilized'")[0];
                    dr["IGST"] = data.CashOther.Int_Utilized.IGST;
                    dr["CGST"] = data.CashOther.Int_Utilized.CGST;
                    dr["SGST"] = data.CashOther.Int_Utilized.SGST;
                    dr["CESS"] = data.CashOther.Int_Utilized.CESS;

                    dr = dtCashOther.Select("HeadName = 'Fee_Utilized'")[0];
                    dr["CGST"] = data.CashOther.Fee_Utilized.CGST;
                    dr["SGST"] = data.CashOther.Fee_Utilized.SGST;

                    adap.Update(dtCashOther);

                    // Totals are recomputed inside the same transaction, so they commit or roll
                    // back together with the edits above.
                    comm = new SqlCommand("usp_gst_UpdateUtilizationTotals", sqlConn, transaction);
                    comm.CommandType = CommandType.StoredProcedure;
                    comm.Parameters.Add(new SqlParameter("@CodeNo", codeNo));
                    comm.Parameters.Add(new SqlParameter("@Finyear", year));
                    comm.Parameters.Add(new SqlParameter("@Period", period));
                    comm.Parameters.Add(new SqlParameter("@FormNo", formNo));
                    comm.ExecuteNonQuery();

                    // Committing only after every step has succeeded keeps the three tables and
                    // the totals consistent.
                    transaction.Commit();
                    json = "{ \"status\":\"success\" }";
                }
                catch (Exception ex) {
                    transaction.Rollback();
                    // The message from GstComFun.SimplifyExceptionMessage is placed, as returned,
                    // inside a JSON string literal.
                    json = "{\"status\":\"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
                }
                finally {
                    // Close runs after Commit or Rollback; the using blocks also dispose the
                    // transaction and connection.
                    sqlConn.Close();
                }
            }
        }
        // Written outside the try, so the request ends only after the transaction is settled.
        writeToEnd(json);
    }

    private void SaveDetailITCUtilize() {
        string os = string.Empty;
        using (StreamReader sReader = new StreamReader(Request.InputStream)) {
            os = sReader.ReadToEnd();
        }
        UtilizedITC data = JsonConvert.DeserializeObject<UtilizedITC>(os);


        string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection sqlConn = new SqlConnection(constr)) {
            sqlConn.Open();
            using (SqlTransaction transaction = sqlConn.BeginTransaction()) {
                try {
                    // The procedure's "stru" rows supply RowId and the current amounts; only the
                    // heads set below are changed.
                    SqlDataAdapter adap = new SqlDataAdapter(new SqlCommand("usp_gst_ITCUtilization", sqlConn, transaction) { 
                        CommandType = CommandType.StoredProcedure, 
                        Parameters = {
                        new SqlParameter("@Action", "stru"),
                        new SqlParameter("@CodeNo", codeNo),
                        new SqlParameter("@Finyear", year),
                        new SqlParameter("@Period", period),
                        new SqlParameter("@FormNo", formNo)
                    } });
                    adap.UpdateCommand = new SqlCommand("UPDATE tbl_gst_ITCUtilization SET IGST = @IGST, CGST = @CGST, SGST = @SGST, CESS = @CESS WHERE RowId=@RowId", sqlConn, transaction);
                    SqlParameter para = adap.UpdateCommand.Parameters.Add("@IGST", SqlDbType.Decimal, 20, "IGST");
                    para = adap.UpdateCommand.Parameters.Add("@CGST", SqlDbType.Decimal, 20, "CGST");
                    para = adap.UpdateCommand.Parameters.Add("@SGST", SqlDbType.Decimal, 20, "SGST");
                    para = adap.UpdateCommand.Parameters.Add("@CESS", SqlDbType.Decimal, 20, "CESS");
                    para = adap.UpdateCommand.Parameters.Add("@RowId", SqlDbType.BigInt, int.MaxValue, "RowId");
                    para.SourceVersion = DataRowVersion.Original;

                    DataTable dt = new DataTable();
                    adap.Fill(dt);

                    // The opening balance and credit used heads take all four taxes from the body.
                    DataRow dr = dt.Select("HeadName = 'OpBal_USED'")[0];
                    dr["IGST"] = data.OpBal_USED.IGST;
                    dr["CGST"] = data.OpBal_USED.CGST;
                    dr["SGST"] = data.OpBal_USED.SGST;
                    dr["CESS"] = data.OpBal_USED.CESS;

                    dr = dt.Select("HeadName = 'Cred_USED'")[0];
                    dr["IGST"] = data.Cred_USED.IGST;
                    dr["CGST"] = data.Cred_USED.CGST;
                    dr["SGST"] = data.Cred_USED.SGST;
                    dr["CESS"] = data.Cred_USED.CESS;

                    // The Paid heads set only their own tax columns, as in the Form3B save; the
                    // columns not set keep the fetched values.
                    dr = dt.Select("HeadName = 'Paid_1'")[0];
                    dr["IGST"] = data.Paid_1.IGST;
                    dr["CGST"] = data.Paid_1.CGST;
                    dr["SGST"] = data.Paid_1.SGST;

                    dr = dt.Select("HeadName = 'Paid_2'")[0];
                    dr["IGST"] = data.Paid_2.IGST;
                    dr["CGST"] = data.Paid_2.CGST;

                    dr = dt.Select("HeadName = 'Paid_3'")[0];
                    dr["IGST"] = data.Paid_3.IGST;
                    dr["SGST"] = data.Paid_3.SGST;

                    dr = dt.Select("HeadName = 'Paid_4'")[0];
                    dr["CESS"] = data.Paid_4.CESS;

                    // A missing head row throws before this point, so no partial update is sent
                    // and the catch rolls back.
                    adap.Update(dt);

                    transaction.Commit();
                    json = "{ \"status\":\"success\" }";
                }
                catch (Exception ex) {
                    transaction.Rollback();
                    json = "{\"status\":\"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
                }
                finally {
                    sqlConn.Close();
                }
            }
        }
        writeToEnd(json);
    }

    private void SaveDetailCashUtilize() {
        string os = string.Empty;
        using (StreamReader sReader = new StreamReader(Request.InputStream)) {
            os = sReader.ReadToEnd();
        }
        UtilizedCash data = JsonConvert.DeserializeObject<UtilizedCash>(os);

        string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection sqlConn = new SqlConnection(constr)) {
            sqlConn.Open();
            using (SqlTransaction transaction = sqlConn.BeginTransaction()) {
                try {
                    SqlDataAdapter adap = new SqlDataAdapter(new SqlCommand("usp_gst_CashUtilization", sqlConn, transaction) { 
                        CommandType = CommandType.StoredProcedure, 
                        Parameters = {
                            new SqlParameter("@Action", "stru"),
                            new SqlParameter("@CodeNo", codeNo),
                            new SqlParameter("@Finyear", year),
                            new SqlParameter("@Period", period),
                            new SqlParameter("@FormNo", formNo)
                        } 
                    });
                    adap.UpdateCommand = new SqlCommand("UPDATE tbl_gst_CashUtilization SET IGST = @IGST, CGST = @CGST, SGST = @SGST, CESS = @CESS WHERE RowId=@RowId", sqlConn, transaction);
                    SqlParameter para = adap.UpdateCommand.Parameters.Add("@IGST", SqlDbType.Decimal, 20, "IGST");
                    para = adap.UpdateCommand.Parameters.Add("@CGST", SqlDbType.Decimal, 20, "CGST");
                    para = adap.UpdateCommand.Parameters.Add("@SGST", SqlDbType.Decimal, 20, "SGST");
                    para = adap.UpdateCommand.Parameters.Add("@CESS", SqlDbType.Decimal, 20, "CESS");
                    para = adap.UpdateCommand.Parameters.Add("@RowId", SqlDbType.BigInt, int.MaxValue, "RowId");
                    para.SourceVersion = DataRowVersion.Original;

                    DataTable dt = new DataTable();
                    adap.Fill(dt);

                    // All four heads here take all four taxes from the body.
                    DataRow dr = dt.Select("HeadName = 'OpBal_USED'")[0];
                    dr["IGST"] = data.OpBal_USED.IGST;
                    dr["CGST"] = data.OpBal_USED.CGST;
                    dr["SGST"] = data.OpBal_USED.SGST;
                    dr["CESS"] = data.OpBal_USED.CESS;

                    dr = dt.Select("HeadName = 'Depo_USED'")[0];
                    dr["IGST"] = data.Depo_USED.IGST;
                    dr["CGST"] = data.Depo_USED.CGST;
                    dr["SGST"] = data.Depo_USED.SGST;
                    dr["CESS"] = data.Depo_USED.CESS;

                    // The body's RC_Utilized and OT_Utilized properties map onto the RCUtilized
                    // and OTUtilized rows.
                    dr = dt.Select("HeadName = 'RCUtilized'")[0];
                    dr["IGST"] = data.RC_Utilized.IGST;
                    dr["CGST"] = data.RC_Utilized.CGST;
                    dr["SGST"] = data.RC_Utilized.SGST;
                    dr["CESS"] = data.RC_Utilized.CESS;

                    dr = dt.Select("HeadName = 'OTUtilized'")[0];
                    dr["IGST"] = data.OT_Utilized.IGST;
                    dr["CGST"] = data.OT_Utilized.CGST;
                    dr["SGST"] = data.OT_Utilized.SGST;
                    dr["CESS"] = data.OT_Utilized.CESS;

                    // Only the four edited rows are written; the catch rolls back if any head was
                    // missing.
                    adap.Update(dt);

                    transaction.Commit();
                    json = "{ \"status\":\"success\" }";
                }
                catch (Exception ex) {
                    transaction.Rollback();
                    json = "{\"status\":\"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
                }
                finally {
                    sqlConn.Close();
                }
            }
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Stores a manual-mode flag for the client. When the flag is switched off ("0"), it rebuilds
    /// the matching utilization through Utilization.
    /// </summary>
    private void SetEditManually() {
        try {
            string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection sqlConn = new SqlConnection(constr)) {
                sqlConn.Open(); 
                string d = nvc["dispatch"];
                string f = string.Empty;
                if (d == "itc") {
                    // Form "Form3" picks the base column; any other form, including an empty one,
                    // picks the 3B column.
                    f = formNo == "Form3" ? "utilizationITCManual" : "utilizationITCManual3B";
                } else if (d == "cash") {
                    f = formNo == "Form3" ? "utilizationCashManual" : "utilizationCashManual3B";
                } else if (d == "cashother") {
                    f = formNo == "Form3" ? null : "utilizationCashOtherManual3B";
                }
                // The column name comes from the fixed set above. When dispatch matches no case,
                // or is cashother with Form3, f is empty or null, the statement is invalid, and
                // the catch reports failed.
                string query = "UPDATE dbo.syn_cd_tbl_gst_pinfo SET " + f + " = @Checked WHERE Codeno=@CodeNo";
                SqlCommand comm = new SqlCommand(query, sqlConn) { CommandType = CommandType.Text };
                // The checked text is sent as given; a missing value becomes NULL.
                comm.Parameters.Add(new SqlParameter("@Checked", (object)nvc["checked"] ?? DBNull.Value));
                comm.Parameters.Add(new SqlParameter("@CodeNo", (object)codeNo ?? DBNull.Value));
                comm.ExecuteNonQuery();

                // Only "0" triggers a rebuild, and the case labels match the column chosen above.
                // An empty f falls to default.
                if (nvc["checked"] == "0") {
                    Utilization ut = new Utilization(codeNo, year, period) { CallId = callId };
                    switch (f) {
                        case "utilizationITCManual":
                            ut.setupITCUtilization("Form3");
                            break;
                        case "utilizationCashManual":
                            ut.setupCashUtilization("Form3");
                            break;
                        case "utilizationITCManual3B":
                            ut.setupITCUtilization("Form3B");
                            break;
                        case "utilizationCashManual3B":
                            ut.setupCashUtilization("Form3B");
                            break;
                        case "utilizationCashOtherManual3B":
                            ut.setupCashUtilizationOther("Form3B");
                            break;
                        default:
                            break;
                    }
                }
            }
            // data echoes the checked value as a string.
            json = "{\"status\":\"success\", \"data\":\"" + nvc["checked"] + "\" }";
        } catch (Exception ex) {
            // Failures, including a malformed column name, are reported as JSON instead of an
            // error page.
            json = "{\"status\":\"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);

    }

    /// <summary>
    /// Returns utilization rows as JSON. For "itc" or "cash" it returns one table plus the manual
    /// flag; for "form3B" it returns three tables, three flags and two last-update dates. Another
    /// dispatch writes json as it stands, empty by default.
    /// </summary>
    private void GetUtilizedData() {
        string dispatch = nvc["dispatch"];
        try {
            if (dispatch == "itc" || dispatch == "cash") {
                DataTable dt = new DataTable("Utilization");

                string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
                using (SqlConnection sqlConn = new SqlConnection(constr)) {
                    sqlConn.Open();
                    string fieldName = string.Empty;
                    bool utilizationManual = false;
                    if (dispatch == "itc") {
                        fieldName = formNo == "Form3" ? "utilizationITCManual" : "utilizationITCManual3B";
                    } else if (dispatch == "cash") {
                        fieldName = formNo == "Form3" ? "utilizationCashManual" : "utilizationCashManual3B";
                    }

                    // The column name comes from the fixed set above. ISNULL turns a NULL flag
                    // into 0, so only a stored true means manual.
                    SqlCommand comm = new SqlCommand("SELECT ISNULL(" + fieldName + ", 0) FROM dbo.syn_cd_tbl_gst_pinfo WHERE Codeno=@CodeNo", sqlConn);
                    comm.CommandType = CommandType.Text;
                    comm.Parameters.Add(new SqlParameter("@CodeNo", codeNo));
                    // A bit column comes back as a bool whose text "True" or "False" parses. With
                    // no pinfo row the scalar is null, the text is empty, and the flag stays
                    // false.
                    bool.TryParse(comm.ExecuteScalar() + "", out utilizationManual);

                    // Only the Form3 column names have cases, so a 3B form in this branch reads
                    // the rows without rebuilding them.
                    if (!utilizationManual) {
                        Utilization ut = new Utilization(codeNo, year, period) { CallId = callId };
                        switch (fieldName) {
                            case "utilizationITCManual":
                                ut.setupITCUtilization("Form3");
                                break;
                            case "utilizationCashManual":
                                ut.setupCashUtilization("Form3");
                                break;
                            default:
                                break;
                        }
                    }

                    // The procedure matches the dispatch; both procedures take the same
                    // parameters.
                    if (dispatch == "itc") {
                        comm = new SqlCommand("usp_gst_ITCUtilization", sqlConn);
                    } else if (dispatch == "cash") {
                        comm = new SqlCommand("usp_gst_CashUtilization", sqlConn);
                    }
                    comm.CommandType = CommandType.StoredProcedure;
                    comm.Parameters.Add(new SqlParameter("@Action", "stru"));
                    comm.Parameters.Add(new SqlParameter("@CodeNo", codeNo));
                    comm.Parameters.Add(new SqlParameter("@Finyear", year));
                    comm.Parameters.Add(new SqlParameter("@Period", period));
                    comm.Parameters.Add(new SqlParameter("@FormNo", formNo));
                    comm.Parameters.Add(new SqlParameter("@callId", callId));

                    SqlDataAdapter adap = new SqlDataAdapter(comm);
                    adap.Fill(dt);

                    JsonSerializerSettings jSetting = new JsonSerializerSettings();
                    jSetting.Formatting = Formatting.None;
                    jSetting.NullValueHandling = NullValueHandling.Include;
                    // Json.NET writes the DataTable as an array of row objects and keeps null
                    // columns as null.
                    json = JsonConvert.SerializeObject(dt, jSetting);

                    // The table array is spliced in as raw JSON next to the manual flag.
                    json = "{ \"status\":\"success\", \"isUtilizationManual\":" + utilizationManual.ToString().ToLower() + ", \"data\": " + json + " }";
                }
            } else if (dispatch == "form3B") {
                DataSet dsResult = new DataSet("result");
                DataTable dtPInfo = new DataTable("pinfo");

                string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
                using (SqlConnection sqlConn = new SqlConnection(constr)) {
                    sqlConn.Open();

                    SqlCommand comm = new SqlCommand("SELECT utilizationITCManual3B = ISNULL(utilizationITCManual3B, 0), utilizationCashManual3B = ISNULL(utilizationCashManual3B, 0), utilizationCashOtherManual3B = ISNULL(utilizationCashOtherManual3B, 0) FROM dbo.syn_cd_tbl_gst_pinfo WHERE Codeno=@CodeNo", sqlConn);
                    comm.CommandType = CommandType.Text;
                    comm.Parameters.Add(new SqlParameter("@CodeNo", codeNo));

                    SqlDataAdapter adap = new SqlDataAdapter(comm);
                    // Rows[0] below throws when the client has no pinfo row, and the catch reports
                    // failed.
                    adap.Fill(dtPInfo);

                    // Each of these holds the manual flag of its column, true when manual. Setup
                    // runs only for the parts that are false.
                    bool itcUtilizeAuto = false;
                    bool cashUtilizeAuto = false;
                    bool cashUtilizeAutoOther = false;
                    bool.TryParse(dtPInfo.Rows[0]["utilizationITCManual3B"] + "", out itcUtilizeAuto);
                    bool.TryParse(dtPInfo.Rows[0]["utilizationCashManual3B"] + "", out cashUtilizeAuto);
                    bool.TryParse(dtPInfo.Rows[0]["utilizationCashOtherManual3B"] + "", out cashUtilizeAutoOther);

                    // Rebuilding happens before the reads below, so the returned rows reflect the
                    // rebuilt figures.
                    Utilization ut = new Utilization(codeNo, year, period) { CallId = callId };
                    // setup utilization
                    if (!itcUtilizeAuto) ut.setupITCUtilization(formNo);
                    if (!cashUtilizeAuto) ut.setupCashUtilization(formNo);
                    if (!cashUtilizeAutoOther) ut.setupCashUtilizationOther(formNo);

                    // Each pass gets a new command and table. The table names set below become the
                    // JSON keys ITC, Cash and CashOther.
                    string[] flds = new string[] { "itc", "cash", "cashother" };
                    foreach (var item in flds) {
                        DataTable dt = new DataTable();
                        switch (item) {
                            case "itc":
                                comm = new SqlCommand("usp_gst_ITCUtilization", sqlConn);
                                break;
                            case "cash":
                                comm = new SqlCommand("usp_gst_CashUtilization", sqlConn);
                                break;
                            case "cashother":
                                comm = new SqlCommand("usp_gst_CashUtilizationOther", sqlConn);
                                break;
                        }
                        comm.CommandType = CommandType.StoredProcedure;
                        comm.Parameters.Add(new SqlParameter("@Action", "stru"));
                        comm.Parameters.Add(new SqlParameter("@CodeNo", codeNo));
                        comm.Parameters.Add(new SqlParameter("@Finyear", year));
                        comm.Parameters.Add(new SqlParameter("@Period", period));
                        comm.Parameters.Add(new SqlParameter("@FormNo", formNo));
                        comm.Parameters.Add(new SqlParameter("@CallId", callId));

                        adap = new SqlDataAdapter(comm);
                        adap.Fill(dt);
                        switch (item) {
                            case "itc":
                                dt.TableName = "ITC";
                                break;
                            case "cash":
                                dt.TableName = "Cash";
                                break;
                            case "cashother":
                                dt.TableName = "CashOther";
                                break;
                        }

                        dsResult.Tables.Add(dt);
                    }
                    dsResult.DataSetName = "Utilization";

                    string update_date_liability = "";
                    string update_date_balance = "";
                    // Takes the first non-null update_date of a Payable ITC row. ExecuteScalar
                    // returns null when there is none, which becomes an empty string.
                    string qi = "SELECT TOP 1 update_date FROM tbl_gst_ITCUtilization WHERE CodeNo=@CodeNo AND Period=@Period AND FormNo=@FormNo AND HeadName IN('Payable') AND update_date IS NOT NULL";
                    comm = new SqlCommand(qi, sqlConn);
                    comm.Parameters.Add(new SqlParameter("@CodeNo", codeNo));
                    comm.Parameters.Add(new SqlParameter("@Period", period));
                    comm.Parameters.Add(new SqlParameter("@FormNo", formNo));
                    update_date_liability = comm.ExecuteScalar() + "";

                    // The balance date comes from the cash ledger table and is matched by code and
                    // period only, not by form.
                    qi = "SELECT TOP 1 apidatagetdate FROM tbl_gst_CashLedger_opclJSON WHERE CodeNo=@CodeNo AND Period=@Period AND apidatagetdate IS NOT NULL";
                    comm = new SqlCommand(qi, sqlConn);
                    comm.Parameters.Add(new SqlParameter("@CodeNo", codeNo));
                    comm.Parameters.Add(new SqlParameter("@Period", period));
                    update_date_balance = comm.ExecuteScalar() + "";

                    JsonSerializerSettings jSetting = new JsonSerializerSettings();
                    jSetting.Formatting = Formatting.None;
                    jSetting.NullValueHandling = NullValueHandling.Include;
                    // Json.NET writes the DataSet as an object whose keys are the table names,
                    // each holding an array of rows.
                    json = JsonConvert.SerializeObject(dsResult, jSetting);

                    // The dates are the DateTime text in the current culture, placed inside JSON
                    // strings; the flags are lower-case booleans.
                    json = "{ \"status\":\"success\", \"utilizationITCManual3B\":" + itcUtilizeAuto.ToString().ToLower() + ", \"utilizationCashManual3B\":" + cashUtilizeAuto.ToString().ToLower() + ", \"utilizationCashOtherManual3B\":" + cashUtilizeAutoOther.ToString().ToLower() + ", \"update_date_liability\":\"" + update_date_liability + "\", \"update_date_balance\":\"" + update_date_balance + "\", \"data\": " + json + " }";
                }
            }
        } catch (Exception ex) {
            // A failure in any step, including the rebuild, replaces the whole response with a
            // failed status.
            json = "{\"status\":\"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Clear drops anything already buffered, so the client receives only content. Response.End
    /// then ends the request by throwing ThreadAbortException, so no code after a call runs.
    /// </summary>
    private void writeToEnd(string content) {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }


}
