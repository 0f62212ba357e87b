/*
 * Serves requests for a GST invoice import and export page. Each handler reads its inputs from
 * RequestParams and the page's codeNo, does its database or file work, and sends one reply through
 * WriteToEnd. Most replies are hand-built JSON strings with a status of success or failed. Some
 * handlers query the per-financial-year database returned by GetDatabaseString. The workbook
 * export instead reads billing tables through SqlManager, fills a copied Excel template, and hands
 * the file path back through Session and the JSON reply. The state-name helpers bring party states
 * and places of supply to one spelling before rows are written.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EvraNia.CommFunctions;
using System.IO;

public partial class BrineVik_ImportExport : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {

    /// <summary>
    /// To get count of branch wise imported invoices
    /// </summary>
    private void checkBranchWiseImport() {
        // The year and period read here are parsed with int.Parse inside the try below, so a
        // non-numeric value ends in the catch and a failed reply.
        checkMendatoryValues(new string[] { "year", "period" });
        try {

            ExecLatestXLExport_Usp("6");
            int fYear = int.Parse(RequestParams["year"]);
            int month = int.Parse(RequestParams["period"]);
            // A period of 13 is read as month 3 unless the database id is 16. On that database it
            // stays 13, so the main table name built below ends in 13.
            if (month == 13 && GSTExtLib.DB.ID != 16) {
                month = 3;
            }
            // The connection string depends on the database id and the financial year, so both
            // counts run against that year's database.
            string connStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, fYear);
            string sqlstr = "";
            #region Check Import in Amendment
            sqlstr = "";
            // Counts this client's amendment rows for the period that carry a branch id. The
            // isnull maps a null BranchId to 0, so rows without a branch are not counted. The
            // period is formatted into the text as an integer, while codeno goes in as a
            // parameter.
            sqlstr = " select count(codeno) as cnt from tbl_gst_Invoice_Amendment where codeno = @codeno " +
                    " and period=" + "{0}" +" and isnull(BranchId,0)>0";
            sqlstr=string.Format(sqlstr, month.ToString());
            SqlConnection conn = new SqlConnection(connStr);
            conn.Open();
            // The transaction wraps a single read and is committed as soon as the table is filled.
            SqlTransaction transaction = conn.BeginTransaction();
            SqlCommand cmd = new SqlCommand(sqlstr, conn, transaction);
            // A null codeNo is sent as an empty string, so the count then matches only rows whose
            // codeno is empty.
            cmd.Parameters.AddWithValue("@codeno", codeNo ?? "");
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataTable ds = new DataTable("invoices");
            da.Fill(ds);
            transaction.Commit();
            conn.Close();
            // Stays 0 when the query returns no row. Convert.ToInt16 throws for counts above
            // 32767, and the catch turns that into a failed reply.
            int inValid = 0;
            if (ds.Rows.Count > 0)
                inValid = Convert.ToInt16(ds.Rows[0]["cnt"].ToString());
            #endregion
            #region Check Import in Main
            // The monthly main table is checked only when the amendment table has no branch rows.
            // The reply therefore carries the amendment count when it is positive, and otherwise
            // the main-table count.
            if (inValid <= 0) {
                // The month is padded to two digits, so period 4 selects tbl_gst_Invoice_04 and
                // period 11 selects tbl_gst_Invoice_11.
                string tbl = "tbl_gst_Invoice_" + month.ToString("00");
                sqlstr = " select count(codeno) as cnt from " + "{0}" + "  where codeno = @codeno and isnull(BranchId,0)>0";
                sqlstr = string.Format(sqlstr, tbl);
                conn = new SqlConnection(connStr);
                conn.Open();
                transaction = conn.BeginTransaction();
                cmd = new SqlCommand(sqlstr, conn, transaction);
                cmd.Parameters.AddWithValue("@codeno", codeNo ?? "");
                da = new SqlDataAdapter(cmd);
                ds = new DataTable("invoices");
                da.Fill(ds);
                transaction.Commit();
                conn.Close();
                inValid = 0;
                if (ds.Rows.Count > 0)
                    inValid = Convert.ToInt16(ds.Rows[0]["cnt"].ToString());
            }
            #endregion
            // The count is sent as a quoted string, for example "0" when neither table holds
            // branch rows for this client.
            json = "{ \"status\":\"success\", \"data\":\"" + inValid.ToString() + "\" }";
        } catch (Exception ex) {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        // Runs after both the success and the failed path, so exactly one JSON reply is written.
        WriteToEnd(json);
    }
    /// <summary>
    /// To Open Invalid Excel File in browser
    /// </summary>
    private void openInvalidXLFile() {
        checkMendatoryValues(new string[] { "year", "period", "supply_type", "dspval" });
        string invalidFile = "";
        Gst_XLimport.ClsXLimport xlimpObj = new Gst_XLimport.ClsXLimport();
        // The invalid-rows file is located from supply type, client code, period and year; the
        // returned string is used directly as a file path.
        invalidFile = xlimpObj.getInvalidXLFile(RequestParams["supply_type"].ToString(), codeNo.ToString(), RequestParams["period"].ToString(), RequestParams["year"].ToString());
        Response.Clear();
        // The whole file is read into memory and written as Base64 text rather than as a binary
        // download. Response.End then stops further page output. With no catch here, an error
        // reading the file propagates out of this handler.
        byte[] invalidData = System.IO.File.ReadAllBytes(invalidFile);
        Response.Write(Convert.ToBase64String(invalidData));
        Response.End();
    }

    /// <summary>
    /// Returns the state name whose statecode equals the first two characters of the GSTIN, for
    /// example a GSTIN starting with 27 matches the row with statecode '27'. It returns an empty
    /// string when the trimmed GSTIN is empty or two characters or shorter, or when no row matches.
    /// </summary>
    private string getStatenameFromGstin(string sGstin, DataTable tblStateList) {
        string snewGstin = "";
        if (sGstin.Trim() != "" && sGstin.Trim().Length > 2) {
            // Only the first matching row is used if the state list holds duplicates of a code.
            DataRow[] sRows = tblStateList.Select("statecode='" + sGstin.Substring(0, 2) + "'", "");
            if (sRows.Length > 0) {
                snewGstin = sRows[0]["statename"].ToString();
            }
        }
        return snewGstin;
    }
    /// <summary>
    /// Maps a few known spellings to one canonical uppercase form. Comparison is on the trimmed,
    /// uppercased input, but unmatched input is returned exactly as given, with its original case
    /// and spacing. Every check compares the original argument, so at most one replacement applies.
    /// </summary>
    private string CorrectStatename(string statename) {
        string newstatename = statename;
        if (statename.Trim().ToUpper() == "JAMMU & KASHMIR")
            newstatename = "JAMMU AND KASHMIR";
        if (statename.Trim().ToUpper() == "DADRA & NAGAR HAVELI")
            newstatename = "DADRA AND NAGAR HAVELI";
        if (statename.Trim().ToUpper() == "ANDAMAN AND NICOBAR ISLANDS")
            newstatename = "ANDAMAN AND NICOBAR";
        if (statename.Trim().ToUpper() == "DAMAN & DIU")
            newstatename = "DAMAN AND DIU";
        if (statename.Trim().ToUpper() == "CHATTISHGARH")
            newstatename = "CHHATTISGARH";
        if (statename.Trim().ToUpper() == "PONDICHERRY")
            newstatename = "PUDUCHERRY";
        if (statename.Trim().ToUpper() == "TAMILNADU")
            newstatename = "TAMIL NADU";
        return newstatename;
    }

    /// <summary>
    /// Returns the client's isoptqtr flag from the financial-year database, or 0 when there is no
    /// row or the column is null. Getcompubillfilepath uses a nonzero result to switch its date
    /// range from one month to a whole quarter.
    /// </summary>
    private int CheckQtrMode() {
        int fYear = int.Parse(RequestParams["year"]);
        string connStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, fYear);
        SqlConnection conn = new SqlConnection(connStr);
        conn.Open();
        SqlTransaction transaction = conn.BeginTransaction();
        string sqlstr = "select isnull(isoptqtr,0) isoptqtr from tbl_gst_ginfo where codeno = @codeno";
        SqlCommand cmd = new SqlCommand(sqlstr, conn, transaction);
        cmd.Parameters.AddWithValue("@codeno", codeNo ?? "");
        SqlDataAdapter da = new SqlDataAdapter(cmd);
        DataTable ds = new DataTable("invoices");
        da.Fill(ds);
        conn.Close();
        int isoptqtr = 0;
        if (ds.Rows.Count > 0)
            isoptqtr = Convert.ToInt16(ds.Rows[0]["isoptqtr"].ToString());
        return isoptqtr;
    }

    /// <summary>
    /// Builds a GSTR-1 workbook for one billing company and period from the billing tables. It
    /// copies the template, fills a header sheet, writes an outward-supply sheet with one row per
    /// bill line, and writes a credit and debit note sheet when notes exist. It replies with the
    /// file path.
    /// </summary>
    private void Getcompubillfilepath() {
        // Cleared first, then set once the template copy exists, and finally read back and removed
        // before the reply is built.
        Session["pushfpath"] = "";
        try {
            int fYear = int.Parse(RequestParams["year"]);
            int month = int.Parse(RequestParams["period"]);
            // billcompany is not in a mandatory check, so a missing or non-numeric value fails
            // here and gives a failed reply.
            int company_id = int.Parse(RequestParams["billcompany"]);

            string folder = Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            string extn = ".xls";
            // One file per client, period and year, for example GSTR1Data_<code>_5_<year>.xls.
            // Because File.Copy overwrites, each run starts again from the blank template.
            string fileName = "GSTR1Data_" + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + extn;
            // folder is reused from here on to hold the full path of the output file, not the
            // directory.
            folder = Server.MapPath("~/BrineVik/excelFiles/" + fileName);
            string sourcefile = Server.MapPath("~/BrineVik/Format/GSTR_Exp.xls");

            File.Copy(sourcefile, folder, true);


            // Backslashes are doubled so the path can be placed inside the JSON string literal at
            // the end; for example C:\a becomes C:\\a.
            Session["pushfpath"] = (folder.Replace("\\", "\\\\"));

            // Insert Data from compubill

            ImportExportLibrary.ExcelLib libj = new ImportExportLibrary.ExcelLib();

            GSTExtLib.Sql.SqlManager sqlManager = new GSTExtLib.Sql.SqlManager(0, 0);
            string sqlbilcmp = "select Company_id,name,GstinNo from tbl_bill_CompanyMaster where isnull(is_delete,0) = 0 and Company_id = " + company_id;
            DataSet dscmp = sqlManager.ExecuteDataSet(sqlbilcmp, System.Data.CommandType.Text, null, null);
            DataTable dtcmp = dscmp.Tables[0];

            // Header Sheet
            DataTable dtHeader = new DataTable();
            dtHeader.Columns.Add("particular");
            // Builds the financial-year label; for example fYear 2023 gives "2023-24". Subtracting
            // 2000 yields a two-digit suffix only for years 2000 to 2098.
            string finyear = fYear.ToString() + "-" + Convert.ToString(fYear + 1 - 2000);
            // The header table gets three rows in this order: the company GSTIN (empty when the
            // company is not found or is deleted), the financial-year label, and the full month
            // name.
            if (dtcmp.Rows.Count > 0)
                dtHeader.Rows.Add(dtcmp.Rows[0]["GstinNo"].ToString());
            else
                dtHeader.Rows.Add("");
            GstReporting.clspcommon objspcom = new GstReporting.clspcommon();

            dtHeader.Rows.Add(finyear);
            dtHeader.Rows.Add(objspcom.return_monthFull(Convert.ToInt16(month)));


            // Outward Sheet
            DataTable dt = new DataTable();
            // These columns are filled positionally by the Rows.Add call in the bill loop, so the
            // two must keep the same order.
            dt.Columns.Add("sname");
            dt.Columns.Add("GSTIN");
            dt.Columns.Add("statename");
            dt.Columns.Add("pos");
            dt.Columns.Add("inum");
            dt.Columns.Add("idt");
            dt.Columns.Add("Amt");
            dt.Columns.Add("HSN");
            dt.Columns.Add("GOODS_SERVICE");
            dt.Columns.Add("TaxAmount");
            dt.Columns.Add("Qty");
            dt.Columns.Add("Unit");
            dt.Columns.Add("IGST_RATE");
            dt.Columns.Add("IGST_AMT");
            dt.Columns.Add("CGST_RATE");
            dt.Columns.Add("CGST_AMT");
            dt.Columns.Add("SGST_RATE");
            dt.Columns.Add("SGST_AMT");
            dt.Columns.Add("cess_RATE");
            dt.Columns.Add("cess_AMT");


            // January to March fall in the calendar year after the financial year; for example
            // fYear 2023 with period 2 gives yr 2024.
            string yr = fYear.ToString();
            switch (month) {
                case 1:
                case 2:
                case 3:
                    yr = Convert.ToString(fYear + 1);
                    break;
            }

            string Datefrom, Dateto;
            // Monthly mode covers the first to the last day of the month. DaysInMonth accounts for
            // leap years, so period 2 in 2024 ends on day 29.
            if (CheckQtrMode() == 0) {
                Datefrom = "01-" + objspcom.Return_MonName(Convert.ToInt16(month)) + "-" + yr;
                Dateto = System.DateTime.DaysInMonth(Convert.ToInt16(yr), month) + "-" + objspcom.Return_MonName(Convert.ToInt16(month)) + "-" + yr;
            } else {
                // Quarterly mode widens the range to the quarter holding the month; for example
                // period 8 runs from day 1 of month 7 to the last day of month 9. A month outside
                // 1 to 12 leaves both bounds at 0, and DaysInMonth then throws, which ends in a
                // failed reply.
                int frmqm = 0;
                int toqm = 0;
                switch (month) {
                    case 4:
                    case 5:
                    case 6:
                        frmqm = 4;
                        toqm = 6;
                        break;
                    case 7:
                    case 8:
                    case 9:
                        frmqm = 7;
                        toqm = 9;
                        break;
                    case 10:
                    case 11:
                    case 12:
                        frmqm = 10;
                        toqm = 12;
                        break;
                    case 1:
                    case 2:
                    case 3:
                        frmqm = 1;
                        toqm = 3;
                        break;
                }
                Datefrom = "01-" + objspcom.Return_MonName(Convert.ToInt16(frmqm)) + "-" + yr;
                Dateto = System.DateTime.DaysInMonth(Convert.ToInt16(yr), toqm) + "-" + objspcom.Return_MonName(Convert.ToInt16(toqm)) + "-" + yr;
            }

            // The first result set holds the company's bills in the date range that carry some tax
            // and a non-empty place of supply, joined to parties whose changedt is empty. The
            // second holds every bill line unfiltered; lines are matched to bills in memory by
            // bill_id.
            sqlbilcmp = "select Bill_Id,Company_Id,pmnam.CodeNo,Bill_Date,Bill_No,Total_Amount,Grand_Total,GstinNo," +
                        "CGST_Rate,SGST_Rate,IGST_Rate,CGST_Amount,SGST_Amount,IGST_Amount,place_ofsupply,pmnam.name as PartyName " +
                        "from tbl_bill_Master inner join pmnam on tbl_bill_Master.CodeNo = pmnam.codeno " +
                        "where isnull(pmnam.changedt,'') = '' and Bill_Date between '" + Datefrom + "' and '" + Dateto + "' and Company_id  = " + company_id + " and isnull(CGST_Amount,0) + isnull(SGST_Amount,0) + isnull(IGST_Amount,0) > 0 and place_ofsupply <> ''; select Bill_Id,Particular,amount,Ass_year,servicecode from tbl_bill_Tran";
            DataSet dscmp1 = sqlManager.ExecuteDataSet(sqlbilcmp, System.Data.CommandType.Text, null, null);
            DataTable dt1 = dscmp1.Tables[0];
            DataTable dt2 = dscmp1.Tables[1];
            DataRow[] dtrow1 = null;
            string Bill_Id = "";
            int i = 0;
            string sname = "";
            string GSTIN = "";
            string statename = "";
            string pos = "";
            string inum = "";
            string idt = "";
            string Amt = "";
            string HSN = "";
            string GOODS_SERVICE = "";
            string TaxAmount = "";
            string Qty = "";
            string Unit = "";
            string IGST_RATE = "";
            string IGST_AMT = "";
            string CGST_RATE = "";
            string CGST_AMT = "";
            string SGST_RATE = "";
            string SGST_AMT = "";
            string cess_RATE = "";
            string cess_AMT = "";
            string CodeNo = "";

            EvraNia.Coffice objCoffice = new EvraNia.Coffice();
            int j = 0;
            decimal ams = 0;

            // For state
            DataTable statelist = new GstComFun().GetGstStateList().Tables[0].Copy();
            // Produces one output row per bill line, repeating the bill header values on each; a
            // bill with no lines produces no row.
            for (i = 0; i < dt1.Rows.Count; i++) {
                Bill_Id = (dt1.Rows[i]["bill_id"]).ToString();
                dtrow1 = dt2.Select("bill_id=" + Bill_Id, "");
                if (dtrow1.Length > 0) {
                    for (j = 0; j < dtrow1.Length; j++) {
                        sname = "";
                        TaxAmount = "";
                        Qty = "";
                        Unit = "";
                        IGST_RATE = "";
                        IGST_AMT = "";
                        CGST_RATE = "";
                        CGST_AMT = "";
                        SGST_RATE = "";
                        SGST_AMT = "";
                        cess_RATE = "";
                        cess_AMT = "";

                        CodeNo = dt1.Rows[i]["CodeNo"].ToString();
                        // If the first address lookup returns nothing, a second lookup with type 2
                        // is tried. The state comes from the address, or from the GSTIN prefix
                        // when the address is missing or its state is blank.
                        DataRow dr = objCoffice.GetClientDetailAddressDro(CodeNo);
                        if (dr == null)
                            dr = objCoffice.GetClientDetailAddressDro("Address",CodeNo,0,2);
                        sname = dt1.Rows[i]["PartyName"].ToString();
                        GSTIN = dt1.Rows[i]["GstinNo"].ToString();
                        if (dr != null) {
                            statename = dr["state"].ToString();
                            if (statename.Trim() == "" && GSTIN.Trim() != "")
                                statename = getStatenameFromGstin(GSTIN, statelist);
                        } else
                            statename = getStatenameFromGstin(GSTIN, statelist);
                        // Both the party state and the place of supply go through CorrectStatename
                        // so both columns use the same spelling.
                        statename = CorrectStatename(statename);
                        pos = CorrectStatename(dt1.Rows[i]["place_ofsupply"].ToString());
                        inum = dt1.Rows[i]["Bill_No"].ToString();
                        idt = dt1.Rows[i]["Bill_Date"].ToString();
                        Amt = dt1.Rows[i]["Grand_Total"].ToString();
                        HSN = dtrow1[j]["servicecode"].ToString();
                        GOODS_SERVICE = dtrow1[j]["Particular"].ToString();
                        TaxAmount = dtrow1[j]["amount"].ToString();
                        IGST_RATE = dt1.Rows[i]["IGST_Rate"].ToString();

                        // Line tax is the line amount times the bill's rate, computed only when
                        // the line amount is present and both the rate and the bill's total for
                        // that tax are nonzero; otherwise the column stays empty. For example,
                        // amount 1000 at IGST 18 gives 180.00. An empty rate field makes
                        // Convert.ToDecimal throw, which fails the whole export.
                        if (TaxAmount.Trim() != "" && Convert.ToDecimal(IGST_RATE) != 0 && Convert.ToDecimal(dt1.Rows[i]["IGST_Amount"].ToString()) != 0) {
                            ams = Convert.ToDecimal(TaxAmount) * (Convert.ToDecimal(IGST_RATE) / 100);
                            // The format gives two decimals with no digit grouping, so 1234.5
                            // becomes 1234.50.
                            IGST_AMT = ams.ToString("####0.00");
                        }

                        CGST_RATE = dt1.Rows[i]["CGST_Rate"].ToString();
                        if (TaxAmount.Trim() != "" && Convert.ToDecimal(CGST_RATE) != 0 && Convert.ToDecimal(dt1.Rows[i]["CGST_Amount"].ToString()) != 0) {
                            ams = Convert.ToDecimal(TaxAmount) * (Convert.ToDecimal(CGST_RATE) / 100);
                            CGST_AMT = ams.ToString("####0.00");
                        }

                        SGST_RATE = dt1.Rows[i]["SGST_Rate"].ToString();
                        if (TaxAmount.Trim() != "" && Convert.ToDecimal(SGST_RATE) != 0 && Convert.ToDecimal(dt1.Rows[i]["SGST_Amount"].ToString()) != 0) {
                            ams = Convert.ToDecimal(TaxAmount) * (Convert.ToDecimal(SGST_RATE) / 100);
                            SGST_AMT = ams.ToString("####0.00");
                        }
                        // Every line is written with quantity 1 and unit OTHERS, and the cess
                        // columns stay empty.
                        Qty = "1";
                        Unit = "OTHERS";
                        // Dates are rewritten as dd-MMM-yyyy; the month abbreviation follows the
                        // current culture.
                        if (idt.Trim() != "")
                            idt = Convert.ToDateTime(idt).ToString("dd-MMM-yyyy");
                        dt.Rows.Add(sname, GSTIN, statename, pos, inum, idt, Amt, HSN, GOODS_SERVICE, TaxAmount, Qty, Unit, IGST_RATE, IGST_AMT, CGST_RATE, CGST_AMT, SGST_RATE, SGST_AMT, cess_RATE, cess_AMT);
                    }
                }
            }

            // The header table goes to the GSTIN sheet and the outward rows to the Outward Supply
            // sheet in the same copied file; the trailing numbers are passed straight to
            // FillTableInExcel.
            libj.FillTableInExcel(folder, dtHeader, "GSTIN", 0, 1);
            libj.FillTableInExcel(folder, dt, "Outward Supply",4);

            // CreditDebitNote
            sqlbilcmp = "select dc_Id,Company_Id,pmnam.CodeNo,dc_Date,dc_No,Total_Amount,Grand_Total,GstinNo," +
                        "CGST_Rate,SGST_Rate,IGST_Rate,CGST_Amount,SGST_Amount,IGST_Amount,place_ofsupply,pmnam.name as PartyName,notetype,Bill_Id,reason_id,reason_other,(select Bill_No from tbl_bill_Master where tbl_bill_Master.bill_id = tbl_bill_DCMaster.bill_id) Bill_No,(select Bill_Date from tbl_bill_Master where tbl_bill_Master.bill_id = tbl_bill_DCMaster.bill_id) Bill_Date " +
                        "from tbl_bill_DCMaster inner join pmnam on tbl_bill_DCMaster.CodeNo = pmnam.codeno " +
                        "where isnull(pmnam.changedt,'') = '' and dc_Date between '" + Datefrom + "' and '" + Dateto + "' and Company_id  = " + company_id + " and isnull(CGST_Amount,0) + isnull(SGST_Amount,0) + isnull(IGST_Amount,0) > 0 ; select dc_Id,Particular,amount,Ass_year,servicecode from tbl_bill_DCTran; select * from tbl_bill_DCreason ";
            DataSet dscmp2 = sqlManager.ExecuteDataSet(sqlbilcmp, System.Data.CommandType.Text, null, null);
            dt1 = dscmp2.Tables[0];
            dt2 = dscmp2.Tables[1];
            DataTable dt3 = dscmp2.Tables[2];
            dtrow1 = null;
            DataRow[] dtrow2 = null;
            DataTable dt4 = new DataTable();
            dt4.Columns.Add("sname");
            dt4.Columns.Add("GSTIN");
            dt4.Columns.Add("statename");
            dt4.Columns.Add("pos");
            dt4.Columns.Add("Typedrcr");
            dt4.Columns.Add("dtnum");
            dt4.Columns.Add("dtdt");
            dt4.Columns.Add("Reason");
            dt4.Columns.Add("HSN");
            dt4.Columns.Add("GOODS_SERVICE");
            dt4.Columns.Add("Qty");
            dt4.Columns.Add("Unit");
            dt4.Columns.Add("inum");
            dt4.Columns.Add("idt");
            dt4.Columns.Add("Amt");
            dt4.Columns.Add("IGST_RATE");
            dt4.Columns.Add("IGST_AMT");
            dt4.Columns.Add("CGST_RATE");
            dt4.Columns.Add("CGST_AMT");
            dt4.Columns.Add("SGST_RATE");
            dt4.Columns.Add("SGST_AMT");
            dt4.Columns.Add("cess_RATE");
            dt4.Columns.Add("cess_AMT");
            string dcid = "";


            sname = "";
            GSTIN = "";
            statename = "";
            pos = "";
            inum = "";
            idt = "";
            Amt = "";
            HSN = "";
            GOODS_SERVICE = "";
            TaxAmount = "";
            Qty = "";
            Unit = "";
            IGST_RATE = "";
            IGST_AMT = "";
            CGST_RATE = "";
            CGST_AMT = "";
            SGST_RATE = "";
            SGST_AMT = "";
            cess_RATE = "";
            cess_AMT = "";
            string dtdt = "";
            string dtnum = "";
            string Reason = "";
            string typedrcr = "";

            // Mirrors the bill loop: one row per note line, with the same state and tax rules
            // applied.
            for (i = 0; i < dt1.Rows.Count; i++) {
                dcid = dt1.Rows[i]["dc_id"].ToString();
                dtrow1 = dt2.Select("dc_id=" + dcid, "");
                if (dtrow1.Length > 0) {
                    for (j = 0; j < dtrow1.Length; j++) {
                        sname = "";
                        TaxAmount = "";
                        Qty = "";
                        Unit = "";
                        IGST_RATE = "";
                        IGST_AMT = "";
                        CGST_RATE = "";
                        CGST_AMT = "";
                        SGST_RATE = "";
                        SGST_AMT = "";
                        CodeNo = dt1.Rows[i]["CodeNo"].ToString();
                        DataRow dr = objCoffice.GetClientDetailAddressDro(CodeNo);
                        if (dr == null)
                            dr = objCoffice.GetClientDetailAddressDro("Address",CodeNo,0,2);
                        sname = dt1.Rows[i]["PartyName"].ToString();
                        GSTIN = dt1.Rows[i]["GstinNo"].ToString();
                        if (dr != null) {
                            statename = dr["state"].ToString();
                            if (statename.Trim() == "" && GSTIN.Trim() != "")
                                statename = getStatenameFromGstin(GSTIN, statelist);
                        } else
                            statename = getStatenameFromGstin(GSTIN, statelist);
                        statename = CorrectStatename(statename);
                        pos = CorrectStatename(dt1.Rows[i]["place_ofsupply"].ToString());
                        dtnum = dt1.Rows[i]["dc_No"].ToString();
                        Reason = "";
                        // The reason label is "0" plus the id, a dash and the reason text; for
                        // example id 1 gives "01-..." while id 10 gives "010-...". It stays empty
                        // when no reason matches.
                        dtrow2 = dt3.Select("r_id=" + dt1.Rows[i]["reason_id"].ToString(), "");
                        if (dtrow2.Length > 0) Reason = "0" + dtrow2[0]["r_id"].ToString() + "-" + dtrow2[0]["Particular"].ToString();
                        dtdt = dt1.Rows[i]["dc_Date"].ToString();
                        inum = dt1.Rows[i]["Bill_No"].ToString();
                        idt = dt1.Rows[i]["Bill_Date"].ToString();
                        Amt = dt1.Rows[i]["Grand_Total"].ToString();
                        HSN = dtrow1[j]["servicecode"].ToString();
                        GOODS_SERVICE = dtrow1[j]["Particular"].ToString();
                        TaxAmount = dtrow1[j]["amount"].ToString();
                        IGST_RATE = dt1.Rows[i]["IGST_Rate"].ToString();

                        if (TaxAmount.Trim() != "" && Convert.ToDecimal(IGST_RATE) != 0 && Convert.ToDecimal(dt1.Rows[i]["IGST_Amount"].ToString()) != 0) {
                            ams = Convert.ToDecimal(TaxAmount) * (Convert.ToDecimal(IGST_RATE) / 100);
                            IGST_AMT = ams.ToString("####0.00");
                        }

                        CGST_RATE = dt1.Rows[i]["CGST_Rate"].ToString();
                        if (TaxAmount.Trim() != "" && Convert.ToDecimal(CGST_RATE) != 0 && Convert.ToDecimal(dt1.Rows[i]["CGST_Amount"].ToString()) != 0) {
                            ams = Convert.ToDecimal(TaxAmount) * (Convert.ToDecimal(CGST_RATE) / 100);
                            CGST_AMT = ams.ToString("####0.00");
                        }

                        SGST_RATE = dt1.Rows[i]["SGST_Rate"].ToString();
                        if (TaxAmount.Trim() != "" && Convert.ToDecimal(SGST_RATE) != 0 && Convert.ToDecimal(dt1.Rows[i]["SGST_Amount"].ToString()) != 0) {
                            ams = Convert.ToDecimal(TaxAmount) * (Convert.ToDecimal(SGST_RATE) / 100);
                            SGST_AMT = ams.ToString("####0.00");
                        }
                        Qty = "1";
                        Unit = "OTHERS";
                        // A notetype of "1" is written as Dr; any other value, including empty, is
                        // written as Cr.
                        typedrcr = "Cr";
                        if (dt1.Rows[i]["notetype"].ToString() == "1")
                            typedrcr = "Dr";
                        if (idt.Trim() != "")
                            idt = Convert.ToDateTime(idt).ToString("dd-MMM-yyyy");
                        if (dtdt.Trim() != "")
                            dtdt = Convert.ToDateTime(dtdt).ToString("dd-MMM-yyyy");
                        // Values follow dt4's column order. Here the column named Amt receives the
                        // line amount TaxAmount.
                        dt4.Rows.Add(sname, GSTIN, statename, pos, typedrcr, dtnum, dtdt, Reason, HSN, GOODS_SERVICE, Qty, Unit, inum, idt, TaxAmount, IGST_RATE, IGST_AMT, CGST_RATE, CGST_AMT, SGST_RATE, SGST_AMT, cess_RATE, cess_AMT);
                    }
                }
            }
            // The CRDRNOTE sheet is filled only when there is at least one note row; otherwise the
            // template sheet is left as copied.
            if(dt4.Rows.Count>0)
                libj.FillTableInExcel(folder, dt4, "CRDRNOTE",4);

            // The path is taken back from Session and removed, so it is not kept in Session after
            // a successful reply.
            string pushfpath = "";
            if (Session["pushfpath"] != null) {
                pushfpath = Session["pushfpath"].ToString();
                Session.Remove("pushfpath");
            }
            // pushdata carries the path already escaped for JSON at the copy step.
            json = "{ \"status\":\"success\", \"pushdata\":\"" + pushfpath + "\" }";
        } catch (Exception ex) {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Getting Earlier History for current finacial year
    /// </summary>
    private void populateFinlingHistory() {
        // Collects one text line per period whose GSTR-1 filing info is missing and returns the
        // lines as plain text, not JSON. On any error the exception message alone is returned.
        string earlierHistory = string.Empty;
        try{
            string filingMode = RequestParams["filing_mode"];
            int fYear = int.Parse(RequestParams["year"]);
            int month = int.Parse(RequestParams["period"]);
            if (filingMode == "Monthly") {
                DateTime sDate = Convert.ToDateTime(RequestParams["earlier_period"]);
                // earlier_period is parsed with Convert.ToDateTime and truncated to the first of
                // its month.
                sDate = new DateTime(sDate.Year, sDate.Month, 1);
                //--Implementation of GST starts from Jul, 2017.
                //--For earlier then this we have to assume that they are new client.
                if (sDate < new DateTime(2017, 07, 1))
                    sDate = new DateTime(2017, 07, 1);
                // toDate is the last day of the month before the selected period, so the loop
                // stops short of it. For example, fYear 2023 and period 2 give 31 Jan 2024, and a
                // start of Nov 2023 checks Nov, Dec and Jan. A period of 13 makes the DateTime
                // constructor throw.
                DateTime toDate = new DateTime(month <= 3 ? fYear + 1 : fYear, month, 1);
                toDate = toDate.AddDays(-1);
                for (; sDate < toDate; sDate = sDate.AddMonths(1)) {
                    int year = sDate.Year;
                    int monthY = sDate.Month;
                    // The handler is built with the financial year, so January to March use the
                    // previous year, while the message text shows the calendar year.
                    switch (monthY) {
                        case 1:
                        case 2:
                        case 3:
                            year -= 1;
                            break;
                    }
                    ImportExportHandler gstObj = new ImportExportHandler(codeNo, year, monthY, ClientMaster.BranchId);
                    GSTExtLib.GST.FilingDetail filingInfo = gstObj.GetFilingInfo("GSTR1");
                    // A null filing record is taken as not filed, and the month is added to the
                    // list.
                    if (filingInfo == null)
                        earlierHistory += "GSTR-1 of " + sDate.ToString("MMM") + ", " + sDate.Year + "\n";
                }
            } else {
                // For financial year 2017 with period 8 or 9, only month 7 of that year is
                // checked, with a fixed message.
                if (fYear == 2017 && (month == 8 || month == 9)) {
                    ImportExportHandler gstObj = new ImportExportHandler(codeNo, 2017, 07, ClientMaster.BranchId);
                    GSTExtLib.GST.FilingDetail filingInfo = gstObj.GetFilingInfo("GSTR1");
                    if (filingInfo == null)
                        earlierHistory += "GSTR-1 of Jul, 2017\n";
                } else {
                    DateTime sDate = Convert.ToDateTime(RequestParams["earlier_period"]);
                    sDate = new DateTime(sDate.Year, sDate.Month, 1);
                    //--Implementation of GST starts from Jul, 2017.
                    //--For earlier then this we have to assume that they are new client.
                    if (sDate < new DateTime(2017, 07, 1))
                        sDate = new DateTime(2017, 07, 1);
                    // This loop checks only one quarter. The date is moved to the quarter's last
                    // month, e.g. May becomes June, and the next step of three months reaches the
                    // end bound. Here the financial year of that month is passed, so January to
                    // March use the previous year.
                    DateTime eDate = sDate.AddMonths(3);
                    // Worked case: a start of Nov gives eDate Feb. Nov moves to Dec and is checked
                    // with its own year. The step to Mar then passes eDate, so only one quarter is
                    // checked. The day is always 1 here, so the new DateTime is valid.
                    for (; sDate < eDate; sDate = sDate.AddMonths(3)) {
                        if (sDate.Month == 4 || sDate.Month == 5 || sDate.Month == 6)
                            sDate = new DateTime(sDate.Year, 6, sDate.Day);
                        else if (sDate.Month == 7 || sDate.Month == 8 || sDate.Month == 9)
                            sDate = new DateTime(sDate.Year, 9, sDate.Day);
                        else if (sDate.Month == 10 || sDate.Month == 11 || sDate.Month == 12)
                            sDate = new DateTime(sDate.Year, 12, sDate.Day);
                        else if (sDate.Month == 1 || sDate.Month == 2 || sDate.Month == 3)
                            sDate = new DateTime(sDate.Year, 3, sDate.Day);
                        ImportExportHandler gstObj = new ImportExportHandler(codeNo, sDate.Month <= 3 ? sDate.Year - 1 : sDate.Year, sDate.Month, ClientMaster.BranchId);
                        GSTExtLib.GST.FilingDetail filingInfo = gstObj.GetFilingInfo("GSTR1");
                        if (filingInfo == null)
                            earlierHistory += "GSTR-1 of " + sDate.ToString("MMM") + ", " + sDate.Year + "\n";
                    }
                }
            }
        } catch (Exception ex) {
            // Replaces any lines already collected with the exception message.
            earlierHistory = ex.Message;
        }
        WriteToEnd(earlierHistory);
    }

    /// <summary>
    /// Lists the client's live branch addresses as AddressId and FullAddress pairs under Branches
    /// in the JSON reply.
    /// </summary>
    private void PopulateBranchList() {
        try {
            EvraNia.Coffice coObj = new EvraNia.Coffice();
            DataTable dtAddList = coObj.GetClientAddTypeWithID(codeNo);
            DataTable dtList = new DataTable("Branches");
            dtList.Columns.AddRange(new DataColumn[] {
                new DataColumn("AddressId", typeof(int)),
                new DataColumn("FullAddress", typeof(string))
            });
            foreach (DataRow row in dtAddList.Rows) {
                // Only address entries of type 8 are considered. string.Concat turns a null or
                // DBNull type into an empty string, and int.Parse then throws, failing the whole
                // request.
                if (int.Parse(string.Concat(row["addresstyp"])) == 8) {
                    DataRow dr = coObj.GetClientDetailAddressDro("Address", codeNo, int.Parse(string.Concat(row["addressid"])), 8);
                    if (dr != null) {
                        bool isdeleted = false;
                        string changedt = "";
                        changedt = string.Concat(dr["changedt"]);
                        // bool.TryParse accepts only true or false text, so any other value leaves
                        // isdeleted false. A non-empty changedt also excludes the address.
                        bool.TryParse(string.Concat(dr["isdeleted"]), out isdeleted);
                        if (changedt != "") isdeleted = true;
                        if (!isdeleted) {
                            DataRow brow = dtList.NewRow();
                            brow["AddressId"] = dr["AddressId"];
                            brow["FullAddress"] = dr["fulladdresswithoutpinstate"];
                            dtList.Rows.Add(brow);
                        }
                    }
                }
            }
            Newtonsoft.Json.JsonSerializerSettings jsetting = new Newtonsoft.Json.JsonSerializerSettings();
            jsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            // The DataTable is serialised as an array of row objects and wrapped by hand in the
            // status envelope.
            json = Newtonsoft.Json.JsonConvert.SerializeObject(dtList, jsetting);
            json = "{ \"status\":\"success\", \"Branches\": " + json + " }";
        } catch (Exception ex) {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }


    /// <summary>
    /// Lists billing companies that are not deleted and have a non-empty GSTIN, as Id and
    /// companyname pairs under Companys; an empty result gives an empty array with status success.
    /// </summary>
    private void PopulateCompanyListcompubill() {
        try {

            DataTable dtList = new DataTable("Company");
            dtList.Columns.AddRange(new DataColumn[] {
                new DataColumn("Id", typeof(int)),
                new DataColumn("companyname", typeof(string))
            });


            GSTExtLib.Sql.SqlManager sqlManager = new GSTExtLib.Sql.SqlManager(0, 0);
            string sqlbilcmp = "select Company_id,name from tbl_bill_CompanyMaster where isnull(is_delete,0) = 0 and isnull(GstinNo,'') <> ''";
            DataSet dscmp = sqlManager.ExecuteDataSet(sqlbilcmp, System.Data.CommandType.Text, null, null);
            DataTable dtcmp = dscmp.Tables[0];
            int i;
            // Copies the query rows into a table with the reply's column names, keeping the
            // query's row order.
            for (i = 0; i < dtcmp.Rows.Count; i++) {
                DataRow brow = dtList.NewRow();
                brow["Id"] = dtcmp.Rows[i]["Company_id"];
                brow["companyname"] = dtcmp.Rows[i]["name"];
                dtList.Rows.Add(brow);
            }


            Newtonsoft.Json.JsonSerializerSettings jsetting = new Newtonsoft.Json.JsonSerializerSettings();
            jsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(dtList, jsetting);
            json = "{ \"status\":\"success\", \"Companys\": " + json + " }";
        } catch (Exception ex) {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }
}
