/*
 * Turns exported GST sales and purchase XML into rows in the client's invoice tables. importdata
 * loads one or both files into DataSets and checks their header row against the client's GSTIN,
 * period and financial year. It then hands each voucher table to insertMainDetails, which copies
 * header rows and calls insertItemDetails for each voucher's items; Busy_Import_Validation flags
 * empty required fields along the way. Problems collect in the inherited tblError through
 * inserterror, and importdata returns that table either right after a failed header check or at
 * the end. Period 13 is the annual run, with its own database and tables.
 */
using System;
using System.Collections.Generic;
using EvraNia.Function;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Data.Common;
using GSTExtLib;
using GSTExtLib.GST.Filing;
using GSTExtLib.GST;
using System.IO;
using System.Xml;
using System.Web.Script.Serialization;
using Newtonsoft.Json.Linq;
using EvraNia;
using Gst_XLimport;
using GSTRJson;
using EvraNia.CommFunctions;

namespace XLimportEcom
{
    /// <summary>
    /// Holds the client, period and file paths from the constructor as fields, so every later step
    /// reads the same context; nothing is read or written until importdata is called.
    /// </summary>
    public class BusyImport : ClsXLimport
    {
        /// <summary>
        /// Client code, written as codeno or Client_Id in every query, parameter and staged row.
        /// </summary>
        private string _CodeNo;
        private string _Year;
        /// <summary>
        /// Period text: values below 13 are monthly runs and 13 is the annual run. It is compared
        /// both as a number and as the literal string "13", so only plain text "13" takes every
        /// annual branch.
        /// </summary>
        private string _Period;
        /// <summary>
        /// Annual period: equal to Period with the first constructor, written into every annPeriod
        /// column, and part of the key for the annual delete.
        /// </summary>
        private string _AnnPeriod;
        /// <summary>
        /// Set to "out" when a sale file is read and to "in" when a purchase file is read, so with
        /// both files it ends as "in"; it is sent to the stored procedure only in the annual run.
        /// </summary>
        private string _SupplyType;
        /// <summary>
        /// Paths to the two XML exports; an empty string means that file is skipped.
        /// </summary>
        private string _purXmlfilepath;
        private string _saleXmlfilepath;
        /// <summary>
        /// Client GSTIN from the client detail row, compared case-insensitively and trimmed with
        /// the header's MainpartyGSTIN.
        /// </summary>
        private string _gstin;
        /// <summary>
        /// Scratch decimals for building advance rows; they are zeroed before each row so no value
        /// carries over, and orgrate is only ever zeroed.
        /// </summary>
        private decimal orgamt;
        private decimal orgrate;
        private decimal igstrate;
        private decimal cgstrate;
        private decimal sgstrate;
        private decimal igstamt;
        private decimal cgstamt;
        private decimal sgstamt;
        private decimal cessamt;
        /// <summary>
        /// Filled by ReadXml; each repeating element of a file becomes a table, of which Voucher,
        /// Vouchers and ItemDetail are used.
        /// </summary>
        private DataSet dspur = new DataSet();
        private DataSet dspsale = new DataSet();
        /// <summary>
        /// Needs a live web request, because HttpContext.Current is dereferenced without a null
        /// check. The GSTIN comes from the row that GetClientDetailDro returns for the client code,
        /// and the annual period defaults to Period.
        /// </summary>
        public BusyImport(string codeno, string Period, string Year, string salexmlfile, string purxmlfile)
        {
            _CodeNo = codeno;
            _Period = Period;
            _Year = Year;
            _purXmlfilepath = purxmlfile;
            _saleXmlfilepath = salexmlfile;
            Pridedor n = new Pridedor();
            DataRow m = n.GetClientDetailDro("Name", _CodeNo, 0);
            _gstin = m["GSTIN"].ToString();
            _AnnPeriod = Period;
            // Without a BranchId in session the branch keeps its inherited value; Convert.ToInt16
            // throws when the stored text is not a 16-bit number.
            if (HttpContext.Current.Session["BranchId"] != null)
            {
                _BranchId = Convert.ToInt16(HttpContext.Current.Session["BranchId"].ToString());
            }
            // Read once here; insertItemDetails validates HSN codes only when this is 0.
            _isNotAutoHSN = isNotAutoHSN(ExecutionSource.Software, _CodeNo, _Year);
        }
        /// <summary>
        /// Same setup as the first constructor, except that the annual period is passed separately,
        /// so annPeriod in rows and in the annual delete can differ from Period.
        /// </summary>
        public BusyImport(string codeno, string Period, string Year, string salexmlfile, string purxmlfile, string AnnPeriod)
        {
            _CodeNo = codeno;
            _Period = Period;
            _Year = Year;
            _purXmlfilepath = purxmlfile;
            _saleXmlfilepath = salexmlfile;
            Pridedor n = new Pridedor();
            DataRow m = n.GetClientDetailDro("Name", _CodeNo, 0);
            _gstin = m["GSTIN"].ToString();
            _AnnPeriod = AnnPeriod;
            if (HttpContext.Current.Session["BranchId"] != null)
            {
                _BranchId = Convert.ToInt16(HttpContext.Current.Session["BranchId"].ToString());
            }
            _isNotAutoHSN = isNotAutoHSN(ExecutionSource.Software, _CodeNo, _Year);
        }
        /// <summary>
        /// Returns the error table. On a header mismatch it returns before anything touches the
        /// database; otherwise it writes the data and returns the same table holding any row-level
        /// errors. Either path may be empty while the other is set.
        /// </summary>
        public DataTable importdata()
        {
            // Year database connection: used for the id lookups and bulk copies in monthly runs
            // and, in every run, for the advance tables written at the end.
            string connSqlString = new Function().GetDatabaseString(DB.ID, Convert.ToInt32(_Year));
            DataTable dtout = new DataTable();
            DataTable tblsaleM = new DataTable();
            DataTable tblsaleItem = new DataTable();
            DataTable tblsaleVoucher = new DataTable();
            DataTable tblpurM = new DataTable();
            DataTable tblpurItem = new DataTable();
            DataTable tblpurVoucher = new DataTable();
            DataTable tblMain = new DataTable();
            DataTable tblItem = new DataTable();
            // frommonth is parsed alongside tomonth, but only tomonth is compared.
            int frommonth = 0, tomonth = 0;
            // vchid is the offset added to file voucher ids; invid is the base added to those ids
            // to form invoice ids.
            long vchid = 0, invid = 0, noteid = 0;
            string[] arrVal;
            if (_saleXmlfilepath != "")
            {
                // The whole file is read into memory first. XmlResolver null stops the reader from
                // resolving external resources, and WhitespaceHandling.None keeps formatting
                // whitespace out of the inferred data.
                using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(_saleXmlfilepath)))
                {
                    using (XmlTextReader reader = new XmlTextReader(stream))
                    {
                        reader.XmlResolver = null;
                        reader.WhitespaceHandling = WhitespaceHandling.None;
                        // ReadXml infers the schema from the file. The code expects Voucher as the
                        // file header, Vouchers with one row per voucher, and ItemDetail with the
                        // line items.
                        dspsale.ReadXml(reader);
                    }
                }
                if (dspsale.Tables.Count > 0)
                {
                    if (dspsale.Tables["Voucher"] != null)
                    {
                        tblsaleVoucher = dspsale.Tables["Voucher"];
                    }
                    // A file that yields tables but no Vouchers table is rejected by exception
                    // rather than through tblError; a file that yields no tables at all passes
                    // through with empty placeholder tables.
                    if (dspsale.Tables["Vouchers"] != null)
                    {
                        tblsaleM = dspsale.Tables["Vouchers"];
                        tblsaleItem = dspsale.Tables["ItemDetail"];
                    }
                    else
                    { throw new Exception("No data found in Busy software"); }
                    // Files without advance data lack these columns. Adding them lets later row
                    // filters and column copies refer to them without failing. One column is
                    // tested as the marker for all five, and BranchId comes along because the sale
                    // schema becomes tblMain's template.
                    if (!tblsaleM.Columns.Contains("Advanceadjustmentperiod"))
                    {
                        tblsaleM.Columns.AddRange(new[] { new DataColumn("Advanceadjustmentperiod"), new DataColumn("relatedinvoicenumber"), new DataColumn("relatedinvoicedate"), new DataColumn("Advanceadjustedinvoicevalue"), new DataColumn("BranchId") });
                    }
                    // The item table gets the same treatment: advanceadjustmentvalue is later used
                    // to split advance items from normal ones, so it must exist even when empty.
                    if (!tblsaleItem.Columns.Contains("advanceadjustmentvalue"))
                    {
                        tblsaleItem.Columns.AddRange(new[] { new DataColumn("advanceadjustmentvalue"), new DataColumn("BranchId") });
                    }
                }
                _SupplyType = "out";
            }
            if (_purXmlfilepath != "")
            {
                using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(_purXmlfilepath)))
                {
                    using (XmlTextReader reader = new XmlTextReader(stream))
                    {
                        reader.XmlResolver = null;
                        reader.WhitespaceHandling = WhitespaceHandling.None;
                        dspur.ReadXml(reader);
                    }
                }
                // Purchase file handling mirrors the sale file, except that only BranchId is added
                // and the advance columns are left to the template step below.
                if (dspur.Tables.Count > 0)
                {
                    if (dspur.Tables["Voucher"] != null)
                    {
                        tblpurVoucher = dspur.Tables["Voucher"];
                    }
                    if (dspur.Tables["Vouchers"] != null)
                    {
                        tblpurM = dspur.Tables["Vouchers"];
                        tblpurItem = dspur.Tables["ItemDetail"];
                    }
                    else
                    { throw new Exception("No data found in Busy software"); }
                }
                // These BranchId checks sit outside the table-count test, so they also run on the
                // empty placeholder tables when the purchase file yields nothing.
                if (!tblpurM.Columns.Contains("BranchId"))
                {
                    tblpurM.Columns.AddRange(new[] { new DataColumn("BranchId") });
                }
                if (!tblpurItem.Columns.Contains("BranchId"))
                {
                    tblpurItem.Columns.AddRange(new[] { new DataColumn("BranchId") });
                }
                // Overwrites the "out" set above whenever both files are given.
                _SupplyType = "in";
            }
            // tblMain and tblItem take the sale schema when a sale file exists, otherwise the
            // purchase schema. Clone copies columns only, not rows. With both files, purchase rows
            // are later written into the sale schema by column name.
            if (_saleXmlfilepath != "")
            {
                tblMain = tblsaleM.Clone();
                tblItem = tblsaleItem.Clone();
            }
            else if (_purXmlfilepath != "")
            {
                tblMain = tblpurM.Clone();
                tblItem = tblpurItem.Clone();
            }
            // Only the first header row is checked. A failed check adds an error and the checks
            // continue, so one run can report GSTIN, period and year mismatches together.
            if (tblsaleVoucher.Rows.Count > 0)
            {
                if (tblsaleVoucher.Rows[0]["MainpartyGSTIN"].ToString().Trim().ToUpper() != _gstin.Trim().ToUpper())
                {
                    inserterror("Mainparty", "GSTIN in busy GSTR-1 xml (" + tblsaleVoucher.Rows[0]["MainpartyGSTIN"].ToString() + ") not match with current party GSTIN (" + _gstin + ")", "MainpartyGSTIN");
                }
                // Period checks apply only to monthly runs; the annual run skips them but still
                // checks the year.
                if (System.Convert.ToInt32(_Period) < 13)
                {
                    // With a ToPeriod column the file covers a range, and the month after the
                    // first hyphen of ToPeriod must not exceed the chosen period. A ToPeriod whose
                    // second part is 06 with a chosen period of 5 gives 6 > 5 and an error.
                    // TryParse leaves tomonth at 0 on unreadable text, so such a value passes.
                    if (tblsaleVoucher.Columns.Contains("ToPeriod"))
                    {
                        int.TryParse(tblsaleVoucher.Rows[0]["ToPeriod"].ToString().Split('-')[1], out tomonth);
                        int.TryParse(tblsaleVoucher.Rows[0]["FromPeriod"].ToString().Split('-')[1], out frommonth);
                        if (tomonth > int.Parse(_Period))
                        {
                            inserterror("Mainparty", "Choose correct period. Period in busy GSTR-1 xml (" + tblsaleVoucher.Rows[0]["ToPeriod"].ToString() + ")", "Period");
                        }
                    }
                    else
                    {
                        // A single-period file must match exactly; int.Parse throws when the text
                        // after the first hyphen is not a number.
                        if (int.Parse(tblsaleVoucher.Rows[0]["Period"].ToString().Split('-')[1]) != int.Parse(_Period))
                        {
                            inserterror("Mainparty", "Choose correct period. Period in busy GSTR-1 xml (" + tblsaleVoucher.Rows[0]["Period"].ToString() + ")", "Period");
                        }
                    }
                }
                // The year before the first hyphen must equal _Year; a Financialyear of 2023-24
                // passes only when _Year is 2023.
                if (int.Parse(tblsaleVoucher.Rows[0]["Financialyear"].ToString().Split('-')[0]) != int.Parse(_Year))
                {
                    inserterror("Mainparty", "Choose correct Financial Year. Financial Year in busy GSTR-1 xml (" + tblsaleVoucher.Rows[0]["Financialyear"].ToString() + ")", "Financial Year");
                }
            }
            // Returns here when the sale header failed, before the purchase header is checked or
            // any database work happens.
            if (tblError.Rows.Count > 0)
            {
                return tblError;
            }
            // Same three checks for the purchase header, with GSTR-2 in the messages.
            if (tblpurVoucher.Rows.Count > 0)
            {
                if (tblpurVoucher.Rows[0]["MainpartyGSTIN"].ToString().Trim().ToUpper() != _gstin.Trim().ToUpper())
                {
                    inserterror("Mainparty", "GSTIN in busy GSTR-2 xml (" + tblpurVoucher.Rows[0]["MainpartyGSTIN"].ToString() + ") not match with current party GSTIN (" + _gstin + ")", "MainpartyGSTIN");
                }
                if (System.Convert.ToInt32(_Period) < 13)
                {
                    if (tblpurVoucher.Columns.Contains("ToPeriod"))
                    {
                        int.TryParse(tblpurVoucher.Rows[0]["ToPeriod"].ToString().Split('-')[1], out tomonth);
                        int.TryParse(tblpurVoucher.Rows[0]["FromPeriod"].ToString().Split('-')[1], out frommonth);
                        if (tomonth > int.Parse(_Period))
                        {
                            inserterror("Mainparty", "Choose correct period. Period in busy GSTR-2 xml (" + tblpurVoucher.Rows[0]["ToPeriod"].ToString() + ")", "Period");
                        }
                    }
                    else
                    {
                        if (int.Parse(tblpurVoucher.Rows[0]["Period"].ToString().Split('-')[1]) != int.Parse(_Period))
                        {
                            inserterror("Mainparty", "Choose correct period. Period in busy GSTR-2 xml (" + tblpurVoucher.Rows[0]["Period"].ToString() + ")", "Period");
                        }
                    }
                }
                if (int.Parse(tblpurVoucher.Rows[0]["Financialyear"].ToString().Split('-')[0]) != int.Parse(_Year))
                {
                    inserterror("Mainparty", "Choose correct Financial Year. Financial Year in busy GSTR-2 xml (" + tblpurVoucher.Rows[0]["Financialyear"].ToString() + ")", "Financial Year");
                }
            }
            // Second exit: purchase header problems also return before any delete or insert.
            if (tblError.Rows.Count > 0)
            {
                return tblError;
            }

            // Context columns the bulk copies map from. They are added to the clones only, so the
            // source tables keep their shape.
            tblMain.Columns.AddRange(new[] { new DataColumn("Client_Id"), new DataColumn("FinYear"), new DataColumn("Period"), new DataColumn("supplytype"), new DataColumn("inv_src"), new DataColumn("invid"), new DataColumn("annPeriod") });
            tblItem.Columns.AddRange(new[] { new DataColumn("Client_Id"), new DataColumn("FinYear"), new DataColumn("Period"), new DataColumn("supplytype"), new DataColumn("inv_src"), new DataColumn("vouchertype"), new DataColumn("invid"), new DataColumn("annPeriod") });
            // These guards avoid a DuplicateNameException. With a sale template, the advance and
            // BranchId columns already exist from the earlier step, while a purchase template
            // lacks the advance columns.
            if (!tblMain.Columns.Contains("Advanceadjustmentperiod"))
            {
                tblMain.Columns.AddRange(new[] { new DataColumn("Advanceadjustmentperiod"), new DataColumn("relatedinvoicenumber"), new DataColumn("relatedinvoicedate"), new DataColumn("Advanceadjustedinvoicevalue") });
            }
            if (!tblItem.Columns.Contains("advanceadjustmentvalue"))
            {
                tblItem.Columns.AddRange(new[] { new DataColumn("advanceadjustmentvalue") });
            }
            if (!tblMain.Columns.Contains("referencenumber"))
            {
                tblMain.Columns.AddRange(new[] { new DataColumn("referencenumber"), new DataColumn("referencedate") });
            }
            if (!tblMain.Columns.Contains("BranchId"))
            {
                tblMain.Columns.AddRange(new[] { new DataColumn("BranchId") });
            }
            if (!tblItem.Columns.Contains("BranchId"))
            {
                tblItem.Columns.AddRange(new[] { new DataColumn("BranchId") });
            }
            // Error and isNotValid are added when the files did not carry them, because the row
            // filters below read isNotValid.
            if (!tblMain.Columns.Contains("Error"))
            {
                tblMain.Columns.AddRange(new[] { new DataColumn("Error") });
            }
            if (!tblMain.Columns.Contains("isNotValid"))
            {
                tblMain.Columns.AddRange(new[] { new DataColumn("isNotValid") });
            }
            if (!tblItem.Columns.Contains("Error"))
            {
                tblItem.Columns.AddRange(new[] { new DataColumn("Error") });
            }
            if (!tblItem.Columns.Contains("isNotValid"))
            {
                tblItem.Columns.AddRange(new[] { new DataColumn("isNotValid") });
            }
            // dcngst and connstrsql point at the year database, except in the annual run, where
            // both switch to the SOFTWARE_ID_PRO_QSYS database with year 0.
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(_Year));
            string connstrsql = connSqlString;
            if (System.Convert.ToInt16(_Period) == 13)
            {
                connstrsql = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                dcngst = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            }
            vchid = 0;
            invid = 0;
            noteid = 0;
            try
            {
                // Monthly runs read the highest id from a per-period table named by the prefix
                // plus the period as two digits, so period 4 gives tbl_gst_Invoice_04; the annual
                // run swaps in its own list table. Only this fixed prefix and number are
                // concatenated into SQL; the values go in as parameters.
                string strtable = "tbl_gst_Invoice_";
                strtable = strtable + Convert.ToInt16(_Period).ToString("00");
                using (SqlConnection con = new SqlConnection(connstrsql))
                {
                    con.Open();
                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = con;
                    cmd.Parameters.AddWithValue("@codeno", (object)_CodeNo ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@period", (object)_Period ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@finyear", (object)_Year ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@annPeriod", (object)_AnnPeriod ?? DBNull.Value);
                    // Annual re-import first deletes earlier header and item rows for the same
                    // client, period, year and annual period, so a repeated import replaces those
                    // rows instead of adding to them.
                    if (System.Convert.ToInt16(_Period) == 13)
                    {
                        strtable = "tbl_gst_ListOfInvoice_Busy";
                        cmd.CommandText = "delete FROM tbl_gst_ListOfInvoice_Busy where codeno=@codeno and period=@period and finyear=@finyear and annPeriod=@annPeriod;delete FROM tbl_gst_ListOfInvoiceItem_Busy where codeno=@codeno and period=@period and finyear=@finyear and annPeriod=@annPeriod";
                        cmd.ExecuteNonQuery();
                    }
                    // New invoice ids continue after the highest existing id for the client in
                    // that table, with no period or year filter. With MAX 120, invid becomes 121;
                    // an empty table gives ISNULL 0 and so 1.
                    cmd.CommandText = "select ISNULL(MAX(invId),0) FROM " + strtable + " where codeno=@codeno ";
                    string reqstr = Convert.ToString(cmd.ExecuteScalar());
                    if (reqstr != "") { Int64.TryParse(reqstr, out invid); invid++; }
                    // Monthly runs also move the base past the note ids. With a note MAX of 30,
                    // noteid becomes 31 and invid becomes 121 + 31 = 152, so new ids start above
                    // both current maxima.
                    if (System.Convert.ToInt16(_Period) < 13)
                    {
                        reqstr = "";
                        cmd.CommandText = "SELECT ISNULL(MAX(noteid),0) FROM tbl_gst_InvoiceDCNote WHERE codeno=@codeno ";
                        reqstr = Convert.ToString(cmd.ExecuteScalar());
                        if (reqstr != "") { Int64.TryParse(reqstr, out noteid); noteid++; invid = noteid + invid; }
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            // Sale vouchers go first with offset 0 and keep their file voucher ids.
            if (tblsaleM.Rows.Count > 0)
            {
                insertMainDetails(tblsaleM, tblsaleItem, ref tblMain, ref tblItem, "out", vchid, invid);
            }
            // Purchase vouchers are shifted past the sale ones. If the highest voucher id now in
            // tblMain is 50, vchid becomes 51, and a purchase voucher with file id 1 becomes 52
            // with invid 52 plus the base. An empty tblMain makes Compute return DBNull, TryParse
            // fails, and the offset stays 0.
            Int64.TryParse(tblMain.Compute("MAX(vouchers_id)", "").ToString(), out vchid);
            if (vchid > 0)
            {
                vchid++;
            }
            if (tblpurM.Rows.Count > 0)
            {
                insertMainDetails(tblpurM, tblpurItem, ref tblMain, ref tblItem, "in", vchid, invid);
            }

            // The stored procedure runs with action 6 before the bulk copies. Monthly runs always
            // pass supply type out; the annual run passes _SupplyType and the caller tag annual.
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action_id", "6");
            dicParam.Add("@client_Id", _CodeNo.ToString());
            dicParam.Add("@finyear", _Year.ToString());
            dicParam.Add("@period", _Period.ToString());
            if (_Period == "13")
            {
                dicParam.Add("@supplytype", _SupplyType.ToString());
            }
            else
            {
                dicParam.Add("@supplytype", "out");
            }
            dicParam.Add("@BranchId", _BranchId.ToString());
            // The annual period is sent only in the annual run, and only when it differs from 13
            // and is not empty.
            if (_Period == "13" && _AnnPeriod != _Period && _AnnPeriod != "")
            {
                dicParam.Add("@AnnPeriod", _AnnPeriod.ToString());
            }
            if (_Period == "13")
            {
                dicParam.Add("@caller", "annual");
            }
            // Names are joined with ~ and values are filled into arrVal in the same loop, so the
            // i-th name in strParm pairs with arrVal[i]. The first two entries give
            // "@action_id~@client_Id" with values "6" and the client code.
            strParm = "";
            arrVal = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> item in dicParam)
            {
                if (strParm == "")
                {
                    strParm = item.Key.ToString();
                }
                else
                {
                    strParm = strParm + "~" + item.Key.ToString();
                }
                arrVal[lpi] = item.Value;
                lpi++;
            }

            // Reset to the year database, so the procedure runs there even in the annual run.
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(_Year));
            dcngst.ExecNonQry("Usp_Gst_XL_Import", strParm, arrVal);

            // The bulk source drops AdvanceAdjustment vouchers and rows whose isNotValid is 1;
            // items with an advanceadjustmentvalue are dropped too, since those feed the advance
            // tables below. ToTable takes a snapshot, which matters because the same DefaultView
            // gets new filters later.
            DataTable tblbulk = new DataTable();
            DataView pvw = tblMain.DefaultView;
            pvw.RowFilter = "vouchertype not in ('AdvanceAdjustment') and isnull(isNotValid,'') not in ('1')";
            tblbulk = pvw.ToTable();
            DataTable tblbulkItem = new DataTable();
            DataView pvw1 = tblItem.DefaultView;
            pvw1.RowFilter = "isnull(advanceadjustmentvalue,'')='' and isnull(isNotValid,'') not in ('1')";
            tblbulkItem = pvw1.ToTable();
            if (tblbulk.Rows.Count > 0)
            {
                // objbulk is declared outside the using block so the catch can still pass it to
                // getBcpcolname.
                SqlBulkCopy objbulk = null;
                try
                {
                    using (objbulk = new SqlBulkCopy(connstrsql))
                    {
                        // Each mapping goes from a staging column to a destination column;
                        // vouchertype feeds both type and VOUCHERTYPENAME_ORG.
                        objbulk.ColumnMappings.Add("Client_Id", "codeno");
                        objbulk.ColumnMappings.Add("period", "period");
                        objbulk.ColumnMappings.Add("invid", "invid");
                        objbulk.ColumnMappings.Add("partygstin", "ctin");
                        objbulk.ColumnMappings.Add("inv_src", "inv_src");
                        objbulk.ColumnMappings.Add("vouchertype", "type");
                        objbulk.ColumnMappings.Add("partyname", "cname");
                        objbulk.ColumnMappings.Add("invoicenumber", "inum");
                        objbulk.ColumnMappings.Add("invoicedate", "idt");
                        objbulk.ColumnMappings.Add("invoicevalue", "val");
                        objbulk.ColumnMappings.Add("pos", "pos");
                        objbulk.ColumnMappings.Add("state", "state_cd");
                        objbulk.ColumnMappings.Add("reversechargeapplyornot", "rchrg");
                        objbulk.ColumnMappings.Add("ExportType", "ex_tp");
                        objbulk.ColumnMappings.Add("shippingbillnumber", "sbnum");
                        objbulk.ColumnMappings.Add("shippingbilldate", "sbdt");
                        objbulk.ColumnMappings.Add("ecommerceoperatorgstin", "etin");
                        objbulk.ColumnMappings.Add("reasonnote", "rsn");
                        objbulk.ColumnMappings.Add("supplytype", "supply_type");
                        objbulk.ColumnMappings.Add("uniquenumberofvoucher", "guid");
                        objbulk.ColumnMappings.Add("vouchers_id", "VOUCHER_Id");
                        objbulk.ColumnMappings.Add("vouchertype", "VOUCHERTYPENAME_ORG");
                        objbulk.ColumnMappings.Add("partytype", "PartyType");
                        objbulk.ColumnMappings.Add("portcode", "portcd");
                        objbulk.ColumnMappings.Add("pregst", "PreGST");
                        objbulk.ColumnMappings.Add("orgInvdate", "DN_invDate");
                        objbulk.ColumnMappings.Add("orginvno", "DN_invNo");
                        objbulk.ColumnMappings.Add("annPeriod", "annPeriod");
                        objbulk.ColumnMappings.Add("BranchId", "BranchId");
                        // Only the annual destination gets FinYear from this copy; the monthly
                        // destination receives no FinYear mapping.
                        if (_Period == "13")
                        {
                            objbulk.ColumnMappings.Add("FinYear", "FinYear");
                            objbulk.DestinationTableName = "tbl_gst_ListOfInvoice_Busy";
                        }
                        else
                        {
                            objbulk.DestinationTableName = "tbl_gst_ListOfInvoice";
                        }
                        // BulkCopyTimeout is in seconds.
                        objbulk.BulkCopyTimeout = 1000;
                        objbulk.WriteToServer(tblbulk);
                        objbulk.Close();
                    }
                }
                catch (Exception px)
                {
                    // A column-length failure from SqlBulkCopy is rethrown with the message that
                    // getBcpcolname builds from the exception and the copy object, and the
                    // original is kept as the inner exception. Other failures pass through.
                    if (px.Message.Contains("Received an invalid column length from the bcp client for colid")) { throw new Exception(new Import_comman().getBcpcolname(px, objbulk), px); } else { throw px; };
                }
            }
            // Items are copied in a second, separate operation, so the header rows are already
            // written if this copy fails.
            if (tblbulkItem.Rows.Count > 0)
            {
                SqlBulkCopy objbulkItem = null;
                try
                {
                    using (objbulkItem = new SqlBulkCopy(connstrsql))
                    {
                        // Same mapping approach for items; cessamount feeds three destination
                        // columns: csamt, cessavbl and cessused.
                        objbulkItem.ColumnMappings.Add("Client_Id", "codeno");
                        objbulkItem.ColumnMappings.Add("period", "period");
                        objbulkItem.ColumnMappings.Add("invid", "invid");
                        objbulkItem.ColumnMappings.Add("itemtype", "ty");
                        objbulkItem.ColumnMappings.Add("hscsaccode", "hsn_sc");
                        objbulkItem.ColumnMappings.Add("UQC", "unit");
                        objbulkItem.ColumnMappings.Add("itemvalue", "txval");
                        objbulkItem.ColumnMappings.Add("igstrate", "irt");
                        objbulkItem.ColumnMappings.Add("igstamount", "iamt");
                        objbulkItem.ColumnMappings.Add("cgstrate", "crt");
                        objbulkItem.ColumnMappings.Add("cgstamount", "camt");
                        objbulkItem.ColumnMappings.Add("sgstrate", "srt");
                        objbulkItem.ColumnMappings.Add("sgstamount", "samt");
                        objbulkItem.ColumnMappings.Add("cessrate", "csrt");
                        objbulkItem.ColumnMappings.Add("cessamount", "csamt");
                        objbulkItem.ColumnMappings.Add("itemname", "desc");
                        objbulkItem.ColumnMappings.Add("quantity", "qty");
                        objbulkItem.ColumnMappings.Add("uniquenumberofvoucher", "voucherkey");
                        objbulkItem.ColumnMappings.Add("vouchertype", "type");
                        objbulkItem.ColumnMappings.Add("TaxType", "itemtype");
                        objbulkItem.ColumnMappings.Add("supplytype", "supply_type");
                        objbulkItem.ColumnMappings.Add("eligibilityofitcas", "eligibilitytype");
                        objbulkItem.ColumnMappings.Add("vouchers_id", "VOUCHER_Id");
                        objbulkItem.ColumnMappings.Add("vouchertype", "VOUCHERTYPENAME_ORG");
                        objbulkItem.ColumnMappings.Add("discount", "discount");
                        objbulkItem.ColumnMappings.Add("igstavailable", "igstavbl");
                        objbulkItem.ColumnMappings.Add("cgstavailable", "cgstavbl");
                        objbulkItem.ColumnMappings.Add("sgstavailable", "sgstavbl");
                        objbulkItem.ColumnMappings.Add("cessamount", "cessavbl");
                        objbulkItem.ColumnMappings.Add("cessamount", "cessused");
                        objbulkItem.ColumnMappings.Add("annPeriod", "annPeriod");
                        objbulkItem.ColumnMappings.Add("BranchId", "BranchId");
                        // As with headers, the annual run adds FinYear and targets the annual item
                        // table.
                        if (_Period == "13")
                        {
                            objbulkItem.ColumnMappings.Add("FinYear", "FinYear");
                            objbulkItem.DestinationTableName = "tbl_gst_ListOfInvoiceItem_Busy";
                        }
                        else
                        {
                            objbulkItem.DestinationTableName = "tbl_gst_ListOfInvoiceItem";
                        }
                        objbulkItem.BulkCopyTimeout = 1000;
                        objbulkItem.WriteToServer(tblbulkItem);
                        objbulkItem.Close();
                    }
                }
                catch (Exception px)
                {
                    if (px.Message.Contains("Received an invalid column length from the bcp client for colid")) { throw new Exception(new Import_comman().getBcpcolname(px, objbulkItem), px); } else { throw px; };
                }
            }
            // tblsaleadv gets one row per Receipt item; tblsaleadv2 gets one row per adjusted item
            // and, for sale files, per AdvanceAdjustment item. Their column lists are set from the
            // comma-separated headings.
            DataTable tblsaleadv = new DataTable();
            DataTable tblsaleadv2 = new DataTable();
            funSetTblHeadinginblanktable("RecName,GSTIN,StateName,Pos,DocNo,DocDate,HSN,HSNServ_Name,Qty,Unit,AdvAmt,InvTaxValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt", ref tblsaleadv);
            funSetTblHeadinginblanktable("RecName,GSTIN,StateName,Pos,InvNo,InvDate,DocNo,DocDate,HSN,HSNServ_Name,AdvAmt,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt", ref tblsaleadv2);
            DataTable tblmain1 = new DataTable();
            DataTable tblitemmain2 = new DataTable();
            DataTable tblmainadj = new DataTable();
            DataTable tblmainadjitem = new DataTable();
            DataView pvw3 = new DataView();
            // pvwadv and pvwadj are the same DefaultView object of tblMain, and pvwadv2 and
            // pvwadjitem share tblItem's. Each filter is turned into a table before the next one
            // replaces it. Receipt and adjusted fall through the type mapping unchanged, so these
            // filters see the file's own type names.
            DataView pvwadv = tblMain.DefaultView;
            pvwadv.RowFilter = "vouchertype='Receipt'";
            tblmain1 = pvwadv.ToTable();
            DataView pvwadv2 = tblItem.DefaultView;
            pvwadv2.RowFilter = "vouchertype='Receipt'";
            tblitemmain2 = pvwadv2.ToTable();
            DataView pvwadj = tblMain.DefaultView;
            pvwadj.RowFilter = "vouchertype='adjusted'";
            tblmainadj = pvwadj.ToTable();
            DataView pvwadjitem = tblItem.DefaultView;
            pvwadjitem.RowFilter = "vouchertype='adjusted'";
            tblmainadjitem = pvwadjitem.ToTable();
            // Each receipt item becomes one row. Party, state, place of supply and date come from
            // the receipt header with the same uniquenumberofvoucher, and stay unset when no
            // header matches.
            for (int a = 0; a < tblitemmain2.Rows.Count; a++)
            {
                DataRow adv1 = tblsaleadv.NewRow();
                DataRow drnew1 = tblitemmain2.Rows[a];
                // DocNo is the voucher's unique number, which is also the key used to find its
                // header.
                adv1["DocNo"] = drnew1["uniquenumberofvoucher"]?.ToString() ?? "";
                DataView px = new DataView();
                px = tblmain1.DefaultView;
                px.RowFilter = "uniquenumberofvoucher='" + drnew1["uniquenumberofvoucher"]?.ToString() + "'";
                if (px.Count > 0)
                {
                    adv1["RecName"] = px[0]["partyname"]?.ToString() ?? "";
                    adv1["GSTIN"] = px[0]["partygstin"]?.ToString() ?? "";
                    adv1["StateName"] = getgststatenamebycode(px[0]["state"]?.ToString() ?? "", _Year);
                    adv1["Pos"] = getgststatenamebycode(px[0]["pos"]?.ToString() ?? "", _Year);
                    adv1["DocDate"] = checkDate(px[0]["invoiceentrydate"]?.ToString() ?? "");
                }
                adv1["HSNServ_Name"] = drnew1["itemname"]?.ToString() ?? "";
                adv1["HSN"] = drnew1["hscsaccode"]?.ToString() ?? "";
                adv1["Qty"] = checkDec(drnew1["quantity"]?.ToString() ?? "");
                adv1["Unit"] = drnew1["UQC"]?.ToString() ?? "";
                // Scratch fields are zeroed per row so a missing column cannot leave a previous
                // row's value behind.
                orgamt = orgrate = igstrate = cgstrate = sgstrate = igstamt = cgstamt = sgstamt = cessamt = 0;
                orgamt = checkDec(drnew1["taxablevalue"] + "");
                igstrate = checkDec(drnew1["igstrate"] + "");
                igstamt = checkDec(drnew1["igstamount"] + "");
                cgstrate = checkDec(drnew1["cgstrate"] + "");
                cgstamt = checkDec(drnew1["cgstamount"] + "");
                sgstrate = checkDec(drnew1["sgstrate"] + "");
                sgstamt = checkDec(drnew1["sgstamount"] + "");
                cessamt = checkDec(drnew1["cessamount"] + "");
                // Amounts are formatted to two decimals and rates to three. A taxablevalue of 1000
                // with IGST rate 18 and amount 180 gives AdvAmt and InvTaxValue 1000.00, IGST_Rate
                // 18.000 and IGST_Amt 180.00. Cess rate is always written as 0.00.
                adv1["AdvAmt"] = orgamt.ToString("0.00");
                adv1["InvTaxValue"] = orgamt.ToString("0.00");
                adv1["IGST_Rate"] = igstrate.ToString("0.000");
                adv1["IGST_Amt"] = igstamt.ToString("0.00");
                adv1["CGST_Rate"] = cgstrate.ToString("0.000");
                adv1["CGST_Amt"] = cgstamt.ToString("0.00");
                adv1["SGST_Rate"] = sgstrate.ToString("0.000");
                adv1["SGST_Amt"] = sgstamt.ToString("0.00");
                adv1["Cess_Rate"] = "0.00";
                adv1["Cess_Amt"] = cessamt.ToString("0.00");
                adv1["Client_Id"] = _CodeNo;
                adv1["Period"] = _Period;
                adv1["FinYear"] = _Year;
                adv1["supplytype"] = drnew1["supplytype"]?.ToString() ?? "";
                // RowIndex is the item's position among all receipt items.
                adv1["RowIndex"] = a.ToString();
                tblsaleadv.Rows.Add(adv1);
            }
            // For adjusted items, the voucher's unique number becomes the invoice number and the
            // header's entry date the invoice date, while DocNo and DocDate come from the item's
            // own document number and date.
            for (int a = 0; a < tblmainadjitem.Rows.Count; a++)
            {
                DataRow adv2 = tblsaleadv2.NewRow();
                DataRow drnew2 = tblmainadjitem.Rows[a];
                adv2["invno"] = drnew2["uniquenumberofvoucher"]?.ToString() ?? "";
                DataView px = new DataView();
                px = tblmainadj.DefaultView;
                px.RowFilter = "uniquenumberofvoucher='" + drnew2["uniquenumberofvoucher"]?.ToString() + "'";
                if (px.Count > 0)
                {
                    adv2["RecName"] = px[0]["partyname"]?.ToString() ?? "";
                    adv2["GSTIN"] = px[0]["partygstin"]?.ToString() ?? "";
                    adv2["StateName"] = getgststatenamebycode(px[0]["state"]?.ToString() ?? "", _Year);
                    adv2["Pos"] = getgststatenamebycode(px[0]["pos"]?.ToString() ?? "", _Year);
                    adv2["InvDate"] = checkDate(px[0]["invoiceentrydate"]?.ToString() ?? "");
                }
                adv2["HSNServ_Name"] = drnew2["itemname"]?.ToString() ?? "";
                adv2["HSN"] = drnew2["hscsaccode"]?.ToString() ?? "";
                orgamt = orgrate = igstrate = cgstrate = sgstrate = igstamt = cgstamt = sgstamt = cessamt = 0;
                orgamt = checkDec(drnew2["taxablevalue"] + "");
                igstrate = checkDec(drnew2["igstrate"] + "");
                igstamt = checkDec(drnew2["igstamount"] + "");
                cgstrate = checkDec(drnew2["cgstrate"] + "");
                cgstamt = checkDec(drnew2["cgstamount"] + "");
                sgstrate = checkDec(drnew2["sgstrate"] + "");
                sgstamt = checkDec(drnew2["sgstamount"] + "");
                cessamt = checkDec(drnew2["cessamount"] + "");
                adv2["DocNo"] = drnew2["Documentnumber"] + "";
                adv2["DocDate"] = checkDate(drnew2["Documentdate"] + "");
                adv2["AdvAmt"] = orgamt.ToString("0.00");
                adv2["IGST_Rate"] = igstrate.ToString("0.000");
                adv2["IGST_Amt"] = igstamt.ToString("0.00");
                adv2["CGST_Rate"] = cgstrate.ToString("0.000");
                adv2["CGST_Amt"] = cgstamt.ToString("0.00");
                adv2["SGST_Rate"] = sgstrate.ToString("0.000");
                adv2["SGST_Amt"] = sgstamt.ToString("0.00");
                adv2["Cess_Rate"] = "0.00";
                adv2["Cess_Amt"] = cessamt.ToString("0.00");
                adv2["Client_Id"] = _CodeNo;
                adv2["Period"] = _Period;
                adv2["FinYear"] = _Year;
                adv2["supplytype"] = drnew2["supplytype"]?.ToString() ?? "";
                // RowIndex here counts across all adjusted items.
                adv2["RowIndex"] = a.ToString();
                tblsaleadv2.Rows.Add(adv2);
            }
            // AdvanceAdjustment vouchers are handled only when a sale file was given; they were
            // already kept out of the bulk copy.
            if (_saleXmlfilepath != "")
            {
                tblmainadj = new DataTable();
                tblmainadjitem = new DataTable();
                DataView pvwadj1 = tblMain.DefaultView;
                pvwadj1.RowFilter = "vouchertype='AdvanceAdjustment'";
                tblmainadj = pvwadj1.ToTable();
                DataView pvwadjitem1 = tblItem.DefaultView;
                // Selects items carrying an adjustment value and matches each to its header by
                // vouchers_id. The match holds because header and item got the same offset.
                pvwadjitem1.RowFilter = "advanceadjustmentvalue<>''";
                tblmainadjitem = pvwadjitem1.ToTable();
                for (int a = 0; a < tblmainadj.Rows.Count; a++)
                {
                    DataRow drnewadj = tblmainadj.Rows[a];
                    DataView px = new DataView();
                    px = tblmainadjitem.DefaultView;
                    px.RowFilter = "vouchers_id='" + drnewadj["vouchers_id"]?.ToString() + "'";
                    // One row per matching item. Invoice number and date come from the header's
                    // related invoice fields, with the number trimmed, and AdvAmt is the item's
                    // advanceadjustmentvalue rather than its taxable value. RowIndex restarts at 0
                    // for each voucher.
                    for (int b = 0; b < px.Count; b++)
                    {
                        DataRow adv2 = tblsaleadv2.NewRow();
                        adv2["RecName"] = drnewadj["partyname"]?.ToString() ?? "";
                        adv2["GSTIN"] = drnewadj["partygstin"]?.ToString() ?? "";
                        adv2["StateName"] = getgststatenamebycode(drnewadj["state"]?.ToString() ?? "", _Year);
                        adv2["Pos"] = getgststatenamebycode(drnewadj["pos"]?.ToString() ?? "", _Year);
                        adv2["InvDate"] = checkDate(drnewadj["relatedinvoicedate"]?.ToString() ?? "");
                        adv2["invno"] = drnewadj["relatedinvoicenumber"]?.ToString() ?? "";
                        adv2["invno"] = adv2["invno"].ToString().Trim();
                        orgamt = orgrate = igstrate = cgstrate = sgstrate = igstamt = cgstamt = sgstamt = cessamt = 0;
                        orgamt = checkDec(px[b]["advanceadjustmentvalue"] + "");
                        igstrate = checkDec(px[b]["igstrate"] + "");
                        igstamt = checkDec(px[b]["igstamount"] + "");
                        cgstrate = checkDec(px[b]["cgstrate"] + "");
                        cgstamt = checkDec(px[b]["cgstamount"] + "");
                        sgstrate = checkDec(px[b]["sgstrate"] + "");
                        sgstamt = checkDec(px[b]["sgstamount"] + "");
                        cessamt = checkDec(px[b]["cessamount"] + "");
                        adv2["DocNo"] = px[b]["Documentnumber"] + "";
                        adv2["DocDate"] = checkDate(px[b]["Documentdate"] + "");
                        adv2["AdvAmt"] = orgamt.ToString("0.00");
                        adv2["IGST_Rate"] = igstrate.ToString("0.000");
                        adv2["IGST_Amt"] = igstamt.ToString("0.00");
                        adv2["CGST_Rate"] = cgstrate.ToString("0.000");
                        adv2["CGST_Amt"] = cgstamt.ToString("0.00");
                        adv2["SGST_Rate"] = sgstrate.ToString("0.000");
                        adv2["SGST_Amt"] = sgstamt.ToString("0.00");
                        adv2["Cess_Rate"] = "0.00";
                        adv2["Cess_Amt"] = cessamt.ToString("0.00");
                        adv2["Client_Id"] = _CodeNo;
                        adv2["Period"] = _Period;
                        adv2["FinYear"] = _Year;
                        adv2["supplytype"] = drnewadj["supplytype"]?.ToString() ?? "";
                        adv2["RowIndex"] = b.ToString();
                        tblsaleadv2.Rows.Add(adv2);
                    }
                }
            }
            // Both advance tables go to tempdb tables over the year connection, in monthly and
            // annual runs alike.
            bulkinsertdatainvoucherledgerinv(connSqlString, tblsaleadv, "[tempdb].[dbo].tbl_gst_XL_AdvPay");
            bulkinsertdatainvoucherledgerinv(connSqlString, tblsaleadv2, "tempdb.dbo.tbl_gst_XL_AdvPayInvoice");
            // A non-empty result here means row-level problems were recorded, not that nothing was
            // written.
            return tblError;
        }
        /// <summary>
        /// Adds a Period error for each month from fromPeriod up to, but not including, _Period
        /// that has no filing record for frmName. Months 1 to 3 are ranked after 12 by adding 12.
        /// For _Period 2 and fromPeriod 1, the loop runs cnt 13 only and checks month 1. For
        /// _Period 6 and fromPeriod 4, it checks months 4 and 5.
        /// </summary>
        private void checkisLockedPeriod(int fromPeriod, int toPeriod, string frmName)
        {
            bool isOPTQTR = false;
            string connSqlString = new Function().GetDatabaseString(DB.ID, Convert.ToInt32(_Year));
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(_Year));
            // An isOptQtr value of 1 switches to quarterly checks; the client code is embedded
            // with its apostrophes doubled.
            string strqry = dcngst.ExecSclrQryText("select isnull(isOptQtr,0) from tbl_gst_ginfo where codeno='" + (_CodeNo ?? "").Replace("'", "''") + "' ");
            if (strqry == "1")
            {
                isOPTQTR = true;
            }
            int totalnum = Convert.ToInt32(_Period);
            int startnum = 0;
            startnum = fromPeriod;
            if (Convert.ToInt32(_Period) >= 1 && Convert.ToInt32(_Period) <= 3)
            {
                totalnum = Convert.ToInt32(_Period) + 12;
                if (fromPeriod >= 1 && Convert.ToInt32(_Period) <= 3)
                {
                    startnum = startnum + 12;
                }
            }
            for (int cnt = startnum; cnt < totalnum; cnt++)
            {
                // cntnew turns the shifted counter back into a month: 13 becomes 1.
                int cntnew = cnt;
                if (cnt > 12)
                {
                    cntnew = cnt - 12;
                }
                FilingDetail fd = null;
                // Quarterly filers are checked only at quarter-end months, named I, II and III Qtr
                // for 6, 9 and 12, plus month 7 when the year is 2017.
                if (isOPTQTR)
                {
                    string qtrnm = "";
                    if (cntnew == 6) { qtrnm = "I  Qtr"; }
                    if (cntnew == 9) { qtrnm = "II  Qtr"; }
                    if (cntnew == 12) { qtrnm = "III  Qtr"; }
                    if (cntnew == 7 && Convert.ToInt32(_Year) == 2017)
                    {
                        fd = new FilingInfo(_CodeNo).GetFilingInfo(frmName, Convert.ToInt32(_Year), cntnew);
                        if (fd == null)
                        {
                            inserterror("Period", "Your Previous Period ( " + getmontName(cntnew) + " ) is not Locked", "Period");
                        }
                    }
                    else
                        if (Convert.ToInt32(_Period) == 9 && cntnew == 6 && Convert.ToInt32(_Year) != 2017)
                    {
                        fd = new FilingInfo(_CodeNo).GetFilingInfo(frmName, Convert.ToInt32(_Year), cntnew);
                        if (fd == null)
                        {
                            inserterror("Period", "Your Previous Period ( " + qtrnm + " ) is not Locked", "Period");
                        }
                    }
                    else
                        if (Convert.ToInt32(_Period) == 12 && (cntnew == 6 || cntnew == 9))
                    {
                        if (cntnew == 6 && Convert.ToInt32(_Year) != 2017)
                        {
                            fd = new FilingInfo(_CodeNo).GetFilingInfo(frmName, Convert.ToInt32(_Year), cntnew);
                        }
                        if (fd == null && (cntnew != 6 || Convert.ToInt32(_Year) != 2017))
                        {
                            inserterror("Period", "Your Previous Period ( " + qtrnm + " ) is not Locked", "Period");
                        }
                    }
                    else
                        if (Convert.ToInt32(_Period) == 3 && (cntnew == 6 || cntnew == 9 || cntnew == 12))
                    {
                        if (cntnew == 6 && Convert.ToInt32(_Year) != 2017)
                        {
                            fd = new FilingInfo(_CodeNo).GetFilingInfo(frmName, Convert.ToInt32(_Year), cntnew);
                        }
                        if (fd == null && (cntnew != 6 || Convert.ToInt32(_Year) != 2017))
                        {
                            inserterror("Period", "Your Previous Period ( " + qtrnm + " ) is not Locked", "Period");
                        }
                    }
                }
                else
                {
                    // Monthly filers need a filing for every month in range, and the message names
                    // the month through getmontName.
                    fd = new FilingInfo(_CodeNo).GetFilingInfo(frmName, Convert.ToInt32(_Year), cntnew);
                    if (fd == null)
                    {
                        inserterror("Period", "Your Previous Period ( " + getmontName(cntnew) + " ) is not Locked", "Period");
                    }
                }
            }
        }
        /// <summary>
        /// Copies every voucher row of the given table into tblMain, normalises it, records
        /// row-level errors and then pulls in that voucher's items. vid shifts file voucher ids,
        /// and invid is the base for invoice ids; both come from importdata. Rows are added even
        /// when errors were recorded for them.
        /// </summary>
        private void insertMainDetails(DataTable tblsaleM, DataTable tblsaleItem, ref DataTable tblMain, ref DataTable tblItem, string supplytype, long vid, long invid)
        {
            if (tblsaleM.Rows.Count > 0)
            {
                foreach (DataRow drsale in tblsaleM.Rows)
                {
                    DataRow drmain = tblMain.NewRow();
                    foreach (DataColumn dcmain in tblsaleM.Columns)
                    {
                        // Each value is copied as trimmed text by column name, so every source
                        // column must also exist in tblMain.
                        drmain[dcmain.ColumnName] = drsale[dcmain.ColumnName]?.ToString() ?? "";
                        drmain[dcmain.ColumnName] = drmain[dcmain.ColumnName].ToString().Trim();
                    }
                    drmain["Client_Id"] = _CodeNo;
                    drmain["Period"] = _Period;
                    drmain["FinYear"] = _Year;
                    drmain["inv_src"] = "B";
                    drmain["supplytype"] = supplytype;
                    drmain["annPeriod"] = _AnnPeriod;
                    drmain["BranchId"] = _BranchId;
                    // Flags become Y or N from true/false and yes/no, ignoring case; anything else
                    // becomes empty.
                    if (drsale["reversechargeapplyornot"].ToString().ToLower() == "true")
                    {
                        drmain["reversechargeapplyornot"] = "Y";
                    }
                    else if (drsale["reversechargeapplyornot"].ToString().ToLower() == "false")
                    {
                        drmain["reversechargeapplyornot"] = "N";
                    }
                    else
                    {
                        drmain["reversechargeapplyornot"] = "";
                    }
                    if (drsale["pregst"].ToString().ToLower() == "yes")
                    {
                        drmain["pregst"] = "Y";
                    }
                    else if (drsale["pregst"].ToString().ToLower() == "no")
                    {
                        drmain["pregst"] = "N";
                    }
                    else
                    {
                        drmain["pregst"] = "";
                    }
                    // Dates and the invoice value are passed through checkDate and checkDec before
                    // staging.
                    drmain["invoiceentrydate"] = checkDate(drsale["invoiceentrydate"].ToString());
                    drmain["shippingbilldate"] = checkDate(drsale["shippingbilldate"].ToString());
                    drmain["orgInvdate"] = checkDate(drsale["orgInvdate"].ToString());
                    drmain["invoicedate"] = checkDate(drsale["invoicedate"].ToString());
                    drmain["invoicevalue"] = checkDec(drsale["invoicevalue"].ToString());
                    // A file voucher id of 3 with offset 0 and base 152 gives vouchers_id 3 and
                    // invid 155. An unreadable id counts as 0.
                    long vchnew = 0;
                    Int64.TryParse(drsale["vouchers_id"].ToString(), out vchnew);
                    vchnew = vchnew + vid;
                    drmain["vouchers_id"] = vchnew.ToString();
                    drmain["invid"] = (vchnew + invid).ToString();
                    // File voucher types are mapped ignoring case. Supply outward becomes Sales;
                    // inward and payment become Purchase; journal follows the supply direction;
                    // return and note names become Credit Note or Debit Note. Any other type is
                    // kept as written.
                    if (drsale["vouchertype"].ToString().ToLower() == "Supply Outward".ToLower())
                    {
                        drmain["vouchertype"] = "Sales";
                    }
                    else if (drsale["vouchertype"].ToString().ToLower() == "Supply Inward".ToLower())
                    {
                        drmain["vouchertype"] = "Purchase";
                    }
                    else if (drsale["vouchertype"].ToString().ToLower() == "payment".ToLower())
                    {
                        drmain["vouchertype"] = "Purchase";
                    }
                    else if (drsale["vouchertype"].ToString().ToLower() == "journal".ToLower())
                    {
                        if (supplytype == "in")
                        {
                            drmain["vouchertype"] = "Purchase";
                        }
                        else
                        {
                            drmain["vouchertype"] = "Sales";
                        }
                    }
                    else if (drsale["vouchertype"].ToString().ToLower() == "Sales Return (Cr. Note)".ToLower())
                    {
                        drmain["vouchertype"] = "Credit Note";
                    }
                    else if (drsale["vouchertype"].ToString().ToLower() == "Purchase Return (Dr. Note)".ToLower())
                    {
                        drmain["vouchertype"] = "Debit Note";
                    }
                    else if (drsale["vouchertype"].ToString().ToLower() == "Sales Return".ToLower()) { drmain["vouchertype"] = "Credit Note"; }
                    else if (drsale["vouchertype"].ToString().ToLower() == "Purchase Return".ToLower()) { drmain["vouchertype"] = "Debit Note"; }
                    else
                    {
                        drmain["vouchertype"] = drsale["vouchertype"].ToString();
                    }
                    // The three party types listed all become Regular; other types stay as copied.
                    if (drsale["partytype"].ToString().ToLower() == "Un-Registered".ToLower()) { drmain["partytype"] = "Regular"; }
                    if (drsale["partytype"].ToString().ToLower() == "Registered".ToLower()) { drmain["partytype"] = "Regular"; }
                    if (drsale["partytype"].ToString().ToLower() == "uin holder".ToLower()) { drmain["partytype"] = "Regular"; }

                    // State and place-of-supply codes 97 and 25 are rewritten to 99 and 26; the
                    // length checks further down test the original source values.
                    if (drsale["state"].ToString() == "97")
                    {
                        drmain["state"] = "99";
                    }
                    if (drsale["pos"].ToString() == "97")
                    {
                        drmain["pos"] = "99";
                    }
                    if (drsale["state"].ToString() == "25")
                    {
                        drmain["state"] = "26";
                    }
                    if (drsale["pos"].ToString() == "25")
                    {
                        drmain["pos"] = "26";
                    }
                    // UIN holders only need a value exactly 15 characters long, so an empty one
                    // fails. Other party types fail only when the value is non-empty and
                    // isvalidGSTIN rejects it.
                    if (drsale["partytype"].ToString().ToLower() != "uin holder".ToLower())
                    {
                        if (drsale["partygstin"].ToString() != "" && !isvalidGSTIN(drsale["partygstin"].ToString()))
                        {
                            inserterror(drsale["vouchertype"].ToString(), "Please enter correct GSTIN no. (" + drsale["partygstin"].ToString() + ")", "Party GSTIN", 0L, drsale["invoicenumber"].ToString(), drmain);
                        }
                    }
                    else
                    {
                        if (drsale["partygstin"].ToString().Length != 15)
                        {
                            inserterror(drsale["vouchertype"].ToString(), "Please enter correct GSTIN no. (" + drsale["partygstin"].ToString() + ")", "Party GSTIN", 0L, drsale["invoicenumber"].ToString(), drmain);
                        }
                    }
                    drmain["partygstin"] = drsale["partygstin"].ToString().Trim();
                    // A GSTIN over 20 characters is reported with its original text and then
                    // blanked.
                    if (drmain["partygstin"].ToString().Length > 20)
                    {
                        inserterror(drsale["vouchertype"].ToString(), "Please enter correct GSTIN no. (" + drsale["partygstin"].ToString() + ")", "Party GSTIN", 0, drsale["invoicenumber"].ToString(), drmain);
                        drmain["partygstin"] = "";
                    }
                    drmain["invoicenumber"] = drsale["invoicenumber"].ToString().Trim();

                    // The invoice number falls back to orginvno and then to the voucher's unique
                    // number; Convert.ToString turns a DBNull orginvno into empty text.
                    if (drmain["invoicenumber"].ToString() == "")
                    {
                        drmain["invoicenumber"] = Convert.ToString(drsale["orginvno"]).Trim();
                    }
                    if (drmain["invoicenumber"].ToString() == "")
                    {
                        drmain["invoicenumber"] = drsale["uniquenumberofvoucher"].ToString().Trim();
                    }
                    // Reported only when a GSTIN exists but all three sources were empty.
                    if (drmain["partygstin"].ToString().Length > 0 && drmain["invoicenumber"].ToString() == "")
                    {
                        inserterror(drsale["vouchertype"].ToString(), "Please enter invoicenumber in gstin (" + drsale["partygstin"].ToString() + ")", "Invoice Number", 0, drsale["partygstin"].ToString(), drmain);
                    }
                    // State and pos longer than two characters are reported and then cleared.
                    if (drsale["state"].ToString().Length > 2)
                    {
                        inserterror(drsale["vouchertype"].ToString(), "Please enter correct State (" + drsale["state"].ToString() + ")", "state", 0, drsale["invoicenumber"].ToString(), drmain);
                        drmain["state"] = "";
                    }
                    if (drsale["pos"].ToString().Length > 2)
                    {
                        inserterror(drsale["vouchertype"].ToString(), "Please enter correct pos (" + drsale["pos"].ToString() + ")", "pos", 0, drsale["invoicenumber"].ToString(), drmain);
                        drmain["pos"] = "";
                    }
                    // An invoice number over 16 characters is reported and then cleared;
                    // INV/2023-24/00012 has 17 characters and would be blanked.
                    if (drmain["invoicenumber"].ToString().Length > 16)
                    {
                        inserterror(drsale["vouchertype"].ToString(), "Please enter correct invoice number (" + drmain["invoicenumber"].ToString() + ")", "invoicenumber", 0, drmain["invoicenumber"].ToString(), drmain);
                        drmain["invoicenumber"] = "";
                    }
                    // The length test uses the mapped voucher type, while the message shows the
                    // file's original one.
                    if (drmain["vouchertype"].ToString().Length > 20)
                    {
                        inserterror(drsale["vouchertype"].ToString(), "Please enter correct voucher type (" + drsale["vouchertype"].ToString() + ")", "invoicenumber", 0, drsale["vouchertype"].ToString(), drmain);
                        drmain["vouchertype"] = "";
                    }
                    // Required-field checks run for outward supplies only, keyed on the file's
                    // voucher type with exact case. Supply Outward, journal and Sales share one
                    // column list, and the return and note types share another; other types get no
                    // check.
                    if (supplytype == "out")
                    {
                        switch (drsale["vouchertype"].ToString())
                        {
                            case "Supply Outward":
                            case "journal":
                            case "Sales":
                                Busy_Import_Validation(drmain, ",partygstin,invoicenumber,invoicedate,invoicevalue,pos,IndRevCharge,invoicevalue,", "required");
                                break;
                            case "Sales Return (Cr. Note)":
                            case "Sales Return":
                            case "Debit Note":
                            case "Credit Note":
                                Busy_Import_Validation(drmain, ",partygstin,invoicenumber,invoicedate,ReasonNote,Pos,invoicevalue,pregst,", "required");
                                break;
                        }
                    }
                    // The header is added before its items. insertItemDetails receives the source
                    // row, so it filters items by the file's voucher id, and the invoice id it is
                    // given equals this header's invid.
                    tblMain.Rows.Add(drmain);
                    insertItemDetails(drsale, tblsaleItem, ref tblItem, supplytype, vid, vchnew + invid);
                }
            }
        }
        /// <summary>
        /// Copies the items whose vouchers_id equals the voucher's file id into tblitem, normalises
        /// codes and amounts, and records item errors. drmain here is the source voucher row, vchid
        /// is the offset its header got, and invid is the header's invoice id.
        /// </summary>
        private void insertItemDetails(DataRow drmain, DataTable tblFillitem, ref DataTable tblitem, string supplytype, long vchid, long invid)
        {
            DataView pvw = new DataView();
            pvw = tblFillitem.DefaultView;
            long vchnew = 0;
            Int64.TryParse(drmain["vouchers_id"].ToString(), out vchnew);
            // Numeric filter on the shared DefaultView. ToTable snapshots the result before the
            // next voucher changes the filter, and an id that fails to parse filters on 0.
            pvw.RowFilter = "vouchers_id=" + vchnew.ToString();
            DataTable tblnew = pvw.ToTable();
            if (tblnew.Rows.Count > 0)
            {
                foreach (DataRow drsale in tblnew.Rows)
                {
                    DataRow drItem = tblitem.NewRow();
                    foreach (DataColumn dc in tblnew.Columns)
                    {
                        // Item values are copied as trimmed text by column name, as for headers.
                        drItem[dc.ColumnName] = drsale[dc.ColumnName]?.ToString() ?? "";
                        drItem[dc.ColumnName] = drItem[dc.ColumnName].ToString().Trim();
                    }
                    drItem["Client_Id"] = _CodeNo;
                    drItem["Period"] = _Period;
                    drItem["FinYear"] = _Year;
                    drItem["inv_src"] = "B";
                    drItem["supplytype"] = supplytype;
                    drItem["annPeriod"] = _AnnPeriod;
                    drItem["BranchId"] = _BranchId;
                    // Uses the same mapping as the header, so header and items carry the same
                    // voucher type.
                    if (drmain["vouchertype"].ToString().ToLower() == "Supply Outward".ToLower())
                    {
                        drItem["vouchertype"] = "Sales";
                    }
                    else if (drmain["vouchertype"].ToString().ToLower() == "Supply Inward".ToLower())
                    {
                        drItem["vouchertype"] = "Purchase";
                    }
                    else if (drmain["vouchertype"].ToString().ToLower() == "Sales Return (Cr. Note)".ToLower())
                    {
                        drItem["vouchertype"] = "Credit Note";
                    }
                    else if (drmain["vouchertype"].ToString().ToLower() == "Purchase Return (Dr. Note)".ToLower())
                    {
                        drItem["vouchertype"] = "Debit Note";
                    }
                    else if (drmain["vouchertype"].ToString().ToLower() == "Sales Return".ToLower()) { drItem["vouchertype"] = "Credit Note"; }
                    else if (drmain["vouchertype"].ToString().ToLower() == "Purchase Return".ToLower())
                    {
                        drItem["vouchertype"] = "Debit Note";
                    }
                    else if (drmain["vouchertype"].ToString().ToLower() == "payment")
                    {
                        drItem["vouchertype"] = "Purchase";
                    }
                    else if (drmain["vouchertype"].ToString().ToLower() == "journal")
                    {
                        if (supplytype == "in")
                        {
                            drItem["vouchertype"] = "Purchase";
                        }
                        else
                        {
                            drItem["vouchertype"] = "Sales";
                        }
                    }
                    else
                    {
                        drItem["vouchertype"] = drmain["vouchertype"].ToString();
                    }
                    // goods and services become G and S; any other value becomes empty.
                    if (drsale["itemtype"].ToString().ToLower() == "goods")
                    {
                        drItem["itemtype"] = "G";
                    }
                    else if (drsale["itemtype"].ToString().ToLower() == "services") { drItem["itemtype"] = "S"; }
                    else
                    {
                        drItem["itemtype"] = "";
                    }
                    // The unit keeps only the text before the first hyphen, so NOS-NUMBERS becomes
                    // NOS; units without a hyphen stay as copied.
                    if (drsale["UQC"].ToString().Contains("-"))
                    {
                        drItem["UQC"] = drsale["UQC"].ToString().Split('-')[0];
                    }
                    drItem["Documentdate"] = checkDate(drsale["Documentdate"].ToString());
                    // itemvalue takes the taxable value; the discount is staged beside it through
                    // checkDec.
                    drItem["itemvalue"] = checkDec(drsale["taxablevalue"]?.ToString() ?? "");
                    drItem["discount"] = checkDec(drsale["discount"]?.ToString() ?? "");
                    // Quantities are stored as absolute values, so -5 becomes 5.
                    if (checkDec(drsale["quantity"]?.ToString() ?? "") < 0)
                    {
                        drItem["quantity"] = checkDec(drsale["quantity"]?.ToString() ?? "") * -1;
                    }
                    else
                    {
                        drItem["quantity"] = checkDec(drsale["quantity"]?.ToString() ?? "");
                    }
                    // A tax rate is kept only when its amount is positive and is set to null
                    // otherwise: an igstamount of 0 with an igstrate of 18 stores no IGST rate.
                    // Amounts are always stored.
                    if (checkDec(drsale["igstamount"]?.ToString() ?? "") > 0)
                    {
                        drItem["igstrate"] = checkDec(drsale["igstrate"]?.ToString() ?? "");
                    }
                    else
                    {
                        drItem["igstrate"] = null;
                    }
                    drItem["igstamount"] = checkDec(drsale["igstamount"]?.ToString() ?? "");
                    if (checkDec(drsale["cgstamount"]?.ToString() ?? "") > 0)
                    {
                        drItem["cgstrate"] = checkDec(drsale["cgstrate"]?.ToString() ?? "");
                    }
                    else
                    {
                        drItem["cgstrate"] = null;
                    }
                    drItem["cgstamount"] = checkDec(drsale["cgstamount"]?.ToString() ?? "");
                    if (checkDec(drsale["sgstamount"]?.ToString() ?? "") > 0)
                    {
                        drItem["sgstrate"] = checkDec(drsale["sgstrate"]?.ToString() ?? "");
                    }
                    else
                    {
                        drItem["sgstrate"] = null;
                    }
                    drItem["sgstamount"] = checkDec(drsale["sgstamount"]?.ToString() ?? "");
                    if (checkDec(drsale["cessamount"]?.ToString() ?? "") > 0)
                    {
                        drItem["cessrate"] = checkDec(drsale["cessrate"]?.ToString() ?? "");
                    }
                    else
                    {
                        drItem["cessrate"] = null;
                    }
                    drItem["cessamount"] = checkDec(drsale["cessamount"]?.ToString() ?? "");
                    // Rates above 100 are reported and set to 0, whether or not the rate was kept
                    // above. Cess rates above 999 are set to 0 without an error.
                    if (checkDec(drsale["igstrate"]?.ToString() ?? "") > 100)
                    {
                        inserterror(drmain["vouchertype"].ToString(), "Please enter correct igst rate (" + drsale["igstrate"].ToString() + ")", "igst rate", 0, drmain["invoicenumber"].ToString(), drItem);
                        drItem["igstrate"] = "0";
                    }
                    if (checkDec(drsale["cgstrate"]?.ToString() ?? "") > 100)
                    {
                        inserterror(drmain["vouchertype"].ToString(), "Please enter correct cgst rate (" + drsale["cgstrate"].ToString() + ")", "cgst rate", 0, drmain["invoicenumber"].ToString(), drItem);
                        drItem["cgstrate"] = "0";
                    }
                    if (checkDec(drsale["sgstrate"]?.ToString() ?? "") > 100)
                    {
                        inserterror(drmain["vouchertype"].ToString(), "Please enter correct sgst rate (" + drsale["sgstrate"].ToString() + ")", "sgst rate", 0, drmain["invoicenumber"].ToString(), drItem);
                        drItem["sgstrate"] = "0";
                    }
                    if (checkDec(drsale["cessrate"]?.ToString() ?? "") > 999)
                    {
                        drItem["cessrate"] = "0";
                    }
                    drItem["igstavailable"] = checkDec(drsale["igstavailable"]?.ToString() ?? "");
                    drItem["cgstavailable"] = checkDec(drsale["cgstavailable"]?.ToString() ?? "");
                    drItem["sgstavailable"] = checkDec(drsale["sgstavailable"]?.ToString() ?? "");
                    // Eligibility names are mapped to Input, Capital, Input Service and
                    // Ineligible. Unrecognised values stay as copied, and an empty value is filled
                    // from the item type.
                    if (drsale["eligibilityofitcas"].ToString().Trim().ToLower() == "Input goods".ToLower())
                    {
                        drItem["eligibilityofitcas"] = "Input";
                    }
                    if (drsale["eligibilityofitcas"].ToString().Trim().ToLower() == "Capital Goods".ToLower())
                    {
                        drItem["eligibilityofitcas"] = "Capital";
                    }
                    if (drsale["eligibilityofitcas"].ToString().Trim().ToLower() == "Input Services".ToLower())
                    {
                        drItem["eligibilityofitcas"] = "Input Service";
                    }
                    if (drsale["eligibilityofitcas"].ToString().Trim().ToLower() == "None".ToLower())
                    {
                        drItem["eligibilityofitcas"] = "Ineligible";
                    }
                    // NonGst is renamed Non-Gst; other tax types stay as copied.
                    if (drsale["TaxType"].ToString().Trim().ToLower() == "NonGst".ToLower())
                    {
                        drItem["TaxType"] = "Non-Gst";
                    }
                    if (drItem["eligibilityofitcas"].ToString().Trim().ToLower() == "")
                    {
                        if (drsale["itemtype"].ToString().Trim().ToLower() == "Goods".ToLower())
                        {
                            drItem["eligibilityofitcas"] = "Input";
                        }
                        if (drsale["itemtype"].ToString().Trim().ToLower() == "Services".ToLower())
                        {
                            drItem["eligibilityofitcas"] = "Input Service";
                        }
                    }
                    // The item's voucher id gets the same offset as its header, which keeps the
                    // vouchers_id match used for the advance tables.
                    vchnew = vchnew + vchid;
                    drItem["vouchers_id"] = vchnew.ToString();
                    drItem["invid"] = invid.ToString();
                    // The HSN check runs only when _isNotAutoHSN is 0 and a code is present. An
                    // empty result from ishsncodevalid records an error; otherwise 3- and
                    // 7-character codes get a leading zero, so 123 becomes 0123.
                    if (_isNotAutoHSN == 0 && drsale["hscsaccode"].ToString() != "")
                    {
                        if (ishsncodevalid(_Year, drsale["hscsaccode"].ToString()) == "")
                        {
                            inserterror(drmain["vouchertype"].ToString(), "Please enter correct HSN/Sac code (" + drsale["hscsaccode"].ToString() + ")", "HSN/Sac code", 0, drmain["invoicenumber"].ToString(), drItem);
                        }
                        else if (drsale["hscsaccode"].ToString().Length == 3 || drsale["hscsaccode"].ToString().Length == 7)
                        {
                            drItem["hscsaccode"] = "0" + drsale["hscsaccode"]?.ToString();
                        }
                    }
                    // Codes longer than 8 characters are cleared without an error.
                    if (drItem["hscsaccode"].ToString().Length > 8)
                    {
                        drItem["hscsaccode"] = "";
                    }

                    tblitem.Rows.Add(drItem);
                }
            }
        }
        /// <summary>
        /// Reports each column named in the comma list whose value is empty text when Val_type is
        /// required; DBNull also counts as empty, since its ToString is empty. Names must appear
        /// between commas with exact case, so partygstin matches ,partygstin,. An empty GSTIN is
        /// accepted when a party name exists, and every message uses the label Party GSTIN.
        /// </summary>
        private void Busy_Import_Validation(DataRow dtrow, string columns, string Val_type)
        {
            foreach (DataColumn dc in dtrow.Table.Columns)
            {
                if (columns.Contains("," + dc.ColumnName + ",") && Val_type == "required" && dtrow[dc].ToString() == "")
                {
                    if (dc.ColumnName.ToLower() == "partygstin".ToLower())
                    {
                        if (dtrow["partyname"].ToString() == "")
                        {
                            inserterror(dtrow["vouchertype"].ToString(), dc.ColumnName + " is required", "Party GSTIN", 0, dtrow["invoicenumber"].ToString(), dtrow);
                        }
                    }
                    else
                    {
                        inserterror(dtrow["vouchertype"].ToString(), dc.ColumnName + " is required", "Party GSTIN", 0, dtrow["invoicenumber"].ToString(), dtrow);
                    }
                }
            }
        }
    }
}
